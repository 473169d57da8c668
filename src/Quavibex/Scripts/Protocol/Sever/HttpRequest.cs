/*
 * Base class for one HTTP call: a subclass supplies the transport through OnRequest, OnResponse,
 * OnStop and progress, while this class holds the URL, body, headers and callbacks. A caller fills
 * the request with Get, Post or PostBytes, each of which returns the same object so Request can be
 * chained. Request hands the object to the HttpRequester that GetRequester returns. CallRequest
 * runs the subclass coroutine and CallResponse builds the response; Stop takes the request back
 * out of the requester and drops its callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// リクエストクラス
	/// </summary>
	public abstract class HttpRequest : IProgress
	{
		private class Constants
		{
			public const float TimeOutSec = 20f; // タイムアウト時間(秒)
			public const int RetryCount = 3; // リトライ数
		}

		public HttpResponseDelegate onSucceeded;
		public HttpResponseDelegate onFailed;

		public string url;
		public byte[] postData;
		public Dictionary<string, string> headers;

		public float timeout;
		/// <summary>
		/// Defaults to false; unlike timeout and retryCount, it has no constant behind it.
		/// </summary>
		public bool retryable;
		public int retryCount = Constants.RetryCount;
		protected abstract void OnStop();
		public abstract float progress { get; }

		// コンストラクタ
		public HttpRequest()
		{
			timeout = Constants.TimeOutSec;
		}
		~HttpRequest() {
			onSucceeded = null;
			onFailed = null;
		}

		private string BuildQueryString(Dictionary<string, string> items)
		{
			WWWForm request = new WWWForm();
			if (items == null)
			{
				// Null items give an empty string, which Get treats as no query.
				return string.Empty;
			}
			// WWWForm encodes text-only fields as URL-encoded key=value pairs joined by &, so its
			// body doubles as a query string; for example, id 5 and page 2 give id=5&page=2.
			foreach (KeyValuePair<string, string> entry in items)
			{
				request.AddField(entry.Key, entry.Value);
			}

			return Encoding.UTF8.GetString(request.data);
		}

		/***
		 * リクエスト作成
		 * @param $url URL
		 * @param $items パラメータ
		 * @param $headers ヘッダー
		 * @param $onSucceed 成功時イベントハンドラ
		 * @param $onFailed 失敗時イベントハンドラ
		 */
		public HttpRequest Get(string url, Dictionary<string, string> items = null,  Dictionary<string, string> headers = null, HttpResponseDelegate onSucceed = null, HttpResponseDelegate onFailed = null)
		{
			string queryStr = BuildQueryString(items);
			if(!string.IsNullOrEmpty(queryStr))
			{
				url = url + "?" + queryStr;
			}
			this.url = url;
			// Clears any body left by an earlier Post or PostBytes on the same object.
			this.postData = null;
			this.headers = headers;
			this.onSucceeded = onSucceed;
			this.onFailed = onFailed;

			return this;
		}
		/***
		 * リクエスト作成
		 * @param $url URL
		 * @param $items パラメータ
		 * @param $headers ヘッダー
		 * @param $onSucceed 成功時イベントハンドラ
		 * @param $onFailed 失敗時イベントハンドラ
		 */
		public HttpRequest Post(string url, Dictionary<string, object> items = null, Dictionary<string, string> headers = null, HttpResponseDelegate onSucceed = null, HttpResponseDelegate onFailed = null)
		{
			WWWForm request = new WWWForm();
			if (items != null)
			{
				foreach (var index in items.Keys)
				{
					// Byte-array values are added as binary parts, other non-null values as their
					// ToString text, and null values are skipped.
					if(items[index] is Byte[])
					{
						request.AddBinaryData(index, (Byte[])items[index]);
					}
					else if(items[index] != null)
					{
						request.AddField(index, items[index].ToString());
					}
				}
			}
			if(headers != null)
			{
				// Copies the form's own headers into the caller's dictionary only for keys the
				// caller has not set, so the caller's values win. The caller's dictionary is
				// modified in place, and when headers is null the form headers are not applied at
				// all.
				foreach (var i in request.headers.Keys)
				{
					var key = i.ToString();
					var value = request.headers[i].ToString();
					if(!headers.ContainsKey(key))
					{
						headers.Add(key, value);
					}
				}
			}
			this.url = url;
			this.postData = request.data;
			this.headers = headers;
			this.onSucceeded = onSucceed;
			this.onFailed = onFailed;

			return this;
		}
		/***
		 * リクエスト作成
		 * @param $url URL
		 * @param $bytes 送信データ
		 * @param $headers ヘッダー
		 * @param $onSucceed 成功時イベントハンドラ
		 * @param $onFailed 失敗時イベントハンドラ
		 * @param $args 引数
		 */
		public HttpRequest PostBytes(string url, byte[] bytes, Dictionary<string, string> headers = null, HttpResponseDelegate onSucceed = null, HttpResponseDelegate onFailed = null, object args = null)
		{
			if(bytes == null)
			{
				// A null body falls back to Post with no fields, so postData becomes the empty
				// form's data.
				return Post(url, null, headers, onSucceed, onFailed);
			}

			this.url = url;
			this.postData = bytes;
			this.headers = headers;
			this.onSucceeded = onSucceed;
			this.onFailed = onFailed;

			return this;
		}

		/// <summary>
		/// リクエストを開始する. 
		/// 開始した処理は、返すターン毎の通過で行われ、onSucceed, onFailedが、リクエストの状態によって呼び出される.
		/// </summary>
		public HttpRequest Request()
		{
			var requester = GetRequester();
			if (null == requester)
			{
				// Without a requester, nothing is queued.
				return this;
			}
			requester.Add(this);
			return this;
		}

		/// <summary>
		/// リクエストを止める. stopしたリクエストはonSucceed, onFailedが呼ばれない.
		/// </summary>
		public HttpRequest Stop()
		{
			var requester = GetRequester();
			if (null == requester)
			{
				// Stop likewise does nothing without a requester, leaving the callbacks and isDone
				// unchanged.
				return this;
			}

			requester.Remove(this);
			// After removal, the subclass ends its transport in OnStop; then the callbacks are
			// cleared and isDone is set.
			OnStop();

			onSucceeded = null;
			onFailed = null;
			this.isDone = true;
			return this;
		}

		/// <summary>
		/// リクエスターの取得
		/// </summary>
		public virtual HttpRequester GetRequester()
		{
			// Virtual so that a subclass can route the request to a different requester.
			return SingletonComponent<HttpRequester>.Instance;
		}

		/// <summary>
		/// リクエスト終了しているかどうか
		/// </summary>
		public bool isDone { get; private set; }

		/// <summary>
		/// タイムアウト
		/// </summary>
		public bool isTimeout { get; protected set; }

		/// <summary>
		/// 実行
		/// </summary>
		protected abstract IEnumerator OnRequest();
		public IEnumerator CallRequest()
		{
			// Resets isTimeout before each run of the subclass coroutine.
			isTimeout = false;
			return OnRequest();
		}

		/// <summary>
		/// レスポンス受け取り
		/// </summary>
		protected abstract HttpResponse OnResponse();
		public HttpResponse CallResponse()
		{
			// isDone is set before OnResponse runs, so it already reads true while the subclass
			// builds the response.
			this.isDone = true;
			return OnResponse();
		}
	}
}
