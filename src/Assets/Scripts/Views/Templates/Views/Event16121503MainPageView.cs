/*
 * Shows an event page with an LWF player and two buttons. Loading the view loads the player and
 * subscribes both buttons. After that, close removes this view and the worship button replaces the
 * whole screen with a WorshipView.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LWF;

namespace Quavibex
{
	/// <summary>
	/// 虹色の水晶/メイン画面
	/// </summary>
	public class Event16121503MainPageView : ViewBase 
	{
		/// <summary>
		/// コンテキストクラス
		/// </summary>
		public class Context : ViewContext
		{
		}

		[SerializeField]
		private Button worshipButton;
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private UILWFPlayer kaakunLwf;


		/// <summary>
		/// 初期化メソッド
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// All setup is synchronous, so this load coroutine finishes in the same frame it
			// starts.
			Initialized();

			yield break;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialized()
		{
			// The player is loaded before any button handler is subscribed, so it is loaded before
			// a click can leave the page.
			kaakunLwf.Load();

			closeButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnClickCloseButton();
			});
			
			worshipButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnClickWorshipButton();
			});
		}

		/// <summary>
		/// 閉じるボタンが押されたら
		/// </summary>
		private void OnClickCloseButton()
		{
			RemoveSelf();
		}

		/// <summary>
		/// 伍番神詣でボタンが押されたら
		/// </summary>
		private void OnClickWorshipButton()
		{
			SingletonComponent<ViewService>.Instance.ChangeView(new WorshipView.Context());
		}
	}
}
