/*
 * A debug login screen that either logs in with a typed ID or as a guest, then runs app
 * initialization and switches to a view named by the load context. OnViewDidLoad reads that view
 * name, subscribes both buttons, and fills the guest-button state, guest ID and version label from
 * ConfigService and GuestService. Both login coroutines end the same way: they wait for login,
 * then wait for Engine.AppInit, then call ChangeView(nextView).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// デバッグ版のログイン画面
    /// </summary>
    public class DebugLoginView : ViewBase
    {
        private class Constants
        {
            /// <summary> キャッシュに保存するdmmIDのキー </summary>
            public const string StoredKeyDmmId = "DebugLoginAction.dmmId";
        }

        public class Context : ViewContext
        {
            /// <summary>
            /// Passed by name to ViewService.ChangeView(string) after a successful login; callers
            /// that leave it unset get "HomeView".
            /// </summary>
            public string NextView = "HomeView"; // ログイン成功時の遷移先
        }

        private string nextView;
        [SerializeField] private Button loginButton;
        [SerializeField] private InputField platformIdField;
        [SerializeField] private Button guestLoginButton;
        [SerializeField] private InputField guestIdField;
        [SerializeField] private Text version;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();
            // Stored in a field so that the login coroutines, which run later on button clicks,
            // can still reach the target view name.
            nextView = context.NextView;
            loginButton.OnClickAsObservable().Subscribe(_ => OnClickLoginButton());
            guestLoginButton.OnClickAsObservable().Subscribe(_ => OnClickGuestLoginButton());

            // The guest button is clickable only when the config's GuestEnable flag is true.
            guestLoginButton.interactable = ConfigService.Instance.General.GuestEnable;
            // Display only: GuestLogin never reads this field, so editing it does not change which
            // guest logs in.
            guestIdField.text = SingletonComponent<GuestService>.Instance.GuestId;
            version.text = string.Format("Version : {0}", ConfigService.Instance.General.Version);
            yield break;
        }

        /// <summary>
        /// ログインボタンクリック時の処理
        /// </summary>
        private void OnClickLoginButton()
        {
            var id = platformIdField.text;
            // An empty field starts no login. Whitespace-only text is not empty, so it is still
            // sent.
            if (!string.IsNullOrEmpty(id))
            {
                StartCoroutine(Login(id.ToString()));
            }
        }

        /// <summary>
        /// ゲストログインボタンクリック時の処理
        /// </summary>
        private void OnClickGuestLoginButton()
        {
            StartCoroutine(GuestLogin());
        }

        /// <summary>
        /// 指定のIDでログインしマスターをロード
        /// </summary>
        /// <returns>The login.</returns>
        /// <param name="id">Identifier.</param>
        private IEnumerator Login(string id)
        {
            // Yielding here makes AppInit wait until DebugLogin has finished.
            yield return SingletonComponent<UserService>.Instance.DebugLogin(id);
            yield return SingletonComponent<Engine>.Instance.AppInit();
            SingletonComponent<ViewService>.Instance.ChangeView(nextView);
        }

        /// <summary>
        /// ゲストログインする
        /// </summary>
        /// <returns>The guest login.</returns>
        private IEnumerator GuestLogin()
        {
            yield return SingletonComponent<GuestService>.Instance.Login();
            // Called without yield. It must follow GuestService.Login, because UserId and
            // SessionId are read only after that coroutine ends.
            SingletonComponent<UserService>.Instance.Login(
                SingletonComponent<GuestService>.Instance.UserId,
                SingletonComponent<GuestService>.Instance.SessionId
            );
            yield return SingletonComponent<Engine>.Instance.AppInit();
            SingletonComponent<ViewService>.Instance.ChangeView(nextView);
        }
    }
}
