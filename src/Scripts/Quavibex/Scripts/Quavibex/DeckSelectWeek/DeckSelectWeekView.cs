/*
 * Runs the deck selection screen for a quest stage. It loads the stage title bundle, fetches the
 * jewel bet status, wires the deck, jewel, story-skip and battle-skip widgets, and sends the quest
 * enter request. Server calls go through CallRequest, which picks the RPC by request type and
 * passes the result to AnalysisJson; that method stores jewel data, refreshes the jewel panel or
 * opens popups. CheckButton is the central validator and is rerun after deck changes, jewel clicks
 * and purchases. It sets the warning text, the start button and the panel icons from the cards and
 * the placed bets. Starting the quest packs its arguments into questInfoList, and QuestEnter then
 * moves to the result view or the talk view.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex{
	public class DeckSelectWeekView : ViewBase
	{
		public delegate void OnCloseEvent();

		protected enum eRequestType
		{
			GetDeckAll,
			GetJewel,
			GetJewelUpdate,
			JewelBuyCheck,
			QuestEnter

		}

		/// <summary>
		/// Filled in by whoever opens this view. When onCloseEvent is set, it replaces the default
		/// return to QuestView. When shared is set, it supplies the starting deck index instead of
		/// saved data.
		/// </summary>
		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public QuestStage data;
			public bool isRetry; 
			public Quavibex.Models.QuestShared shared;
			public QuestView.SelectMemory selectMemory;
		}

		[SerializeField]
		protected DeckSelectCommon deckSelectCommon;

		[SerializeField]
		protected DeckSelect3D deckSelect3D;

	    [SerializeField]
		protected DeckSelectJewel deckSelectJewel;

	    [SerializeField]
		protected DeckSelectCardList deckSelectCardList;

		[SerializeField]
		protected SkipStoryButton skipStoryButton;

		[SerializeField]
		protected DeckInformation deckInformation;

		[SerializeField]
		protected SkipBattleButton skipBattleButton;

		protected QuestJewel jewelData;

		protected QuestStage questData;

		protected QuestView.SelectMemory selectMemory;

		protected Context context;

		/// <summary>
		/// Whether the previous attempt used battle skip. It is read on retry and replayed by
		/// SetRetrySaveData.
		/// </summary>
		private bool isBattleSkipSave = false;

		/// <summary>
		/// Reused on every start. The order questId, deckIndex, story skip, jewel count, battle
		/// skip must match the casts in CallRequest.
		/// </summary>
		protected ArrayList questInfoList = new ArrayList();

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var aseetService = SingletonComponent<AssetBundleService>.Instance;
			// The QuestTitles bundle is loaded and awaited before the stage title icon is loaded
			// further down.
			using (var unifier = new CoroutineUnifier(SingletonComponent<AssetBundleService>.Instance))
			{
				unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("QuestTitles", null, BundleCacheLevel.MIN));
				yield return unifier.Wait();
			}

			context = viewLoadEvent.GetContext<Context>();
			questData = context.data;
			selectMemory = context.selectMemory;
			var deckIndex			= 0;
			// A shared context takes priority; otherwise the deck tab saved under
			// SelectKeyDeckSelectTab is used, cast directly to int.
			if(context.shared != null){
				deckIndex			= context.shared.SelectDeckIndex;
			}else{
				deckIndex			= (int)SaveDataService.Instance.GetValue("SelectKeyDeckSelectTab");
			}

			// ベットの取得
			yield return StartCoroutine( CallRequest(eRequestType.GetJewel));

			// Jewel status was awaited just above, so jewelData and the jewel panel are filled
			// before the deck widgets are set up. The deck-change callback rebuilds the cards,
			// revalidates and reapplies the retry bets.
			yield return deckSelectCommon.Setup(aseetService.LoadAsset<Sprite>(ImageHelper.GetStageTitleIconPath(long.Parse(questData.questId)), BundleCacheLevel.MIN), deckIndex, context.isRetry,
				OnClickCloseButton,
				OnClickStartButton,
				(index) =>{
					SetCards(index);
                    CheckButton();
					SetRetrySaveData();
				},
				false
			);
			skipStoryButton.Setup(context.shared, questData != null ? questData.isNew : false);

			// バトルスキップ
			if (questData.battleSkipFlag && 0 < questData.targets.Count)
			{
				// Battle skip is offered only when the stage allows it and has targets. For a rank
				// other than 2 it gets condition 4 straight away; otherwise its jewel condition is
				// checked now.
				skipBattleButton.gameObject.SetActive(true);
				skipBattleButton.onSkipEvent += OnBattleSkipClick;
				skipBattleButton.Setup(this.questData.needBattleSkipBet, this.questData.needDeckLv);
				if (questData.rank != 2)
				{
					skipBattleButton.SetCondition(4);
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

			// リトライの時
			if(context.isRetry){
				// バトルスキップの保存
				isBattleSkipSave	= questData.isBattleSkip;
				// isBattleSkipSave must be set before SetRetrySaveData reads it.
				SetRetrySaveData();
			}

		    deckSelectJewel.onClickBuyEvent += OnBuyClick;
			deckSelectJewel.onClickRuby += OnClickRuby;

			// A targetLv of zero or less shows a fixed text instead of a number.
			var targetLv = questData.targetLv > 0 ? questData.targetLv.ToString() : "問わず";
			deckInformation.JustLvText.text = string.Format ("制限Lv:{0}",targetLv);
        }

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			deckSelectCommon.SetDeckButton();
			SoundService.Instance.Play(BgmKeys.Map);
		}

		/// <summary>
		/// On retry, reapplies the previous bets only if enough jewels are available. The needed
		/// total is needQuestBet, plus 2 when the skip button is visible, a saved skip exists and
		/// the button state is 0. The available count is used plus set jewels, plus 2 if skip is
		/// already on. For example, needQuestBet 2 with a replayable skip needs 4; with 1 used, 1
		/// set and skip off the count is 2, so nothing is restored.
		/// </summary>
		private void SetRetrySaveData(){
			if(!context.isRetry){
				return;
			}
			var totalBet			= 0;
			var isSetSkip			= false;
			totalBet				= this.questData.needQuestBet;

			var setRubyCount		= deckSelectJewel.GetUseJewel();
			setRubyCount			+= deckSelectJewel.GetTotalSetJewelCount();
			// 飛ばす時チェック
			if(skipBattleButton.gameObject.activeSelf &&  isBattleSkipSave && skipBattleButton.GetBattleButtonState() == 0){
				totalBet			+= 2;
				isSetSkip			= true;
				if(skipBattleButton.IsSkip){
					setRubyCount	+= 2;
				}
			}

			if(setRubyCount < totalBet){
				return;
			}
			if(isSetSkip){
				skipBattleButton.SetSaveData(isBattleSkipSave);
			}

			deckSelectJewel.SetSaveJewelEvent(this.questData.needQuestBet);
			CheckJewelSkipButton();
		}

		/// <summary>
		/// Destroys the old card entries and rebuilds the list from deckSelectCommon.SelectDeck.
		/// </summary>
		protected void SetCards(int index){
			deckSelectCardList.DestroyCard();
			deckSelectCardList.Setup(deckSelectCommon.SelectDeck);
		}

		protected void SetJewel(){
			deckSelectJewel.Setup (jewelData, questData, true);
		}

		/// <summary>
		/// Pushes jewelData to the panel, then sends a local notification with the number of jewels
		/// whose status is 2.
		/// </summary>
		protected void UpdateJewel()
		{
			deckSelectJewel.UpdateJewel(this.jewelData);

			QuestJewel.LocalNotificationJewel(jewelData.jewels.Count(i => (i.status == 2)));
		}

		// リクエスト
		virtual protected IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			// The three jewel request types make the same GetQuestBetStatus call and differ only
			// in how AnalysisJson handles the answer. QuestEnter unboxes param in the order built
			// by OnClickStartButton, so a mismatched type throws InvalidCastException.
			// AnalysisJson runs only when a result came back.
			RpcService rpc			= RpcService.Instance;
			RpcService.Response res	= rpc.ObtainResponse();
			switch (type)
			{
				case eRequestType.GetJewel:
					yield return rpc.CallWait(Quest.GetQuestBetStatus(), res);
					break;

				case eRequestType.GetJewelUpdate:
					yield return rpc.CallWait(Quest.GetQuestBetStatus(), res);
					break;

				case eRequestType.JewelBuyCheck:
					yield return rpc.CallWait(Quest.GetQuestBetStatus(), res);
					break;

				case eRequestType.QuestEnter:
					yield return rpc.CallWait(Quest.DailyEnter((long)param[0], (int)param[1], (bool)param[2], (int)param[3], (bool)param[4]), res);
					break;
			} 

			if(res.result != null){
				AnalysisJson(res.result, type);
			}
		}

		// Json解析
		virtual protected void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			// GetJewel replaces jewelData and runs the full panel setup. The update and buy-check
			// types merge into the existing jewelData, so an earlier GetJewel must already have
			// set it.
			switch (type)
			{
				case eRequestType.GetJewel:
					this.jewelData = new QuestJewel(jsonObj.dictionary);
					SetJewel ();
					break;

				case eRequestType.GetJewelUpdate:
					jewelData.UpdateJewel(jsonObj.dictionary);
					UpdateJewel();
					CheckJewelSkipButton();
					break;

				case eRequestType.JewelBuyCheck:
					jewelData.UpdateJewel(jsonObj.dictionary);
					UpdateJewel();

					// When the panel reports the maximum, a warning modal opens instead of the
					// purchase popup. The popup's close and decision handlers refresh the jewel
					// state.
					if (this.deckSelectJewel.GetJewelMaxFlag())
					{
						var con = new DeckSelectFullRecoveryWarningPopUp.Context();
						con.onClickConfirmEvent += this.OnFullRecoveryWarningConfirmClick;
						SingletonComponent<ViewService>.Instance.AddModalView(con);
					}
					else
					{
						var con = new BuyRubyPopUp.Context();
						con.onCloseEvent += this.clickCloseWindow;
						con.onDecisionEvent += this.OnDecisionClick;
						con.data = new QuestJewel(new JsonDictionary(null));
						SingletonComponent<ViewService>.Instance.AddView(con);
					}
					break;

				case eRequestType.QuestEnter:
					StartCoroutine(QuestEnter(jsonObj));
					break;
			}
		}

		// 出発
		IEnumerator QuestEnter(JsonObject json)
		{
			// A bare boolean response is treated as a failed enter and shows the week error
			// dialog; any other response is the quest data.
			var isJsonObj = (json.value is bool) ? false : true;

			if(!isJsonObj){
				//ベット不足の為エラー

				var weekErrorContext				= new DeckErrorWeekDialog.Context();
				weekErrorContext.onCloseEvent		+= this.OnWeekErrorConfirmClick;
				SingletonComponent<ViewService>.Instance.AddView(weekErrorContext);
			}else{

				RpcService rpc			= RpcService.Instance;
				RpcService.Response res	= rpc.ObtainResponse();
				yield return rpc.CallWait(Quest.GetQuestBetStatus(), res);

				if(res.result != null){
					// After a successful enter, bet status is fetched again and passed to the
					// local notification.
					QuestJewel.LocalNotificationJewel((int)(res.result.dictionary.GetValue("quest_bet_status", 0L) - 2L) / 10);
				}

				// 再生中の音声を止める(一番最初の敵のキャラ台詞だけ再生したいため)
				yield return SoundService.Instance.WaitFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01);
				SoundService.Instance.StopVoice(SoundService.AudioSourceChannel.VOICE_01);
				SoundService.Instance.Stop(); // 通常SEを止める

				// When battle_skip is set, the talk view is bypassed. QuestResultView gets the raw
				// response plus a QuestShared holding the title, type, deck index and story-skip
				// choice.
				var battleSkip = json.dictionary.GetValue("battle_skip", false);
				if (battleSkip)
				{
					// 自動戦闘処理
					var shared = new QuestShared();
					shared.QuestTitle = this.questData.questName;
					shared.QuestType = this.questData.questType;
					shared.SelectDeckIndex = this.deckSelectCommon.SelectDeckIndex;
					shared.Skip = skipStoryButton.IsSkip;

					// 遷移
					var sendData = new QuestResultView.Context();
					sendData.resultInfo = json;
					sendData.shared = shared;
					SingletonComponent<ViewService>.Instance.ChangeView(sendData);
					yield break;
				}
				// Otherwise QuestShared is built from the response itself and the view changes to
				// TalkView.
				TalkView.Context talkViewContext = new TalkView.Context(new QuestShared((JsonDictionary)json, skipStoryButton.IsSkip, deckSelectCommon.SelectDeckIndex) { QuestTitle = this.questData.questName, QuestType = this.questData.questType });
				SingletonComponent<ViewService>.Instance.ChangeView(talkViewContext);
			}
		}

		// 常時チェック
		virtual protected void CheckButton(){
			// Every readiness flag is rebuilt from scratch on each call, so this can be rerun
			// after any deck or jewel change.
			bool isError = false;
			bool isWarning = false;
			bool isSoul = false;
			bool isExpedition = false;
            bool IsOniwaban = false;
            bool isHosptal = false;
            bool isAssign = false;
			bool isLevelError = false;
			double level = 0;
			long totalLevel = 0;
			var deck = this.deckSelectCommon.SelectDeck;

			if (deck == null)
			{
				isWarning = true;
			}else if (deck.cards.Count <= 0){
				isWarning = true;
			}else{
				// A single pass over the cards. Any soul of zero or less sets isSoul; location 2
				// or 3 sets isAssign, 4 or 5 sets IsOniwaban, 6 sets isHosptal and 7 sets
				// isExpedition. Levels are summed along the way.
				deck.cards.ForEach((i) =>{
					// Soul値
					if(isSoul == false){
						var soul = i.soul;
						if(soul <= 0){
							isSoul = true;
						}
					}

					// 配置も含めてのエラー
					var isNow = i.location;
					if(isNow >= 2 && isNow <= 7) {
						switch (isNow) {
							case 2:
							case 3:
								isAssign = true;
								break;
							case 4:
							case 5:
                                IsOniwaban = true;
								break;
							case 6:
								isHosptal = true;
								break;
							case 7:
								isExpedition = true;
								break;
							default:
								break;
						}
					}

					totalLevel += i.level;
				});

				// The average level is floored: levels 10, 11 and 13 sum to 34, and 34 / 3 floors
				// to 11. A missing or empty deck keeps level 0.
				level = System.Math.Floor( (double)totalLevel / (double)deck.cards.Count );
			}

			this.deckInformation.SetAverageLevelText(this.questData, (int)level);
			// Exceeding targetLv only changes the message. It is not counted in isSetText, so the
			// start button stays enabled.
			isLevelError = this.questData.targetLv > 0 && level > this.questData.targetLv;

			if(this.skipBattleButton.gameObject.activeSelf){
				// Battle-skip condition 2 is set while the average level is below needDeckLv and
				// cleared otherwise.
				if(level < this.questData.needDeckLv){
					this.skipBattleButton.SetCondition(2);
				}else{
					this.skipBattleButton.UnSetCondition(2);
				}
			}

			// 必要ベットをチェック
            string text = string.Empty;
            bool isSetText = false;

			// Bets placed on the sortie jewels must reach needQuestBet. This check fills the
			// message first, so it has top priority.
			isError = this.deckSelectJewel.GetSetJewel(this.deckSelectJewel.RiseSortieRubys) >= this.questData.needQuestBet ? false : true;
			if (isError) {
					text = "紫玉がセットされていません！";
					isSetText = true;
				this.deckSelectJewel.SetNeedJewelWarningMessage (true);
			}else{
				this.deckSelectJewel.SetNeedJewelWarningMessage (false);
			}

			if (isExpedition) {
				if (isSetText == false) {
					text = "遠征中の部隊です！";
					isSetText = true;
				}
				// The expedition marker on the 3D view follows isExpedition even when a
				// higher-priority message was already chosen.
				this.deckSelect3D.SetExpedition (true);
			}else{
				this.deckSelect3D.SetExpedition (false);
			}

			// Each later check fills the message only if it is still empty, giving the order:
			// bets, expedition, empty deck, soul, hospital, assignment, oniwaban.
			if (isWarning && isSetText == false) {
					text = "部隊に誰も編成されていません！";
					isSetText = true;
			}

			if (isSoul && isSetText == false) {
					text = "魂が残っていない英傑が含まれています！";
					isSetText = true;
			}

			if (isHosptal && isSetText == false) {
					text = "廟室に入っている英傑が含まれています！";
					isSetText = true;
			}

			if (isAssign && isSetText == false) {
					text = "施設配属中の英傑が含まれています！";
					isSetText = true;
			}

            if (IsOniwaban && isSetText == false)
            {
                text = "お庭番配属中の英傑が含まれています！";
                isSetText = true;
            }

            var t = deckSelectCommon.WarningText;

            // Any message blocks starting and marks the panel icons unusable. The level message is
            // the only red text that leaves the start button active, and it turns the tooltip
            // tutorial on.
            if (isSetText) {
				t.color = Color.red;
				t.text = text;
				deckSelectCommon.TooltipShower.SetViewTutorial(false);
            } else if (isLevelError) {
				t.color = Color.red;
				text = "制限レベルを超えています！";
				t.text = text;
				deckSelectCommon.TooltipShower.SetViewTutorial(true);
			}
			else {
				t.color = Color.white;
				text = "出撃の準備ができています！";
				t.text = text;
				deckSelectCommon.TooltipShower.SetViewTutorial(false);
			}
			deckSelectCommon.StartButton.ChangeActive (!isSetText);
			deckSelectCommon.PanelIconManager.SetPanel(isSetText);
        }

		/// <summary>
		/// Acts only on a visible skip button whose CheckJewel returns false. It sets condition 1
		/// when the used jewels fall short of needBattleSkipBet and clears it otherwise.
		/// </summary>
		protected void CheckJewelSkipButton(){
			if(!skipBattleButton.gameObject.activeSelf){
				return;
			}
			if(skipBattleButton.CheckJewel()){
				return;
			}
			//紫玉枠
			if(this.deckSelectJewel.GetUseJewel() < questData.needBattleSkipBet){
				skipBattleButton.SetCondition(1);
			}else{
				skipBattleButton.UnSetCondition(1);
			}
		}

		/// <summary>
		/// An over-limit item box opens the item-limit dialog and stops here; an over-limit
		/// equipment box does the same with the equipment-limit dialog. The dialog's close event
		/// refetches jewel status. Otherwise the enter arguments are packed, the leader's voice is
		/// played with an id chosen by whether this is a retry, and the enter request is sent.
		/// </summary>
		virtual protected void OnClickStartButton()
		{
			var user = SingletonComponent<UserService>.Instance.status;

			if(user.isOverMaterialBox
				|| user.isOverSupplyBox
				|| user.isOverFurnitureBox
				|| user.isOverBoosterBox){
				var dialogContext = new DeckErrorDialog.Context();
				dialogContext.onCloseEvent		+= clickCloseWindow;
				dialogContext.dialogType		= DeckErrorDialog.eDialogType.LimitItem;
				SingletonComponent<ViewService>.Instance.AddView(dialogContext);
				return;
			}else if(user.isOverArmorBox
			         || user.isOverWeaponBox
			         || user.isOverAccessoryBox){
				var dialogContext = new DeckErrorDialog.Context();
				dialogContext.onCloseEvent		+= clickCloseWindow;
				dialogContext.dialogType		= DeckErrorDialog.eDialogType.LimitEquipment;
				SingletonComponent<ViewService>.Instance.AddView(dialogContext);
				return;
			}

			var questId         = long.Parse( questData.questId );
			var deckIndex   	= this.deckSelectCommon.SelectDeckIndex;
			var skip			= this.skipStoryButton.IsSkip;
			var jewelCount		= deckSelectJewel.GetSetJewel(deckSelectJewel.RiseSortieRubys); //ベットした数 
			var isBattleSkip	= skipBattleButton.IsSkip;

			questInfoList.Clear();
			questInfoList.Add(questId);
			questInfoList.Add(deckIndex);
			questInfoList.Add(skip);
			questInfoList.Add(jewelCount);
			questInfoList.Add(isBattleSkip);

			var leaderCard		= this.deckSelectCommon.SelectDeck.cards.Find(i => i.leader == true);
			// 音声再生
			SoundService.Instance.LoadAndPlay_Voice(leaderCard.cardId, context.isRetry ? 10100006L : 10090001L);

			StartCoroutine( CallRequest(eRequestType.QuestEnter, questInfoList));
		}

		/// <summary>
		/// Hands closing to context.onCloseEvent when it is set, and otherwise changes to QuestView
		/// with the saved selection memory. The view removes itself in both cases.
		/// </summary>
		protected void OnClickCloseButton()
		{
			if(context.onCloseEvent != null){
				context.onCloseEvent();
			}else{
				var con = new QuestView.Context();
                con.memory = selectMemory;
				SingletonComponent<ViewService>.Instance.ChangeView(con);
			}
			RemoveSelf();
		}

		/// <summary>
		/// Buying starts with a fresh bet status request; AnalysisJson then chooses between the
		/// warning modal and the purchase popup.
		/// </summary>
		private void OnBuyClick()
		{
			StartCoroutine(CallRequest(eRequestType.JewelBuyCheck));
		}

		protected void OnClickRuby()
		{
            CheckButton();
			CheckJewelSkipButton();
		}

		/// <summary>
		/// Takes the jewel data returned by the purchase popup, then refreshes the panel, the skip
		/// conditions and the retry bets. The start checks run last because they read the state set
		/// by the earlier steps.
		/// </summary>
		protected void OnDecisionClick(QuestJewel jewelData)
		{
			this.jewelData = jewelData;
			UpdateJewel();
			CheckJewelSkipButton();
			SetRetrySaveData();
			CheckButton();
		}

		/// <summary>
		/// Close handler for the purchase popup and the error dialogs; it refetches bet status.
		/// </summary>
		protected void clickCloseWindow()
		{
			StartCoroutine(CallRequest(eRequestType.GetJewelUpdate));
		}

		/// <summary>
		/// Selecting skip moves needBattleSkipBet jewels from the held slots onto the skip button;
		/// deselecting moves them back.
		/// </summary>
		private void OnBattleSkipClick(bool isSelect)
		{
			if (isSelect)
			{
				this.skipBattleButton.SetRuby();
				this.deckSelectJewel.RemoveHaveRubys(this.questData.needBattleSkipBet);
			}
			else
			{
				this.skipBattleButton.UnSetRuby();
				this.deckSelectJewel.AddHaveRubys(this.questData.needBattleSkipBet);
			}
		}

		protected void OnFullRecoveryWarningConfirmClick()
		{
		}

		/// <summary>
		/// Clears the saved week part, stage and window selection and returns to QuestView with a
		/// new context, so no selection memory is carried over.
		/// </summary>
		protected void OnWeekErrorConfirmClick()
		{
		    SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekPart", null);
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekStage", null);
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekWindow", 0);

            QuestView.Context context = new QuestView.Context();
            SingletonComponent<ViewService>.Instance.ChangeView(context); 
        }

	}
}
