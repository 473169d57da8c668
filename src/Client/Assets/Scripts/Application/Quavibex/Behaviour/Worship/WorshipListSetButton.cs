/*
 * Wraps the list view's set button and shows an explanatory tooltip on hover, but only while the
 * button is disabled and SetSelect has flagged a hovered or selected item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
	public class WorshipListSetButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{

		private static class Constants {
			public const string MessageNormal     = "設置出来る場所がありません";
			public const string MessageGramophone = "蓄音機は1個以上設置できません";
		}

		[SerializeField] private Button   	button;
		[SerializeField] private GameObject	tooltip;
		[SerializeField] private Text		tooltipText;
		private bool m_isSelect;

        private void Awake()
        {
            m_isSelect = false;
        }

		public void SetSelect(bool isSelect) {
			m_isSelect = isSelect;
		}

		public Button GetButton() {
			return button;
		}

		/// <summary>
		/// Chooses which reason the tooltip gives: the limit of one gramophone, or that no free
		/// place exists.
		/// </summary>
		public void SetGramophone(bool isGramophone) {
			if (isGramophone) {
				tooltipText.text = Constants.MessageGramophone;
			} else {
				tooltipText.text = Constants.MessageNormal;
			}
		}

		/// <summary>
		/// An enabled button needs no explanation, so the tooltip is skipped.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (button.interactable) {
				return;
			}

			if (m_isSelect == false) {
				return;
			}

			tooltip.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (button.interactable) {
				return;
			}

			if (m_isSelect == false) {
				return;
			}

			tooltip.SetActive(false);
		}
	}
}
