/*
 * Runs the generation-2 gacha selection screen, where the player picks two owned generation-2
 * cards, one for each side, and spends magic to draw a new card from them. On load it fetches the
 * magic cost, the owned cards (keeping only generation 2) and the card-book entries of generations
 * 2 and 1, then lists the cards as small frames in the saved sort and filter order. Clicking a
 * small frame fills the left or right big frame, and the delete button on a big frame empties that
 * side again. DrawStart sends both cards' sequence ids to the server, and the reply leads to a
 * cost-change modal, a talk view or a result view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Quavibex
{
    public class GachaSelectGeneration2View : GachaSelectBaseView
    {
        [SerializeField]
        private UnityEngine.UI.Text cardNumText;

        [SerializeField]
        private GameObject charFramePrefab;

        [SerializeField]
        private GameObject charEmptyFramePrefab;

        [SerializeField]
        private GameObject selectedCharFramePrefab;

        [SerializeField]
        private ScrollPager scrollPager;

        [SerializeField]
        private SortFilterButton sortFilterButton;

        [SerializeField]
        private UnityEngine.UI.Button charaDetailButton1;

        [SerializeField]
        private UnityEngine.UI.Button charaDetailButton2;

        private GachaCharFrameGeneration2 selectSmallFrameLeft;
        private GachaCharFrameGeneration2 selectSmallFrameRight;
        private GachaSelectedFrameGeneration2 selectBigFrameLeft;
        private GachaSelectedFrameGeneration2 selectBigFrameRight;
        /// <summary>
        /// Owned cards after the current filter and sort, in display order; SetSortFilter rebuilds
        /// it, and it also sets the page order of the card detail view.
        /// </summary>
        private List<Models.Card> sortFilterCards;
        /// <summary>
        /// Side clicked first since the last reset; FrameClickedLeft and FrameClickedRight write it
        /// only while it is SELECT_NONE, and loading and InheritancePopupCloseButton reset it.
        /// </summary>
        private SelectDirection decisionMainCard;
        /// <summary>
        /// Card-book rows grouped under job-id keys; fetched only while still null, with
        /// generation-1 rows appended to the generation-2 rows of the same key.
        /// </summary>
        private JsonDictionary cardBooksDictionary;
        /// <summary>
        /// Eight placeholder frames made by CreateFrameList; SetSortFilter shows some of them to
        /// pad the last page.
        /// </summary>
        private List<GameObject> m_emptyFrameList = new List<GameObject>();
        /// <summary>
        /// Context passed in when the view opens; it can carry the two cards chosen before so they
        /// can be restored.
        /// </summary>
        private Context context;
        public class Context : ViewContext
        {
            public Models.Card selectCard1;
            public Models.Card selectCard2;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            m_generation = 2;

            {
                var rpc = RpcService.Instance;
                var responce = rpc.ObtainResponse();
                // One response object is reused for every call, so each result is handled before
                // the next call fills it again.
                yield return rpc.CallWait(Commands.Gacha.GetNeedMagic(0), responce);
                OnGetNeedMagic(responce.result);
                yield return rpc.CallWait(Commands.CardBox.GetCardsAll(false), responce);
                OnRpcCardBoxGetCardsAll(responce.result);
                if (cardBooksDictionary == null)
                {
                    yield return rpc.CallWait(Commands.CardBook.GetCards(2), responce);
                    // A primitive result means no dictionary came back; the error is shown and
                    // loading stops before the screen is initialized.
                    if (responce.result.IsPrimitive)
                    {
                        ErrorService.Instance.ShowError(-1, "一覧の取得に失敗しました");
                        yield break;
                    }
                    cardBooksDictionary = responce.result.dictionary;
                    yield return rpc.CallWait(Commands.CardBook.GetCards(1), responce);
                    if (responce.result.IsPrimitive)
                    {
                        ErrorService.Instance.ShowError(-1, "一覧の取得に失敗しました");
                        yield break;
                    }
                    // Appending each generation-1 row to the generation-2 row with the same job-id
                    // key lets one lookup by job id cover both generations.
                    responce.result.dictionary.ToList().ForEach((row) =>
                    {
                        cardBooksDictionary[row.Key].collection.AddRange(row.Value.collection);
                    });
                }
            }
            // Both detail buttons start disabled; SetActiveDeleteBtnBigFrameLeft and
            // SetActiveDeleteBtnBigFrameRight enable them once a big frame shows a card.
            this.decisionMainCard = SelectDirection.SELECT_NONE;
            this.cardNumText.text = m_cardList.Count.ToString();
            this.charaDetailButton1.interactable = false;
            this.charaDetailButton2.interactable = false;
            Initialized();
            SetSortFilter();
            yield break;
        }

        public override void SetSelectMessage()
        {
            selectMessageText.text = string.Format("二体の{0}英傑を選択してください", "桜代");
        }

        /// <summary>ガチャ選択後の戻るボタンが押された場合</summary>
        public override void InheritanceInitialized()
        {
            // The saved value packs three settings in decimal digits: order in the ones digit,
            // condition in the tens and hundreds, filter from the thousands up. For example 2153
            // gives order 3, condition 15 and filter 2, the same layout SetSortFilter writes.
            var SelectFilterSortCardGacha = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardGacha");

            var nOrder = SelectFilterSortCardGacha % 10;
            var nCond = (SelectFilterSortCardGacha / 10) % 100;
            var nFilter = SelectFilterSortCardGacha / 1000;

            // Both change callbacks are SetSortFilter, so any change on the sort-filter button
            // re-lists the frames and saves the new packed value.
            this.sortFilterButton.SetupCard((SortCard.eConditionType)nCond, (SortCard.eOrderType)nOrder, (FilterCard.eFilterType)nFilter, SetSortFilter, SetSortFilter, SortFilterView.CardShowConditionType.All, SortFilterView.CardShowFilterType.All);

            // If the tutorial service is already flagged, the screen runs in tutorial mode;
            // otherwise tutorial 24 is started when it is among the user's tutorial ids.
            if(SingletonComponent<TutorialService>.Instance.already)
            {
                this.isTutorial = true;
            }
            else 
            { 
                UserService.Instance.status.tutorialIds.ForEach(tutorial =>
                {
                    if (tutorial.tutorialId == 24)
                    {
                        SingletonComponent<TutorialService>.Instance.TutorialStart(tutorial.tutorialId);
                        isTutorial = true;
                    }
                });
            }

            //左拡大図の詳細ボタン
            charaDetailButton1.OnClickAsObservable().Subscribe(_ => OnClickCharaDetailButton(buttonType.Left));
            //右拡大図の詳細ボタン
            charaDetailButton2.OnClickAsObservable().Subscribe(_ => OnClickCharaDetailButton(buttonType.Right));

            // When the context carries both earlier choices, the selection popup is skipped and
            // the screen opens in the confirm state with both cards restored.
            if (context != null && context.selectCard1 != null && context.selectCard2 != null)
            {
                selectCharPopup.SetActive(false);
                noSelectPopup.SetActive(true);
                gachaButton.SetButtonActive(true);
                selectMessageText.text = "この二体の英傑でよろしいですか？";
                SetBeforeCard();
            }
        }
        /// <summary>リザルト画面からバックで戻ってきた時に直前に選択していたカードを立ち上がらせる</summary>
        public override void SetBeforeCard()
        {
            // Frames are matched by cardSeqId, so the restore works on a rebuilt list; a frame
            // matching the first card goes to the left, and the else-if keeps it off the right
            // side.
            for (var i = 0; i < m_smallFrameList.Count; i++)
            {
                if (m_smallFrameList[i].GetCard().cardSeqId == context.selectCard1.cardSeqId)
                {
                    m_smallFrameList[i].SetSelectFrameActive(true);
                    SetSmallFrameLeft(m_smallFrameList[i]);
                    SetActiveBigFrameLeft(true);
                    SetDataBigFrameLeft(m_smallFrameList[i].GetCard());
                    SetActiveDeleteBtnBigFrameLeft(true);
                }
                else if (m_smallFrameList[i].GetCard().cardSeqId == context.selectCard2.cardSeqId)
                {
                    m_smallFrameList[i].SetSelectFrameActive(true);
                    SetSmallFrameRight(m_smallFrameList[i]);
                    SetActiveBigFrameRight(true);
                    SetDataBigFrameRight(m_smallFrameList[i].GetCard());
                    SetActiveDeleteBtnBigFrameRight(true);
                }
            }
        }

        //CardBoxGetCardsAll
        private void OnRpcCardBoxGetCardsAll(JsonObject result)
        {
            // The whole list is replaced and cards of any other generation are dropped, so
            // cardNumText counts only generation-2 cards.
            m_cardList = new List<Models.Card>();
            JsonCollection cards_json = result.collection;
            cards_json.ForEach(dictionary =>
            {
                Models.Card card = new Models.Card((JsonDictionary)dictionary);
                // 二世代カード
                if (card.generation == 2)
                {
                    m_cardList.Add(card);
                }
            });
        }

        /// <summary>ガチャを引く</summary>
        public void OnGachaDrawGeneration2(JsonObject result)
        {
            var resultDictionary = result.dictionary;
            m_drawInfo = new Models.GachaDraw(resultDictionary);

            // If the server's cost differs from the cost the player saw, a modal shows the old and
            // new cost, and closing it continues to the talk or result view; on this path the
            // review reservation and the notification update below are not run.
            if (m_needMagic != m_drawInfo.needMagic)
            {
                var changeNedMakicContext = new GachaChangeNeedMagicView.Context()
                {
                    beforeMagicNum = m_needMagic,
                    afterMagicNum = m_drawInfo.needMagic,
                    clickClose = OnCloseChangeMagicView
                };
                SingletonComponent<ViewService>.Instance.AddModalView(changeNedMakicContext);
            }
            else
            {
                // A review prompt is reserved when any drawn card id passes
                // CheckIncludeReviewLastId and the review service allows the GetCard type.
                var card = m_drawInfo.cards.Where((drawnCard) => CheckIncludeReviewLastId(drawnCard.cardId.ToString())).FirstOrDefault();
                if (card != null && Singleton<AppReviewService>.Instance.CheckReviewable(AppReviewType.GetCard))
                {
                    Singleton<AppReviewService>.Instance.Reserve(AppReviewType.GetCard);
                }

                UpdateLocalNotification();

                // 会話画面または結果画面へ
                this.ShowTalkOrResultView();
            }
        }

        private void OnCloseChangeMagicView()
        {
            ShowTalkOrResultView();
        }

        private void ShowTalkOrResultView()
        {
            SoundService.Instance.Stop(string.Empty);
            // 出生メッセージがあれば会話画面を、なければガチャ結果画面へ
            if (m_drawInfo.messages.message1 != null &&
            m_drawInfo.messages.message2 != null &&
            m_drawInfo.messages.bornMessage != null)
            {
                // The talk view receives both chosen cards and the whole draw, while the result
                // view receives only the first drawn card.
                var talkView = new GachaTalkView.Context()
                {
                    eTalkType = GachaTalkView.TalkType.Gacha2,
                    selectCard1 = m_selectCard1,
                    selectCard2 = m_selectCard2,
                    gachaDraw = m_drawInfo
                };
                SingletonComponent<ViewService>.Instance.ChangeView(talkView);
            }
            else
            {
                var resultView = new GachaResultBaseView.Context()
                {
                    drawCard = m_drawInfo.cards[0]
                };
                SingletonComponent<ViewService>.Instance.ChangeView(resultView);
            }

            // The selection view hides itself once the next view has been requested.
            base.gameObject.SetActive(false);
        }

        public override void InheritancePopupCloseButton()
        {
            // Clearing the first-clicked side lets the next frame click set it again.
            decisionMainCard = SelectDirection.SELECT_NONE;
        }

        private void SetSortFilter()
        {
            sortFilterCards = new List<Models.Card>();
            // The cards are filtered first and then sorted; the empty list made on the line before
            // is replaced.
            sortFilterCards = FilterCard.GetFilterCard(m_cardList, sortFilterButton.CardFilterType);
            sortFilterCards = SortCard.GetCardSortList(sortFilterCards, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);

            // All pager children and empty frames are hidden, then only the small frames whose
            // cardSeqId is in the sorted list are shown again, visited in sorted order.
            scrollPager.DeactiveAllChild();
            m_emptyFrameList.ForEach(obj => obj.SetActive(false));
            for (var i = 0; i < sortFilterCards.Count; i++)
            {
                for (var j = 0; j < m_smallFrameList.Count; j++)
                {
                    if (m_smallFrameList[j].GetCard().cardSeqId == sortFilterCards[i].cardSeqId)
                    {
                        scrollPager.ActiveChild(m_smallFrameList[j].gameObject);
                        break;
                    }
                }
            }

            // Empty frames pad the list: with fewer than 8 cards, up to 8; otherwise up to the
            // next multiple of the page size, 4 on SP and 8 elsewhere. For example, 10 cards on SP
            // give 10 % 4 = 2 and so 2 empties, and 3 cards give 5 empties. At most 8 are ever
            // needed, matching the eight made in CreateFrameList.
            var ViewNum = ConfigService.Instance.General.IsSP() ? 4 : 8;
            var nMod = sortFilterCards.Count % ViewNum;
            if (sortFilterCards.Count < 8)
            {
                for (int i = 0; i < 8 - sortFilterCards.Count; i++)
                {
                    m_emptyFrameList[i].SetActive(true);
                    // Moving each shown empty to the last sibling keeps the padding after the card
                    // frames.
                    m_emptyFrameList[i].transform.SetAsLastSibling();
                }
            }
            else if (nMod > 0)
            {
                for (int i = 0; i < ViewNum - nMod; i++)
                {
                    m_emptyFrameList[i].SetActive(true);
                    m_emptyFrameList[i].transform.SetAsLastSibling();
                }
            }
            // Every re-list returns the pager to the first page.
            scrollPager.SetForcePageOne();

            // Packs order + condition × 10 + filter × 1000 and saves at once so
            // InheritanceInitialized can restore it; unpacking only gives back the same values
            // while the order stays below 10 and the condition below 100.
            var SelectFilterSortCardGacha = (int)sortFilterButton.CardOrderType + ((int)sortFilterButton.CardConditionType * 10) + ((int)sortFilterButton.CardFilterType * 1000);
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardGacha", SelectFilterSortCardGacha);
            SingletonComponent<SaveDataService>.Instance.Save();
        }

        private void OnUpdateByMailBox()
        {
            var rpc = RpcService.Instance;
            // Re-fetches the owned cards, then rebuilds every frame, which also clears both
            // selections, and refreshes the count.
            rpc.Call(Commands.CardBox.GetCardsAll(false), result =>
            {
                OnRpcCardBoxGetCardsAll(result);
                CreateFrameList();
                this.cardNumText.text = m_cardList.Count.ToString();
            });
        }

        public override void CreateFrameList()
        {
            // Selections are cleared before the frames are destroyed, because
            // SlectFrameDeleteClick turns off the highlight on the selected small frame itself.
            if (GetSmallFrameLeft() != null)
            {
                //左上の所持カード選択状態を解除
                SlectFrameDeleteClick(SelectDirection.SELECT_LEFT);
            }
            if (GetSmallFrameRight() != null)
            {
                //右上の所持カード選択状態を解除
                SlectFrameDeleteClick(SelectDirection.SELECT_RIGHT);
            }
            //小フレーム削除
            scrollPager.AllChildDestroy();
            m_smallFrameList = new List<GachaCharFrameBase>();
            // One small frame is made for each owned card in m_cardList order; SetSortFilter later
            // decides which of them are visible.
            m_cardList.ForEach(card =>
            {
                //枠を作る
                var cardFrame = Instantiate(charFramePrefab);
                scrollPager.SetChild(cardFrame);
                var cardFrameScript = cardFrame.GetComponent<GachaCharFrameBase>();
                cardFrameScript.Initialized();
                //小フレームにクリックとマウスオーバーのイベントを設定
                cardFrameScript.SetEventClick(FrameClick);
                cardFrameScript.SetEventMouseOver(FramePointerEnter);
                cardFrameScript.SetEventMouseOut(FramePointerExit);
                //小フレームにデータを渡す
                cardFrameScript.SetData(card);
                //小フレームをリスト化
                m_smallFrameList.Add(cardFrameScript);
            });

            // The eight empty frames are destroyed and made again on each rebuild, and
            // SetSortFilter then shows as many as are needed.
            m_emptyFrameList.ForEach(empty => Destroy(empty));
            m_emptyFrameList = new List<GameObject>();
            for (int i = 0; i < 8; i++)
            {
                var obj = Instantiate(charEmptyFramePrefab);
                scrollPager.Add(obj);
                m_emptyFrameList.Add(obj);
            }

            SetSortFilter();
        }

        //上部拡大図プレハブ
        public override void CreateSelectFrame()
        {
            //左上拡大図
            var frame1 = Instantiate(selectedCharFramePrefab);
            // Each big frame sits under its base at local position zero, and its delete callback
            // receives the side given to SetDirection.
            frame1.transform.SetParent(selectChar1Base.transform, false);
            frame1.transform.localPosition = Vector3.zero;
            selectBigFrameLeft = frame1.GetComponent<GachaSelectedFrameGeneration2>();
            selectBigFrameLeft.SetEventDeleteClick(SlectFrameDeleteClick);
            selectBigFrameLeft.SetDirection(SelectDirection.SELECT_LEFT);
            //右上拡大図
            var frame2 = Instantiate(selectedCharFramePrefab);
            frame2.transform.SetParent(selectChar2Base.transform, false);
            frame2.transform.localPosition = Vector3.zero;
            selectBigFrameRight = frame2.GetComponent<GachaSelectedFrameGeneration2>();
            selectBigFrameRight.SetEventDeleteClick(SlectFrameDeleteClick);
            selectBigFrameRight.SetDirection(SelectDirection.SELECT_RIGHT);
        }

        public override void FrameClickedLeft()
        {
            // Only the first side clicked is kept until the value is reset.
            if (decisionMainCard == SelectDirection.SELECT_NONE)
            {
                decisionMainCard = SelectDirection.SELECT_LEFT;
            }
        }
        public override void SetSmallFrameLeft(GachaCharFrameBase frame)
        {
            if (frame != null)
            {
                // The cast throws if the frame is not a GachaCharFrameGeneration2.
                selectSmallFrameLeft = (GachaCharFrameGeneration2)frame;
            }
            else
            {
                selectSmallFrameLeft = null;
            }
        }
        public override GachaCharFrameBase GetSmallFrameLeft()
        {
            if (selectSmallFrameLeft != null)
            {
                return selectSmallFrameLeft;
            }
            else
            {
                return null;
            }
        }

        public override void FrameClickedRight()
        {
            if (decisionMainCard == SelectDirection.SELECT_NONE)
            {
                decisionMainCard = SelectDirection.SELECT_RIGHT;
            }
        }
        public override void SetSmallFrameRight(GachaCharFrameBase frame)
        {
            if (frame != null)
            {
                selectSmallFrameRight = (GachaCharFrameGeneration2)frame;
            }
            else
            {
                selectSmallFrameRight = null;
            }
        }
        public override GachaCharFrameBase GetSmallFrameRight()
        {
            if (selectSmallFrameRight != null)
            {
                return selectSmallFrameRight;
            }
            else
            {
                return null;
            }
        }

        //▼消去削除ボタンが押されたとき
        public override void SlectFrameDeleteClick(SelectDirection selectDirection)
        {
            // Reopens the selection popup, records which side is being refilled, disables the OK
            // button and restores the prompt text.
            selectCharPopup.SetActive(true);
            noSelectPopup.SetActive(false);
            m_selectDirection = selectDirection;
            this.okButton.interactable = false;
            SetSelectMessage();

            // Expects a small frame to be selected on the given side, which CreateFrameList checks
            // before it calls this.
            if (selectDirection == SelectDirection.SELECT_LEFT)
            {
                SetActiveBigFrameLeft(false);
                SetActiveDeleteBtnBigFrameLeft(false);
                GetSmallFrameLeft().SetSelectFrameActive(false);
                SetSmallFrameLeft(null);
                charSelect1Button.enabled = true;
                // This side's dummy select button is shown and the other side's dummy is hidden.
                dummyCharSelect1Button.gameObject.SetActive(true);
                dummyCharSelect2Button.gameObject.SetActive(false);
            }
            else if (selectDirection == SelectDirection.SELECT_RIGHT)
            {
                SetActiveBigFrameRight(false);
                SetActiveDeleteBtnBigFrameRight(false);
                GetSmallFrameRight().SetSelectFrameActive(false);
                SetSmallFrameRight(null);
                charSelect2Button.enabled = true;
                dummyCharSelect2Button.gameObject.SetActive(true);
                dummyCharSelect1Button.gameObject.SetActive(false);
            }
        }

        public override void SetActiveBigFrameLeft(bool active)
        {
            selectBigFrameLeft.SetActive(active);
        }
        public override void SetDataBigFrameLeft(Models.Card card)
        {
            selectBigFrameLeft.SetData(card);
            selectBigFrameLeft.Setup(card.skillList);
        }
        public override void SetActiveDeleteBtnBigFrameLeft(bool active)
        {
            // The detail button follows the delete button, so it can be pressed only while a card
            // is shown on that side.
            selectBigFrameLeft.SetDeleteButtonActive(active);
            charaDetailButton1.interactable = active;
        }
        public override void SetActiveBigFrameRight(bool active)
        {
            selectBigFrameRight.SetActive(active);
        }
        public override void SetDataBigFrameRight(Models.Card card)
        {
            selectBigFrameRight.SetData(card);
            selectBigFrameRight.Setup(card.skillList);
        }
        public override void SetActiveDeleteBtnBigFrameRight(bool active)
        {
            selectBigFrameRight.SetDeleteButtonActive(active);
            charaDetailButton2.interactable = active;
        }

        public override void DrawStart()
        {
            var rpc = RpcService.Instance;
            var itemId = 0L;
            // Item id 0 is sent when no item box is set.
            if (m_itemBox != null)
            {
                itemId = m_itemBox.itemId;
            }
            // Both sides must hold a selected frame here; the cards are kept in m_selectCard1 and
            // m_selectCard2 for the talk view.
            m_selectCard1 = GetSmallFrameLeft().GetCard();
            m_selectCard2 = GetSmallFrameRight().GetCard();
            rpc.Call(Commands.Gacha.DrawGeneration_2(m_selectCard1.cardSeqId, m_selectCard2.cardSeqId, itemId, m_needMagic), result =>
            {
                OnGachaDrawGeneration2(result);
                this.cardNumText.text = m_cardList.Count.ToString();
            });
        }

        /// <summary>拡大図詳細ボタンクリック</summary>
        private void OnClickCharaDetailButton(buttonType type)
        {
            // Builds the detail view's page list from the card-book row of every card in
            // sortFilterCards, in display order, stamping display_order 0, 1, 2 and so on; rows
            // are looked up by job id and by the card id converted with
            // CardHelper.ConvertGeneration1New.
            var cardDetailContext = new CardCollectionDetailView.Context();
            var cards = new JsonCollection();
            var orderNum = 0;
            sortFilterCards.ForEach(cardModel =>//本来指定の世代ファイルのリストだけを参照したいので。
            {
                var card = (JsonCollection)cardBooksDictionary[cardModel.jobId.ToString()];
                var fineCard = card.Find(j => (long)j["card_id"] == CardHelper.ConvertGeneration1New(cardModel.cardId));
                fineCard["display_order"] = JsonObject.Create(orderNum++);
                cards.Add(fineCard);
            });

            // Finds the chosen side's position in sortFilterCards by cardSeqId and writes it as
            // display_order on the matching row, so the detail view opens at that card; for
            // example, the third listed card gets 2.
            if (type == buttonType.Left)
            {
                orderNum = 0;
                while (orderNum < sortFilterCards.Count)
                {
                    if (sortFilterCards[orderNum].cardSeqId == GetSmallFrameLeft().GetCard().cardSeqId)
                    {
                        break;
                    }
                    orderNum++;
                }
                cardDetailContext.card = cards.Find(j => (long)j["card_id"] == CardHelper.ConvertGeneration1New(GetSmallFrameLeft().GetCard().cardId));
                cardDetailContext.card["display_order"] = JsonObject.Create(orderNum);
            }
            else
            {
                orderNum = 0;
                while (orderNum < sortFilterCards.Count)
                {
                    if (sortFilterCards[orderNum].cardSeqId == GetSmallFrameRight().GetCard().cardSeqId)
                    {
                        break;
                    }
                    orderNum++;
                }
                cardDetailContext.card = cards.Find(j => (long)j["card_id"] == CardHelper.ConvertGeneration1New(GetSmallFrameRight().GetCard().cardId));
                cardDetailContext.card["display_order"] = JsonObject.Create(orderNum);
            }
            cardDetailContext.cards = cards;
            cardDetailContext.resetNewIconAction += ResetNewIcon;
            cardDetailContext.isShowPagerButtons = true;
            SingletonComponent<ViewService>.Instance.AddView(cardDetailContext);
        }

        private void ResetNewIcon(long cardId)
        {
        }

        /// <summary>
        /// Tells OnClickCharaDetailButton which big frame's card to open.
        /// </summary>
        private enum buttonType
        {
            Left = 0x01,
            Right = 0x02,
        }
    }
}
