/*
 * Lists festival parts. It waits for the QuestTitles asset bundle, then adds one FestivalQuestIcon
 * per distinct part_id in the context's parts, and wires the back button to
 * ScenarioCollectionView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	/// <summary>
	/// 一覧画面(特別シナリオ > パート一覧)
	/// </summary>
	public class FestivalQuestView : ViewBase 
	{
		public class Context : ViewContext 
		{
			public readonly List<JsonObject> parts;

			public Context()
			{
			}
			public Context(List<JsonObject> parts)
			{
				this.parts = parts;
			}
		}

		[SerializeField] private FestivalQuestIcon festivalPartIconPrefab;
		[SerializeField] private ScrollScenarioPager scrollPager;
		[SerializeField] private Button backButton;
		private FestivalQuestView.Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			AssetBundleService aseetService = SingletonComponent<AssetBundleService>.Instance;

			// The bundle load must finish before icons are built, because FestivalQuestIcon can
			// load its sprite through AssetBundleService during Initialize.
			using(var unifier = new CoroutineUnifier(SingletonComponent<AssetBundleService>.Instance)) {
				unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("QuestTitles"));
				yield return unifier.Wait();
			}


			var context = viewLoadEvent.GetContext<FestivalQuestView.Context>();

			List<string> partIdList = new List<string>();

			// part_id is compared as a string for de-duplication and cast to int for the icon.
			// Only the first entry of each part makes an icon, and that entry's quest id decides
			// the icon's image.
			context.parts.ForEach(i=>{
				if (partIdList.Contains((string)i["part_id"])) {
					return;
				}
				var instance = Instantiate(festivalPartIconPrefab);
				scrollPager.SetChild(instance.gameObject);
				instance.transform.localScale = Vector3.one;
				// Moving each icon to the front puts the parts in reverse list order.
				instance.transform.SetAsFirstSibling();
				instance.Initialize(i, (int)i["part_id"], context.parts);

				partIdList.Add((string)i["part_id"]);
			});

			backButton.OnClickAsObservable().Subscribe(_=> {
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context());
			});
		}
	}
}
