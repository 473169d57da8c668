/*
 * A modal pop-up for planting with magic in place of resources. It asks the server how much magic
 * covers the given amounts, shows the shortfall per resource and the magic balance, and plants
 * with magic on confirmation. OnViewDidLoad builds a resource_N dictionary from the Context's
 * amounts, waits for the estimate request, then calls Setup. The same dictionary and the estimated
 * needMagic are sent with the plant request, and AnalysisJson turns its reply into a new Seedbed
 * for onConfirmEvent. Setup rereads the user's resources each time, so closing the shop only has
 * to call it again.
 */
namespace Quavibex
{
    using System.Collections;
    using System.Collections.Generic;
    using Quavibex.Commands;
    using Quavibex.Models;
    using static Quavibex.Models.FacilityGarden;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;
    using System.Reflection;

    public class GardenStartMagicConfirmationPopUp : ViewBase
    {
        /// <summary>
        /// Chooses the command in CallRequest and the branch in AnalysisJson.
        /// </summary>
        private enum eRequestType
        {
            GetNeedMqgic,
            Plant,
        }
        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Seedbed seedbed);

        [SerializeField]
        private Text shortageResource1Text;

        [SerializeField]
        private Text shortageResource2Text;

        [SerializeField]
        private Text shortageResource3Text;

        [SerializeField]
        private Text shortageResource4Text;

        [SerializeField]
        private Text needMagicText;

        [SerializeField]
        private Text beforeMagicText;

        [SerializeField]
        private Text afterMagicText;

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
        private UILWFPlayer arrowLwf;

        private Text[] needResourceTextList;
        /// <summary>
        /// Four shortage texts in slot order; Setup writes index i for resourceList[i], so
        /// resourceList may hold at most four entries.
        /// </summary>
        private Text[] shortageResourceTextList;
        private Seedbed seedbed;
        private Seed seed;
        private List<long> resourceList;
        private UserResource userResource;
        /// <summary>
        /// Built once from resourceList and reused for both the estimate and the plant request, so
        /// the server prices and receives the same amounts.
        /// </summary>
        private IDictionary<string, long> resourceObject;
        /// <summary>
        /// Estimated magic from the GetNeedMqgic reply; it stays 0 if that reply has no result.
        /// </summary>
        private int needMagic = 0;
        private Context context;

        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;
            public Seedbed seedbed;
            public Seed seed;
            public List<long> resourceList;
        }

        public GardenStartMagicConfirmationPopUp()
        {
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Built first because Setup indexes into it.
            this.shortageResourceTextList = new[] { this.shortageResource1Text, this.shortageResource2Text, this.shortageResource3Text, this.shortageResource4Text };
            this.context = viewLoadEvent.GetContext<Context>();
            this.seedbed = this.context.seedbed;
            this.seed = this.context.seed;
            this.resourceList = this.context.resourceList;

            this.confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
            this.buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());

            // 魔力に変換したいﾘｿｰｽ
            this.resourceObject = new Dictionary<string, long>();
            for (int i = 0; i < this.resourceList.Count; i++)
            {
                // Keys are 1-based; e.g. [30, 0, 8] gives resource_1 = 30, resource_2 = 0,
                // resource_3 = 8.
                string keyName = "resource_" + (i + 1).ToString();
                this.resourceObject.Add(keyName, this.resourceList[i]);
            }

            // 必要な魔力を求める
            yield return base.StartCoroutine(this.CallRequest(eRequestType.GetNeedMqgic));

            // Runs after the estimate coroutine finishes, so needMagic is set before it is shown
            // and compared.
            this.Setup();
            yield break;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup()
        {
            // 矢印アニメーション
            this.arrowLwf.Load(OnLoadLwfArrorPlayer);

            // ユーザ情報
            this.userResource = SingletonComponent<UserService>.Instance.resource;

            // 不足しているリソース数
            for (int i = 0; i < this.resourceList.Count; i++)
            {
                // Reads the user's amount by reflection from a property named resource1, resource2
                // and so on, matching slot i + 1; that property must exist and hold a long for the
                // cast to work.
                PropertyInfo property = this.userResource.GetType().GetProperty("resource" + (i + 1).ToString());
                // Shortage is the needed amount minus the held amount, shown as 0 when not
                // positive; e.g. need 30 with 12 held shows 18, with 40 held shows 0.
                long shortageNumber = this.resourceList[i] - (long)property.GetValue(this.userResource, null);
                this.shortageResourceTextList[i].text = shortageNumber > 0 ? shortageNumber.ToString() : "0";
            }

            // 消費魔力
            this.needMagicText.text = this.needMagic.ToString();

            // 現在の魔力
            this.beforeMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", this.userResource.magic.ToString(), this.needMagic.ToString());

            // 魔力が足りているか
            if (this.userResource.magic >= this.needMagic)
            {
                // Example: magic 100 and needMagic 45 show 100 with a red -45 before and 55 in
                // yellow after; equal values still allow confirming.
                this.confirmButton.interactable = true;
                this.afterMagicText.color = Color.yellow;
                this.afterMagicText.text = (this.userResource.magic - this.needMagic).ToString();
            }
            else
            {
                // Without enough magic the confirm button is disabled; buying in the shop and
                // closing it reruns Setup, which can enable it again.
                this.confirmButton.interactable = false;
                this.afterMagicText.color = Color.red;
                this.afterMagicText.text = "不足しています";
            }
        }

        /// <summary>
        /// リクエスト作成
        /// </summary>
        /// <param name="requestType">リクエストタイプ.</param>
        private IEnumerator CallRequest(eRequestType requestType)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (requestType)
            {
                // 必要な魔力を求める
                case eRequestType.GetNeedMqgic:
                    // Yielding makes OnViewDidLoad wait for the estimate before drawing.
                    yield return rpc.CallWait(Facility.EstimateMagic(this.resourceObject), response);
                    break;

                // リソースを魔力に変換する
                case eRequestType.Plant:
                    // Sends the seedbed number, the seed item id, the same resource dictionary and
                    // the estimated magic.
                    yield return rpc.CallWait(Facility.StartPlantMagic(this.seedbed.seedbedNumber, this.seed.itemId, this.resourceObject, needMagic), response);
                    break;
            }

            // A null result skips AnalysisJson: needMagic keeps its value, and a failed plant
            // leaves the pop-up open.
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
                // 必要な魔力を求める
                case eRequestType.GetNeedMqgic:
                    // The estimate is read as a long and narrowed to int.
                    this.needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
                    break;

                // 植え付ける
                case eRequestType.Plant:
                    // The server reply replaces the stored Seedbed, which is then handed to the
                    // opener.
                    this.seedbed = new Seedbed(jsonObj.dictionary);

                    // 施設情報を更新
                    if (this.context.onConfirmEvent == null)
                    {
                        return;
                    }
                    // Here the callback runs before RemoveSelf, the reverse of the close handler's
                    // order.
                    this.context.onConfirmEvent(this.seedbed);
                    this.RemoveSelf();
                    break;
            }
        }

        //****************************************
        // イベント
        //****************************************

        /// <summary>
        /// 成長ボタン押下
        /// </summary>
        private void OnConfirmClick()
        {
            // Starts the plant coroutine; its result is handled in AnalysisJson.
            this.StartCoroutine(this.CallRequest(eRequestType.Plant));
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        private void OnCloseClick()
        {
            // Removes the view, then notifies the opener.
            this.RemoveSelf();
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
        }

        /// <summary>
        /// 購入ボタンを押下
        /// </summary>
        private void OnBuyClick()
        {
            MagicView.Context context = new MagicView.Context();
            context.onCloseEvent += OnBuyCloseClick;
            // The shop opens over this pop-up, and its close event reruns Setup through
            // OnBuyCloseClick.
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 魔力ショップ情報を更新
        /// </summary>
        private void OnBuyCloseClick()
        {
            // Setup fetches the user's resources itself, so the shortages and the magic balance
            // reflect any purchase.
            this.Setup();
        }

        /// <summary>
        /// 矢印アニメーション
        /// </summary>
        private void OnLoadLwfArrorPlayer(LWF.Movie movie)
        {
        }
    }
}
