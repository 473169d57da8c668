/*
 * Shows a window of filter buttons for one item category and reports the chosen filter when OK is
 * pressed. The load hook copies the close callback, category and current filter from the context,
 * then builds one button per filter in that category's list. The button matching the current
 * filter starts disabled and is remembered as the selection. Clicking another button moves the
 * disabled state to it and records its filter. OK passes the recorded filter to the callback and
 * removes the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections.Generic;

namespace Quavibex
{
	public class FilterItemView : ViewBase 
	{
	    public delegate void OnCloseWindow(FilterItem.eFilterType type);

		[SerializeField] private Button okButton;
		[SerializeField] private GameObject buttonGrid;
		[SerializeField] private FilterItemButton buttonPrefab;

		public class Context : ViewContext {
			public OnCloseWindow closeWindow;
			public eWindowType windowType;
			public FilterItem.eFilterType filterType;
		}

        private event OnCloseWindow m_onCloseWindow;

		public enum eWindowType {
			TypeMaterial,
			TypeSupply,
			TypeFurniture,
			TypeBooster,
		}

		private eWindowType m_windowType;

        private FilterItem.eFilterType m_filterType;
        private FilterItemButton m_selectButton;

        /// <summary>
        /// Every category list starts with TypeNone, and its order is the order the buttons are
        /// added to the grid.
        /// </summary>
        private readonly FilterItem.eFilterType[] FilterTypeListMaterial = new FilterItem.eFilterType[]
        { 
            FilterItem.eFilterType.TypeNone, FilterItem.eFilterType.TypeBaikyaku, FilterItem.eFilterType.TypeRenkin,
            FilterItem.eFilterType.TypeFacility, FilterItem.eFilterType.TypeSeisei, FilterItem.eFilterType.TypeGift,
            FilterItem.eFilterType.TypeTenshin, FilterItem.eFilterType.TypeKokuin
        };     

        private readonly FilterItem.eFilterType[] FilterTypeListSupply = new FilterItem.eFilterType[]
        { 
            FilterItem.eFilterType.TypeNone, FilterItem.eFilterType.TypeSumi, FilterItem.eFilterType.TypeInko,
            FilterItem.eFilterType.TypeHaikeiEmaki
        };

        private readonly FilterItem.eFilterType[] FilterTypeListFurniture = new FilterItem.eFilterType[]
        { 
            FilterItem.eFilterType.TypeNone, FilterItem.eFilterType.TypeSechi, FilterItem.eFilterType.TypeYuka,
            FilterItem.eFilterType.TypeUe, FilterItem.eFilterType.TypeMove
        };

        private readonly FilterItem.eFilterType[] FilterTypeListBooster = new FilterItem.eFilterType[]
        { 
            FilterItem.eFilterType.TypeNone, FilterItem.eFilterType.TypeToumyou, FilterItem.eFilterType.TypeEtc
        };

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The context must be this view's own Context type; any other type makes the as-cast
            // null and the member access throws.
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
            m_windowType = (viewLoadEvent.Context as Context).windowType;
            m_filterType = (viewLoadEvent.Context as Context).filterType;

            Initialized();

            yield break;
        }

        public void Initialized()
		{
			okButton.OnClickAsObservable().Subscribe(_ => OnClickOkButton());

			// A window type missing from the switch leaves the list null, so no buttons are built.
			FilterItem.eFilterType[] typelist = null;
			switch(m_windowType) {
			case eWindowType.TypeMaterial :
				typelist = FilterTypeListMaterial;
				break;
			case eWindowType.TypeSupply :
				typelist = FilterTypeListSupply;
                break;
            case eWindowType.TypeFurniture :
				typelist = FilterTypeListFurniture;
                break;
            case eWindowType.TypeBooster :
                typelist = FilterTypeListBooster;
                break;
			}
				
			if(typelist != null) { 
				CreateButton(typelist);
			}
        }

        private void CreateButton(FilterItem.eFilterType[] typeList)
        {
            // SetParent with false keeps each button's local layout values relative to the grid
            // rather than its world position.
            foreach (FilterItem.eFilterType type in typeList)
            {
                FilterItemButton button = Instantiate(buttonPrefab);
                button.SetUp(type);
                button.SetEventClick(FilterButtonClick);

                // For example, a Supply window opened with TypeSumi disables the second button and
                // stores it as the current selection.
                if (m_filterType == type) { 
                    button.SetButtonInteractable(false);
                    m_selectButton = button;
                }
                
                button.transform.SetParent(buttonGrid.transform, false);
            }
        }
		
        /// <summary>
        /// The disabled button marks the current choice; re-enabling the old one before disabling
        /// the new one keeps just one button disabled.
        /// </summary>
        public void FilterButtonClick(FilterItemButton selectButton)
        {
            m_selectButton.SetButtonInteractable(true);
            selectButton.SetButtonInteractable(false);
            m_selectButton = selectButton;
            m_filterType = selectButton.GetFilterType();
        }

		/// <summary>
		/// The callback is optional, but the view removes itself either way.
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
