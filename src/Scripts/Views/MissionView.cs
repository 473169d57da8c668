/*
 * Shows missions grouped into daily, special and secret tabs. On load it marks the starting tab,
 * wires the tabs and buttons, then fetches the list by RPC. CreateMissionList builds frames for
 * the selected group and updates each tab's receivable badge and the receive-all button. Receiving
 * opens a modal whose callback fetches the whole list again, while a tab switch only rebuilds from
 * the cached list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

#pragma warning disable 0649

namespace Quavibex
{
    /// <summary>
    /// ミッション画面
    /// </summary>
    public class MissionView : ViewBase
    {
        /// <summary>ミッションのグループ (Mission.missionType の値)</summary>
        public enum eGroupType
        {
            /// <summary>
            /// Values run from 1 upward in tab order, which GetGroupType relies on.
            /// </summary>
            GroupDaily = 1,
            GroupSpecial = 2,
            GroupSecret = 3,
        }

        public delegate void OnCloseEvent();

        public class Context : ViewContext
        {
            /// <summary>最初に表示するグループ</summary>
            public eGroupType selectGroupType = eGroupType.GroupDaily;

            /// <summary>閉じるイベント</summary>
            public OnCloseEvent onCloseEvent;
        }

        /// <summary>タブボタン (デイリー、特別、秘密の順)</summary>
        [SerializeField]
        private MissionTabButton[] tabButtons;

        /// <summary>デイリー・特別ミッション1つ分のPrefab</summary>
        [SerializeField]
        private MissionFrame missionFramePrefab;

        /// <summary>秘密ミッション1つ分のPrefab</summary>
        [SerializeField]
        private MissionSecretFrame secretFramePrefab;

        /// <summary>ミッション一覧</summary>
        [SerializeField]
        private ScrollPager scrollPager;

        /// <summary>一括受取ボタン</summary>
        [SerializeField]
        private Button receiveAllButton;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        private Context context;

        /// <summary>
        /// Missions of all groups from the last fetch; tab switches filter this list and don't call
        /// the server.
        /// </summary>
        private List<Models.Mission> missionList;

        /// <summary>
        /// The group now shown; it starts from the context and changes when a tab is clicked.
        /// </summary>
        private eGroupType selectGroupType;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.selectGroupType = this.context.selectGroupType;

            for (int i = 0; i < this.tabButtons.Length; i++)
            {
                // OnClickTab treats its buttonType as this same index.
                this.tabButtons[i].Setup(i, this.GetGroupType(i) == this.selectGroupType);
                this.tabButtons[i].onClickEvent += this.OnClickTab;
            }

            this.receiveAllButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClickReceiveAll();
            });

            this.closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClickCloseButton();
            });

            // Loading waits until the missions are fetched and the first list is built.
            yield return this.LoadMissions();
        }

        /// <summary>
        /// ミッション一覧を取得して表示する
        /// </summary>
        private IEnumerator LoadMissions()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.Mission.Update(), response);

            // A new list replaces the old one, so a refresh drops missions that are no longer
            // returned.
            this.missionList = new List<Models.Mission>();
            JsonCollection missions = response.result.collection;
            for (int i = 0; i < missions.Count; i++)
            {
                this.missionList.Add(new Models.Mission((JsonDictionary)missions[i]));
            }

            this.CreateMissionList();
        }

        /// <summary>
        /// 選択中のグループのミッションを並べる
        /// </summary>
        private void CreateMissionList()
        {
            // Old frames are destroyed first, so refreshes and tab switches don't stack frames.
            this.scrollPager.AllChildDestroy();

            for (int i = 0; i < this.missionList.Count; i++)
            {
                var mission = this.missionList[i];
                if (mission.missionType != (long)this.selectGroupType)
                {
                    continue;
                }

                // Secret missions use their own frame prefab; both kinds of frame send clicks to
                // OnClickAchievement.
                if (this.selectGroupType == eGroupType.GroupSecret)
                {
                    var frame = Instantiate(this.secretFramePrefab);
                    this.scrollPager.SetChild(frame.gameObject);
                    frame.Setup(mission);
                    frame.SetEventClick(this.OnClickAchievement);
                }
                else
                {
                    var frame = Instantiate(this.missionFramePrefab);
                    this.scrollPager.SetChild(frame.gameObject);
                    frame.Setup(mission);
                    frame.SetEventClick(this.OnClickAchievement);
                }
            }
            // The pager goes back to the first page after each rebuild.
            this.scrollPager.SetForcePageOne();

            // タブごとの受取可能数
            for (int i = 0; i < this.tabButtons.Length; i++)
            {
                // Every tab's badge is recounted. For example, two attained, unconfirmed secret
                // missions show 2 on the secret tab.
                int count = this.GetReceivableIds(this.GetGroupType(i)).Count;
                this.tabButtons[i].SetActiveConfirmed(0 < count);
                this.tabButtons[i].SetConfirmedNum(count);
            }

            // Receive-all acts only on the selected group, and is disabled when that group has
            // nothing to receive.
            this.receiveAllButton.interactable = 0 < this.GetReceivableIds(this.selectGroupType).Count;
        }

        /// <summary>
        /// 達成済みで報酬未受取のミッションID一覧
        /// </summary>
        private List<long> GetReceivableIds(eGroupType groupType)
        {
            var missionIds = new List<long>();
            this.missionList.ForEach(mission =>
            {
                // Receivable means attained but not yet confirmed.
                if (mission.missionType == (long)groupType && mission.attained && !mission.confirmed)
                {
                    missionIds.Add(mission.missionId);
                }
            });
            return missionIds;
        }

        private eGroupType GetGroupType(int tabIndex)
        {
            // Tab index plus 1: index 0 gives GroupDaily (1), and index 2 gives GroupSecret (3).
            return (eGroupType)(tabIndex + (int)eGroupType.GroupDaily);
        }

        /// <summary>
        /// 再取得して表示し直す
        /// </summary>
        private void Refresh()
        {
            // Runs LoadMissions as a coroutine, so modal callbacks can trigger a full fetch and
            // rebuild.
            StartCoroutine(this.LoadMissions());
        }

        #region Event Handler

        /// <summary>
        /// タブ押下
        /// </summary>
        private void OnClickTab(bool isButton, int buttonType)
        {
            // When the flag is true, the click changes nothing.
            if (isButton)
            {
                return;
            }

            // Other tabs are switched off here; this method does not set the clicked tab's own
            // state.
            for (int i = 0; i < this.tabButtons.Length; i++)
            {
                if (i != buttonType)
                {
                    this.tabButtons[i].SetState(false);
                }
            }

            this.selectGroupType = this.GetGroupType(buttonType);
            this.CreateMissionList();
        }

        /// <summary>
        /// 達成アイコン押下 (1つ受取)
        /// </summary>
        private void OnClickAchievement(Models.Mission mission)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            // Confirms only this mission. The first entry of the result fills the prize modal, and
            // closing that modal fetches the list again.
            rpc.Call(Commands.Mission.Confirm(new List<long> { mission.missionId }), result =>
            {
                var context = new MissionPrizeView.Context();
                context.missionInfo = new Models.Mission((JsonDictionary)result.collection[0]);
                context.closeWindow = this.Refresh;
                SingletonComponent<ViewService>.Instance.AddModalView(context);
            });
        }

        /// <summary>
        /// 一括受取ボタン押下
        /// </summary>
        private void OnClickReceiveAll()
        {
            var context = new MissionAllConfirmView.Context();
            // The IDs are taken now from the cached list, limited to the selected group.
            context.missionIds = this.GetReceivableIds(this.selectGroupType);
            context.refreshCallback = this.Refresh;
            // 受け取らずに閉じたときは一覧はそのまま
            context.onCloseCallback = () => { };
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        private void OnClickCloseButton()
        {
            // The caller's close event runs before the view removes itself.
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
            this.RemoveSelf();
        }

        #endregion
    }
}
