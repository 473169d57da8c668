/*
 * Checks the home screen built from the server's data: the header, the information popup, the
 * chain of popups after an unread login bonus, a disabled menu button, and options that persist
 * over a restart. Assertions read game.Screen, a text dump in which each element appears as its
 * path and text, with flags such as [button] and [disabled]. DataWith copies the server's data
 * files into a new temporary directory and edits them. The tests that use it pass that directory
 * to Game and delete it in finally. Lines sorts a dump so that two dumps compare without regard to
 * order.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Quavibex.Tests
{
	public class HomeTests
	{
		[Fact]
		public void HomeShowsThePlayerInItsHeaderAndItsReportsInTheInformationPopup()
		{
			using (var game = new Game()) {
				game.StartToHome();

				var home = game.Screen;
				Assert.Contains("_headerSp/playerLevelUI/nameText: \"Hikari\"", home);
				Assert.Contains("_headerSp/playerLevelUI/lvText: \"12\"", home);
				Assert.Contains("_headerSp/resourceslUI/magicText: \"300\"", home);
				Assert.Contains("_headerSp/resourceslUI/indicators0/resourceText: \"500\"", home);
				Assert.Contains("_headerSp/noticeButton/m_information/m_informationText: \"2\"", home);
				Assert.Contains("HomeView/kaakunText: \"部隊の編成を見直してみませんか？\"", home);
				Assert.Contains("eventBannerPrefab(Clone)/image (quest_week_2b6f0e11)", home);
				Assert.Contains("eventFixBanner/eventBanner/image (gacha_5e02b7c9)", home);

				game.Tap("informationButton");
				var popup = game.Screen;
				Assert.Contains("== HomeInformationPopUp", popup);
				Assert.Contains("messageText: \"通知の設定ができるようになりました\"", popup);
				Assert.Contains("messageText: \"遠征部隊が帰還しました\"", popup);
				Assert.Contains("HomeInformationPopUp/_pagerText: \"1/1頁\"", popup);

				// the first report leads to the options; closing them saves the settings and reloads the reports
				game.Tap("infotmationButton");
				Assert.Equal(new object[] { "1" }, game.Args("Report.ConfirmReport"));
				Assert.Contains("== OptionView", game.Screen);
				// The count taken before closing lets the check below show that closing the
				// options sends exactly one more Report.GetReports.
				int reports = game.SentCount("Report.GetReports");
				game.Tap("OptionView/endButton");
				Assert.DoesNotContain("== OptionView", game.Screen);
				Assert.True(game.Sent("User.SetUserSettings"));
				Assert.Equal(reports + 1, game.SentCount("Report.GetReports"));

				game.Tap("HomeInformationPopUp/closeButton");
				Assert.DoesNotContain("HomeInformationPopUp", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void AnUnreadLoginBonusShowsTheDaysBonusThenTheEventsThenTheUnfinishedQuest()
		{
			// Each change swaps one exact text in a data file. Here the player gets an unread
			// login bonus, and Home.Get reports a quest in progress, which brings up the last
			// popup.
			var data = DataWith(("player.json", "\"unread_login_bonus\": false", "\"unread_login_bonus\": true"), ("Home.Get.json", "\"has_quest\": false", "\"has_quest\": true"));
			try {
				using (var game = new Game(data)) {
					game.StartToHome();
					var bonus = game.Screen;
					Assert.Contains("LoginBonusView/totalCountText: \"12\"", bonus);
					Assert.Contains("LoginBonusView/todayItemText: \"戦貨×10\"", bonus);
					Assert.True(game.Sent("LoginBonus.GetUnreadInfo"));

					game.Tap("LoginBonusView/nextButton");
					Assert.Contains("balloonText: \"今回は\\n<color=yellow>戦貨×10</color>\\nが奉納されました！\"", game.Screen);
					game.Tap("LoginBonusView/nextButton");
					// Two more taps step through the rest of the daily bonus, after which the
					// event bonus view has replaced it.
					game.Tap("LoginBonusView/nextButton");

					var special = game.Screen;
					Assert.DoesNotContain("== LoginBonusView", special);
					Assert.Contains("== Event16122801LoginBonusView", special);
					Assert.Contains("Event16122801LoginBonusView/nameText: \"ヒカリ\"", special);
					// Three taps step through the event bonus to its end, which opens the
					// unfinished quest popup.
					for (int i = 0; i < 3; i++) game.Tap("Event16122801LoginBonusView/nextButton");

					Assert.Contains("== NotClearInformationPopUp", game.Screen);
					game.Tap("stopButton");
					Assert.True(game.Sent("Quest.GiveUp"));
					Assert.DoesNotContain("NotClearInformationPopUp", game.Screen);
					game.NoErrors();
				}
			} finally {
				// The copied data is removed even when an assertion above fails.
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void AMenuButtonTheCodeDisablesForThePlayerDoesNothing()
		{
			using (var game = new Game()) {
				game.StartToHome();
				var before = Lines(game.Screen);
				// The request count taken before the tap lets the check below show that the
				// disabled button sent nothing.
				int sent = game.Server.Received.Count;

				// no garden yet (status.garden is absent): the side menu's garden button is disabled
				Assert.Contains("HomeView/sidemenu/superMenu/gardenButton [button] [disabled]", before);
				game.Tap("superMenu/gardenButton");

				// Sorted line lists are compared because the banners rotate, so the same screen
				// can list its lines in another order.
				Assert.Equal(before, Lines(game.Screen));
				Assert.Equal(sent, game.Server.Received.Count);
				game.NoErrors();
			}
		}

		[Fact]
		public void OptionsSetOffStayOffAfterTheGameIsStartedAgain()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("optionButton");
				game.Tap("leaveSetButton/defaultOffButton");
				game.Tap("helpSetButton/defaultOffButton");
				game.Tap("OptionView/endButton");

				// After Restart the title comes first, hence the start tap. Both off buttons then
				// show as disabled, which is what this test takes as the settings kept.
				game.Restart();
				game.Tap("startButton");
				game.Tap("optionButton");
				var options = game.Screen;
				Assert.Contains("OptionView/leaveSetButton/defaultOffButton [button] [disabled]", options);
				Assert.Contains("OptionView/helpSetButton/defaultOffButton [button] [disabled]", options);
				game.NoErrors();
			}
		}

		// What the screen shows, in any order (the event banners rotate).
		static string[] Lines(string screen) { return screen.Split('\n').OrderBy(l => l, StringComparer.Ordinal).ToArray(); }

		// A copy of the server's data with some text in some files replaced.
		internal static string DataWith(params (string file, string from, string to)[] changes)
		{
			// A dash-free Guid gives each call a directory of its own, so tests running side by
			// side never share files.
			var dir = Path.Combine(Path.GetTempPath(), "quavibex-data-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// Only the top-level files of the build output's data folder are copied;
			// subdirectories are not.
			foreach (var f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"))) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
			foreach (var (file, from, to) in changes) {
				var path = Path.Combine(dir, file);
				var text = File.ReadAllText(path);
				// Replace does nothing when the text is absent, so this check makes an outdated
				// edit fail here instead of leaving the data unchanged. Replace also changes every
				// occurrence, not only the first.
				Assert.Contains(from, text);
				File.WriteAllText(path, text.Replace(from, to));
			}
			return dir;
		}
	}
}
