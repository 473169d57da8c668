/*
 * Part button for the main scenario collection. Its sprite comes from the asset bundle by part
 * number, a click opens ScenarioCollectionSelectChapterView with that part's stories, and pointer
 * hover toggles a highlight image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	public class PartIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private Button button;
		public Button Button {get{return button == null ? button = GetComponent<Button>(): button;}}

		[SerializeField] private Image mouseOnImage;

		public void Initialize(string partId, List<JsonObject> parts)
		{
			Button.OnClickAsObservable().Subscribe(_=>{
				// A story belongs to the part when characters 2-3 of its quest id equal partId;
				// for example, quest id "100512" gives "05".
				var partStories = parts.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(2,2) == partId);});
				var context = new ScenarioCollectionSelectChapterView.Context(
					parts,
					partId,
					partStories
				);
				SingletonComponent<ViewService>.Instance.ChangeView(context);
			});

			// partId must be numeric; "05" parses to 5.
			var card = ImageHelper.GetPartButtonIconPath(int.Parse(partId));
			var path = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(card);
			GetComponent<Image>().sprite = path;
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			mouseOnImage.gameObject.SetActive(true);
		}
		public void OnPointerExit (PointerEventData eventData) 
		{
			mouseOnImage.gameObject.SetActive(false);
		}
	}
}
