/*
 * Shows a single reward for a mission as an icon and "×amount" text. Only the first non-zero
 * amount is used, checked in the order resource1 to resource4, money, magic, battle coin, item 1
 * and item 2; later rewards are ignored even when present. The two items take their icons from an
 * asset bundle by icon id, and the rest use serialized sprites. Awake clears the text, so a
 * mission whose amounts are all zero shows no text and keeps the image's current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionSecretItem : MonoBehaviour
    {
        /// <summary>アイコン画像</summary>
        [SerializeField]
        private Image iconImage;
        /// <summary>枠画像</summary>
        [SerializeField]
        private Image frameImage;
        /// <summary>
        /// リソースアイコン（スプライト）参照
        /// </summary>
        [SerializeField]
        private Sprite moneySprite;
        [SerializeField]
        private Sprite battleCoinSprite;
        [SerializeField]
        private Sprite magicSprite;
        [SerializeField]
        private Sprite resource1Sprite;
        [SerializeField]
        private Sprite resource2Sprite;
        [SerializeField]
        private Sprite resource3Sprite;
        [SerializeField]
        private Sprite resource4Sprite;
        /// <summary>数量テキスト</summary>
        [SerializeField]
        private Text quantityText;

        private void Awake()
        {
            this.quantityText.text = string.Empty;
        }

        /// <summary>
        /// アイコン取得処理
        /// </summary>
        /// <param name="missionInfo">ミッション情報</param>
        public void SetupInfo(Models.Mission missionInfo)
        {
            // The test is for non-zero, not positive, so a negative amount is shown as well.
            if (0 != missionInfo.resource1)
            {
                // Example: resource1 0, money 50 and magic 2 gives "×50" with the money sprite,
                // and the magic reward is not shown.
                this.quantityText.text = "×" + missionInfo.resource1.ToString();
                this.iconImage.sprite = resource1Sprite;
            }
            else if (0 != missionInfo.resource2)
            {
                this.quantityText.text = "×" + missionInfo.resource2.ToString();
                this.iconImage.sprite = resource2Sprite;
            }
            else if (0 != missionInfo.resource3)
            {
                this.quantityText.text = "×" + missionInfo.resource3.ToString();
                this.iconImage.sprite = resource3Sprite;
            }
            else if (0 != missionInfo.resource4)
            {
                this.quantityText.text = "×" + missionInfo.resource4.ToString();
                this.iconImage.sprite = resource4Sprite;
            }
            else if (0 != missionInfo.money)
            {
                this.quantityText.text = "×" + missionInfo.money.ToString();
                this.iconImage.sprite = moneySprite;
            }
            else if (0 != missionInfo.magic)
            {
                this.quantityText.text = "×" + missionInfo.magic.ToString();
                this.iconImage.sprite = magicSprite;
            }
            else if (0 != missionInfo.battleCoin)
            {
                this.quantityText.text = "×" + missionInfo.battleCoin.ToString();
                this.iconImage.sprite = battleCoinSprite;
            }
            else if (0 != missionInfo.itemQuantity1)
            {
                this.quantityText.text = "×" + missionInfo.itemQuantity1.ToString();

                // The icon path comes from ImageHelper.GetItemIconPath, with itemIconId1 narrowed
                // to int.
                this.iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
                ImageHelper.GetItemIconPath((int)missionInfo.itemIconId1), BundleCacheLevel.MIN);
            }
            else if (0 != missionInfo.itemQuantity2)
            {
                this.quantityText.text = "×" + missionInfo.itemQuantity2.ToString();

                this.iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
                ImageHelper.GetItemIconPath((int)missionInfo.itemIconId2), BundleCacheLevel.MIN);
            }
        }
    }
}
