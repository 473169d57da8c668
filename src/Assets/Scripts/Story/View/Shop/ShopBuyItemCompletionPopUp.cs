/*
 * Shows the result pop-up after an item purchase: name, description, count, category icon and item
 * image, with one button that closes it and runs an optional callback. OnViewDidLoad copies the
 * shop and the count from the Context and then calls Setup. Setup picks the category texture and
 * the icon path from shop.type, then sizes the image to its sprite. The count is shown exactly as
 * the caller passed it, with no fallback to the price quantity.
 */
using System;
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ShopBuyItemCompletionPopUp : ViewBase
    {
        #region Delegate

        public delegate void OnCompletionEvent();

        /// <summary>
        /// shop must be non-null. itemCount defaults to 0, which shows as "0個" when the caller does
        /// not set it.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCompletionEvent onCompletionEvent;
            public Shop shop;
            public Shop.Price price;
            public int itemCount;
        }
        #endregion

        [SerializeField]
        private Button completionButton;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemDescriptionText;
        [SerializeField]
        private Text itemCountText;
        [SerializeField]
        private Image itemImage;
        [SerializeField]
        private CategoryIcon categoryIconPrefab;
        [SerializeField]
        private GameObject categoryIconObject;

        // 表示内容.
        private Shop shop;
        /// <summary>
        /// Copied once from the context, so later changes to the context are not picked up.
        /// </summary>
        private int itemCount;
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.shop = context.shop;
            this.itemCount = context.itemCount;

            this.completionButton.OnClickAsObservable().Subscribe(_ => OnCompletionClick());

            Setup();

            yield break;
        }

        public void Setup()
        {
            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            // Example: an itemCount of 5 shows as "5個".
            itemCountText.text = $"{itemCount.ToString()}個";

            // Each Setup call creates a new category icon under categoryIconObject.
            // worldPositionStays is false, so the icon keeps its local layout.
            var categoryIcon = (CategoryIcon)Instantiate(categoryIconPrefab);
            categoryIcon.transform.SetParent(categoryIconObject.transform, false);

            // Each type from 1 to 10 sets the matching category texture, from "category01" to
            // "category10", and loads a sprite by iconId.
            switch (shop.type)
            {

                // iconId is parsed with long.Parse, so a non-numeric id throws and leaves the
                // image unchanged.
                case 1: // 道具
                    categoryIcon.ChangeTexture("category01");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                // Type 2 uses the equipment icon path instead of the item icon path.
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
                // Type 9 also reads from the equipment icon path, like type 2.
                case 9: // 出撃者
                    categoryIcon.ChangeTexture("category09");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                case 10: // スタミナ
                    categoryIcon.ChangeTexture("category10");
                    this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.shop.iconId)), BundleCacheLevel.MIN);
                    break;
                // An unmatched type keeps the prefab category texture and whatever sprite the
                // image already had.
                default:
                    break;
            }
            // The image is resized to the pixel size of the sprite it holds after the switch,
            // including the existing sprite when no case matched.
            this.itemImage.SetNativeSize();
        }

        private void OnCompletionClick()
        {
            // The pop-up is removed first; the callback runs only when one is set.
            RemoveSelf();

            if (this.context.onCompletionEvent == null)
                return;
            this.context.onCompletionEvent();
        }
    }
}
