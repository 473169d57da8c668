/*
 * Event shop screen with item, furniture and background tabs. Each tab's lineup is fetched from
 * the server and shown in a buy window for that tab, and purchases go through a confirm popup, a
 * buy request and a completion popup. GetItem either requests a lineup or reuses the list cached
 * in categorys. CallRequest drops a lineup reply whose category no longer equals selectCategory.
 * selectShop, selectPrice and selectItemCount carry the purchase from the click to the buy
 * request, and after completion the lineup is fetched again. Update drives the shop character's
 * blink cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LWF;
using UniRx;
using Quavibex.Commands;
using Quavibex.Models;


namespace Quavibex
{
	/// <summary>
	/// イベントショップ/16121501ショップ
	/// </summary>
	public class Event16121501ShopView : ViewBase {

		private static class Constants
		{
			/// <summary>
			/// Whole-second ticks to wait before each step of the blink cycle; the EyeTypes entry
			/// at the same index is the blink type passed to StartBlink.
			/// </summary>
			public static readonly int[] EyeCounts = new int[]
			{
				5,
				2,
				3
			};
			
			public static readonly int[] EyeTypes = new int[]
			{
				0,
				1,
				2
			};
		}

		/// <summary>
		/// Pairs a speech-bubble line with the voice key played alongside it.
		/// </summary>
		private class VoiceData
		{
			public long voiceKey;
			public string message = string.Empty;

			public VoiceData( String message, long voiceKey)
			{
				this.message = message;
				this.voiceKey = voiceKey;
			}
		}
		
		/// <summary>
		/// コンテキストクラス
		/// </summary>
		public class Context : ViewContext
		{
			public MagicView.OnCloseEvent onCloseEvent;

			/// <summary>
			/// Tab opened first; its value indexes both tabList and categorys.
			/// </summary>
			public int tabType = (int)eShopType.Furniture;
		}

		public delegate void OnCloseEvent();

		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private ShopTabButton itemTabButton;
		[SerializeField]
		private ShopTabButton furnitureTabButton;
		[SerializeField]
		private ShopTabButton backGroundTabButton;
		[SerializeField]
		private GameObject buyItemWindowGameObject;
		[SerializeField]
		private Event16121501ShopBuyItemWindow buyItemWindowPrefab;
		[SerializeField]
		private Event16121501ShopBuyBackGroundWindow buyBackGroundPrefab;
		[SerializeField]
		private HomeChara homeChara;
		[SerializeField]
		private Text messageText;
		[SerializeField]
		private Text battleCoinText;
		/// <summary>ショップのタブ</summary>
		private ShopTabButton[] tabList;
		/// <summary>ショップカテゴリ</summary>
		private List<Shop>[] categorys;
		/// <summary>現在開いているタブ</summary>
		private int selectCategory;
		/// <summary>選択しているショップ</summary>
		private Shop selectShop;
		/// <summary>選択している支払い方法</summary>
		private Shop.Price selectPrice;
		/// <summary>選択している数</summary>
		private int selectItemCount;

		private Context context;

		/// <summary>アイテムウィンドウ</summary>
		private Event16121501ShopBuyItemWindow eventShopBuyItem;
		/// <summary>アイテムウィンドウ（家具）</summary>
		private Event16121501ShopBuyItemWindow eventShopBuyFurniture;
		/// <summary>背景ウィンドウ</summary>
		private Event16121501ShopBuyBackGroundWindow eventShopBuyBackground;

		/// <summary>
		/// Filled in OnViewDidLoad; PlayVoice picks one entry at random.
		/// </summary>
		private VoiceData[] messags;

		/// <summary>
		/// Seconds gathered toward the next whole-second tick of eyeTimer.
		/// </summary>
		private float timerCount = 0;
		/// <summary>目パチ</summary>
		private int eyeTimer = 0;
		/// <summary>目パチの種類</summary>
		private int blinkType = 0;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) 
		{
			
			// PlayVoice draws index 0 or 1, so this array needs at least two entries.
			messags = new VoiceData[]
			{
				new VoiceData("うちの儲けは\nぼちぼちでんな～。", 10030002),
				new VoiceData("ええっと、\n願いましては〜と…。", 10030003)
			};
			
			context = viewLoadEvent.GetContext<Context>();

			// Indexed by tab number, with the first two slots null; every loop over tabs starts at
			// (int)eShopType.Item, which has to land past the null slots.
			tabList = new ShopTabButton[]
			{
				null,
				null,
				itemTabButton,
				furnitureTabButton,
				backGroundTabButton
			};
			// Set before initialize so the first fetch and tab setup use the requested tab.
			selectCategory = context.tabType;
			
			closeButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnClickCloseButton();
			});

			// Each tab reports its own number through onClickEvent, so one handler serves all
			// three.
			itemTabButton.onClickEvent += OnClickTabButton;
			furnitureTabButton.onClickEvent += OnClickTabButton;
			backGroundTabButton.onClickEvent += OnClickTabButton;

			homeChara.onClickEvent += OnMainCharaClickButton;
			
			SingletonComponent<SoundService>.Instance.AddLoadSe("_10670001");

			initialize();

			yield break;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void initialize()
		{
			homeChara.Setup(10821001);
			
			// One cached lineup per shop type; null marks a type not fetched yet, which is what
			// GetItem checks.
			categorys = new List<Shop>[(int)eShopType.Max];

			for(int i = 0; i < (int)eShopType.Max; i++)
			{
				categorys[i] = null;
			}
			
			for(int i = (int)eShopType.Item; i < tabList.Length; i++)
			{
				// Only the tab equal to selectCategory starts selected; the third argument is
				// false for every tab.
				tabList[i].Setup(i, selectCategory == i, false);
			}

			PlayVoice();

			battleCoinText.text = SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();
			
			// The fetch runs as a coroutine, so OnViewDidLoad returns before the lineup arrives.
			StartCoroutine(GetItem());
		}

		private void Update()
		{
			// Frame time builds up, and on reaching a full second eyeTimer ticks while the
			// remainder is kept; for example, 1.02 seconds leaves 0.02.
			timerCount += 1.0f * Time.deltaTime;
			
			if (timerCount >= 1.0f)
			{
				eyeTimer++;
				timerCount %= 1.0f;
			}
			else
			{
				return;
			}
			
			// With EyeCounts 5, 2, 3 the character blinks type 0 after 5 ticks, type 1 after 2
			// more and type 2 after 3 more, then wraps; eyeTimer resets at each blink, so the
			// modulo acts as a countdown.
			if (eyeTimer % Constants.EyeCounts[blinkType] == 0)
			{
				homeChara.StartBlink(Constants.EyeTypes[blinkType]);
				eyeTimer = 0;
				blinkType++;
				blinkType = blinkType % Constants.EyeCounts.Length;
			}
		}

		/// <summary>
		/// 選択中のカテゴリのウィンドウを設定する
		/// </summary>
		private void SetShop()
		{
			// Each tab's window is instantiated once under buyItemWindowGameObject and refreshed
			// from the cache afterwards; item and furniture are separate instances of the same
			// prefab.
			switch(selectCategory)
			{
				case (int)eShopType.Item:
					
					if(eventShopBuyItem == null) 
					{
						eventShopBuyItem = Instantiate<Event16121501ShopBuyItemWindow>(buyItemWindowPrefab);
						eventShopBuyItem.transform.SetParent(buyItemWindowGameObject.transform, false);
						eventShopBuyItem.Setup(categorys[selectCategory]);
						eventShopBuyItem.onClickChangeEvent += onItemChangeClick;
					}
					else
					{
						eventShopBuyItem.UpdateItem(categorys[selectCategory]);
					}
					break;
				case (int)eShopType.Furniture:
					if(eventShopBuyFurniture == null) 
					{
						eventShopBuyFurniture = Instantiate<Event16121501ShopBuyItemWindow>(buyItemWindowPrefab);
						eventShopBuyFurniture.transform.SetParent(buyItemWindowGameObject.transform, false);
						eventShopBuyFurniture.Setup(categorys[selectCategory]);
						eventShopBuyFurniture.onClickChangeEvent += onItemChangeClick;
					}
					else
					{
						eventShopBuyFurniture.UpdateItem(categorys[selectCategory]);
					}
					break;
				case (int)eShopType.BackGround:
					if(eventShopBuyBackground == null) 
					{
						eventShopBuyBackground = Instantiate<Event16121501ShopBuyBackGroundWindow>(buyBackGroundPrefab);
						eventShopBuyBackground.transform.SetParent(buyItemWindowGameObject.transform, false);

						eventShopBuyBackground.onClickChangeEvent += onBackGroundChangeClick;
					}
					// Unlike the other tabs, the background window runs Setup on every call,
					// whether new or reused, rather than UpdateItem.
					eventShopBuyBackground.Setup(categorys[selectCategory]);
					break;
			}
		}

		/// <summary>
		/// 購入したアイテムなどを取得する
		/// </summary>
		private IEnumerator GetItem()
		{
			// 中身が取得していなかったらリクエストを投げる
			if(categorys[selectCategory] == null)
			{
				// The category is the only parameter, and CallRequest reads it back as param[0].
				ArrayList param = new ArrayList();
				param.Add(selectCategory);
				yield return StartCoroutine(CallRequest(eRequestType.GetLineUp, param));
			}
			else
			{
				SetShop();
			}
		}

		/// <summary>
		/// リクエストを投げる
		/// </summary>
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			
			var rpc = SingletonComponent<RpcService>.Instance;
			// A fresh response object receives the result of whichever call runs.
			var response = rpc.ObtainResponse();
			switch(type)
			{
				case eRequestType.GetLineUp:
					yield return rpc.CallWait(Event16121501.GetLineup((int)param[0]), response);
					break;
				case eRequestType.Buy:
					// Buy takes the item shop id parsed from its string form, the count, and the
					// resource dictionary built by a confirm handler.
					yield return rpc.CallWait(Event16121501.Buy(int.Parse(param[0].ToString()),(int)param[1],param[2]), response);
					break;
			}
			
			// Buy replies are always handled, and lineup replies only while their category still
			// equals selectCategory, so a reply for a tab the user has left is discarded; a null
			// result skips both.
			if(response.result != null && (type != eRequestType.GetLineUp || (int)param[0] == selectCategory))
			{
				AnalysisJson(response.result, type);
			}
		}
		
		/// <summary>
		/// Json解析
		/// </summary>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch(type)
			{
				case eRequestType.GetLineUp:
					var list = new List<Shop>();
					// Category 1 entries come in groups of three: the first entry of each group
					// creates a Shop and the next two are added to it by AddType, so six entries
					// yield two Shops.
					if (selectCategory == 1)
					{
						var collection = jsonObj.collection;
						
						if(collection != null)  
						{
							
							for(int i = 0; i < collection.Count; i++)
							{
								if (i%3==0)
								{
									var item = new Shop(collection[i].dictionary);
									list.Add(item);
								}
								else
								{
									list[list.Count-1].AddType(collection[i].dictionary);
								}
							}
						}
					}
					else
					{
						var collection = jsonObj.collection;
						if(collection != null)  
						{
							// Other categories map each entry to one Shop.
							collection.ForEach((i) => {
								var item = new Shop(i.dictionary);
								list.Add(item);
							});
						}
					}
					// Cached so that returning to this tab through GetItem skips the request.
					categorys[selectCategory] = list;
					SetShop();
					break;
				case eRequestType.Buy:
					SetCompletionWindow();
					break;
			}
		}

		/// <summary>
		/// 完了画面ポップアップ
		/// </summary>
		private void SetCompletionWindow()
		{
			// Item and furniture open the same item completion popup with a count, and background
			// opens its own popup without one; each sends completion to OnCompletionClick, which
			// fetches the lineup again.
			switch(selectCategory)
			{
				case (int)eShopType.Item:
					var popContext = new ShopBuyItemCompletionPopUp.Context();
					popContext.price = selectPrice;
					popContext.shop = selectShop;
					// In category 1 the count comes from the price's quantity instead of the
					// chosen count.
					popContext.itemCount = (selectCategory == 1) ? selectPrice.quantity : selectItemCount;
					popContext.onCompletionEvent += OnCompletionClick;
					SingletonComponent<ViewService>.Instance.AddModalView(popContext);
					break;
				case (int)eShopType.Furniture:
					var furnitureContext = new ShopBuyItemCompletionPopUp.Context();
					furnitureContext.price = selectPrice;
					furnitureContext.shop = selectShop;
					furnitureContext.itemCount = (selectCategory == 1) ? selectPrice.quantity : selectItemCount;
					furnitureContext.onCompletionEvent += OnCompletionClick;
					SingletonComponent<ViewService>.Instance.AddModalView(furnitureContext);
					break;
				case (int)eShopType.BackGround:
					var bgContext = new ShopBuyBackGroundCompletionPopUp.Context();
					bgContext.price = selectPrice;
					bgContext.shop = selectShop;
					bgContext.onCompletionEvent += OnCompletionClick;
					SingletonComponent<ViewService>.Instance.AddModalView(bgContext);
					break;
			}
		}

		/// <summary>
		/// タブのウィンドウを全部破棄
		/// </summary>
		private void DestroyBuyWindow()
		{
			// The item windows clear their lists, then every child of the container is destroyed;
			// the references are nulled so that SetShop instantiates fresh windows.
			if(eventShopBuyItem != null)
			{
				eventShopBuyItem.DestroyList();
			}
			if(eventShopBuyFurniture != null)
			{
				eventShopBuyFurniture.DestroyList();
			}
			
			eventShopBuyItem = null;
			eventShopBuyFurniture = null;

			eventShopBuyBackground = null;
			foreach(Transform child in buyItemWindowGameObject.transform)
			{
				Destroy(child.gameObject);
			}
		}

		private void UpdateResource()
		{
			battleCoinText.text = SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();
		}
		
		private IEnumerator UpdateWindow()
		{		
			battleCoinText.text = SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();

			// This always sends a request without checking categorys, so the list shown after a
			// purchase comes from a new server reply.
			ArrayList param = new ArrayList();
			param.Add(selectCategory);
			yield return StartCoroutine(CallRequest(eRequestType.GetLineUp, param));
		}
		
		
		private IEnumerator ChangeTab(int tabType)
		{
			// Set before fetching so that GetItem and the stale-reply check in CallRequest both
			// see the new tab.
			selectCategory = tabType;
			
			yield return StartCoroutine(GetItem());
			// After the fetch, every other tab is set to unselected, and the clicked tab is left
			// alone.
			for(int i = (int)eShopType.Item; i < tabList.Length; i++)
			{
				if(tabType != i)
				{
					tabList[i].SetState(false);
				}
			}
		}
		
		
		/// <summary>
		/// セリフ、音声
		/// </summary>
		private void PlayVoice()
		{
			var rand = new System.Random ();
			// The upper bound is exclusive, so index is 0 or 1.
			var index = rand.Next (0, 2);
			SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(10821001, messags[index].voiceKey);
			messageText.text = messags[index].message;
		}
		
		/// <summary>
		/// 閉じるボタンを押したを押した時に呼ばれる
		/// </summary>
		private void OnClickCloseButton()
		{	
			// The caller's close callback runs before this view removes itself.
			if(context.onCloseEvent != null)
			{
				context.onCloseEvent();
			}
			RemoveSelf();
		}

		/// <summary>
		/// タブが押された時に呼ばれる
		/// </summary>
		private void OnClickTabButton(bool isButton, int tabType)
		{
			// Acts only when isButton is false, destroying all windows before switching tabs.
			if(isButton == false)
			{
				DestroyBuyWindow();
				StartCoroutine(ChangeTab(tabType));
			}
		}

		/// <summary>
		///アイテムが押された時に呼ばれる
		/// </summary>
		private void onItemChangeClick(Shop shop, Shop.Price price, int itemNum)
		{
			// Remembered for onCheckItemChangeClick, which builds the buy request once the confirm
			// popup is accepted.
			selectShop = shop;
			selectPrice = price;

			this.selectItemCount = itemNum;

			var bgContext = new Event16121501ShopBuyItemCheckPopUp.Context();
			bgContext.price = price;
			bgContext.shop = shop;
			bgContext.itemNum = itemNum;
			bgContext.onCancelEvent += onCheckItemCancelClick;
			bgContext.onChangeEvent += onCheckItemChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(bgContext);
		}

		/// <summary>
		/// 背景が押された時に呼ばれる
		/// </summary>
		private void onBackGroundChangeClick(Shop shop, Shop.Price price)
		{
			selectShop = shop;
			selectPrice = price;


			var context = new ShopBuyBackGroundCheckPopUp.Context();
			context.price = price;
			context.shop = shop;
			context.onCancelEvent += onCheckBackGroundCancelClick;
			context.onChangeEvent += onCheckBackGroundChangeClick;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		/// <summary>
		/// 確認画面で、変更が押された時に呼ばれる
		/// </summary>
		private void onCheckItemChangeClick()
		{
			Dictionary<string,long> updateResource = new Dictionary<string, long> ();
			
			// The resource key follows the shop's price type and falls back to money; the amount
			// is price times count, for example 30 × 4 = 120.
			string key = "money";
			if (selectShop.priceType == (int)eMoneyType.Magic) 
			{
				key = "magic";
			}
			else if(selectShop.priceType == (int)eMoneyType.BattleCoin)
			{
				key = "battle_coin";
			}
			else
			{
				key = "money";
			}
			
			updateResource.Add(key, selectShop.priceValue * selectItemCount);
			
			// The order must match CallRequest's Buy case: shop id, count, resource dictionary.
			ArrayList param = new ArrayList();
			param.Add(selectShop.itemShopId);
			param.Add(selectItemCount);
			param.Add(updateResource);
			StartCoroutine(CallRequest(eRequestType.Buy, param));
		}

		/// <summary>
		/// 確認画面でキャンセルが押された時に呼ばれる
		/// </summary>
		private void onCheckItemCancelClick()
		{
		}

		/// <summary>
		/// 背景の確認画面で、変更が押された時に呼ばれる
		/// </summary>
		private void onCheckBackGroundChangeClick()
		{			
			Dictionary<string,long> updateResource = new Dictionary<string, long> ();	
			// Background purchases always record battle_coin for a count of one.
			updateResource.Add("battle_coin", selectShop.priceValue);

			ArrayList param = new ArrayList();
			param.Add(selectShop.itemShopId);
			param.Add(1);
			param.Add(updateResource);
			StartCoroutine(CallRequest(eRequestType.Buy, param));
		}

		/// <summary>
		/// 背景の確認画面でキャンセルが押された時に呼ばれる
		/// </summary>
		private void onCheckBackGroundCancelClick()
		{
		}

		/// <summary>
		/// 完了画面で完了が押された時に呼ばれる
		/// </summary>
		private void OnCompletionClick()
		{
			StartCoroutine(UpdateWindow());
		}

		/// <summary>
		/// 完了画面でマギアが押された時に呼ばれる
		/// </summary>
		private void OnCompletionBuyMagic()
		{
			UpdateResource();
		}

		/// <summary>
		/// ホームキャラクリック.
		/// </summary>
		private void OnMainCharaClickButton() {
			// Tapping the character plays another randomly chosen line.
			PlayVoice();
		}

		/// <summary>
		/// リクエストタイプ
		/// </summary>
		private enum eRequestType
		{
			GetLineUp,
			Buy,

		}
	}

}
