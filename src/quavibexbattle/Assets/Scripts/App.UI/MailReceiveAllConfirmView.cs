/*
 * Asks for confirmation and then receives the mails shown on the current page in one request. The
 * context's mail list, page number and refresh callback are copied on load. On submit, the ids on
 * that page are sent in one open request, and the result decides which popup follows. The refresh
 * callback is passed on to that popup, and this view removes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class MailReceiveAllConfirmView : ViewBase
	{
        /// <summary>
        /// The page size that maps a page number to list indices.
        /// </summary>
        private const int MailCountPerPage = 4;

        [SerializeField]
        private Button submitButton;

        [SerializeField]
        private Button cancelButton;

        public class Context : ViewContext 
        {
            public List<JsonObject> mails;

            public int pageNum;

            public Action refreshCallback;
        }

        private List<JsonObject> mails;

        private int pageNum;

        private Action refreshCallback;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            mails = viewLoadEvent.GetContext<Context>().mails;
            pageNum = viewLoadEvent.GetContext<Context>().pageNum;
            refreshCallback = viewLoadEvent.GetContext<Context>().refreshCallback;

            submitButton.OnClickAsObservable().Subscribe(_ =>
            {
                StartCoroutine(ReceiveAll());
            });

			cancelButton.OnClickAsObservable().Subscribe(_ =>
            {
                RemoveSelf();
            });

            yield break;
        }

        /// <summary>
        /// 現在表示しているページの配布物を受け取る
        /// </summary>
		private IEnumerator ReceiveAll()
        {
            var mailIds = new List<int>();

			// Page 2 covers indices 4 to 7; with 6 mails the break stops after indices 4 and 5.
			for (int i = (pageNum - 1) * MailCountPerPage; 
				i < pageNum * MailCountPerPage; 
				++i)
            {
                if ((mails.Count - 1) < i)
                {
                    break;
                }
                // mail_id is read as a string and parsed, so it must hold an integer.
                mailIds.Add(int.Parse((string)mails[i]["mail_id"]));
            }

            // 配布物受け取り処理
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			yield return rpc.CallWait(Quavibex.Commands.MailBox.Open(mailIds), response);
			if(response.result.IsPrimitive){
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "配布物の受け取りに失敗しました。");
				yield break;
			}
            var result = response.result;

			// The counts are compared as text. Equal counts open the receiving-all view, otherwise
			// the unreceiving-all view opens. Both get the full mail list and the status list.
			if(result["opened_count"].ToString() == result["received_count"].ToString()) {
				// 受け取り完了ポップアップを表示
				var context = new MailReceivingAllView.Context();
				context.mails = mails;
				context.statusList = response.result["status_list"].collection;
				context.refreshCallback = refreshCallback;
				SingletonComponent<ViewService>.Instance.AddModalView(context);
			} else {
				// 受け取り済みポップアップを表示
				var context = new MailUnreceivingAllView.Context();
				context.mails = mails;
				context.statusList = response.result["status_list"].collection;
				context.refreshCallback = refreshCallback;
				SingletonComponent<ViewService>.Instance.AddModalView(context);
			}
			// The follow-up popup is queued before this view removes itself.
			this.RemoveSelf();
		}

	}
}
