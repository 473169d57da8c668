/*
 * Shows a two-button popup for a quest that was not cleared and turns each button press into a
 * server request run as a coroutine. OnViewDidLoad takes the caller's Context, then wires the stop
 * button to a give-up request and the replay button to a restore request, both through
 * CallRequest. CallRequest waits for the reply and hands a non-null result to AnalysisJson.
 * AnalysisJson either closes the popup and fires the caller's close callback, or switches to a
 * battle or talk view built from the returned quest data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace Quavibex
{
    public class NotClearInformationPopUp : ViewBase
    {
    #region Delegate

        public delegate void OnCloseEvent();
        
    #endregion

    #region InnerClass

        public class Context : ViewContext
        {
            /// <summary>
            /// Invoked after the popup removes itself on a successful give-up; it may be left null,
            /// which AnalysisJson checks before calling it.
            /// </summary>
            public OnCloseEvent onCloseEvent;
        }

        private enum eRequestType
        {
            GiveUp,
            Replay,
        }
    #endregion

    #region Field

        [SerializeField]
        Button replayButton;

        [SerializeField]
        Button stopButton;

        private Context context;

    #endregion

    #region Method

        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            // The context must be stored before the buttons are wired, because AnalysisJson later
            // reads onCloseEvent from it.
            this.context = viewLoadEvent.GetContext<Context>();
            this.stopButton.OnClickAsObservable().Subscribe( _ =>
            {
                this.OnStopClick();
            });
            this.replayButton.OnClickAsObservable().Subscribe( _ =>
            {
                this.OnReplayClick();
            });
            this.Setup();
            yield break;
        }

        private void Setup()
        {
        }

        /// <summary>
        /// Waits on one RPC chosen by type and forwards its result to AnalysisJson; when the
        /// reply's result is null, nothing else happens and the popup stays open.
        /// </summary>
        private IEnumerator CallRequest( eRequestType type, ArrayList param = null )
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch( type )
            {
            case eRequestType.GiveUp:
                {
                    yield return rpc.CallWait( Quavibex.Commands.Quest.GiveUp(), response );
                }
                break;
            case eRequestType.Replay:
                {
                    yield return rpc.CallWait( Quavibex.Commands.Quest.Restore(), response );
                }
                break;
            default:
                break;
            }
            if( response.result != null )
            {
                this.AnalysisJson( response.result, type );
            }
        }

        private void AnalysisJson( JsonObject jsonObj, eRequestType type )
        {

            switch( type )
            {
            case eRequestType.GiveUp:
                {
                    // The popup is removed before the callback runs, so the callback sees it
                    // already gone.
                    this.RemoveSelf();
                    if( this.context.onCloseEvent != null ){ this.context.onCloseEvent(); }
                }
                break;
            case eRequestType.Replay:
                {
                    // Both flags default to false when missing, so a reply without either key
                    // falls through to the talk view branch.
                    bool isBattle = jsonObj.dictionary.GetValue( "is_battle", false );
                    bool hasNext = jsonObj.dictionary.GetValue( "has_next", false );
                    Models.QuestShared questSharedModel = new Models.QuestShared( jsonObj );
                    if( isBattle )
                    {
                        // バトルパートモード
                        BattleView.Context context = new BattleView.Context( questSharedModel, null );
                        SingletonComponent<ViewService>.Instance.ChangeView( context );
                    }
                    else  if( hasNext )
                    {
                        // 次のシーンを事前にとっておく
                        JsonObject preNext = null;
                        // The battle scenario from the restore reply is kept and passed into the
                        // model built from the Next reply; it stays null when the key is absent.
                        if( jsonObj.dictionary.ContainsKey( "battle_scenario" ) )
                        {
                            preNext = jsonObj[ "battle_scenario" ];
                        }
                        SingletonComponent<RpcService>.Instance.Call
                        (
                            Quavibex.Commands.Quest.Next(), result =>
                            {
                                // The new model is built from the Next result but keeps Skip and
                                // SelectDeckIndex from the model made from the restore reply.
                                questSharedModel = new Models.QuestShared( result, questSharedModel.Skip, questSharedModel.SelectDeckIndex, preNext );
                                BattleView.Context context = new BattleView.Context( questSharedModel, null );
                                SingletonComponent<ViewService>.Instance.ChangeView( context );
                            }
                        );
                    }
                    else
                    {
                        // クリアモード
                        TalkView.Context context = new TalkView.Context( questSharedModel, null );;
                        SingletonComponent<ViewService>.Instance.ChangeView( context );
                    }
                }
                break;
            default:
                break;
            }
        }
    
        private void OnStopClick ()
        {
            StartCoroutine( this.CallRequest( eRequestType.GiveUp ) );
        }
        private void OnReplayClick ()
        {
            StartCoroutine( this.CallRequest( eRequestType.Replay ) );
        }
    #endregion
    }
}
