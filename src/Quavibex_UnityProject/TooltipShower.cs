/*
 * Shows a tooltip window while the pointer is over this UI object and moves it with the mouse.
 * Awake instantiates the inspector prefab as a hidden child, or SetUpWindow adopts an existing
 * window under a chosen parent. OnPointerEnter shows the window and records the object's position
 * and size. Update uses those values to place the window at the mouse offset plus m_viewPosition,
 * and OnPointerExit hides it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class TooltipShower : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private GameObject m_tooltipWindow;

        [SerializeField]
        private Vector2 m_viewPosition;

        private GameObject tooptipObject;
        private GameObject parentGameObject;
        private bool m_bOnMouse;
        private Vector2 m_windowSize = Vector2.zero;
        private Vector3 m_defaultPosition = Vector3.zero;
        /// <summary>
        /// Only one callback is kept, since SetPointDelegate replaces it.
        /// </summary>
        private event Action m_eventOnPointEnter;

        private void Awake()
        {
            this.m_bOnMouse = false;
            parentGameObject = this.gameObject;

            if (this.m_tooltipWindow != null)
            {
                tooptipObject = Instantiate(m_tooltipWindow);
                tooptipObject.transform.SetParent(parentGameObject.transform, false);
                tooptipObject.transform.localPosition = this.m_viewPosition;
                tooptipObject.SetActive(false);
            }
        }

        public void SetUpWindow(GameObject window)
        {
            SetUpWindow(this.gameObject, window);
        }

        public void SetUpWindow(GameObject parentObject, GameObject window)
        {
            parentGameObject = parentObject;
            this.tooptipObject = window;
            tooptipObject.transform.SetParent(parentGameObject.transform, false);
            tooptipObject.transform.localPosition = this.m_viewPosition;
            tooptipObject.SetActive(false);
        }

        /// <summary>
        /// The new offset takes effect on the next Update while the pointer is over the object.
        /// </summary>
        public void SetUpPosition(Vector2 position)
        {
            this.m_viewPosition = position;
        }

        public void SetPointDelegate(Action eventOnPointEnter)
        {
            this.m_eventOnPointEnter = eventOnPointEnter;
        }

        // Update is called once per frame
        void Update()
        {
            // Tracking runs only when a prefab was assigned in the inspector, so a window given
            // only through SetUpWindow is shown but never moved.
            if (m_tooltipWindow == null)
            {
                return;
            }

            if (!m_bOnMouse)
            {
                return;
            }

            Vector3 viewPosition = Vector3.zero;
            Vector3 mousePosition = Input.mousePosition;

            // Example: mouse at (130, 80), object at (100, 60) and m_viewPosition (10, 20) place
            // the window at local (40, 40).
            float xPos = mousePosition.x - m_defaultPosition.x;
            float yPos = mousePosition.y - m_defaultPosition.y;

            // An offset past the width or height recorded on enter ends tracking until the next
            // enter.
            if (xPos > m_windowSize.x || yPos > m_windowSize.y)
            {
                this.m_bOnMouse = false;
                m_tooltipWindow.SetActive(false);
                return;
            }

            viewPosition.x = xPos + m_viewPosition.x;
            viewPosition.y = yPos + m_viewPosition.y;

            tooptipObject.transform.localPosition = viewPosition;
        }


        public void OnPointerEnter(PointerEventData eventData)
        {
            this.m_bOnMouse = true;
            // This needs a window from Awake or SetUpWindow; with neither, tooptipObject is null
            // here.
            tooptipObject.SetActive(true);
            m_defaultPosition = transform.position;
            this.m_windowSize = gameObject.GetComponent<RectTransform>().sizeDelta;

            if (m_eventOnPointEnter != null)
            {
                m_eventOnPointEnter();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.m_bOnMouse = false;
            tooptipObject.SetActive(false);
        }
    }
}
