/*
 * Relays pointer events from the Unity event system to two callbacks that the owner sets. Entering
 * runs the mouse-over callback, and exiting runs the mouse-out callback. A pointer release also
 * runs the mouse-out callback, but only when the general config's IsSP check returns true. Each
 * setter replaces any earlier callback rather than adding to it.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class AllUnitInfoSpecialSkillEventMouse : MonoBehaviour
        , IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary> イベントリスト </summary>
        private event Action m_eventMouseOver;
        private event Action m_eventMouseOut;

        /// <summary> イベントリストにイベントを設定する. </summary>
        public void SetEventMouseOver(Action eventMouseOver)
        {
            m_eventMouseOver = eventMouseOver;
        }

        public void SetEventMouseOut(Action eventMouseOut)
        {
            m_eventMouseOut = eventMouseOut;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if(m_eventMouseOver != null)
            {
                m_eventMouseOver();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if(m_eventMouseOut != null)
            {
                m_eventMouseOut();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // When IsSP is false, a release does nothing and only an exit runs the mouse-out
            // callback.
            if(!ConfigService.Instance.General.IsSP())
            {
                return;
            }

            if(m_eventMouseOut != null)
            {
                m_eventMouseOut();
            }
        }
    }
}
