/*
 * Drives the shared guard (お庭番) panel of a facility: two character slots, a remaining-time display
 * and one button whose role follows the building's server state. Setup and UpdateOniwaban read
 * FacilityBuilding data, treat current.state 2 as an active assignment, and move the panel between
 * the FieldType states Non, Play and Comp, with ChangeButton swapping the button's sprites and
 * label to match. A button click is dispatched by the current ButtonType: it raises
 * onClickOperationEvent for selection, raises onClickCompEvent for time shortening, or sends the
 * complete-guard RPC whose reply is handled in CallBack. When the timer runs out, or the app
 * resumes during an assignment, a time-over modal fetches fresh data and feeds it back through
 * UpdateOniwaban, and isUpdateWindow stops the timer path from opening another modal while one is
 * pending.
 */
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 共通お庭番表示フィールド
    /// </summary>
    public class FacilityCommonOniwabanField : MonoBehaviour
    {
        /// <summary>
        /// Panel state: Non when no assignment is running, Play while the timer counts down, and
        /// Comp once time is up and completion can be claimed.
        /// </summary>
        public enum FieldType
        {
            Non,
            Play,
            Comp,
        }

        /// <summary>
        /// Which role the single compButton currently plays; OnCompClick dispatches on this value
        /// and ChangeButton keeps the sprites and label in step with it.
        /// </summary>
        public enum ButtonType
        {
            Select,
            Change,
            Comp
        }

        [Header("お庭番関連")]
        [SerializeField]
        FacilityCharaData oniwabanChara1;
        [SerializeField]
        FacilityCharaData oniwabanChara2;
        [Header("完了ボタン")]
        [SerializeField]
        Button compButton;
        [SerializeField]
        RestTimeViewer restTimeText;

        [SerializeField]
        Sprite compOffSprite;
        [SerializeField]
        Sprite compOnSprite;
        [SerializeField]
        Sprite immediateOffSprite;
        [SerializeField]
        Sprite immediateOnSprite;
        [SerializeField]
        Sprite selectOffSprite;
        [SerializeField]
        Sprite selectOnSprite;
        [SerializeField]
        Sprite ImmediateInactiveSprite;
        [SerializeField]
        Text compButtonText;

        /// <summary>
        /// Holds both serialized slots in one array so Setup and UpdateOniwaban can index them by
        /// guard-card position; guardCards is expected to hold no more entries than these two
        /// slots.
        /// </summary>
        FacilityCharaData[]          oniwabanCharas;


        /// <summary>
        /// Starts at the enum default, Select, so a first ChangeButton(Select) leaves the button as
        /// the scene set it up.
        /// </summary>
        ButtonType                   eButtonType;
        FieldType                    eFieldType;

        /// <summary>
        /// Number of loaded scenes when this panel woke; endCount treats a larger count later on as
        /// a scene change in progress.
        /// </summary>
        int                          viewCount;
        /// <summary>
        /// True while a time-over modal opened from here is awaiting confirmation; it is reset in
        /// OnTimeOverUpdateConfirmClick.
        /// </summary>
        bool                         isUpdateWindow;
        Quavibex.Models.FacilityBuilding buildingData;


        /// <summary>
        /// おにわばん選択クリックイベント
        /// </summary>
        public event System.Action<FieldType, Quavibex.Models.FacilityBuilding> onClickOperationEvent;
        /// <summary>
        /// 時間短縮を押下する時の完了ボタンイベント
        /// </summary>
        public event System.Action                                             onClickCompEvent;

        void Awake()
        {
            isUpdateWindow = false;
            viewCount = SceneManager.sceneCount;

            //安全策
            oniwabanCharas = new FacilityCharaData[]{ oniwabanChara1 , oniwabanChara2 };
            for ( int i = 0 ; i < oniwabanCharas.Length ; ++i )
            {
                // Clicking either character slot goes through OnOniwabanButtonClick to the same
                // operation event that the select role of the button raises.
                oniwabanCharas[i].onClickButtonEvent += OnOniwabanButtonClick;
            }

            // Every button click goes to OnCompClick, which picks the action from eButtonType at
            // the moment of the click.
            compButton.OnClickAsObservable().Subscribe(_ => OnCompClick());
        }

        /// <summary>
        /// 施設情報セットアップ
        /// </summary>
        /// <param name="info"></param>
        public void Setup( Quavibex.Models.FacilityBuilding info )
        {
            buildingData = info;
            if ( buildingData == null )
                return;

            if ( buildingData.current == null )
                return;

            // current.state and restTime arrive as numeric strings; int.Parse and double.Parse
            // throw on anything else, so the server must send digits here.
            if ( int.Parse(buildingData.current.state) == 2 )
            {
                //データ未処理のため再生中に変更
                //新規建設終了直後はcurrentの値が入っている状態でここにくるのでリロードするとまれに未完了の表示が出る
                eFieldType = FieldType.Play;
                //指名タイムはのこっているのか
                if ( buildingData.current.restTime != null )
                {
                    // The countdown is handed the value before the zero check, and a zero or
                    // negative restTime is then handled at once: the text is forced to 00:00:00
                    // and the panel goes straight to Comp.
                    restTimeText.Setup("00:00:00" , double.Parse(buildingData.current.restTime) , endCount);

                    if ( int.Parse(buildingData.current.restTime) <= 0 )
                    {
                        restTimeText.SetText("00:00:00" , true);
                        CompOniwaban();                        
                    }
                    else
                    {
                        ChangeButton(ButtonType.Change);
                    }
                }
                else
                {
                    // Without a restTime no countdown runs, but the button still offers time
                    // shortening.
                    restTimeText.StopRestTime();
                    ChangeButton(ButtonType.Change);
                }


                //お庭番設定
                for ( int i = 0 ; i < buildingData.guard.guardCards.Count ; ++i )
                {
                    // Slots are filled in card order; a slot at or beyond guardCards.Count keeps
                    // whatever it showed before.
                    oniwabanCharas[i].Setup(buildingData.guard.guardCards[i], false, false);
                }
            }
            else
            {
                // Any state other than 2 resets the panel: select button, placeholder time,
                // stopped timer, and both slots emptied through Setup(null, false, true).
                ChangeButton(ButtonType.Select);
                restTimeText.SetText("-- : -- : --", false);
                eFieldType = FieldType.Non;
                restTimeText.StopRestTime();

                foreach ( FacilityCharaData oniwabanChara in oniwabanCharas )
                {
                    
                    oniwabanChara.Setup(null, false, true);
                }                
            }
        }

        /// <summary>
        /// データ未処理
        /// </summary>
        /// <param name="info"></param>
        public void UpdateOniwaban( Quavibex.Models.FacilityBuilding info )
        {
            // Unlike Setup, this keeps the existing FieldType where it can and only reacts to
            // changes, so it suits repeated refreshes such as the one after the time-over modal.
            buildingData = info;

            if ( buildingData == null )
                return;

            if ( buildingData.current == null )
                return;

            // With state 2 and eFieldType already Comp, neither inner branch runs and the finished
            // display stays as it is.
            if ( int.Parse(buildingData.current.state) == 2 )
            {
                if ( eFieldType == FieldType.Play )
                {
                    //再生中なら残り時間を更新のみ
                    if ( buildingData.current.restTime == null )
                    {
                        restTimeText.StopRestTime();
                        ChangeButton(ButtonType.Change);
                    }
                    else if ( int.Parse(buildingData.current.restTime) > 0 )
                    {
                        // Example: a restTime of "300" keeps the panel in Play and pushes 300 into
                        // the running timer; "0" or a negative value stops the timer and moves the
                        // panel to Comp.
                        restTimeText.UpdateRestTime(double.Parse(buildingData.current.restTime));
                        ChangeButton(ButtonType.Change);
                    }
                    else
                    {
                        stopRestTime();
                        restTimeText.SetText("00:00:00" , true);
                        CompOniwaban();
                    }
                }
                else if ( eFieldType == FieldType.Non )
                {
                    //初回はデータ設定
                    ChangeButton(ButtonType.Change);
                    // Play is set before the timer is handled because a zero restTime calls
                    // CompOniwaban, which must be able to move the state on to Comp afterwards.
                    eFieldType = FieldType.Play;
                    if ( buildingData.current.restTime != null )
                    {
                        if ( int.Parse(buildingData.current.restTime) > 0 )
                        {
                            restTimeText.Setup("00:00:00" , double.Parse(buildingData.current.restTime) , endCount);
                        }
                        else
                        {
                            restTimeText.SetText("00:00:00" , true);
                            CompOniwaban();
                        }
                    }
                    else
                    {
                        restTimeText.StopRestTime();
                    }

                    //お庭番設定
                    for ( int i = 0 ; i < buildingData.guard.guardCards.Count ; ++i )
                    {
                        oniwabanCharas[i].Setup(buildingData.guard.guardCards[i], false, false);
                    }
                }
            }
            else
            {
                // Same reset as in Setup for any state other than 2.
                restTimeText.SetText("-- : -- : --", false);
                ChangeButton(ButtonType.Select);
                eFieldType = FieldType.Non;
                restTimeText.StopRestTime();

                foreach ( FacilityCharaData oniwabanChara in oniwabanCharas )
                {

                    oniwabanChara.Setup(null, false, true);
                }
            }
        }

        //庭完了
        void CallRequest()
        {
            // Reached only from OnCompClick while the button is in its Comp role; the reply
            // arrives in CallBack.
            RpcService rpc = SingletonComponent<RpcService> .Instance;
            rpc.Call(
                Quavibex.Commands.Facility.CompleteGuard(buildingData.buildingId),
                CallBack
            );
        }

        void CallBack( JsonObject jsonObj )
        {
            // The reply replaces buildingData, so the listener and any later refresh see the
            // post-completion building.
            buildingData = new Quavibex.Models.FacilityBuilding(jsonObj.dictionary);

            //お庭番完了演出用にイベントリターンしておく
            if ( onClickOperationEvent == null )
                return;

            // When no listener is attached the method has already returned above, so the affection
            // talk and the completion sound below run only when a listener exists.
            onClickOperationEvent(eFieldType , buildingData);

            // A missing "love_raise" counts as false; the "love" object is read either way but is
            // only used when the flag is true.
            bool isLoveRaise = jsonObj.dictionary.GetValue("love_raise", false );
            JsonObject loveObj = jsonObj.dictionary.GetObject("love");

            if ( isLoveRaise )
            {
                //英傑の好感度が上がった
               Quavibex.Models.Love love = new global::Quavibex.Models.Love( loveObj.dictionary );

               DailyTalkView.Context talkContext = new DailyTalkView.Context();
               talkContext.love = love;
               // The talk shows the guard-specific gain, copied into getLove on the same Love
               // instance.
               talkContext.love.getLove = love.guardGetLove;
               talkContext.eTalkType = DailyTalkView.TalkType.Double;
               talkContext.onClickClose += OnTalkCloseClick;

               //デイリートークを表示するために表示画面を教えてあげる
               if ( buildingData.buildingId == "garden" )
               {
                   talkContext.eWinType = DailyTalkView.WindowType.Garden;
               }
               else if ( buildingData.buildingId == "smithy" )
               {
                   talkContext.eWinType = DailyTalkView.WindowType.Smithy;
               }

               // Buildings other than garden and smithy reach here with eWinType left at its
               // default; the BGM is then stopped while the talk shows, and OnTalkCloseClick
               // restarts the main theme when it closes.
               SingletonComponent<ViewService>.Instance.AddView(talkContext);

               //お庭番終了報酬が表示されているので音を止める
               SingletonComponent<SoundService>.Instance.Stop();
            }

            //完了
            SingletonComponent<SoundService>.Instance.PlaySe("_10760001", SoundService.AudioSourceChannel.COMMON );
        }

        void ChangeButton( ButtonType buttonType )
        {
            // A call with the current type does nothing, so refresh paths can call this on every
            // update without resetting the sprites.
            if ( eButtonType == buttonType )
                return;

            eButtonType = buttonType;
            var spriteState = new SpriteState();
            switch ( eButtonType )
            {
                case ButtonType.Select:
                    //選択ボタン
                    compButton.image.sprite = selectOffSprite;
                    spriteState.pressedSprite = selectOffSprite;
                    spriteState.highlightedSprite = selectOnSprite;
                    spriteState.disabledSprite = selectOffSprite;
                    compButton.spriteState = spriteState;
                    compButtonText.text = "指名変更";
                    break;

                case ButtonType.Change:
                    //指名時間を減らすボタン
                    compButton.image.sprite = immediateOffSprite;
                    spriteState.pressedSprite = immediateOffSprite;
                    spriteState.highlightedSprite = immediateOnSprite;
                    spriteState.disabledSprite = ImmediateInactiveSprite;
                    compButton.spriteState = spriteState;
                    compButtonText.text = "時間短縮";
                    break;

                case ButtonType.Comp:
                    //完了ボタン
                    compButton.image.sprite = compOffSprite;
                    spriteState.pressedSprite = compOffSprite;
                    spriteState.highlightedSprite = compOnSprite;
                    spriteState.disabledSprite = compOffSprite;
                    compButton.spriteState = spriteState;
                    compButtonText.text = "任務完了";
                    break;
            }
        }

        //指名時間を終了
        void CompOniwaban()
        {
            // Entering Comp also makes the button interactable again and tells both character
            // slots to show their finished state.
            ChangeButton(ButtonType.Comp);
            eFieldType = FieldType.Comp;
            compButton.interactable = true;

            //お庭番も全て終了状態へ
            foreach ( FacilityCharaData oniwabanChara in oniwabanCharas )
            {
                oniwabanChara.CompOniwaban();
            }
        }
        //残り時間停止
        public void stopRestTime()
        {
            // Public entry point for halting the countdown; UpdateOniwaban also uses it when the
            // time reaches zero.
            restTimeText.StopRestTime();
        }

        /// <summary>
        /// 完了ボタン制御
        /// </summary>
        void OnCompClick()
        {
            // Example: after CompOniwaban the button is Comp, so a click sends the complete
            // request; during Play it is Change and raises onClickCompEvent; otherwise it is
            // Select and raises the operation event.
            if (eButtonType == ButtonType.Comp)
            {
                //完了ボタンを押してもらったので、おしごと完了
                CallRequest();
            }
            else if (eButtonType == ButtonType.Change)
            {
                if ( onClickCompEvent == null )
                    return;

                //時間を減らすボタンを押したのですぐに完了演出
                onClickCompEvent();
            }
            else
            {
                if ( onClickOperationEvent == null )
                    return;

                //選択画面
                onClickOperationEvent(eFieldType , buildingData);         
            }
        }

        /// <summary>
        /// おにわん時間カウント終了
        /// </summary>
        void endCount()
        {
            // Timer callback handed to restTimeText.Setup; it always moves the panel to Comp,
            // while the modal below depends on isUpdateWindow.
            CompOniwaban();

            //時間終了で完了演出を出していない場合だけ
            if ( isUpdateWindow == false )
            {
                var isShowWindow = true;
                var view = SingletonComponent<ViewService>.Instance.GetView<FacilityImmediateExecutionPopUp>();
                //時間短縮の最中だった場合はクローズ
                if ( view != null )
                {
                    // An open time-shortening popup is closed, and the modal then takes its place.
                    SingletonComponent<ViewService>.Instance.RemoveView(view);
                }
                else if ( viewCount < SceneManager.sceneCount )
                {
                    //シーン切り替え中かどうか
                    isShowWindow = false;
                }


                // Example: Awake saw 1 scene, 2 are loaded now, and no shortening popup is open,
                // so no modal is shown and isUpdateWindow stays false.
                if ( isShowWindow == true )
                {
                    // Confirming the modal calls OnTimeOverUpdateConfirmClick with fresh building
                    // JSON.
                    FacilityTimeOverUpdatePopUp.Context context = new FacilityTimeOverUpdatePopUp.Context();
                    context.onClickConfirmEvent += OnTimeOverUpdateConfirmClick;
                    context.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Building;
                    context.building = buildingData;          
                    SingletonComponent<ViewService>.Instance.AddModalView(context);

                    isUpdateWindow = true;
                }
            }
        }

        /// <summary>
        /// おにわん画面表示
        /// </summary>
        void OnOniwabanButtonClick()
        {
            if ( onClickOperationEvent == null )
                return;

            //選択画面
            onClickOperationEvent(eFieldType , buildingData);           
        }

        void OnLoveUpCloseClick()
        {

        }

        void OnTalkCloseClick()
        {
            //音楽を再生
            SingletonComponent<SoundService>.Instance.Play( BgmKeys.MainTheme );
        }

        void OnApplicationPause( bool isPause )
        {
            // Only a resume (isPause false) is handled; going into the background does nothing.
            if ( isPause == true )
                return;
        
            //チュートリアル中は処理しない
            if ( SingletonComponent<TutorialService>.Instance.already == true )
                return;

            // Only an assignment that is still counting down needs a refresh; panels in Non or
            // Comp are left alone.
            if ( eFieldType != FieldType.Play )
                return;

            //指名画面が開いている場合は、データを降ろした時点で処理してもらう
            ViewBase view = SingletonComponent<ViewService>.Instance.GetView<FacilityAssignWindow>();
            ViewBase garden = SingletonComponent<ViewService>.Instance.GetView<GardenWindow>();
            ViewBase eventSmithyDevisePopUp = SingletonComponent<ViewService>.Instance.GetView<SmithyDevisePopUp>();
            ViewBase eventSmithyEnhancePopUp = SingletonComponent<ViewService>.Instance.GetView<SmithyEngraveDevisePopUp>();
            // When the assignment window, the garden window or either smithy popup is open, those
            // screens handle the refreshed data themselves.
            if ( view != null || garden != null || eventSmithyDevisePopUp != null || eventSmithyEnhancePopUp != null )
            {
                return;
            }

            //何かを押している場合はResumeスルーさせておいて後でやる
            ViewBase immediateView = SingletonComponent<ViewService>.Instance.GetView<FacilityImmediateExecutionPopUp>();
            if ( immediateView != null )
            {
                SingletonComponent<ViewService>.Instance.RemoveView(immediateView);
            }

            // This path opens the modal without checking isUpdateWindow, then sets the flag, which
            // keeps endCount from opening a second one.
            FacilityTimeOverUpdatePopUp.Context context = new FacilityTimeOverUpdatePopUp.Context();
            context.onClickConfirmEvent += OnTimeOverUpdateConfirmClick;
            context.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Building;
            context.building = buildingData;          
            SingletonComponent<ViewService>.Instance.AddModalView(context);

            isUpdateWindow = true;
        }

        /// <summary>
        /// 時間短縮
        /// </summary>
        void OnTimeOverUpdateConfirmClick(JsonObject json)
        {
            // Clearing the flag first lets a later timer expiry show the modal again; the new data
            // then runs through UpdateOniwaban rather than Setup, so the current FieldType decides
            // what changes.
            isUpdateWindow = false;

            buildingData = new Quavibex.Models.FacilityBuilding( json.dictionary );
            UpdateOniwaban(buildingData);
        }
    }
}
