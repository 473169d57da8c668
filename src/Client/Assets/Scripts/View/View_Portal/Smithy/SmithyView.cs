/*
 * Smithy facility screen. On load it hooks every sub-field's events, fetches the smithy building
 * with the GetBuilding RPC, sets up the sub-fields from the result and preloads sound effects.
 * Button events open pop-ups or change views, and each pop-up is given the current
 * facilityBuilding. When a pop-up reports back with a FacilityBuilding, that value replaces
 * facilityBuilding and UpdateFacility refreshes the level, oniwaban and assign fields. Callbacks
 * without data refetch the building first. facilityBuilding is the state that every handler reads
 * and writes.
 */
using System;
using System.Collections;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    
    public class SmithyView : ViewBase
    {
        public class Context : ViewContext
        {
            public FacilitySmithy         data;
        }

        private static class Constants
        {
            /// <summary>
            /// Building id sent with GetBuilding.
            /// </summary>
            public const string BuildingId = "smithy";
        }

        private enum eRequestType
        {
            GetBuilding,
        }

        [SerializeField] private HomeButtonSub          homeButton;
        [SerializeField] private Button                 closeButton;

        [SerializeField] private SmithyLvField         lvField;
        [SerializeField] private SmithyMainField       mainField;

        [SerializeField] private FacilityCommonOniwabanField oniwabanField;
        [SerializeField] private FacilityCommonAssignField   assignField;

        /// <summary>
        /// Current building state; RPC results and pop-up callbacks replace it, and it is then
        /// pushed to the sub-fields.
        /// </summary>
        private FacilityBuilding facilityBuilding;

        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            // 引数受け取りたい場合は↓で
            facilityBuilding = viewLoadEvent.GetContext<Context>().data;

            closeButton.OnClickAsObservable().Subscribe( _ => 
            OnCloseButtonClick() );
            
            oniwabanField.onClickCompEvent +=           OnCompButtonClick;
            oniwabanField.onClickOperationEvent +=      OnOperationButtonClick;
            
            assignField.onClickChangeEvent +=           OnChangeButtonClick;
            assignField.onClickRemoveEvent +=           OnRemoveButtonClick;

            lvField.onClickLvUpEvent +=                 OnLvUpButtonClick;
            mainField.onClickSmithyEvent +=             OnMainButtonClick;
			mainField.onClickBuriendEvent +=			OnBuriendButtonClick;
            homeButton.onClickEvent +=                  OnClickHomeButton; 

            // Initialize waits for this request; if the result is null, facilityBuilding keeps the
            // value taken from the context.
            yield return StartCoroutine( CallRequest( eRequestType.GetBuilding ) );
        
            Initialize();

            SingletonComponent<SoundService>.Instance.AddLoadSe( new string[] { "_10350001",
                                                                                "_10760001",
                                                                                "_10790001",
                                                                                "_10800001",
                                                                                "_10810001",
                                                                                "_10820001" } );
        }
        
        public override void OnViewDidAdd( ViewLoadEvent viewLoadEvent )
        {
            SingletonComponent<SoundService>.Instance.Play( BgmKeys.MainTheme );            
        }

        private void Initialize()
        {
            // Full setup, including the home button and the main field, which UpdateFacility does
            // not touch.
            homeButton.Setup();
            oniwabanField.Setup( facilityBuilding );
            assignField.Setup( facilityBuilding );
            lvField.Setup( facilityBuilding );
            mainField.Setup( facilityBuilding );
        }

        /// <summary>
        /// Refresh after a state change: the oniwaban field uses UpdateOniwaban instead of Setup,
        /// and mainField keeps its first setup.
        /// </summary>
        private void UpdateFacility()
        {
            lvField.Setup( facilityBuilding );
            oniwabanField.UpdateOniwaban( facilityBuilding );
            assignField.Setup( facilityBuilding );
        }

        private void transitionCommonView( FacilityBuilding info )
        {
            // A null result leaves the current state and the fields untouched.
            if( info == null ) return;

            facilityBuilding = info;

            // 更新
            UpdateFacility();
        }

        // = = = = = = = = = = = = = = = = = = = = 
        // RPC関連
        // = = = = = = = = = = = = = = = = = = = = 
        private IEnumerator CallRequest( eRequestType type, ArrayList param = null )
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();

            switch( type )
            {
            case eRequestType.GetBuilding:      yield return rpc.CallWait( Quavibex.Commands.Facility.GetBuilding( Constants.BuildingId ), response ); break;
            }

            // A null result skips parsing and leaves facilityBuilding as it was.
            if( response.result != null )
                AnalysisJson( response.result, type );
        }

        private void AnalysisJson( JsonObject jsonObj, eRequestType type )
        {
            switch( type )
            {
            case eRequestType.GetBuilding:

                facilityBuilding = new FacilityBuilding( jsonObj.dictionary );
                
                break;
            }
        }

        // = = = = = = = = = = = = = = = = = = = = 
        // ボタンイベント
        // = = = = = = = = = = = = = = = = = = = = 
        private void OnCloseButtonClick()
        {
            SingletonComponent<ViewService>.Instance.ChangeView( new FacilityView.Context() );
        }
        
        private void OnClickHomeButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView( new HomeView.Context() );
        }
        
        private void OnMainButtonClick()
        {
            // --- ポップアップの設定 ---
            var context =       new SmithyDevisePopUp.Context();
                // The pop-up gets a FacilitySmithy built from the current building state.
                context.data =  new FacilitySmithy( facilityBuilding );

            // C# binds whichever OnPopUpdateCloseClick overload matches this context's delegate
            // type: the FacilityBuilding one applies the returned data, and the parameterless one
            // refetches.
            context.onCloseEvent += OnPopUpdateCloseClick;

            // --- 画面表示 ---
			SingletonComponent<ViewService>.Instance.AddView( context );

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

		private void OnBuriendButtonClick()
		{
			// --- ポップアップの設定 ---
			var context =       new SmithyEngraveDevisePopUp.Context();
			context.data =  new FacilitySmithy( facilityBuilding );

			context.onCloseEvent += OnPopUpdateCloseClick;

			// --- 画面表示 ---
            SingletonComponent<ViewService>.Instance.AddView( context );
		}

        private void OnLvUpButtonClick()
        {
            
            // Collects the four next-level resource costs in order 1 to 4; facilityBuilding.next
            // must be set.
            var listResource= new System.Collections.Generic.List<long>();
                listResource.Add( facilityBuilding.next.needResource1 );
                listResource.Add( facilityBuilding.next.needResource2 );
                listResource.Add( facilityBuilding.next.needResource3 );
                listResource.Add( facilityBuilding.next.needResource4 );

            // --- ポップアップの設定 ---
            var context =       new FacilityBuildingLvUpPopUp.Context();
                context.data =  facilityBuilding;

            context.resourceList = listResource;
            context.onCloseEvent += OnPopCloseClick;
            // Confirming a level-up leaves this screen for FacilityView instead of refreshing in
            // place.
            context.onConfirmEvent += OnLvPopConfirmClick;
            
                
            // --- 画面表示 ---
            SingletonComponent<ViewService>.Instance.AddModalView( context );
        }

        private void OnCompButtonClick()
        {
            // --- ポップアップの設定 ---
            var context =       new FacilityImmediateExecutionPopUp.Context();
                context.data =  facilityBuilding;

                context.onCloseEvent += OnPopCloseClick;
                // Confirm passes back the updated building, which replaces the local state.
                context.onConfirmEvent += OnPopConfirmClick;

            // --- 画面表示 ---
            SingletonComponent<ViewService>.Instance.AddModalView( context );
        }


        private void OnOperationButtonClick( FacilityCommonOniwabanField.FieldType fieldType, FacilityBuilding info = null )
        {
            // Non opens the oniwaban window, Play asks whether to stop, and Comp applies the
            // building passed in when there is one; other values do nothing.
            switch( fieldType )
            {
            case FacilityCommonOniwabanField.FieldType.Non:

                // --- ポップアップの設定 ---
                var contextA =      new FacilityOniwabanWindow.Context();
                    contextA.data = facilityBuilding;

                    contextA.onCloseEvent += OnPopUpdateCloseClick;

                // --- 画面表示 ---
                SingletonComponent<ViewService>.Instance.AddModalView( contextA );
                
                break;

            case FacilityCommonOniwabanField.FieldType.Play:

                // --- ポップアップの設定 ---
                var contextB =      new FacilityOniwabanStopPopUp.Context();
                    contextB.data = facilityBuilding;

                    contextB.onClickCancelEvent +=  OnPopCloseClick;
                    contextB.onClickStopEvent +=    OnStopPopStopClick;

                // --- 画面表示 ---
                SingletonComponent<ViewService>.Instance.AddModalView( contextB );

                break;

            case FacilityCommonOniwabanField.FieldType.Comp:

                // Comp with null info changes nothing.
                if( info != null )
                {
                    facilityBuilding = info;
                    UpdateFacility();
                }
                
                break;
            }
        }

        private void OnRemoveButtonClick( FacilityBuilding info )
        {
            // info replaces the state directly; unlike transitionCommonView there is no null
            // check.
            facilityBuilding = info;
            UpdateFacility();
        }

        private void OnChangeButtonClick()
        {
            // --- ポップアップの設定 ---
            var context =       new FacilityAssignWindow.Context();
                context.data =  facilityBuilding;

                context.onCloseEvent += OnPopUpdateCloseClick;

            // --- 画面表示 ---
            SingletonComponent<ViewService>.Instance.AddModalView( context );
        }

        // = = = = = = = = = = = = = = = = = = = = 
        // ポップアップ側からのコールバック
        // = = = = = = = = = = = = = = = = = = = = 
        private void OnPopConfirmClick( FacilityBuilding info )
        {
            facilityBuilding = info;
            UpdateFacility();
        }

        

        private void OnLvPopConfirmClick( FacilityBuilding info )
        {
			SingletonComponent<ViewService>.Instance.ChangeView( new FacilityView.Context() );
        }

        private void OnStopPopStopClick( FacilityBuilding info )
        {
            facilityBuilding = info;
            UpdateFacility();
        }

        private void OnPopCloseClick()
        {

        }

        private void OnPopUpdateCloseClick( FacilityBuilding info )
        {
            facilityBuilding = info;
            UpdateFacility();
        }

        private void OnPopUpdateCloseClick()
        {
            // This close returns no data, so the building is fetched again in a coroutine.
            StartCoroutine( UpdateBuildingState() );
        }

        /// <summary>
        /// 画面を閉じた際に、建物ステータスだけ更新する
        /// </summary>
        private IEnumerator UpdateBuildingState()
        {
            // If the request yields nothing, UpdateFacility redraws the existing state.
            yield return StartCoroutine( CallRequest( eRequestType.GetBuilding ) );

            UpdateFacility();
        }
    }
}
