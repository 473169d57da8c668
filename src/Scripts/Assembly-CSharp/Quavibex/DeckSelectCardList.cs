/*
 * Shows a deck's strategy name and spawns one DeckCard per card under the card container, giving
 * each card its position in the deck. DestroyCard removes the cards spawned by the latest Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;
using System.Collections.Generic;

namespace Quavibex
{
    public class DeckSelectCardList : MonoBehaviour
    {
        [SerializeField] private GameObject cardBaseGameObject;
        [SerializeField] private DeckCard cardPrefab;
        [SerializeField] private Text StrategyText;

        private Deck deckData;
        private List<DeckCard> deckCardList;

        public void Setup(Deck deck)
        {
            deckData = deck;
            StrategyText.text = deckData.strategyName;
            deckCardList = new List<DeckCard>();
            for(int i = 0; i < deckData.cards.Count; i++)
            {
                var card = Instantiate(cardPrefab);
                // Passing false keeps each card's local layout under the container.
                card.transform.SetParent(cardBaseGameObject.transform, false);
                card.Setup(deckData.cards[i]);
                card.SetIndex(i);
                deckCardList.Add(card);
            }
        }

        public void DestroyCard()
        {
            // The list is still null before any Setup, so DestroyCard does nothing then.
            if (deckCardList == null) return;
            deckCardList.ForEach(i =>
            {
                Destroy(i.gameObject);
            });
        }
    }
}
