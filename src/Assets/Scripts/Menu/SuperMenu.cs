/*
 * Builds the game's top menu: after Init, every serialized button is bound through UniRx click
 * streams to one of five handlers, chosen by a private enum category, and each handler asks the
 * ViewService singleton either to replace the current view or to push a modal one. Feature buttons
 * whose UserService status flags or facility states say they are unavailable are set
 * non-interactable and left unsubscribed. When a modal opens, the menu deactivates its own
 * GameObject and reactivates it from that modal's close callback, and the mission and mailbox
 * callbacks also recount the two badges through UpdateNotification. Initialized must run once per
 * instance, since each call adds a further subscription to every button.
 */
using Quavibex.Models;

using System;
using System.Collections;

using UniRx;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// Behaviour depends on the UserService status at the moment Initialized runs and on what
	/// ViewService does with each context passed to it.
	/// </summary>
	public class SuperMenu : MonoBehaviour
	{
		#region SerailzeField
		/// <summary>Home.</summary>
		[SerializeField]
		private Button homeButton;

		/// <summary>全所属.</summary>
		[SerializeField]
		private Button allUnitButton;

		/// <summary>編成.</summary>
		[SerializeField]
		private Button formationButton;

		/// <summary>召喚.</summary>
		[SerializeField]
		private Button gachaButton;

		/// <summary>施設.</summary>
		[SerializeField]
		private Button facilityButton;

		/// <summary>パビリオン.</summary>
		[SerializeField]
		private Button pavilionButton;

		/// <summary>庭園.</summary>
		[SerializeField]
		private Button gardenButton;

		/// <summary>上級鍛冶場.</summary>
		[SerializeField]
		private Button smithyButton;

		/// <summary>戦略の間.</summary>
		[SerializeField]
		private Button strategyButton;

		/// <summary>参拝.</summary>
		[SerializeField]
		private Button worShipButton;

		/// <summary>歴史.</summary>
		[SerializeField]
		private Button historyButton;

		/// <summary>置き場.</summary>
		[SerializeField]
		private Button storageButton;

		/// <summary>クエスト選択.</summary>
		[SerializeField]
		private Button questSelectButton;

		/// <summary>クエスト.</summary>
		[SerializeField]
		private Button questButton;

		/// <summary>遠征.</summary>
		[SerializeField]
		private Button expeditionButton;

		/// <summary>カードストーリー.</summary>
		[SerializeField]
		private Button cardQuestButton;

		/// <summary>コレクション.</summary>
		[SerializeField]
		private Button collectionButton;

		/// <summary>カード図鑑.</summary>
		[SerializeField]
		private Button cardCollectionButton;

		/// <summary>カードプレゼント.</summary>
		[SerializeField]
		private Button cardGiftButton;

		/// <summary>愛.</summary>
		[SerializeField]
		private Button loveButton;

		/// <summary>シナリオ図鑑.</summary>
		[SerializeField]
		private Button scenarioCollectionButton;

		/// <summary>ミッション.</summary>
		[SerializeField]
		private Button missionButton;

		/// <summary>所持品.</summary>
		[SerializeField]
		private Button inventoryButton;

		/// <summary>ショップ.</summary>
		[SerializeField]
		private Button shopButton;

		/// <summary>設定.</summary>
		[SerializeField]
		private Button optionButton;

		/// <summary>メールボックス.</summary>
		[SerializeField]
		private Button mailBoxButton;

		/// <summary>お知らせ.</summary>
		[SerializeField]
		private Button newsButton;

		/// <summary>フィードバック.</summary>
		[SerializeField]
		private Button contanctUsButton;

		/// <summary>タイトル.</summary>
		[SerializeField]
		private Button titleButton;

		/// <summary>新規発行.</summary>
		[SerializeField]
		private Button identificationButton;

		/// <summary>SP連携.</summary>
		[SerializeField]
		private Button linkageButton;

		/// <summary>タスクのお知らせ.</summary>
		[SerializeField]
		private GameObject missionBadgeObject;

		/// <summary>本丸Boxのお知らせ.</summary>
		[SerializeField]
		private GameObject mainBoxBadgeObject;
		#endregion

		/// <summary>ボタンのタイプ.</summary>
		private enum MainButtonType
		{
			/// <summary>
			/// Each value selects one case in OnClickMainButton; a value added here without a
			/// matching case makes its button do nothing.
			/// </summary>
			Home,
			AllUnit,
			Formation,
			Gacha,
		}

		private enum ColloectionButtonType
		{
			/// <summary>
			/// CardGift has a case in OnClickCollectionButton, but the card gift button's
			/// subscription calls ViewService itself, so it does not pass through that switch.
			/// </summary>
			Colloection,
			CardColloection,
			CardGift,
			Love,
			ScenarioColloection,
		}

		private enum QuestButtonType
		{
			/// <summary>
			/// Values reach OnClickQuestButton; Expedition and CardQuest open the same QuestView as
			/// Quest and differ only in the start window they set.
			/// </summary>
			QuestSelect,
			Quest,
			Expedition,
			CardQuest,
			WorShip,
			History,
			Storage,
		}

		private enum SpButtonType
		{
			/// <summary>
			/// Values reach OnClickSpButton, whose cases either open a modal and hide this menu,
			/// create a NewsView child object, or change the whole view.
			/// </summary>
			Mission,
			Inventory,
			Shop,
			Option,
			MailBox,
			News,
			ContactUs,
			Title,
			Identification,
			Linkage,
		}

		private enum FacilityButtonType
		{
			/// <summary>
			/// Values reach OnClickFacilityButton; History reopens FacilityView with a moveView
			/// value rather than a view of its own.
			/// </summary>
			Facility,
			Pavilion,
			Garden,
			Smithy,
			WorShip,
			Strategy,
			History,
			Storage,
		}

		//対となった施設の変数
		private FacilityInfo facilityInfo;

		/// <summary>
		/// The coroutine is started by name, so Unity finds OnViewDidLoad by its string name and
		/// renaming that method would leave the menu unwired without a compile error. Because the
		/// coroutine holds no yield before Initialized, the buttons are bound before Init returns.
		/// </summary>
		public void Init(SideMenu sideMenu)
		{
			StartCoroutine("OnViewDidLoad");
		}
				
		/// <summary>
		/// Takes the RpcService singleton's response, then binds the buttons; the single yield
		/// break ends the coroutine right after that synchronous work.
		/// </summary>
		private IEnumerator OnViewDidLoad()
		{
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			
			RpcService.Response responce = rpc.ObtainResponse();
			
			Initialized();

			yield break;
		}

		public void Initialized()
		{
			//ホーム
			homeButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickMainButton(SuperMenu.MainButtonType.Home);
				});

			//全所属
			allUnitButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickMainButton(SuperMenu.MainButtonType.AllUnit);
				});

			//召喚
			gachaButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickMainButton(SuperMenu.MainButtonType.Gacha);
				});

			//編成
			formationButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickMainButton(SuperMenu.MainButtonType.Formation);
				});

			// The status is read once here, so garden, smithy and strategy availability reflect
			// the moment of Initialized and are not rechecked when the status changes later.
			UserStatus status = SingletonComponent<UserService>.Instance.status;
			//施設
			facilityButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickFacilityButton(SuperMenu.FacilityButtonType.Facility);
				});

			//パビリオン
			pavilionButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickFacilityButton(SuperMenu.FacilityButtonType.Pavilion);
				});
			
			//null 条件是否符合の判定
			//庭園
			if (status.garden == null)
			{
				gardenButton.interactable = false;
			}
			else if(status.garden.state == LargeFacilityInfo.State.Impossible.ToString())
			{
				gardenButton.interactable = false;
			}
			else
			{
				gardenButton.OnClickAsObservable().Subscribe(_ =>
					{
						this.OnClickFacilityButton(SuperMenu.FacilityButtonType.Garden);
					});
			}
			
			//上級鍛冶場
			if (status.smithy == null)
			{
				smithyButton.interactable = false;
			}
			else if(status.smithy.state == LargeFacilityInfo.State.Impossible.ToString())
			{
				smithyButton.interactable = false;
			}
			else
			{
				smithyButton.OnClickAsObservable().Subscribe(_ =>
					{
						this.OnClickFacilityButton(SuperMenu.FacilityButtonType.Smithy);
					});
			}
			
			//戦略の間
			if (status.strategy == null)
			{
				strategyButton.interactable = false;
			}
			else if(status.strategy.state == LargeFacilityInfo.State.Impossible.ToString())
			{
				strategyButton.interactable = false;
			}
			else
			{
				strategyButton.OnClickAsObservable().Subscribe(_ =>
					{
						this.OnClickFacilityButton(SuperMenu.FacilityButtonType.Strategy);
					});
			}
			
			//歴史
			historyButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickFacilityButton(SuperMenu.FacilityButtonType.History);
				});
			
			//参拝
			worShipButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickFacilityButton(SuperMenu.FacilityButtonType.WorShip);
				});
			
			//クエスト選択
			questSelectButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickQuestButton(SuperMenu.QuestButtonType.QuestSelect);
				});
			
			//クエスト
			questButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickQuestButton(SuperMenu.QuestButtonType.Quest);
				});

			//遠征
			if (SingletonComponent<UserService>.Instance.status.isExpeditionOpened)
			{
				expeditionButton.OnClickAsObservable().Subscribe(_ =>
					{
						this.OnClickQuestButton(SuperMenu.QuestButtonType.Expedition);
					});
			}
			else
			{
				expeditionButton.interactable = false;
			}

			//カードストーリー
			if (SingletonComponent<UserService>.Instance.status.isCardQuestOpened)
			{
				cardQuestButton.OnClickAsObservable().Subscribe(_ =>
					{
						this.OnClickQuestButton(SuperMenu.QuestButtonType.CardQuest);
					});
			}
			else
			{
				cardQuestButton.interactable = false;
			}

			//コレクション
			collectionButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickCollectionButton(SuperMenu.ColloectionButtonType.Colloection);
				});
			
			//カード図鑑
			cardCollectionButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickCollectionButton(SuperMenu.ColloectionButtonType.CardColloection);
				});

			//カードプレゼント
			if (SingletonComponent<UserService>.Instance.status.isCardGiftOpened)
			{
				cardGiftButton.OnClickAsObservable().Subscribe(_ =>
					{
						SingletonComponent<ViewService>.Instance.ChangeView(new CardGiftSelectCardView.Context());
					});
			}
			else
			{
				cardGiftButton.interactable = false;
			}

			//愛
			loveButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickCollectionButton(SuperMenu.ColloectionButtonType.Love);
				});
			
			//シナリオ図鑑
			scenarioCollectionButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickCollectionButton(SuperMenu.ColloectionButtonType.ScenarioColloection);
				});

			//ミッション
			missionButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.Mission);
				});
			
			//所持品
			inventoryButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.Inventory);
				});


			//ショップ
			shopButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.Shop);
				});
			
			//設定
			optionButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.Option);
				});
			
			//メールボックス
			mailBoxButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.MailBox);
				});

			//お知らせ
			newsButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.News);
				});
			
			//フィードバック
			contanctUsButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.ContactUs);
				});
			
			//タイトル
			titleButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.Title);
				});
			
			//新規発行
			identificationButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickSpButton(SuperMenu.SpButtonType.Identification);
				});

			//SP連携
			linkageButton.OnClickAsObservable().Subscribe(_ =>
			{
				this.OnClickSpButton(SuperMenu.SpButtonType.Linkage);
			});
		}

		#region ButtonClassMethod
		//メインのボタンを処理させます
		private void OnClickMainButton(SuperMenu.MainButtonType type)
		{
			// Each case replaces the current view with a fresh, default context for the chosen
			// screen; a value with no case falls through and nothing happens.
			switch(type)
			{
			case SuperMenu.MainButtonType.Home:
				SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
				break;

			case SuperMenu.MainButtonType.AllUnit:
				SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context());
				break;

			case SuperMenu.MainButtonType.Gacha:
				SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
				break;

			case SuperMenu.MainButtonType.Formation:
				SingletonComponent<ViewService>.Instance.ChangeView(new FormationView.Context());
				break;
			}
		}
		
		//クエストのボタンを処理させます
		private void OnClickQuestButton(SuperMenu.QuestButtonType type)
		{
			// QuestSelect opens its own view, while the other three entries all open QuestView;
			// only the eStartWindow field differs, left unset for a plain quest and set to
			// Expedition or Lore for the other two.
			switch(type)
			{
			case SuperMenu.QuestButtonType.QuestSelect:
				SingletonComponent<ViewService>.Instance.ChangeView(new QuestSelectView.Context());
				break;

			case SuperMenu.QuestButtonType.Quest:
				var questract = new QuestView.Context();
				SingletonComponent<ViewService>.Instance.ChangeView(questract);
				break;

			case SuperMenu.QuestButtonType.Expedition:
				var expeditionct = new QuestView.Context();
				expeditionct.eStartWindow = QuestView.StartWindowType.Expedition;
				SingletonComponent<ViewService>.Instance.ChangeView(expeditionct);
				break;

			case SuperMenu.QuestButtonType.CardQuest:
				var cardQuestct = new QuestView.Context();
				// Card story maps to the Lore start window.
				cardQuestct.eStartWindow = QuestView.StartWindowType.Lore;
				SingletonComponent<ViewService>.Instance.ChangeView(cardQuestct);
				break;
			}
		}

		//施設のボタンを処理させます
		private void OnClickFacilityButton(SuperMenu.FacilityButtonType type)
		{
			// Facility, pavilion, garden, smithy, strategy and worShip each get their own view
			// context.
			switch(type)
			{
			case SuperMenu.FacilityButtonType.Facility:
				SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
				break;

			case SuperMenu.FacilityButtonType.Pavilion:
				SingletonComponent<ViewService>.Instance.ChangeView(new PavilionView.Context());
				break;

			case SuperMenu.FacilityButtonType.Garden:
				SingletonComponent<ViewService>.Instance.ChangeView(new GardenView.Context());
				break;

			case SuperMenu.FacilityButtonType.Smithy:
				SingletonComponent<ViewService>.Instance.ChangeView(new SmithyView.Context());
				break;

			case SuperMenu.FacilityButtonType.Strategy:
				SingletonComponent<ViewService>.Instance.ChangeView(new StrategyView.Context());
				break;

			case SuperMenu.FacilityButtonType.WorShip:
				SingletonComponent<ViewService>.Instance.ChangeView(new WorshipView.Context());
				break;

			case SuperMenu.FacilityButtonType.History:
			// History opens FacilityView again, with moveView set to "history" to set it apart
			// from the plain facility entry.
			var gfct = new FacilityView.Context();
            	gfct.moveView = "history";
				SingletonComponent<ViewService>.Instance.ChangeView(gfct);
				break;
			}
		}

		//収集要素ののボタンを処理させます
		private void OnClickCollectionButton(SuperMenu.ColloectionButtonType type)
		{
			// Each case changes the whole view; none of them hides or shows this menu.
			switch(type)
			{
			case SuperMenu.ColloectionButtonType.Colloection:
				SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context());
				break;

			case SuperMenu.ColloectionButtonType.CardColloection:
				SingletonComponent<ViewService>.Instance.ChangeView(new CardCollectionView.Context());
				break;
			
			case SuperMenu.ColloectionButtonType.CardGift:
				SingletonComponent<ViewService>.Instance.ChangeView(new CardGiftSelectCardView.Context());
				break;

			case SuperMenu.ColloectionButtonType.Love:
				SingletonComponent<ViewService>.Instance.ChangeView(new CardLoveView.Context());
				break;

			case SuperMenu.ColloectionButtonType.ScenarioColloection:
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context());
				break;
			}
		}

		//その他のボタンを処理させます
		private void OnClickSpButton(SuperMenu.SpButtonType type)
		{
			// Modal cases share one pattern: create the context, hook its close event to
			// reactivate this menu, push it with AddModalView, then deactivate the menu. The
			// callback is attached before AddModalView so it is in place whenever the modal
			// closes; if the modal never raises it, the menu stays hidden.
			switch(type)
			{
			case SuperMenu.SpButtonType.Mission:
				var missionctx = new MissionView.Context();
				// Besides showing the menu again, the mission close callback recounts the mission
				// and mailbox badges through UpdateNotification.
				missionctx.onCloseEvent += () =>
				{
					gameObject.SetActive(true);
					this.UpdateNotification();
				};
				SingletonComponent<ViewService>.Instance.AddModalView(missionctx);
				gameObject.SetActive(false);
				break;
			
			case SuperMenu.SpButtonType.Inventory:
				var inventoryct = new InventoryView.Context();
				// Inventory signals its return through returnWindow, and shop and option use
				// onCloseEvent and onClickClose; none of these three refresh the badges.
				inventoryct.returnWindow += () =>
				{
					gameObject.SetActive(true);
				};
				SingletonComponent<ViewService>.Instance.AddModalView(inventoryct);
				gameObject.SetActive(false);
				break;

			case SuperMenu.SpButtonType.Shop:
				var shopct = new ShopView.Context();
				shopct.onCloseEvent += () =>
				{
					gameObject.SetActive(true);
				};
				SingletonComponent<ViewService>.Instance.AddModalView(shopct);
				gameObject.SetActive(false);
				break;

			case SuperMenu.SpButtonType.Option:
				var optionct = new OptionView.Context();
				optionct.onClickClose += () =>
				{
					gameObject.SetActive(true);
				};
				SingletonComponent<ViewService>.Instance.AddModalView(optionct);
				gameObject.SetActive(false);
				break;

			case SuperMenu.SpButtonType.MailBox:
				var mailct = new MailBoxView.Context();
				mailct.onCloseEvent += () =>
				{
					gameObject.SetActive(true);
					this.UpdateNotification();
				};
				// Mailbox closing also recounts the badges, like the mission case.
				SingletonComponent<ViewService>.Instance.AddModalView(mailct);
				
				gameObject.SetActive(false);
				break;

			case SuperMenu.SpButtonType.News:
				// newsが出るように
				GameObject newsobject = new GameObject("NewsView");
				newsobject.AddComponent<NewsView>();
				newsobject.transform.parent = transform;
				break;

			case SuperMenu.SpButtonType.ContactUs:
				// Contact reuses NewsView under the same object name, switching it to the Contact
				// category right after AddComponent.
				GameObject req = new GameObject("NewsView");
				req.AddComponent<NewsView>().SetCategory(Quavibex.NewsView.Category.Contact);
				req.transform.parent = transform;
				break;

			case SuperMenu.SpButtonType.Title:
				// Title replaces the current view; the menu is neither hidden nor restored here.
				SingletonComponent<ViewService>.Instance.ChangeView(new TitleView.Context());
				break;

			case SuperMenu.SpButtonType.Identification:
                // Identification follows the contact pattern with the Ident category.
                GameObject requ = new GameObject("NewsView");
				requ.AddComponent<NewsView>().SetCategory(Quavibex.NewsView.Category.Ident);
				requ.transform.parent = transform;
				break;

			case SuperMenu.SpButtonType.Linkage:
				// The linkage description popup opens only when the general config reports not SP;
				// on SP the click does nothing.
				if(!ConfigService.Instance.General.IsSP())
				{
					var descriptionCtx = new LinkageDescriptionPopUp.Context();
					SingletonComponent<ViewService>.Instance.AddModalView(descriptionCtx);
				}
				break;
			}
		}
		#endregion

		//タスク, メールボックスのお知らせを更新
		public void UpdateNotification()
		{
			// Called from the mission and mailbox close callbacks and open to other callers; all
			// work is delegated to RequestNotification.
			RequestNotification();
		}

		//タスク, メールボックスのお知らせを更新
		private void RequestNotification()
		{
			// Only reads the status fields below; the badge values are whatever UserService holds
			// at this call.
			UserStatus status = SingletonComponent<UserService>.Instance.status;
			// The mail badge shows unreceived items as count minus receivedCount, so 12 mails with
			// 5 received shows 7, and equal values hide the badge.
			updateInformation(mainBoxBadgeObject, status.mailBoxCount.count - status.mailBoxCount.receivedCount);
			updateInformation(missionBadgeObject, status.missionAttainsCount);
			// On SP, the HomeView found in the scene also refreshes its own notifications;
			// FindObjectOfType returns null when none is active, and that case is skipped.
			if(ConfigService.Instance.General.IsSP())
			{
				HomeView homeView = GameObject.FindObjectOfType<HomeView>();
				if(homeView != null)
				{
					homeView.UpdateNotification();
				}
			}
		}

		/// <summary>
		/// Zero or negative hides the badge, 1 to 99 shows the number, and anything above 99 shows
		/// "99+", so 150 displays as "99+". The badge needs a Text component among its children for
		/// the two visible cases.
		/// </summary>
		private void updateInformation(GameObject informationObject, int informationNum)
		{
			if(informationNum <= 0)
			{
				informationObject.SetActive(false);
			}
			else if(informationNum > 99)
			{
				informationObject.SetActive(true);
				informationObject.transform.GetComponentInChildren<Text>().text = "99+";
			}
			else
			{
				informationObject.SetActive(true);
				informationObject.transform.GetComponentInChildren<Text>().text = informationNum.ToString();
			}
		}
	}
}
