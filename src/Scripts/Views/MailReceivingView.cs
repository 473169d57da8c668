/*
 * Shows one mail's subject, reward, body and deadline from the JsonObject in its Context. On the
 * complete button it runs the caller's refresh callback, waits for MailBoxView.IsRefreshed, then
 * closes itself. The static IsRefreshed flag is the handshake between the two views: code outside
 * this view must set it to true once the refresh is done, and this view resets it to false
 * afterwards.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

#pragma warning disable 0649

namespace Quavibex
{
    public class MailReceivingView : ViewBase
    {
        /// <summary>件名</summary>
        [SerializeField]
        private Text subject;

        /// <summary>取得体</summary>
        [SerializeField]
        private Text obtainment;

        /// <summary>本文</summary>
        [SerializeField]
        private Text body;

        /// <summary>期限</summary>
        [SerializeField]
        private Text limit;

        /// <summary>受け取り完了ボタン</summary>
        [SerializeField]
        private Button completeButton;

        /// <summary>
        /// ビューのロード時に表示を初期化する。
        /// UiManagerで使用される。
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();

            var mail = context.mail;

            this.subject.text = (string)mail["subject"];
            // The string casts require obtain_name and obtain_num to be JSON strings; the char ' '
            // is concatenated as a single space between them.
            this.obtainment.text = ((string)mail["obtain_name"]) + ' ' + ((string)mail["obtain_num"]);
            this.body.text = (string)mail["mail_text"];
            // Keeps eight characters from index 2 and turns dashes into slashes, so a value shaped
            // yyyy-MM-dd... shows as yy/MM/dd; a string shorter than ten characters makes
            // Substring throw ArgumentOutOfRangeException.
            this.limit.text = "受け取り期限：" + mail["expire_date"].ToString().Substring(2, 8).Replace("-", "/") + "まで";

            this.completeButton.OnClickAsObservable().Subscribe(_ =>
            {
                StartCoroutine(this.Refresh(context.refreshCallback));
            });

            yield break;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private IEnumerator Refresh(Action refreshCallback)
        {
            refreshCallback();

            // Checked once per frame; the loop keeps waiting for as long as the flag stays false.
            while (!MailBoxView.IsRefreshed)
            {
                // 更新完了を待つ
                yield return null;
            }
            // Reset so that a later Refresh does not pass straight through on a leftover true.
            MailBoxView.IsRefreshed = false;

            this.RemoveSelf();
            yield break;
        }

        public class Context : ViewContext
        {
            /// <summary>郵便物の情報</summary>
            public JsonObject mail;
            /// <summary>更新処理</summary>
            public Action refreshCallback;
        }
    }
}
