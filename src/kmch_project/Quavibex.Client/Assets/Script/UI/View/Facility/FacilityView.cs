/*
 * Facility hub screen. On load it fetches all buildings from the server and loads the user's
 * background texture. It then binds each building button to its data and, while any garden,
 * strategy or smithy timer is still running, starts a once-per-second countdown. A click on a
 * building either handles an unfinished level-up or switches to that building's view. When a timed
 * button reports its end, CompProcess opens a time-over popup; the popup's confirm result replaces
 * facilityInfo and refreshes every button. All server calls go through CallRequest, which hands
 * the JSON result to AnalysisJson.
 */
using Quavibex.Models;
using LWF;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityView : ViewBase
    {
        //コンテキスト
        private Context context = null;

        //背景画像
        [SerializeField]
        private RawImage backGroundImage = null;

        //施設ボタン
        [SerializeField]
        private HomeButtonSub homeButton = null;
        [SerializeField]
        private BuildingHouseButton worshipButton = null;
        [SerializeField]
        private BuildingHouseButton pavilionButton = null;
        [SerializeField]
        private BuildingHouseButton gardenButton = null;
        [SerializeField]
        private BuildingHouseButton strategyButton = null;
        [SerializeField]
        private BuildingHouseButton smithyButton = null;
        [SerializeField]
        private BuildingHouseButton storageButton = null;
        [SerializeField]
        private BuildingHouseButton historyButton = null;
        [SerializeField]
        private Header header = null;
        [SerializeField]
        private Button headerCloseButton = null;

        //ヘルプボタン
        [SerializeField]
        private Button helpButton = null;
        [SerializeField]
        private Button helpImageButton = null;
        [SerializeField]
        private GameObject helpBlack = null;
        [SerializeField]
        private FacilityHelpImage helpImage = null;

        /// <summary>
        /// Maps building id to button. initialize registers only buildings whose data is non-null.
        /// AnalysisJson and OnCompPopConfirmClick use the indexer directly, so an id missing here
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, BuildingHouseButton> buildingHouseButtonList = null;
        /// <summary>
        /// The three buttons that carry timers; only these feed maxTime, Loop and CompleteTime.
        /// </summary>
        private BuildingHouseButton[] countBuildingHouseList = null;
        private FacilityInfo facilityInfo = null;

        //時間計測用
        private DateTime maxTime;
        private DateTime startTime;
        /// <summary>
        /// Loop keeps counting while this is true; it is set from the result of UpdateTime each
        /// second.
        /// </summary>
        private bool isRestCount = false;
        /// <summary>
        /// Id of the texture currently shown, starting at 0; GetBackGround skips loading when the
        /// user's id is unchanged.
        /// </summary>
        private long backGroundId;
        /// <summary>
        /// Handle of the running Loop; null means no countdown, and UpdateFacility checks this
        /// before starting another.
        /// </summary>
        private Coroutine restTimeCoroutine = null;

        private enum eRequestType
        {
            GetAllBuildings,
            UpgradeBuilding,
            GetBuilding,
            CompleteUpgrade,
        }

        #region ViewBase methods

        /// <summary>
        /// Handlers are attached before the requests, and initialize runs only after both
        /// coroutines finish, because it reads facilityInfo filled in by GetAllBuildings.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            isRestCount = false;

            context = viewLoadEvent.GetContext<Context>();

            countBuildingHouseList = new BuildingHouseButton[] {
                gardenButton,
                strategyButton,
                smithyButton
            };

            worshipButton.onClickEvent += OnClickBuildingButton;
            pavilionButton.onClickEvent += OnClickBuildingButton;
            gardenButton.onClickEvent += OnClickBuildingButton;
            // Only the three timed buttons get an end-of-count handler; all of them share
            // CompProcess.
            gardenButton.onCountEndEvent += CompProcess;
            strategyButton.onClickEvent += OnClickBuildingButton;
            strategyButton.onCountEndEvent += CompProcess;
            smithyButton.onClickEvent += OnClickBuildingButton;
            smithyButton.onCountEndEvent += CompProcess;
            storageButton.onClickEvent += OnClickBuildingButton;
            homeButton.onClickEvent += OnClickHomeButton;
            historyButton.onClickEvent += OnClickBuildingButton;

            header.closeWindowEvent += CloseHeaderEvent;

            headerCloseButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickHomeButton();
            });

            helpButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickHelpButton();
            });

            helpImageButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickHelpButton();
            });

            yield return StartCoroutine(CallRequest(eRequestType.GetAllBuildings));
            yield return StartCoroutine(GetBackGround());

            initialize();

            // Preloads the sound effect once the screen is built.
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[]{"_10130001"});

            yield break;
        }

        /// <summary>
        /// Runs after the view is added. A moveView of "history" opens the history building right
        /// away; every other non-empty value is ignored.
        /// </summary>
        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty);

            if (string.IsNullOrEmpty(context.moveView) == false)
            {
                switch (context.moveView)
                {
                    case "history":
                        OnClickBuildingButton(facilityInfo.history);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// 初期化.
        /// </summary>
        private void initialize()
        {
            // Both are set to the same instant, so maxTime > startTime below holds only when some
            // timed button ends later than now.
            startTime = DateTime.Now;
            maxTime = DateTime.Now;

            homeButton.Setup();
            buildingHouseButtonList = new Dictionary<string, BuildingHouseButton>();

            // Each button is set up even when its data is null, but only non-null buildings go
            // into the lookup.
            historyButton.Setup(facilityInfo.history, startTime, 1);
            if (facilityInfo.history != null)
            {
                buildingHouseButtonList.Add(Constants.IdBuildingHistory, historyButton);
            }

            worshipButton.Setup(facilityInfo.worship, startTime, 1);
            if (facilityInfo.worship != null)
            {
                buildingHouseButtonList.Add(Constants.IdBuildingWarship, worshipButton);
            }
            pavilionButton.Setup(facilityInfo.pavilion, startTime, 1);
            if (facilityInfo.pavilion != null)
            {
                buildingHouseButtonList.Add(Constants.IdBuildingPavilion, pavilionButton);
            }
            gardenButton.Setup(facilityInfo.garden, startTime, 1);
            if (facilityInfo.garden != null)
            {
                buildingHouseButtonList.Add(Constants.IdBuildingGarden, gardenButton);
            }
            strategyButton.Setup(facilityInfo.strategy, startTime, 1);
            if (facilityInfo.strategy != null)
            {
                buildingHouseButtonList.Add(Constants.IdBuildingStrategy, strategyButton);
            }
            smithyButton.Setup(facilityInfo.smithy, startTime, 1);
            if (facilityInfo.smithy != null)
            {
                buildingHouseButtonList.Add(Constants.IdBuildingSmithy, smithyButton);
            }
            storageButton.Setup(facilityInfo.storage, startTime, 1);
            if (facilityInfo.storage != null)
            {
                buildingHouseButtonList.Add(Constants.IdBuildingStorage, storageButton);
            }

            foreach (var item in countBuildingHouseList)
            {
                // Example: end times of now+30s, now and now+90s leave maxTime at now+90s, so Loop
                // starts. If every end time is at or before now, no countdown runs.
                var val = item.GetRestTime();
                maxTime = maxTime < val ? val : maxTime;
            }

            if (maxTime > startTime)
            {
                isRestCount = true;
                restTimeCoroutine = StartCoroutine(Loop());
            }

            //　チュートリアル中の場合
            if (SingletonComponent<TutorialService>.Instance.already == false)
            {
                // Starts each listed tutorial whose id equals 6.
                SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
                {
                    if (i.tutorialId == 6)
                    {
                        SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
                    }
                });
            }
        }

        /// <summary>
        /// 時間経過で施設のステータス変わる際に更新する時に呼ぶ.
        /// </summary>
        private void UpdateFacility()
        {
            // Refreshes every button from the replaced facilityInfo against a new start time. Loop
            // is started again only when it has stopped, which avoids two countdowns running at
            // once.
            startTime = System.DateTime.Now;

            historyButton.UpdateBuilding(facilityInfo.history, startTime);
            worshipButton.UpdateBuilding(facilityInfo.worship, startTime);
            pavilionButton.UpdateBuilding(facilityInfo.pavilion, startTime);
            gardenButton.UpdateBuilding(facilityInfo.garden, startTime);
            strategyButton.UpdateBuilding(facilityInfo.strategy, startTime);
            smithyButton.UpdateBuilding(facilityInfo.smithy, startTime);
            storageButton.UpdateBuilding(facilityInfo.storage, startTime);

            foreach (var item in countBuildingHouseList)
            {
                var val = item.GetRestTime();
                maxTime = maxTime < val ? val : maxTime;
            }

            if (maxTime > startTime)
            {
                isRestCount = true;

                //　コルーチンが止まってたら、動かす
                if (restTimeCoroutine == null)
                {
                    restTimeCoroutine = StartCoroutine(Loop());
                }
            }

        }

        /// <summary>
        /// The arguments in param are positional. UpgradeBuilding expects [string, int], and
        /// GetBuilding and CompleteUpgrade expect [string]. A wrong type fails at the cast. When
        /// the call yields no result, AnalysisJson is skipped and nothing on screen changes.
        /// </summary>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (type)
            {
                //施設情報取得
                case eRequestType.GetAllBuildings:
                    yield return rpc.CallWait(Commands.Facility.GetAllBuildings(), response);
                    break;
                //施設のレベルアップ処理
                case eRequestType.UpgradeBuilding:
                    yield return rpc.CallWait(Commands.Facility.UpgradeBuilding((string)param[0], (int)param[1]), response);
                    break;
                //施設情報取得
                case eRequestType.GetBuilding:
                    yield return rpc.CallWait(Commands.Facility.GetBuilding((string)param[0]), response);
                    break;
                //施設の完成処理
                case eRequestType.CompleteUpgrade:
                    yield return rpc.CallWait(Commands.Facility.CompleteUpgrade((string)param[0]), response);
                    break;
                default:
                    break;
            }

            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }

            yield break;
        }

        /// <summary>
        /// GetAllBuildings replaces the whole facilityInfo. The other three parse one building and
        /// refresh only the button found by its buildingId: Setup for upgrade and fetch,
        /// UpdateBuilding for completion.
        /// </summary>
        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
            //施設情報取得
            case eRequestType.GetAllBuildings:
                facilityInfo = new FacilityInfo(jsonObj.dictionary);
                break;
            //施設のレベルアップ処理
            case eRequestType.UpgradeBuilding:
                FacilityBuilding upgradeBuilding = new FacilityBuilding(jsonObj.dictionary);
                buildingHouseButtonList[upgradeBuilding.buildingId].Setup(upgradeBuilding, DateTime.Now);
                break;
            //施設情報取得
            case eRequestType.GetBuilding:
                FacilityBuilding building = new FacilityBuilding(jsonObj.dictionary);
                buildingHouseButtonList[building.buildingId].Setup(building, DateTime.Now);
                break;
            //施設の完成処理
            case eRequestType.CompleteUpgrade:
                FacilityBuilding comp = new FacilityBuilding(jsonObj.dictionary);
                buildingHouseButtonList[comp.buildingId].UpdateBuilding(comp, DateTime.Now);
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// 残り時間をカウントする.
        /// </summary>
        private IEnumerator Loop()
        {
            // Each pass waits about one real second and then updates all timed buttons. After
            // UpdateTime reports true, the next pass clears the handle through StopRestTime, calls
            // CompleteTime on each timed button and ends.
            while (true)
            {
                if (isRestCount == false)
                {
                    StopRestTime();
                    foreach (var buildingButton in countBuildingHouseList)
                    {
                        buildingButton.CompleteTime();
                    }
                    yield break;
                }

                // Uses realtimeSinceStartup, so the wait is not scaled by Time.timeScale.
                var waitTime = Time.realtimeSinceStartup + 1;
                yield return new WaitWhile(() => Time.realtimeSinceStartup < waitTime);

                isRestCount = !UpdateTime();
            }
        }

        /// <summary>
        /// 時間を画面に出力.
        /// </summary>
        private bool UpdateTime()
        {
            // This local shadows the field. Every button is updated, with no early exit, and the
            // method returns true only if all three calls returned true. Example: true, false,
            // true gives false, so Loop keeps counting.
            var isRestCount = true;
            foreach (var val in countBuildingHouseList)
            {
                isRestCount = val.UpdateTime(DateTime.Now) ? isRestCount : false;
            }
            return isRestCount;
        }

        /// <summary>
        /// 時間カウントを停止する.
        /// </summary>
        public void StopRestTime()
        {
            if (restTimeCoroutine == null)
            {
                return;
            }
            StopCoroutine(restTimeCoroutine);
            restTimeCoroutine = null;
        }

        /// <summary>
        /// The id is cached before the load finishes. If the load returns null, the previous
        /// texture stays but the id still counts as loaded.
        /// </summary>
        private IEnumerator GetBackGround()
        {
            if (backGroundId == SingletonComponent<UserService>.Instance.status.background2)
            {
                yield break;
            }
            backGroundId = SingletonComponent<UserService>.Instance.status.background2;

            yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture>(
                ImageHelper.GetBackGroundPath(backGroundId),
                (image) =>
                {
                    if (image != null)
                    {
                        backGroundImage.texture = image;
                    }
                }
            );
        }

        /// <summary>
        /// 施設をクリック時イベント.
        /// </summary>
        private void OnClickBuildingButton(FacilityBuilding info)
        {
            //　レベルアップ中かチェック
            if (info.current != null && info.current.state != null && int.Parse(info.current.state) == (int)Constants.StateBuildingLevelUp)
            {
                FacilityImmediateExecutionPopUp.Context context = new FacilityImmediateExecutionPopUp.Context();

                //　残り時間が0以上ならImmediateポップを出す
                bool check = true;
                if (info.current.restTime != null && int.Parse(info.current.restTime) > 0)
                {
                    check = false;
                }

                if (check == false)
                {
                    context.data = info;
                    context.onCloseEvent += OnPopCloseClick;
                    context.onConfirmEvent += OnCompPopConfirmClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
                else
                {
                    ArrayList requestParam = new ArrayList();

                    requestParam.Add(info.buildingId);

                    StartCoroutine(CallRequest(eRequestType.CompleteUpgrade, requestParam));
                }

                return;
            }

            // Garden and smithy wrap the building in their own model types; strategy and pavilion
            // pass it unchanged. History opens as a modal over this screen, and storage opens
            // nothing.
            switch (info.buildingId)
            {
                //畑
                case Constants.IdBuildingGarden:
                    GardenView.Context gardenViewContext = new GardenView.Context();
                    gardenViewContext.data = new FacilityGarden(info);
                    SingletonComponent<ViewService>.Instance.ChangeView(gardenViewContext);
                    break;
                //合戦場
                case Constants.IdBuildingStrategy:
                    StrategyView.Context strategyViewContext = new StrategyView.Context();
                    strategyViewContext.data = info;
                    SingletonComponent<ViewService>.Instance.ChangeView(strategyViewContext);
                    break;
                //鍛冶工房
                case Constants.IdBuildingSmithy:
                    SmithyView.Context smithyViewContext = new SmithyView.Context();
                    smithyViewContext.data = new FacilitySmithy(info);
                    SingletonComponent<ViewService>.Instance.ChangeView(smithyViewContext);
                    break;
                //神社
                case Constants.IdBuildingWarship:
                    WorshipView.Context worshipViewContext = new WorshipView.Context();
                    SingletonComponent<ViewService>.Instance.ChangeView(worshipViewContext);
                    break;
                //展望台
                case Constants.IdBuildingPavilion:
                    PavilionView.Context pavilionViewContext = new PavilionView.Context();
                    pavilionViewContext.data = info;
                    SingletonComponent<ViewService>.Instance.ChangeView(pavilionViewContext);
                    break;
                //祥瑞の天主
                case Constants.IdBuildingStorage:
                    break;
                //史料館
                case Constants.IdBuildingHistory:
                    HistoryView.Context historyViewContext = new HistoryView.Context();
                    SingletonComponent<ViewService>.Instance.AddModalView(historyViewContext);
                    break;
                default:
                    break;
            }

            // Reached only for buildings that are not levelling up.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// 完成処理
        /// </summary>
        private void CompProcess(FacilityBuilding info)
        {
            var complete1 = SingletonComponent<ViewService>.Instance.GetView<FacilityImmediateExecutionPopUp>();
            if (complete1 != null)
            {
                SingletonComponent<ViewService>.Instance.RemoveView(complete1, true);
            }
            SingletonComponent<ViewService>.Instance.RemoveView(complete1, true);

            var complete2 = SingletonComponent<ViewService>.Instance.GetView<FacilityTimeOverUpdatePopUp>();
            if (complete2 == null)
            {
                FacilityTimeOverUpdatePopUp.Context context = new FacilityTimeOverUpdatePopUp.Context();
                context.onClickConfirmEvent += OnTimeOverUpdateConfirmClick;
                context.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Facility;//建物 
                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
        }

        private void OnClickHomeButton()
        {
            HomeView.Context homeViewContext = new HomeView.Context();
            SingletonComponent<ViewService>.Instance.ChangeView(homeViewContext);
        }

        /// <summary>
        /// The popup returns the updated building, and its button is refreshed by id.
        /// </summary>
        private void OnCompPopConfirmClick(FacilityBuilding info)
        {
            buildingHouseButtonList[info.buildingId].UpdateBuilding(info, DateTime.Now);
        }

        private void OnPopCloseClick()
        {
            return;
        }


        /// <summary>
        /// A null result leaves everything as it was. Otherwise the full facility data is replaced
        /// and every button is refreshed through UpdateFacility.
        /// </summary>
        private void OnTimeOverUpdateConfirmClick(JsonObject json)
        {
            if (json == null)
            {
                return;
            }
            facilityInfo = new FacilityInfo(json.dictionary);
            UpdateFacility();
        }

        /// <summary>
        /// Reloads the background after the header closes; GetBackGround skips the load when
        /// background2 did not change.
        /// </summary>
        private void CloseHeaderEvent()
        {
            StartCoroutine(GetBackGround());
        }

        /// <summary>
        /// ヘルプ表示切り替え.
        /// </summary>
        private void OnClickHelpButton()
        {
            var isShow = !helpImage.gameObject.activeSelf;
            helpImage.gameObject.SetActive(isShow);
            helpBlack.SetActive(isShow);

            if (isShow)
            {
                helpImage.SetFacilityInfo(facilityInfo);
                helpImage.transform.SetAsLastSibling();

                var index = helpBlack.transform.GetSiblingIndex();
                FindObjectOfType<SideMenu>().transform.SetSiblingIndex(index);
                headerCloseButton.transform.SetSiblingIndex(index);
                FindObjectOfType<HomeButtonSub>().transform.SetSiblingIndex(index);
                FindObjectOfType<Header>().transform.SetSiblingIndex(index);
            }
            else
            {
                FindObjectOfType<Header>().transform.SetAsLastSibling();
                FindObjectOfType<HomeButtonSub>().transform.SetAsLastSibling();
                headerCloseButton.transform.SetAsLastSibling();
                FindObjectOfType<SideMenu>().transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// moveView names a building to open once the view has been added; only "history" is acted
        /// on.
        /// </summary>
        public class Context : ViewContext
        {
            public string moveView = string.Empty;
        }

        /// <summary>
        /// The id strings are compared with buildingId in OnClickBuildingButton and used as keys of
        /// buildingHouseButtonList. StateBuildingLevelUp is compared with the parsed current.state.
        /// </summary>
        public static class Constants
        {
            //施設IDリスト
            public const string IdBuildingWarship = "worship";  // 祠
            public const string IdBuildingPavilion = "pavilion";    // 東屋
            public const string IdBuildingGarden = "garden"; // 畑
            public const string IdBuildingStrategy = "strategy";    // 道場
            public const string IdBuildingSmithy = "smithy"; // 鍛冶工房
            public const string IdBuildingStorage = "storage"; // 祥瑞の天守
            public const string IdBuildingHistory = "history"; // 史料館

            //建物ステータス
            public const int StateBuildingNon = 0;          //ステータスなし
            public const int StateBuildingLevelUp = 1;      //施設レベルアップ中
            public const int StateBuildingOniwaban = 2;     //施設レベルアップ完了後、鬼に話しかける前

            //季節情報
            public const int SeasonsSpring = 0;            //鬼祭で選ぶ花火の色：ピンク
            public const int SeasonsSummer = 1;            //鬼祭で選ぶ花火の色：青
            public const int SeasonsAutumn = 2;            //鬼祭で選ぶ花火の色：赤
            public const int SeasonsWinter = 3;            //鬼祭で選ぶ花付きの色：薔薇
            public static readonly List<long> SeasonIds = new List<long>()
            {
	            32020001,   // 春
	            32020000,   // 夏
	            32020002,   // 秋
	            32020003,   // 冬
            };

        }
    }
}
