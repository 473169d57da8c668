/*
 * Shows a fixed number of GameObjects per page inside a GridLayoutGroup, and pages through them
 * with two buttons or a flick. Awake works out how many items fit on one page from the scroll rect
 * and cell sizes, finds the hierarchy root, and wires up the buttons and the FlickHandler. Items
 * are registered with SetChild or SetChildAll into childrenObject. On a page change, OnScroll
 * parks every item under rootObject and then parents back only the current page's slice.
 * m_pageNum, m_maxPageNum and m_childCount are shared across these methods, and the page texts
 * mirror them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// 固定指定数のGameObjectだけ表示するScrollPagerです
    /// </summary>
    public class ScrollPagerLimit : MonoBehaviour
    {
        [SerializeField]
        private GameObject scrollRect;

        [SerializeField]
        private GridLayoutGroup content; //スクロールビューが参照させるコンテント
        [SerializeField]
        private Button leftButton;
        [SerializeField]
        private Button rightButton;
        [SerializeField]
        private Text pageNumText;
        [SerializeField]
        private Text maxPageNumText;
        [SerializeField]
        private bool flickEnable = true;               //Flickの有効・無効

        /// <summary>
        /// Number of items that fit on one page, set once in Awake. It is -1 before that, so every
        /// page calculation needs Awake to have run first.
        /// </summary>
        private int m_onePageShowNum = -1;
        private int m_pageNum = -1;
        /// <summary>
        /// Last page number. SetMaxPageNum keeps it at least 1; it stays -1 until an item is added
        /// or the pager is reset.
        /// </summary>
        private int m_maxPageNum = -1;
        /// <summary>
        /// SetChild and SetChildAll add one for each registered item, ClearChildAll resets it to 0,
        /// and OnScroll counts up again for the items it shows.
        /// </summary>
        private int m_childCount = -1;
        /// <summary>
        /// Top-most object of this hierarchy. Off-page items are parented here, so they leave the
        /// grid without being destroyed.
        /// </summary>
        private GameObject rootObject;
        /// <summary>
        /// Every item passed to SetChildAll; AllChildDestroy destroys only the objects in this
        /// list.
        /// </summary>
        private List<GameObject> allChildrenObject;
        /// <summary>
        /// List that pages are cut from. After SetChildAll it is the same list instance as
        /// allChildrenObject, so a later SetChild appends to both.
        /// </summary>
        private List<GameObject> childrenObject;
        public bool FlickEnable
        {
            get { return flickEnable; }
            set { flickEnable = value; }
        }
        private void Awake()
        {
            childrenObject = null;
            m_pageNum = 1;
            m_childCount = 0;

            leftButton.OnClickAsObservable().Subscribe(_ => { OnClickLeftButton(); });
            rightButton.OnClickAsObservable().Subscribe(_ => { OnClickRightButton(); });

            //ページの1ページぶんの表示数を決定
            RectTransform scRect = scrollRect.GetComponent<RectTransform>();
            GridLayoutGroup con = content.GetComponent<GridLayoutGroup>();
            // Columns are the visible width divided by one cell plus spacing, rounded to nearest
            // (Math.Round rounds halves to even). For example, width 600 with cell 100 and spacing
            // 20 gives 5 columns, and height 250 gives round(2.08) = 2 rows, so 10 items per page.
            int width = (int)Math.Round(scRect.rect.width / (con.cellSize.x + con.spacing.x));
            int height = (int)Math.Round(scRect.rect.height / (con.cellSize.y + con.spacing.y));
            m_onePageShowNum = width * height;
            // Both buttons start hidden; SetButtonFallNoShow shows them once the items overflow
            // one page.
            SetVisible(leftButton.gameObject, false);
            SetVisible(rightButton.gameObject, false);
            if (pageNumText != null)
            {
                pageNumText.text = m_pageNum.ToString();
            }

            // Follows parent links until one is null, to find the root object of this hierarchy.
            Transform parent = transform;
            while (true)
            {
                Transform tmp = parent.parent;
                if (tmp == null)
                {
                    rootObject = parent.gameObject;
                    break;
                }
                parent = tmp;
            }

            // Flick paging works only when a FlickHandler sits on the same GameObject.
            FlickHandler flick = GetComponent<FlickHandler>();
            if (flick)
            {
                flick.SetLister(OnFlick);
            }
        }

        /// <summary>
        /// Repeats the root search from Awake; calling it after this pager is moved under another
        /// root changes where off-page items are parked.
        /// </summary>
        public void CheckParent()
        {
            Transform parent = transform;
            while (true)
            {
                Transform tmp = parent.parent;
                if (tmp == null)
                {
                    rootObject = parent.gameObject;
                    break;
                }
                parent = tmp;
            }
        }

        /// <summary>
        /// Rebuilds the grid for m_pageNum. ClearChildAll first moves every item out and zeroes
        /// m_childCount, then this page's slice is parented back and counted.
        /// </summary>
        private void OnScroll()
        {
            ClearChildAll();

            //絞り込み表示
            int start = m_onePageShowNum * (m_pageNum - 1);
            int end = m_onePageShowNum * m_pageNum;
            // The slice is [start, end). With 10 per page, page 3 covers indices 20 to 29; with 23
            // items the loop stops at index 23, so 3 items are shown.
            for (int i = start; i < end; i++)
            {
                if (i >= childrenObject.Count) break;
                childrenObject[i].transform.SetParent(content.transform, false);
                childrenObject[i].transform.localPosition = Vector3.zero;
                childrenObject[i].transform.localScale = Vector3.one;
                m_childCount++;
            }
            SetPageNum();
        }

        /// <summary>
        /// 1ページ目に強制的に移動させます
        /// </summary>
        public void SetForcePageOne()
        {
            m_pageNum = 1;
            // The page number is set to 1 even when there are no items, but the grid is rebuilt
            // only when a list exists.
            if (childrenObject != null)
            {
                OnScroll();
            }
        }

        /// <summary>
        /// 指定ページに移動
        /// </summary>
        /// <param name="page"></param>
        public void SetPage(int page)
        {
            // Pages below 1 are ignored and larger ones are clamped to m_maxPageNum, so page 9
            // with 3 pages shows page 3. With no item list the request is dropped and m_pageNum is
            // left unchanged.
            if (page < 1) return;
            int tmp = page;
            if (tmp > m_maxPageNum)
            {
                tmp = m_maxPageNum;
            }
            if (childrenObject != null)
            {
                m_pageNum = tmp;
                OnScroll();
            }
        }

        /// <summary>
        /// 現在のページを返す
        /// </summary>
        /// <returns></returns>
        public int GetPageNum()
        {
            return m_pageNum;
        }
        /// <summary>
        /// Shows both buttons only when there are more items than fit on one page; exactly
        /// m_onePageShowNum items keeps them hidden.
        /// </summary>
        private void SetButtonFallNoShow()
        {
            if (childrenObject.Count <= m_onePageShowNum)
            {
                SetVisible(leftButton.gameObject, false);
                SetVisible(rightButton.gameObject, false);
            }
            else
            {
                SetVisible(leftButton.gameObject, true);
                SetVisible(rightButton.gameObject, true);
            }
        }
        /// <summary>
        /// Registers an item in both lists. It goes into the grid only while fewer than
        /// m_onePageShowNum items have been counted, that is, while the first page still has room.
        /// Later items stay where they are until OnScroll reaches their page.
        /// </summary>
        public void SetChildAll(GameObject go)
        {
            if (m_onePageShowNum > m_childCount)
            {
                go.transform.SetParent(content.transform, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
            m_childCount++;
            if (allChildrenObject == null)
            {
                allChildrenObject = new List<GameObject>();
            }
            allChildrenObject.Add(go);
            // childrenObject now refers to the same list, not a copy.
            childrenObject = allChildrenObject;
            SetMaxPageNum();
            SetButtonFallNoShow();
        }

        /// <summary>
        /// Uses the same placement rule as SetChildAll but appends only to childrenObject. If
        /// SetChildAll has run before, that list is allChildrenObject itself.
        /// </summary>
        public void SetChild(GameObject go)
        {
            if (m_onePageShowNum > m_childCount)
            {
                go.transform.SetParent(content.transform, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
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
        /// Parks every item under rootObject and drops the list without destroying anything.
        /// allChildrenObject and m_pageNum are left as they are.
        /// </summary>
        public void RemoveChildAll()
        {
            //所持オブジェクトを隠してリセット
            if (childrenObject != null)
            {
                foreach (GameObject go in childrenObject)
                {
                    go.transform.SetParent(rootObject.transform);
                }
            }
            childrenObject = null;
            m_childCount = 0;
            m_maxPageNum = 1;
            maxPageNumText.text = m_maxPageNum.ToString();
            SetVisible(leftButton.gameObject, false);
            SetVisible(rightButton.gameObject, false);
        }

        /// <summary>
        /// Takes items out of the grid but keeps childrenObject, so OnScroll can re-add one page
        /// afterwards.
        /// </summary>
        public void ClearChildAll()
        {
            //所持オブジェクトを隠してリセット
            if (childrenObject != null)
            {
                foreach (GameObject go in childrenObject)
                {
                    go.transform.SetParent(rootObject.transform);
                }
            }
            m_childCount = 0;
        }

        /// <summary>
        /// Destroys only the objects in allChildrenObject. When that list is null nothing is
        /// destroyed, but the counters, page text and buttons are still reset.
        /// </summary>
        public void AllChildDestroy()
        {
            if (allChildrenObject != null)
            {
                allChildrenObject.ForEach(delegate (GameObject delObje)
                {
                    Destroy(delObje);
                });
                allChildrenObject = null;
                childrenObject = null;
            }
            m_childCount = 0;
            m_maxPageNum = 1;
            maxPageNumText.text = m_maxPageNum.ToString();
            SetVisible(leftButton.gameObject, false);
            SetVisible(rightButton.gameObject, false);
        }

        /// <summary>
        /// Pages = ceil(items / per page), at least 1. For example, 23 items at 10 per page gives
        /// 3, and 0 items gives 0, which is raised to 1.
        /// </summary>
        private void SetMaxPageNum()
        {
            m_maxPageNum = (int)Math.Ceiling((double)childrenObject.Count / (double)m_onePageShowNum);
            if (m_maxPageNum <= 0)
            {
                m_maxPageNum = 1;
            }
            if (maxPageNumText != null)
            {
                maxPageNumText.text = m_maxPageNum.ToString();
            }
        }
        private void SetPageNum()
        {
            if (pageNumText != null)
            {
                pageNumText.text = m_pageNum.ToString();
            }
        }

        /// <summary>
        /// Steps back one page. From page 1 it wraps to the last page, computed as in
        /// SetMaxPageNum, so 23 items at 10 per page wrap to page 3.
        /// </summary>
        private void OnClickLeftButton()
        {
            if (m_pageNum <= 1)
            {
                m_pageNum = (int)Math.Ceiling((double)childrenObject.Count / (double)m_onePageShowNum);
            }
            else
            {
                m_pageNum--;
            }

            OnScroll();
        }

        /// <summary>
        /// Steps forward one page; at or beyond the last page it wraps to page 1.
        /// </summary>
        private void OnClickRightButton()
        {
            if (Math.Ceiling((double)childrenObject.Count / (double)m_onePageShowNum) <= m_pageNum)
            {
                m_pageNum = 1;
            }
            else
            {
                m_pageNum++;
            }

            OnScroll();
        }

        /// <summary>
        /// Hides or shows the object by toggling every Graphic under it instead of deactivating it,
        /// so the GameObject itself stays active.
        /// </summary>
        protected void SetVisible(GameObject o, bool visible)
        {
            Graphic[] graphics = o.GetComponentsInChildren<Graphic>();
            foreach (Graphic graphic in graphics)
            {
                graphic.enabled = visible;
            }
        }

        /// <summary>
        /// Ignored when flicking is off or no items are registered. A leftward flick past 30 moves
        /// to the next page and a rightward one to the previous page.
        /// </summary>
        private void OnFlick(FlickHandler.Param param)
        {
            if (FlickEnable == false || childrenObject == null)
            {
                return;
            }
            const float threshold = 30;
            if (FlickHandler.isLeft(param, threshold))
            {
                OnClickRightButton();
            }
            if (FlickHandler.isRight(param, threshold))
            {
                OnClickLeftButton();
            }
        }
    }
}
