/*
 * Drives a screen where cards from the user's card box are placed into four assignment areas of
 * one facility building. On load it wires area, remove-button and card-list events, fetches the
 * whole card box, fills the card list, and then lays out the areas from the building's assignment
 * data. Clicks on cards and areas update the areas on screen first and then send an assign, swap
 * or unassign request. Each parsed response replaces the building data and re-fetches the card box
 * to refresh the list. Clicking a locked area opens the expansion popup, whose confirm callback
 * re-lays the areas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityAssignWindow : ViewBase
    {
        public delegate void OnCloseEvent();

        [SerializeField]
        private SwitchableImage backgroundImage;

        [SerializeField]
        private Text abilityText;

        [SerializeField]
        private FacilityCardBase cardBase;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button removeButton1;
        [SerializeField]
        private Button removeButton2;
        [SerializeField]
        private Button removeButton3;
        [SerializeField]
        private Button removeButton4;

        [SerializeField]
        private Text cardNumText;

        [SerializeField]
        private FacilityCardArea assignCardArea1;
        [SerializeField]
        private FacilityCardArea assignCardArea2;
        [SerializeField]
        private FacilityCardArea assignCardArea3;
        [SerializeField]
        private FacilityCardArea assignCardArea4;

        [SerializeField]
        private FacilityCardDetailWindow cardDetailWindow;

        /// <summary>
        /// Card currently shown in the hover detail window. It is compared by reference, so the
        /// window is rebuilt only when the hovered card changes.
        /// </summary>
        private Quavibex.Models.Card detailViewCard;

        /// <summary>
        /// Parallel arrays: area i and remove button i share an index. updateButton uses each
        /// area's stored index to pick its button.
        /// </summary>
        private FacilityCardArea[] assignAreas;
        private Button[] removeButtonList;

        /// <summary>
        /// Whole card box as last fetched. It is replaced with a fresh list on every parsed
        /// GetCardBox response.
        /// </summary>
        private List<Quavibex.Models.Card> cards;
        private List<FacilityCard> facilityAssignCards;
        /// <summary>
        /// Building data. It is replaced by the server's version after each assignment request and
        /// by the expansion popup's confirm callback.
        /// </summary>
        private Quavibex.Models.FacilityBuilding info;

        private enum eRequestType : int
        {
            GetCardBox = 0,
            SetAssign,
            ChangeAssign,
            UnsetAssign,
            AllUnsetAssign,
        }

        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;

            public Quavibex.Models.FacilityBuilding data;
        }

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Context取得
            context = viewLoadEvent.GetContext<Context>();
            info = context.data;

            backgroundImage.ChangeTexture(info.buildingId);

            removeButtonList = new Button[]{ removeButton1, removeButton2, removeButton3, removeButton4 };

            assignAreas = new FacilityCardArea[]{ assignCardArea1, assignCardArea2, assignCardArea3, assignCardArea4 };

            // カード配置エリアのイベント
            for (int i = 0; i < assignAreas.Length; i++) {
                // Every area reports lock clicks, normal clicks and pointer enter/leave to this
                // window, which coordinates selection between the areas and the card list.
                assignAreas[i].onClickLockEvent += new Action<int>(OnClickLock);
                assignAreas[i].onClickEvent += new Action<bool, Quavibex.Models.Card, int>(OnAssignAreaClick);
                assignAreas[i].onMouseAreaEvent += new Action<bool, Quavibex.Models.Card, int>(OnAssignArea);
                assignAreas[i].offMouseAreaEvent += new Action<bool, Quavibex.Models.Card, int>(OffAssignArea);
            }

            closeButton.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnCloseClick();
                });

            removeButton1.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnRemove1Click();
                });

            removeButton2.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnRemove2Click();
                });

            removeButton3.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnRemove3Click();
                });

            removeButton4.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnRemove4Click();
                });

            // カードベースイベント
            cardBase.onClickCardEvent += new Action<Quavibex.Models.Card, int, bool>(OnCardClick);
            cardBase.onMouseCardEvent += new Action<Quavibex.Models.Card, int, bool>(OnCardMouse);
            cardBase.offMouseCardEvent += new Action<Quavibex.Models.Card, int, bool>(OffCardMouse);

            // The card list and Setup both read cards, so they run only after the card box
            // response has been parsed.
            yield return StartCoroutine(CallRequest(eRequestType.GetCardBox));
            setCards();

            Setup();
        }

        void Setup()
        {
            Quavibex.Models.UserStatus user = SingletonComponent<UserService>.Instance.status;

            abilityText.text = info.current.abilityText;
            // Shows owned cards against the user's card limit, e.g. 37 cards with a limit of 100
            // gives "37/100" after the label.
            cardNumText.text = "英傑数 " + cards.Count.ToString() + "/" + user.maxCardCount.ToString();

            // The areas must be laid out first, because updateButton reads each area's card and
            // the index set there.
            setAssignCards();
            updateButton();
        }

        void setCards()
        {
            cardBase.Setup(cards);
        }

        void setAssignCards()
        {
            int assignCardCount = 0;
            if (info.assign.assignCards != null) {
                assignCardCount = info.assign.assignCards.Count;
            }

            for (int i = 0; i < assignAreas.Length; i++) {

                FacilityCardArea.eCardType type;
                Quavibex.Models.Card card = null;

                // Assigned cards fill areas from the front. Remaining areas below assignCapacity
                // are empty and the rest are locked. Example: one assigned card and capacity 2
                // give SET, EMPTY, LOCK, LOCK. The assigned-count test comes first, so an assigned
                // card is shown even at an index beyond capacity.
                if (i < assignCardCount) {
                    // カードデータの反映
                    type = FacilityCardArea.eCardType.SET;
                    card = info.assign.assignCards[i];
                } else if (i >= info.current.assignCapacity) {
                    // 開放されてないエリアの反映
                    type = FacilityCardArea.eCardType.LOCK;
                } else {
                    // 空の配置エリアの反映
                    type = FacilityCardArea .eCardType.EMPTY;
                }

                assignAreas[i].Setup(card, type);
                assignAreas[i].SetIndex(i);
            }
        }

        void updateButton()
        {
            foreach (FacilityCardArea assignArea in assignAreas)
            {
                Quavibex.Models.Card card = assignArea.GetCardData();
                // A remove button is enabled only while its area holds a card.
                removeButtonList[assignArea.GetIndex()].interactable = (card != null)? true: false;
            }
        }

        FacilityCardArea checkButton()
        {
            FacilityCardArea retArea = null;
            Quavibex.Models.Card info = null;
            for (int i = 0; i < assignAreas.Length; i++) {
                if (assignAreas[i].GetSelect()) {
                    retArea = assignAreas[i];
                    info = retArea.GetCardData();
                    break;
                }
            }

            if (info != null) {
                return retArea;
            }

            return null;
        }

        /// <summary>
        /// param carries card management IDs as boxed long values. The casts below unbox them, so
        /// callers must add values already cast to long, or unboxing throws InvalidCastException.
        /// </summary>
        IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            RpcService _rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response _response = _rpc.ObtainResponse();

            switch (type) {

            // カードボックス取得
            case eRequestType.GetCardBox:

                yield return _rpc.CallWait(
                    Quavibex.Commands.CardBox.GetCardsAll(false),
                    _response);

                break;

            // 施設に武将の配置
            case eRequestType.SetAssign:

                // param[0] : カード管理ID
                yield return _rpc.CallWait(
                    Quavibex.Commands.Facility.Assign(info.buildingId, (long)param[0], -1),
                    _response);

                break;

            // 施設の武将を交換
            case eRequestType.ChangeAssign:

                // param[0] : カード管理ID(配置する武将)
                // param[1] : カード管理ID(取り出す武将)
                yield return _rpc.CallWait(
                    Quavibex.Commands.Facility.Assign(info.buildingId, (long)param[0], (long)param[1]),
                    _response);

                break;

            // 武将を施設の配置から外す
            case eRequestType.UnsetAssign:

                // param[0] : カード管理ID
                yield return _rpc.CallWait(
                    Quavibex.Commands.Facility.Unassign(info.buildingId, (long)param[0]),
                    _response);

                break;

            // 施設に配置している武将すべて外す
            case eRequestType.AllUnsetAssign:

                yield return _rpc.CallWait(
                    Quavibex.Commands.Facility.UnassignAll(info.buildingId),
                    _response);

                break;

            }

            // Without a result nothing is parsed, so info and the card list keep their previous
            // values.
            if (_response.result != null) {
                AnalysisJson(_response.result, type);
            }
        }

        void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type) {

            // カードボックス取得
            case eRequestType.GetCardBox:

                JsonCollection collection = jsonObj.collection;
                // A fresh list is built each time, so an empty or missing collection yields an
                // empty card box rather than stale cards.
                cards = new List<Quavibex.Models.Card>();

                if (collection != null) {

                    collection.ForEach(i =>
                    {
                        Quavibex.Models.Card card = new Quavibex.Models.Card((JsonDictionary)i);
                        cards.Add(card);
                    });
                }

                break;

            // 施設への武将の配置設定
            case eRequestType.SetAssign:

                // Each assignment response carries the whole building, which replaces info. The
                // card box is then fetched again so the list is refreshed from the server.
                info = new Quavibex.Models.FacilityBuilding(jsonObj.dictionary);

                StartCoroutine(UpdateCard());

                break;

            // 施設の武将を交換
            case eRequestType.ChangeAssign:

                info = new Quavibex.Models.FacilityBuilding(jsonObj.dictionary);

                StartCoroutine(UpdateCard());

                break;

            // 施設への武将の配置解除
            case eRequestType.UnsetAssign:

                info = new Quavibex.Models.FacilityBuilding(jsonObj.dictionary);

                StartCoroutine(UpdateCard());

                break;

            // 施設に配置している武将すべて外す
            case eRequestType.AllUnsetAssign:

                info = new Quavibex.Models.FacilityBuilding(jsonObj.dictionary);

                StartCoroutine(UpdateCard());

                break;

            }
        }

        IEnumerator UpdateCard()
        {
            // Waits for the fresh card box before pushing it into the list, since cards is
            // replaced only once that response is parsed.
            yield return StartCoroutine(CallRequest(eRequestType.GetCardBox));
            cardBase.UpdateCard(cards);
        }

        void DestroyPopUp()
        {
        }

        void OnCloseClick()
        {
            // The window removes itself before notifying the opener.
            RemoveSelf();

            if (context.onCloseEvent != null) {
                context.onCloseEvent();
            }
        }

        // 削除処理
        void OnRemoveClick(int index)
        {
            if (assignAreas.Length < index) {
                return;
            }

            // An empty area has nothing to unassign, so the click is ignored.
            Quavibex.Models.Card info = assignAreas[index].GetCardData();
            if (info == null) {
                return;
            }

            // 通信＆確認
            eRequestType eType = eRequestType.UnsetAssign;
            ArrayList param = new ArrayList();
            // Cast to long so CallRequest can unbox it.
            param.Add((long)info.cardSeqId);
            StartCoroutine(CallRequest(eType, param));

            // The area is cleared and deselected at once, without waiting for the request to
            // finish. The button states then follow the emptied area.
            assignAreas[index].RemoveCard();
            assignAreas[index].SetUnselectCard();
            updateButton();
        }

        void OnRemove1Click()
        {
            OnRemoveClick(0);
        }

        void OnRemove2Click()
        {
            OnRemoveClick(1);
        }

        void OnRemove3Click()
        {
            OnRemoveClick(2);
        }

        void OnRemove4Click()
        {
            OnRemoveClick(3);
        }


        // カード選択
        void OnCardClick(Quavibex.Models.Card info, int index, bool bSelect)
        {
            // bSelect is the list card's current selection state, so clicking an already selected
            // card only deselects it.
            if (!bSelect) {
                // 外してるカードを選択したら

                FacilityCardArea retArea = null;

                // 選択中の配置エリアを探す
                for (int i = 0; i < assignAreas.Length; i++) {
                    if (assignAreas[i].GetSelect()) {
                        retArea = assignAreas[i];
                        break;
                    }
                }

                // A selected area takes the card. If the area was empty this is a plain assign.
                // Otherwise it is a swap that sends the new card's ID first and the displaced
                // card's ID second.
                if (retArea != null) {
                    // 配置エリアを選択してたら
                    // 配置エリアにカードがすでに配置されてるか取得
                    Quavibex.Models.Card orgInfo = retArea.GetCardData();

                    // カードリストかの選択を解除する
                    cardBase.releaseSelectCard();

                    // 配置エリアの選択解除を行う
                    retArea.SetUnselectCard();

                    // 配置エリアにカードをセットし、選択状態にする
                    retArea.Setup(info);

                    if (orgInfo == null) {
                        // 通信＆確認
                        eRequestType eType = eRequestType.SetAssign;
                        ArrayList param = new ArrayList();
                        param.Add((long)info.cardSeqId);
                        StartCoroutine(CallRequest(eType, param));

                    } else {
                        // 通信＆確認
                        eRequestType eType = eRequestType.ChangeAssign;
                        ArrayList param = new ArrayList();
                        param.Add((long)info.cardSeqId);
                        param.Add((long)orgInfo.cardSeqId);
                        StartCoroutine(CallRequest(eType, param));

                    }

                } else {
                    // 空の配置エリアを探してセットする
                    bool bFind = false;
                    // With no area selected, the card goes into the first area that accepts it
                    // through SetCardEmpty. That area also records the card's list index.
                    foreach(FacilityCardArea cardArea in assignAreas) {
                        bFind = cardArea.SetCardEmpty(info);
                        if (bFind) {
                            cardArea.SetSelectIndex(index);
                            break;
                        }
                    }

                    // When no area accepts it, the card stays selected in the list so a later
                    // click on an area can place it.
                    if (!bFind) {
                        // 空がなかったらカードリストで選択状態にしておく
                        cardBase.SetSelectCard(index);
                    } else {
                        // 空があったら
                        // 通信＆確認
                        eRequestType eType = eRequestType.SetAssign;
                        ArrayList param = new ArrayList();
                        param.Add((long)info.cardSeqId);
                        StartCoroutine(CallRequest(eType, param));
                    }
                }

            } else {
                // 外してるカードが選択状態になってたら解除する
                cardBase.releaseSelectCard();

            }

            updateButton();
        }

        // カードにポインタが乗った
        void OnCardMouse(Quavibex.Models.Card info, int index, bool bSelect)
        {
            if (detailViewCard != info) {
                detailViewCard = info;

                cardDetailWindow.Setup(detailViewCard);
            }

            // Places the detail window by the card's grid cell. nIndexY (index mod 4) steps 96
            // units along x, and nIndexX ((index / 4) mod 2) steps -170 along y. Example: index 5
            // gives (-287, -30), and index 9 wraps back to the top row.
            int nIndexY = (index % 4);
            int nIndexX = (index / 4) % 2;
            cardDetailWindow.SetPosition(new Vector3(-383 + nIndexY * 96, 140 + nIndexX * (-170), 0));
        }

        // カードからポインタが離れた
        void OffCardMouse(Quavibex.Models.Card info, int index, bool bSelect)
        {
            // Forgets the hovered card, so the next hover always rebuilds the detail window.
            detailViewCard = null;
            cardDetailWindow.Setup(detailViewCard);
        }

        // 配置エリアにカードをセットする
        void OnAssignAreaClick(bool bSelect, Quavibex.Models.Card info, int index)
        {
            // Clicking an already selected area only deselects it.
            if (bSelect) {
                assignAreas[index].SetUnselectCard();

            } else {
                // 他の配置エリアが選択状態になっているかどうか
                FacilityCardArea setcardArea = null;
                // Finds at most one other selected area and deselects it, keeping a reference to
                // it for a possible swap.
                for (int i = 0; i < assignAreas.Length; i++) {
                    if (i == index) {
                        continue;
                    }

                    if (assignAreas[i].GetSelect()) {
                        setcardArea = assignAreas[i];
                        assignAreas[i].SetUnselectCard();
                        break;
                    }
                }

                // カードリストでカードが選択状態になっているか
                Quavibex.Models.Card cardInfo = cardBase.getSelectCard();
                // A card selected in the list takes priority and goes into the clicked area. This
                // is an assign if the area was empty, or a swap that sends the list card's ID
                // first and the area's previous card's ID second.
                if (cardInfo != null) {
                    // 選択解除
                    cardBase.releaseSelectCard();

                    // 配置エリアに選択してるカード情報を配置
                    assignAreas[index].Setup(cardInfo);

                    if (info == null) {
                        // 通信＆確認
                        eRequestType eType = eRequestType.SetAssign;
                        ArrayList param = new ArrayList();
                        param.Add((long)cardInfo.cardSeqId);
                        StartCoroutine(CallRequest(eType, param));

                    } else {
                        // 通信＆確認
                        eRequestType eType = eRequestType.ChangeAssign;
                        ArrayList param = new ArrayList();
                        param.Add((long)cardInfo.cardSeqId);
                        param.Add((long)info.cardSeqId);
                        StartCoroutine(CallRequest(eType, param));

                    }
                } else if (setcardArea != null) {
                    // 他の配置エリアのカードを選択解除にして
                    // 選択状態だった配置エリアのカード情報を交換
                    Quavibex.Models.Card tempInfo = setcardArea.GetCardData();
                    // Swaps the cards and their list indices between the previously selected area
                    // and the clicked one. This branch changes only the areas on screen and sends
                    // no request.
                    int cardIndex = setcardArea.GetSelectCardIndex();

                    setcardArea.Setup(info);
                    setcardArea.SetSelectIndex(assignAreas[index].GetSelectCardIndex());

                    assignAreas[index].Setup(tempInfo);
                    assignAreas[index].SetSelectIndex(cardIndex);

                } else {
                    // カードリストでカードが選択されていなければ
                    assignAreas[index].SetSelectCard();
                }
            }

            // Runs on every path so the remove buttons match the areas' new contents.
            updateButton();
        }

        // 配置エリアにポインタが乗った
        void OnAssignArea(bool bSelect, Quavibex.Models.Card info, int index)
        {
            if (detailViewCard != info) {
                detailViewCard = info;

                cardDetailWindow.Setup(detailViewCard);
            }

            // Areas sit 140 units apart, e.g. index 2 puts the detail window at (205, 140).
            cardDetailWindow.SetPosition(new Vector3(-75 + 140 * index, 140, 0));
        }

        // 配置エリアからポインタが離れた
        void OffAssignArea(bool bSelect, Quavibex.Models.Card info, int index)
        {
            detailViewCard = null;
            cardDetailWindow.Setup(detailViewCard);
        }

        // 施設拡張 ボタンクリック
        void OnClickLock(int index)
        {
            // This local context shadows the window's own context field, which keeps the opener's
            // callbacks unchanged.
            FacilityAssignExpandPopUp.Context context = new FacilityAssignExpandPopUp.Context();
            context.data = info;
            context.onCloseEvent += new FacilityAssignExpandPopUp.OnCloseEvent(OnExpandCloseClick);
            context.onConfirmEvent += new FacilityAssignExpandPopUp.OnConfirmEvent(OnExpandConfirmClick);

            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        // 施設拡張 閉じる ボタンクリック
        void OnExpandCloseClick()
        {
            DestroyPopUp();
        }

        // 施設拡張 拡張する ボタンクリック
        void OnExpandConfirmClick(Quavibex.Models.FacilityBuilding info)
        {
            // The expanded building replaces info. Re-laying the areas then shows the slots within
            // the new capacity as empty instead of locked.
            this.info = info;

            DestroyPopUp();

            setAssignCards();

            // Plays a sound effect on the common channel once the expansion has been applied.
            SingletonComponent<SoundService>.Instance.PlaySe( "_10130001", SoundService.AudioSourceChannel.COMMON );
        }

    }
}
