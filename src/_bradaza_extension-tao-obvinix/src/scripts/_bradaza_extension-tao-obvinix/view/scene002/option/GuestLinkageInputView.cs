/*
 * Handles entry of a linkage code. The confirm button is enabled only while the field has text. On
 * confirm the code is checked with GuestService under a loading modal. A valid code opens
 * GuestLinkageConfirmView with the nickname and code, and this view's OnLinkageError is handed to
 * it, so errors raised there are shown in this view's message and field tint. Closing calls the
 * caller's OnClose and then removes the view.
 */
namespace Quavibex
{
    using System.Collections;
    using System.Linq;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// 連動入力.
    /// </summary>
    public sealed class GuestLinkageInputView : ViewBase
    {
        /// <summary>
        /// Context.
        /// </summary>
        public class Context : ViewContext
        {
            /// <summary>
            /// Defaults to a no-op so OnClose can always be invoked. GuestLinkageView sets it to
            /// re-show itself.
            /// </summary>
            public UnityAction OnClose = () => { };
            /// <summary>
            /// Stored in the context; nothing in this view reads it.
            /// </summary>
            public InputType InputType;
        }

        public enum InputType
        {
            ModelChange,
            PcLink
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
        private Button confirmButton;

        /// <summary>
        /// 確認用連動コード入力フィールド.
        /// </summary>
        [SerializeField]
        private InputField codeField;

        /// <summary>
        /// エラー表示Text.
        /// </summary>
        [SerializeField]
        private Text errorMessage;

        /// <summary>
        /// エラーコード.
        /// </summary>
        private readonly string[] errorMessages = new string[]
        {
            "連動コードが間違っています",
            "連動コードが間違っています",
            "連動コードの有効期限が切れています",
            "使用済みの連動コードです",
            "5回連続で間違った連動コードが入力されました\n時間をあけてから再入力をお試し下さい",
            "この端末は既に連動済みのため、\nこれ以上の連動はできません",
            "システムエラーが発生しました",
        };

        /// <summary>
        /// 表示前処理.
        /// </summary>
        /// <param name="viewLoadEvent">View ロードイベント</param>
        /// <returns>コルーチン</returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Uses an as-cast, so a context of another type gives null here.
            this.context = viewLoadEvent.Context as Context;

            this.notesButton.OnClickAsObservable().Subscribe(_ => this.OnNotesOpen());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClose());
            this.confirmButton.OnClickAsObservable().Subscribe(_ => this.OnConfirm());

            // The confirm button starts disabled and the error hidden; OnValueChanged enables the
            // button once the code field has text.
            this.confirmButton.interactable = false;
            this.errorMessage.gameObject.SetActive(false);

            // Only starts the coroutine: the loading modal opens only when Confirm runs.
            yield break;
        }

        /// <summary>
        /// 値変更.
        /// </summary>
        public void OnValueChanged()
        {
            // An empty or null field keeps confirm disabled, for example after the user deletes
            // the whole code.
            this.confirmButton.interactable = !string.IsNullOrEmpty(this.codeField.text);
            // Typing clears the error tint set by ErrorLinkage, but the error message stays
            // visible until the next result.
            this.codeField.image.color = Color.white;
        }

        /// <summary>
        /// 【お知らせ】リンクボタン押下時.
        /// </summary>
        private void OnNotesOpen()
        {
            // The notes view is parented under this view and goes away with it.
            var newsView = new GameObject("NewsView");
            newsView.AddComponent<NewsView>().SetCategory(NewsView.Category.Link);
            newsView.transform.parent = this.transform;
        }

        /// <summary>
        /// 閉じるボタン押下時.
        /// </summary>
        private void OnClose()
        {
            // The caller is told first, so GuestLinkageView is reactivated before this view
            // removes itself.
            this.context.OnClose();
            this.RemoveSelf();
        }

        /// <summary>
        /// 確認用連動コード入力後確認ボタン押下時.
        /// </summary>
        private void OnConfirm()
        {
            // Repeated presses can start several Confirm coroutines.
            this.StartCoroutine(this.Confirm());
        }

        /// <summary>
        /// 連動コード確認リクエスト.
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator Confirm()
        {
            SingletonComponent<ModalService>.Instance.OpenLoading();
            // OnConfirmResult is called by GuestService during this yield, so a confirm view it
            // opens appears before the loading modal is closed on the next line.
            yield return SingletonComponent<GuestService>.Instance.Confirm(this.codeField.text, this.OnConfirmResult);
            SingletonComponent<ModalService>.Instance.CloseLoading();
        }

        /// <summary>
        /// 連動コード確認リクエストの結果.
        /// </summary>
        /// <param name="response">レスポンス</param>
        private void OnConfirmResult(GuestService.ResponseConfirm response)
        {
            // Success needs a non-null response with Success set. A null response is handled as an
            // Exception error.
            if (response != null && response.Success)
            {
                // A success first hides any old error message and turns the field white again.
                this.ErrorLinkage(false);
                SingletonComponent<ViewService>.Instance.AddModalView(new GuestLinkageConfirmView.Context
                {
                    Nickname = response.Nickname,
                    LinkageCode = this.codeField.text,
                    OnError = this.OnLinkageError
                });
            }
            else
            {
                // Maps a missing response to LinkageError.Exception so a message can still be
                // chosen.
                var errorCode = response != null ? response.ErrorCode : GuestService.LinkageError.Exception;
                this.ErrorLinkage(true, errorCode);
            }
        }

        /// <summary>
        /// 連動処理中のエラー.
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void OnLinkageError(GuestService.LinkageError errorCode)
        {
            // Called by GuestLinkageConfirmView just before it removes itself, so the failure
            // appears back on this input screen.
            this.ErrorLinkage(true, errorCode);
        }

        /// <summary>
        /// 連動エラー.
        /// </summary>
        /// <param name="error">エラーか否か</param>
        /// <param name="errorCode">エラーコード</param>
        private void ErrorLinkage(bool error, GuestService.LinkageError errorCode = GuestService.LinkageError.Exception)
        {
            // The message is taken from errorMessages by the numeric value of the error code.
            // ElementAtOrDefault gives null for a value outside the array, which leaves the Text
            // empty.
            this.errorMessage.text = this.errorMessages.ElementAtOrDefault((int)errorCode);
            // When error is false the default Exception code still sets a text, but the message
            // object is hidden, so nothing is seen.
            this.errorMessage.gameObject.SetActive(error);
            // An error tints the field with a red-leaning color. Otherwise it goes back to white,
            // the same white that OnValueChanged sets.
            this.codeField.image.color = error ? new Color32(255, 205, 205, 255) : new Color32(255, 255, 255, 255);
        }

        /// <summary>
        /// 閉じたら表示.
        /// </summary>
        private void OnPopupClose()
        {
            this.gameObject.SetActive(true);
        }
    }
}
