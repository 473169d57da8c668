/*
 * Sends encrypted RPC commands over HttpWebRequest and passes the decoded JSON bodies back to
 * callers. Call queues a CallContext that holds a fresh nonce and a key derived from the session.
 * CallRequests builds and posts the request for any context not yet sent, OnDoneCall attaches
 * whichever response arrives, and CallResponses decrypts it, calls onDone and drops the context.
 * Nothing here runs on its own, so the owner must call CallRequests and CallResponses repeatedly.
 */
using System.Collections.Generic;
using System;

namespace Quavibex
{
    /// <summary>
    /// OK, NOT_FOUND and ERROR match HTTP status values, while the codes from 1000 up are specific
    /// to the RPC layer.
    /// </summary>
    public class RpcStatusCode
    {
        public const int OK = 200;
        public const int NOT_FOUND = 404;
        public const int ERROR = 500;
        public const int SESSION_TIMEOUT = 1001;
        public const int VERSION_ERROR = 1002;
        public const int CHANGE_DATE = 1003;
        public const int UPDATE_MASTER = 1004;
        public const int MAINTENANCE = 2000;
        public const int PAYMENT_ERROR = 3000;
    }

    public sealed class RpcCaller
    {
        /// <summary>
        /// Holds the crypto material for one call together with its request and response. A null
        /// request means the call has not been sent yet, and a non-null response means it is ready
        /// for CallResponses.
        /// </summary>
        private sealed class CallContext
        {
            public string userId;
            public string sessionId;
            public string nonce;
            public string key;
            public string iv;
            public RpcCommand command;
            public OnRpcDoneDelegate onDone;
            public HttpRequest request;
            public HttpResponse response;

            public CallContext(string userId, string sessionId, RpcCommand command, OnRpcDoneDelegate onDone)
            {
                this.userId = userId;
                this.sessionId = sessionId;
                // A new nonce is drawn for each call, and the key is derived from the configured
                // key, the session id and that nonce, so each call encrypts with its own key.
                this.nonce = AssetBundleManager.EncryptHelper.GetNonce();
                this.key = AssetBundleManager.EncryptHelper.GenerateKey(ConfigService.Instance.General.ENCRYPT_KEY, this.sessionId, this.nonce);
                this.iv = ConfigService.Instance.General.ENCRYPT_IV;
                this.command = command;
                this.onDone = onDone;
            }

            ~CallContext()
            {
                Dispose();
            }

            public void Dispose()
            {
                // The request is stopped only while it is still in flight, meaning no response has
                // arrived yet.
                if (this.response == null && this.request != null)
                    this.request.Stop();
                userId = null;
                sessionId = null;
                nonce = null;
                key = null;
                iv = null;
                command = null;
                onDone = null;
                request = null;
                response = null;
            }
        }

        private string m_url;
        private string m_version;
        private bool m_debuggable;
        private List<CallContext> m_contexts = new List<CallContext>();

        public RpcCaller(string url, string version, bool debuggable = false)
        {
            m_url = url;
            m_version = version;
            m_debuggable = debuggable;
        }

        public void Terminate()
        {
            // In-flight requests are stopped and all contexts are dropped without calling onDone.
            for (int i = 0; i < m_contexts.Count; ++i)
            {
                var context = m_contexts[i];
                if (context.request != null)
                    context.request.Stop();
            }
            m_contexts.Clear();
        }

        public void Call(string userId, string sessionId, RpcCommand command, OnRpcDoneDelegate onDone)
        {
            // A missing argument, including an empty id string, throws ArgumentNullException
            // without a parameter name.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(sessionId) || command == null || onDone == null)
                throw new ArgumentNullException();
            m_contexts.Add(new CallContext(userId, sessionId, command, onDone));
        }

        public void CallRequests()
        {
            for (int i = 0; i < m_contexts.Count; ++i)
            {
                var context = m_contexts[i];
                // A request that is already set marks the context as sent, so calling this again
                // does not post it twice.
                if (context.request == null)
                    CallRequest(context);
            }
        }

        private void CallRequest(CallContext c)
        {
            var data = Encrypt(c);
            // The hash is the MD5 hex of the payload followed by the call key. The server receives
            // the session id and the nonce, but never the key itself.
            var hash = AssetBundleManager.EncryptHelper.Md5hex(data + c.key);
            var query = new Dictionary<string, object>{
                { "data", data },
                { "key", c.sessionId },
                { "nonce", c.nonce },
                { "hash", hash },
            };
            var json = Json.Serialize(query);
            var jsonBytes = System.Text.Encoding.UTF8.GetBytes(json);
            // Example: with m_url "base", command "login" and user "u1", this gives
            // "base?_c=login&_u=u1".
            var postUrl = string.Format("{0}?_c={1}&_u={2}", m_url, c.command.command, c.userId);
            // Both handlers go to OnDoneCall, so a success and a failure alike just attach the
            // response to the context.
            c.request = new HttpWebRequest().PostBytes(postUrl, jsonBytes, null, (request, response) => OnDoneCall(request, response), (request, response) => OnDoneCall(request, response), null).Request();
            // The retry loop in HttpRequester reads this flag.
            c.request.retryable = c.command.retryable;
        }

        private void OnDoneCall(HttpRequest request, HttpResponse response)
        {
            // Contexts are matched by request reference, so a response for a request that is no
            // longer tracked, for example after Terminate, is ignored.
            var contexts = m_contexts.FindAll(i => request == i.request);
            if (contexts.Count == 0)
                return;
            var context = contexts[0];
            if (context == null)
                return;
            context.response = response;
        }

        public void CallResponses()
        {
            for (int i = 0; i < m_contexts.Count; ++i)
            {
                var context = m_contexts[i];
                if (context.response != null)
                    CallResponse(context);
            }
        }

        private void CallResponse(CallContext c)
        {
            var text = Decrypt(c);
            if (text == null)
                return;
            var body = Json.Deserialize(text);
            // Only dictionaries and arrays reach onDone. A bare scalar, empty text or unparsable
            // text all arrive as null.
            if (body != null && body.IsPrimitive)
                body = null;
            c.onDone(c.command, body);
            c.Dispose();
            m_contexts.Remove(c);
        }

        private string Encrypt(CallContext c)
        {
            var query = BuildQuery(c);
            var json = Json.Serialize(query);
            // When NoEncryptionNetworkResponse is set, the plain JSON is sent as the data and the
            // hash is computed over it.
            if (ConfigService.Instance.General.NoEncryptionNetworkResponse)
                return json;
            else
                return AssetBundleManager.EncryptHelper.Encrypt(json, c.key, c.iv);
        }

        private string Decrypt(CallContext c)
        {
            if (ConfigService.Instance.General.NoEncryptionNetworkResponse)
                return c.response.text;
            var bytes = AssetBundleManager.EncryptHelper.Decrypt(c.response.text, c.key, c.iv);
            // When IsSP is true, the decrypted bytes are gzip-decompressed before UTF-8 decoding.
            // A null result becomes an empty string, which Json.Deserialize turns into a null
            // body.
            if (ConfigService.Instance.General.IsSP())
                bytes = AssetBundleManager.GzipHelper.Decompress(bytes);
            if (bytes == null)
                return string.Empty;
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Builds the inner payload that Encrypt serializes. args goes in as given, so it must be
        /// something MiniJSON can serialize.
        /// </summary>
        private Dictionary<string, object> BuildQuery(CallContext c)
        {
            var dic = new Dictionary<string, object>();
            dic["user_id"] = c.userId;
            dic["session_id"] = c.sessionId;
            dic["client_version"] = m_version;
            dic["method"] = c.command.command;
            dic["args"] = c.command.args;
            return dic;
        }
    }

    /// <summary>
    /// Describes one server call: the method name sent as "method" and in the query string, its
    /// arguments, the retry flag and the result handlers.
    /// </summary>
    public class RpcCommand
    {
        public string command = string.Empty;
        public object args;
        public bool retryable;
        public OnRpcResultDelegate onSucceed;
        public OnRpcResultDelegate onFailed;

        public RpcCommand(string command, object args, OnRpcResultDelegate onSucceed, OnRpcResultDelegate onFailed, bool retryable = false)
        {
            this.command = command;
            this.args = args;
            this.onSucceed = onSucceed;
            this.onFailed = onFailed;
            this.retryable = retryable;
        }

        ~RpcCommand()
        {
            this.command = null;
            this.args = null;
            this.onSucceed = null;
            this.onFailed = null;
        }
    }
}
