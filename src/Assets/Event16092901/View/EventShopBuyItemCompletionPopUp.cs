/*
 * Popup shown after an item purchase. It displays the item's name, the count passed in its
 * Context, a category icon and the item image, and its one button closes the popup and then runs
 * the optional completion callback. The category icon and image source are chosen by shop.type the
 * same way as in EventShopBuyItemCheckPopUp.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{

    public class EventShopBuyItemCompletionPopUp : ViewBase
    {

        #region Context

        public class Context : ViewContext
        {
            public OnCompletionEvent onCompletionEvent;
            public Shop shop;
            public Shop.Price price;
            /// <summary>
            /// Shown as is in the count label; this view does not check it against any limit.
            /// </summary>
            public int itemCount;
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

        /// <summary>枚数</summary>
        [SerializeField]
        private Text itemCountText;

        /// <summary>画像</summary>
        [SerializeField]
        private Image itemImage;

        /// <summary>カテゴリブロック</summary>
        [SerializeField]
        private CategoryIcon categoryIconPrefab;

        /// <summary>カテゴリ</summary>
        [SerializeField]
        private GameObject categoryIconObject;

        #endregion


        #region Field

        private Shop shop;

        private int itemCount;

        private Context context;

        #endregion

        #region ViewControllerMethods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            // shop must be non-null, since Setup reads its name, type and iconId without checks.
            shop = context.shop;
            // The Context's price is not read; only shop and itemCount feed the display.
            itemCount = context.itemCount;

            completionButton.OnClickAsObservable().Subscribe(_ => OnCompletionClick());

            Setup();
            yield break;
        }

        #endregion




        public void Setup()
        {
            itemNameText.text = shop.name;
            // For itemCount 2 the label reads "2個".
            itemCountText.text = string.Format("{0}個", itemCount.ToString());

            //カテゴリブロック生成
            var categoryIcon = Instantiate(categoryIconPrefab);
            //カテゴリブロックの親の設定
            categoryIcon.transform.SetParent(categoryIconObject.transform, false);
            // The icon is created fresh on each Setup and is never cleared first. Type 2 uses the
            // equipment icon path and types 1 and 3 to 6 use the item icon path. Any other type
            // sets no texture and leaves itemImage as it was.
            switch (shop.type)
            {
                case 1:
                    categoryIcon.ChangeTexture("category01");
                    // Synchronous load with BundleCacheLevel.MIN; long.Parse throws on an iconId
                    // that is not a decimal integer.
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 2:
                    categoryIcon.ChangeTexture("category02");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)),BundleCacheLevel.MIN);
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
        }


        private void OnCompletionClick()
        {
            // Closing first means the popup goes away whether or not onCompletionEvent is set.
            RemoveSelf();
            if (context.onCompletionEvent == null)
            {
                return;
            }

            context.onCompletionEvent();
        }
    }
}
