/*
 * Lists mail items in two tabs, unreceived and received. Loading sends the update and subject
 * requests in turn, then splits the result by its "opened" value and shows the unreceived tab
 * first. The tab buttons rebuild the pager from the matching list. The receive-all button opens a
 * confirmation view with the current page number and Refresh as its callback. Refresh reloads both
 * lists, sets the static IsRefreshed flag and sends OnUpdateByMailBox to every view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public class MailBoxView : ViewBase {
		/// <summary>
		/// Static, so it is shared by every instance; _Refresh sets it and MailReceivingAllView
		/// polls it and resets it.
		/// </summary>
		public static bool IsRefreshed = false;

		// 未受け取りと受け取り済みのfindのためにメンバ変数として持つ
		private List<JsonObject> unreceivedMails;
		/// <summary>
		/// Holds mails whose "opened" value is nonzero.
		/// </summary>
		private List<JsonObject> receivedMails;
        
        private Context context;

		public class Context : ViewContext {
			public OnCloseEvent onCloseEvent;
		}

		public delegate void OnCloseEvent();

		#region InspectorVariable

		[SerializeField]
		private Button unreceivedButton;

		[SerializeField]
		private Button receivedButton;

		[SerializeField]
		private Button receiveAllButton;

		[SerializeField]
		private Button closeButton;

		// inspector設定
		[SerializeField]
		private Mail mailPrefab;

		[SerializeField]
		private Text notice;

		[SerializeField]
		private ScrollPager scrollPager;

		[SerializeField]
		private Text pageNum;

		#endregion InspectorVariable

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
			context = viewLoadEvent.GetContext<Context>();

			// 掲示板common/update + common/subject_list で配布物情報を取得する
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			// Both requests share one response object, so only the subject list from the second
			// call is read.
			yield return rpc.CallWait(Quavibex.Commands.MailBox.Update(), response);
			yield return rpc.CallWait(Quavibex.Commands.MailBox.GetSubjects(), response);

			// A primitive result is treated as failure; the load stops before buttons are
			// subscribed.
			if(response.result.IsPrimitive){
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "配布物一覧の取得に失敗しました。");
				yield break;
			}
			var mails = response.result.collection;

			// "opened" equal to 0 marks unreceived; any other value marks received.
			unreceivedMails = mails.FindAll(i => (int)i["opened"] == 0);
			receivedMails = mails.FindAll(i => (int)i["opened"] != 0);

			_SubscribeStream();
			_Initialize();
		}

		/// <summary>
		/// The pager jumps to page one at once, while the reload completes over later frames.
		/// </summary>
		public void Refresh() {
			StartCoroutine(_Refresh());
			scrollPager.SetForcePageOne();
		}
		private IEnumerator _Refresh(){
			// 掲示板common/update + common/subject_list で配布物情報を取得する
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			yield return rpc.CallWait(Quavibex.Commands.MailBox.Update(), response);
			yield return rpc.CallWait(Quavibex.Commands.MailBox.GetSubjects(), response);

			if(response.result.IsPrimitive){
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "配布物一覧の取得に失敗しました。");
				yield break;
			}
			var mails = (JsonCollection)response.result;

			unreceivedMails = mails.FindAll(i => (int)i["opened"] == 0);
			receivedMails = mails.FindAll(i => (int)i["opened"] != 0);

			_Initialize();
			IsRefreshed = true;

			var views = FindObjectsOfType<ViewBase>();
			// Every ViewBase in the scene gets the message; DontRequireReceiver skips views
			// without that method instead of logging an error.
			Array.ForEach(views, i => i.SendMessage("OnUpdateByMailBox", SendMessageOptions.DontRequireReceiver));
		}
		private void _SubscribeStream(){
			// 未受け取りボタンを押した時
			unreceivedButton.OnClickAsObservable().Subscribe(_ => {
				scrollPager.SetForcePageOne();
				_ResetMailContainer(unreceivedMails);
				unreceivedButton.interactable = false;
				receivedButton.interactable = true;

				// Receive-all is enabled only while at least one unreceived mail exists.
				receiveAllButton.interactable = 0 < unreceivedMails.Count;
				notice.text = "受け取り期限が切れた配布物は自動的に削除されます。";
			});
			// 受け取り済みボタンを押した時
			receivedButton.OnClickAsObservable().Subscribe(_ => {
				scrollPager.SetForcePageOne();
				// Received mails are built with isClickable false, which hides each item's receive
				// button.
				_ResetMailContainer(receivedMails, false);
				unreceivedButton.interactable = true;
				receivedButton.interactable = false;

				receiveAllButton.interactable = false;
				notice.text = "受け取り済みの配布物は受け取ってから１週間まで確認できます。";
			});

			// 未受け取り一括受け取りボタンを押した時
			receiveAllButton.OnClickAsObservable().Subscribe(_ => {
				var context = new MailReceiveAllConfirmView.Context();
				context.mails = unreceivedMails;
				// The page label's text is parsed as an integer, so it must hold digits only;
				// receive-all acts on that page alone.
				context.pageNum = int.Parse(pageNum.text);
				context.refreshCallback = Refresh;
				SingletonComponent<ViewService>.Instance.AddModalView(context);
			});

			// 戻るボタンを押した時
			closeButton.OnClickAsObservable().Subscribe(_ => {
				if(context.onCloseEvent != null){
					context.onCloseEvent.Invoke();
				}
				RemoveSelf();
			});
		}

		private void _Initialize(){
			_ResetMailContainer(unreceivedMails);
			receiveAllButton.interactable = 0 < unreceivedMails.Count;
		}

		// ResetMailContainerの値を指定した配布物情報群に変更する
		private void _ResetMailContainer(List<JsonObject> mails, bool isClickable = true) {
			// The previous items are destroyed first so the tab shows only the chosen list.
			scrollPager.AllChildDestroy();

			mails.ForEach(i => {
				_CreateMailIcon(i, isClickable);
			});
		}

		// NoticeIconのリソースを指定したJsonObject情報群から作る
		private void _CreateMailIcon(JsonObject mail, bool isClickable = true) {
			var mailIcon = Instantiate<Mail>(mailPrefab);
			scrollPager.SetChild(mailIcon.gameObject);
			// Each item gets Refresh as its callback, so receiving a single mail can reload the
			// whole box.
			mailIcon.Initialize(mail, isClickable, () => Refresh());
		}
	}
}
