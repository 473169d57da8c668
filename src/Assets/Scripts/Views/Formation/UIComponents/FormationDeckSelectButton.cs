/*
 * A deck selection button that reports its Index when clicked. Awake subscribes the button's click
 * to OnClick, which hands Index to the handler set by SetEventClick. Index starts at 0 and must be
 * assigned by the owner, since Setup only writes the title. CheangeColorOnCilck turns the button
 * red when passed true and white otherwise.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// スクロールするボタンのクラス
    /// </summary>
    public class FormationDeckSelectButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>部隊選択スクロールのボタン</summary>
        [SerializeField] private Button deckButton = default;
        [SerializeField] private Text titleText = default;
        [SerializeField] private Image buttonImage = default;
        /// <summary>
        /// Set separately from Setup, so the title and the reported index differ if the caller
        /// passes different values.
        /// </summary>
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        // 今何部隊を開いているか
        private int m_index = 0;

        private void Awake()
        {
            m_index = 0;

            deckButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            });
        }

        public void Setup(int deckIndex)
        {
            // The title counts from 1, e.g. deckIndex 0 shows 第1部隊.
            titleText.text = "第" + (deckIndex+1).ToString() + "部隊";
        }

        public void CheangeColorOnCilck(bool bClick)
        {
            if (bClick == true)
            {
                buttonImage.color = Color.red;
            }
            else
            {
                buttonImage.color = Color.white;
            }
        }

        #region Event
        private event Action<int> m_eventClick;

        public void SetEventClick(Action<int> eventClick)
        {
            // Replaces any earlier handler instead of adding to it.
            m_eventClick = eventClick;
        }

        private event Action<int> m_eventMouseOver;

        public void SetEventMouseOver(Action<int> eventMouseOver)
        {
            m_eventMouseOver = eventMouseOver;
        }

        private event Action m_eventMouseOut;

        public void SetEventMouseOut(Action eventMouseOut)
        {
            m_eventMouseOut = eventMouseOut;
        }

        // クリックした時のイベント
        private void OnClick()
        {
            // With no handler set, a click does nothing.
            if (null != m_eventClick)
            {
                m_eventClick(Index);
            }
        }

        //マウスをカードボタンの上にのせたら
        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
        #endregion
    }
}
