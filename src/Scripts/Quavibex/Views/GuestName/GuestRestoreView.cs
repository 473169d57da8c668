/*
 * A confirmation modal showing the nickname and restore code from its context. The start button is
 * usable only while the agree toggle is on. Flags in the context decide which buttons appear.
 * Start runs OnComplete and close runs OnCancel, and both then remove the view. GuestNameView
 * opens it with its submit step as OnComplete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public sealed class GuestRestoreView : ViewBase {

		public class Context : ViewContext {
			public ButtonType ButtonType = ButtonType.All;

			public UnityEngine.Events.UnityAction OnCancel = ()=>{};
			public UnityEngine.Events.UnityAction OnComplete = ()=>{};

			public string Nickname;
			public string RestoreCode;
		}

		public enum ResultCode {
			Success = 0,
			Invalid,
			LimitOver
		}

		[System.Flags]
		public enum ButtonType {
			None  = 0,
			Start = 1,
			Close = 2,
			/// <summary>
			/// All sets every low bit, so both Start and Close show. Passing only Start hides the
			/// close button.
			/// </summary>
			All = 0x0FFFFFFF,
		}

		Context context;

		[SerializeField] Button closeButton;      // Close
		[SerializeField] Button startButton;      // ゲームスタート
		[SerializeField] Toggle agreeToggle;      // 同意ボタン
		[SerializeField] Text nicknameText;      // name
		[SerializeField] Text restoreCodeText;      // UserId
		
		// 初期化
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
      this.context = viewLoadEvent.GetContext<Context>();
			// 閉じるボタン
			this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCancel());
			// ゲームスタートボタン
			this.startButton.OnClickAsObservable().Subscribe(_ => this.OnComplete());
			// 同意トグルボタン
			this.agreeToggle.OnValueChangedAsObservable().Subscribe(_ => this.OnValueChanged());
			this.nicknameText.text = context.Nickname;
			this.restoreCodeText.text = context.RestoreCode;
			// Set here as well so the button matches the toggle's starting state, not just later
			// changes.
			this.startButton.interactable = this.agreeToggle.isOn;
			// Each button is shown only if its flag bit is set in the context.
			this.startButton.gameObject.SetActive((this.context.ButtonType & ButtonType.Start) != 0);
			this.closeButton.gameObject.SetActive((this.context.ButtonType & ButtonType.Close) != 0);

			yield break;
		}

		// 同意ボタントグルチェンジ
		void OnValueChanged() {
			this.startButton.interactable = this.agreeToggle.isOn;
		}

		// 閉じたときの処理
		void OnCancel() {
			context.OnCancel();
			RemoveSelf();
		}
		// ゲームスタートボタンを押した時の処理
		void OnComplete() {
			context.OnComplete();
			RemoveSelf();
		}
	}
}
