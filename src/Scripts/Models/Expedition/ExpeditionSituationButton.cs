/*
 * A left-side expedition button with a highlight object that two flags control. isClickButton is
 * the selected state, and only the owner sets it, through ChangeClickButton. isOverButton records
 * whether hover has shown the highlight. While the button is selected, the highlight stays on and
 * hover does nothing. Otherwise enter shows the highlight and exit hides it. A click only raises
 * onClickEvent; the owner must call ChangeClickButton for the selection to change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Quavibex
{
    /// <summary>
    /// 遠征ボタン（画面左）
    /// </summary>
    public class ExpeditionSituationButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------
        /// <summary>
        /// 遠征画像
        /// </summary>
        [SerializeField]
        private Image expeditionImage;

        /// <summary>
        /// 選択オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject selectObject;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------
        /// <summary>
        /// クリックイベント
        /// </summary>
        public event Action onClickEvent;

        /// <summary>
        /// ボタンクリックの有無
        /// </summary>
        private bool isClickButton;

        /// <summary>
        /// ボタンにマウスオンの有無
        /// </summary>
        private bool isOverButton;

        //-------------------------------------------------
        // MONOBEHAVIOR
        //-------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // Starts with no hover highlight. isClickButton keeps its default of false.
            isOverButton = false;
        }

        //-------------------------------------------------
        // METHOD
        //-------------------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Setup()
        {

        }

        /// <summary>
        /// 選択切り替え処理
        /// </summary>
        /// <param name="isClick"></param>
        public void ChangeClickButton(bool isClick)
        {
            // Clicking does not set this flag; only the owner does, through this method.
            this.isClickButton = isClick;

            if (!this.isClickButton)
            {
                this.selectObject.SetActive(false);
                // Clearing the hover flag lets the next pointer enter show the highlight again.
                this.isOverButton = false;
            }
            else
            {
                this.selectObject.SetActive(true);
                // The flag matches the visible highlight, so after a later deselect, exit and
                // enter stay consistent.
                this.isOverButton = true;
            }
        }

        //-------------------------------------------------
        // Interface Methods
        //-------------------------------------------------

        /// <summary>
        /// ボタンがカーソルでクリックされた時の動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks with no subscriber are ignored.
            if (this.onClickEvent == null)
            {
                return;
            }

            // Raises the click to subscribers only; the selection does not change here.
            this.onClickEvent();
        }

        /// <summary>
        /// ボタンにポインタが重なった時の動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // While selected, the highlight is already on from the selection, so hover leaves it
            // alone.
            if (this.isClickButton)
            {
                return;
            }

            // Ignores a repeated enter when the highlight is already shown.
            if (this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(true);
            this.isOverButton = true;
        }

        /// <summary>
        /// ボタンから、ポインタが立ち去る動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // While selected, leaving must not hide the selection highlight.
            if (this.isClickButton)
            {
                return;
            }

            // Hides the highlight only if enter showed it.
            if (!this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(false);
            this.isOverButton = false;
        }
    }
}
