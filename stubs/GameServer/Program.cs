// The server stand-in's command line: dotnet run --project stubs/GameServer [--port N]
// [--state FILE] [--data DIR] [--maintenance] [--version V] [--fail Command=Code]...
using System;
using System.Collections.Generic;
using System.IO;

namespace Quavibex.GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = Server.DefaultPort;
			string state = Path.Combine(Path.GetTempPath(), "Quavibex", "server-state.json");
			string data = null;
			var failures = new Dictionary<string, int>();
			bool maintenance = false;
			string version = null;
			for (int i = 0; i < args.Length; i++) {
				switch (args[i]) {
					case "--port": port = int.Parse(args[++i]); break;
					case "--state": state = args[++i]; break;
					case "--data": data = args[++i]; break;
					case "--maintenance": maintenance = true; break;
					case "--version": version = args[++i]; break;
					case "--fail": { var p = args[++i].Split('='); failures[p[0]] = int.Parse(p[1]); break; }
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(state));
			using (var server = new Server(port, data, state)) {
				if (maintenance) {
					var now = DateTimeOffset.Now.ToUnixTimeSeconds();
					server.Maintenance = new Dictionary<string, object> { { "begin_at", now - 3600 }, { "end_at", now + 3600 } };
				}
				server.RequiredVersion = version;
				foreach (var f in failures) server.Failures[f.Key] = f.Value;
				server.Start();
				Console.WriteLine("Game server stand-in on " + server.BaseUrl + " (Ctrl+C to stop)");
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
