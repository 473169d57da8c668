using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Quavibex.Tests
{
	// A development build: the debug login by platform id, the debug menu and the test battle.
	public class DevelopmentTests
	{
		// A second settings asset: the shipped one with the debug login (and the development build) set.
		static string DevelopmentSettings(bool development)
		{
			var dir = Path.Combine(Path.GetTempPath(), "quavibex-settings-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var config = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "ConfigService.json"));
			// Replace needs the exact text "\"IsDebugLogin\": false". If the asset's spacing
			// changes, the flag stays false and the debug login view never opens.
			config = config.Replace("\"IsDebugLogin\": false", "\"IsDebugLogin\": true");
			if (development) config = config.Replace("\"IsDevelopment\": false", "\"IsDevelopment\": true");
			File.WriteAllText(Path.Combine(dir, "ConfigService.json"), config);
			return dir;
		}

		[Fact]
		public void TheDebugLoginLeadsThroughTheDebugMenuToHomeAndItsTestBattle()
		{
			var settings = DevelopmentSettings(true);
			try {
				using (var game = new Game(null, settings)) {
					Assert.Contains("DebugLoginView/version: \"Version : 1.12.68\"", game.Screen);
					// The debug login opens without the warning view.
					Assert.DoesNotContain("WarningView", game.Screen);

					Assert.True(game.Host.Type("platformIdField", "1001"));
					game.Tap("loginButton");
					Assert.Contains("== DebugMenuView", game.Screen);
					// Single also proves AppInit was sent exactly once. The user id is "debug-"
					// followed by the typed platform id.
					Assert.Equal("debug-1001", (string)game.Server.Received.Single(r => (string)r["method"] == "General.AppInit")["user_id"]);

					game.Tap("homeButton");
					Assert.Contains("playerLevelUI/nameText: \"Hikari\"", game.Screen);
					game.Tap("HomeView/debugBattleButton");
					Assert.Contains("== TestSelectView", game.Screen);
					// the quest left over is given up
					Assert.True(game.Sent("Quest.HasQuest"));
					// Entering the test select asks for a leftover quest and gives it up before a
					// new one starts.
					Assert.True(game.Sent("Quest.GiveUp"));

					Assert.True(game.Host.Type("questIdUI", "10101"));
					Assert.True(game.Host.Type("deckNoUI", "1"));
					game.Tap("TestSelectView/button");
					// The typed deck 1 goes out as 0.
					Assert.Equal(new object[] { "10101", 0L }, game.Args("Quest.DebugEnter"));
					Assert.Contains("textManager/scriptText: \"試験の出陣だ。\"", game.Screen);
					game.Tap("clickableArea");
					Assert.True(game.Sent("Quest.Finish"));
					Assert.Contains("== QuestResultView", game.Screen);
					game.NoErrors();
				}
			} finally {
				Directory.Delete(settings, true);
			}
		}

		[Fact]
		public void NoIdLogsNobodyInAndAnIdTheServerDoesNotKnowIsLoggedOut()
		{
			var settings = DevelopmentSettings(false);
			try {
				using (var game = new Game(null, settings)) {
					game.Tap("loginButton");
					Assert.Contains("== DebugLoginView", game.Screen);
					// An empty id sends nothing at all.
					Assert.Empty(game.Server.Received);

					// the server answers 404: the player is logged out, and no command can be sent for nobody
					Assert.True(game.Host.Type("platformIdField", "9999"));
					game.Tap("loginButton");
					Assert.Equal(404, UserService.Instance.loginStatusCode);
					Assert.False(UserService.Instance.isLoggedin);
					Assert.Empty(game.Server.Received);
					Assert.Contains("== DebugLoginView", game.Screen);
					// That failed login logs exactly one new error, an ArgumentNullException.
					Assert.Contains("ArgumentNullException", Assert.Single(game.Host.NewErrors()));

					// without the development build, a known id leads straight to Home
					Assert.True(game.Host.Type("platformIdField", "1002"));
					game.Tap("loginButton");
					Assert.Contains("playerLevelUI/nameText: \"Hikari\"", game.Screen);
					// Without the development build, Home has no debug battle button.
					Assert.DoesNotContain("debugBattleButton", game.Screen);
				}
			} finally {
				Directory.Delete(settings, true);
			}
		}
	}
}
