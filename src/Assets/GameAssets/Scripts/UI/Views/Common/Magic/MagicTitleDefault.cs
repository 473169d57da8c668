/*
 * Shows the default title with the product's quantity, under a fixed label.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	public class MagicTitleDefault : MonoBehaviour
	{
		[SerializeField]
		private Text defaultText;

		private Magic magic;

		public void Setup(Magic magic)
		{
			this.magic = magic;
			UpdateResource();
		}

		public void UpdateResource()
		{
			defaultText.text = string.Format("御統珠{0}個", magic.quantity);
		}
	}
}
