/*
 * Quest list by card. The view takes every card quest from its context, fetches the card book from
 * the server, then binds eight fixed card buttons to entries "101" to "108" of the response. Each
 * button opens ScenarioCollectionSelectCardQuestView with that card's quests and the full list.
 * Three generation tabs receive the full quest list on click, the close button returns to
 * ScenarioCollectionView, and the first tab's visual is set only after all wiring is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class ScenarioCollectionCardQuestView : ViewBase 
	{
		public class Context : ViewContext 
		{
			/// <summary>
			/// Defaults to an empty list, which the parameterless constructor keeps; the other
			/// constructor stores whatever list it is given.
			/// </summary>
			public readonly List<JsonObject> cardQuests = new List<JsonObject>();

			public Context()
			{
			}
			public Context(List<JsonObject> cardQuests)
			{
				this.cardQuests = cardQuests;
			}
		}

		/// <summary>
		/// Each of these eight buttons is bound in SubscribeStream to one fixed key of the card
		/// book response, in declaration order from "101" to "108".
		/// </summary>
		[SerializeField] private Button yamatotakeru;
		[SerializeField] private Button syutendouji;
		[SerializeField] private Button momotarou;
		[SerializeField] private Button susanoo;
		[SerializeField] private Button ushiwakamaru;
		[SerializeField] private Button amaterasu;
		[SerializeField] private Button tukuyomi;
		[SerializeField] private Button jiraiya;

		[SerializeField] private ScenarioCollectionTab generation1Tab;
		[SerializeField] private ScenarioCollectionTab generation2Tab;
		[SerializeField] private ScenarioCollectionTab generation3Tab;

		[SerializeField] private Button closeButton;

		/// <summary>
		/// Assigned once in OnViewDidLoad and read by every click handler when it fires.
		/// </summary>
		private List<JsonObject> cardQuests;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			cardQuests = viewLoadEvent.GetContext<ScenarioCollectionCardQuestView.Context>().cardQuests;

			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.CardBook.GetCards(1), responce);
			//レスポンスが正常かいなか
			if(responce.result.IsPrimitive)
			{
				// A primitive result counts as failure: the error is shown and nothing is wired,
				// so no button or tab responds.
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "英傑情報の取得に失敗しました。");
				yield break;
			}

			//イベントの登録
			SubscribeStream(responce.result.dictionary);

			generation1Tab.ChangeVisual();
		}

		/// <summary>
		/// Expects the dictionary to hold keys "101" to "108", each with at least one entry; the
		/// first entry under each key is the card used for its button.
		/// </summary>
		private void SubscribeStream(JsonDictionary cards)
		{
			var cardsList = new JsonCollection();
			cardsList.Add(cards["101"][0]);
			cardsList.Add(cards["102"][0]);
			cardsList.Add(cards["103"][0]);
			cardsList.Add(cards["104"][0]);
			cardsList.Add(cards["105"][0]);
			cardsList.Add(cards["106"][0]);
			cardsList.Add(cards["107"][0]);
			cardsList.Add(cards["108"][0]);

			// A quest matches when three parts of its id equal the six characters from index 2 of
			// the card id: the character at index 1, then "1", then the four characters from index
			// 3. The character at index 2 of the quest id is ignored. For quest id "5210345" that
			// gives "2" + "1" + "0345" = "210345", which matches card id "10210345". The seven
			// handlers below repeat this with keys "102" to "108".
			yamatotakeru.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["101"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["101"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});
			syutendouji.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["102"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["102"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});
			momotarou.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["103"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["103"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});
			susanoo.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["104"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["104"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});
			ushiwakamaru.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["105"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["105"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});
			amaterasu.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["106"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["106"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});
			tukuyomi.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["107"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["107"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});
			jiraiya.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = cards["108"][0],
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,1) + "1" + i["quest_id"].ToString().Substring(3,4) == cards["108"][0]["card_id"].ToString().Substring(2,6));}),
					allQuests = cardQuests
				});
			});

			// Each tab gets the full quest list and does its own handling in OnClick.
			generation1Tab.Button.OnClickAsObservable().Subscribe(_=>{
				generation1Tab.OnClick(cardQuests);
			});
			generation2Tab.Button.OnClickAsObservable().Subscribe(_=>{
				generation2Tab.OnClick(cardQuests);
			});
			generation3Tab.Button.OnClickAsObservable().Subscribe(_=>{
				generation3Tab.OnClick(cardQuests);
			});

			closeButton.OnClickAsObservable().Subscribe(_=> {
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context());
			});
		}
	}
}
