/*
 * Shows the rewards granted for one completed mission, in a view loaded with a Context that
 * carries the mission and an optional close callback. On load, the close button is wired up and
 * Setup fills in the mission name and picks the normal or limit message from itemLimit. Setup then
 * spawns one prize set under the grid for every reward amount above zero. Closing calls the
 * callback, if there is one, and then removes the view.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
namespace Quavibex
{

    /// <summary>
    /// 完了報酬獲得ビュー.
    /// </summary>
    public class MissionPrizeView : ViewBase
    {
        /// <summary> ミッション名テキスト. </summary>
        [SerializeField]
        private Text missionNameText = null;

        /// <summary> メッセージテキスト. </summary>
        [SerializeField]
        private Text messageText = null;

        /// <summary> 完了ボタン. </summary>
        [SerializeField]
        private Button closeButton = null;

        /// <summary> 受け取り報酬格納Grid. </summary>
        [SerializeField]
        private GameObject prizeGrid = null;

        /// <summary> 受け取り報酬格納セット. </summary>
        [SerializeField]
        private GameObject prizeSetPrefab = null;

        /// <summary> 画面を閉じる時に呼ばれるcallback. </summary>
        public delegate void OnCloseWindow();

        /// <summary> ミッション情報. </summary>
        private Mission m_missionInfo = null;

        /// <summary> 数が0以上の受け取り報酬格納リスト. </summary>
        private long[] m_confirmNumList = null;

        /// <summary> 画面を閉じる時に呼ばれるcallback. </summary>
        private OnCloseWindow m_onCloseWindow = null;

        /// <summary> コンテキスト. </summary>
        public class Context : ViewContext
        {
            /// <summary> ミッション. </summary>
            public Mission missionInfo = null;

            /// <summary> 画面を閉じる時に呼ばれるcallback. </summary>
            public OnCloseWindow closeWindow = null;
        }

        private static class Constants
        {
            public const string NormalMessage = "上記の報酬を受け取りました";
            public const string LimitMessage = "所持上限に達しているため受け取れませんでした";
        }

        /// <summary>
        /// ビューのロードが完了した時の処理.
        /// <para>ビューのライフサイクルの１つ.</para>
        /// </summary>
        /// <param name="viewLoadEvent">ビューのロードイベント管理.</param>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The load context must be this class's Context. Both fields are read from it before
            // Initialized runs, because Setup dereferences the mission straight away.
            m_missionInfo = (viewLoadEvent.Context as Context).missionInfo;
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
            Initialized();
            yield break;
        }

        /// <summary>
        /// 初期化する.
        /// </summary>
        private void Initialized()
        {
            // 完了ボタン
            closeButton
                .OnClickAsObservable()
                .Subscribe(_ => 
                {
                    OnClickCloseButton();
                });
            Setup();
        }

        /// <summary>
        /// ミッション情報のセットアップ.
        /// </summary>
        private void Setup()
        {
            // 表示設定
            missionNameText.text = m_missionInfo.description;
            // 報酬がアイテム上限に達しているなら
            if(m_missionInfo.itemLimit)
            {
                // When itemLimit is set, the limit message replaces the normal one, but the prize
                // sets below are still built from the same amounts.
                messageText.text = Constants.LimitMessage;
            }
            else
            {
                messageText.text = Constants.NormalMessage;
            }
            // Order matters here. Indexes 0 to 6 are passed straight to SetPrize as the reward
            // slot, while 7 and 8 are the two item quantities, shown with their own icon ids. For
            // example, money=500 with every other field 0 gives one set, built by SetPrize(4,
            // 500).
            m_confirmNumList = new long[9]
            {
                m_missionInfo.resource1,
                m_missionInfo.resource2,
                m_missionInfo.resource3,
                m_missionInfo.resource4,
                m_missionInfo.money,
                m_missionInfo.magic,
                m_missionInfo.battleCoin,
                m_missionInfo.itemQuantity1,
                m_missionInfo.itemQuantity2
            };
            for (int i = 0; i < m_confirmNumList.Length; ++i)
            {
                // Zero and negative amounts are skipped, so the grid holds only as many sets as
                // there are positive rewards. With none, the grid stays empty.
                if (0 < m_confirmNumList[i])
                {
                    GameObject set = Instantiate(prizeSetPrefab);
                    // Passing false keeps the prefab's local position and scale relative to the
                    // grid instead of its world placement, so the grid lays it out as authored.
                    set.transform.SetParent(prizeGrid.transform, false);
                    MissionPrizeSet missionPrizeSet = set.GetComponent<MissionPrizeSet>();
                    if (i == 7) missionPrizeSet.SetItemPrize(m_missionInfo.itemIconId1, m_confirmNumList[i]);
                    else if (i == 8) missionPrizeSet.SetItemPrize(m_missionInfo.itemIconId2, m_confirmNumList[i]);
                    else missionPrizeSet.SetPrize(i, m_confirmNumList[i]);
                    missionPrizeSet.SetTextColor(Color.white);
                }
            }
        }

        
        /// <summary>
        /// 完了ボタンを押す.
        /// </summary>
        private void OnClickCloseButton()
        {
            // The callback runs before the view removes itself, and a null callback is allowed.
            if(m_onCloseWindow != null) m_onCloseWindow();
            RemoveSelf();
        }
    }
}
