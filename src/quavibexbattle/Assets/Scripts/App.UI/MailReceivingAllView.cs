/*
 * Lists the mails the server reports as received, and closes once the mail box has refreshed. Each
 * status entry is matched to a mail by id. The complete button runs the refresh callback and waits
 * for MailBoxView's static flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public class MailReceivingAllView : ViewBase {
		
		#region Variable

		public class Context : ViewContext {
			public List<JsonObject> mails;

			public JsonCollection statusList;

			public Action refreshCallback;
		}		

		#endregion Variable

		#region ViewBase
		[SerializeField]
		private MailResult resultPrefab;
        
        [SerializeField]
        private ScrollPager scrollPager;

		[SerializeField]
		private Button completeButton;
		
		/// <summary>
		/// シーン遷移時に呼ばれるコールバック
		/// </summary>
		/// <param name="viewLoadEvent"></param>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
			var context = viewLoadEvent.GetContext<Context>();

            context.statusList.ForEach(i =>
            {
				// An item is created only when a mail with the same mail_id exists and its status
				// has received equal to 1.
				var mail = context.mails.Find(j => ((int)i["mail_id"] == (int)j["mail_id"]) && (int)i["received"] == 1);
                if (mail != null)
                {
                    var item = Instantiate<MailResult>(resultPrefab);

                    scrollPager.SetChild(item.gameObject);
                    item.transform.localScale = Vector3.one;

                    item.Setup(mail);
                }
            });

			completeButton.OnClickAsObservable().Subscribe(_ => {
				StartCoroutine(Refresh(context.refreshCallback));
			});
			yield break;
		}

		/// <summary>
		/// Polls once per frame until MailBoxView's refresh has finished, then resets the flag so
		/// the next waiter waits for a new refresh.
		/// </summary>
		private IEnumerator Refresh(Action refreshCallback) {
			refreshCallback();
			while(!MailBoxView.IsRefreshed){
				yield return null;
			}
			MailBoxView.IsRefreshed = false;
			RemoveSelf();
		}

		#endregion ViewBase		
	}
}
