/*
 * A modal pop-up for choosing a seed to plant in one seedbed of a garden and starting the
 * planting. OnViewDidLoad copies the garden and the seedbed index from the Context and wires the
 * list and operation fields. It then fetches the seed list, using the tutorial command while
 * TutorialService reports already, and builds the fields with SetField. Tapping a seed toggles its
 * selection and shows its growing time, and the start event opens either the resource or the magic
 * confirmation pop-up. When that pop-up confirms, the returned Seedbed is written into the garden
 * at seedbedIndex and the updated garden is passed to onDecisionEvent.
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

    public class GardenSelectSeedPopUp : ViewBase
    {
        /// <summary>
        /// Only one request type exists here, but CallRequest and AnalysisJson still switch on it.
        /// </summary>
        private enum eRequestType
        {
            GetSeeds,
        }
        public delegate void OnCloseEvent();
        /// <summary>
        /// Receives the whole garden model after the seedbed at seedbedIndex has been replaced.
        /// </summary>
        public delegate void OnDecisionEvent(Quavibex.Models.FacilityGarden info);

        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// Shows the seeds and reports taps through onClickSeedEvent with the seed, its index and a
        /// selection flag.
        /// </summary>
        [SerializeField]
        private GardenSeedListField listField;

        /// <summary>
        /// Holds the chosen seed and raises onClickStartEvent with the seed, the resource amounts
        /// and whether resources are used.
        /// </summary>
        [SerializeField]
        private GardenOperationField operationField;

        [SerializeField]
        private Text restTimeText;

        /// <summary>
        /// Garden model shared with the opener; AnalysisJson fills its seeds and
        /// OnConfirmationDecisionClick overwrites one of its seedbeds.
        /// </summary>
        private Quavibex.Models.FacilityGarden facilityGarden;
        /// <summary>
        /// Index into facilityGarden.seedbeds for the bed being planted; OnStartClick and the
        /// decision handler both use it, so it must be within that list's range.
        /// </summary>
        private int seedbedIndex;
        /// <summary>
        /// True while TutorialService.already is set; CallRequest uses it to pick the tutorial seed
        /// command.
        /// </summary>
        private bool isTutorial;
        private Context context;

        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public OnDecisionEvent onDecisionEvent;
            public Quavibex.Models.FacilityGarden data;
            public int seedbedIndex;
        }

        public GardenSelectSeedPopUp()
        {
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.facilityGarden = this.context.data;
            this.seedbedIndex = this.context.seedbedIndex;

            this.closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
            this.listField.onClickSeedEvent += OnSeedClick;
            this.operationField.onClickStartEvent += OnStartClick;

            // tutorialフラグ
            this.isTutorial = false;
            if (SingletonComponent<TutorialService>.Instance.already) {
                this.isTutorial = true;
            }

            // Seedリスト取得開始.
            yield return base.StartCoroutine(this.CallRequest(eRequestType.GetSeeds));

            // Called after the request, so the fields are built from the seed list that
            // AnalysisJson stored.
            this.SetField();
            yield break;
        }

        private void SetField()
        {
            this.operationField.Setup(this.facilityGarden);
            // Clears any seed in the operation field so the pop-up opens with nothing selected.
            this.operationField.SetSeed(null);
            this.listField.Setup(this.facilityGarden);
        }

        #region API
        /// <summary>
        /// リクエスト作成
        /// </summary>
        /// <param name="type">リクエストタイプ.</param>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (type)
            {
                // Seedリスト取得開始.
                case eRequestType.GetSeeds:
                    // Tutorial and normal play use different commands but share the same reply
                    // handling.
                    if (this.isTutorial) {
                        
                        yield return rpc.CallWait(Commands.Tutorial.GetSeeds(), response);
                    } else {
                        yield return rpc.CallWait(Facility.GetSeeds(), response);
                    }
                    break;
            }

            // A null result leaves the garden's seeds as they were, and SetField still runs with
            // them.
            if (response.result != null)
            {
                this.AnalysisJson(response.result, type);
            }
        }

        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                // Seedリスト取得開始.
                case eRequestType.GetSeeds:
                    // The reply's collection becomes the garden's seed list, which listField.Setup
                    // reads.
                    this.facilityGarden.setSeeds(jsonObj.collection);
                    break;
            }
        }
        #endregion

        //****************************************
        // イベント
        //****************************************

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        private void OnCloseClick()
        {
            this.RemoveSelf();
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
        }

        /// <summary>
        /// 開始ボタン押下
        /// </summary>
        private void OnStartClick(Seed seed, List<long> resourceList, bool isResource)
        {
            // isResource picks the confirmation pop-up: true opens GardenStartConfirmationPopUp,
            // false opens GardenStartMagicConfirmationPopUp, and both get the same handlers and
            // data.
            if (isResource)
            {
                GardenStartConfirmationPopUp.Context context = new GardenStartConfirmationPopUp.Context();
                context.onCloseEvent += OnConfirmationCloseClick;
                context.onConfirmEvent += OnConfirmationDecisionClick;
                context.resourceList = resourceList;
                // Passes the current Seedbed at seedbedIndex; the confirmation pop-up sends its
                // seedbed number to the server.
                context.seedbed = this.facilityGarden.seedbeds[this.seedbedIndex];
                context.seed = seed;

                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
            else
            {
                GardenStartMagicConfirmationPopUp.Context context = new GardenStartMagicConfirmationPopUp.Context();
                context.onCloseEvent += OnConfirmationCloseClick;
                context.onConfirmEvent += OnConfirmationDecisionClick;
                context.resourceList = resourceList;
                context.seedbed = this.facilityGarden.seedbeds[this.seedbedIndex];
                context.seed = seed;

                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }

            // The tutorial checkpoint fires after the confirmation pop-up has been added, in
            // either branch.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// シードボタン押下
        /// </summary>
        private void OnSeedClick(Seed seed, int index, bool selectFlag)
        {
            // When selectFlag is true the tapped seed is deselected and the timer text reset;
            // otherwise it becomes the selected seed and its time is shown.
            if(selectFlag)
            {
                this.operationField.SetSeed(null);
                this.listField.SetUnSelectSeed(index);
                this.restTimeText.text = "00:00:00";
            }
            else
            {
                // needTime is split into hours, minutes and seconds; e.g. 3725 gives 1, 2 and 5,
                // shown as 01:02:05. Hours are not wrapped at 24, so 360000 shows as 100:00:00.
                long second = seed.needTime % 60;
                long minute = seed.needTime / 60 % 60;
                long hour = seed.needTime / 3600;

                this.operationField.SetSeed(seed);
                this.listField.SetSelectSeed(index);
                this.restTimeText.text = string.Format("{0}:{1}:{2}", hour.ToString("00"), minute.ToString("00"), second.ToString("00"));
            }

            // Runs for both select and deselect taps.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// 農耕ボタン押下
        /// </summary>
        private void OnConfirmationDecisionClick(Seedbed seedbed)
        {
            // 情報画面を閉じる
            this.RemoveSelf();

            // 施設情報を更新
            this.facilityGarden.seedbeds[this.seedbedIndex] = seedbed;

            // The seedbed is stored before this check, so the garden model is updated even without
            // a decision callback; without one, the checkpoint and sound are skipped.
            if (this.context.onDecisionEvent == null)
            {
                return;
            }
            // The opener gets the same garden instance, now holding the new Seedbed.
            this.context.onDecisionEvent(this.facilityGarden);

            SingletonComponent<TutorialService>.Instance.OnCheckPoint();

            //効果音-Seed選択
            SingletonComponent<SoundService>.Instance.PlaySe("_10140001");
        }

        /// <summary>
        /// 確認ポップアップを閉じるボタン押下
        /// </summary>
        private void OnConfirmationCloseClick()
        {
        }
    }
}
