/*
 * Shows the confirmation step of account linkage. It displays the nickname found for a linkage
 * code, keeps the start button enabled only while the agree toggle is on, and on start sends the
 * code to GuestService. On success it opens the restore view, whose completion logs the user out
 * and returns to the loading view. On failure or cancel it reports to the caller through the
 * Context callbacks and then removes itself.
 */
namespace Quavibex
{
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// 連動内容確認.
    /// </summary>
    public sealed class GuestLinkageConfirmView : ViewBase
    {
        /// <summary>
        /// Context.
        /// </summary>
        public class Context : ViewContext
        {
            /// <summary>
            /// The callbacks default to no-op delegates, so the view can call them even when the
            /// caller never sets them. GuestLinkageInputView, for example, sets only Nickname,
            /// LinkageCode and OnError.
            /// </summary>
            public UnityAction OnCancel = () => { };
            public UnityAction OnComplete = () => { };
            public string Nickname;
            public string LinkageCode;
            public UnityAction<GuestService.LinkageError> OnError = e => { };
        }

        /// <summary>
        /// Context.
        /// </summary>
        private Context context;

        /// <summary>
        /// ボタン.
        /// </summary>
        [SerializeField]
        private Button notesButton;

        /// <summary>
        /// ボタン.
        /// </summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// ボタン.
        /// </summary>
        [SerializeField]
        private Button startButton;

        /// <summary>
        /// トグル.
        /// </summary>
        [SerializeField]
        private Toggle agreeToggle;

        /// <summary>
        /// 名前.
        /// </summary>
        [SerializeField]
        private Text nameText;

        /// <summary>
        /// 表示前処理.
        /// </summary>
        /// <param name="viewLoadEvent">View ロードイベント</param>
        /// <returns>コルーチン</returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The context is stored before anything else, because the handlers and the nickname
            // line below read it.
            this.context = viewLoadEvent.GetContext<Context>();

            this.notesButton.OnClickAsObservable().Subscribe(_ => this.OnNotesOpen());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCancel());
            this.startButton.OnClickAsObservable().Subscribe(_ => this.OnLinkage());

            this.agreeToggle.OnValueChangedAsObservable().Subscribe(_ => this.OnValueChanged());

            this.nameText.text = this.context.Nickname;

            // Sets the starting state from the toggle's current value; after this, OnValueChanged
            // keeps the button in step with the toggle.
            this.startButton.interactable = this.agreeToggle.isOn;

            yield break;
        }

        /// <summary>
        /// チェック値変更.
        /// </summary>
        private void OnValueChanged()
        {
            this.startButton.interactable = this.agreeToggle.isOn;
        }

        /// <summary>
        /// 【お知らせ】リンクボタン押下時.
        /// </summary>
        private void OnNotesOpen()
        {
            // A new NewsView object set to the Link category is parented under this view, so it is
            // destroyed together with it.
            var newsView = new GameObject("NewsView");
            newsView.AddComponent<NewsView>().SetCategory(NewsView.Category.Link);
            newsView.transform.parent = this.transform;
        }

        /// <summary>
        /// 連動開始ボタン押下時.
        /// </summary>
        private void OnLinkage()
        {
            // Each click starts a separate coroutine, and nothing here stops a second request from
            // starting while one is still running.
            this.StartCoroutine(this.Linkage());
        }

        /// <summary>
        /// 連動開始リクエスト送信.
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator Linkage()
        {
            SingletonComponent<ModalService>.Instance.OpenLoading();
            // Stays null if GuestService never calls the callback; OnLinkageResult then treats
            // that as an Exception error.
            GuestService.ResponseLinkage response = null;
            yield return SingletonComponent<GuestService>.Instance.Linkage(this.context.LinkageCode, result => response = result);
            // The loading modal closes after the request finishes, on both the success and the
            // failure paths, before the result is handled.
            SingletonComponent<ModalService>.Instance.CloseLoading();

            // Runs once, after loading has closed.
            this.OnLinkageResult(response);
        }

        /// <summary>
        /// 連動開始リクエスト結果.
        /// </summary>
        /// <param name="response">レスポンス</param>
        private void OnLinkageResult(GuestService.ResponseLinkage response)
        {
            // Success needs both a response and its Success flag. A null response counts as
            // failure.
            if (response != null && response.Success)
            {
                // The restore view receives this view's OnComplete, not context.OnComplete, so
                // finishing restore always logs out, whatever the caller passed.
                SingletonComponent<ViewService>.Instance.AddModalView(new GuestRestoreView.Context
                {
                    Nickname = response.Nickname,
                    RestoreCode = SingletonComponent<GuestService>.Instance.RestoreCode,
                    OnComplete = this.OnComplete,
                    ButtonType = GuestRestoreView.ButtonType.Start
                });
            }
            else
            {
                // A null response is turned into LinkageError.Exception so the caller always gets
                // an error code.
                var errorCode = response != null ? response.ErrorCode : GuestService.LinkageError.Exception;
                this.OnError(errorCode);
            }
        }

        /// <summary>
        /// 連動処理エラー.
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void OnError(GuestService.LinkageError errorCode)
        {
            // The caller is notified first and the view is removed afterwards, so the caller can
            // show the error on its own screen.
            this.context.OnError(errorCode);
            this.RemoveSelf();
        }

        /// <summary>
        /// 連動処理完了.
        /// </summary>
        private void OnComplete()
        {
            // ログアウトしてタイトルに戻る
            SingletonComponent<UserService>.Instance.Logout();
            // Logout runs before the view change, so the loading view starts with no logged-in
            // user.
            SingletonComponent<ViewService>.Instance.ChangeView(new LoadingView.Context());
        }

        /// <summary>
        /// 戻るボタン押下時.
        /// </summary>
        private void OnCancel()
        {
            // Same order as OnError: notify the caller, then remove this view.
            this.context.OnCancel();
            this.RemoveSelf();
        }
    }
}
