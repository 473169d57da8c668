/*
 * Runs the two-card selection screen for the generation 1 gacha, from loading the candidate cards
 * to handing off the draw result. OnViewDidLoad fetches the candidate list and the card book, and
 * the base view then builds the small frames in CreateFrameList and the two big slots in
 * CreateSelectFrame. Picking and removing cards keeps the small frames, the left and right slot
 * fields and the big frames in step. DrawStart sends either the normal draw or a tutorial draw.
 * OnGachaSindaiDraw then shows a cost-change modal or goes straight on to the talk or result view,
 * based on m_drawInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quavibex.Commands;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System.Linq;
using UniRx;

namespace Quavibex
{
    public class GachaSelectGeneration1View : GachaSelectBaseView
    {
        /// <summary>
        /// Passed in by the view service. Both selected cards must be set for
        /// InheritanceInitialized to restore an earlier pick.
        /// </summary>
        public class Context : ViewContext
        {
			/// <summary>
			/// Matched against small frames by cardSeqId in SetBeforeCard, not by cardId.
			/// </summary>
			public Card selectCard1 = null;
			public Card selectCard2 = null;
            public bool isTutorialRetry = false;
        }
        [SerializeField]
        private GameObject charFramePrefab = null;
        [SerializeField]
        private GameObject selectedCharFramePrefab;

        [SerializeField]
        private GameObject charFrameList;

        [SerializeField]
        private Button charaDetailButton1;
        [SerializeField]
        private Button charaDetailButton2;

        /// <summary>
        /// Shown only when the view is opened as a tutorial retry. Nothing in this class hides it
        /// again.
        /// </summary>
        [SerializeField]
        private GameObject tutorialRetryGuard;

        /// <summary>
        /// Small frames currently placed in the left and right slots. Null while a slot is empty.
        /// </summary>
        private GachaCharFrameGeneration1 selectSmallFrameLeft;
        private GachaCharFrameGeneration1 selectSmallFrameRight;

        private GachaSelectedFrameGeneration1 selectBigFrameLeft;
        private GachaSelectedFrameGeneration1 selectBigFrameRight;
        /// <summary>
        /// Card book entries keyed by the first three characters of a cardId string, with the card
        /// data at index 0. It is loaded at most once per instance because of the null check.
        /// </summary>
        private JsonDictionary cardBooks;

        private Context context;

        /// <summary>
        /// The candidate list must be read from the response before the card book call, because the
        /// same response object is reused for both requests.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            if (context.isTutorialRetry)
            {
                tutorialRetryGuard.SetActive(true);
            }
            this.m_generation = 1;
            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();
            // Here isTutorial follows only the tutorial service flag. InheritanceInitialized can
            // also set it from the user's tutorial ids.
            if(SingletonComponent<TutorialService>.Instance.already){
                isTutorial = true;
            }
            // 英傑ガチャの取得
            yield return rpc.CallWait(Commands.Gacha.GetGeneration_1(), responce);
            OnGetGeneration1(responce.result);

            if (cardBooks == null)
            {
                yield return rpc.CallWait(CardBook.GetCards(1), responce);
                // A primitive result counts as a failed fetch. The coroutine stops before
                // Initialized, so the screen is left unbuilt.
                if (responce.result.IsPrimitive)
                {
                    SingletonComponent<ErrorService>.Instance.ShowError(-1, "一覧の取得に失敗しました");
                    yield break;
                }
                cardBooks = responce.result.dictionary;
            }
            // The detail buttons start disabled. SetActiveDeleteBtnBigFrameLeft/Right enable them
            // once a slot holds a card.
            charaDetailButton1.interactable = false;
            charaDetailButton2.interactable = false;
            this.Initialized();
        }
        public override void SetSelectMessage()
        {
            this.selectMessageText.text = string.Format("二体の{0}英傑を選択してください", "神代");
        }

        /// <summary>
        /// Any tutorialIds entry with id 1 starts that tutorial and forces tutorial mode, which
        /// changes which need-magic and draw commands are used.
        /// </summary>
        public override void InheritanceInitialized()
        {
            if(SingletonComponent<TutorialService>.Instance.already){
                isTutorial = true;
            }else{
                SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i => {
                    if(i.tutorialId == 1){

                        SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
                        isTutorial = true;
                    }
                });
            }
			//自分の保持しているマジック数取得
			RpcService service = SingletonComponent<RpcService>.Instance;
			var response = service.ObtainResponse();
            if (isTutorial)
            {
                // The need-magic request is asynchronous, so m_needMagic is set only when
                // OnGetNeedMagic runs. The draw later compares against that cached value.
                service.Call(Commands.Tutorial.GetNeedMagic(), (result) =>
                {
                    OnGetNeedMagic(result);
                });
            }
            else
            {
                service.Call(Gacha.GetNeedMagic(), (result) =>
                {
                    OnGetNeedMagic(result);
                });
            }

            // Button 1 opens details for the left slot's card and button 2 for the right slot's
            // card.
            charaDetailButton1.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickCharaDetailButton(1);
            });
            charaDetailButton2.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickCharaDetailButton(2);
            });

			//遷移で戻ってきたとき
			if(context?.selectCard1 != null && context?.selectCard2 != null){
				this.selectCharPopup.SetActive(false);
				this.noSelectPopup.SetActive(true);
				this.gachaButton.SetButtonActive(true);
				this.selectMessageText.text = "この二体の英傑でよろしいですか？";
				SetBeforeCard();
			}
        }
		/// <summary>
		/// Relies on cardSeqId being the list index given in CreateFrameList, so frames must be
		/// built from the same card order. For example, selectCard1.cardSeqId 3 and
		/// selectCard2.cardSeqId 5 fill the left slot from frame 3 and the right slot from frame 5.
		/// Because of the else-if, a frame that matches card 1 is never also placed on the right.
		/// </summary>
		public override void SetBeforeCard(){
			for (int i = 0; i < this.m_smallFrameList.Count; ++i)
			{
				if (this.m_smallFrameList[i].GetCard().cardSeqId == context.selectCard1.cardSeqId){
					this.m_smallFrameList[i].SetSelectFrameActive(true);
					SetSmallFrameLeft(this.m_smallFrameList[i]);
					this.SetActiveBigFrameLeft(true);
					this.SetDataBigFrameLeft(this.m_smallFrameList[i].GetCard());
					this.SetActiveDeleteBtnBigFrameLeft(true);
				}else if (this.m_smallFrameList[i].GetCard().cardSeqId == context.selectCard2.cardSeqId){
					this.m_smallFrameList[i].SetSelectFrameActive(true);
					SetSmallFrameRight(this.m_smallFrameList[i]);
					this.SetActiveBigFrameRight(true);
					this.SetDataBigFrameRight(this.m_smallFrameList[i].GetCard());
					this.SetActiveDeleteBtnBigFrameRight(true);
				}
			}
		}
        /// <summary>
        /// Replaces m_cardList entirely. Each collection element is cast to JsonDictionary, so a
        /// non-dictionary element would throw.
        /// </summary>
        void OnGetGeneration1(JsonObject result)
        {
            m_cardList = new List<Card>();
            var collection = result.collection;
            collection.ForEach((dictionary) =>
            {
                var data = new Card((JsonDictionary)dictionary);
                m_cardList.Add(data);
            });
        }

        /// <summary>
        /// If the server's cost differs from the cached m_needMagic (for example 30 before, 50
        /// now), a modal shows both values. The hand-off then waits for that modal's close
        /// callback. That path skips the review reservation and the local notification update.
        /// </summary>
        public override void OnGachaSindaiDraw(JsonObject result)
        {
            var drawGeneration1 = result.dictionary;
            m_drawInfo = new GachaDraw(drawGeneration1);
            if (m_needMagic != m_drawInfo.needMagic)
            {
                GachaChangeNeedMagicView.Context context = new GachaChangeNeedMagicView.Context();
                context.beforeMagicNum = m_needMagic;
                context.afterMagicNum = m_drawInfo.needMagic;
                context.clickClose = OnCloseChangeMagicView;
                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
            else
            {
                // Takes the first drawn card whose id string passes CheckIncludeReviewLastId. A
                // review is reserved only if the review service also allows it.
                var targetCard = m_drawInfo.cards.Where(card => CheckIncludeReviewLastId(card.cardId.ToString())).FirstOrDefault();
                if (targetCard != null)
                {
                    if (Singleton<AppReviewService>.Instance.CheckReviewable(AppReviewType.GetCard))
                    {
                        Singleton<AppReviewService>.Instance.Reserve(AppReviewType.GetCard);
                    }
                }
                this.UpdateLocalNotification();
                this.ShowTalkOrResultView();
            }
        }
        /// <summary>
        /// Adds the result view on top for the given card and hides this view. It uses no draw
        /// info.
        /// </summary>
        public void OnGachaSindaiDrawTutorial(Card card){
            var context = new GachaResultBaseView.Context();
            context.drawCard = card;
            SingletonComponent<ViewService>.Instance.AddView(context);
            this.gameObject.SetActive(false);
        }
        
        // 神代チェンジ画面を閉じたとき
        void OnCloseChangeMagicView()
        {
            this.ShowTalkOrResultView();
        }
        // トーク画面か神代演出結果画面を出す
        void ShowTalkOrResultView()
        {    
            // Stops playing sound before the screen changes.
            SingletonComponent<SoundService>.Instance.Stop(string.Empty,1);
            // The talk view is used only when all three messages are present, and it also receives
            // the two selected cards. Otherwise the result view shows cards[0], so the draw must
            // contain at least one card.
            if(m_drawInfo.messages.message1 != null && m_drawInfo.messages.message2 != null && m_drawInfo.messages.bornMessage != null)
            {
                var context = new GachaTalkView.Context();
                context.eTalkType = GachaTalkView.TalkType.Gacha1;
                context.gachaDraw = m_drawInfo;
				context.selectCard1 = m_selectCard1;
				context.selectCard2 = m_selectCard2;
                SingletonComponent<ViewService>.Instance.ChangeView(context);
            }
            else
            {
                var context = new GachaResultBaseView.Context();
                context.drawCard = m_drawInfo.cards[0];
                SingletonComponent<ViewService>.Instance.ChangeView(context);
            }
            // This view is hidden after either branch, since ChangeView is not relied on to hide
            // it.
            this.gameObject.SetActive(false);
        }

        // ポップアップの閉じるを押した時
        public override void InheritancePopupCloseButton()
        {
        }

        // フレーム作成
        public override void CreateFrameList()
        {
            // 子オブジェクトのを削除
            foreach (Transform n in charFrameList.transform)
            {
                // Old frames are removed before rebuilding so that repeated calls do not stack
                // duplicates.
                GameObject.Destroy(n.gameObject);
            }
            int seqId = 0;
            m_smallFrameList = new List<GachaCharFrameBase>();
            foreach (var data in m_cardList)
            {
                var frame = GameObject.Instantiate(charFramePrefab) as GameObject;
                frame.transform.SetParent(charFrameList.transform, false);
                var frameComponent = frame.GetComponent<GachaCharFrameBase>();
                // Writes the sequence number into the Card itself. For example, the third card in
                // m_cardList gets cardSeqId 2.
                data.cardSeqId = seqId;

                // 共通の初期化処理
                frameComponent.Initialized();

                // コンポーネントをそれぞれ取得し、データをセット
                // カード詳細をだす用のイベントもここでセット
                frameComponent.SetEventClick(FrameClick);
                frameComponent.SetEventMouseOver(FramePointerEnter);
                frameComponent.SetEventMouseOut(FramePointerExit);
                frameComponent.SetData(data);

                // フレーム情報をListに格納
                m_smallFrameList.Add(frameComponent);

                seqId ++;
            }
        }
        // 大きなフレーム2つを作成する
        public override void CreateSelectFrame()
        {
            // Each big frame is placed at the origin of its base. Its delete button reports back
            // through SlectFrameDeleteClick with the slot's direction.
            var selectFrameObject = GameObject.Instantiate(selectedCharFramePrefab) as GameObject;
            selectFrameObject.transform.SetParent(this.selectChar1Base.transform, false);
            selectFrameObject.transform.transform.localPosition = Vector3.zero;
            selectBigFrameLeft = selectFrameObject.GetComponent<GachaSelectedFrameGeneration1>();
            selectBigFrameLeft.SetEventDeleteClick(SlectFrameDeleteClick);
            selectBigFrameLeft.SetDirection(GachaSelectBaseView.SelectDirection.SELECT_LEFT);

            var selectFrameObject2 = GameObject.Instantiate(selectedCharFramePrefab) as GameObject;
            selectFrameObject2.transform.SetParent(this.selectChar2Base.transform, false);
            selectFrameObject2.transform.transform.localPosition = Vector3.zero;
            selectBigFrameRight = selectFrameObject2.GetComponent<GachaSelectedFrameGeneration1>();
            selectBigFrameRight.SetEventDeleteClick(SlectFrameDeleteClick);
            selectBigFrameRight.SetDirection(GachaSelectBaseView.SelectDirection.SELECT_RIGHT);
        }

        /// <summary>
        /// The "as" cast turns a frame of another GachaCharFrameBase subclass into null, which
        /// leaves the slot empty.
        /// </summary>
        public override void SetSmallFrameLeft(GachaCharFrameBase frame)
        {
            if (frame != null)
            {
                this.selectSmallFrameLeft = frame as GachaCharFrameGeneration1;
            }
            else
            {
                this.selectSmallFrameLeft = null;
            }
        }

        public override GachaCharFrameBase GetSmallFrameLeft()
        {
            if (this.selectSmallFrameLeft != null)
            {
                return this.selectSmallFrameLeft;
            }
            return null;
        }

        public override void SetSmallFrameRight(GachaCharFrameBase frame)
        {
            if (frame != null)
            {
                this.selectSmallFrameRight = frame as GachaCharFrameGeneration1;
            }
            else
            {
                this.selectSmallFrameRight = null;
            }
        }

        public override GachaCharFrameBase GetSmallFrameRight()
        {
            if (this.selectSmallFrameRight != null)
            {
                return this.selectSmallFrameRight;
            }
            return null;
        }
        /// <summary>
        /// Reopens the picker for the cleared side and disables OK until a new card is chosen. The
        /// slot must be filled when this is called, because its small frame is dereferenced before
        /// it is cleared.
        /// </summary>
        public override void SlectFrameDeleteClick(GachaSelectBaseView.SelectDirection selectDirection)
        {
            this.selectCharPopup.SetActive(true);
            this.noSelectPopup.SetActive(false);
            m_selectDirection = selectDirection;

            this.okButton.interactable = false;
            this.SetSelectMessage();

            if (selectDirection == GachaSelectBaseView.SelectDirection.SELECT_LEFT)
            {
                this.SetActiveBigFrameLeft(false);
                this.SetActiveDeleteBtnBigFrameLeft(false);
                this.GetSmallFrameLeft().SetSelectFrameActive(false);
                this.SetSmallFrameLeft(null);
                this.charSelect1Button.enabled = true;
                // Only the cleared side's dummy button is shown, so the next pick targets that
                // slot.
                this.dummyCharSelect1Button.gameObject.SetActive(true);
                this.dummyCharSelect2Button.gameObject.SetActive(false);
            }
            else if (selectDirection == GachaSelectBaseView.SelectDirection.SELECT_RIGHT)
            {
                this.SetActiveBigFrameRight(false);
                this.SetActiveDeleteBtnBigFrameRight(false);
                this.GetSmallFrameRight().SetSelectFrameActive(false);
                this.SetSmallFrameRight(null);
                this.charSelect2Button.enabled = true;
                this.dummyCharSelect2Button.gameObject.SetActive(true);
                this.dummyCharSelect1Button.gameObject.SetActive(false);
            }
        }

        public override void SetActiveBigFrameLeft(bool active)
        {
            selectBigFrameLeft.SetActive(active);
        }

        public override void SetDataBigFrameLeft(Card card)
        {
            selectBigFrameLeft.SetData(card);
        }

        /// <summary>
        /// Outside the tutorial, the left detail button follows the delete button state. While the
        /// tutorial flag is set, it keeps whatever state it already has.
        /// </summary>
        public override void SetActiveDeleteBtnBigFrameLeft(bool active)
        {
            selectBigFrameLeft.SetDeleteButtonActive(active);
            if (!SingletonComponent<TutorialService>.Instance.already)
            {
                charaDetailButton1.interactable = active;
            }
        }

        public override void SetActiveBigFrameRight(bool active)
        {
            selectBigFrameRight.SetActive(active);
        }

        public override void SetDataBigFrameRight(Card card)
        {
            selectBigFrameRight.SetData(card);
        }

        /// <summary>
        /// Right-slot counterpart of SetActiveDeleteBtnBigFrameLeft, tied to charaDetailButton2.
        /// </summary>
        public override void SetActiveDeleteBtnBigFrameRight(bool active)
        {
            selectBigFrameRight.SetDeleteButtonActive(active);
            if (!SingletonComponent<TutorialService>.Instance.already)
            {
                charaDetailButton2.interactable = active;
            }
        }
        /// <summary>
        /// Both slots must be filled, because GetCard is called on both small frames. The item id
        /// is 0 when no item box is set.
        /// </summary>
        public override void DrawStart()
        {
            var service = SingletonComponent<RpcService>.Instance;
            long itemId = 0;
            if (m_itemBox != null)
            {
                itemId = m_itemBox.itemId;
            }
			m_selectCard1 = GetSmallFrameLeft().GetCard();
			m_selectCard2 = GetSmallFrameRight().GetCard();

            if (!isTutorial)
            {
                service.Call(Gacha.DrawGeneration_1(this.m_selectCard1.cardId, this.m_selectCard2.cardId, itemId, this.m_needMagic), (result) =>
                {
                    OnGachaSindaiDraw(result);
                });
            }
            else
            {
                // Stage comes from the first tutorialIds entry with id 1. If there is no such
                // entry, it stays 0 and falls through to DrawTutorial_2.
                int stage = 0;
                if (SingletonComponent<UserService>.Instance.status.tutorialIds.Count > 0)
                {
                    foreach (var tutorial in SingletonComponent<UserService>.Instance.status.tutorialIds)
                    {
                        if (tutorial.tutorialId == 1)
                        //memo:ハードコード
                        {
                            stage = tutorial.tutorialStage;
                            break;
                        }
                    }
                }
                // Only stage 1 uses DrawTutorial_1. Every other stage value uses DrawTutorial_2.
                if (stage == 1)
                {
                    service.Call(Commands.Tutorial.DrawTutorial_1(this.m_selectCard1.cardId, this.m_selectCard2.cardId), OnGachaSindaiDraw);
                }
                else
                {
                    service.Call(Commands.Tutorial.DrawTutorial_2(this.m_selectCard1.cardId, this.m_selectCard2.cardId), OnGachaSindaiDraw);
                }
            }
        }
        /// <summary>
        /// Builds the browsable list from the first entry of keys "101" through "108". It looks up
        /// the selected card by the first three digits of its id, so cardId 10412 maps to key
        /// "104". The id must have at least three digits, and cardBooks must already be loaded.
        /// </summary>
        void OnClickCharaDetailButton(int type)
        {
			var cards = new JsonCollection();
			for (var i = 1; i <= 8; i++ ){
				cards.Add(this.cardBooks[(100 + i).ToString()][0]);
			}

            CardCollectionDetailView.Context context = new CardCollectionDetailView.Context();
            context.isGeneration1 = true;
            if (type == 1)
            {
                context.card = this.cardBooks[this.GetSmallFrameLeft().GetCard().cardId.ToString().Substring(0, 3)][0];
            }else{
                context.card = this.cardBooks[this.GetSmallFrameRight().GetCard().cardId.ToString().Substring(0, 3)][0];
            }
            context.cards = cards;
            // The handler does nothing, but it is registered so the detail view has a callback to
            // invoke.
            context.resetNewIconAction += ResetNewIcon;

            SingletonComponent<ViewService>.Instance.AddView(context);
        }

        void ResetNewIcon(long cardId)
        {
        }
    }
}
