/*
 * Applies per-platform scrolling options to a pager-driven scroll view. It sets which axes the
 * ScrollRect scrolls and how the ContentSizeFitter sizes content vertically. It also sets whether
 * the pager buttons and page number display are shown and whether flicking is enabled.
 * SetParameter dereferences all three serialized references, so each must be assigned in the
 * Inspector.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {

    /// <summary>
    /// プラットフォームに応じたスクロール設定を行う
    /// </summary>
    public class PlatformScroller : BasePlatformSwitcher<PlatformScroller.ScrollParameter> {
        [SerializeField]
        private ScrollPager scrollPager = null;
        [SerializeField]
        private ContentSizeFitter contentSizeFitter = null;
        [SerializeField]
        private Transform pageNumRoot = null;

        /// <summary>
        /// プラットフォーム設定
        /// </summary>
        [Serializable]
        public class ScrollParameter : SwitchParameter {
            public bool Horizontal;
            public bool Vertical;

            public ContentSizeFitter.FitMode VerticalFit;

            public bool PagerEnable;
            public bool FlickEnable;
        }

        /// <summary>
        /// このコンポーネントにプラットフォーム設定を適用する
        /// </summary>
        /// <param name="param"></param>
        public override void SetParameter(ScrollParameter param) {
            // The ScrollRect component is fetched from the pager's ScrollRect object on each call
            // rather than cached.
            var scrollRect = this.scrollPager.ScrollRect.GetComponent<ScrollRect>();
            scrollRect.horizontal = param.Horizontal;
            scrollRect.vertical = param.Vertical;

            this.contentSizeFitter.verticalFit = param.VerticalFit;

            // PagerEnable drives both buttons and the page number root together, so they are shown
            // or hidden as one.
            this.scrollPager.LeftButton.gameObject.SetActive(param.PagerEnable);
            this.scrollPager.RightButton.gameObject.SetActive(param.PagerEnable);
            this.pageNumRoot.gameObject.SetActive(param.PagerEnable);
            this.scrollPager.FlickEnable = param.FlickEnable;
        }

        /// <summary>
        /// このコンポーネントの現在値を取得する
        /// </summary>
        /// <returns></returns>
        public override ScrollParameter GetParameter() {
            ScrollParameter p = new ScrollParameter();
            return p;
        }
    }
}
