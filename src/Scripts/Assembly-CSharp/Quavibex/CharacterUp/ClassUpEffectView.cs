/*
 * Plays the class-up animation and then a talk screen for a card's before and after states.
 * OnViewDidLoad copies the Context, preloads the up-image sprite, resets state and LWF movies in
 * Initialized, then runs the Setup coroutine. Setup fills in the job frames and texts and waits
 * until both characters and both UV animators have loaded. It then starts a chain of timed steps,
 * AnimeSceen1 through AnimeSceen9, each scheduled through TweenNull delays written in sixtieths of
 * a second. Whether the before card's law or chaos value is positive (law checked first) selects
 * the sound, header movie, background, voice and which matching job row is shown. The chain ends
 * on the talk frame, whose next button calls closeWindow and removes the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Development;
using Quavibex.Models;
using Quavibex.Queries;
using UniRx;
using Uween;


namespace Quavibex {
	public class ClassUpEffectView : ViewBase {
		/// <summary>
		/// beforeCardInfo drives the left-hand side, the sounds and the voice. afterCardInfo drives
		/// the right-hand side and the talk name.
		/// </summary>
		public class Context : ViewContext {
			public Card beforeCardInfo;
			public Card afterCardInfo;
			public string message;
			public OnCloseWindow closeWindow;
			public OnBeforeWinNoActive beforeWinNoActive;
		}

		private static class Constants {
			/// <summary>
			/// Frame rate passed to both UVAnimationTester.Play calls in Setup.
			/// </summary>
			public const int FlashFrameRate = 30;
		}

		//演出最中のウィナドウ
		[SerializeField]
		private UICharacter uiCharacter;
		[SerializeField]
		private Image upCharImage;
		[SerializeField]
		private GameObject uvAnimatorPrefab;
		[SerializeField]
		private GameObject uvAnimatorContainer1;
		[SerializeField]
		private GameObject uvAnimatorContainer2;
		[SerializeField]
		private GameObject whiteBack;
		[SerializeField]
		private ClassUpEffectJobFrame beforeJobFrame;
		[SerializeField]
		private ClassUpEffectJobFrame afterJobFrame;
		[SerializeField]
		private RawImage backGroundImage;
		[SerializeField]
		private Texture bgActive;
		[SerializeField]
		private Texture bgPassive;
		[SerializeField]
		private UILWFPlayer activeTextLwf;
		[SerializeField]
		private UILWFPlayer passiveTextLwf;
		[SerializeField]
		private UILWFPlayer circleEffectLwf;
		[SerializeField]
		private UILWFPlayer charBase1Lwf;
		[SerializeField]
		private UILWFPlayer charBase2Lwf;
		[SerializeField]
		private UILWFPlayer char3dEffect1Lwf;
		[SerializeField]
		private UILWFPlayer char3dEffect2Lwf;
		[SerializeField]
		private UILWFPlayer arrowLwf;
		[SerializeField]
		private GameObject camera3d;

		//トーク画面のウィンドウ
		[SerializeField]
		private RawImage backGroundTalkImage;
		[SerializeField]
		private UICharacter uiCharacterTalk;
		[SerializeField]
		private GameObject talkFrame;
		[SerializeField]
		private Text talkNameText;
		[SerializeField]
		private Text messageText;
		[SerializeField]
		private UILWFPlayer nextIconLwf;
		[SerializeField]
		private Button nextButton;

		//パーティクル系
		[SerializeField]
		private GameObject particleKira1;
		[SerializeField]
		private GameObject particleKira2;
		[SerializeField]
		private GameObject particleKamihubuki1;
		[SerializeField]
		private GameObject particleKamihubuki2;
		//UViewer
		private GameObject m_uvAnimator1;
		private GameObject m_uvAnimator2;
		[SerializeField]
		private GameObject uiCanvas;

		private Card m_beforeCardInfo;
		private Card m_afterCardInfo;
		private string m_message;
		private List<Job> jobList;
		/// <summary>
		/// Holds anime1 at index 0 and anime2 at index 1. AnimeSceen3 relies on index 1 being the
		/// after-card animator.
		/// </summary>
		private List<UVAnimationTester> m_uiAnimeterList;
		public delegate void OnCloseWindow();
		public delegate void OnBeforeWinNoActive();
		private OnCloseWindow m_onCloseWindow;
		private OnBeforeWinNoActive m_beforeWinNoActive;

		//色を変えた回数
		private int mainCharClearCount;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
			// The cast assumes the view was opened with this Context type.
			m_beforeCardInfo = ((Context)viewLoadEvent.Context).beforeCardInfo;
			m_afterCardInfo = ((Context)viewLoadEvent.Context).afterCardInfo;
			m_message = ((Context)viewLoadEvent.Context).message;
			m_onCloseWindow = ((Context)viewLoadEvent.Context).closeWindow;
			m_beforeWinNoActive = ((Context)viewLoadEvent.Context).beforeWinNoActive;
			// Called with no null check, so the context must supply beforeWinNoActive. It runs
			// before any asset loading.
			m_beforeWinNoActive();

			//先にスプライトをダウンロードする
			yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsyncCoroutine<Sprite>(ImageHelper.GetCharacterUpPath(m_beforeCardInfo.cardId));

			//初期化
			Initialized();
			//ここに、LWFをおいて置いて、カードが入ったら表示する
			yield return this.Setup();
		}

		/// <summary>
		/// Initialized resets the fade counter and takes the job rows from master data. Each LWF
		/// with a load callback is stopped and hidden once loaded, so it stays off until its scene
		/// turns it on.
		/// </summary>
		private void Initialized() {
			mainCharClearCount = 0;
			jobList = new List<Job>();
			jobList = SingletonComponent<MasterService>.Instance.Get<Jobs>().rows;
			circleEffectLwf.Load(OnLoadCircleEffectLwf);
			char3dEffect1Lwf.Load(OnLoadChar3dEffect1Lwf);
			char3dEffect2Lwf.Load(OnLoadChar3dEffect2Lwf);
			arrowLwf.Load(OnLoadArrowLwf);
			nextIconLwf.Load(null);
		 	charBase1Lwf.Load(null);
			charBase2Lwf.Load(null);

			//最初は、消しておく
			camera3d.SetActive(false);

			// Particleの停止、キラキラ
			foreach (Transform particleKira1ChildTransform in particleKira1.transform) {
				// All particle children start stopped. AnimeSceen1, AnimeSceen7 and AnimeSceen8
				// play their groups later.
				particleKira1ChildTransform.GetComponent<ParticleSystem>().Stop();
			}
			foreach (Transform particleKira2ChildTransform in particleKira2.transform) {
				particleKira2ChildTransform.GetComponent<ParticleSystem>().Stop();
			}

			//紙吹雪
			foreach (Transform particleKamihubuki1ChildTransform in particleKamihubuki1.transform) {
				particleKamihubuki1ChildTransform.GetComponent<ParticleSystem>().Stop();
			}
			foreach (Transform particleKamihubuki2ChildTransform in particleKamihubuki2.transform) {
				particleKamihubuki2ChildTransform.GetComponent<ParticleSystem>().Stop();
			}
		}

		private IEnumerator Setup() {
			int lawOrChaos = 0;

			//低確率　高確率
			if (0 < m_beforeCardInfo.law) {
				//header
				activeTextLwf.Load(OnLoadActiveTextLwf);
				//低確率に当たった場合の音
				SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] {
					"_10010001"
				});
				// 1 when law is positive (checked first), 2 when only chaos is. If neither is
				// positive it stays 0, so count never equals it below and afterJobFrame is not set
				// up.
				lawOrChaos = 1;
			} else if (0 < m_beforeCardInfo.chaos) {
				//header
				passiveTextLwf.Load(OnLoadPassiveTextLwf);
				//高確率に当たった場合の音
				SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] {
					"_10890001"
				});
				lawOrChaos = 2;
			}

			//事前適正Jobを絞り込む
			var beforeJob = jobList.Find(j => j.jobId == m_beforeCardInfo.jobId && j.jobRank == m_beforeCardInfo.jobRank);
			// Find returns the first row matching both jobId and jobRank of the before card.
			beforeJobFrame.Setup(m_beforeCardInfo, beforeJob.jobName);
			var count = 0;

			//最適正Jobを絞り込みlawOrChaosが合ったら、セットする(lawOrChaosは低確率か高確率かを判別)
			foreach (Job job in jobList) {
				// Picks the n-th matching row, so master-data order matters. Example: two rows
				// match the after card's jobId and jobRank. Law gives lawOrChaos 1 and uses the
				// first row's name; chaos gives 2 and uses the second.
				if (job.jobId == m_afterCardInfo.jobId && job.jobRank == m_afterCardInfo.jobRank) {
					count++;
					if (count == lawOrChaos) {
						afterJobFrame.Setup(m_afterCardInfo, job.jobName);
						break;
					}
				}
			}

			//Fadeokをするためのα
			var beforeGoList = beforeJobFrame.GetGoList();
			foreach (GameObject go in beforeGoList) {
				// Job frame parts go fully transparent at once so AnimeSceen6 can fade them in.
				TweenA.Add(go, 0, 0);
			}
			var afterGoList = afterJobFrame.GetGoList();
			foreach (GameObject go in afterGoList) {
				TweenA.Add(go, 0, 0);
			}

			talkNameText.text = m_afterCardInfo.cardName;
			// Best fit is enabled only for names longer than 12 characters.
			talkNameText.resizeTextForBestFit = 12 < talkNameText.text.Length;

			messageText.text = m_message;
			
			//先にトークフレームは消しておく
			talkFrame.gameObject.SetActive(false);

			uiCharacter.ShowCharacter((int)m_beforeCardInfo.cardId);
			// Polls once per frame until the character has loaded. There is no timeout.
			while (uiCharacter.CheckLoad() == false) {
				yield return null;
			}

			var color = new Color(1, 1, 1, 0); 
			// Alpha 0 here; MainCharSetClear2 raises it in steps.
			uiCharacter.Tint = color;
			// This synchronous load depends on the sprite already fetched by the coroutine in
			// OnViewDidLoad.
			upCharImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCharacterUpPath(m_beforeCardInfo.cardId));
			upCharImage.gameObject.SetActive(false);

			//ここでは別なキャラを入れておき、透明にしておく（個々でキャラを先にダウンロードしておく）
			uiCharacterTalk.ShowCharacter((int)m_beforeCardInfo.cardId);
			// The talk character is also loaded with the before card's id. AnimeSceen3 makes it
			// transparent and AnimeSceen8 fades it in.
			while (uiCharacterTalk.CheckLoad() == false) {
				yield return null;
			}
				
			//ダウンロードができたら、uvアニメーションのデータをダウンロード、ここなら収まっている
			m_uvAnimator1 = Instantiate(uvAnimatorPrefab);
			m_uvAnimator1.transform.SetParent(uvAnimatorContainer1.transform);
			m_uvAnimator1.transform.localPosition = new Vector3(0, 0, 0);
			m_uvAnimator1.transform.localScale = new Vector3(1000, 1000, 1000);
			var anime1 = m_uvAnimator1.transform.GetChild(0).GetComponent<UVAnimationTester>();
			// anime2 is created only after this load finishes, so the two animators load one after
			// the other.
			anime1.Play(m_beforeCardInfo, 1, "idle", 0, Constants.FlashFrameRate);

			while (anime1.CheckLoad() == false) {
				yield return null;
			}

			m_uvAnimator2 = Instantiate(uvAnimatorPrefab);
			m_uvAnimator2.transform.SetParent(uvAnimatorContainer2.transform);
			m_uvAnimator2.transform.localPosition = new Vector3(0, 0, 0);
			m_uvAnimator2.transform.localScale = new Vector3(1000, 1000, 1000); //キャラの大きさ
			var anime2 = m_uvAnimator2.transform.GetChild(0).GetComponent<UVAnimationTester>();
			anime2.Play(m_afterCardInfo, 1, "idle", 0, Constants.FlashFrameRate);

			while (anime2.CheckLoad() == false) {
				yield return null;
			}
			//最初は消しておく
			m_uvAnimator2.SetActive(false);
			m_uiAnimeterList = new List<UVAnimationTester>();
			m_uiAnimeterList.Add(anime1);
			m_uiAnimeterList.Add(anime2);

			// After 40/60 s (about 0.67 s) the animation chain begins.
			TweenNull.Add(gameObject, (float)40 / 60).Then(AnimeSceen1);
		}

		/// <summary>
		/// Reachable only after AnimeSceen9 subscribes the next button.
		/// </summary>
		private void OnClickNextButton() {
			if(m_onCloseWindow != null){
				m_onCloseWindow();
			}
			RemoveSelf();
		}

		/// <summary>
		/// The load callbacks below stop each movie and hide it until its scene shows it.
		/// </summary>
		private void OnLoadCircleEffectLwf(LWF.Movie movieObj) {
			circleEffectLwf.Stop();
			circleEffectLwf.gameObject.SetActive(false);
		}

		private void OnLoadJewelsBlackLwf(LWF.Movie movieObj) {
		}

		private void OnLoadMoveEffectLwf(LWF.Movie movieObj) {
		}

		private void OnLoadChar3dEffect1Lwf(LWF.Movie movieObj) {
			char3dEffect1Lwf.Stop();
			char3dEffect1Lwf.gameObject.SetActive(false);
		}

		private void OnLoadChar3dEffect2Lwf(LWF.Movie movieObj) {
			char3dEffect2Lwf.Stop();
			char3dEffect2Lwf.gameObject.SetActive(false);
		}

		private void OnLoadArrowLwf(LWF.Movie movieObj) {
			arrowLwf.Stop();
			arrowLwf.gameObject.SetActive(false);
		}

		private void OnLoadActiveTextLwf(LWF.Movie movieObj) {
			activeTextLwf.Stop();
			activeTextLwf.gameObject.SetActive(false);
		}

		private void OnLoadPassiveTextLwf(LWF.Movie movieObj) {
			passiveTextLwf.Stop();
			passiveTextLwf.gameObject.SetActive(false);
		}

		/// <summary>
		/// One fade cycle waits 2/60 s before raising alpha.
		/// </summary>
		private void MainCharSetClear1() {
			TweenNull.Add(gameObject, (float)2 / 60).Then(MainCharSetClear2);
		}

		private void MainCharSetClear2() {
			mainCharClearCount++;
			// Alpha is count/16. Example: count 1 gives 0.0625, count 8 gives 0.5.
			var color = new Color(1, 1, 1, (float)1 / 16 * mainCharClearCount);
			uiCharacter.Tint = color;

			//8回繰り返す
			if (8 < mainCharClearCount) {
				//次のアニメーションへ
				TweenNull.Add(gameObject, (float)72 / 60).Then(AnimeSceen2);
			} else {
				//もう一度メインキャラを透明にする
				TweenNull.Add(gameObject, 0).Then(MainCharSetClear1);
			}
		}

		//チャンス演出
		//キャラクターが浮かび上がる
		//fadeinoutを変更するようにした(0630)
		private void AnimeSceen1() {
			// Plays the sound queued for loading in Setup, using the same law-first precedence.
			if (0 < m_beforeCardInfo.law) {
				SingletonComponent<SoundService>.Instance.PlaySe("_10010001");
			} else if (0 < m_beforeCardInfo.chaos) {
				SingletonComponent<SoundService>.Instance.PlaySe("_10890001");
			}

			charBase1Lwf.gameObject.SetActive(true);
		
			//3dを表示する
			camera3d.SetActive(true);
		
			//円形の演出
			circleEffectLwf.gameObject.SetActive(true);
			circleEffectLwf.Play();
		
			//キラキラ
			particleKira1.gameObject.SetActive(true);
			foreach (Transform particleKira1ChildTransform in particleKira1.transform) {
				particleKira1ChildTransform.GetComponent<ParticleSystem>().Play();
			}
		
			//紙吹雪
			particleKamihubuki1.gameObject.SetActive(true);
			foreach (Transform particleKamihubuki1ChildTransform in particleKamihubuki1.transform) {
				particleKamihubuki1ChildTransform.GetComponent<ParticleSystem>().Play();
			}
		
			//漂いながら、変色してやってくる
			uiCharacter.transform.localPosition = new Vector3(0, -264.0f, 0);
			// Over 0.5 s, the before animator rises to y -35 and its base rises to y -75.
			TweenY.Add(m_uvAnimator1, 0.5f, -35f);
			TweenY.Add(charBase1Lwf.gameObject, 0.5f, -75f);
		
			//メインキャラを少しずつ表示する
			TweenNull.Add(gameObject, 0).Then(MainCharSetClear1);	
		}

		//白で塗りつぶす
		private void AnimeSceen2() {
			// The white layer reaches full opacity in 0.2 s. The background swap happens 34/60 s
			// later, while the screen is covered.
			TweenA.Add(whiteBack, 0.2f, 1);
			TweenNull.Add(gameObject, (float)34 / 60).Then(AnimeSceen3);
		}

		//背景を変える
		private void AnimeSceen3() {
			// If neither law nor chaos is positive, both backgrounds keep their current textures.
			if (0 < m_beforeCardInfo.law) {
				backGroundImage.texture = bgActive;
				backGroundTalkImage.texture = bgActive;
			} else if (0 < m_beforeCardInfo.chaos) {
				backGroundImage.texture = bgPassive;
				backGroundTalkImage.texture = bgPassive;
			}

			//予め、色を事前に渡しておく
			uiCharacterTalk.transform.localPosition = new Vector3(0, -264.0f, 0);
			// The talk character starts transparent so AnimeSceen8 can fade it in.
			TweenA.Add(uiCharacterTalk.GetImage().gameObject, 0, 0);

			//右のエフェクトを消しておく
			circleEffectLwf.gameObject.SetActive(false);
			//中心に合ったキャラを消しておく
			uiCharacter.gameObject.SetActive(false);
			//FadeOut
			TweenA.Add(whiteBack, (float)16 / 60, 0);
			//遅れて、キャラを取り出すイメージ。
			m_uiAnimeterList[1].gameObject.SetActive(true);

			// The up image is shown while the white layer fades out.
			upCharImage.gameObject.SetActive(true);
			//sceen4へ
			TweenNull.Add(gameObject, (float)10 / 60).Then(AnimeSceen4);
		}

		//キャラクターが、アップのイメージに変化を変える
		//fadeinoutを変更するようにした(0630)
		private void AnimeSceen4() {
			//相方のキャラを正面くらいに出してやって持ってくる
			m_uvAnimator2.transform.localPosition = new Vector3(0, -35, 0);
			// The after animator appears centered at y -35.
			m_uvAnimator2.SetActive(true);

			charBase2Lwf.gameObject.SetActive(true);
			//正面にくる
			TweenX.Add(m_uvAnimator1, (float)26 / 60, -256).EaseOutCubic();
			// Over 26/60 s with ease-out, the before side slides to x -256 and the after side to x
			// 256.
			TweenX.Add(m_uvAnimator2, (float)26 / 60, 256).EaseOutCubic();
			//台座
			TweenX.Add(charBase1Lwf.gameObject, (float)26 / 60, -256).EaseOutCubic();
			// AnimeSceen5 starts 4/60 s later, while these slides are still running.
			TweenX.Add(charBase2Lwf.gameObject, (float)26 / 60, 256).EaseOutCubic();
		
			//sceen5へ
			TweenNull.Add(gameObject, (float)4 / 60).Then(AnimeSceen5);
		}
		//ちょっとキャラの演出に出してやる
		private void AnimeSceen5() {
			// A pure delay, so AnimeSceen6 starts 30/60 s after AnimeSceen4.
			TweenNull.Add(gameObject, (float)26 / 60).Then(AnimeSceen6);
		}

		//適性Jobの枠のアニメーションのListを作る
		private void AnimeSceen6() {
			var beforeGoList = beforeJobFrame.GetGoList();
			foreach (GameObject go in beforeGoList) {
				// Both job frames fade from the alpha 0 set in Setup to 1 over 10/60 s.
				TweenA.Add(go, (float)10 / 60, 1);
			}
			var afterGoList = afterJobFrame.GetGoList();
			foreach (GameObject go in afterGoList) {
				TweenA.Add(go, (float)10 / 60, 1);
			}

			//次へ
			TweenNull.Add(gameObject, (float)6 / 60).Then(AnimeSceen7);
		}

		//キラキラ、キャラが朝日に照らされているようなイメージ
		private void AnimeSceen7() {
			char3dEffect1Lwf.gameObject.SetActive(true);
			// The sparkle movie, particles, additive effect and arrow all start together.
			char3dEffect1Lwf.Play();

			particleKira2.gameObject.SetActive(true);
			foreach (Transform particleKira2ChildTransform in particleKira2.transform) {
				particleKira2ChildTransform.GetComponent<ParticleSystem>().Play();
			}

			//エフェクト
			char3dEffect2Lwf.gameObject.SetActive(true);
			char3dEffect2Lwf.OnSetBlendMode("add");
			char3dEffect2Lwf.Play();

			//ちょっとバリエーションを下から持ってくるような形にしておく
			arrowLwf.gameObject.SetActive(true);
			arrowLwf.Play();

			// The header movie follows the same law-first rule as the sound in Setup. If neither
			// value is positive, no header plays.
			if (0 < m_beforeCardInfo.law) {
				activeTextLwf.gameObject.SetActive(true);
				activeTextLwf.Play();
			} else if (0 < m_beforeCardInfo.chaos) {
				passiveTextLwf.gameObject.SetActive(true);
				passiveTextLwf.Play();
			}

			//最後のSceen8へ
			TweenNull.Add(gameObject, (float)370 / 60).Then(AnimeSceen8);
		}

		//Fade out, Fade in, でトークへ(他の演出と変わる)
		private void AnimeSceen8() {
			// The effect canvas and both character animators are hidden as the talk screen fades
			// in.
			uiCanvas.SetActive(false);
			particleKamihubuki2.SetActive(true);
			foreach (Transform particleKamihubuki2ChildTransform in particleKamihubuki2.transform) {
				particleKamihubuki2ChildTransform.GetComponent<ParticleSystem>().Play();
			}

			//いらないCharacterを消しておく
			uvAnimatorContainer1.SetActive(false);
			uvAnimatorContainer2.SetActive(false);

			//トーク用のキャラを表示する
			TweenA.Add(uiCharacterTalk.GetImage().gameObject, (float)16 / 60, 1);

			//真っ白から背景が変わる感じを作る
			TweenA.Add(backGroundTalkImage.gameObject, (float)16 / 60, 1);

			// Both fades last 16/60 s, and the voice step follows after 40/60 s.
			TweenNull.Add(gameObject, (float)40 / 60).Then(AnimeSceen9);
		}

		//ボイスを再生してトークを表示する
		private void AnimeSceen9() {
			// If neither law nor chaos is positive, no voice plays.
			if (0 < m_beforeCardInfo.law) {
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_beforeCardInfo.cardId, 10170001);
			} else if (0 < m_beforeCardInfo.chaos) {
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_beforeCardInfo.cardId, 10170002);
			}

			// The close handler is attached only at this point, so clicking next earlier in the
			// chain does not close the view.
			talkFrame.gameObject.SetActive(true);
			//次へボタンで閉じる
			nextButton.OnClickAsObservable().Subscribe(_ => OnClickNextButton());
		}
	}
}
