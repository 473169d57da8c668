/*
 * Relays pointer enter and exit events from the Unity event system to one handler each, set
 * through the two setters.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quavibex
{
    /// <summary>
    /// マウスオーバー検知
    /// </summary>
    public class Event16072701MouseOverIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// マウスオーバーイベント
        /// </summary>
        event System.Action m_eventMouseOver;

        /// <summary>
        /// マウスアウトイベント
        /// </summary>
        event System.Action m_eventMouseOut;

        public void SetEventMouseOver(System.Action eventMouseOver)
        {
            // Assignment replaces any earlier handler instead of adding to it, so repeated setup
            // keeps a single callback.
            m_eventMouseOver = eventMouseOver;
        }

        public void SetEventMouseOut(System.Action eventMouseOut)
        {
            m_eventMouseOut = eventMouseOut;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Null until a handler is set, so hovering before setup does nothing.
            if (m_eventMouseOver != null)
            {
                m_eventMouseOver();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_eventMouseOut != null)
            {
                m_eventMouseOut();
            }
        }
    }
}
