/*
 * Shows a garden's four seedbed areas as a modal window and drives each bed's actions according to
 * its state. On load it fetches the seedbed list into the garden model passed in the context, then
 * draws one area per list entry. Clicks dispatch on the bed's state to seed selection, expansion,
 * immediate completion or a direct harvest request. Results from popups and RPC responses are
 * written back into info.seedbeds; UpdateSeedbeds then redraws the areas and recounts unlocked
 * beds, and UpdateLocalNotification reschedules harvest notifications. A countdown ending or the
 * app resuming opens a time-over popup whose confirmation reloads the list.
 */
namespace Quavibex
{
    using System;
    using System.Collections;
    using System.Linq;
    using UniRx;
    using UnityEngine;
    using ServerModelGarden = Quavibex.Models.FacilityGarden;
    using UnityEngine.UI;

    /// <summary>
    /// 畑ウィンドウ.
    /// </summary>
    public class GardenWindow : ViewBase
    {
        /// <summary>
        /// ベッドの状態.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// 未解放.
            /// </summary>
            public const int StateSeedbedLock = -1;

            /// <summary>
            /// 空き状態（種未設定）.
            /// </summary>
            public const int StateSeedbedEmpty = 0;

            /// <summary>
            /// 栽培中.
            /// </summary>
            public const int StateSeedbedNurture = 1;

            /// <summary>
            /// 成長済.
            /// </summary>
            public const int StateSeedbedGrow = 2;
        }

        /// <summary>
        /// 畑通信種別.
        /// </summary>
        private enum eRequestType
        {
            /// <summary>
            /// 苗床情報一覧取得.
            /// </summary>
            GetAllSeedbed,
            /// <summary>
            /// 苗床収穫.
            /// </summary>
            Harvest,
        }
        
        /// <summary>
        /// ウインドウ閉じるイベントHandler.
        /// </summary>
        public delegate void OnCloseWindow();

        /// <summary>
        /// WindowContext.
        /// </summary>
        public class Context : ViewContext
        {
            /// <summary>
            /// The on close window.
            /// </summary>
            public OnCloseWindow onCloseWindow;
            /// <summary>
            /// The data.
            /// </summary>
            public ServerModelGarden data;
        }
        
        /// <summary>
        /// ホームボタン.
        /// </summary>
        [SerializeField]
        private HomeButtonSub homeButton;
        
        /// <summary>
        /// 閉じるボタン.
        /// </summary>
        [SerializeField]
        private Button closeButton;
        
        /// <summary>
        /// 1ベッド局所.
        /// </summary>
        [SerializeField]
        private GardenArea gardenArea1;
        
        /// <summary>
        /// 2ベッド局所.
        /// </summary>
        [SerializeField]
        private GardenArea gardenArea2;
        
        /// <summary>
        /// 3ベッド局所.
        /// </summary>
        [SerializeField]
        private GardenArea gardenArea3;
        
        /// <summary>
        /// 4ベッド局所.
        /// </summary>
        [SerializeField]
        private GardenArea gardenArea4;
        
        /// <summary>
        /// 選択した苗床.
        /// </summary>
        private int selectAreaIndex;

        /// <summary>
        /// 畑局所配列.
        /// </summary>
        private GardenArea[] gardenAreaList;
        
        /// <summary>
        /// サーバデータ.
        /// </summary>
        private ServerModelGarden info;

        /// <summary>
        /// 苗床確保数.
        /// </summary>
        private int seedbedCount;
        
        /// <summary>
        /// The is update window.
        /// </summary>
        private bool isUpdateWindow;
        
        /// <summary>
        /// The context.
        /// </summary>
        private Context context;     

        /// <summary>
        /// Called when [view did load].
        /// </summary>
        /// <param name="viewLoadEvent">The view load event.</param>
        /// <returns>IEnumerator.</returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Both are reset on every load. isUpdateWindow keeps a second time-over popup from
            // opening, and selectAreaIndex records the list index, 0 to 3, of the area clicked
            // last, which later handlers use to know which entry to overwrite.
            isUpdateWindow = false;
            selectAreaIndex = 0;
            context = viewLoadEvent.GetContext<Context>();
            info = context.data;
           
            // This fixed order maps seedbed list index i to area i, so info.seedbeds must hold at
            // most four entries, in the same order as these areas.
            gardenAreaList = new GardenArea[] { gardenArea1, gardenArea2, gardenArea3, gardenArea4 };
            foreach (var area in gardenAreaList)
            {
                // Each area reports clicks with its index and signals when its countdown ends.
                // Both handlers are attached once per load.
                area.onClickEvent += OnAreaClick;
                area.endTimeCountEvent += EndTimeCount;
            }

            // Closing removes this window and then notifies the opener through
            // context.onCloseWindow.
            closeButton.OnClickAsObservable().Subscribe(_ => { this.OnCloseClick(); });

            homeButton.onClickEvent += OnClickHomeButton;

            // 苗床情報一覧取得
            yield return StartCoroutine(CallRequest(eRequestType.GetAllSeedbed));
            
            // Setup relies on the list fetched above. If the fetch returned no result, info keeps
            // whatever seedbeds the caller supplied, and a null list leaves every area untouched.
            Setup();    
        }

        /// <summary>
        /// セットアップ処理.
        /// </summary>
        private void Setup()
        {
            homeButton.Setup();
            // seedbedCount counts every bed that is not locked. For example, states 0, 1, -1, -1
            // give a count of 2, and the expansion popups receive that value.
            seedbedCount = 0;
            if (info.seedbeds != null)
            {
                for (int i = 0; i < info.seedbeds.Count; i++)
                {
                    // Setup also receives the list position i, unlike UpdateArea, which
                    // UpdateSeedbeds calls for later refreshes.
                    this.gardenAreaList[i].Setup (info.seedbeds[i], i);
                    if (info.seedbeds[i].seedbedState != Constants.StateSeedbedLock)
                    {
                        seedbedCount++;
                    }
                }
            }
        }
        
        /// <summary>
        /// 苗床情報を更新する.
        /// </summary>
        private void UpdateSeedbeds()
        {    
            // This must run after any change to info.seedbeds, both to redraw the areas and to
            // keep seedbedCount in step with the list.
            seedbedCount = 0;
            if (info.seedbeds != null)
            {
                for (int i = 0; i < info.seedbeds.Count; i++)
                {
                    this.gardenAreaList[i].UpdateArea(info.seedbeds[i]);
                    if (info.seedbeds[i].seedbedState != Constants.StateSeedbedLock)
                    {
                        seedbedCount++;
                    }
                }
            }   
        }
        
        /// <summary>
        /// リクエストを実行する.
        /// </summary>
        /// <param name="type">リクエストの種類.</param>
        /// <param name="param">パラメータ.</param>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.GetAllSeedbed:
                    {
                        // The seedbed list request takes no building id.
                        yield return rpc.CallWait(Commands.Facility.GetSeedbeds(), response);
                        break;
                    }
                case eRequestType.Harvest:
                    {
                        // When TutorialService.already is true the tutorial harvest command is
                        // sent, otherwise the facility one. Both read the seedbed number from
                        // param[0], which must hold a boxed int for the cast to succeed.
                        if(SingletonComponent<TutorialService>.Instance.already){
                            yield return rpc.CallWait(Commands.Tutorial.Harvest((int)param[0]), response);
                        }else{
                            yield return rpc.CallWait(Commands.Facility.Harvest((int)param[0]), response);
                        }
                       break;
                    }
            }

            // With a null result nothing changes and no popup opens, so a harvest click whose call
            // returns nothing has no visible effect.
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }
        
        /// <summary>
        /// Jsonオブジェクトを解析する.
        /// </summary>
        /// <param name="jsonObj">Jsonオブジェクト.</param>
        /// <param name="type">通信タイプ.</param>
        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.GetAllSeedbed:
                    {
                        // The whole seedbed list of info is replaced from the response collection.
                        info.setSeedbeds(jsonObj.collection);
                        break;
                    }
                case eRequestType.Harvest:
                    {
                        var context = new GardenHarvestCompletionPopUp.Context();
                        context.onCloseEvent += OnHarvestCloseButton;

                        // Order matters here: the quantity and rare flag are read from the entry
                        // as it was before the harvest, because the entry is overwritten below.
                        // The item shown comes from the seedbed the server returned.
                        context.getItemCount = info.seedbeds[selectAreaIndex].quantity;
                        context.isRare = info.seedbeds[selectAreaIndex].emissionFlg;
                        
                        var seedbed = new ServerModelGarden.Seedbed(jsonObj.dictionary);
                        context.itemData = seedbed.finishItem;
                        SingletonComponent<ViewService>.Instance.AddModalView(context);                     
                        // The areas are not redrawn yet; that happens in OnHarvestCloseButton when
                        // the completion popup closes.
                        info.seedbeds[selectAreaIndex] = seedbed;
                        // Notifications are rebuilt from the updated list as soon as the harvested
                        // entry has been replaced.
                        UpdateLocalNotification();
                        break;
                    }
            }
        }
        
        /// <summary>
        /// 閉じるボタンクリック時のイベント.
        /// </summary>
        private void OnCloseClick()
        {
            // The window removes itself before calling back; GardenView binds a callback that
            // refetches the building. The tutorial checkpoint fires only when a callback is set.
            RemoveSelf();
            if (context.onCloseWindow != null)
            {
                context.onCloseWindow();
                SingletonComponent<TutorialService>.Instance.OnCheckPoint();
            }            
        }

        /// <summary>
        /// ベッドクリック時のイベント.
        /// </summary>
        /// <param name="index">ベッドインデックス.</param>
        private void OnAreaClick(int index)
        {
            // With no seedbed list the click is ignored entirely, including the tutorial
            // checkpoint below.
            if (info.seedbeds == null)
            {
                return;
            }
            
            selectAreaIndex = index;          
           
            // Dispatches on the clicked bed's state. A value outside the four constants opens
            // nothing and only reaches the checkpoint.
            switch (info.seedbeds[selectAreaIndex].seedbedState)
            {
                // For an empty bed the seed popup receives the whole garden model and the bed
                // index. Its decision hands back a replacement garden model.
                case Constants.StateSeedbedEmpty:
                              
                    var seedSelectContext = new GardenSelectSeedPopUp.Context();
                    seedSelectContext.onCloseEvent += OnImmediateCloseButton;
                    seedSelectContext.onDecisionEvent += OnSeedSelectDecisionButton;
                    seedSelectContext.seedbedIndex = selectAreaIndex;
                    seedSelectContext.data = info;
                    SingletonComponent<ViewService>.Instance.AddModalView(seedSelectContext); 
                    break;

                // For a locked bed the expand popup receives the current unlocked count along with
                // the building id and the bed itself.
                case Constants.StateSeedbedLock:                   
                    var expandcontext = new GardenSeedbedExpandPopUp.Context();
                    expandcontext.onCloseEvent += OnExpandCloseButton;
                    expandcontext.onConfirmEvent += OnExpandDecisionButton;
                    expandcontext.buildingId = info.buildingId;
                    expandcontext.seedbed = info.seedbeds[selectAreaIndex];
                    expandcontext.seedbedCount = this.seedbedCount;
                    SingletonComponent<ViewService>.Instance.AddModalView(expandcontext); 
                    break;

                // For a growing bed the immediate-completion popup is opened. Its decision returns
                // the updated seedbed for this index.
                case Constants.StateSeedbedNurture:               
                    var immediateContext = new GardenImmediateExecutionPopUp.Context();
                    immediateContext.onCloseEvent += OnSeedSelectCloseButton;
                    immediateContext.onConfirmEvent += OnImmediateDecisionButton;
                    immediateContext.seedbed = info.seedbeds[selectAreaIndex];
                    SingletonComponent<ViewService>.Instance.AddModalView(immediateContext); 
                    break;

                // A grown bed is harvested at once, without a confirmation popup. The request
                // carries the bed's seedbedNumber, not its list index.
                case Constants.StateSeedbedGrow:

                    var arrayList = new ArrayList();
                    arrayList.Add(info.seedbeds[selectAreaIndex].seedbedNumber);
                    StartCoroutine(CallRequest(eRequestType.Harvest, arrayList));
                    break;
            }
            // The checkpoint fires after any handled state, even while a harvest request is still
            // pending.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }  
        
        /// <summary>
        /// ホームボタンクリック時のイベント.
        /// </summary>
        private void OnClickHomeButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());            
        }
        
        /// <summary>
        /// 種選択ポップアップで閉じるボタンクリック時のイベント.
        /// </summary>
        private void OnSeedSelectCloseButton()
        {
            
        }

        /// <summary>
        /// 種選択ポップアップで決定ボタンクリック時のイベント.
        /// </summary>
        /// <param name="facilityGarden">畑施設データ.</param>
        private void OnSeedSelectDecisionButton(ServerModelGarden facilityGarden)
        {
            // The returned model replaces info as a whole. Notifications are recalculated before
            // the areas are redrawn.
            info = facilityGarden;
            UpdateLocalNotification();
            UpdateSeedbeds();            
        }
        
        /// <summary>
        /// 畑即時実行ポップアップで閉じるボタンクリック時のイベント.
        /// </summary>
        private void OnImmediateCloseButton()
        {
            
        }

        /// <summary>
        /// 畑即時実行ポップアップで決定ボタンクリック時のイベント.
        /// </summary>
        /// <param name="seedbed">苗床情報.</param>
        private void OnImmediateDecisionButton(ServerModelGarden.Seedbed seedbed)
        {
            // Only the selected entry is replaced, which relies on selectAreaIndex still naming
            // the area whose popup produced this seedbed.
            info.seedbeds[selectAreaIndex] = seedbed;
            UpdateLocalNotification();
            UpdateSeedbeds();   
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }
        
        /// <summary>
        /// 畑収穫ポップアップで決定ボタンクリック時のイベント.
        /// </summary>
        private void OnHarvestCloseButton()
        {
            // Redraws the areas deferred from the harvest response once the completion popup
            // closes.
            UpdateSeedbeds();
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }                
        
        /// <summary>
        /// 畑拡張ポップアップで閉じるボタンクリック時のイベント.
        /// </summary>
        private void OnExpandCloseButton()
        {
            
        }

        /// <summary>
        /// 畑拡張ポップアップで決定ボタンクリック時のイベント.
        /// </summary>
        /// <param name="seedbed">苗床情報.</param>
        private void OnExpandDecisionButton(ServerModelGarden.Seedbed seedbed)
        {            
            // The completion popup gets seedbedCount before any recount, so it shows the count
            // from before the expansion. For example, with 2 unlocked beds the popup receives 2,
            // and UpdateSeedbeds raises the count to 3 once the popup closes.
            var context = new GardenExpandCompletionPopUp.Context();
            context.onCloseEvent += OnExpandCompletionCloseButton;
            context.seedbedCount = this.seedbedCount;           
            SingletonComponent<ViewService>.Instance.AddModalView(context); 
            // The entry is replaced after the popup has opened, but redrawing waits for
            // OnExpandCompletionCloseButton.
            info.seedbeds[selectAreaIndex] = seedbed;
            // This key is among those GardenView registers for loading.
            SingletonComponent<SoundService>.Instance.PlaySe("_10130001", SoundService.AudioSourceChannel.COMMON, null);
        }

        /// <summary>
        /// 畑拡張完了ポップアップで決定ボタンクリック時のイベント.
        /// </summary>
        private void OnExpandCompletionCloseButton()
        {
            // Recounts unlocked beds and redraws, now including the expanded bed.
            this.UpdateSeedbeds();
        }
        
        /// <summary>
        /// 完了時間になったイベント.
        /// </summary>
        private void EndTimeCount()
        {
            // When several areas finish together, only the first end event opens a popup. If the
            // seed selection popup is open, nothing is shown and the flag stays false, so a later
            // end event can still open it.
            if (!isUpdateWindow)
            {
                var cmv1 = SingletonComponent<ViewService>.Instance.GetView<GardenSelectSeedPopUp>();
                if (cmv1 == null)
                {
                    var cmv2 = SingletonComponent<ViewService>.Instance.GetView<GardenImmediateExecutionPopUp>();
                    if (cmv2 != null)
                    {
                        // The immediate-completion popup is removed because the bed it targets has
                        // finished counting down.
                        SingletonComponent<ViewService>.Instance.RemoveView(cmv2, true); 
                    }

                    var context = new FacilityTimeOverUpdatePopUp.Context();
                    context.onClickConfirmEvent += OnTimeOverUpdateConfirmClick;                
                    context.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Garden;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);       
                    // Stays true until one of the confirmation handlers resets it.
                    isUpdateWindow = true;
                }  
            }
        }

        /// <summary>
        /// アプリ復帰.
        /// </summary>
        /// <param name="isPause">一時停止かどうか.</param>
        private void OnApplicationPause(bool isPause)
        {
            // Unity calls this with false when the app resumes. The whole check is skipped while
            // TutorialService.already is true.
            if (!isPause && !SingletonComponent<TutorialService>.Instance.already)
            {
                // The flag is true if any bed is growing; the loop does not stop at the first
                // match.
                bool flag = false;
                if (info.seedbeds != null)
                {
                    for (int i = 0; i < info.seedbeds.Count; i++)
                    {
                        if (info.seedbeds[i].seedbedState == Constants.StateSeedbedNurture)
                        {
                            flag = true;
                        }
                    }
                }

                if (flag)
                {
                    // Without a seed selection popup, the immediate, expand and harvest-completion
                    // popups are closed. With one open, its two start-confirmation popups are
                    // closed first and then the seed popup itself.
                    var cmv1 = SingletonComponent<ViewService>.Instance.GetView<GardenSelectSeedPopUp>();
                    if (cmv1 == null)
                    {
                        var cmv2 = SingletonComponent<ViewService>.Instance.GetView<GardenImmediateExecutionPopUp>();
                        if (cmv2 != null)
                        {
                            SingletonComponent<ViewService>.Instance.RemoveView(cmv2, true); 
                        }

                        var cmv3 = SingletonComponent<ViewService>.Instance.GetView<GardenSeedbedExpandPopUp>();
                        if (cmv3 != null)
                        {
                            SingletonComponent<ViewService>.Instance.RemoveView(cmv3, true); 
                        }

                        var cmv4 = SingletonComponent<ViewService>.Instance.GetView<GardenHarvestCompletionPopUp>();
                        if (cmv4 != null)
                        {
                            SingletonComponent<ViewService>.Instance.RemoveView(cmv4, true); 
                        }                   
                    }                    
                    else
                    {
                        var cmv5 = SingletonComponent<ViewService>.Instance.GetView<GardenStartConfirmationPopUp>();
                        if (cmv5 != null)
                        {
                            SingletonComponent<ViewService>.Instance.RemoveView(cmv5, true); 
                        }                         
                        var cmv6 = SingletonComponent<ViewService>.Instance.GetView<GardenStartMagicConfirmationPopUp>();
                        if (cmv6 != null)
                        {
                            SingletonComponent<ViewService>.Instance.RemoveView(cmv6, true); 
                        }                         
                        // cmv1 is known to be non-null in this branch.
                        SingletonComponent<ViewService>.Instance.RemoveView(cmv1, true);
                    }

                    // Unlike EndTimeCount, this opens a popup whether or not isUpdateWindow is
                    // already set.
                    var context = new FacilityTimeOverUpdatePopUp.Context();

                    // The resume handler also recomputes the remaining times after reloading.
                    context.onClickConfirmEvent += OnTimeOverUpdateConfirmClickFromResume;

                    context.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Garden;
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                    isUpdateWindow = true;
                }
            }
        }
        
        /// <summary>
        /// Times over update confirm click.
        /// </summary>
        /// <param name="json">Json.</param>
        private void OnTimeOverUpdateConfirmClick(JsonObject json)
        {
            // Clearing the flag lets the next countdown end open a popup again. The confirmation's
            // collection replaces the seedbed list.
            isUpdateWindow = false;
            info.setSeedbeds(json.collection);
            UpdateSeedbeds();
        }
        
        /// <summary>
        /// Times over update confirm click.
        /// </summary>
        /// <param name="json">Json.</param>
        private void OnTimeOverUpdateConfirmClickFromResume(JsonObject json)
        {
            isUpdateWindow = false;
            info.setSeedbeds(json.collection);
            UpdateSeedbeds();
            
            // 残り時間再計算
            for(int i = 0; i < gardenAreaList.Length; i++)
            {
                // Every one of the four areas recomputes its remaining time, including areas that
                // have no list entry.
                gardenAreaList[i].UpdateRestTimeViewer ();
            }
        }

        /// <summary>
        /// ローカルプッシュ通知を更新する.
        /// </summary>
        private void UpdateLocalNotification()
        {
            // All garden notifications are cleared first, so beds that are finished or have been
            // harvested keep none.
            LocalNotificationService.ClearLocalNotification(LocalNotificationService.NotificationType.GardenAll);

            // Only beds with restTime above zero get a notification. For example, rest times 0,
            // 300, 0, 0 schedule a single notification for the second bed, with a delay of 300 in
            // whatever unit the service uses.
            var targetList = info.seedbeds.Where(seedbed => seedbed.restTime > 0).ToList ();

            if (targetList.Any())
            {
                targetList.ForEach(seedbed =>
                {
                    // seedbedNumber values 1 to 4 map to Garden1 to Garden4; any other number gets
                    // no notification.
                    switch (seedbed.seedbedNumber)
                    {
                        case 1:
                            // The format string has no placeholders, so the text passes through
                            // unchanged, and the title and body are the same.
                            LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Garden1, string.Format("苗床で収穫が可能です", string.Empty), string.Format("苗床で収穫が可能です", string.Empty), seedbed.restTime);
                            break;
                        case 2:
                            LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Garden2, string.Format("苗床で収穫が可能です", string.Empty), string.Format("苗床で収穫が可能です", string.Empty), seedbed.restTime);
                            break;
                        case 3:
                            LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Garden3, string.Format("苗床で収穫が可能です", string.Empty), string.Format("苗床で収穫が可能です", string.Empty), seedbed.restTime);
                            break;
                        case 4:
                            LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Garden4, string.Format("苗床で収穫が可能です", string.Empty), string.Format("苗床で収穫が可能です", string.Empty), seedbed.restTime);
                            break;
                    }
                });
            }
        }
    }
}
