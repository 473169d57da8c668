/*
 * Displays one event banner and opens the view it names when clicked. SetInfo stores the banner
 * record first, so clicks use its settings even if no image loads. If the record has an image
 * hash, SetInfo then loads an external texture into the banner image and may add a badge. A click
 * opens either the quest view, with a tab and selection read from the record's arguments, or
 * another view as a modal or a full change. Hovering tints the banner through this instance's own
 * copy of the material.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
	public class EventBanner : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
	{
		[SerializeField]
		private Button button;

		[SerializeField]
		protected Image image;

		[SerializeField]
		private Material material;

		[SerializeField]
		private Image badgeImage;

		[SerializeField]
		private Sprite fuyunohinoyakusokuSprite;

		private UserStatus.EventBanner bannerInfo;
		private int bannerIndex;

		// Use this for initialization
		private void Start()
		{
			// The material is copied so that setting "_Additive" on hover changes only this
			// banner, not every image that shares the asset.
			image.material = GameObject.Instantiate<Material>(material);

			button.OnClickAsObservable().Subscribe(_ =>
			{
				OnClickEventButton();
			});
		}

		public void SetIndex(int bannerIndex)
		{
			this.bannerIndex = bannerIndex;
		}

		public int GetIndex()
		{
	        return this.bannerIndex;
		}

		public IEnumerator SetInfo( UserStatus.EventBanner bannerInfo )
		{
			this.bannerInfo = bannerInfo;

			// With no image hash the record is still stored, so clicks work, but the image keeps
			// whatever sprite it already had.
			if( string.IsNullOrEmpty( bannerInfo.imgHash ) ) yield break;

			 yield return AssetBundleService.Instance.LoadExternalAsync(bannerInfo.imgHash,
				(Texture2D texture) =>
				{
					if (texture != null)
					{
						texture.filterMode = FilterMode.Point;
						image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
						image.SetNativeSize();

						// Only a generalId1 of 1 gets a badge, placed at local position (65, 36);
						// any other value leaves the badge as it was.
						switch (this.bannerInfo.generalId1)
						{
							case 1:
								badgeImage.color = UnityEngine.Color.white;
								badgeImage.sprite = fuyunohinoyakusokuSprite;
								badgeImage.SetNativeSize();
								badgeImage.transform.localPosition = new Vector3(65, 36, 0);
								break;
							default:
								break;
						}
					}
				});
	    }

		protected virtual void OnClickEventButton()
		{
			if (!bannerInfo.clickable) return;

			if( bannerInfo.viewName == "QuestView" )
			{
	            var selectMemory = new QuestView.SelectMemory();

	            if (bannerInfo.args != null)
				{
					selectMemory.questId = null;
					// A missing "tab_id" or "select_id_type" falls back to 0 and a missing
					// "part_id" to null, while questId is always cleared. Without args, the memory
					// keeps its constructor defaults.
					selectMemory.tabId = (int)bannerInfo.args.GetValue("tab_id", 0L);
					selectMemory.selectIdType = (int)bannerInfo.args.GetValue("select_id_type", 0L);
					selectMemory.partId = bannerInfo.args.GetValue("part_id", (string)null);
				}
				
				ViewService.Instance.ChangeView(new QuestView.Context{memory = selectMemory});
			    
			}else{
				if(bannerInfo.popup)
					ViewService.Instance.AddModalView( bannerInfo.viewName );
				else
					ViewService.Instance.ChangeView( bannerInfo.viewName );
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			var MainColor = new Color(0.1f, 0.1f, 0.1f, 1f);
			image.material.SetColor("_Additive", MainColor);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			image.material.SetColor("_Additive", default(Color));
		}
	}
}
