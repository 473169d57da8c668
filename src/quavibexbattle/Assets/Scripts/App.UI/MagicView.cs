/*
 * Shows the shop lineup for the running platform and runs its purchases. OnViewDidLoad requests
 * the list, sets up the purchase service on Android and iOS, then builds one buy field per product
 * that is marked available and that IsAvailableProduct accepts. A buy click stores the product in
 * currentMagic and reaches CallPayment. On SP it runs the store purchase in CallPaymentSP;
 * otherwise ExternalCaller reports a status that leads to a finish or cancel request. A completed
 * purchase opens a completion popup, and its button re-requests the list and rebuilds the fields,
 * reusing the shared magics, currentMagic and ageType state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex{

	public class MagicView : ViewBase{

		#region InspectorVariable

		[SerializeField]
		private Button detailButton;

		[SerializeField]
		private Button closeButton;

        [SerializeField]
        private GameObject magicObject;

		[SerializeField]
		private MagicBuyItemField magicPrefab;

		[SerializeField]
		private UILWFPlayer kaakunLwf;

		/// <summary>
		/// Its width is switched in setMagics to suit whichever of the two messages is shown.
		/// </summary>
		[SerializeField]
		private RectTransform kaakunMessageFrameRect;

		[SerializeField]
		private Text kaakunText;

		[SerializeField]
		private Text informationText;

		[SerializeField]
		private Text warningText;

		[SerializeField]
		private Button	kessaiButton;

		[SerializeField]
		private Button	torihikiButton;

		#endregion InspectorVariable

		#region Variable

		/// <summary>
		/// The three AgeType values are the codes compared against ageType, which the list response
		/// fills from "age_type".
		/// </summary>
		private static class Constants{
			public const int TypeProduct1 = 0;
			public const int TypeProduct2 = 1;
			public const int TypeProduct3 = 2;
			public const int TypeProduct4 = 3;
			public const int TypeProduct5 = 4;
			public const int TypeProduct6 = 5;
			public const int TypeProduct7 = 6;
			public const long AgeTypeNone = 0;
			public const long AgeTypeBelow = 1;
			public const long AgeTypeAbove = 2;

			/// <summary>
			/// Each width is written into the message frame's sizeDelta.x; the campaign width is
			/// used with KaakunMessageCampaign and the other with KaakunMessage.
			/// </summary>
			public const int kaakunMassageWidth = 76;
			public const int kaakunMassageCompaignWidth = 93;
			public const string KaakunMessage          = "御統珠は <color=yellow>卍材購入</color> や\nあらゆる <color=yellow>時間短縮</color> に使用できます。";
			/// <summary>
			/// The {0} placeholder is filled with the user's campaign quantity in setMagics.
			/// </summary>
			public const string KaakunMessageCampaign  = "2017年1月5日メンテナンスまでの\n御統珠購入キャンペーンの対象御統珠は\n<color=yellow>累計：{0}個</color>となります。";
		}

		public class Context : ViewContext{
			public OnCloseEvent onCloseEvent;
		}

		public delegate void OnCloseEvent();

		#endregion Variable

		#region MonoBehaviour

		#endregion MonoBehaviour

		#region ViewBase

		private Context context;

		/// <summary>
		/// シーン遷移時に呼ばれるコールバック
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// Starts from AgeTypeNone until the list response overwrites it with the server's
			// "age_type".
			ageType = (int)Constants.AgeTypeNone;
			context = viewLoadEvent.GetContext<Context>();

			detailButton.OnClickAsObservable().Subscribe(_ => {
				OnClickDetailButton();
			});

			closeButton.OnClickAsObservable().Subscribe(_ => {
				OnClickEndButton();
			});

			// The list must arrive before setMagics runs, because AnalysisJson is what fills
			// magics.
			yield return StartCoroutine(CallRequest(eRequestType.GetMagicShopList));

			// Purchase setup has to finish before the fields are built, since IsAvailableProduct
			// asks the purchase service about each product.
			if(ConfigService.Instance.General.IsAndroid){
				// 課金サービスのセットアップ
				yield return StartCoroutine(SetupPurchaseSertvice());
			}
			else if(ConfigService.Instance.General.IsIOS){
				// 課金サービスのセットアップ
				yield return StartCoroutine(SetupPurchaseSertvice());
				// The warning text is hidden only on iOS; other platforms leave it as laid out.
				warningText.gameObject.SetActive(false);
			}

			// Yielding the enumerator makes Unity run setMagics as a nested coroutine and wait for
			// every field's Setup.
			yield return setMagics();

			SingletonComponent<SoundService>.Instance.AddLoadSe(new string[]{"_10720001"});

			kessaiButton.OnClickAsObservable ().Subscribe (_ => {
				SingletonComponent<ViewService>.Instance.AddModalView(new MagicSettlementLawView.Context());
			});

			torihikiButton.OnClickAsObservable ().Subscribe (_ => {
				SingletonComponent<ViewService>.Instance.AddModalView(new MagicTransactionLawView.Context());
			});

			// Runs after setup, so a failed initialization is already known when the popup is
			// decided.
			AddedPopupSP();

			yield break;
		}

		private IEnumerator setMagics() {
			kaakunLwf.Load(OnLoadKaakunLwfPlayer);
			// A value of -1 or less means no campaign and shows the plain message; 0 or more picks
			// the campaign text, e.g. 12 is formatted into the {0} slot.
			long _campaignMacigCount = SingletonComponent<UserService>.Instance.status.magicCampaignqQuantity;
			Vector2 vec2 = kaakunMessageFrameRect.sizeDelta;
			if(_campaignMacigCount > -1) {
				vec2.x = Constants.kaakunMassageCompaignWidth;
				kaakunText.text = string.Format(Constants.KaakunMessageCampaign, _campaignMacigCount);
			}else{
				vec2.x = Constants.kaakunMassageWidth;
				kaakunText.text = Constants.KaakunMessage;
			}
			kaakunMessageFrameRect.sizeDelta = vec2;

			// Clears the previous fields so a rebuild from UpdateMagicList replaces the list
			// instead of appending to it.
			foreach (Transform n in magicObject.transform) {
				Destroy(n.gameObject);
			}

			// A product needs both checks: the store must accept it and its own available flag
			// must be 1.
			for (int i = 0; i < magics.Count; ++i){
				if(!IsAvailableProduct(i)) continue;
				if (magics [i].available == 1) {
					var magicField = Instantiate(magicPrefab);
					magicField.transform.SetParent(magicObject.transform, false);
					// The click handler is attached only after the field's Setup coroutine has
					// finished.
					yield return magicField.Setup(magics[i]);
					magicField.onClickChangeEvent += OnClickBuyButton;
				}
			}
		}

		#endregion ViewBase

		#region RequestMethod

		/// <summary>リクエスト送る時の種類</summary>
		private enum eRequestType {
			GetMagicShopList		,	// 御統珠ショップリスト取得
			MagicShopFinish			,	// 御統珠ショップ完了通知を送る
			MagicShopCancel			,	// 御統珠ショップキャンセル通知を送る
		}

		/// <summary>御統珠ショップAPIをリクエストする</summary>
		private IEnumerator CallRequest (eRequestType type, ArrayList param = null) {
			// For Finish and Cancel, param[0] must hold the payment id string; the list request
			// ignores param.
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch (type) {
			case eRequestType.GetMagicShopList:
				if (ConfigService.Instance.General.IsAndroid == true) {
					yield return rpc.CallWait(Quavibex.Commands.MagicShop.List_googleplay(), response);
				} else if (ConfigService.Instance.General.IsIOS == true) {
					yield return rpc.CallWait(Quavibex.Commands.MagicShop.List_ios(), response);
				} else {
					yield return rpc.CallWait(Quavibex.Commands.MagicShop.List(), response);
				}

				break;

			case eRequestType.MagicShopFinish:
				yield return rpc.CallWait(Quavibex.Commands.MagicShop.Finish((string)param[0]), response);
				break;
			case eRequestType.MagicShopCancel:
				yield return rpc.CallWait(Quavibex.Commands.MagicShop.Cancel((string)param[0]), response);
				break;
			}
			// 結果を解釈する
			if (response.result != null) {
				// A null result skips parsing, so magics and the information text keep their
				// previous values.
				AnalysisJson(response.result, type);
			}
		}

		/// <summary>
		/// jsonを解析する
		/// </summary>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type) {
			switch (type) {

			case eRequestType.GetMagicShopList:
				// A missing "age_type" defaults to 0, which equals AgeTypeNone.
				ageType = (int)jsonObj.dictionary.GetValue("age_type", 0L);
				// インフォメーションメッセージを表示
				var message = jsonObj.dictionary.GetValue("message", string.Empty);
				informationText.text = message;
				// A fresh list is made on every response; with no "lineup" collection it stays
				// empty and setMagics builds no fields.
				magics = new List<Models.Magic>();
				JsonObject lineup = jsonObj.dictionary.GetObject("lineup");
				if(lineup != null && lineup.collection != null){
					var collection = lineup.collection;
					if(collection != null){
						collection.ForEach(i=> {
							var magic = new Models.Magic(i.dictionary);
							magics.Add(magic);
						});
					}
				}
				break;

			case eRequestType.MagicShopFinish:
				break;
			}
		}

		/// <summary>購入状況更新</summary>
		private IEnumerator UpdateMagicList(){
			// Re-requests the list, then rebuilds the fields from it, in that order.
			yield return StartCoroutine(CallRequest(eRequestType.GetMagicShopList));
			yield return setMagics();
		}
		
		#endregion RequestMethod

		#region EventListener

		private void OnClickDetailButton(){
			var context = new MagicDetailPopUp.Context();
			context.onCloseEvent += OnClickDetailCloseButton;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		/// <summary>
		/// The view removes itself before running the optional close callback.
		/// </summary>
		private void OnClickEndButton(){
			RemoveSelf();
			if(context.onCloseEvent == null){
				return;
			}
			context.onCloseEvent.Invoke();
		}

		/// <summary>購入ボタンをクリック</summary>
		private void OnClickBuyButton(Quavibex.Models.Magic magic){
			// currentMagic is the product the payment paths read; OnPaymentOK and OnPaymentOkPopup
			// clear it after passing it on.
			currentMagic = magic;
			CheckAge();
		}

		/// <summary>
		/// Goes straight to CallPayment without opening any age view.
		/// </summary>
		private void CheckAge(){
			//年齢確認不要
			CallPayment();
		}
		/// <summary>
		/// On SP with ageType equal to AgeTypeBelow, a consent view opens and its close callback
		/// calls CallPayment; every other case pays immediately. OnAgeCheckReturn is what calls it.
		/// </summary>
		private void CheckConsent(){
			if(ConfigService.Instance.General.IsSP()){
				if(ageType == Constants.AgeTypeBelow){
					var context = new ConsentCheckView.Context();
					context.onCloseWindow = OnCloseConsentCheckView;
					SingletonComponent<ViewService>.Instance.AddModalView(context);
				} else {
					CallPayment();
				}
			} else {
				// PCの場合は、同意確認は行わない
				CallPayment();
			}
		}
		/// <summary>
		/// On non-SP the handler is subscribed before CallPayment so the result event cannot be
		/// missed; the loading overlay opened here is closed by OnPaymentOK or OnPaymentCancel.
		/// </summary>
		private void CallPayment(){
			if(ConfigService.Instance.General.IsSP()){
				OnClickBuyButtonSP (currentMagic);
			} else {
				SingletonComponent<ModalService>.Instance.OpenLoading();
				SingletonComponent<ExternalCaller>.Instance.PaymentEvent += OnPayment;
				SingletonComponent<ExternalCaller>.Instance.CallPayment(currentMagic);
			}
		}

		private void OnPayment (JsonObject raw) {
			// Unsubscribing first keeps handlers from piling up across purchases, so each result
			// is handled once.
			SingletonComponent<ExternalCaller>.Instance.PaymentEvent -= OnPayment;

			JsonObject status = raw ["status"];

			if((string)status == "ok") {
				// "ok" leads to the finish flow, "cancel" to the cancel flow, and any other status
				// shows error 3000.
				StartCoroutine(OnPaymentOK(raw));
			} else if((string)status == "cancel") {
				// 支払いキャンセル
				StartCoroutine(OnPaymentCancel(raw));
			} else {
                //エラー処理
                SingletonComponent<ErrorService>.Instance.ShowError(3000);
            }
		}

		private IEnumerator OnPaymentOK(JsonObject raw) {
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			// The finish request is sent with the payment id before the popup; its response is not
			// inspected.
			yield return rpc.CallWait(Quavibex.Commands.MagicShop.Finish((string)raw["payment_id"]), response);

			{
				var context = new MagicCompPopUp.Context();
				context.data = currentMagic;
				// Clearing currentMagic after handing it to the popup ties the popup to the
				// product just bought.
				currentMagic = null;
				context.onCompButton += OnClickConfirmCompButton;
				SingletonComponent<ViewService>.Instance.AddModalView(context);
			}
			SingletonComponent<ModalService>.Instance.CloseLoading();
		}

		private IEnumerator OnPaymentCancel(JsonObject raw) {
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Quavibex.Commands.MagicShop.Cancel((string)raw["payment_id"]), response);
			SingletonComponent<ModalService>.Instance.CloseLoading();
		}

		private IEnumerator OnAgeCheckReturn(int _ageType){
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			// The age type is stored on the server first and kept locally, then the consent check
			// runs with it.
			yield return rpc.CallWait(Quavibex.Commands.Age.Set(_ageType), response);
			ageType = _ageType;

			CheckConsent();
		}

		/// <summary>
		/// 年齢確認画面を閉じた時のコールバック
		/// </summary>
		private void OnCloseAgeCheckView(int _ageType) {
			StartCoroutine(OnAgeCheckReturn(_ageType));
		}

		/// <summary>
		/// 台詞情報の閲覧権利確認を閉じた時のコールバック
		/// </summary>
		private void OnCloseConsentCheckView() {
			CallPayment();
		}

		/// <summary>閉じるボタンをクリック</summary>
		private void OnClickDetailCloseButton(){
		}

		/// <summary>購入完了画面の閉じるボタンをクリック</summary>
		private void OnClickConfirmCompButton(){
			// 購入状況更新
			StartCoroutine(UpdateMagicList());
		}

		/// <summary>ラップ完了時に呼ばれる処理</summary>
		private void OnLoadKaakunLwfPlayer(Movie movieObj) {
			// The render handler clears itself on its first call, so it runs for one frame only.
			kaakunLwf.CurrentMovie.lwf._root.AddEventHandler("render", movie => {
				movie.lwf._root.ClearEventHandler("render");
			});
		}
		#endregion EventListener

		#region 課金

		/// <summary>購入セットアップ処理</summary>
		private IEnumerator SetupPurchaseSertvice() {
			// Switches the service into this shop's mode, then polls once per frame until it
			// reports initialized or failed.
			var purchase = PurchaseService.Instance;

			purchase.UseMagicMode();

			//初期化終了するまで回す
			while(!purchase.IsInitialized()) {
				//もし初期化失敗してたら待たない
				if(purchase.IsInitializeFailed()) {
					break;
				}
				yield return null;
			}
		}

		/// <summary>指定したインデックスの御統珠商品は利用可能かを返す</summary>
		private bool IsAvailableProduct(int i){
			// Only on iPhone and Android players is the store asked; there a missing service or
			// failed initialization makes every product unavailable. Other platforms accept every
			// product.
			var isAvailable = true;
      if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
				var purchase = PurchaseService.Instance;

				// SPの場合
				if(purchase != null && !purchase.IsInitializeFailed()){
					// 購入可能かどうか
					isAvailable = purchase.IsAvailableProduct(magics[i].product_id);
				}else{
					isAvailable = false;
				}
			}
			return isAvailable;
		}

		/// <summary>購入初期化に失敗しているかどうかの確認</summary>
		private bool IsInitializeFailed(){
			// With no purchase service instance this reports false.
			var isInitializeFailed = false;
			var purchase = PurchaseService.Instance;
			if(purchase != null){
				isInitializeFailed = purchase.IsInitializeFailed();
			}
			return isInitializeFailed;
		}

		/// <summary>購入初期化に失敗していた場合のポップアップ表示追加</summary>
		private void AddedPopupSP(){
			//使用中じゃない場合
			if(!usePopupSP){
				// 課金サービスのセットアップに失敗していた場合
				var purchase = PurchaseService.Instance;
				// usePopupSP limits this popup to once per view instance; it appears only when
				// purchase setup failed, and its button refreshes the list.
				if(purchase != null && purchase.IsInitializeFailed()){

					// 購入した卍材の確認画面モーダル追加
					var context = new MagicCompPopUpIPA.Context();
					context.onCompButton += OnClickConfirmCompButton;
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					usePopupSP = true;
				}
			}
		}

		/// <summary>購入ボタンをクリックした場合 課金サービスから直接呼ばれるSP専用</summary>
		private void OnClickBuyButtonSP(Models.Magic magic){
			// While the service is busy a buy click does nothing.
			var purchase = PurchaseService.Instance;
			if(purchase != null && !purchase.IsBusy()){
				StartCoroutine(CallPaymentSP(magic));
			}
		}

		/// <summary>支払い通知呼び出し SP専用</summary>
		private IEnumerator CallPaymentSP(Models.Magic magic) {
			// Waits until the store purchase ends and send info exists, then sends the receipt
			// through CallRequestFinishSP and waits for that coroutine to finish.
			var purchase = PurchaseService.Instance;

			if(purchase != null) {
				SingletonComponent<ModalService>.Instance.OpenLoading();

				// 購入処理開始
				purchase.Purchase(magic.product_id);
				// 購入処理終了待ち
				while(purchase.IsPurchaseNow()){
					yield return null;
				}
				// 送信情報が入っていることを確認
				while(purchase.GetSendInfo() == null){
					yield return null;
				}

				// レシート確認
				// 購入処理に成功していた場合は、検証に失敗していてもポップアップを出す必要があるので、
				// 上記の処理が終わった後にレシートの通知を行っている
				var func = purchase.CallRequestFinishSP(purchase.GetSendInfo(), false);
				var coroutine = StartCoroutine(func);
                yield return coroutine;

				// The last value the finish enumerator yielded is read as its boolean outcome;
				// true shows the completion popup.
				var result = (bool)func.Current;

				if(result){
					// 購入成功してたらポップアップを表示する
					OnPaymentOkPopup();
				}
				SingletonComponent<ModalService>.Instance.CloseLoading(false);
                StopCoroutine(coroutine);
			}
			yield break;
		}

		/// <summary>購入承認ポップ表示</summary>
		public void OnPaymentOkPopup(){
			// Builds the same completion popup as OnPaymentOK and clears currentMagic the same
			// way.
			var context = new MagicCompPopUp.Context();
			context.data = currentMagic;
			currentMagic = null;
			context.onCompButton += OnClickConfirmCompButton;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		#endregion 課金

		#region Variable2

		private List<Models.Magic> magics;

		#endregion Variable2

		private Models.Magic currentMagic;

		/// <summary>年齢確認フラグ</summary>
		private int ageType;

		/// <summary>
		/// Set once the setup-failure popup has been added, so AddedPopupSP does not add it again.
		/// </summary>
		private bool usePopupSP;
	}
}
