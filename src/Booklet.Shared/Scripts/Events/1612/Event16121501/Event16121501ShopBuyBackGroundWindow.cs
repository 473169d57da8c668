/*
 * Shows the first entry of a shop list as a single large offer. Setup picks shops[0] and its first
 * price, and SetField fills the texts, the sold-out marker, the stock count and a background image
 * that loads asynchronously. The change button raises onClickChangeEvent with that shop and price
 * for a listener to handle. Entries after the first are stored but not shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
    public class Event16121501ShopBuyBackGroundWindow : MonoBehaviour
    {
        [SerializeField]
        private RawImage itemImage;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemDescriptionText;
        [SerializeField]
        private Text needCoinText;

        [SerializeField]
        private Button changeButton;
        [SerializeField]
        private GameObject soldOutObject;
        [SerializeField]
        private Text stockText;

        /// <summary>
        /// Raised with the shop and price picked in Setup; with no subscriber a click does nothing.
        /// </summary>
        public event Action<Shop, Shop.Price> onClickChangeEvent;

        private Shop shop;
        private Shop.Price price;
        private List<Shop> shops;

        private enum eRequestType
        {
            GET_ALL_PRODUCTS,
            PRODUCE,
        }
        private void Awake()
        {
            changeButton.OnClickAsObservable().Subscribe(_ => onChangeClick());
        }

        public void Setup(List<Shop> shops)
        {
            this.shops = shops;
            // An empty list leaves shop and price null, and SetField then only disables the change
            // button.
            shop = this.shops.Count > 0 ? this.shops[0] : null;
            price = shop != null && shop.prices.Count > 0 ? shop.prices[0] : null;
            SetField();
        }

        private void SetField()
        {
            // The early return keeps a null shop or price from being read below; the texts keep
            // whatever they held before.
            if(price == null)
            {
                changeButton.interactable = false;
                return;
            }
            itemNameText.text = shop.name;
            itemDescriptionText.text = shop.description;
            needCoinText.text = shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";
            
            if (!shop.soldOutFlg)
            {
                soldOutObject.SetActive(false);
                // Buying needs battle coins of at least shop.priceValue; for example, 300 coins
                // against a price of 500 leaves the button disabled.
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

            // A negative buyLimit hides the stock text; zero or above shows the count.
            if (shop.buyLimit < 0)
            {
                stockText.gameObject.SetActive(false);
            }
            else
            {
                stockText.gameObject.SetActive(true);
                stockText.text = string.Format("在庫   {0}", shop.buyLimit.ToString());
            }
            
            SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture>(ImageHelper.GetBackGroundPath(long.Parse(shop.iconId))
            , image =>
            {
                // The load finishes later, so the callback checks that the RawImage still exists
                // before it assigns the texture.
                if (image != null && itemImage != null)
                {
                    itemImage.texture = image;
                }
            }, BundleCacheLevel.MAX, true);
        }

        private void onChangeClick()
        {
            if (onClickChangeEvent == null) return;
            onClickChangeEvent(shop, price);
        }
    }
}
