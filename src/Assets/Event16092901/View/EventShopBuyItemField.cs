/*
 * One purchasable item row in the event shop. Setup fills name, description, unit price, currency
 * and category icons, a sale badge and a quantity dropdown from a Shop. It enables the buy button
 * when the item is not sold out and the user's battleCoin covers the chosen count times
 * shop.priceValue. OnValueChanged turns a dropdown index into a count and rechecks the button, and
 * pressing the button raises onClickChangeEvent with the shop, its first price, the count and the
 * row index. SetField destroys earlier category and sale icons before building new ones, so Setup
 * can run again on the same row.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;
using System;
using Quavibex.Models;

namespace Quavibex
{
    public class EventShopBuyItemField : MonoBehaviour
    {

        #region Constants

        /// <summary>
        /// Values matched against shop.type in SetField; type 2 is the only one that loads from the
        /// equipment icon path.
        /// </summary>
        public static class Constants
        {
            /// <summary>カテゴリー種別（素材）</summary>
            public const int Type_Category_01 = 1;

            /// <summary>カテゴリー種別（武器防具）</summary>
            public const int Type_Category_02 = 2;

            /// <summary>カテゴリー種別（その他）</summary>
            public const int Type_Category_03 = 3;

            /// <summary>カテゴリー種別（その他）</summary>
            public const int Type_Category_04 = 4;

            /// <summary>カテゴリー種別（その他）</summary>
            public const int Type_Category_05 = 5;

            /// <summary>カテゴリー種別（その他）</summary>
            public const int Type_Category_06 = 6;
        }

        #endregion


        #region SerializeField

        // 画像
        [SerializeField]
        private Image itemImage;

        // 商品名
        [SerializeField]
        private Text itemNameText;

        // 商品説明
        [SerializeField]
        private Text itemDescriptionText;

        // 商品必要コイン
        [SerializeField]
        private Text needCoinText;

        // ボタン
        [SerializeField]
        private Button changeButton;

        // カテゴリブロック
        [SerializeField]
        private CategoryIcon categoryIconPrefab;

        // カテゴリ
        [SerializeField]
        private GameObject categoryIconObject;

        // 売り切れオブジェクト
        [SerializeField]
        private GameObject soldOutObject;

        // 枚数
        [SerializeField]
        private Dropdown dropDown;

        //　ItemSaleのブロックアイコン
        [SerializeField]
        private ItemSaleIcon ItemSalePrefab;

        //　ItemSaleの親オブジェクト
        [SerializeField]
        private GameObject ItemSaleObject;

        [SerializeField]
        private Image moneyImage;

        [SerializeField]
        private Sprite moneySprite;

        [SerializeField]
        private Sprite battleCoinSprite;

        [SerializeField]
        private Sprite magicSprite;

        #endregion

        #region Field

        /// <summary>
        /// Arguments are the shop, its first price (never null here), the selected count and the
        /// index given to Setup.
        /// </summary>
        public event Action<Shop, Shop.Price, int, int> onClickChangeEvent;

        /// <summary>
        /// Not used by this row except to pass back through onClickChangeEvent.
        /// </summary>
        private int itemIndex;

        /// <summary>
        /// Selected count, starting at 1. It keeps its value across Setup calls, apart from being
        /// clamped to canPurchaseCount.
        /// </summary>
        private int itemNum;

        /// <summary>商品データ</summary>
        private Shop shop;

        /// <summary>商品購入データ</summary>
        private Shop.Price price;

        #endregion

        #region UnityMethods

        public void Awake()
        {
            itemNum = 1;
            changeButton.OnClickAsObservable().Subscribe(_ => onChangeClick());
        }

        #endregion



        #region Method

        public void Setup(Shop shop, int itemIndex)
        {
            this.shop = shop;
            this.itemIndex = itemIndex;

            // Null or empty prices fall back to a new Shop.Price, so the event never carries a
            // null price.
            this.price = this.shop.prices == null ? new Shop.Price() : (this.shop.prices.Count > 0 ? this.shop.prices[0] : new Shop.Price());
            SetField();
        }

        private void SetField()
        {

            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            needCoinText.text = shop.prices != null && shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";
            // priceType 3 shows the battle coin sprite; 1 and every other value show moneySprite.
            if (shop.priceType == 1)
            {
                moneyImage.sprite = moneySprite;
            }else if (shop.priceType == 3)
            {
                moneyImage.sprite = battleCoinSprite;
            }
            else
            {
                moneyImage.sprite = moneySprite;
            }

            //親子関係のオブジェクトを削除
            foreach(Transform n in categoryIconObject.transform){
                // Removes the icon left by an earlier Setup; Unity defers Destroy until after the
                // current update, so the old child is still listed until then.
                GameObject.Destroy(n.gameObject);
            }

            //カテゴリブロック生成
            var categoryIcon = Instantiate(categoryIconPrefab);
            //カテゴリブロックの親の設定
            categoryIcon.transform.SetParent(categoryIconObject.transform, false);

            
            // Types outside 1 to 6 leave itemImage as it was and the new icon without a
            // ChangeTexture call.
            switch (shop.type) {
                case Constants.Type_Category_01:
                    categoryIcon.ChangeTexture("category01");
                    // Loaded synchronously; long.Parse throws if iconId is not a decimal integer.
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_02:
                    categoryIcon.ChangeTexture("category02");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_03:
                    categoryIcon.ChangeTexture("category03");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_04:
                    categoryIcon.ChangeTexture("category04");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_05:
                    categoryIcon.ChangeTexture("category05");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_06:
                    categoryIcon.ChangeTexture("category06");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                }

                //親子関係のオブジェクトを削除
                foreach (Transform n in ItemSaleObject.transform) {
                    // Clears the badge from an earlier Setup. Then iconType 1 shows badge "0" and
                    // overwrites shop.canPurchaseCount with 1 on the passed Shop object, so the
                    // dropdown offers one entry. iconType 2 shows a badge named by
                    // canPurchaseCount, for example "3", and any other iconType leaves the area
                    // empty.
                    GameObject.Destroy(n.gameObject);
                }

            // iconType　1 = limited 2 =無制限
            if (shop.iconType == 1)
            {
                //　ItemSaleが最後の一個の時のブロックアイコン生成
                var ItemSale = Instantiate(ItemSalePrefab);
                //　ItemSaleが最後の一個の時の親子関係の構築
                ItemSale.transform.SetParent(ItemSaleObject.transform, false);
                //　ItemSaleが最後の一個の時のアイコン表示変更
                ItemSale.ChangeTexture("0");

                //　プルダウンメニュー内アイテムの数値を1にする
                shop.canPurchaseCount = 1;

            }
            else if (shop.iconType == 2)
            {
                //　ItemSaleの割引アイコン生成
                var ItemSale = Instantiate(ItemSalePrefab);
                //　ItemSaleの割引アイコンの親子関係の構築
                ItemSale.transform.SetParent(ItemSaleObject.transform, false);
                //　ItemSaleの割引アイコンのアイコン表示変更
                ItemSale.ChangeTexture(shop.canPurchaseCount.ToString());
            }

            // When not sold out, the dropdown gets one option per purchasable count; for example
            // canPurchaseCount 3 gives "1 個", "2 個", "3 個". The options are assigned inside the
            // loop, so a count of 0 or less leaves the dropdown's earlier options in place.
            if (shop.soldOutFlg == false) {

                //表示用リスト
                var options = new List<Dropdown.OptionData> { };

                for (int i = 1; i <= shop.canPurchaseCount; i++){
                    Dropdown.OptionData option = new Dropdown.OptionData();
                    option.text = string.Format("{0} 個",i.ToString());

                    //表示用ドロップダウンメニューリストの追加
                    options.Add(option);

                    //値に表示用リストを反映
                    dropDown.options = options;
                }

                //もし取得限界数を超えたら、限界数にする。
                if(itemNum > shop.canPurchaseCount)
                {
                    // Clamps a count kept from an earlier Setup; for example 5 with
                    // canPurchaseCount 3 becomes 3. The dropdown's own selected index is not
                    // changed here.
                    itemNum = shop.canPurchaseCount;
                }

                dropDown.interactable = true;
                soldOutObject.SetActive(false);
                // Runs after the clamp, so affordability uses the clamped count.
                CheckChangeButton();

            } else {
                var options = new List<Dropdown.OptionData> { };
                // When sold out, the dropdown is emptied and locked and the button is disabled,
                // whatever the coin balance.
                dropDown.options = options;
                dropDown.interactable = false;
                changeButton.interactable = false;
                soldOutObject.SetActive(true);
            }
        }

        public void CheckChangeButton()
        {
            // Disables the button when battleCoin is below count times shop.priceValue. For
            // example, 100 coins with count 3 and price 40 needs 120, so the button is off, while
            // count 2 needs 80 and turns it on.
            if (SingletonComponent<UserService>.Instance.resource.battleCoin < itemNum * shop.priceValue)
            {
                changeButton.interactable = false;
            }
            else
            {
                changeButton.interactable = true;
            }
        }

        public void OnValueChanged(int result)
        {
            // The dropdown index is zero-based, so index 2 means 3 items; a negative index counts
            // as 1. The count is not clamped here.
            itemNum = result >=0 ? result + 1 : 1;

            CheckChangeButton();
        }

        // ボタンを押したとき
        void onChangeClick()
        {
            // Without a handler the click does nothing; the row makes no purchase itself.
            if (onClickChangeEvent == null)
            {
                return;
            }

            //選択しているボタンから買う
            onClickChangeEvent(shop, price, itemNum, itemIndex);
        }

        enum eRequestType
        {
            /// <summary>商品一覧</summary>
            GET_ALL_PRODUCTS

            ,

            /// <summary>商品</summary>
            PRODUCE
        }

        #endregion
    }
}
