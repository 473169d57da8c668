/*
 * Quest list for one card. The description shows the card name, the main theme plays when
 * isFinished is set, and one CardQuestIcon is added per distinct quest id. The back button returns
 * to ScenarioCollectionCardQuestView with allQuests, and a separate coroutine asks the server to
 * clear the card's new flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	/// <summary>
	/// 一覧画面(パート > ストーリー)
	/// </summary>
	public class ScenarioCollectionSelectCardQuestView : ViewBase 
	{
		public class Context : ViewContext 
		{
			/// <summary>
			/// そのカードのカードデータ
			/// </summary>
			public JsonObject card;

			/// <summary>
			/// そのカードのカードクエストデータ
			/// </summary>
			public List<JsonObject> cardQuests;

			/// <summary>
			/// The complete quest list, handed to every icon and back to the card list view on
			/// return.
			/// </summary>
			public List<JsonObject> allQuests;

			public bool isFinished;
		}

		[SerializeField] private Text description;
		[SerializeField] private CardQuestIcon cardQuestIconPrefab;
		[SerializeField] private ScrollScenarioPager scrollPager;
		[SerializeField] private Button backButton;
		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<ScenarioCollectionSelectCardQuestView.Context>();

			description.text = context.card["card_name"].ToString() + "\nもう一度見たい話数を選択してください";

			if (context.isFinished) {
				SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme);
			}

			// Keyed by quest id, so a repeated quest id adds no second icon; the first entry wins.
			var cardQuestIconList = new Dictionary<string, CardQuestIcon>();

			context.cardQuests.ForEach(i=>{
				var questId = i["quest_id"].ToString();
				if (cardQuestIconList.ContainsKey(questId)) {
					return;
				}
				var instance = Instantiate(cardQuestIconPrefab);
				scrollPager.SetChild(instance.gameObject);
				instance.transform.localScale = Vector3.one;
				instance.transform.SetAsFirstSibling();
				instance.Initialize(i, context.card, context.cardQuests, context.allQuests);

				cardQuestIconList.Add(questId, instance);
			});

			backButton.OnClickAsObservable().Subscribe(_=> {
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionCardQuestView.Context(context.allQuests));
			});

			//未読を外す処理
			StartCoroutine(this.ResetNew(context.card));
			// The view finishes loading without waiting for ResetNew, whose response is not read.
			yield break;
		}

		/// <summary>
		/// 未読を外す
		/// </summary>
		private IEnumerator ResetNew(JsonObject card)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.CardBook.ResetNew((int)card["card_id"]),responce);
		}
	}
}
