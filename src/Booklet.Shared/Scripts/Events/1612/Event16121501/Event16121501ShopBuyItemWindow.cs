/*
 * Fills a ScrollPager with one Event16121501ShopBuyItemField per shop and forwards each row's
 * change click upward as shop, price and count, dropping the row index. Setup builds the rows and,
 * when IsSP() is false, pads the list with blank objects. UpdateItem reuses rows by position and
 * appends any extra ones. DestroyList clears the rows and padding so that Setup can build again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
    public class Event16121501ShopBuyItemWindow : MonoBehaviour
    {

        [SerializeField]
        private Event16121501ShopBuyItemField itemPrefab;
        [SerializeField]
        private GameObject contentGameObject;
        [SerializeField]
        private ScrollPager scrollPager;

        public event Action<Shop, Shop.Price, int> onClickChangeEvent;

        /// <summary>
        /// Rows in shop order; index i matches shops[i] and the index passed to that row's Setup.
        /// </summary>
        private List<Event16121501ShopBuyItemField> itemFieldList;

        private List<Shop> shops;
        /// <summary>
        /// Blank RectTransform objects that pad the pager; they are kept so that UpdateItem can
        /// move them to the end and DestroyList can destroy them.
        /// </summary>
        private List<GameObject> emptyObjectList = new List<GameObject>();

        public void Setup(List<Shop> shops)
        {

            this.shops = shops;
            itemFieldList = new List<Event16121501ShopBuyItemField>();

            for (int i = 0; i < this.shops.Count; i++)
            {
                Event16121501ShopBuyItemField _itemField = Instantiate(itemPrefab);
                scrollPager.SetChild(_itemField.gameObject);
                _itemField.Setup(this.shops[i], i);
                _itemField.onClickChangeEvent += onChangeClick;
                itemFieldList.Add(_itemField);
            }
            if (!ConfigService.Instance.General.IsSP())
            {
                // Pads the count up to a multiple of 4: 6 shops get 2 blanks and 8 get none,
                // because the outer % 4 turns 4 - 0 into 0.
                for (int i = 0; i < (4 - this.shops.Count % 4) % 4; i++)
                {

                    GameObject emptyObject = new GameObject();
                    emptyObject.AddComponent<RectTransform>();
                    scrollPager.Add(emptyObject);
                    emptyObjectList.Add(emptyObject);

                }
            }
            var scrollRect = scrollPager.GetComponent<ScrollRect>();

            if (scrollRect.verticalScrollbar != null)
            {
                var scrollbarActivator = scrollRect.verticalScrollbar.GetComponent<PlatformActivator>();
                if (scrollbarActivator != null)
                {
                    // The scrollbar is turned on only when IsSP() is true and there are more than
                    // twice the grid's constraintCount children; for example, a constraintCount of
                    // 3 needs 7 or more.
                    scrollbarActivator.SetParameter(ConfigService.Instance.General.IsSP() && scrollRect.content.GetComponent<GridLayoutGroup>().constraintCount * 2 < scrollRect.content.childCount);
                }
            }
        }

        /// <summary>
        /// アイテムリストの更新
        /// </summary>
        public void UpdateItem(List<Shop> shops)
        {
            this.shops = shops;
            for (int i = 0; i < this.shops.Count; i++)
            {
                // Existing rows are set up again in place; rows beyond the new list's count are
                // left as they were.
                if (itemFieldList.Count > i)
                {
                    itemFieldList[i].Setup(this.shops[i], i);
                    continue;
                }
                Event16121501ShopBuyItemField _itemField = Instantiate(itemPrefab);
                scrollPager.SetChild(_itemField.gameObject);
                _itemField.Setup(this.shops[i], i);
                _itemField.onClickChangeEvent += onChangeClick;
                itemFieldList.Add(_itemField);
            }
            // Moves the padding back behind the rows, including any rows just appended.
            emptyObjectList.ForEach(obj => obj.transform.SetAsLastSibling());
        }

        public void DestroyList()
        {
            scrollPager.AllChildDestroy();
            emptyObjectList.ForEach(obj => Destroy(obj));
            emptyObjectList.Clear();
            // Resets the row list so that a later UpdateItem appends new rows starting from index
            // 0.
            itemFieldList = new List<Event16121501ShopBuyItemField>();
        }
        private void onChangeClick(Shop shop, Shop.Price price, int itemNum, int itemIndex)
        {
            if (onClickChangeEvent == null) return;
            onClickChangeEvent(shop, price, itemNum);
        }
    }
}
