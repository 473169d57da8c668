/*
 * Shows an existing tooltip object while the pointer is over this object and keeps it at the
 * mouse. Entering activates it and exiting hides it, with m_bOnMouse blocking repeated calls.
 * Update maps the mouse into the parent's rect and adds m_viewPosition. SetViewTutorial turns the
 * whole behaviour off or back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class TooltipShowerExist : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Vector2 m_viewPosition;

		[SerializeField]
		private GameObject tooptipObject;

		private bool m_bOnMouse;

		/// <summary>
		/// When false, pointer events and Update do nothing.
		/// </summary>
		private bool isOnTooltip;


        private void Awake()
        {
			isOnTooltip = true;
            this.m_bOnMouse = false;
			Setup();
        }

		public void Setup()
		{
			if (this.tooptipObject != null)
			{
				tooptipObject.transform.localPosition = this.m_viewPosition;
				tooptipObject.SetActive(false);
			}
		}

		public void SetViewPosition(Vector2 vec2)
		{
			this.m_viewPosition = vec2;
			tooptipObject.transform.localPosition = this.m_viewPosition;
		}

		public Vector2 GetViewPosition()
		{
			return m_viewPosition;
		}

		/// <summary>
		/// Both branches stop tracking. Turning off also hides the window, and after turning back
		/// on the pointer has to enter again to show it.
		/// </summary>
		public void SetViewTutorial(bool isOnTooltip)
		{
			this.isOnTooltip = isOnTooltip;

			if(this.isOnTooltip)
			{
				m_bOnMouse = false;
			}
			else
			{
            	this.m_bOnMouse = false;
            	tooptipObject.SetActive(false);
			}
		}

		public void SetTooltipObject(GameObject tooltipObj)
		{
			tooptipObject = tooltipObj;
			tooptipObject.transform.localPosition= this.m_viewPosition;
			tooptipObject.SetActive(false);
		}

        // Update is called once per frame
        void Update()
        {
			if (!isOnTooltip)
			{
				return;
			}

            if (!m_bOnMouse)
            {
                return;
            }

            Vector2 viewPosition = Vector2.zero;
			Vector2 mousePosition = Input.mousePosition;

			//CanvasからFlootぶんだけRectTransformの座標をずらす
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				transform.parent.gameObject.GetComponent<RectTransform>(),
				mousePosition, Camera.main, out viewPosition);

			viewPosition.x += m_viewPosition.x;
			viewPosition.y += m_viewPosition.y;
			
            // The tooltip must have a RectTransform, or the cast gives null.
            var rect = tooptipObject.transform as RectTransform;
			rect.anchoredPosition = viewPosition;

        }


		public void OnPointerEnter(PointerEventData eventData)
		{
			if (!isOnTooltip)
			{
				return;
			}

			if (m_bOnMouse)
			{
				return;
			}

			this.m_bOnMouse = true;
			tooptipObject.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if(!isOnTooltip)
			{
				return;
			}

			if (!m_bOnMouse)
			{
				return;
			}

			this.m_bOnMouse = false;
			tooptipObject.SetActive(false);
		}
    }
}
