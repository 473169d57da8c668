/*
 * Handles a card's click and highlight. The same selectGameObject serves as hover highlight and
 * selected marker. isSelect locks it on, and isOverButton records whether hovering turned it on.
 * Clicks go out through onClickEvent only while the card is unselected.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public class LoreCardButton : MonoBehaviour, 
		IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
		[SerializeField]
		private Button cardButton;
		[SerializeField]
		private GameObject selectGameObject;

		private bool isSelect;
		private bool isOverButton;

		public event Action<bool> onClickEvent;

		private void Awake() {
			isSelect = false;

			this.cardButton.OnClickAsObservable().Subscribe(_ => {
				OnClick();
			});
		}

		/// <summary>
		/// カードを選択状態にする
		/// </summary>
		public void SetSelectCard() {
			this.isSelect = true;
			this.isOverButton = true;
			this.selectGameObject.SetActive (true);
		}
		/// <summary>
		/// カードを非選択状態にする
		/// </summary>
		public void SetUnselectCard() {
			this.isSelect = false;
			this.isOverButton = false;
			this.selectGameObject.SetActive (false);
		}

		/// <summary>
		/// クリック時
		/// </summary>
		private void OnClick() {
			// A selected card ignores further clicks, so listeners only ever receive false.
			if (isSelect) {
				return;
			}

			if (this.onClickEvent == null) {
				return;
			}

			this.onClickEvent(isSelect);
		}

		// ポインター侵入
		public void OnPointerEnter(PointerEventData eventData) {
			if (isSelect) {
				return;
			}
			// isOverButton keeps Enter and Exit idempotent, so repeated pointer events never
			// toggle the highlight twice.
			if (isOverButton) {
				return;
			}

			selectGameObject.SetActive(true);
			isOverButton = true;
		}
		// ポインター離脱
		public void OnPointerExit(PointerEventData eventData) {
			if (isSelect) {
				return;
			}
			if (!isOverButton) {
				return;
			}

			selectGameObject.SetActive(false);
			isOverButton = false;
		}
		// ポインターアップ
		public void OnPointerUp(PointerEventData eventData) {
			// Only when IsSP reports true does releasing the pointer also clear a hover highlight,
			// the same way an exit would.
			if (!ConfigService.Instance.General.IsSP()) {
				return;
			}
			if (isSelect) {
				return;
			}
			if (!isOverButton) {
				return;
			}

			selectGameObject.SetActive(false);
			isOverButton = false;
		}
	}
}
