/*
 * Level-up button for a facility that can be locked and then shows a hover tooltip. SetToolTip
 * switches between Normal, Max and Oniwaban: the two locked types disable the button and set the
 * tooltip text. The pointer handlers show or hide the tooltip only outside Normal, and a click
 * invokes onClickClose when it is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
    public class FacilityLevelButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public enum LevelButtonType
        {
            Normal,
            Max,
            Oniwaban
        }

        [SerializeField]
        Button levelButton;
        [SerializeField]
        GameObject tooltipObj;
        [SerializeField]
        Text infomationText;

        /// <summary>
        /// Tracks whether hovering has shown the tooltip, so enter and exit each toggle it only
        /// once.
        /// </summary>
        bool isOverButton;
        /// <summary>
        /// Defaults to Normal, so a call to SetToolTip(Normal) before any other type does nothing.
        /// </summary>
        LevelButtonType eLevelButton;
        public Action onClickClose;

        void Awake()
        {
            isOverButton = false;
            levelButton.OnClickAsObservable().Subscribe(_ => OnClick());
        }

        /// <summary>
        /// ツールチップ表示するかしないか
        /// </summary>
        public void SetToolTip(LevelButtonType eLevelButtonType)
        {
            // Repeating the current type is ignored, which leaves the tooltip and the button
            // untouched.
            if (eLevelButton == eLevelButtonType)
                return;
            eLevelButton = eLevelButtonType;
            switch (eLevelButton)
            {
                // Returning to Normal hides the tooltip and makes the button usable again.
                case LevelButtonType.Normal:
                    tooltipObj.SetActive(false);
                    levelButton.interactable = true;
                    break;

                // Locked types leave the tooltip hidden until OnPointerEnter shows it with the
                // text set here.
                case LevelButtonType.Oniwaban:
                    levelButton.interactable = false;
                    infomationText.text = "お庭番任務中";
                    break;

                case LevelButtonType.Max:
                    levelButton.interactable = false;
                    infomationText.text = "最大Lv";
                    break;
            }
        }

        void OnClick()
        {
            //受け取り
            if (onClickClose != null)
            {
                onClickClose();
            }
        }

        /// <summary>
        /// マウスカーソルがオブジェクトの上にきた時
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            //通常状態の時はツールチップは出さない
            if (eLevelButton == LevelButtonType.Normal)
                return;

            //既に表示していたらなし
            if (isOverButton)
                return;

            isOverButton = true;
            tooltipObj.SetActive(true);
        }

        /// <summary>
        /// マウスカーソルがオブジェクトから離れた時
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            //通常状態の時はツールチップは出さない
            if (eLevelButton == LevelButtonType.Normal)
                return;
            if (!isOverButton)
                return;
            isOverButton = false;
            tooltipObj.SetActive(false);
        }
    }
}
