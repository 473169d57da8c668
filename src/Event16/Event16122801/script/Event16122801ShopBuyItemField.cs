/*
 * One row of the shop list, with a quantity dropdown. Setup picks the first price, or an empty
 * Price when there is none. SetField then rebuilds the row: texts, category icon and sprite by
 * shop.type, an optional sale badge by iconType, the stock label, a dropdown of quantities from 1
 * to canPurchaseCount, the sold-out state and the new marker. Dropdown changes reach itemNum
 * through OnValueChanged, and CheckChangeButton then rechecks whether the user's first event point
 * balance covers the total cost. A click raises onClickChangeEvent with the shop, price, itemNum
 * and the row's index. itemNum lasts across Setup calls and is only clamped to the new purchase
 * cap.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    public class Event16122801ShopBuyItemField : MonoBehaviour
    {          
        private enum eRequestType
        {   
            GET_ALL_PRODUCTS,   // 全商品取得
            PRODUCE,            // 商品作成
        }
        
        [SerializeField] private Image     itemImage;
        [SerializeField] private Text      itemNameText;
        [SerializeField] private Text      itemDescriptionText;
        [SerializeField] private Text      needCoinText;
        [SerializeField] private Button    changeButton;
        [SerializeField] private CategoryIcon categoryIconPrefab;
        [SerializeField] private GameObject categoryIconObject;
        [SerializeField] private GameObject soldOutObject;
        [SerializeField] private Dropdown    dropDown;
        [SerializeField] private ItemSaleIcon ItemSalePrefab;
        [SerializeField] private GameObject  ItemSaleObject;
        [SerializeField] private GameObject stockImage;
        [SerializeField] private Text       stockText;
        [SerializeField] private Animator  statusAnimator;
        
        /// <summary>
        /// This is the position the owning list gave the row. It is handed back on click so the
        /// listener can tell rows apart.
        /// </summary>
        private int        itemIndex;
        /// <summary>
        /// itemNum starts at 1 in Awake and survives later Setup calls; SetField only lowers it
        /// when it exceeds canPurchaseCount.
        /// </summary>
        private int        itemNum;
        private Shop       shop;
        private Shop.Price price;

        public event Action<Shop, Shop.Price, int, int> onClickChangeEvent;

        /// <summary>
        /// These values are matched against shop.type in SetField's switch to choose the category
        /// texture and icon path.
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

        public void Awake()
        {
            // A quantity of 1 matches the first dropdown option, because OnValueChanged maps
            // option index 0 to 1.
            itemNum = 1;

            changeButton.OnClickAsObservable().Subscribe(_ => { onChangeClick(); });
        }

        public void Setup(Shop shop, int itemIndex)
        {
            this.shop      = shop;
            this.itemIndex = itemIndex;
            price = null;
            // A null or empty prices list both give a fresh Shop.Price, so the click event never
            // carries a null price.
            if (this.shop.prices == null)
                price = new Shop.Price();
            else if (this.shop.prices.Count > 0)
                price = this.shop.prices[0];
            else
                price = new Shop.Price();
            SetField();
        }

        private void SetField()
        {
            itemNameText.text        = shop.name;
            itemDescriptionText.text = shop.description;
            needCoinText.text        = shop.prices != null && shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";

            // The old children are destroyed first because SetField runs again on every Setup,
            // including refreshes from the list window. Without this, each refresh would stack
            // another category icon.
            foreach (Transform child in categoryIconObject.transform) {
                Destroy(child.gameObject);
            }
            
            // ボトムカテゴリー生成
            var categoryIcon = Instantiate(categoryIconPrefab);
            categoryIcon.transform.SetParent(categoryIconObject.transform, false);
            // Types 2 and 9 use the equipment icon path and the other constants use the item icon
            // path. A type outside 1–10 keeps the previous sprite. iconId must parse as a long.
            switch (shop.type)
            {
                case Constants.Type_Category_01:
                    categoryIcon.ChangeTexture("category01");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_02:
                    categoryIcon.ChangeTexture("category02");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_03:
                    categoryIcon.ChangeTexture("category03");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_04:
                    categoryIcon.ChangeTexture("category04");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_05:
                    categoryIcon.ChangeTexture("category05");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_06:
                    categoryIcon.ChangeTexture("category06");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_07:
                    categoryIcon.ChangeTexture("category07");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                 case Constants.Type_Category_08:
                    categoryIcon.ChangeTexture("category08");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_09:
                    categoryIcon.ChangeTexture("category09");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case Constants.Type_Category_10:
                    categoryIcon.ChangeTexture("category10");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
            }

            foreach (Transform child in ItemSaleObject.transform){
                Destroy(child.gameObject);
            }
            // iconType 1 shows the badge with texture "0" and sets canPurchaseCount to 1 on the
            // Shop object itself, so the dropdown below offers one option. iconType 2 names the
            // badge texture by canPurchaseCount, for example 5 gives "5". Any other value shows no
            // badge.
            if (shop.iconType == 1)
            {
                var itemSaleIcon = Instantiate(ItemSalePrefab);
                itemSaleIcon.transform.SetParent(ItemSaleObject.transform, false);
                itemSaleIcon.ChangeTexture("0");
                shop.canPurchaseCount = 1;
            }
            else if (shop.iconType == 2)
            {
                var itemSaleIcon = Instantiate(ItemSalePrefab);
                itemSaleIcon.transform.SetParent(ItemSaleObject.transform, false);
                itemSaleIcon.ChangeTexture(shop.canPurchaseCount.ToString());
            }
            // A negative buyLimit hides the stock image; otherwise the raw buyLimit is shown.
            if(shop.buyLimit < 0)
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
                // This builds one option per quantity from 1 to canPurchaseCount, so 3 gives three
                // options with the count suffix. When canPurchaseCount is 0 or less, the loop body
                // never runs and dropDown.options is not reassigned.
                var dorpDownOption = new List<Dropdown.OptionData>();
                for (int i = 1; i <= shop.canPurchaseCount; i++)
                {
                    var option = new Dropdown.OptionData();
                    option.text = string.Format("{0} 個", i.ToString());
                    dorpDownOption.Add(option);
                    dropDown.options = dorpDownOption;
                }
                // Clamping keeps a quantity picked earlier within the new cap. For example, an
                // itemNum of 4 with a new canPurchaseCount of 2 becomes 2 before the button check.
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
                // A sold-out row clears the options and disables both controls, whatever the point
                // balance.
                dropDown.options = new List<Dropdown.OptionData>();
                dropDown.interactable = false;
                changeButton.interactable = false;
                soldOutObject.SetActive(true);
            }
            if (shop.newFlg)
            {
                SetNewState();
            }
            else
            {
                SetNotNewState();
            }
        }

        /// <summary>
        /// This uses the first event point entry, or 0 when there are none, and enables the button
        /// when the balance reaches itemNum × shop.priceValue. For example, with a balance of 1000
        /// and a priceValue of 300, itemNum 3 needs 900 and is enabled, while itemNum 4 needs 1200
        /// and is disabled.
        /// </summary>
        public void CheckChangeButton()
        {
            var shopPoint = UserService.Instance.status.eventPointList;
            var point     = 0L;
            if (shopPoint.Count > 0)
            {
                point = UserService.Instance.status.eventPointList[0].quantity;
            }

            if (point < itemNum * shop.priceValue)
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
            // Dropdown indices are zero-based, so index 2 becomes quantity 3, and a negative index
            // falls back to 1.
            itemNum = result >= 0 ? result + 1 : 1;
            CheckChangeButton();
        }

        // NewState有りの表示状態にさせる
        public void SetNewState()
        {
            statusAnimator.gameObject.SetActive(true);
        }
        
        // NewState無しの表示状態にさせる
        public void SetNotNewState()
        {
            statusAnimator.gameObject.SetActive(false);
        }
        

        private void onChangeClick()
        {
            if (onClickChangeEvent == null)
            {
                return;
            }
            
            // itemNum is passed as chosen; the total cost is left for the receiver to compute.
            onClickChangeEvent(shop, price, itemNum, itemIndex);
        }
    }
}
