/*
 * Shows one mail's reward, body and deadline from the JsonObject in its Context and removes itself
 * on the close button, with no callback. The deadline uses the same yy/MM/dd cut as the receiving
 * view, with a " : " separator after the prefix.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

#pragma warning disable 0649

namespace Quavibex
{
    public class MailUnreceivingView : ViewBase
    {
        /// <summary>取得体</summary>
        [SerializeField]
        private Text obtainment;

        /// <summary>本文</summary>
        [SerializeField]
        private Text body;

        /// <summary>期限</summary>
        [SerializeField]
        private Text limit;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// ビューのロード時に表示を初期化する。
        /// UiManagerで使用される。
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var mail = viewLoadEvent.GetContext<Context>().mail;

            this.obtainment.text = (string)mail["obtain_name"] + ' ' + (string)mail["obtain_num"];
            this.body.text = (string)mail["mail_text"];
            // expire_date must be at least ten characters long; the eight characters from index 2
            // are kept and dashes become slashes.
            this.limit.text = "受け取り期限 : " + mail["expire_date"].ToString().Substring(2, 8).Replace("-", "/") + "まで";

            // 閉じるボタンが押された時
            this.closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.RemoveSelf();
            });

            yield break;
        }

        public class Context : ViewContext
        {
            /// <summary>郵便物の情報</summary>
            public JsonObject mail;
        }
    }
}
