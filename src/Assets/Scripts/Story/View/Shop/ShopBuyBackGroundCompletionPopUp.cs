/*
 * Shows a completion pop-up for one shop entry, with its name, description and item icon, and a
 * single button that closes it and then runs an optional callback. OnViewDidLoad takes the Context
 * from the load event, keeps the shop and then calls Setup, which fills the texts from that stored
 * shop.
 */
using System;
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ShopBuyBackGroundCompletionPopUp : ViewBase
    {
        #region Delegate

        public delegate void OnCompletionEvent();

        /// <summary>
        /// shop must be non-null because Setup reads its fields; onCompletionEvent may be left
        /// null.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCompletionEvent onCompletionEvent;
            public Shop shop;
            public Shop.Price price;
        }
        #endregion

        [SerializeField]
        private Button completionButton;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemDetailText;
        [SerializeField]
        private Image itemImage;

        // 表示内容.
        private Shop shop;
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.shop = context.shop;

            this.completionButton.OnClickAsObservable().Subscribe(_ => OnCompletionClick());

            Setup();

            yield break;
        }

        public void Setup()
        {
            itemNameText.text = shop.name;
            itemDetailText.text = shop.description;

            // int.Parse throws if iconId is not a whole number within int range.
            itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
        }

        private void OnCompletionClick()
        {
            // Removal comes first, so the callback runs after the pop-up has started closing.
            RemoveSelf();

            if (this.context.onCompletionEvent == null)
                return;
            this.context.onCompletionEvent();
        }
    }
}
