/*
 * Shows or hides a card's rarity effect: Setup fires the Animator's Play or Stop trigger and turns
 * the overlay Image on or off to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class CardEffect : MonoBehaviour
    {
        [SerializeField]
        private Animator     animator;
        [SerializeField]
        private Image        image;

        private Quavibex.Models.Card card;

        public void Awake ()
        {
            // 値の初期化.
            card          = null;
            // The effect starts hidden until Setup is called.
            image.enabled = false;
        }

        public void Setup(Quavibex.Models.Card card)
        {
            // カードがパラメータを持っていない場合シーケンスを抜ける.
            if (card == null || card.cardId == 0)
            {
                animator.SetTrigger( "Stop" );
                image.enabled = false;
                return;
            }

            this.card = card;

            // カードの状態のパラメータはidの中にいる.
            CardHelper.CardIdInfo cardInfo = new CardHelper.CardIdInfo(this.card.cardId);
            // Rarity is decoded from the card id. A rarity of 5 or above plays the effect, so a
            // rarity of 4 stops it and 5 plays it.
            int cardRarity = int.Parse(cardInfo.Rarity.ToString());

            // カードレアリティによって状態遷移.
            if (cardRarity >= 5)
            {
                animator.SetTrigger( "Play" );
                image.enabled = true;
            }
            else
            {
                animator.SetTrigger( "Stop" );
                image.enabled = false;
            }
        }
    }
}
