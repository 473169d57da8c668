/*
 * Base for the inventory tab buttons. SelectTab switches the button's sprite and divider on,
 * clears the shared background and brings it to the front, then calls the subclass's Select, which
 * loads that tab's items. ReleaseTab and HideTab undo the look and hide the background.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	[RequireComponent(typeof(Button))]
	public abstract class InventoryTab : MonoBehaviour 
	{
		Button button;
		public Button Button
		{
			// The Button is looked up on first use and cached; RequireComponent makes sure one is
			// present.
			get { return button != null ? button : (button = GetComponent<Button>()); }
		}

		[SerializeField]
		protected InventoryBackground background;
		[SerializeField]
		Sprite onSprite;
		[SerializeField]
		Image verticalLine;
		[SerializeField]
		Sprite offSprite;

		protected int boosterType;

		public void SelectTab()
		{
			Button.image.sprite = onSprite;
			verticalLine.gameObject.SetActive(true);

			// The background is cleared before Select starts loading, so the previous tab's items
			// are not shown while the request is running.
			background.ClearBackground();

			// Moving the background to the last sibling draws it above its sibling panels.
			background.transform.SetAsLastSibling();

			Select();

			SingletonComponent<SoundService>.Instance.PlaySe("_10670001", SoundService.AudioSourceChannel.COMMON, null);
		}

		public abstract void Select();

		public void SetBoosterType(int boosterType)
		{
			this.boosterType = boosterType;
		}

		public void ReleaseTab()
		{
			Button.image.sprite = offSprite;
			verticalLine.gameObject.SetActive(false);
		}

		public void HideTab()
		{
			background.gameObject.SetActive(false);
		}
	}
}
