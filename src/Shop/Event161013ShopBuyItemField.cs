/*
 * Drives one row of the event shop list. A row shows a shop entry's name, description, first
 * price, category icon and image, and offers a dropdown of purchasable counts. The change button
 * stays enabled only while the held currency covers the chosen count. Setup stores the entry, row
 * index and currency and picks the price, then SetField rebuilds the row, and Setup can run again
 * on the same row to refresh it. OnValueChanged from the dropdown updates itemNum and re-checks
 * the button, and a click raises onClickChangeEvent with the entry, price, count and row index.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System.Collections.Generic;
using UniRx;

namespace Quavibex
{
    public class Event161013ShopBuyItemField : MonoBehaviour
    {
        #region public constant
        /// <summary>
        /// Values compared against shop.type to pick the category texture and the icon path.
        /// </summary>
        public static class Constants
        {
            public const int Type_Category_01 = 1;
            public const int Type_Category_02 = 2;
            public const int Type_Category_03 = 3;
            public const int Type_Category_04 = 4;
            public const int Type_Category_05 = 5;
            public const int Type_Category_06 = 6;
            public const int Type_Category_07 = 7;
            public const int Type_Category_08 = 8;
            public const int Type_Category_09 = 9;
            public const int Type_Category_10 = 10;
        }
        #endregion

        #region private constant
        private enum eRequestType
        {
            GET_ALL_PRODUCTS = 0,
            PRODUCE = 1,
        }
        #endregion

        #region public variable
        /// <summary>
        /// Raised with the shop, the chosen price, the chosen count and this row's index.
        /// </summary>
        public event System.Action<Shop, Shop.Price, int, int> onClickChangeEvent;
        #endregion

        #region private variable
        //イメージ画像
        [SerializeField]
        private UnityEngine.UI.Image itemImage;
        //品名テキスト
        [SerializeField]
        private UnityEngine.UI.Text itemNameText;
        //品名説明テキスト
        [SerializeField]
        private UnityEngine.UI.Text itemDescriptionText;
        //ジェム
        [SerializeField]
        private UnityEngine.UI.Text needCoinText;
        //変えるボタン
        [SerializeField]
        private UnityEngine.UI.Button changeButton;
        //カテゴリーアイコン
        [SerializeField]
        private CategoryIcon categoryIconPrefab;
        [SerializeField]
        private GameObject categoryIconObject;
        //SOLD OUT
        [SerializeField]
        private GameObject soldOutObject;
        //数をかえる
        [SerializeField]
        private UnityEngine.UI.Dropdown dropDown;
        //購入可能数アイコン
        [SerializeField]
        private ItemSaleIcon ItemSalePrefab;
        [SerializeField]
        private GameObject ItemSaleObject;

        private CategoryIcon categoryIcon;

        /// <summary>
        /// itemNum is the chosen count. It starts at 1 in Awake and carries over into later Setup
        /// calls unless SetField clamps it.
        /// </summary>
        private int itemIndex;
        private int itemNum;

        //shopmodel
        private Shop shop;

        //price
        private Shop.Price price;

        //所持金
        private long currency;
        #endregion

        #region Monobehaviour functions
        //Viewが生成された際に呼ばれる関数
        public void Awake()
        {
            // Starts at one unit so the button check has a count before the dropdown is touched.
            itemNum = 1;
            //変えるボタンイベント登録
            this.changeButton
                .OnClickAsObservable()
                    .Subscribe(_ =>
                    {
                        onChangeClick();
                    });
        }
        #endregion

        #region public function
        //初期設定
        public void Setup(Shop shop , int itemIndex, long currency)
        {
            this.currency = currency;
            this.shop = shop;
            this.itemIndex = itemIndex;


            // The chosen price is the first entry of prices, or a default Shop.Price when the list
            // is null or empty.
            Shop.Price castPrice = null;

            if (this.shop.prices == null)
            {
                castPrice = new Shop.Price();
            }
            else if (this.shop.prices.Count > 0)
            {
                castPrice = this.shop.prices[0];
            }
            else
            {
                //priceに値が来てない場合は0円に
                castPrice = new Shop.Price();
            }

            this.price = castPrice;
            //UI設定
            SetField();


        }
        #endregion

        #region private function
        //UI設定
        private void SetField()
        {
            itemNameText.text = this.shop.name;
            itemDescriptionText.text = this.shop.description;
            // Follows the same rule as the price choice: prices[0].priceValue, or "0" when there
            // are no prices.
            needCoinText.text = shop.prices != null && shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";

            //ボタンのインスタンスが登録されていたら消す
            if (this.categoryIcon != null)
            {
                // Removing the icon from an earlier call keeps a refreshed row from stacking
                // icons.
                Destroy(this.categoryIcon.gameObject);
            }

            //ボタンのインスタンスを登録
            this.categoryIcon = Instantiate(categoryIconPrefab);
            this.categoryIcon.transform.SetParent(categoryIconObject.transform, false);

            // Types 2 and 9 load equipment icons and the other listed types load item icons.
            // Unlisted types leave the icon untextured and the image unchanged.
            switch (shop.type)
            {
                case Constants.Type_Category_01:
                    categoryIcon.ChangeTexture("category01");
                    //イメージ画像
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_02:
                    categoryIcon.ChangeTexture("category02");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_03:
                    categoryIcon.ChangeTexture("category03");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_04:
                    categoryIcon.ChangeTexture("category04");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_05:
                    categoryIcon.ChangeTexture("category05");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_06:
                    categoryIcon.ChangeTexture("category06");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_07:
                    categoryIcon.ChangeTexture("category07");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_08:
                    categoryIcon.ChangeTexture("category08");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_09:
                    categoryIcon.ChangeTexture("category09");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)));
                    break;
                case Constants.Type_Category_10:
                    categoryIcon.ChangeTexture("category10");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));
                    break;
            }

            //アイコンのインスタンスが登録されていたら消す
            foreach(Transform childs  in ItemSaleObject.transform)
            {
                // Every sale icon under ItemSaleObject is destroyed before one may be re-added
                // below.
                Destroy(childs.gameObject);
            }

            //iconType1の時はアイコン設定
            if (shop.iconType == 1)
            {
                // iconType 1 adds a sale icon and also writes canPurchaseCount = 1 into the Shop
                // object itself, which limits the dropdown below to one option.
                var ItemSale = Instantiate(ItemSalePrefab);
                ItemSale.transform.SetParent(ItemSaleObject.transform, false);
                ItemSale.ChangeTexture("0");

                shop.canPurchaseCount = 1;
            }

            //完売してなかったら
            if (shop.soldOutFlg == false)
            {
                List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
                // Builds one option per count from 1 up to canPurchaseCount, so 3 gives "1 個", "2
                // 個", "3 個". Options are assigned inside the loop, so a count below 1 leaves the
                // previous options in place.
                for (int i = 1; i <= shop.canPurchaseCount; i++)
                {
                    Dropdown.OptionData do1 = new Dropdown.OptionData();
                    do1.text = string.Format("{0} 個", i.ToString());
                    list.Add(do1);
                    this.dropDown.options = list;
                }

                // Clamps a count left over from an earlier Setup, so 5 becomes 3 when only 3 can
                // be bought.
                if (this.itemNum > shop.canPurchaseCount)
                {
                    this.itemNum = shop.canPurchaseCount;
                }
                this.dropDown.interactable = true;
                this.soldOutObject.SetActive(false);
                CheckChangeButton();
            }
            //完売してたら
            else
            {
                // Sold out: the dropdown is emptied and disabled, the button is disabled and the
                // sold-out overlay is shown.
                this.dropDown.options = new List<Dropdown.OptionData>();
                this.dropDown.interactable = false;
                this.changeButton.interactable = false;
                this.soldOutObject.SetActive(true);
            }
        }

        //変えるボタンの状況チェック
        public void CheckChangeButton()
        {
            // Compares against shop.priceValue, not the chosen price. Example: currency 100, count
            // 3 and price 40 need 120, so the button is disabled.
            if (this.currency < (this.itemNum * this.shop.priceValue))
            {
                this.changeButton.interactable = false;
            }
            else
            {
                this.changeButton.interactable = true;
            }
        }

        //ドロップダウンリストを変えた際のアレ
        public void OnValueChanged(int result)
        {
            // Converts the zero-based dropdown index to a count: index 0 means 1 and index 2 means
            // 3. A negative index falls back to 1.
            this.itemNum = result >= 0 ? result + 1 : 1;
            CheckChangeButton();
        }

        //変えるボタンがクリックされたとき
        private void onChangeClick()
        {
            // With no subscriber the click does nothing.
            if (this.onClickChangeEvent == null) { return; }

            this.onClickChangeEvent(this.shop, this.price, this.itemNum, this.itemIndex);
        }
        #endregion
    }
}
