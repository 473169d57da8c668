/*
 * Relays pointer enter and exit on the confirmation popup's Yes button to callbacks set by the
 * owning view. It does this only while the wrapped Button is not interactable, so hover
 * information appears only for a blocked action. The owner registers one callback per direction
 * and reads the Button through GetButton to subscribe to clicks and toggle interactable.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Quavibex
{
    //装飾交換時のYesボタンイベント用
    public class AllUnitChangeEquipmentYesButton : MonoBehaviour
        , IPointerEnterHandler
        , IPointerExitHandler
    {
        /// <summary>マウスがボタンの上に乗った時のイベント用アクション</summary>
        event Action m_onMouseEvent;

        /// <summary>マウスがボタンから離れた時のイベント用アクション</summary>
        event Action m_offMouseEvent;

        [SerializeField]
        public Button button;

        public Button GetButton()
        {
            return button;
        }

        #region PublicMethod

        /// <summary>マウスがボタンの上に乗った時のイベント用アクションを登録</summary>
        public void SetOnMouseEvent(Action onMouseEvent)
        {
            // Assignment replaces any earlier handler instead of adding to it; passing null turns
            // the enter callback off.
            this.m_onMouseEvent = onMouseEvent;
        }

        /// <summary>マウスがボタンから離れた時のイベント用アクションを登録</summary>
        public void SetOffMouseEvent(Action offMouseEvent)
        {
            this.m_offMouseEvent = offMouseEvent;
        }
        #endregion

        #region UGUIComponent

        /// <summary>マウスがボタンの上に乗った時に呼ばれる処理</summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // ボタンが押せる時（＝装飾の付け替えが問題ない状態）には何もしない
            if (button.interactable)
            {
                return;
            }

            if (this.m_onMouseEvent != null)
            {
                this.m_onMouseEvent();
            }
        }

        /// <summary>マウスがボタンから離れた時に呼ばれる処理</summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            // ボタンが押せる時（＝装飾の付け替えが問題ない状態）には何もしない
            if (button.interactable)
            {
                return;
            }
            if (this.m_offMouseEvent != null)
            {
                this.m_offMouseEvent();
            }
        }
        #endregion
    }

}
