/*
 * Once shown, waits 0.5 seconds on a coroutine and then calls Engine.Restart(false); the empty
 * Context is what MaintenanceView passes to ChangeView to reach this view.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex
{
    /// <summary>メンテナンス終了画面</summary>
    public sealed class MaintenanceEndView : ViewBase
    {
        public class Context : ViewContext
        {
        }

        /// <summary>
        /// ビューが切り替えられ、表示された時に呼ばれる
        /// </summary>
        public override void OnViewDidChange()
        {
            this.StartCoroutine(this.ChangeView());
        }

        /// <summary>
        /// タイトル画面に戻る
        /// </summary>
        private IEnumerator ChangeView()
        {
            // 少し待ってから戻り画面を表示する
            yield return new WaitForSeconds(0.5f);
            // タイトル画面に戻る
            Engine.Restart(false);
        }
    }
}
