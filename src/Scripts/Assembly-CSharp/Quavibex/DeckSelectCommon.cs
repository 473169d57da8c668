/*
 * Shared deck-selection panel. Setup reuses the deck list of an open QuestView; otherwise it
 * fetches every deck through the RPC service. InnerSetup then stores the decks, clamps the
 * starting index and wires the close, start and pager buttons to the caller's callbacks.
 * SetDeckButton must run after that to build the deck tabs, select the starting tab, show its 3D
 * model and report it through onDeckChanged. Each later tab click repeats those steps and also
 * saves the choice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;
using Quavibex;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
    public class DeckSelectCommon : MonoBehaviour
    {
        [SerializeField] private Image titleImage;
        [SerializeField] private Button closeButton;

        [SerializeField] private Sprite closeOffSprite;
        [SerializeField] private Sprite closeOnSprite;
        [SerializeField] private Sprite expeditionOnSprite;
        [SerializeField] private Sprite expeditionOffSprite;

        [SerializeField] private DeckSelectSortieButton startButton;
        [SerializeField] private Text warningText;

        [SerializeField] private TooltipShowerExist tooltipShower;
        [SerializeField] private PanelIconManager panelIconManager;

        [SerializeField] private DeckSelect3D deckSelect3D;

        [SerializeField] private DeckSelectButtonList deckSelectButtonList;

        [SerializeField] private PageScrollRect deckScrollRect;
        [SerializeField] private Button deckPagerLeft;
        [SerializeField] private Button deckPagerRight;

        private int deckPageNum;
        /// <summary>
        /// Filled by SetDeckButton and indexed with the same SelectDeckIndex as DeckDataList.
        /// </summary>
        private List<DeckButton> deckButtons = new List<DeckButton>();
        private Action<int> onDeckChanged;

        public Image TitleImage { get { return titleImage; } }
        public Button CloseButton { get { return closeButton; } }
        public DeckSelectSortieButton StartButton { get { return startButton; } }
        public Text WarningText { get { return warningText; } }
        public TooltipShowerExist TooltipShower { get { return tooltipShower; } }
        public PanelIconManager PanelIconManager { get { return panelIconManager; } }

        public List<Deck> DeckDataList { get; private set; }
        public int SelectDeckIndex { get; private set; }
        public Deck SelectDeck
        {
            get
            {
                // Returns null instead of throwing when the index is past the end, for example
                // index 3 when there are three decks.
                if(DeckDataList.Count > SelectDeckIndex) return DeckDataList[SelectDeckIndex];
                return null;
            }
        }

        /// <summary>
        /// Waits for one RPC call that returns all decks, turns each JSON entry in the result
        /// collection into a Deck, and then runs InnerSetup with that list.
        /// </summary>
        public System.Collections.IEnumerator SetupCoroutine(
            Sprite titleSprite,
            int deckIndex,
            bool isRetry,
            Action onClose,
            Action onStart,
            Action<int> onDeckChanged,
            bool expedition = false)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();

            yield return rpc.CallWait(
                Commands.Deck.GetAll(),
                response);

            var decks = new List<Deck>();
            // A null collection leaves the list empty, and InnerSetup then selects index 0.
            if(response.result.collection != null)
            {
                response.result.collection.ForEach(i =>
                {
                    var deck = new Deck((JsonDictionary)i);
                    decks.Add(deck);
                });
            }

            InnerSetup(titleSprite, deckIndex, isRetry, decks, onClose, onStart, onDeckChanged, expedition);
        }

        public System.Collections.IEnumerator Setup(
            Sprite titleSprite,
            int deckIndex,
            bool isRetry,
            Action onClose,
            Action onStart,
            Action<int> onDeckChanged,
            bool expedition = false)
        {
            // An open QuestView already holds the decks, so the RPC round trip is skipped and
            // setup finishes without yielding.
            var view = SingletonComponent<ViewService>.Instance.GetView<QuestView>();
            if(view == null)
            {
                yield return SetupCoroutine(titleSprite, deckIndex, isRetry, onClose, onStart, onDeckChanged, expedition);
                yield break;
            }

            InnerSetup(titleSprite, deckIndex, isRetry, view.Decks, onClose, onStart, onDeckChanged, expedition);
        }

        private void InnerSetup(
            Sprite titleSprite,
            int deckIndex,
            bool isRetry,
            List<Deck> decks,
            Action onClose,
            Action onStart,
            Action<int> onDeckChanged,
            bool expedition = false)
        {
            titleImage.sprite = titleSprite;
            startButton.SetRetry(isRetry);
            // The start callback is attached with +=, so it runs alongside any handlers already on
            // the event.
            startButton.onClickEvent += onStart;
            // In expedition mode the close button gets its own sprite set: the close sprites when
            // not retrying, the expedition sprites when retrying. Pressed and disabled reuse the
            // off sprite; only highlighted shows the on sprite.
            if (expedition)
            {
                var buttonSprite = new SpriteState();
                if (!isRetry)
                {
                    closeButton.image.sprite = closeOffSprite;
                    buttonSprite.pressedSprite = closeOffSprite;
                    buttonSprite.highlightedSprite = closeOnSprite;
                    buttonSprite.disabledSprite = closeOffSprite;
                }
                else
                {
                    closeButton.image.sprite = expeditionOffSprite;
                    buttonSprite.pressedSprite = expeditionOffSprite;
                    buttonSprite.highlightedSprite = expeditionOnSprite;
                    buttonSprite.disabledSprite = expeditionOffSprite;
                }


                // SpriteState is a struct, so it is filled in completely first and then assigned
                // to the button in one step.
                closeButton.spriteState = buttonSprite;
            }

            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                onClose();
            });

            this.onDeckChanged = onDeckChanged;
            DeckDataList = decks;
            SelectDeckIndex = deckIndex;
            // An index past the end falls back to the first deck; for example, index 5 with three
            // decks selects deck 0.
            if(DeckDataList.Count <= deckIndex) SelectDeckIndex = 0;

            deckPagerLeft.OnClickAsObservable().Subscribe(_ =>
            {
                // Pages are numbered 0, -1 and -2. Left steps toward 0 and wraps from 0 to -2; for
                // example, page -1 becomes 0 and page 0 becomes -2.
                var index = deckScrollRect.GetPageIndex() == 0 ? -2 : deckScrollRect.GetPageIndex() + 1;
                deckScrollRect.OnClickTab(index);
            });

            deckPagerRight.OnClickAsObservable().Subscribe(_ =>
            {
                // Right mirrors left: -2 wraps to 0, and any other page goes down by one; for
                // example, 0 becomes -1.
                var index = deckScrollRect.GetPageIndex() == -2 ? 0 : deckScrollRect.GetPageIndex() - 1;
                deckScrollRect.OnClickTab(index);
            });
        }

        public void SetDeckButton()
        {
            // Does nothing until one of the Setup variants has stored the deck list.
            if(DeckDataList == null)
            {
                return;
            }

            deckSelectButtonList.Setup(DeckDataList, OnClickDeckSelectButton);
            // Keeps the buttons in a list so that clicks can index them by the same position as
            // DeckDataList.
            deckButtons = deckSelectButtonList.DeckButtons.ToList<DeckButton>();
            deckButtons[SelectDeckIndex].Select();
            deckSelect3D.Set3DModel(DeckDataList[SelectDeckIndex]);
            // Reports the starting selection once, so the caller learns the initial deck without a
            // click.
            onDeckChanged(SelectDeckIndex);
        }
        
        private void OnClickDeckSelectButton(int index)
        {
            // Every button is released before the clicked one is selected, so only one tab appears
            // selected.
            deckButtons.ForEach(deckButton =>
            {
                deckButton.Release();
            });
            deckButtons[index].Select();
            SelectDeckIndex = index;
            // Saves the chosen index through SaveDataService before the model and callback are
            // updated.
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyDeckSelectTab", SelectDeckIndex);
            deckSelect3D.Set3DModel(DeckDataList[SelectDeckIndex]);
            onDeckChanged(SelectDeckIndex);
        }
    }
}
