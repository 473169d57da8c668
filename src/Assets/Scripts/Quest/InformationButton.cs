/*
 * A button whose sprite switches to the on sprite on hover and back on exit, unless it has been
 * marked clicked, in which case it stays on until ChangeClickButton(false).
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
	public class InformationButton : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler {
		[SerializeField]private Button button;
		[SerializeField]private Sprite offSprite;
		[SerializeField]private Sprite onSprite;

		/// <summary>
		/// isClickButton pins the on sprite; isOnButton tracks whether the on sprite is currently
		/// shown by hover or click.
		/// </summary>
		private bool isClickButton;
		private bool isOnButton;

		public event Action onClickEvent;

		void Awake(){
			isOnButton = false;


			this.button.OnClickAsObservable().Subscribe(_ => {
				this.OnClick();
			});
		}

		/// <summary>
		/// Unclicking always resets to the off sprite and clears the hover flag, even while the
		/// pointer is still over the button.
		/// </summary>
		public void ChangeClickButton(bool isClick){
			isClickButton = isClick;
			if (isClickButton == false) {
				this.button.image.sprite = offSprite;
				isOnButton = false;
			} else {
				this.button.image.sprite = onSprite;
			}
		}
			
		private void OnClick(){
			if (this.onClickEvent == null) {
				return;
			}

			onClickEvent ();
		}

		public void OnPointerEnter(PointerEventData eventData){
			if (isOnButton == true) {
				//すでにON
				return;
			} else {
				this.button.image.sprite = onSprite;
				isOnButton = true;
			}
		}

		public void OnPointerExit(PointerEventData eventData){
			// A clicked button keeps its on sprite when the pointer leaves.
			if (isClickButton) {
				//クリック状態
				return;
			}
			if (isOnButton == false) {
				//OFF
				return;
			} else {
				this.button.image.sprite = offSprite;
				isOnButton = false;
			}
		}
	}
}
