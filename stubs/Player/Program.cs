// The Player's command line: dotnet run --project stubs/Player [--script FILE] [--server URL]
// [--data DIR] [--settings DIR]. Commands, one a line: screen, tap LABEL-OR-PATH[#N],
// touch PATH[#N] X Y (a tap at that screen point), hold LABEL-OR-PATH SECONDS, type PATH TEXT,
// slide PATH VALUE, pick PATH[#N] OPTION (a dropdown's option, by its text or number), back (the
// device's back key), send OBJECT METHOD [TEXT] (the web page's SendMessage to a WebGL build),
// wait SECONDS, quit. After each command it runs frames until the game is idle and prints what
// changed on the screen (+ new lines, - gone lines) and any error the game logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Quavibex.Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string script = null, server = null, data = null, settings = null;
			for (int i = 0; i < args.Length; i++) {
				switch (args[i]) {
					case "--script": script = args[++i]; break;
					case "--server": server = args[++i]; break;
					case "--data": data = args[++i]; break;
					case "--settings": settings = args[++i]; break;
				}
			}
			var input = script != null ? new StringReader(File.ReadAllText(script)) : Console.In;
			if (Environment.GetEnvironmentVariable("QUAVIBEX_TRACE") != null) UnityEngine.Debug.Logged += (type, message) => Console.WriteLine("  [" + type + "] " + message.Split('\n')[0]);
			var host = new Host(server, data, settings);
			host.RunUntilIdle();
			var before = host.Screen();
			Console.Write(before);
			PrintErrors(host);
			string line;
			while ((line = input.ReadLine()) != null) {
				line = line.Trim();
				if (line == "" || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				var parts = line.Split(new[] { ' ' }, 2);
				var arg = parts.Length > 1 ? parts[1].Trim() : "";
				switch (parts[0]) {
					case "quit": return 0;
					case "screen": Console.Write(host.Screen()); continue;
					case "tap": if (!host.Tap(arg)) Console.WriteLine("nothing to tap: " + arg); break;
					case "touch": {
						var p = arg.Split(' ');
						if (p.Length < 3 || !host.Tap(string.Join(" ", p.Take(p.Length - 2)), new UnityEngine.Vector2(float.Parse(p[p.Length - 2], CultureInfo.InvariantCulture), float.Parse(p[p.Length - 1], CultureInfo.InvariantCulture)))) Console.WriteLine("nothing to touch: " + arg);
						break;
					}
					case "type": {
						var p = arg.Split(new[] { ' ' }, 2);
						if (!host.Type(p[0], p.Length > 1 ? p[1] : "")) Console.WriteLine("no input field: " + p[0]);
						break;
					}
					case "slide": {
						var p = arg.Split(new[] { ' ' }, 2);
						if (p.Length < 2 || !host.Slide(p[0], float.Parse(p[1], CultureInfo.InvariantCulture))) Console.WriteLine("no slider: " + p[0]);
						break;
					}
					case "pick": {
						var p = arg.Split(new[] { ' ' }, 2);
						if (p.Length < 2 || !host.Pick(p[0], p[1])) Console.WriteLine("no such option: " + arg);
						break;
					}
					case "hold": {
						var at = arg.LastIndexOf(' ');
						Action held = () => { var now = host.Screen(); PrintChanges(before, now); PrintErrors(host); before = now; };
						if (at < 0 || !host.Hold(arg.Substring(0, at), float.Parse(arg.Substring(at + 1), CultureInfo.InvariantCulture), default, held)) Console.WriteLine("nothing to hold: " + arg);
						break;
					}
					case "back": host.Back(); break;
					case "send": {
						var p = arg.Split(new[] { ' ' }, 3);
						if (p.Length < 2 || !host.Send(p[0], p[1], p.Length > 2 ? p[2] : null)) Console.WriteLine("no object: " + p[0]);
						break;
					}
					case "wait": host.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
					default: Console.WriteLine("unknown command: " + parts[0]); continue;
				}
				host.RunUntilIdle();
				var after = host.Screen();
				PrintChanges(before, after);
				PrintErrors(host);
				before = after;
			}
			return 0;
		}

		static void PrintChanges(string before, string after)
		{
			var old = before.Split('\n').Where(l => l != "").ToList();
			var now = after.Split('\n').Where(l => l != "").ToList();
			foreach (var l in old.Except(now)) Console.WriteLine("- " + l);
			foreach (var l in now.Except(old)) Console.WriteLine("+ " + l);
		}

		static void PrintErrors(Host host)
		{
			foreach (var e in host.NewErrors()) Console.WriteLine("! " + (Environment.GetEnvironmentVariable("QUAVIBEX_TRACE") != null ? e : e.Split('\n')[0]));
		}
	}
}
