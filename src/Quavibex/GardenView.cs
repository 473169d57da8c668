/*
 * Shows the garden facility screen. On load it fetches the building's details over RPC, builds a
 * facility model from the response and hands it to the level, oniwaban and assign fields, then
 * listens to their button events. Every handler shares the model held in facilityBuilding. Popups
 * opened from here either return an updated model, which replaces it and is pushed to the fields
 * through UpdateFacility, or close without one, in which case UpdateBuildingState fetches the
 * building again first. Close, home and level-up confirmation leave the screen through
 * ViewService.ChangeView.
 */
namespace Quavibex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using ServerModel = Quavibex.Models.FacilityBuilding;
    using UnityEngine.UI;

    /// <summary>
    /// 畑表示クラス.
    /// </summary>
    public class GardenView : ViewBase
    {
        /// <summary>
        /// 通信定数クラス.
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// Building id sent with the detail request; the first load and every later refetch
            /// through UpdateBuildingState ask for this same id.
            /// </summary>
            public const string BuildingId = "garden";
        }
        
        /// <summary>
        /// 畑通信種別.
        /// </summary>
        private enum eRequestType
        {
            /// <summary>
            /// 施設詳細取得.
            /// </summary>
            GetBuilding,
        }

        /// <summary>
        /// WindowContext.
        /// </summary>
        public class Context : ViewContext
        {
            /// <summary>
            /// データ.
            /// </summary>
            public Models.FacilityGarden data;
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
        /// LvField.
        /// </summary>
        [SerializeField]
        private GardenLvField lvField;

        /// <summary>
        /// ViewField.
        /// </summary>
        [SerializeField]
        private GardenViewField viewField;
        
        /// <summary>
        /// 御庭番フィールド.
        /// </summary>
        [SerializeField]
        private FacilityCommonOniwabanField oniwabanField;
        
        /// <summary>
        /// 配置フィールド.
        /// </summary>
        [SerializeField]
        private FacilityCommonAssignField assignField;
        
        /// <summary>
        /// 施設データ.
        /// </summary>
        private Quavibex.Models.FacilityBuilding facilityBuilding;

        /// <summary>
        /// Called when [view did load].
        /// </summary>
        /// <param name="viewLoadEvent">The view load event.</param>
        /// <returns>IEnumerator.</returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // 畑施設詳細情報
            yield return StartCoroutine(CallRequest(eRequestType.GetBuilding));

            // Handlers are attached only after the first request has finished, so by the time any
            // of them runs, facilityBuilding already holds whatever that request produced.
            oniwabanField.onClickCompEvent += OnCompButtonClick;
            oniwabanField.onClickOperationEvent += OnOperationButtonClick;

            // Closing does not remove this view as a modal; it switches the whole screen to
            // FacilityView.
            closeButton.OnClickAsObservable().Subscribe(_ => { this.OnCloseButtonClick(); });

            lvField.onClickLvUpEvent += OnLvUpButtonClick;
            // The view field carries no building data; its click opens GardenWindow with a garden
            // model built from facilityBuilding.
            viewField.onClickEvent += OnViewButtonClick;
            assignField.onClickChangeEvent += OnChangeButtonClick;
            assignField.onClickRemoveEvent += OnRemoveButtonClick;
            homeButton.onClickEvent += OnClickHomeButton;
            
            // Initialize must run after the request because it passes facilityBuilding to each
            // field; if the response had no result, the field is still null at this point.
            Initialize();

            // Registers these sound-effect keys for loading; the first one is the key GardenWindow
            // plays after a seedbed expansion.
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10130001", "_10140001", "_10150001", "_10160001", "_10760001" });
        }
        
        /// <summary>
        /// Called when [view did add].
        /// </summary>
        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            // Background music starts when the view is added, separately from the data load above.
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme);
        }
        
        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialize()
        {
            // This is the first-render path: it also sets up the home button and calls
            // oniwabanField.Setup, whereas later refreshes go through UpdateFacility and call
            // UpdateOniwaban instead.
            homeButton.Setup();
            assignField.Setup(facilityBuilding);
            lvField.Setup(facilityBuilding);
            oniwabanField.Setup(facilityBuilding);
        }
        
        /// <summary>
        /// 施設情報の更新.
        /// </summary>
        private void UpdateFacility()
        {
            // Re-renders the level, oniwaban and assign fields from the current facilityBuilding.
            // Every handler that replaces facilityBuilding calls this straight afterwards so the
            // fields never show a stale model.
            lvField.Setup(facilityBuilding);
            oniwabanField.UpdateOniwaban(facilityBuilding);
            assignField.Setup(facilityBuilding);
        }
        
        /// <summary>
        /// リクエストを実行する.
        /// </summary>
        /// <param name="type">リクエストの種類.</param>
        /// <param name="param">パラメータ.</param>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            // Each call takes a fresh response object and waits on it. GetBuilding is the only
            // request type here, and it does not use param.
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.GetBuilding:
                    yield return rpc.CallWait(Commands.Facility.GetBuilding(Constants.BuildingId), response);
                    break;
            }

            // A null result leaves facilityBuilding as it was, so callers such as
            // UpdateBuildingState then re-render the previous model.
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
                case eRequestType.GetBuilding:
                    // The response replaces the whole model rather than merging into it, so
                    // references to the old model held elsewhere are not updated.
                    facilityBuilding = new ServerModel(jsonObj.dictionary);
                    break;
            }
        }
        
        /// <summary>
        /// 閉じるボタンクリックイベント.
        /// </summary>
        private void OnCloseButtonClick()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
        }
        
        /// <summary>
        /// LvUpボタンクリックイベント.
        /// </summary>
        private void OnLvUpButtonClick()
        {
            // The four next-level resource costs go in fixed order 1 to 4, so the popup can read
            // them by position alongside the model.
            var resourceList = new List<long>();
            resourceList.Add(facilityBuilding.next.needResource1);
            resourceList.Add(facilityBuilding.next.needResource2);
            resourceList.Add(facilityBuilding.next.needResource3);
            resourceList.Add(facilityBuilding.next.needResource4);

            var context = new FacilityBuildingLvUpPopUp.Context();
            context.data = facilityBuilding;
            context.resourceList = resourceList;
            context.onCloseEvent += OnPopCloseClick;
            context.onConfirmEvent += OnLvPopConfirmClick;
            // Closing this popup does nothing; only confirmation leads anywhere, through
            // OnLvPopConfirmClick.
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }
        
        /// <summary>
        /// Compボタンクリックイベント.
        /// </summary>
        private void OnCompButtonClick()
        {
            // On confirmation the immediate-execution popup returns an updated model, which
            // OnCompPopConfirmClick applies in place.
            var context = new FacilityImmediateExecutionPopUp.Context();
            context.data = facilityBuilding;
            context.onCloseEvent += OnPopCloseClick;
            context.onConfirmEvent += OnCompPopConfirmClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }
        
        /// <summary>
        /// 操作ボタンクリックイベント.
        /// </summary>
        /// <param name="fieldType">施設詳細のタイプ.</param>
        /// <param name="info">施設情報.</param>
        private void OnOperationButtonClick(FacilityCommonOniwabanField.FieldType fieldType, ServerModel info = null)
        {
            // The oniwaban field reports its current state. Non opens FacilityOniwabanWindow and
            // Play asks to stop. Comp hands over a model that has already been updated, and it is
            // applied only when one was passed; a Comp call without info changes nothing.
            switch (fieldType)
            {
                case FacilityCommonOniwabanField.FieldType.Non:
                    {
                        var context = new FacilityOniwabanWindow.Context();
                        context.data = facilityBuilding;
                        // The compiler picks whichever OnPopUpdateCloseClick overload matches this
                        // event's delegate type. The overload that takes a model applies it
                        // directly, while the parameterless one refetches from the server.
                        context.onCloseEvent += OnPopUpdateCloseClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(context);   
                        break;
                    }
                case FacilityCommonOniwabanField.FieldType.Play:
                    {
                        var context = new FacilityOniwabanStopPopUp.Context();
                        context.data = facilityBuilding;
                        context.onClickCancelEvent += OnPopCloseClick;
                        context.onClickStopEvent += OnStopPopStopClick;
                        SingletonComponent<ViewService>.Instance.AddModalView(context);                     
                        break;
                    }
                case FacilityCommonOniwabanField.FieldType.Comp:
                    if (info != null)
                    {
                        facilityBuilding = info;
                        UpdateFacility();
                    }

                    break;
            }            
        }

        
        /// <summary>
        /// 配置解除ボタンクリックイベント.
        /// </summary>
        /// <param name="info">施設情報.</param>
        private void OnRemoveButtonClick(ServerModel info)
        {
            // The assign field sends the model after the removal, so it is applied without another
            // request.
            facilityBuilding = info;
            UpdateFacility();            
        }
        
        /// <summary>
        /// 配置変更クリックイベント.
        /// </summary>
        private void OnChangeButtonClick()
        {
            // 小鬼選択ウィンドウ.
            var context = new FacilityAssignWindow.Context();
            context.data = facilityBuilding;
            // The same overload rule as in the Non case decides whether closing the assign window
            // applies a returned model or triggers a refetch.
            context.onCloseEvent += OnPopUpdateCloseClick;         
            SingletonComponent<ViewService>.Instance.AddModalView(context);              
        }
        
        /// <summary>
        /// 見るクリック.
        /// </summary>
        private void OnViewButtonClick()
        {
            // 畑ウィンドウ.
            var context = new GardenWindow.Context();
            // GardenWindow.Context.onCloseWindow takes no arguments, so the parameterless overload
            // is bound here. When the window closes, the building is refetched and any changes
            // made inside the window are picked up.
            context.data = new Models.FacilityGarden(facilityBuilding);
            context.onCloseWindow += OnPopUpdateCloseClick;        
            SingletonComponent<ViewService>.Instance.AddModalView(context);        
            // The tutorial checkpoint fires right after the window is queued, on every open.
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
        /// 施設強化確認OKボタン時のイベント.
        /// </summary>
        /// <param name="info">施設.</param>
        private void OnLvPopConfirmClick(ServerModel info)
        {
            // The confirmed model is not applied here; the screen switches to FacilityView, and a
            // later visit reloads this view through OnViewDidLoad.
            SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());         
        }
        
        /// <summary>
        /// 施設即時実行確認OKボタン時のイベント.
        /// </summary>
        /// <param name="info">施設.</param>
        private void OnCompPopConfirmClick(ServerModel info)
        {
            // Immediate completion returns the finished model, so no refetch is needed.
            facilityBuilding = info;
            UpdateFacility();     
        }
        
        /// <summary>
        /// 御庭番停止時のイベント.
        /// </summary>
        /// <param name="info">施設.</param>
        private void OnStopPopStopClick(ServerModel info)
        {
            // Stopping returns the updated model, which is applied the same way as a completion.
            facilityBuilding = info;
            UpdateFacility();
        }
        
        /// <summary>
        /// POP閉じるボタンクリック時のイベント.
        /// </summary>
        private void OnPopCloseClick()
        {
            
        }
        
        /// <summary>
        /// POP更新を閉じるクリック時のイベント.
        /// </summary>
        /// <param name="info">施設.</param>
        private void OnPopUpdateCloseClick(ServerModel info)
        {
            // Used for popups whose close event carries the updated model.
            facilityBuilding = info;
            UpdateFacility();
        }

        /// <summary>
        /// POP更新を閉じるクリック時のイベント.
        /// </summary>
        private void OnPopUpdateCloseClick()
        {
            // Starts the refetch without waiting for it; the fields update only once the response
            // has arrived.
            StartCoroutine(UpdateBuildingState());
        }

        /// <summary>
        /// 施設状態更新.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        private IEnumerator UpdateBuildingState()
        {
            // 畑施設詳細情報
            yield return StartCoroutine(CallRequest(eRequestType.GetBuilding));

            // This runs even when the refetch produced no result, in which case the fields are
            // re-rendered from the previous model.
            UpdateFacility();
        }
    }
}
