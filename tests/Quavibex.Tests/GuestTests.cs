/*
 * Drives the game through its title-side flows and checks both what the server received and what
 * the screen shows. Each test builds a Game, which owns a running server and a host. The linkage
 * test also starts a second Host against the same server, with a data directory of its own, so a
 * code issued on the first device can be entered on the second. LastUserId reads the user id of
 * the latest request of a method. Tap taps on a Host, runs it until idle, and fails with the
 * screen dump when nothing matched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quavibex.Helpers;
using Quavibex.Player;
using Xunit;

namespace Quavibex.Tests
{
	// The title side: linking a guest account to another device, maintenance and version up.
	public class GuestTests
	{
		/// <summary>
		/// Picks the most recent request of that method, so a call made after a later Home.Get
		/// gives the player the server saw last. Last throws if no such request was sent.
		/// </summary>
		static string LastUserId(Game game, string method)
		{
			return (string)game.Server.Received.Last(r => (string)r["method"] == method)["user_id"];
		}

		/// <summary>
		/// Host.Tap returns false when no element matched the label or path; the failure message
		/// then carries the whole screen.
		/// </summary>
		static void Tap(Host host, string labelOrPath)
		{
			Assert.True(host.Tap(labelOrPath), "nothing to tap: " + labelOrPath + "\n" + host.Screen());
			host.RunUntilIdle();
		}

		[Fact]
		public void ALinkageCodeIssuedOnOneDeviceBringsThatPlayerToAnother()
		{
			using (var game = new Game()) {
				game.StartToHome();
				var player = LastUserId(game, "Home.Get");
				game.Tap("titleButton");
				game.Tap("dataLinkButton");
				game.Tap("modelChangeIssueButton");
				var issued = game.Screen;
				Assert.Contains("== GuestLinkageIssueView", issued);
				Assert.Matches("GuestLinkageIssueView/limitText: \"有効期限 \\d{4}/\\d\\d/\\d\\d \\d\\d:\\d\\d\"", issued);
				// The code is read from the rendered text. If the pattern does not match,
				// Groups[1].Value is empty and the later steps on the other device fail.
				var code = Regex.Match(issued, "GuestLinkageIssueView/codeText: \"(\\d+)\"").Groups[1].Value;

				// A new temporary directory gives the second device storage of its own, so it
				// starts with no player and shares nothing with the first device.
				var device = Path.Combine(Path.GetTempPath(), "quavibex-test-" + Guid.NewGuid().ToString("N"));
				try {
					var other = new Host(game.Server.BaseUrl, device);
					other.RunUntilIdle();
					// The second device passes the warning screen the way a new install does
					// before it reaches the title's data link buttons.
					Tap(other, "background");
					Tap(other, "ボイスON");
					Tap(other, "dataLinkButton");
					Tap(other, "modelChangeInputButton");

					// A wrong code: the view says so and stays
					Assert.True(other.Type("codeField", "00000000"));
					Tap(other, "confirmButton");
					Assert.Contains("GuestLinkageInputView/errorMessage: \"連動コードが間違っています\"", other.Screen());
					Assert.DoesNotContain("GuestLinkageConfirmView", other.Screen());

					Assert.True(other.Type("codeField", code));
					Tap(other, "confirmButton");
					Assert.Contains("GuestLinkageConfirmView/nameText: \"Hikari\"", other.Screen());
					Tap(other, "GuestLinkageConfirmView/agreeToggle");
					Tap(other, "GuestLinkageConfirmView/startButton");
					Assert.Contains("GuestRestoreView/nicknameText: \"Hikari\"", other.Screen());
					Assert.Matches("GuestRestoreView/restoreCodeText: \"\\w+\"", other.Screen());
					Tap(other, "GuestRestoreView/agreeToggle");
					Tap(other, "GuestRestoreView/startButton");
					Assert.Contains("== TitleView", other.Screen());

					Tap(other, "startButton");
					Assert.Contains("== HomeView", other.Screen());
					// The second device's Home.Get is now the newest request, so equal user ids
					// show the server treats it as the same player.
					Assert.Equal(player, LastUserId(game, "Home.Get"));
					var errors = other.NewErrors();
					Assert.True(errors.Count == 0, string.Join("\n", errors));
				} finally {
					// Deletion is best effort: an IOException is ignored so it cannot replace the
					// test's own result.
					try { Directory.Delete(device, true); } catch (IOException) { }
				}
			}
		}

		[Fact]
		public void MaintenanceShowsItsPeriodAndTheGameComesBackWhenItIsOver()
		{
			using (var game = new Game()) {
				// Both instants are Unix seconds, 7200 apart. The expected schedule text is built
				// from them with the same helper the view's text is compared against.
				long begin = 1796900000, end = 1796907200;
				game.Server.Maintenance = new Dictionary<string, object> { { "begin_at", begin }, { "end_at", end } };
				game.StartToHome();
				Assert.Contains("ただいまメンテナンス中です。", game.Screen);

				game.Tap("ErrorPopupView");
				Assert.Contains("== MaintenanceView", game.Screen);
				Assert.Contains("MaintenanceView/schedule: \"メンテナンス期間\\n" + TimeHelper.GetLocalTimeString(begin) + " 〜 " + TimeHelper.GetLocalTimeString(end) + "\"", game.Screen);

				// Maintenance is cleared before the tap. The loop then waits up to 20 times, 0.1
				// each, for the end view to appear.
				game.Server.Maintenance = null;
				Assert.True(game.Host.Tap("frame"));
				var shown = false;
				for (int i = 0; i < 20 && !shown; i++) {
					game.Host.Wait(0.1f);
					shown = game.Screen.Contains("== MaintenanceEndView");
				}
				Assert.True(shown, game.Screen);
				game.Host.RunUntilIdle();
				Assert.Contains("== HomeView", game.Screen);
			}
		}

		[Fact]
		public void AClientOfAnOldVersionIsSentToTheStore()
		{
			using (var game = new Game()) {
				// A required version above the client's makes the start end in the error popup
				// that leads to the version-up view.
				game.Server.RequiredVersion = "9.0.0";
				game.StartToHome();
				game.Tap("ErrorPopupView");
				Assert.Contains("== VersionUpView", game.Screen);

				// Clearing the recorded URLs first makes the equality below prove that exactly one
				// URL was opened, by this tap.
				UnityEngine.Application.OpenedUrls.Clear();
				game.Tap("VersionUpView");
				Assert.Equal(new[] { game.Server.BaseUrl + "/review" }, UnityEngine.Application.OpenedUrls);
			}
		}
	}
}
