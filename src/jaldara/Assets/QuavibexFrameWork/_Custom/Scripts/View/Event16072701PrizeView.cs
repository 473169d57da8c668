/*
 * Modal that reports the outcome of a reward claim; its context supplies the claim result, the
 * reward rank and a close callback. Setup titles the window by rank, picks one message and adds a
 * MissionPrizeSet row under the grid for each received item. Closing runs the callback before
 * removing the view, and the event main page uses that callback to reload its data.
 */
using Quavibex.Commands;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 祭事報酬画面
    /// </summary>
    public class Event16072701PrizeView : ViewBase
    {
        /// <summary>
        /// Callback type for closing; the main page passes a method that fetches the event state
        /// again and rebuilds the page.
        /// </summary>
        public delegate void OnCloseWindow();

        public class Context : ViewContext
        {
            public Quavibex.Models.Event16072701GetPrize missionInfo;
            public OnCloseWindow closeWindow;
            public int prizeRank;

            public Context() { }
        }

        /// <summary>
        /// 設定で使う定数
        /// </summary>
        private static class Constants
        {
            public const string NormalMessage = "上記の報酬を受け取りました";
            public const string LimitMessage = "所持上限に達しているため受け取れませんでした";
        }

        /// <summary>
        /// タイトルテキスト
        /// </summary>
        [SerializeField]
        Text missionNameText;

        /// <summary>
        /// メッセージ
        /// </summary>
        [SerializeField]
        Text messageText;

        /// <summary>
        /// 囲いの説明
        /// </summary>
        [SerializeField]
        Text descriptionText;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        Button closeButton;

        /// <summary>
        /// 囲いの親
        /// </summary>
        [SerializeField]
        GameObject prizeGrid;

        /// <summary>
        /// 囲いの色変更用
        /// </summary>
        [SerializeField]
        GameObject achieveFrame;

        /// <summary>
        /// PrefabPath：ミッション内容のプレファブパス
        /// </summary>
        [SerializeField]
        GameObject prizeSetPrefab;


        //-----------------------

        Quavibex.Models.Event16072701GetPrize m_missionInfo;

        OnCloseWindow m_onCloseWindow;

        int m_prizeRank;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns></returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Each line casts the context with as; a context of another type yields null, and
            // these reads then throw.
            m_missionInfo = (viewLoadEvent.Context as Context).missionInfo;
            m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
            m_prizeRank = (viewLoadEvent.Context as Context).prizeRank;
            Initialized();
            yield break;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Initialized()
        {
            // 閉じるボタン
            closeButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnClickCloseButton();
            } );

            Setup();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        void Setup()
        {
            // Ranks 1, 2 and 3 select the plum, bamboo and pine titles; any other rank leaves the
            // title text unchanged.
            if (m_prizeRank == 1)
            {
                missionNameText.text = "祭事目標 達成報酬「梅」";
            }
            else if (m_prizeRank == 2)
            {
                missionNameText.text = "祭事目標 達成報酬「竹」";
            }
            else if (m_prizeRank == 3)
            {
                missionNameText.text = "祭事目標 達成報酬「松」";
            }

            // A server error message takes priority and hides the frame; otherwise itemLimit 1
            // selects the holding-limit message, and any other value selects the normal received
            // message.
            if (m_missionInfo.error != string.Empty)
            {
                messageText.text = m_missionInfo.error;
                achieveFrame.SetActive(false);
            }
            else if (m_missionInfo.itemLimit == 1)
            {
                messageText.text = Constants.LimitMessage;
            }
            else
            {
                messageText.text = Constants.NormalMessage;
            }
            foreach (var prizeInfo in m_missionInfo.prizeList)
            {
                GameObject missionObj = (GameObject)Instantiate(prizeSetPrefab);
                // Passing false keeps the row's local layout values instead of preserving its
                // world position under the grid.
                missionObj.transform.SetParent(prizeGrid.transform, false);
                // The prefab must carry a MissionPrizeSet component; rows are added for every
                // prize even when an error message is shown.
                MissionPrizeSet set = missionObj.GetComponent<MissionPrizeSet>();
                set.SetItemPrize(prizeInfo.iconId, prizeInfo.quantity);
                set.SetTextColor(Color.white);
            }
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        void OnClickCloseButton()
        {
            // The callback runs before RemoveSelf, so the caller starts its refresh while this
            // view is still present.
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow();
            }
            RemoveSelf();
        }
    }
}
