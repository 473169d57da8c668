/*
 * Result screen for first-generation draws, built on the shared result view. It stores the context
 * and runs the base Initialize, and once displayed it may add a tutorial step. Retries go back to
 * the first-generation select screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;
using Uween;
using Quavibex;
using Quavibex.Models;
using Quavibex.Queries;
using LWF;

namespace Quavibex
{

	/// <summary>
	/// ガチャ結果1
	/// </summary>
	public class GachaResultGeneration1View : GachaResultBaseView {

		// --------------------------------
		// UIパーツ

		[SerializeField] private Button retryTutorialNextButton;		// リトライボタン下に配置したチュートリアル次

		/// <summary>
		/// サイドメニューボタン
		/// </summary>
		[SerializeField] private Button sideMenuButton;


		/// <summary>
		/// 表示開始
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {

			// The context must be stored before Initialize runs, because every setup step reads
			// drawCard from it.
			context = viewLoadEvent.GetContext<GachaResultBaseView.Context>();

			yield return Initialize();

		}

		/// <summary>
		/// 表示完了後処理
		/// </summary>
		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent) {

			if(SingletonComponent<TutorialService>.Instance.already){

				var stage = 0;
				// The stage defaults to 0 and takes the stage of the first entry whose tutorialId
				// is 1.
				if(SingletonComponent<UserService>.Instance.status.tutorialIds.Count > 0){
					foreach(var data in SingletonComponent<UserService>.Instance.status.tutorialIds){
						if(data.tutorialId== 1){
							stage = data.tutorialStage;
							break;
						}
					}
				}
				// Unless that stage is 2, the side menu stops receiving clicks and the tutorial
				// next button is shown. Clicking that button hides it and opens the decide modal
				// with the OK and retry handlers.
				if(stage != 2) {
					// ステータスボタンを押せないようにする対応
					sideMenuButton.image.raycastTarget = false;
					retryTutorialNextButton.gameObject.SetActive(true);
					retryTutorialNextButton.OnClickAsObservable().Subscribe(_ => {
						retryTutorialNextButton.gameObject.SetActive(false);
						OnClickrRtryTutorialNextButton();
					});
				}
			}
		}

		/// <summary>
		/// OKボタン
		/// </summary>
		private void OnClickOkButton(){
			var service = SingletonComponent<RpcService>.Instance;
			// The tutorial resumes only after the server call succeeds.
			service.Call(Commands.Tutorial.DecideTutorial_2(), onSucceed: (result) => {
				SingletonComponent<TutorialService>.Instance.ResumeTutorial();
			});

		}

		/// <summary>
		/// リトライボタン
		/// </summary>
		private void OnRetryClickButton(){

			var context = new GachaSelectGeneration1View.Context();
			context.isTutorialRetry = true;
			SingletonComponent<ViewService>.Instance.ChangeView(context);

		}

		/// <summary>
		/// リトライ時のクリックボタン
		/// </summary>
		public override void OnClickRetryButton() {
			var context = new GachaSelectGeneration1View.Context();
			// A normal retry carries both selected cards back; the tutorial retry in
			// OnRetryClickButton sets isTutorialRetry instead.
			context.selectCard1 = this.context.selectCard1;
			context.selectCard2 = this.context.selectCard2;
			SingletonComponent<ViewService>.Instance.ChangeView(context);
		}

		/// <summary>
		/// チュートリアル用リトライ次ボタン押下
		/// </summary>
		public void OnClickrRtryTutorialNextButton() {
			var context = new GachaTutorialDecideView.Context();
			context.onOkEvent += OnClickOkButton;
			context.onRertyEvent += OnRetryClickButton;

			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

	}
}
