/*
 * Card detail screen. OnViewDidLoad reads the Context to choose which action, close and background
 * elements are visible, then Initialized shows the 3D character with a rarity effect, fills the
 * info and detail panels, starts the UV animation and wires buttons and panel events. Sale,
 * synthesis and class-up open further views whose close callbacks update m_cardInfo, m_allCardList
 * and isDirty and run Setup again; auto-equip and unequip-all send RPCs whose response replaces
 * the card in the list. Closing fires CloseEvent with the possibly changed list and the dirty
 * flag, then removes the view.
 */
using Quavibex.Models;
using Quavibex.Development;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class AllUnitInfoView : ViewBase
    {
        [SerializeField]
        private Button saleButton;     //売却
        [SerializeField]
        private Button synthesisButton;     //合成
        [SerializeField]
        private Button classUpButton;
        [SerializeField]
        private Button closeWindowButton;   //全カード一覧から飛んできたWindow用で開いているWindowへ戻る
        [SerializeField]
        private Button backWindowButton;    //全カード一覧に戻る
        [SerializeField]
        private Button closeListButton;     //全カード一覧から飛んできたWindow用で開いているWindowと全カード一覧を閉じる

        [SerializeField]
        private UICharacterUp uiCharacter;      //下画面のキャラクターView
        [SerializeField]
        private CardInfoPanel cardInfo;         //情報表示
        [SerializeField]
        private AllUnitInfoDetailPanel detailPanel;    //ページスライド

        [SerializeField]
        private HomeButtonSub homeButton;       //HOMEに戻るボタン

        [SerializeField]
        private GameObject uvAnimatorPrefab;
        [SerializeField]
        private GameObject uvAnimatorContainer;

        [SerializeField]
        private UnityEngine.Canvas canvas;      //全体
        [SerializeField]
        private UnityEngine.Canvas backCanvas;  //閉じた時のまま

        [SerializeField]
        private GameObject camera3d;
        [SerializeField]
        private GameObject panelIcon;

        [SerializeField]
        private GameObject header;   //ヘッダー背景部
        [SerializeField]
        private GameObject bgImage;  //背景
        [SerializeField]
        private GameObject bgBlack;  //背景が黒い時

        public GameObject Camera3d { get { return this.camera3d; } }
        public string BgKey { get; private set; } // 背景Key

        //カードデータ
        Card m_cardInfo;
        List<Card> m_allCardList;     //All Card

        UVAnimationTester m_uiAnimeter;

        /// <summary>
        /// Set by child view callbacks and RPC responses and passed out through CloseEvent, so the
        /// list screen learns whether cards changed.
        /// </summary>
        private bool isDirty = false; //変更点があるか
        #region コールバック

        /// <summary>
        /// Starts as an empty lambda so it can be invoked without a null check; the context's
        /// closeWindow is added to it, and adding null leaves it unchanged.
        /// </summary>
        private event Action<List<Card>, bool> CloseEvent = (List<Card> i, bool j) => { }; //カスタム画面の閉じるボタンを押した時のイベント

        public class Context : ViewContext
        {
            public Card selectCard;
            public List<Card> cardAll;
            public Action<List<Card>, bool> closeWindow;
            public bool subButtonEnable;
            public CloseButtonType closeType;
            public BackgroundType bgType;
            public string bgKey;
        }

        #endregion

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();

            m_cardInfo = context.selectCard;
            m_allCardList = context.cardAll;
            CloseEvent += context.closeWindow;
            BgKey = context.bgKey;
            // subButtonEnable shows or hides the sale, synthesis and class-up buttons together.
            saleButton.gameObject.SetActive(context.subButtonEnable);
            synthesisButton.gameObject.SetActive(context.subButtonEnable);
            classUpButton.gameObject.SetActive(context.subButtonEnable);
            // The List close type shows the close-list and back buttons; any other type shows only
            // closeWindowButton.
            closeListButton.gameObject.SetActive(context.closeType == CloseButtonType.List);
            backWindowButton.gameObject.SetActive(context.closeType == CloseButtonType.List);
            closeWindowButton.gameObject.SetActive(context.closeType != CloseButtonType.List);

            // Image shows the header, background image and home button; Black shows only the black
            // background.
            header.SetActive(context.bgType == BackgroundType.Image);
            bgImage.gameObject.SetActive(context.bgType == BackgroundType.Image);
            bgBlack.SetActive(context.bgType == BackgroundType.Black);
            homeButton.gameObject.SetActive(context.bgType == BackgroundType.Image);
            homeButton.HomeButtonLwf.gameObject.SetActive(context.bgType == BackgroundType.Image);

            Initialized();

            yield break;
        }

        private void Initialized()
        {
            Setup();
            SetupUvAnimator();

            SetButton();
            cardInfo.Initialized();
            // Panel and home button handlers are attached here once; the later Setup calls from
            // callbacks do not add them again.
            cardInfo.CloseWindowEvent += OnDetailClosePopUp;
            cardInfo.ClickAutoEquipmentButtonEvent += OnAutoEquipment;
            cardInfo.ClickUnEquipAllButtonEvent += OnUnEquipAll;
            homeButton.Setup();
            homeButton.onClickEvent += OnClickBackButton;
        }


        // 3D,背景初期化
        private void Setup()
        {
            camera3d.SetActive(true);

            // Falls back to card id 0 when no card was passed.
            var cardId = m_cardInfo != null ? m_cardInfo.cardId : 0;
            uiCharacter.ShowCharacter(cardId);

            var cardIdInfo = new CardHelper.CardIdInfo(cardId);

            //レアリティ★5以上はレア演出
            int rarity = int.Parse(cardIdInfo.Rarity.ToString());
            // Rarity from the parsed card id picks the effect: 5 or more plays rare, 3 or 4 plays
            // normal, lower stops any effect.
            if (rarity >= 5)
            {
                uiCharacter.PlayEffect("rare");
            }
            else if (rarity >= 3)
            {
                uiCharacter.PlayEffect("normal");
            }
            else
            {
                uiCharacter.StopEffect();
            }

            // ステータスへ
            cardInfo.Setup(m_allCardList, m_cardInfo);
            cardInfo.SetOnPointEnterDelegate(OnMouseOverParameterArea);
            cardInfo.SetOnPointExitDelegate(OnMouseExitParameterArea);
            detailPanel.Setup(m_cardInfo);
            detailPanel.gameObject.SetActive(true);
            if (m_cardInfo.canPromoto)
                classUpButton.interactable = true;
            else
                classUpButton.interactable = false;
            // 売却ボタンの制御
            if (m_cardInfo.location == 0
                && !m_cardInfo.mainCard
                && !m_cardInfo.locked
                && !m_cardInfo.provisional)
            {
                // Sale is allowed only for a card at location 0 that is not the main card, not
                // locked and not provisional.
                saleButton.interactable = true;
            }
            else
            {
                saleButton.interactable = false;
            }

        }

        //AnimationCharactor
        public void SetupUvAnimator()
        {
            // 現在の表示物を削除
            foreach (Transform cardTransform in this.uvAnimatorContainer.transform)
            {
                // Existing animator instances are destroyed so only the new one remains; Destroy
                // takes effect at the end of the frame.
                Destroy(cardTransform.gameObject);
            }

            GameObject uvObject = UnityEngine.Object.Instantiate<GameObject>(this.uvAnimatorPrefab);
            uvObject.transform.SetParent(uvAnimatorContainer.transform);
            uvObject.transform.localPosition = Vector3.zero;
            // Scale is copied from the prefab because SetParent keeps world scale.
            uvObject.transform.localScale = uvAnimatorPrefab.transform.localScale;

            // The prefab must have a UVAnimationTester on its first child.
            this.m_uiAnimeter = uvObject.transform.GetChild(0).GetComponent<UVAnimationTester>();
            this.m_uiAnimeter.Play(this.m_cardInfo, 1, "idle", 0, 30);
        }

        //ボタンのサブスクライブ
        private void SetButton()
        {
            saleButton.OnClickAsObservable().Subscribe(_ => OnClickSaleButton());
            synthesisButton.OnClickAsObservable().Subscribe(_ => OnClickSynthesisButton());
            classUpButton.OnClickAsObservable().Subscribe(_ => OnClickClassUpButton());
            // The back, close-window and close-list buttons all call the same handler.
            backWindowButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
            closeWindowButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
            closeListButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
        }
        #region コールバック

        // 売却・合成画面からのコールバック
        private void OnCloseSaleView(Card selectCard, bool isDirty)
        {
            // After a sale this view closes itself instead of returning to the detail, so the sold
            // card is removed by cardSeqId before the list is handed back.
            this.isDirty = isDirty;
            //売却でインスタンスが消えているので売却したインスタンスをリストから消す
            for (var i = 0; i < m_allCardList.Count; i++)
            {
                if (selectCard.cardSeqId == m_allCardList[i].cardSeqId)
                {
                    m_allCardList.RemoveAt(i);
                    break;
                }
            }

            //Listへコールバック発行
            CloseEvent(m_allCardList, this.isDirty);
            RemoveSelf();
        }

        private void OnClosePopUp(List<Card> cardAll, Card selectCard, bool isDirty)
        {
            // Class-up and synthesis return here; the canvases hidden before the child view are
            // restored, and Setup reloads the character and panels with the new card and list.
            this.isDirty = isDirty;

            //カード情報を更新
            m_cardInfo = selectCard;
            cardInfo.Setup(m_allCardList, selectCard);
            detailPanel.Setup(selectCard);
            m_allCardList = cardAll;

            canvas.gameObject.SetActive(true);
            backCanvas.gameObject.SetActive(true);
            // The animated character is shown only while the info panel is on its base info page.
            uvAnimatorContainer.SetActive(this.cardInfo.GetCurrentState() == CardInfoPanel.panelStates.baseInfo);
            Setup();
        }

        private void OnDetailClosePopUp(List<Card> cardAll, Card selectCard, bool isDirty)
        {
            // A detail close without changes leaves everything as it was.
            if (!isDirty)
            {
                return;
            }

            // Only raises the flag; a later clean close never resets it.
            this.isDirty = true;
            m_allCardList = cardAll;
            m_cardInfo = selectCard;

            canvas.gameObject.SetActive(true);
            backCanvas.gameObject.SetActive(true);
            uvAnimatorContainer.SetActive(this.cardInfo.GetCurrentState() == CardInfoPanel.panelStates.baseInfo);
            Setup();
        }
        #endregion

        private void OnAutoEquipment()
        {
            // Both RPCs answer with the updated card, handled by OnRpcCardBoxGetCard.
            var service = SingletonComponent<RpcService>.Instance;
            service.Call(Commands.CardBox.AutoEquip(m_cardInfo.cardSeqId), OnRpcCardBoxGetCard);
        }

        private void OnUnEquipAll()
        {
            var service = SingletonComponent<RpcService>.Instance;
            service.Call(Commands.CardBox.UnequipAll(m_cardInfo.cardSeqId), OnRpcCardBoxGetCard);
        }

        private void OnMouseOverParameterArea()
        {
        }

        private void OnMouseExitParameterArea()
        {
        }

        //モーダル表示時一旦全体のcanvasを殺す
        private void NoActiveCanvas()
        {
            // Handed to ClassUpView as beforeWinNoActive; OnClosePopUp turns these back on.
            canvas.gameObject.SetActive(false);
            backCanvas.gameObject.SetActive(false);
            uvAnimatorContainer.SetActive(false);
        }

        /// <summary>
        /// Called without an argument it hides the icon panel and the animator.
        /// </summary>
        public void ShowAnimationChara(bool isActive = false)
        {
            panelIcon.SetActive(isActive);
            uvAnimatorContainer.SetActive(isActive);
        }


        #region Rpcコールバック

        private void OnRpcCardBoxGetCard(JsonObject result)
        {
            this.isDirty = true;
            var dic = result.dictionary;
            // A new Card built from the response replaces the first list entry with the same
            // cardSeqId; only the info panel is refreshed, not the character or detail panel.
            this.m_cardInfo = new Card(dic);
            // リスト内のCardを置き換える

            for (var i = 0; i < this.m_allCardList.Count; i++)
            {
                if (this.m_cardInfo.cardSeqId == this.m_allCardList[i].cardSeqId)
                {
                    this.m_allCardList[i] = this.m_cardInfo;
                    break;
                }
            }

            this.cardInfo.Setup(this.m_allCardList, this.m_cardInfo);
        }

        #endregion

        #region OnClickイベント

        //売却ボタン
        private void OnClickSaleButton()
        {
            CardSaleCheckView.Context context = new CardSaleCheckView.Context();
            context.saleCard = m_cardInfo;
            context.closeWindow = this.OnCloseSaleView;

            SingletonComponent<ViewService>.Instance.AddView(context);
            // The 3D camera is switched off while the sale view is open; OnCloseSaleView closes
            // this view rather than turning it back on.
            this.Camera3d.SetActive(false);
        }

        //閉じるボタン
        private void OnClickCloseButton()
        {
            //Listへコールバック発行
            CloseEvent(m_allCardList, isDirty);
            // CloseEvent above hands back the list even when nothing changed, with isDirty telling
            // the receiver; the view then removes itself.
            RemoveSelf();
        }

        //合成ボタン
        private void OnClickSynthesisButton()
        {
            var context = new SynthesisView.Context();
            context.cardInfo = m_cardInfo;
            context.cardAll = m_allCardList;
            // Synthesis opens as a modal view and reports back through OnClosePopUp, whose Setup
            // turns the 3D camera on again.
            context.closeWindowInfo = OnClosePopUp;

            SingletonComponent<ViewService>.Instance.AddModalView(context);
            Camera3d.SetActive(false);
        }

        private void OnClickClassUpButton()
        {
            var context = new ClassUpView.Context();
            context.cardInfo = this.m_cardInfo;
            context.cardAll = this.m_allCardList;
            context.closeWindow = this.OnClosePopUp;
            // Class-up also receives NoActiveCanvas to hide this view's canvases, and closes
            // through OnClosePopUp like synthesis.
            context.beforeWinNoActive = this.NoActiveCanvas;

            SingletonComponent<ViewService>.Instance.AddView(context); ;
            this.Camera3d.SetActive(false);
        }

        private void OnClickBackButton()
        {
            // Going home replaces the view without firing CloseEvent.
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
        }
        #endregion

        /// <summary>
        /// Values match the partSlot cases used by AllUnitRuneView to pick the weapon, armor and
        /// accessory slots.
        /// </summary>
        public enum Part
        {
            PartNone = -1,
            PartWeapon = 0,
            PartArmor = 1,
            PartAccessory1 = 2,
            PartAccessory2 = 3,
        }
        public enum BackgroundType
        {
            Black,
            Image
        }
        public enum CloseButtonType
        {
            Window,
            List
        }
    }
}
