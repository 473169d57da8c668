/*
 * Ornament list entry that shows the ornament's icon, quantity and a new badge, and forwards
 * clicks and pointer movement to callbacks its owner sets. SetInfo fills the display, and
 * SetEventClick, SetOnMouseEvent and SetOffMouseEvent each store one callback, replacing any
 * earlier one because they assign rather than add. A click runs the mouse-on callback before the
 * click callback. Enter and exit switch mouseOverImage and run the matching callback, and pointer
 * up clears the hover only when IsSP returns true.
 */
using Quavibex.Models;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
    public class WorshipListItem : MonoBehaviour,
        IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {

        [SerializeField]
        public Image itemImage;

        [SerializeField]
        public GameObject mouseOverImage;

        [SerializeField]
        public GameObject selectedImage;

        [SerializeField]
        private Button button;

        [SerializeField]
        private BadgeLwf newIcon;

        [SerializeField]
        private Text quentityText;

        private Ornament m_ornamentInfo;
        private event Action<WorshipListItem> m_eventClick;
        private event Action<WorshipListItem> m_onMouseEvent;
        private event Action m_offMouseEvent;

        
        void Awake()
        {
            // Subscribed once in Awake, so the button field must be assigned before the object
            // wakes.
            this.button.OnClickAsObservable()
                .Subscribe(_ => OnClickButton());
        }

        public void SetInfo(Ornament ornamentInfo)
        {
            this.m_ornamentInfo = ornamentInfo;
            // iconId is parsed with int.Parse, so it must hold a number.
            this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(this.m_ornamentInfo.iconId)), BundleCacheLevel.MIN, false);
            this.quentityText.text = this.m_ornamentInfo.quantity.ToString();
            // The new badge is switched on by every SetInfo call; nothing in this class hides it.
            this.newIcon.gameObject.SetActive(true);
            this.newIcon.ChangeAnimation("new");
        }

        public Ornament GetInfo()
        {
            return this.m_ornamentInfo;
        }

        public void SetSelectFrame(bool isActive)
        {
            this.selectedImage.SetActive(isActive);
        }

        public void SetEventClick(Action<WorshipListItem> eventClick)
        {
            this.m_eventClick = eventClick;
        }

        public void SetOnMouseEvent(Action<WorshipListItem> onMouseEvent)
        {
            this.m_onMouseEvent = onMouseEvent;
        }

        public void SetOffMouseEvent(Action offMouseEvent)
        {
            this.m_offMouseEvent = offMouseEvent;
        }

        private void OnClickButton()
        {
            // The hover callback runs before the click callback.
            if (this.m_onMouseEvent != null)
            {
                this.m_onMouseEvent(this);
            }
            if (this.m_eventClick != null)
            {
                this.m_eventClick(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Pointer events do nothing while the button component is disabled, leaving the hover
            // frame and callbacks untouched.
            if (!this.button.enabled)
            {
                return;
            }

            if (this.m_onMouseEvent != null)
            {
                this.m_onMouseEvent(this);
            }
            this.mouseOverImage.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!this.button.enabled)
            {
                return;
            }

            if (this.m_offMouseEvent != null)
            {
                this.m_offMouseEvent();
            }
            this.mouseOverImage.SetActive(false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Acts only when IsSP returns true; otherwise pointer up leaves the hover frame to
            // OnPointerExit.
            if (!ConfigService.Instance.General.IsSP())
            {
                return;
            }

            if (!this.button.enabled)
            {
                return;
            }

            if (this.m_offMouseEvent != null)
            {
                this.m_offMouseEvent();
            }
            this.mouseOverImage.SetActive(false);
        }
    }
}
