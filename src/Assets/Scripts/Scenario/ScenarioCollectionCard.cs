/*
 * One card tile in a card list. A card with is_disp false turns its image transparent and gets no
 * click handler or hover frame. A shown card displays its name, new badge and icon, and a click
 * opens ScenarioCollectionSelectCardQuestView with this card's quests filtered from the list it
 * was given.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	/// <summary>
	/// 士官学校のパート一覧
	/// </summary>
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(Image))]
	public class ScenarioCollectionCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private Button button;
		public Button Button {get{return button == null ? button = GetComponent<Button>(): button;}}

		private Image image;
		public Image Image {get{return image == null ? image = GetComponent<Image>(): image;}}

		[SerializeField] private VerticalText cardName;
		[SerializeField] private BadgeLwf newIcon;
		[SerializeField] private TribeIcon tribeIcon;

		[SerializeField] private Image mouseOnFrame;

		/// <summary>
		/// Set by Initialize; the hover frame can only be shown while it is true.
		/// </summary>
		private bool isDisp;

		public void Initialize(JsonObject card, List<JsonObject> cardQuests, string cardClass)
		{
			tribeIcon.ChangeTexture((string)card["tribe"]);
			// The tribe icon is shown only for displayed cards whose card_type is 1.
			tribeIcon.gameObject.SetActive((bool)card["is_disp"] && (int)card["card_type"] == 1);

			isDisp = (bool)card["is_disp"];
			if (!isDisp) {
				Image.color = Color.clear;
				return;
			}

			cardName.SetInputText((string)card["card_name"]);

			newIcon.gameObject.SetActive((bool)card["new"]);
			newIcon.ChangeAnimation("new");
			

			Image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconMPath((long)card["card_id"]));

			Button.OnClickAsObservable().Subscribe(_=>{
				// Only a '1' at index 3 of the card id is replaced by cardClass. With card id
				// "10112345" and cardClass "2", the id becomes "10122345" and its six characters
				// from index 2 are "122345". A quest id such as "9122345" then matches, because
				// its six characters from index 1 are the same.
				var cardId = new StringBuilder(card["card_id"].ToString()).Replace("1",cardClass,3,1).ToString();
								
				SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionSelectCardQuestView.Context{
					card = card,
					cardQuests = cardQuests.FindAll((JsonObject i) => {return(i["quest_id"].ToString().Substring(1,6) == cardId.Substring(2,6));}),
					allQuests = cardQuests
				});
			});
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			if (!isDisp) {
				return;
			}
			mouseOnFrame.gameObject.SetActive(true);
		}
		public void OnPointerExit (PointerEventData eventData) 
		{
			mouseOnFrame.gameObject.SetActive(false);
		}
	}
}
