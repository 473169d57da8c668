/*
 * Shows the stories of one festival part. It fetches the part title from the server and writes it
 * into the description, then adds one FestivalStoryIcon per story to the pager. The back button
 * returns to FestivalQuestView with the same parts list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	/// <summary>
	/// 一覧画面(特別シナリオ > ストーリー)
	/// </summary>
	public class FestivalQuestSelectStoryView : ViewBase 
	{
		/// <summary>
		/// Everything FestivalStoryIcon forwards on click comes from here, and parts is handed back
		/// when returning to the part list.
		/// </summary>
		public class Context : ViewContext 
		{
			public readonly List<JsonObject> parts;
			public readonly string partId;

			public readonly List<JsonObject> stories;
			public readonly bool isFinished;

			public Context()
			{
			}
			public Context(List<JsonObject> parts, string partId, List<JsonObject> stories, bool isFinished)
			{
				this.parts = parts;
				this.partId = partId;

				this.stories = stories;
				this.isFinished = isFinished;
			}
		}

		[SerializeField] private Text description;
		[SerializeField] private FestivalStoryIcon festivalStoryIconPrefab;
		[SerializeField] private ScrollScenarioPager scrollPager;
		[SerializeField] private Button backButton;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.GetContext<FestivalQuestSelectStoryView.Context>();

			// Stories must hold at least one entry. If the first quest id starts with "38", the
			// four characters after that prefix become the part id; otherwise the context's part
			// id is used.
			var partId = context.stories[0]["quest_id"].ToString().Substring(0,2) == "38" ? context.stories[0]["quest_id"].ToString().Substring(2,4) : context.partId;

			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.ScenarioCollection.GetMainQuestTitle(partId,3),responce);
			//レスポンスが正常かいなか
			if(responce.result.IsPrimitive || responce.result.collection.Count == 0)
			{
				// On failure the coroutine stops before any icon is built or the back button is
				// wired.
				SingletonComponent<ErrorService>.Instance.ShowError(-1,"一覧の取得に失敗しました");
				yield break;
			}
			var partName = responce.result.collection[0]["part_name"];

			if (context.isFinished) {
				SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme);
			}
			description.text = string.Format("{0}\nもう一度見たい話数を選択してください", partName);

			context.stories.ForEach(i=>{
				var instance = Instantiate(festivalStoryIconPrefab);
				scrollPager.SetChild(instance.gameObject);
				instance.transform.localScale = Vector3.one;
				// Each new icon is moved to the front, so the pager lists stories in reverse order
				// of the list.
				instance.transform.SetAsFirstSibling();
				instance.Initialize(context, i["quest_id"].ToString(), i["quest_name"].ToString());
			});

			backButton.OnClickAsObservable().Subscribe(_=> {
				SingletonComponent<ViewService>.Instance.ChangeView(new FestivalQuestView.Context(context.parts));
			});
		}
	}
}
