/*
 * Shows the first entry of a shop list as a background purchase panel. Setup picks the first Shop
 * and that shop's first Price. SetField then fills the texts, sets the sold-out, stock and new
 * markers, and enables the change button only when the user's first event point balance reaches
 * the shop's priceValue. It also loads the background texture asynchronously. A button click
 * raises onClickChangeEvent with the shop and price that Setup chose.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class Event16122801ShopBuyBackGroundWindow : MonoBehaviour
    {
        private enum eRequestType
        {
            GET_ALL_PRODUCTS,
            PRODUCE,
        }

        [SerializeField] private RawImage itemImage;
        [SerializeField] private Text itemNameText;
        [SerializeField] private Text itemDescriptionText;
        [SerializeField] private Text needCoinText;
        [SerializeField] private Button changeButton;
        [SerializeField] private GameObject soldOutObject;
        [SerializeField] private Text stockText;
        [SerializeField] private Animator statusAnimator;

        private Shop shop;
        private Shop.Price price;
        private List<Shop> shops;
    
        public event Action<Shop, Shop.Price> onClickChangeEvent;

        private void Awake()
        {
            // The subscription is made once in Awake, so calling Setup again later does not add
            // more click handlers.
            changeButton.OnClickAsObservable().Subscribe(_ => { onChangeClick(); });
        }

        public void Setup(List<Shop> shops)
        {
            this.shops = shops;
            // Only the first list entry is used. An empty list leaves shop null, and a shop with
            // no prices leaves price null; SetField treats either case as nothing to show.
            shop       = this.shops.Count > 0 ? this.shops[0] : null;
            price      = shop != null && shop.prices.Count > 0 ? shop.prices[0] : null;
            SetField();
        }

        private void SetField()
        {
            // With no price, only the button is disabled, and the texts, markers and image keep
            // whatever they showed before.
            if (price == null)
            {
                changeButton.interactable = false;
                return;
            }

            itemNameText.text        = shop.name;
            itemDescriptionText.text = shop.description;
            needCoinText.text        = shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";

            if (!shop.soldOutFlg)
            {
                soldOutObject.SetActive(false);
                // Only the first event point entry counts, and with no entries the balance is 0.
                // For example, a balance of 300 against a priceValue of 500 leaves the button
                // disabled.
                var shopPoint = UserService.Instance.status.eventPointList;
                var point     = 0L;
                if (shopPoint.Count > 0)
                {
                    point = UserService.Instance.status.eventPointList[0].quantity;
                }
			    
                if (point >= shop.priceValue)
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

            // A negative buyLimit hides the stock label, while 0 or more shows the count after the
            // fixed label prefix.
            if (shop.buyLimit < 0)
            {
                stockText.gameObject.SetActive(false);
            }
            else
            {
                stockText.gameObject.SetActive(true);
                stockText.text = string.Format("在庫   {0}", shop.buyLimit.ToString());
            }

            if (shop.newFlg)
            {
                SetNewState();
            }
            else
            {
                SetNotNewState();
            }

            // iconId must parse as a long, or long.Parse throws before the load starts. The
            // callback checks itemImage because the panel can be destroyed before the texture
            // arrives.
            AssetBundleService.Instance.LoadAssetAsync<Texture>(ImageHelper.GetBackGroundPath(long.Parse(shop.iconId)),
                (Texture image) =>
                {
                    if (image != null && itemImage != null)
                    {
                        itemImage.texture = image;
                    }
                }, BundleCacheLevel.MAX, true);
        }

        public void SetNewState()
        {
            statusAnimator.gameObject.SetActive(true);
        }

        public void SetNotNewState()
        {
            statusAnimator.gameObject.SetActive(false);
        }

        private void onChangeClick()
        {
            if (onClickChangeEvent == null)
            {
                return;
            }

            onClickChangeEvent(shop, price);
        }
    }
}
