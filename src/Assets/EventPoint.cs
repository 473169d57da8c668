/*
 * Shows an event point count and, when the icon id matches the one known constant, swaps in the
 * matching sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Quavibex.Models;

namespace Quavibex
{
	public class EventPoint : MonoBehaviour
	{
		private static class Constants
		{
			public const string IconIdSoujyu = "11050002";
		}

		[SerializeField]
		private Image icon;

		[SerializeField]
		private Text quantityText;

		[SerializeField]
		private Sprite soujyuSprite;

		public void Setup(UserStatus.EventPoints point)
		{
			this.quantityText.text = point.quantity.ToString();
			switch	(point.iconId)
			{
				case Constants.IconIdSoujyu:
					this.icon.sprite = soujyuSprite;
					break;
			}
			// Any other icon id keeps the icon's existing sprite, and that sprite is still resized
			// to its native size.
			this.icon.SetNativeSize();
		}
	}
}
