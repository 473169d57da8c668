/*
 * A vertical-text button for one lore stage: locked stages are non-interactable and show a state
 * object, while opened stages show a badge for new or for clear rank. Hover, selection and touch
 * release each toggle overlay objects, and a click reports the button's index and clicked state.
 */
using System;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
	public class LoreButton : MonoBehaviour,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler {
		[SerializeField]private Button button;
		[SerializeField]private VerticalText titleText;
		[SerializeField]private GameObject stateObject;
		[SerializeField]private GameObject rankObject;
		[SerializeField]private BadgeLwf rankPrefab;
		[SerializeField]private GameObject selectObject;
		[SerializeField]private GameObject overObject;

		private LoreStage info;
		private int index;
		private bool isClickButton;
		private bool isOverButton;
		/// <summary>
		/// isOpen mirrors loreOpened and blocks every hover effect on locked stages.
		/// </summary>
		private bool isOpen;

		public event Action<int,bool> onClickEvent;

		void Awake(){
			this.button.OnClickAsObservable().Subscribe(_ => {
				//クリックされると起動するイベントを記述
				this.OnClick();
			});
		}

		/// <summary>
		/// Earlier badges are deleted before a new one is made, so calling Setup again does not
		/// stack badges.
		/// </summary>
		public void Setup(LoreStage info,int index){
			this.info = info;
			this.index = index;
			titleText.SetInputText(this.info.questName);
			if (this.info.loreOpened == true) {
				isOpen = true;
				button.interactable = true;
				stateObject.SetActive (false);
				rankObject.SetActive (true);
				//前作成されたものがあれば削除
				DeleteBadge();
				//前作成されたものがあれば削除おわり
				if (this.info.isNew == true) {
					BadgeLwf b = Instantiate (rankPrefab);
					b.transform.SetParent (rankObject.transform, false);
					b.ChangeAnimation ("new", null);
				} else if(info.clearCount > 0){
					BadgeLwf b = Instantiate (rankPrefab);
					b.transform.SetParent (rankObject.transform, false);
					switch (info.rank) {
						case 0:
							b.ChangeAnimation ("plum", null);
							break;
						case 1:
							b.ChangeAnimation ("bamboo", null);
							break;
						case 2:
							b.ChangeAnimation ("pine", null);
							break;
					}
				}
			} else {
				button.interactable = false;
				stateObject.SetActive (true);
				isOpen = false;
			}
		}

		public int GetIndex()
		{
			return this.index;
		}

		public LoreStage GetStageData()
		{
			return this.info;
		}

		public void DeleteBadge(){
			//前に作成されたバッジをクリア
			foreach (Transform n in rankObject.transform) {
				Destroy (n.gameObject);
			}
		}

		/// <summary>
		/// Selecting hides the hover overlay and sets isOverButton, so pointer events leave the
		/// selection display alone.
		/// </summary>
		public void ChangeClickButton(bool isClick){
			isClickButton = isClick;
			if (isClickButton == false) {
				selectObject.SetActive (false);
				overObject.SetActive (false);
				isOverButton = false;
			} else {
				selectObject.SetActive (true);
				overObject.SetActive (false);
				isOverButton = true;
			}
		}

		private void OnClick()
		{
			if (this.onClickEvent == null) {
				return;
			}
			//indexを渡したらwindows管理に送る
			onClickEvent(index,isClickButton);
		}

		public void OnPointerEnter(PointerEventData eventData){
			if (isOpen == false) {
				//開放されていない場合はひょじしない
				return;
			}

			if (isClickButton == true) {
				//クリック状態
				return;
			}

			if (isOverButton == true) {
				//すでにON
				return;
			} else {
				overObject.SetActive(true);
				isOverButton = true;
			}
		}

		public void OnPointerExit(PointerEventData eventData){
			if (isOpen == false) {
				//開放されていない場合はひょじしない
				return;
			}

			if (isClickButton == true) {
				//クリック状態
				return;
			}
			if (isOverButton == false) {
				//OFF
				return;
			} else {
				overObject.SetActive(false);
				isOverButton = false;
			}
		}

		/// <summary>
		/// Only when IsSP() is true, releasing the pointer also clears the hover overlay, the same
		/// as a pointer exit.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData){
			if (ConfigService.Instance.General.IsSP() == false) {
				return;
			}

			if (isOpen == false) {
				//開放されていない場合はひょじしない
				return;
			}

			if (isClickButton == true) {
				//クリック状態
				return;
			}
			if (isOverButton == false) {
				//OFF
				return;
			} else {
				overObject.SetActive(false);
				isOverButton = false;
			}
		}
	}
}
