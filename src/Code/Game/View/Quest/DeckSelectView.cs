/*
 * Sets up the quest deck-selection screen and starts the quest once the player confirms. On load
 * it waits for the quest title bundle, reads the passed Context, fetches the bet (jewel) status
 * from the server, and then hands callbacks to the shared deck UI. Each deck change reruns
 * validation, rebuilds the card list and reapplies saved retry bets. Starting sends a quest-enter
 * call whose result chooses between the result view (battle skipped) and the talk view. questData,
 * jewelData and context are set during OnViewDidLoad and read by every later callback, so those
 * callbacks assume loading has finished.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
	/// <summary>
	/// A view that joins the shared deck panel, the jewel bet panel, the card list and the story
	/// and battle skip buttons, and that keeps the start button enabled only while the selected
	/// deck passes the checks in CheckButton.
	/// </summary>
	public class DeckSelectView : ViewBase
	{
		[UnityEngine.SerializeField]
		private DeckSelectCommon deckSelectCommon;
		[UnityEngine.SerializeField]
		private DeckSelect3D deckSelect3D;
		[UnityEngine.SerializeField]
		private DeckSelectJewel deckSelectJewel;
		[UnityEngine.SerializeField]
		private DeckSelectCardList deckSelectCardList;
		[UnityEngine.SerializeField]
		private SkipStoryButton skipStoryButton;
		[UnityEngine.SerializeField]
		private DeckInformation deckInformation;
		[UnityEngine.SerializeField]
		private SkipBattleButton skipBattleButton;

		/// <summary>
		/// Created anew from the GetJewel response and replaced by OnDecisionClick; the other
		/// responses update this existing instance in place.
		/// </summary>
		private Models.QuestJewel jewelData;
		private Models.QuestStage questData;
		/// <summary>
		/// Handed back to QuestView when the view closes without an onCloseEvent callback.
		/// </summary>
		private QuestView.SelectMemory selectMemory;
		private Context context;

		/// <summary>
		/// Reset on each load and filled from questData.isBattleSkip only on retry;
		/// SetRetrySaveData reads it to decide whether to restore battle skip.
		/// </summary>
		private bool isBattleSkipSave = false;

		/// <summary>
		/// A non-null shared supplies the deck index in place of save data; isRetry turns on
		/// restoring the previous quest's bets.
		/// </summary>
		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public Models.QuestStage data;
			public bool isRetry;
			public Models.QuestShared shared;
			public QuestView.SelectMemory selectMemory;
		}

		public delegate void OnCloseEvent();

		/// <summary>
		/// Every type fetches the same bet status; the type only chooses how AnalysisJson applies
		/// the response.
		/// </summary>
		private enum eRequestType
		{
			GetJewel = 0,
			GetJewelUpdate = 1,
			JewelBuyCheck = 2,
		}

		public override System.Collections.IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			isBattleSkipSave = false;
			var aseetService = SingletonComponent<AssetBundleService>.Instance;
			// The bundle must be loaded before LoadAsset fetches the stage title sprite below.
			using (var unifier = new CoroutineUnifier(SingletonComponent<AssetBundleService>.Instance))
			{

				unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("QuestTitles"));
				yield return unifier.Wait();
			}

			context = viewLoadEvent.GetContext<Context>();
			questData = context.data;
			selectMemory = context.selectMemory;

			// The deck index comes from shared when a quest flow is already running; otherwise it
			// falls back to the saved deck-select tab.
			int deckIndex = 0;
			var shared = context.shared;
			if (shared != null)
			{
				deckIndex = shared.SelectDeckIndex;
			}
			else
			{
				deckIndex = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyDeckSelectTab");
			}
			skipStoryButton.Setup(shared, questData != null ? questData.isNew : false);

			// Subscribed before the first request so that jewel panel clicks reach this view once
			// Setup runs.
			deckSelectJewel.onClickBuyEvent += OnBuyClick;
			deckSelectJewel.onClickRuby += OnRubyClick;

			// Awaited so that jewelData and deckSelectJewel are ready before
			// deckSelectCommon.Setup fires the deck-change callback, which reads jewel counts.
			yield return StartCoroutine(CallRequest(eRequestType.GetJewel));

			// A targetLv of 0 shows the no-limit word; 30 shows "制限Lv:30".
			var targetLv = questData.targetLv > 0 ? questData.targetLv.ToString() : "問わず";
			deckInformation.JustLvText.text = string.Format("制限Lv:{0}", targetLv);

			// The last lambda runs when a deck is selected: validate first, then rebuild the
			// cards, then reapply retry bets.
			yield return deckSelectCommon.Setup(
				//画像ロード
				SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(
					ImageHelper.GetStageTitleIconPath(long.Parse(questData.questId))
				),
				deckIndex,
				context.isRetry,
				OnClickCloseButton,
				OnClickStartButton,
				(index) =>
				{
					CheckButton();
					SetCards(index);
					SetRetrySaveData();
				}
			);

			// The battle skip button appears only when the stage allows skipping and has targets;
			// other ranks get the score condition set, while the Matu rank checks jewels instead.
			if (questData.battleSkipFlag && questData.targets.Count > 0)
			{
				skipBattleButton.gameObject.SetActive(true);
				skipBattleButton.onSkipEvent += OnBattleSkipClick;
				skipBattleButton.Setup(questData.needBattleSkipBet, questData.needDeckLv);

				if (questData.rank != Models.QuestInfo.Constants.typeRankMatu)
				{
					skipBattleButton.SetCondition(SkipBattleButton.Constants.ConditionScore);
				}
				else
				{
					CheckJewelSkipButton();
				}
			}
			else
			{
				skipBattleButton.gameObject.SetActive(false);
			}

			// On retry the saved skip choice is restored before the previous bets are reapplied.
			if (context.isRetry)
			{
				isBattleSkipSave = questData.isBattleSkip;
				SetRetrySaveData();
			}

			//チュートリアル「部隊選択呼び出し」
			if (false == SingletonComponent<TutorialService>.Instance.already)
			{
				SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
				{
					if (i.tutorialId == Quavibex.Tutorial.ModalTutorial.Constants.IdTutorialQuestSelect)
					{
						SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
					}
				});
			}
		}

		/// <summary>
		/// Refreshes the deck buttons and switches the BGM once the view has been added.
		/// </summary>
		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			deckSelectCommon.SetDeckButton();

			SingletonComponent<SoundService>.Instance.Play(BgmKeys.Map);
		}

		/// <summary>
		/// Reapplies the previous quest's bets when enough rubies are available. For example, money
		/// 1, exp 1, box 0 needs 2; a saved skip whose button state is ConditionOk adds 2 more,
		/// making 4. Available is the usable count plus the rubies already set, plus 2 while skip
		/// is on. If 3 are available, nothing is restored.
		/// </summary>
		private void SetRetrySaveData()
		{
			if (!context.isRetry)
			{
				return;
			}

			//掛ける必要のあったルビー数を取得
			int needRuby = 0;
			bool skipSetFlag = false;
			needRuby += questData.moneyQuestBetCount + questData.expQuestBetCount + questData.boxQuestBetCount;

			//現在のルビー数の確認
			int jewelCount = deckSelectJewel.GetUseJewel();
			jewelCount += deckSelectJewel.GetTotalSetJewelCount();
			if (skipBattleButton.gameObject.activeSelf && isBattleSkipSave)
			{
				if (skipBattleButton.GetBattleButtonState() == SkipBattleButton.Constants.ConditionOk)
				{
					needRuby += 2;
					skipSetFlag = true;

					if (skipBattleButton.IsSkip)
					{
						jewelCount += 2;
					}
				}
			}

			//確認した結果、ルビーが必要数未満の場合は何もしない
			if (jewelCount < needRuby)
			{
				return;
			}

			//必要な分のrubyのセーブデータを使用する
			if (skipSetFlag)
			{
				// Skip is restored only when its cost was counted in needRuby above.
				skipBattleButton.SetSaveData(isBattleSkipSave);
			}

			deckSelectJewel.SetSaveJewel(questData.moneyQuestBetCount, questData.expQuestBetCount, questData.boxQuestBetCount);
			CheckJewelSkipButton();
		}

		/// <summary>
		/// Clears the old card views before building new ones from the current selected deck, so
		/// cards do not pile up across deck changes.
		/// </summary>
		private void SetCards(int deckIndex)
		{
			deckSelectCardList.DestroyCard();
			deckSelectCardList.Setup(deckSelectCommon.SelectDeck);
		}

		/// <summary>
		/// When the response has no result, nothing is applied and the panel keeps its prior state.
		/// </summary>
		private System.Collections.IEnumerator CallRequest(eRequestType type, System.Collections.ArrayList param = null)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch (type)
			{
				case eRequestType.GetJewel:
					yield return rpc.CallWait(Commands.Quest.GetQuestBetStatus(), response);
					break;
				case eRequestType.GetJewelUpdate:
					yield return rpc.CallWait(Commands.Quest.GetQuestBetStatus(), response);
					break;
				case eRequestType.JewelBuyCheck:
					yield return rpc.CallWait(Commands.Quest.GetQuestBetStatus(), response);
					break;
			}

			if (response.result != null)
			{
				AnalysisJson(response.result, type);
			}
		}

		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch (type)
			{
				//ジュエル情報取得
				case eRequestType.GetJewel:
					// GetJewel must run before the other types, because they call UpdateJewel on
					// this instance.
					jewelData = new Models.QuestJewel(jsonObj.dictionary);
					deckSelectJewel.Setup(jewelData);
					break;

				//ジュエル情報更新
				case eRequestType.GetJewelUpdate:
					jewelData.UpdateJewel(jsonObj.dictionary);
					deckSelectJewel.Setup(jewelData);

					CheckJewelSkipButton();

					break;

				//ジュエル購入
				case eRequestType.JewelBuyCheck:
					//購入情報を記録する
					jewelData.UpdateJewel(jsonObj.dictionary);
					deckSelectJewel.Setup(jewelData);

					//購入の可否を判断する
					if (deckSelectJewel.GetJewelMaxFlag())
					{
						//回復できないワーニング
						var warningContext = new DeckSelectFullRecoveryWarningPopUp.Context();
						warningContext.onClickConfirmEvent += OnFullRecoveryWarningConfirmClick;

						SingletonComponent<ViewService>.Instance.AddModalView(warningContext);
					}
					else
					{
						//ジュエル購入へ
						var context = new BuyRubyPopUp.Context();
						context.onCloseEvent += clickCloseWindow;
						context.onDecisionEvent += OnDecisionClick;

						// The purchase popup starts from an empty model; OnDecisionClick receives
						// the model it returns.
						context.data = new Models.QuestJewel(new JsonDictionary());

						SingletonComponent<ViewService>.Instance.AddView(context, null);
					}

					break;
			}
		}

		/// <summary>
		/// 出陣メンバー関連のチェックを行う
		/// </summary>
		private void CheckButton()
		{
			// Flags are collected first and resolved in a fixed priority after the loop.
			bool isError = false;
			bool isSoul = false;
			bool isExpedition = false;
			bool isOniwaban = false;
			bool isHosptal = false;
			bool isAssign = false;
			bool isOverTargetLevel = false;
			double averageLevel = 0;
			long totalLevel = 0;

			var deck = deckSelectCommon.SelectDeck;
			if (deck == null)
			{
				isError = true;
			}
			else if (deck.cards.Count <= 0)
			{
				isError = true;
			}
			else
			{
				deck.cards.ForEach(i =>
				{
					// Any single card with no soul left flags the whole deck.
					if (!isSoul && i.soul <= 0)
					{
						isSoul = true;
					}

					long location = i.location;
					// The range check relies on the enum ordering Kitchen through Expedition;
					// locations outside that range set no flag.
					if (location >= (long)Models.Card.eLocationType.Kitchen && location <= (long)Models.Card.eLocationType.Expedition)
					{
						switch ((Models.Card.eLocationType)location)
						{
							case Models.Card.eLocationType.Kitchen:
							case Models.Card.eLocationType.Workshop:
								isAssign = true;
								break;
							case Models.Card.eLocationType.Jiro:
							case Models.Card.eLocationType.Wakaba:
								isOniwaban = true;
								break;
							case Models.Card.eLocationType.Recuperation:
								isHosptal = true;
								break;
							case Models.Card.eLocationType.Expedition:
								isExpedition = true;
								break;
						}
					}

					totalLevel += i.level;
				});

				// Floored average: levels 10 and 11 give 21/2 = 10.5, which becomes 10.
				averageLevel = System.Math.Floor(totalLevel / (double)deck.cards.Count);
			}

			deckInformation.SetAverageLevelText(questData, (int)averageLevel);
			// A targetLv of 0 means no limit, so it never counts as exceeded.
			isOverTargetLevel = questData.targetLv > 0 && averageLevel > (double)(questData.targetLv);

			if (skipBattleButton.gameObject.activeSelf)
			{
				// The level condition on skip is set or cleared on each deck change, since it
				// depends on the selected deck.
				if (averageLevel < (double)(questData.needDeckLv))
				{
					skipBattleButton.SetCondition(SkipBattleButton.Constants.ConditionLevel);
				}
				else
				{
					skipBattleButton.UnSetCondition(SkipBattleButton.Constants.ConditionLevel);
				}
			}

			string warningMsg = string.Empty;

			bool stopFlag = false;

			// The first matching flag wins: expedition, empty deck, no soul, recuperation,
			// facility, then Oniwaban.
			if (isExpedition)
			{
				warningMsg = "遠征中の部隊です！";
				stopFlag = true;

				deckSelect3D.SetExpedition(true);
			}
			else
			{
				deckSelect3D.SetExpedition(false);
			}

			if (isError && !stopFlag)
			{
				warningMsg = "部隊に誰も編成されていません！";
				stopFlag = true;
			}

			if (isSoul && !stopFlag)
			{
				warningMsg = "魂が残っていない英傑が含まれています！";
				stopFlag = true;
			}

			if (isHosptal && !stopFlag)
			{
				warningMsg = "廟室に入っている英傑が含まれています！";
				stopFlag = true;
			}

			if (isAssign && !stopFlag)
			{
				warningMsg = "施設配属中の英傑が含まれています！";
				stopFlag = true;
			}

			if (isOniwaban && !stopFlag)
			{
				warningMsg = "お庭番配属中の英傑が含まれています！";
				stopFlag = true;
			}

			var text = deckSelectCommon.WarningText;

			if (stopFlag)
			{
				text.color = UnityEngine.Color.red;
				text.text = warningMsg;
				deckSelectCommon.TooltipShower.SetViewTutorial(false);
			}
			else
			{
				// Going over the level limit shows a red warning but does not block the start.
				if (isOverTargetLevel)
				{
					text.color = UnityEngine.Color.red;
					warningMsg = "制限レベルを超えています！";
					text.text = warningMsg;
					deckSelectCommon.TooltipShower.SetViewTutorial(true);
				}
				else
				{
					text.color = UnityEngine.Color.white;
					warningMsg = "出撃の準備ができています！";
					text.text = warningMsg;
					deckSelectCommon.TooltipShower.SetViewTutorial(false);
				}
			}

			// The start button is disabled exactly when a blocking warning was chosen.
			deckSelectCommon.StartButton.ChangeActive(!stopFlag);
			deckSelectCommon.PanelIconManager.SetPanel(stopFlag);
		}

		/// <summary>
		/// 戦闘スキップボタンの活性状態のチェック処理 ジュエルが足りているか
		/// </summary>
		private void CheckJewelSkipButton()
		{
			if (!skipBattleButton.gameObject.activeSelf)
			{
				return;
			}

			//全部足りてない状況なら何もしない
			if (skipBattleButton.CheckJewel())
			{
				return;
			}

			// The skip is blocked while usable jewels are fewer than needBattleSkipBet; for
			// example, 1 usable against a bet of 2 sets ConditionJewel.
			if (deckSelectJewel.GetUseJewel() < questData.needBattleSkipBet)
			{
				skipBattleButton.SetCondition(SkipBattleButton.Constants.ConditionJewel);
			}
			else
			{
				skipBattleButton.UnSetCondition(SkipBattleButton.Constants.ConditionJewel);
			}
		}

		private void OnClickStartButton()
		{
			// A full item or equipment box opens an error dialog and stops the quest from
			// starting.
			var userData = SingletonComponent<UserService>.Instance.status;

			//アイテムボックスチェック
			if
			(
				   userData.isOverMaterialBox
				|| userData.isOverSupplyBox
				|| userData.isOverFurnitureBox
				|| userData.isOverBoosterBox
			)
			{
				var dialogContext = new DeckErrorDialog.Context();
				dialogContext.onCloseEvent += OnErrorCloseClick;
				dialogContext.dialogType = DeckErrorDialog.eDialogType.LimitItem;
				SingletonComponent<ViewService>.Instance.AddView(dialogContext);
				return;
			}

			//装備ボックスチェック
			if
			(
				   userData.isOverArmorBox
				|| userData.isOverWeaponBox
				|| userData.isOverAccessoryBox
			)
			{
				var dialogContext = new DeckErrorDialog.Context();
				dialogContext.onCloseEvent += OnErrorCloseClick;
				dialogContext.dialogType = DeckErrorDialog.eDialogType.LimitEquipment;
				SingletonComponent<ViewService>.Instance.AddView(dialogContext);
				return;
			}

			//追加ジュエル取得
			List<int> jewelCountList = new List<int>();
			// Counts the slots set for each category in the order money, exp, box, which matches
			// the MainEnter arguments below.
			jewelCountList.Add(deckSelectJewel.RiseMoneyRubys.Count(i => i.GetSetRuby()));
			jewelCountList.Add(deckSelectJewel.RiseExpRubys.Count(i => i.GetSetRuby()));
			jewelCountList.Add(deckSelectJewel.RiseGetRubys.Count(i => i.GetSetRuby()));

			//各種情報
			string questId = questData.questId;
			int deckIndex = deckSelectCommon.SelectDeckIndex;
			bool skip = skipStoryButton.IsSkip;

			int moneyUp = jewelCountList[0];
			int expUp = jewelCountList[1];
			int nonCheckBoxUp = jewelCountList[2];

			bool skip_battle = skipBattleButton.IsSkip;

			//リーダーの英傑のvoiceをロード
			var leaderInfo = deckSelectCommon.SelectDeck.cards.Find(i => i.leader == true);
			// The voice id depends on whether this is a retry.
			long voiceChannel = context.isRetry ? 10100006L : 10090001L;
			SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(leaderInfo.cardId, voiceChannel);

			//引数付きで呼び出し
			SingletonComponent<RpcService>.Instance.Call
			(
				Commands.Quest.MainEnter(long.Parse(questId), deckIndex, skip, moneyUp, expUp, nonCheckBoxUp, skip_battle),
				result =>
				{
					StartCoroutine(QuestEnter(result, skip, deckIndex));
				}
			);

			//チュートリアル「チュートリアル試合へ」
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// Runs after MainEnter succeeds: it refreshes the bet status, waits for the leader voice
		/// to finish, and changes the view.
		/// </summary>
		private System.Collections.IEnumerator QuestEnter(JsonObject result, bool skip, int deckIndex)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			//クエスト開始直前にクエストベットステータスを取得する
			yield return rpc.CallWait(Commands.Quest.GetQuestBetStatus(), response);

			//ローカル通知
			if (response.result != null)
				Models.QuestJewel.LocalNotificationJewel((int)(response.result.dictionary.GetValue("quest_bet_status", 0L) - 2) / 10);

			//ゲームに入る直前までこの音を聴かせておきたかったので呼び出し位置を後ろにしています
			yield return SingletonComponent<SoundService>.Instance.WaitFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01);
			SingletonComponent<SoundService>.Instance.StopVoice(SoundService.AudioSourceChannel.VOICE_01);

			SingletonComponent<SoundService>.Instance.Stop(string.Empty);

			// The server's battle_skip flag, not the local button, decides which path runs.
			bool _battleSkip = result.dictionary.GetValue("battle_skip", false);
			//スキップフラグがあればスキップする
			if (_battleSkip)
			{
				//クエストリザルト遷移に向けてshared作成
				Models.QuestShared _sharedSkip = new Models.QuestShared();
				_sharedSkip.QuestTitle = questData.questName;
				_sharedSkip.QuestType = questData.questType;
				_sharedSkip.SelectDeckIndex = deckSelectCommon.SelectDeckIndex;
				_sharedSkip.Skip = skipStoryButton.IsSkip;

				var _sendData = new QuestResultView.Context
				{
					resultInfo = result,
					shared = _sharedSkip
				};
				SingletonComponent<ViewService>.Instance.ChangeView(_sendData);
			}
			else
			{
				//クエストバトル開始に向けてshared作成
				var shared = new Models.QuestShared((JsonDictionary)result, skip, deckIndex, null);
				shared.QuestTitle = questData.questName;
				shared.QuestType = questData.questType;
				SingletonComponent<ViewService>.Instance.ChangeView(new TalkView.Context(shared, null, false));
			}
		}

		/// <summary>
		/// After running the caller's callback or returning to stage selection, the view always
		/// removes itself.
		/// </summary>
		private void OnClickCloseButton()
		{
			if (context.onCloseEvent != null)
			{
				//外から受け取ったコールバックがあれば実行
				context.onCloseEvent();
			}
			else
			{
				//クエストステージ選択に戻る
				var _context = new QuestView.Context
				{
					memory = selectMemory
				};
				SingletonComponent<ViewService>.Instance.ChangeView(_context);
			}
			RemoveSelf();
		}

		/// <summary>
		/// Fetches the current bet status before deciding between the max warning and the purchase
		/// popup.
		/// </summary>
		private void OnBuyClick()
		{
			StartCoroutine(CallRequest(eRequestType.JewelBuyCheck));
		}

		/// <summary>
		/// Setting a ruby changes the usable count, so the jewel condition on skip is checked
		/// again.
		/// </summary>
		private void OnRubyClick()
		{
			CheckJewelSkipButton();
		}

		/// <summary>
		/// Takes the model returned by the purchase popup, then rechecks skip and retry bets
		/// against the new counts.
		/// </summary>
		private void OnDecisionClick(Models.QuestJewel jewelData)
		{
			this.jewelData = jewelData;
			deckSelectJewel.Setup(this.jewelData);

			CheckJewelSkipButton();

			SetRetrySaveData();
		}

		/// <summary>
		/// Closing the purchase popup fetches the status again and rechecks the skip button.
		/// </summary>
		private void clickCloseWindow()
		{
			StartCoroutine(CallRequest(eRequestType.GetJewelUpdate));
		}

		/// <summary>
		/// Selecting skip sets needBattleSkipBet aside from the held rubies, which lowers
		/// GetUseJewel; deselecting gives it back.
		/// </summary>
		private void OnBattleSkipClick(bool isSelect)
		{
			if (isSelect)
			{
				//ルビー使用をセットする
				skipBattleButton.SetRuby();
				deckSelectJewel.RemoveHaveRubys(questData.needBattleSkipBet);
			}
			else
			{
				skipBattleButton.UnSetRuby();
				deckSelectJewel.AddHaveRubys(questData.needBattleSkipBet);
			}
		}

		private void OnJewelMaxJewelWarningConfirmClick()
		{
		}

		private void OnFullRecoveryWarningConfirmClick()
		{
			//今のところ動作しない
		}

		private void OnErrorCloseClick()
		{
		}
	}
}
