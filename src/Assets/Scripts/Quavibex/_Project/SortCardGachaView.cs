/*
 * Sort dialog for a card list. It opens with the condition and order taken from its context and
 * marks each current choice by disabling that button. The user picks one of four conditions and
 * one of two orders, and each pick stores the value and re-enables the other buttons in its group,
 * so exactly one button per group stays disabled. The OK button passes the final pair to the
 * context's callback and then removes the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace Quavibex
{
	public class SortCardGachaView : ViewBase
	{
		[SerializeField] Button okButton = default;
		[SerializeField] Button ascendingButton = default;
		[SerializeField] Button descendingButton = default;
		[SerializeField] Button typeLevelButton = default;
		[SerializeField] Button typeGetButton = default;
		[SerializeField] Button typeSyllabaryButton = default;
		[SerializeField] Button typeJobButton = default;


		public class Context : ViewContext
		{
			public OnCloseWindow closeWindow;
			public SortCard.eConditionType conditionType;
			public SortCard.eOrderType orderType;
		}

		public delegate void OnCloseWindow(SortCard.eConditionType conditionType, SortCard.eOrderType orderType);
		/// <summary>
		/// Taken from the context at load. It may be null, in which case OK only closes the view.
		/// </summary>
		event OnCloseWindow m_onCloseWindow;

		SortCard.eConditionType m_conditionType;
		SortCard.eOrderType m_orderType;

		/// <summary>
		/// Pairs a condition button with the condition it selects, so the highlight loops can find
		/// the button for the current value.
		/// </summary>
		class ButtonTypeSet
		{
			public Button button;
			public SortCard.eConditionType type;
		}

		List<ButtonTypeSet> m_buttonTypeSetList;

		Button[] m_orderButtons;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
			m_conditionType = (viewLoadEvent.Context as Context).conditionType;
			m_orderType = (viewLoadEvent.Context as Context).orderType;

			Initialized();

			yield break;
		}

		void Initialized()
		{
			SetConditionButton();
			SetSortButton();
			okButton.OnClickAsObservable().Subscribe(_ =>
			{
				OnClickOkButton();
			});
		}

		void SetConditionButton()
		{
			m_buttonTypeSetList = new List<ButtonTypeSet>();

			Button[] buttons = new Button[]
			{
				typeLevelButton,
				typeGetButton,
				typeSyllabaryButton,
				typeJobButton
			};

			int index = 0;
			// Matched to the buttons by position: the n-th condition here belongs to the n-th
			// button above.
			SortCard.eConditionType[] textures = new SortCard.eConditionType[]
			{
				SortCard.eConditionType.TypeLevel,
				SortCard.eConditionType.TypeGet,
				SortCard.eConditionType.TypeSyllabary,
				SortCard.eConditionType.TypeJob
			};


			foreach(var button in buttons)
			{
				var set = new ButtonTypeSet();
				set.button = button;
				set.type = textures[index];
				m_buttonTypeSetList.Add(set);
				index++;
			}

			typeLevelButton.OnClickAsObservable().Subscribe(_ =>
			{
				ConditionButtonClick(SortCard.eConditionType.TypeLevel);
			});
			typeGetButton.OnClickAsObservable().Subscribe(_ =>
			{
				ConditionButtonClick(SortCard.eConditionType.TypeGet);
			});
			typeSyllabaryButton.OnClickAsObservable().Subscribe(_ =>
			{
				ConditionButtonClick(SortCard.eConditionType.TypeSyllabary);
			});
			typeJobButton.OnClickAsObservable().Subscribe(_ =>
			{
				ConditionButtonClick(SortCard.eConditionType.TypeJob);
			});
			// Disables the button of the starting condition. If none matches, all four buttons
			// stay enabled.
			for (int i = 0; i < m_buttonTypeSetList.Count; ++i)
			{
				if (m_conditionType == m_buttonTypeSetList[i].type)
				{
					m_buttonTypeSetList[i].button.interactable = false;
				}
			}
		}

		void SetSortButton()
		{
			m_orderButtons = new Button[]
			{
				ascendingButton,
				descendingButton
			};

			ascendingButton.OnClickAsObservable().Subscribe(_ =>
			{
				OrderButtonClick(SortCard.eOrderType.TypeAscending);
			});
			descendingButton.OnClickAsObservable().Subscribe(_ =>
			{
				OrderButtonClick(SortCard.eOrderType.TypeDescending);
			});

			// The array position is cast to eOrderType, so ascending must be the enum's 0 and
			// descending its 1.
			for (int i = 0; i < m_orderButtons.Length; ++i)
			{
				if (m_orderType == (SortCard.eOrderType)i)
				{
					m_orderButtons[i].interactable = false;
				}
			}
		}

		/// <summary>
		/// Reports the chosen condition and order, then closes. Picks are applied only here, so
		/// closing any other way returns nothing.
		/// </summary>
		public void OnClickOkButton()
		{
			if (m_onCloseWindow != null)
			{
				m_onCloseWindow(m_conditionType, m_orderType);
			}
			RemoveSelf();
		}

		void ConditionButtonClick(SortCard.eConditionType conditionType)
		{
			m_conditionType = conditionType;

			// Enables every button except the one for the new condition, so that button shows as
			// selected.
			for (int i = 0; i < m_buttonTypeSetList.Count; ++i)
			{
				if (m_conditionType == m_buttonTypeSetList[i].type)
				{
					m_buttonTypeSetList[i].button.interactable = false;
				}
				else
				{
					m_buttonTypeSetList[i].button.interactable = true;
				}
			}
		}

		void OrderButtonClick(SortCard.eOrderType orderType)
		{
			m_orderType = orderType;

			for (int i = 0; i < m_orderButtons.Length; ++i)
			{
				if (m_orderType == (SortCard.eOrderType)i)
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
