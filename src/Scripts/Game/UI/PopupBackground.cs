/*
 * Stretches a clickable UI image to the screen's pixel size. On each click it fires the OnClick
 * event and then, while CloseOnClick is set, passes its own GameObject to
 * ViewService.RemoveViewInParent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex {

    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(RectTransform))]
    public class PopupBackground : MonoBehaviour, IPointerClickHandler {

        public UnityEngine.Events.UnityEvent OnClick;

        public bool CloseOnClick = true;

        public void Awake() {

            RectTransform rt = GetComponent<RectTransform>();
            // The size is read once, on Awake, so a later change of screen resolution does not
            // resize the background.
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        /// <summary>
        /// 背景クリックした時
        /// </summary>
        public void OnPointerClick( PointerEventData data ) {
            // Listeners run first, before the close step, whether or not CloseOnClick is set.
            OnClick.Invoke();

            // クリック時に閉じる
            if (CloseOnClick) {
                SingletonComponent<ViewService>.Instance.RemoveViewInParent( gameObject );
            }
        }
    }
}
