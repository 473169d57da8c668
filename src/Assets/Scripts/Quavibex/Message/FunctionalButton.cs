/*
 * Extends Button so that every Graphic below it fades to DisabledColor when the button is disabled
 * and back to white in any other state. This includes inactive children but not the button's own
 * Graphic. The fade runs before the base class performs its usual transition.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Quavibex
{
/// <summary>
/// ボタン制御及びボタンの子オブジェクトの透過制御を行います。
/// 子オブジェクトで飛来するイベントの処理も行います。
/// </summary>
/// <description>使い方（予定）
///   1.子を作成
///     Prefabはないので、Game object > UI > から生成してください
///     raycast targetはOffにしてください
///   2.このスクリプトを生成
///   3.このスクリプトを子に登録
///   4.childSettingのカラーを調整
/// </description>
    public class FunctionalButton : Button
    {
        [SerializeField]
        protected ChildSetting childSetting = new ChildSetting();

        [System.Serializable]
        public sealed class ChildSetting
        {
            /// <summary>
            /// Seconds passed to CrossFadeColor. The default of 0 switches colors at once.
            /// </summary>
            [SerializeField]
            public float FadeDuration;
            [SerializeField]
            public Color DisabledColor = new Color(1f, 1f, 1f, 0.5f);
        }

        /// <summary>
        /// 子オブジェクトの表示を変更するメソッド。
        /// 他はButton基底クラスのソースと同期しています。
        /// </summary>
        /// <param name="state">ボタンの状態</param>
        /// <param name="instant">即時反映(idle Animationと仕様変更)</param>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            // An inactive button skips both the child fade and the base transition.
            if (!gameObject.activeInHierarchy) return;

            Color targetColor = Color.white;

            switch (state)
            {
                case SelectionState.Disabled:
                    targetColor = childSetting.DisabledColor;
                    break;
            }

            var children = GetComponentsInChildren<Graphic>(true).Where(graphic => graphic.gameObject != gameObject);

            foreach (var child in children)
            {
                // Alpha is faded too and time scale is ignored, so the default DisabledColor
                // halves child opacity even while the game is paused.
                child.CrossFadeColor(targetColor, childSetting.FadeDuration, true, true);
            }
            base.DoStateTransition(state, instant);
        }

    }
}
