/*
 * Debug view that shows the GuestService's guest id, login token, restore code, user id and
 * session id in text labels. It waits for the service to become valid before the first Refresh,
 * and its create and login actions each run the service call as a coroutine and refresh all labels
 * after it.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class DebugGuestView : ViewBase
	{
		/// <summary>コンテキスト.</summary>
		public new class Context : ViewContext
		{}

		#region SerializeField
		/// <summary>ゲストの存在判定.</summary>
		[SerializeField]
		protected Text existsText;

		/// <summary>ゲストID.</summary>
		[SerializeField]
		protected Text guestIdText;

		/// <summary>ゲスト認証トークン.</summary>
		[SerializeField]
		protected Text loginTokenText;

		/// <summary>ゲスト復帰コード.</summary>
		[SerializeField]
		protected Text restoreCodeText;

		/// <summary>プレイヤー情報ID.</summary>
		[SerializeField]
		protected Text userIdText;

		/// <summary>セッションID.</summary>
		[SerializeField]
		protected Text sessionIdText;
		#endregion

		/// <summary>初期化。</summary>
		public override IEnumerator OnViewDidLoad(Quavibex.ViewLoadEvent viewLoadEvent)
		{
			// WaitUntil checks Valid each frame, so Refresh never reads the service before Valid
			// turns true.
			yield return new WaitUntil(() => SingletonComponent<GuestService>.Valid);

			this.Refresh();
		}

		/// <summary>新規にゲスト作成.</summary>
		public void OnCreate()
		{
			StartCoroutine(this.CreateCoroutine());
		}

		/// <summary>新規にゲスト作成。</summary>
		protected IEnumerator CreateCoroutine()
		{
			// Refresh runs only after Unity resumes this coroutine from the yielded Create result,
			// so the labels pick up the values set by that call.
			yield return SingletonComponent<GuestService>.Instance.Create();
			this.Refresh();
		}

		/// <summary>ゲストログイン.</summary>
		public void OnLogin()
		{
			StartCoroutine(this.LoginCoroutine());
		}

		/// <summary>ゲストログイン。</summary>
		protected IEnumerator LoginCoroutine()
		{
			yield return SingletonComponent<GuestService>.Instance.Login();
			this.Refresh();
		}

		/// <summary>更新.</summary>
		public void Refresh()
		{
			// Every label is overwritten from the service's current properties, so Refresh can be
			// called again at any time after the service is valid.
			this.existsText.text = SingletonComponent<GuestService>.Instance.GuestId;
			this.guestIdText.text = SingletonComponent<GuestService>.Instance.GuestId;
			this.loginTokenText.text = SingletonComponent<GuestService>.Instance.LoginToken;
			this.restoreCodeText.text = SingletonComponent<GuestService>.Instance.RestoreCode;
			this.userIdText.text = SingletonComponent<GuestService>.Instance.UserId;
			this.sessionIdText.text = SingletonComponent<GuestService>.Instance.SessionId;
		}
	}
}
