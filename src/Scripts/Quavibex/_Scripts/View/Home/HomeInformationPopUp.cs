/*
 * Shows a paged list of notices, six per page, from a Models.HomeReport. On load it reads the
 * EnableNavigation save value, takes the report passed in the Context, and fetches reports by RPC.
 * A non-null result replaces homeReport; otherwise the passed report is kept. The page count comes
 * from the report count, and the pager buttons and horizontal flicks step through pages with
 * wraparound, rebuilding the rows each time. Tapping a row confirms that notice by RPC and then
 * opens a view chosen by its destinationType, and closing the popup hands the latest homeReport to
 * the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class HomeInformationPopUp : ViewBase
    {
        //お知らせ件数
        private const int CONTENT_COUNT = 6;

        //リクエスト用タイプ
        private enum eRequestType
        {
            //お知らせ取得
            GetReport,
        }

        /// <summary>
        /// Horizontal flicks page through the list via OnFlick.
        /// </summary>
        [SerializeField] private FlickHandler flickHandler;
        /// <summary>
        /// Parent of the rows; UpdateWindow empties and refills it on every redraw.
        /// </summary>
        [SerializeField] private GameObject informationContent;
        /// <summary>
        /// Instantiated once for each notice on the current page.
        /// </summary>
        [SerializeField] private InformationModel informationPrefab;
        [SerializeField] private Button closeButton;
        /// <summary>
        /// Both pager buttons are hidden only when there is exactly one page.
        /// </summary>
        [SerializeField] private Button _pagerButtonLeft; 			//ページボタン（左）
        [SerializeField] private Button _pagerButtonRight;		    //ページボタン（右）
        /// <summary>
        /// Shows the current page and the last page, for example 2/3 followed by 頁.
        /// </summary>
        [SerializeField] private Text _pagerText;						    //ページ表示テキスト

        /// <summary>
        /// Current report data. It starts as the context's report and is replaced by each GetReport
        /// response whose result is not null.
        /// </summary>
        private Models.HomeReport homeReport;
        private Context context;
        /// <summary>
        /// True only when the saved EnableNavigation value equals 1. It is passed inverted to
        /// Commands.Report.GetReports.
        /// </summary>
        private bool isKaakun;		//CTAのオンオフを一時的に保管格納

        /// <summary>
        /// 1-based page number; page n shows reports 6(n-1) to 6n-1.
        /// </summary>
        private int _pageNum = 1;						//ページ番号
        /// <summary>
        /// The report count divided by CONTENT_COUNT, rounded up; it is recomputed after every
        /// fetch.
        /// </summary>
        private int _maxPageNum = 1;					//最大ページ

        //作成と設定のセットアップ
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            //カーくんオンオフ取得
            int buttonType = (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableNavigation");
            // Any stored value other than 1 leaves the flag false.
            isKaakun = buttonType == 1 ? true : false;

            context = viewLoadEvent.GetContext<Context>();
            // This passed report is what stays in use if the fetch below returns no result.
            homeReport = context.homeReport;
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

            //お知らせ情報を取得
            yield return StartCoroutine(CallRequest(eRequestType.GetReport));


            //リストの初期ページ
            _pageNum = 1;
            // The pager subscriptions are made once here; UpdateData only recomputes the page
            // count and redraws.
            _pagerButtonLeft.OnClickAsObservable().Subscribe(_ => OnClickPagerButtonLeft());
            _pagerButtonRight.OnClickAsObservable().Subscribe(_ => OnClickPagerButtonRight());

            // Integer division plus one for a remainder gives the ceiling: 13 reports give 13 / 6
            // = 2, plus 1, so 3 pages, while 12 give exactly 2.
            _maxPageNum = homeReport.reports.Count / CONTENT_COUNT;
            if (homeReport.reports.Count % CONTENT_COUNT > 0)
            {
                _maxPageNum++;
            }

            UpdatePager();
            UpdateWindow();

            // Flicks are listened for only after the first page is drawn.
            flickHandler.SetLister(OnFlick);

            yield break;
        }

        /// <summary>
        /// データの更新
        /// </summary>
        /// <returns></returns>
        private IEnumerator UpdateData()
        {
            //お知らせ情報を取得
            yield return StartCoroutine(CallRequest(eRequestType.GetReport));

            // Runs when a modal destination or the option view closes. It re-fetches, recomputes
            // the page count as on load and redraws, keeping the current _pageNum.
            _maxPageNum = homeReport.reports.Count / CONTENT_COUNT;
            if (homeReport.reports.Count % CONTENT_COUNT > 0)
            {
                _maxPageNum++;
            }

            UpdatePager();
            UpdateWindow();
        }

        //ウィンドウの情報を更新する
        private void UpdateWindow()
        {
            // Destroy takes effect at the end of the frame, so the old rows stay children until
            // then and the new rows are appended after them.
            foreach (Transform child in informationContent.transform)
            {
                Destroy(child.gameObject);
            }
            // Skip and Take pick one page. Page 2 skips 6 and shows reports 6 to 11, and the last
            // page may hold fewer than 6.
            homeReport.reports.Skip(CONTENT_COUNT * (_pageNum - 1)).Take(CONTENT_COUNT).ToList().ForEach(rep =>
            {
                InformationModel informationModel = Instantiate(informationPrefab);
                informationModel.transform.SetParent(informationContent.transform, false);
                informationModel.Setup(rep);
                // Each row reports a tap on its own report to OnInformationClick.
                informationModel.onClickEvent += OnInformationClick;
            });
        }

        //APIリクエスト
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            //API発行
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // CallWait fills this response object, and the coroutine waits for it before reading
            // result.
            RpcService.Response response = rpc.ObtainResponse();
            // GetReport is the only request type, so every call issues Commands.Report.GetReports.
            switch (type)
            {
                //お知らせ情報取得リクエスト
                case eRequestType.GetReport:
                    yield return rpc.CallWait(Commands.Report.GetReports(!isKaakun), response);
                    break;
            }
            // A null result leaves homeReport as it was, so the previous data is drawn again.
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
            yield break;
        }

        //取得出来たJSONを解析する
        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                //お知らせ
                case eRequestType.GetReport:
                    // The parsed report replaces the old object instead of updating it.
                    homeReport = new Models.HomeReport(jsonObj.dictionary);
                    break;
            }
        }

        //閉じるボタンクリック
        private void OnCloseClick()
        {
            // The view removes itself first. The callback then receives homeReport, including any
            // refresh made while the popup was open.
            RemoveSelf();

            if (context.onCloseEvent == null)
            {
                return;
            }
            context.onCloseEvent(homeReport);
        }

        //お知らせ一件タップ行ったら細かい情報を表示する
        private void OnInformationClick(Models.HomeReport.Report report)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // The destination opens only after ConfirmReport for this reportId answers.
            rpc.Call(Commands.Report.ConfirmReport(report.reportId), (result) =>
            {

                //遷移先へ
                switch (report.destinationType)
                {
                    // Values 1 to 4 and 6 replace the current view through ChangeView and attach
                    // no callback. Values with no case, such as 5 and 7, do nothing after the
                    // confirmation.
                    case 1:
                        SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
                        break;
                    case 2:
                        SingletonComponent<ViewService>.Instance.ChangeView(new PavilionView.Context());
                        break;
                    case 3:
                        SingletonComponent<ViewService>.Instance.ChangeView(new GardenView.Context());
                        break;
                    case 4:
                        SingletonComponent<ViewService>.Instance.ChangeView(new SmithyView.Context());
                        break;
                    case 6:
                        SingletonComponent<ViewService>.Instance.ChangeView(new StrategyView.Context());
                        break;

                    case 8:
                        // Values 8 to 17 also use ChangeView, each with a fresh default context.
                        SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
                        break;
                    case 9:
                        SingletonComponent<ViewService>.Instance.ChangeView(new GachaSelectGeneration1View.Context());
                        break;
                    case 10:
                        SingletonComponent<ViewService>.Instance.ChangeView(new GachaSelectGeneration2View.Context());
                        break;
                    case 11:
                        SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context());
                        break;
                    case 12:
                        SingletonComponent<ViewService>.Instance.ChangeView(new CardCollectionView.Context());
                        break;

                    case 13:
                        SingletonComponent<ViewService>.Instance.ChangeView(new CardLoveView.Context());
                        break;
                    case 14:
                        SingletonComponent<ViewService>.Instance.ChangeView(new CardGiftSelectCardView.Context());
                        break;
                    case 15:
                        SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context());
                        break;

                    case 16:
                        SingletonComponent<ViewService>.Instance.ChangeView(new FormationView.Context());
                        break;
                    case 17:
                        SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context());
                        break;

                    case 18:
                        // Values 18 to 20 open QuestView with no part or quest selected, on tabId
                        // 0, 1 and 2 respectively.
                        QuestView.SelectMemory selectMemory = new QuestView.SelectMemory();
                        selectMemory.partId = null;
                        selectMemory.questId = null;
                        selectMemory.tabId = 0;
                        selectMemory.selectIdType = 0;
                        QuestView.Context contextPdialMemoria = new QuestView.Context();
                        contextPdialMemoria.memory = selectMemory;
                        SingletonComponent<ViewService>.Instance.ChangeView(contextPdialMemoria);
                        break;
                    case 19:
                        QuestView.SelectMemory selectMemoryTritt = new QuestView.SelectMemory();
                        selectMemoryTritt.partId = null;
                        selectMemoryTritt.questId = null;
                        selectMemoryTritt.tabId = 1;
                        selectMemoryTritt.selectIdType = 0;
                        QuestView.Context contextMimicTritt = new QuestView.Context();
                        contextMimicTritt.memory = selectMemoryTritt;
                        SingletonComponent<ViewService>.Instance.ChangeView(contextMimicTritt);
                        break;
                    case 20:
                        QuestView.SelectMemory selectMemoryArabesk = new QuestView.SelectMemory();
                        selectMemoryArabesk.partId = null;
                        selectMemoryArabesk.questId = null;
                        selectMemoryArabesk.tabId = 2;
                        selectMemoryArabesk.selectIdType = 0;
                        QuestView.Context contextArabesk = new QuestView.Context();
                        contextArabesk.memory = selectMemoryArabesk;
                        SingletonComponent<ViewService>.Instance.ChangeView(contextArabesk);
                        break;
                     case 21:
						// Values 21 and 22 open QuestView on a start window instead of a stored
						// tab.
						QuestView.Context contextExpedition = new QuestView.Context();
						contextExpedition.eStartWindow = QuestView.StartWindowType.Expedition;
                        SingletonComponent<ViewService>.Instance.ChangeView(contextExpedition);
                        break;
                      case 22:
						QuestView.Context contextLore = new QuestView.Context();
						contextLore.eStartWindow = QuestView.StartWindowType.Lore;
                        SingletonComponent<ViewService>.Instance.ChangeView(contextLore);
                        break;

                    case 23:
                        // From 23 on, each destination opens as a modal view over this popup and
                        // hooks a close callback that re-fetches the notices. Values 23 to 25
                        // choose the daily, special and secret mission groups.
                        MissionView.Context contextItemDay = new MissionView.Context();
                        contextItemDay.selectGroupType = MissionView.eGroupType.GroupDaily;
                        contextItemDay.onCloseEvent += OnCloseButtonClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextItemDay);
                        break;
                    case 24:
                        MissionView.Context contextItemSpecial = new MissionView.Context();
                        contextItemSpecial.selectGroupType = MissionView.eGroupType.GroupSpecial;
                        contextItemSpecial.onCloseEvent += OnCloseButtonClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextItemSpecial);
                        break;
                    case 25:
                        MissionView.Context contextItemSecret = new MissionView.Context();
                        contextItemSecret.selectGroupType = MissionView.eGroupType.GroupSecret;
                        contextItemSecret.onCloseEvent += OnCloseButtonClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextItemSecret);
                        break;
                    case 26:
                        // Values 26 to 32 open InventoryView on tabs 0, 1, 2, 4, 5, 6 and 7, in
                        // that order.
                        InventoryView.Context contextInventoryAll = new InventoryView.Context();
                        contextInventoryAll.returnWindow += OnCloseButtonClick;
                        contextInventoryAll.tab = 0;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextInventoryAll);
                        break;
                    case 27:
                        InventoryView.Context contextInventoryKey = new InventoryView.Context();
                        contextInventoryKey.returnWindow += OnCloseButtonClick;
                        contextInventoryKey.tab = 1;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextInventoryKey);
                        break;
                    case 28:
                        InventoryView.Context contextInventorySmithy = new InventoryView.Context();
                        contextInventorySmithy.returnWindow += OnCloseButtonClick;
                        contextInventorySmithy.tab = 2;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextInventorySmithy);
                        break;
                    case 29:
                        InventoryView.Context contextInventoryTicket = new InventoryView.Context();
                        contextInventoryTicket.returnWindow += OnCloseButtonClick;
                        contextInventoryTicket.tab = 4;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextInventoryTicket);
                        break;
                    case 30:
                        InventoryView.Context contextInventoryPresent = new InventoryView.Context();
                        contextInventoryPresent.returnWindow += OnCloseButtonClick;
                        contextInventoryPresent.tab = 5;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextInventoryPresent);
                        break;
                    case 31:
                        InventoryView.Context contextInventoryAdult = new InventoryView.Context();
                        contextInventoryAdult.returnWindow += OnCloseButtonClick;
                        contextInventoryAdult.tab = 6;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextInventoryAdult);
                        break;
                    case 32:
                        InventoryView.Context contextInventoryTrophy = new InventoryView.Context();
                        contextInventoryTrophy.returnWindow += OnCloseButtonClick;
                        contextInventoryTrophy.tab = 7;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextInventoryTrophy);
                        break;
                    case 33:
                        // Values 33 to 36 open ShopView with tabType 1 to 4.
                        ShopView.Context contextShopGachaItem = new ShopView.Context();
                        contextShopGachaItem.onCloseEvent += OnCloseButtonClick;
                        contextShopGachaItem.tabType = 1;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextShopGachaItem);
                        break;

                    case 34:
                        ShopView.Context contextShopPurio = new ShopView.Context();
                        contextShopPurio.onCloseEvent += OnCloseButtonClick;
                        contextShopPurio.tabType = 2;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextShopPurio);
                        break;
                    case 35:
                        ShopView.Context contextShopMacaron = new ShopView.Context();
                        contextShopMacaron.onCloseEvent += OnCloseButtonClick;
                        contextShopMacaron.tabType = 3;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextShopMacaron);
                        break;
                    case 36:
                        ShopView.Context contextShopMaterial = new ShopView.Context();
                        contextShopMaterial.onCloseEvent += OnCloseButtonClick;
                        contextShopMaterial.tabType = 4;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextShopMaterial);
                        break;
                    case 37:
                        OptionView.Context contextOption = new OptionView.Context();
                        // The option view gets OnCloseOptionButtonClick, which also re-reads the
                        // navigation flag before re-fetching.
                        contextOption.onClickClose += OnCloseOptionButtonClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextOption);
                        break;
                    case 38:
                        // Values 38 and 39 open the mail box and magic views with the usual
                        // refresh on close.
                        MailBoxView.Context contextMail = new MailBoxView.Context();
                        contextMail.onCloseEvent += OnCloseButtonClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextMail);
                        break;
                    case 39:
                        MagicView.Context contextMagic = new MagicView.Context();
                        contextMagic.onCloseEvent += OnCloseButtonClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(contextMagic);
                        break;
                }

            });
        }

        //オプション画面から帰ってきたときの処理
        private void OnCloseOptionButtonClick()
        {
            //カーくんオンオフ取得
            int buttonType = (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableNavigation");
            // The flag is re-read first so that the re-fetch in UpdateData sends the current saved
            // value.
            isKaakun = buttonType == 1 ? true : false;
            
            //データの更新
            StartCoroutine(UpdateData());
        }

        /// <summary>
        /// The two overloads let the same refresh attach to close delegates that take no argument
        /// or a JsonObject; C# binds each += to the overload that matches the delegate type.
        /// </summary>
        private void OnCloseButtonClick()
        {
            //データの更新
            StartCoroutine(UpdateData());
        }

        /// <summary>
        /// The JsonObject is ignored, and the reports are fetched again instead.
        /// </summary>
        private void OnCloseButtonClick(JsonObject jsonObj)
        {
            //データの更新
            StartCoroutine(UpdateData());
        }

        //ページの更新状態
        private void UpdatePager()
        {
            _pagerText.text = _pageNum.ToString() + "/" + _maxPageNum.ToString() + "頁";
            // The pager buttons show for any page count other than exactly 1.
            _pagerButtonRight.gameObject.SetActive(!_maxPageNum.Equals(1));
            _pagerButtonLeft.gameObject.SetActive(!_maxPageNum.Equals(1));
        }

        //ページ左
        private void OnClickPagerButtonLeft()
        {
            // Going left from page 1 wraps to the last page, so with 3 pages, page 1 goes to 3.
            if (1 < _pageNum)
            {
                _pageNum--;
            }
            else
            {
                _pageNum = _maxPageNum;
            }
            UpdatePager();
            UpdateWindow();
        }

        //ページ右
        private void OnClickPagerButtonRight()
        {
            // Going right from the last page wraps back to page 1.
            if (_pageNum < _maxPageNum)
            {
                _pageNum++;
            }
            else
            {
                _pageNum = 1;
            }
            UpdatePager();
            UpdateWindow();
        }

        //フリックされた時
        void OnFlick(FlickHandler.Param param)
        {
            // A leftward flick past the 30 threshold turns to the next page, and a rightward flick
            // turns to the previous one.
            if (FlickHandler.isLeft(param, 30f))
            {
                OnClickPagerButtonRight();
            }

            if (FlickHandler.isRight(param, 30f))
            {
                OnClickPagerButtonLeft();
            }
        }

        //Viewに渡すパラメータ
        public class Context : ViewContext
        {
            /// <summary>
            /// Called on close with the latest homeReport; it may be null, and then closing only
            /// removes the view.
            /// </summary>
            public OnCloseEvent onCloseEvent;
            /// <summary>
            /// The initial reports; they stay on screen if the first fetch returns no result.
            /// </summary>
            public Models.HomeReport homeReport;
        }

        public delegate void OnCloseEvent(Models.HomeReport homeReport);
    }
}
