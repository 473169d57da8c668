/*
 * Drives the home screen: it wires the menu buttons, loads the home report, background and
 * animations, and then shows the chain of start-up popups. OnViewDidLoad subscribes every button
 * and close callback, reads the navigation setting, checks the tutorial state and, outside the
 * tutorial, fetches the home data before the screen is shown. Initialization later uses the
 * fetched report and posters to enable the information and kaakun widgets and starts the popup
 * chain: posters, login bonus, event popups, then the unfinished-quest notice. Update plays an
 * idle voice and drives eye blinks while no other scene is loaded. Menu state moves between Menu,
 * UiOff, FullDisp and Rotate, and isAnimation blocks every menu button while the slide animation
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using LWF;
using UniRx;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// Home view. The serialized references are assigned in the scene, and most of them are
    /// dereferenced in OnViewDidLoad without null checks, so every one of them must be set.
    /// </summary>
    public class HomeView : ViewBase
    {
        [SerializeField]
        private UnityEngine.UI.RawImage backGroundImage;
        [SerializeField]
        private MoveButton formationButton;
        [SerializeField]
        private MoveButton allUnitButton;
        [SerializeField]
        private MoveButton collectionButton;
        [SerializeField]
        private MoveButton gachaButton;
        [SerializeField]
        private MoveButton facilityButton;
        [SerializeField]
        private MoveButton castleButton;
        [SerializeField]
        private MoveButton questButton;
        [SerializeField]
        private UnityEngine.UI.Button menuButton;
        [SerializeField]
        private HomeChara homeChara;
        [SerializeField]
        private UILWFPlayer lwfBackMainButton;
        /// <summary>
        /// Main menu LWF player. Its first render attaches each MoveButton to its named movie
        /// instance and creates the event badges.
        /// </summary>
        [SerializeField]
        private UILWFPlayer lwfPlayer;
        [SerializeField]
        private GameObject mainMenu;
        [SerializeField]
        private HomeButtonSub homeButton;
        [SerializeField]
        private Header header;
        [SerializeField]
        private SideMenu sidemenu;
        [SerializeField]
        private UnityEngine.UI.Button BackGroundButton;
        [SerializeField]
        private UnityEngine.UI.Button informationButton;
        [SerializeField]
        private UILWFPlayer informationLwf;
        [SerializeField]
        private GameObject kaakunObject;
        [SerializeField]
        private UnityEngine.UI.Button kaakunButton;
        [SerializeField]
        private UILWFPlayer kaakunLwf;
        [SerializeField]
        private UnityEngine.UI.Text kaakunText;
        [SerializeField]
        private HomeEventBannerManager eventBannerManager;
        [SerializeField]
        private EventFixBanner eventFixBanner;
        [SerializeField]
        private GameObject eventBadgeBase;
        [SerializeField]
        private HomeEventBadge eventBadgePrefab;
        [SerializeField]
        private EventPointsManager eventPointsManager;
        [SerializeField]
        private HomeSpButtons homeSpButtons;
        [SerializeField]
        private UnityEngine.UI.Button helpButton;
        [SerializeField]
        private UnityEngine.UI.Button helpImageButton;
        [SerializeField]
        private GameObject helpBlack;
        [SerializeField]
        private GameObject helpObject;
        [SerializeField]
        private GameObject closeButton;
        [SerializeField]
        private UnityEngine.UI.Button rotateButton;
        [SerializeField]
        private UnityEngine.UI.Button fulldispButton;
        /// <summary>
        /// Root that OnViewDidLoad shifts 500 units along x at load. This equals AnimationCount
        /// times MoveSpeed, the full distance one slide animation covers.
        /// </summary>
        [SerializeField]
        private Transform uioffRoot;
        [SerializeField]
        private GameObject rotateBg;

        /// <summary>
        /// Transforms moved by PlayMenuAnimation, each with its own direction and platform flags.
        /// </summary>
        [SerializeField]
        private MoveContext[] moveList;
        [SerializeField]
        private UnityEngine.UI.Button debugBattleButton;
        /// <summary>
        /// Moved in the sibling order together with the header and side menu when the help overlay
        /// is toggled.
        /// </summary>
        [SerializeField]
        private GameObject headerCloseButton;

        [SerializeField]
        private UnityEngine.UI.Text userIdText;

        /// <summary>
        /// Context passed to the view service to open this view. It carries no data.
        /// </summary>
        public class Context : ViewContext
        {
            public Context()
            {
            }
        }

        /// <summary>
        /// Tuning values for the menu slide, the rotated layout and the blink cycle.
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// Ten steps of 50 units give the 500-unit slide, so a hide followed by a show returns
            /// each transform to its start.
            /// </summary>
            public const int AnimationCount = 10;
            public const float MoveSpeed = 50f;

            /// <summary>
            /// Rotate scales both the background and the character by this factor and also uses it
            /// to recentre them.
            /// </summary>
            public const float VerticalScale = 1.25f;
            public const float VerticalRotate = 90f;
            
            /// <summary>
            /// Parallel to EyeTypes: entry k is how many one-second ticks to wait before blink type
            /// EyeTypes[k] is played. Both arrays must keep the same length, because blinkType is
            /// wrapped by EyeCounts.Length and then indexes both.
            /// </summary>
            public static readonly int[] EyeCounts = new int[]{5, 2, 3 };
            public static readonly int[] EyeTypes = new int[]{ 0, 1, 2};
        }

        private LWF.Movie mainMovie;
        /// <summary>
        /// Supplies the 0 to 99 roll that chooses the idle voice.
        /// </summary>
        private System.Random rnd = new System.Random();
        /// <summary>
        /// Captured from the user status once at load. Voices, HomeChara.Setup and the information
        /// voice all use this copy, except the idle voice in Update, which reads the status again.
        /// </summary>
        private long mainCardId;
        /// <summary>
        /// Replaced as a whole by HomeGet, by GetReport, or by the report the information popup
        /// returns on close. It stays null during the tutorial, because HomeGet is skipped there.
        /// </summary>
        private Quavibex.Models.HomeReport homeReport;
        /// <summary>
        /// Recreated empty on every HomeGet. A non-empty list opens the poster popup first in
        /// Initialization.
        /// </summary>
        private List<Models.Poster> posterList;
        /// <summary>
        /// True from the moment a slide animation starts until PlayMenuAnimation finishes. Menu
        /// buttons ignore clicks while it is set.
        /// </summary>
        private bool isAnimation;
        /// <summary>
        /// Menu means the buttons are in place; UiOff means they have slid away; FullDisp and
        /// Rotate are entered from their own buttons and left through the background button.
        /// </summary>
        private MenuState menuState;
        /// <summary>
        /// Step counter for PlayMenuAnimation. It is reset to 0 before each animation starts.
        /// </summary>
        private int count;
        /// <summary>
        /// Set by the kaakun LWF render callback so that SetKaakun does not reload a movie that is
        /// already shown.
        /// </summary>
        private bool isKaakunLoad;
        /// <summary>
        /// Mirrors the saved "EnableNavigation" value, where 1 gives true. The negation of this
        /// flag is sent with the home and report requests.
        /// </summary>
        private bool isKaakun;
        private bool isTutorial;
        private bool isDuringQuest;

        /// <summary>
        /// Number of loaded scenes recorded at the end of loading. Update works only while the
        /// current count still equals it, so idle voices and blinks pause while another scene is
        /// loaded on top.
        /// </summary>
        private int sceneCount;

        /// <summary>
        /// Whole seconds since the last voice; 180 triggers an idle voice.
        /// </summary>
        private float timer;
        /// <summary>
        /// Whole seconds since the last blink, compared against EyeCounts[blinkType].
        /// </summary>
        private int eyeTimer;
        private int blinkType;
        /// <summary>
        /// Fractional second accumulator. Its remainder is kept, so ticks do not drift with frame
        /// timing.
        /// </summary>
        private float timerCount;

        /// <summary>
        /// Id of the background texture last requested. GetBackGround skips loading when the status
        /// still reports the same id.
        /// </summary>
        private long backGroundId;

        /// <summary>
        /// Index of the next event popup to show. It is reset only in OnViewDidLoad.
        /// </summary>
        private int showEventPopupCount;

        /// <summary>
        /// Filled by the magic shop request and handed to PurchaseService.Begin together with bags.
        /// </summary>
        private List<Quavibex.Models.Magic> magics;
        private List<Quavibex.Models.Event17010101List.Lineup> bags;

        /// <summary>
        /// Order matters here. The navigation flag must be read before HomeGet, because the request
        /// sends its negation, and the tutorial check decides whether HomeGet runs at all.
        /// sceneCount is recorded near the end, so Update does nothing until loading has got this
        /// far.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            
            // Reset the per-load state so a reloaded view starts with the kaakun widget hidden and
            // the menu in place.
            isKaakunLoad = false;
            isKaakun = true;
            kaakunObject.SetActive(false);
            isAnimation = false;
            menuState = MenuState.Menu;
            mainCardId = SingletonComponent<UserService>.Instance.status.mainCardId;
            showEventPopupCount = 0;

            formationButton.onClickEvent += OnClickFormationButton;
            allUnitButton.onClickEvent += OnClickAllUnitButton;
            collectionButton.onClickEvent += OnClickCollectionButton;
            gachaButton.onClickEvent += OnClickGachaButton;
            facilityButton.onClickEvent += OnClickFacilityButton;
            questButton.onClickEvent += OnClickQuestButton;
            castleButton.onClickEvent += OnClickCastleButton;
            // The UniRx subscriptions are not disposed here. They live as long as the button
            // objects.
            menuButton.OnClickAsObservable().Subscribe(_ => OnClickMenuButton());
            homeChara.onClickEvent += OnMainCharaClickButton;
            homeButton.onClickEvent += OnHomeButtonClick;
            BackGroundButton.OnClickAsObservable().Subscribe(_ => OnBackGroundButtonClick());

            informationButton.OnClickAsObservable().Subscribe(_ => OnInformationClick());
            kaakunButton.OnClickAsObservable().Subscribe(_ => OnKaakunClick());

            // Closing the header option panel, a header window or the side menu refreshes
            // report-driven state through the SubViewEvent handlers.
            header.closeOptionEvent += CloseOptionEvent;
            header.closeWindowEvent += CloseHeaderEvent;
            sidemenu.onCloseEvent += CloseSideEvent;


            helpButton.OnClickAsObservable().Subscribe(_ => OnClickHelpButton());
            helpImageButton.OnClickAsObservable().Subscribe(_ => OnClickHelpButton());

            rotateButton.OnClickAsObservable().Subscribe(_ => OnClickRotate());
            fulldispButton.OnClickAsObservable().Subscribe(_ => OnClickFullDisp());

            //完全に画面外へ
            var uioffPosition = uioffRoot.localPosition;
            uioffPosition.x += 500;
            uioffRoot.localPosition = uioffPosition;

            var buttonType = SingletonComponent<SaveDataService>.Instance.GetValue("EnableNavigation");
            // Any saved value other than 1 turns the kaakun widget off.
            isKaakun = (int) buttonType == 1 ? true : false ;

            isTutorial = false;
            // チュートリアルスタートチェック
            if (SingletonComponent<TutorialService>.Instance.already)
            {
                isTutorial = true;
            }
            else
            {
                // Only tutorial id 1 starts a tutorial from this screen. Other ids in the list are
                // ignored.
                SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
                {
                    if (i.tutorialId == 1L)
                    {
                        SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
                        isTutorial = true;
                    }
                });
            }

            // In the tutorial no home data is requested, so homeReport and posterList stay unset,
            // and Initialization skips everything that reads them.
            if (!isTutorial)
            {
                yield return StartCoroutine(CallRequest(eRequestType.HomeGet));
            }

            if(ConfigService.Instance.General.IsSP())
            {
                homeSpButtons.Setup();
            }
            // Runs in both tutorial and normal mode. It loads only if the background id differs
            // from the cached one.
            yield return StartCoroutine(GetBackGround());

            if (ConfigService.Instance.General.IsDevelopment)
            {
                debugBattleButton.gameObject.SetActive(true);
                debugBattleButton.OnClickAsObservable().Subscribe(_ =>
                {
                    SingletonComponent<ViewService>.Instance.ChangeView(new TestSelectView.Context());
                });
            }

            // メインボイス
            if (mainCardId > 0)
            {
                // メイン
                SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(mainCardId, 10030020L);
            }

            // From here on, Update compares the live scene count against this value.
            sceneCount = SceneManager.sceneCount;

            if (!isTutorial && Singleton<AppReviewService>.Instance.CheckReserved(AppReviewType.GetCard))
            {
                Singleton<AppReviewService>.Instance.OpenView(AppReviewType.GetCard);
            }

            // In any environment other than production, the user id is shown for support and
            // debugging: the guest id when guest mode is enabled, otherwise the normal user id.
            if (ConfigService.Instance.General.ENVIROMENT_KEY != "production")
            {
                userIdText.gameObject.SetActive(true);
                userIdText.text = string.Format("ユーザID: {0}", SingletonComponent<GuestService>.Instance.Enabled ? SingletonComponent<GuestService>.Instance.UserId : SingletonComponent<UserService>.Instance.userId);
            }
            else
            {
                userIdText.gameObject.SetActive(false);
            }

            // The event banners are set up one after the other. The fixed banner is activated only
            // when the status carries one.
            yield return eventBannerManager.Setup();
            if (SingletonComponent<UserService>.Instance.status.eventFixBanner != null)
            {
                eventFixBanner.gameObject.SetActive(true);
                yield return eventFixBanner.Setup();
            }
            

            eventPointsManager.Setup();
            // Starts the shop catalogue and purchase service setup in the background. Loading does
            // not wait for it.
            SetupPurchaseInfo();
        }

        /// <summary>
        /// Runs once per frame but does its work only on whole-second ticks. Each tick may play an
        /// idle voice after 180 s and advances the blink cycle.
        /// </summary>
        private void Update()
        {
            if (SceneManager.sceneCount == sceneCount)
            {
                // Add this frame's time. Frames that do not complete a second return early below.
                timerCount += 1.0f * Time.deltaTime;

                if (timerCount >= 1.0f)
                {
                    timer++;
                    eyeTimer++;

                    // Keep the leftover fraction. For example, 1.03 becomes 0.03, so the next tick
                    // comes 0.97 s later.
                    timerCount %= 1.0f;
                }
                else
                {
                    return;
                }

                // About 180 seconds without a voice or a character tap.
                if(180f <= timer)
                {
                    

                    // The roll is 0 to 99. Below trust 50 it picks one of four voices at 25 %
                    // each. From trust 50 it picks one of three voices at 35 %, 35 % and 30 %. For
                    // example, a roll of 72 at trust 60 picks the third voice.
                    int randan = rnd.Next(0, 100);
                    long MainVoice = 0;
                    var trastLevel = SingletonComponent<UserService>.Instance.status.mainCardTrustLevel;

                    if(trastLevel < 50)
                    {
                        if (randan < 25) MainVoice = 10030010L;
                        else if((25 <= randan) && (randan < 50)) MainVoice = 10030011L;
                        else if ((50 <= randan) && (randan < 75)) MainVoice = 10030012L;
                        else if (75 <= randan) MainVoice = 10030013L;
                    }
                    else
                    {
                        if (randan < 35) MainVoice = 10030014L;
                        else if ((35 <= randan) && (randan < 70)) MainVoice = 10030015L;
                        else if (70 <= randan) MainVoice = 10030016L;
                    }
                    

                    // ResetTimer restarts the 180-second wait after each idle voice.
                    SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, MainVoice);
                    ResetTimer();
                }

                // Blink cycle with EyeCounts {5, 2, 3}: type 0 plays at tick 5, type 1 two ticks
                // later, type 2 three ticks after that, then the cycle wraps. eyeTimer is zeroed
                // after each blink, so the modulo is only zero when the count is reached.
                if (eyeTimer % Constants.EyeCounts[blinkType] == 0)
                {
                    homeChara.StartBlink(Constants.EyeTypes[blinkType]);
                    eyeTimer = 0;
                    blinkType++;
                    blinkType = blinkType % Constants.EyeCounts.Length;
                }
            }
        }

        /// <summary>
        /// Called after an idle voice and after a character tap, so a tap postpones the next idle
        /// voice by a full 180 seconds.
        /// </summary>
        private void ResetTimer()
        {
            timer = 0;
        }

        /// <summary>
        /// Plays the first BGM entry whose dispId is 1 and stops searching. If no entry has that
        /// id, it falls back to "bgm_001".
        /// </summary>
        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            var isPlayed = false;
            for (int i = 0; i < SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList.Count; i++)
            {
                if (SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList[i].dispId == 1)
                {
                   SingletonComponent<SoundService>.Instance.Play(SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList[i].bgmFileName, string.Empty, 0);
                   isPlayed = true;
                   break;
                }
            }

            if(!isPlayed)
                SingletonComponent<SoundService>.Instance.Play("bgm_001", string.Empty, 0);
        }

        /// <summary>
        /// The view service calls this after the view becomes current. It runs the UI setup that
        /// needs the data loaded in OnViewDidLoad.
        /// </summary>
        public override void OnViewDidChange()
        {
            Initialization();            
        }

        /// <summary>
        /// Loads the LWF movies, sets up the character and home button, and, outside the tutorial,
        /// sets the widgets from homeReport and starts the popup chain. It reads homeReport and
        /// posterList, so HomeGet must already have completed.
        /// </summary>
        public void Initialization()
        {
            lwfBackMainButton.Load(OnBackMainButtonLwfPlayer);
            lwfPlayer.Load(OnLoadLwfPlayer);

            homeChara.Setup(mainCardId);
            homeButton.Setup();

            if (!isTutorial)
            {
                // The information animation is loaded only when there are reports. Otherwise the
                // button is just disabled.
                if (homeReport.reports.Count > 0)
                {
                    informationLwf.Load(OnLoadInformationLwfPlayer);
                    informationButton.interactable = true;
                }
                else
                {
                    informationButton.interactable = false;
                }

                // Same rule as SetKaakun, except the movie is always loaded here, because
                // isKaakunLoad is false on a fresh load.
                if (isKaakun)
                {
                    if (homeReport.kaakunReport != null)
                    {
                        kaakunObject.SetActive(true);
                        kaakunButton.interactable = true;
                        kaakunText.text = homeReport.kaakunReport.message;
                        kaakunLwf.Load(OnLoadKaakunLwfPlayer);
                    }
                    else
                    {
                        kaakunObject.SetActive(false);
                        kaakunButton.interactable = false;
                    }
                }
                else
                {
                    kaakunObject.SetActive(false);
                    kaakunButton.interactable = false;
                }

                // Posters come first. ShowEachPopup runs once the poster popup closes, or straight
                // away when there are none.
                if (posterList.Count > 0)
                {
                    HomePosterView.Context context = new HomePosterView.Context();
                    context.posterList = posterList;
                    context.onCloseEvent = ShowEachPopup;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
                else
                {
                    ShowEachPopup();
                }
            }
        }

        /// <summary>
        /// Second step of the popup chain. An unread login bonus takes priority over event popups,
        /// and the unfinished-quest notice is shown only when neither is pending.
        /// </summary>
        private void ShowEachPopup()
        {
            if (SingletonComponent<UserService>.Instance.status.isUnreadLoginBonus)
            {
                LoginBonusView.Context context = new LoginBonusView.Context();
                context.closeWindow = CloseLoginBonusView;
                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
            else if (0 < SingletonComponent<UserService>.Instance.status.eventPopupList.Count)
            {
                ShowEventPopup();
            }
            else
            {
                CheckNotClearQuest();
            }
        }

        /// <summary>
        /// Shows the event popup at showEventPopupCount and then advances the index. Callers must
        /// make sure the index is still inside eventPopupList.
        /// </summary>
        private void ShowEventPopup()
        {
            HomeEventPopUp.Context context = new HomeEventPopUp.Context();
            context.title = SingletonComponent<UserService>.Instance.status.eventPopupList[showEventPopupCount].title;
            context.message = SingletonComponent<UserService>.Instance.status.eventPopupList[showEventPopupCount].message;
            context.onCloseEvent = CloseEventPopup;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
            showEventPopupCount++;
        }

        /// <summary>
        /// Shows the notice only when the last HomeGet or HasQuest response reported a quest in
        /// progress. Its close handler does nothing.
        /// </summary>
        public void CheckNotClearQuest()
        {
            if (isDuringQuest)
            {
                NotClearInformationPopUp.Context context = new NotClearInformationPopUp.Context();
                context.onCloseEvent = CloseNotClearQuestClick;
                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
        }

        /// <summary>
        /// Refreshes the information button and the kaakun widget from the current homeReport after
        /// a report refresh or a popup close.
        /// </summary>
        public void UpdateHome()
        {
            if (homeReport.reports.Count > 0)
            {
                informationButton.interactable = true;
            }
            else
            {
                informationButton.interactable = false;
            }

            SetKaakun();
        }

        /// <summary>
        /// Fetches the report again and then refreshes the widgets. If the response has no result,
        /// homeReport keeps its previous value and the widgets are redrawn from it.
        /// </summary>
        IEnumerator UpdateData()
        {
            yield return StartCoroutine(CallRequest(eRequestType.GetReport));
            UpdateHome();
        }

        /// <summary>
        /// Login bonus close callback. Special bonuses open an event-specific view named from
        /// eventId, for example "Event" + "12" + "LoginBonusView". That view's close handler
        /// continues the chain, and otherwise the chain moves on to the event popups or the quest
        /// notice.
        /// </summary>
        private void CloseLoginBonusView(List<Quavibex.Models.LoginBonus.SpecialBonus> specialBonusList, string eventId)
        {
            if(specialBonusList != null && 0 < specialBonusList.Count)
            {
                LoginBonusSpecialBaseView.EventViewContext context = new LoginBonusSpecialBaseView.EventViewContext();
                context.onCloseEvent += CloseEventBounusClick;
                context.specialBonusList = specialBonusList;
                SingletonComponent<ViewService>.Instance.AddModalView("Event" + eventId + "LoginBonusView", context);
            }
            else if(0 < SingletonComponent<UserService>.Instance.status.eventPopupList.Count)
            {
                ShowEventPopup();
            }
            else
            {
                CheckNotClearQuest();
            }
        }

        /// <summary>
        /// Shows the next event popup while any remain. For example, with 3 popups the first close
        /// shows index 1, the second shows index 2, and the third close ends the chain here.
        /// </summary>
        private void CloseEventPopup()
        {
            if (showEventPopupCount < SingletonComponent<UserService>.Instance.status.eventPopupList.Count)
            {
                ShowEventPopup();
            }
        }

        /// <summary>
        /// Waits for the first render of the main menu LWF and then binds each menu button to its
        /// movie instance. The handler clears itself first, so it runs only once.
        /// </summary>
        private void SetAnimation()
        {
            if (lwfPlayer != null)
            {
                lwfPlayer.lwf._root.AddEventHandler("render", (LWF.Movie movie) =>
                {
                    movie.lwf._root.ClearEventHandler("render");
                    StartCoroutine(SetAnimationMovie(allUnitButton, movie, "eiketu"));
                    StartCoroutine(SetAnimationMovie(formationButton, movie, "hensei"));
                    StartCoroutine(SetAnimationMovie(collectionButton, movie, "heisya"));
                    StartCoroutine(SetAnimationMovie(gachaButton, movie, "sekireidai"));
                    StartCoroutine(SetAnimationMovie(facilityButton, movie, "yasiro"));
                    StartCoroutine(SetAnimationMovie(castleButton, movie, "kuonjou"));
                    StartCoroutine(SetAnimationMovie(questButton, movie, "toubatu"));
                });
            }
        }

        /// <summary>
        /// Polls every 0.01 s until the named instance exists in the movie, then hands it to the
        /// button. It keeps polling for as long as the instance is absent.
        /// </summary>
        IEnumerator SetAnimationMovie(MoveButton moveButton, LWF.Movie movie, string Key)
        {
            LWF.Movie seachMovie = null;
            while (seachMovie == null)
            {
                seachMovie = movie.lwf.SearchMovieInstance(Key);
                if (seachMovie == null)
                {
                    yield return new WaitForSeconds(0.01f);
                }
            }
            moveButton.Setup(seachMovie);
        }

        /// <summary>
        /// Sends one RPC, selected by type, and waits for it, then parses a non-null result. A call
        /// with no result leaves all state unchanged.
        /// </summary>
        IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (type)
            {
                case eRequestType.HomeGet:
                    yield return rpc.CallWait(Quavibex.Commands.Home.Get(!isKaakun), response);
                    break;
                case eRequestType.GetReport:
                    yield return rpc.CallWait(Quavibex.Commands.Report.GetReports(!isKaakun), response);
                    break;
                case eRequestType.HasQuest:
                    yield return rpc.CallWait(Quavibex.Commands.Quest.HasQuest(), response);
                    break;
            }
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        /// <summary>
        /// Maps each response onto view state. Only HomeGet and GetReport replace homeReport, and
        /// only HomeGet rebuilds posterList.
        /// </summary>
        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.HomeGet:
                    var report = jsonObj.dictionary.GetObject("report");
                    // A HomeGet response without "report" keeps the previous homeReport.
                    if (report != null)
                    {
                        homeReport = new Quavibex.Models.HomeReport(report.dictionary);
                    }

                    var hasQuest = jsonObj.dictionary.GetObject("has_quest");
                    if (hasQuest != null)
                    {
                        isDuringQuest = (bool)hasQuest;
                    }

                    // Cleared before parsing, so a response without "poster" leaves an empty list
                    // and not stale posters.
                    posterList = new List<Models.Poster>();
                    var poster = jsonObj.dictionary.GetObject("poster");
                    if(poster != null)
                    {
                        var collections = poster.collection;
                        collections.ForEach((dictionary) =>
                        {
                            var item = new Models.Poster((JsonDictionary)dictionary);
                            posterList.Add(item);
                        });
                    }
                    break;
                case eRequestType.GetReport:
                    homeReport = new Quavibex.Models.HomeReport(jsonObj.dictionary);
                    break;
                case eRequestType.HasQuest:
                    // For HasQuest the whole result is the boolean.
                    isDuringQuest = (bool)jsonObj;
                    break;
            }
        }

        /// <summary>
        /// Moves every transform in moveList for 10 steps of 50 units. In Menu state it moves them
        /// along their direction to hide them; otherwise it moves them back by the same amount.
        /// Afterwards it flips between Menu and UiOff and clears isAnimation.
        /// </summary>
        IEnumerator PlayMenuAnimation()
        {
            while (count < Constants.AnimationCount)
            {
                count++;
                // The sign depends on the state at the start, which does not change during the
                // loop, so all 10 steps go the same way: 500 units in total.
                var move = menuState == MenuState.Menu ? Constants.MoveSpeed : -Constants.MoveSpeed;

                foreach (var i in moveList)
                {
                    // Entries not flagged for the current platform (smartphone or PC) are left in
                    // place.
                    var isSP = ConfigService.Instance.General.IsSP();
                    if (isSP && !i.validSP)
                    {
                        continue;
                    }
                    else if (!isSP && !i.validPC)
                    {
                        continue;
                    }
                    var p = i.transform.localPosition;

                    switch (i.dir)
                    {
                        case MoveContext.Dir.Up:
                            p.y += move;
                            break;
                        case MoveContext.Dir.Down:
                            p.y += -move;
                            break;
                        case MoveContext.Dir.Left:
                            p.x += -move;
                            break;
                        case MoveContext.Dir.Right:
                            p.x += move;
                            break;
                    }

                    i.transform.localPosition = p;
                }

                // Waits at least one frame, so the slide is spread over about 10 frames.
                yield return new WaitForSeconds(0.0001f);
            }

            // Returning to Menu: re-enable the header and bring back the information widget if
            // there are reports to read.
            if (menuState != MenuState.Menu)
            {
                menuState = MenuState.Menu;
                header.SetButtonEnabled(true);

                if (homeReport != null && homeReport.reports.Count > 0)
                {
                    informationLwf.OnSetVisible(true);
                    informationButton.interactable = true;
                }
            }
            else
            {
                menuState = MenuState.UiOff;
                if (homeReport != null && homeReport.reports.Count > 0)
                {
                    informationLwf.OnSetVisible(false);
                    informationButton.interactable = false;
                }
            }

            isAnimation = false;
        }

        /// <summary>
        /// Re-reads "EnableNavigation" into isKaakun. The widget is not redrawn here; SetKaakun or
        /// UpdateHome does that.
        /// </summary>
        public void ChangeKaakun()
        {
            var buttonType = SingletonComponent<SaveDataService>.Instance.GetValue("EnableNavigation");
            var buttonKaakun = (int) buttonType == 1 ? true : false ;

            if (isKaakun == buttonKaakun)
            {
                return;
            }

            isKaakun = buttonKaakun;
        }

        /// <summary>
        /// Shows the kaakun widget only when it is enabled, a report is loaded and the report
        /// carries a kaakun message. The LWF movie is loaded only on the first show, because
        /// isKaakunLoad is set when it first renders.
        /// </summary>
        public void SetKaakun()
        {
            if (isKaakun && homeReport != null)
            {
                if (homeReport.kaakunReport != null)
                {
                    if (isKaakunLoad)
                    {
                        kaakunObject.SetActive(true);
                        kaakunButton.interactable = true;
                        kaakunText.text = homeReport.kaakunReport.message;
                    }
                    else
                    {
                        kaakunObject.SetActive(true);
                        kaakunButton.interactable = true;
                        kaakunText.text = homeReport.kaakunReport.message;
                        kaakunLwf.Load(OnLoadKaakunLwfPlayer);
                    }
                }
                else
                {
                    kaakunObject.SetActive(false);
                    kaakunButton.interactable = false;
                }
            }
            else
            {
                kaakunObject.SetActive(false);
                kaakunButton.interactable = false;
            }
        }

        /// <summary>
        /// Creates one badge for each event badge whose viewId is 1. A badge with setId 1 and
        /// generalId1 2 is skipped once generalId2 is below the user level: with generalId2 10,
        /// level 11 skips it and level 10 shows it.
        /// </summary>
        private void CreateEventBadge()
        {
            var userStatus = SingletonComponent<UserService>.Instance.status;
            if( userStatus.eventBadges == null )
            {
                return;
            }

            for (int i = 0; i < userStatus.eventBadges.Count; ++i)
            {
                // メニュー
                if (userStatus.eventBadges[i].viewId == 1)
                {
                    if (userStatus.eventBadges[i].setId == 1 && userStatus.eventBadges[i].generalId1 == 2 && userStatus.eventBadges[i].generalId2 < userStatus.level)
                    {
                        continue;
                    }

                    var eventBadge = Instantiate(eventBadgePrefab);
                    // Passing false keeps the prefab's local layout relative to the badge
                    // container.
                    eventBadge.transform.SetParent(eventBadgeBase.transform, false);
                    eventBadge.Setup(SingletonComponent<UserService>.Instance.status.eventBadges[i].generalId1 ,SingletonComponent<UserService>.Instance.status.eventBadges[i].setId);
                }
            }
        }

        /// <summary>
        /// Loads the background texture from an asset bundle only when the status's background1 id
        /// has changed since the last call. The id is cached before loading, and a null image
        /// leaves the current texture in place.
        /// </summary>
        private IEnumerator GetBackGround()
        {
            if(backGroundId == SingletonComponent<UserService>.Instance.status.background1)
            {
                yield break;
            }

            backGroundId = SingletonComponent<UserService>.Instance.status.background1;

            yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture>(
                ImageHelper.GetBackGroundPath(backGroundId),
                (image) =>
                {
                    if (image != null)
                    {
                        backGroundImage.texture = image;
                    }
                }, BundleCacheLevel.MAX, true);
        }

        #region ButtonEvent
        /// <summary>
        /// The menu buttons below share one guard: they do nothing while the slide runs or while
        /// the menu is hidden, rotated or full-display.
        /// </summary>
        void OnClickFormationButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }
            SingletonComponent<ViewService>.Instance.ChangeView(new FormationView.Context());
            // Tutorial checkpoints are reported only by the buttons that call OnCheckPoint here:
            // formation, gacha, facility, quest and menu.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        void OnClickAllUnitButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }
            SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context());
        }

        void OnClickCollectionButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }
            SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context());
        }

        void OnClickGachaButton()
        {

            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }
            SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        void OnClickFacilityButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }
            SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        void OnClickCastleButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }
        }

        void OnClickQuestButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }
            SingletonComponent<ViewService>.Instance.ChangeView(new QuestSelectView.Context());
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        void OnClickMenuButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }

            SingletonComponent<ViewService>.Instance.AddModalView(new SuperMenuView.Context());
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        private void OnInformationClick()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }

            // The popup receives the current report and returns the updated one through
            // OnInformationCloseButtonClick.
            HomeInformationPopUp.Context context = new HomeInformationPopUp.Context();
            context.onCloseEvent += OnInformationCloseButtonClick;
            context.homeReport = homeReport;
            SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(mainCardId, 10030021L);
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// Toggles the help overlay. The help object is moved to the end of its parent so it draws
        /// last.
        /// </summary>
        private void OnClickHelpButton()
        {
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }

            bool isActive = !helpObject.activeSelf;

            helpObject.SetActive(isActive);
            helpObject.transform.SetAsLastSibling();
            helpBlack.SetActive(isActive);

            // When shown, the side menu, header close button and header are moved to the dark
            // overlay's sibling index, which places them before it in draw order if they share its
            // parent. When hidden, they are pushed back to the end in the order header, home
            // button, close button, side menu, so the side menu ends up on top.
            if (isActive)
            {
                var index = helpBlack.transform.GetSiblingIndex();
                UnityEngine.Object
                    .FindObjectOfType<SideMenu>()
                    .transform.SetSiblingIndex(index);

                headerCloseButton.transform.SetSiblingIndex(index);
                
                UnityEngine.Object
                    .FindObjectOfType<Header>()
                    .transform.SetSiblingIndex(index);
            }
            else
            {
                UnityEngine.Object
                    .FindObjectOfType<Header>()
                    .transform.SetAsLastSibling();
                UnityEngine.Object
                    .FindObjectOfType<HomeButtonSub>()
                    .transform.SetAsLastSibling();
                headerCloseButton.transform.SetAsLastSibling();

                UnityEngine.Object
                    .FindObjectOfType<SideMenu>()
                    .transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Opens the screen that the kaakun report points to. Full screens use ChangeView. Overlays
        /// use AddModalView with close callbacks that refetch the report, so the widget reflects
        /// whatever the player did there.
        /// </summary>
        private void OnKaakunClick()
        {
            // お知らせかくにん
            if (isAnimation)
            {
                return;
            }

            if (menuState != MenuState.Menu)
            {
                return;
            }

            // homeReport.kaakunReport is dereferenced without a check. The button is only
            // interactable when SetKaakun or Initialization found a report.
            switch (homeReport.kaakunReport.destinationType)
            {
                case 1: // 部屋管理
                    SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
                    break;
                case 2: // 遊具管理
                    SingletonComponent<ViewService>.Instance.ChangeView(new PavilionView.Context());
                    break;
                case 3: // 庭園管理
                    SingletonComponent<ViewService>.Instance.ChangeView(new GardenView.Context());
                    break;
                case 4: // 作る画面
                    SingletonComponent<ViewService>.Instance.ChangeView(new SmithyView.Context());
                    break;
                case 5: // 廃棄所
                    // 無い
                    break;
                case 6: // 変更
                    SingletonComponent<ViewService>.Instance.ChangeView(new StrategyView.Context());
                    break;
                case 7: // ハートを渡す
                    // 無い
                    break;
                case 8: // かける(内臓)
                    SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
                    break;
                case 9: // かける(世代1)
                    SingletonComponent<ViewService>.Instance.ChangeView(new GachaSelectGeneration1View.Context());
                    break;
                case 10: // かける(世代2)
                    SingletonComponent<ViewService>.Instance.ChangeView(new GachaSelectGeneration2View.Context());
                    break;
                case 11: // キャラクターの紹介
                    SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context());
                    break;
                case 12: // カードの図鑑
                    SingletonComponent<ViewService>.Instance.ChangeView(new CardCollectionView.Context());
                    break;
                case 13: // キャラの想い
                    SingletonComponent<ViewService>.Instance.ChangeView(new CardLoveView.Context());
                    break;
                case 14: // カード付与
                    SingletonComponent<ViewService>.Instance.ChangeView(new CardGiftSelectCardView.Context());
                    break;
                case 15: // 物語のきろく
                    SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context());
                    break;
                case 16: // 配置
                    SingletonComponent<ViewService>.Instance.ChangeView(new FormationView.Context());
                    break;
                case 17: // 編集
                    SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context());
                    break;
                case 18: // 物語
                    // Destinations 18, 19 and 20 open the quest view with no preselected part or
                    // quest, on tabs 0, 1 and 2.
                    var memory18 = new QuestView.SelectMemory();
                    memory18.partId = null;
                    memory18.questId = null;
                    memory18.tabId = 0;
                    memory18.selectIdType = 0;
                    var context18 = new QuestView.Context();
                    context18.memory = memory18;
                    SingletonComponent<ViewService>.Instance.ChangeView(context18);
                    break;
                case 19: // ガチバトルひとり
                    var memory19 = new QuestView.SelectMemory();
                    memory19.partId = null;
                    memory19.questId = null;
                    memory19.tabId = 1;
                    memory19.selectIdType = 0;
                    var context19 = new QuestView.Context();
                    context19.memory = memory19;
                    SingletonComponent<ViewService>.Instance.ChangeView(context19);
                    break;
                case 20: // ガチバトルみんな
                    var memory20 = new QuestView.SelectMemory();
                    memory20.partId = null;
                    memory20.questId = null;
                    memory20.tabId = 2;
                    memory20.selectIdType = 0;
                    var context20 = new QuestView.Context();
                    context20.memory = memory20;
                    SingletonComponent<ViewService>.Instance.ChangeView(context20);
                    break;
                case 21: // 強化クエスト
                    var context21 = new QuestView.Context();
                    // Destinations 21 and 22 open the quest view directly on a start window
                    // instead of a tab.
                    context21.eStartWindow = QuestView.StartWindowType.Expedition;
                    SingletonComponent<ViewService>.Instance.ChangeView(context21);
                    break;
                case 22: // ロア
                    var context22 = new QuestView.Context();
                    context22.eStartWindow = QuestView.StartWindowType.Lore;
                    SingletonComponent<ViewService>.Instance.ChangeView(context22);
                    break;
                case 23: // 今日のミッション(デイリー)
                    MissionView.Context context23 = new MissionView.Context();
                    context23.selectGroupType = MissionView.eGroupType.GroupDaily;
                    // Mission overlays also refresh the header notification on close.
                    context23.onCloseEvent += OnKaakunCloseHeaderUpdateButtonClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(context23);
                    break;
                case 24: // 今日のミッション(スペシャル)
                    MissionView.Context context24 = new MissionView.Context();
                    context24.selectGroupType = MissionView.eGroupType.GroupSpecial;
                    context24.onCloseEvent += OnKaakunCloseHeaderUpdateButtonClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(context24);
                    break;
                case 25: // 今日のミッション(シークレット)
                    MissionView.Context context25 = new MissionView.Context();
                    context25.selectGroupType = MissionView.eGroupType.GroupSecret;
                    context25.onCloseEvent += OnKaakunCloseHeaderUpdateButtonClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(context25);
                    break;
                case 26: // いれもの(チャレンジ券)
                    InventoryView.Context context26 = new InventoryView.Context();
                    context26.returnWindow += OnKaakunCloseButtonClick;
                    // Inventory destinations 26 to 32 map to tabs 0, 1, 2, 4, 5, 6 and 7.
                    context26.tab = 0;
                    SingletonComponent<ViewService>.Instance.AddModalView(context26);
                    break;
                case 27: // いれもの(アイテム)
                    InventoryView.Context context27 = new InventoryView.Context();
                    context27.returnWindow += OnKaakunCloseButtonClick;
                    context27.tab = 1;
                    SingletonComponent<ViewService>.Instance.AddModalView(context27);
                    break;
                case 28: // いれもの(かけら)
                    InventoryView.Context context28 = new InventoryView.Context();
                    context28.returnWindow += OnKaakunCloseButtonClick;
                    context28.tab = 2;
                    SingletonComponent<ViewService>.Instance.AddModalView(context28);
                    break;
                case 29: // いれもの(図鑑)
                    InventoryView.Context context29 = new InventoryView.Context();
                    context29.returnWindow += OnKaakunCloseButtonClick;
                    context29.tab = 4;
                    SingletonComponent<ViewService>.Instance.AddModalView(context29);
                    break;
                case 30: // いれもの(箱)
                    InventoryView.Context context30 = new InventoryView.Context();
                    context30.returnWindow += OnKaakunCloseButtonClick;
                    context30.tab = 5;
                    SingletonComponent<ViewService>.Instance.AddModalView(context30);
                    break;
                case 31: // いれもの(祝福)
                    InventoryView.Context context31 = new InventoryView.Context();
                    context31.returnWindow += OnKaakunCloseButtonClick;
                    context31.tab = 6;
                    SingletonComponent<ViewService>.Instance.AddModalView(context31);
                    break;
                case 32: // いれもの(プレゼント)
                    InventoryView.Context context32 = new InventoryView.Context();
                    context32.returnWindow += OnKaakunCloseButtonClick;
                    context32.tab = 7;
                    SingletonComponent<ViewService>.Instance.AddModalView(context32);
                    break;
                case 33: // おみせ(箱)
                    ShopView.Context context33 = new ShopView.Context();
                    context33.onCloseEvent += OnKaakunCloseButtonClick;
                    // Shop destinations 33 to 36 map to tabTypes 1 to 4.
                    context33.tabType = 1;
                    SingletonComponent<ViewService>.Instance.AddModalView(context33);
                    break;
                case 34: // おみせ(内臓)
                    ShopView.Context context34 = new ShopView.Context();
                    context34.onCloseEvent += OnKaakunCloseButtonClick;
                    context34.tabType = 2;
                    SingletonComponent<ViewService>.Instance.AddModalView(context34);
                    break;
                case 35: // おみせ(交換)
                    ShopView.Context context35 = new ShopView.Context();
                    context35.onCloseEvent += OnKaakunCloseButtonClick;
                    context35.tabType = 3;
                    SingletonComponent<ViewService>.Instance.AddModalView(context35);
                    break;
                case 36: // おみせ(パック)
                    ShopView.Context context36 = new ShopView.Context();
                    context36.onCloseEvent += OnKaakunCloseButtonClick;
                    context36.tabType = 4;
                    SingletonComponent<ViewService>.Instance.AddModalView(context36);
                    break;
                case 37: // おしらせ
                    OptionView.Context context37 = new OptionView.Context();
                    // Closing the option view re-reads the navigation setting before refreshing.
                    context37.onClickClose += OnKaakunOptionCloseButtonClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(context37);
                    break;
                case 38: // ゆうびんばこ
                    MailBoxView.Context context38 = new MailBoxView.Context();
                    context38.onCloseEvent += OnKaakunCloseHeaderUpdateButtonClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(context38);
                    break;
                case 39: // FX販売所
                    MagicView.Context context39 = new MagicView.Context();
                    context39.onCloseEvent += OnKaakunCloseButtonClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(context39);
                    break;
                case 40: // SNS
                    break;
                case 41: // メッセージ
                    break;
            }
        }

        /// <summary>
        /// Plays one voice from the set matching the trust tier: below 50, from 50 up to 99, or 100
        /// and above. For example, trust 75 selects the two-voice set. The set goes to the sound
        /// service, which makes the choice.
        /// </summary>
        private void OnMainCharaClickButton()
        {
            long[] selectIds;

            var trastLevel = SingletonComponent<UserService>.Instance.status.mainCardTrustLevel;

            if (trastLevel < 50)
            {
                selectIds = new long[]
                {
                    10030001L,
                    10030002L,
                    10030003L
                };
            }
            else if (trastLevel < 100)
            {
                selectIds = new long[]
                {
                    10030004L,
                    10030005L
                };
            }
            else
            {
                selectIds = new long[]
                {
                    10030006L,
                    10030007L,
                    10030008L
                };
            }

            SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(mainCardId, selectIds);

            ResetTimer();
        }

        /// <summary>
        /// Toggles the menu slide. In Menu state it hides the buttons and in UiOff it brings them
        /// back, because PlayMenuAnimation decides the direction. The header and information button
        /// are disabled until the slide ends.
        /// </summary>
        private void OnHomeButtonClick()
        {
            if (isAnimation)
            {
                return;
            }

            // Each slide must start from step 0.
            count = 0;

            isAnimation = true;
            header.SetButtonEnabled(false);

            if (homeReport != null && homeReport.reports.Count > 0)
            {
                informationButton.interactable = false;
            }

            StartCoroutine(PlayMenuAnimation());
        }

        /// <summary>
        /// Background tap leaves the current non-menu state: UiOff slides the menu back in, while
        /// FullDisp and Rotate return to UiOff. In Menu state it does nothing.
        /// </summary>
        private void OnBackGroundButtonClick()
        {
            if (isAnimation)
            {
                return;
            }

            switch (menuState)
            {
                case MenuState.UiOff:
                    count = 0;

                    isAnimation = true;
                    header.SetButtonEnabled(false);

                    if (homeReport != null && homeReport.reports.Count > 0)
                    {
                        informationButton.interactable = false;
                    }

                    StartCoroutine(PlayMenuAnimation());
                    break;
                case MenuState.FullDisp:
                    // フルディスプレイ
                    FullDisp(false);
                    break;
                case MenuState.Rotate:
                    // タテヨコ
                    Rotate(false);
                    break;
            }
        }

        /// <summary>
        /// Adopts the report returned by the information popup without a new request, then
        /// refreshes the widgets and notification badges.
        /// </summary>
        private void OnInformationCloseButtonClick(Quavibex.Models.HomeReport homeReport)
        {
            this.homeReport = homeReport;
            ChangeKaakun();
            UpdateHome();
            header.UpdateNotification();

            if(ConfigService.Instance.General.IsSP())
            {
                homeSpButtons.UpdateNotification();
            }
        }

        public void UpdateNotification()
        {
            homeSpButtons.UpdateNotification();
        }

        /// <summary>
        /// Close callback for overlays opened from the kaakun widget. It refetches the report
        /// because the player may have cleared the reported item.
        /// </summary>
        private void OnKaakunCloseButtonClick()
        {
            StartCoroutine(UpdateData());
        }

        private void OnKaakunCloseHeaderUpdateButtonClick()
        {
            StartCoroutine(UpdateData());
            header.UpdateNotification();
        }

        /// <summary>
        /// Calls SetKaakun at once with the current report. UpdateHome repeats it when the
        /// refetched report arrives.
        /// </summary>
        private void OnKaakunOptionCloseButtonClick()
        {
            ChangeKaakun();
            StartCoroutine(UpdateData());
            SetKaakun();
        }

        #endregion

        #region  SubViewEvent
        /// <summary>
        /// Header option close. The navigation setting may have changed, so isKaakun is re-read. A
        /// refetch is needed only when there is no kaakun report yet, because an existing one can
        /// be redisplayed straight away.
        /// </summary>
        private void CloseOptionEvent()
        {
            ChangeKaakun();

            if (homeReport.kaakunReport == null)
            {
                StartCoroutine(UpdateData());
            }
            
            SetKaakun();
        }

        /// <summary>
        /// A header window may have changed reports or the chosen background, so both are
        /// refreshed. The background reloads only if its id changed.
        /// </summary>
        private void CloseHeaderEvent()
        {

            StartCoroutine(UpdateData());

            StartCoroutine(GetBackGround());
        }

        private void CloseSideEvent()
        {
            ChangeKaakun();

            StartCoroutine(UpdateData());

            StartCoroutine(GetBackGround());

            SetKaakun();

            if(ConfigService.Instance.General.IsSP())
            {
                homeSpButtons.UpdateNotification();
            }
        }
        #endregion

        #region LwfCallBach
        /// <summary>
        /// On the first render: turn off raycasting so the movie does not block clicks, then bind
        /// the buttons and create the event badges. Each render handler below clears itself first,
        /// so it runs once per load.
        /// </summary>
        private void OnLoadLwfPlayer(LWF.Movie movieObj)
        {
            lwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) =>
            {
                movie.lwf._root.ClearEventHandler("render");
                lwfPlayer.SetRayCast(false);
                SetAnimation();
                CreateEventBadge();
            });
        }

        private void OnBackMainButtonLwfPlayer(LWF.Movie movieObj)
        {
            lwfBackMainButton.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) =>
            {
                movie.lwf._root.ClearEventHandler("render");
                lwfBackMainButton.SetRayCast(false);
            });
        }

        private void OnLoadInformationLwfPlayer(LWF.Movie movieObj)
        {
            informationLwf.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) =>
            {
                movie.lwf._root.ClearEventHandler("render");
                informationLwf.SetRayCast(false);
            });
        }

        /// <summary>
        /// Marks the kaakun movie as loaded so SetKaakun does not load it again.
        /// </summary>
        private void OnLoadKaakunLwfPlayer(LWF.Movie movieObj)
        {
            kaakunLwf.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) =>
            {
                movie.lwf._root.ClearEventHandler("render");
                isKaakunLoad = true;
                kaakunLwf.SetRayCast(false);
            });
        }
        #endregion

        #region SubviewCloseEvent
        /// <summary>
        /// Close callback for the special login bonus view. It continues the popup chain with the
        /// event popups or the quest notice.
        /// </summary>
        private void CloseEventBounusClick()
        {
            if (0 < SingletonComponent<UserService>.Instance.status.eventPopupList.Count)
            {
                ShowEventPopup();
            }
            else
            {
                CheckNotClearQuest();
            }
        }

        private void CloseNotClearQuestClick()
        {

        }
        #endregion

        /// <summary>
        /// Switches between the rotated layout and the normal one, entering Rotate or returning to
        /// UiOff, and hides the rotate and full-display buttons while rotated. The background and
        /// character are turned 90° and scaled by 1.25.
        /// </summary>
        private void Rotate(bool rotate)
        {
            menuState = rotate ? MenuState.Rotate : MenuState.UiOff;
            rotateButton.gameObject.SetActive(!rotate);
            fulldispButton.gameObject.SetActive(!rotate);
            rotateBg.SetActive(rotate);

            var backRectTransform = backGroundImage.transform as RectTransform;
            var homeCharaRectTransform = homeChara.transform as RectTransform;

            if (rotate)
            {
                var pos = Vector3.zero;
                pos = backRectTransform.localPosition;
                // Recentre after scaling. For a 1136 × 640 rect, (640 × 1.25 − 1136) / 2 = −168,
                // so both are shifted 168 units left.
                pos.x = ((backRectTransform.rect.height * Constants.VerticalScale) - backRectTransform.rect.width) / 2;
                backRectTransform.localPosition = pos;
                backRectTransform.rotation = Quaternion.Euler(0, 0, Constants.VerticalRotate);
                backRectTransform.localScale = Vector3.one * Constants.VerticalScale;

                homeCharaRectTransform.localPosition = pos;
                homeCharaRectTransform.rotation = Quaternion.Euler(0, 0, Constants.VerticalRotate);
                homeCharaRectTransform.localScale = Vector3.one * Constants.VerticalScale;
            }
            else
            {
                // Leaving rotation restores the identity transform exactly. Any earlier offset of
                // these transforms is not kept.
                backRectTransform.localPosition = Vector3.zero;
                backRectTransform.rotation = Quaternion.identity;
                backRectTransform.localScale = Vector3.one;

                homeCharaRectTransform.localPosition = Vector3.zero;
                homeCharaRectTransform.rotation = Quaternion.identity;
                homeCharaRectTransform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Enters FullDisp or returns to UiOff and hides the rotate and full-display buttons while
        /// in full display. The background button is the way back.
        /// </summary>
        private void FullDisp(bool full)
        {
            menuState = full ? MenuState.FullDisp : MenuState.UiOff;
            rotateButton.gameObject.SetActive(!full);
            fulldispButton.gameObject.SetActive(!full);

        }

        private void OnClickRotate()
        {
            Rotate(true);
        }

        private void OnClickFullDisp()
        {
            FullDisp(true);
        }

        public void OnUpdateEventPoint()
        {
            eventPointsManager.Setup();
        }

        /// <summary>
        /// Builds the shop catalogue and starts the purchase service once. It does nothing when the
        /// service is already initialized.
        /// </summary>
        private void SetupPurchaseInfo()
        {
            var purchase = PurchaseService.Instance;
            if (purchase.IsInitialized())
            {
                return;
            }

            StartCoroutine(InitPurchase());
        }

        /// <summary>
        /// The magic and bag lists are fetched one after the other, then handed to the purchase
        /// service together.
        /// </summary>
        private IEnumerator InitPurchase()
        {
            yield return StartCoroutine(GetPurchaseInfo());
            yield return StartCoroutine(SetupPurchaseSertvice());
        }
        
        private IEnumerator GetPurchaseInfo()
        {
            yield return StartCoroutine(GetMaginInfo());
            yield return StartCoroutine(GetBagInfo());
        }

        /// <summary>
        /// Waits one frame at a time until the service reports initialized or failed, so a failure
        /// ends the wait instead of blocking.
        /// </summary>
        private IEnumerator SetupPurchaseSertvice()
        {
            var purchase = PurchaseService.Instance;

            purchase.Begin(magics, bags);

            while (!purchase.IsInitialized())
            {
                if (purchase.IsInitializeFailed())
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Requests the magic shop lineup for the running store: the Google Play listing on
        /// Android, the iOS listing on iOS, and the generic list elsewhere. A response without a
        /// result leaves magics unassigned.
        /// </summary>
        public IEnumerator GetMaginInfo()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();

            if (ConfigService.Instance.General.IsAndroid)
            {
                yield return rpc.CallWait(Quavibex.Commands.MagicShop.List_googleplay(), response);
            }
            else if (ConfigService.Instance.General.IsIOS)
            {
                yield return rpc.CallWait(Quavibex.Commands.MagicShop.List_ios(), response);
            }
            else
            {
                yield return rpc.CallWait(Quavibex.Commands.MagicShop.List(), response);
            }

            if (response.result != null)
            {
                AnalysisMagicJson(response.result);
            }
        }

        /// <summary>
        /// Always starts with a fresh list, so a response without a usable "lineup" yields an empty
        /// list, not the previous one.
        /// </summary>
        private void AnalysisMagicJson(JsonObject jsonObj)
        {
            magics = new List<Magic>();
            var lineup = jsonObj.dictionary.GetObject("lineup");

            if (lineup != null && lineup.collection != null)
            {
                var collections = lineup.collection;

                if (collections != null)
                {
                    collections.ForEach(i =>
                    {
                        var item = new Quavibex.Models.Magic(i.dictionary);
                        magics.Add(item);
                    });
                }
            }
        }

        /// <summary>
        /// Same store selection as GetMaginInfo, for the Event17010101 bag lineup. bags stays
        /// unassigned unless the result has a dictionary.
        /// </summary>
        private IEnumerator GetBagInfo()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();

            if (ConfigService.Instance.General.IsAndroid)
            {
                yield return rpc.CallWait(Quavibex.Commands.Event17010101.ListGoogleplay(), responce);
            }
            else if (ConfigService.Instance.General.IsIOS)
            {
                yield return rpc.CallWait(Quavibex.Commands.Event17010101.ListIos(), responce);
            }
            else
            {
                yield return rpc.CallWait(Quavibex.Commands.Event17010101.List(), responce);
            }

            if (responce.result != null && responce.result.dictionary != null)
            {
                AnalysisBagJson(responce.result.dictionary);
            }
        }

        /// <summary>
        /// Rebuilds bags from the "lineup" collection. A missing or null lineup leaves an empty
        /// list.
        /// </summary>
        public void AnalysisBagJson(JsonDictionary jsonDictionary)
        {
            bags = new List<Event17010101List.Lineup>();

            if (jsonDictionary.ContainsKey("lineup") && jsonDictionary["lineup"] != null)
            {
                var prizes = (JsonCollection)jsonDictionary["lineup"];

                prizes.ForEach(prize =>
                {
                    bags.Add(new Event17010101List.Lineup((JsonDictionary)prize));
                });
            }
        }

        /// <summary>
        /// Selects the RPC in CallRequest and the parsing branch in AnalysisJson.
        /// </summary>
        enum eRequestType
        {
            HomeGet, GetReport, HasQuest
        }

        private enum MenuState
        {
            Menu, UiOff, FullDisp, Rotate
        }

        /// <summary>
        /// One entry of moveList, configured in the inspector: a transform, the direction it slides
        /// when the menu hides, and whether it moves on PC and on smartphone.
        /// </summary>
        [Serializable]
        private struct MoveContext
        {
            public Transform transform;
            public Dir dir;
            public bool validPC;
            public bool validSP;

            public enum Dir
            {
                Up, Down, Left, Right
            }
        }

    }
}
