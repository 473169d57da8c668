/*
 * Quest button in a card's coupling quest list that shows the quest name vertically and highlights
 * on hover. On click it opens CollectionTalkView in coupling-quest mode for that quest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Quavibex.Development;

namespace Quavibex
{ 
	public class CouplingQuestIcon : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
	{
		Button button;
		public Button Button
		{
			get
			{
				// Caches the Button on first access.
				return (null == button) ? button = GetComponent<Button>() : button;
			}
		}
		[SerializeField]
		VerticalText vText;
		[SerializeField]
		private Image mouseOnImage;


		/// <summary>
		/// Each call adds another click subscription. The list goes in as stories, which the talk
		/// view's coupling-quest end callback returns as couplingQuests; parts is left unset.
		/// </summary>
		public void Initialize(JsonObject quest ,JsonObject card , List<JsonObject> couplingQuests)
		{
			vText.SetInputText(quest["quest_name"].ToString());
			Button.OnClickAsObservable().Subscribe(_=>
				{
					var sendData = new CollectionTalkView.Context();
					sendData.questId = (string)quest["quest_id"];
					sendData.card = card;
					sendData.stories = couplingQuests;
					sendData.type = CollectionTalkView.CollectionType.ScenarioCollectionCouplingQuest;
					SingletonComponent<ViewService>.Instance.ChangeView(sendData);
				});
		}


		public void OnPointerEnter(PointerEventData eventData)
		{
			mouseOnImage.gameObject.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			mouseOnImage.gameObject.SetActive(false);
		}
	}
}
