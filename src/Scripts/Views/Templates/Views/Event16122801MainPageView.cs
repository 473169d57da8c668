/*
 * Event lobby that loads event data from the server before wiring its buttons. A false is_period
 * shows the end background and disables quests, and is_item_add drives the shop badge; both fall
 * back to false when their key is missing. Initialized subscribes the five buttons and enables
 * gifting from the user's card-gift status. The shop opens as a modal whose close callback
 * refreshes event points here and in any HomeView present. The description also opens as a modal,
 * while gift and quest replace the screen.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Commands;

namespace Quavibex
{
	/// <summary>
	/// 16122801/No.10 イベント ロビー
	/// </summary>
	public class Event16122801MainPageView : ViewBase {
		
		[SerializeField]
		private Button descriptionButton;
		[SerializeField]
		private Button shopButton;
		[SerializeField]
		private Button questButton;
		[SerializeField]
		private Button giftButton;
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private GameObject questEndBg;
		[SerializeField]
		private GameObject shopButtonBadge;
		[SerializeField]
		private Event16122801TooltipButton giftTooltip;
		[SerializeField]
		private GameObject giftTextImage;
		[SerializeField]
		private GameObject giftTextImageInactive;
		[SerializeField]
		private EventPointsManager eventPointsManager;
		[SerializeField]
		private GameObject shopBadge;

		
		/// <summary>
		/// 初期化メソッド
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) 
		{			
			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			// Yielding on CallWait means the flags below are read only after the reply arrives.
			yield return rpc.CallWait(Event16122801.GetEventData(), responce);

			bool isPeriod = responce.result.dictionary.GetValue("is_period", false);

			questEndBg.SetActive(!isPeriod);
			// The quest button and the end background are driven by the same flag, so only one of
			// them is active at a time.
			questButton.interactable = isPeriod;
			
			bool isItemAdd = responce.result.dictionary.GetValue("is_item_add", false);
			shopBadge.SetActive(isItemAdd);

			Initialized();
			
			yield break;
		}

		
		/// <summary>
		/// 初期化する
		/// </summary>
		private void Initialized()
		{
			descriptionButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnDescriptionButton();
			});
			
			shopButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnShopButton();
			});
			
			questButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnQuestButton();
			});
			
			giftButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnGiftButton();
			});
			
			closeButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnClickCloseButton();
			});

			// The tooltip and both gift text images follow this interactable state, so exactly one
			// of the two images shows.
			giftButton.interactable = SingletonComponent<UserService>.Instance.status.isCardGiftOpened;

			giftTooltip.SetButtonActive(giftButton.interactable);
			giftTextImage.SetActive(giftButton.interactable);
			giftTextImageInactive.SetActive(!giftButton.interactable);
			
			// Event points are also set up again when the shop closes, through CloseShopView.
			eventPointsManager.Setup();
		}

		/// <summary>
		///ショップ画面を閉じた時に呼ばれる。
		/// </summary>
		private void CloseShopView()
		{
			// イベントポイント
			eventPointsManager.Setup();
			// FindObjectOfType searches the loaded scene, so the home screen's points refresh only
			// when a HomeView exists.
			HomeView view = FindObjectOfType<HomeView>();
			if (view != null)
			{
				view.OnUpdateEventPoint();
			}
		}
		
		/// <summary>
		/// 説明ボタンを押したを押した時に呼ばれる
		/// </summary>
		private void OnDescriptionButton()
		{
			SingletonComponent<ViewService>.Instance.AddModalView(new Event16122801DescriptionView.Context());
		}
		
		/// <summary>
		/// ショップボタンを押したを押した時に呼ばれる
		/// </summary>
		private void OnShopButton()
		{		
			var context = new Event16122801ShopView.Context();
			// Assigned with =, so this is the only close handler on the new context.
			context.onCloseEvent = CloseShopView;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}
		
		/// <summary>
		/// ギフトボタンを押したを押した時に呼ばれる
		/// </summary>
		private void OnGiftButton()
		{
			SingletonComponent<ViewService>.Instance.ChangeView(new CardGiftSelectCardView.Context());

		}
		
		/// <summary>
		/// クエストボタンを押したを押した時に呼ばれる
		/// </summary>
		private void OnQuestButton()
		{
			var memory = new QuestView.SelectMemory ();
			// Opens the quest screen preselected on part "19" with no quest id and the third menu
			// tab.
			memory.partId = "19";
			memory.questId = null;
			memory.selectIdType = 0;
			memory.tabId = MenuWindow.Constants.TabType3;
			
			var context = new QuestView.Context();
			context.memory = memory;
			SingletonComponent<ViewService>.Instance.ChangeView(context);
		}
		
		/// <summary>
		/// 戻るボタンを押したを押した時に呼ばれる。
		/// </summary>
		private void OnClickCloseButton()
		{
			RemoveSelf();
		}
	}
}
