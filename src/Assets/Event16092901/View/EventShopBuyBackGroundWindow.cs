/*
 * One background entry in the event shop. Setup takes a list of Shop items and shows only the
 * first one with its first price. It enables the change button when the item is not sold out and
 * the user's battleCoin covers shop.priceValue. Pressing the button raises onClickChangeEvent with
 * that shop and price; the buy itself is left to subscribers.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
    public class EventShopBuyBackGroundWindow : MonoBehaviour

    {
        #region SerializeField

        // 画像
        [SerializeField]
        private RawImage itemImage;

        // 商品名
        [SerializeField]
        private Text itemNameText;

        // 商品説明
        [SerializeField]
        private Text itemDescriptionText;

        // 商品必要コイン
        [SerializeField]
        private Text needCoinText;

        // ボタン
        [SerializeField]
        private Button changeButton;

        // 売り切れオブジェクト
        [SerializeField]
        private GameObject soldOutObject;

        #endregion

        #region Field

        /// <summary>
        /// Raised with the shown shop and its first price; nothing happens if no handler is
        /// attached.
        /// </summary>
        public event Action<Shop, Shop.Price> onClickChangeEvent;

        /// <summary>商品データ</summary>
        private Shop shop;

        /// <summary>商品購入データ</summary>
        private Shop.Price price;

        private List<Shop> shops;

        #endregion

        #region UnityMethods

        private void Awake()
        {
            // Subscribed in Awake, so it is wired once per component before any Setup call.
            changeButton.OnClickAsObservable().Subscribe(_ => onChangeClick());
        }

        #endregion

        #region Method

        public void Setup(List<Shop> shops)
        {
            this.shops = shops;

            // Later entries in the list are ignored; an empty list gives a null shop and a null
            // price.
            shop = this.shops.Count > 0 ? this.shops[0] : null;
            price = shop != null && shop.prices.Count > 0 ? shop.prices[0] : null;

            SetField();
        }

        private void SetField()
        {
            // With no price the button is only disabled, and the texts, sold-out marker and image
            // keep whatever they showed before.
            if(price == null)
            {
                changeButton.interactable = false;
                return; 
            }
            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            needCoinText.text = shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";

            if (shop.soldOutFlg == false)
            {
                soldOutObject.SetActive(false);
                // The check reads shop.priceValue, while the label above reads the first price
                // entry.
                if (SingletonComponent<UserService>.Instance.resource.battleCoin >= shop.priceValue)
                {
                    changeButton.interactable = true;
                }
                else
                {
                    changeButton.interactable = false;
                }
            }
            else
            {
                changeButton.interactable = false;
                soldOutObject.SetActive(true);
            }

            // The texture arrives later through the callback; the itemImage check skips assigning
            // it once the component has been destroyed.
            SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture>(ImageHelper.GetBackGroundPath(long.Parse(shop.iconId)), image =>
            {
                if (image != null && itemImage != null)
                    itemImage.texture = image;
            }, BundleCacheLevel.MAX);
        }

        // ボタンを押したとき
        void onChangeClick()
        {
            if (onClickChangeEvent == null)
            {
                return;
            }
            //選択しているボタンから買う
            onClickChangeEvent(shop, price);
        }

        enum eRequestType
        {
            /// <summary>商品一覧</summary>
            GET_ALL_PRODUCTS

            ,

            /// <summary>商品</summary>
            PRODUCE
        }

        #endregion

    }
}
