/*
 * Checks the mailbox and the missions opened from the home header. Each test compares the header's
 * counters and resources against what the server answered after receiving. ArgsOf serializes the
 * args of the latest request of a method to JSON, so the opened mail ids compare as one short
 * string such as [[1,2,3]].
 */
using Xunit;
using MJson = MiniJSON.Json;

namespace Quavibex.Tests
{
	public class MailMissionTests
	{
		const string Header = "HomeView/header/_headerSp/";

		static string ArgsOf(Game game, string method)
		{
			// Serializing turns the nested list of decoded values into one string, so a single
			// equality checks both the ids and their nesting.
			return MJson.Serialize(game.Args(method));
		}

		[Fact]
		public void ReceivingAMailAndAMissionPrizeUpdatesTheHeader()
		{
			using (var game = new Game()) {
				game.StartToHome();
				Assert.Contains(Header + "noticeButton/m_information/m_informationText: \"2\"", game.Screen);

				game.Tap("_headerSp/noticeButton");
				Assert.Contains("mailPrefab(Clone)/subject: \"メンテナンスのお詫び\"", game.Screen);
				Assert.Contains("mailPrefab(Clone)/limit: \"受け取り期限：27/01/31/23：59\"", game.Screen);
				Assert.True(game.Sent("MailBox.Update") && game.Sent("MailBox.GetSubjects"));

				game.Tap("receiveButton");
				// Mail id 1 is opened on its own, as a one-element list inside the args list.
				Assert.Equal("[[1]]", ArgsOf(game, "MailBox.Open"));
				var screen = game.Screen;
				Assert.Contains("MailReceivingView/obtainment: \"御統珠 50\"", screen);
				// The header follows the answer: magic goes from 300 to 350 for the 50 received,
				// and the unread badge drops from 2 to 1.
				Assert.Contains(Header + "resourceslUI/magicText: \"350\"", screen);
				Assert.Contains(Header + "noticeButton/m_information/m_informationText: \"1\"", screen);
				game.Tap("completeButton");
				game.Tap("MailBoxView/closeButton");

				game.Tap("_headerSp/missionButton");
				Assert.Contains("missionFramePrefab(Clone)/missionNameText: \"クエストを3回クリアする\"", game.Screen);
				Assert.Contains("tabButtons0/confirmedIcon/confirmedText: \"2\"", game.Screen);
				game.Tap("achievementButton");
				Assert.Equal("[[101]]", ArgsOf(game, "Mission.Confirm"));
				screen = game.Screen;
				Assert.Contains("MissionPrizeView/messageText: \"上記の報酬を受け取りました\"", screen);
				Assert.Contains(Header + "resourceslUI/moneyText: \"12500\"", screen);
				Assert.Contains(Header + "missionButton/m_information/m_informationText: \"1\"", screen);
				game.Tap("MissionPrizeView/closeButton");
				game.Tap("MissionView/closeButton");

				Assert.DoesNotContain("MissionView", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void AnExpiredMailIsShownAsNotReceivedAndAddsNothing()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("_headerSp/noticeButton");

				// "#3" picks the third match of receiveButton, which opens mail id 3, the expired
				// one in the data.
				game.Tap("receiveButton#3");
				Assert.Equal("[[3]]", ArgsOf(game, "MailBox.Open"));
				var screen = game.Screen;
				Assert.Contains("== MailUnreceivingView", screen);
				Assert.Contains("MailUnreceivingView/limit: \"受け取り期限 : 26/12/09まで\"", screen);
				// Money stays at 12000 and the badge stays at 2, so the expired mail changed
				// nothing.
				Assert.Contains(Header + "resourceslUI/moneyText: \"12000\"", screen);
				Assert.Contains(Header + "noticeButton/m_information/m_informationText: \"2\"", screen);
				game.Tap("MailUnreceivingView/closeButton");
				Assert.DoesNotContain("MailUnreceivingView", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void ReceivingAllListsTheMailsNotReceivedThenTheOnesReceived()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("_headerSp/noticeButton");
				game.Tap("receiveAllButton");
				game.Tap("submitButton");
				// Receive all sends every mail id in one request. The results come back in two
				// lists: the mails not received, shown first, then those received, shown once the
				// first list is closed.
				Assert.Equal("[[1,2,3]]", ArgsOf(game, "MailBox.Open"));
				Assert.Contains("MailUnreceivingAllView/scrollPager/content/resultPrefab(Clone)/obtainment: \"界貨  800\"", game.Screen);
				Assert.DoesNotContain("御統珠  50", game.Screen);

				game.Tap("MailUnreceivingAllView/closeButton");
				var screen = game.Screen;
				Assert.Contains("MailReceivingAllView/scrollPager/content/resultPrefab(Clone)/obtainment: \"御統珠  50\"", screen);
				Assert.Contains("MailReceivingAllView/scrollPager/content/resultPrefab(Clone)/obtainment: \"回復薬  3\"", screen);
				// With every receivable mail taken, the badge disappears from the header
				// altogether.
				Assert.DoesNotContain(Header + "noticeButton/m_information", screen);
				game.Tap("completeButton");
				Assert.DoesNotContain("MailReceivingAllView", game.Screen);
				game.NoErrors();
			}
		}
	}
}
