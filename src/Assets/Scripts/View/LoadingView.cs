/*
 * Shows the loading screen while asset bundles download, then goes to the title through a guest
 * login. OnViewDidLoad builds a list of background keys and picks the starting background and a
 * card id from it, and each tap on the background moves to the next key. OnViewDidAdd starts the
 * load, whose progress events drive the slider and percentage. When loading completes, a
 * one-second timer starts a per-frame wait for the voice to finish or a mouse press before
 * ChangeView runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// ローディング画面 ビュー
	/// </summary>
	public class LoadingView : ViewBase
	{
		/// <summary>
		/// ビューコンテキスト
		/// </summary>
		public class Context : ViewContext
		{
		}

		[SerializeField]
		private LoadBackGround backGround;

		[SerializeField]
		private Slider sliderBase;

		[SerializeField]
		private Text parsendText;

		[SerializeField]
		private CharaCountData charaCountData = null;

		/// <summary>
		/// Background keys in display order: first_1..first_n for a new guest; otherwise one random
		/// pickup key, then the other pickup keys, then the first_ keys.
		/// </summary>
		private List<string> keys = new List<string>();

		private int cardId;

		/// <summary>
		/// Position in keys of the background currently shown.
		/// </summary>
		private int index;

		/// <summary>
		/// Per-frame subscription handle, kept so the subscription can dispose itself after it
		/// fires once.
		/// </summary>
		private IDisposable stream;

		/// <summary>
		/// ロードヘルパー
		/// </summary>
		private AssetBundleLoadHelperBase loadHelper = new AssetBundleLoadHelper();

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="viewLoadEvent">ビューのロード時のイベント</param>
		/// <returns>ローダー</returns>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			sliderBase.value = 0;
			parsendText.text = string.Format("{0}%", 0);

			System.Random random = new System.Random();

			this.keys = new List<string>();
			// For a guest that does not exist yet, index 4 selects first_5, so firstCharaCount
			// must be at least 5 or keys[index] throws.
			if (SingletonComponent<GuestService>.Instance.Enabled && !SingletonComponent<GuestService>.Instance.Exists)
			{
				for (int i = 0; i < charaCountData.firstCharaCount; ++i)
				{
					this.keys.Add(string.Format("first_{0}", i + 1));
				}
				this.index = 4;
			}
			else
			{
				// random.Next(0, n) returns 0 to n-1. For example, with 3 pickups and randomIndex
				// 1 the keys start pickup_2, pickup_1, pickup_3; index is not set on this path, so
				// with its starting value of 0 the random pickup is shown first.
				int randomIndex = random.Next(0, this.charaCountData.pickupCharaCount);
				keys.Add(string.Format("pickup_{0}", randomIndex + 1));
				for (int i = 0; i < charaCountData.pickupCharaCount; ++i)
				{
					if (randomIndex == i)
					{
						continue;
					}
					this.keys.Add(string.Format("pickup_{0}", i + 1));
				}

				for (int i = 0; i < charaCountData.firstCharaCount; ++i)
				{
					this.keys.Add(string.Format("first_{0}", i + 1));
				}
			}

			// If the background returns no card ids, cardId keeps its current value, 0 on a first
			// load.
			int[] cardIds = backGround.ChangeBackGround(keys[index]);
			if (cardIds.Length > 0)
			{
				int randomCardId = random.Next(0, cardIds.Length);
				this.cardId = cardIds[randomCardId];
			}
			
			backGround.GetComponent<Button>().OnClickAsObservable().Subscribe(_ => this.onChangeClick());

			yield break;
		}

		/// <summary>
		/// ビューに追加されたときイベント
		/// </summary>
		/// <param name="viewLoadEvent">ビューのロード時のイベント</param>
		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			SingletonComponent<SoundService>.Instance.UpdateSettings();
			StartCoroutine(this.LoadAsset());
		}

		private IEnumerator LoadAsset()
		{
			if (SingletonComponent<AssetBundleService>.Instance.IsLoadVoice)
			{
				// The voice plays for the chosen card before the load starts; the wait after
				// completion listens on the same VOICE_01 channel.
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(this.cardId, 10010001);
			}
			// Both handlers are removed again in OnCompleteLoad.
			loadHelper.ProgressLoadEvent += OnProgressLoad;
			loadHelper.CompleteLoadEvent += OnCompleteLoad;
			yield return loadHelper.LoadWait();
		}

		void OnProgressLoad(float progress)
		{
			sliderBase.value = progress;
			// Progress runs from 0 to 1 and is truncated: 0.456 gives "45%".
			parsendText.text = string.Format("{0}%", (int)(progress * 100f));
		}

		void OnCompleteLoad()
		{
			loadHelper.ProgressLoadEvent -= OnProgressLoad;
			loadHelper.CompleteLoadEvent -= OnCompleteLoad;

			// Forces the bar and text to 100% in case the last progress event ended below 1.
			OnProgressLoad(1f);

			Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
			{
				// Each frame checks whether the voice has finished or the mouse was pressed. The
				// first frame that passes disposes the stream, so ChangeView runs only once.
				this.stream = this.UpdateAsObservable().Where(__ => SingletonComponent<SoundService>.Instance.IsFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01) || Input.GetMouseButtonDown(0)).Subscribe(__ =>
				{
					if (this.stream != null)
					{
						this.stream.Dispose();
						this.stream = null;
					}

					SingletonComponent<SoundService>.Instance.StopSound(SoundService.AudioSourceChannel.VOICE_01);
					this.ChangeView();
				});
			});
		}

		private void ChangeView()
		{
			// The chosen card id is passed on to the title view's context.
			TitleView.Context context = new TitleView.Context { cardId = this.cardId };

			GuestLoginner guestLoginner = new GuestLoginner(context);
			StartCoroutine(guestLoginner.Login());
		}

		private void onChangeClick()
		{
			// Wraps around: with 4 keys, index 3 advances to 4 and becomes 0.
			this.index++;

			if (keys.Count <= this.index)
			{
				this.index = 0;
			}
			backGround.ChangeBackGround(keys[index]);
		}

		/// <summary>
		/// 歴戦の戦士の数
		/// </summary>
		[Serializable]
		public class CharaCountData
		{
			/// <summary>
			/// 歴戦の戦士の数
			/// </summary>
			public int pickupCharaCount;

			/// <summary>
			/// Number of first_ background keys.
			/// </summary>
			public int firstCharaCount;
		}
	}
}
