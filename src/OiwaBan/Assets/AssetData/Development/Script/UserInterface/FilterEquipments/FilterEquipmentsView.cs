/*
 * Runs a modal window that picks one equipment filter. On load it takes the close callback and the
 * current filter from the context, subscribes the OK button, and builds one button per listed
 * filter type under the grid. The button for the current filter starts disabled. Clicking a filter
 * button moves the disabled state to it and records its type. OK reports the recorded type to the
 * callback and removes the window; in this class nothing is reported before OK.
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
    public class FilterEquipmentsView : ViewBase
    {
        public delegate void OnCloseWindow(FilterEquipment.eFilterType type);

        //フィルター選択ボタン.
        [SerializeField]
        private Button okButton;

        //フィルターボタンが収まるオブジェクト.
        [SerializeField]
        private GameObject buttonGrid;

        //フィルターボタンのプレハブ.
        [SerializeField]
        private FilterEquipmentsButton buttonPrefab;

        //フィルター種類.
        private FilterEquipment.eFilterType m_filterType;

        //選択されているボタンの情報.
        private FilterEquipmentsButton m_selectButton;

        //閉じる時のコールバック.
        private OnCloseWindow m_onCloseWindow;

        /// <summary>
        ///  Context.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseWindow closeWindow;

            public FilterEquipment.eFilterType filterType;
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

            // Buttons appear in this array's order, eleven in all: TypeNone first, then eight
            // further types, then IsEquipped and IsNotEquipped.
            FilterEquipment.eFilterType[] types = new FilterEquipment.eFilterType[]
            {
                FilterEquipment.eFilterType.TypeNone,
                FilterEquipment.eFilterType.TypeKenshi,
                FilterEquipment.eFilterType.TypeKijin,
                FilterEquipment.eFilterType.TypeSamurai,
                FilterEquipment.eFilterType.TypeTensho,
                FilterEquipment.eFilterType.TypeGakushi,
                FilterEquipment.eFilterType.TypeMiko,
                FilterEquipment.eFilterType.TypeHoshiYomi,
                FilterEquipment.eFilterType.TypeShinobi,
                FilterEquipment.eFilterType.IsEquipped,
                FilterEquipment.eFilterType.IsNotEquipped,
            };

           //ボタンを作る.
            if(types != null)
            {
               CreateButton(types);
            }
        }

        /// <summary>
        /// フィルターボタンを作る.
        /// </summary>
        /// <param name="typeList">Type list.</param>
        private void CreateButton(FilterEquipment.eFilterType[] typeList)
        {
            foreach (var type in typeList)
            {
                var prefab = Instantiate<FilterEquipmentsButton>(buttonPrefab);
                prefab.SetUp(type);
                prefab.SetEventClick(FilterButtonClick);

                //現在のフィルターと同じならインタラクションをオフにする.
                if (m_filterType == type)
                {
                    // Only the button matching the context's filter starts disabled and becomes
                    // m_selectButton; FilterButtonClick needs it to be set.
                    prefab.SetButtonInteractable(false);
                    m_selectButton = prefab;
                }

                // With worldPositionStays false, the new button keeps its local layout values
                // under the grid instead of its world position.
                prefab.transform.SetParent(buttonGrid.transform, false);
            }
        }

        /// <summary>
        ///  フィルターボタンを押した時の処理.
        /// </summary>
        /// <param name="selectButton">Select button.</param>
        public void FilterButtonClick(FilterEquipmentsButton selectButton)
        {
            // Example: opened with TypeMiko, clicking TypeShinobi re-enables Miko, disables
            // Shinobi and records TypeShinobi. A non-interactable Unity button sends no click, so
            // the current choice never reaches here.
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
                // The callback runs before the window is removed.
                m_onCloseWindow(m_filterType);
            }

            RemoveSelf();
        }
    }
}
