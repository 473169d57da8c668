/*
 * Plays a system sound effect on click, but only if the Button, Toggle or Slider on the same
 * object was usable when the pointer went down. OnPointerDown stores that state in interactable
 * and OnPointerClick reads it, relying on the event system sending down before click; OnDestroy
 * clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex{
	/// <summary>
	/// ボタンクリック時のSEを再生するコンポーネント
	/// </summary>
	[DisallowMultipleComponent]
	public class ButtonClickSEPlayer : MonoBehaviour, IPointerClickHandler ,IPointerDownHandler {

		public SystemSoundNames.SysSeNames seCode;

		//OnDestroyがきたら即時false
		private bool interactable;

		public void OnDestroy() {
			this.interactable = false;
		}

		/// <summary>
		/// PushButtonをクリックしているかを判定する
		/// </summary>
		/// <param name="eventData">ポインタイベント</param>
		public void OnPointerDown(PointerEventData eventData) {
			// Reset first so a true left over from an earlier press cannot let a click through
			// when a check below returns early.
			interactable = false;
			if (this.gameObject == null) {
				return;
			}
			if (this.GetComponent<UnityEngine.UI.Button>() == null &&
				this.GetComponent<UnityEngine.UI.Toggle>() == null &&
				this.GetComponent<UnityEngine.UI.Slider>() == null) {
				return;
			}

			// When several of these share the object, a Button takes priority over a Toggle, and a
			// Toggle over a Slider.
			var button = this.GetComponent<Button>();
			var toggle = this.GetComponent<Toggle>();
			var slider = this.GetComponent<Slider>();
			var sideButton = this.GetComponent<SideMoveButton>();

			//ボタン押下
			if (button != null) {
				// サイドメニュー用の処理
				if (sideButton != null) {
					this.interactable = sideButton.isOpen;
				} else {
					this.interactable = button.interactable;
				}
			}
			//トグル押下
			else if (toggle != null) {
				this.interactable = toggle.interactable;
			}
			//スライダー移動押下
			else {
				// Reached only when a Slider exists, because the guard above returned if none of
				// the three was found.
				this.interactable = slider.interactable;
			}
		}

		/// <summary>
		/// pushButtonの対象判定
		/// </summary>
		/// <param name="eventData">ポインタイベント</param>
		public void OnPointerClick(PointerEventData eventData) {

			if (!interactable)
			{
				return;
			}

			if (this.gameObject == null) {
				return;
			}

			// The enum member's name, not its number, is the code passed to the sound service.
			var seName = seCode.ToString();
			SoundService.Instance.PlaySystemSe_forCode(seName, SoundService.AudioSourceChannel.COMMON);
		}

	}
}
