/*
 * Drives a deck panel that shows the deck's cards and moves rubies between a row of eight held
 * slots and three rows of two rise buttons: the mony, exp and get rows. Awake packs the serialized
 * slots and buttons into arrays and wires every rise button to its row's handler. Setup or
 * UpdateDeckSelect then fill the panel from the deck and jewel models. Each rise click tries to
 * move one ruby between the held row and that rise row, and CheckButton then re-evaluates the buy
 * button. The isMaxJewel flag, set only in Setup, locks the buy button and makes CheckButton do
 * nothing; GetSetJewel reports the rise counts to the owner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


namespace Quavibex
{
    public class DeckBase : MonoBehaviour
    {
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private DeckRubyImage haveRubyImage1;
        [SerializeField]
        private DeckRubyImage haveRubyImage2;
        [SerializeField]
        private DeckRubyImage haveRubyImage3;
        [SerializeField]
        private DeckRubyImage haveRubyImage4;
        [SerializeField]
        private DeckRubyImage haveRubyImage5;
        [SerializeField]
        private DeckRubyImage haveRubyImage6;
        [SerializeField]
        private DeckRubyImage haveRubyImage7;
        [SerializeField]
        private DeckRubyImage haveRubyImage8;
        [SerializeField]
        private DeckRiseRubyButton riseMonyRubyButton1;
        [SerializeField]
        private DeckRiseRubyButton riseMonyRubyButton2;
        [SerializeField]
        private DeckRiseRubyButton riseExpRubyButton1;
        [SerializeField]
        private DeckRiseRubyButton riseExpRubyButton2;
        [SerializeField]
        private DeckRiseRubyButton riseGetRubyButton1;
        [SerializeField]
        private DeckRiseRubyButton riseGetRubyButton2;
        [SerializeField]
        private Text warningText;
        [SerializeField]
        private Text StrategyText;
        [SerializeField]
        private GameObject cardBaseGameObject;
        [SerializeField]
        private DeckCard cardPrefab;

        [SerializeField]
        private GameObject expeditionObject;

        /// <summary>
        /// Held ruby slots in display order; AddHoveRuby fills the first empty slot and
        /// RemoveHaveRuby empties the last filled one, which keeps the filled slots packed at the
        /// front when they start that way.
        /// </summary>
        private DeckRubyImage[] haveRubyButtonList;

        /// <summary>
        /// Each rise list holds RiseButtonNum buttons, and every loop over them is bounded by that
        /// constant, so the array size and the constant must change together.
        /// </summary>
        private DeckRiseRubyButton[] riseMonyRubyButtonList;
        private DeckRiseRubyButton[] riseExpRubyButtonList;
        private DeckRiseRubyButton[] riseGetRubyButtonList;

        private Models.Deck deckData;
        private Models.QuestJewel jewelData;

        private List<DeckCard> deckCardList;

        /// <summary>
        /// True when Setup found eight or more jewels with every shown one at status 2; while set,
        /// buying stays disabled and CheckButton returns early, until the next Setup.
        /// </summary>
        private bool isMaxJewel;



        private static class Constants
        {
            public const int RiseButtonNum = 2;
        }

        /// <summary>
        /// Raised by the buy button through OnBuyClick.
        /// </summary>
        public event System.Action onClickBuyEvent;


        /// <summary>
        /// The arrays are built before any Setup call because Setup, ResetJewel and the click
        /// handlers index them; Initialization runs after them because its loop reads the rise
        /// arrays.
        /// </summary>
        private void Awake()
        {
            isMaxJewel = false;

            haveRubyButtonList = new DeckRubyImage[]
            {
                haveRubyImage1, haveRubyImage2, haveRubyImage3, haveRubyImage4,
                haveRubyImage5, haveRubyImage6, haveRubyImage7, haveRubyImage8
            };

            riseMonyRubyButtonList = new DeckRiseRubyButton[]
            {
                riseMonyRubyButton1, riseMonyRubyButton2
            };

            riseExpRubyButtonList = new DeckRiseRubyButton[]
            {
                riseExpRubyButton1, riseExpRubyButton2
            };

            riseGetRubyButtonList = new DeckRiseRubyButton[]
            {
                riseGetRubyButton1, riseGetRubyButton2
            };

            Initialization();
        }

        private void Initialization()
        {
            buyButton.OnClickAsObservable().Subscribe(_ => { OnBuyClick(); });

            // Each rise button is given its position (0 or 1), and all buttons of one row share a
            // single handler that receives that index and a flag from the button.
            for (int i = 0; i < Constants.RiseButtonNum; i++)
            {
                riseMonyRubyButtonList[i].onClickEvent += OnRiseMonyRubyClick;
                riseMonyRubyButtonList[i].Setup(i);

                riseExpRubyButtonList[i].onClickEvent += OnRiseExpRubyClick;
                riseExpRubyButtonList[i].Setup(i);

                riseGetRubyButtonList[i].onClickEvent += OnRiseGetRubyClick;
                riseGetRubyButtonList[i].Setup(i);
            }
        }

        /// <summary>
        /// First fill of the panel: strategy name, one card per deck card, the eight ruby slots and
        /// the max-jewel lock. Unlike UpdateDeckSelect, it does not destroy cards built earlier.
        /// </summary>
        public void Setup(Models.Deck deck, Models.QuestJewel jewel)
        {
            deckData = deck;
            // A null jewel model is replaced with one built from JsonDictionary(null), so
            // jewelData is never null after this.
            if (jewel == null)
            {
                jewelData = new Models.QuestJewel(new JsonDictionary(null));
            }
            else
            {
                jewelData = jewel;
            }

            StrategyText.text = deckData.strategyName;

            deckCardList = new List<DeckCard>();
            // Cards are created in deck order and given their index, so card i matches
            // deckData.cards[i].
            for (int i = 0; i < deckData.cards.Count; i++)
            {
                DeckCard card = Instantiate(cardPrefab);

                card.transform.SetParent(cardBaseGameObject.transform, false);
                card.Setup(deckData.cards[i]);
                card.SetIndex(i);

                deckCardList.Add(card);
            }

            int jewelNum = jewelData.jewels.Count;
            // Starts true and is cleared by any shown jewel whose status is not 2; with no jewels
            // it stays true, but the count check below then fails.
            bool maxJewel = true;
            for (int i = 0; i < haveRubyButtonList.Length; i++)
            {
                // Slots past the jewel count get a placeholder jewel with status 3 and the slot's
                // position. For example, 5 jewels fill slots 0 to 4 with real data and slots 5 to
                // 7 with placeholders; jewels past the eighth are not shown.
                if (i < jewelNum)
                {
                    haveRubyButtonList[i].Setup(i, jewelData.jewels[i]);
                    if (jewelData.jewels[i].status != 2)
                    {
                        maxJewel = false;
                    }
                }
                else
                {
                    Models.QuestJewel.Jewel jewel2 = new Models.QuestJewel.Jewel();
                    jewel2.position = i;
                    jewel2.status = 3;
                    haveRubyButtonList[i].Setup(i, jewel2);
                }
            }


            // The lock needs both conditions: eight jewels with one of them at status 1 leave the
            // warning hidden and buying enabled.
            if(jewelNum >= haveRubyButtonList.Length
                && maxJewel == true)
            {
                warningText.gameObject.SetActive(true);
                buyButton.interactable = false;
                isMaxJewel = true;
            }
            else
            {
                warningText.gameObject.SetActive(false);
                buyButton.interactable = true;
                isMaxJewel = false;
            }
        }

        /// <summary>
        /// Swaps in a new deck by destroying the old cards and rebuilding the strategy text and
        /// cards. The jewel model is stored, but the ruby slots, warning, buy button and isMaxJewel
        /// keep their state from the last Setup.
        /// </summary>
        public void UpdateDeckSelect(Models.Deck deck, Models.QuestJewel jewel)
        {
            deckData = deck;
            if (jewel == null)
            {
                jewelData = new Models.QuestJewel(new JsonDictionary(null));
            }
            else
            {
                jewelData = jewel;
            }

            StrategyText.text = deckData.strategyName;

            DestroyCard();
            deckCardList = new List<DeckCard>();
            for (int i = 0; i < deckData.cards.Count; i++)
            {
                DeckCard card = Instantiate(cardPrefab);

                card.transform.SetParent(cardBaseGameObject.transform, false);
                card.Setup(deckData.cards[i]);
                card.SetIndex(i);

                deckCardList.Add(card);
            }
        }

        /// <summary>
        /// Returns every ruby to the held row. All six rise buttons are cleared, AddRuby is called
        /// on each held slot from last to first, and the buy button is then re-evaluated.
        /// </summary>
        public void ResetJewel()
        {
            for (int i = 0; i < Constants.RiseButtonNum; i++)
            {
                riseMonyRubyButtonList[i].UnsetRuby();
                riseExpRubyButtonList[i].UnsetRuby();
                riseGetRubyButtonList[i].UnsetRuby();
            }

            for (int i = haveRubyButtonList.Length - 1; i >= 0; i--)
            {
                haveRubyButtonList[i].AddRuby();
            }

            CheckButton();
        }

        public void SetExpedition(bool isExpedition)
        {
            expeditionObject.SetActive(isExpedition);
        }

        public void RemoveWindow()
        {
            DestroyCard();
        }

        /// <summary>
        /// Destroys the card objects but keeps the list, so callers that rebuild assign a fresh
        /// list afterwards; it does nothing when no cards were ever built.
        /// </summary>
        private void DestroyCard()
        {
            if (deckCardList != null)
            {
                deckCardList.ForEach(i => Destroy(i.gameObject));
            }
        }

        /// <summary>
        /// Removes one ruby from the highest filled held slot and reports whether one was found;
        /// false means the held row is empty.
        /// </summary>
        private bool RemoveHaveRuby()
        {
            bool isSetRuby = false;
            for (int i = haveRubyButtonList.Length -1 ; i >= 0; i--)
            {
                if (haveRubyButtonList[i].GetSetRuby())
                {
                    haveRubyButtonList[i].RemoveRuby();
                    isSetRuby = true;
                    break;
                }
            }

            return isSetRuby;
        }

        /// <summary>
        /// Adds one ruby to the lowest empty held slot and reports whether there was room; false
        /// means all eight slots are filled.
        /// </summary>
        private bool AddHoveRuby()
        {
            bool isAddRuby = false;
            for (int i = 0; i < haveRubyButtonList.Length; i++)
            {
                if (!haveRubyButtonList[i].GetSetRuby())
                {
                    haveRubyButtonList[i].AddRuby();
                    isAddRuby = true;
                    break;
                }
            }

            return isAddRuby;
        }

        /// <summary>
        /// Returns three counts in fixed order (mony, exp, get), each from 0 to RiseButtonNum. For
        /// example, mony button 0 set and both exp buttons set gives [1, 2, 0].
        /// </summary>
        public List<int> GetSetJewel()
        {
            List<int> jewelNumList = new List<int>();

            int mony = 0;
            int exp = 0;
            int get = 0;

            for (int i = 0; i < Constants.RiseButtonNum; i++)
            {
                if(riseMonyRubyButtonList[i].GetSetRuby() == true)
                {
                    mony++;
                }

                if (riseExpRubyButtonList[i].GetSetRuby() == true)
                {
                    exp++;
                }

                if (riseGetRubyButtonList[i].GetSetRuby() == true)
                {
                    get++;
                }
            }

            jewelNumList.Add(mony);
            jewelNumList.Add(exp);
            jewelNumList.Add(get);

            return jewelNumList;
        }

        public bool GetJewelMaxFlag()
        {
            return isMaxJewel;
        }

        /// <summary>
        /// The buy button is enabled only while no rise button in any row holds a ruby, so one set
        /// ruby anywhere disables it. Under the max-jewel lock, the button is left as Setup set it.
        /// </summary>
        public void CheckButton()
        {
            if(isMaxJewel == true)
            {
                return;
            }

            bool ok = true;

            for (int i = 0; i < Constants.RiseButtonNum; i++)
            {
                if(riseGetRubyButtonList[i].GetSetRuby() == true)
                {
                    ok = false;
                    break;
                }

                if (riseMonyRubyButtonList[i].GetSetRuby() == true)
                {
                    ok = false;
                    break;
                }

                if (riseExpRubyButtonList[i].GetSetRuby() == true)
                {
                    ok = false;
                    break;
                }
            }

            if(ok == true)
            {
                buyButton.interactable = true;
            }
            else
            {
                buyButton.interactable = false;
            }
        }

        /// <summary>
        /// Shared pattern of the three rise handlers. When the button sends true, a ruby goes back
        /// to the held row and the last set button of this row is cleared. When it sends false, a
        /// ruby leaves the held row and the first free button of this row is set. For example, with
        /// held slots 0 to 5 filled and the mony row empty, a false click empties slot 5 and sets
        /// mony button 0.
        /// </summary>
        private void OnRiseMonyRubyClick(int index, bool setRubyFlag)
        {
            if (setRubyFlag == true)
            {
                bool added = AddHoveRuby();
                // The row button is cleared only after a held slot took the ruby, so a full held
                // row leaves both sides unchanged.
                if (added)
                {
                    
                    for (int i = Constants.RiseButtonNum - 1; i >= 0; i--)
                    {
                        if (riseMonyRubyButtonList[i].GetSetRuby())
                        {
                            riseMonyRubyButtonList[i].UnsetRuby();
                            break;
                        }
                    }
                }
            }
            else
            {
                // With an empty held row the handler returns at once, skipping the buy-button
                // check and the tutorial notification.
                if (!RemoveHaveRuby())
                {
                    return;
                }
                for (int i = 0; i < Constants.RiseButtonNum; i++)
                {
                    if (!riseMonyRubyButtonList[i].GetSetRuby())
                    {
                        riseMonyRubyButtonList[i].SetRuby();
                        break;
                    }
                }
            }
            
            // Runs after either direction so the buy button matches the new rise state, and then
            // the tutorial service is notified.
            CheckButton();

            TutorialService.Instance.OnCheckPoint();
        }

        /// <summary>
        /// Same flow as OnRiseMonyRubyClick, applied to the exp row.
        /// </summary>
        private void OnRiseExpRubyClick(int index, bool setRubyFlag)
        {
            if (setRubyFlag == true)
            {
                bool added = AddHoveRuby();
                if (added)
                {
                    for (int i = Constants.RiseButtonNum - 1; i >= 0; i--)
                    {
                        if (riseExpRubyButtonList[i].GetSetRuby())
                        {
                            riseExpRubyButtonList[i].UnsetRuby();
                            break;
                        }
                    }
                }
            }
            else
            {
                if (!RemoveHaveRuby())
                {
                    return;
                }
                for (int i = 0; i < Constants.RiseButtonNum; i++)
                {
                    if (!riseExpRubyButtonList[i].GetSetRuby())
                    {
                        riseExpRubyButtonList[i].SetRuby();
                        break;
                    }
                }
            }
            
            CheckButton();

            TutorialService.Instance.OnCheckPoint();
        }

        /// <summary>
        /// Same flow as OnRiseMonyRubyClick, applied to the get row.
        /// </summary>
        private void OnRiseGetRubyClick(int index, bool setRubyFlag)
        {
            if (setRubyFlag == true)
            {
                bool added = AddHoveRuby();
                if (added)
                {
                    for (int i = Constants.RiseButtonNum - 1; i >= 0; i--)
                    {
                        if (riseGetRubyButtonList[i].GetSetRuby())
                        {
                            riseGetRubyButtonList[i].UnsetRuby();
                            break;
                        }
                    }
                }
            }
            else
            {
                if (!RemoveHaveRuby())
                {
                    return;
                }
                for (int i = 0; i < Constants.RiseButtonNum; i++)
                {
                    if (!riseGetRubyButtonList[i].GetSetRuby())
                    {
                        riseGetRubyButtonList[i].SetRuby();
                        break;
                    }
                }
            }
            
            CheckButton();

            TutorialService.Instance.OnCheckPoint();
        }

        private void OnBuyClick()
        {
            // Invoking a delegate with no subscribers would throw, so a click with no buy handler
            // is ignored.
            if(onClickBuyEvent == null)
            {
                return;
            }

            onClickBuyEvent();
        }

        private void OnJewelMaxJewelWarningConfirmClick()
        {

        }

    }
}
