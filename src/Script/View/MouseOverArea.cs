/*
 * Forwards pointer enter and exit events to one stored callback each. When the general config's
 * IsSP returns true, a pointer up also counts as an exit, so lifting a touch ends the hover state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class MouseOverArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        private event Action m_eventOnPointEnter;
        private event Action m_eventOnPointExit;

        public void SetOnPointEnterDelegate(Action eventOnPointEnter)
        {
            // Assigning replaces any earlier handler instead of adding to it, and passing null
            // turns the notification off.
            this.m_eventOnPointEnter = eventOnPointEnter;
        }

        public void SetOnPointExitDelegate(Action eventOnPointExit)
        {
            this.m_eventOnPointExit = eventOnPointExit;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (this.m_eventOnPointEnter != null)
            {
                this.m_eventOnPointEnter();
            }

        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (this.m_eventOnPointExit != null)
            {
                this.m_eventOnPointExit();
            }
        }


        public void OnPointerUp(PointerEventData eventData)
        {
            if (!ConfigService.Instance.General.IsSP())
            {
                return;
            }

            // In SP mode, lifting the pointer runs the exit callback, so that callback can run
            // both here and from OnPointerExit.
            if( this.m_eventOnPointExit != null)
            {
                this.m_eventOnPointExit();
            }
        }

    }
}
