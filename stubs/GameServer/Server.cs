// Stand-in for the game's server (not rebuilt): it listens on 127.0.0.1 and answers what the
// client sends: the start-up "initialize" request, the guest account API, the debug login,
// asset indices and blank bundles, blank images under img/ and temporary/ with one sprite sheet
// (data/sprite_sheet.json) for every sheet's JSON there, and the RPC envelope {status_code, body,
// user}. Requests are read with the game's own EncryptHelper and Json; each RPC command is
// answered from the file data/<Command>.json ({"body": ..., "user": {"status": {...}, "resources": {...}}} merged into
// the player, "status_code" optional; "cases": [{"args": [...], "body", ...}] answers those args
// instead), with the player's status and resources in every answer. The last User.SetUserSettings
// is kept with the player and answered as General.AppInit's "user_settings"; Quest.Finish, sent
// without args, is answered as if sent the quest id of the last Quest.*Enter; Tutorial.Enter's cases take
// its args followed by the player's stage in that tutorial. An answer's tutorial_ids change the entries
// of their ids, and Tutorial.Complete takes its own id's entry out.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Quavibex;
using Quavibex.AssetBundleManager;
using MiniJSON;
using MJson = MiniJSON.Json;

namespace Quavibex.GameServer
{
	public class Server : IDisposable
	{
		public const int DefaultPort = 8410;

		readonly HttpListener m_listener = new HttpListener();
		readonly string m_dataDir;
		readonly string m_statePath;
		readonly Dictionary<string, object> m_settings;
		readonly object m_gate = new object();
		Dictionary<string, object> m_state;
		int m_serial;

		/// <summary>The server's address, e.g. http://127.0.0.1:8410.</summary>
		public string BaseUrl { get; private set; }
		/// <summary>When set, every request answers 2000 with this period ({"begin_at", "end_at"} unix times).</summary>
		public Dictionary<string, object> Maintenance { get; set; }
		/// <summary>When set, a client of another version gets 1002.</summary>
		public string RequiredVersion { get; set; }
		/// <summary>Status codes to answer instead of the data, by command ("Home.Get" -> 500).</summary>
		public Dictionary<string, int> Failures { get; } = new Dictionary<string, int>();
		/// <summary>Every RPC the server was sent: {"method", "args", "user_id"}, in order.</summary>
		public List<Dictionary<string, object>> Received { get; } = new List<Dictionary<string, object>>();

		public Server(int port, string dataDir = null, string statePath = null)
		{
			BaseUrl = "http://127.0.0.1:" + port;
			m_dataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
			m_statePath = statePath;
			m_settings = (Dictionary<string, object>)((Dictionary<string, object>)MJson.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "ConfigService.json"))))["general"];
			m_state = statePath != null && File.Exists(statePath) ? (Dictionary<string, object>)MJson.Deserialize(File.ReadAllText(statePath)) : null;
			m_state = m_state ?? new Dictionary<string, object> { { "guests", new Dictionary<string, object>() }, { "players", new Dictionary<string, object>() }, { "codes", new Dictionary<string, object>() }, { "sessions", new Dictionary<string, object>() } };
			m_listener.Prefixes.Add(BaseUrl + "/");
		}

		string Setting(string key) { return m_settings.TryGetValue(key, out var v) ? v as string ?? "" : ""; }
		Dictionary<string, object> Table(string name) { return (Dictionary<string, object>)m_state[name]; }

		public void Start()
		{
			m_listener.Start();
			new Thread(Listen) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public void Dispose()
		{
			try { m_listener.Stop(); m_listener.Close(); } catch (ObjectDisposedException) { }
		}

		void Listen()
		{
			while (m_listener.IsListening) {
				HttpListenerContext ctx;
				try { ctx = m_listener.GetContext(); } catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			try {
				var path = ctx.Request.Url.AbsolutePath.Trim('/');
				byte[] body;
				string type = "application/json";
				lock (m_gate) {
					var platform = Setting("OSPlatformPath").Trim('/');
					if (path == "initialize") body = Text(MJson.Serialize(Initialize(ctx.Request.QueryString["version"])));
					else if (path == platform + "/" + Setting("ApiPath").Trim('/')) { body = Text(Rpc(ReadBody(ctx.Request))); type = "text/plain"; }
					else if (path.StartsWith(platform + "/guest/")) body = Text(MJson.Serialize(Guest(path.Substring(platform.Length + 7), ReadForm(ctx.Request))));
					else if (path == platform + "/crash-report") body = Text(MJson.Serialize(new Dictionary<string, object> { { "result", "OK" } }));
					else if (path.StartsWith(Setting("DEBUG_LOGIN_PATH").Trim('/') + "/") && Setting("DEBUG_LOGIN_PATH") != "") body = Text(MJson.Serialize(DebugLogin(path.Substring(Setting("DEBUG_LOGIN_PATH").Trim('/').Length + 1))));
					else if (path.StartsWith("assets/android/")) { body = Asset(path.Substring("assets/android/".Length)); type = "application/octet-stream"; }
					else if (path.StartsWith("img/") || path.StartsWith("temporary/")) { body = path.EndsWith(".json") ? File.ReadAllBytes(Path.Combine(m_dataDir, "sprite_sheet.json")) : Blank(path); type = "application/octet-stream"; }
					else { ctx.Response.StatusCode = 404; body = Text("not found"); }
					Save();
				}
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
			} catch (Exception e) {
				Console.Error.WriteLine("GameServer: " + e);
				ctx.Response.StatusCode = 500;
			}
			ctx.Response.Close();
		}

		static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }
		static string ReadBody(HttpListenerRequest request) { using (var r = new StreamReader(request.InputStream, Encoding.UTF8)) return r.ReadToEnd(); }
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			var form = new Dictionary<string, string>();
			foreach (var pair in ReadBody(request).Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				var i = pair.IndexOf('=');
				form[WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
			}
			return form;
		}
		void Save() { if (m_statePath != null) File.WriteAllText(m_statePath, MJson.Serialize(m_state)); }
		string NewId(string prefix) { return prefix + (++m_serial).ToString("D4") + Guid.NewGuid().ToString("N").Substring(0, 8); }

		// Start-up ----------------------------------------------------------------

		Dictionary<string, object> Initialize(string version)
		{
			var result = new Dictionary<string, object> { { "status_code", 200 }, { "maintenance", false } };
			if (RequiredVersion != null && RequiredVersion != version) { result["status_code"] = 1002; return result; }
			if (Maintenance != null) { result["status_code"] = 2000; result["maintenance"] = Maintenance; return result; }
			result["app_uri"] = BaseUrl;
			result["asset_uri"] = BaseUrl + "/assets";
			result["img_uri"] = BaseUrl + "/img";
			result["temporary_uri"] = BaseUrl + "/temporary";
			return result;
		}

		// Guest accounts --------------------------------------------------------

		Dictionary<string, object> Ok(Dictionary<string, object> body) { return new Dictionary<string, object> { { "result", "OK" }, { "body", body } }; }
		Dictionary<string, object> Ng(int errorCode) { return new Dictionary<string, object> { { "result", "NG" }, { "error_code", errorCode } }; }

		Dictionary<string, object> Guest(string function, Dictionary<string, string> form)
		{
			var guests = Table("guests");
			if (function == "create") {
				var guest = NewGuest(NewPlayer());
				return Ok(new Dictionary<string, object> { { "guest_id", guest["guest_id"] }, { "login_token", guest["login_token"] }, { "restore_code", guest["restore_code"] } });
			}
			form.TryGetValue("guest_id", out var guestId);
			form.TryGetValue("login_token", out var token);
			if (guestId == null || !guests.TryGetValue(guestId, out var found) || (string)((Dictionary<string, object>)found)["login_token"] != token) return Ng((int)-1);
			var me = (Dictionary<string, object>)found;
			var codes = Table("codes");
			form.TryGetValue("linkage_code", out var code);
			switch (function) {
				case "login": {
					var session = NewId("s");
					Table("sessions")[session] = me["user_id"];
					return Ok(new Dictionary<string, object> { { "user_id", me["user_id"] }, { "session_id", session } });
				}
				case "create_code": {
					code = new System.Random().Next(10000000, 99999999).ToString();
					var expire = DateTime.Now.AddDays(1);
					codes[code] = new Dictionary<string, object> { { "user_id", me["user_id"] }, { "expire", new DateTimeOffset(expire).ToUnixTimeSeconds() } };
					return Ok(new Dictionary<string, object> { { "linkage_code", code }, { "expire_at", expire.ToString("yyyy/MM/dd HH:mm") } });
				}
				case "confirm_code":
				case "link": {
					int error = CheckCode(code, (string)me["user_id"]);
					if (error != 0) return Ng(error);
					var target = (string)((Dictionary<string, object>)codes[code])["user_id"];
					var nickname = (string)Status(target)["nickname"];
					if (function == "confirm_code") return Ok(new Dictionary<string, object> { { "nickname", nickname } });
					codes.Remove(code);
					var linked = NewGuest(target);
					return Ok(new Dictionary<string, object> {
						{ "overwrite", "true" }, { "guest_id", linked["guest_id"] }, { "login_token", linked["login_token"] },
						{ "restore_code", linked["restore_code"] }, { "nickname", nickname } });
				}
			}
			return Ng(6);
		}

		// 1: no such code (or the player's own), 2: expired
		int CheckCode(string code, string userId)
		{
			var codes = Table("codes");
			if (string.IsNullOrEmpty(code) || !codes.TryGetValue(code, out var found)) return 1;
			var entry = (Dictionary<string, object>)found;
			if ((string)entry["user_id"] == userId) return 1;
			if (Convert.ToInt64(entry["expire"]) < DateTimeOffset.Now.ToUnixTimeSeconds()) return 2;
			return 0;
		}

		Dictionary<string, object> NewGuest(string userId)
		{
			var guest = new Dictionary<string, object> {
				{ "guest_id", NewId("g") }, { "login_token", Guid.NewGuid().ToString("N") },
				{ "restore_code", Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant() }, { "user_id", userId } };
			Table("guests")[(string)guest["guest_id"]] = guest;
			return guest;
		}

		string NewPlayer()
		{
			var userId = (++m_serial + 1000).ToString();
			while (Table("players").ContainsKey(userId)) userId = (++m_serial + 1000).ToString();
			Table("players")[userId] = MJson.Deserialize(File.ReadAllText(Path.Combine(m_dataDir, "player.json")));
			return userId;
		}

		/// <summary>A player's saved data ({"status", "resources"}) by user id; a test may change it between requests.</summary>
		public Dictionary<string, object> Player(string userId) { return (Dictionary<string, object>)Table("players")[userId]; }
		Dictionary<string, object> Status(string userId) { return (Dictionary<string, object>)Player(userId)["status"]; }

		Dictionary<string, object> DebugLogin(string platformId)
		{
			var known = (List<object>)MJson.Deserialize(File.ReadAllText(Path.Combine(m_dataDir, "debug_login.json")));
			if (!known.Contains(platformId)) return new Dictionary<string, object> { { "status_code", 404 } };
			var userId = "debug-" + platformId;
			if (!Table("players").ContainsKey(userId)) Table("players")[userId] = MJson.Deserialize(File.ReadAllText(Path.Combine(m_dataDir, "player.json")));
			var session = NewId("s");
			Table("sessions")[session] = userId;
			return new Dictionary<string, object> { { "status_code", 200 }, { "user_id", userId }, { "session_id", session } };
		}

		// RPC ---------------------------------------------------------------------

		string Rpc(string requestText)
		{
			var request = (Dictionary<string, object>)MJson.Deserialize(requestText);
			var sessionId = request["key"] as string;
			var key = EncryptHelper.GenerateKey(Setting("ENCRYPT_KEY"), sessionId, request["nonce"] as string);
			var plain = (m_settings["NoEncryptionNetworkResponse"] as bool?) == true;
			var data = (string)request["data"];
			Dictionary<string, object> answer;
			if (EncryptHelper.Md5hex(data + key) != (string)request["hash"]) {
				answer = Envelope(500, "hash mismatch");
			} else {
				var query = (Dictionary<string, object>)MJson.Deserialize(plain ? data : Encoding.UTF8.GetString(EncryptHelper.Decrypt(data, key, Setting("ENCRYPT_IV"))));
				answer = Dispatch(query, sessionId);
			}
			var json = MJson.Serialize(answer);
			if (plain) return json;
			using (var output = new MemoryStream()) {
				using (var gzip = new GZipStream(output, CompressionMode.Compress, true)) gzip.Write(Text(json));
				return Convert.ToBase64String(EncryptHelper.Encrypt(output.ToArray(), key, Setting("ENCRYPT_IV")));
			}
		}

		static Dictionary<string, object> Envelope(int status, string error)
		{
			return new Dictionary<string, object> { { "status_code", status }, { "body", new Dictionary<string, object> { { "error", error } } } };
		}

		Dictionary<string, object> Dispatch(Dictionary<string, object> query, string sessionId)
		{
			var method = query["method"] as string;
			Received.Add(new Dictionary<string, object> { { "method", method }, { "args", query["args"] }, { "user_id", query["user_id"] } });
			if (!Table("sessions").TryGetValue(sessionId ?? "", out var user) || (string)user != query["user_id"] as string) return Envelope(1001, "session");
			var userId = (string)user;
			if (RequiredVersion != null && RequiredVersion != query["client_version"] as string) return Envelope(1002, "version");
			if (Maintenance != null) return Envelope(2000, "maintenance");
			if (Failures.TryGetValue(method, out var failure)) return Envelope(failure, "failure set for " + method);

			var file = Path.Combine(m_dataDir, method + ".json");
			if (!File.Exists(file)) return Envelope(404, "no data for " + method);
			var answer = (Dictionary<string, object>)MJson.Deserialize(File.ReadAllText(file));
			if (answer.TryGetValue("cases", out var cases)) {
				var sent = MJson.Serialize(method == "Quest.Finish" && Player(userId).TryGetValue("quest", out var quest) ? quest : method == "Tutorial.Enter" ? WithStage(userId, (List<object>)query["args"]) : query["args"]);
				answer = ((List<object>)cases).Cast<Dictionary<string, object>>().FirstOrDefault(c => MJson.Serialize(c["args"]) == sent) ?? answer;
			}
			// a popup's confirmation empties the list after the answer: the game counts through the list it has
			var player = method == "Event.ConfirmPopup" ? MJson.Deserialize(MJson.Serialize(Player(userId))) : Player(userId);
			if (answer.TryGetValue("user", out var change)) Merge(Player(userId), (Dictionary<string, object>)change);
			if (method.StartsWith("Quest.") && method.EndsWith("Enter")) Player(userId)["quest"] = new List<object> { ((List<object>)query["args"])[0] };
			if (method == "Tutorial.Complete") Tutorials(userId).RemoveAll(t => IsTutorial(t, ((List<object>)query["args"])[0]));
			if (method == "User.SetUserSettings") Player(userId)["user_settings"] = MJson.Deserialize((string)((List<object>)query["args"])[0]);
			if (method == "General.AppInit" && Player(userId).TryGetValue("user_settings", out var settings)) ((Dictionary<string, object>)answer["body"])["user_settings"] = settings;
			var status = answer.TryGetValue("status_code", out var code) ? Convert.ToInt32(code) : 200;
			return new Dictionary<string, object> {
				{ "status_code", status }, { "body", answer.TryGetValue("body", out var body) ? body : new Dictionary<string, object>() }, { "user", player } };
		}

		static void Merge(Dictionary<string, object> into, Dictionary<string, object> from)
		{
			foreach (var pair in from) {
				if (pair.Value is Dictionary<string, object> sub && into.TryGetValue(pair.Key, out var existing) && existing is Dictionary<string, object> target) Merge(target, sub);
				else if (pair.Key == "tutorial_ids" && into.TryGetValue(pair.Key, out var ids) && ids is List<object> tutorials) {
					// an answer's tutorial entries stand in for the player's entries of the same tutorial ids; the others stay
					var changed = ((List<object>)pair.Value).Cast<Dictionary<string, object>>().ToList();
					tutorials.RemoveAll(t => changed.Any(c => IsTutorial(t, c["tutorial_id"])));
					tutorials.AddRange(changed);
				}
				else into[pair.Key] = pair.Value;
			}
		}

		List<object> Tutorials(string userId) { return (List<object>)Status(userId)["tutorial_ids"]; }
		// whether a tutorial_ids entry is of that tutorial id (as sent or as saved: numbers of either kind)
		static bool IsTutorial(object entry, object id) { return MJson.Serialize(((Dictionary<string, object>)entry)["tutorial_id"]) == MJson.Serialize(id); }

		// Tutorial.Enter's args followed by the player's stage in that tutorial (0 when the player has none)
		List<object> WithStage(string userId, List<object> args)
		{
			var entry = Tutorials(userId).Cast<Dictionary<string, object>>().FirstOrDefault(t => IsTutorial(t, args[0]));
			return args.Concat(new[] { entry != null && entry.TryGetValue("tutorial_stage", out var stage) ? stage : 0L }).ToList();
		}

		// Assets ------------------------------------------------------------------

		byte[] Asset(string name)
		{
			if (name.StartsWith("index_")) return Text(EncryptIndex(Index(name.Split('?')[0])));
			return Blank(name);
		}

		// The main index lists every view's scene in a bundle of its own, the bundles that the
		// loading screen fetches, and the bundles of data/asset_bundles.json ({"bundle": [asset paths]},
		// the assets the game loads by name and can't do without); the other indices are empty.
		Dictionary<string, object> Index(string name)
		{
			var bundles = new List<object>();
			if (name == Engine.MainIndexName) {
				foreach (var view in typeof(ViewBase).Assembly.GetTypes().Where(t => typeof(ViewBase).IsAssignableFrom(t) && !t.IsAbstract)) {
					bundles.Add(Bundle("views/" + view.Name.ToLowerInvariant(), "Assets/Bundles/Raw/Views/" + view.Name + ".unity"));
				}
				foreach (var bundle in new[] { "LoadingTips", "BattleImages", "Icons", "Lwf", "SystemSE", "Characters/chara_s", "Characters/chara_m", "Characters/chara_l",
					"AnimateBG", "Foreground", "ScenarioSE", "SkillNames", "CharactersKo", "CharactersSpecial", "Sound" }) {
					bundles.Add(Bundle(bundle.ToLowerInvariant()));
				}
				var listed = Path.Combine(m_dataDir, "asset_bundles.json");
				if (File.Exists(listed)) {
					foreach (var pair in (Dictionary<string, object>)MJson.Deserialize(File.ReadAllText(listed))) bundles.Add(Bundle(pair.Key, ((List<object>)pair.Value).Cast<string>().ToArray()));
				}
			}
			return new Dictionary<string, object> { { "name", name }, { "bundles", bundles } };
		}

		static Dictionary<string, object> Bundle(string name, params string[] assets)
		{
			return new Dictionary<string, object> { { "name", name }, { "hash", EncryptHelper.Md5hex(name) }, { "assets", assets.Cast<object>().ToList() } };
		}

		static string EncryptIndex(Dictionary<string, object> index)
		{
			using (var output = new MemoryStream()) {
				using (var gzip = new GZipStream(output, CompressionMode.Compress, true)) gzip.Write(Text(MJson.Serialize(index)));
				return Convert.ToBase64String(EncryptHelper.Encrypt(output.ToArray(), AssetIndex.EncryptKey, AssetIndex.EncryptIV));
			}
		}

		// A blank file: the engine stand-in's bundles, textures and sounds are placeholders.
		static byte[] Blank(string name) { return Text(name.EndsWith(".json") ? "{}" : "blank " + name); }
	}
}
