/*
 * Lists the asset bundles and index files loaded at startup, then loads them all through the base
 * class. Once every entry is done, it marks the loading tips as loaded on ModalService. The
 * constructor fixes the list. Tips, icons, effects, sounds and character images use the MAX cache
 * level. Scenario, sound and view bundles use MIN. Unit, enemy and weapon entries are fetched as
 * indexes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Quavibex
{
    public class AssetBundleLoadHelper : AssetBundleLoadHelperBase
    {
        private readonly List<LoadInfo> infos;

        public AssetBundleLoadHelper()
            : base()
        {
            var infos = new List<LoadInfo>();
            // Entries without a third argument use force true. Those passing false, such as
            // BattleImages, Lwf and the Views bundles, load with force off.
            infos.Add(new LoadInfo("LoadingTips", BundleCacheLevel.MAX));
            infos.Add(new LoadInfo("BattleImages", BundleCacheLevel.MAX, false));

            infos.Add(new LoadInfo("Icons", BundleCacheLevel.MAX));

            infos.Add(new LoadInfo("Lwf", BundleCacheLevel.MAX, false));

            infos.Add(new LoadInfo("SystemSE", BundleCacheLevel.MAX));
            infos.Add(new LoadInfo("Characters/chara_s", BundleCacheLevel.MAX));
            infos.Add(new LoadInfo("Characters/chara_m", BundleCacheLevel.MAX));
            infos.Add(new LoadInfo("Characters/chara_l", BundleCacheLevel.MAX));

            infos.Add(new LoadInfo("AnimateBG", BundleCacheLevel.MIN));
            infos.Add(new LoadInfo("Foreground", BundleCacheLevel.MIN));

            infos.Add(new LoadInfo("ScenarioSE", BundleCacheLevel.MIN));
            infos.Add(new LoadInfo("SkillNames", BundleCacheLevel.MIN));
            infos.Add(new LoadInfo("CharactersKo", BundleCacheLevel.MIN));
            infos.Add(new LoadInfo("CharactersSpecial", BundleCacheLevel.MIN));
            infos.Add(new LoadInfo("Sound", BundleCacheLevel.MIN));

            infos.Add(new LoadInfo("Views/Title", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/SuperMenu", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/Home", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/Quest", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/DeckSelect", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/Talk", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/Battle", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/QuestResult", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/Gacha", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/Formation", BundleCacheLevel.MIN, false));
            infos.Add(new LoadInfo("Views/Facility", BundleCacheLevel.MIN, false));

            // The fourth argument marks an index, so the base class fetches these through GetIndex
            // and ignores their level and force values.
            infos.Add(new LoadInfo("index_asset_unit_pause", BundleCacheLevel.MIN, true, true));
            infos.Add(new LoadInfo("index_asset_unit", BundleCacheLevel.MIN, true, true));

            infos.Add(new LoadInfo("index_asset_enemy", BundleCacheLevel.MIN, true, true));
            infos.Add(new LoadInfo("index_asset_weapon11", BundleCacheLevel.MIN, true, true));
            infos.Add(new LoadInfo("index_asset_weapon11_f", BundleCacheLevel.MIN, true, true));
            infos.Add(new LoadInfo("index_asset_weapon22", BundleCacheLevel.MIN, true, true));
            infos.Add(new LoadInfo("index_asset_weapon22_f", BundleCacheLevel.MIN, true, true));
            infos.Add(new LoadInfo("index_asset_weapon23", BundleCacheLevel.MIN, true, true));
            infos.Add(new LoadInfo("index_asset_weapon23_f", BundleCacheLevel.MIN, true, true));

            this.infos = infos;
        }

        public override IEnumerator LoadWait()
        {
            yield return base.LoadWait(this.infos);

            // Set only after the base LoadWait has waited for every entry in the list.
            ModalService.Instance.LoadedTips = true;
        }

        private void AddLoadInfo(List<LoadInfo> infos)
        {
            // Example: enemy type 3 with attribute 5 gives id 30000000 + 300000 + 5 = 30300005,
            // and the bundle name UnitImages/30300005/enemy.
            int baseId = 30000000;

            int id = 0;
            // Types run from 1 to 6 and attributes from 0 to 7 inclusive, so the loops add 6 × 8 =
            // 48 entries at the MIN level.
            for (int enemyType = 1; enemyType <= Constants.MaxEnemyType; enemyType++)
            {
                for (int enemyAttribute = 0; enemyAttribute <= Constants.MaxEnemyAttribute; enemyAttribute++)
                {
                    id = baseId + enemyType * 100000 + enemyAttribute;
                    infos.Add(new LoadInfo(string.Format("UnitImages/{0}/enemy", id), BundleCacheLevel.MIN));
                }
            }
        }

        private static class Constants
        {
            public const int MaxEnemyType = 6;
            public const int MaxEnemyAttribute = 7;
        }
    }
}
