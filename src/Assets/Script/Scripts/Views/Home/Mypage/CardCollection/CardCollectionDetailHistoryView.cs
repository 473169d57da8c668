/*
 * Lists a card's histories in a modal. Each entry of the context collection gets its own
 * CollectionHistory, which is added to the scroll pager with its scale reset to one. The close
 * button removes the view, and loading completes immediately.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class CardCollectionDetailHistoryView : ViewBase
	{
		public class Context : ViewContext
		{
			public JsonCollection histories;
		}

		[SerializeField] private ScrollPager scrollPager;
		[SerializeField] private CollectionHistory historyPrefab;
		[SerializeField] private Button closeButton;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			JsonCollection histories = viewLoadEvent.GetContext<Context>().histories;

			histories.ForEach(history =>
			{
				CollectionHistory c = Instantiate(historyPrefab);
				scrollPager.SetChild(c.gameObject);
				c.transform.localScale = Vector3.one;
				c.Initialize(history);
			});

			closeButton.OnClickAsObservable().Subscribe(_ =>
			{
				RemoveSelf();
			});
			yield break;
		}
	}
}
