/*
 * Manages a guest account on smartphone builds. It keeps a guest ID, login token and restore code
 * in a binary file under the persistent data path, and calls the server's guest endpoints to
 * create that account, log in, and issue, confirm or apply a linkage code. OnInitialize builds the
 * file path and loads the file, so the credential properties depend on it having run with the
 * feature enabled. Each request method is a coroutine that posts a form to
 * AppUri/OSPlatformPath/guest/<function> and waits for it to finish. A matching handler factory
 * parses the JSON reply, updates stored credentials or the session where needed, and passes a
 * response object, or null, to the caller's callback. Create, and a linkage that overwrites data,
 * both save new credentials to disk, which also clears the current user and session IDs.
 */
using Quavibex.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;

namespace Quavibex
{
    /// <summary>
    /// ゲストサービス
    /// </summary>
    public sealed class GuestService : SingletonComponent<GuestService>
    {
        #region Member

        /// <summary>
        /// ファイル名の接頭辞
        /// </summary>
        public const string AuthenticationDataPrefix = "guest-";

        /// <summary>
        /// Stays null when OnInitialize returns early because the guest feature is disabled.
        /// </summary>
        private string authenticationDataPath { get; set; }
        /// <summary>
        /// Null until Load runs. After Load it holds one of three things: the deserialized object,
        /// null if the file held another type, or an empty record if reading failed.
        /// </summary>
        private AuthenticationData authenticationData { get; set; }

        #endregion

        #region Property

        /// <summary>
        /// ゲストID
        /// </summary>
        public string GuestId { get { return (this.authenticationData != null) ? this.authenticationData.GuestId : string.Empty; } }

        /// <summary>
        /// ログイントークン
        /// </summary>
        public string LoginToken { get { return this.authenticationData.LoginToken; } }

        /// <summary>
        /// 復旧コード
        /// </summary>
        public string RestoreCode { get { return this.authenticationData.RestoreCode; } }

        /// <summary>
        /// ユーザーID
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// セッションID
        /// </summary>
        public string SessionId { get; private set; }

        /// <summary>
        /// 初期化する。
        /// </summary>
        protected override void OnInitialize()
        {
            //ゲストが有効ではない場合は、処理を行わない
            if (this.Enabled == false)
            {
                // Returning here leaves the path and the data unset, so Exists reports false and
                // GuestId reads as an empty string.
                return;
            }

            // The file name is the prefix plus the MD5 hex of the configured General.name, giving
            // <persistentDataPath>/guest-<md5 hex of name>, so each configured name has its own
            // credential file.
            this.authenticationDataPath = string.Format("{0}/{1}{2}", Application.persistentDataPath, AuthenticationDataPrefix, AssetBundleManager.EncryptHelper.Md5hex(ConfigService.Instance.General.name));
            // Load has to follow the path assignment because it opens authenticationDataPath.
            this.Load();
        }

        #endregion

        #region Method - Private

        private string GetUri(string function)
        {
            // For the function "login", the segments AppUri, OSPlatformPath, "guest" and "login"
            // are joined in that order by PathHelper.Combine.
            return PathHelper.Combine(new[] { ConfigService.Instance.General.AppUri, ConfigService.Instance.General.OSPlatformPath, "guest", function });
        }

        #endregion

        #region Method - Public

        /// <summary>
        /// ゲスト機能が有効かどうか
        /// </summary>
        public bool Enabled { get { return ConfigService.Instance.General.IsSP() && ConfigService.Instance.General.GuestEnable; } }

        /// <summary>
        /// データが存在するかどうか
        /// </summary>
        public bool Exists { get { return File.Exists(this.authenticationDataPath); } }

        /// <summary>
        /// ログアウトする
        /// </summary>
        private void Logout()
        {
            // Clearing both IDs means Login must succeed again before UserId and SessionId hold
            // values.
            this.UserId = null;
            this.SessionId = null;
        }

        /// <summary>
        /// 読み込む。
        /// </summary>
        [Conditional("UNITY_IOS")]
        [Conditional("UNITY_ANDROID")]
        private void Load()
        {
            // Because of the Conditional attributes, calls to Load are compiled away unless
            // UNITY_IOS or UNITY_ANDROID is defined, which leaves authenticationData null on other
            // builds.
            try
            {
                using (var fileStream = new FileStream(this.authenticationDataPath, FileMode.Open))
                {
                    var binaryFormatter = new BinaryFormatter();
                    // The as cast yields null instead of throwing when the file holds some other
                    // serialized type.
                    this.authenticationData = binaryFormatter.Deserialize(fileStream) as AuthenticationData;
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing or unreadable file, falls back to an empty
                // record, so GuestId then returns null instead of an empty string.
                this.authenticationData = new AuthenticationData();
            }
        }

        /// <summary>
        /// 保存する。
        /// </summary>
        [Conditional("UNITY_IOS")]
        [Conditional("UNITY_ANDROID")]
        private void Save(string guestId, string loginToken, string restoreCode)
        {
            // Save carries the same Conditional attributes as Load, so on other builds neither the
            // file nor the in-memory credentials change. The directory is created first because
            // File.WriteAllBytes fails when the folder is absent.
            var directoryPath = Path.GetDirectoryName(this.authenticationDataPath);
            if (Directory.Exists(directoryPath) == false)
            {
                Directory.CreateDirectory(directoryPath);
            }

            using (var memoryStream = new MemoryStream())
            {
                // The in-memory record is replaced before writing, so the properties return the
                // new values even if writing the file then throws.
                this.authenticationData = new AuthenticationData()
                {
                    GuestId = guestId,
                    LoginToken = loginToken,
                    RestoreCode = restoreCode
                };
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, this.authenticationData);
                // WriteAllBytes replaces any existing file, so only the latest credentials are
                // kept on disk.
                File.WriteAllBytes(this.authenticationDataPath, memoryStream.ToArray());
                memoryStream.Close();
            }

            // Logging out after saving drops the user and session IDs that belonged to the
            // previous credentials.
            this.Logout();
        }

        public IEnumerator Create(UnityAction<ResponseCreate> onCreate = null)
        {
            // The same handler serves as both the success and the failure callback, so it also has
            // to handle error bodies; text that cannot be parsed leaves the result null.
            var handler = this.OnCreate(onCreate);
            var uri = this.GetUri("create");
            // The server receives device_info as the literal string "{}".
            var items = new Dictionary<string, object>
            {
                { "device_info", "{}" }
            };
            var http = new HttpWebRequest();
            http.Post(uri, items, null, handler, handler).Request();

            // The loading overlay opens after the request starts and closes once http.isDone turns
            // true; the wait only happens when the caller runs this with StartCoroutine.
            SingletonComponent<ModalService>.Instance.OpenLoading();

            yield return new WaitUntil(() => http.isDone);

            SingletonComponent<ModalService>.Instance.CloseLoading(false);
        }

        private HttpResponseDelegate OnCreate(UnityAction<ResponseCreate> onCreate)
        {
            return (req, res) =>
            {
                JsonDictionary responseData = null;
                ResponseCreate result = null;
                // Parse errors are printed and swallowed, which leaves responseData null so the
                // callback receives null.
                try { responseData = (JsonDictionary)Json.Deserialize(res.text); } catch (Exception e) { MonoBehaviour.print(e.ToString()); }
                // Success requires a result field equal to "OK"; any other reply, including "NG",
                // leaves result null.
                if (responseData != null && responseData.ContainsKey("result") && (string)responseData["result"] == ResultCodeOk)
                {
                    var resultData = responseData["body"];
                    result = new ResponseCreate()
                    {
                        GuestId = (string)resultData["guest_id"],
                        LoginToken = (string)resultData["login_token"],
                        RestoreCode = (string)resultData["restore_code"]
                    };
                    // Persisting the new credentials also clears UserId and SessionId through
                    // Logout.
                    this.Save(result.GuestId, result.LoginToken, result.RestoreCode);
                }
                // コールバックメソッドが指定されている場合。
                if (onCreate != null)
                {
                    // The callback runs on failure as well, with null, so callers must check for
                    // null.
                    onCreate(result);
                }
            };
        }

        public IEnumerator Login(UnityAction<ResponseLogin> onLogin = null)
        {
            // The guest ID and token come from Load, Create or an overwriting Linkage; LoginToken
            // reads authenticationData without a null check, so the data must already be set.
            var handler = this.OnLogin(onLogin);
            var uri = this.GetUri("login");
            var items = new Dictionary<string, object>
            {
                { "guest_id", this.GuestId },
                { "login_token", this.LoginToken },
                { "os", DeviceHelper.OperatingSystem },
                { "device_type", DeviceHelper.DeviceType },
                { "device_model", DeviceHelper.DeviceModel },
                { "graphics_device", DeviceHelper.GraphicsDevice },
                { "processor_type", DeviceHelper.ProcessorType },
                { "graphics_memory", DeviceHelper.GraphicsMemory },
                { "system_memory", DeviceHelper.SystemMemory },
            };
            var http = new HttpWebRequest();
            http.Post(uri, items, null, handler, handler).Request();

            SingletonComponent<ModalService>.Instance.OpenLoading();

            yield return new WaitUntil(() => http.isDone);

            SingletonComponent<ModalService>.Instance.CloseLoading(false);
        }

        private HttpResponseDelegate OnLogin(UnityAction<ResponseLogin> onLogin)
        {
            return (req, res) =>
            {
                JsonDictionary responseData = null;
                ResponseLogin result = null;
                try { responseData = (JsonDictionary)Json.Deserialize(res.text); } catch (Exception e) { MonoBehaviour.print(e.ToString()); }
                if (responseData != null && responseData.ContainsKey("result") && (string)responseData["result"] == ResultCodeOk)
                {
                    var resultData = responseData["body"];
                    result = new ResponseLogin()
                    {
                        UserId = (string)resultData["user_id"],
                        SessionId = (string)resultData["session_id"]
                    };
                    // Only a successful reply updates UserId and SessionId; a failed login leaves
                    // any earlier values in place.
                    this.UserId = result.UserId;
                    this.SessionId = result.SessionId;

                }
                // コールバックメソッドが指定されている場合。
                if (onLogin != null)
                {
                    onLogin(result);
                }
            };
        }

        public IEnumerator Issue(UnityAction<ResponseIssue> onIssue)
        {
            var handler = this.OnIssue(onIssue);
            var uri = this.GetUri("create_code");
            var items = new Dictionary<string, object>
            {
                { "guest_id", this.GuestId },
                { "login_token", this.LoginToken }
            };
            var http = new HttpWebRequest();
            http.Post(uri, items, null, handler, handler).Request();

            // Unlike Create and Login, this wait shows no loading overlay; Confirm and Linkage
            // behave the same way.
            yield return new WaitUntil(() => http.isDone);
        }

        private HttpResponseDelegate OnIssue(UnityAction<ResponseIssue> onIssue)
        {
            return (req, res) =>
            {
                JsonDictionary responseData = null;
                ResponseIssue result = null;
                try { responseData = (JsonDictionary)Json.Deserialize(res.text); } catch (Exception e) { MonoBehaviour.print(e.ToString()); }
                if (responseData != null && responseData.ContainsKey("result") && (string)responseData["result"] == ResultCodeOk)
                {
                    var resultData = responseData["body"];
                    // ExpireAt keeps the raw string from the server; nothing here parses it.
                    result = new ResponseIssue()
                    {
                        LinkageCode = (string)resultData["linkage_code"],
                        ExpireAt = (string)resultData["expire_at"]
                    };
                }
                // コールバックメソッドが指定されている場合。
                if (onIssue != null)
                {
                    onIssue(result);
                }
            };
        }

        public IEnumerator Confirm(string linkageCode, UnityAction<ResponseConfirm> onConfirm)
        {
            var handler = this.OnConfirm(onConfirm);
            var uri = this.GetUri("confirm_code");
            var items = new Dictionary<string, object>
            {
                { "guest_id", this.GuestId },
                { "login_token", this.LoginToken },
                { "linkage_code", linkageCode }
            };
            var http = new HttpWebRequest();
            http.Post(uri, items, null, handler, handler).Request();

            yield return new WaitUntil(() => http.isDone);
        }

        private HttpResponseDelegate OnConfirm(UnityAction<ResponseConfirm> onConfirm)
        {
            return (req, res) =>
            {
                JsonDictionary responseData = null;
                ResponseConfirm result = null;
                try { responseData = (JsonDictionary)Json.Deserialize(res.text); } catch (Exception e) { MonoBehaviour.print(e.ToString()); }
                // There are three outcomes: null when the reply cannot be parsed or has no result
                // field, Success true with the nickname on "OK", and Success false with an error
                // code otherwise.
                if (responseData != null && responseData.ContainsKey("result"))
                {
                    if ((string)responseData["result"] == ResultCodeOk)
                    {
                        var resultData = responseData["body"];
                        result = new ResponseConfirm()
                        {
                            Success = true,
                            Nickname = (string)resultData["nickname"]
                        };
                    }
                    else
                    {
                        // Without an error_code field the error defaults to Exception (6).
                        var errorCode = LinkageError.Exception;
                        if (responseData.ContainsKey("error_code"))
                        {
                            // The JSON value is unboxed as int, so it must be a boxed int. A value
                            // such as 2 becomes Expired, and a number not listed in LinkageError
                            // is still stored as that number.
                            errorCode = (LinkageError)((int)responseData["error_code"]);
                        }
                        result = new ResponseConfirm()
                        {
                            Success = false,
                            ErrorCode = errorCode
                        };
                    }
                }
                // コールバックメソッドが指定されている場合。
                if (onConfirm != null)
                {
                    onConfirm(result);
                }
            };
        }

        public IEnumerator Linkage(string linkageCode, UnityAction<ResponseLinkage> onLinkage)
        {
            var handler = this.OnLinkage(onLinkage);
            var uri = this.GetUri("link");
            var items = new Dictionary<string, object>
            {
                { "guest_id", this.GuestId },
                { "login_token", this.LoginToken },
                { "linkage_code", linkageCode }
            };
            var http = new HttpWebRequest();
            http.Post(uri, items, null, handler, handler).Request();

            yield return new WaitUntil(() => http.isDone);
        }

        private HttpResponseDelegate OnLinkage(UnityAction<ResponseLinkage> onLinkage)
        {
            return (req, res) =>
            {
                JsonDictionary responseData = null;
                ResponseLinkage result = null;
                try { responseData = (JsonDictionary)Json.Deserialize(res.text); } catch (Exception e) { MonoBehaviour.print(e.ToString()); }
                if (responseData != null && responseData.ContainsKey("result"))
                {
                    if ((string)responseData["result"] == ResultCodeOk)
                    {
                        var resultData = responseData["body"];
                        // bool.Parse accepts "true" or "false" in any letter case and throws
                        // FormatException for any other text, so overwrite must arrive as one of
                        // those strings.
                        var overwrite = bool.Parse((string)resultData["overwrite"]);
                        // Without an overwrite, the credential fields stay empty strings rather
                        // than null.
                        var guestId = string.Empty;
                        var loginToken = string.Empty;
                        var restoreCode = string.Empty;
                        var nickname = string.Empty;
                        if (overwrite)
                        {
                            guestId = (string)resultData["guest_id"];
                            loginToken = (string)resultData["login_token"];
                            restoreCode = (string)resultData["restore_code"];
                            nickname = (string)resultData["nickname"];
                        }
                        result = new ResponseLinkage()
                        {
                            Success = true,
                            Overwrite = overwrite,
                            GuestId = guestId,
                            LoginToken = loginToken,
                            RestoreCode = restoreCode,
                            Nickname = nickname
                        };
                        // データの上書きがされている場合は、参照先の認証データを更新する
                        if (result.Overwrite && !string.IsNullOrEmpty(result.GuestId) && !string.IsNullOrEmpty(result.LoginToken))
                        {
                            // Only an overwrite that carries a non-empty guest ID and token
                            // replaces the saved credentials, which also logs out the session; a
                            // success without an overwrite keeps the existing file.
                            this.Save(result.GuestId, result.LoginToken, result.RestoreCode);
                        }
                    }
                    else
                    {
                        // Failure handling matches OnConfirm, so a missing error_code means
                        // Exception.
                        var errorCode = LinkageError.Exception;
                        if (responseData.ContainsKey("error_code"))
                        {
                            errorCode = (LinkageError)((int)responseData["error_code"]);
                        }
                        result = new ResponseLinkage()
                        {
                            Success = false,
                            ErrorCode = errorCode
                        };
                    }
                }
                // コールバックメソッドが指定されている場合。
                if (onLinkage != null)
                {
                    // As in the other handlers, null reaches the callback when the reply cannot be
                    // parsed or lacks a result field.
                    onLinkage(result);
                }
            };
        }

        #endregion

        #region Class

        /// <summary>
        /// 認証用データ
        /// </summary>
        [Serializable]
        public sealed class AuthenticationData
        {
            /// <summary>
            /// ゲストID
            /// </summary>
            public string GuestId;
            /// <summary>
            /// ログイントークン
            /// </summary>
            public string LoginToken;
            /// <summary>
            /// 復旧コード
            /// </summary>
            public string RestoreCode;
        }

        /// <summary>
        /// レスポンスデータ
        /// </summary>
        public sealed class ResponseCreate
        {
            /// <summary>
            /// ゲストID
            /// </summary>
            public string GuestId;
            /// <summary>
            /// ログイントークン
            /// </summary>
            public string LoginToken;
            /// <summary>
            /// 復旧コード
            /// </summary>
            public string RestoreCode;
        }

        /// <summary>
        /// レスポンスデータ
        /// </summary>
        public sealed class ResponseLogin
        {
            /// <summary>
            /// ユーザーID
            /// </summary>
            public string UserId;
            /// <summary>
            /// セッションID
            /// </summary>
            public string SessionId;
        }

        /// <summary>
        /// レスポンスデータ
        /// </summary>
        public sealed class ResponseIssue
        {
            /// <summary>
            /// 連携コード
            /// </summary>
            public string LinkageCode;
            /// <summary>
            /// 有効期限
            /// </summary>
            public string ExpireAt;
        }

        /// <summary>
        /// レスポンスデータ
        /// </summary>
        public sealed class ResponseConfirm
        {
            /// <summary>
            /// 成功したかどうか
            /// </summary>
            public bool Success;
            /// <summary>
            /// エラーのコード
            /// </summary>
            public LinkageError ErrorCode;

            /// <summary>
            /// ニックネーム
            /// </summary>
            public string Nickname;
        }

        /// <summary>
        /// レスポンスデータ
        /// </summary>
        public sealed class ResponseLinkage
        {
            /// <summary>
            /// 成功したかどうか
            /// </summary>
            public bool Success;
            /// <summary>
            /// エラーのコード
            /// </summary>
            public LinkageError ErrorCode;

            /// <summary>
            /// データが上書きされたか
            /// </summary>
            public bool Overwrite;
            /// <summary>
            /// ゲストID
            /// </summary>
            public string GuestId;
            /// <summary>
            /// ログイントークン
            /// </summary>
            public string LoginToken;
            /// <summary>
            /// 復旧コード
            /// </summary>
            public string RestoreCode;

            /// <summary>
            /// ニックネーム
            /// </summary>
            public string Nickname;
        }

        #endregion

        #region Enum

        /// <summary>
        /// 連携エラー
        /// </summary>
        public enum LinkageError
        {
            /// <summary>
            /// The server's numeric error_code is cast directly to these values; Unauthorize is the
            /// only negative one.
            /// </summary>
            Unauthorize = -1,
            Invalid = 1,
            Expired = 2,
            Used = 3,
            Locked = 4,
            Restricted = 5,
            Exception = 6
        }

        #endregion

        #region Const

        /// <summary>
        /// 成功コード
        /// </summary>
        public const string ResultCodeOk = "OK";

        /// <summary>
        /// 失敗コード
        /// </summary>
        public const string ResultCodeNg = "NG";

        #endregion
    }
}
