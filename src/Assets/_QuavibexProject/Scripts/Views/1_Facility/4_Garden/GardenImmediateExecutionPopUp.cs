/*
 * Popup that lets the player pay magic to finish a seedbed's growing time at once. On load it sets
 * tutorial mode from TutorialService.already and wires three buttons. Outside tutorial mode it
 * asks the server for the cost before Setup shows the current, cost and remaining magic. Confirm
 * sends the skip request, and the reply replaces the held seedbed. If the charged amount matches
 * the estimate, the popup closes and reports the seedbed through onConfirmEvent; if it differs, a
 * warning appears first and its confirm does the same. The buy button opens the magic purchase
 * view and redraws the balance when that view closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using Quavibex.Models;

namespace Quavibex
{
	public class GardenImmediateExecutionPopUp : ViewBase {
	#region public

		public class Context : ViewContext
		{
			public OnConfirmEvent onConfirmEvent;
			public OnCloseEvent onCloseEvent;
			public Quavibex.Models.FacilityGarden.Seedbed seedbed;
		}

		public delegate void OnCloseEvent();
		public delegate void OnConfirmEvent(Quavibex.Models.FacilityGarden.Seedbed seedbed);

	#endregion

	#region protected

	#endregion

	#region private

		/// <summary>
		/// Selects which server call CallRequest makes and how AnalysisJson reads the reply.
		/// </summary>
		private enum eRequestType : int{
			GetNeedMqgic,
			Skip,
		}


		[SerializeField] private Text needMagicText;
		[SerializeField] private Text beforeMagicText;
		[SerializeField] private Text afterMagicText;
		[SerializeField] private Button confirmButton;
		[SerializeField] private Button buyButton;
		[SerializeField] private Button closeButton;
		[SerializeField] private UILWFPlayer arrowLwf;

		private bool isTutorial;

		/// <summary>
		/// Cost of the skip as last returned by the server. It stays 0 in tutorial mode and is sent
		/// back unchanged with the skip request.
		/// </summary>
		private int needMagic = 0;
		private Quavibex.Models.FacilityGarden.Seedbed seedbed;

		private Context context;

	#endregion
	
	#region ViewBase methods

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// Tutorial mode is on when TutorialService.already is true. It zeroes the cost and
			// routes the skip through the tutorial command instead of the facility one.
			this.isTutorial = false;
			if(SingletonComponent<TutorialService>.Instance.already == true){
				this.isTutorial = true;
			}

			this.context = viewLoadEvent.GetContext<Context>();
			this.seedbed = context.seedbed;

			confirmButton.OnClickAsObservable().Subscribe(_ => {
				OnConfirmClick();
			});
			buyButton.OnClickAsObservable().Subscribe(_ => {
				OnBuyClick();
			});
			closeButton.OnClickAsObservable().Subscribe(_ => {
				OnCloseClick();
			});
			if(this.isTutorial == true){
				this.needMagic = 0;
			}else{
				// Waits for the cost estimate so that Setup below shows the fetched value rather
				// than the initial 0.
				yield return StartCoroutine(CallRequest(eRequestType.GetNeedMqgic));
			}

			Setup();
			yield break;
		}

	#endregion
		
		private void Setup(){
			arrowLwf.Load(OnLoadLwfArrorPlayer);

			var userResource = SingletonComponent<UserService>.Instance.resource;

			this.needMagicText.text = this.needMagic.ToString();
			// The before text shows the balance with the cost in red; for example, 500 magic and a
			// cost of 120 gives 500(-120).
			this.beforeMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", userResource.magic.ToString() , this.needMagic.ToString());
			// With enough magic the after text shows 500 - 120 = 380 in yellow. Otherwise it shows
			// a red shortage message and confirm is disabled, so a skip can only be sent when the
			// balance read at Setup time covers the cost.
			if(userResource.magic >= this.needMagic){
				this.afterMagicText.color = Color.yellow;
				this.afterMagicText.text = (userResource.magic - this.needMagic).ToString();
				this.confirmButton.interactable = true;
			}else{
				this.afterMagicText.color = Color.red;
				this.afterMagicText.text = "不足しています";
				this.confirmButton.interactable = false;
			}
		}

		private IEnumerator CallRequest(eRequestType requestType){
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch(requestType){
			case eRequestType.GetNeedMqgic:
				yield return rpc.CallWait(Commands.Facility.EstimateSkipMagic(3, seedbed.restTime), response);
				break;
			case eRequestType.Skip:
				if(isTutorial){
					yield return rpc.CallWait( Commands.Tutorial.SkipWaitPlant(seedbed.seedbedNumber, needMagic) , response);
				}else{
					yield return rpc.CallWait( Commands.Facility.SkipWaitPlant(seedbed.seedbedNumber, needMagic) , response);
				}
				break;
			}
			// A null result leaves needMagic and seedbed unchanged; for a skip, the popup also
			// stays open.
			if(response.result != null){
				AnalysisJson(requestType, response.result);
			}
		}


		/// <summary>
		/// 通信結果を解析して保管します。
		/// </summary>
		/// <param name="requestType">リクエストの種別.</param>
		/// <param name="jsonObj">解析する対象のJSONデータ.</param>
		private void AnalysisJson(eRequestType requestType, JsonObject jsonObj){
			switch(requestType){
			case eRequestType.GetNeedMqgic:
				// A missing key yields 0, so the popup then shows a cost of 0.
				needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
				break;
			case eRequestType.Skip:
				// The reply carries the updated seedbed, which replaces the one from the context
				// and is what both confirm paths pass on.
				seedbed = new Quavibex.Models.FacilityGarden.Seedbed(jsonObj.dictionary);
				int estimateMagic = (int)jsonObj.dictionary.GetValue("estimate_magic", 0L);
				int consumeMagic = (int)jsonObj.dictionary.GetValue("consume_magic", 0L);

				// The server reports both the estimated and the consumed amount. When they differ,
				// for example 120 estimated and 150 consumed, a warning with both numbers and the
				// server's message is shown. The popup stays open until that warning's confirm
				// runs OnWarningCloseClick.
				if(estimateMagic != consumeMagic){
					string message = jsonObj.dictionary.GetValue("message" , string.Empty);

					var modalViewContext = new ChangeNeedMagicWarningPopUp.Context();
					modalViewContext.onClickConfirmEvent += OnWarningCloseClick;
					modalViewContext.beforeText = estimateMagic;
					modalViewContext.afterText = consumeMagic;
					modalViewContext.message = message;
					SingletonComponent<ViewService>.Instance.AddModalView(modalViewContext);
				}else{
					// Matching amounts close the popup at once and hand the new seedbed to the
					// caller.
					this.RemoveSelf();
					if(context.onConfirmEvent == null) return;
					context.onConfirmEvent.Invoke(seedbed);
				}

				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Confirmボタンをクリックした時の処理です。
		/// </summary>
		private void OnConfirmClick()
		{
			// The coroutine runs on this view, so the result is handled when the reply arrives
			// rather than within this click.
			StartCoroutine(CallRequest(eRequestType.Skip));
		}

		/// <summary>
		/// Buyボタンをクリックした時の処理です。
		/// </summary>
		private void OnBuyClick()
		{
			var modalViewContext = new MagicView.Context();
			// Buying may change the balance, so Setup re-runs when the purchase view closes. This
			// refreshes the texts and the confirm button, and also loads the arrow animation
			// again.
			modalViewContext.onCloseEvent += OnClickBuyPopUpCloseButton;
			SingletonComponent<ViewService>.Instance.AddModalView(modalViewContext);
		}

		/// <summary>
		/// Closeボタンをクリックした時の処理です。
		/// </summary>
		private void OnCloseClick()
		{
			this.RemoveSelf();
			if(context.onCloseEvent == null) return;
			context.onCloseEvent.Invoke();
		}

		/// <summary>
		/// ビー玉購入ポップアップのCloseボタンをクリックした時の処理です。
		/// </summary>
		private void OnClickBuyPopUpCloseButton()
		{
			Setup();
		}

		/// <summary>
		/// Runs only from the price-change warning, and completes the skip the same way as the
		/// matching-amount path.
		/// </summary>
		private void OnWarningCloseClick()
		{
			this.RemoveSelf();
			if(context.onConfirmEvent == null) return;
			context.onConfirmEvent.Invoke(seedbed);
		}

		/// <summary>
		/// LWF矢印ロード時のコールバック.
		/// </summary>
		/// <param name="movie">Movie.</param>
		private void OnLoadLwfArrorPlayer(LWF.Movie movie)
		{
		}
	}
}
