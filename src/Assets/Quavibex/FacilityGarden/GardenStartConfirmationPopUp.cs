/*
 * A modal pop-up that shows how much of each resource planting a seed will use and, on
 * confirmation, asks the server to start planting with those resources. OnViewDidLoad takes the
 * seedbed, seed and resource amounts from the Context, wires the buttons and fills up to four
 * amount texts through Setup. The confirm button turns the amounts into a resource_N dictionary
 * and sends it with rpc.Call. Its callback, AnalysisJson, builds the new Seedbed, removes the
 * pop-up and hands the Seedbed to onConfirmEvent.
 */
namespace Quavibex
{
    using System.Collections;
    using System.Collections.Generic;
    using Quavibex.Commands;
    using static Quavibex.Models.FacilityGarden;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;

    public class GardenStartConfirmationPopUp : ViewBase
    {
        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Seedbed seedbed);

        [SerializeField]
        private Text needResource1Text;

        [SerializeField]
        private Text needResource2Text;

        [SerializeField]
        private Text needResource3Text;

        [SerializeField]
        private Text needResource4Text;

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button buyButton;

        /// <summary>
        /// The four amount texts in slot order; index i shows resourceList[i].
        /// </summary>
        private Text[] needResourceTextList;
        private Seedbed seedbed;
        private Seed seed;
        /// <summary>
        /// Amounts per resource slot, in the order used for both the texts and the resource_N keys.
        /// </summary>
        private List<long> resourceList;
        private Context context;

        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;
            public Seedbed seedbed;
            public Seed seed;
            public List<long> resourceList;
        }

        public GardenStartConfirmationPopUp()
        {
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Built before Setup runs, since Setup walks this array.
            this.needResourceTextList = new[] { this.needResource1Text, this.needResource2Text, this.needResource3Text, this.needResource4Text};
            this.context = viewLoadEvent.GetContext<Context>();
            this.seedbed = this.context.seedbed;
            this.seed = this.context.seed;
            this.resourceList = this.context.resourceList;

            this.confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
            this.buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());

            this.Setup();
            yield break;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup()
        {
            // While the tutorial flag is set, every amount shows 0 whatever resourceList holds.
            if (SingletonComponent<TutorialService>.Instance.already) {
                foreach (Text text in this.needResourceTextList)
                {
                    text.text = "0";
                }
            } else {
                for (int i = 0; i < this.needResourceTextList.Length; i++)
                {
                    // Slots past the end of resourceList show 0 and entries past the fourth are
                    // not shown; e.g. [10, 5] gives 10, 5, 0, 0.
                    this.needResourceTextList[i].text = resourceList.Count > i ? resourceList[i].ToString() : "0";
                }
            }
        }

        /// <summary>
        /// リクエスト作成
        /// </summary>
        /// <param name="resource">リソース.</param>
        private void CallRequest(object resource = null)
        {
            var isTutorial = false;
            if (SingletonComponent<TutorialService>.Instance.already) {
                isTutorial = true;
            }
            var rpc = SingletonComponent<RpcService>.Instance;
            // Tutorial and normal play send the same seedbed number, seed item id and resource
            // object to different commands, and both reply into AnalysisJson.
            if (isTutorial) {
                rpc.Call(Commands.Tutorial.StartPlant(this.seedbed.seedbedNumber, this.seed.itemId, resource), this.AnalysisJson);
            } else {
                rpc.Call(Facility.StartPlant(this.seedbed.seedbedNumber, this.seed.itemId, resource), this.AnalysisJson);
            }
        }

        /// <summary>
        /// 受信したJsonの解析
        /// </summary>
        /// <param name="jsonObj">Json object.</param>
        private void AnalysisJson(JsonObject jsonObj)
        {
            // Runs as the rpc.Call callback; the server reply replaces the stored Seedbed before
            // the view is removed and the opener is told.
            this.seedbed = new Seedbed(jsonObj.dictionary);
            this.RemoveSelf();

            // 新たな情報を送り返す
            if (this.context.onConfirmEvent != null)
            {
                this.context.onConfirmEvent(this.seedbed);
            }
        }

        //****************************************
        // イベント
        //****************************************

        /// <summary>
        /// 生長ボタン押下
        /// </summary>
        private void OnConfirmClick()
        {
            // Keys are 1-based; e.g. [10, 0, 5] becomes resource_1 = 10, resource_2 = 0,
            // resource_3 = 5, and every entry is sent, including zeros and any past the fourth.
            IDictionary<string, long> resource = new Dictionary<string, long>();

            for (int i = 0; i < resourceList.Count; i++)
            {
                string key = "resource_" + (i + 1).ToString();
                resource.Add(key, resourceList[i]);
            }

            // The request is not awaited here; the pop-up stays open until AnalysisJson runs.
            this.CallRequest(resource);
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
            // The shop opens over this pop-up, and closing it reruns Setup through
            // OnBuyCloseClick.
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 魔力ショップ情報を更新
        /// </summary>
        private void OnBuyCloseClick()
        {
            this.Setup();
        }
    }
}
