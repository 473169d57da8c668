/*
 * Preloads a fixed list of asset bundles through the base class's LoadWait. Every entry is named
 * by its bundle path and passes BundleCacheLevel.MIN and true. When AssetBundleService reports
 * that voices are not being loaded, the Voice bundles are dropped from the list before any request
 * is made.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quavibex
{
    public class PrologueBundleLoadHelper : AssetBundleLoadHelperBase
    {
        /// <summary>
        /// The list holds 57 entries. The first 48 form eight groups of six: a CharactersFull
        /// bundle, a Voice bundle, three UnitImages ".../ally" bundles and one SkillLwf bundle.
        /// Nine further entries follow: enemy unit images, two CharactersFull bundles, skills and
        /// one ExcludeUnitImages bundle. The list is an instance field and LoadWait edits it in
        /// place, so a later call on the same helper sees the shortened list.
        /// </summary>
        private readonly List<LoadInfo> infos = new List<LoadInfo>{
            new LoadInfo("CharactersFull/10815001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10815001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10825001_3/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10825001_23_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10825001_23_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90821502", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/10315001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10315001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10325001_3/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10325001_23_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10325001_23_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90321502", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/10215001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10215001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10225001_3/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10225001_23_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10225001_23_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90221502", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/10515001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10515001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10525001_2/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10525001_22_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10525001_22_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90521501", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/10615001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10615001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10625001_2/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10625001_22_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10625001_22_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90622502", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/10715001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10715001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10725001_2/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10725001_22_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10725001_22_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90722501", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/10115001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10115001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10125001_2/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10125001_22_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10125001_22_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90121501", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/10415001", BundleCacheLevel.MIN, true), 
            new LoadInfo("Voice/10415001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10425001_2/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10425001_22_m_w101_0/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/10425001_22_m_w101_1/ally", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/90421501", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/30300000", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/30300000/enemy", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/20300001", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/30400000/enemy", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/20400011", BundleCacheLevel.MIN, true), 
            new LoadInfo("CharactersFull/29000002", BundleCacheLevel.MIN, true), 
            new LoadInfo("UnitImages/29000002/enemy", BundleCacheLevel.MIN, true), 
            new LoadInfo("ExcludeUnitImages", BundleCacheLevel.MIN, true), 
            new LoadInfo("SkillLwf/30010003", BundleCacheLevel.MIN, true), 
        };
        
        public override IEnumerator LoadWait()
        {
            // Removes every entry whose assetName starts with "Voice/", which is eight of the 57
            // and leaves 49.
            if (!AssetBundleService.Instance.IsLoadVoice)
                infos.RemoveAll(i => i.assetName.StartsWith("Voice/"));
            // Hands the list, trimmed or not, to the base class's LoadWait overload and yields
            // until that finishes.
            yield return LoadWait(infos);
        }
    }
}
