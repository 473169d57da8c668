/*
 * Fills name, level and soul texts from a card, with soul shown as current over maximum, e.g.
 * "3/10" for soul 3 and maxSoul 10.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	public class AllUnitSideCardIcon : MonoBehaviour
	{
		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Text levelText;

		[SerializeField]
		private Text soulText;

		public void Setup(Card card)
		{
			this.nameText.text = card.cardName;
			this.levelText.text = card.level.ToString();
			this.soulText.text = card.soul.ToString() + "/" + card.maxSoul.ToString();
		}
	}
}
