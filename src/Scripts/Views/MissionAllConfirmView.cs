/*
 * Confirms collection of rewards for the mission ids in its Context. On submit it sends
 * Mission.Confirm through RpcService and uses the returned list to pick the next modal. Missions
 * with a non-zero missionId and itemLimit false count as received: if there are any,
 * MissionReceivingAllView gets both lists; if there are only unreceived ones,
 * MissionUnreceivingAllView gets those. The Context's refreshCallback is passed along unchanged,
 * and the view removes itself after the reply. Closing instead removes the view and calls
 * onCloseCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Commands;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionAllConfirmView : ViewBase
    {
        /// <summary>報酬受取ボタン</summary>
        [SerializeField]
        private Button submitButton;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button cancelButton;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();

            this.submitButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClickAllConfirm();
            });

            this.cancelButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClickCloseButton();
            });

            yield break;
        }

        /// <summary>
        /// 報酬受取RPC処理
        /// </summary>
        /// <param name="result">RPC情報</param>
        private void OnRpcMissionConfirm(JsonObject result)
        {
            var resultMissionList = new List<Models.Mission>();

            // Each element of the collection must be a JsonDictionary; the cast throws otherwise.
            JsonCollection missions = result.collection;

            for (int count = 0; count < missions.Count; count++)
            {
                Models.Mission mission = new Models.Mission((JsonDictionary)missions[count]);
                resultMissionList.Add(mission);
            }

            // 取得/未取得に仕分け
            var getConfirmList = new List<Models.Mission>();
            var noGetConfirmList = new List<Models.Mission>();
            for (int i = 0; i < resultMissionList.Count; i++)
            {
                // A missionId of 0 or itemLimit true puts the entry in the unreceived list.
                if (0 != resultMissionList[i].missionId && false == resultMissionList[i].itemLimit)
                {
                    getConfirmList.Add(resultMissionList[i]);
                }
                else
                {
                    noGetConfirmList.Add(resultMissionList[i]);
                }
            }

            // Example: three results with one received and two blocked open the receiving view
            // with a 1-item and a 2-item list; zero received and two blocked open the unreceiving
            // view.
            if (0 < getConfirmList.Count)
            {
                var nextData = new MissionReceivingAllView.Context()
                {
                    getConfirmList = getConfirmList,
                    noGetConfirmList = noGetConfirmList,
                    refreshCallback = this.context.refreshCallback,
                };

                SingletonComponent<ViewService>.Instance.AddModalView(nextData);
            }
            else if (0 < noGetConfirmList.Count)
            {
                var nextData = new MissionUnreceivingAllView.Context()
                {
                    noGetConfirmList = noGetConfirmList,
                    refreshCallback = this.context.refreshCallback
                };

                SingletonComponent<ViewService>.Instance.AddModalView(nextData);
            }

            // Runs on every reply, so an empty result closes the view without opening anything or
            // calling refreshCallback.
            this.RemoveSelf();
        }

        #region Event Handler

        /// <summary>
        /// 報酬受取ボタン押下
        /// </summary>
        private void OnClickAllConfirm()
        {
            var rpc = SingletonComponent<RpcService>.Instance;

            // The view stays open until the RPC callback runs OnRpcMissionConfirm.
            rpc.Call(Mission.Confirm(this.context.missionIds), result =>
            {
                OnRpcMissionConfirm(result);
            });
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        private void OnClickCloseButton()
        {
            this.RemoveSelf();
            // onCloseCallback must be set; it runs after RemoveSelf.
            this.context.onCloseCallback();
        }
        #endregion

        public class Context : ViewContext
        {
            /// <summary>ミッション報酬受取ミッションID一覧</summary>
            public List<Int64> missionIds;

            /// <summary>一時受取済み連絡コールバック</summary>
            public Action refreshCallback;

            /// <summary>閉じるイベント</summary>
            public Action onCloseCallback;
        }
    }
}
