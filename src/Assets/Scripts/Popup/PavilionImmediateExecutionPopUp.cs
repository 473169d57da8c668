/*
 * Confirms finishing a pavilion soul recovery at once by paying magic. On load it reads the
 * tutorial service's flag: when it is set the cost is 0 and no estimate is fetched, otherwise it
 * waits for a server estimate based on the room's remaining time, and then it shows the balance
 * before and after. Confirming sends the skip request through the tutorial or facility command,
 * and the response replaces the room. If the estimated and consumed magic differ, a warning popup
 * comes first and the caller's confirm callback runs only after it is dismissed. The buy button
 * opens the magic purchase view and redraws on close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// あずまや休息即時完了ポップ
    /// </summary>
    public class PavilionImmediateExecutionPopUp : ViewBase
    {
        [SerializeField] private Text needMagicText;
        [SerializeField] private Text beforeMagicText;
        [SerializeField] private Text afterMagicText;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button buyButton;
        [SerializeField] private Button closeButton;
        /// <summary>
        /// Captured once at load; it decides both the zero cost and which skip command is sent.
        /// </summary>
        private bool isTutorial;
        private int needMagic;
        private Models.FacilityPavilion.Room room;

        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Models.FacilityPavilion.Room room);
        private enum eRequestType
        {
            GetNeedMagic,
            Skip
        }

        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;
            public Models.FacilityPavilion.Room room;
        }
        private Context context;

        /// <summary>
        /// 生成時呼び出し
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.isTutorial = SingletonComponent<TutorialService>.Instance.already;
            this.context = viewLoadEvent.GetContext<Context>();
            this.room = this.context.room;

            this.confirmButton.OnClickAsObservable().Subscribe(_ => this.OnConfirmClick());
            this.buyButton.OnClickAsObservable().Subscribe(_ => this.OnBuyClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());

            if (this.isTutorial)
            {
                // With the flag set the cost is fixed at 0, so Setup enables confirm whenever the
                // balance is 0 or more.
                this.needMagic = 0;
            }
            else
            {
                // Setup waits for this estimate, because it reads needMagic.
                yield return this.StartCoroutine(this.CallRequest(eRequestType.GetNeedMagic));
            }

            this.Setup();
            yield break;
        }

        private void Setup()
        {
            Models.UserResource userResource = SingletonComponent<UserService>.Instance.resource;

            this.needMagicText.text = this.needMagic.ToString();
            this.beforeMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", userResource.magic.ToString(), this.needMagic.ToString());
            // Confirm is enabled only when the balance covers the cost, e.g. 300 against 250 shows
            // 50 in yellow, while 200 against 250 disables it and shows the shortage message in
            // red.
            if (userResource.magic >= this.needMagic)
            {
                this.confirmButton.interactable = true;
                this.afterMagicText.color = Color.yellow;
                this.afterMagicText.text = (userResource.magic - this.needMagic).ToString();
            }
            else
            {
                this.confirmButton.interactable = false;
                this.afterMagicText.color = Color.red;
                this.afterMagicText.text = "不足しています";
            }
        }

        private IEnumerator CallRequest(eRequestType requestType)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (requestType)
            {
                case eRequestType.GetNeedMagic:
                    // The estimate uses the room's remaining rest time as it was when the popup
                    // loaded.
                    yield return rpc.CallWait(Commands.Facility.EstimateSkipMagic(Models.FacilityBuilding.Constants.SkipTypeSoul, this.room.restTime), response);
                    break;
                case eRequestType.Skip:
                    if (this.isTutorial)
                    {
                        // Sends the cost shown to the user along with the room number.
                        yield return rpc.CallWait(Commands.Tutorial.SkipWaitSoulRecovery(this.room.roomNumber, this.needMagic), response);
                    }
                    else
                    {
                        yield return rpc.CallWait(Commands.Facility.SkipWaitSoulRecovery(this.room.roomNumber, this.needMagic), response);
                    }
                    break;
            }

            // Only a non-null result is analysed; otherwise the popup stays open with its fields
            // unchanged.
            if (response.result != null)
            {
                this.AnalysisJson(requestType, response.result);
            }
        }

        private void AnalysisJson(eRequestType requestType, JsonObject jsonObj)
        {
            switch (requestType)
            {
                case eRequestType.GetNeedMagic:
                    this.needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
                    break;
                case eRequestType.Skip:
                    this.room = new Models.FacilityPavilion.Room(jsonObj.dictionary);
                    // Missing keys read as 0. For example, an estimate of 250 against a
                    // consumption of 300 shows the warning with 250 and 300, while equal values
                    // close the popup at once.
                    int estimateMagic = (int)jsonObj.dictionary.GetValue("estimate_magic", 0L);
                    int consumeMagic = (int)jsonObj.dictionary.GetValue("consume_magic", 0L);

                    if (estimateMagic != consumeMagic)
                    {
                        ChangeNeedMagicWarningPopUp.Context warningContext = new ChangeNeedMagicWarningPopUp.Context();
                        // Dismissing the warning runs the same close-and-confirm step as the equal
                        // case, with the room already replaced above.
                        warningContext.onClickConfirmEvent += this.OnWarningCloseClick;
                        warningContext.beforeText = estimateMagic;
                        warningContext.afterText = consumeMagic;
                        warningContext.message = jsonObj.dictionary.GetValue("message", string.Empty);
                        SingletonComponent<ViewService>.Instance.AddModalView(warningContext);
                    }
                    else
                    {
                        this.OnWarningCloseClick();
                    }
                    break;
            }
        }

        /// <summary>
        /// 決定ボタンが押されたら
        /// </summary>
        private void OnConfirmClick()
        {
            this.StartCoroutine(this.CallRequest(eRequestType.Skip));
        }

        /// <summary>
        /// 購入ボタンが押されたら
        /// </summary>
        private void OnBuyClick()
        {
            MagicView.Context context = new MagicView.Context();
            context.onCloseEvent += this.OnBuyCloseClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        private void OnBuyCloseClick()
        {
            // Only redraws with the new balance; the estimate is not fetched again.
            this.Setup();
        }

        /// <summary>
        /// 閉じるボタンが押されたら
        /// </summary>
        private void OnCloseClick()
        {
            this.RemoveSelf();
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
        }

        private void OnWarningCloseClick()
        {
            // Removes the popup before passing the room from the skip response to the caller.
            this.RemoveSelf();
            if (this.context.onConfirmEvent != null)
            {
                this.context.onConfirmEvent(this.room);
            }
        }
    }
}
