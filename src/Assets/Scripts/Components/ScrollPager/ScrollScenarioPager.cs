/*
 * Pages through rows of items stacked in a VerticalLayoutGroup, where each instantiated
 * HorizontalLayoutGroup row is one page of up to horizontalContentSize items. SetChild fills the
 * current row and creates the next one when it is full; that raises pageMax and refreshes the
 * max-page text and the button visibility. Paging moves the vertical content so the chosen row
 * lines up, using verticalContentHeight as the distance between rows. Awake must run before
 * SetChild, because SetChild fills the row that Awake creates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ScrollScenarioPager : MonoBehaviour
    {
        [SerializeField]
        private VerticalLayoutGroup verticalContent;
        /// <summary>
        /// Vertical distance between two page rows; OnScroll multiplies it by pageNum - 1.
        /// </summary>
        [SerializeField]
        private int verticalContentHeight;
        [SerializeField]
        private HorizontalLayoutGroup horizontalContentPrefab;
        [SerializeField]
        private int horizontalContentSize;
        [SerializeField]
        private Button leftPager;                       //次ページに送るボタン
        [SerializeField]
        private Button rightPager;                      //前ページに戻るボタン
        [SerializeField]
        private Text pageNumText;
        [SerializeField]
        private Text maxPageNumText;

        private HorizontalLayoutGroup currentHorizontalContent;
        private int pageMax = 0;                        // ページの最大数
        private int pageNum = 1;                        // ページカウンター

        private void Awake()
        {
            CreateNewHorizontalContent();

            // 次ページへ移動する処理
            leftPager.OnClickAsObservable().Subscribe(_ => { OnClickLeftButton(); });
            // 前ページへ移動する処理
            rightPager.OnClickAsObservable().Subscribe(_ => { OnClickRightButton(); });

            SetPageNum();

            FlickHandler flick = GetComponent<FlickHandler>();
            if (flick)
            {
                flick.SetLister(OnFlick);
            }
        }

        /// <summary>
        /// Adds an empty row under verticalContent, makes it the row SetChild fills, and counts it
        /// as a new page. Scale is reset to one after reparenting, and the pager buttons become
        /// active only once a second row exists.
        /// </summary>
        private void CreateNewHorizontalContent()
        {
            HorizontalLayoutGroup newHorizontalContent = GameObject.Instantiate(horizontalContentPrefab);
            newHorizontalContent.transform.SetParent(verticalContent.transform);
            newHorizontalContent.transform.localScale = Vector3.one;

            currentHorizontalContent = newHorizontalContent;

            pageMax++;

            leftPager.gameObject.SetActive(1 < pageMax);
            rightPager.gameObject.SetActive(1 < pageMax);

            SetMaxPageNum();
        }

        public void SetChild(GameObject instance)
        {
            // A row is full at exactly horizontalContentSize children. With size 3, the fourth
            // item starts row 2 and so page 2.
            if (currentHorizontalContent.transform.childCount == horizontalContentSize)
                CreateNewHorizontalContent();

            instance.transform.SetParent(currentHorizontalContent.transform, false);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Moves forward and wraps from the last page to page 1; leftPager triggers it.
        /// </summary>
        private void OnClickLeftButton()
        {
            if (pageNum == pageMax)
            {
                pageNum = 1;
            }
            else
            {
                pageNum++;
            }

            OnScroll();
        }

        /// <summary>
        /// Moves back and wraps from page 1 to pageMax; rightPager triggers it.
        /// </summary>
        private void OnClickRightButton()
        {
            if (pageNum == 1)
            {
                pageNum = pageMax;
            }
            else
            {
                pageNum--;
            }

            OnScroll();
        }

        /// <summary>
        /// 表示画面の移動
        /// </summary>
        private void OnScroll()
        {
            // Only y changes. With verticalContentHeight 400, page 3 sets y to 800, which shifts
            // the content up by two rows.
            verticalContent.transform.localPosition = new Vector2(verticalContent.transform.localPosition.x, verticalContentHeight * (pageNum - 1));
            SetPageNum();
        }

        protected void SetMaxPageNum()
        {
            if (maxPageNumText != null)
            {
                maxPageNumText.text = pageMax.ToString();
            }
        }
        protected void SetPageNum()
        {
            if (pageNumText != null)
            {
                pageNumText.text = pageNum.ToString();
            }
        }

        /// <summary>
        /// A leftward flick calls the right-pager handler, which here steps back a page; a
        /// rightward flick steps forward.
        /// </summary>
        private void OnFlick(FlickHandler.Param param)
        {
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
