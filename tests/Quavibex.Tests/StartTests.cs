/*
 * Checks the start of the game: warning, title and start through to home; a server failure whose
 * popup tap retries; and maintenance that begins after home has loaded. game.Server.Failures and
 * game.Server.Maintenance change the server's answers between steps.
 */
using System.Collections.Generic;
using Xunit;

namespace Quavibex.Tests
{
	public class StartTests
	{
		[Fact]
		public void WarningTitleAndStartReachHomeWithThePlayersData()
		{
			using (var game = new Game()) {
				Assert.Contains("== WarningView", game.Screen);
				game.Tap("background");
				game.Tap("ボイスON");
				Assert.Contains("== TitleView", game.Screen);
				Assert.Contains("versionText: \"Ver.1.12.68\"", game.Screen);

				game.Tap("startButton");

				var home = game.Screen;
				Assert.Contains("== HomeView", home);
				Assert.Contains("nameText: \"Hikari\"", home);
				Assert.Contains("lvText: \"12\"", home);
				Assert.Contains("moneyText: \"12000\"", home);
				Assert.True(game.Sent("General.AppInit") && game.Sent("Home.Get"));
				game.NoErrors();
			}
		}

		[Fact]
		public void AServerErrorShowsItsMessageAndATapRestartsWithoutTheTitle()
		{
			using (var game = new Game()) {
				// Home.Get answers with status 500, which the client shows as error code E02001.
				game.Server.Failures["Home.Get"] = 500;
				game.StartToHome();
				Assert.Contains("== ErrorPopupView", game.Screen);
				Assert.Contains("通信エラーが発生しました。（E02001）", game.Screen);

				game.Server.Failures.Clear();
				game.Tap("ErrorPopupView");

				Assert.Contains("== HomeView", game.Screen);
				Assert.DoesNotContain("TitleView", game.Screen);
				// Two Home.Get requests are sent: the failed one and the retry after the tap, with
				// no pass through the title.
				Assert.Equal(2, game.SentCount("Home.Get"));
				game.NoErrors();
			}
		}

		[Fact]
		public void MaintenanceThatBeginsWhileAViewLoadsRestartsIntoTheMaintenanceView()
		{
			using (var game = new Game()) {
				game.StartToHome();
				// Maintenance is set only after home has loaded, so the mailbox's request meets it
				// and the tap leads to the maintenance view instead of the mailbox.
				game.Server.Maintenance = new Dictionary<string, object> { { "begin_at", 1796900000L }, { "end_at", 1796907200L } };
				game.Tap("_headerSp/noticeButton");
				Assert.Contains("ただいまメンテナンス中です。", game.Screen);

				game.Tap("ErrorPopupView");
				Assert.Contains("== MaintenanceView", game.Screen);
				Assert.DoesNotContain("MailBoxView", game.Screen);
				game.NoErrors();
			}
		}
	}
}
