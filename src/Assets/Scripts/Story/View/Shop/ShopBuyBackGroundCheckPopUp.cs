/*
 * Shows a confirmation pop-up for one shop entry, with its name, description, price and item icon,
 * and two buttons that each close the pop-up and then run an optional callback. OnViewDidLoad
 * reads the Context from the load event, copies the shop and price out of it, wires both buttons
 * and then calls Setup. Setup reads those copied fields, so it must run only after they are set. A
 * null callback in the context just means the pop-up closes and nothing else happens.
 */
using System;
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ShopBuyBackGroundCheckPopUp : ViewBase
    {
        #region Delegate

        public delegate void OnCancelEvent();
        public delegate void OnChangeEvent();

        /// <summary>
        /// Filled in by the code that opens the pop-up. Setup dereferences both shop and price, so
        /// neither may be null.
        /// </summary>
        public class Context : ViewContext
        {
            public OnChangeEvent onChangeEvent;
            public OnCancelEvent onCancelEvent;
            public Shop shop;
            public Shop.Price price;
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
        private Text itemDetailText;
        [SerializeField]
        private Text needMoneyText;

        // 表示内容.
        private Shop shop;
        private Shop.Price price;
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.shop = context.shop;
            this.price = context.price;

            this.changeButton.OnClickAsObservable().Subscribe(_ => OnChangeClick());
            this.cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelClick());

            Setup();

            yield break;
        }

        public void Setup()
        {
            itemNameText.text = shop.name;
            itemDetailText.text = shop.description;
            needMoneyText.text = price.priceValue.ToString();

            // iconId is a string parsed with int.Parse, so a non-numeric or out-of-range id throws
            // before the sprite is assigned. The icon comes from the item icon path.
            itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
        }

        private void OnChangeClick()
        {
            // The pop-up is removed before the callback runs. The callback is still reachable
            // through the stored context field.
            RemoveSelf();

            if (this.context.onChangeEvent == null)
                return;
            this.context.onChangeEvent();
        }

        private void OnCancelClick()
        {
            RemoveSelf();

            if (this.context.onCancelEvent == null)
                return;
            this.context.onCancelEvent();
        }
    }
}
