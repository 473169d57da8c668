/*
 * Fills an expedition panel for a deck: one card per deck card, the expedition's conditions as
 * lines of text, and the required money checked against the player's current money. The money
 * result is kept for the owner to read through GetMoneyFlag, and RemoveWindow destroys the cards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class DeckExpeditionBase : MonoBehaviour
    {
        [SerializeField]
        private Text conditionText;

        [SerializeField]
        private Text needMoneyText;

        [SerializeField]
        private GameObject cardBaseGameObject;

        [SerializeField]
        private DeckCard cardPrefab;

        [SerializeField]
        private Text warningText;

        [SerializeField]
        private GameObject expeditionObject;

        private Models.Deck deckData;

        private Models.ExpeditionModel expedition;

        private List<DeckCard> deckCardList;

        /// <summary>
        /// False until Setup finds the player's money at least equal to the requirement.
        /// </summary>
        private bool isMoney;


        private void Awake()
        {
            isMoney = false;
        }

        public void Setup(Models.Deck deck, Models.ExpeditionModel expedition)
        {
            deckData = deck;
            this.expedition = expedition;

            deckCardList = new List<DeckCard>();
            for (int i = 0; i < deckData.cards.Count; i++)
            {
                DeckCard card = Instantiate(cardPrefab);

                card.transform.SetParent(cardBaseGameObject.transform, false);
                card.Setup(deckData.cards[i]);
                card.SetIndex(i);

                deckCardList.Add(card);
            }

            

            // Conditions are joined with a line break between entries and none at the end, so two
            // entries give two lines and an empty list leaves the text empty.
            string condition = string.Empty;
            for (int i = 0; i < this.expedition.conditions.Count; i++)
            {
                if (i > 0)
                {
                    condition += "\n";
                }
                condition += this.expedition.conditions[i];
            }

            conditionText.text = condition;

            Models.UserResource resource = UserService.Instance.resource;

            // Equal money counts as enough: with 500 money and needMoney 500, the amount stays
            // white, the warning is hidden and isMoney becomes true.
            if(resource.money < this.expedition.needMoney)
            {
                needMoneyText.color = Color.red;
                isMoney = false;
                warningText.gameObject.SetActive(true);
            }
            else
            {
                needMoneyText.color = Color.white;
                isMoney = true;
                warningText.gameObject.SetActive(false);
            }

            needMoneyText.text = this.expedition.needMoney.ToString();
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

        /// <summary>
        /// Leaves the list as it is, and does nothing if Setup never ran.
        /// </summary>
        private void DestroyCard()
        {
            if (deckCardList != null)
            {
                deckCardList.ForEach(i => Destroy(i.gameObject));
            }
        }
    }
}
