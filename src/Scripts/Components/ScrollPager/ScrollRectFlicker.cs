/*
 * Extends ScrollRect with page-by-page horizontal flicking over a GridLayoutGroup whose children
 * are the pages, with optional endless looping. Init must run first. It records the world-space
 * drag bounds and counts the pages; when looping, it rotates the children so the current page sits
 * in the middle slot. A drag that starts inside the bounds records its start point, and on release
 * the horizontal distance decides between snapping back and moving one page; ScrollContentForcibly
 * moves several pages at once. Moves either tween the content or set it at once depending on
 * IsSP(), then update pageIndex, rotate children when looping and fire afterMoveCallback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Uween;

namespace Quavibex
{
    public class ScrollRectFlicker : ScrollRect
    {
        protected RectTransform canvasRect;

        protected Vector3 startPos;

        /// <summary>
        /// World-space bounds of the drag area, set in Init; CheckPositionInRange tests against
        /// them.
        /// </summary>
        protected float minX, maxX;		//xの範囲
        protected float minY, maxY;     //yの範囲

        protected bool isInit;
        protected bool isLoop;
        protected bool isDrag;
        /// <summary>
        /// True while a page tween runs; ScrollContentForcibly ignores requests during that time.
        /// </summary>
        protected bool isContentMove;
        /// <summary>
        /// 1-based current page. SetPage keeps it within pageMin..pageMax.
        /// </summary>
        protected int pageIndex = 1;
        protected float pageWidth;      //ページ幅
        /// <summary>
        /// When looping, the content is put back at this x after every move, so the middle slot
        /// always shows the current page.
        /// </summary>
        protected float fixedContentX;  //ループ表示で固定位置となるcontentの横位置

        protected int pageMin;          //スクロールページ最小枚数
        protected int pageMax;          //スクロールページ最大枚数
        /// <summary>
        /// ceil(pageMax / 2), so 5 pages give 3 and 4 pages give 2.
        /// </summary>
        protected int center;           //画面の中心となる子要素の位置

        /// <summary>
        /// Fired when a drag starts, when it ends, and after a page move or snap lands.
        /// ScrollContentForcibly also fires onBeginDragCallback.
        /// </summary>
        public Action onBeginDragCallback;
        public Action onEndDragCallback;
        public Action afterMoveCallback;

        public int PageIndex
        {
            get { return pageIndex; }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// ドラッグで動かせる範囲(flickRect)と、ドラッグ判定する範囲(canvasRect)を設定する
        /// </summary>
        /// <param name='flickRect'>
        /// ドラッグで動かせる範囲
        /// </param>
        /// <param name='canvasRect'>
        /// ドラッグ判定する範囲
        /// </param>
        /// <param name='isLoop'>
        /// 無限ループさせるかどうか
        /// </param>
        public virtual void Init(GameObject flickRect, RectTransform canvasRect, bool isLoop = false)
        {
            // Bounds are the flickRect's world position plus or minus half its sizeDelta. For
            // example, x 0 with width 600 gives -300 to 300.
            RectTransform area = flickRect.GetComponent<RectTransform>();
            minX = flickRect.transform.position.x - area.sizeDelta.x * 0.5f;
            maxX = flickRect.transform.position.x + area.sizeDelta.x * 0.5f;
            minY = flickRect.transform.position.y - area.sizeDelta.y * 0.5f;
            maxY = flickRect.transform.position.y + area.sizeDelta.y * 0.5f;
            this.canvasRect = canvasRect;
            this.isLoop = isLoop;

            pageMin = 1;
            // Every child of content counts as one page.
            pageMax = content.childCount;
            center = (int)Math.Ceiling(pageMax / 2f);

            // Without a GridLayoutGroup there is no page width, so Init stops here and isInit
            // stays false, which makes OnBeginDrag ignore every drag.
            if (content.GetComponent<GridLayoutGroup>() == null)
            {
                return;
            }

            GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
            pageWidth = grid.cellSize.x + grid.spacing.x;

            // 無限ループ用初期化
            if (this.isLoop)
            {
                // With 5 pages (center 3) and page width 200, fixedContentX is -400. Two
                // tail-to-head moves give the order 4, 5, 1, 2, 3, which puts page 1 in the third
                // slot at x -400.
                fixedContentX = -1 * (center - 1) * pageWidth;

                // 中間地点まで要素を移動しておく
                for (int i = 1; i < center; i++)
                {
                    MoveTailContentToHead();
                }
            }

            isInit = true;
        }

        /// <summary>
        /// 現在のページ位置を返す
        /// </summary>
        /// <returns></returns>
        public virtual float GetCurrentPos()
        {
            // ループしている場合
            if (isLoop)
            {
                return fixedContentX;
            }
            // Page n sits at -(n-1) * pageWidth, so page 3 at width 200 is -400, but never beyond
            // -content width.
            float xpos = -1 * (pageIndex - 1) * pageWidth;
            return (((-1 * content.sizeDelta.x) < xpos) ? xpos : (-1 * content.sizeDelta.x));
        }

        /// <summary>
        /// 前のページの位置を返す
        /// </summary>
        /// <returns></returns>
        public virtual float GetPrevPos(int coefficient)
        {
            // Adds coefficient page widths to the current x and caps the result at 0, the first
            // page's position.
            float pos = GetCurrentPos() + coefficient * pageWidth;
            return (pos > 0 ? 0 : pos); // ページ戻るの場合は処理終了
        }

        /// <summary>
        /// 次のページの位置を返す
        /// </summary>
        /// <returns></returns>
        public virtual float GetNextPos(int coefficient)
        {
            // Subtracts coefficient page widths from the current x and stops at -content width.
            float pos = GetCurrentPos() - coefficient * pageWidth;
            return ((-1 * content.sizeDelta.x) < pos ? pos : (-1 * content.sizeDelta.x)); // ページ送りの場合は処理終了
        }

        /// <summary>
        /// Steps pageIndex one page at a time. Past either end it wraps when looping and clamps
        /// otherwise; for example, with 5 pages and looping, page 5 plus 2 gives page 2.
        /// </summary>
        protected void SetPage(int coefficient, bool isPlus)
        {
            for (int i = 0; i < coefficient; i++)
            {
                if (isPlus)
                {
                    pageIndex++;
                    pageIndex = ((pageMax < pageIndex) && isLoop) ? pageMin : ((pageMax < pageIndex) ? pageMax : pageIndex);
                }
                else
                {
                    pageIndex--;
                    pageIndex = ((pageIndex < pageMin) && isLoop) ? pageMax : ((pageIndex < pageMin) ? pageMin : pageIndex);
                }
            }
        }

        /// <summary>
        /// 指定された座標が、ドラッグ判定する範囲内か
        /// </summary>
        /// <param name='pos'>
        /// 指定座標
        /// </param>
        protected bool CheckPositionInRange(Vector3 pos)
        {
            // The point is shifted by half the canvasRect size before it is compared with the
            // bounds recorded in Init.
            Vector2 standardPos = new Vector2(pos.x + canvasRect.sizeDelta.x * 0.5f, pos.y + canvasRect.sizeDelta.y * 0.5f);
            return minX <= standardPos.x && standardPos.x <= maxX && minY <= standardPos.y && standardPos.y <= maxY;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // When IsSP() is false, scrolling is switched off on both axes and the drag never
            // starts.
            if (!ConfigService.Instance.General.IsSP())
            {
                horizontal = false;
                vertical = false;
                return;
            }

            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A drag starts only after Init has succeeded, only inside the bounds, and only while
            // no other drag is active.
            if (!isInit || !CheckPositionInRange(mousePos) || isDrag)
            {
                return;
            }

            startPos = mousePos;
            isDrag = true;
            base.OnBeginDrag(eventData);

            if (onBeginDragCallback != null) onBeginDragCallback.Invoke();
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (!isDrag)
            {
                return;
            }

            base.OnDrag(eventData);

            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Leaving the bounds ends the drag at once and clears eventData.dragging.
            if (!CheckPositionInRange(mousePos))
            {
                if (isDrag) OnEndDrag(eventData);
                eventData.dragging = false;
            }
        }
        public override void OnEndDrag(PointerEventData eventData)
        {
            if (!isDrag)
            {
                return;
            }

            base.OnEndDrag(eventData);
            // StopMovement zeroes the ScrollRect velocity before the snap logic runs.
            StopMovement();
            _OnEndDrag();
        }

        private void _OnEndDrag()
        {
            // OnEndDragはたまに2回呼ばれるときがあるので防ぐ
            if (!isDrag) return;

            isDrag = false;

            if (onEndDragCallback != null) onEndDragCallback.Invoke();

            // The gap is start minus the current pointer position, so a positive x means the
            // pointer moved left.
            Vector3 gapPos = startPos - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // フリックしてなかったらページ移動禁止
            if (gapPos.sqrMagnitude < 2500 || Math.Abs(gapPos.x) < Mathf.Abs(gapPos.y))
            {
                // ページ移動しない場合も再配置は行う
                isContentMove = true;
                // A move shorter than 50 units (squared length below 2500), or one more vertical
                // than horizontal, tweens back to the current page over 0.1 s; afterMoveCallback
                // fires when it lands.
                TweenX.Add(content.gameObject, 0.1f, GetCurrentPos()).Then(delegate
                {
                    isContentMove = false;
                    startPos = Vector3.zero;
                    if (afterMoveCallback != null) afterMoveCallback.Invoke();
                });
            }
            else if (Math.Abs(gapPos.x) > Mathf.Abs(gapPos.y) && horizontal)
            {
                // A pointer that moved left goes to the next page; for example, start x 300 and
                // end x 200 give a gap of 100. A long drag with equal x and y sizes, or any drag
                // while horizontal is off, runs neither branch and leaves the content where it is.
                if (0 < gapPos.x)
                {
                    MoveNextPage();
                }
                else
                {
                    MovePrevPage();
                }
            }
        }

        /// <summary>
        /// 次のページに送る
        /// </summary>
        protected void MoveNextPage(int coefficient = 1)
        {
            // 戻る位置が最大ページ以上の場合は処理終了
            // ループしないなら最終ページは戻したくない
            if (!isLoop && pageIndex == pageMax)
            {
                return;
            }

            // When IsSP() is true, the move is tweened and pageIndex, child rotation and the
            // callback update only when the tween completes. Otherwise they all happen at once.
            if (ConfigService.Instance.General.IsSP())
            {
                isContentMove = true;
                TweenX.Add(content.gameObject, 0.1f, GetNextPos(coefficient)).Then(delegate
                {
                    isContentMove = false;
                    SetPage(coefficient, true);

                    if (isLoop)
                    {
                        for (int i = 0; i < coefficient; i++)
                        {
                            // Each head-to-tail rotation also resets x to fixedContentX, so the
                            // content stays put on screen while the next page takes the middle
                            // slot.
                            MoveHeadContentToTail();
                        }
                    }

                    if (afterMoveCallback != null) afterMoveCallback.Invoke();
                });
            }
            else
            {
                // Without tweening, the position is set at once; the rotation call returns
                // immediately when not looping.
                var vec = new Vector2(GetNextPos(coefficient), content.anchoredPosition.y);
                content.anchoredPosition = vec;
                SetPage(coefficient, true);

                for (int i = 0; i < coefficient; i++)
                {
                    MoveHeadContentToTail();
                }

                if (afterMoveCallback != null) afterMoveCallback.Invoke();
            }
        }

        /// <summary>
        /// 前のページに送る
        /// </summary>
        protected void MovePrevPage(int coefficient = 1)
        {
            // 戻る位置が最小ページ以下の場合は処理終了
            // ループしないなら最初ページは戻したくない
            if (!isLoop && pageIndex == pageMin)
            {
                return;
            }

            // Same flow as MoveNextPage in the other direction, rotating tail to head instead.
            if (ConfigService.Instance.General.IsSP())
            {
                isContentMove = true;
                TweenX.Add(content.gameObject, 0.1f, GetPrevPos(coefficient)).Then(delegate
                {
                    isContentMove = false;
                    SetPage(coefficient, false);

                    for (int i = 0; i < coefficient; i++)
                    {
                        MoveTailContentToHead();
                    }

                    if (afterMoveCallback != null) afterMoveCallback.Invoke();
                });
            }
            else
            {
                var vec = new Vector2(GetPrevPos(coefficient), content.anchoredPosition.y);
                content.anchoredPosition = vec;
                SetPage(coefficient, false);

                for (int i = 0; i < coefficient; i++)
                {
                    MoveTailContentToHead();
                }

                if (afterMoveCallback != null) afterMoveCallback.Invoke();
            }
        }

        /// <summary>
        /// Finds the last child by iterating to the end, makes it the first sibling and snaps
        /// content back to fixedContentX. Does nothing unless looping.
        /// </summary>
        protected void MoveTailContentToHead()
        {
            if (!isLoop)
            {
                return;
            }

            // 最後尾の子オブジェクトを先頭に移動（ループさせるため）
            Transform srcTransform = null;
            foreach (Transform tm in content.transform)
            {
                // 最後の要素
                srcTransform = tm;
            }

            srcTransform.SetAsFirstSibling();
            content.transform.localPosition = new Vector3(fixedContentX, content.transform.localPosition.y, content.transform.localPosition.z);
        }

        /// <summary>
        /// Makes the first child the last sibling and snaps content back to fixedContentX. Does
        /// nothing unless looping.
        /// </summary>
        protected void MoveHeadContentToTail()
        {
            if (!isLoop)
            {
                return;
            }

            // 子オブジェクトを最後尾に移動（ループさせるため）
            foreach (Transform tm in content.transform)
            {
                tm.SetAsLastSibling();
                break; // 最初の1回目だけ処理が実行され、２回目以降は処理を実行しないようにする
            }

            content.transform.localPosition = new Vector3(fixedContentX, content.transform.localPosition.y, content.transform.localPosition.z);
        }

        /// <summary>
        /// 強制的にページをスクロールさせる
        /// </summary>
        /// <param name="pageNum">移動先のページ</param>
        public void ScrollContentForcibly(int pageNum)
        {
            // Requests made during a tween, or for the current page, are ignored. Other targets
            // are clamped into pageMin..pageMax after onBeginDragCallback fires.
            if (isContentMove || pageIndex == pageNum)
                return;

            if (onBeginDragCallback != null) onBeginDragCallback.Invoke();

            // 有効値検査
            pageNum = Math.Min(pageMax, Math.Max(pageMin, pageNum));

            int moveCount = 0;
            bool isPrev = false;
            if (isLoop)
            {
                // When looping, searches up to center - 1 pages backwards with wraparound. With 5
                // pages, center 3 and page 1, target 4 is found at the second step (5, then 4), so
                // the pager moves back 2.
                for (int i = 1; i <= center - 1; i++)
                {
                    int page = ((pageIndex - i) < 1) ? pageMax - (i - 1) : pageIndex - i;
                    if (page == pageNum)
                    {
                        isPrev = true;
                        break;
                    }
                }

                if (isPrev)
                {
                    for (int i = 1; i <= center - 1; i++)
                    {
                        moveCount++;
                        int page = ((pageIndex - i) < 1) ? pageMax - (i - 1) : pageIndex - i;
                        if (page == pageNum)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Otherwise counts forward up to center steps; from page 1, target 3 takes 2
                    // steps. If no step matches, moveCount ends at center.
                    for (int i = 1; i <= center; i++)
                    {
                        moveCount++;
                        int page = (pageMax < (pageIndex + i)) ? pageMin + (i - 1) : pageIndex + i;
                        if (page == pageNum)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Without looping, the direction follows the comparison and the step count is the
                // distance. For example, page 2 to 5 moves 3 pages forward to x -4 * pageWidth.
                isPrev = pageNum < pageIndex ? true : false;
                moveCount = Math.Abs(pageIndex - pageNum);
            }

            if (isPrev)
            {
                MovePrevPage(moveCount);
            }
            else
            {
                MoveNextPage(moveCount);
            }
        }
    }
}
