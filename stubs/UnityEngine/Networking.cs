// Stand-in for UnityEngine.WWW, WWWForm and UnityEngine.Networking.UnityWebRequest: real HTTP
// requests made with HttpClient. A frame waits in real time while one is in flight
// (Frames.NetworkStarted/NetworkFinished); textures and asset bundles that come back are
// blank placeholders named after the URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One HTTP exchange, run on the thread pool. Its results are written before done is set
	// and read only after.
	internal sealed class HttpExchange
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		public byte[] bytes = new byte[0];
		public string error;
		public long status;
		public Action<HttpExchange> onDone;   // called on the worker thread, before done is set

		public bool done { get { return m_done; } }

		public static HttpExchange Start(string method, string url, byte[] body, IDictionary<string, string> headers, Action<HttpExchange> onDone = null)
		{
			var x = new HttpExchange { onDone = onDone };
			HttpRequestMessage request;
			try {
				request = new HttpRequestMessage(new HttpMethod(method), url);
			} catch (Exception e) {
				x.error = e.Message;
				x.m_done = true;
				return x;
			}
			if (body != null) {
				request.Content = new ByteArrayContent(body);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null) {
				foreach (var h in headers) {
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) {
						if (request.Content == null) continue;
						request.Content.Headers.Remove("Content-Type");
						request.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
					} else if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) {
						request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			Frames.NetworkStarted();
			_ = x.Run(request);
			return x;
		}

		public static HttpExchange Finished(byte[] bytes)
		{
			return new HttpExchange { bytes = bytes, status = 200, m_done = true };
		}

		async Task Run(HttpRequestMessage request)
		{
			try {
				using (request)
				using (var response = await s_client.SendAsync(request, m_cancel.Token).ConfigureAwait(false)) {
					status = (long)response.StatusCode;
					bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token).ConfigureAwait(false);
					if (status >= 400) error = status + " " + response.ReasonPhrase;
				}
				onDone?.Invoke(this);
			} catch (Exception e) {
				error = m_cancel.IsCancellationRequested ? "Request aborted" : e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
			} finally {
				m_done = true;
				Frames.NetworkFinished();
			}
		}

		public void Abort()
		{
			if (!m_done) m_cancel.Cancel();
		}

		// Reads a PNG's size from its header; other data gives Unity's "missing image" size.
		public static Texture2D Texture(byte[] data, string url)
		{
			int w = 8, h = 8;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return new Texture2D(w, h) { name = NameOf(url) };
		}

		/// <summary>The last path segment of a URL, without query and extension.</summary>
		public static string NameOf(string url)
		{
			var path = url ?? "";
			int q = path.IndexOfAny(new[] { '?', '#' });
			if (q >= 0) path = path.Substring(0, q);
			return Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
		}

		public static string Text(byte[] data)
		{
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, skip, data.Length - skip);
		}
	}

	/// <summary>A download that a coroutine can yield (it waits until done) and dispose (which aborts it).</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpExchange m_exchange;
		readonly string m_url;
		AssetBundle m_assetBundle;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			m_exchange = HttpExchange.Start(postData == null ? "GET" : "POST", url, postData, headers);
		}
		WWW(string url, HttpExchange exchange)
		{
			m_url = url;
			m_exchange = exchange;
		}

		/// <summary>Serves the URL from the download cache (Application.temporaryCachePath) when this
		/// version was downloaded before, else downloads it and keeps a successful answer there.</summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return FromCache(url, hash.ToString()); }

		static WWW FromCache(string url, string version)
		{
			var dir = Path.Combine(Application.temporaryCachePath, "www");
			Directory.CreateDirectory(dir);
			string key;
			using (var sha = SHA1.Create()) key = Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(url + "\n" + version)));
			var file = Path.Combine(dir, key);
			if (File.Exists(file)) return new WWW(url, HttpExchange.Finished(File.ReadAllBytes(file)));
			return new WWW(url, HttpExchange.Start("GET", url, null, null, x => {
				if (x.error == null) File.WriteAllBytes(file, x.bytes);
			}));
		}

		public bool isDone { get { return m_exchange.done; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>Null while running and on success; the failure (or "404 Not Found" and the like) otherwise.</summary>
		public string error { get { return isDone ? m_exchange.error : null; } }
		public byte[] bytes { get { return isDone ? m_exchange.bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return HttpExchange.Text(bytes); } }

		/// <summary>A new blank texture named after the URL, sized as the downloaded PNG.</summary>
		public Texture2D texture { get { return isDone ? HttpExchange.Texture(bytes, m_url) : null; } }
		public Texture2D textureNonReadable { get { return texture; } }

		/// <summary>A blank asset bundle named after the URL (null while running or after a failure).</summary>
		public AssetBundle assetBundle
		{
			get {
				if (!isDone || error != null) return null;
				return m_assetBundle ?? (m_assetBundle = new AssetBundle(HttpExchange.NameOf(m_url)));
			}
		}

		public void Dispose() { m_exchange.Abort(); }
	}

	/// <summary>Form data: url-encoded fields, or multipart/form-data once binary data is added.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, byte[]>> m_files = new List<KeyValuePair<string, byte[]>>();
		readonly string m_boundary = "----WWWFormBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents) { m_files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

		public Dictionary<string, string> headers
		{
			get {
				var type = m_files.Count > 0 ? "multipart/form-data; boundary=" + m_boundary : "application/x-www-form-urlencoded";
				return new Dictionary<string, string> { { "Content-Type", type } };
			}
		}

		public byte[] data
		{
			get {
				if (m_files.Count == 0) {
					var s = string.Join("&", m_fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
					return Encoding.UTF8.GetBytes(s);
				}
				var ms = new MemoryStream();
				void Write(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in m_fields) {
					Write("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + f.Value + "\r\n");
				}
				foreach (var f in m_files) {
					Write("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"; filename=\"" + f.Key + ".dat\"\r\nContent-Type: application/octet-stream\r\n\r\n");
					ms.Write(f.Value, 0, f.Value.Length);
					Write("\r\n");
				}
				Write("--" + m_boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		internal HttpExchange m_exchange;

		public string url { get; set; }
		public string method { get; set; }

		public AsyncOperation Send() { return SendWebRequest(); }
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			m_exchange = HttpExchange.Start(method, url, null, null);
			return new UnityWebRequestAsyncOperation(this);
		}

		public bool isDone { get { return m_exchange != null && m_exchange.done; } }
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
		public UnityWebRequest webRequest { get; }
		public override bool isDone { get { return webRequest.isDone; } }
	}
}
