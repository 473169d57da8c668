/*
 * Runs the event's purchase page. It fetches the lineup with the Android, iOS or default list
 * call, fills three price and stock rows, and wires up the close button and the three buy buttons.
 * A buy button stores its lineup entry in clickLineup and pays through PurchaseService on SP
 * builds, or through ExternalCaller otherwise. A successful payment returns a finish result that
 * opens Event17010101FinishView as a modal. Closing that modal fetches the list again, which
 * refreshes stock counts and sold-out states.
 */
namespace Quavibex
{

using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Models;
using Commands;

using UniRx;

public class Event17010101MainPageView : ViewBase
{
	public static class Constants
	{
		public const string UnitText						= "¥";

		public const string BackGroundImagePath				= "eventImage/newYear2017/bg01.png";

		/// <summary>
		/// Indices into the button and text arrays, matched to lineup entries after SetItemInfo
		/// sorts them by magicShopId.
		/// </summary>
		public const int IdUme								= 0;
		public const int IdTake								= 1;
		public const int IdMatsu							= 2;
	}

	[SerializeField]
	private	Image									backImage;

	[SerializeField]
	private Text[]									needTexts;

	[SerializeField]
	private Text[]									unitTexts;

	[SerializeField]
	private Text[]									stockTexts;

	[SerializeField]
	private Button[]								buyButtons;

	[SerializeField]
	private Button									closeButton;


	//--------------------
	//Private

	private Event17010101List				listInfo;
	private Event17010101Finish				finishInfo;


	//--------------------
	//SP用
	private Event17010101List.Lineup						clickLineup;
	private bool											usePopupSP;


	//--------------------
	//function
	public override System.Collections.IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
	{
		//---------------
		//Get List

		yield return GetList();

		// Mobile builds wait here until PurchaseService finishes or fails its initialisation
		// before the rest of the page is set up.
		if(ConfigService.Instance.General.IsAndroid)
		{
			yield return StartCoroutine( SetupPurchaseSertvice() );
		}
		else if(ConfigService.Instance.General.IsIOS)
		{
			yield return StartCoroutine( SetupPurchaseSertvice() );
		}

		//--
		yield return SingletonComponent<AssetBundleService>.Instance.LoadExternalAsync(
			Constants.BackGroundImagePath,
			(texture) =>
			{
				// A missing texture leaves the background unchanged. A loaded texture is drawn
				// with point filtering at its native pixel size, with the pivot at the centre.
				if(texture != null)
				{
					texture.filterMode = FilterMode.Point;

					backImage.sprite =Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * .5f);
					backImage.SetNativeSize( );
				}
			}
		);

		// The buttons are subscribed only after the list, purchase service and background steps
		// finish, so clicks before then have no handler.
		Initialized( );
	}

	private void Initialized()
	{
		//--
		closeButton.OnClickAsObservable().Subscribe(
			_=>
			{
				OnClickCloseButton();
			}
		);

		// Each button maps to a fixed lineup index, so button 0 buys the entry with the lowest
		// magicShopId.
		buyButtons[(int)Constants.IdUme].OnClickAsObservable()
			  .Select(
				  _ =>
				  {
					  return 0;
				  }
						 )
			  .Subscribe(
				  x =>
				  {
					  OnClickBuyButton( x );
				  }
			  );

		buyButtons[(int)Constants.IdTake].OnClickAsObservable()
			  .Select(
				  _ =>
				  {
					  return 1;
				  }
						 )
			  .Subscribe(
				  x =>
				  {
					  OnClickBuyButton( x );
				  }
			  );


		buyButtons[(int)Constants.IdMatsu].OnClickAsObservable()
			  .Select(
				  _ =>
				  {
					  return 2;
				  }
						 )
			  .Subscribe(
				  x =>
				  {
					  OnClickBuyButton( x );
				  }
			  );
	}

	private void OpenFinishView()
	{
		var context					= new Event17010101FinishView.Context();

		context.finishInfo			= finishInfo;
		context.closeWindow			= new Event17010101FinishView.OnCloseWindow( OnCloseFinishView );

		SingletonComponent<ViewService>.Instance.AddModalView(
			context
		);
	}

	private void SetItemInfo()
	{
		// Sorting keeps each row bound to the same product whatever order the server sends. The
		// text and button arrays must have at least as many entries as the lineup.
		listInfo.lineupList			= listInfo.lineupList.OrderBy( value => value.magicShopId ).ToList();

		for(int i = 0; i < listInfo.lineupList.Count; i++)
		{
			// For a product the store cannot offer, the row's texts and button are left as they
			// were.
			if(IsAvailableProduct(listInfo.lineupList[i].product_id))
			{//商品情報取得成功

				// SP and PC layouts swap which text holds the currency sign and which holds the
				// price; SP puts the sign in needTexts, and PC puts the price there.
				if(ConfigService.Instance.General.IsSP( ))
				{//unit
					needTexts[i].text		= Constants.UnitText;

					unitTexts[i].text		= listInfo.lineupList[i].price.ToString( );
				}
				else
				{//price
					needTexts[i].text		= listInfo.lineupList[ i ].price.ToString( );

					unitTexts[i].text		= Constants.UnitText;
				}

				stockTexts[i].text			= listInfo.lineupList[i].buyLimit.ToString();

				// A soldOutFlg of 0 means buyable; any other value disables the button.
				buyButtons[i].interactable	= listInfo.lineupList[i].soldOutFlg == 0;
			}
		}
	}

	private void CallPayment()
	{
		if(ConfigService.Instance.General.IsSP( ))
		{
			OnClickBuyButtonSP( clickLineup );
		}
		else
		{
			SingletonComponent<ModalService>.Instance.OpenLoading();

			// The handler is added for each payment and removed in OnPayment, so each payment
			// answer is handled once.
			SingletonComponent<ExternalCaller>.Instance.PaymentEvent	+= OnPayment;

			SingletonComponent<ExternalCaller>.Instance.CallPayment(clickLineup);
		}
	}

	private void OnPayment(JsonObject raw)
	{
		SingletonComponent<ExternalCaller>.Instance.PaymentEvent		-= OnPayment;

		// Only "ok" and "cancel" are handled; any other status shows error 3000.
		var status				= raw["status"];

		if((string)status == "ok")
		{//Request Finish
			StartCoroutine(OnPaymentOK(raw));
		}
		else if((string)status == "cancel")
		{
			StartCoroutine(OnPaymentCancel(raw));
		}
		else
		{
			SingletonComponent<ErrorService>.Instance.ShowError(3000);
		}
	}

	private System.Collections.IEnumerator OnPaymentOK(JsonObject raw)
	{
		SingletonComponent<ModalService>.Instance.CloseLoading(false);

		var rpc					= SingletonComponent<RpcService>.Instance;

		var response			= rpc.ObtainResponse();

		// The finish call sends the payment_id, and its result opens the finish view.
		yield return rpc.CallWait( Event17010101.Finish( (string)raw[ "payment_id" ] ), response );

		OnRpcFinish( response.result );
	}

	private System.Collections.IEnumerator OnPaymentCancel(JsonObject raw)
	{
		var rpc					= SingletonComponent<RpcService>.Instance;

		var response			= rpc.ObtainResponse();

		// The cancel call sends the payment_id, and the loading indicator stays open until it
		// returns.
		yield return rpc.CallWait( MagicShop.Cancel(
				(string)raw[ "payment_id" ] ), response );

		SingletonComponent<ModalService>.Instance.CloseLoading(false);
	}


	private System.Collections.IEnumerator GetList()
	{
		var rpc						= SingletonComponent<RpcService>.Instance;
		var responce				= rpc.ObtainResponse();

		if(ConfigService.Instance.General.IsAndroid)
		{
			yield return rpc.CallWait(Event17010101.ListGoogleplay(), responce);
		}
		else if(ConfigService.Instance.General.IsIOS)
		{
			yield return rpc.CallWait(Event17010101.ListIos(), responce);
		}
		else
		{
			yield return rpc.CallWait(Event17010101.List(), responce);
		}

		OnRpcGetList(responce.result);
	}

	private void OnRpcGetList( JsonObject result)
	{
		var dictionary				= result.dictionary;

		listInfo					= new Event17010101List( dictionary );

		SetItemInfo( );
	}

	public void OnRpcFinish(JsonObject result)
	{
		var dictionary				= result.dictionary;

		finishInfo					= new Event17010101Finish( dictionary );

		OpenFinishView( );
	}

	private void OnCloseFinishView()
	{
		// Fetching the list again refreshes stock counts and sold-out buttons after a purchase.
		StartCoroutine(GetList());
	}


	//--------------------
	//Button

	private void OnClickCloseButton()
	{
		RemoveSelf( );
	}
	private void OnClickBuyButton(int id)
	{
		clickLineup					= listInfo.lineupList[ id ];

		CallPayment( );
	}


	//--------------------
	//SP

	private System.Collections.IEnumerator SetupPurchaseSertvice()
	{
		var purchase				= PurchaseService.Instance;
		purchase.UseBagMode( );

		// Polls once per frame until the service reports that it is either initialised or failed.
		while(!purchase.IsInitialized( ))
		{
			if(purchase.IsInitializeFailed( ))
			{
				break;
			}
			yield return null;
		}
	}

	private bool IsAvailableProduct(string product_id)
	{
		var available				= true;

		// Off Android and iPhone, every product counts as available. On them, a missing or failed
		// service makes every product unavailable.
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer){
			var purchase				= PurchaseService.Instance;

			if(purchase != null &&
			   !purchase.IsInitializeFailed( ))
			{
				available					= purchase.IsAvailableProduct( product_id );
			}
			else
			{
				available					= false;
			}
		}

		return available;
	}

	private bool IsInitializeFailed()
	{
		var failed					= false;

		var purchase				= PurchaseService.Instance;

		if(purchase != null)
		{
			failed						= purchase.IsInitializeFailed( );
		}

		return failed;
	}


	private void OnClickBuyButtonSP(Event17010101List.Lineup clickLineup)
	{
		var purchase				= PurchaseService.Instance;

		// A click while the service is busy is dropped.
		if(purchase != null &&
		   !purchase.IsBusy( ))
		{
			StartCoroutine( CallPaymentSP( clickLineup ) );
		}
	}

	private System.Collections.IEnumerator CallPaymentSP(Event17010101List.Lineup clickLineup)
	{
		var purchase				= PurchaseService.Instance;

		if(purchase != null)
		{
			SingletonComponent<Quavibex.ModalService>.Instance.OpenLoading( );

			//--
			purchase.Purchase( clickLineup.product_id );

			//--
			while(purchase.IsPurchaseNow( ))
			{
				yield return null;
			}

			while(purchase.GetSendInfo() == null)
			{
				yield return null;
			}

			//レスポンスの結果を取得まで待つ
			var func				= purchase.CallRequestFinishSP(purchase.GetSendInfo(), false);

			var coroutin			= StartCoroutine(func);

			yield return coroutin;

			// The result is the nested coroutine's last yielded value, which must be a bool; false
			// skips the finish view.
			bool result = (bool)func.Current;

			if(result)
			{
				OnRpcFinish(purchase.BagListResponse.result);
			}

			//--
			SingletonComponent<Quavibex.ModalService>.Instance.CloseLoading(false);

			StopCoroutine( coroutin );
		}

		yield break;
	}


}
}
