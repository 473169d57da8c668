/*
 * A modal pop-up that asks the server how much magic adding one more seedbed costs, shows the
 * seedbed count and the magic balance before and after, and sends the expand request when
 * confirmed. OnViewDidLoad copies the opener's Context into fields and wires the three buttons. It
 * then waits for the price request to finish and only afterwards calls Setup, so needMagic is
 * filled before anything is drawn. CallRequest runs both server calls and hands any non-null
 * result to AnalysisJson, which either stores the price or builds the new Seedbed, closes the
 * pop-up and passes the Seedbed to onConfirmEvent. The buy button opens MagicView; when it closes,
 * the user's resources are reloaded and Setup redraws.
 */
namespace Quavibex
{
    using System.Collections;
    using Quavibex.Commands;
    using Quavibex.Models;
    using static Quavibex.Models.FacilityGarden;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;

    public class GardenSeedbedExpandPopUp : ViewBase
    {
        /// <summary>
        /// Selects which server command CallRequest sends and which branch AnalysisJson takes for
        /// its reply.
        /// </summary>
        private enum eRequestType
        {
            GetNeedMqgic,
            Expand,
        }
        /// <summary>
        /// Signatures of the callbacks the opener supplies through Context; OnConfirmEvent receives
        /// the Seedbed built from the expand reply.
        /// </summary>
        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Quavibex.Models.FacilityGarden.Seedbed seedbed);

        [SerializeField]
        private Text needMagicText;

        [SerializeField]
        private Text beforeCapacityText;

        [SerializeField]
        private Text afterCapacityText;

        [SerializeField]
        private Text beforeHaveMagicText;

        [SerializeField]
        private Text afterHaveMagicText;

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        private Button buyButton;

        [SerializeField]
        private Button closeButton;

        //****************************************
        // 矢印アニメーション
        //****************************************

        [SerializeField]
        private UILWFPlayer arrow1Lwf;

        [SerializeField]
        private UILWFPlayer arrow2Lwf;

        /// <summary>
        /// Working copies of the Context values, taken once in OnViewDidLoad; seedbed is replaced
        /// by the server's Seedbed after a successful expand.
        /// </summary>
        private Seedbed seedbed;
        private UserResource userResource;
        private int seedbedCount;
        private string buildingId;
        /// <summary>
        /// Price from the GetNeedMqgic reply; it stays 0 if that reply has no result, and it is
        /// sent back unchanged with the expand request.
        /// </summary>
        private int needMagic;
        /// <summary>
        /// Kept so the confirm and close handlers can reach the opener's callbacks after load.
        /// </summary>
        private Context context;

        /// <summary>
        /// Filled by whoever opens the pop-up; seedbedCount is the count shown before expanding,
        /// and buildingId is passed to the price request.
        /// </summary>
        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;
            public Seedbed seedbed;
            public int seedbedCount;
            public string buildingId;
        }

        public GardenSeedbedExpandPopUp()
        {
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.seedbed = this.context.seedbed;
            this.seedbedCount = this.context.seedbedCount;
            this.buildingId = this.context.buildingId;

            // Snapshot of the user's resources; Setup compares its magic with needMagic, and it is
            // fetched again after the shop closes.
            this.userResource = SingletonComponent<UserService>.Instance.resource;

            this.confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
            this.buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

            // 拡張に必要な魔力を求める
            yield return base.StartCoroutine(this.CallRequest(eRequestType.GetNeedMqgic));

            // Runs after the yield above, so the price text and the affordability check use the
            // value the request stored.
            this.Setup();
            yield break;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup()
        {
            // 矢印のアニメーション
            this.arrow1Lwf.Load(OnLoadLwfArror1Player);
            // Both arrows are loaded again on every Setup call, including the redraw after the
            // shop closes.
            this.arrow2Lwf.Load(OnLoadLwfArror2Player);

            // 消費魔力
            this.needMagicText.text = this.needMagic.ToString();

            // 拡張の数
            this.beforeCapacityText.text = this.seedbedCount.ToString();
            // The new count is always one more than the current one; e.g. seedbedCount 3 shows 3
            // before and 4 after.
            this.afterCapacityText.text = (this.seedbedCount + 1).ToString();

            // 現在の魔力
            this.beforeHaveMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", this.userResource.magic.ToString(), this.needMagic.ToString());

            // 魔力が足りているか
            if (this.userResource.magic >= this.needMagic)
            {
                // Example: magic 100 and needMagic 30 show 100 with a red -30 before and 70 in
                // yellow after, and confirm is enabled; equal values also pass and leave 0.
                this.confirmButton.interactable = true;
                this.afterHaveMagicText.color = Color.yellow;
                this.afterHaveMagicText.text = (this.userResource.magic - this.needMagic).ToString();
            }
            else
            {
                // With too little magic the expand button is disabled and a red shortage message
                // replaces the remaining balance, while the buy button stays usable.
                this.confirmButton.interactable = false;
                this.afterHaveMagicText.color = Color.red;
                this.afterHaveMagicText.text = "不足しています";
            }
        }

        /// <summary>
        /// リクエスト作成
        /// </summary>
        /// <param name="requestType">リクエストタイプ.</param>
        private IEnumerator CallRequest(eRequestType requestType)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            // One response object per call; CallWait fills it, and it is read after the switch.
            var response = rpc.ObtainResponse();
            switch (requestType)
            {
                // 拡張に必要な魔力を求める
                case eRequestType.GetNeedMqgic:
                    // Yielding on CallWait pauses this coroutine, and OnViewDidLoad which waits on
                    // it, until the price reply arrives.
                    yield return rpc.CallWait(Facility.GetMagicPrice(this.buildingId, 2), response);
                    break;

                //拡張する
                case eRequestType.Expand:
                    // Sends the seedbed number of the Seedbed from the Context together with the
                    // stored needMagic.
                    yield return rpc.CallWait(Facility.AddSeedbed(this.seedbed.seedbedNumber, this.needMagic), response);
                    break;
            }

            // A null result skips AnalysisJson, so a failed price call leaves needMagic at its
            // earlier value and a failed expand leaves the pop-up open.
            if (response.result != null)
            {
                this.AnalysisJson(requestType, response.result);
            }
        }

        /// <summary>
        /// 受信したJsonの解析
        /// </summary>
        /// <param name="jsonObj">Json object.</param>
        /// <param name="requestType">リクエストタイプ.</param>
        private void AnalysisJson(eRequestType requestType, JsonObject jsonObj)
        {
            switch (requestType)
            {
                // 拡張に必要な魔力を求める
                case eRequestType.GetNeedMqgic:
                    // The price is read as a long and narrowed to int for storage and display.
                    this.needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
                    break;

                // 拡張する
                case eRequestType.Expand:
                    // The server reply replaces the stored Seedbed, so the callback gets the
                    // expanded state rather than the one passed in.
                    this.seedbed = new Seedbed(jsonObj.dictionary);

                    // The view is removed before the callback runs, so the opener's handling
                    // happens after this pop-up is gone.
                    this.RemoveSelf();

                    if (this.context.onConfirmEvent != null)
                    {
                        this.context.onConfirmEvent(this.seedbed);
                    }
                    break;
            }
        }

        //****************************************
        // イベント
        //****************************************

        /// <summary>
        /// 決定ボタン押下
        /// </summary>
        private void OnConfirmClick()
        {
            // Starts the expand coroutine; the pop-up stays open until the reply is handled in
            // AnalysisJson.
            this.StartCoroutine(CallRequest(eRequestType.Expand));
        }

        /// <summary>
        /// 購入ボタンを押下
        /// </summary>
        private void OnBuyClick()
        {
            MagicView.Context context = new MagicView.Context();
            context.onCloseEvent += OnClickBuyPopUpCloseButton;
            // The shop opens as another modal over this pop-up, and its close event comes back
            // through OnClickBuyPopUpCloseButton.
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 閉じるボタンを押下
        /// </summary>
        private void OnCloseClick()
        {
            // Removes the view first and then tells the opener, the same order used after a
            // successful expand.
            this.RemoveSelf();
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
        }

        /// <summary>
        /// ショップポップアップの遷移先で閉じるボタンを押下.
        /// </summary>
        private void OnClickBuyPopUpCloseButton()
        {
            // A purchase may have changed the magic balance, so the resources are fetched again
            // before Setup redraws the balance and re-evaluates the confirm button.
            this.userResource = SingletonComponent<UserService>.Instance.resource;
            this.Setup();
        }

        /// <summary>
        /// 矢印のアニメーション
        /// </summary>
        private void OnLoadLwfArror1Player(LWF.Movie movie)
        {
        }

        /// <summary>
        /// 矢印のアニメーション
        /// </summary>
        private void OnLoadLwfArror2Player(LWF.Movie movie)
        {
        }
    }
}
