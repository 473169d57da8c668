/*
 * Reverses the button directions of ScrollPagerLwf: the left button advances and the right button
 * goes back, each wrapping around. Page counts come from m_childCount. base.OnScroll here is
 * ScrollPagerLwf's override, so LWF visibility follows each move.
 */
using System;

namespace Quavibex
{
    /// <summary>
    /// クエスト画面はリストとして追加されていく感じなので、
    /// 左ボタン右ボタンの挙動が逆になっている。
    /// </summary>
    public class ScrollQuestPager : ScrollPagerLwf
    {
        protected override void OnClickLeftButton()
        {
            // With 13 items and 5 per page there are 3 pages, so on page 3 the left button wraps
            // to page 1.
            if (Math.Ceiling((double)m_childCount / (double)m_onePageShowNum) <= m_pageNum)
            {
                m_pageNum = 1;
            }
            else
            {
                m_pageNum++;
            }

            base.OnScroll();
        }

        protected override void OnClickRightButton()
        {
            if (m_pageNum <= 1)
            {
                m_pageNum = (int)Math.Ceiling((double)m_childCount / (double)m_onePageShowNum);
            }
            else
            {
                m_pageNum--;
            }

            base.OnScroll();
        }
    }
}
