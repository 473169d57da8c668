/*
 * Builds and runs the scrollable grid of background tiles and keeps at most one tile selected.
 * Setup creates one tile per shop, each paired with its first price or null, and pads the grid
 * with empty placeholders. It then decides whether the vertical scrollbar is shown.
 * UpdateBackground reuses tiles by position and appends any extra ones. Tile clicks come back
 * through onItemClick, which forwards them upward and then updates the selection tint and
 * selectIndex.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    //  ==============================    Class  =================================
    public class ShopBuyBackGroundListField : MonoBehaviour
    {
        /// <summary>
        /// The tile's index is dropped here; the bool is the tile's selection state before the
        /// click.
        /// </summary>
        public event Action<Shop, Shop.Price, bool> onClickEvent;

        [SerializeField]
        private ShopBuyBackGroundItemButton itemPrefab;
        [SerializeField]
        private GameObject emptyPrefab;
        [SerializeField]
        private GameObject contentGameObject;
        [SerializeField]
        private ScrollPager scrollPager;

        private List<ShopBuyBackGroundItemButton> itemList;
        private List<Shop> shops;
        /// <summary>
        /// -1 means no tile is selected. Both Setup and UpdateBackground reset it to -1.
        /// </summary>
        private int selectIndex;

        public void Setup(List<Shop> shops)
        {
            this.selectIndex = -1;
            this.shops = shops;
            this.itemList = new List<ShopBuyBackGroundItemButton>();

            for (int i = 0; i < this.shops.Count; i++)
            {
                var item = (ShopBuyBackGroundItemButton)Instantiate(itemPrefab);
                this.scrollPager.SetChild(item.gameObject);
                // A shop with an empty prices list gets a null price.
                Shop.Price price = this.shops[i].prices.Count > 0 ? this.shops[i].prices[0] : null;
                item.Setup(this.shops[i], price, i);
                item.onClickEvent += onItemClick;
                itemList.Add(item);
            }
            // Example of the padding: with 3 shops, 5 empties are added for 8 cells on any
            // platform. With 10 shops on SP, limit_num is 4 and the remainder is 2, so 2 empties
            // are added for 12 cells. With 10 shops elsewhere, limit_num is 8, so 6 empties are
            // added for 16 cells.
            int limit_num = ConfigService.Instance.General.IsSP() ? 4 : 8;
            int remainder_num = this.shops.Count % limit_num;
            if (this.shops.Count < 8)
            {
                for (int i = 0; i < (8 - this.shops.Count); i++)
                {
                    // Placeholders are parented straight under Content rather than through
                    // SetChild. They are not added to itemList, so indexes still match shops.
                    var empty = Instantiate(emptyPrefab);
                    empty.transform.SetParent(this.scrollPager.Content.gameObject.transform, false);
                }
            }
            else if (remainder_num > 0)
            {
                for (int i = 0; i < (limit_num - remainder_num); i++)
                {
                    var empty = Instantiate(emptyPrefab);
                    empty.transform.SetParent(this.scrollPager.Content.gameObject.transform, false);
                }
            }

            // スクロールバー表示判定
            var _scrollRect = this.scrollPager.GetComponent<ScrollRect>();
            if (_scrollRect.verticalScrollbar != null)
            {
                var _platformActivator = _scrollRect.verticalScrollbar.GetComponent<PlatformActivator>();
                if (_platformActivator != null)
                {
                    // The scrollbar is shown only on SP and only when the content holds more than
                    // two rows of cells. Placeholders count as children. With a constraintCount of
                    // 4 and 12 children, 12 > 8, so it is shown. A GridLayoutGroup on the content
                    // is required here.
                    _platformActivator.SetParameter(ConfigService.Instance.General.IsSP() &&
                        _scrollRect.content.GetComponent<GridLayoutGroup>().constraintCount * 2 < _scrollRect.content.childCount);
                }
            }
        }

        /// <summary>
        /// Tiles are matched to shops by position. Existing tiles are re-set and un-tinted, and new
        /// tiles are created past the end of the list. No placeholders are added here.
        /// </summary>
        public void UpdateBackground(List<Shop> shops)
        {
            this.selectIndex = -1;
            this.shops = shops;
            for (int i = 0; i < this.shops.Count; i++)
            {
                if (this.itemList.Count > i)
                {
                    Shop.Price price = this.shops[i].prices.Count > 0 ? this.shops[i].prices[0] : null;
                    this.itemList[i].Setup(this.shops[i], price, i);
                    this.itemList[i].ChangeSelect(false);
                }
                else
                {
                    var item = (ShopBuyBackGroundItemButton)Instantiate(itemPrefab);
                    this.scrollPager.SetChild(item.gameObject);
                    Shop.Price price = this.shops[i].prices.Count > 0 ? this.shops[i].prices[0] : null;
                    item.Setup(this.shops[i], price, i);
                    item.onClickEvent += onItemClick;
                    this.itemList.Add(item);
                }
            }
        }

        public void DestroyList()
        {
            // Clears the pager's children; itemList still holds its references afterwards.
            this.scrollPager.AllChildDestroy();
        }

        private void onItemClick(Shop shop, Shop.Price price, int index, bool isSelect)
        {
            // Without a subscriber the method returns before any selection change, so tiles stay
            // un-tinted.
            if (this.onClickEvent == null)
                return;
            this.onClickEvent(shop, price, isSelect);

            // Clicking the selected tile deselects it but leaves selectIndex pointing at it.
            // Example: select 2, click 2 again, then click 5. Tile 2's ChangeSelect(false) is a
            // no-op, and 5 becomes selected.
            if (isSelect)
            {
                this.itemList[index].ChangeSelect(false);
            }
            else
            {
                if (this.selectIndex > -1)
                    this.itemList[this.selectIndex].ChangeSelect(false);
                this.itemList[index].ChangeSelect(true);
                this.selectIndex = index;
            }
        }
    }
}
