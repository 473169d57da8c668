/*
 * One tab of the room pager. It shows a title for its room index, a lock overlay, and one of three
 * sprite looks picked by index % 3, and it reports clicks to the handler given in Setup. The main
 * button and the lock button send the same (index, isLock) pair, so the receiver tells locked
 * rooms from open ones by the flag. SetSelect and SetUnSelect mark selection by disabling the
 * button and swapping its disabled sprite.
 */
namespace Quavibex {
	using System;

	using UnityEngine;
	using UnityEngine.UI;

	using UniRx;


	public class WorshipRoomButton : MonoBehaviour {
		private static class Constants {
			/// <summary>
			/// Title labels for room indices 0 to 5; an index past 5 throws in UpdateButton.
			/// </summary>
			public static readonly string[] roomIds = { "一", "二", "三", "四", "五", "六" };
		}

		/// <summary>
		/// The empty default lets clicks before Setup do nothing.
		/// </summary>
		private Action<int, bool> onClickRoomButton = (_, __) => {};

		[SerializeField]
		private GameObject lockImage;
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private Button button;
		[SerializeField]
		private Button lockButton;

		[SerializeField]
		private Sprite leftOffSprite;
		[SerializeField]
		private Sprite leftOnSprite;
		[SerializeField]
		private Sprite leftSelectSprite;
		[SerializeField]
		private Sprite normalOffSprite;
		[SerializeField]
		private Sprite normalOnSprite;
		[SerializeField]
		private Sprite normalSelectSprite;

		private int index;
		private bool isLock;

		private void Awake()
		{
			isLock = true;
			index = 0;

			button.OnClickAsObservable().Subscribe(_ => OnClickButton());
			lockButton.OnClickAsObservable().Subscribe(_ => OnClickLockButton());
		}

		public void Setup(int index, bool isLock, Action<int, bool> onClickRoomButton) {
			this.onClickRoomButton = onClickRoomButton;
			UpdateButton(index, isLock);
		}

		public void UpdateButton(int index, bool isLock) {
			this.index = index;
			this.isLock = isLock;

			lockImage.SetActive(isLock);
			titleText.text = string.Format("部屋[{0}]", Constants.roomIds[index]);

			// The three looks repeat along the row. For example, index 3 gives 0, the left-end
			// sprite upright; index 4 gives 1, the middle sprite; index 5 gives 2, the left-end
			// sprite turned 180° and raised to y = 4.
			switch(this.index % 3) {
			case 0: 
				button.spriteState = new SpriteState() { highlightedSprite = leftOnSprite, pressedSprite = leftOffSprite, disabledSprite = leftOffSprite };
				button.image.sprite = leftOffSprite;
				button.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				break;

			case 1:
				button.spriteState = new SpriteState() { highlightedSprite = normalOnSprite, pressedSprite = normalOffSprite, disabledSprite = normalOffSprite };
				button.image.sprite = normalOffSprite;
					break;

			case 2:
				button.spriteState = new SpriteState() { highlightedSprite = leftOnSprite, pressedSprite = leftOffSprite, disabledSprite = leftOffSprite };
				button.image.sprite = leftOffSprite;
				button.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
				var pos = Vector3.zero;
				pos.y = 4;
				button.transform.localPosition = pos;
				break;
			}

			// Locked rooms respond only through lockButton.
			button.interactable = !this.isLock;
		}

		/// <summary>
		/// SetInactive and SetActive toggle both buttons, so lock-button clicks are blocked or
		/// restored as well.
		/// </summary>
		public void SetInactive() {
			button.interactable = false;
			lockButton.interactable = false;
		}

		public void SetActive() {
			button.interactable = true;
			lockButton.interactable = true;
		}

		public void SetSelect() {
			// Selection is shown through the disabled state: the button becomes non-interactable,
			// and its disabled sprite becomes the select sprite.
			button.interactable = false;
			switch(index % 3) {
			case 0:
				button.spriteState = new SpriteState() { highlightedSprite = leftOnSprite, pressedSprite = leftOffSprite, disabledSprite = leftSelectSprite };
				break;

			case 1:
				button.spriteState = new SpriteState() { highlightedSprite = normalOnSprite, pressedSprite = normalOffSprite, disabledSprite = normalSelectSprite };
				break;

			case 2:
				button.spriteState = new SpriteState() { highlightedSprite = leftOnSprite, pressedSprite = leftOffSprite, disabledSprite = leftSelectSprite };
				break;
			}
		}

		public void SetUnSelect() {
			// Makes the button clickable again whatever isLock is, and sets the disabled sprite
			// back to the off sprite.
			button.interactable = true;
			switch(index % 3) {
			case 0:
				button.spriteState = new SpriteState() { highlightedSprite = leftOnSprite, pressedSprite = leftOffSprite, disabledSprite = leftOffSprite };
				break;

			case 1:
				button.spriteState = new SpriteState() { highlightedSprite = normalOnSprite, pressedSprite = normalOffSprite, disabledSprite = normalOffSprite };
				break;

			case 2:
				button.spriteState = new SpriteState() { highlightedSprite = leftOnSprite, pressedSprite = leftOffSprite, disabledSprite = leftOffSprite };
				break;
			}
		}

		private void OnClickButton() {
			onClickRoomButton(index, isLock);
		}

		private void OnClickLockButton() {
			onClickRoomButton(index, isLock);
		}
	}
}
