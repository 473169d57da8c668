/*
 * Popup shown after a background purchase. It displays the item's name and icon from the Shop in
 * its Context, and when its one button is pressed it closes and runs the optional completion
 * callback.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{

    public class EventShopBuyBackGroundCompletionPopUp : ViewBase
    {

        #region Context

        public class Context : ViewContext
        {
            public OnCompletionEvent onCompletionEvent;
            public Shop shop;
            public Shop.Price price;
        }

        public delegate void OnCompletionEvent();

        #endregion


        #region SerializeField

        /// <summary>Natural</summary>
        [SerializeField]
        private Button completionButton;

        /// <summary>商品名</summary>
        [SerializeField]
        private Text itemNameText;

        /// <summary>画像</summary>
        [SerializeField]
        private Image itemImage;

        #endregion


        #region Field

        private Shop shop;

        private Context context;

        #endregion

        #region ViewControllerMethods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            // Only shop is kept; the Context's price is not read by this view.
            shop = context.shop;

            completionButton.OnClickAsObservable().Subscribe(_ => OnCompletionClick());

            Setup();
            yield break;
        }

        #endregion




        public void Setup()
        {
            itemNameText.text = shop.name;
            // The icon id must parse as a long, or long.Parse throws and the sprite stays unset.
            itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
        }


        private void OnCompletionClick()
        {
            // Closing happens before the callback, and with no callback the button just closes.
            RemoveSelf();
            if (context.onCompletionEvent == null)
            {
                return;
            }

            context.onCompletionEvent();
        }
    }
}
