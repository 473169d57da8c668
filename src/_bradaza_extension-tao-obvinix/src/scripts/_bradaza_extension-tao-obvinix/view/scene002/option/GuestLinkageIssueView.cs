/*
 * Issues a linkage code for the player. OnViewDidLoad wires the notes and close buttons and hides
 * the expiry text. OnViewDidAdd then starts the Issue request, so the request runs only after the
 * view has been added. On a response the code and a formatted expiry are shown, and on a null
 * response a generic error is shown instead. Closing calls the caller's OnClose and then removes
 * the view.
 */
namespace Quavibex
{
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// 連動コード発行.
    /// </summary>
    public sealed class GuestLinkageIssueView : ViewBase
    {
        /// <summary>
        /// Context.
        /// </summary>
        public class Context : ViewContext
        {
            public UnityAction OnClose = () => { };
            /// <summary>
            /// Stored in the context; Issue does not read it, so both issue types send the same
            /// request.
            /// </summary>
            public IssueType IssueType;
        }

        public enum IssueType
        {
            ModelChange,
            SpLink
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
        /// 連動コード表示Text.
        /// </summary>
        [SerializeField]
        private Text codeText;

        /// <summary>
        /// 連動コード有効期限入力Text.
        /// </summary>
        [SerializeField]
        private Text limitText;

        /// <summary>
        /// 表示前処理.
        /// </summary>
        /// <param name="viewLoadEvent">View ロードイベント</param>
        /// <returns>コルーチン</returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();

            this.notesButton.OnClickAsObservable().Subscribe(_ => this.OnNotesOpen());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClose());

            // The expiry text stays hidden until a response arrives, so its raw template is never
            // shown.
            this.limitText.gameObject.SetActive(false);

            yield break;
        }

        /// <summary>
        /// ビュー追加直後に呼ばれる処理.
        /// </summary>
        /// <param name="viewLoadEvent">View ロードイベント</param>
        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            // The request starts here, not in OnViewDidLoad.
            this.StartCoroutine(this.Issue());
        }

        /// <summary>
        /// 連動コード発行リクエスト.
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator Issue()
        {
            SingletonComponent<ModalService>.Instance.OpenLoading();
            // The callback runs during this yield, before the loading modal closes on the final
            // line.
            yield return SingletonComponent<GuestService>.Instance.Issue(response => {
                if (response == null)
                {
                    // With no response, the code text stays unchanged and the expiry stays hidden;
                    // only the error service reports the failure.
                    SingletonComponent<ErrorService>.Instance.ShowError(-1);
                    return;
                }

                this.codeText.text = response.LinkageCode;
                this.limitText.gameObject.SetActive(true);
                // The Text's current content is used as the format string, with ExpireAt filling
                // any {0} placeholder. After this the template itself has been replaced by the
                // formatted text.
                this.limitText.text = string.Format(this.limitText.text, response.ExpireAt);
            });
            // Runs on both the null and the success paths, because the early return only leaves
            // the callback.
            SingletonComponent<ModalService>.Instance.CloseLoading();
        }

        /// <summary>
        /// 【お知らせ】リンクボタン押下時.
        /// </summary>
        private void OnNotesOpen()
        {
            var newsView = new GameObject("NewsView");
            newsView.AddComponent<NewsView>().SetCategory(NewsView.Category.Link);
            newsView.transform.parent = this.transform;
        }

        /// <summary>
        /// 閉じるボタン押下時.
        /// </summary>
        private void OnClose()
        {
            // The caller is notified before removal; GuestLinkageView uses this to show itself
            // again.
            context.OnClose();
            this.RemoveSelf();
        }
    }
}
