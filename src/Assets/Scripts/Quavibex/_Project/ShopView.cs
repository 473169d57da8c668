/*
 * Shop screen that loads the lineup of every category from the server once on load, then shows a
 * tab per category and a buy window built for the selected category. Tab clicks go to
 * OnClickTabButton, which clears the container and rebuilds the window through ChangeTab, GetItem
 * and SetShop. A purchase runs as a chain: a buy window event stores the chosen shop and price, a
 * check popup asks for confirmation, a Buy request is sent, a completion popup appears, and
 * dismissing it refreshes the display. Closing the screen sends the visited categories to
 * ResetNews, and the view removes itself only after that request returns a result.
 */
using UnityEngine;
using System.Collections;
using System;
using UniRx;
using UnityEngine.UI;
using Quavibex.Commands;

namespace Quavibex
{

	public class ShopView : ViewBase
	{
		public class Context : ViewContext
		{
			/// <summary>
			/// The view calls this with no arguments after a successful ResetNews reply, just
			/// before removing itself.
			/// </summary>
			public MagicView.OnCloseEvent onCloseEvent=null;
			/// <summary>
			/// The tab opened first. This value indexes categorys, tabList and backGroundList
			/// directly.
			/// </summary>
			public int tabType=(int)ShopTabType.RESOURCE;
		}

		public delegate void OnCloseEvent();

		[SerializeField] Image backGroundImage;
		[SerializeField] Button closeButton = default;
		//将軍バンケツリソース表記画面
		[SerializeField] ShopTabButton resourceTabButton = default;
		//将軍バンケツ消費アイテム画面
		[SerializeField] ShopTabButton itemTabButton = default;
		//将軍バンケツ家具画面
		[SerializeField] ShopTabButton furnitureTabButton = default;
		//将軍バンケツ背景画面
		[SerializeField] ShopTabButton backGroundTabButton = default;
		//購入画面ウィンドウ
		[SerializeField] GameObject buyItemWindowGameObject = default;
		//リソースウィンドウ
		[SerializeField] ShopBuyResourceWindow buyResourceWindowPrefab = default;
		//消費アイテムウィンドウ
		[SerializeField] ShopBuyItemWindow buyItemWindowPrefab = default;
		[SerializeField] ShopBuyBackGroundWindow buyBackGroundPrefab = default;
		//将軍バンケツ発表ウィンドウ
		[SerializeField] GameObject commingSoonPrefab = default;
		[SerializeField] SubResource subResource = default;
		[SerializeField] Sprite backGroundImage1 = default;
		[SerializeField] Sprite backGroundImage2 = default;
		[SerializeField] Sprite backGroundImage3 = default;
		[SerializeField] Sprite backGroundImage4 = default;

		//購入ウィンドウ
		ShopBuyResourceWindow buyResourceWindow;
		/// <summary>
		/// Buy windows are kept so that a refresh after a purchase can update their lists in place.
		/// DestroyBuyWindow sets all four to null.
		/// </summary>
		ShopBuyItemWindow buyItemWindow;
		/// <summary>
		/// Furniture uses the same window type and prefab as items.
		/// </summary>
		ShopBuyItemWindow buyFurnitureWindow;
		ShopBuyBackGroundWindow buyBackGroundWindow;
		/// <summary>
		/// One background sprite per tab, indexed like tabList, with slot 0 left empty.
		/// </summary>
		Sprite[] backGroundList;
		//Tabボタンリスト
		ShopTabButton[] tabList;
		//押されたタブを保存しておく配列
		int[] tabSelectList;
		/// <summary>
		/// Shop lists per tab, indexed by ShopTabType value. A slot stays null until a lineup reply
		/// fills it.
		/// </summary>
		System.Collections.Generic.List<Models.Shop>[] categorys;
		/// <summary>
		/// The tab currently shown. It is also used to drop lineup replies for a tab the user has
		/// already left.
		/// </summary>
		int selectCategory;
		//購入確認で選ばれた商品
		Models.Shop selectShop;
		//購入確認で選ばれた価格
		Models.Shop.Price selectPrice;
		/// <summary>
		/// Resource kind picked in the resource buy window, passed on to the completion popup.
		/// </summary>
		int selectResourceType;
		/// <summary>
		/// Quantity picked in an item or furniture window. It is reset to 1 after each completed
		/// purchase.
		/// </summary>
		int selectItemCount;

		/// <summary>
		/// Request kinds sent by CallRequest. AnalysisJson decides for each kind what to do with
		/// the reply.
		/// </summary>
		enum eRequestType
		{
			GetAllLineUp,
			GetLineUp,
			Buy,
			ResetNews
		}

		Context context;
		public override System.Collections.IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<ShopView.Context>();

			// Index 0 is null here and in tabList, so positions 1 to 4 line up with the tab types
			// passed to ShopTabButton.Setup.
			backGroundList = new Sprite[] { null, backGroundImage1, backGroundImage2, backGroundImage3, backGroundImage4 };

			categorys = new System.Collections.Generic.List<Models.Shop>[5];
			// Each array position becomes that tab's buttonType. The buttonType comes back through
			// OnClickTabButton and indexes categorys, so it must equal the tab's ShopTabType
			// value.
			tabList = new ShopTabButton[5] { null, resourceTabButton, itemTabButton, furnitureTabButton, backGroundTabButton };
			tabSelectList = new int[5];
			for (int i = 0; i < 5; ++i)
			{
				tabSelectList[i] = 0;
				categorys[i] = null;
			}

			selectCategory = context.tabType;
			closeButton.OnClickAsObservable().Subscribe(_ =>
			{
				OnClickCloseButton();
			});

			resourceTabButton.onClickEvent += OnClickTabButton;
			itemTabButton.onClickEvent += OnClickTabButton;
			furnitureTabButton.onClickEvent += OnClickTabButton;
			backGroundTabButton.onClickEvent += OnClickTabButton;
			subResource.onBuyMagicEvent += OnCompletionBuyMagic;
			//全てのカテゴリーのラインナップを取得
			yield return StartCoroutine(CallRequest(eRequestType.GetAllLineUp));

			// This runs only after the lineup request has finished, so the new markers on the tabs
			// can read the loaded lists. If the request returned no result, categorys stays null
			// and no tab is marked new.
			initialize();

			// Registers the sound effect that ShopTabButton plays on each click.
			SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10670001" });
			yield break;

		}

		/// <summary>
		/// Sets up every non-null tab with its type, whether it is the selected tab, and whether
		/// any entry in its list has newFlg set. It then sets the backdrop and plays one of two
		/// voice lines.
		/// </summary>
		void initialize()
		{
			for (int i = 0; i < tabList.Length; ++i)
			{
				if (tabList[i] != null)
				{
					bool isNew = false;
					if (categorys[i] != null)
					{
						for (int j = 0; j < categorys[i].Count; ++j)
						{
							if (categorys[i][j].newFlg == true)
							{
								isNew = true;
								break;
							}
						}
					}
					tabList[i].Setup(i, selectCategory == i, isNew);
				}
			}
			backGroundImage.sprite = backGroundList[selectCategory];

			System.Random r = new System.Random();
			// Next(1, 10) returns a value from 1 to 9. Values 3 to 9 (seven of nine) pick the
			// first voice line, and 1 or 2 pick the second.
			int voiceRandom = r.Next(1, 10);
			if(voiceRandom > 2)
			{
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, 10240001L);
			}
			else
			{
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, 10240002L);
			}
		}
		/// <summary>
		/// Builds or refreshes the buy window for selectCategory inside buyItemWindowGameObject.
		/// GetItem calls this only when that category's list is loaded.
		/// </summary>
		void SetShop()//データからプールにデータ登録
		{
			switch (selectCategory)
			{
				case (int)ShopTabType.RESOURCE:
					{
						// A resource window is created anew on each call. After a resource
						// purchase, UpdateResource refreshes it instead of going through this
						// method.
						buyResourceWindow = Instantiate(buyResourceWindowPrefab);
						buyResourceWindow.transform.SetParent(buyItemWindowGameObject.transform, false);
						buyResourceWindow.Setup(categorys[selectCategory]);
						buyResourceWindow.onClickChangeEvent += onResourceChangeClick;
					}
					break;
				case (int)ShopTabType.ITEM:
					{
						// An empty list shows the coming-soon placeholder instead of a window.
						if (categorys[selectCategory].Count <= 0)
						{
							SetCommingSoon();
						}
						else if (buyItemWindow == null)
						{
							// Clears the container first, which also removes any placeholder left
							// there.
							DestroyBuyWindow();
							buyItemWindow = Instantiate(buyItemWindowPrefab);
							buyItemWindow.transform.SetParent(buyItemWindowGameObject.transform, false);
							buyItemWindow.Setup(categorys[selectCategory]);
							buyItemWindow.onClickChangeEvent += onItemChangeClick;
						}
						else
						{
							// This branch is reached on a refresh after a purchase, when the
							// window from the earlier call still exists, so only its list is
							// updated.
							buyItemWindow.UpdateItem(categorys[selectCategory]);
						}
					}
					break;
				case (int)ShopTabType.FURNITURE:
					{
						if (categorys[selectCategory].Count <= 0)
						{
							SetCommingSoon();
						}
						else if (buyFurnitureWindow == null)
						{
							// Uses the same prefab as the item tab, held in its own field.
							buyFurnitureWindow = Instantiate(buyItemWindowPrefab);
							buyFurnitureWindow.transform.SetParent(buyItemWindowGameObject.transform, false);
							buyFurnitureWindow.Setup(categorys[selectCategory]);
							buyFurnitureWindow.onClickChangeEvent += onItemChangeClick;
						}
						else
						{
							buyFurnitureWindow.UpdateItem(categorys[selectCategory]);
						}
					}
					break;
				case (int)ShopTabType.BACKGROUND:
					{
						if (categorys[selectCategory].Count <= 0)
						{
							SetCommingSoon();
						}
						else if (buyBackGroundWindow == null)
						{
							buyBackGroundWindow = Instantiate(buyBackGroundPrefab);
							buyBackGroundWindow.transform.SetParent(buyItemWindowGameObject.transform, false);
							buyBackGroundWindow.Setup(categorys[selectCategory]);
							buyBackGroundWindow.onClickChangeEvent += onBackGroundChangeClick;
						}
						else
						{
							buyBackGroundWindow.UpdateBackground(categorys[selectCategory]);
						}
					}
					break;
			}
		}
		/// <summary>
		/// Clears the container and places a new placeholder at its centre.
		/// </summary>
		void SetCommingSoon()
		{
			DestroyBuyWindow();
			GameObject commingSoon = Instantiate(commingSoonPrefab);
			commingSoon.transform.SetParent(buyItemWindowGameObject.transform, false);
			commingSoon.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			
		}

		/// <summary>
		/// Shows the selected category if its list is loaded and records the visit in
		/// tabSelectList, where the slot holds its own index. For example, visiting tab 3 sets
		/// tabSelectList[3] = 3.
		/// </summary>
		void GetItem()
		{
			if (categorys[selectCategory] != null)
			{
				SetShop();
				tabSelectList[selectCategory] = selectCategory;
			}

		}

		/// <summary>
		/// Sends one RPC and waits for it. param carries the arguments as an ArrayList, with one
		/// layout per request kind, and a non-null reply is passed to AnalysisJson.
		/// </summary>
		System.Collections.IEnumerator CallRequest(eRequestType type,System.Collections.ArrayList param = null)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();

			switch (type)
			{
				case eRequestType.GetAllLineUp:
					yield return rpc.CallWait(Commands.ItemShop.GetAllLineup(), response);
					break;
				case eRequestType.GetLineUp:
					// param[0] is the category to fetch, boxed as an int.
					yield return rpc.CallWait(Commands.ItemShop.GetLineup((int)param[0]), response);
					break;
				case eRequestType.Buy:
					// Buy takes the shop id, the quantity, and a dictionary mapping the currency
					// key to the total cost. The id is read through ToString and int.Parse rather
					// than a cast.
					yield return rpc.CallWait(Commands.ItemShop.Buy(int.Parse(param[0].ToString()),(int)param[1],param[2]), response);
					break;
				case eRequestType.ResetNews:
					yield return rpc.CallWait(Commands.ItemShop.ResetNews(param[0]), response);
					break;
			}
			// Short-circuit evaluation leaves param unread for kinds other than GetLineUp, so
			// GetAllLineUp can pass null. A GetLineUp reply is dropped if the user switched to
			// another tab while it was in flight.
			if (response.result != null && (type != eRequestType.GetLineUp || (int)param[0] == selectCategory))
			{
				AnalysisJson(response.result,type);
			}
		}

		//サーバーから取得したデータをModelsに登録
		void AnalysisJson(JsonObject jsonObj,eRequestType type)
		{
			switch(type)
			{
				case eRequestType.GetAllLineUp:
					{
						var dic = jsonObj.dictionary;
						// The reply is a dictionary keyed by each category's ShopTabType number as
						// a string. A missing key gives that category an empty list, not null.
						var resourceShopObj = dic.GetObject(((int)ShopTabType.RESOURCE).ToString());
						var functureShopObj = dic.GetObject(((int)ShopTabType.FURNITURE).ToString());
						var categoryShopObj = dic.GetObject(((int)ShopTabType.ITEM).ToString());
						var backGroundShopObj = dic.GetObject(((int)ShopTabType.BACKGROUND).ToString());
						System.Collections.Generic.List<Models.Shop> resourceShops = new System.Collections.Generic.List<Models.Shop>();
						if (resourceShopObj != null)
						{
							for(int i=0;i< resourceShopObj.collection.Count;++i)
							{
								// Resource entries come in runs of three. Each entry at a multiple
								// of three starts a new Shop, and the next two entries are added
								// to it as extra types. For example, 6 entries give 2 shops:
								// entries 1 and 2 go into the first, and entries 4 and 5 into the
								// second.
								if (i % 3 == 0)
								{
									Models.Shop shop = new Models.Shop(resourceShopObj.collection[i].dictionary);
									resourceShops.Add(shop);
								}
								else
								{
									resourceShops[resourceShops.Count - 1].AddType(resourceShopObj.collection[i].dictionary);
								}
							}
						}
						categorys[(int)ShopTabType.RESOURCE] = resourceShops;

						System.Collections.Generic.List<Models.Shop> funitureShops = new System.Collections.Generic.List<Models.Shop>();
						if (functureShopObj != null)
						{
							functureShopObj.collection.ForEach(i=> {
								Quavibex.Models.Shop shop = new Quavibex.Models.Shop(i.dictionary);
								funitureShops.Add(shop);
							});
						}
						categorys[(int)ShopTabType.FURNITURE] = funitureShops;

						System.Collections.Generic.List<Models.Shop> categoryShops = new System.Collections.Generic.List<Models.Shop>();
						if (categoryShopObj != null)
						{
							categoryShopObj.collection.ForEach(i => {
								Quavibex.Models.Shop shop = new Quavibex.Models.Shop(i.dictionary);
								categoryShops.Add(shop);
							});
						}
						categorys[(int)ShopTabType.ITEM] = categoryShops;

						System.Collections.Generic.List<Models.Shop> backGroundShops = new System.Collections.Generic.List<Models.Shop>();
						if (backGroundShopObj != null)
						{
							backGroundShopObj.collection.ForEach(i => {
								var shop = new Quavibex.Models.Shop(i.dictionary);
								backGroundShops.Add(shop);
							});
						}
						categorys[(int)ShopTabType.BACKGROUND] = backGroundShops;

						// Builds the window for the tab chosen in the context.
						GetItem();
					}
					break;
				// Refreshes only the selected category. CallRequest has already checked that
				// selectCategory still matches the requested category.
				case eRequestType.GetLineUp:
					{
						System.Collections.Generic.List<Models.Shop> shops = new System.Collections.Generic.List<Models.Shop>();
						//リソースの場合は特殊な形でjsonを受け取っている
						if (selectCategory == (int)ShopTabType.RESOURCE)
						{
							// Uses the same runs-of-three grouping as the full lineup, but here
							// the reply is a bare collection.
							var collection = jsonObj.collection;
							if (collection != null)
							{
								for (int i = 0; i < collection.Count; ++i)
								{
									if (i % 3 == 0)
									{
										Models.Shop shop = new Models.Shop(collection[i].dictionary);
										shops.Add(shop);
									}
									else
									{
										shops[shops.Count - 1].AddType(collection[i].dictionary);
									}
								}
							}
						}
						else
						{
							var collection = jsonObj.collection;
							if(collection != null)
							{
								collection.ForEach(i => {
									Quavibex.Models.Shop shop = new Quavibex.Models.Shop(i.dictionary);
									shops.Add(shop);
								});
							}
						}
						categorys[selectCategory] = shops;
						GetItem();
					}
					break;
				case eRequestType.Buy:
					// Relies on the selectShop and selectPrice values stored when the check popup
					// was opened.
					SetCompletionWindow();
					break;
				case eRequestType.ResetNews:
					if (context.onCloseEvent != null)
					{
						context.onCloseEvent();
					}
					// Removal waits for the ResetNews reply, so a request with no result leaves
					// the shop open.
					RemoveSelf();
					break;

			}

		}

		//購入完了ウィンドウを呼び出し
		void SetCompletionWindow()
		{
			//選ばれているカテゴリーによって表記が変わるウィンドウです。
			switch (selectCategory)
			{
				// Each popup receives the stored shop and price and calls OnCompletionClick when
				// dismissed. The resource popup also receives the stored resource type.
				case (int)ShopTabType.RESOURCE:
					ShopBuyResourceCompletionPopUp.Context resourceContext = new ShopBuyResourceCompletionPopUp.Context();
					resourceContext.price = selectPrice;
					resourceContext.shop = selectShop;
					resourceContext.resourceType = selectResourceType;
					resourceContext.onCompletionEvent += OnCompletionClick;
					SingletonComponent<ViewService>.Instance.AddModalView(resourceContext);
					break;
				case (int)ShopTabType.ITEM:
					{
						ShopBuyItemCompletionPopUp.Context context = new ShopBuyItemCompletionPopUp.Context();
						context.price = selectPrice;
						context.shop = selectShop;
						// In this case selectCategory is ITEM, so itemCount takes selectItemCount.
						context.itemCount = //選ばれたカテゴリーによって、アイテム購入かクリスタル購入に変わるため、それを判断している
							selectCategory == (int)ShopTabType.RESOURCE
							? selectPrice.quantity
							: selectItemCount;
						context.onCompletionEvent += OnCompletionClick;
						SingletonComponent<ViewService>.Instance.AddModalView(context);
					}
					break;
				case (int)ShopTabType.FURNITURE:
					{
						ShopBuyItemCompletionPopUp.Context context = new ShopBuyItemCompletionPopUp.Context();
						context.price = selectPrice;
						context.shop = selectShop;
						context.itemCount = //選ばれたカテゴリーによって、アイテム購入かクリスタル購入に変わるため、それを判断している
							selectCategory == (int)ShopTabType.RESOURCE
							? selectPrice.quantity
							: selectItemCount;
						context.onCompletionEvent += OnCompletionClick;
						SingletonComponent<ViewService>.Instance.AddModalView(context);
					}
					break;
				case (int)ShopTabType.BACKGROUND:
					ShopBuyBackGroundCompletionPopUp.Context backGroundContext = new ShopBuyBackGroundCompletionPopUp.Context();
					backGroundContext.price = selectPrice;
					backGroundContext.shop = selectShop;
					backGroundContext.onCompletionEvent += OnCompletionClick;
					SingletonComponent<ViewService>.Instance.AddModalView(backGroundContext);
					break;
			}
		}

		/// <summary>
		/// Lets each live buy window clear its own list, then sets all four references to null so
		/// SetShop builds anew. Finally it destroys every child of the container, placeholder
		/// included. Unity defers Destroy to the end of the frame, so the children can be iterated
		/// while being destroyed.
		/// </summary>
		void DestroyBuyWindow()
		{
			if (buyResourceWindow != null)
			{
				buyResourceWindow.DestroyList();
			}
			if (buyItemWindow != null)
			{
				buyItemWindow.DestroyList();
			}
			if (buyFurnitureWindow != null)
			{
				buyFurnitureWindow.DestroyList();
			}
			if (buyBackGroundWindow != null)
			{
				buyBackGroundWindow.DestroyList();
			}
			buyResourceWindow = null;
			buyItemWindow = null;
			buyFurnitureWindow = null;
			buyBackGroundWindow = null;
			foreach (Transform child in buyItemWindowGameObject.transform)
			{
				Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Refreshes the resource window in place without a server request. It does nothing when
		/// another tab is shown.
		/// </summary>
		void UpdateResource()
		{
			if (buyResourceWindow != null)
			{
				buyResourceWindow.UpdateResouce();
			}
		}

		/// <summary>
		/// Fetches the selected category's lineup again. The reply rebuilds or updates that tab's
		/// window through GetItem.
		/// </summary>
		System.Collections.IEnumerator UpdateWindow()
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			arrayList.Add(selectCategory);
			yield return StartCoroutine(CallRequest(eRequestType.GetLineUp, arrayList));
		}

		void ChangeTab(int tabType)
		{
			//tabによって呼び出すウィンドウを変更（リソースの表記方法とか、限定アイテムの表記方法が変わるため、呼び出すウィンドウを変更しています）
			selectCategory = tabType;
			GetItem();
			// Starts at 1 to skip the empty slot. Every other tab is set to unselected, and the
			// clicked tab selects itself in ShopTabButton.OnClick after this returns.
			for (int i = 1; i < tabList.Length; ++i)
			{
				if (tabType != i)
				{
					tabList[i].SetState(false);
				}
			}
			backGroundImage.sprite = backGroundList[selectCategory];
		}
		
		/// <summary>
		/// Sends the visited categories to ResetNews. For example, after viewing tabs 1 and 3 the
		/// payload is {"categories": [1, 3]}. Slots still at 0 are skipped.
		/// </summary>
		void OnClickCloseButton()
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			System.Collections.Generic.Dictionary<string, int[]> categoryDic = new System.Collections.Generic.Dictionary<string, int[]>();
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			for (int i = 0; i < tabSelectList.Length; ++i)
			{
				if (tabSelectList[i] > 0)
				{
					list.Add(tabSelectList[i]);
				}
			}
			categoryDic.Add("categories", list.ToArray());
			arrayList.Add(categoryDic);
			StartCoroutine(CallRequest(eRequestType.ResetNews, arrayList));
		}

		/// <summary>
		/// isButton is the tab's state before the click, so only a click on an unselected tab
		/// switches tabs. DestroyBuyWindow runs first so that SetShop builds a fresh window for the
		/// new tab.
		/// </summary>
		void OnClickTabButton(bool isButton, int tabType)
		{
			if (!isButton)
			{
				DestroyBuyWindow();
				ChangeTab(tabType);
			}
		}
		
		/// <summary>
		/// Stores the pick for the later completion popup and opens a confirmation popup whose
		/// confirm event sends the purchase.
		/// </summary>
		void onResourceChangeClick(Quavibex.Models.Shop shop, Quavibex.Models.Shop.Price price,int resourceType)
		{
			selectShop = shop;
			selectPrice = price;
			selectResourceType = resourceType;
			ShopBuyResourceCheckPopUp.Context context = new ShopBuyResourceCheckPopUp.Context();
			context.price = price;
			context.shop = shop;
			context.resourceType = resourceType;
			context.onCancelEvent += onCheckResourceCancelClick;
			context.onChangeEvent += onCheckResourceChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		//アイテム購入時に購入確認ウィンドウを呼び出し
		void onItemChangeClick(Quavibex.Models.Shop shop, Quavibex.Models.Shop.Price price, int itemNum)
		{
			//クリックされた状態を保存しておく
			selectShop = shop;
			selectPrice = price;
			selectItemCount = itemNum;
			//購入確認用のウィンドウを表示する
			ShopBuyItemCheckPopUp.Context context = new ShopBuyItemCheckPopUp.Context();
			context.price = price;
			context.shop = shop;
			context.itemNum = itemNum;
			//親に実装されたチェック用のイベント
			context.onCancelEvent += onCheckItemCancelClick;
			context.onChangeEvent += onCheckItemChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}
		
		/// <summary>
		/// Background purchases always have a quantity of 1.
		/// </summary>
		void onBackGroundChangeClick(Quavibex.Models.Shop shop,Quavibex.Models.Shop.Price price)
		{
			selectShop = shop;
			selectPrice = price;
			ShopBuyBackGroundCheckPopUp.Context context = new ShopBuyBackGroundCheckPopUp.Context();
			context.price = price;
			context.shop = shop;
			context.onCancelEvent += onCheckBackGroundCancelClick;
			context.onChangeEvent += onCheckBackGroundChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		/// <summary>
		/// Buys one unit priced in magic, using the id from the chosen price rather than from the
		/// shop.
		/// </summary>
		void onCheckResourceChangeClick()
		{
			System.Collections.Generic.Dictionary<string, long> surplus = new System.Collections.Generic.Dictionary<string, long>();
			surplus.Add("magic", selectPrice.priceValue);
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			arrayList.Add(selectPrice.itemShopId);
			arrayList.Add(1);
			arrayList.Add(surplus);
			StartCoroutine(CallRequest(eRequestType.Buy,arrayList));
		}

		void onCheckResourceCancelClick()
		{

		}

		void onCheckItemChangeClick()
		{
			System.Collections.Generic.Dictionary<string, long> surplus = new System.Collections.Generic.Dictionary<string, long>();
			string key = "money";
			// priceType 1 selects magic, 3 selects battle_coin, and any other value selects money.
			if(selectShop.priceType == 1)
			{
				key = "magic";
			}
			else if(selectShop.priceType == 3)
			{
				key = "battle_coin";
			}
			else
			{
				key = "money";
			}
			// The total cost is the unit price times the quantity. For example, a price of 120
			// with a quantity of 3 gives 360.
			surplus.Add(key, selectShop.priceValue*selectItemCount);
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			arrayList.Add(selectShop.itemShopId);
			arrayList.Add(selectItemCount);
			arrayList.Add(surplus);
			StartCoroutine(CallRequest(eRequestType.Buy, arrayList));
		}

		void onCheckItemCancelClick()
		{

		}
		void onCheckBackGroundChangeClick()
		{
			System.Collections.Generic.Dictionary<string, long> surplus = new System.Collections.Generic.Dictionary<string, long>();
			// Charged in battle_coin at the shop's single-unit price.
			surplus.Add("battle_coin", selectShop.priceValue);
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			arrayList.Add(selectShop.itemShopId);
			arrayList.Add(1);
			arrayList.Add(surplus);
			StartCoroutine(CallRequest(eRequestType.Buy, arrayList));
		}

		void onCheckBackGroundCancelClick()
		{

		}

		/// <summary>
		/// Runs when a completion popup is dismissed. It resets the quantity and refreshes the
		/// current tab: resources locally, other tabs by fetching their lineup again.
		/// </summary>
		void OnCompletionClick()
		{
			selectItemCount = 1;
			switch (selectCategory)
			{
				case (int)ShopTabType.RESOURCE:
					UpdateResource();
					break;
				case (int)ShopTabType.ITEM:
					StartCoroutine(UpdateWindow());
					break;
				case (int)ShopTabType.FURNITURE:
					StartCoroutine(UpdateWindow());
					break;
				case(int)ShopTabType.BACKGROUND:
					StartCoroutine(UpdateWindow());
					break;
			}
		}

		/// <summary>
		/// Handler for the magic purchase event of subResource, hooked up in OnViewDidLoad.
		/// </summary>
		void OnCompletionBuyMagic()
		{
			//マジック購入時にリソース表記を更新
			UpdateResource();
		}

	}
}
