/*
 * Displays one post-battle reward entry. setup stores a RankPrize and a clear flag, then
 * setAchievement picks the icon, the label and the amount from the prize type, and shows or hides
 * the achievement object according to the clear flag. Card and recipe types hide the amount text.
 * ItemOnFrameDisp toggles a separate frame object on its own.
 */
using static Quavibex.Models.QuestStage;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 戦闘終了後の成果項目1つ分を表すMODEL
    /// </summary>
    public class AchievementModel : MonoBehaviour
    {
        /// <summary>
        /// スプライト画像を管理するGameObject
        /// </summary>
        [SerializeField]
        private GameObject m_goAchievement = null;

        /// <summary>
        /// 成果の量を表示するText
        /// </summary>
        [SerializeField]
        private Text m_itemNumText = null;

        /// <summary>
        /// Icon for the reward. Depending on the prize type, its sprite is one of the serialized
        /// sprites below or one loaded from an asset bundle.
        /// </summary>
        [SerializeField]
        private Image itemImage;

        /// <summary>
        /// 界貨アイコン
        /// </summary>
        [SerializeField]
        private Sprite moneySprite;

        /// <summary>
        /// 戦貨アイコン
        /// </summary>
        [SerializeField]
        private Sprite battleCoinSprite;

        /// <summary>
        /// Sprite for prize type 2, whose amount is read from info.magic.
        /// </summary>
        [SerializeField]
        private Sprite magicSprite;

        /// <summary>
        /// 目標
        /// </summary>
        [SerializeField]
        private TargetItem targetItem;

        /// <summary>
        /// Frame object that only ItemOnFrameDisp shows or hides; setAchievement does not touch it.
        /// </summary>
        [SerializeField]
        private GameObject itemOnFrame;

        /// <summary>
        /// クリア成功時フラグ
        /// </summary>
        private bool m_clearFlag = false;

        /// <summary>
        ///成果
        /// </summary>
        private RankPrize info;

        /// <summary>
        /// 初期化処理
        /// </summary>
        void Start()
        {
            // Only resets the field. The achievement object's visibility is set inside
            // setAchievement, which reads the flag as it stands when setup runs.
            this.m_clearFlag = false;
        }

        /// <summary>
        /// Entry point for callers: it stores the prize and the clear result, then redraws at once.
        /// Calling it again with another prize replaces the whole display.
        /// </summary>
        public void setup(RankPrize info, bool clear)
        {
            this.info = info;

            m_clearFlag = clear;
            setAchievement();
        }

        /// <summary>
        /// 報酬の表示大セット
        /// </summary>
        private void setAchievement()
        {
            // A null prize leaves every child object as it was, including m_goAchievement, because
            // this return comes before the clear-flag branch.
            if (null == info)
            {
                return;
            }
            // Prize types 0 to 6 each choose an icon source, a label and an amount. Any other
            // value matches no case, so only the clear-flag toggle below runs.
            switch (info.prizeType)
            {
                case 3:
                    this.itemImage.gameObject.SetActive(true);
                    this.m_itemNumText.gameObject.SetActive(true);
                    this.targetItem.SetItem(info.itemName);
                    // Types 3 and 4 parse iconId as a long to build the bundle path: type 3 uses
                    // the item icon path, type 4 the equipment icon path. A non-numeric iconId
                    // makes long.Parse throw, and the rest of the method does not run.
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(info.iconId)), BundleCacheLevel.MIN, false);
                    this.m_itemNumText.text = info.quantity.ToString();
                    break;
                case 4:
                    this.itemImage.gameObject.SetActive(true);
                    this.m_itemNumText.gameObject.SetActive(true);
                    this.targetItem.SetItem(info.itemName);
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(info.iconId)), BundleCacheLevel.MIN, false);
                    this.m_itemNumText.text = info.quantity.ToString();
                    break;
                case 2:
                    this.itemImage.gameObject.SetActive(true);
                    this.m_itemNumText.gameObject.SetActive(true);
                    this.itemImage.sprite = this.magicSprite;
                    // Types 0, 1 and 2 use a fixed label and a serialized sprite, not data from
                    // the prize. Each reads its amount from a type-specific field instead of
                    // quantity.
                    this.targetItem.SetItem("御統珠");
                    this.m_itemNumText.text = info.magic.ToString();
                    break;
                case 0:
                    this.itemImage.gameObject.SetActive(true);
                    this.m_itemNumText.gameObject.SetActive(true);
                    this.itemImage.sprite = this.moneySprite;
                    this.m_itemNumText.text = info.money.ToString();
                    this.targetItem.SetItem("界貨");
                    break;
                case 1:
                    this.itemImage.gameObject.SetActive(true);
                    this.m_itemNumText.gameObject.SetActive(true);
                    this.itemImage.sprite = this.battleCoinSprite;
                    this.targetItem.SetItem("戦貨");
                    this.m_itemNumText.text = info.battleCoin.ToString();
                    break;
                case 5:
                    this.itemImage.gameObject.SetActive(true);
                    // Card and recipe rewards hide the amount text and show only a name. The icon
                    // comes from cardId or recipeId parsed as a long, and the recipe icon is
                    // looked up with the equipment icon path.
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(long.Parse(info.cardId)), BundleCacheLevel.MIN, false);
                    this.m_itemNumText.gameObject.SetActive(false);
                    this.targetItem.SetItem(info.cardName);
                    break;
                case 6:
                    this.itemImage.gameObject.SetActive(true);
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(info.recipeId)), BundleCacheLevel.MIN, false);
                    this.targetItem.SetItem(info.recipeName);
                    this.m_itemNumText.gameObject.SetActive(false);
                    break;
            }

            //クリア成功時
            if (this.m_clearFlag)
            {
                // The achievement object follows the clear flag on every call with a non-null
                // prize, so a later setup with clear set to false hides it again.
                this.m_goAchievement.SetActive(true);
            }
            //クリア無し
            else
            {
                this.m_goAchievement.SetActive(false);

            }
        }
        public void ItemOnFrameDisp(bool disp)
        {
            this.itemOnFrame.SetActive(disp);
        }

    }
}
