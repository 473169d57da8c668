/*
 * Builds a lore-stage deck panel. Setup stores the deck and the stage, spawns one DeckCard under
 * the card container for each card in the deck, and fills in the strategy name. It also fills the
 * requirement message that names the stage's lore card, and that card's icon. SetExpedition shows
 * or hides the expedition marker. RemoveWindow destroys the spawned cards, so it only has
 * something to remove after Setup has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quavibex
{
    public class DeckLoreBase : MonoBehaviour
    {
        [SerializeField] private Text strategyNameText;
        [SerializeField] private GameObject cardBaseGameObject;
        [SerializeField] private DeckCard cardPrefab;
        [SerializeField] private UnityEngine.UI.Image needImage;
        [SerializeField] private UnityEngine.UI.Text needText;
        [SerializeField] private GameObject expeditionObject;
        private Models.Deck deckData;
        private Models.LoreStage loreStage;
        private List<DeckCard> deckCardList;
        private bool isMoney;

        private void Awake()
        {
            isMoney = false;
        }

        public void Setup(Models.Deck deck, Models.LoreStage loreStage)
        {
            deckData = deck;
            this.loreStage = loreStage;
            // Holds every card spawned by this call so that DestroyCard can find and destroy them
            // later.
            deckCardList = new List<DeckCard>();
            for(int i = 0; i < deckData.cards.Count; i++)
            {
                var card = Instantiate(cardPrefab);
                // Passing false keeps the card's local layout relative to the container instead of
                // preserving its world position.
                card.transform.SetParent(cardBaseGameObject.transform, false);
                card.Setup(deckData.cards[i]);
                card.SetIndex(i);
                deckCardList.Add(card);
            }

            strategyNameText.text = deckData.strategyName;
            needText.text = string.Format("この英傑伝承を出撃するには\n<color=yellow>{0}</color>が\n編成されている必要があります。", this.loreStage.loreCardName);
            // loreCardId is a string, and long.Parse throws if it is not a whole number; the icon
            // is loaded at the minimum bundle cache level.
            needImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(long.Parse(this.loreStage.loreCardId)), BundleCacheLevel.MIN);
        }

        public void SetExpedition(bool isExpedition)
        {
            expeditionObject.SetActive(isExpedition);
        }

        public bool GetMoneyFlag()
        {
            return isMoney;
        }

        public void RemoveWindow()
        {
            DestroyCard();
        }

        private void DestroyCard()
        {
            // The list is null until Setup runs, so calling RemoveWindow before Setup does
            // nothing.
            if (deckCardList != null)
            {
                deckCardList.ForEach(i =>
                {
                    Destroy(i.gameObject);
                });
            }
        }
    }
}
