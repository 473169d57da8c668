/*
 * Confirmation popup for buying a shop entry. OnViewDidLoad reads the Context passed with the
 * view, works out the quantity, wires the two buttons and calls Setup. Setup fills the name,
 * description, quantity line and cost, then adds a category icon and an item sprite chosen by
 * shop.type. Either button first requests removal of the popup and then invokes the matching
 * Context callback, if one is set. The Context is the popup's only input, so callers fill shop,
 * price and the callbacks, and optionally itemNum, before the view opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class Event16122801ShopBuyItemCheckPopUp : ViewBase
    {
        [SerializeField] private Image itemImage;
        [SerializeField] private Button changeButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Text itemNameText;
        [SerializeField] private Text itemDescriptionText;
        [SerializeField] private Text itemCountText;
        [SerializeField] private Text needMoneyText;
        [SerializeField] private CategoryIcon categoryIconPrefab;
        [SerializeField] private GameObject categoryIconObject;

        private int itemNum;
        private Quavibex.Models.Shop shop;
        private Quavibex.Models.Shop.Price price;

        /// <summary>
        /// The context is kept after loading because Setup and both click handlers read itemNum and
        /// the callbacks from it.
        /// </summary>
        private Context context;
        
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            shop       = context.shop;
            price      = context.price;
            // The default itemNum of -1, or any other negative value, falls back to
            // price.quantity; 0 or more is kept as given. For example, leaving itemNum at -1 with
            // a price.quantity of 10 gives 10.
            itemNum = context.itemNum > -1 ? context.itemNum : price.quantity;
            
            changeButton.OnClickAsObservable().Subscribe(_ => { OnChangeClick(); });
           
            cancelButton.OnClickAsObservable().Subscribe(_ => { OnCancelClick(); });

            Setup();

            yield break;
        }

        public void Setup()
        {
            itemNameText.text        = shop.name;
            itemDescriptionText.text = shop.description;
            // This line shows the unit priceValue and the quantity, so a priceValue of 50 with an
            // itemNum of 3 renders as 50 × 3 followed by the count suffix.
            itemCountText.text       = string.Format("{0} × {1}個", shop.priceValue.ToString(), itemNum.ToString());

            // The cost is multiplied only when the caller passed a positive itemNum, so 50 × 3
            // shows 150. When the quantity came from price.quantity, or itemNum was 0, only
            // price.priceValue is shown.
            if (0 < context.itemNum)
                needMoneyText.text = (price.priceValue * itemNum).ToString();
            else
                needMoneyText.text = price.priceValue.ToString();


            // ボトムカテゴリー生成
            var categoryIcon = Instantiate(categoryIconPrefab);
            // Passing false to SetParent makes the new icon take its layout from the container
            // instead of keeping its own world position.
            categoryIcon.transform.SetParent(categoryIconObject.transform, false);
            // Types 2 and 9 load from the equipment icon path and the other listed types from the
            // item icon path. A type outside 1–10 leaves the new icon's default texture and the
            // previous sprite in place. Each case parses iconId as a long, which throws on
            // non-numeric text, and each load is synchronous.
            switch (shop.type)
            {
                case 1:
                    categoryIcon.ChangeTexture("category01");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 2:
                    categoryIcon.ChangeTexture("category02");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 3:
                    categoryIcon.ChangeTexture("category03");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 4:
                    categoryIcon.ChangeTexture("category04");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 5:
                    categoryIcon.ChangeTexture("category05");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 6:
                    categoryIcon.ChangeTexture("category06");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 7:
                    categoryIcon.ChangeTexture("category07");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 8:
                    categoryIcon.ChangeTexture("category08");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 9:
                    categoryIcon.ChangeTexture("category09");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 10:
                    categoryIcon.ChangeTexture("category10");
                    itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
            }
        }

        private void OnChangeClick()
        {
            // Removal is requested before the callback runs, so a callback that opens another view
            // starts after this popup has asked to close.
            RemoveSelf();

            if (context.onChangeEvent == null)
            {
                return;
            }

            context.onChangeEvent();
        }

        private void OnCancelClick()
        {
            RemoveSelf();

            if (context.onCancelEvent == null)
            {
                return;
            }

            context.onCancelEvent();
        }

        public delegate void OnChangeEvent();
        public delegate void OnCancelEvent();

        /// <summary>
        /// Every field defaults to null except itemNum. Its value of -1 tells OnViewDidLoad that no
        /// quantity was chosen and price.quantity should be used.
        /// </summary>
        public class Context : ViewContext
        {
            public ShopBuyItemCheckPopUp.OnChangeEvent onChangeEvent;
            public ShopBuyItemCheckPopUp.OnCancelEvent onCancelEvent;
            public Quavibex.Models.Shop shop;
            public Quavibex.Models.Shop.Price price;
            public int itemNum = -1;
        }
    }
}
