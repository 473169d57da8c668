/*
 * Runs a popup for managing pavilion rooms. On load it fetches the room data and the card list
 * from the server, then wires together a card list, an operation field for beds and room tabs, and
 * a resource field. Placing cards on a room's two beds then updates the resource needs, the button
 * state and a love value fetched for each card pair. Every server call goes through one coroutine
 * that dispatches on a request kind and hands the result to a single parser, which writes the
 * shared pavilionData, allCards and viewCards. Room status 0, 1 or 2 from the operation field
 * decides the recovery button's look and action, whether the card list is inactive, and whether a
 * finish request is sent automatically. Confirmations run in modal popups whose callbacks replace
 * the selected room's data and refresh the fields, while a flag keeps more than one refresh popup
 * from opening.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System;
using Quavibex.Commands;
using UniRx;

namespace Quavibex
{
    public class PavilionManagementPopUp : ViewBase
    {
        /// <summary>
        /// Arguments supplied by whoever opens the popup: the pavilion to show, the room the
        /// operation field opens on, and a callback for when the popup closes.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public FacilityPavilion data;
            /// <summary>
            /// Used only by the first setup in SetField; RefreshView opens on the room number
            /// passed back from the resume popup instead.
            /// </summary>
            public int openRoom;
        }

        /// <summary>
        /// OnCloseClick invokes this with pavilionData after the view removes itself, so the opener
        /// receives the rooms as they were changed here.
        /// </summary>
        public delegate void OnCloseEvent(FacilityPavilion data);

        /// <summary>
        /// Set in checkButton from room status (0 gives Start, 1 gives Doing, 2 gives End).
        /// OnRecoveryClick reads it to choose which popup or request a click leads to.
        /// </summary>
        private enum eRecoveryButtonType
        {
            Start,
            Doing,
            End,
        }

        /// <summary>
        /// Chooses both the RPC that CallRequest sends and the AnalysisJson branch that parses its
        /// result.
        /// </summary>
        private enum eRequestType
        {
            GetRooms,
            GetCards,
            RecoveryEnd,
            GetLove,
        }

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button recoveryButton;
        [SerializeField]
        private Text recoveryText;

        [SerializeField]
        private PavilionManagementOperationField operationField;

        [SerializeField]
        private PavilionManagementListField listField;

        [SerializeField]
        private PavilionManagementResourceField resourceField;

        /// <summary>
        /// In Start mode the off sprite is the resting and pressed image, the on sprite is the
        /// highlighted one and the gray sprite is the disabled one. The other two modes reuse their
        /// off sprite for the disabled state.
        /// </summary>
        [SerializeField]
        private Sprite recoveryOffSprite;

        [SerializeField]
        private Sprite recoveryOnSprite;

        [SerializeField]
        private Sprite recoveryGraySprite;

        [SerializeField]
        private Sprite immediateOffSprite;

        [SerializeField]
        private Sprite immediateOnSprite;

        [SerializeField]
        private Sprite compOffSprite;

        [SerializeField]
        private Sprite compOnSprite;

        /// <summary>
        /// Shows the love value of the current bed pair, or "-" when no pair value is known.
        /// </summary>
        [SerializeField]
        private Text loveText;

        /// <summary>
        /// Loops its effect when the love value is 50 or more. Calls only reach it once isLoad is
        /// true.
        /// </summary>
        [SerializeField]
        private UILWFPlayer loveLwfPlayer;

        /// <summary>
        /// Shared pavilion state. setRooms replaces its rooms as a whole, while the confirmation
        /// callbacks replace one room entry at a time. This same object is handed to onCloseEvent.
        /// </summary>
        private FacilityPavilion pavilionData;
        /// <summary>
        /// Every card from the latest GetCards; viewCards holds the subset that can be placed on a
        /// bed. Each GetCards rebuilds both lists.
        /// </summary>
        private List<Card> allCards;
        private List<Card> viewCards;

        private eRecoveryButtonType recoveryButtonType;

        /// <summary>
        /// 他のウィンドウが開いてるかどうか 
        /// </summary>
        private bool isUpdateWindow = false;

        private Context context;
        /// <summary>
        /// Turns true on the first render of the loaded love animation. Until then
        /// StopLoveAnimation does nothing and PlayLoveAnimation waits.
        /// </summary>
        private bool isLoad = false;

        /// <summary>
        /// Card ids on bed 0 and bed 1 of the shown room, where 0 means empty. They form the pair
        /// sent with GetLove, and every placement, removal, tab change and finish updates them.
        /// </summary>
        private long m_cardIdInRoom1 = 0;
        private long m_cardIdInRoom2 = 0;

        /// <summary>
        /// The handlers are subscribed before the requests so that the fields can raise events as
        /// soon as they are set up. The two requests run one after the other and both finish before
        /// SetField runs, because SetField passes allCards and viewCards to the list field and the
        /// operation field reads the rooms stored by GetRooms.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Resets the per-load state so the view starts with no refresh window open, the
            // animation marked as not loaded and the button in Start mode.
            isLoad = false;
            isUpdateWindow = false;
            recoveryButtonType = eRecoveryButtonType.Start;
            context = viewLoadEvent.GetContext<Context>();
            pavilionData = context.data;

            //メニューを閉じる
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

            recoveryButton.OnClickAsObservable().Subscribe(_ => OnRecoveryClick());

            //カードを選択
            listField.onClickCardEvent += OnCardClick;
            //置かれているカードを選択
            operationField.onClickCardEvent += OnBedCardClick;

            //置かれているカードのレベルアップ
            operationField.onClickLeUpEvent += OnBedLvUpClick;

            //置かれているカードの開放
            operationField.onClickReleaseEvent += OnBedReleaceClick;

            //部屋切り替えタブ
            operationField.onClickTabEvent += OnTabClick;

            //置かれているカードを削除
            operationField.onClickRemoveEvent += OnRemoveClick;

            //寝床の状態が変更になったら更新
            operationField.changeBedStateEvent += ChangeBedState;


            //リソース完了
            resourceField.allCompEvent += AllCompCount;

            //個別の完了
            resourceField.compEvent += CompCount;

            //廟室情報取得
            yield return StartCoroutine(CallRequest(eRequestType.GetRooms));

            //カード一覧取得
            yield return StartCoroutine(CallRequest(eRequestType.GetCards));

            SetField();
        }
        /// <summary>
        /// 画面の表示設定
        /// </summary>
        private void SetField()
        {
            //好感度演出
            loveLwfPlayer.Load(OnLoadLwfPlayer);


            //廟室オペレーション初期設置
            operationField.Setup(pavilionData, context.openRoom);

            //カードリスト初期設置
            listField.Setup(allCards, viewCards);

            //非稼働か
            int sts = operationField.GetRoomStatus();
            // Any status other than 0 makes the card list inactive; for example status 1 or 2
            // gives true and status 0 gives false.
            bool isInactive = false;
            if (sts != 0)
            {
                isInactive = true;
            }
            listField.SetInactive(isInactive);

            //リソースリセット
            int roomNumber = operationField.GetSelectRoomNumber();
            // The resource field is built for the room the operation field selected, which starts
            // out as context.openRoom.
            resourceField.Setup(pavilionData, roomNumber);

            // The button is set from the current status first. AutoRecovery then acts only on
            // status 2, where it sends the finish request for the selected room.
            checkButton();

            AutoRecovery();

            // Loads the love value for any pair that is already on the selected room's beds.
            UpdateRoomBanketsudo(roomNumber);
        }

        /// <summary>
        /// 画面の更新設定
        /// </summary>
        private void UpdateFacility()
        {
            // Redraws the operation field from pavilionData, rebuilds the resource field for the
            // selected room and refreshes the button. The card list and the love display are left
            // alone.
            operationField.UpdateOperation(pavilionData);

            //リソースリセット
            int roomNumber = operationField.GetSelectRoomNumber();
            resourceField.Setup(pavilionData, roomNumber);

            checkButton();
        }

        /// <summary>
        /// カードデータのリセット
        /// </summary>
        private void resetCardData()
        {

            // Marks every card that the operation field currently holds as not placed in the list
            // field.
            List<Card> list = operationField.getCardList();

            list.ForEach(i =>
            {
                listField.changeStateCard(false, i);
            });
        }
        /// <summary>
        /// 回復完了時のカードデータ更新
        /// </summary>
        /// <returns></returns>
        private IEnumerator recoveryCardData(bool isLove, JsonObject jsonObj)
        {
            // Fetches the card list again so soul values after recovery are current. The list
            // field is then refreshed with the new viewCards, which no longer include cards at
            // maxSoul.
            yield return StartCoroutine(CallRequest(eRequestType.GetCards));

            listField.UpdateCard(viewCards);

            //非稼働か
            int sts = operationField.GetRoomStatus();
            bool isInactive = false;
            if (sts != 0)
            {
                isInactive = true;
            }
            listField.SetInactive(isInactive);

            // When the finish response reported a love raise, this builds a talk view from the
            // response's love object, copies pavilionGetLove into getLove and stops the current
            // sound. OnTalkCloseClick later resets the love display and restarts the main theme.
            if (isLove)
            {
                var loveModel = new Love(jsonObj.dictionary);
                // This local context is separate from the popup's own context field.
                var context = new DailyTalkView.Context();
                context.love = loveModel;
                context.love.getLove = context.love.pavilionGetLove;
                context.eTalkType = DailyTalkView.TalkType.Double;
                context.onClickClose += OnTalkCloseClick;
                context.eWinType = DailyTalkView.WindowType.Pavilion;
                SingletonComponent<ViewService>.Instance.AddView(context);
                SingletonComponent<SoundService>.Instance.Stop();
            }

        }

        /// <summary>
        /// For each occupied bed, looks up its card in viewCards by cardSeqId. A fully recovered
        /// card is removed and any other is replaced by the bed's copy, so the list shows new
        /// values. For example, soul 100 of max 100 is removed and soul 60 of 100 is replaced. The
        /// break after the first match means the RemoveAt never shifts an index still being
        /// scanned.
        /// </summary>
        private void updateViewCard(FacilityPavilion.Room room)
        {
            for(int i = 0; i < room.beds.Count; i++)
            {

                if (room.beds[i].card != null)
                {
                    for (int j = 0; j < viewCards.Count; j++)
                    {
                        if (room.beds[i].card.cardSeqId == viewCards[j].cardSeqId)
                        {
                            if (room.beds[i].card.soul >= room.beds[i].card.maxSoul)
                            {
                                viewCards.RemoveAt(j);
                            }
                            else
                            {
                                viewCards[j] = room.beds[i].card;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when roomNumber is a valid index into rooms and the first two beds each hold a
        /// card. If both card ids are nonzero it stores them and requests love for the pair.
        /// Otherwise the fields and display stay as they were, which callers reset beforehand.
        /// </summary>
        private void UpdateRoomBanketsudo(int roomNumber)
        {
            if (this.pavilionData.rooms.Count > roomNumber)
            {
                FacilityPavilion.Room room = this.pavilionData.rooms[roomNumber];
                if (room.beds[0].card != null && room.beds[1].card != null)
                {
                    m_cardIdInRoom1 = room.beds[0].card.cardId;
                    m_cardIdInRoom2 = room.beds[1].card.cardId;

                    if (m_cardIdInRoom1 != 0 && m_cardIdInRoom2 != 0)
                    {

                        eRequestType type = eRequestType.GetLove;
                        ArrayList param = new ArrayList();
                        param.Add(m_cardIdInRoom1);
                        param.Add(m_cardIdInRoom2);
                        StartCoroutine(CallRequest(type, param));
                    }
                }
            }
        }
        #region RPC関連

        /// <summary>
        /// Takes a response object from the RPC service, waits on the call chosen by type, then
        /// parses the result only when it is not null. A call that returns no result therefore
        /// leaves the shared state untouched. RecoveryEnd unboxes param[0] as an int and GetLove
        /// unboxes two longs, so the boxed types must match exactly; the other request types ignore
        /// param.
        /// </summary>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.GetRooms:
                    yield return rpc.CallWait(Quavibex.Commands.Facility.GetAllPavilionRooms(), response);
                    break;
                case eRequestType.GetCards:
                    yield return rpc.CallWait(CardBox.GetCardsAll(false), response);
                    break;
                case eRequestType.RecoveryEnd:
                    yield return rpc.CallWait(Quavibex.Commands.Facility.CompleteSoulRecovery((int)param[0]), response);
                    break;
                case eRequestType.GetLove:
                    yield return rpc.CallWait(Quavibex.Commands.CardLove.GetLove((long)param[0], (long)param[1]), response);
                    break;
            }

            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        /// <summary>
        /// Runs inside CallRequest after the wait, so a caller that yields on CallRequest sees
        /// these updates when it resumes.
        /// </summary>
        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.GetRooms:
                    // A null result keeps the rooms already held in pavilionData.
                    if (jsonObj == null) return;

                    JsonDictionary rooms = jsonObj.dictionary;
                    pavilionData.setRooms(rooms);


                    break;
                case eRequestType.GetCards:
                    // Both lists are rebuilt from scratch on each GetCards; a result with no
                    // collection leaves them empty.
                    allCards = new List<Card>();
                    viewCards = new List<Card>();
                    JsonCollection cards = jsonObj.collection;
                    if (cards != null)
                    {
                        cards.ForEach(i =>
                        {
                            Card card = new Card(i.dictionary);

                            allCards.Add(card);
                            // A card can be placed only when it is below max soul and sits in the
                            // box, prev or record location. For example, soul 80 of 100 in Box
                            // joins both lists, while soul 100 of 100 joins allCards only.
                            if (card.soul < card.maxSoul)
                            {
                                if (card.location == (long)Card.LocationType.Box ||
                                   card.location == (long)Card.LocationType.Prev ||
                                   card.location == (long)Card.LocationType.Record)
                                {
                                    viewCards.Add(card);
                                }
                            }
                        });
                    }

                    break;
                case eRequestType.RecoveryEnd:
                    // The finish result is applied to whichever room is selected when the response
                    // arrives.
                    int roomNumber = operationField.GetSelectRoomNumber();
                    pavilionData.rooms[roomNumber].SetRoomData(jsonObj.dictionary);

                    // Notifications are rescheduled from the updated rest times and the fields are
                    // redrawn. The card refetch then runs in its own coroutine, while the sound
                    // plays right away without waiting for it.
                    UpdateLocalNotification();

                    UpdateFacility();

                    // A missing love_raise key counts as false.
                    bool isLove = jsonObj.dictionary.GetValue("love_raise", false);
                    JsonObject json = jsonObj.dictionary.GetObject("love");

                    StartCoroutine(recoveryCardData(isLove, json));

                    SingletonComponent<SoundService>.Instance.PlaySe("_10760001", SoundService.AudioSourceChannel.COMMON);

                    break;
                case eRequestType.GetLove:

                    // A result without a dictionary clears the value to "-" and stops the effect.
                    if (jsonObj.dictionary == null)
                    {
                        StopLoveAnimation();
                        loveText.text = "-";
                    }
                    else
                    {
                        // Values below 50 stop the effect and 50 or more start its loop; for
                        // example 49 stops it and 50 plays it. The number is shown in both cases.
                        int love = (int)jsonObj.dictionary.GetValue("card_love", 0L);

                        if (love < 50)
                        {
                            StopLoveAnimation();
                        }
                        else
                        {
                            StartCoroutine(PlayLoveAnimation());
                        }

                        loveText.text = love.ToString();
                    }

                    break;
            }
        }
        #endregion

        /// <summary>
        /// 好感度リセット
        /// </summary>
        private void ResetBanketsudo()
        {
            // Called whenever the bed pair changes or is cleared, so a stale value is not left on
            // screen while a new one is fetched.
            loveText.text = "-";
            StopLoveAnimation();
        }

        /// <summary>
        /// 絆演出を止める
        /// </summary>
        private void StopLoveAnimation()
        {
            // Before the first render the frame jump is skipped, and the effect stays in whatever
            // state it was in.
            if (!isLoad)
            {
                return;
            }
            loveLwfPlayer.GotoAndStop("normal");
        }

        /// <summary>
        /// 絆演出を再生する
        /// </summary>
        private IEnumerator PlayLoveAnimation()
        {
            // Checks every 0.2 seconds, so a play request made before loading ends still starts
            // once the first render sets isLoad.
            while (!isLoad)
            {
                yield return new WaitForSeconds(0.2f);
            }
            // The blend mode is set before jumping to the looping label.
            loveLwfPlayer.OnSetBlendMode("add");
            loveLwfPlayer.GotoAndPlay("roop");
        }

        /// <summary>
        /// 自動で回復する
        /// </summary>
        private void AutoRecovery()
        {
            //回復中か
            int sts = operationField.GetRoomStatus();
            // Status 2 sends the finish request for the selected room's number automatically. The
            // tab notice is updated at once, without waiting for the response.
            if (sts == 2)
            {
                ArrayList param = new ArrayList();
                FacilityPavilion.Room room = operationField.GetSelectRoomData();
                param.Add(room.roomNumber);
                StartCoroutine(CallRequest(eRequestType.RecoveryEnd, param));

                operationField.UpdateSelectTabNotice();
            }
        }

        /// <summary>
        /// ボタン制御
        /// </summary>
        private void checkButton()
        {
            //回復中か
            int sts = operationField.GetRoomStatus();

            // A fresh SpriteState means nothing from the previous mode carries over. Status values
            // outside 0 to 2 leave the button exactly as it was.
            SpriteState state;
            state = new SpriteState();

            switch (sts)
            {
                case 0: //稼働中
                    recoveryButtonType = eRecoveryButtonType.Start;
                    recoveryButton.image.sprite = recoveryOffSprite;
                    state.pressedSprite = recoveryOffSprite;
                    state.highlightedSprite = recoveryOnSprite;
                    state.disabledSprite = recoveryGraySprite;
                    recoveryButton.spriteState = state;
                    // In Start mode the button is clickable only when the operation field reports
                    // a card on the selected room's beds.
                    if (operationField.CheckSelectBedCard())
                    {
                        recoveryButton.interactable = true;
                    }
                    else
                    {
                        recoveryButton.interactable = false;
                    }
                    recoveryText.text = "回復開始";
                    break;
                case 1: //資源選択中
                    recoveryButtonType = eRecoveryButtonType.Doing;
                    recoveryButton.image.sprite = immediateOffSprite;
                    state.pressedSprite = immediateOffSprite;
                    state.highlightedSprite = immediateOnSprite;
                    state.disabledSprite = immediateOffSprite;
                    recoveryButton.spriteState = state;
                    recoveryButton.interactable = true;
                    recoveryText.text = "時間短縮";
                    break;
                case 2:
                    recoveryButtonType = eRecoveryButtonType.Doing;
                    recoveryButton.image.sprite = compOffSprite;
                    state.pressedSprite = compOffSprite;
                    state.highlightedSprite = compOnSprite;
                    state.disabledSprite = compOffSprite;
                    recoveryButton.spriteState = state;
                    recoveryButton.interactable = true;
                    // After this case the mode is End, so a click sends the finish request instead
                    // of opening the shortening popup.
                    recoveryButtonType = eRecoveryButtonType.End;
                    recoveryText.text = "回復完了";
                    break;
            }
        }

        /// <summary>
        /// ウィンドウ終了
        /// </summary>
        private void OnCloseClick()
        {
            // The view removes itself before the callback runs. The tutorial checkpoint is reached
            // only when a close callback was supplied.
            this.RemoveSelf();

            if (context.onCloseEvent == null)
            {
                return;
            }
            context.onCloseEvent.Invoke(pavilionData);

            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// リソースカードを取り除く
        /// </summary>
        /// <param name="card"></param>
        private void OnRemoveClick(Card card, int bedIndex, int selectIndex)
        {
            // Frees the list entry at selectIndex, drops any held list selection and the bed's
            // resource data, refreshes the button, then clears the love display and the bed. Bed 0
            // clears the first id and any other index clears the second.
            listField.changeStateSelectCard(false, selectIndex);
            listField.releaseSelectCard();
            resourceField.RemoveSelectData(bedIndex);

            checkButton();

            ResetBanketsudo();
            operationField.removeSelectBed(bedIndex);

            if (bedIndex == 0)
            {
                m_cardIdInRoom1 = 0;
            }
            else
            {
                m_cardIdInRoom2 = 0;
            }
        }

        private void RemoveAllCard()
        {
            // removeAllBed returns the list indices of the cards that were on beds, and each one
            // is freed in the list before the resource data is cleared.
            List<int> arry = operationField.removeAllBed();
            arry.ForEach(i =>
            {
                listField.changeStateSelectCard(false, i);
            });
            resourceField.RemoveALlData();
            
            checkButton();
        }

        /// <summary>
        /// 回復開始
        /// </summary>
        private void OnRecoveryClick()
        {

            // The mode set by the last checkButton decides the action.
            switch (recoveryButtonType)
            {
                case eRecoveryButtonType.Start:
                    //リソースの確認
                    UserResource resource = SingletonComponent<UserService>.Instance.resource;
                    FacilityPavilion.Recovery recovery = resourceField.GetResource();
                    List<long> resourceList = new List<long>();
                    bool isSetResource = true;
                    // Each need is checked on its own, and one shortfall is enough: need 100
                    // against 80 held opens the magic confirmation popup. Equal amounts count as
                    // enough.
                    if (resource.resource1 < recovery.needResource1) isSetResource = false;
                    if (resource.resource2 < recovery.needResource2) isSetResource = false;
                    if (resource.resource3 < recovery.needResource3) isSetResource = false;
                    if (resource.resource4 < recovery.needResource4) isSetResource = false;

                    // resourceList always holds the four needs in order, whichever popup opens.
                    resourceList.Add((long)recovery.needResource1);
                    resourceList.Add((long)recovery.needResource2);
                    resourceList.Add((long)recovery.needResource3);
                    resourceList.Add((long)recovery.needResource4);

                    if (isSetResource)
                    {
                        PavilionConfirmationPopUp.Context context = new PavilionConfirmationPopUp.Context();
                        // Both popups share the same callbacks, and their confirm passes the room
                        // after recovery has started to OnRecoveryDecisionClick.
                        context.onCloseEvent += OnRecoveryCloseClick;
                        context.onConfirmEvent += OnRecoveryDecisionClick;
                        context.room = operationField.GetSelectRoomData();
                        context.cards = operationField.GetRoomCardData();
                        context.data = pavilionData;
                        context.recovery = recovery;
                        context.resourceList = resourceList;
                        SingletonComponent<ViewService>.Instance.AddModalView(context);
                    }
                    else
                    {
                        PavilionMagicConfirmationPopUp.Context context = new PavilionMagicConfirmationPopUp.Context();
                        context.onCloseEvent += OnRecoveryCloseClick;
                        context.onConfirmEvent += OnRecoveryDecisionClick;
                        context.room = operationField.GetSelectRoomData();
                        context.cards = operationField.GetRoomCardData();
                        context.data = pavilionData;
                        context.recovery = resourceField.GetResource();
                        context.resourceList = resourceList;
                        SingletonComponent<ViewService>.Instance.AddModalView(context);
                    }
                    SingletonComponent<TutorialService>.Instance.OnCheckPoint();
                    break;
                case eRecoveryButtonType.Doing:
                    //時間短縮確認制御
                    PavilionImmediateExecutionPopUp.Context context2 = new PavilionImmediateExecutionPopUp.Context();
                    context2.onCloseEvent += OnImmediateExecutionCloseClick;
                    context2.onConfirmEvent += OnImmediateExecutionConfirmClick;
                    context2.room = operationField.GetSelectRoomData();
                    SingletonComponent<ViewService>.Instance.AddModalView(context2);
                    SingletonComponent<TutorialService>.Instance.OnCheckPoint();
                    break;
                case eRecoveryButtonType.End:
                    // Sends the finish request for the selected room and clears the love display
                    // and ids straight away, before the response arrives. AnalysisJson then
                    // refreshes the fields.
                    ArrayList param = new ArrayList();
                    FacilityPavilion.Room room = operationField.GetSelectRoomData();
                    param.Add(room.roomNumber);
                    StartCoroutine(CallRequest(eRequestType.RecoveryEnd, param));
                    ResetBanketsudo();
                    ResetCardIdInRoom();
                    SingletonComponent<TutorialService>.Instance.OnCheckPoint();
                    break;
            }
        }

        /// <summary>
        /// カードを選択する
        /// </summary>
        private void OnCardClick(Card info, int index, bool isSelect)
        {

            // A value of -1 means no bed is selected, so the card goes to a free bed. SetFreeBed
            // returns that bed's index, or -1 when no bed is free.
            int selectIndex = operationField.CheckSelectBed();
            if (selectIndex == -1)
            {
                int freeIndex = operationField.SetFreeBed(info, index);

                if (freeIndex > -1)
                {
                    listField.changeStateSelectCard(true, index);

                    //リソース枠設定
                    FacilityPavilion.Bed bed = operationField.GetSelectBedData(freeIndex);
                    resourceField.SetResourceData(bed, info, freeIndex);
                    // Bed 0 requests love only if bed 1 already has an id. Any other bed index
                    // counts as the second bed and always requests, sending whatever id bed 0
                    // holds.
                    if (freeIndex == 0)
                    {
                        m_cardIdInRoom1 = info.cardId;
                        if (m_cardIdInRoom2 != 0)
                        {
                            eRequestType type = eRequestType.GetLove;
                            ArrayList param = new ArrayList();
                            param.Add(m_cardIdInRoom1);
                            param.Add(m_cardIdInRoom2);
                            StartCoroutine(CallRequest(type, param));
                        }
                    }
                    else
                    {
                        m_cardIdInRoom2 = info.cardId;
                        eRequestType type = eRequestType.GetLove;
                        ArrayList param = new ArrayList();
                        param.Add(m_cardIdInRoom1);
                        param.Add(m_cardIdInRoom2);
                        StartCoroutine(CallRequest(type, param));
                    }
                }
                else
                {
                    // With no free bed the card stays held in the list, so a later bed click can
                    // place it through OnBedCardClick.
                    listField.setSelectCard(index);

                }


            }
            else
            {

                // A bed is selected, so the card replaces that bed's card. The id is updated
                // first, and the bed data is read before ChangeCard so the resource field gets the
                // new card for that bed.
                int selectBedIndex = operationField.GetSelectBedIndex();
                if (selectBedIndex == 0)
                {
                    m_cardIdInRoom1 = info.cardId;
                }
                else
                {
                    m_cardIdInRoom2 = info.cardId;
                }

                FacilityPavilion.Bed bed = operationField.GetSelectBedData();
                // The previous card's list entry is freed before the new one is marked.
                listField.changeStateSelectCard(false, selectIndex);
                operationField.ChangeCard(info, index);
                listField.changeStateSelectCard(true, index);

                //リソース枠設定
                resourceField.SetResourceData(bed, info, selectBedIndex);

                // The love request is sent on every replacement, whatever the ids are.
                eRequestType type = eRequestType.GetLove;
                ArrayList param = new ArrayList();
                param.Add(m_cardIdInRoom1);
                param.Add(m_cardIdInRoom2);
                StartCoroutine(CallRequest(type, param));
            }

            checkButton();

            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// 設置されているカードを選択
        /// </summary>
        /// <param name="isSelect"></param>
        private void OnBedCardClick(bool isSelect, int cardIndex, int bedIndex)
        {
            // With no card held in the list the click only selects the bed, so the next list click
            // replaces that bed's card through OnCardClick.
            int selectCardIndex = listField.getSelectCardIndex();
            if (selectCardIndex == -1)
            {
                operationField.SetSelectBed(bedIndex);
            }
            else
            {
                // The held card goes onto the clicked bed, and the list entry at cardIndex is
                // freed.
                Card card = listField.getSelectCard();

                listField.changeStateSelectCard(false, cardIndex);
                operationField.ChangeCard(bedIndex, card, selectCardIndex);
                listField.changeStateSelectCard(true);

                //リソース枠設定
                FacilityPavilion.Bed bed = operationField.GetSelectBedData(bedIndex);
                resourceField.SetResourceData(bed, card, bedIndex);
                // Love is requested only when the other bed has a nonzero id.
                if (bedIndex == 0)
                {
                    m_cardIdInRoom1 = card.cardId;
                    if (m_cardIdInRoom2 != 0)
                    {
                        eRequestType type = eRequestType.GetLove;
                        ArrayList param = new ArrayList();
                        param.Add(m_cardIdInRoom1);
                        param.Add(m_cardIdInRoom2);
                        StartCoroutine(CallRequest(type, param));
                    }
                }
                else
                {
                    m_cardIdInRoom2 = card.cardId;
                    if (m_cardIdInRoom1 != 0)
                    {
                        eRequestType type = eRequestType.GetLove;
                        ArrayList param = new ArrayList();
                        param.Add(m_cardIdInRoom1);
                        param.Add(m_cardIdInRoom2);
                        StartCoroutine(CallRequest(type, param));
                    }
                }
            }
            checkButton();
        }

        /// <summary>
        /// Swaps the two ids so they follow their cards when the beds exchange them; for example 11
        /// and 22 become 22 and 11. No love request is sent, because the pair itself is unchanged.
        /// </summary>
        public void SwitchCardIdInRoom()
        {
            long cardId = m_cardIdInRoom1;
            m_cardIdInRoom1 = m_cardIdInRoom2;
            m_cardIdInRoom2 = cardId;
        }

        /// <summary>
        /// Zero marks both beds as empty for the later love checks.
        /// </summary>
        private void ResetCardIdInRoom()
        {
            m_cardIdInRoom1 = 0;
            m_cardIdInRoom2 = 0;
        }

        /// <summary>
        /// 設置されているカードのレベルアップウィンドウ
        /// </summary>
        private void OnBedLvUpClick(FacilityPavilion.Bed bed, int bedIndex)
        {
            // The popup receives the selected room, the bed, its index and the building id; its
            // confirm runs OnLvUpConfirmClick.
            PavilionBedLvUpPopUp.Context context = new PavilionBedLvUpPopUp.Context();
            context.onCloseEvent += OnLvUpCloseClick;
            context.onConfirmEvent += OnLvUpConfirmClick;
            context.room = operationField.GetSelectRoomData();
            context.bed = bed;
            context.bedIndex = bedIndex;
            context.buildingId = pavilionData.buildingId;
            SingletonComponent<ViewService>.Instance.AddModalView(context);

        }

        /// <summary>
        /// 開放ウィンドウ
        /// </summary>
        private void OnBedReleaceClick(FacilityPavilion.Bed bed)
        {
            // Works like the level-up popup without a bed index; its confirm runs
            // OnExpandConfirmClick.
            PavilionBedExpandPopUp.Context context = new PavilionBedExpandPopUp.Context();
            context.onCloseEvent += OnExpandCloseClick;
            context.onConfirmEvent += OnExpandConfirmClick;
            context.room = operationField.GetSelectRoomData();
            context.bed = bed;
            context.buildingId = pavilionData.buildingId;
            SingletonComponent<ViewService>.Instance.AddModalView(context);

        }

        /// <summary>
        /// タブ切り替え
        /// </summary>
        private void OnTabClick(int selectTabIndex)
        {
            // Clears the held card and every placed card before switching, so nothing from the old
            // room carries over to the new one.
            listField.releaseSelectCard();
            RemoveAllCard();
            operationField.SelectButton(selectTabIndex);
            resourceField.ChangeRoom(selectTabIndex);
            checkButton();

            // Runs after the new tab is selected, so a status 2 finish request targets the new
            // room.
            AutoRecovery();

            operationField.SetTabNotice();

            int sts = operationField.GetRoomStatus();
            bool isInactive = false;
            if (sts != 0)
            {
                isInactive = true;
            }
            listField.SetInactive(isInactive);

            // The love display and ids are cleared, then reloaded from the new room's beds unless
            // its status is 2, since a finish request is already under way.
            ResetBanketsudo();
            ResetCardIdInRoom();

            if(sts != 2)
            {
                // The tab index is used as the index into pavilionData.rooms.
                UpdateRoomBanketsudo(selectTabIndex);
            }
        }

        /// <summary>
        /// 状態変更の終了
        /// </summary>
        private void ChangeBedState()
        {
            // A bed state change only needs the button mode and sprites refreshed.
            checkButton();
        }

        /// <summary>
        /// 回復終了
        /// </summary>
        private void OnRecoveryCloseClick()
        {
        }

        /// <summary>
        /// Puts the room returned by the confirm popup into the selected entry and updates or
        /// removes viewCards entries for cards on its beds. It then refreshes each bed card in the
        /// list, reschedules notifications, redraws the fields and recomputes whether the list is
        /// inactive.
        /// </summary>
        private void OnRecoveryDecisionClick(FacilityPavilion.Room info)
        {
            int roomNumber = operationField.GetSelectRoomNumber();
            pavilionData.rooms[roomNumber] = info;

            updateViewCard(pavilionData.rooms[roomNumber]);

            info.beds.ForEach(i =>
            {
                if (i.card != null)
                {
                    listField.updateCard(i.card);
                }
            });

            UpdateLocalNotification();
            UpdateFacility();

            //非稼働か
            int sts = operationField.GetRoomStatus();
            bool isInactive = false;
            if (sts != 0)
            {
                isInactive = true;
            }
            listField.SetInactive(isInactive);
        }

        /// <summary>
        /// 全て完了してしまった
        /// </summary>
        private void AllCompCount(int roomNumber)
        {
            // The flag stops a second refresh popup while one is open; the confirm handlers clear
            // it.
            if (isUpdateWindow) return;
            // An open time-shortening popup is closed before the refresh popup is shown.
            var popup = SingletonComponent<ViewService>.Instance.GetView<PavilionImmediateExecutionPopUp>();
            if (popup != null)
            {
                SingletonComponent<ViewService>.Instance.RemoveView(popup);
            }

            const FacilityTimeOverUpdatePopUp.eWindowType WindowType = FacilityTimeOverUpdatePopUp.eWindowType.Pavilion;
            FacilityTimeOverUpdatePopUp.Context timeOverContext = new FacilityTimeOverUpdatePopUp.Context();
            timeOverContext.onClickConfirmPavilionEvent += OnTimeOverUpdateConfirmClick;
            timeOverContext.windowType = WindowType;
            SingletonComponent<ViewService>.Instance.AddModalView(timeOverContext);
            isUpdateWindow = true;
        }

        private void CompCount(int roomNumber, int bedNumber)
        {

            // Marks a single bed as finished in the operation field; the button may then switch to
            // End.
            operationField.RecoveryRoomBed(roomNumber, bedNumber);

            checkButton();
        }

        /// <summary>
        /// 即時完了
        /// </summary>
        private void OnImmediateExecutionConfirmClick(FacilityPavilion.Room room)
        {
            // Replaces the selected room, reschedules notifications and redraws the fields. The
            // card list and love display stay as they are.
            int roomNumber = operationField.GetSelectRoomNumber();
            pavilionData.rooms[roomNumber] = room;
            UpdateLocalNotification();
            UpdateFacility();
        }
        private void OnImmediateExecutionCloseClick()
        {
        }

        /// <summary>
        /// ベッドレベル解放確認
        /// </summary>
        private void OnLvUpConfirmClick(FacilityPavilion.Room room, FacilityPavilion.Bed bed, int bedIndex)
        {
            // The not-reset update keeps the current tab and bed selection.
            int roomNumber = operationField.GetSelectRoomNumber();
            pavilionData.rooms[roomNumber] = room;

            operationField.UpdateOperationNotReset(pavilionData);

            List<Card> cardList = operationField.GetRoomCardData();
            // The bed index can be past the end of the card list; for example, with one card and
            // bedIndex 1 the card is null and the resource field is left alone.
            Card card = cardList.Count > bedIndex ? cardList[bedIndex] : null;
            if (card != null)
            {
                resourceField.SetResourceData(bed, card, bedIndex);
            }

            // The completion popup opens after the fields reflect the new bed level.
            PavilionLvUpCompletionPopUp.Context context = new PavilionLvUpCompletionPopUp.Context();
            context.onCloseEvent += OnLvUpCompletionCloseClick;
            context.bed = bed;
            SingletonComponent<ViewService>.Instance.AddModalView(context);

        }
        private void OnLvUpCloseClick()
        {
        }

        /// <summary>
        /// ベッド拡張確認
        /// </summary>
        private void OnExpandConfirmClick(FacilityPavilion.Room room)
        {
            // Same replacement as for level-up. The sound plays after the completion popup opens.
            int roomNumber = operationField.GetSelectRoomNumber();
            pavilionData.rooms[roomNumber] = room;

            operationField.UpdateOperationNotReset(pavilionData);

            PavilionAddCompletionPopUp.Context context = new PavilionAddCompletionPopUp.Context();
            context.onCloseEvent += OnAddCompletionCloseClick;
            context.room = room;
            SingletonComponent<ViewService>.Instance.AddModalView(context);

            // Plays a fixed sound effect key on the common channel.
            SingletonComponent<SoundService>.Instance.PlaySe("_10130001", SoundService.AudioSourceChannel.COMMON);
        }
        private void OnExpandCloseClick()
        {
        }

        private void OnAddCompletionCloseClick()
        {
        }
        private void OnLvUpCompletionCloseClick()
        {
        }

        /// <summary>
        /// バックにアプリを切り替える時の処理
        /// </summary>
        /// <param name="isPause"></param>
        void OnApplicationPause(bool isPause)
        {
            // The popup only appears on resume (isPause false) and only when
            // TutorialService.already is false.
            if (isPause == false && SingletonComponent<TutorialService>.Instance.already == false)
            {
                bool showUpdatePopUp = false;
                this.pavilionData.rooms.ForEach(room =>
                {
                    room.beds.ForEach(bed =>
                    {
                        // Any bed with a card whose id is nonzero and whose bedStatus is not 2
                        // triggers the popup; for example, a single occupied bed with status 1 is
                        // enough.
                        if (bed.card != null && bed.card.cardId != 0 && bed.bedStatus != 2)
                        {
                            showUpdatePopUp = true;
                        }
                    });
                });

                if (showUpdatePopUp)
                {
                    // Both the time-shortening popup and the start confirmation popup are closed
                    // before the refresh popup opens.
                    var popup = SingletonComponent<ViewService>.Instance.GetView<PavilionImmediateExecutionPopUp>();
                    if (popup != null)
                    {
                        SingletonComponent<ViewService>.Instance.RemoveView(popup);
                    }
                    var popup2 = SingletonComponent<ViewService>.Instance.GetView<PavilionConfirmationPopUp>();
                    if (popup2 != null)
                    {
                        SingletonComponent<ViewService>.Instance.RemoveView(popup2);
                    }

                    const FacilityTimeOverUpdatePopUp.eWindowType WindowType = FacilityTimeOverUpdatePopUp.eWindowType.Pavilion;
                    FacilityTimeOverUpdatePopUp.Context timeOverContext = new FacilityTimeOverUpdatePopUp.Context();
                    timeOverContext.onClickConfirmPavilionEvent += OnTimeOverUpdateConfirmClickFromResume;
                    // The shown room's number comes back as updateRoomNumber in
                    // OnTimeOverUpdateConfirmClickFromResume.
                    timeOverContext.updateRoomNumber = operationField.GetSelectRoomNumber();
                    timeOverContext.windowType = WindowType;
                    SingletonComponent<ViewService>.Instance.AddModalView(timeOverContext);
                    // Setting the flag keeps AllCompCount from opening a second refresh popup.
                    isUpdateWindow = true;
                }
            }
        }

        //画面遷移からの復帰
        private void OnTimeOverUpdateConfirmClick(JsonObject json, int updateRoomNumber)
        {
            // The flag is cleared before the null check, so a refresh popup can still open later
            // even when no data came back.
            isUpdateWindow = false;
            if (json == null) return;

            JsonDictionary rooms = json.dictionary;
            pavilionData.setRooms(rooms);

            // Keeps the current selection. The resource field is rebuilt only when the updated
            // room is the one shown; for example, updated room 2 with room 2 shown is rebuilt, but
            // not with room 1 shown.
            operationField.UpdateOperationNotReset(pavilionData);
            checkButton();

            //現在表示中の部屋を更新した場合
            int currentRoomNumber = operationField.GetSelectRoomNumber();
            if (updateRoomNumber == currentRoomNumber)
            {
                resourceField.Setup(pavilionData, currentRoomNumber);
            }
        }

        //アプリ復帰からの
        private void OnTimeOverUpdateConfirmClickFromResume(JsonObject json, int updateRoomNumber)
        {
            // After a resume, the whole view is rebuilt rather than only the rooms.
            isUpdateWindow = false;
            StartCoroutine(RefreshView(json, updateRoomNumber));
        }

        /// <summary>
        /// 廟室・カード情報更新後にビュー更新
        /// </summary>
        private IEnumerator RefreshView(JsonObject json, int updateRoomNumber)
        {
            // Follows the same steps as SetField, but the rooms come from the popup's JSON, the
            // operation field opens on updateRoomNumber and the animation is not reloaded. The
            // card fetch must finish before the list setup.
            JsonDictionary rooms = json.dictionary;
            pavilionData.setRooms(rooms);

            //カード一覧取得
            yield return StartCoroutine(CallRequest(eRequestType.GetCards));

            //廟室オペレーション初期設置
            operationField.Setup(pavilionData, updateRoomNumber);

            //カードリスト初期設置
            listField.Setup(allCards, viewCards);

            //非稼働か
            int sts = operationField.GetRoomStatus();
            bool isInactive = false;
            if (sts != 0)
            {
                isInactive = true;
            }
            listField.SetInactive(isInactive);

            //リソースリセット
            resourceField.Setup(pavilionData, updateRoomNumber);

            // The button is set before AutoRecovery, which finishes the room if its status is 2.
            checkButton();

            AutoRecovery();

            UpdateRoomBanketsudo(updateRoomNumber);
        }

        /// <summary>
        /// 通常好感度ウィンドウ終了
        /// </summary>
        private void OnLoveUpCloseClick()
        {

        }

        /// <summary>
        /// 好感度ウィンドウ終了
        /// </summary>
        private void OnTalkCloseClick()
        {
            // Restarts the main theme that recoveryCardData stopped when it opened the talk view.
            ResetBanketsudo();
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme);
        }

        /// <summary>
        /// 好感度アニメーションのロード
        /// </summary>
        private void OnLoadLwfPlayer(LWF.Movie movie)
        {
            // The handler removes itself on the first render and sets isLoad, so it runs once per
            // load.
            loveLwfPlayer.CurrentMovie.lwf._root
            .AddEventHandler("render", delegate (LWF.Movie moviePlayer) {
                moviePlayer.lwf._root.ClearEventHandler("render");
                isLoad = true;
            });
        }

        /// <summary>
        /// ローカル通知制御
        /// 回復時間に達する前にアプリを終了したときに通知を無くす
        /// </summary>
        private void UpdateLocalNotification()
        {
            // Clears every pavilion notification, then schedules one for each room whose remaining
            // time is above 0, with restTime as the delay. Room numbers 1 to 4 each map to their
            // own slot and any other number gets none. For example, room 1 with restTime 0 and
            // room 3 with restTime 600 schedule only slot 3, with a delay of 600.
            LocalNotificationService.ClearLocalNotification(LocalNotificationService.NotificationType.PavilionAll);
            List<FacilityPavilion.Room> restList = pavilionData.rooms.Where(r => r.restTime > 0).ToList<FacilityPavilion.Room>();
            if (restList.Any())
            {
                restList.ForEach(restRoom =>
                {
                    // The room number indexes the number table used in the notification text, and
                    // the lookup runs before the switch.
                    string kansuji = QuestStage.Constants.KanjiNumber[restRoom.roomNumber];
                    switch (restRoom.roomNumber)
                    {
                        case 1:
                            {
                                LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Pavilion1, $"第{kansuji}廟室の英傑が回復しました", $"第{kansuji}廟室の英傑が回復しました", restRoom.restTime);
                            }
                            break;
                        case 2:
                            {
                                LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Pavilion2, $"第{kansuji}廟室の英傑が回復しました", $"第{kansuji}廟室の英傑が回復しました", restRoom.restTime);
                            }
                            break;
                        case 3:
                            {
                                LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Pavilion3, $"第{kansuji}廟室の英傑が回復しました", $"第{kansuji}廟室の英傑が回復しました", restRoom.restTime);
                            }
                            break;
                        case 4:
                            {
                                LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Pavilion4, $"第{kansuji}廟室の英傑が回復しました", $"第{kansuji}廟室の英傑が回復しました", restRoom.restTime);
                            }
                            break;
                        default:
                            break;
                    }
                });
            }
        }
    }
}
