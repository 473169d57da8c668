/*
 * Shows one web view at a time on this object. Open shows a light loading overlay, creates and
 * loads a WebViewObject, and starts a per-frame coroutine that closes the view on Escape. Close
 * undoes each of those steps. Messages from the page become SendMessage calls on this object,
 * which is how the page reaches OnCloseWebView or OnSessionExpiredWebView.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex
{
    public class WebViewPlayer : MonoBehaviour
    {
        private WebViewObject webviewObject;

        private Coroutine observerCoroutine;

        public void Open(string url)
        {
            if (null != webviewObject)
            {
                // Calling Open a second time without Close throws InvalidOperationException.
                throw new System.InvalidOperationException();
            }

            var modalService = SingletonComponent<ModalService>.Instance;
            modalService.OpenLoadingLight();

            webviewObject = gameObject.AddComponent<WebViewObject>();
            // Messages from the page arrive in OnWebViewMessage.
            webviewObject.Init(OnWebViewMessage, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53");
            webviewObject.SetVisibility(true);
            webviewObject.LoadURL(url);

            StartObserver();
        }

        public void Close()
        {
            if (null == webviewObject)
            {
                // When nothing is open, Close returns early, so the loading overlay is closed only
                // once for each Open.
                return;
            }

            StopObserver();

            Destroy(webviewObject);
            webviewObject = null;

            var modalService = SingletonComponent<ModalService>.Instance;
            modalService.CloseLoadingLight();
        }

        private void OnWebViewMessage(string message)
        {
            // The split happens only at the first '?'. For example, "OnCloseWebView?a=1?b" calls
            // OnCloseWebView with "a=1?b". Without a '?', the query is empty, and a name with no
            // receiving method is ignored.
            var data = message.Split(new[] { '?' }, 2);
            if (0 >= data.Length)
            {
                return;
            }
            var name = data[0];
            var query = (1 < data.Length) ? data[1] : string.Empty;

            gameObject.SendMessage(name, query, SendMessageOptions.DontRequireReceiver);
        }

        private void OnCloseWebView(string query)
        {
            Close();
        }

        private void OnSessionExpiredWebView(string query)
        {
            Close();
        }

        private void StopObserver()
        {
            if (null != observerCoroutine)
            {
                StopCoroutine(observerCoroutine);
            }

            observerCoroutine = null;
        }

        private void StartObserver()
        {
            // Stopping first ensures only one observer coroutine runs.
            StopObserver();
            observerCoroutine = StartCoroutine(InputObserver());
        }

        private IEnumerator InputObserver()
        {
            // The loop ends once Close clears webviewObject. GetKey is polled every frame while
            // the view exists.
            while (null != webviewObject)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    Close();
                }

                yield return null;
            }
        }
    }
}
