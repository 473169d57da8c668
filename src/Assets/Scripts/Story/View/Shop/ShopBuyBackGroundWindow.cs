/*
 * Links the background list to the detail panel and passes the panel's change request upward.
 * Awake subscribes to both children and hides the panel. A tile click shows or hides the panel
 * depending on whether that tile was already selected. Refreshing the list hides the panel again
 * because the list's selection is reset.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ShopBuyBackGroundWindow : MonoBehaviour
    {
        public event Action<Shop, Shop.Price> onClickChangeEvent;

        [SerializeField]
        private ShopBuyBackGroundListField listField;
        [SerializeField]
        private ShopBuyBackGroundOperationField operationField;

        // 表示物.
        private List<Shop> shops;

        /// <summary>
        /// Subscribing here means the list and the panel must be assigned in the Inspector before
        /// this object wakes.
        /// </summary>
        public void Awake()
        {
            listField.onClickEvent += onItemClick;
            operationField.onClickChangeEvent += onChangeClick;

            operationField.SetVisible(false);
        }

        public void Setup(List<Shop> shops)
        {
            this.shops = shops;

            listField.Setup(this.shops);

        }

        /// <summary>
        /// The panel is hidden because UpdateBackground clears the list's selection.
        /// </summary>
        public void UpdateBackground(List<Shop> shops)
        {
            this.shops = shops;

            listField.UpdateBackground(this.shops);

            operationField.SetVisible(false);
        }

        public void DestroyList()
        {
            // The null check covers a list field that Unity has already destroyed or that was
            // never assigned.
            if (listField != null)
                listField.DestroyList();
        }

        //  =============================  Event Method   =============================

        private void onItemClick(Shop shop, Shop.Price price, bool isSelect)
        {
            // isSelect is the state before the click, so true means the tile is being deselected.
            // The panel is made visible before Setup because Setup fills the fields only when
            // visible.
            if (isSelect)
            {
                this.operationField.SetVisible(false);
            }
            else
            {
                this.operationField.SetVisible(true);
                this.operationField.Setup(shop, price);
            }
        }

        private void onChangeClick(Shop shop, Shop.Price price)
        {
            if (this.onClickChangeEvent == null)
                return;
            this.onClickChangeEvent(shop, price);
        }
    }
}
