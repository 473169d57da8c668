/*
 * Runs the expedition menu. Four tab buttons choose which expedition list the main window shows,
 * and subWindowObject holds either the situation panel or a detail panel for the chosen
 * expedition. Server data arrives as a QuestExpedition. Its status entries are sorted by tabId and
 * copied into checkStatus so that CreateWindow can give each tab its own running status. While any
 * status has state 1 and time left, a once-per-second coroutine ticks the situation panel. When
 * the panel reports the time is up, a time-over popup opens and its confirm handler reloads the
 * data. Collecting a finished expedition calls the Complete RPC, plays ExpeditionResultMovie, then
 * opens the result view, which leads on to the retry deck selection view.
 */
namespace Quavibex
{
    using Models;
    using LWF;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class ExpeditionMenuWindow : MonoBehaviour
    {
        /// <summary>
        /// Kinds of server call made by CallRequest; Complete reads the status entry at
        /// selectIndex, so selectIndex must be set first.
        /// </summary>
        private enum eRequestType
        {
            Complete,              //進行度確認
            ExpeditionList,        //探索情報
        }

        /// <summary>
        /// What currently occupies subWindowObject; the back and tab handlers check for Detail to
        /// decide whether to rebuild the situation panel.
        /// </summary>
        private enum eSubWindowType
        {
            Non,        //なし
            Detail,     //詳細画面
            Situation,  //状況画面
            Comp,       //完了画面
        }

        [SerializeField]
        ExpeditionMainWindow mainWindow;
        [SerializeField]
        private QuestTabButton tabButton1;
        [SerializeField]
        private QuestTabButton tabButton2;
        [SerializeField]
        private QuestTabButton tabButton3;
        [SerializeField]
        private QuestTabButton tabButton4;
        [SerializeField]
        ExpeditionDetailWindow detailWindowPrefab;
        [SerializeField]
        ExpeditionSituationWindow situationWindowPrefab;
        [SerializeField]
        GameObject subWindowObject;

        [SerializeField]
        private GameObject expeditionLwfObject;
        [SerializeField]
        private ExpeditionResultMovie expeditionLwfPrefab;
        private ExpeditionResultMovie expeditionLwf;

        /// <summary>
        /// Indexed by tabId, so slot 0 stays empty for tabs 1 to 4; a tab with no status entry
        /// keeps null here.
        /// </summary>
        private QuestExpedition.Status[] checkStatus;
        private QuestExpedition questExpedition;
        private ExpeditionFinish questFinish;

        /// <summary>
        /// Raised after a Complete response has updated the status list and before the result movie
        /// starts.
        /// </summary>
        public event Action updateExpeditionEvent;

        /// <summary>
        /// Array index equals tab number; slot 0 is null and every loop over it starts at 1.
        /// </summary>
        private QuestTabButton[] tabList;
        /// <summary>
        /// 選択したタブ
        /// </summary>
        private int selectTabType;
        private eSubWindowType subWindowType;
        private ExpeditionDetailWindow detailWindow;
        private ExpeditionSituationWindow situationWindow;
        /// <summary>
        /// 探検結果完了後のデッキ選択
        /// </summary>
        private QuestResultDeckView resultDeckView;
        /// <summary>
        ///選択した探検ステータス情報 
        /// </summary>
        private int selectIndex;
        /// <summary>
        /// True once a situation panel has been built; leaving the detail panel rebuilds the
        /// situation panel only when this is set.
        /// </summary>
        private bool isSituation;
        private DateTime startTime;
        /// <summary>
        /// True while some status has state 1 and restTime above 0; Loop ends its ticking when this
        /// turns false.
        /// </summary>
        private bool isRectCount;                    //カウント中フラグ
        /// <summary>
        /// Handle of the running Loop, or null when none runs; the status scans check it so at most
        /// one Loop is started.
        /// </summary>
        private Coroutine restTimeCoroutine;

        /// <summary>
        /// Subscribes the tab and main window events once, and starts on tab 1 to match the
        /// highlighted tab set in Setup.
        /// </summary>
        void Awake()
        {
            this.isRectCount = false;
            this.isUpdateWindow = false;
            this.isSituation = false;
            this.isResumed = false;
            this.subWindowType = eSubWindowType.Non;
            this.selectTabType = 1;
            this.tabList = new QuestTabButton[] { null, this.tabButton1, this.tabButton2, this.tabButton3, this.tabButton4 };

            // Five slots cover tabIds 0 to 4, the same length as tabList.
            this.checkStatus = Enumerable.Repeat<QuestExpedition.Status>(null, 5).ToArray();
            this.tabButton1.onClickEvent += this.OnClickTabButton;
            this.tabButton2.onClickEvent += this.OnClickTabButton;
            this.tabButton3.onClickEvent += this.OnClickTabButton;
            this.tabButton4.onClickEvent += this.OnClickTabButton;

            this.mainWindow.onClickEvent += this.OnClickExpeditionButton;
        }

        /// <summary>
        /// Finishes on its first step, so the whole setup runs when the caller starts the
        /// coroutine; questExpedition must be assigned before either window is built.
        /// </summary>
        public IEnumerator Setup(QuestExpedition expedition)
        {
            startTime = DateTime.Now;
            questExpedition = expedition;
            tabButton1.Setup(1, true);
            tabButton2.Setup(2, false);
            tabButton3.Setup(3, false);
            tabButton4.Setup(4, false);

            SetSituationWindow();
            CreateWindow();
            yield break;
        }

        /// <summary>
        /// Replaces the data, rebuilds the situation panel (stopping the countdown when there are
        /// no statuses) and redraws the current tab's list.
        /// </summary>
        public void UpdateExpedition(QuestExpedition expedition)
        {
            questExpedition = expedition;
            UpdateSituationWindow();
            CreateWindow();
        }

        /// <summary>
        /// Choosing the tab already shown does nothing, so the list is not rebuilt needlessly.
        /// </summary>
        public void SetWindow(int tabType)
        {
            if (this.selectTabType == tabType) return;

            this.selectTabType = tabType;
            this.CreateWindow();
        }

        /// <summary>
        /// First-time build of the situation panel; unlike UpdateSituationWindow it does not stop a
        /// countdown when the status list is empty.
        /// </summary>
        private void SetSituationWindow()
        {
            //状態確認
            this.checkStatus = Enumerable.Repeat<QuestExpedition.Status>(null, 5).ToArray();
            if (this.questExpedition.status.Count > 0)
            {
                // The list is replaced with a sorted copy, so the situation panel and selectIndex
                // both see entries in tab order.
                this.questExpedition.status = this.questExpedition.status.OrderBy(value => value.tabId).ToList();
                this.isRectCount = false;
                this.questExpedition.status.ForEach(i =>
                {
                    // Example: statuses for tab 1 (state 1, restTime 30) and tab 3 (state 2) set
                    // isRectCount true and fill checkStatus[1] and checkStatus[3]; a tabId of 5 or
                    // more is skipped.
                    if (i.state == 1 && i.restTime > 0) this.isRectCount = true;
                    if (i.tabId < this.checkStatus.Length) this.checkStatus[i.tabId] = i;
                });

                // A Loop already running is left alone; it reads the new isRectCount on its next
                // tick.
                if (this.restTimeCoroutine == null && this.isRectCount)
                {
                    this.restTimeCoroutine = StartCoroutine(this.Loop());
                }
            }

            // Empties the slot so it holds only the new situation panel; Unity destroys the old
            // children at the end of the frame.
            DeleteSubWindow();

            //状況
            this.situationWindow = Instantiate(this.situationWindowPrefab);
            this.situationWindow.transform.SetParent(subWindowObject.transform);
            this.situationWindow.transform.localScale = Vector3.one;
            this.situationWindow.transform.localPosition = Vector3.zero;
            this.situationWindow.Setup(this.questExpedition.status);
            this.situationWindow.onClickCardEvent += this.OnSituationCardButton;
            this.situationWindow.onClickImmediateEvent += this.OnSituationImmediateButton;
            this.situationWindow.onClickStopEvent += this.OnSituationStopButton;
            this.subWindowType = eSubWindowType.Situation;
            this.isSituation = true;
        }

        /// <summary>
        /// Rebuilds the situation panel after the data changes, rescanning statuses the same way as
        /// SetSituationWindow.
        /// </summary>
        private void UpdateSituationWindow()
        {
            DeleteSubWindow();

            // Stale entries must go, because a tab whose expedition ended has no status entry to
            // overwrite its slot.
            checkStatus = Enumerable.Repeat<QuestExpedition.Status>(null, 5).ToArray();
            this.isSituation = false;
            //状態確認
            if (this.questExpedition.status.Count > 0)
            {
                this.questExpedition.status = this.questExpedition.status.OrderBy(value => value.tabId).ToList();
                this.isRectCount = false;
                this.questExpedition.status.ForEach(i => 
                {
                    if (i.state == 1 && i.restTime > 0) this.isRectCount = true;
                    if (i.tabId < this.checkStatus.Length) this.checkStatus[i.tabId] = i;
                });

                if (this.restTimeCoroutine == null && this.isRectCount)
                {
                    this.restTimeCoroutine = StartCoroutine(this.Loop());
                }
            }
            else
            {
                // With no statuses left there is nothing to count down, so any running Loop is
                // stopped.
                StopRestTime();
            }

            //状況
            this.situationWindow = Instantiate(this.situationWindowPrefab);
            this.situationWindow.transform.SetParent(subWindowObject.transform);
            this.situationWindow.transform.localScale = Vector3.one;
            this.situationWindow.transform.localPosition = Vector3.zero;
            this.situationWindow.Setup(this.questExpedition.status);
            this.situationWindow.onClickCardEvent += this.OnSituationCardButton;
            this.situationWindow.onClickImmediateEvent += this.OnSituationImmediateButton;
            this.situationWindow.onClickStopEvent += this.OnSituationStopButton;
            this.subWindowType = eSubWindowType.Situation;
            this.isSituation = true;
        }

        /// <summary>
        /// Tabs 1 to 4 map to tab1Expeditions to tab4Expeditions; any other value leaves the main
        /// window as it is, and the status passed is null when that tab has nothing running.
        /// </summary>
        private void CreateWindow()
        {
            switch (this.selectTabType)
            {
                case 1://親称
                    mainWindow.Setup(this.questExpedition.tab1Expeditions, checkStatus[selectTabType]);
                    break;
                case 2://守役
                    mainWindow.Setup(this.questExpedition.tab2Expeditions, checkStatus[selectTabType]);
                    break;
                case 3://家臣
                    mainWindow.Setup(this.questExpedition.tab3Expeditions, checkStatus[selectTabType]);
                    break;
                case 4://戦場
                    mainWindow.Setup(this.questExpedition.tab4Expeditions,checkStatus[selectTabType]);
                    break;
            }
        }

        #region "通信"
        /// <summary>
        /// Takes a response object from RpcService, waits for the call, and parses only a non-null
        /// result; otherwise no state changes.
        /// </summary>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.Complete:
                    // The expedition id is held as a string and parsed to long, and long.Parse
                    // throws on text that is not a number.
                    yield return rpc.CallWait(Commands.Expedition.Complete(long.Parse(questExpedition.status[selectIndex].expeditionId)), response);
                    break;
                case eRequestType.ExpeditionList:
                    yield return rpc.CallWait(Commands.Expedition.GetExpeditionList(), response);
                    break;
            }

            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.Complete:
                    // The leader card is read before UpdateStatusList replaces the status list,
                    // because selectIndex refers to the old list; it supplies the voice played
                    // below.
                    Card card = questExpedition.status[selectIndex].deck.cards.Find(i => i.leader == true);

                    JsonObject statusObj = jsonObj.dictionary.GetObject("status");
                    questExpedition.UpdateStatusList(statusObj.collection);
                    updateExpeditionEvent?.Invoke();

                    JsonObject finishObj = jsonObj.dictionary.GetObject("result");
                    questFinish = new ExpeditionFinish(finishObj.dictionary);

                    // The movie is placed under expeditionLwfObject with worldPositionStays false
                    // so it keeps its local layout; FinishExpeditionAnimationEvent runs when it
                    // ends.
                    expeditionLwf = Instantiate(expeditionLwfPrefab);
                    expeditionLwf.transform.SetParent(this.expeditionLwfObject.transform, false);
                    expeditionLwf.Setup(FinishExpeditionAnimationEvent);
                    // deckIndex picks the "deck{n}" frame label the movie jumps to.
                    expeditionLwf.StartMovie(questFinish.deckIndex);
                    SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(card.cardId, 10230002);
                    // This loading overlay stays open until FinishExpeditionAnimationEvent closes
                    // it.
                    SingletonComponent<ModalService>.Instance.OpenLoadingLight();
                    break;
                case eRequestType.ExpeditionList:
                    // The whole model is rebuilt from the response and then pushed through
                    // UpdateExpedition.
                    questExpedition = new QuestExpedition(jsonObj.dictionary);
                    UpdateExpedition(questExpedition);
                    break;
            }
        }
        #endregion

        #region COROUTINE
        /// <summary>
        /// Each pass waits about one real second and then ticks the situation panel; once
        /// UpdateTime returns true, isRectCount turns false and the next pass does the time-over
        /// handling and ends.
        /// </summary>
        private IEnumerator Loop()
        {
            while (true)
            {
                if (!this.isRectCount)
                {
                    // Clearing restTimeCoroutine lets a later status scan start a new Loop.
                    StopRestTime();
                    if(this.situationWindow != null) this.situationWindow.CompleteTime();
                    // isUpdateWindow keeps a second time-over popup from opening while one is
                    // pending; OnTimeOverUpdateConfirmClick clears it.
                    if(!this.isUpdateWindow)
                    {
                        var view = SingletonComponent<ViewService>.Instance.GetView<DeckSelectExpeditionView>();
                        // No popup appears while the deck select view is open, and isUpdateWindow
                        // stays false in that case.
                        if (view == null)
                        {
                            var popup = SingletonComponent<ViewService>.Instance.GetView<ExpeditionImmediatePopUp>();
                            if(popup != null)
                            {
                                SingletonComponent<ViewService>.Instance.RemoveView(popup, true);
                            }

                            var popup2 = SingletonComponent<ViewService>.Instance.GetView<ExpeditionForcingTerminationPopUp>();
                            if (popup2 != null)
                            {
                                SingletonComponent<ViewService>.Instance.RemoveView(popup2, true);
                            }

                            // isResumed means OnApplicationPause already showed the popup, so it
                            // is skipped once and the flag is reset.
                            if (!this.isResumed)
                            {
                                var context = new FacilityTimeOverUpdatePopUp.Context();
                                context.onClickConfirmEvent += this.OnTimeOverUpdateConfirmClick;
                                context.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Expedition;
                                SingletonComponent<ViewService>.Instance.AddModalView(context);
                                this.isUpdateWindow = true;
                            }
                            this.isResumed = false;
                        }
                    }
                    yield break;
                }

                // realtimeSinceStartup is not affected by Time.timeScale; WaitWhile polls each
                // frame until the second has passed.
                float waitTime = Time.realtimeSinceStartup + 1f;
                yield return new WaitWhile(() => Time.realtimeSinceStartup < waitTime);

                this.isRectCount = !UpdateTime();
            }
        }
        #endregion
        
        /// <summary>
        /// 時刻更新
        /// </summary>
        private bool UpdateTime()
        {
            // With no panel, false keeps the countdown running.
            if (situationWindow == null) return false;
            return situationWindow.UpdateTime();
        }

        /// <summary>
        /// Does nothing when no countdown is running.
        /// </summary>
        public void StopRestTime()
        {
            if (this.restTimeCoroutine == null) return;

            StopCoroutine(this.restTimeCoroutine);
            this.restTimeCoroutine = null;

        }

        /// <summary>
        /// Destroys every child of subWindowObject; afterwards Unity's null comparison reports
        /// detailWindow and situationWindow as null, which the null checks elsewhere depend on.
        /// </summary>
        private void DeleteSubWindow()
        {
            foreach (Transform child in subWindowObject.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Returns false when it handled back by closing the detail panel, and true when the caller
        /// should handle back itself.
        /// </summary>
        public bool OnClickBack() 
        {
            if (subWindowType == eSubWindowType.Detail)
            {
                mainWindow.ResetSelectButton();
                DeleteSubWindow();
                // Restores the situation panel only if one had been built before the detail panel
                // replaced it.
                if (this.isSituation)
                {
                    this.situationWindow = Instantiate(this.situationWindowPrefab);
                    this.situationWindow.transform.SetParent(subWindowObject.transform);
                    this.situationWindow.transform.localScale = Vector3.one;
                    this.situationWindow.transform.localPosition = Vector3.zero;
                    this.situationWindow.Setup(this.questExpedition.status);
                    this.situationWindow.onClickCardEvent += this.OnSituationCardButton;
                    this.situationWindow.onClickImmediateEvent += this.OnSituationImmediateButton;
                    this.situationWindow.onClickStopEvent += this.OnSituationStopButton;
                    this.subWindowType = eSubWindowType.Situation;
                }
                else
                {
                    this.subWindowType = eSubWindowType.Non;
                }
                return false;
            }
            return true;
        }

        #region "アクション"
        /// <summary>
        /// タブ変更イベント
        /// </summary>
        /// <param name="isButton">ボタンの色変え</param>
        /// <param name="tabType">タブ</param>
        private void OnClickTabButton(bool isButton, int tabType)
        {
            // Acts only when isButton is false, unhighlighting every tab except the one clicked.
            if (!isButton)
            {
                for (int i = 1; i < this.tabList.Length; i++)
                {
                    if (tabType != i)
                    {
                        this.tabList[i].SetState(false);
                    };
                }
                SetWindow(tabType);

                //詳細ウィンドウ開いてたら削除
                if (subWindowType == eSubWindowType.Detail)
                {
                    DeleteSubWindow();
                    
                    if (this.isSituation)
                    {
                        this.situationWindow = Instantiate(this.situationWindowPrefab);
                        this.situationWindow.transform.SetParent(subWindowObject.transform);
                        this.situationWindow.transform.localScale = Vector3.one;
                        this.situationWindow.transform.localPosition = Vector3.zero;
                        this.situationWindow.Setup(this.questExpedition.status);
                        this.situationWindow.onClickCardEvent += this.OnSituationCardButton;
                        this.situationWindow.onClickImmediateEvent += this.OnSituationImmediateButton;
                        this.situationWindow.onClickStopEvent += this.OnSituationStopButton;
                        this.subWindowType = eSubWindowType.Situation;
                    }
                    else
                    {
                        this.subWindowType = eSubWindowType.Non;
                    }
                }

                // The click sound plays only on the isButton false path.
                SingletonComponent<SoundService>.Instance.PlaySe("_10670001", SoundService.AudioSourceChannel.COMMON, null);
            }
        }

        /// <summary>
        /// 探検選択イベント
        /// </summary>
        private void OnClickExpeditionButton(ExpeditionModel info, bool isExpedition)
        {
            // While a detail panel is open it is updated in place; if Unity has already destroyed
            // it, a fresh one is built.
            if (subWindowType == eSubWindowType.Detail)
            {
                if(this.detailWindow != null)
                {
                    this.detailWindow.UpdateWindow(info, isExpedition);
                }
                else
                {
                    this.detailWindow = Instantiate(this.detailWindowPrefab);
                    this.detailWindow.transform.SetParent(subWindowObject.transform, false);
                    this.detailWindow.onClickDeckSelectEvent += this.OnClickFormationSelectButton;
                    this.detailWindow.Setup(info, isExpedition);
                }
                this.subWindowType = eSubWindowType.Detail;
            }
            else
            {
                // Any other panel, such as the situation panel, is replaced by the detail panel.
                DeleteSubWindow();
                this.detailWindow = Instantiate(this.detailWindowPrefab);
                this.detailWindow.transform.SetParent(subWindowObject.transform, false);
                this.detailWindow.onClickDeckSelectEvent += this.OnClickFormationSelectButton;
                this.detailWindow.Setup(info, isExpedition);
                this.subWindowType = eSubWindowType.Detail;
            }
            // Notifies TutorialService on every expedition selection.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// 編成確認画面
        /// </summary>
        private void OnClickFormationSelectButton(ExpeditionModel info)
        {
            // Opens the deck selection view for this expedition; its close handler reloads the
            // list from the server and its start handler takes the updated model.
            var context = new DeckSelectExpeditionView.Context();
            context.expedition = info;
            context.questExpedition = this.questExpedition;
            context.onCloseEvent += this.OnDeckSelectCloseButton;
            context.onStartEvent += this.OnDeckSelectStartButton;
            SingletonComponent<ViewService>.Instance.AddView(context);
        }

        /// <summary>
        /// 状況停止ボタン
        /// </summary>
        private void OnSituationStopButton(QuestExpedition.Status status, int index)
        {
            // Remembered as the selected status index.
            this.selectIndex = index;

            var context = new ExpeditionForcingTerminationPopUp.Context();
            context.status = status;
            context.questExpedition = this.questExpedition;
            context.onClickCloseEvent += this.OnForcingCloseButton;
            context.onClickSkipEvent += this.OnForcingSkipButton;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 状況即時完了ボタン
        /// </summary>
        private void OnSituationImmediateButton(QuestExpedition.Status status, int index)
        {
            // Remembered as the selected status index.
            this.selectIndex = index;

            var context = new ExpeditionImmediatePopUp.Context();
            context.status = status;
            context.questExpedition = this.questExpedition;
            context.onClickCloseEvent += this.OnForcingCloseButton;
            context.onClickImmediateEvent += this.OnImmediateSkipButton;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 状況完了カードボタン
        /// </summary>
        private void OnSituationCardButton(QuestExpedition.Status status, int index)
        {
            // selectIndex must be set before the request, because CallRequest and AnalysisJson
            // read the status at that index.
            this.selectIndex = index;
            //http通信
            StartCoroutine(CallRequest(eRequestType.Complete));
        }

        /// <summary>
        /// 探検開始ボタン
        /// </summary>
        private void OnDeckSelectStartButton(QuestExpedition questExpedition)
        {
            // The view hands back the updated model, so the situation panel and the tab list are
            // both rebuilt from it.
            mainWindow.ResetSelectButton();
            this.questExpedition = questExpedition;

            UpdateSituationWindow();
            CreateWindow();
        }

        /// <summary>
        /// 編成画面クローズイベント
        /// </summary>
        private void OnDeckSelectCloseButton(ExpeditionModel info)
        {
            //http通信
            StartCoroutine(this.UpdateExpditionList(info));
        }

        /// <summary>
        /// Reloads the list and then reopens the detail panel for info with isExpedition false if
        /// one had been shown.
        /// </summary>
        private IEnumerator UpdateExpditionList(ExpeditionModel info)
        {
            //再取得
            var tmpWindowType = this.subWindowType;
            yield return CallRequest(eRequestType.ExpeditionList);

            if (tmpWindowType == eSubWindowType.Detail)
            {
                DeleteSubWindow();
                this.detailWindow = Instantiate(this.detailWindowPrefab);
                this.detailWindow.transform.SetParent(subWindowObject.transform, false);
                this.detailWindow.onClickDeckSelectEvent += this.OnClickFormationSelectButton;
                this.detailWindow.Setup(info, false);
                this.subWindowType = eSubWindowType.Detail;
            }
        }
        //ダイアログ OK 押下後、デッキ選択画面を開く
        private void OpenDeckSelectView()
        {
            if (this.resultDeckView != null)
            {
                resultDeckView.CloseWindow();
                this.resultDeckView = null;
            }
        }
        #endregion

        #region "ダイアログ"
        /// <summary>
        /// 強制終了スキップタップ
        /// </summary>
        private void OnForcingSkipButton(QuestExpedition questExpedition)
        {
            // The popup returns the updated model; the panel and the list are rebuilt from it.
            this.questExpedition = questExpedition;

            UpdateSituationWindow();
            CreateWindow();
        }

        /// <summary>
        /// 強制終了キャンセルタップ
        /// </summary>
        private void OnForcingCloseButton()
        {
        }

        /// <summary>
        /// 即時完了スキップタップ
        /// </summary>
        private void OnImmediateSkipButton(QuestExpedition questExpedition)
        {
            // The countdown is stopped first so the Loop cannot reach its time-over branch;
            // UpdateSituationWindow restarts it if other expeditions are still running.
            this.questExpedition = questExpedition;

            StopRestTime();
            UpdateSituationWindow();
        }

        /// <summary>
        /// 即時完了キャンセルタップ
        /// </summary>
        private void OnImmediateCloseButton()
        {
        }

        /// <summary>
        /// Looks up the finished expedition by expeditionId and opens deck selection in retry mode
        /// with the result attached.
        /// </summary>
        private void OnResultCloseButton(QuestResultDeckView view,ExpeditionFinish finish)
        {
            resultDeckView = view;
            ExpeditionModel info = this.questExpedition.expeditions.Find(i => i.expeditionId == finish.expeditionId);

            var context = new DeckSelectExpeditionView.Context();
            context.expedition = info;
            context.questExpedition = this.questExpedition;
            context.expeditionFinish = finish;
            context.onCloseEvent += this.OnDeckSelectCloseButton;
            context.onStartEvent += this.OnDeckSelectStartButton;
            context.endViewDidLoad += this.OpenDeckSelectView;
            context.isRetry = true;
            SingletonComponent<ViewService>.Instance.AddView(context);
        }
        #endregion

        /// <summary>
        /// Removes the finished movie, shows the result view and closes the loading overlay opened
        /// in AnalysisJson.
        /// </summary>
        private void FinishExpeditionAnimationEvent()
        {
            foreach (Transform child in this.expeditionLwfObject.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            
            var context = new ExpeditionResultView.Context();
            context.expeditionFinish = questFinish;
            context.onCloseEvent += OnResultCloseButton;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
            SingletonComponent<ModalService>.Instance.CloseLoadingLight();
        }

        private bool isUpdateWindow;
        private bool isResumed;

        /// <summary>
        /// On resume, when TutorialService.already is false and any expedition has state 1, the
        /// pending popups are closed and the time-over popup is shown unless a deck select, result
        /// or result deck view is open.
        /// </summary>
        private void OnApplicationPause(bool isPause)
        {
            if (!isPause && !SingletonComponent<TutorialService>.Instance.already)
            {
                bool flg = false;
                for(int i = 0; i < this.checkStatus.Length; i++)
                {
                    if(this.checkStatus[i] != null)
                    {
                        if(this.checkStatus[i].state == 1)
                        {
                            var view = SingletonComponent<ViewService>.Instance.GetView<DeckSelectExpeditionView>();
                            var result = SingletonComponent<ViewService>.Instance.GetView<ExpeditionResultView>();
                            var deck = SingletonComponent<ViewService>.Instance.GetView<QuestResultDeckView>();

                            // Example: a running expedition with ExpeditionResultView open leaves
                            // the flag unset for that entry, so no popup appears.
                            if (view == null && result == null && deck == null)
                            {
                                flg = true;
                            }
                        }
                    }
                }

                if(flg)
                {
                    var popup = SingletonComponent<ViewService>.Instance.GetView<ExpeditionImmediatePopUp>();
                    if (popup != null)
                    {
                        SingletonComponent<ViewService>.Instance.RemoveView(popup, true);
                    }

                    var popup2 = SingletonComponent<ViewService>.Instance.GetView<ExpeditionForcingTerminationPopUp>();
                    if (popup2 != null)
                    {
                        SingletonComponent<ViewService>.Instance.RemoveView(popup2, true);
                    }

                    var context = new FacilityTimeOverUpdatePopUp.Context();
                    context.onClickConfirmEvent += this.OnTimeOverUpdateConfirmClick;
                    context.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Expedition;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                    this.isUpdateWindow = true;
                    // isResumed keeps the Loop from opening a second popup for the same time-over.
                    this.isResumed = true;
                }
            }
        }

        /// <summary>
        /// 戻りダイアログを閉じた時に更新
        /// </summary>
        private void OnTimeOverUpdateConfirmClick(JsonObject json)
        {
            // Clearing the flag lets a later time-over show the popup again; the json from the
            // popup replaces the whole model.
            this.isUpdateWindow = false;
            this.questExpedition = new QuestExpedition(json.dictionary);
            this.UpdateExpedition(this.questExpedition);
        }
    }
}
