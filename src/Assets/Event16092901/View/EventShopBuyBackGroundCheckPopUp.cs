/*
 * Confirmation popup for a background purchase. It shows the item's name, price and icon from the
 * Shop and Shop.Price in its Context, and both buttons close the popup before running the matching
 * optional callback. The popup makes no purchase itself; acting on the choice is left to
 * onChangeEvent.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{

    public class EventShopBuyBackGroundCheckPopUp : ViewBase
    {

        #region Context

        /// <summary>
        /// Filled by the opener; shop and price must be set, since Setup reads both without null
        /// checks.
        /// </summary>
        public class Context : ViewContext
        {
            public OnChangeEvent onChangeEvent;
            public OnCancelEvent onCancelEvent;
            /// <summary>商品データ</summary>
            public Shop shop;

            /// <summary>商品購入データ</summary>
            public Shop.Price price;
        }

        public delegate void OnCancelEvent();

        public delegate void OnChangeEvent();

        #endregion


        #region SerializeField

        /// <summary>画像</summary>
        [SerializeField]
        private Image itemImage;

        /// <summary>変更ボタン</summary>
        [SerializeField]
        private Button changeButton;

        /// <summary>キャンセルボタン</summary>
        [SerializeField]
        private Button cancelButton;

        /// <summary>商品名</summary>
        [SerializeField]
        private Text itemNameText;

        /// <summary>枚数</summary>
        [SerializeField]
        private Text needMoneyText;

        #endregion


        #region Field

        private Shop shop;

        private Shop.Price price;

        private Context context;

        #endregion

        #region ViewControllerMethods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            shop = context.shop;
            price = context.price;

            changeButton.OnClickAsObservable().Subscribe(_ => OnChangeClick());
            cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelClick());

            Setup();
            yield break;
        }

        #endregion




        public void Setup()
        {
            itemNameText.text = shop.name;
            // Shows the single price entry's priceValue, not a total.
            needMoneyText.text = price.priceValue.ToString();

            // long.Parse throws if iconId is not a decimal integer; the sprite is loaded
            // synchronously with BundleCacheLevel.MIN.
            itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
        }

        private void OnChangeClick()
        {
            // Removal comes first, so the popup closes whether or not a callback was given.
            RemoveSelf();
            if (context.onChangeEvent == null)
            {
                return;
            }

            context.onChangeEvent();
        }

        private void OnCancelClick()
        {
            // Same order as the change button: close first, then the cancel callback if one is
            // set.
            RemoveSelf();
            if (context.onCancelEvent == null)
            {
                return;
            }

            context.onCancelEvent();
        }
    }
}
