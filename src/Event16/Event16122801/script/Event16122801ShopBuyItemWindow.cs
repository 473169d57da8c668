/*
 * Builds the scrolling list of Event16122801ShopBuyItemField rows and relays their clicks. Setup
 * creates one row per shop in the ScrollPager. On non-SP devices it also pads the last row of four
 * with empty RectTransform objects, and it configures the scrollbar's PlatformActivator.
 * UpdateItem reuses existing rows and appends any new ones. DestroyList clears rows and padding so
 * Setup can run again. Row clicks are forwarded with the row index dropped.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class Event16122801ShopBuyItemWindow : MonoBehaviour
    {
        [SerializeField] private Event16122801ShopBuyItemField itemPrefab;
        [SerializeField] private GameObject contentGameObject;
        [SerializeField] private ScrollPager scrollPager;

        private List<Event16122801ShopBuyItemField> itemFieldList;
        private List<Shop> shops;
        /// <summary>
        /// Padding objects are tracked apart from the rows so UpdateItem can keep them last and
        /// DestroyList can destroy them.
        /// </summary>
        private List<GameObject> emptyObjectList = new List<GameObject>(){};

        public event Action<Shop, Quavibex.Models.Shop.Price, int> onClickChangeEvent;

        public void Setup(List<Shop> shops)
        {
            this.shops      = shops;
            itemFieldList = new List<Event16122801ShopBuyItemField>();
            for (int i = 0; i < this.shops.Count; i++)
            {
                var item = Instantiate(itemPrefab);
                scrollPager.SetChild(item.gameObject);
                item.Setup(this.shops[i], i);
                item.onClickChangeEvent += onChangeClick;
                itemFieldList.Add(item);
            }
            if (!ConfigService.Instance.General.IsSP())    // タブレットかどうかを確認
            {
                // The pad count is (4 − count % 4) % 4, so 10 shops give 2 pads, and 8 shops give
                // 0 thanks to the outer modulo.
                for (int _ = 0; _ < (4 - (this.shops.Count % 4)) % 4; _++)
                {
                    var emptyObject = new GameObject();
                    emptyObject.AddComponent<RectTransform>();
                    scrollPager.Add(emptyObject);
                    emptyObjectList.Add(emptyObject);
                }
            }

            var scrollRect = scrollPager.GetComponent<UnityEngine.UI.ScrollRect>();
            if (scrollRect.verticalScrollbar != null)
            {
                var pa = scrollRect.verticalScrollbar.GetComponent<PlatformActivator>();
                if (pa != null)
                {
                    // The parameter is true only on SP when the content has more than twice the
                    // grid's constraintCount children. For example, a constraintCount of 2 with 5
                    // children gives true. The content must carry a GridLayoutGroup.
                    pa.SetParameter(ConfigService.Instance.General.IsSP() &&
                                    scrollRect.content.GetComponent<GridLayoutGroup>().constraintCount * 2 <
                                    scrollRect.content.childCount);
                }
            }
        }

        public void UpdateItem(List<Shop> shops)
        {
            this.shops = shops;
            // Rows beyond the new shop count are left as they are rather than removed.
            for (int i = 0; i < this.shops.Count; i++)
            {
                if (itemFieldList.Count > i)
                {
                    itemFieldList[i].Setup(this.shops[i], i);
                }
                else
                {
                    var item = Instantiate(itemPrefab);
                    scrollPager.SetChild(item.gameObject);
                    item.Setup(this.shops[i], i);
                    item.onClickChangeEvent += onChangeClick;
                    itemFieldList.Add(item);
                }
            }
            // The padding is moved behind any newly appended rows so it stays after the real
            // items; its count is not recomputed.
            emptyObjectList.ForEach((obj) =>
            {
                obj.transform.SetAsLastSibling();
            });
        }

        public void DestroyList()
        {
            scrollPager.AllChildDestroy();
            emptyObjectList.ForEach((obj) =>
            {
                Destroy(obj);
            });
            emptyObjectList.Clear();
            // The row list is replaced so a later UpdateItem creates fresh rows instead of calling
            // Setup on destroyed ones.
            itemFieldList = new List<Event16122801ShopBuyItemField>();
        }

        private void onChangeClick(Shop shop, Quavibex.Models.Shop.Price price, int itemNum, int itemIndex)
        {
            if (onClickChangeEvent == null)
            {
                return;
            }

            onClickChangeEvent(shop, price, itemNum);
        }
    }
}
