/*
 * Loads an external banner image and shows it as a sprite. A tap opens the gift URL, directly on
 * platforms where IsSP is true, and in a new browser window through injected JavaScript otherwise.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex {
	public class HomeBanner : EventBanner {

		public IEnumerator SetUp() {
			yield return SingletonComponent<AssetBundleService>.Instance.LoadExternalAsync(
				"banner/game/game_gift_12e81303.png",
				(Texture2D texture) => {
					if (texture != null) {
						// Point filtering and a centred pivot. A null texture leaves the image
						// unchanged.
						texture.filterMode = FilterMode.Point;
						this.image.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
						this.image.SetNativeSize();
					}
				}
			);
		}

		protected override void OnClickEventButton() {
			// Chooses how the URL is opened based on the General config's IsSP check.
			if (ConfigService.Instance.General.IsSP()) {
				Application.OpenURL(ConfigService.Instance.General.GameGiftUrl);
			} else {
				Application.ExternalEval(string.Format("window.open('{0}','_blank')", ConfigService.Instance.General.GameGiftUrl));
			}
		}
	}
}
