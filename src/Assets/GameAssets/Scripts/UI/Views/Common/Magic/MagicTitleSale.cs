using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// Shows the sale title, with the regular quantity and the sale quantity, plus a line sized to
	/// the width of the regular quantity's digits. Either the first-purchase or the time-sale icon
	/// is turned on.
	/// </summary>
	public class MagicTitleSale : MonoBehaviour
	{
		private static class Constants
		{
			public const int DefaultLineWidthSize = 7;

			public const int CharWidthSize = 13;
		}

		[SerializeField]
		private Text defaultText;

		[SerializeField]
		private Text firstText;

		[SerializeField]
		private RectTransform lineTransform;

		[SerializeField]
		private Image firstIcon;

		[SerializeField]
		private Image timeSaleIcon;

		private Magic magic;

		public void Setup(Magic magic)
		{
			this.magic = magic;
			UpdateResource();
		}

		public void UpdateResource()
		{
			defaultText.text = string.Format("{0}個", magic.quantity);
			firstText.text = string.Format("{0}個", magic.newQuantity);
			Vector2 sizeDelta = lineTransform.sizeDelta;
			// Width is 7 plus 13 per digit, so a quantity of 1200 gives 7 + 13 × 4 = 59.
			sizeDelta.x = 7 + 13 * magic.quantity.ToString().Length;
			lineTransform.sizeDelta = sizeDelta;
			// Icons are only turned on here, never off. Any iconType other than 1 or 2 leaves both
			// icons as set in the prefab.
			if (magic.iconType == 1)
			{
				firstIcon.gameObject.SetActive(true);
			}
			else if (magic.iconType == 2)
			{
				timeSaleIcon.gameObject.SetActive(true);
			}
		}
	}
}
