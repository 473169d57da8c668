/*
 * Window for placing up to two cards from the player's card box into a facility's guard slots and
 * starting the assignment. On load it reads the Context, hooks the buttons, slots and card list,
 * and awaits the full card list. Setup then restores the slots from an active guard and refreshes
 * the buttons. Placing, swapping or removing cards keeps the list's card states and the slots in
 * step. Once both slots are filled, a love value is fetched and start becomes pressable. Starting
 * sends the cards' sequence ids; the reply either opens a talk view or closes the window through
 * the close callback.
 */
using System.Collections;
using System.Collections.Generic;
using Quavibex.Models;
using LWF;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityOniwabanWindow : ViewBase
    {
        #region delegate and enum
        /// <summary>
        /// Chooses both the command CallRequest sends and the branch of AnalysisJson that parses
        /// its reply.
        /// </summary>
        private enum eRequestType
        {
            GetCardBox,
            StartOniwaban,
            GetLove  
        }
        /// <summary>
        /// Receives the building the window holds when it closes, which after a start is the
        /// server's updated copy.
        /// </summary>
        public delegate void OnCloseEvent(FacilityBuilding data);
        #endregion

        #region field attribute
        [SerializeField]
        SwitchableImage backgroundImage = null;
        [SerializeField]
        Button startButton = null;
        [SerializeField]
        Text abilityText = null;
        [SerializeField]
        FacilityCardOniwabanBase cardBase = null;
        [SerializeField]
        Button closeButton = null;
        [SerializeField]
        Button removeButton1 = null;
        [SerializeField]
        Button removeButton2 = null;
        [SerializeField]
        Text cardNumText = null;
        [SerializeField]
        Text loveText = null;
        [SerializeField]
        UILWFPlayer loveLwfPlayer = null;
        [SerializeField]
        FacilityCardArea oniwabanCardArea1 = null;
        [SerializeField]
        FacilityCardArea oniwabanCardArea2 = null;
        [SerializeField]
        FacilityCardDetailWindow cardDetailWindow = null;
        #endregion

        #region field
        // 非シリアライズ
        Card detailViewCard = null;
        /// <summary>
        /// The two slot areas in order. The array position is the index given to SetIndex, so slot
        /// 0 pairs with removeButton1 and slot 1 with removeButton2.
        /// </summary>
        FacilityCardArea[] oniwabanAreas;

        /// <summary>
        /// Filled by the GetCardBox reply and read by Setup for the count label.
        /// </summary>
        List<Card> cards;

        FacilityBuilding info;
        /// <summary>
        /// 5 when the building id is garden, otherwise 4. It is the state given to list cards
        /// placed in a slot, and it picks the talk window type.
        /// </summary>
        long location;

        /// <summary>
        /// Turns true only after the love player has rendered once. PlayLoveAnimation waits on it,
        /// and StopLoveAnimation does nothing until then.
        /// </summary>
        bool isLoad;
        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public FacilityBuilding data;
        }

        Context context;
        #endregion



        #region public method
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.isLoad = false;
            this.detailViewCard = null;

            this.context = viewLoadEvent.GetContext<Context>();

            this.info = this.context.data;
            this.backgroundImage.ChangeTexture(info.buildingId);
            // For example, "garden" gives 5 and any other id gives 4.
            this.location = (info.buildingId == "garden" ? 5 : 4);

            this.oniwabanAreas = new FacilityCardArea[]{
                this.oniwabanCardArea1,
                this.oniwabanCardArea2
            };
            // All slots share one set of handlers; each event carries the slot index, which the
            // handlers use to find the slot.
            foreach (FacilityCardArea cardArea in this.oniwabanAreas)
            {
                cardArea.onClickEvent += OnAssignAreaClick;
                cardArea.onMouseAreaEvent += OnAssignArea;
                cardArea.offMouseAreaEvent += OffAssignArea;
            }



            this.closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCloseClick();
            });
            this.removeButton1.OnClickAsObservable().Subscribe(_ =>
            {
                OnRemove1Click();
            });
            this.removeButton2.OnClickAsObservable().Subscribe(_ =>
            {
                OnRemove2Click();
            });
            this.startButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnStartClick();
            });

            // List events arrive with the card and its list index, which is later stored in a slot
            // through SetSelectIndex.
            this.cardBase.onClickCardEvent += OnCardClick;
            this.cardBase.onMouseCardEvent += OnCardMouse;
            this.cardBase.offMouseCardEvent += OffCardMouse;


            // チェックの前にとりあえず設定しとく
            this.startButton.interactable = false;


            // Setup reads cards, so the card box request is awaited before Setup runs.
            yield return StartCoroutine(CallRequest(eRequestType.GetCardBox));


            this.Setup();


            yield break;
        }
        #endregion



        #region private method
        void Setup()
        {
            // The love player loads asynchronously; OnLoadLwfPlayer sets isLoad once the movie
            // renders.
            this.loveLwfPlayer.Load(OnLoadLwfPlayer);

            var userStatus = SingletonComponent<UserService>.Instance.status;

            this.abilityText.text = this.info.current.abilityText2;
            // Shows the card count over the user's maximum, for example 37/200.
            this.cardNumText.text = $"英傑数 {cards.Count}/{userStatus.maxCardCount}";

            // Slots are restored first so that CheckStartButton and CheckButton see the restored
            // cards.
            setOniwabanCards();

            StartCoroutine(CheckStartButton());

            CheckButton();
        }

        void setCards()
        {
            cardBase.Setup(this.cards);
        }
        void setOniwabanCards()
        {
            int oniwabanCardNum = 0;
            // Slots are restored from the guard only when the current state parses to 2; any other
            // state leaves both slots empty. int.Parse throws if state is not an integer string.
            if(this.info.current != null && int.Parse(this.info.current.state) == 2)
            {
                if(this.info.guard != null && this.info.guard.guardCards != null)
                    oniwabanCardNum = info.guard.guardCards.Count;
            }

            // Each slot below the guard card count gets its card and the rest are set empty. For
            // example, one guard card fills slot 0 and clears slot 1.
            for(int i = 0; i < this.oniwabanAreas.Length; i++)
            {                
                if (i < oniwabanCardNum)
                {
                    FacilityCardArea.eCardType type = FacilityCardArea.eCardType.SET;

                    Card card = this.info.guard.guardCards[i];

                    this.oniwabanAreas[i].Setup(card, type);
                }
                else
                {
                    FacilityCardArea.eCardType type = FacilityCardArea.eCardType.EMPTY;

                    this.oniwabanAreas[i].Setup(null, type);
                }
                this.oniwabanAreas[i].SetIndex(i);
            }
        }

        /// <summary>
        /// Counts the filled slots. With fewer than two, the love text becomes "-", the animation
        /// stops and start is disabled. With two, the GetLove request is awaited and start is
        /// enabled after it returns, whether or not the reply had a result.
        /// </summary>
        IEnumerator CheckStartButton()
        {
            int count = 0;
            for (int i = 0; i < this.oniwabanAreas.Length; i++)
            {
                if (oniwabanAreas[i].GetCardData() != null)
                {
                    count++;
                }
            }

            // GetLove reads the cards of both slots, so it is only requested once two cards are
            // counted.
            if (count < 2)
            {
                this.loveText.text = "-";
                StopLoveAnimation();
                this.startButton.interactable = false;
            }
            else
            {
                yield return StartCoroutine(CallRequest(eRequestType.GetLove));
                this.startButton.interactable = true;
            }
        }
        
        /// <summary>
        /// Each remove button is enabled only while its slot holds a card. The slot is matched by
        /// GetIndex, and any index other than 0 counts as the second slot.
        /// </summary>
        void CheckButton()
        {
            bool area1Select = false;
            bool area2Select = false;
            foreach (FacilityCardArea area in this.oniwabanAreas)
            {
                Card card = area.GetCardData();
                if(card != null)
                {
                    if (area.GetIndex() == 0)
                    {
                        area1Select = true;
                    }
                    else
                    {
                        area2Select = true;
                    }
                }
            }
            removeButton1.interactable = area1Select;
            removeButton2.interactable = area2Select;
        }

        /// <summary>
        /// Shared request path. It takes a response holder, awaits the command chosen by type, and
        /// passes a non-null result to AnalysisJson. A null result is dropped with no further
        /// handling here.
        /// </summary>
        IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;

            RpcService.Response response = rpc.ObtainResponse();
            switch (type)
            {
                case eRequestType.GetCardBox:
                    var cmd1 = Commands.CardBox.GetCardsAll(false);
                    yield return rpc.CallWait(cmd1, response);
                    break;
                case eRequestType.StartOniwaban:
                    // param[0] must be a long[] of card sequence ids, as built by OnStartClick.
                    var cmd2 = Commands.Facility.StartGuard(this.info.buildingId, (long[])param[0]);
                    yield return rpc.CallWait(cmd2, response);
                    break;
                case eRequestType.GetLove:
                    // Both slots must hold cards at this point; CheckStartButton asks for love
                    // only after counting two.
                    Card setCard1 = this.oniwabanAreas[0].GetCardData();
                    Card setCard2 = this.oniwabanAreas[1].GetCardData();
                    var cmd3 = Commands.CardLove.GetLove(setCard1.cardId, setCard2.cardId);
                    yield return rpc.CallWait(cmd3, response);
                    break;
            }
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.GetCardBox:
                    JsonCollection cardJson = jsonObj.collection;
                    // A new list replaces the old one, so a missing collection gives an empty list
                    // rather than null.
                    cards = new List<Card>();
                    if (cardJson != null)
                    {
                        cardJson.ForEach(i =>
                        {
                            var data = new Card(i.dictionary);
                            cards.Add(data);
                        });
                    }
                    setCards();
                    break;
                case eRequestType.StartOniwaban:
                    // The reply replaces info, so the close callback later receives the server's
                    // building.
                    info = new FacilityBuilding(jsonObj.dictionary);
                    // restTime is taken as seconds. A notification is scheduled only for a
                    // positive value, with its type and label chosen by whether the building is
                    // garden.
                    int second = System.Convert.ToInt32(info.current.restTime);
                    if (second > 0)
                    {
                        LocalNotificationService.NotificationType type2;
                        string setName;
                        if(info.buildingId == "garden")
                        {
                            type2 = LocalNotificationService.NotificationType.Oniwaban1;
                            setName = "花廊";
                        }
                        else
                        {
                            type2 = LocalNotificationService.NotificationType.Oniwaban2;
                            setName = "錬金堂";
                        }
                        LocalNotificationService.SetLocalNotification(type2, $"{setName}のお庭番任務が完了しました", $"{setName}のお庭番任務が完了しました", second);
                    }
                    
                    // love_raise defaults to false. When it is true, love data is read and a
                    // double talk view is added, and the window waits for OnTalkCloseClick to
                    // close.
                    bool loveRaise = jsonObj.dictionary.GetValue("love_raise", false);
                    JsonObject loveData = jsonObj.dictionary.GetObject("love");
                    if (loveRaise)
                    {
                        var data = new Love(loveData.dictionary);
                        var context = new DailyTalkView.Context() { love = data };
                        context.eTalkType = DailyTalkView.TalkType.Double;
                        context.onClickClose += OnTalkCloseClick;
                        // location is only ever 4 or 5, so one of these branches always sets the
                        // window type.
                        if(this.location == 5)
                        {
                            context.eWinType = DailyTalkView.WindowType.Garden;
                        }
                        else if(this.location == 4)
                        {
                            context.eWinType = DailyTalkView.WindowType.Smithy;
                        }
                        SingletonComponent<ViewService>.Instance.AddView(context);
                        // Sound is stopped here while the talk view is up; OnTalkCloseClick starts
                        // the main theme again.
                        SingletonComponent<SoundService>.Instance.Stop(string.Empty, 1f);
                    }
                    else
                    {
                        // With no talk view, the window closes at once, and only when a close
                        // callback was given.
                        if (this.context.onCloseEvent != null)
                        {
                            this.context.onCloseEvent(this.info);
                            this.RemoveSelf();
                        }
                    }
                    
                    break;
                case eRequestType.GetLove:
                    // A reply without a dictionary resets the display, just as when fewer than two
                    // cards are set.
                    if(jsonObj.dictionary == null)
                    {
                        StopLoveAnimation();
                        loveText.text = "-";
                        return;
                    }
                    // card_love defaults to 0. At 50 or more the loop animation plays, and below
                    // that it stops: 49 stops, 50 plays. The value is shown either way.
                    int love = (int)jsonObj.dictionary.GetValue("card_love", 0L);
                    if(love < 50)
                    {
                        StopLoveAnimation();
                    }
                    else
                    {
                        StartCoroutine(PlayLoveAnimation());
                    }
                    loveText.text = love.ToString();
                    break;
            }
        }
        void DestroyPopUp()
        {
        }

        /// <summary>
        /// The view is removed before the callback, which receives info as it stands: the Context
        /// data, unless a start reply replaced it.
        /// </summary>
        void OnCloseClick()
        {
            this.RemoveSelf();

            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent(this.info);
            }
        }
        void OnRemove1Click()
        {
            ResetCardArea(this.oniwabanAreas[0]);
            cardDetailWindow.gameObject.SetActive(false);
        }
        void OnRemove2Click()
        {
            ResetCardArea(this.oniwabanAreas[1]);
            cardDetailWindow.gameObject.SetActive(false);
        }
        /// <summary>
        /// Returns the slot's card to state 0 in the list, by its recorded list index when there is
        /// one and otherwise by the card itself. It then empties the slot and refreshes the start
        /// and remove buttons.
        /// </summary>
        void ResetCardArea(FacilityCardArea cardArea)
        {
            Card card = cardArea.GetCardData();

            if (card == null)
            {
                // なにもカードがセットされていない
                return;
            }
            int index = cardArea.GetSelectCardIndex();
            if (index > -1)
            {
                cardBase.changeStateCard(0, index);
            }
            else
            {
                cardBase.changeStateCard(0, card);
            }
            cardArea.RemoveCard();

            StartCoroutine(CheckStartButton());
            CheckButton();
        }
        /// <summary>
        /// Works like ResetCardArea for every slot, then also releases the list's selection.
        /// </summary>
        void OnAllRemoveClick()
        {
            for (int i = 0; i < oniwabanAreas.Length; i++)
            {
                Card card = oniwabanAreas[i].GetCardData();
                if (card != null)
                {
                    // なにかカードがセットされている
                    int index = oniwabanAreas[i].GetSelectCardIndex();
                    if (index > -1)
                    {
                        cardBase.changeStateCard(0, index);
                    }
                    else
                    {
                        cardBase.changeStateCard(0, card);
                    }
                    oniwabanAreas[i].RemoveCard();
                }
            }
            cardBase.releaseSelectCard();

            StartCoroutine(CheckStartButton());
            CheckButton();
        }
        /// <summary>
        /// Collects the sequence ids of filled slots in slot order, and sends nothing when both
        /// slots are empty. Start is only enabled with two cards, so a normal press sends two ids.
        /// </summary>
        void OnStartClick()
        {
            List<long> array = new List<long>();
            for (int i = 0; i < oniwabanAreas.Length; i++)
            {
                Card card = oniwabanAreas[i].GetCardData();
                if (card != null)
                {
                    array.Add(card.cardSeqId);
                }
            }
            if (array.Count > 0)
            {
                // The id array is wrapped as the first ArrayList element because CallRequest takes
                // its parameters that way.
                var types = new ArrayList() { array.ToArray() };
                StartCoroutine(CallRequest(eRequestType.StartOniwaban, types));
            }            
        }

        IEnumerator PlayLoveAnimation()
        {
            // Polls every 0.2 seconds until the player has rendered, so a love reply that arrives
            // early still starts the animation.
            while (!isLoad)
                yield return new WaitForSeconds(0.2f);

            loveLwfPlayer.OnSetBlendMode("add");
            loveLwfPlayer.GotoAndPlay("roop");
        }
        void StopLoveAnimation()
        {
            if (!isLoad)
                return;

            loveLwfPlayer.GotoAndStop("normal");
        }

        /// <summary>
        /// When bSelect is false and a slot is selected, that slot's card goes back to state 0 and
        /// the clicked card replaces it with state location. With no slot selected, the card goes
        /// into the first empty slot. If no slot is free, it becomes the list's selected card for a
        /// later slot click. When bSelect is true, the list selection is released.
        /// </summary>
        void OnCardClick(Card info, int index, bool bSelect)
        {
            bool changePartyState = false;
            if (bSelect == false)
            {
                // パーティカードにセットしている時
                FacilityCardArea area = null;
                for (int i = 0; i < this.oniwabanAreas.Length; ++i)
                {
                    if (oniwabanAreas[i].GetSelect())
                    {
                        area = oniwabanAreas[i];
                        break;
                    }
                }

                if(area != null)
                {
                    int selectIndex = area.GetSelectCardIndex();
                    if (selectIndex > -1)
                    {
                        cardBase.changeStateCard(0, selectIndex);
                    }
                    else
                    {
                        cardBase.changeStateCard(0, area.GetCardData());
                    }
                    area.SetUnselectCard();
                    area.Setup(info);
                    area.SetSelectIndex(index);
                    cardBase.changeStateCard(location, index);

                    // カードを解除する
                    this.cardBase.releaseSelectCard();
                    changePartyState = true;
                }
                else
                {
                    // 空いている領域に対してカードを置いて行く
                    bool isSet = false;
                    foreach (FacilityCardArea cardArea in this.oniwabanAreas)
                    {
                        // SetCardEmpty reports whether the slot took the card. The loop stops at
                        // the first success, so slot 0 fills before slot 1.
                        isSet = cardArea.SetCardEmpty(info);
                        if (isSet)
                        {
                            cardArea.SetSelectIndex(index);
                            break;
                        }
                    }

                    if (!isSet)
                    {
                        this.cardBase.SetSelectCard(index);
                    }
                    else
                    {
                        cardBase.changeStateCard(location, index);
                        changePartyState = true;
                    }
                }
            }
            else
            {
                // カードをセットしている時以外
                this.cardBase.releaseSelectCard();
            }

            // Love is checked again only when slot contents changed; the remove buttons are
            // refreshed on every click.
            if (changePartyState)
            {
                StartCoroutine(CheckStartButton());
            }
            CheckButton();
        }

        void OnCardMouse(Card info, int index, bool bSelect)
        {
            if (this.detailViewCard != info)
            {
                this.detailViewCard = info;
                cardDetailWindow.Setup(this.detailViewCard);
            }

            // The detail window follows a grid of four columns and two rows that repeats every
            // eight indexes. Index 5 gives x 1, y 1 and the position (-287, -30). Index 9 gives x
            // 1, y 0 and (-287, 140).
            int x = index % 4;
            int y = (index / 4) % 2;
            cardDetailWindow.SetPosition(new Vector3(-383f + (96 * x), 140f + (-170 * y), 0));
        }
        void OffCardMouse(Card info, int index, bool bSelect)
        {
            // 消す時は無条件
            this.detailViewCard = null;
            cardDetailWindow.Setup(this.detailViewCard);
        }

        /// <summary>
        /// When the clicked slot is not selected, any other selected slot is first unselected and
        /// remembered. Then a selected list card is placed here; failing that, the two slots swap
        /// cards and list indexes; failing that, this slot becomes selected. Clicking a selected
        /// slot unselects it.
        /// </summary>
        void OnAssignAreaClick(bool bSelect, Card info, int index)
        {
            bool changePartyState = false;
            if (bSelect == false)
            {
                // 選択されていない時
                FacilityCardArea area = null;
                for (int i = 0; i < this.oniwabanAreas.Length; ++i)
                {
                    if (i != index && oniwabanAreas[i].GetSelect())
                    {
                        area = oniwabanAreas[i];
                        this.oniwabanAreas[i].SetUnselectCard();
                        break;
                    }
                }

                Card card = this.cardBase.getSelectCard();
                if (card != null)
                {
                    // The slot's previous card goes back to state 0, by its recorded list index
                    // when there is one.
                    int selectIndex = oniwabanAreas[index].GetSelectCardIndex();
                    if (selectIndex > -1)
                    {
                        cardBase.changeStateCard(0, selectIndex);
                    }
                    else
                    {
                        cardBase.changeStateCard(0, info);
                    }
                    oniwabanAreas[index].Setup(card);
                    oniwabanAreas[index].SetSelectIndex(this.cardBase.getSelectCardIndex());
                    
                    // The list's selected card takes state location before the selection is
                    // released.
                    cardBase.changeStateSelectCard(location);

                    // カードを解除する
                    this.cardBase.releaseSelectCard();
                    changePartyState = true;
                }
                else if(area != null)
                {
                    // 入れ替え
                    // 入れ替え元のデータを一時避難
                    Card setCard = area.GetCardData();
                    int setSelectIndex = area.GetSelectCardIndex();
                    // 入れ替え先を設定
                    area.Setup(info);
                    // The swap moves the recorded list indexes as well, so later removals reset
                    // the right list entries.
                    area.SetSelectIndex(oniwabanAreas[index].GetSelectCardIndex());
                    
                    // 入れ替え元を設定
                    oniwabanAreas[index].Setup(setCard);
                    oniwabanAreas[index].SetSelectIndex(setSelectIndex);
                    changePartyState = true;
                }
                else
                {
                    // カードをセットしていなかったら選択させてみる
                    oniwabanAreas[index].SetSelectCard();
                }
            }
            else
            {
                oniwabanAreas[index].SetUnselectCard();
            }

            if (changePartyState)
            {
                StartCoroutine(CheckStartButton());
            }
            CheckButton();
        }
        void OnAssignArea(bool bSelect, Card info, int index)
        {
            if (this.detailViewCard != info)
            {
                this.detailViewCard = info;
                cardDetailWindow.Setup(this.detailViewCard);
            }

            // Slots are spaced 215 apart, so slot 0 gives x 40 and slot 1 gives x 255.
            var pos = index * 215f + 40f;
            cardDetailWindow.SetPosition(new Vector3(pos, 140f, 0));
        }
        void OffAssignArea(bool bSelect, Card info, int index)
        {
            // 消す時は無条件
            this.detailViewCard = null;
            cardDetailWindow.Setup(this.detailViewCard);
        }
        /// <summary>
        /// Closes the window only when a close callback exists; the main theme plays again either
        /// way.
        /// </summary>
        void OnTalkCloseClick()
        {
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty);
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent(this.info);
                this.RemoveSelf();
            }
        }

        /// <summary>
        /// The render handler clears itself on its first call, so isLoad is set once, after the
        /// movie first renders.
        /// </summary>
        void OnLoadLwfPlayer(Movie movie)
        {
            this.loveLwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (moviePlayer) =>
            {
                moviePlayer.lwf._root.ClearEventHandler("render");

                this.isLoad = true;
            });
        }
        #endregion
    }
}
