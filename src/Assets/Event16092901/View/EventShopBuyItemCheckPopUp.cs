/*
 * Confirmation popup for buying an item. It shows name, description, count, total cost, currency
 * icon, category icon and item image from the Context, and both buttons close the popup before
 * running the matching optional callback. The count comes from Context.itemNum when given,
 * otherwise from the price's quantity. Setup builds one category icon under categoryIconObject
 * each time it runs.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{

    public class EventShopBuyItemCheckPopUp : ViewBase
    {

        #region Context

        /// <summary>
        /// itemNum defaults to -1, which OnViewDidLoad treats as not given; shop and price must be
        /// set.
        /// </summary>
        public class Context : ViewContext
        {
            public OnChangeEvent onChangeEvent;
            public OnCancelEvent onCancelEvent;
            /// <summary>商品データ</summary>
            public Shop shop;

            /// <summary>商品購入データ</summary>
            public Shop.Price price;

            /// <summary>商品個数</summary>
            public int itemNum = -1;


        }

        public delegate void OnCancelEvent();

        public delegate void OnChangeEvent();

        #endregion


        #region SerializeField

        // 画像
        [SerializeField]
        private Image itemImage;

        // ボタン
        [SerializeField]
        private Button changeButton;

        // ボタン
        [SerializeField]
        private Button cancelButton;

        // 商品名
        [SerializeField]
        private Text itemNameText;

        // 商品説明
        [SerializeField]
        private Text itemDescriptionText;

        // 枚数
        [SerializeField]
        private Text itemCountText;

        // 必要コイン
        [SerializeField]
        private Text needMoneyText;

        // カテゴリブロック
        [SerializeField]
        private CategoryIcon categoryIconPrefab;

        // カテゴリ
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

        #endregion


        #region Field

        private int itemNum;

        private Shop shop;

        private Shop.Price price;

        private Context context;

        #endregion

        #region ViewControllerMethods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            // Copied out of the Context so Setup reads plain fields; context itself is kept for
            // the callbacks.
            shop = context.shop;
            price = context.price;

            // Any value from 0 up is taken as is; for example itemNum 3 gives 3, while the default
            // -1 falls back to price.quantity.
            itemNum = context.itemNum > -1 ? context.itemNum : price.quantity;

            changeButton.OnClickAsObservable().Subscribe(_ => OnChangeClick());
            cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelClick());

            Setup();
            yield break;
        }

        #endregion




        public void Setup()
        {
            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            // For itemNum 3 this shows "3個".
            itemCountText.text = string.Format("{0}個", itemNum.ToString());

            // Tests context.itemNum, not the resolved itemNum. With priceValue 50 and itemNum 3
            // the text is "150", but when the count came from price.quantity, or itemNum is 0, the
            // text is the unit price "50".
            if (context.itemNum > 0)
            {
                needMoneyText.text = (price.priceValue * itemNum).ToString();
            }
            else
            {
                needMoneyText.text = price.priceValue.ToString();
            }
            // priceType 3 picks the battle coin sprite; 1 and every other value pick moneySprite.
            if (shop.priceType == 1)
            {
                moneyImage.sprite = moneySprite;
            }else if(shop.priceType == 3)
            {
                moneyImage.sprite = battleCoinSprite;
            }
            else
            {
                moneyImage.sprite = moneySprite;
            }

            //カテゴリブロック生成
            var categoryIcon = Instantiate(categoryIconPrefab);
            //カテゴリブロックの親の設定
            categoryIcon.transform.SetParent(categoryIconObject.transform,false);
            // Nothing clears categoryIconObject first, so each Setup call adds one more icon. Type
            // 2 loads from the equipment icon path and types 1 and 3 to 6 from the item icon path.
            // Any other type leaves itemImage unchanged and the new icon without a ChangeTexture
            // call.
            switch (shop.type)
            {
                case 1:
                    categoryIcon.ChangeTexture("category01");
                    // Loaded synchronously; long.Parse throws if iconId is not a decimal integer.
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)),BundleCacheLevel.MIN);
                    break;
                case 2:
                    categoryIcon.ChangeTexture("category02");
                    itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN);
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

        private void OnChangeClick()
        {
            // Removal comes first, so the popup closes even when onChangeEvent is null.
            RemoveSelf();
            if (context.onChangeEvent == null)
            {
                return;
            }
          
            context.onChangeEvent();
        }

        private void OnCancelClick()
        {
            // Same order as OnChangeClick, with the cancel callback.
            RemoveSelf();
            if (context.onCancelEvent == null)
            {
                return;
            }

            context.onCancelEvent();
        }
    }
}
