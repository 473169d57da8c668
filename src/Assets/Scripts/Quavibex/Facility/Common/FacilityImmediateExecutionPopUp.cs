/*
 * Asks the player to spend magic to finish a facility wait at once. On load it calls the estimate
 * RPC and waits for the reply, so Setup already has needMagic when it fills the title and the
 * needed, current and remaining magic, and enables confirm only when enough magic is owned.
 * Confirm sends the skip RPC that matches the building's state, and AnalysisJson then either shows
 * a warning when the estimated and consumed amounts differ, or clears the local notification,
 * closes the view and passes the updated building to onConfirmEvent. Buying magic opens MagicView
 * and re-runs Setup when it closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// 即時実行確認ポップアップ
    /// </summary>
    public class FacilityImmediateExecutionPopUp : ViewBase
    {
        [SerializeField]
        private Image       titleImage;
        [SerializeField]
        private Text        needMagicText;                 //必要な魔法力数量テキスト
        [SerializeField]
        private Text        beforeMagicText;               //魔法力足りないテキスト
        [SerializeField]
        private Text        afterMagicText;                //魔法力足りっテキスト
        [SerializeField]
        private Button      confirmButton;                 //決定ボタン
        [SerializeField]
        private Button      buyButton;                     //魔法力を購入ぼタン
        [SerializeField]
        private Button      closeButton;                   //閉じるボタン
        [SerializeField]
        private Sprite      oniwabanTitleSprite;           //お庭番
        [SerializeField]
        private Sprite      lvupTitleSprite;               //建設中

        [SerializeField]
        private UILWFPlayer arrowLwf;                      //矢印LWF

        /// <summary>
        /// Filled from "need_magic" in the estimate reply; it stays 0 if that call returns no
        /// result.
        /// </summary>
        int                             needMagic;         //必要魔法力

        /// <summary>
        /// Starts as context.data and is replaced by the building parsed from the skip reply, which
        /// is what onConfirmEvent receives.
        /// </summary>
        Quavibex.Models.FacilityBuilding info;              //施設情報
        Context                         context;           //mvcコンテキスト
        
        /// <summary>
        /// Selects which RPC CallRequest sends and how AnalysisJson reads its reply.
        /// </summary>
        private enum eRequestType
        { 
            GetNeedMqgic,       //必要魔法力数
            Skip,               //即時時間短縮
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            info = context.data;

            confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
            buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

            //必要魔法力を取得
            yield return StartCoroutine(CallRequest(eRequestType.GetNeedMqgic));

            Setup();

            yield break;
        }
        //セットアップ
        void Setup()
        {
            arrowLwf.Load(OnLoadLwfArrorPlayer);

            if ( info == null )
                return;
            if ( info.current == null )
                return;

            //タイトル
            if ( info.current.state != null )
            {
                // State 1 shows the construction title and state 2 the guard title; any other
                // value keeps the image as authored.
                switch ( int.Parse(info.current.state) )
                {
                    case 1:
                        //建設中
                        titleImage.sprite = lvupTitleSprite;
                        titleImage.SetNativeSize();
                        break;

                    case 2:
                        //お庭番中
                        titleImage.sprite = oniwabanTitleSprite;
                        titleImage.SetNativeSize();
                        break;
                }
            }

            //所持魔法力
            Quavibex.Models.UserResource resource = SingletonComponent<UserService>.Instance.resource;

            //必要な魔法力数量
            needMagicText.text = needMagic.ToString();

            //足りない魔法力
            beforeMagicText.text = string.Format( "{0}(<color=red>-{1}</color>)" , resource.magic.ToString() , needMagic.ToString() );
            //足りっ魔法力
            if ( resource.magic >= needMagic )
            {
                // Example: with 50 owned and 30 needed, the texts read "50(-30)" and a yellow
                // "20", and confirm is enabled; with 20 owned they read "20(-30)" and the red
                // shortage text, and confirm is disabled.
                afterMagicText.color = Color.yellow;
                afterMagicText.text = (resource.magic - needMagic).ToString();
                confirmButton.interactable = true;
            }
            else
            {
                afterMagicText.color = Color.red;
                afterMagicText.text = "不足しています";
                confirmButton.interactable = false;
            }
        }

        /// <summary>
        /// APIコール
        /// </summary>
        private IEnumerator CallRequest( eRequestType requestType )
        {
            // One Response object is taken per call, filled by CallWait, and read after the
            // switch.
            RpcService rpc = SingletonComponent<RpcService> .Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch ( requestType )
            {
                case eRequestType.GetNeedMqgic:
                    //必要魔法力をもらう 1=お庭番 2=鍛冶場
                    int skipType = 1;
                    // skipType starts at 1 and becomes 2 only for state 2; the estimate also sends
                    // restTime parsed as an int, so both fields must be numeric.
                    switch ( int.Parse(info.current.state) )
                    {
                        case 1:
                            skipType = 1;
                            break;

                        case 2:
                            skipType = 2;
                            break;
                    }
                    yield return rpc.CallWait(
                            Quavibex.Commands.Facility.EstimateSkipMagic( skipType , int.Parse(info.current.restTime) ) , response
                        );
                    break;

                // State 1 uses SkipWait and state 2 uses SkipWaitGuard, both sending the needMagic
                // shown to the player; for any other state no request is sent.
                case eRequestType.Skip:
                    //即時実行
                    switch ( int.Parse(info.current.state) )
                    {
                        case 1:
                            yield return rpc.CallWait(
                                    Quavibex.Commands.Facility.SkipWait( info.buildingId , needMagic ), response
                                );
                            break;

                        case 2:
                            yield return rpc.CallWait(
                                    Quavibex.Commands.Facility.SkipWaitGuard( info.buildingId , needMagic ) , response
                                );
                            break;
                    }
                    break;
            }
            // Without a result AnalysisJson does not run: after a skip the popup stays open, and
            // after the estimate needMagic keeps its value.
            if ( response.result != null )
            {
                AnalysisJson( requestType , response.result );
            }
        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="requestType"></param>
        /// <param name="jsonObj"></param>
        void AnalysisJson( eRequestType requestType , JsonObject jsonObj )
        {
            switch ( requestType )
            {
                // The value arrives as a long and is cast to int; a missing key gives 0.
                case eRequestType.GetNeedMqgic:
                    //が必要魔法数量
                    needMagic = (int)jsonObj.dictionary.GetValue( "need_magic" , 0L);
                    break;

                case eRequestType.Skip:
                    //即時終了
                    var dic = jsonObj.dictionary;

                    //チグハグの場合は注意表示出す
                    int beforeText = (int)dic.GetValue("estimate_magic", 0L);
                    // Both keys default to 0 when missing; the warning is shown only when
                    // estimate_magic and consume_magic differ.
                    int afterText = (int)dic.GetValue("consume_magic", 0L);
                    // info is replaced before the branch, so both the warning path and the direct
                    // path hand the updated building to onConfirmEvent.
                    info = new Quavibex.Models.FacilityBuilding( jsonObj.dictionary );

                    if ( beforeText != afterText )
                    {
                        string message = dic.GetValue("message", string.Empty);
                        
                        // This local context belongs to the warning popup; its close runs
                        // OnWarningCloseClick, which closes this popup and confirms.
                        ChangeNeedMagicWarningPopUp.Context context = new ChangeNeedMagicWarningPopUp.Context();
                        context.onClickConfirmEvent += OnWarningCloseClick;
                        context.beforeText = beforeText;
                        context.afterText = afterText;
                        context.message = message;
                        SingletonComponent<ViewService>.Instance.AddModalView( context );
                    }
                    else
                    {
                        //通知消す
                        LocalNotificationService.NotificationType notification;
                        // The garden building clears Oniwaban1; every other building clears
                        // Oniwaban2.
                        if ( info.buildingId == "garden" )
                        {
                            notification = LocalNotificationService.NotificationType.Oniwaban1;
                        }
                        else
                        {
                            notification = LocalNotificationService.NotificationType.Oniwaban2;
                        }
                        LocalNotificationService.ClearLocalNotification( notification );

                        //閉じて
                        RemoveSelf();
                    
                        if ( context.onConfirmEvent == null )
                            return;

                        context.onConfirmEvent( info );
                    }                
                    break;
            }
        }
        //決定ボタン
        void OnConfirmClick()
        {
            // Runs the skip request as a coroutine; its outcome is handled in AnalysisJson.
            StartCoroutine(CallRequest(eRequestType.Skip));
        }

       //購入ボタン押下
        void OnBuyClick()
        {
            // The purchase screen is modal; when it closes, Setup rereads the user's magic and
            // re-evaluates the confirm button without fetching needMagic again.
            MagicView.Context context = new MagicView.Context();
            context.onCloseEvent += OnClickBuyPopUpCloseButton;
            SingletonComponent<ViewService>.Instance.AddModalView( context );      
        }

        //×ボタン押下
        void OnCloseClick()
        {
            // The view is removed even when no close callback was set.
            RemoveSelf();

            if ( context.onCloseEvent == null )
                return;
            context.onCloseEvent();
        }

        void OnClickBuyPopUpCloseButton()
        {
            Setup();
        }

        //注意音窓終了
        void OnWarningCloseClick()
        {
            // Confirms with the building that was already parsed from the skip reply.
            RemoveSelf();

            if ( context.onConfirmEvent == null )
                return;

            context.onConfirmEvent( info );
        }

        /// <summary>
        /// 矢印のLWFプレイヤー
        /// </summary>
        /// <param name="movie"></param>
        void OnLoadLwfArrorPlayer( LWF.Movie movie )
        {
        }

        //決定イベント
        public delegate void OnConfirmEvent( Quavibex.Models.FacilityBuilding data );
        public delegate void OnCloseEvent();
        /// コンテキスト
        public class Context : ViewContext
        {
            //GardenWindowview本人から貰って来る施設情報(お庭番と鍛冶場のみ)
            public Quavibex.Models.FacilityBuilding data = null;
            //決定イベント
            public OnConfirmEvent onConfirmEvent = null;
            //クローズイベント
            public OnCloseEvent onCloseEvent = null;
        }
    }
}
