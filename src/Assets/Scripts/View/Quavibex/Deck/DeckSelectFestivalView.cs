/*
 * Festival variant of the weekly deck picker: it overrides how requests are sent and parsed and
 * how the start button is validated, reusing the jewel, quest and deck state held by
 * DeckSelectWeekView. Jewel replies build or refresh jewelData, and a buy check either warns that
 * jewels are full or opens the purchase popup. A QuestEnter reply either shows an error dialog
 * that resets the saved festival selection, or schedules a notification, silences sound and
 * changes to the result view or the talk view depending on battle_skip. CheckButton also decides
 * whether the event badge shows for the selected deck.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
	public class DeckSelectFestivalView : DeckSelectWeekView
	{
		[SerializeField] private DeckSelectEventBadge eventBadge = null;
		
		/// <summary>
		/// GetJewel, GetJewelUpdate and JewelBuyCheck send the same bet-status call and differ only
		/// in how AnalysisJson uses the reply. For QuestEnter, param must hold five boxed values in
		/// the order long, int, bool, int, bool; unboxing a different type, such as an int where
		/// the long is expected, throws InvalidCastException.
		/// </summary>
		protected override IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();
			switch(type)
			{
				case eRequestType.GetDeckAll:
					yield return rpc.CallWait(Quavibex.Commands.Deck.GetAll(), response);
					break;
				case eRequestType.GetJewel:
					yield return rpc.CallWait(Quavibex.Commands.Quest.GetQuestBetStatus(), response);
					break;
				case eRequestType.GetJewelUpdate:
					yield return rpc.CallWait(Quavibex.Commands.Quest.GetQuestBetStatus(), response);
					break;
				case eRequestType.JewelBuyCheck:
					yield return rpc.CallWait(Quavibex.Commands.Quest.GetQuestBetStatus(), response);
					break;
				case eRequestType.QuestEnter:
					yield return rpc.CallWait(Quavibex.Commands.Quest.EventEnter((long)param[0], (int)param[1], (bool)param[2], (int)param[3], (bool)param[4]), response);
					break;
			}
			if(response.result != null)
			{
				AnalysisJson(response.result, type);
			}
		}
		
		/// <summary>
		/// GetJewelUpdate and JewelBuyCheck update jewelData in place, so they depend on a GetJewel
		/// reply having built it first. GetDeckAll has no case here, so its reply is dropped by
		/// this override.
		/// </summary>
		protected override void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch(type)
			{
				case eRequestType.GetJewel:
					jewelData = new QuestJewel(jsonObj.dictionary);
					SetJewel();
					break;
				case eRequestType.GetJewelUpdate:
					jewelData.UpdateJewel(jsonObj.dictionary);
					UpdateJewel();
					CheckJewelSkipButton();
					break;
				case eRequestType.JewelBuyCheck:
					jewelData.UpdateJewel(jsonObj.dictionary);
					UpdateJewel();
					// When the jewel count is at its maximum a modal warning is shown; otherwise
					// the purchase popup opens with a QuestJewel built from an empty dictionary.
					if(deckSelectJewel.GetJewelMaxFlag())
					{
						DeckSelectFullRecoveryWarningPopUp.Context fullRecoverylViewContext = new DeckSelectFullRecoveryWarningPopUp.Context();
						fullRecoverylViewContext.onClickConfirmEvent += OnFullRecoveryWarningConfirmClick;
						SingletonComponent<ViewService>.Instance.AddModalView(fullRecoverylViewContext);
					}
					else
					{
						BuyRubyPopUp.Context jewelBuyContext = new BuyRubyPopUp.Context();
						jewelBuyContext.onCloseEvent += clickCloseWindow;
						jewelBuyContext.onDecisionEvent += OnDecisionClick;
						jewelBuyContext.data = new QuestJewel(new JsonDictionary(null));
						SingletonComponent<ViewService>.Instance.AddView(jewelBuyContext);
					}
					break;
				case eRequestType.QuestEnter:
					StartCoroutine(QuestEnter(jsonObj));
					break;
			}
		}

		private IEnumerator QuestEnter(JsonObject json)
		{
			// A bare boolean reply means the quest could not be entered; any other value is
			// treated as the quest data.
			bool isJsonObj = (json.value is bool) ? false : true;

			if(!isJsonObj)
			{
				DeckErrorWeekDialog.Context weekErrorContext = new DeckErrorWeekDialog.Context();
				weekErrorContext.onCloseEvent += OnFestivalErrorConfirmClick;
				SingletonComponent<ViewService>.Instance.AddView(weekErrorContext);
			}
			else
			{
				RpcService rpc = SingletonComponent<RpcService>.Instance;
				RpcService.Response response = rpc.ObtainResponse();
				yield return rpc.CallWait(Quavibex.Commands.Quest.GetQuestBetStatus(), response);
				if(response.result != null)
				{
					// The status is cast to int before dividing, so integer division truncates: a
					// status of 25 gives (25 - 2) / 10 = 2, and a missing key gives (0 - 2) / 10 =
					// 0.
					QuestJewel.LocalNotificationJewel((int)(response.result.dictionary.GetValue("quest_bet_status", 0L) - 2L) / 10);
				}

				// Waits for the leader voice on channel VOICE_01 to finish, then stops it and the
				// other sound before the view changes.
				yield return SingletonComponent<SoundService>.Instance.WaitFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01);
				SingletonComponent<SoundService>.Instance.StopVoice(SoundService.AudioSourceChannel.VOICE_01);
				SingletonComponent<SoundService>.Instance.Stop(string.Empty, 1f);

				// With battle_skip set, the reply goes straight to the result view; otherwise the
				// talk view gets it wrapped in a QuestShared carrying the skip-story state and the
				// deck index.
				bool _battleSkip = json.dictionary.GetValue("battle_skip", false);
				if(_battleSkip)
				{
					QuestShared _sharedSkip = new QuestShared();

					_sharedSkip.QuestTitle = questData.questName;
					_sharedSkip.QuestType = questData.questType;
					_sharedSkip.SelectDeckIndex = deckSelectCommon.SelectDeckIndex;
					_sharedSkip.Skip = skipStoryButton.IsSkip;
					QuestResultView.Context _sendData = new QuestResultView.Context();

					_sendData.resultInfo = json;
					_sendData.shared = _sharedSkip;
					SingletonComponent<ViewService>.Instance.ChangeView(_sendData);
				}
				else
				{
					TalkView.Context talkViewContext = new TalkView.Context(new QuestShared(json, skipStoryButton.IsSkip, deckSelectCommon.SelectDeckIndex)
					{
						QuestTitle = questData.questName,
						QuestType = questData.questType
					});
					SingletonComponent<ViewService>.Instance.ChangeView(talkViewContext);
				}
			}
		}
		
		/// <summary>
		/// Collects flags over the selected deck, then shows one message by priority: missing jewel
		/// bet, card on location 7, missing or empty deck, no soul, location 6, locations 2 or 3,
		/// the challenge condition, and locations 4 or 5. The level cap is checked only when none
		/// of these apply; it paints the text red but, unlike them, leaves the start button
		/// enabled.
		/// </summary>
		protected override void CheckButton()
		{
			bool isJewel = false;
			bool isDeckZero = false;
			bool isSoul = false;
			bool isExpedition = false;
			bool isOniwaban = false;
			bool isHosptal = false;
			bool isAssign = false;
			bool isMaxLevel = false;
			bool isCondition = false;
			bool isCardId = false;
			double averageLevel = 0;
			long totalLevel = 0;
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
						// isCondition becomes true when a card's tribe, job rank or job id appears
						// in the challenge lists; once set, later cards skip these checks and the
						// card id check too.
						if(!isCondition)
						{
							if(questData.challengeConditions != null)
							{
								foreach(int t in questData.challengeConditions.tribeIds)
								{
									if(i.tribe == t)
									{
										isCondition = true;
										break;
									}
								}
								if(!isCondition)
								{
									foreach(int jr in questData.challengeConditions.jobRanks)
									{
										if(i.jobRank == jr)
										{
											isCondition = true;
											break;
										}
									}
								}
								if(!isCondition)
								{
									foreach (int j in questData.challengeConditions.jobIds)
									{
										if (i.jobId == j)
										{
											isCondition = true;
											break;
										}
									}
								}
								if(!isCardId)
								{
									// An empty cardIds list counts as a match for any card, and a
									// quest with no challenge conditions also sets isCardId.
									if (questData.challengeConditions.cardIds.Count == 0)
									{
										isCardId = true;
									}
									foreach(int c in questData.challengeConditions.cardIds)
									{
										if(i.cardId == c)
										{
											isCardId = true;
											break;
										}
									}
								}
							}
							else
							{
								isCardId = true;
							}
						}
						totalLevel += i.level;
					});
					// Floored average: levels 10 and 11 give 21 / 2 = 10.5, shown as 10. With no
					// cards the average stays 0.
					averageLevel = System.Math.Floor((double)totalLevel / (double)deckSlot.cards.Count);
				}
				// If no card matched, the condition flag is still raised when the deck has more
				// cards than troopsPersons, or when no card passed the card id check, which
				// includes a deck with no cards.
				if(!isCondition)
				{
					if(questData.challengeConditions != null)
					{
						if(deckSlot.cards.Count > questData.challengeConditions.troopsPersons)
						{
							isCondition = true;
						}
					}
					if(!isCardId)
					{
						isCondition = true;
					}
				}
			}
			deckInformation.SetAverageLevelText(questData, (int)averageLevel);
			// A targetLv of 0 or less means no cap; otherwise the cap counts as exceeded only when
			// the average is strictly above it.
			isMaxLevel = (questData.targetLv > 0 && averageLevel > questData.targetLv);

			// The skip-battle button's level condition follows needDeckLv only while that button
			// is active.
			if(skipBattleButton.gameObject.activeSelf)
			{
				if(averageLevel < questData.needDeckLv)
				{
					skipBattleButton.SetCondition(Quavibex.SkipBattleButton.Constants.ConditionLevel);
				}
				else
				{
					skipBattleButton.UnSetCondition(Quavibex.SkipBattleButton.Constants.ConditionLevel);
				}
			}

			string warningText = string.Empty;
			bool isWarning = false;
			// The bet set at the current rise level must reach needQuestBet, or the jewel warning
			// takes priority over every other message.
			isJewel = (deckSelectJewel.GetSetJewel(deckSelectJewel.RiseSortieRubys) < questData.needQuestBet);
			if(isJewel)
			{
				warningText = "紫玉がセットされていません！";
				isWarning = true;
				deckSelectJewel.SetNeedJewelWarningMessage(true);
			}
			else
			{
				deckSelectJewel.SetNeedJewelWarningMessage(false);
			}
			if(isExpedition)
			{
				if(!isWarning)
				{
					warningText = "遠征中の部隊です！";
					isWarning = true;
				}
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
			if(isCondition && !isWarning)
			{
				warningText = "出撃条件を満たしていません！";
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
				deckSelectCommon.TooltipShower.SetViewTutorial(false);
			}
			else
			{
				if (isMaxLevel)
				{
					warning.color = Color.red;
					warningText = "制限レベルを超えています！";
					warning.text = warningText;
					deckSelectCommon.TooltipShower.SetViewTutorial(true);
				}
				else
				{
					warning.color = Color.white;
					warningText = "出撃の準備ができています！";
					warning.text = warningText;
					deckSelectCommon.TooltipShower.SetViewTutorial(false);
				}
			}
			deckSelectCommon.StartButton.ChangeActive(!isWarning);
			deckSelectCommon.PanelIconManager.SetPanel(isWarning);

			bool isEvent = false;
			if(deckSlot != null)
			{
				// The badge shows if Setup accepts any of the deck's event equipment ids for this
				// quest's part; the loop stops at the first accepted id. A null deck hides it.
				for(int i = 0; i < deckSlot.eventEquipmentActivateIds.Count; i++)
				{
					isEvent = eventBadge.Setup(deckSlot.eventEquipmentActivateIds[i].eventId, questData.partId);
					
					if(isEvent)
					{
						break;
					}
				}
			}
			eventBadge.gameObject.SetActive(isEvent);
		}
		
		protected void OnFestivalErrorConfirmClick()
		{
			// Clears the saved festival part, stage and window selection before opening the quest
			// view.
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalPart", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", 0);
			
			QuestView.Context questContext = new QuestView.Context();
			SingletonComponent<ViewService>.Instance.ChangeView(questContext);
		}
	}
}
