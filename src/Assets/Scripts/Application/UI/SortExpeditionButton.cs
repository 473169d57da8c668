/*
 * Wraps one spawned sort-condition button. SetUp stores the condition and labels the button, and a
 * click hands this instance to the handler given to SetEventClick, so the owner can read
 * GetSortType and toggle interactability.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SortExpeditionButton : MonoBehaviour
	{
		[SerializeField]
		private Button mainButton;

		[SerializeField]
		private Text buttonText;

		private SortExpedition.eConditionType m_sortType;

		private event Action<SortExpeditionButton> m_eventClick;

		private void Awake()
		{
			mainButton.OnClickAsObservable().Subscribe(delegate
			{
				OnClickButton();
			});
		}

		public void SetUp(SortExpedition.eConditionType sortType)
		{
			m_sortType = sortType;
			// NameList is indexed by the condition's integer value, so it needs an entry at that
			// position.
			buttonText.text = SortExpedition.NameList[(int)m_sortType];
		}

		public void SetButtonInteractable(bool isInteractable)
		{
			mainButton.interactable = isInteractable;
		}

		public SortExpedition.eConditionType GetSortType()
		{
			return m_sortType;
		}

		public void SetEventClick(Action<SortExpeditionButton> eventClick)
		{
			m_eventClick = eventClick;
		}

		private void OnClickButton()
		{
			if (this.m_eventClick != null)
			{
				this.m_eventClick(this);
			}
		}
	}
}
