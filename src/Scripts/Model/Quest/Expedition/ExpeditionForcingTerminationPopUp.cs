/*
 * A popup that confirms ending an expedition early. On load it reads the status, the
 * `QuestExpedition` and the callbacks from its `Context`, wires the skip and close buttons, and
 * shows the expedition name. Skip runs a `ForceReturn` RPC for `status.expeditionId` as a
 * coroutine. On a non-null result it updates the status list, passes the updated status to
 * `LocalNotificationExpeditions`, closes itself, and hands the `QuestExpedition` to
 * `onClickSkipEvent`. Close removes the popup and fires `onClickCloseEvent`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
public class ExpeditionForcingTerminationPopUp : ViewBase
{
    [SerializeField]
    private Button                              skipButton                           = null;
    [SerializeField]
    private Button                              closeButton                          = null;
    [SerializeField]
    private Text                                areaText                             = null;

    private QuestExpedition.Status              status;
    private QuestExpedition                     questExpedition;
    private Context                             context;

    /// <summary>
    /// Filled in by whoever opens the popup. Both callbacks may be null; they are checked before
    /// being called.
    /// </summary>
    public class Context : ViewContext
    {
        public OnClickSkipEvent                     onClickSkipEvent = null;
        public OnClickCloseEvent                    onClickCloseEvent = null;
        public QuestExpedition.Status               status;
        public QuestExpedition                      questExpedition;
    }

    public delegate void OnClickSkipEvent(Quavibex.Models.QuestExpedition status);

    public delegate void OnClickCloseEvent();

    private enum eRequestType
    {
        Return
    }

    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
        context = viewLoadEvent.GetContext<Context>();
        status = context.status;
        questExpedition = context.questExpedition;

        skipButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnSkipClick();
            });
        closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCloseClick();
            });

        Setup();

        yield break;
    }

    private void Setup()
    {
        areaText.text = status.expeditionName;
    }

    /// <summary>
    /// Waits on the RPC, then parses the response. Only `Return` issues a call; other types just
    /// reach the result check.
    /// </summary>
    private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
    {
        var rpc = SingletonComponent<RpcService>.Instance;
        var res = rpc.ObtainResponse();
        switch (type)
        {
            case eRequestType.Return:
                // `expeditionId` is a string parsed to long; a non-numeric id throws before the
                // call is made.
                yield return rpc.CallWait(Expedition.ForceReturn(long.Parse(status.expeditionId)), res);
                break;
            default:
                break;
        }
        // With no result, nothing further happens and the popup stays open.
        if (res.result != null)
        {
            AnalysisJson(res.result, type);
        }
    }

    private void AnalysisJson(JsonObject jsonObj, eRequestType type)
    {
        switch (type)
        {
            case eRequestType.Return:
                // The status list is updated first, so the notification call and the skip callback
                // both see the post-return state.
                questExpedition.UpdateStatusList(jsonObj.collection);

                {
                    QuestExpedition.LocalNotificationExpeditions(questExpedition.status);
                }
                // The popup is removed before the callback runs, so the callback works with the
                // popup already closed.
                RemoveSelf();
                if (context.onClickSkipEvent != null)
                {
                    context.onClickSkipEvent(questExpedition);
                }
                break;
            default:
                break;
        }
    }

    private void OnSkipClick()
    {
        // The RPC runs as a coroutine on this view.
        StartCoroutine(CallRequest(eRequestType.Return));
    }

    private void OnCloseClick()
    {
        RemoveSelf();
        if (context.onClickCloseEvent != null)
        {
            context.onClickCloseEvent();
        }
    }

}
}
