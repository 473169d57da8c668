/*
 * Shows a closing pop-up after a purchase, with the item's name, description and the quantity from
 * the chosen price. It has one button that removes the pop-up and then runs an optional callback.
 * OnViewDidLoad copies the shop and price from the Context and then calls Setup.
 */
using System;
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ShopBuyEndPopUp : ViewBase
    {
        #region Delegate

        public delegate void OnCancelEvent();

        /// <summary>
        /// The close callback uses the OnCancelEvent delegate type. Both shop and price must be
        /// non-null.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCancelEvent onCloseEvent;
            public Shop shop;
            public Shop.Price price;
        }
        #endregion

        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemDescriptionText;
        [SerializeField]
        private Text itemCountText;

        // 表示内容.
        private Shop shop;
        private Shop.Price price;
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.shop = context.shop;
            this.price = context.price;

            this.closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

            Setup();

            yield break;
        }

        /// <summary>
        /// The count shows price.quantity with no unit suffix.
        /// </summary>
        private void Setup()
        {
            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            itemCountText.text = price.quantity.ToString();
        }

        private void OnCloseClick()
        {
            // Removal happens before the callback, as in the other pop-ups.
            RemoveSelf();

            if (this.context.onCloseEvent == null)
                return;
            this.context.onCloseEvent();
        }
    }
}
