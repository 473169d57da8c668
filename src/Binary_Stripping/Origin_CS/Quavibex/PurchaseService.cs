/*
 * Runs in-app purchases through Unity IAP: Begin registers the product lists and starts store
 * setup, Purchase starts a buy, and the store answers through ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase validates the receipt on Android and iOS, fills the shared SendInfo through
 * CreateCommandAtom and returns Pending. The store therefore keeps the transaction open until
 * CallRequestFinishSP has reported it to the game server and OnEndPurchase confirms it. The
 * purchase, restore and pending flags, together with initialization state, make IsBusy refuse new
 * purchases or restores while one is in progress. buyType picks whether the server call and UI
 * follow the magic shop path or the bag event path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using MiniJSON;
using Quavibex.Models;
namespace Quavibex
{
    public class PurchaseService : MonoBehaviour, IStoreListener
    {
        #region constants

        /// <summary>
        /// Values stored in buyType; -1 means no mode has been chosen, which ProcessPurchase then
        /// settles from the product ID.
        /// </summary>
        public static class Constants
        {
            public const int BuyTypeNone = -1;
            public const int BuyTypeMagic = 0;
            public const int BuyTypeBag = 1;
        }

        /// <summary>
        /// Cast to int and sent in the iOS finish call, so member order fixes the numbers the
        /// server gets (PURCHASIN 0, PURCHASED 1, FAILED 2, RESTORED 3, DEFERRED 4).
        /// </summary>
        public enum TRANSACTION_STATE
        {
            PURCHASIN,
            PURCHASED,
            FAILED,
            RESTORED,
            DEFERRED,
        }

        /// <summary>
        /// Also sent as int on iOS. UNKNOWN (0) doubles as "no error": CreateCommandAtom sets it,
        /// and the Android finish request is only made while it is still UNKNOWN.
        /// </summary>
        public enum ERROR_CODE
        {
            UNKNOWN,
            CLIENT_INVALID,
            PAYMENT_CANCELLED,
            PAYMENT_INVALID,
            PAYMENT_NOT_ALLOWED,
            STORE_PRODUCT_NOT_AVAILABLE,
        }

        /// <summary>
        /// Matched against the server's status_code; an absent code reads as 0, which matches no
        /// member and falls to the default case.
        /// </summary>
        public enum RETURN_CODE
        {
            COMPLATE = 1,
            ERROR = 2,
            CANCEL = 3
        }

        #endregion

        #region member variables

        #region singleton

        /// <summary>
        /// Created on first access to Instance.
        /// </summary>
        private static PurchaseService instance;

        #endregion

        #region StoreController

        private IStoreController storeController;
        private IExtensionProvider extensionsProv;
        private IAppleExtensions appleExtensions;
        /// <summary>
        /// Built in Begin from the tangle data and bundle identifier; used only by ProcessPurchase.
        /// </summary>
        private CrossPlatformValidator crossPratformValidator;

        #endregion

        #region PurchaseState Values

        /// <summary>
        /// Set when Purchase starts a store purchase and cleared by ProcessPurchase,
        /// OnPurchaseFailed or OnApplicationPause; ProcessPurchase reads it to tell a purchase this
        /// session started from one that arrives without a Purchase call.
        /// </summary>
        private bool purchaseNowFlag;
        private bool restoreNowFlag;

        #endregion

        #region StatusFlags

        /// <summary>
        /// Set in Begin so later Begin calls return at once; unlike productInitializedFlag it is
        /// set before the store has answered.
        /// </summary>
        private bool initializedFlag;
        private bool receiveInitFailedFlag;
        private bool invalidFlag;
        private bool productInitializedFlag;
        /// <summary>
        /// Counted up in OnInitialized and reported by GetProductNum.
        /// </summary>
        private int validProductsNum;

        #endregion

        #region SendData

        /// <summary>
        /// Response of the last bag-mode finish call, kept so the event view can be handed its
        /// result.
        /// </summary>
        public RpcService.Response BagListResponse { get; private set; }

        /// <summary>
        /// Data sent to the server when a purchase finishes; Android uses purchase_id, product_id,
        /// price, signed_json, signature and currency, while iOS adds transaction_id, state, error,
        /// error domain and receipt.
        /// </summary>
        public class SendInfo
        {
            public string purchase_id		= string.Empty;
            public string transaction_id	= string.Empty;
            public string product_id		= string.Empty;
            public string signed_json		= string.Empty;
            public string signature			= string.Empty;
            public float price;
            public string isoCurrencyCode;
            public TRANSACTION_STATE state;
            public ERROR_CODE error;
            public string transaction_error_domain = string.Empty;
            public string receipt = string.Empty;
        }

        /// <summary>
        /// Shared by CreateCommandAtom, GetSendInfo, OnPurchaseFailed and Restore. It is created
        /// lazily and set back to null only in OnEndPurchase, so fields from an earlier purchase
        /// stay until then.
        /// </summary>
        private SendInfo info;
        private string devpayload;

        #endregion

        #region DeferredPurchase

        /// <summary>
        /// Set by ProcessPurchase after Validate returns and cleared only in OnEndPurchase; while
        /// set, IsBusy reports true.
        /// </summary>
        private bool pendingNowFlag = false;
        /// <summary>
        /// Product whose purchase ProcessPurchase left Pending; OnEndPurchase confirms it with the
        /// store.
        /// </summary>
        private UnityEngine.Purchasing.Product pendingProduct;

        private int buyType = -1;

        #endregion

        #endregion

        #region public functions

        #region singleton get instance

        /// <summary>
        /// Lazily makes a new GameObject carrying this component. Begin marks it DontDestroyOnLoad
        /// so it survives scene loads.
        /// </summary>
        public static PurchaseService Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject obj = new GameObject("PurchaseService");
                    instance = obj.AddComponent<PurchaseService>();
                }
                return instance;
            }
        }

        #endregion

        #region Debug

		/// <summary>
		/// Conditional, so calls to it are removed unless DEVELOPMENT_BUILD is defined.
		/// </summary>
		[Conditional("DEVELOPMENT_BUILD")]
		private void DebugLog(string msg)
		{
			UnityEngine.Debug.Log(msg);
		}

		#endregion

		#endregion


		#region storeController Base and Callback Function

		/// <summary>
		/// Both lists must be non-null or nothing happens. The store answers later through
		/// OnInitialized or OnInitializeFailed, and initializedFlag stops a second Initialize call.
		/// </summary>
		public void Begin(List<Magic> magic, List<Event17010101List.Lineup> bagList)
        {
            if (initializedFlag)
            {
                return;
            }

			if (magic == null || bagList == null)
			{
				return;
			}

            var module = StandardPurchasingModule.Instance();
			var builder = ConfigurationBuilder.Instance(module);

			SetupPrductMagic (builder, magic);
			SetupPrductBagList (builder, bagList);

			UnityPurchasing.Initialize(this, builder);
			crossPratformValidator = new CrossPlatformValidator(
														GooglePlayTangle.Data(),
														AppleTangle.Data(),
                                                        Application.bundleIdentifier
														);
            // Starts the available-product count at zero; OnInitialized adds to it.
            validProductsNum = 0;
            initializedFlag = true;
            DontDestroyOnLoad(gameObject);
        }

		/// <summary>
		/// The mode picks which server finish command and which view CallRequestFinishSP uses, so
		/// set it before calling Purchase.
		/// </summary>
		public void UseMagicMode()
		{
			buyType = Constants.BuyTypeMagic;
		}
		public void UseBagMode()
		{
			buyType = Constants.BuyTypeBag;
		}


		/// <summary>
		/// Only on resume, and only when invalidFlag and purchaseNowFlag are both set, the purchase
		/// flag is cleared so IsBusy stops blocking.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus == false)
			{
				if (IsInvalited() && IsPurchaseNow())
				{
                    purchaseNowFlag = false;
				}
			}
		}

		#region Virtual Override

		/// <summary>
		/// Once this runs, productInitializedFlag makes IsInitialized true, which IsBusy needs
		/// before Purchase or Restore will act. Example: with 5 products of which 3 are available
		/// to purchase, validProductsNum becomes 3.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			storeController = controller;
			extensionsProv = extensions;

			appleExtensions = extensionsProv.GetExtension<IAppleExtensions>();
			appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

			productInitializedFlag = true;
			for (int idx = 0; idx < storeController.products.all.Length; idx++)
			{
				if (storeController.products.all[idx].availableToPurchase)
				{
					validProductsNum++;
				}
			}
		}

		/// <summary>
		/// Only records the failure: every case just breaks, so IsInitializeFailed is the only
		/// signal callers get.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			receiveInitFailedFlag = true;
			switch (error)
			{
				//初期化失敗
				case InitializationFailureReason.AppNotKnown:
					break;
				//商品情報取得失敗
				case InitializationFailureReason.NoProductsAvailable:
					break;
				//課金許可がない
				case InitializationFailureReason.PurchasingUnavailable:
					break;
				default:
					break;
			}
		}

		#endregion

		#endregion

		#region Purchase Product Function

		/// <summary>
		/// Does nothing, with no error, when busy or when the ID is unknown or unavailable. With no
		/// payload given, devpayload becomes "userid_" plus a new GUID in "N" format (32 hex
		/// digits, no hyphens); it is kept until OnEndPurchase.
		/// </summary>
		public void Purchase(string productName, string payload = null)
		{
			if (IsBusy() != true)
			{
				devpayload = payload;

				if (payload == null)
				{
					System.Guid guid = System.Guid.NewGuid();
					devpayload = "userid_" + guid.ToString("N");						
				}

				// IsBusy returning false means OnInitialized has run, so storeController is set
				// here.
				Product pro = storeController.products.WithID(productName);
				if (pro != null)
				{
					if (pro.availableToPurchase)
					{
                        purchaseNowFlag = true;
						storeController.InitiatePurchase(productName, devpayload);
					}
				}
			}
		}

		/// <summary>
		/// storeController is used without a check, so this needs OnInitialized to have run;
		/// unknown IDs give false.
		/// </summary>
		public bool IsAvailableProduct(string productName)
		{
			bool result = false;
			Product pro = storeController.products.WithID(productName);
			if (pro != null)
			{
				if (pro.availableToPurchase)
				{
					result = true;
				}
			}
			return result;
		}

        #region OnPurchaseCallBack

        /// <summary>
        /// Always returns Pending, so the store keeps each transaction open until OnEndPurchase
        /// calls ConfirmPendingPurchase after the server has accepted it.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs eventArg)
		{
			// True when no Purchase call is in flight, meaning this purchase arrived without this
			// session starting it; only then does this method start the finish coroutine itself,
			// with delayPurchase true.
			bool fNowPay = false;
            if (IsPurchaseNow() == false)
			{
				fNowPay = true;
			}
			// On any other platform nothing is validated or recorded; the flag is cleared and
			// Pending returned.
			if (Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer)
			{
				try
				{
					// Validate throws IAPSecurityException for a receipt that fails the check,
					// handled in the catch below.
					IPurchaseReceipt[] receipts = crossPratformValidator.Validate(eventArg.purchasedProduct.receipt);
					
                    // 課金フラグを切る.
					purchaseNowFlag = false;

					// defferとCoroutineのタイミングによってはOnDeferredが早く叩かれる場合があるので、ここで代入しておく！
					pendingNowFlag = true;
					pendingProduct = eventArg.purchasedProduct;

					// Every receipt whose product is available fills info, so with several
					// receipts info ends up holding the last one's fields.
					foreach (var productReceipt in receipts)
					{
						if (IsAvailableProduct(productReceipt.productID))
						{
							CreateCommandAtom(eventArg.purchasedProduct, productReceipt);

							if (fNowPay)
							{
								// The type is only guessed when no mode was set: one of the three
								// listed IDs gives bag mode and any other ID gives magic mode.
								if (buyType == Constants.BuyTypeNone)
								{
									buyType = Constants.BuyTypeMagic;
									if (productReceipt.productID == "com.example.games.app.item2011")
									{
										buyType = Constants.BuyTypeBag;
									}
									else if (productReceipt.productID == "com.example.games.app.item2012")
									{
										buyType = Constants.BuyTypeBag;
									}
									else if (productReceipt.productID == "com.example.games.app.item2013")
									{
										buyType = Constants.BuyTypeBag;
									}
								}

								// GetSendInfo returns the info CreateCommandAtom has just filled.
								StartCoroutine(CallRequestFinishSP(GetSendInfo(), fNowPay));
							}
						}
					}
				}
				catch (IAPSecurityException)
				{
					// On a failed check a KPI event is sent, pendingNowFlag is not set and nothing
					// reaches the server.
					purchaseNowFlag = false;
					
					KPIService.Instance.SendEvent(KPIService.EventId.IAPSecurityException);
				}
			}

            // 課金フラグを切る.
			purchaseNowFlag = false;
            
            return PurchaseProcessingResult.Pending;
        }
        
        /// <summary>
        /// Copies IDs, price and currency from the receipt into the shared info, adds the
        /// store-specific payload fields, then marks the transaction PURCHASED with error UNKNOWN.
        /// </summary>
        void CreateCommandAtom(Product product, IPurchaseReceipt productReceipt)
		{
			if (info == null)
			{
				info = new SendInfo();
			}

			// With a null receipt (OnPurchaseFailed, Restore) both casts below give null, so only
			// state and error are written.
			if (productReceipt != null)
            {
                info.product_id		= productReceipt.productID;
				info.transaction_id = productReceipt.transactionID;
				info.price = (float)product.metadata.localizedPrice;
				info.isoCurrencyCode = product.metadata.isoCurrencyCode;
            }
			
			GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
			if (google != null)
			{
				// Google receipts are nested: product.receipt holds "Payload", a JSON string
				// holding "json" (the order data, itself JSON) and "signature".
				Dictionary<string, object> objdict = MiniJSON.Json.Deserialize(product.receipt) as Dictionary<string, object>;
				Dictionary<string, object> sub_payload = MiniJSON.Json.Deserialize((string)objdict["Payload"]) as Dictionary<string, object>;
				Dictionary<string, object> purchase_payload = MiniJSON.Json.Deserialize((string)sub_payload["json"]) as Dictionary<string, object>;
                
                //transaction_id undefined
                if(info.transaction_id == null && objdict != null && objdict.ContainsKey("TransactionID"))
                {
                    info.transaction_id = (string)(objdict["TransactionID"]);
                }
                
				string runpayload = string.Empty;
				if (purchase_payload != null && purchase_payload.ContainsKey("developerPayload"))
				{
					runpayload = (string)purchase_payload["developerPayload"];

					if (devpayload != null && devpayload.Equals(runpayload))
					{

					}
				}
				// Kept as the raw string the Google Play signature covers, not re-serialized.
				info.signed_json	= (string)sub_payload["json"];
				if (purchase_payload != null)
				{
					// orderId comes first and purchaseToken is the fallback. With neither,
					// purchase_id keeps its earlier value, and CallRequestFinishSP does nothing
					// with an empty one.
					if (purchase_payload.ContainsKey("orderId"))
					{
						info.purchase_id = (string)purchase_payload["orderId"];
					}
					else
					{
						if (purchase_payload.ContainsKey("purchaseToken"))
						{
							info.purchase_id = (string)purchase_payload["purchaseToken"];
						}
					}
				}
				if (sub_payload != null)
				{
					if (sub_payload.ContainsKey("signature"))
					{
						info.signature = (string)sub_payload["signature"];
					}
				}
			}

			AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
			if (apple != null)
			{
				Dictionary<string, object> objdict = MiniJSON.Json.Deserialize(product.receipt) as Dictionary<string, object>;
				string payload = (string)(objdict["Payload"]); // For s2s validation, Payload is base64 encoded string of transaction.transactionReceipt

				// On iOS the purchase ID is the transaction ID, so CallRequestFinishSP's non-empty
				// check there depends on it.
				info.purchase_id			= info.transaction_id;
				info.transaction_error_domain = string.Empty;
				info.receipt	= payload;

			}
			// Set on every path; OnPurchaseFailed and Restore overwrite state after this returns.
			info.state			= TRANSACTION_STATE.PURCHASED;
			info.error			= ERROR_CODE.UNKNOWN;
		}

        #endregion

        #region RequestFinish

        /// <summary>
        /// Picks the Android or iOS server command by platform and buyType, waits for the RPC, then
        /// acts on its status_code. The last value yielded is true only for COMPLATE. A request is
        /// only made when buyType is magic or bag.
        /// </summary>
        public IEnumerator CallRequestFinishSP(SendInfo atom, bool delayPurchase = false)
		{
			bool result = false;

			if (atom == null || string.IsNullOrEmpty(atom.purchase_id))
			{
                yield return result;
			}

			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();

			bool callRpcService = false;
			// Only purchases with error UNKNOWN are sent on Android; failed ones skip the request.
			if (Application.platform == RuntimePlatform.Android
			    && atom.error == ERROR_CODE.UNKNOWN)
			{
				callRpcService = true;

				// Each empty or zero field shows its own error dialog, but the request below is
				// still sent.
				if (string.IsNullOrEmpty(atom.purchase_id))
				{
					SingletonComponent<ErrorService>.Instance.ShowError(-1, "課金に失敗しました。\nエラーコード : P0001");
				}
				if (string.IsNullOrEmpty(atom.product_id))
				{
					SingletonComponent<ErrorService>.Instance.ShowError(-1, "課金に失敗しました。\nエラーコード : P0002");
				}
				if (atom.price == 0)
				{
					SingletonComponent<ErrorService>.Instance.ShowError(-1, "課金に失敗しました。\nエラーコード : P0003");
				}
				if (string.IsNullOrEmpty(atom.signed_json))
				{
					SingletonComponent<ErrorService>.Instance.ShowError(-1, "課金に失敗しました。\nエラーコード : P0004");
				}
				if (string.IsNullOrEmpty(atom.signature))
				{
					SingletonComponent<ErrorService>.Instance.ShowError(-1, "課金に失敗しました。\nエラーコード : P0005");
				}

				switch (buyType)
				{
					case Constants.BuyTypeMagic:
						yield return rpc.CallWait(Commands.MagicShop.Finish_googleplay(
							atom.purchase_id, 
							atom.product_id, 
							atom.price.ToString(), 
							atom.signed_json,
							atom.signature,
							atom.isoCurrencyCode),
							response);
						break;
					case Constants.BuyTypeBag:
						yield return rpc.CallWait(Commands.Event17010101.FinishGoogleplay(
							atom.purchase_id, 
							atom.product_id, 
							atom.price.ToString(), 
							atom.signed_json,
							atom.signature,
							atom.isoCurrencyCode),
							response);

						// Kept so the event view can be given the result after a delayed purchase.
						BagListResponse = response;
						break;
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer && !string.IsNullOrEmpty(atom.purchase_id))
			{
				callRpcService = true;
				switch (buyType)
				{
					case Constants.BuyTypeMagic:
						yield return rpc.CallWait(Commands.MagicShop.Finish_ios(
							atom.purchase_id,
							atom.transaction_id,
							(int)atom.state,
							(int)atom.error,
							atom.transaction_error_domain,
							atom.receipt,
							atom.product_id,
							atom.price.ToString(),
							atom.isoCurrencyCode),
							response);
						break;
					case Constants.BuyTypeBag:
						yield return rpc.CallWait(Commands.Event17010101.FinishIos(
							atom.purchase_id,
							atom.transaction_id,
							(int)atom.state,
							(int)atom.error,
							atom.transaction_error_domain,
							atom.receipt,
							atom.product_id,
							atom.price.ToString(),
							atom.isoCurrencyCode),
							response);

						BagListResponse = response;
						break;
				}
			}
			
			// Cancelled, client-invalid or ID-less transactions end quietly with result false.
			if (atom.error == ERROR_CODE.PAYMENT_CANCELLED || atom.error == ERROR_CODE.CLIENT_INVALID || string.IsNullOrEmpty(atom.purchase_id))
			{
			}
			else if(atom.error == ERROR_CODE.PAYMENT_INVALID)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(3000);
			}
			else
			{
				if(callRpcService)
				{
					// status_code is read as a long with default 0L: 1 gives COMPLATE, 2 ERROR, 3
					// CANCEL, and 0 or any other value falls to default and does nothing.
					RETURN_CODE returnCode = (RETURN_CODE)(int)((long)response.result.dictionary.GetValue("status_code", 0L));
					switch(returnCode)
					{
						case RETURN_CODE.COMPLATE:
							result = true;

							// Confirms the pending store purchase before any UI is told.
							OnEndPurchase();

							// Only for purchases ProcessPurchase finished on its own; the view is
							// found by GameObject name and skipped when absent.
							if (delayPurchase)
							{
								switch (buyType)
								{
									case Constants.BuyTypeMagic:
										var magicObj = GameObject.Find("MagicView");
										if (magicObj != null)
										{
											var magicView = magicObj.GetComponent<MagicView>();
											if (magicView != null)
											{
												magicView.OnPaymentOkPopup();
											}
										}
										break;
									case Constants.BuyTypeBag:
										var eventView = GameObject.Find("Event17010101MainPageView");
										if (eventView != null)
										{
											var comp = eventView.GetComponent<Event17010101MainPageView>();
											if (comp != null)
											{
												comp.OnRpcFinish(BagListResponse.result);
											}
										}
										break;
								}
							}
							break;
						case RETURN_CODE.ERROR:
                            SingletonComponent<ErrorService>.Instance.ShowError(3000);
							break;
						case RETURN_CODE.CANCEL:
							break;
						default:
							break;
					}
				}
			}
			// A caller iterating this enumerator sees result as the last value.
			yield return result;
		}

        #endregion

        #region InitilaeRestore

        /// <summary>
        /// Confirms pendingProduct with the store and reports it to KPI, then resets pending state,
        /// info and payload so IsBusy can return false. With no pending product only the reset
        /// runs.
        /// </summary>
        public void OnEndPurchase()
		{
			// deferred Purchaseだった場合に解除処理.
			if (pendingProduct != null)
			{
				storeController.ConfirmPendingPurchase(pendingProduct);

				KPIService.Instance.PayMoney(pendingProduct);
			}
			pendingNowFlag = false;
			pendingProduct = null;
			info = null;
			devpayload = null;
		}
		
		/// <summary>
		/// Returns the shared instance, not a copy: null before the first CreateCommandAtom or
		/// after OnEndPurchase.
		/// </summary>
		public SendInfo GetSendInfo()
		{
			SendInfo atom = info;
			return atom;
		}

		/// <summary>
		/// Records the failure in info with a mapped error; ExistingPurchasePending and unlisted
		/// reasons keep UNKNOWN from CreateCommandAtom. The server is not contacted here.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
		{
			CreateCommandAtom(product, null);

			info.state		= TRANSACTION_STATE.FAILED;
            switch (error)
			{
				//課金不可
				case PurchaseFailureReason.PurchasingUnavailable:
					info.error	= ERROR_CODE.CLIENT_INVALID;
					break;
				//処理中の課金あり
				case PurchaseFailureReason.ExistingPurchasePending:
					break;
				//IDが使えない
				case PurchaseFailureReason.ProductUnavailable:
					info.error	= ERROR_CODE.STORE_PRODUCT_NOT_AVAILABLE;
					break;
				//署名不正
				case PurchaseFailureReason.SignatureInvalid:
					info.error	= ERROR_CODE.PAYMENT_INVALID;
					break;
				//決済キャンセル
				case PurchaseFailureReason.UserCancelled:
					info.error	= ERROR_CODE.PAYMENT_CANCELLED;
					break;
				//決済許可が無い
				case PurchaseFailureReason.PaymentDeclined:
					info.error	= ERROR_CODE.PAYMENT_NOT_ALLOWED;
					break;
				//未知のエラー
				case PurchaseFailureReason.Unknown:
					info.error	= ERROR_CODE.UNKNOWN;
					break;
				default:
					break;
			} 
			purchaseNowFlag = false;
		}

		public bool IsInitialized()
		{
			return productInitializedFlag;
		}

		public bool IsInitializeFailed()
		{
			return receiveInitFailedFlag;
		}
		
		public bool IsPurchaseNow()
		{
			return purchaseNowFlag;
		}
		
		public bool IsPendinfNow()
		{
			return pendingNowFlag;
		}
	
		public bool IsInvalited()
		{
			return invalidFlag;
		}
		
		public bool IsRestoreNow()
		{
			return restoreNowFlag;
		}

		/// <summary>
		/// Checked in this order: not yet initialized, purchase in flight, restore running, finish
		/// pending; any of them blocks Purchase and Restore.
		/// </summary>
		public bool IsBusy()
		{
			bool result = false;
			if (IsInitialized() == false)
			{
				result = true;
			}
			else if (IsPurchaseNow())
			{
				result = true;
			}
			else if (restoreNowFlag)
			{
				result = true;
			}
			else if (IsPendinfNow())
			{
				result = true;
			}
			return result;
		}
		
		/// <summary>
		/// Returns -1 on other platforms; on Android with 3 available products it returns 3.
		/// </summary>
		public int GetProductNum()
		{
			int availableProductNum = -1;
			if (Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer)
			{
				availableProductNum = validProductsNum;
			}
			return availableProductNum;
		}

        /// <summary>
        /// Uses the Apple extension, which exists only after initialization, so the IsBusy check
        /// matters. info gets state RESTORED in place of the PURCHASED set by CreateCommandAtom.
        /// </summary>
        public void Restore()
		{
			if (IsBusy() != true)
			{
				appleExtensions.RestoreTransactions(result => 
				                                    { OnTransactionsRestored(result); });
				CreateCommandAtom(null, null);
				info.state = TRANSACTION_STATE.RESTORED;
				
				restoreNowFlag = true;
			}
		}

		/// <summary>
		/// Clears the restore flag whether or not the restore succeeded.
		/// </summary>
		private void OnTransactionsRestored(bool success)
		{
			restoreNowFlag = false;
		}

		private void OnDeferred(Product item)
		{
		}

        #endregion

        #region setupPrductDefault

        /// <summary>
        /// Registers one consumable under the same ID for both the Apple and Google Play store
        /// names.
        /// </summary>
        private void SetupPrductDefault(ConfigurationBuilder builder)
		{
			builder.AddProduct("com.example.app.dev.consumable1001", ProductType.Consumable, new IDs{												
															{ "com.example.app.dev.consumable1001", AppleAppStore.Name },													
															{ "com.example.app.dev.consumable1001", GooglePlay.Name },
														});
		}

		/// <summary>
		/// Each entry's product_id is registered as a consumable mapped only to the Google Play
		/// store name.
		/// </summary>
		public void SetupPrductMagic(ConfigurationBuilder builder, List<Magic> magic)
		{
			for (var idx = 0; idx < magic.Count; ++idx)
			{
				builder.AddProduct(magic[idx].product_id, ProductType.Consumable, new IDs{												
						{ magic[idx].product_id, GooglePlay.Name },
					});
			}
		}

		public void SetupPrductBagList(ConfigurationBuilder builder, List<Event17010101List.Lineup> bagList)
		{
			for (var idx = 0; idx < bagList.Count; ++idx)
			{
				builder.AddProduct(bagList[idx].product_id, ProductType.Consumable, new IDs{												
					{ bagList[idx].product_id, GooglePlay.Name },
				});
			}
		}

        #endregion

        #endregion
	}
}
