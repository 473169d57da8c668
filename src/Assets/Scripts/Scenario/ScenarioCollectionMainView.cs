/*
 * Main scenario part list. After the QuestTitles bundle loads, it adds a prologue button, then one
 * PartIcon per distinct part taken from characters 2-3 of each quest id, and wires the back button
 * to ScenarioCollectionView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	/// <summary>
	/// 一覧画面(パート一覧)
	/// </summary>
	public class ScenarioCollectionMainView : ViewBase 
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

		[SerializeField] private PartIcon partIconPrefab;
		[SerializeField] private ScrollScenarioPager scrollPager;
		[SerializeField] private Button backButton;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.GetContext<ScenarioCollectionMainView.Context>();
			var parts = context.parts;

			List<string> partIdList = new List<string>();

			//パートタイトルのアセットバンドル読み込み
			yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetBundleAsyncCoroutine("QuestTitles");

			// This first icon skips Initialize, so it keeps the prefab's sprite and only opens the
			// prologue in demo collection mode. Because each later icon is moved to the front, it
			// ends up last.
			var instance = Instantiate(partIconPrefab);
			scrollPager.SetChild(instance.gameObject);
			instance.transform.localScale = Vector3.one;
			instance.transform.SetAsFirstSibling();
			instance.Button.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new PrologueView.Context{
					isDemoCollection = true
				});
			});

			parts.ForEach(i=>{
				var partId = i["quest_id"].ToString().Substring(2,2);
				if (partIdList.Contains(partId)) {
					return;
				}
				instance = Instantiate(partIconPrefab);
				scrollPager.SetChild(instance.gameObject);
				instance.transform.localScale = Vector3.one;
				instance.transform.SetAsFirstSibling();
				instance.Initialize(partId, parts);
				partIdList.Add(partId);
			});

			backButton.OnClickAsObservable().Subscribe(_=> {
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context());
			});
		}
	}
}
