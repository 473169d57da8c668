/*
 * Runs the main linkage menu. Each input or issue button opens GuestLinkageInputView or
 * GuestLinkageIssueView as a modal with a type, then hides this menu. Those child views call
 * OnPopupClose through their OnClose to show the menu again. A restore-code button is shown and
 * wired depending on GuestService's Enabled and Exists state. Close simply removes the menu.
 */
namespace Quavibex
{
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 連動メインメニュー.
    /// </summary>
    public sealed class GuestLinkageView : ViewBase
    {
        /// <summary>
        /// Context.
        /// </summary>
        public class Context : ViewContext
        {
        }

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
        private Button modelChangeInputButton;

        /// <summary>
        /// ボタン.
        /// </summary>
        [SerializeField]
        private Button modelChangeIssueButton;

        /// <summary>
        /// ボタン.
        /// </summary>
        [SerializeField]
        private Button pcLinkageButton;

        /// <summary>
        /// ボタン.
        /// </summary>
        [SerializeField]
        private Button spLinkageButton;

        /// <summary>
        /// ボタン.
        /// </summary>
        [SerializeField]
        private Button restoreConfirmButton;

        /// <summary>
        /// 表示前処理.
        /// </summary>
        /// <param name="viewLoadEvent">View ロードイベント</param>
        /// <returns>コルーチン</returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.notesButton.OnClickAsObservable().Subscribe(_ => this.OnNotesOpen());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClose());
            // Two buttons share each child view and differ only by the type they pass: model
            // change or PC link for input, and model change or smartphone link for issue.
            this.modelChangeInputButton.OnClickAsObservable().Subscribe(_ => this.OnLinkageInput(GuestLinkageInputView.InputType.ModelChange));
            this.modelChangeIssueButton.OnClickAsObservable().Subscribe(_ => this.OnLinkageIssue(GuestLinkageIssueView.IssueType.ModelChange));
            this.pcLinkageButton.OnClickAsObservable().Subscribe(_ => this.OnLinkageInput(GuestLinkageInputView.InputType.PcLink));
            this.spLinkageButton.OnClickAsObservable().Subscribe(_ => this.OnLinkageIssue(GuestLinkageIssueView.IssueType.SpLink));

            // 復旧コード参照可能な場合は復旧コード確認ボタンを表示
            if (SingletonComponent<GuestService>.Instance.Enabled && !SingletonComponent<GuestService>.Instance.Exists)
            {
                // The button is hidden only when Enabled is true and Exists is false. The other
                // three combinations reach the else branch, for example Enabled false shows the
                // button.
                this.restoreConfirmButton.gameObject.SetActive(false);
            }
            else
            {
                this.restoreConfirmButton.gameObject.SetActive(true);
                // The click handler is attached only when the button is shown, so a hidden button
                // never gets a subscription.
                this.restoreConfirmButton.OnClickAsObservable().Subscribe(_ => this.OnRestoreConfirm());
            }
            // The load ends here; no other setup runs after the button state is chosen.
            yield break;
        }

        /// <summary>
        /// 閉じるボタン押下時.
        /// </summary>
        private void OnClose()
        {
            this.RemoveSelf();
        }

        /// <summary>
        /// 【お知らせ】リンクボタン押下時.
        /// </summary>
        private void OnNotesOpen()
        {
            var newsView = new GameObject("NewsView");
            newsView.AddComponent<NewsView>().SetCategory(NewsView.Category.Link);
            // The news view is parented under this menu, so it is hidden along with the menu when
            // a child modal hides it.
            newsView.transform.parent = this.transform;
        }

        /// <summary>
        /// 復旧コード確認ボタン押下時.
        /// </summary>
        private void OnRestoreConfirm()
        {
            // The restore code is read from GuestService at click time, not cached when the view
            // loads.
            SingletonComponent<ViewService>.Instance.AddModalView(new GuestRestoreConfirmView.Context
            {
                RestoreCode = SingletonComponent<GuestService>.Instance.RestoreCode
            });
        }

        /// <summary>
        /// 連動コード入力ボタン押下時.
        /// </summary>
        /// <param name="inputType">入力種別</param>
        private void OnLinkageInput(GuestLinkageInputView.InputType inputType)
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new GuestLinkageInputView.Context
            {
                OnClose = this.OnPopupClose,
                InputType = inputType
            });
            // The menu is hidden after the modal is added. It comes back only when the child calls
            // OnClose, which is wired to OnPopupClose.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 連動コード発行ボタン押下時.
        /// </summary>
        /// <param name="issueType">発行種別</param>
        private void OnLinkageIssue(GuestLinkageIssueView.IssueType issueType)
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new GuestLinkageIssueView.Context
            {
                OnClose = this.OnPopupClose,
                IssueType = issueType
            });
            // Same hide-and-restore pattern as the input path: the issue view's close handler
            // calls OnPopupClose.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// ポップアップが閉じた時の処理.
        /// </summary>
        private void OnPopupClose()
        {
            // Only re-activates the GameObject; the subscriptions made in OnViewDidLoad are kept,
            // so nothing needs to be wired again.
            this.gameObject.SetActive(true);
        }
    }
}
