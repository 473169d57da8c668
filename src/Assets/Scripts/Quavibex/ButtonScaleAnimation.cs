/*
 * Gives a UI element press feedback by tweening the scale of a target object on pointer events.
 * Awake records the target's starting scale. Pointer down grows or shrinks the target, pointer up
 * and pointer exit snap it back, and a click plays a short bounce the other way before easing
 * back. Every animation except the pointer-up reset is skipped when the button is not interactable
 * or once the isDestory flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
    public class ButtonScaleAnimation : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private UnityEngine.UI.Button button;
        private Vector2 defaultVec;
        private bool isDestory;

        [SerializeField]
        private GameObject target;
        [SerializeField]
        private bool isScaleUp; //True.拡大　False.縮小
        [SerializeField]
        [Range(0.0f,1.0f),Tooltip("スケール差分値")]
        private float scaleValue = 0.1f;
        [Range(0.0f, 1.0f),Tooltip("実行時間")]
        [SerializeField]
        private float duration = 0.1f;
        private void Awake()
        {
            if (button == null)
            {
               button = gameObject.GetComponent<UnityEngine.UI.Button>();
            }

            if (target == null)
            {
                target = gameObject;
            }
            var vect = target.transform.localScale;
            // The default scale is captured only here, and every reset tweens back to it.
            defaultVec = new Vector2(vect.x, vect.y);

        }

        void OnDestroy()
        {
            isDestory = true;
        }




        //クリックした時
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!CheckInteractable()) return;

            // The click bounce goes half as far in the opposite direction: with 0.1 and isScaleUp
            // it tweens to 0.95, then back to default over 1.25 times duration.
            float scale = isScaleUp ? 1.0f - (scaleValue / 2.0f) : 1.0f + (scaleValue / 2.0f);
            var scaleVec = new Vector2(scale,scale);
            TweenSXY.Add(target, duration, scaleVec).EaseInOutExpo().Then(() =>
            {
                TweenSXY.Add(target, duration * 1.25f, defaultVec).EaseOutExpo();
            });
        }

        //クリックしているとき
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!CheckInteractable()) return;

            // The pressed scale is absolute, not relative to the default: a scaleValue of 0.1
            // gives 1.1 when isScaleUp and 0.9 otherwise.
            float scale = isScaleUp?1.0f + scaleValue : 1.0f - scaleValue;
            var scaleVec = new Vector2(scale, scale);
            TweenSXY.Add(target, duration, scaleVec).EaseInSine();
        }

        //クリック外したとき
        public void OnPointerUp(PointerEventData eventData)
        {
            // A zero-duration tween resets the scale at once, and it runs even when the button is
            // not interactable.
            TweenSXY.Add(target, 0.0f, defaultVec);
        }

        //オブジェクトのRectTransformに入ったとき
        public void OnPointerEnter(PointerEventData eventData)
        {
        }
        //オブジェクトのRectTransformから出たとき
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!CheckInteractable()) return;

            TweenSXY.Add(target, 0.0f, defaultVec);
        }

        bool CheckInteractable()
        {
            if (isDestory) return false;
            if(button != null)
                return button.interactable;
            return true;
        }

        public void SetButtonActive(bool isActive)
        {
            // Passing true blocks every checked animation, as OnDestroy does; passing false allows
            // them again.
            isDestory = isActive;
        }
    }
}
