using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Quavibex.GameServer;
using Quavibex.Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quavibex.Tests
{
	/// <summary>
	/// The server stand-in on a free loopback port and a fresh device, with the game booted
	/// through the Player's host. Each test gets its own.
	/// </summary>
	public sealed class Game : IDisposable
	{
		public readonly Server Server;
		public Host Host;
		readonly string m_device;
		readonly string m_settingsDir;

		/// <param name="dataDir">A folder of server data to answer from instead of the server's own.</param>
		/// <param name="settingsDir">A folder holding another settings asset (ConfigService.json).</param>
		public Game(string dataDir = null, string settingsDir = null)
		{
			// Each game gets its own server on its own port and its own device folder, so tests
			// share no saved state.
			Server = new Server(FreePort(), dataDir);
			Server.Start();
			m_device = Path.Combine(Path.GetTempPath(), "quavibex-test-" + Guid.NewGuid().ToString("N"));
			m_settingsDir = settingsDir;
			Restart();
		}

		public static int FreePort()
		{
			// Port 0 asks the OS for a free port, which is released again for the server to bind.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public string Screen { get { return Host.Screen(); } }

		/// <summary>Taps and waits until the game is idle; fails when there is nothing to tap.</summary>
		public void Tap(string labelOrPath)
		{
			// The failure message carries the whole screen, to show what could have been tapped.
			Assert.True(Host.Tap(labelOrPath), "nothing to tap: " + labelOrPath + "\n" + Screen);
			Host.RunUntilIdle();
		}

		/// <summary>Starts the game (again) on this device, server and settings.</summary>
		public void Restart()
		{
			// The same device folder is reused, so whatever the game saved survives a restart.
			Host = new Host(Server.BaseUrl, m_device, m_settingsDir);
			Host.RunUntilIdle();
		}

		/// <summary>From the first start of a new player to Home.</summary>
		public void StartToHome()
		{
			Tap("background");
			Tap("ボイスON");
			Tap("startButton");
		}

		/// <summary>Fails with the errors the game logged since the last look, if any.</summary>
		public void NoErrors()
		{
			var errors = Host.NewErrors();
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}

		/// <summary>
		/// Every request the server received is kept, so these count calls from the whole test,
		/// start included.
		/// </summary>
		public bool Sent(string method) { return Server.Received.Any(r => (string)r["method"] == method); }

		public int SentCount(string method) { return Server.Received.Count(r => (string)r["method"] == method); }

		/// <summary>The arguments of the last call of that command.</summary>
		public List<object> Args(string method) { return (List<object>)Server.Received.Last(r => (string)r["method"] == method)["args"]; }

		public void Dispose()
		{
			Server.Dispose();
			// A missing folder throws DirectoryNotFoundException, which is an IOException, and is
			// ignored like any other failure to delete.
			try { Directory.Delete(m_device, true); } catch (IOException) { }
		}
	}
}
