/*
 * Presents a sort dialog for equipment with 22 fixed condition buttons and two order buttons, and
 * reports the chosen pair back to whoever opened it. OnViewDidLoad copies the callback and the
 * starting condition and order out of the Context, then Initialized wires every button through
 * UniRx click observables. The current choice is shown by making its button non-interactable. Each
 * click updates m_conditionType or m_orderType and re-enables the other buttons. Nothing is
 * reported until OK, which passes the latest pair to the callback and then calls RemoveSelf.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SortEquipmentsView : ViewBase
	{
		/// <summary>
		/// Receives the condition and order held when OK is pressed. These match the Context's
		/// starting values only if the user changed nothing.
		/// </summary>
		public delegate void OnCloseWindow(SortEquipments.eConditionType conditionType, SortEquipments.eOrderType orderType);

		/// <summary>
		/// Carries the callback and the starting selection. The view reads it only in
		/// OnViewDidLoad, so changing it afterwards has no effect.
		/// </summary>
		public class Context : ViewContext
		{
			public OnCloseWindow closeWindow;
			public SortEquipments.eConditionType conditionType;
			public SortEquipments.eOrderType orderType;
		}

		[SerializeField]
		private Button okButton;

		[SerializeField]
		private Button ascendingButton;

		[SerializeField]
		private Button descendingButton;

		[SerializeField]
		private Button typeGetButton;

		[SerializeField]
		private Button typeHpButton;

		[SerializeField]
		private Button typeAttackButton;

		[SerializeField]
		private Button typeMattackButton;

		[SerializeField]
		private Button typeDefenceButton;

		[SerializeField]
		private Button typeMdefenceButton;

		[SerializeField]
		private Button typeEvasionButton;

		[SerializeField]
		private Button typeCriticalButton;

		[SerializeField]
		private Button typeAttackFireButton;

		[SerializeField]
		private Button typeAttackWaterButton;

		[SerializeField]
		private Button typeAttackWindButton;

		[SerializeField]
		private Button typeAttackThunderButton;

		[SerializeField]
		private Button typeAttackEarthButton;

		[SerializeField]
		private Button typeAttackHolyButton;

		[SerializeField]
		private Button typeAttackDarkButton;

		[SerializeField]
		private Button typeDefenceFireButton;

		[SerializeField]
		private Button typeDefenceWaterButton;

		[SerializeField]
		private Button typeDefenceWindButton;

		[SerializeField]
		private Button typeDefenceThunderButton;

		[SerializeField]
		private Button typeDefenceEarthButton;

		[SerializeField]
		private Button typeDefenceHolyButton;

		[SerializeField]
		private Button typeDefenceDarkButton;

		private OnCloseWindow m_onCloseWindow;

		/// <summary>
		/// Working copy of the selection, overwritten on every click and sent to m_onCloseWindow on
		/// OK.
		/// </summary>
		private SortEquipments.eConditionType m_conditionType;

		private SortEquipments.eOrderType m_orderType;

		/// <summary>
		/// Position i holds the button for the condition whose integer value is i. The enable and
		/// disable loops depend on this alignment.
		/// </summary>
		private Button[] m_conditionButtons;

		/// <summary>
		/// Index 0 is ascending and index 1 is descending, compared against (int)m_orderType.
		/// </summary>
		private Button[] m_orderButtons;

		/// <summary>
		/// The context must be this class's Context, or each as cast yields null and reading a
		/// field throws. All setup runs on the coroutine's first step, which then ends.
		/// </summary>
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
			// The order here must follow eConditionType's numeric values. Inserting or moving a
			// button without the matching enum change shifts the mapping for every later index.
			m_conditionButtons = new Button[22]
			{
				typeGetButton,
				typeHpButton,
				typeAttackButton,
				typeMattackButton,
				typeDefenceButton,
				typeMdefenceButton,
				typeEvasionButton,
				typeCriticalButton,
				typeAttackFireButton,
				typeAttackWaterButton,
				typeAttackWindButton,
				typeAttackThunderButton,
				typeAttackEarthButton,
				typeAttackHolyButton,
				typeAttackDarkButton,
				typeDefenceFireButton,
				typeDefenceWaterButton,
				typeDefenceWindButton,
				typeDefenceThunderButton,
				typeDefenceEarthButton,
				typeDefenceHolyButton,
				typeDefenceDarkButton
			};
			typeGetButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeGet);
			});
			typeHpButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeHp);
			});
			typeAttackButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttack);
			});
			typeMattackButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeMattack);
			});
			typeDefenceButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefence);
			});
			typeMdefenceButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeMdefence);
			});
			typeEvasionButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeEvasion);
			});
			typeCriticalButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeCritical);
			});
			typeAttackFireButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttackFire);
			});
			typeAttackWaterButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttackWater);
			});
			typeAttackWindButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttackWind);
			});
			typeAttackThunderButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttackThunder);
			});
			typeAttackEarthButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttackEarth);
			});
			typeAttackHolyButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttackHoly);
			});
			typeAttackDarkButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeAttackDark);
			});
			typeDefenceFireButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefenceFire);
			});
			typeDefenceWaterButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefenceWater);
			});
			typeDefenceWindButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefenceWind);
			});
			typeDefenceThunderButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefenceThunder);
			});
			typeDefenceEarthButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefenceEarth);
			});
			typeDefenceHolyButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefenceHoly);
			});
			typeDefenceDarkButton.OnClickAsObservable().Subscribe(delegate
			{
				ConditionButtonClick(SortEquipments.eConditionType.TypeDefenceDark);
			});
			// Only disables the starting choice and leaves the other buttons in their existing
			// interactable state. For example, a starting value of 3 disables typeMattackButton,
			// and a value outside 0 to 21 disables none.
			for (int i = 0; i < m_conditionButtons.Length; i++)
			{
				if ((int)m_conditionType == i)
				{
					m_conditionButtons[i].interactable = false;
				}
			}
		}

		private void SetSortButton()
		{
			m_orderButtons = new Button[2] { ascendingButton, descendingButton };
			ascendingButton.OnClickAsObservable().Subscribe(delegate
			{
				OrderButtonClick(SortEquipments.eOrderType.TypeAscending);
			});
			descendingButton.OnClickAsObservable().Subscribe(delegate
			{
				OrderButtonClick(SortEquipments.eOrderType.TypeDescending);
			});
			// Same index scheme for order: if the starting order casts to 1, descendingButton is
			// disabled.
			for (int i = 0; i < m_orderButtons.Length; i++)
			{
				if ((int)m_orderType == i)
				{
					m_orderButtons[i].interactable = false;
				}
			}
		}

		/// <summary>
		/// The callback runs before RemoveSelf is called. A null callback skips the report but
		/// still reaches RemoveSelf.
		/// </summary>
		public void OnClickOkButton()
		{
			if (m_onCloseWindow != null)
			{
				m_onCloseWindow(m_conditionType, m_orderType);
			}
			RemoveSelf();
		}

		/// <summary>
		/// Unlike the setup loop, this sets every button's state. The chosen index is disabled and
		/// the other 21 are enabled, so the previous choice becomes clickable again. For example,
		/// choosing a value of 5 disables typeMdefenceButton only.
		/// </summary>
		private void ConditionButtonClick(SortEquipments.eConditionType conditionType)
		{
			m_conditionType = conditionType;
			for (int i = 0; i < m_conditionButtons.Length; i++)
			{
				if ((int)m_conditionType == i)
				{
					m_conditionButtons[i].interactable = false;
				}
				else
				{
					m_conditionButtons[i].interactable = true;
				}
			}
		}

		/// <summary>
		/// Rebuilds both order buttons so that only the chosen one is disabled and the other
		/// becomes clickable again.
		/// </summary>
		private void OrderButtonClick(SortEquipments.eOrderType orderType)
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
