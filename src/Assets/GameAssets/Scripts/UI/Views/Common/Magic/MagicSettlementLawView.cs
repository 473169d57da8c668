using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class MagicSettlementLawView : ViewBase
	{
		public class Context : ViewContext
		{
		}

		[SerializeField]
		private GameObject scrollTarget;

		[SerializeField]
		private Text androidText;

		[SerializeField]
		private Text iOSText;

		[SerializeField]
		private Button closeButton;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// Shows the settlement-law text and hides the iOS text. The text height is set to its
			// preferred height, and the scroll content is resized to fit it.
			closeButton.OnClickAsObservable().Subscribe((UniRx.Unit _) => RemoveSelf());
			androidText.gameObject.SetActive(true);
			androidText.rectTransform.sizeDelta = new Vector2(androidText.rectTransform.sizeDelta.x, androidText.preferredHeight);
			// The content gets 48 units of extra height, so a preferred height of 600 gives 648.
			scrollTarget.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollTarget.GetComponent<RectTransform>().sizeDelta.x, androidText.preferredHeight + 48f);
			iOSText.gameObject.SetActive(false);
			yield break;
		}
	}
}
