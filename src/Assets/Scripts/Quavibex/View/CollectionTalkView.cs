/*
 * Plays one collection scenario inside a TalkView and then returns to the screen it came from. On
 * load it sets TalkView's static mode flags, picks an end callback from the context type, then
 * adds a TalkView whose ready callback starts InnerPlay. InnerPlay fetches the script for questId,
 * hooks up next-command forwarding and the end callback, then loads and plays the script. When the
 * scenario ends, the chosen callback resets TalkView's statics and changes to the matching select
 * view, rebuilding its context from the fields this context carried.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Development
{
	public class CollectionTalkView : ViewBase
	{
		public enum CollectionType
		{
			CardLove, //!< 英傑愛
			ScenarioCollectionMain, //!< シナリオ図鑑 本編
			ScenarioCollectionCardQuest, //!< シナリオ図鑑 英傑クエスト
			ScenarioCollectionCouplingQuest, //!< シナリオ図鑑 カップリングクエスト
			ScenarioCollectionFestival, //!< シナリオ図鑑 祭りクエスト
		}

		public class Context : ViewContext
		{
			public List<JsonObject> parts;
			public List<JsonObject> chapters;
			public JsonObject card;
			public JsonObject partnerId;
			public JsonCollection cards;
			public string questId;
			public string partId;
			public string chapterId;
			public string chapterName;
			/// <summary>
			/// The enum default is CardLove, so a Context whose type is never set plays as a
			/// card-love scenario.
			/// </summary>
			public CollectionType type;
			public List<JsonObject> stories;
		}

		private Context context;

		private System.Action endCallback;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			this.context = viewLoadEvent.GetContext<Context>();

			// 初回起動のみ呼び出し
			SetEndCallback();

			//（閉じるボタンで閉じる＋シナリオ終了時に閉じる）
			SingletonComponent<ViewService>.Instance.AddView(new TalkView.Context(() =>
			{
				StartCoroutine(InnerPlay());
			}));

			yield break;
		}

		/** シナリオを取得し再生します. */
		private IEnumerator InnerPlay()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			// 英傑愛シナリオ
			if (context.type == CollectionType.CardLove)
			{
				// Card-love scenarios come from the coupling quest command; every other type uses
				// the scenario collection command.
				yield return rpc.CallWait(Commands.CouplingQuest.MainEnter(context.questId), response);
			}
			// シナリオ図鑑
			else
			{
				yield return rpc.CallWait(Commands.ScenarioCollection.MainEnter(context.questId), response);
			}

			// On failure the error is shown and the added TalkView is left without scripts.
			if (response.result.IsPrimitive)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "シナリオが取得できませんでした");
				yield break;
			}

			var scripts = response.result.collection;

			var view = SingletonComponent<ViewService>.Instance.GetView<TalkView>();
			// The end callback is handed over before loading, so it is in place before Play
			// starts.
			view.OnNextCommandEvent += OnNextCommand;
			view.endCallback = this.endCallback;
			yield return view.LoadScripts(scripts);
			view.Play();
		}

		private void OnNextCommand(int routeNum, string jumpId)
		{
			SingletonComponent<DevelopmentService>.Instance.ExternalCall("onNextCommand", routeNum, jumpId);
		}

		private void SetEndCallback()
		{
			// Each type is checked in turn and exactly one matches, leaving endCallback null only
			// for a value outside the enum. Card love sets only the coupling flag, coupling-quest
			// sets both flags, and the rest set only the collection flag.
			if (this.context.type == CollectionType.CardLove)
			{
				TalkView.isChecker = false;
				TalkView.isCouplingQuest = true;
				TalkView.isCollection = false;
				this.endCallback = EndCallbackForCardLove;
			}
			if (context.type == CollectionType.ScenarioCollectionMain)
			{
				TalkView.isChecker = false;
				TalkView.isCouplingQuest = false;
				TalkView.isCollection = true;
				this.endCallback = EndCallbackForScenarioCollectionMain;
			}
			if (context.type == CollectionType.ScenarioCollectionCardQuest)
			{
				TalkView.isChecker = false;
				TalkView.isCouplingQuest = false;
				TalkView.isCollection = true;
				this.endCallback = EndCallbackForScenarioCollectionCardQuest;
			}
			if (context.type == CollectionType.ScenarioCollectionCouplingQuest)
			{
				TalkView.isChecker = false;
				TalkView.isCouplingQuest = true;
				TalkView.isCollection = true;
				this.endCallback = EndCallbackForScenarioCollectionCouplingQuest;
			}
			if (context.type == CollectionType.ScenarioCollectionFestival)
			{
				TalkView.isChecker = false;
				TalkView.isCouplingQuest = false;
				TalkView.isCollection = true;
				this.endCallback = EndCallbackForScenarioCollectionFestivalQuest;
			}
		}

		//英傑愛の終了コールバック
		public void EndCallbackForCardLove()
		{
			// isGiveUp is read before ResetStaticParam so the give-up or finish call uses the
			// value from the scenario just played.
			bool isGiveUp = TalkView.isGiveUp;
			TalkView.ResetStaticParam();
			var rpc = SingletonComponent<RpcService>.Instance;
			if (isGiveUp)
			{
				// Sent with Call rather than CallWait, so the view change below does not wait for
				// the reply.
				rpc.Call(Commands.CouplingQuest.GiveUp());
			}
			else
			{
				rpc.Call(Commands.CouplingQuest.Finish());
			}

			// Passing cards back makes CardLoveView skip its server fetch and reopen the detail
			// modal for this card and partner.
			CardLoveView.Context sendData = new CardLoveView.Context();
			sendData.card = context.card;
			sendData.partnerId = context.partnerId;
			sendData.cards = context.cards;

			SingletonComponent<ViewService>.Instance.ChangeView(sendData);
		}

		//シナリオ図鑑 本編の終了コールバック
		public void EndCallbackForScenarioCollectionMain()
		{
			TalkView.ResetStaticParam();
			// Passes true as the last argument, where ChapterIcon passes false.
			ScenarioCollectionSelectStoryView.Context sendData = new ScenarioCollectionSelectStoryView.Context(context.parts, context.partId, context.chapters, context.chapterId, context.chapterName, context.stories, true);
			SingletonComponent<ViewService>.Instance.ChangeView(sendData);
		}

		//シナリオ図鑑 英傑クエストの終了コールバック
		public void EndCallbackForScenarioCollectionCardQuest()
		{
			TalkView.ResetStaticParam();
			ScenarioCollectionSelectCardQuestView.Context sendData = new ScenarioCollectionSelectCardQuestView.Context();
			sendData.card = context.card;
			sendData.cardQuests = context.stories;
			sendData.allQuests = context.parts;
			sendData.isFinished = true;
			SingletonComponent<ViewService>.Instance.ChangeView(sendData);
		}

		//シナリオ図鑑 カップリングクエストの終了コールバック
		public void EndCallbackForScenarioCollectionCouplingQuest()
		{
			TalkView.ResetStaticParam();
			ScenarioCollectionSelectCouplingQuestView.Context sendData = new ScenarioCollectionSelectCouplingQuestView.Context();
			sendData.card = context.card;
			sendData.couplingQuests = context.stories;
			sendData.isFinished = true;
			SingletonComponent<ViewService>.Instance.ChangeView(sendData);
		}

		//シナリオ図鑑 祭りクエストの終了コールバック
		public void EndCallbackForScenarioCollectionFestivalQuest()
		{
			TalkView.ResetStaticParam();
			SingletonComponent<ViewService>.Instance.ChangeView(new FestivalQuestSelectStoryView.Context(context.parts, context.partId, context.stories, true));
		}
	}
}
