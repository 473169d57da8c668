/*
 * Shows the warning message until the background is tapped or waitTime seconds pass. A new guest
 * then sees the voice popup; an existing guest goes straight to the loading view with voice kept.
 * ChangeLoadingView is public so the popup's choices can call it, and passing false saves a voice
 * volume of 0 before the switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	/// <summary>
	/// 警告画面ビュー
	/// </summary>
	public class WarningView : ViewBase
	{
		/// <summary>
		/// 警告画面ビューコンテキスト
		/// </summary>
		public class Context : ViewContext
		{
		}

		[SerializeField]
		private GameObject voicePopup;

		[SerializeField]
		private GameObject warningMessage;

		[SerializeField]
		private Button background;

		[SerializeField]
		private float waitTime;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="viewLoadEvent">ビューのロード時のイベント</param>
		/// <returns>ローダー</returns>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			warningMessage.SetActive(true);
			voicePopup.SetActive(false);
			this.StartCoroutine(this.AdvanceCoroutine());
			yield break;
		}

		private IEnumerator AdvanceCoroutine()
		{
			// Set by the click subscription and polled each frame by the loop below.
			bool next = false;

			this.background.OnClickAsObservable().Subscribe(_ =>
			{
				next = true;
			});

			float time = Time.time;
			while (true)
			{
				// Yields first, so the checks start on the next frame; with a waitTime of 0 the
				// view advances after one frame.
				yield return null;

				if (Time.time - time >= this.waitTime)
				{
					next = true;
				}

				if (next)
				{
					break;
				}
			}

			if (!SingletonComponent<GuestService>.Instance.Exists)
			{
				voicePopup.SetActive(true);
				warningMessage.SetActive(false);
			}
			else
			{
				this.ChangeLoadingView(true);
			}
		}

		/// <summary>
		/// ロード画面に遷移する
		/// </summary>
		/// <param name="voice">Voice</param>
		public void ChangeLoadingView(bool voice)
		{
			if (!voice)
			{
				SingletonComponent<SaveDataService>.Instance.SetValue("VoiceVolume ", 0f);
			}

			// The loading modal is opened before the view change and closed in the change's
			// completion callback.
			SingletonComponent<ModalService>.Instance.OpenLoading();
			SingletonComponent<ViewService>.Instance.ChangeView(new LoadingView.Context(), () =>
			{
				SingletonComponent<ModalService>.Instance.CloseLoading(false);
			});
		}
	}
}
