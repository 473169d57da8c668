/*
 * Fills one row of the generation list from a JSON dictionary. It sets the card icon from card_id,
 * creates job and race icons under their bases, chooses a background by rarity and sets the card
 * name. Each Setup call instantiates one new job icon and one new race icon.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;
using Quavibex.Queries;
using System;
using Quavibex.Models;

namespace Quavibex
{
    public class GenerationListName : MonoBehaviour
    {
        #region [UIパーツ]
        /// <summary>
        /// 背景
        /// </summary>
        [SerializeField]
        private Image backgroundImage;

        /// <summary>
        /// 背景画像変更用
        /// </summary>
        [SerializeField]
        private List<Sprite> backgroundSprites;

        /// <summary>
        ///　名前
        /// </summary>
        [SerializeField]
        private Text nameText;

        /// <summary>
        /// アイコン
        /// </summary>
        [SerializeField]
        private GameObject riseIcon;

        /// <summary>
        /// カードアイコン
        /// </summary>
        [SerializeField]
        private Image charaIcon;

        /// <summary>
        /// 職業表示ベース
        /// </summary>
        [SerializeField]
        private Transform jobBase;

        /// <summary>
        /// 職業アイコンプレファブ
        /// </summary>
        [SerializeField]
        private JobBasisIcon jobIconPrefab;

        /// <summary>
        /// 種族表示ベース
        /// </summary>
        [SerializeField]
        private Transform raceBase;

        /// <summary>
        /// アイコンプレファブ
        /// </summary>
        [SerializeField]
        private RaceIcon raceIconPrefab;
        #endregion

        /// <summary>
        /// データを設定
        /// </summary>
        public void Setup(JsonDictionary d)
        {
            // ライズアイコンはとりあえず非表示で
            riseIcon.SetActive(false);

            // カード画像
            var cardId = d.GetValue<string>("card_id", string.Empty);
            // card_id arrives as a string and is converted to a long to build the icon path.
            charaIcon.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(Convert.ToInt64(cardId)), BundleCacheLevel.MIN);

            // 職業アイコン
            var jobBasisIcon = UnityEngine.Object.Instantiate(jobIconPrefab);
            // Passing false keeps the prefab's local values relative to the base, and the local
            // position is then zeroed to place the icon at the base origin; the race icon is
            // placed the same way.
            jobBasisIcon.gameObject.transform.SetParent(jobBase, false);
            jobBasisIcon.gameObject.transform.localPosition = Vector3.zero;
            jobBasisIcon.ChangeTexture(d.GetValue<string>("job_id", string.Empty));

            // 種族アイコン
            var raceIcon = UnityEngine.Object.Instantiate(raceIconPrefab);
            raceIcon.gameObject.transform.SetParent(raceBase, false);
            raceIcon.gameObject.transform.localPosition = Vector3.zero;
            raceIcon.ChangeTexture(d.GetValue<string>("tribe", string.Empty));

            // 背景
            var rarity = d.GetValue<string>("rarity", string.Empty);
            // Rarity is parsed from its string form into a 16-bit integer.
            var rarityNum = Convert.ToInt16(rarity);
            // backgroundSprites needs at least three entries: rarity 5 or more uses index 2, 3 or
            // 4 uses index 1, and anything lower uses index 0. For example, "4" picks index 1.
            if (rarityNum >= 5)
            {
                backgroundImage.sprite = backgroundSprites[2];
            }
            else if (rarityNum >= 3)
            {
                backgroundImage.sprite = backgroundSprites[1];
            }
            else
            {
                backgroundImage.sprite = backgroundSprites[0];
            }

            // 名前
            nameText.text = d.GetValue<string>("card_name", string.Empty);
        }
    }
}
