/*
 * Shows the strategy facility screen with its level, unit, character and deck fields. On load it
 * takes the building from the context and wires the return, home and field events. It then waits
 * for two server calls in turn, the building first and the strategy list second, before filling
 * the fields and maybe starting a tutorial. Field buttons open modal pop-ups. Their confirm or
 * close callbacks write a new building or new strategy lists into this view and redraw through
 * UpdateView. Level-up confirmation and the return and home buttons change to another view.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class StrategyView : ViewBase
    {
        private static class Constants
        {
            /// <summary>
            /// The identifier building.
            /// </summary>
            public const string BuildingId = "strategy";
        }

        /// <summary>
        /// The context.
        /// </summary>
        public class Context : ViewContext
        {
            public Models.FacilityBuilding data;
        }

        /// <summary>
        /// Chooses which server call CallRequest makes and how AnalysisJson reads the result.
        /// </summary>
        private enum eRequestType
        {
            GetBuilding,
            GetStrategis,
        }

        [SerializeField]
        private HomeButtonSub homeButton;

        [SerializeField]
        private Button returnButton;

        [SerializeField]
        private StrategyLvField lvField;

        [SerializeField]
        private StrategyHaveUnitField haveUnitField;

        [SerializeField]
        private StrategyHaveCharaField haveCharaField;

        [SerializeField]
        private StrategyDeckField deckField;

        /// <summary>
        /// Starts as the context's building and is replaced by the GetBuilding response when that
        /// call returns a result.
        /// </summary>
        private Models.FacilityBuilding facilityBuilding;
        private Models.Strategy addStrategy;
        /// <summary>
        /// As built by AnalysisJson, strategies holds every strategy from the server.
        /// haveStrategies and addStrategies split it by the owned flag, so each strategy sits in
        /// exactly one of the two.
        /// </summary>
        private List<Models.Strategy> strategies;
        private List<Models.Strategy> haveStrategies;
        private List<Models.Strategy> addStrategies;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var _context = viewLoadEvent.GetContext<Context>();

            facilityBuilding = _context.data;

            returnButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnReturnButtonClick();
            });

            homeButton.onClickEvent += OnHomeButtonClick;
            lvField.onClickLvUpEvent += OnLvUpButtonClick;
            haveUnitField.onClickEvent += OnChangeAddDeckButtonClick;
            haveCharaField.onClickEvent += OnChangeAddCharaButtonClick;
            deckField.onClickEvent += OnChangeStrategyButtonClick;

            //call
            yield return StartCoroutine(CallRequest(eRequestType.GetBuilding));
            // The calls run one after another, and Setup waits for both. A call with no result
            // leaves its fields as they were.
            yield return StartCoroutine(CallRequest(eRequestType.GetStrategis));

            Setup();

            yield break;
        }

        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            // Starts the main theme BGM once the view has been added.
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty, 0f);
        }

        private void Setup()
        {
            // homeButton is set up only here; UpdateView redraws just the other four fields.
            homeButton.Setup();
            lvField.Setup(facilityBuilding);
            haveUnitField.Setup(facilityBuilding);
            haveCharaField.Setup(facilityBuilding);
            deckField.Setup(facilityBuilding, strategies, haveStrategies);

            // When the tutorial service reports already, no tutorial starts. Otherwise each of the
            // user's tutorial entries with id 12 calls TutorialStart.
            if (SingletonComponent<TutorialService>.Instance.already)
            {
                return;
            }

            //前段階ユーザーチュートリアル
            //・戦術の強化をするチュートリアルを開始する

            SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
            {
                if (i.tutorialId == 12)
                {
                    SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
                }
            });
            
        }

        /// <summary>
        /// Redraws the four fields from the current building and lists after a pop-up hands back
        /// new data.
        /// </summary>
        private void UpdateView()
        {
            lvField.Setup(facilityBuilding);
            haveUnitField.Setup(facilityBuilding);
            haveCharaField.Setup(facilityBuilding);
            deckField.Setup(facilityBuilding, strategies, haveStrategies);
        }

        /// <summary>
        /// Gets a fresh response object, sends the request chosen by type and waits for it; only a
        /// non-null result reaches AnalysisJson.
        /// </summary>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var _rpc = SingletonComponent<RpcService>.Instance;

            var _response = _rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.GetBuilding:
                    var _gbrequest = Commands.Facility.GetBuilding(Constants.BuildingId);
                    yield return _rpc.CallWait(_gbrequest, _response);
                    break;
                case eRequestType.GetStrategis:
                    //戦術を取得;
                    var _gsrequest = Commands.Facility.GetStrategies();
                    yield return _rpc.CallWait(_gsrequest, _response);
                    break;
            }

            if (_response.result != null)
            {
                AnalysisJson(_response.result, type);
            }
        }

        private void AnalysisJson (JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.GetBuilding:
                    // A new building model is built from the response dictionary and replaces the
                    // context's one.
                    facilityBuilding = new Models.FacilityBuilding(jsonObj.dictionary);
                    break;

                case eRequestType.GetStrategis:
                    strategies = new List<Models.Strategy>();
                    // If the response has no collection, strategies becomes an empty list. Each
                    // element is cast to JsonDictionary before a Strategy is built from it.
                    jsonObj.collection?.ForEach(i =>
                    {
                        var strategy = new Models.Strategy((JsonDictionary)i);
                        strategies.Add(strategy);
                    });

                    haveStrategies = new List<Models.Strategy>();
                    addStrategies = new List<Models.Strategy>();

                    // Example: three strategies owned true, false, true put the first and third in
                    // haveStrategies and the second in addStrategies, in server order.
                    strategies.ForEach(i => {
                        if (i.owned)
                        {
                            haveStrategies.Add(i);
                        }
                        else
                        {
                            addStrategies.Add(i);
                        }
                    });
                    break;
            }
        }

        #region Event
        private void OnHomeButtonClick()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
        }

        /// <summary>
        /// 戻るボタンを押した時の処理.
        /// </summary>
        private void OnReturnButtonClick()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
        }

        /// <summary>
        /// 武将追加ボタンを押した時の処理.
        /// </summary>
        private void OnChangeAddCharaButtonClick()
        {
            // The pop-up gets the current building. Its confirm callback hands back an updated
            // building; its close callback does nothing here.
            var _context = new StrategyUpPossessionCardPopUp.Context();
            _context.data = facilityBuilding;
            _context.onCloseEvent += OnExpandCardCloseClick;
            _context.onDecisionEvent += OnExpandCardConfirmClick;
            SingletonComponent<ViewService>.Instance.AddModalView(_context);
        }

        /// <summary>
        /// 部隊編成拡大ボタンを押した時の処理.
        /// </summary>
        private void OnChangeAddDeckButtonClick()
        {
            // The deck pop-up reports through onDecisionEvent only after its completion pop-up
            // closes; OnExpandDeckConfirmClick then redraws with the returned building.
            var _context = new StrategyUpPossessionDeckPopUp.Context();
            _context.data = facilityBuilding;
            _context.onCloseEvent += OnExpandDeckCloseClick;
            _context.onDecisionEvent += OnExpandDeckConfirmClick;
            SingletonComponent<ViewService>.Instance.AddModalView(_context);
        }

        /// <summary>
        /// 戦術変更ボタンを押した時の処理.
        /// </summary>
        private void OnChangeStrategyButtonClick()
        {
            // The pop-up receives the current three lists, and its close callback hands back all
            // four values, which replace this view's state.
            var _context = new StrategyAddStrategyPopUp.Context();
            _context.data = facilityBuilding;
            _context.onCloseEvent += OnAddPopCloseClick;

            _context.addStrategies = addStrategies;
            _context.haveStrategies = haveStrategies;
            _context.strategies = strategies;

            SingletonComponent<ViewService>.Instance.AddModalView(_context);
        }

        /// <summary>
        /// レベルアップボタンを押した時の処理.
        /// </summary>
        private void OnLvUpButtonClick()
        {
            // Costs are listed in order needResource1 to needResource4, taken from
            // facilityBuilding.next.
            var resourceList = new List<long>();
            resourceList.Add(facilityBuilding.next.needResource1);
            resourceList.Add(facilityBuilding.next.needResource2);
            resourceList.Add(facilityBuilding.next.needResource3);
            resourceList.Add(facilityBuilding.next.needResource4);

            var _context = new FacilityBuildingLvUpPopUp.Context();

            _context.data = facilityBuilding;
            _context.resourceList = resourceList;
            _context.onCloseEvent += OnLvPopCloseClick;
            _context.onConfirmEvent += OnLvPopConfirmClick;
            SingletonComponent<ViewService>.Instance.AddModalView(_context);
        }

        /// <summary>
        /// レベルアップポップアップで、はいをクリックした時のコールバック.
        /// </summary>
        private void OnLvPopConfirmClick(Models.FacilityBuilding info)
        {

            // After a level-up confirm, the screen changes to the facility view instead of
            // redrawing here.
            SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
        }

        /// <summary>
        /// レベルアップポップアップで、キャンセルボタンをクリックした時のコールバック.
        /// </summary>
        private void OnLvPopCloseClick()
        {

        }

        /// <summary>
        /// 戦術変更ポップアップで、完了ボタンをクリックした後のコールバック.
        /// </summary>
        private void OnAddPopCloseClick(Models.FacilityBuilding building, List<Models.Strategy> strategies, List<Models.Strategy> haveStrategies, List<Models.Strategy> addStrategies)
        {
            // The pop-up's lists replace these fields as given, so the owned split is whatever the
            // pop-up returns.
            this.facilityBuilding = building;
            this.strategies = strategies;
            this.haveStrategies = haveStrategies;
            this.addStrategies = addStrategies;
            UpdateView();
        }

        /// <summary>
        /// 武将登用ポップアップで、はいをクリックした時のコールバック.
        /// </summary>
        private void OnExpandCardConfirmClick(Models.FacilityBuilding facilityBuilding)
        {
            // Only the building is replaced; the strategy lists stay as they were.
            this.facilityBuilding = facilityBuilding;
            UpdateView();
        }

        /// <summary>
        /// 武将登用ポップアップで、キャンセルボタンをクリックした時のコールバック.
        /// </summary>
        private void OnExpandCardCloseClick()
        {

        }

        /// <summary>
        /// 部隊編成拡大ポップアップで、はいをクリックした時のコールバック.
        /// </summary>
        private void OnExpandDeckConfirmClick(Models.FacilityBuilding facilityBuilding)
        {
            // The deck pop-up's building replaces the one here before the redraw; the strategy
            // lists are kept.
            this.facilityBuilding = facilityBuilding;
            UpdateView();
        }

        /// <summary>
        /// 部隊編成拡大ポップアップで、キャンセルボタンをクリックした時のコールバック.
        /// </summary>
        private void OnExpandDeckCloseClick()
        {

        }
        #endregion Event
    }
}
