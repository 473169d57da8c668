/*
 * Switches a GameObject on or off per platform through the base switcher's parameter pair.
 * SetParameter applies a stored ActiveParameter's Active flag, and GetParameter captures the
 * object's own active state into a new parameter so the current setting can be saved back.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {

    /// <summary>
    /// プラットフォームに応じたオブジェクトの表示切替を行う
    /// </summary>
    public class PlatformActivator : BasePlatformSwitcher<PlatformActivator.ActiveParameter> {

        /// <summary>
        /// プラットフォーム設定
        /// </summary>
        [Serializable]
        public class ActiveParameter : SwitchParameter {
            /// <summary>
            /// 表示/非表示
            /// </summary>
            public bool Active = true;
        }

        /// <summary>
        /// このコンポーネントにプラットフォーム設定を適用する
        /// </summary>
        /// <param name="param"></param>
        public override void SetParameter(ActiveParameter param) {
            this.gameObject.SetActive (param.Active);
        }

        /// <summary>
        /// このコンポーネントにプラットフォーム設定を適用する
        /// </summary>
        /// <param name="param"></param>
        public void SetParameter(bool isActive)
        {
            // This bool overload applies a state directly without building an ActiveParameter and
            // is not an override of the base class.
            this.gameObject.SetActive (isActive);
        }

        /// <summary>
        /// このコンポーネントの現在値を取得する
        /// </summary>
        /// <returns></returns>
        public override ActiveParameter GetParameter() {
            ActiveParameter p = new ActiveParameter();
            // activeSelf is used, so an inactive parent does not make the captured value false.
            p.Active = this.gameObject.activeSelf;
            return p;
        }
    }
}
