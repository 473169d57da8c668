/*
 * Shows one reward as an icon plus an amount. SetPrize takes a fixed index from 0 to 6 for the
 * four resources, money, magic and battle coin, in that order, and sizes the icon to its sprite.
 * SetItemPrize loads an item icon from an asset bundle by icon id and scales it to 0.65 instead.
 * SetTextColor changes only the amount's color.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionPrizeSet : MonoBehaviour
    {
        /// <summary>数字テキスト部</summary>
        [SerializeField]
        private Text numText;

        /// <summary>アイコン画像部</summary>
        [SerializeField]
        private Image iconImage;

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

        /// <summary>
        /// 報酬設定表示処理
        /// </summary>
        /// <param name="type">ID</param>
        /// <param name="num">数量</param>
        public void SetPrize(int type, long num)
        {
            this.numText.text = num.ToString();

            // The index order must match the reward array built by MissionFrame; for example, type
            // 4 is money and type 6 is battle coin.
            switch (type)
            {
                case 0:
                    this.iconImage.sprite = resource1Sprite;
                    break;
                case 1:
                    this.iconImage.sprite = resource2Sprite;
                    break;
                case 2:
                    this.iconImage.sprite = resource3Sprite;
                    break;
                case 3:
                    this.iconImage.sprite = resource4Sprite;
                    break;
                case 4:
                    this.iconImage.sprite = moneySprite;
                    break;
                case 5:
                    this.iconImage.sprite = magicSprite;
                    break;
                case 6:
                    this.iconImage.sprite = battleCoinSprite;
                    break;
                // Any other type keeps the icon's previous sprite; the amount text is still
                // updated and SetNativeSize still runs.
                default:
                    break;
            }
            this.iconImage.SetNativeSize();
        }

        /// <summary>
        /// 報酬設定表示処理
        /// </summary>
        /// <param name="itemIconId">アイテムアイコンID</param>
        /// <param name="num">数量</param>
        public void SetItemPrize(long itemIconId, long num)
        {
            this.numText.text = num.ToString();
            // Unlike SetPrize, the native size is not applied; the icon's transform is scaled down
            // instead.
            this.iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
                ImageHelper.GetItemIconPath((int)itemIconId), BundleCacheLevel.MIN);
            this.iconImage.transform.transform.localScale = new Vector2(0.65F, 0.65F);
        }

        /// <summary>
        /// 数量文字カラー設定
        /// </summary>
        /// <param name="color">カラー</param>
        public void SetTextColor(Color color)
        {
            this.numText.color = color;
        }
    }
}
