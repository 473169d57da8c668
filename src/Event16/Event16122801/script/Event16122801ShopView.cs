/*
 * Runs an event shop screen with three category tabs: items (2), furniture (3) and backgrounds
 * (4). These numbers index every per-category array and match the keys in the server lineup.
 * Loading fetches all lineups at once, builds the buy window for the starting tab and marks the
 * tabs that hold new goods. Picking goods opens a check popup, and confirming sends a purchase. A
 * successful purchase opens a completion popup, and closing that popup refreshes the coin count
 * and re-fetches the current tab. Closing the screen first reports the visited tabs to the server,
 * and the view removes itself only when that call returns a result.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	public class Event16122801ShopView : ViewBase
	{
		public class Context : ViewContext
		{
			/// <summary>
			/// Invoked when the view closes, after the server has answered the reset request.
			/// </summary>
			public MagicView.OnCloseEvent onCloseEvent = null;
			/// <summary>
			/// Category the view opens on; the default 3 is the furniture tab.
			/// </summary>
			public int tabType = 3;
		}

		/// <summary>
		/// リストを閉じた時に呼ばれる
		/// </summary>
		public delegate void OnCloseEvent();

		enum eRequestType
		{
			GetLineUpAll,
			GetLineUp,
			Buy,
			ResetNews
		}

		[SerializeField]
		private Button closeButton;                                 // 閉じるボタン

		[SerializeField]
		private ShopTabButton funitureTabButton = null;
		[SerializeField]
		private ShopTabButton itemTabButton = null;
		[SerializeField]
		private ShopTabButton backGroundTabButton = null;

		[SerializeField]
		private GameObject buyItemWindowGameObject = null;
		[SerializeField]
		private Event16122801ShopBuyItemWindow buyItemWindowPrefab = null;
		[SerializeField]
		private Event16122801ShopBuyBackGroundWindow buyBackGroundPrefab = null;

		[SerializeField]
		private Text eventCoinText = null;

		private ShopTabButton[] tabList;
		/// <summary>
		/// Cached lineup per category index. A slot stays null until a server response fills it,
		/// and only slots 2 to 4 are ever set.
		/// </summary>
		private List<Shop>[] categorys;
		/// <summary>
		/// Holds the category number of each tab the user has opened (0 otherwise); these are
		/// collected on close as the categories to reset.
		/// </summary>
		private int[] tabSelectList;
		private int selectCategory;
		/// <summary>
		/// Selection is stored when a check popup opens, because the confirm and completion
		/// callbacks take no arguments and read these fields.
		/// </summary>
		private Shop selectShop = null;
		private Shop.Price selectPrice = null;
		private int selectItemCount = 0;

		Context context = null;

		/// <summary>
		/// Buy windows are created lazily, one per category, all parented under
		/// buyItemWindowGameObject; null means SetShop must instantiate the window again.
		/// </summary>
		private Event16122801ShopBuyItemWindow eventShopBuyFurniture = null;
		private Event16122801ShopBuyItemWindow eventShopBuyItem = null;
		private Event16122801ShopBuyBackGroundWindow eventShopBuyBackground = null;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			categorys = new List<Shop>[5];
			tabSelectList = new int[5];
			for (int i = 0; i < 5; ++i)
			{
				tabSelectList[i] = 0;
				categorys[i] = null;
			}
			// Slots 0 and 1 are null so that array positions equal category numbers; loops skip
			// those slots or start past them.
			tabList = new ShopTabButton[5] { null, null, itemTabButton, funitureTabButton, backGroundTabButton };
			selectCategory = context.tabType;
			closeButton.OnClickAsObservable().Subscribe((_) =>
			{
				OnClickCloseButton();
			});
			itemTabButton.onClickEvent += OnClickTabButton;
			funitureTabButton.onClickEvent += OnClickTabButton;
			backGroundTabButton.onClickEvent += OnClickTabButton;

			// サーバリクエスト
			yield return StartCoroutine(CallRequest(eRequestType.GetLineUpAll));

			//SE読み込み
			SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10670001" });

			initialize();
		}

		private void initialize() 
		{
			// A tab shows the new mark when any goods in its cached list has newFlg set; a null
			// list counts as nothing new.
			for(int i = 0; i < tabList.Length; ++ i)
			{
				if(tabList[i] != null)
				{
					bool isNew = false;
					if(categorys[i] != null)
					{
						for(int j = 0; j < categorys[i].Count; ++ j)
						{
							if(categorys[i][j].newFlg == true) 
							{
								isNew = true;
								break;
							}
						}
					}
					tabList[i].Setup(i, selectCategory == i, isNew);
				}
			}
		
			List<UserStatus.EventPoints> data = SingletonComponent<UserService>.Instance.status.eventPointList;
			// The coin label shows the first event point entry and keeps its previous text when
			// the list is empty.
			if(data.Count > 0)
			{
				eventCoinText.text = SingletonComponent<UserService>.Instance.status.eventPointList[0].quantity.ToString();
			}

		}


		/// <summary>
		/// 新商品のセット
		/// </summary>
		private void SetShop() 
		{
			// Item and furniture windows are set up on first creation and refreshed with
			// UpdateItem afterwards. The background window is set up on every call but subscribed
			// only once. Any other category does nothing.
			switch(selectCategory)
			{
				case 2:
					{
						if(eventShopBuyItem == null)
						{
							eventShopBuyItem = Instantiate(buyItemWindowPrefab);
							eventShopBuyItem.transform.SetParent(buyItemWindowGameObject.transform, false);
							eventShopBuyItem.Setup(categorys[selectCategory]);
							eventShopBuyItem.onClickChangeEvent += onItemChangeClick;
						}
						else
						{
							eventShopBuyItem.UpdateItem(categorys[selectCategory]);
						}
					}
					break;
				case 3:
					{
						if(eventShopBuyFurniture == null)
						{
							eventShopBuyFurniture = Instantiate(buyItemWindowPrefab);
							eventShopBuyFurniture.transform.SetParent(buyItemWindowGameObject.transform, false);
							eventShopBuyFurniture.Setup(categorys[selectCategory]);
							eventShopBuyFurniture.onClickChangeEvent += onItemChangeClick;
						}
						else
						{
							eventShopBuyFurniture.UpdateItem(categorys[selectCategory]);
						}
					}
					break;
				case 4:
					{
						if(eventShopBuyBackground == null)
						{
							eventShopBuyBackground = Instantiate(buyBackGroundPrefab);
							eventShopBuyBackground.transform.SetParent(buyItemWindowGameObject.transform, false);
							eventShopBuyBackground.onClickChangeEvent += onBackGroundChangeClick;
						}
						eventShopBuyBackground.Setup(categorys[selectCategory]);
					}
					break;
			}
		}

		/// <summary>
		/// 商品情報をゲット
		/// </summary>
		private void GetItem() 
		{
			// Does nothing while the category has no cached list, so a tab whose lineup never
			// arrived stays empty.
			if(categorys[selectCategory] != null) 
			{
				SetShop();
				// Stores the category number as the visited marker; since it is 2 to 4, it is
				// always above 0. The starting tab reaches SetShop straight from AnalysisJson, so
				// it is marked only when reselected or re-fetched after a purchase.
				tabSelectList[selectCategory] = selectCategory;

			}
		}


		/// <summary>
		/// Rpc呼び出し
		/// </summary>
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			// Layout of param by type: GetLineUp takes the category, Buy takes shop id, count and
			// cost dictionary, and ResetNews takes the request dictionary.
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			switch (type)
			{
			case eRequestType.GetLineUpAll:
				yield return rpc.CallWait(Quavibex.Commands.Event16122801.GetAllLineup(), response);
				break;

			case eRequestType.GetLineUp:
				yield return rpc.CallWait(Quavibex.Commands.Event16122801.GetLineup((int)param[0]), response);
				break;

			case eRequestType.Buy:
				// The shop id goes through ToString and int.Parse, so any value whose text is an
				// integer is accepted.
				yield return rpc.CallWait(Quavibex.Commands.Event16122801.Buy(int.Parse(param[0].ToString()), (int)param[1], param[2]), response);
				break;

			case eRequestType.ResetNews:
				yield return rpc.CallWait(Quavibex.Commands.Event16122801.ResetNews(param[0]), response);
				break;
			}

			// A lineup reply is dropped when the user has switched tabs in the meantime. For
			// example, a request for 3 answered after switching to 2 would otherwise store
			// furniture in categorys[2], since AnalysisJson writes to the selected slot.
			if (response.result != null && (type != eRequestType.GetLineUp || (int)param[0] == selectCategory))
			{
				AnalysisJson(response.result, type);
			}
		}

		/// <summary>
		/// Jsonデータ解析
		/// </summary>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type) 
		{
			switch (type)
			{
				case eRequestType.GetLineUpAll:
				{
					JsonDictionary dict = jsonObj.dictionary;
				
					// A missing key still yields an empty list rather than null, so that tab
					// counts as loaded and shows no goods.
					JsonObject funitureJson = dict.GetObject(3.ToString());
					JsonObject categoryJson = dict.GetObject(2.ToString());
					JsonObject backGroundJson = dict.GetObject(4.ToString());

					List<Shop> funitureShops = new List<Shop>();
					if(funitureJson != null) {
						funitureJson.collection.ForEach((JsonObject p) =>
						{
							Shop cltShop = new Shop(p.dictionary);
							funitureShops.Add(cltShop);
						});
					}
					categorys[3] = funitureShops;

					List<Shop> categoryShops = new List<Shop>();
					if(categoryJson != null) {
						categoryJson.collection.ForEach((JsonObject p) =>
						{
							Shop cltShop = new Shop(p.dictionary);
							categoryShops.Add(cltShop);
						});
					}
					categorys[2] = categoryShops;

					List<Shop> backGroundShops = new List<Shop>();
					if(backGroundJson != null) {
						backGroundJson.collection.ForEach((JsonObject p) =>
						{
							Shop cltShop = new Shop(p.dictionary);
							backGroundShops.Add(cltShop);
						});
					}
					categorys[4] = backGroundShops;
			
					// Builds the window for whichever tab is selected at load.
					SetShop();
				}
				break;

				case eRequestType.GetLineUp:
				{
					List<Shop> shops = new List<Shop>();
					JsonCollection collection = jsonObj.collection;
					if (collection != null) {
						collection.ForEach((JsonObject p) =>
						{
							Shop cltShop = new Shop(p.dictionary);
							shops.Add(cltShop);
						});
					}
					// Replaces the selected category's cache; GetItem then refreshes its window
					// and marks the tab visited.
					categorys[selectCategory] = shops;
					GetItem();
				}
				break;
				case eRequestType.Buy : 
				{
					SetCompletionWindow();
				}
				break;

				case eRequestType.ResetNews:
				{
					// Closing happens here, after the reset reply, not in the button handler.
					if(context.onCloseEvent != null) 
					{
						context.onCloseEvent.Invoke();
					}
					RemoveSelf();
				}
				break;
			}
		}

		private void SetCompletionWindow() 
		{
			// Items and furniture use the popup that carries a count, while backgrounds use their
			// own popup with no count.
			switch(selectCategory)
			{
		    case 2:
		    {
			    ShopBuyItemCompletionPopUp.Context model = new ShopBuyItemCompletionPopUp.Context();
			    model.price        = selectPrice;
			    model.shop         = selectShop;
			    model.itemCount    = (selectCategory == 1) ? selectPrice.quantity : selectItemCount;
			    model.onCompletionEvent += OnCompletionClick;
			    SingletonComponent<ViewService>.Instance.AddModalView(model);
			    break;
			}
		    case 3:
		    {
			    ShopBuyItemCompletionPopUp.Context model = new ShopBuyItemCompletionPopUp.Context();
			    model.price        = selectPrice;
			    model.shop         = selectShop;
			    model.itemCount    = (selectCategory == 1) ? selectPrice.quantity : selectItemCount;
			    model.onCompletionEvent += OnCompletionClick;
			    SingletonComponent<ViewService>.Instance.AddModalView(model);
			    break;
			}
		    case 4:
		    {
			    ShopBuyBackGroundCompletionPopUp.Context model = new ShopBuyBackGroundCompletionPopUp.Context();
			    model.price        = selectPrice;
			    model.shop         = selectShop;
			    model.onCompletionEvent += OnCompletionClick;
			    SingletonComponent<ViewService>.Instance.AddModalView(model);
			    break;
			}
			}
		}

		private void DestroyBuyWindow() 
		{
			// The item windows clear their lists through DestroyList before every child of the
			// container, the background window included, is destroyed.
			if(eventShopBuyItem != null)
			{
				eventShopBuyItem.DestroyList();
			}
			if(eventShopBuyFurniture != null)
			{
				eventShopBuyFurniture.DestroyList();
			}
			// Nulling the references makes SetShop instantiate fresh windows next time.
			eventShopBuyItem = null;
			eventShopBuyFurniture = null;
			eventShopBuyBackground = null;

			// Unity destroys these at frame end. OnClickTabButton calls this method before
			// ChangeTab, so the window created for the new tab is not in this loop.
			foreach(Transform t in buyItemWindowGameObject.transform)
			{
				GameObject.Destroy(t.gameObject);
			}
		}

		/// <summary>
		/// ゲーム内情報を更新
		/// </summary>
		private void UpdateResource() 
		{
			List<UserStatus.EventPoints> data = SingletonComponent<UserService>.Instance.status.eventPointList;
			if(data.Count > 0)
			{
				eventCoinText.text = SingletonComponent<UserService>.Instance.status.eventPointList[0].quantity.ToString();
			}
		}


		/// <summary>
		/// Refreshes the coin label first, then reloads only the selected category, whose reply
		/// reaches AnalysisJson as GetLineUp.
		/// </summary>
		private IEnumerator UpdateWindow() 
		{
			UpdateResource();
			ArrayList arr = new ArrayList();
			arr.Add(selectCategory);
			yield return StartCoroutine(CallRequest(eRequestType.GetLineUp, arr));
		}

		/// <summary>
		/// タブ変更
		/// </summary>
		private void ChangeTab(int tabType)
		{
			selectCategory = tabType;
			// 1 はないので、2から更新
			GetItem();
			// Starts at 2 because slots 0 and 1 hold no button; the clicked tab keeps the state
			// its own button set.
			for(int i = 2; i < tabList.Length; ++ i)
			{
				if (tabType != i)
				{
					tabList[i].SetState(false);
				}
			}
		}

		#region
		/// <summary>
		/// 閉じるボタンを押した時の処理
		/// </summary>
		private void OnClickCloseButton()
		{
			ArrayList param = new ArrayList();
			Dictionary<string, int[]> dic = new Dictionary<string, int[]>();
			List<int> list = new List<int>();
			// Collects the nonzero markers. After opening tabs 2 and 4 the array reads
			// {0,0,2,0,4}, giving the request {"categories": [2, 4]}.
			for(int i = 0; i < tabSelectList.Length; ++ i)
			{
				if(tabSelectList[i] > 0)
				{
					list.Add(tabSelectList[i]);
				}
			}
			dic.Add("categories", list.ToArray());
			param.Add(dic);
			StartCoroutine(CallRequest(eRequestType.ResetNews, param));
		}

		/// <summary>
		///タブをクリックしたとき
		/// </summary>
		/// <param name="isButton">選択状態か</param>
		/// <param name="tabType">0:0番のタブ</param>
		private void OnClickTabButton(bool isButton, int tabType)
		{
			// Only a false flag from the tab button rebuilds the windows; a true flag is ignored.
			if(!isButton)
			{
				DestroyBuyWindow();
				ChangeTab(tabType);
			}
		}

		private void onItemChangeClick(Shop shop, Shop.Price price, int itemNum)
		{
			selectShop = shop;
			selectPrice = price;
			selectItemCount = itemNum;

			Event16122801ShopBuyItemCheckPopUp.Context model = new Event16122801ShopBuyItemCheckPopUp.Context();
			model.price        = price;
			model.shop         = shop;
			model.itemNum      = itemNum;
			model.onCancelEvent += onCheckItemCancelClick;
			model.onChangeEvent += onCheckItemChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(model);
		}

		private void onBackGroundChangeClick(Shop shop, Shop.Price price) 
		{
			selectShop = shop;
			selectPrice = price;

			Evebt16122801ShopBuyBackGroundCheckPopUp.Context model = new Evebt16122801ShopBuyBackGroundCheckPopUp.Context();
			model.price        = price;
			model.shop         = shop;
			model.onCancelEvent += onCheckBackGroundCancelClick;
			model.onChangeEvent += onCheckBackGroundChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(model);

		}

		private void onCheckItemChangeClick() 
		{
			Dictionary<string, long> reqCost = new Dictionary<string, long>();
			// Total cost is unit price times count; for example, a price of 50 for 3 goods asks
			// for 150. The parameter order matches the Buy case of CallRequest.
			reqCost.Add("11050002", selectShop.priceValue * selectItemCount);
			ArrayList paramData = new ArrayList();
			paramData.Add(selectShop.itemShopId);
			paramData.Add(selectItemCount);
			paramData.Add(reqCost);
			StartCoroutine(CallRequest(eRequestType.Buy, paramData));
		}

		private void onCheckItemCancelClick()
		{
		}


		private void onCheckBackGroundChangeClick() 
		{
			Dictionary<string, long> reqCost = new Dictionary<string, long>();
			reqCost.Add("11050002", selectShop.priceValue);
			ArrayList paramData = new ArrayList();
			paramData.Add(selectShop.itemShopId);
			// Backgrounds are bought one at a time, so the count is fixed at 1 and the cost is a
			// single unit price.
			paramData.Add(1);
			paramData.Add(reqCost);
			StartCoroutine(CallRequest(eRequestType.Buy, paramData));
		}

		private void onCheckBackGroundCancelClick()
		{
		}
			
		private void OnCompletionClick() 
		{
			// Runs after the user closes the completion popup, so the coins and lineup shown
			// reflect the purchase.
			StartCoroutine(UpdateWindow ());
		}


		private void OnCompletionBuyMagic()
		{
			UpdateResource();
		}
		#endregion
	}
}
