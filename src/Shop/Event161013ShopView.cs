/*
 * Runs the event shop screen. It loads the lineup over RPC, fills the buy window and currency
 * labels, and takes each purchase through a confirm popup, a Buy request and a completion popup.
 * The selected shop, price and count are stored when a row's change button fires. The buy request
 * and the completion popup read them later, so they must be set before either runs. Once the
 * completion popup is dismissed, the lineup is fetched again and the rows are refreshed with the
 * currency returned by the buy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;
using UniRx;
using Quavibex.Commands;

#region ショップ

namespace Quavibex
{
	/// <summary>
	/// ショップビュー
	/// </summary>
	public class Event161013ShopView : ViewBase
	{
		#region private constant
		private enum eRequestType
		{
			GetLineUp = 0,
			//1回購入
			Buy        = 1,
		}
		#endregion private constant
		#region コンテキスト

		//ビューのパターン定義
		public class Context : ViewContext
		{
			public Event161013ShopView.OnCloseEvent onCloseEvent;

			//COIN
			public long currency;

			//総獲得数COIN
			public long totallCurrency;
		}
		#endregion コンテキスト

		#region public 変数
		public delegate void OnCloseEvent();
		#endregion public 変数

		#region イベント処理で使用してるコントロールの宣言
		//閉じるボタン
		[SerializeField]
		private UnityEngine.UI.Button closeButton;

		//購入ウインドウ
		[SerializeField]
		private Event161013ShopBuyItemWindow buyItemWindow;

		//COIN
		[SerializeField]
		private UnityEngine.UI.Text currencyText;

		//総獲得数COIN
		[SerializeField]
		private UnityEngine.UI.Text totalCurrencyText;

		//説明ボタンその1
		[SerializeField]
		private UnityEngine.UI.Button description1Button;

		//説明ボタンその2
		[SerializeField]
		private UnityEngine.UI.Button description2Button;

		#endregion イベント処理で使用してるコントロールの宣言

		#region private 変数

		private List<Models.Shop> categorys;

		private int selectCategory;
		private Models.Shop selectShop;
		private Models.Shop.Price selectPrice;
		private int selectItemCount;

		private Context context;

		#endregion private 変数

		#region Monobehaviour関数

		//ビュー生成時に呼ばれる関数
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{

			this.context = viewLoadEvent.GetContext<Context>();

			//閉じるボタンタップイベント登録
			this.closeButton
				.OnClickAsObservable()
					.Subscribe(_ =>
					{
						OnClickCloseButton();
					});

			//購入ウインドウのイベント登録
			this.buyItemWindow.onClickChangeEvent += this.OnItemChangeClick;

			//説明ボタンその1
			this.description1Button
				.OnClickAsObservable()
					.Subscribe(_ =>
					{
						OnDescription1Button();
					});
			
			//説明ボタンその2
			this.description2Button
				.OnClickAsObservable()
					.Subscribe(_ =>
					{
						OnDescription2Button();
					});
		
			// The lineup request finishes before Initialize, so the window is built from the
			// fetched data.
			yield return this.StartCoroutine(this.GetItem());

			this.Initialize();
		}
		#endregion Monobehaviour関数

		#region private関数
		private void Initialize()
		{
			this.UpdateResource();
			// If the request gave no result, categorys stays null and the empty list builds no
			// rows.
			buyItemWindow.Setup(this.categorys ?? new List<Models.Shop>(),this.context.currency);
		}


		//Webリクエスト処理
		private IEnumerator GetItem()
		{
			// On first load categorys is null, so this fetches; otherwise it only refreshes the
			// rows from the cached data.
			if(this.categorys == null)
			{
				yield return this.StartCoroutine(this.CallRequest(eRequestType.GetLineUp, null));
			}
			else
			{
				this.buyItemWindow.UpdateItem(this.categorys, context.currency);
			}
		}
		//Webリクエスト処理
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch (type)
			{
			case eRequestType.GetLineUp:

				yield return rpc.CallWait(Event16101301.GetLineup(), response);
				break;

			case eRequestType.Buy:
				// Buy reads param in a fixed order. The shop id and the count must have ToString
				// output that parses as an int, and the cost dictionary is passed on unchanged.
				yield return rpc.CallWait(Event16101301.Buy(int.Parse(param[0].ToString()), int.Parse(param[1].ToString()), param[2]), response);
				break;
			}

			// With no result nothing changes, and for Buy no completion popup appears.
			if (response.result != null)
			{
				AnalysisJson(response.result, type);
			}
		}
		//レスポンス解析
		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch (type)
			{
			case eRequestType.GetLineUp:
				
				List<Shop> shops = new List<Shop>();
				JsonCollection obj = jsonObj.collection;
				// A missing collection yields an empty lineup rather than null.
				if(obj != null)
				{
					obj.ForEach(i => {
						Shop shop = new Shop(i.dictionary);
						shops.Add(shop);
					});
				}
				this.categorys = shops;
				
				break;
			case eRequestType.Buy:
				
				var dictionary = jsonObj.dictionary;
				// Without a dictionary no completion popup is shown and the labels keep their old
				// values.
				if(dictionary == null) return;

				//イベント通貨
				context.currency = dictionary.GetValue("event_currency_counts",(long)0);
				context.totallCurrency = dictionary.GetValue("total_event_currency_counts",(long)0);
				this.UpdateResource();

				this.SetCompletionWindow();
				break;
			}
		}

		//購入完了ウインドウ表示
		private void SetCompletionWindow()
		{
			// This local context belongs to the completion popup and shadows the view's own
			// context field.
			var context = new Event161013ShopBuyItemCompletionPopUp.Context();
			context.price = selectPrice;
			context.shop = selectShop;
			// When selectCategory equals category 1 the popup shows the price's quantity, such as
			// 10; otherwise it shows the count chosen in the dropdown.
			context.itemCount = (selectCategory == Event161013ShopBuyItemField.Constants.Type_Category_01) ?  selectPrice.quantity : selectItemCount;
			context.onCompletionEvent += this.OnCompletionClick;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		//リソース更新処理
		private void UpdateResource()
		{
			this.currencyText.text = context.currency.ToString();
			totalCurrencyText.text = context.totallCurrency.ToString();
		}

		/// <summary>
		/// 一覧の更新
		/// </summary>
		private IEnumerator UpdateWindow()
		{
			// The window is refreshed only after AnalysisJson has stored the new lineup.
			yield return StartCoroutine(CallRequest(eRequestType.GetLineUp, null));
			if (this.buyItemWindow != null)
			{
				this.buyItemWindow.UpdateItem(this.categorys,this.context.currency);
			}
		}

		/// <summary>
		/// ×ボタンがクリックされたとき
		/// </summary>
		private void OnClickCloseButton()
		{
			if (this.context.onCloseEvent != null)
			{
				// Unlike the popups, this view runs the close callback before removing itself.
				this.context.onCloseEvent();
			}
			
			this.RemoveSelf();
		}

		//説明ボタン
		void OnDescription1Button()
		{
			SingletonComponent<ViewService>.Instance.AddModalView(new Event16101301Description1View.Context());
		}

		//説明ボタン
		void OnDescription2Button()
		{
			SingletonComponent<ViewService>.Instance.AddModalView(new Event16101301Description2View.Context());
		}

		#endregion private関数

		#region イベント関数
		//はい
		private void onCheckItemChangeClick()
		{
				System.Collections.Generic.Dictionary<string, long> dic = new System.Collections.Generic.Dictionary<string, long>();
				var tes = "11050001";
				// The cost is the shop's priceValue times the chosen count, e.g. 40 × 3 = 120.
				dic.Add(tes , (this.selectShop.priceValue * this.selectItemCount));
			
				// The order must match the indices read in CallRequest: shop id, count, then the
				// dictionary.
				ArrayList param = new ArrayList();
				param.Add(this.selectShop.itemShopId);
				param.Add(this.selectItemCount);
				param.Add(dic);
			
				StartCoroutine(this.CallRequest(eRequestType.Buy, param));	
		}
		//いいえ
		private void onCheckItemCancelClick()
		{
		}

		//購入確認
		private void OnItemChangeClick(Shop shop, Shop.Price price, int itemNum)
		{
			// Stored for onCheckItemChangeClick and SetCompletionWindow, which run after the
			// confirm popup closes.
			selectShop = shop;
			selectPrice = price;
			selectItemCount = itemNum;

			//確認ポップアップ
			Event161013ShopBuyItemCheckPopUp.Context context = new Event161013ShopBuyItemCheckPopUp.Context();
			context.price = price;
			context.shop = shop;
			context.itemNum = itemNum;
			// Cancel does nothing beyond the popup removing itself.
			context.onCancelEvent += this.onCheckItemCancelClick;
			context.onChangeEvent += this.onCheckItemChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		//購入完了
		private void OnCompletionClick()
		{
			// Refetches the lineup and refreshes the rows once the completion popup is dismissed.
			StartCoroutine(this.UpdateWindow());
		}

		//課金後完了
		private void OnCompletionBuyMagic()
		{
			this.UpdateResource();
		}

		#endregion イベント関数
	}
}
#endregion
