/*
 * Builds one festival part button. A click opens the festival story selection for this part, and
 * its image comes either from an asset-bundle sprite or from a SwitchableImage texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class FestivalQuestIcon : MonoBehaviour
	{
		private Button button;
		public Button Button {get{return button == null ? button = GetComponent<Button>(): button;}}

		public void Initialize(JsonObject info, int partId, List<JsonObject> parts)
		{
			Button.OnClickAsObservable().Subscribe(_=>{
				// The part id is zero-padded to two digits, so 7 becomes "07" and 12 stays "12".
				SingletonComponent<ViewService>.Instance.ChangeView(new FestivalQuestSelectStoryView.Context(
					parts,
					partId < 10 ? "0" + partId.ToString() : partId.ToString(),
					parts.FindAll((JsonObject i) => {return((int)i["part_id"] == partId);}),
					false
				));
			});

			// Quest ids starting with "31" take a sprite chosen by part number; any other id is
			// passed whole to SwitchableImage.
			if (info["quest_id"].ToString().Substring(0,2) == "31") {
				Button.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetFestivalPartButtonIconPath(partId));
			}
			else {
				GetComponent<SwitchableImage>().ChangeTexture(info["quest_id"].ToString());
			}
		}
	}
}
