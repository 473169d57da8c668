/*
 * One deck tab button with three looks: off, hovered and clicked. Pointer enter and exit swap
 * between the on and off sprites. A click locks the on sprite, disables the button and raises
 * onClickEvent with the deck and the index set through SetIndex. ChangeClickButton(false) returns
 * the button to the off sprite and makes it clickable again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex;
using Quavibex.Models;
using System;
using UniRx;

namespace Quavibex
{
    public class DeckSelectButton : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action<Deck, int> onClickEvent;

        [SerializeField] private Button deckButton;
        [SerializeField] private Image badgeImage;
        [SerializeField] private Text titleText;
        [SerializeField] private Sprite offSprite;
        [SerializeField] private Sprite onSprite;
        [SerializeField] private Sprite expeditionSprite;

        private bool isClickButton;
        private bool isOverButton;
        private int index;
        private Deck info;

        private void Awake()
        {
            index = 0;
            isOverButton = false;

            deckButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            });
        }

        public void Setup(Deck info)
        {
            this.info = info;
            // deckIndex is zero-based, so a deck with index 0 is titled with the number 1.
            titleText.text = "第" + (this.info.deckIndex + 1) + "部隊";

            bool exist = false;
            if (this.info != null && this.info.cards.Count >= 0) {
                foreach (var card in this.info.cards) {
                    // A card whose location is 7 switches the badge to the expedition sprite.
                    // Otherwise the badge keeps whatever sprite it already has.
                    if (card.location == 7) {
                        exist = true;
                        break;
                    }
                }
            }

            if (exist)
            {
                badgeImage.sprite = expeditionSprite;
            }

        }

        public void SetIndex(int index)
        {
            this.index = index;
        }

        public void ChangeClickButton(bool isClick)
        {
            isClickButton = isClick;

            if (!isClickButton) {
                deckButton.image.sprite = offSprite;
                isOverButton = false;
                deckButton.interactable = true;
                return;
            }

            deckButton.image.sprite = onSprite;
            // Marking the pointer as over stops OnPointerEnter from reapplying the sprite while
            // the button is in the clicked state.
            isOverButton = true;
            deckButton.interactable = false;
        }

        private void OnClick()
        {
            ChangeClickButton(true);
            // Handlers are optional; the button still shows as clicked when nobody listens.
            if (onClickEvent == null) return;
            onClickEvent(info, index);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isOverButton) return;
            deckButton.image.sprite = onSprite;
            isOverButton = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // A clicked button keeps its on sprite even after the pointer leaves.
            if (isClickButton) return;
            if (!isOverButton) return;
            deckButton.image.sprite = offSprite;
            isOverButton = false;
        }
    }
}
