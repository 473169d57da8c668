/*
 * Confirmation pop-up for ending a facility's guard assignment. OnViewDidLoad reads the caller's
 * Context, keeps its building data and subscribes the two buttons. Stop sends a StopGuard RPC for
 * that building. The reply is parsed into a new FacilityBuilding, the pop-up removes itself, and
 * the new data goes to the stop callback. Cancel removes the pop-up and calls the cancel callback.
 * Either callback may be left null.
 */
using System.Collections;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityOniwabanStopPopUp : ViewBase
    {
        #region delegate and enum
        #endregion

        #region field attribute
        [SerializeField]
        Button stopButton;
        [SerializeField]
        Button cancelButton;
        #endregion

        #region field
        // 非シリアライズ
        FacilityBuilding info;
        Context context;

        public class Context : ViewContext
        {
            public onClickStopEvent onClickStopEvent;
            public onClickCancelEvent onClickCancelEvent;
            public FacilityBuilding data;
        }

        #endregion



        public delegate void onClickStopEvent(FacilityBuilding data);
        public delegate void onClickCancelEvent();



        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();

            // info starts as the caller's data and is replaced by the server's copy in
            // AnalysisJson; that copy is what the stop callback receives.
            this.info = context.data;

            this.stopButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnStopClick();
            });
            this.cancelButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCancelClick();
            });
            yield break;
        }

        void CallRequest()
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(Quavibex.Commands.Facility.StopGuard(this.info.buildingId), CallBack);
        }
        void CallBack(JsonObject json)
        {
            AnalysisJson(json);
        }
        void AnalysisJson(JsonObject jsonObj)
        {
            this.info = new FacilityBuilding(jsonObj.dictionary);

            // The view is removed before the callback runs, so the caller handles the updated
            // building with the pop-up already gone.
            this.RemoveSelf();

            if (this.context.onClickStopEvent != null)
            {
                this.context.onClickStopEvent(this.info);
            }
        }

        void OnStopClick()
        {
            this.CallRequest();
        }
        void OnCancelClick()
        {
            this.RemoveSelf();

            if (this.context.onClickCancelEvent != null)
            {
                this.context.onClickCancelEvent();
            }
        }
    }
}
