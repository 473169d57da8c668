/*
 * Shows the result screen for a finished quest or expedition, then walks the player through
 * follow-up screens before leaving. OnViewDidLoad copies the context, and Initialized picks the
 * tutorial mode and fills the labels, experience bar and growth frames from the finish record that
 * matches the window type. Each tap of the bottom button, and each close of a child view,
 * increments scene and calls PlayNextScene. That method opens the level-up, drop-card and
 * event-card views in order and skips any that have no data. At the end it starts a pending
 * tutorial or leaves for deck selection or the quest list, sometimes after a review prompt.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class QuestResultDeckView : ViewBase
	{

		[SerializeField]
		SwitchableImage titleImage;
		[SerializeField]
		Text titleText;
		[SerializeField]
		Button nextButton;
		[SerializeField]
		Button nextBottomButton;
		[SerializeField]
		RawImage backGround;
		[SerializeField]
		Text userLevelText;
		[SerializeField]
		Text userTotalExpText;
		[SerializeField]
		QuestResultExpGuage expGuage;
		[SerializeField]
		Text userExpText;
		[SerializeField]
		Text cardExpText;
		[SerializeField]
		GameObject cardList;
		[SerializeField]
		QuestResultDeckCharFrame cardPrefab;

		[SerializeField]
		Texture expeditionBackGroundSprite;
		[SerializeField]
		Texture questBackGroundSprite;

		public delegate void OnCloseEvent();
		public delegate void StartDeckSelectEvent(QuestResultDeckView view);
		/// <summary>
		/// Chooses which finish record, background, title texture and exit route are used;
		/// Initialized treats any other value like Quest.
		/// </summary>
		public enum WindowType
		{
			Quest,
			Expedition,
		}

		/// <summary>
		/// Filled by the opener. Only the finish record that matches eWindowType is shown,
		/// onCloseEvent fires when this view is removed, and startDeckSelectEvent is used only on
		/// the expedition exit.
		/// </summary>
		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public StartDeckSelectEvent startDeckSelectEvent;
			public Models.QuestFinish questFinishInfo;
			public Models.ExpeditionFinish expeditionFinishInfo;
			public WindowType eWindowType;
			public Models.QuestShared shared;
		}
		private Models.QuestFinish m_questFinishInfo;
		private Models.ExpeditionFinish expeditionFinishInfo;
		/// <summary>
		/// Level-up, drop-card and event-card data are copied here from the active record in
		/// Initialized, so PlayNextScene can read them without checking the window type;
		/// expeditions leave eventGetCard null.
		/// </summary>
		private Models.QuestFinish.UserLevel userLevel;
		private Models.DropCard dropCard;
		private Models.DropCard eventGetCard;
		private WindowType eWindowType = WindowType.Quest;

		/// <summary>
		/// Frames created for the growth list, kept so that a tap during the opening scene can
		/// finish their animations.
		/// </summary>
		private List<QuestResultDeckCharFrame> cards;
		/// <summary>
		/// 0 means no tutorial, 1 that a running tutorial was resumed, and 2 that tutorialId is
		/// started at the end scene instead of leaving for deck selection.
		/// </summary>
		private int tutorialType = 0;
		private int tutorialId;

		/// <summary>
		/// Steps of the result sequence, in the order scene moves through them; any value above
		/// SceneTypeEnd goes to the default branch, which leaves like the end scene without a
		/// tutorial.
		/// </summary>
		private static class Constants
		{
			public const int SceneTypeStart = 0;
			public const int SceneTypeUserLevelUp = 1;
			public const int SceneTypeGetCard = 2;
			public const int SceneTypeEventGetCard = 3;
			public const int SceneTypeEnd = 4;
		}

		/// <summary>
		/// Index into the Constants sequence. It only goes up: in the tap handler, in the two
		/// child-close handlers and in the skip path of PlayNextScene.
		/// </summary>
		private int scene = 0;
		Context context;
		Models.QuestShared m_shared;


		/// <summary>
		/// Copies everything the view needs from the context before Initialized reads it, and
		/// finishes within one frame.
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			scene = 0;
			context = viewLoadEvent.Context as Context;
			m_questFinishInfo = context.questFinishInfo;
			expeditionFinishInfo = context.expeditionFinishInfo;
			eWindowType = context.eWindowType;
			m_shared = (viewLoadEvent.Context as Context).shared;

			Initialized();
			yield break;
		}

		private void Initialized()
		{
			tutorialType = 0;
			// A tutorial already in progress is resumed. Otherwise the user's tutorial list is
			// searched for the first of the listed ids, which is stored and started once the
			// sequence ends.
			if( SingletonComponent<TutorialService>.Instance.already)
			{
				tutorialType = 1;
				SingletonComponent<TutorialService>.Instance.ResumeTutorial();
			}
			else
			{
				foreach(Models.UserStatus.TutorialData data in SingletonComponent<UserService>.Instance.status.tutorialIds)
				{
					if(	data.tutorialId == 4 ||
						data.tutorialId == 7 ||
						data.tutorialId == 8 ||
						data.tutorialId == 9 ||
						data.tutorialId == 29)
					{
						tutorialId = data.tutorialId;
						tutorialType = 2;
						break;
					}
				}
			}
			nextBottomButton.gameObject.SetActive(true);
			// With raycasts off on nextButton's image, taps reach nextBottomButton, whose clicks
			// drive the scene sequence.
			nextButton.image.raycastTarget = false;
			nextBottomButton.OnClickAsObservable().Subscribe(_ => OnClickNextButton());

			// Each branch loads the same three fields for PlayNextScene; the default branch
			// repeats the Quest branch.
			switch(eWindowType)
			{
			case WindowType.Quest:
				backGround.texture = questBackGroundSprite;
				userLevel = m_questFinishInfo.userLevel;
				dropCard = m_questFinishInfo.dropCard;
				eventGetCard = m_questFinishInfo.eventGetCard;
				SetQuest();
				break;
			case WindowType.Expedition:
				backGround.texture = expeditionBackGroundSprite;
				userLevel = expeditionFinishInfo.userLevel;
				dropCard = expeditionFinishInfo.dropCard;
				eventGetCard = null;
				SetExpedition();
				break;
			default:
				backGround.texture = questBackGroundSprite;
				userLevel = m_questFinishInfo.userLevel;
				dropCard = m_questFinishInfo.dropCard;
				eventGetCard = m_questFinishInfo.eventGetCard;
				SetQuest();
				break;
			}
		}

		/// <summary>
		/// Fills the result panel from the quest record and does nothing when that record is null.
		/// </summary>
		private void SetQuest()
		{
			if(m_questFinishInfo == null)
			{
				return;
			}
			titleImage.ChangeTexture("quest");
			titleImage.Image.SetNativeSize();
			titleText.text = m_questFinishInfo.questName;
			userExpText.text = m_questFinishInfo.userExp.ToString();
			cardExpText.text = m_questFinishInfo.cardExp.ToString();

			// The level, total experience and bar come from the user status held by UserService,
			// not from the finish record.
			Models.UserStatus status = SingletonComponent<UserService>.Instance.status;
			userLevelText.text = status.level.ToString();
			userTotalExpText.text = status.exp.ToString();
			expGuage.SetExpInfo(status.startExp, status.exp, status.nextExp);

			cards = new List<QuestResultDeckCharFrame>();
			if(m_questFinishInfo.growthCardList != null)
			{
				// The list is replaced by a copy sorted by deck slot. Frames are then created in
				// slot order, and later readers such as PlayVoice and the review check see the
				// sorted list.
				m_questFinishInfo.growthCardList = m_questFinishInfo.growthCardList.OrderBy(value => value.card.slot).ToList();
				foreach(Models.GrowthCard cardInfo in m_questFinishInfo.growthCardList)
				{
					QuestResultDeckCharFrame card = Instantiate(cardPrefab);
					// Passing false keeps the prefab's local layout under cardList instead of
					// keeping its world position.
					card.transform.SetParent(cardList.transform, false);
					card.Setup(cardInfo);
					// Quest results turn on each frame's fade image; expedition frames skip this
					// step.
					card.GetComponent<QuestResultDeckCharFrame>().FadeImage.SetActive(true);
					cards.Add(card);
				}
			}
			PlayVoice(m_questFinishInfo.growthCardList);
		}

		/// <summary>
		/// Works like SetQuest but reads the expedition record's name and playerExp, and does not
		/// turn on the fade image.
		/// </summary>
		private void SetExpedition()
		{
			if(expeditionFinishInfo == null)
			{
				return;
			}
			titleImage.ChangeTexture("expedition");
			titleImage.Image.SetNativeSize();
			titleText.text = expeditionFinishInfo.expeditionName;
			userExpText.text = expeditionFinishInfo.playerExp.ToString();
			cardExpText.text = expeditionFinishInfo.cardExp.ToString();

			Models.UserStatus status = SingletonComponent<UserService>.Instance.status;
			userLevelText.text = status.level.ToString();
			userTotalExpText.text = status.exp.ToString();
			expGuage.SetExpInfo(status.startExp, status.exp, status.nextExp);

			cards = new List<QuestResultDeckCharFrame>();
			if(expeditionFinishInfo.growthCardList != null)
			{
				expeditionFinishInfo.growthCardList = expeditionFinishInfo.growthCardList.OrderBy(value => value.card.slot).ToList();
				foreach(Models.GrowthCard cardInfo in expeditionFinishInfo.growthCardList)
				{
					QuestResultDeckCharFrame card = Instantiate(cardPrefab);
					card.transform.SetParent(cardList.transform, false);
					card.Setup(cardInfo);
					cards.Add(card);
				}
			}
			PlayVoice(expeditionFinishInfo.growthCardList);
		}

		/// <summary>
		/// 成長履歴が表示された後に、再生するようにした場合にはこのタイミングを使います
		/// </summary>
		private void PlayVoice(List<Models.GrowthCard> cardList)
		{
			// Plays one voice. If any card's level rose, a random one of those cards is chosen. If
			// none rose and a quest record exists, it plays the card in halfHpCardId, or else the
			// card in deadCardId, each only when the id is nonzero. Example: cards 11, 12 and 13
			// with level diffs 0, 2 and 1 make 12 and 13 the candidates.
			List<long> upCardIds = new List<long>();
			if(cardList != null)
			foreach(Models.GrowthCard card in cardList)
			{
				if(card.diff.level > 0L)
				{
					upCardIds.Add(card.card.cardId);
				}
			}

			if(0 < upCardIds.Count)
			{
				System.Random rand = new System.Random();
				int index = rand.Next(upCardIds.Count);
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(upCardIds[index], 10100001L);
			}
			else if(m_questFinishInfo != null)
			{
				if(m_questFinishInfo.halfHpCardId != 0)
				{
					SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_questFinishInfo.halfHpCardId, 10100004L);
				}
				else if(m_questFinishInfo.deadCardId != 0)
				{
					SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_questFinishInfo.deadCardId, 10100005L);
				}
			}
		}

		/// <summary>
		/// Shows the child view for the current scene, or moves on when there is nothing to show.
		/// viewFlag means a child view opened, and its close handler will advance scene. changeFlag
		/// means the sequence has ended. Otherwise scene goes up and the method calls itself.
		/// Example with no level gain, a drop card and no event card: the level-up scene skips to
		/// the card scene, which opens the talk view; closing it moves to the event scene, which
		/// skips to the end.
		/// </summary>
		private void PlayNextScene()
		{
			bool viewFlag = false;
			bool changeFlag = false;

			switch(scene)
			{
			case Constants.SceneTypeStart:
				break;
			case Constants.SceneTypeUserLevelUp:
				// The modal opens only when the level actually rose; its close handler resumes the
				// sequence.
				if(userLevel != null && userLevel.diffUserLevel > 0)
				{
					QuestResultLevelUpView.Context context = new QuestResultLevelUpView.Context();
					context.userlevelInfo = userLevel;
					context.clickClose = OnCloseLevelUpView;
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					viewFlag =  true;
				}
				break;
			case Constants.SceneTypeGetCard:
				if(dropCard != null)
				{
					DailyTalkView.Context context = new DailyTalkView.Context();
					context.dropCard = dropCard;
					context.eTalkType = DailyTalkView.TalkType.Single;
					context.onClickClose = OnCardDropView;
					// For any other window type, eWinType keeps its default.
					if(eWindowType == WindowType.Quest)
					{
						context.eWinType = DailyTalkView.WindowType.Quest;
					}
					else if(eWindowType == WindowType.Expedition)
					{
						context.eWinType = DailyTalkView.WindowType.Expedition;
					}
					SingletonComponent<ViewService>.Instance.AddView(context);
					viewFlag = true;
				}
				break;
			case Constants.SceneTypeEventGetCard:
				// Same as the drop-card scene, but uses the event card, which only quest results
				// set.
				if(eventGetCard != null)
				{
					DailyTalkView.Context context = new DailyTalkView.Context();
					context.dropCard = eventGetCard;
					context.eTalkType = DailyTalkView.TalkType.Single;
					context.onClickClose = OnCardDropView;
					if(eWindowType == WindowType.Quest)
					{
						context.eWinType = DailyTalkView.WindowType.Quest;
					}
					else if(eWindowType == WindowType.Expedition)
					{
						context.eWinType = DailyTalkView.WindowType.Expedition;
					}
					SingletonComponent<ViewService>.Instance.AddView(context);
					viewFlag = true;
				}
				break;
			case Constants.SceneTypeEnd:
				// A pending tutorial chosen in Initialized replaces the exit; otherwise the exit
				// path runs, sometimes through a review prompt.
				if(tutorialType == 2 )
				{
					SingletonComponent<TutorialService>.Instance.TutorialStart( tutorialId );
				}
				else
				{
					CheckChangeDeckSelectView();
				}
				changeFlag = true;
				break;
			default:
				CheckChangeDeckSelectView();
				changeFlag = true;
				break;
			}
			if( changeFlag )
			{
				return;
			}
			if(!viewFlag)
			{
				scene++;
				PlayNextScene();
			}
		}

		// Close Window
		public void CloseWindow()
		{
			RemoveSelf();
		}

		private void OnClickNextButton()
		{
			// A tap during the opening scene first ends every frame's growth animation. Both
			// branches then advance in the same way.
			if(scene == Constants.SceneTypeStart)
			{
				// 成長結果の表示途中であれば、成長結果再生せず会話再生
				cards.ForEach( i => i.EndAnimation());

				scene++;
				PlayNextScene();
			}
			else
			{
				scene++;
				PlayNextScene();
			}
		}

		private void OnCloseLevelUpView()
		{
			// This handler and OnCardDropView are passed to the child views as close callbacks and
			// resume the sequence where it paused.
			scene++;
			PlayNextScene();
		}

		private void OnCardDropView()
		{
			scene++;
			PlayNextScene();
		}

		// Close Event
		public override void OnViewWillRemove()
		{
			// Tells the opener that this view is going away, if it supplied a callback.
			if(context.onCloseEvent != null)
			{
				context.onCloseEvent();
			}
		}

		/// <summary>
		/// デッキ編成ボタンの挙動を設定
		/// </summary>
		private void CheckChangeDeckSelectView()
		{
			// App Review
			if (context.questFinishInfo != null && ConfigService.Instance.General.IsSP())
			{
				// メインニ-2をクリアしたとき
				if (context.questFinishInfo.questType == 0
					&& context.questFinishInfo.questId == 10010212
					&& context.questFinishInfo.firstAttained
					&& Singleton<AppReviewService>.Instance.CheckReviewable (AppReviewType.QuestClear))
				{
					// Passing ChangeDeckSelectView as the callback delays the exit until the
					// review view is done; the return stops the exit from also running below.
					Singleton<AppReviewService>.Instance.OpenView (AppReviewType.QuestClear, string.Empty, ChangeDeckSelectView);
					return;
				}

				// カードストーリー3をクリアしたとき
				else if (context.questFinishInfo.questType == 2
					&& context.questFinishInfo.stageId == 2
					&& context.questFinishInfo.firstAttained
					&& m_questFinishInfo.growthCardList != null
					&& Singleton<AppReviewService>.Instance.CheckReviewable (AppReviewType.CardQuestClear))
				{
					// Finds the growth entry for the quest's own card so its name can be shown. If
					// that card is not in the growth list, no prompt opens and the exit runs
					// directly.
					var growthCardList = m_questFinishInfo.growthCardList
						.Where (growthCard => growthCard.card.cardId == context.questFinishInfo.cardId)
						.Select (growthCard => growthCard.card);

					var card = growthCardList.FirstOrDefault ();
					if (card != null)
					{
						Singleton<AppReviewService>.Instance.OpenView (AppReviewType.CardQuestClear, card.cardName, ChangeDeckSelectView);
						return;
					}
				}
			}

			// Reached when the platform check fails, when no prompt condition holds, or when the
			// matching card is missing.
			ChangeDeckSelectView ();
		}

		/// <summary>
		/// デッキ編成に行く
		/// </summary>
		private void ChangeDeckSelectView()
		{
			// Quest results choose a destination by questType. Expedition results hand control
			// back to the opener through startDeckSelectEvent, passing this view.
			switch(eWindowType)
			{
			case WindowType.Quest:
				// Rebuilt from the finish record so that deck selection can offer a retry of the
				// same stage.
				Models.QuestStage questStage = new Models.QuestStage(null);
				questStage.partId = m_questFinishInfo.partId;
				questStage.chapterId = m_questFinishInfo.chapterId;
				questStage.stageId = m_questFinishInfo.stageId;
				questStage.questId = m_questFinishInfo.questId.ToString();
				questStage.targetLv = (int)m_questFinishInfo.targetLv;

				if(m_questFinishInfo.questType == 0)
				{
					//　メインのデッキ内容を表示
					AddQuestData(questStage);
					questStage.moneyQuestBetCount = (int)m_questFinishInfo.moneyQuestBetCount;
					questStage.expQuestBetCount = (int)m_questFinishInfo.expQuestBetCount;
					questStage.boxQuestBetCount = (int)m_questFinishInfo.boxQuestBetCount;
					questStage.isBattleSkip = m_questFinishInfo.isBattleSkip;

					QuestView.SelectMemory selectMemory = new QuestView.SelectMemory();
					selectMemory.partId = m_questFinishInfo.partId.ToString();
					selectMemory.chapterId = m_questFinishInfo.chapterId.ToString();
					selectMemory.stageId = m_questFinishInfo.stageId.ToString();
					// On a first clear with a known next quest, the quest list opens with its
					// cursor on the highest level that changed: a different part sets selectIdType
					// 0, a different chapter sets 1, and otherwise 2 with the next stage. The
					// record's numeric ids are turned into strings to compare them with the next
					// quest's ids. In every other case a deck selection retry opens, with the
					// cursor kept on this stage.
					if(m_questFinishInfo.firstAttained && m_questFinishInfo.nextQuest != null)
					{
						// 次のクエストをカーソルさせる
						if(m_questFinishInfo.nextQuest.partId != m_questFinishInfo.partId.ToString())
						{
							selectMemory.selectIdType = 0;
							selectMemory.partId = m_questFinishInfo.nextQuest.partId;
						}
						else if(m_questFinishInfo.nextQuest.chapterId != m_questFinishInfo.chapterId.ToString())
						{
							selectMemory.selectIdType = 1;
							selectMemory.chapterId = m_questFinishInfo.nextQuest.chapterId;
						}
						else
						{
							selectMemory.selectIdType = 2;
							selectMemory.stageId = m_questFinishInfo.nextQuest.stageId;
						}

						// クエスト画面へ戻る
						QuestView.Context context = new QuestView.Context();
						context.memory = selectMemory;
						SingletonComponent<ViewService>.Instance.ChangeView(context, null);
					}
					else
					{
						// 同じクエストをカーソルさせる
						selectMemory.selectIdType = 2;

						DeckSelectView.Context context = new DeckSelectView.Context();
						context.data = questStage;
						context.isRetry = true;
						context.shared = m_shared;
						context.selectMemory = selectMemory;
						SingletonComponent<ViewService>.Instance.ChangeView(context, null);
					}
				}
				else if(m_questFinishInfo.questType == 1)
				{
					//　特別クエストのデッキ内容を表示
					AddQuestData(questStage);
					// Here the bet cost comes from dailyEventQuestBetCount, and the cursor memory
					// tracks part and quest instead of chapter and stage.
					questStage.needQuestBet = m_questFinishInfo.dailyEventQuestBetCount;
					questStage.isBattleSkip = m_questFinishInfo.isBattleSkip;

					QuestView.SelectMemory selectMemory = new QuestView.SelectMemory();
					selectMemory.partId = m_questFinishInfo.partId.ToString();
					selectMemory.questId = m_questFinishInfo.questId.ToString();
					// Same next-quest rule with two levels: a new part gives type 0, otherwise
					// type 2 with the next quest id.
					if(m_questFinishInfo.firstAttained && m_questFinishInfo.nextQuest != null)
					{
						// 次のクエストをカーソルさせる
						if(m_questFinishInfo.nextQuest.partId != m_questFinishInfo.partId.ToString())
						{
							selectMemory.selectIdType = 0;
							selectMemory.partId = m_questFinishInfo.nextQuest.partId;
						}
						else
						{
							selectMemory.selectIdType = 2;
							selectMemory.questId = m_questFinishInfo.nextQuest.questId;
						}

						// クエスト画面へ戻る
						QuestView.Context context = new QuestView.Context();
						context.memory = selectMemory;
						SingletonComponent<ViewService>.Instance.ChangeView(context, null);
					}
					else
					{
						selectMemory.selectIdType = 2;

						// This retry path uses DeckSelectWeekView and does not pass the cursor
						// memory.
						DeckSelectWeekView.Context context = new DeckSelectWeekView.Context();
						context.data = questStage;
						context.isRetry = true;
						context.shared = m_shared;
						SingletonComponent<ViewService>.Instance.ChangeView(context, null);
					}
				}
				else if(m_questFinishInfo.questType == 3)
				{
					// Type 3 also passes challengeConditions and tracks part, chapter and quest,
					// using the three-level cursor rule of type 0.
					AddQuestData(questStage);
					questStage.needQuestBet = m_questFinishInfo.dailyEventQuestBetCount;
					questStage.challengeConditions = m_questFinishInfo.challengeConditions;
					questStage.isBattleSkip = m_questFinishInfo.isBattleSkip;

					QuestView.SelectMemory selectMemory = new QuestView.SelectMemory();
					selectMemory.partId = m_questFinishInfo.partId.ToString();
					selectMemory.chapterId = m_questFinishInfo.chapterId.ToString();
					selectMemory.questId = m_questFinishInfo.questId.ToString();
					if(m_questFinishInfo.firstAttained && m_questFinishInfo.nextQuest != null)
					{
						// 次のクエストをカーソルさせる
						if(m_questFinishInfo.nextQuest.partId != m_questFinishInfo.partId.ToString())
						{
							selectMemory.selectIdType = 0;
							selectMemory.partId = m_questFinishInfo.nextQuest.partId;
						}
						else if(m_questFinishInfo.nextQuest.chapterId != m_questFinishInfo.chapterId.ToString())
						{
							selectMemory.selectIdType = 1;
							selectMemory.chapterId = m_questFinishInfo.nextQuest.chapterId;
						}
						else
						{
							selectMemory.selectIdType = 2;
							selectMemory.questId = m_questFinishInfo.nextQuest.questId;
						}

						QuestView.Context context = new QuestView.Context();
						context.memory = selectMemory;
						SingletonComponent<ViewService>.Instance.ChangeView(context, null);
					}
					else
					{
						selectMemory.selectIdType = 2;

						DeckSelectWeekView.Context context = new DeckSelectWeekView.Context();
						context.data = questStage;
						context.isRetry = true;
						context.shared = m_shared;
						// A DeckSelectWeekView context is opened under the view name
						// DeckSelectFestivalView.
						SingletonComponent<ViewService>.Instance.ChangeView("DeckSelectFestivalView", context, null);
					}
				}
				else if(m_questFinishInfo.questType == 2)
				{
					// 劇場クエストに戻る
					QuestView.SelectMemory selectMemory = new QuestView.SelectMemory();
					// Type 2 skips deck selection and reopens the quest list at its Lore window,
					// remembering the card and the quest.
					selectMemory.loreCardId = m_questFinishInfo.cardId.ToString();
					selectMemory.questId = m_questFinishInfo.questId.ToString();

					QuestView.Context context = new QuestView.Context();
					context.eStartWindow = QuestView.StartWindowType.Lore;
					context.memory = selectMemory;
					SingletonComponent<ViewService>.Instance.ChangeView(context, null);
				}
				else
				{
					//　その他のデッキ内容を表示
					DeckSelectView.Context context = new DeckSelectView.Context();
					// Any other type goes straight to a retry in DeckSelectView, without target or
					// rank data.
					context.data = questStage;
					context.isRetry = true;
					context.shared = m_shared;
					SingletonComponent<ViewService>.Instance.ChangeView(context, null);
				}
				break;
			case WindowType.Expedition:
				if(context.startDeckSelectEvent != null)
				{
					context.startDeckSelectEvent(this);
				}
				break;
			}
		}

		/// <summary>
		/// Copies skip and deck requirements, converts each target to string fields and counts
		/// cleared targets. It then sets rank to the last index of rankPrizeList whose point is
		/// reached, stopping at the first that is not. Example: two cleared targets with points 0,
		/// 1 and 3 give rank 1. If the first point is already above the count, rank keeps its
		/// earlier value.
		/// </summary>
		private void AddQuestData(Models.QuestStage questStage)
		{
			questStage.needBattleSkipBet = m_questFinishInfo.needBattleSkipBet;
			questStage.needDeckLv = m_questFinishInfo.needDeckLv;
			questStage.battleSkipFlag = m_questFinishInfo.battleSkipFlag;
			int clearCount = 0;
			questStage.targets = new List<Models.QuestStage.Target>();
			for(int i = 0 ; i < m_questFinishInfo.targetList.Count ; i++)
			{
				Models.QuestStage.Target target  = new Models.QuestStage.Target();
				target.targetClear = m_questFinishInfo.targetList[i].targetClear.ToString();
				target.targetDescription = m_questFinishInfo.targetList[i].targetDescription;
				target.targetId = m_questFinishInfo.targetList[i].targetId.ToString();
				questStage.targets.Add(target);
			}
			questStage.targets.ForEach(target =>
            {
                // targetClear was just produced by ToString on the record's value, so it parses
                // back to that number.
                if (int.Parse(target.targetClear) > 0)
                {
                    clearCount++;
                }
            });

			for(int i = 0 ; i < m_questFinishInfo.rankPrizeList.Count ; i++)
			{
				if(clearCount < m_questFinishInfo.rankPrizeList[i].point)
				{
					break;
				}
				questStage.rank = i;
			}
		}
	}
}
