/*
 * Pop-up with one confirm button that fetches data again and hands it to the caller. The window
 * type from the Context picks the request OnConfirmClick sends: pavilion rooms, all buildings, one
 * building, the expedition list or seedbeds. When the reply has a result, AnalysisJson passes the
 * raw JSON to the matching callback and removes the pop-up. Pavilion replies go to the pavilion
 * callback together with the stored room number; all others go to the general callback. With no
 * result, or no matching callback, the pop-up stays open.
 */
using System.Collections;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityTimeOverUpdatePopUp : ViewBase
    {
        #region enum
        public enum eWindowType
        {
            Pavilion,
            Facility,
            Building,
            Expedition,
            Garden
        }
        /// <summary>
        /// Maps one to one from eWindowType in OnConfirmClick.
        /// </summary>
        private enum eRequestType
        {
            GetRooms,
            GetAllBuildings,
            GetBuilding,
            GetExpeditionList,
            GetAllSeedbed
        }
        public delegate void OnClickConfirmPavilionEvent(JsonObject json, int roomNumber);
        public delegate void OnClickConfirmEvent(JsonObject json);
        #endregion

        #region field attribute
        [SerializeField]
        Button confirmButton = null;
        #endregion

        public class Context : ViewContext
        {
            public OnClickConfirmPavilionEvent onClickConfirmPavilionEvent;
            public OnClickConfirmEvent onClickConfirmEvent;
            public eWindowType windowType;
            public FacilityBuilding building;
            /// <summary>
            /// Read only when the pavilion callback is called.
            /// </summary>
            public int updateRoomNumber;
        }
        /// <summary>
        /// 自身の上乗せするビューのコンテキスト
        /// </summary>
        Context context;
        /// <summary>
        /// Both values are copied from the Context at load and fixed after that.
        /// </summary>
        eWindowType windowType;
        int roomNumber;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            windowType = context.windowType;
            roomNumber = context.updateRoomNumber;
            
            confirmButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnConfirmClick();
            });
            yield break;
        }

        /// <summary>
        /// The GetBuilding case reads context.building, so a Building window needs that field set.
        /// </summary>
        IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();
            switch (type)
            {
                case eRequestType.GetRooms:
                    var cmd1 = Commands.Facility.GetAllPavilionRooms();
                    yield return rpc.CallWait(cmd1, response);
                    break;
                case eRequestType.GetAllBuildings:
                    var cmd2 = Commands.Facility.GetAllBuildings();
                    yield return rpc.CallWait(cmd2, response);
                    break;
                case eRequestType.GetBuilding:
                    var cmd3 = Commands.Facility.GetBuilding(context.building.buildingId);
                    yield return rpc.CallWait(cmd3, response);
                    break;
                case eRequestType.GetExpeditionList:
                    var cmd4 = Commands.Expedition.GetExpeditionList();
                    yield return rpc.CallWait(cmd4, response);
                    break;
                case eRequestType.GetAllSeedbed:
                    var cmd5 = Commands.Facility.GetSeedbeds();
                    yield return rpc.CallWait(cmd5, response);
                    break;
            }
            // A null result is dropped, and the pop-up stays open for another confirm.
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.GetRooms:
                    // Removal happens only when the callback exists, so without one the pop-up
                    // stays open after the request.
                    if (context.onClickConfirmPavilionEvent != null)
                    {
                        context.onClickConfirmPavilionEvent(jsonObj, roomNumber);
                        RemoveSelf();
                    }
                    break;
                case eRequestType.GetAllBuildings:
                    if (context.onClickConfirmEvent != null)
                    {
                        context.onClickConfirmEvent(jsonObj);
                        RemoveSelf();
                    }
                    break;
                case eRequestType.GetBuilding:
                    if (context.onClickConfirmEvent != null)
                    {
                        context.onClickConfirmEvent(jsonObj);
                        RemoveSelf();
                    }
                    break;
                case eRequestType.GetExpeditionList:
                    if (context.onClickConfirmEvent != null)
                    {
                        context.onClickConfirmEvent(jsonObj);
                        RemoveSelf();
                    }
                    break;
                case eRequestType.GetAllSeedbed:
                    if (context.onClickConfirmEvent != null)
                    {
                        context.onClickConfirmEvent(jsonObj);
                        RemoveSelf();
                    }
                    break; ;
            }
        }

        /// <summary>
        /// For example, a Garden window sends GetSeedbeds, and its reply goes to
        /// onClickConfirmEvent.
        /// </summary>
        void OnConfirmClick()
        {
            switch (windowType)
            {
                case eWindowType.Pavilion:
                    StartCoroutine(CallRequest(eRequestType.GetRooms));
                    break;
                case eWindowType.Facility:
                    StartCoroutine(CallRequest(eRequestType.GetAllBuildings));
                    break;
                case eWindowType.Building:
                    StartCoroutine(CallRequest(eRequestType.GetBuilding));
                    break;
                case eWindowType.Expedition:
                    StartCoroutine(CallRequest(eRequestType.GetExpeditionList));
                    break;
                case eWindowType.Garden:
                    StartCoroutine(CallRequest(eRequestType.GetAllSeedbed));
                    break;
            }
        }
    }
}
