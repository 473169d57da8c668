/*
 * Drives the deck picker shown before sending a deck on an expedition. OnViewDidLoad reads the
 * Context, picks the starting deck index and hands three callbacks to DeckSelectCommon. Each deck
 * change rebuilds the card list, re-checks the start button and asks the server for an estimate;
 * the reply refreshes the expected success rate and runs the check again. Pressing start first
 * screens the user's storage limits, then plays the leader's voice and sends the Depart request.
 * Its reply waits for that voice, updates QuestExpedition, closes the view and reports to the
 * caller through the Context delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
	public class DeckSelectExpeditionView : ViewBase
	{
		[SerializeField] private DeckSelectCommon deckSelectCommon = null;
		[SerializeField] private DeckSelect3D deckSelect3D = null;
		[SerializeField] private DeckSelectCardList deckSelectCardList = null;
		[SerializeField] private DeckInformation deckInformation = null;
		[SerializeField] private DeckSelectExpeditionInfo deckExpedition = null;
		
		[SerializeField] private Sprite expeditionOnSprite = null;
		[SerializeField] private Sprite expeditionOffSprite = null;
		[SerializeField] private Sprite returnOnSprite = null;
		[SerializeField] private Sprite returnOffSprite = null;

		private ExpeditionModel expedition = null;
		private QuestExpedition questExpedition = null;
		private ExpeditionFinish expeditionFinish = null;
		private Probability probability = null;
		private Context context = null;
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			expedition = context.expedition;
			questExpedition = context.questExpedition;
			expeditionFinish = context.expeditionFinish;
			int deckIndex = 0;
			// A fresh visit restores the tab saved under the select key; a retry reuses the deck
			// from the finished expedition, or deck 0 when there is none.
			if(!context.isRetry)
			{
				deckIndex = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyDeckSelectTab");
			}
			else
			{
				deckIndex = expeditionFinish != null ? expeditionFinish.deckIndex : 0;
			}
			// The expedition id is a numeric string: it is parsed as int here for the title icon
			// and as long in every server call, so a non-numeric id throws FormatException. The
			// third callback runs on every deck change.
			yield return deckSelectCommon.SetupCoroutine(
				SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetExpeditionTitleIconPath(int.Parse(expedition.expeditionId)), BundleCacheLevel.MIN, false),
				deckIndex,
				context.isRetry,
				() =>{ OnClickCloseButton(); },
				() =>{ OnClickStartButton(); },
				(int index) =>
				{
					SetCards(index);
					CheckButton();
				}, false);

			deckSelectCommon.TooltipShower.SetViewTutorial(false);
		}

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			deckSelectCommon.SetDeckButton();

			SingletonComponent<SoundService>.Instance.Play(BgmKeys.Map);

			// Lets the opener act once the view has been added; a null delegate is skipped.
			if(context.endViewDidLoad != null)
			{
				context.endViewDidLoad();
			}
		}
		
		public delegate void EndViewDidLoad();
		public delegate void OnCloseEvent(ExpeditionModel expedition);
		public delegate void OnStartEvent(
			QuestExpedition questExpedition);

		/// <summary>
		/// Filled by whoever opens the view: expedition must be set, since its id is parsed during
		/// loading and in every request, while expeditionFinish is read only when isRetry is true.
		/// </summary>
		public class Context : ViewContext
		{
			public EndViewDidLoad endViewDidLoad = null;
			public OnCloseEvent onCloseEvent = null;
			public OnStartEvent onStartEvent = null;
			public ExpeditionModel expedition = null;
			public QuestExpedition questExpedition = null;
			public bool isRetry = false;
			public ExpeditionFinish expeditionFinish = null;
		}

		private enum eRequestType
		{
			Estimate,
			Depart
		}

		/// <summary>
		/// Server estimate for the chosen deck. A null dictionary leaves every field 0; a
		/// dictionary with missing keys gives probability 1 and the other two fields 0.
		/// </summary>
		public class Probability
		{
			public int probability;
			public int jobCheck;
			public int totalLevel;

			public Probability(JsonDictionary raw)
			{
				if(raw == null) return;
				probability = (int)raw.GetValue("probability", 1L);
				jobCheck = (int)raw.GetValue("job_check", 0L);
				totalLevel = (int)raw.GetValue("total_level", 0L);
			}
		}

		/// <summary>
		/// Runs on each deck change: the card list is rebuilt for the new deck and the estimate
		/// request starts as a coroutine, so its result lands on a later frame, after the caller's
		/// CheckButton has already run once.
		/// </summary>
		private void SetCards(int index)
		{
			deckSelectCardList.DestroyCard();
			deckSelectCardList.Setup(deckSelectCommon.SelectDeck);
			
			if(expedition != null)
			{
				deckExpedition.Setup(expedition);
			}
			RequestExpeditionData();
		}
		
		private void RequestExpeditionData()
		{
			StartCoroutine(CallRequest(eRequestType.Estimate));
		}
		
		/// <summary>
		/// Both request kinds send the expedition id and the selected deck's index; Depart also
		/// sends the expedition's needMoney. When the response has no result nothing is parsed, so
		/// the estimate text and the button state stay as they were.
		/// </summary>
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();
			switch(type)
			{
				case eRequestType.Estimate:
					yield return rpc.CallWait(Quavibex.Commands.Expedition.EstimateProbability(long.Parse(expedition.expeditionId), deckSelectCommon.SelectDeck.deckIndex), response);
					break;
				case eRequestType.Depart:
					yield return rpc.CallWait(Quavibex.Commands.Expedition.Depart(long.Parse(expedition.expeditionId), deckSelectCommon.SelectDeck.deckIndex, expedition.needMoney), response);
					break;
			}
			if(response.result != null)
			{
				AnalysisJson(response.result, type);
			}
		}

		/// <summary>
		/// An Estimate reply stores the new Probability, shows its rate and total level, and
		/// re-runs CheckButton; a Depart reply starts the departure coroutine.
		/// </summary>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch(type)
			{
				case eRequestType.Estimate:
					probability = new Probability(jsonObj.dictionary);
					deckExpedition.SetExpect(probability.probability);
					deckInformation.SetTotalLevelText(probability);
					CheckButton();
					break;
				case eRequestType.Depart:
					StartCoroutine(Depart(jsonObj));
					break;
			}
		}

		/// <summary>
		/// Waits for the leader voice started in OnClickStartButton to end before leaving the view.
		/// If onStartEvent is null the coroutine stops there, so the local expedition notifications
		/// are scheduled only when a start handler exists.
		/// </summary>
		private IEnumerator Depart(JsonObject json)
		{
			yield return SingletonComponent<SoundService>.Instance.WaitFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01);

			questExpedition.UpdateStatusList(json.collection);
			RemoveSelf();
			if(context.onStartEvent == null) { yield break; }
			context.onStartEvent(questExpedition);
			
			QuestExpedition.LocalNotificationExpeditions(questExpedition.status);
		}
		
		/// <summary>
		/// Scans the selected deck once, then picks a single message by priority: short money
		/// first, then a card on location 7, a missing or empty deck, a card with soul at or below
		/// 0, then locations 6, 2 or 3, and 4 or 5 in that order. Each later check is skipped once
		/// isWarning is set. Any warning paints the text red and disables the start button.
		/// </summary>
		private void CheckButton()
		{
			bool isOverMax = !deckExpedition.IsMoney;
			bool isDeckZero = false;
			bool isSoul = false;
			bool isExpedition = false;
			bool isOniwaban = false;
			bool isHosptal = false;
			bool isAssign = false;
			Quavibex.Models.Deck deckSlot = deckSelectCommon.SelectDeck;
			if(deckSlot == null)
			{
				isDeckZero = true;
			}
			else
			{
				if(deckSlot.cards.Count <= 0)
				{
					isDeckZero = true;
				}
				else
				{
					// Flags are only ever set, never cleared, so one matching card is enough; a
					// card whose location is none of 2 to 7 adds nothing.
					deckSlot.cards.ForEach((i) =>
					{
						if(!isSoul && i.soul <= 0)
						{
							isSoul = true;
						}
						switch(i.location)
						{
							case 2:
							case 3:
								isAssign = true;
								break;
							case 4:
							case 5:
								isOniwaban = true;
								break;
							case 6:
								isHosptal = true;
								break;
							case 7:
								isExpedition = true;
								break;
						}
					});
				}
			}

			string warningText = string.Empty;
			bool isWarning = false;
			if(isOverMax)
			{
				warningText = "遠征必要界貨が不足しています！";
				isWarning = true;
			}
			if(isExpedition)
			{
				if(!isWarning)
				{
					warningText = "他の遠征に出撃中です！";
					isWarning = true;
				}
				// The 3D deck marker follows the expedition flag even when the money warning
				// already holds the text.
				deckSelect3D.SetExpedition(true);
			}
			else
			{
				deckSelect3D.SetExpedition(false);
			}
			
			if(isDeckZero && !isWarning)
			{
				warningText = "部隊に誰も編成されていません！";
				isWarning = true;
			}

			if(isSoul && !isWarning)
			{
				warningText = "魂が残っていない英傑が含まれています！";
				isWarning = true;
			}

			if(isHosptal && !isWarning)
			{
				warningText = "廟室に入っている英傑が含まれています！";
				isWarning = true;
			}

			if(isAssign && !isWarning)
			{
				warningText = "施設配属中の英傑が含まれています！";
				isWarning = true;
			}

			if(isOniwaban && !isWarning)
			{
				warningText = "お庭番配属中の英傑が含まれています！";
				isWarning = true;
			}

			Text warning = deckSelectCommon.WarningText;
			if(isWarning)
			{
				warning.color = Color.red;
				warning.text = warningText;
			}
			else
			{
				warning.color = Color.white;
				warningText = "出撃の準備ができています！";
				warning.text = warningText;
			}
			deckSelectCommon.StartButton.ChangeActive(!isWarning);
			deckSelectCommon.PanelIconManager.SetPanel(isWarning);
		}

		private void OnClickStartButton()
		{
			UserStatus status = SingletonComponent<UserService>.Instance.status;
			// Any full storage box stops the departure and opens an error dialog instead; item
			// boxes are checked before equipment boxes, so a user over both sees only the item
			// dialog.
			if(status.isOverMaterialBox || status.isOverSupplyBox || status.isOverFurnitureBox || status.isOverBoosterBox)
			{
				DeckErrorDialog.Context warningViewContext = new DeckErrorDialog.Context();
				warningViewContext.onCloseEvent += OnErrorCloseClick;
				warningViewContext.dialogType = DeckErrorDialog.eDialogType.LimitItem;
				SingletonComponent<ViewService>.Instance.AddView(warningViewContext);
				return;
			}
			if(status.isOverArmorBox || status.isOverWeaponBox || status.isOverAccessoryBox)
			{
				DeckErrorDialog.Context warningViewContext = new DeckErrorDialog.Context();
				warningViewContext.onCloseEvent += OnErrorCloseClick;
				warningViewContext.dialogType = DeckErrorDialog.eDialogType.LimitEquipment;
				SingletonComponent<ViewService>.Instance.AddView(warningViewContext);
				return;
			}
			Quavibex.Models.Deck deck = deckSelectCommon.SelectDeck;
			// Takes the first card whose leader flag is true; its id picks the voice that Depart
			// later waits on.
			Card leaderCard = deck.cards.Find(i =>
			{
				bool leader = true;

				return i.leader == leader;
			});

			SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(leaderCard.cardId, 10230001L);
			StartCoroutine(CallRequest(eRequestType.Depart));
		}
		
		private void OnClickCloseButton()
		{
			// The view is removed before the close handler runs, and the handler receives the
			// expedition the view was opened with.
			RemoveSelf();
			if(context.onCloseEvent == null) { return; }
			context.onCloseEvent(expedition);
		}
		
		private void OnJewelMaxJewelWarningConfirmClick()
		{
			return;
		}

		private void OnFullRecoveryWarningConfirmClick()
		{
			return;
		}

		private void OnErrorCloseClick()
		{
			return;
		}
	}
}
