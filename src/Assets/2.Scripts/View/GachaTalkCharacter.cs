/*
 * Wraps a UICharacter for the gacha presentation. Setup is a coroutine that stores the card, asks
 * the character to show that card's id, and yields once per frame until the character reports that
 * it has loaded, so callers should run it to the end before using the image.
 */
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ガチャ演出専用のキャラ.
    /// </summary>
    public class GachaTalkCharacter : MonoBehaviour
    {
        [SerializeField] private UICharacter uiCharacter;

        private Card card;

        /// <summary>
        /// キャラクター表示を更新
        /// </summary>
        /// <param name="card">表示に使用するカード</param>
        public IEnumerator Setup(Card card)
        {
            this.card = card;
            uiCharacter.ShowCharacter((long)this.card.cardId);

            while (!uiCharacter.CheckLoad())
            {
                yield return null;
            }
        }

        public Card GetCard()
        {
            return card;
        }

        public UICharacter GetUiCharacter()
        {
            return uiCharacter;
        }

        public RawImage GetCharImage()
        {
            return uiCharacter.GetImage();
        }

        public bool CheckLoad()
        {
            return uiCharacter.CheckLoad();
        }
    }
}
