/*
 * One row of the event shop list. Setup stores a shop and its list index, and SetField rebuilds
 * the row from it: it replaces earlier category and sale icons, fills the texts, stock and a
 * quantity dropdown, and enables the change button only when battle coins suffice. OnValueChanged
 * updates the chosen count, and a change click raises onClickChangeEvent with the shop, price,
 * count and index for the owning window. Setup can be called again on the same row to show new
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
    public class Event16121501ShopBuyItemField : MonoBehaviour
    {
        [SerializeField]
        private Image itemImage;

        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemDescriptionText;
        [SerializeField]
        private Text needCoinText;

        [SerializeField]
        private Button changeButton;

        [SerializeField]
        private CategoryIcon categoryIconPrefab;
        [SerializeField]
        private GameObject categoryIconObject;

        [SerializeField]
        private GameObject soldOutObject;

        [SerializeField]
        private Dropdown dropDown;

        [SerializeField]
        private ItemSaleIcon ItemSalePrefab;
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

        [SerializeField]
        private GameObject stockImage;
        [SerializeField]
        private Text stockText;

        /// <summary>
        /// Named category type values 1 to 6; the switch in SetField compares shop.type against
        /// plain numbers.
        /// </summary>
        public static class Constants
        {
            // アイテムのカテゴリーを表す
            public const int Type_Category_01 = 1;
            public const int Type_Category_02 = 2;
            public const int Type_Category_03 = 3;
            public const int Type_Category_04 = 4;
            public const int Type_Category_05 = 5;
            public const int Type_Category_06 = 6;
        }

        /// <summary>
        /// Arguments are the shop, its first price, the selected count and the row index from
        /// Setup.
        /// </summary>
        public event Action<Shop, Shop.Price, int, int> onClickChangeEvent;

        private int itemIndex;
        /// <summary>
        /// Selected count, which starts at 1 in Awake; it survives later Setup calls and is clipped
        /// to canPurchaseCount when the shop is not sold out.
        /// </summary>
        private int itemNum;

        private Shop shop;
        private Shop.Price price;
        private enum eRequestType
        {
            GET_ALL_PRODUCTS,
            PRODUCE,
        }

        public void Awake()
        {
            itemNum = 1;
            changeButton.OnClickAsObservable().Subscribe(_ => onChangeClick());
            }

        public void Setup(Shop shop, int itemIndex)
           {
            this.shop = shop;
            this.itemIndex = itemIndex;
            // A null or empty price list falls back to a new Price, so price is never null when
            // the change event passes it on.
            this.price = this.shop.prices == null ? new Shop.Price() : this.shop.prices.Count > 0 ? this.shop.prices[0] : new Shop.Price();
            SetField();
        }


        private void SetField()
        {
            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            // The cost text reads the first price's priceValue, or "0" when there are no prices;
            // the coin check below uses shop.priceValue.
            needCoinText.text = shop.prices != null && shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";
            // A priceType of 3 shows the battle coin sprite; 1 and every other value show the
            // money sprite.
            if (shop.priceType == 1)
            {
                moneyImage.sprite = moneySprite;
            }
            else if (shop.priceType == 3)
            {
                moneyImage.sprite = battleCoinSprite;
            }
            else
            {
                moneyImage.sprite = moneySprite;
            }

            // Old icons are destroyed first, so repeated Setup calls leave a single category icon
            // once Unity's end-of-frame Destroy has run.
            foreach (Transform childTransform in categoryIconObject.transform)
            {
                Destroy(childTransform.gameObject);
            }
            CategoryIcon categoryIcon = Instantiate(categoryIconPrefab);
            categoryIcon.transform.SetParent(categoryIconObject.transform, false);
            // Only types 1 to 6 are handled here: type 2 loads an equipment icon and the others
            // load item icons. Any other type keeps the prefab's texture and the previous image.
            switch (shop.type)
            {
                case 1:
                    categoryIcon.ChangeTexture("category01");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 2:
                    categoryIcon.ChangeTexture("category02");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 3:
                    categoryIcon.ChangeTexture("category03");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 4:
                    categoryIcon.ChangeTexture("category04");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 5:
                    categoryIcon.ChangeTexture("category05");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 6:
                    categoryIcon.ChangeTexture("category06");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
            }

            foreach (Transform childTransform in ItemSaleObject.transform)
            {
                Destroy(childTransform.gameObject);
            }
            // An iconType of 1 shows sale icon "0" and writes canPurchaseCount = 1 onto the passed
            // Shop. An iconType of 2 uses canPurchaseCount as the texture key. Other values show
            // no sale icon.
            if (shop.iconType == 1)
            {
                ItemSaleIcon itemSaleIcon = Instantiate(ItemSalePrefab);
                itemSaleIcon.transform.SetParent(ItemSaleObject.transform, false);
                itemSaleIcon.ChangeTexture("0");
                shop.canPurchaseCount = 1;
            }
            else if (shop.iconType == 2)
            {
                ItemSaleIcon itemSaleIcon = Instantiate(ItemSalePrefab);
                itemSaleIcon.transform.SetParent(ItemSaleObject.transform, false);
                itemSaleIcon.ChangeTexture(shop.canPurchaseCount.ToString());
            }

            // A negative buyLimit hides the stock image; otherwise the count is shown.
            if (shop.buyLimit < 0)
            {
                stockImage.SetActive(false);
            }
            else
            {
                stockImage.SetActive(true);
                stockText.text = shop.buyLimit.ToString();
            }

            if (!shop.soldOutFlg)
            {
                var optionDataList = new List<Dropdown.OptionData>();
                // Builds one option per purchasable count, labelled 1 up to canPurchaseCount; for
                // example, a canPurchaseCount of 3 gives "1 個", "2 個" and "3 個".
                for (int i = 1; i <= shop.canPurchaseCount; i++)
                {
                    var optionData = new Dropdown.OptionData();
                    optionData.text = string.Format("{0} 個", i.ToString());
                    optionDataList.Add(optionData);
                    dropDown.options = optionDataList;
                }

                // Clamps a count carried over from an earlier Setup; for example, 5 chosen before
                // with a new limit of 3 gives 3.
                if (itemNum > shop.canPurchaseCount)
                {
                    itemNum = shop.canPurchaseCount;
                }

                dropDown.interactable = true;
                soldOutObject.SetActive(false);
                CheckChangeButton();
            }
            else
            {
                // A sold-out shop clears the options and disables both the dropdown and the change
                // button.
                dropDown.options = new List<Dropdown.OptionData>();
                dropDown.interactable = false;
                changeButton.interactable = false;
                soldOutObject.SetActive(true);
            }
        }

        /// <summary>
        /// Enables the button only when battle coins cover itemNum × shop.priceValue; for example,
        /// 3 × 200 needs at least 600, and an exact match is enough.
        /// </summary>
        public void CheckChangeButton()
        {
            if (SingletonComponent<UserService>.Instance.resource.battleCoin < itemNum * shop.priceValue)
            {
                changeButton.interactable = false;
            }
            else
            {
                changeButton.interactable = true;
            }
        }


        /// <summary>
        /// Converts a dropdown index to a count: index 0 means 1 item and index 2 means 3, while a
        /// negative index falls back to 1.
        /// </summary>
        public void OnValueChanged(int result)
        {
            itemNum = result >= 0 ? result + 1 : 1;

            CheckChangeButton();
        }

        /// <summary>
        /// A click with no subscriber does nothing.
        /// </summary>
        private void onChangeClick()
        {
            if (onClickChangeEvent == null) return;
            onClickChangeEvent(shop, price, itemNum, itemIndex);
        }

    }
}
