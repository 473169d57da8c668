/*
 * Modal showing one card's character with the expression passed from the detail view.
 * ShowCharacterAsync is started without being waited on, so loading completes at once. The close
 * and zoom buttons both remove the modal.
 */
using System.Collections;
using UniRx;
using UnityEngine.UI;
using UnityEngine;

namespace Quavibex
{
    public class CardCollectionDetailZoomView : ViewBase
	{
		public class Context : ViewContext
		{
			public long cardId;
			public string expression;
		}

		[SerializeField] private UICharacter uiCharacter;
		[SerializeField] private Material material;
		[SerializeField] private Button closeButton;
		[SerializeField] private Button zoomButton;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			long cardId = viewLoadEvent.GetContext<Context>().cardId;
			string expression = viewLoadEvent.GetContext<Context>().expression;
			uiCharacter.ShowCharacterAsync(cardId, expression);

			closeButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());
			zoomButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());

			yield break;
		}
    }
}
