/*
 * Runs a modal window that picks one expedition filter. On load it takes the close callback and
 * starting filter from the context, subscribes the OK button, and builds a fixed set of filter
 * buttons under the grid. The button for the starting filter is disabled. Clicking a button moves
 * the disabled state to it and records its type. OK passes the recorded type to the callback and
 * removes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

namespace Quavibex
{
    public class FilterExpeditionView : ViewBase
    {
        public delegate void OnCloseWindow(FilterExpedition.eFilterType type);

        //フィルター選択ボタン.
        [SerializeField]
        private Button okButton;

        //フィルターボタンが収まるオブジェクト.
        [SerializeField]
        private GameObject buttonGrid;

        //フィルターボタンのプレハブ.
        [SerializeField]
        private FilterExpeditionButton buttonPrefab;

        //フィルター種類.
        private FilterExpedition.eFilterType m_filterType;

        private FilterExpeditionButton m_selectButton;

        //閉じる時のコールバック.
        private OnCloseWindow m_onCloseWindow;

        /// <summary>
        ///  Context.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseWindow closeWindow;

            public FilterExpedition.eFilterType filterType;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The view must be opened with this class's own Context for both values to be read.
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
            m_filterType = (viewLoadEvent.Context as Context).filterType;

            Initialized();

            yield break;
        }

        /// <summary>
        ///初期化.
        /// </summary>
        public void Initialized()
        {
            //Okボタンを押した時の処理.
            okButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickOkButton();
            });

            //ボタンを作る.
            CreateButton();
        }

        /// <summary>
        /// フィルターボタンを作る.
        /// </summary>
        private void CreateButton()
        {
            // Five buttons in this order: TypeNone, TypeEasy, TypeNormal, TypeDifficult, TypeVery.
            // The list is fixed here and not taken from the enum.
            var typeList = new FilterExpedition.eFilterType[]
            {
                FilterExpedition.eFilterType.TypeNone,
                FilterExpedition.eFilterType.TypeEasy,
                FilterExpedition.eFilterType.TypeNormal,
                FilterExpedition.eFilterType.TypeDifficult,
                FilterExpedition.eFilterType.TypeVery,
            };

            foreach (var type in typeList)
            {
                var prefab = Instantiate<FilterExpeditionButton>(buttonPrefab);
                prefab.SetUp(type);
                prefab.SetEventClick(FilterButtonClick);

                //現在のフィルターと同じならインタラクションをオフにする.
                if (m_filterType == type)
                {
                    // Only the button for the context's filter starts disabled and becomes
                    // m_selectButton, which FilterButtonClick needs to be set.
                    prefab.SetButtonInteractable(false);
                    m_selectButton = prefab;
                }

                // With worldPositionStays false, the button keeps its local layout values relative
                // to the grid.
                prefab.transform.SetParent(buttonGrid.transform, false);
            }
        }

        /// <summary>
        ///  フィルターボタンを押した時の処理.
        /// </summary>
        /// <param name="selectButton">Select button.</param>
        public void FilterButtonClick(FilterExpeditionButton selectButton)
        {
            // Example: opened with TypeEasy, clicking TypeDifficult re-enables Easy, disables
            // Difficult and records TypeDifficult for OK.
            m_selectButton.SetButtonInteractable(true);
            selectButton.SetButtonInteractable(false);

            m_selectButton = selectButton;

            m_filterType = selectButton.GetFilterType();
        }

        /// <summary>
        ///  Ok ボタンを押した時の処理.
        /// </summary>
        public void OnClickOkButton()
        {
            if (m_onCloseWindow != null)
            {
                // Only OK reports the choice in this class, and the report runs before the window
                // is removed.
                m_onCloseWindow(m_filterType);
            }

            RemoveSelf();
        }
    }
}
