/*
 * Shows a purchase confirmation for a shop item: name, description, count, total cost, currency
 * icon, category icon and item image. Confirm and cancel buttons each close it and run an optional
 * callback. OnViewDidLoad takes the Context, works out the count and wires the buttons before
 * calling Setup. Setup then chooses the cost text, the currency sprite from priceType, and the
 * category texture and icon path from the shop type.
 */
using System;
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ShopBuyItemCheckPopUp : ViewBase
    {
        #region Delegate

        public delegate void OnCancelEvent();
        public delegate void OnChangeEvent();

        /// <summary>
        /// itemNum defaults to -1, which means the count comes from price.quantity. Both shop and
        /// price must be non-null.
        /// </summary>
        public class Context : ViewContext
        {
            public OnChangeEvent onChangeEvent;
            public OnCancelEvent onCancelEvent;
            public Shop shop;
            public Shop.Price price;
            // 0未満の場合Price個数
            public int itemNum = -1;
        }
        #endregion

        [SerializeField]
        private Image itemImage;
        [SerializeField]
        private Button changeButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemDescriptionText;
        [SerializeField]
        private Text itemCountText;
        [SerializeField]
        private Text needMoneyText;
        [SerializeField]
        private CategoryIcon categoryIconPrefab;
        [SerializeField]
        private GameObject categoryIconObject;
        [SerializeField]
        private Image moneyImage;
        [SerializeField]
        private Sprite moneySprite;
        [SerializeField]
        private Sprite battleCoinSprite;
        [SerializeField]
        private Sprite magicSprite;

        /// <summary>
        /// The count that is displayed, resolved once in OnViewDidLoad.
        /// </summary>
        private int itemNum;

        // 表示内容.
        private Shop shop;
        private Shop.Price price;
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.shop = context.shop;
            this.price = context.price;

            // A context value of 3 gives 3, and 0 counts as explicit and gives 0. Only -1 or lower
            // falls back to the price, for example quantity 10.
            this.itemNum = context.itemNum > -1 ? context.itemNum : price.quantity;

            this.changeButton.OnClickAsObservable().Subscribe(_ => OnChangeClick());
            this.cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelClick());

            Setup();

            yield break;
        }

        public void Setup()
        {
            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            // Example: 3 shows as "3個".
            itemCountText.text = $"{itemNum.ToString()}個";

            // The cost is multiplied only when the caller passed a positive count. With itemNum 3
            // and priceValue 50 it shows 150. When the count came from price.quantity, or the
            // caller passed 0, priceValue is shown unchanged. For example, quantity 10 shows "10個"
            // and 50.
            if (0 < context.itemNum)
            {

                needMoneyText.text = (price.priceValue * itemNum).ToString();
            }
            else
            {
                needMoneyText.text = price.priceValue.ToString();
            }


            // priceType 1 selects the magic sprite and 3 selects the battle coin sprite. Every
            // other value, including 2 or 0, falls to the money sprite.
            if (this.shop.priceType == 1)
            {
                this.moneyImage.sprite = this.magicSprite;
            }
            else if (this.shop.priceType == 3)
            {
                this.moneyImage.sprite = this.battleCoinSprite;
            }
            else
            {
                this.moneyImage.sprite = this.moneySprite;
            }

            // A new category icon is created on every Setup call, so calling the public Setup
            // again adds a second icon under the same parent.
            var categoryIcon = (CategoryIcon)Instantiate(categoryIconPrefab);
            categoryIcon.transform.SetParent(categoryIconObject.transform, false);

            // Types 2 and 9 load from the equipment icon path and the others from the item icon
            // path. An unknown type leaves the category icon on its prefab texture and the image
            // sprite unchanged.
            switch (shop.type)
            {
                case 1: // 道具
                    categoryIcon.ChangeTexture("category01");
                    // long.Parse throws on a non-numeric iconId, which stops Setup partway after
                    // the category icon has already been created.
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 2: // 武器
                    categoryIcon.ChangeTexture("category02");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 3: // バレッタ
                    categoryIcon.ChangeTexture("category03");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 4: // ワンポイント
                    categoryIcon.ChangeTexture("category04");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 5: // 進化素材
                    categoryIcon.ChangeTexture("category05");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 6: // チケット
                    categoryIcon.ChangeTexture("category06");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 7: // 経験値
                    categoryIcon.ChangeTexture("category07");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 8: // 能力
                    categoryIcon.ChangeTexture("category08");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 9: // 出撃者
                    categoryIcon.ChangeTexture("category09");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 10: // スタミナ
                    categoryIcon.ChangeTexture("category10");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                default:
                    break;
            }
        }

        private void OnChangeClick()
        {
            // The pop-up is removed before the confirm callback runs.
            RemoveSelf();

            if (this.context.onChangeEvent == null)
                return;
            this.context.onChangeEvent();
        }

        private void OnCancelClick()
        {
            // Cancel follows the same order: remove, then call the callback if one is set.
            RemoveSelf();

            if (this.context.onCancelEvent == null)
                return;
            this.context.onCancelEvent();
        }
    }
}
