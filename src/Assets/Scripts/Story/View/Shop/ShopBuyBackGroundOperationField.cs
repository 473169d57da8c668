/*
 * Runs the detail panel for the chosen background: it shows the name, description, cost and a
 * large image, and has a change button. Setup stores the shop and price but fills the widgets only
 * when the panel is visible. So SetVisible(true) must come before Setup for the content to
 * refresh. The change button raises onClickChangeEvent with the stored shop and price.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ShopBuyBackGroundOperationField : MonoBehaviour
    {
        public event Action<Shop, Shop.Price> onClickChangeEvent;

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

        // 表示フラグ
        private bool isView;

        // 表示物.
        private Shop shop;
        /// <summary>
        /// This price is only passed on by the change button; the cost text is read from
        /// shop.prices.
        /// </summary>
        private Shop.Price price;

        public void Awake()
        {
            this.changeButton.OnClickAsObservable().Subscribe(_ => onChangeClick());
        }

        /// <summary>
        /// While the panel is hidden the new entry is only stored. A later SetVisible(true) does
        /// not fill the fields by itself.
        /// </summary>
        public void Setup(Shop shop, Shop.Price price)
        {
            this.shop = shop;
            this.price = price;

            if (!isView)
                return;

            SetField();
        }

        /// <summary>
        /// Showing or hiding the panel also records the flag that Setup checks.
        /// </summary>
        public void SetVisible(bool isView)
        {
            this.isView = isView;
            this.gameObject.SetActive(this.isView);
        }

        private void SetField()
        {
            itemNameText.text = this.shop.name;
            itemDescriptionText.text = this.shop.description;
            // The text shows the first price, or "0" when there are none. Affordability compares
            // battleCoin with shop.priceValue. Example: 100 coins and a priceValue of 120 disable
            // the button and turn the text red. A sold-out entry is always disabled with white
            // text.
            needCoinText.text = this.shop.prices.Count > 0 ? this.shop.prices[0].priceValue.ToString() : "0";
            if (!this.shop.soldOutFlg)
            {
                if (SingletonComponent<UserService>.Instance.resource.battleCoin >= this.shop.priceValue)
                {
                    this.changeButton.interactable = true;
                    this.needCoinText.color = Color.white;
                }
                else
                {
                    this.changeButton.interactable = false;
                    this.needCoinText.color = Color.red;
                }
            }
            else
            {
                this.changeButton.interactable = false;
                this.needCoinText.color = Color.white;
            }

            if (this.itemImage != null)
            {
                // The image stays hidden until the async load returns. A null result leaves it
                // hidden. The id is parsed with long.Parse here.
                this.itemImage.enabled = false;
                SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture>(ImageHelper.GetBackGroundPath(long.Parse(this.shop.iconId)), (image) =>
                {
                    if (image != null)
                    {
                        this.itemImage.texture = image;
                        this.itemImage.enabled = true;
                    }
                }, BundleCacheLevel.MAX, true);
            }


        }

        //  =============================  Event Method   =============================

        /// <summary>
        /// ボタンクリック.
        /// </summary>
        private void onChangeClick()
        {
            if (this.onClickChangeEvent == null)
                return;
            // The price is the one stored by Setup, which for list clicks is the shop's first
            // price or null.
            this.onClickChangeEvent(shop, price);
        }

        //  ===============================    Enum    ===================================

        private enum eRequestType
        {
            GET_ALL_PRODUCTS,
            PRODUCE
        }
    }
}
