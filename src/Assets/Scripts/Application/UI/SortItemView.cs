/*
 * Presents the item sort dialog, where the condition buttons offered depend on the window type:
 * the normal list has two conditions and the material list adds price, for three. Buttons are
 * spawned from buttonPrefab into buttonGrid. The one matching the starting condition is disabled
 * and kept as m_selectButton, and clicks move that disabled state to the clicked button. Order
 * buttons are matched by index against (int)m_orderType. OK passes the current condition and order
 * to the callback, then calls RemoveSelf.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SortItemView : ViewBase
	{
		public delegate void OnCloseWindow(SortItem.eConditionType conditionType, SortItem.eOrderType orderType);

		public enum eWindowType
		{
			TypeNormal,
			TypeMaterial
		}

		public class Context : ViewContext
		{
			public OnCloseWindow closeWindow;
			public eWindowType windowType;
			public SortItem.eConditionType conditionType;
			public SortItem.eOrderType orderType;
		}

		[SerializeField]
		private Button okButton;

		[SerializeField]
		private Button ascendingButton;

		[SerializeField]
		private Button descendingButton;

		[SerializeField]
		private GameObject buttonGrid;

		[SerializeField]
		private SortItemButton buttonPrefab;

		private OnCloseWindow m_onCloseWindow;

		/// <summary>
		/// Selects which of the two condition lists Initialized spawns.
		/// </summary>
		private eWindowType m_windowType;

		private SortItem.eConditionType m_conditionType;

		private SortItem.eOrderType m_orderType;

		private Button[] m_orderButtons;

		private SortItemButton m_selectButton;

		/// <summary>
		/// Array order is the order in which buttons are added to the grid. The material list below
		/// differs only by adding TypePrice between the same two conditions.
		/// </summary>
		private readonly SortItem.eConditionType[] SortTypeListNormal = new SortItem.eConditionType[2]
		{
			SortItem.eConditionType.TypeGet,
			SortItem.eConditionType.TypeQuantity
		};

		private readonly SortItem.eConditionType[] SortTypeListMaterial = new SortItem.eConditionType[3]
		{
			SortItem.eConditionType.TypeGet,
			SortItem.eConditionType.TypePrice,
			SortItem.eConditionType.TypeQuantity
		};

		/// <summary>
		/// The context must be this class's Context, or the as casts yield null and reading its
		/// fields throws. Setup completes on the coroutine's first step.
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
			m_windowType = (viewLoadEvent.Context as Context).windowType;
			m_conditionType = (viewLoadEvent.Context as Context).conditionType;
			m_orderType = (viewLoadEvent.Context as Context).orderType;
			Initialized();
			yield break;
		}

		private void Initialized()
		{
			// A window type outside the two cases leaves the array null, so no condition buttons
			// are spawned. Order and OK are still wired.
			SortItem.eConditionType[] array = null;
			switch (m_windowType)
			{
			case eWindowType.TypeNormal:
				array = SortTypeListNormal;
				break;
			case eWindowType.TypeMaterial:
				array = SortTypeListMaterial;
				break;
			}
			if (array != null)
			{
				SetConditionButton(array);
			}
			SetSortButton();
			okButton.OnClickAsObservable().Subscribe(delegate
			{
				OnClickOkButton();
			});
		}

		private void SetConditionButton(SortItem.eConditionType[] typeList)
		{
			SortItem.eConditionType[] array = typeList;
			foreach (SortItem.eConditionType eConditionType in array)
			{
				SortItemButton sortItemButton = UnityEngine.Object.Instantiate(buttonPrefab);
				sortItemButton.SetUp(eConditionType);
				sortItemButton.SetEventClick(ConditionButtonClick);
				// If the starting condition is not in typeList, no spawned button is disabled and
				// m_selectButton is not assigned here.
				if (m_conditionType == eConditionType)
				{
					sortItemButton.SetButtonInteractable(false);
					m_selectButton = sortItemButton;
				}
				// Passing false keeps the prefab's local transform under the grid instead of
				// preserving its world position.
				sortItemButton.transform.SetParent(buttonGrid.transform, false);
			}
		}

		private void SetSortButton()
		{
			m_orderButtons = new Button[2] { ascendingButton, descendingButton };
			ascendingButton.OnClickAsObservable().Subscribe(delegate
			{
				OrderButtonClick(SortItem.eOrderType.TypeAscending);
			});
			descendingButton.OnClickAsObservable().Subscribe(delegate
			{
				OrderButtonClick(SortItem.eOrderType.TypeDescending);
			});
			for (int i = 0; i < m_orderButtons.Length; i++)
			{
				if ((int)m_orderType == i)
				{
					m_orderButtons[i].interactable = false;
				}
			}
		}

		public void OnClickOkButton()
		{
			if (m_onCloseWindow != null)
			{
				m_onCloseWindow(m_conditionType, m_orderType);
			}
			RemoveSelf();
		}

		/// <summary>
		/// Re-enables the previous selection, disables the clicked one, then records it and its
		/// condition, so exactly the chosen condition stays unclickable.
		/// </summary>
		private void ConditionButtonClick(SortItemButton selectButton)
		{
			m_selectButton.SetButtonInteractable(true);
			selectButton.SetButtonInteractable(false);
			m_selectButton = selectButton;
			m_conditionType = selectButton.GetSortType();
		}

		/// <summary>
		/// Disables the order button whose index equals (int)orderType and enables the other. A
		/// value outside 0 or 1 leaves both enabled.
		/// </summary>
		private void OrderButtonClick(SortItem.eOrderType orderType)
		{
			m_orderType = orderType;
			for (int i = 0; i < m_orderButtons.Length; i++)
			{
				if ((int)m_orderType == i)
				{
					m_orderButtons[i].interactable = false;
				}
				else
				{
					m_orderButtons[i].interactable = true;
				}
			}
		}
	}
}
