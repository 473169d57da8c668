/*
 * Pages a grid of child objects inside a scroll area, one screenful at a time. Awake computes how
 * many cells fit on a page from the scroll rect and grid cell size, and wires the left and right
 * buttons and an optional flick gesture. The child methods keep m_childCount and childrenObject in
 * step, recompute the page count, and show the buttons only when the children exceed one page.
 * Page changes go through OnScroll, which shifts the content vertically by whole pages and
 * refreshes the label. The page size stays zero until Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
    /// <summary>
    /// Scrollrectのページ切りクラス
    /// 継承して使用するのでprotectedにしています。
    /// </summary>
    public class ScrollPager : MonoBehaviour {

        // インスペクタで設定アイテム
        [SerializeField]
        protected GameObject scrollRect = null;
        [SerializeField]
        protected GridLayoutGroup content = null;
        [SerializeField]
        protected Button leftButton = null;
        [SerializeField]
        protected Button rightButton = null;
        [SerializeField]
        protected Text pageNumText = null;
        [SerializeField]
        protected Text maxPageNumText = null;

        /// <summary>
        /// When false, OnFlick ignores gestures; the buttons still page.
        /// </summary>
        [SerializeField]
        bool  flickEnable = true;


        /// <summary>
        /// 1ページの表示数
        /// </summary>
        protected int m_onePageShowNum = 0; // 一ページの表示数
        /// <summary>
        /// Current page, 1-based.
        /// </summary>
        protected int m_pageNum; //ページ数
        /// <summary>
        /// Never below 1; recomputed by SetMaxPageNum after each child change.
        /// </summary>
        protected int m_maxPageNum; //最大ページ数
        /// <summary>
        /// Number of children counted as shown. It can differ from childrenObject.Count, because
        /// DeactiveChild and RemoveChildAll change only the count.
        /// </summary>
        protected int m_childCount; //子の数

        //リスト
        protected List<GameObject> childrenObject;


        public GameObject ScrollRect {
            get { return scrollRect; }
        }
        public GridLayoutGroup Content {
            get { return content; }
        }
        public Button LeftButton {
            get { return leftButton; }
        }
        public Button RightButton {
            get { return rightButton; }
        }
        public Text PageNumText {
            get { return pageNumText; }
        }
        public Text MaxPageNumText {
            get { return maxPageNumText; }
        }
        public bool FlickEnable {
            get { return flickEnable;  }
            set { flickEnable = value; }
        }
        public int OnePageShowNum {
            get { return m_onePageShowNum; }
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake() {
            // Resets the paging state; the child list is created lazily by SetChild.
            childrenObject = null;
            m_pageNum = 1;
            m_childCount = 0;

            // リスナー登録
            leftButton.OnClickAsObservable()
                .Subscribe( _ => OnClickLeftButton() );
            // Both handlers are virtual, so subclasses can change how a button click pages.
            rightButton.OnClickAsObservable()
                .Subscribe( _ => OnClickRightButton() );

            // 1ページに表示できる数を計算
            RectTransform scrollRT = scrollRect.GetComponent<RectTransform>();
            GridLayoutGroup gridGroup = content.GetComponent<GridLayoutGroup> ();
            // Rounds rather than floors. Width 600 with cell 100 and spacing 20 gives 600/120 = 5
            // columns; height 400 gives 3.33, rounded to 3 rows; so 15 items per page.
            int sideShowNum = (int)Math.Round ( scrollRT.rect.width / (gridGroup.cellSize.x + gridGroup.spacing.x) );
            int longShowNum = (int)Math.Round ( scrollRT.rect.height / (gridGroup.cellSize.y + gridGroup.spacing.y) );
            // Measured once, from the rect size at Awake; resizing the scroll area later does not
            // change it.
            m_onePageShowNum = sideShowNum * longShowNum;


            // ボタンの表示設定
            SetVisible ( leftButton.gameObject, false );
            // The buttons stay hidden until the children exceed one page.
            SetVisible ( rightButton.gameObject, false );

            // ページ数のセット
            if ( pageNumText != null ) {
                pageNumText.text = m_pageNum.ToString();
            }

            // Flick
            FlickHandler flick = this.GetComponent<FlickHandler>();
            if (flick) {
                // FlickHandler is optional on the same GameObject; without it only the buttons
                // change pages.
                flick.SetLister (OnFlick);
            }
        }

        /// <summary>
        /// スクロール処理
        /// </summary>
        protected virtual void OnScroll() {
            // スクロール位置変更
            RectTransform rt = content.GetComponent<RectTransform> ();
            // The offset per page is one row height times the rows per page, taking
            // constraintCount as the column count. With a 120 row, 15 per page and 5 columns, page
            // 3 sits at 120*15/5*2 = 720. x is kept.
            rt.anchoredPosition = new Vector2 (
                rt.anchoredPosition.x,
                (content.cellSize.y + content.spacing.y) * m_onePageShowNum / content.constraintCount * (m_pageNum - 1));
            // ページ数を変更
            SetPageNum ();
        }

        /// <summary>
        /// 該当ページ数に変更する
        /// </summary>
        /// <param name="pageNum">ページページ数</param>
        public void SetPage( int pageNum ) {
            // 該当ページページ数に変更する
            m_pageNum = pageNum;
            // スクロール処理
            OnScroll();
        }

        /// <summary>
        /// Shortcut back to the first page.
        /// </summary>
        public void SetForcePageOne() {
            m_pageNum = 1;
            OnScroll();
        }

        public void SetIndex( int index ) {
            // Integer division turns a 0-based child index into its page: index 16 with 15 per
            // page gives 16/15 + 1 = 2.
            m_pageNum = index / m_onePageShowNum + 1 ;
            OnScroll();
        }

        /// <summary>
        /// ページ数のチェック
        /// </summary>
        public void CheckOverPage() {
            // 現在の最大ページ数より現在ページ数が大きい場合
            // ページ数を最大ページに設定してスクロール
            if ( m_maxPageNum < m_pageNum ) {
                // Clamps to the last page once removals have shrunk the page count below the
                // current page.
                m_pageNum = m_maxPageNum;
                OnScroll ();
            }
        }

        /// <summary>
        /// Gets the num of the page.
        /// </summary>
        /// <returns>The page num.</returns>
        public int GetPageNum() {
            return m_pageNum;
        }

        /// <summary>
        /// 最大ページ数を取得/
        /// </summary>
        /// <returns>The max page number.</returns>
        public int GetMaxPageNum() {
            return m_maxPageNum;
        }

        /// <summary>
        /// Gets the children object.
        /// </summary>
        /// <returns>The children object.</returns>
        public List<GameObject> GetChildrenObject () {
            return childrenObject;
        }

        /// <summary>
        /// ボタンの表示非表示設定
        /// </summary>
        protected void SetButtonFallNoShow() {
            // 子の数が１ページに表示できる数より多い場合は
            // ボタンを表示
            if ( m_childCount <= m_onePageShowNum ) {
                // A count exactly equal to one page still hides the buttons, since everything
                // fits.
                SetVisible ( leftButton.gameObject, false );
                SetVisible ( rightButton.gameObject, false );
            } else {
                SetVisible ( leftButton.gameObject, true );
                SetVisible ( rightButton.gameObject, true );
            }
        }

        /// <summary>
        /// Sets the child.
        /// </summary>
        /// <param name="go">Go.</param>
        public virtual void SetChild( GameObject go ) {
            // Reparents into the grid first, then counts and records the child, so the page total
            // and the buttons include it.
            Add (go);
            m_childCount++;

            if ( childrenObject == null ) {
                // Created on the first child, and again after the methods that set the list to
                // null.
                childrenObject = new List<GameObject>();
            }
            childrenObject.Add ( go );

            // ページ数
            SetMaxPageNum ();

            // ボタンの表示非表示
            SetButtonFallNoShow();
        }

        /// <summary>
        /// 子を追加する
        /// </summary>
        /// <param name="go">GameObject</param>
        public void Add( GameObject go ) {
            // worldPositionStays false keeps local values; position and scale are then reset so
            // the GridLayoutGroup places the child.
            go.transform.SetParent ( content.transform, false );
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="go">Go.</param>
        public virtual void RemoveChild( GameObject go ) {
            // Detaches to the scene root.
            RemoveChild ( go, null );
        }

        /// <summary>
        /// 子を外す
        /// </summary>
        /// <param name="go">対象ゲームオブジェクト</param>
        public void RemoveChild( GameObject go, GameObject removeParent ) {
            // An object with no parent counts as already removed and leaves the count alone.
            if ( go.transform.parent == null ) {
                return;
            }
            go.transform.SetParent ( removeParent != null ? removeParent.transform : null );
            if ( childrenObject != null ) {
                // When the list has been dropped the removal from it is skipped, but the count
                // still goes down.
                childrenObject.Remove ( go );
            }
            m_childCount--;

            // ページ数
            SetMaxPageNum();

            // ボタンの表示非表示
            SetButtonFallNoShow ();
        }

        /// <summary>
        /// 全ての子を外す
        /// </summary>
        public virtual void RemoveAllChild() {
            // Does nothing when no list exists, so the count is reset only if children were
            // recorded.
            if ( childrenObject != null ) {
                childrenObject.ForEach ( child => {
                    child.transform.SetParent ( null );
                } );
                // The count, page total and buttons are refreshed before the list is dropped; the
                // current page is not reset.
                m_childCount = 0;

                // ページ数
                SetMaxPageNum();

                // ボタンの表示非表示
                SetButtonFallNoShow ();

                // インスタンスの削除
                childrenObject = null;
            }
        }

        /// <summary>
        /// Removes the child all.
        /// </summary>
        public virtual void RemoveChildAll() {
            // Detaches the listed children but keeps the list, and resets the count even when no
            // list exists.
            if ( childrenObject != null ) {
                foreach ( GameObject child in childrenObject ) {
                    child.transform.SetParent (null);
                }
            }

            m_childCount = 0;

            // ページ数
            SetMaxPageNum();

            // ボタンの表示非表示
            SetButtonFallNoShow ();
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// 全ての子を削除する
        /// </summary>
        public virtual void AllChildDestroy() {
            // Destroys every recorded child and forgets it; Unity defers Destroy to the end of the
            // frame, so the objects remain until then.
            if ( childrenObject != null ) {
                childrenObject.ForEach ( delObje => {
                    GameObject.Destroy ( delObje );
                } );

                // インスタンスの削除
                childrenObject = null;
            }
            m_childCount = 0;

            // ページ数
            SetMaxPageNum ();

            // ボタンを非表示
            SetVisible ( leftButton.gameObject, false );
            // The buttons are hidden directly rather than through SetButtonFallNoShow, since no
            // children remain.
            SetVisible ( rightButton.gameObject, false );
        }

        //------------------------------------------------------------------
        /// <summary>
        ///  子を表示
        /// </summary>
        /// <param name="go">GameObject</param>
        public void ActiveChild( GameObject go ) {
            // SetChild already counts and records the object. It is then activated and moved last
            // among its siblings so it appears at the end of the grid.
            SetChild ( go );
            go.SetActive ( true );
            // 最後の子に追加(ScrollViewは後に表示させる)
            go.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Deacteve the child.
        /// </summary>
        /// <param name="go">Go.</param>
        public virtual void DeactiveChild( GameObject go ) {
            // Hides the child without detaching or unlisting it; only the count drops, so paging
            // leaves it out.
            go.SetActive ( false );
            m_childCount --;

            // ページ数
            SetMaxPageNum();

            // ボタンの表示非表示
            SetButtonFallNoShow ();
        }

        /// <summary>
        /// Deacteves all child.
        /// </summary>
        public virtual void DeactiveAllChild() {
            // Works like RemoveAllChild but deactivates instead of detaching. The children stay
            // under the content object yet are dropped from the list.
            if ( childrenObject != null) {
                childrenObject.ForEach ( child => {
                    child.SetActive ( false );
                } );

                m_childCount = 0;
                // ページ数
                SetMaxPageNum ();

                // ボタンの表示非表示
                SetButtonFallNoShow ();

                // インスタンスの削除
                childrenObject = null;
            }
        }

        //--------------------------------------------------------
        /// <summary>
        /// 最大ページ数設定
        /// </summary>
        protected void SetMaxPageNum() {
            // Ceiling of children over page size: 31 children at 15 per page gives 3 pages; 0
            // children gives 0, raised to 1.
            m_maxPageNum = (int)Math.Ceiling ( (double)m_childCount / (double)m_onePageShowNum );
            // １ページ未満の場合
            if ( m_maxPageNum <= 0 ) {
                m_maxPageNum = 1;
            }

            //テキストにセット
            if ( maxPageNumText != null) {
                maxPageNumText.text = m_maxPageNum.ToString();
            }
        }

        /// <summary>
        /// ページ数設定
        /// </summary>
        protected void SetPageNum() {
            if ( pageNumText != null ) {
                pageNumText.text = m_pageNum.ToString();
            }
        }

        /*****************************************************
         * UI
         ****************************************************/
        /// <summary>
        /// 左ボタンが押されたとき
        /// </summary>
        protected virtual void OnClickLeftButton() {
            // From page 1 it wraps to the last page, computed the same way as SetMaxPageNum but
            // without that method's floor of 1.
            if ( m_pageNum <= 1 ) {
                m_pageNum = (int)Math.Ceiling ( (double)m_childCount / (double)m_onePageShowNum );
            } else {
                m_pageNum --;
            }
            // スクロールして移動
            OnScroll ();
        }

        /// <summary>
        /// 右ボタンが押されたとき
        /// </summary>
        protected virtual void OnClickRightButton() {
            // On the last page it wraps to page 1: with 31 children, 15 per page and page 3, the
            // next page is 1.
            if ( Math.Ceiling ( (double)m_childCount / (double)m_onePageShowNum ) <= m_pageNum ) {
                m_pageNum = 1;
            } else {
                m_pageNum ++;
            }
            OnScroll ();
        }

        /// <summary>
        /// UIをオフにする
        /// </summary>
        /// <param name="o">O.</param>
        protected void SetVisible( GameObject o, bool visible) {
            // アクティブのままrecttransfromだけのパネルが邪魔するため
            //　表示オフにする
            foreach ( Graphic grap in o.GetComponentsInChildren<Graphic>() ) {
                // Disables every Graphic on the object and its children instead of deactivating
                // it, so the GameObject stays active but draws nothing.
                grap.enabled = visible;
            }
        }

        //流すと発火するメソッド
        private void OnFlick(FlickHandler.Param param)
        {
            //フリック処理
            if (!FlickEnable) {
                return;
            }
            // 30 is the threshold passed to FlickHandler. A leftward flick moves forward a page,
            // like the right button, and a rightward flick moves back.
            if (FlickHandler.isLeft (param, 30)) {
                OnClickRightButton ();
            }
            if (FlickHandler.isRight (param, 30)) {
                OnClickLeftButton ();
            }
        }
    }
}
