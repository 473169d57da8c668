/*
 * Presents the expedition sort dialog: it spawns condition buttons from buttonPrefab into
 * buttonGrid and uses two fixed order buttons. OnViewDidLoad copies the callback and starting
 * selection from the Context, and Initialized builds the condition buttons and wires the order and
 * OK buttons. Condition selection is tracked by the disabled instance in m_selectButton rather
 * than by an index array. Order buttons are matched by index against (int)m_orderType. OK passes
 * the current pair to the callback, then calls RemoveSelf.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SortExpeditionView : ViewBase
	{
		public delegate void OnCloseWindow(SortExpedition.eConditionType conditionType, SortExpedition.eOrderType orderType);

		public class Context : ViewContext
		{
			public OnCloseWindow closeWindow;
			public SortExpedition.eConditionType conditionType;
			public SortExpedition.eOrderType orderType;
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
		private SortExpeditionButton buttonPrefab;

		private OnCloseWindow m_onCloseWindow;

		private SortExpedition.eConditionType m_conditionType;

		private SortExpedition.eOrderType m_orderType;

		private Button[] m_orderButtons;

		/// <summary>
		/// The spawned button that is currently disabled. It is first set when a spawned button's
		/// condition equals the starting one, and is replaced on every condition click.
		/// </summary>
		private SortExpeditionButton m_selectButton;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
			m_conditionType = (viewLoadEvent.Context as Context).conditionType;
			m_orderType = (viewLoadEvent.Context as Context).orderType;
			Initialized();
			yield break;
		}

		private void Initialized()
		{
			SetConditionButton();
			SetSortButton();
			okButton.OnClickAsObservable().Subscribe(delegate
			{
				OnClickOkButton();
			});
		}

		private void SetConditionButton()
		{
			foreach (SortExpedition.eConditionType item in new SortExpedition.eConditionType[1])
			{
				SortExpeditionButton sortExpeditionButton = UnityEngine.Object.Instantiate(buttonPrefab);
				sortExpeditionButton.SetUp(item);
				sortExpeditionButton.SetEventClick(ConditionButtonClick);
				// The button for the starting condition is disabled and remembered as the current
				// selection.
				if (m_conditionType == item)
				{
					sortExpeditionButton.SetButtonInteractable(false);
					m_selectButton = sortExpeditionButton;
				}
				// Passing false for worldPositionStays keeps the prefab's local layout values
				// under the grid instead of preserving its world placement.
				sortExpeditionButton.transform.SetParent(buttonGrid.transform, false);
			}
		}

		private void SetSortButton()
		{
			m_orderButtons = new Button[2] { ascendingButton, descendingButton };
			ascendingButton.OnClickAsObservable().Subscribe(delegate
			{
				OrderButtonClick(SortExpedition.eOrderType.TypeAscending);
			});
			descendingButton.OnClickAsObservable().Subscribe(delegate
			{
				OrderButtonClick(SortExpedition.eOrderType.TypeDescending);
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
		/// Moves the disabled state from the old selection to the clicked button before storing its
		/// condition, so the previously chosen condition becomes clickable again.
		/// </summary>
		private void ConditionButtonClick(SortExpeditionButton selectButton)
		{
			m_selectButton.SetButtonInteractable(true);
			selectButton.SetButtonInteractable(false);
			m_selectButton = selectButton;
			m_conditionType = selectButton.GetSortType();
		}

		/// <summary>
		/// Re-enables the other order button and disables the chosen one. For example, if
		/// TypeAscending casts to 0, only index 0 ends up disabled.
		/// </summary>
		private void OrderButtonClick(SortExpedition.eOrderType orderType)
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
