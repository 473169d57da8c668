/*
 * Extends the base pager so that only items on the current page keep their LWF players visible.
 * After each base scroll, every UILWFPlayer under every item is told whether its item falls in the
 * current page's index range. It also redefines how items are added, removed and destroyed,
 * keeping childrenObject, m_childCount and the page count in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// LWFアニメーションのオブジェクトに関する設定が行われた場合のScroll設定
    /// </summary>
    public class ScrollPagerLwf : ScrollPager
    {
        protected override void OnScroll()
        {
            base.OnScroll();

            if (childrenObject != null)
            {
                for (int i = 0; i < childrenObject.Count; i++)
                {
                    // An item is visible only when its index is in [(page-1)*perPage,
                    // page*perPage). With 6 per page, page 2 covers indices 6 to 11.
                    bool visible = false;
                    //LWFアニメを有効にするかどうか
                    if (i >= (m_pageNum - 1) * m_onePageShowNum && i < (m_pageNum) * m_onePageShowNum)
                        visible = true;
                    else
                        visible = false;

                    UILWFPlayer[] lwfPlayers = childrenObject[i].GetComponentsInChildren<UILWFPlayer>();
                    foreach (var item in lwfPlayers)
                    {
                        item.OnSetVisible(visible);
                    }
                }
            }
        }

        /// <summary>
        /// Objects that already have a parent are skipped. Other objects always go straight into
        /// content, whatever page is showing.
        /// </summary>
        public override void SetChild(GameObject go)
        {
            //親があったら返す
            if (go.transform.parent != null)
                return;
            go.transform.SetParent(content.transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            m_childCount++;
            if (childrenObject == null)
            {
                childrenObject = new List<GameObject>();
            }
            childrenObject.Add(go);
            SetMaxPageNum();
            SetButtonFallNoShow();
        }

        /// <summary>
        /// Only objects that have a parent are handled. The object is moved to the scene root, not
        /// destroyed, before the page count is recomputed.
        /// </summary>
        public override void RemoveChild(GameObject go)
        {
            //親がなかったら返す
            if (go.transform.parent == null)
                return;

            go.transform.SetParent(null);
            childrenObject.Remove(go);
            m_childCount--;
            SetMaxPageNum();
            SetButtonFallNoShow();
        }

        /// <summary>
        /// Destroys every tracked item, recomputes the page count from the emptied state and hides
        /// both buttons.
        /// </summary>
        public override void AllChildDestroy()
        {
            if (childrenObject != null)
            {
                childrenObject.ForEach(delegate (GameObject delObje)
                {
                    Destroy(delObje);
                });
                childrenObject = null;
            }

            m_childCount = 0;
            SetMaxPageNum();
            SetVisible(leftButton.gameObject, false);
            SetVisible(rightButton.gameObject, false);
        }
    }
}
