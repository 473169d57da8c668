/*
 * Shows the restore code passed in its context. The close button runs the context's OnCancel
 * callback and then removes the view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public sealed class GuestRestoreConfirmView : ViewBase {
		public class Context : ViewContext {
			/// <summary>
			/// Defaults to an empty action, so callers may leave it unset.
			/// </summary>
			public UnityEngine.Events.UnityAction OnCancel = ()=>{};
			public string RestoreCode;
		}

		Context context;

		[SerializeField] Button closeButton;      // Close
		[SerializeField] Text restoreCodeText;      // UserId
		
		// 初期化
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
      this.context = viewLoadEvent.GetContext<Context>();
			// 閉じるボタン
			this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCancel());
			this.restoreCodeText.text = context.RestoreCode;

			yield break;
		}

		// 閉じたときの処理
		void OnCancel() {
			context.OnCancel();
			RemoveSelf();
		}
	}
}
