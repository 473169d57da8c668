/*
 * Wraps one spawned item sort-condition button. SetUp stores the condition and sets the label, and
 * a click passes this instance to the SetEventClick handler, letting the view read GetSortType and
 * change interactability.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SortItemButton : MonoBehaviour
	{
		[SerializeField]
		private Button mainButton;

		[SerializeField]
		private Text buttonText;

		private SortItem.eConditionType m_sortType;

		private event Action<SortItemButton> m_eventClick;

		private void Awake()
		{
			mainButton.OnClickAsObservable().Subscribe(delegate
			{
				OnClickButton();
			});
		}

		public void SetUp(SortItem.eConditionType sortType)
		{
			m_sortType = sortType;
			// The condition's integer value indexes NameList, so the list needs an entry at that
			// position.
			buttonText.text = SortItem.NameList[(int)m_sortType];
		}

		public void SetButtonInteractable(bool isInteractable)
		{
			mainButton.interactable = isInteractable;
		}

		public SortItem.eConditionType GetSortType()
		{
			return m_sortType;
		}

		public void SetEventClick(Action<SortItemButton> eventClick)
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
