/*
 * Fills an item info panel from an ItemBox and sets the panel's height according to whether an
 * expiry line is shown.
 */
using UnityEngine;
using Quavibex.Models;
using UnityEngine.UI;

namespace Quavibex
{
	public class UseItemIndicator : MonoBehaviour
	{
		private static class Constants
		{
			public const float HeightExpireData = 95;
			public const float HeightNotExpireData = 73;
		}

		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text detailText;
		[SerializeField]
		private Text limitText;
		[SerializeField]
		private RectTransform baseRect;

		private ItemBox item;

		public void SetItem(ItemBox item)
		{
			this.item = item;
			nameText.text = this.item.itemName;
			detailText.text = this.item.description;

			Vector2 rectSize = baseRect.sizeDelta;

			// A positive stackCount hides the expiry text and uses the shorter height of 73. Zero
			// or a negative count shows expireDate and grows the panel to 95.
			if (this.item.stackCount > 0)
			{
				limitText.gameObject.SetActive(false);
				rectSize.y = Constants.HeightNotExpireData;
			}
			else
			{
				limitText.gameObject.SetActive(true);
				limitText.text = this.item.expireDate;
				rectSize.y = Constants.HeightExpireData;
			}

			baseRect.sizeDelta = rectSize;
		}
	}
}
