/*
 * Shows a FacilityBuilding's assigned cards in four FacilityCharaData slots and handles its remove
 * and change buttons. Setup locks every slot when assignCards is null; otherwise slots below
 * current.assignCapacity show the card at that position or an empty slot, and the rest are locked.
 * The remove button starts a coroutine that sends UnassignAll for the building, rebuilds info from
 * the response, refreshes the slots and raises onClickRemoveEvent. The change button and a click
 * on any slot both raise onClickChangeEvent.
 */
using Quavibex.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Quavibex
{
    public class FacilityCommonAssignField : MonoBehaviour
    {
        #region define

        [SerializeField]
        FacilityCharaData assignChara1;

        [SerializeField]
        FacilityCharaData assignChara2;

        [SerializeField]
        FacilityCharaData assignChara3;

        [SerializeField]
        FacilityCharaData assignChara4;

        [SerializeField]
        Button removeButton;

        [SerializeField]
        Button changeButton;

        FacilityBuilding info;

        FacilityCharaData[] assignCharas;

        IDisposable removeSubscription;

        #endregion define

        #region properties

        #endregion properties

        #region functions

        public event Action onClickChangeEvent;
        public event Action<FacilityBuilding> onClickRemoveEvent;

        private void Awake()
        {

            // The array lets Setup address the slots by position; each slot's click is routed to
            // OnAssignButtonClick here, once.
            assignCharas = new FacilityCharaData[] { assignChara1, assignChara2, assignChara3, assignChara4 };
            for( int i = 0; i < assignCharas.Length; i++ )
            {
                assignCharas[i].onClickButtonEvent += OnAssignButtonClick;
            }

            // The change button is subscribed once here, while the remove button is re-subscribed
            // in Setup.
            changeButton.OnClickAsObservable().Subscribe( _ => this.OnChangeClick() );
        }

        public void Setup()
        {
            // Re-renders the stored info, for example after AnalysisJson has replaced it.
            Setup( info ); 
        }

        public void Setup(FacilityBuilding info)
        {
            this.info = info;

            // A null info returns without touching the slots, and so does a null info.assign, so
            // the previous display stays.
            if ( this.info == null )
            {
                return;
            }

            if (this.info.assign != null)
            {
                //カード配置が解放されていないか
                if (this.info.assign.assignCards == null)
                {
                    removeButton.interactable = false;

                    foreach (FacilityCharaData _facilityChara in assignCharas)
                    {
                        _facilityChara.Setup(null, true);
                    }
                }
                else
                {
                    
                    //アサインカードがないとき
                    if (this.info.assign.assignCards.Count <= 0)
                    {
                        removeButton.interactable = false;
                    }
                    else
                    {
                        removeButton.interactable = true;
                        // The previous subscription is disposed first so repeated Setup calls keep
                        // only one handler; otherwise one click would send UnassignAll several
                        // times. With no assigned cards the button is disabled, but an earlier
                        // subscription is kept.
                        if (removeSubscription != null) removeSubscription.Dispose();
                        removeSubscription = removeButton.OnClickAsObservable().Subscribe(_ => this.OnRemoveClick());
                    }

                    for (int i = 0; i < assignCharas.Length; i++)
                    {
                        // For example, capacity 2 with one assigned card gives slot 0 that card,
                        // slot 1 empty, and slots 2 and 3 locked.
                        if (i < this.info.current.assignCapacity)
                        {
                            Card card = i < this.info.assign.assignCards.Count ? this.info.assign.assignCards[i] : null;
                            assignCharas[i].Setup(card, false);
                        }
                        else
                        {
                            assignCharas[i].Setup(null, true);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Waits for the UnassignAll response for info.buildingId; a null result leaves info and
        /// the display unchanged.
        /// </summary>
        private System.Collections.IEnumerator CallRequest()
        {

            RpcService _rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response _response = _rpc.ObtainResponse();

            yield return _rpc.CallWait( Commands.Facility.UnassignAll( info.buildingId ), _response );

            if ( _response.result != null )
            {
                this.AnalysisJson( _response.result );
            }
        }

        private void AnalysisJson(JsonObject jsonObj)
        {
            // info is replaced even when no remove listener is attached; in that case the slots
            // are not refreshed and no event is raised.
            info = new FacilityBuilding( jsonObj.dictionary );

            if( onClickRemoveEvent == null )
            {
                return;
            }

            Setup();

            onClickRemoveEvent( info );
        }

        #endregion functions

        #region private methods

        private void OnRemoveClick()
        {
            // Runs the request as a coroutine on this component, so it needs the component's
            // GameObject to be active.
            StartCoroutine( CallRequest() );
        }

        private void OnChangeClick()
        {
            if( onClickChangeEvent == null )
            {
                return;
            }

            onClickChangeEvent();
        }

        private void OnAssignButtonClick()
        {

            // The click is dropped when no change listener is attached.
            if( onClickChangeEvent == null )
            {
                return;
            }

            onClickChangeEvent();
        }
        #endregion private methods

    }

}
