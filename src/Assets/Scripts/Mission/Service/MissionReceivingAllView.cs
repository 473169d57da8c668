/*
 * Lists the missions whose rewards were received, one MissionAllConfirmSet per entry in
 * getConfirmList, inside a scroll pager. When closed, it hands off to MissionUnreceivingAllView if
 * noGetConfirmList has entries, passing the same refresh callback along. Otherwise it runs the
 * refresh itself. Either way this view then removes itself, so the refresh happens once, at the
 * end of the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
namespace Quavibex
{

    /// <summary>
    /// ミッション一つ受取 完了表示ビュー
    /// </summary>
    public class MissionReceivingAllView : ViewBase
    {
        /// <summary> 表示ボタン. </summary>
        [SerializeField]
        private Button closeButton = null;

        /// <summary> 表示セット格納Prefab. </summary>
        [SerializeField]
        private MissionAllConfirmSet resultPrefab = null;

        /// <summary> スクロール. </summary>
        [SerializeField]
        private ScrollPager scrollPager = null;
        /// <summary> コンテキスト. </summary>
        public class Context : ViewContext
        {
            /// <summary> 取得できたミッションリスト. </summary>
            public List<Mission> getConfirmList = null;

            /// <summary> 取得できなかったミッションリスト. </summary>
            public List<Mission> noGetConfirmList = null;

            /// <summary> リフレッシュ. </summary>
            public System.Action refreshCallback = null;
        }

        /// <summary> コンテキスト. </summary>
        private Context context = null;

        /// <summary>
        /// ビューのロードが完了した時の処理.
        /// <para>ビューのライフサイクルの１つ.</para>
        /// </summary>
        /// <param name="viewLoadEvent">ビューのロードイベント管理.</param>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Both lists must be set in the context, because the loop and the close handler read
            // their Count without a null check.
            context = viewLoadEvent.GetContext<Context>();

            // 確定ボタン
            closeButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                OnClickClose();
            });

            // 表示セットリスト
            CreateConfirmList();
            yield break;
        }

        /// <summary>
        /// 表示セット格納Prefabに値を渡す.
        /// </summary>
        private void CreateConfirmList()
        {
            for (int i = 0; i < context.getConfirmList.Count; ++i)
            {
                // Each set is filled from its mission before it is handed to the pager as a child.
                MissionAllConfirmSet obj = Instantiate(resultPrefab);
                obj.Setup(context.getConfirmList[i]);
                scrollPager.SetChild(obj.gameObject);
            }
        }

        /// <summary> 閉じるボタンを押す. </summary>
        private void OnClickClose()
        {
            // If any mission could not be received, the follow-up modal shows those missions and
            // takes over the refresh, so refresh is not called here. For example, 3 received and 1
            // not opens the modal with that 1 mission.
            if(0 < context.noGetConfirmList.Count)
            {
                MissionUnreceivingAllView.Context _context = new MissionUnreceivingAllView.Context();
                _context.noGetConfirmList = context.noGetConfirmList;
                _context.refreshCallback = context.refreshCallback;
                SingletonComponent<ViewService>.Instance
                    .AddModalView(_context);
            }
            else
            {
                // With nothing left to show, refresh runs now. It has no null check, so the
                // context must supply it.
                context.refreshCallback();
            }
            // Removal comes last in both branches, after the modal has been added or the refresh
            // has run.
            RemoveSelf();
        }
    }
}
