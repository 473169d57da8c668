/*
 * Wraps a Button so its clicks raise the onClickEvent action, while pointer enter and exit show
 * and hide a tooltip object. The click subscription is made in Awake, and SetInteractable only
 * toggles the inner button.
 */
namespace Quavibex
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UniRx;


    public class Event16101301TooltipButton : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private GameObject tooltip;

        public event Action onClickEvent;


        private void Awake()
        {
            this.button.OnClickAsObservable().Subscribe(_ => this.OnClickButton());
        }

        public void SetInteractable(bool isInteractable)
        {
            this.button.interactable = isInteractable;
        }

        private void OnClickButton()
        {
            // Raises onClickEvent. The main page attaches handlers in Initialized, and the smithy
            // button gets none when it is disabled there.
            this.onClickEvent();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.tooltip.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.tooltip.SetActive(false);
        }
    }
}
