/*
 * Shows a window of strategy filter buttons and hands the chosen filter to the caller's callback
 * when OK is pressed. The load hook reads the callback and the current filter from the context,
 * then builds a fixed set of buttons. The button for the current filter starts disabled as the
 * selection, and each click moves that state to the clicked button and records its type.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

namespace Quavibex
{
    public class FilterStrategyView : ViewBase 
    {
        public delegate void OnCloseWindow(FilterStrategy.eFilterType type);

		[SerializeField] private Button okButton;
		[SerializeField] private GameObject buttonGrid;
		[SerializeField] private FilterStrategyButton buttonPrefab;

		public class Context : ViewContext
        {
			public OnCloseWindow closeWindow;
			public FilterStrategy.eFilterType filterType;
		}

        private event OnCloseWindow m_onCloseWindow;
		
		private FilterStrategy.eFilterType m_filterType;
        private FilterStrategyButton m_selectButton;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The context must be this view's Context type, or the as-cast yields null and the
            // access throws.
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
            m_filterType = (viewLoadEvent.Context as Context).filterType;

            Initialized();

            yield break;
        }

        public void Initialized()
		{
			okButton.OnClickAsObservable().Subscribe(_ => OnClickOkButton());
            CreateButton();
        }

        private void CreateButton()
        {
            // The list is fixed and starts with TypeNone; buttons appear in the grid in this
            // order.
            FilterStrategy.eFilterType[] typeList = new FilterStrategy.eFilterType[]{ 
                FilterStrategy.eFilterType.TypeNone, FilterStrategy.eFilterType.TypeCard, FilterStrategy.eFilterType.TypeJob,
                FilterStrategy.eFilterType.TypeAkuryou, FilterStrategy.eFilterType.TypeAttribute, FilterStrategy.eFilterType.TypeIjyou,
                FilterStrategy.eFilterType.TypeNouryoku
            };

            for (int i = 0; i < typeList.Length; ++i)
            {
                FilterStrategyButton button = Instantiate(buttonPrefab);
                button.SetUp(typeList[i]);
                button.SetEventClick(FilterButtonClick);

                // For example, opening with TypeJob disables the third button and makes it the
                // starting selection.
                if (m_filterType == typeList[i])
                {
                    button.SetButtonInteractable(false);
                    m_selectButton = button;
                }

                button.transform.SetParent(buttonGrid.transform, false);
            }
        }

        /// <summary>
        /// Re-enabling the previous button before disabling the clicked one keeps just one button
        /// disabled, matching the stored filter type.
        /// </summary>
        public void FilterButtonClick(FilterStrategyButton selectButton)
        {
            m_selectButton.SetButtonInteractable(true);
            selectButton.SetButtonInteractable(false);
            m_selectButton = selectButton;
			m_filterType = selectButton.GetFilterType();
        }

		/// <summary>
		/// Without a callback the selection is dropped, but the view is still removed.
		/// </summary>
		public void OnClickOkButton()
		{
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow(m_filterType);
            }
            RemoveSelf();
		}

	}	
}
