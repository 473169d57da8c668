/*
 * A popup where the player spends magic to recover a quest jewel, either once or fully, or opens a
 * purchase screen. On load it fetches the current recovery costs by RPC, then Setup draws costs
 * and before/after magic and disables any option the player cannot afford. A decision button sends
 * a recovery RPC. AnalysisJson then either shows a warning popup, whose confirm fetches jewel
 * status, or fetches status right away. A status response updates jewelData, schedules a local
 * notification, removes this popup and fires onDecisionEvent. The fields context, jewelData and
 * userResource are shared between the load, refresh and response handlers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;
using Quavibex.Commands;

namespace Quavibex
{
    public class BuyRubyPopUp : ViewBase
    {
        /// <summary>
        /// Supplied by the opener. data must hold the jewel to recover, and both callbacks are
        /// optional and checked for null before use.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public OnDecisionEvent onDecisionEvent;
            public QuestJewel data;
        }
        /// <summary>
        /// Called after the popup has removed itself through the close button. It is not called
        /// after a successful recovery.
        /// </summary>
        public delegate void OnCloseEvent();
        /// <summary>
        /// Receives the jewel after UpdateJewel has applied the latest status.
        /// </summary>
        public delegate void OnDecisionEvent(QuestJewel jewel);

        /// <summary>
        /// Selects both the RPC that CallRequest sends and the branch that AnalysisJson uses to
        /// parse the reply.
        /// </summary>
        private enum eRequestType
        {
            NeedMagic,
            JewelRecovery,
            JewelFullRecovery,
            GetJewel
        }

        [SerializeField]
        private Button oneDecisionButton;
        [SerializeField]
        private Text oneNeedMagicText;
        [SerializeField]
        private Text oneBeforeHaveMagicText;
        [SerializeField]
        private Text oneAfterHaveMagicText;

        [SerializeField]
        private Button fullDecisionButton;
        [SerializeField]
        private Text fullNeedMagicText;
        [SerializeField]
        private Text fullBeforeHaveMagicText;
        [SerializeField]
        private Text fullAfterHaveMagicText;

        [SerializeField]
        private Button buyButton;

        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// Taken from context.data. NeedMagic and GetJewel responses write their results into it,
        /// and Setup reads from it.
        /// </summary>
        private QuestJewel jewelData;
        /// <summary>
        /// Read once on load and again when the purchase modal closes, so the shown magic balance
        /// follows purchases.
        /// </summary>
        private UserResource userResource;
        private int needMagic;
        /// <summary>
        /// Written into an after-magic label in place of a number when the player lacks the magic
        /// for that option.
        /// </summary>
        private string SHORTAGE_MESSAGE = "不足しています";
        private Color SHORTAGE_COLOR = Color.red;
        private Context context;
        private Color oneAfterDefaultColor;
        private Color fullAfterDefaultColor;
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            // Captured before Setup can turn these labels red, so a later Setup call can restore
            // the original colors.
            oneAfterDefaultColor = oneAfterHaveMagicText.color;
            fullAfterDefaultColor = fullAfterHaveMagicText.color;

            jewelData = context.data;
            userResource = SingletonComponent<UserService>.Instance.resource;

            oneDecisionButton.OnClickAsObservable().Subscribe(_ => OnOneDecisionClick());
            fullDecisionButton.OnClickAsObservable().Subscribe(_ => OnFullDecisionClick());
            buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

            // Setup must wait for the cost fetch, because the costs it shows come from the
            // NeedMagic response.
            yield return StartCoroutine(CallRequest(eRequestType.NeedMagic));
            Setup();
        }

        private void Setup()
        {
            // If either value is null, nothing is drawn or disabled, and the labels keep their
            // prefab state.
            if (userResource != null && jewelData != null)
            {
                // Resets buttons and colors first, because Setup runs again after a purchase and
                // may need to undo an earlier shortage state.
                oneDecisionButton.interactable = true;
                fullDecisionButton.interactable = true;
                oneAfterHaveMagicText.color = oneAfterDefaultColor;
                fullAfterHaveMagicText.color = fullAfterDefaultColor;
                oneNeedMagicText.text = this.jewelData.recovery.recoveryNeedMagic.ToString();
                fullNeedMagicText.text = this.jewelData.recovery.fullRecoveryNeedMagic.ToString();
                // A rich-text balance with the cost in red. For example, magic 120 and cost 30
                // gives "120<color=red>(-30)</color>".
                oneBeforeHaveMagicText.text = string.Format("{0}<color=red>(-{1})</color>", userResource.magic, this.jewelData.recovery.recoveryNeedMagic);
                fullBeforeHaveMagicText.text = string.Format("{0}<color=red>(-{1})</color>", userResource.magic, this.jewelData.recovery.fullRecoveryNeedMagic);

                // When full recovery is affordable, both buttons stay enabled and
                // isHaveRecoveryNeedMagic is not checked.
                if (this.jewelData.recovery.isHaveFullRecoveryNeedMagic)
                {
                    oneAfterHaveMagicText.text = this.jewelData.recovery.minusRecoveryNeedMagic.ToString();
                    fullAfterHaveMagicText.text = this.jewelData.recovery.minusFullRecoveryNeedMagic.ToString();
                }
                else
                {
                    // Full recovery is disabled here. The one-time option is then checked on its
                    // own, so it can stay available.
                    fullAfterHaveMagicText.text = SHORTAGE_MESSAGE;
                    fullAfterHaveMagicText.color = SHORTAGE_COLOR;
                    fullDecisionButton.interactable = false;

                    if (this.jewelData.recovery.isHaveRecoveryNeedMagic)
                    {
                        oneAfterHaveMagicText.text = this.jewelData.recovery.minusRecoveryNeedMagic.ToString();
                    }
                    else
                    {
                        oneAfterHaveMagicText.text = SHORTAGE_MESSAGE;
                        oneAfterHaveMagicText.color = SHORTAGE_COLOR;
                        oneDecisionButton.interactable = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a response object, sends the RPC matching type, waits for the reply, and then hands
        /// any result to AnalysisJson.
        /// </summary>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (type)
            {
                case eRequestType.NeedMagic:  // jewel needmagic
                    yield return rpc.CallWait(Quest.GetQuestBetNeedMagic(), response);
                    break;
                case eRequestType.JewelRecovery:  // jewel recovery
                    // Sends the one-time cost currently held in jewelData.recovery, which is the
                    // value Setup displayed.
                    yield return rpc.CallWait(Quest.QuestBetRecovery(jewelData.recovery.recoveryNeedMagic), response);
                    break;
                case eRequestType.JewelFullRecovery:  // jewel full recovery
                    yield return rpc.CallWait(Quest.QuestBetFullRecovery(jewelData.recovery.fullRecoveryNeedMagic), response);
                    break;
                case eRequestType.GetJewel:
                    yield return rpc.CallWait(Quest.GetQuestBetStatus(), response);
                    break;

            }

            // When the result is null, nothing is parsed: the popup stays open and no callback
            // fires.
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.NeedMagic:
                    // Fills jewelData.recovery, which Setup then reads for the costs and
                    // affordability flags.
                    this.jewelData.SetRecovery(jsonObj.dictionary);
                    break;//------------------------------------
                case eRequestType.JewelRecovery:
                    // jewel recovery変更可否
                    bool is_change = jsonObj.dictionary.GetValue("is_change", false);
                    // If is_change is true, a warning popup is shown and the status fetch waits
                    // for its confirm. If false or missing, status is fetched at once below.
                    if (is_change == true)
                    {
                        // A missing use_magic defaults to 0. A value above 0 shows the cost-change
                        // warning with the old cost as before and this value as after. Any other
                        // value shows the other warning.
                        int nowMagic = (int)jsonObj.dictionary.GetValue("use_magic", 0L);
                        if (nowMagic > 0)
                        {
                            //回復用必要マナ上昇up
                            DeckSelectChangeNeedMagicWarningPopUp.Context popUp = new DeckSelectChangeNeedMagicWarningPopUp.Context();
                            popUp.onClickConfirmEvent += OnJewelNeedMagicWarningConfirmClick;
                            popUp.beforeText = this.jewelData.recovery.recoveryNeedMagic;
                            popUp.afterText = nowMagic;
                            SingletonComponent<ViewService>.Instance.AddView(popUp);
                            // This break leaves the switch, so the direct GetJewel call below is
                            // skipped until the warning is confirmed.
                            break;
                        }
                        else
                        {
                            // 回復用アイテム不足
                            DeckSelectRecoveryWarningPopUp.Context popUp = new DeckSelectRecoveryWarningPopUp.Context();
                            popUp.onClickConfirmEvent += OnRecoveryWarningConfirmClick;
                            SingletonComponent<ViewService>.Instance.AddView(popUp);
                            break;
                        }
                    }
                    StartCoroutine(CallRequest(eRequestType.GetJewel));
                    break;//---------------------------------
                case eRequestType.JewelFullRecovery:
                    bool is_change2 = jsonObj.dictionary.GetValue("is_change", false);
                    // Same flow as the one-time case, using the full-recovery cost. When use_magic
                    // is not positive, the limit warning is shown instead.
                    if (is_change2 == true)
                    {
                        int nowMagic = (int)jsonObj.dictionary.GetValue("use_magic", 0L);
                        if (nowMagic > 0)
                        {
                            //回復用必要マナ上昇up
                            DeckSelectChangeNeedMagicWarningPopUp.Context popUp = new DeckSelectChangeNeedMagicWarningPopUp.Context();
                            popUp.onClickConfirmEvent += OnJewelNeedMagicWarningConfirmClick;
                            popUp.beforeText = this.jewelData.recovery.fullRecoveryNeedMagic;
                            popUp.afterText = nowMagic;
                            SingletonComponent<ViewService>.Instance.AddView(popUp);
                            break;
                        }
                        else
                        {
                            // 回復用アイテム回数制限
                            DeckSelectRecoveryLimitWarningPopUp.Context popUp = new DeckSelectRecoveryLimitWarningPopUp.Context();
                            popUp.onClickConfirmEvent += OnRecoveryLimitWarningConfirmClick;
                            SingletonComponent<ViewService>.Instance.AddView(popUp);
                            break;
                        }
                    }
                    StartCoroutine(CallRequest(eRequestType.GetJewel));
                    break;//------------------------------
                case eRequestType.GetJewel:
                    JsonDictionary dic = jsonObj.dictionary;
                    this.jewelData.UpdateJewel(dic);//jewelデータ更新
                    // The status is cast to int and then divided with integer division. For
                    // example, 32 gives (32 - 2) / 10 = 3, and a missing value gives -2 / 10 = 0.
                    QuestJewel.LocalNotificationJewel((int)(dic.GetValue("quest_bet_status", 0L) - 2L) / 10);
                    // The popup removes itself before onDecisionEvent runs, and the callback
                    // receives the already-updated jewelData.
                    RemoveSelf();
                    if (context.onDecisionEvent != null)
                    {
                        context.onDecisionEvent(this.jewelData);
                    }
                    break;//-------------------------------
            }
        }

        //-------------------------------->onClick-------------
        //ルビー購入用画面表示
        private void OnBuyClick()
        {
            MagicView.Context popup = new MagicView.Context();
            popup.onCloseEvent += OnClickBuyPopUpCloseButton;
            // Opened as a modal. Its close callback triggers the refresh below, so the costs and
            // balance are redrawn after a purchase.
            SingletonComponent<ViewService>.Instance.AddModalView(popup);
        }
        private void OnOneDecisionClick()
        {
            StartCoroutine(CallRequest(eRequestType.JewelRecovery));
        }
        private void OnFullDecisionClick()
        {
            StartCoroutine(CallRequest(eRequestType.JewelFullRecovery));
        }
        private void OnCloseClick()
        {
            // Closing sends no RPC and leaves jewelData unchanged; the popup is removed before
            // onCloseEvent runs.
            RemoveSelf();
            if (context.onCloseEvent != null)
            {
                context.onCloseEvent();
            }
        }

        private void OnClickBuyPopUpCloseButton()
        {
            // Re-read so that Setup shows the balance as it stands after the modal closes.
            userResource = SingletonComponent<UserService>.Instance.resource;
            //setup更新
            StartCoroutine(RefreshSetup());
        }
        /// <summary>
        /// Repeats the load sequence: fetch costs, wait for the reply, then redraw.
        /// </summary>
        private IEnumerator RefreshSetup()
        {
            yield return StartCoroutine(CallRequest(eRequestType.NeedMagic));
            Setup();
        }
        /// <summary>
        /// Each of the three warning confirms fetches status, which leads to the same update,
        /// remove and decision-callback path as a direct success.
        /// </summary>
        private void OnJewelNeedMagicWarningConfirmClick()
        {
            StartCoroutine(CallRequest(eRequestType.GetJewel));
        }
        private void OnRecoveryLimitWarningConfirmClick()
        {
            StartCoroutine(CallRequest(eRequestType.GetJewel));
        }

        private void OnRecoveryWarningConfirmClick()
        {
            StartCoroutine(CallRequest(eRequestType.GetJewel));
        }
        //-------------------------------------------------
    }
}
