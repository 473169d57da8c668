/*
 * Lists the mails whose receive status is 0, one MailResult row each, placed in a ScrollPager. On
 * close it either hands the same data on to MailReceivingAllView, when at least one status shows
 * received, or just closes. The order of statusList decides the row order, and mails is only
 * searched for the matching mail_id.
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
    public class MailUnreceivingAllView : ViewBase
    {
        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>受取リスト枠のprefab</summary>
        [SerializeField]
        private MailResult resultPrefab;

        /// <summary>スクロールページャー</summary>
        [SerializeField]
        private ScrollPager scrollPager;

        private static List<JsonObject> mails;

        private static JsonCollection statusList;

        /// <summary>
        /// ビューのロード時に表示を初期化する。
        /// UiManagerで使用される。
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();

            context.statusList.ForEach(i =>
            {
                // Matches by mail_id and keeps the mail only when this status entry has received
                // == 0; a status with no matching mail, or one already received, adds no row. If
                // several mails share an id, Find returns the first.
                var mail = context.mails.Find(j => (int)i["mail_id"] == (int)j["mail_id"] && (int)i["received"] == 0);

                if (mail != null)
                {
                    var resultFrame = Instantiate(this.resultPrefab);

                    this.scrollPager.SetChild(resultFrame.gameObject);

                    resultFrame.transform.localScale = Vector3.one;

                    // Texts are filled after the row is parented and scaled.
                    resultFrame.Setup(mail);
                }
            });

            // 閉じるボタンが押された時
            this.closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                StartCoroutine(this.OnClickCloseButton(context.mails, context.statusList, context.refreshCallback));
            });

            yield break;
        }

        /// <summary>
        /// 閉じるボタンが押された時の処理
        /// </summary>
        private IEnumerator OnClickCloseButton(List<JsonObject> mails, JsonCollection statusList, Action callback)
        {
            // Looks for any status with received == 1; the result is a status entry, not a count,
            // and null means nothing was received.
            var successNum = statusList.Find(i => (int)i["received"] == 1);

            if (successNum != null)
            {
                var sendData = new MailReceivingAllView.Context()
                {
                    mails = mails,
                    statusList = statusList,
                    refreshCallback = callback,
                };

                // The received view is opened as a modal before this view removes itself.
                SingletonComponent<ViewService>.Instance.AddModalView(sendData);
            }

            this.RemoveSelf();
            yield break;
        }

        public class Context : ViewContext
        {
            public List<JsonObject> mails;

            public JsonCollection statusList;

            public Action refreshCallback;
        }
    }
}
