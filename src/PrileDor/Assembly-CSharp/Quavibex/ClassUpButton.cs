/*
 * Wraps a UI button. Awake subscribes to its clicks and forwards each one to onClickEvent, and
 * SetInteractable switches the button off. The pointer enter and exit handlers are empty.
 */
namespace Quavibex
{
    using System;
    using System.Runtime.CompilerServices;
    using UniRx;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class ClassUpButton : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Button button;

        public event Action onClickEvent;

        private void Awake()
        {
            ObservableExtensions.Subscribe<Unit>(UnityUIComponentExtensions.OnClickAsObservable(this.button), _ => this.OnClickButton());
        }

        private void OnClickButton()
        {
            // The event is invoked directly, so a handler has to be attached before the first
            // click.
            this.onClickEvent();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        public void SetInteractable()
        {
            this.button.interactable = false;
        }
    }
}
