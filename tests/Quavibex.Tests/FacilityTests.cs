/*
 * Tests of the facility screens, driven through a Game harness, each opened in a using block so it
 * is disposed at the end. A test moves through the UI by tapping element paths. It then checks the
 * text dump in game.Screen and the arguments of the requests the client sent (Args, Sent,
 * SentCount), and closes with NoErrors. OpenGarden holds the navigation most tests share. Two
 * tests edit the fake server's player record after StartToHome and before opening the facility, so
 * that the facility screens are opened with the edited values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Quavibex.Tests
{
	public class FacilityTests
	{
		/// <summary>
		/// StartToHome has to run first, because the facility button is tapped from the home
		/// screen; the garden building is then opened from the facility view.
		/// </summary>
		static void OpenGarden(Game game)
		{
			game.StartToHome();
			game.Tap("facilityButton/subButton");
			game.Tap("gardenButton/buildingButton");
		}

		[Fact]
		public void ASeedPlantedInAnEmptyBedGrowsAndAGrownBedIsHarvested()
		{
			using (var game = new Game()) {
				OpenGarden(game);
				game.Tap("m_viewButton");
				// The prefix " 00:09:5" matches any time from 9:50 to 9:59 left on the second bed.
				Assert.Contains("GardenWindow/gardenArea2/restTimeViewer/restText: \" 00:09:5", game.Screen);
				// The countdown follows the device's clock, not the count of one-second ticks.
				game.Host.Wait(20);
				// Captures minutes and seconds, so "00:09:47" gives 9 and 47.
				var rest = Regex.Match(game.Screen, "gardenArea2/restTimeViewer/restText: \" 00:(\\d\\d):(\\d\\d)");
				// 585 seconds is 9:45; the trace above gives 9*60+47 = 587, which passes. Passing
				// rest.Value as the message shows the matched text if the check fails.
				Assert.True(int.Parse(rest.Groups[1].Value) * 60 + int.Parse(rest.Groups[2].Value) >= 585, rest.Value);

				game.Tap("gardenArea1/mainButton");
				game.Tap("seedButton");
				// The chosen seed takes one hour, and the confirmation asks 50 of one resource.
				Assert.Contains("GardenSelectSeedPopUp/restTimeText: \"01:00:00\"", game.Screen);
				game.Tap("startButton");
				Assert.Contains("GardenStartConfirmationPopUp/needResource4Text: \"50\"", game.Screen);
				game.Tap("GardenStartConfirmationPopUp/confirmButton");

				// The plant request carries bed 1, the seed id as a string, and a cost map; the
				// numbers come back as long values.
				var plant = game.Args("Facility.StartPlant");
				Assert.Equal(1L, plant[0]);
				Assert.Equal("4101001", plant[1]);
				Assert.Equal(50L, ((Dictionary<string, object>)plant[2])["resource_4"]);
				Assert.DoesNotContain("GardenSelectSeedPopUp", game.Screen);
				// Bed 1 now counts down from just under an hour.
				Assert.Contains("GardenWindow/gardenArea1/restTimeViewer/restText: \" 00:59:5", game.Screen);

				game.Tap("gardenArea3/mainButton");
				// Tapping bed 3 harvests it, and the request carries only the bed number.
				Assert.Equal(new List<object> { 3L }, game.Args("Facility.Harvest"));
				Assert.Contains("GardenHarvestCompletionPopUp/itemNameText: \"モモ×3\"", game.Screen);
				game.Tap("GardenHarvestCompletionPopUp/closeButton");
				// Once the harvest is done, bed 3 has no countdown left.
				Assert.DoesNotContain("GardenWindow/gardenArea3/restTimeViewer", game.Screen);

				game.Tap("GardenWindow/closeButton");
				game.Tap("GardenView/closeButton");
				// The header indicator is read on the facility view, after both garden screens are
				// closed.
				Assert.Contains("FacilityView/header/_headerSp/resourceslUI/indicators0/resourceText: \"450\"", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void AFacilityLevelUpAsksForTheNextLevelAndPaysItsCost()
		{
			using (var game = new Game()) {
				OpenGarden(game);
				// The garden starts at level 3, so the request must ask for level 4.
				Assert.Contains("GardenView/lvField/nowLvText: \"3\"", game.Screen);
				game.Tap("levelButton");
				Assert.Contains("FacilityBuildingLvUpPopUp/needMoneyText: \"3000\"", game.Screen);
				Assert.Contains("FacilityBuildingLvUpPopUp/needResource1Text: \"200\"", game.Screen);
				game.Tap("FacilityBuildingLvUpPopUp/confirmButton");

				// The request names the building and the target level, not the current one.
				Assert.Equal(new List<object> { "garden", 4L }, game.Args("Facility.UpgradeBuilding"));
				var facility = game.Screen;
				Assert.Contains("== FacilityView", facility);
				Assert.DoesNotContain("GardenView", facility);
				// 9000 is 3000 below the 12000 balance that the inventory sale test starts from.
				Assert.Contains("resourceslUI/moneyText: \"9000\"", facility);
				Assert.Contains("resourceslUI/indicators3/resourceText: \"0\"", facility);
				game.NoErrors();
			}
		}

		[Fact]
		public void WithoutEnoughMagicNeitherAnEarlyFinishNorALevelUpForMagicGoesThrough()
		{
			using (var game = new Game()) {
				game.StartToHome();
				var userId = (string)game.Server.Received.Last()["user_id"];
				var resources = (Dictionary<string, object>)game.Server.Player(userId)["resources"];
				// magic and resource_4 are lowered on the server before the facility is opened, so
				// the popups show the shortage.
				resources["magic"] = 100L;
				resources["resource_4"] = 100L;
				game.Tap("facilityButton/subButton");
				game.Tap("gardenButton/buildingButton");

				// a resource short: the level-up is offered for magic, which is short too
				game.Tap("levelButton");
				game.Tap("FacilityBuildingLvUpPopUp/confirmButton");
				Assert.Contains("FacilityBuildingLvUpMagicPopUp/afterMagicText: \"不足しています\"", game.Screen);
				Assert.Contains("FacilityBuildingLvUpMagicPopUp/confirmButton [button] [disabled]", game.Screen);
				// The tap goes straight through Host, even though the button is disabled, and
				// RunUntilIdle lets any request it might trigger go out before Sent is checked.
				game.Host.Tap("FacilityBuildingLvUpMagicPopUp/confirmButton");
				game.Host.RunUntilIdle();
				Assert.False(game.Sent("Facility.UpgradeBuildingMagic"));
				game.Tap("FacilityBuildingLvUpMagicPopUp/closeButton");
				game.Tap("FacilityBuildingLvUpPopUp/closeButton");

				game.Tap("m_viewButton");
				game.Tap("gardenArea2/mainButton");
				Assert.Contains("GardenImmediateExecutionPopUp/afterMagicText: \"不足しています\"", game.Screen);
				game.Host.Tap("GardenImmediateExecutionPopUp/confirmButton");
				game.Host.RunUntilIdle();
				Assert.False(game.Sent("Facility.SkipWaitPlant"));
				// The popup stays open when no request was sent.
				Assert.Contains("== GardenImmediateExecutionPopUp", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void AfterTheAssignWindowClosesOneRemoveTapSendsOneUnassign()
		{
			using (var game = new Game()) {
				OpenGarden(game);
				game.Tap("assignField/changeButton");
				game.Tap("FacilityAssignWindow/closeButton");
				game.Tap("assignField/removeButton");

				// Exactly one request: the remove tap after the assign window closed must not send
				// a second one.
				Assert.Equal(1, game.SentCount("Facility.UnassignAll"));
				Assert.Equal(new List<object> { "garden" }, game.Args("Facility.UnassignAll"));
				Assert.DoesNotContain("assignChara1/charaObject/levelText", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void TheFacilityTutorialShowsItsGuideAndEndsWithItsOwnCompletionAndTheStrategyTutorialFollows()
		{
			using (var game = new Game()) {
				game.StartToHome();
				var userId = (string)game.Server.Received.Last()["user_id"];
				((Dictionary<string, object>)game.Server.Player(userId)["status"])["tutorial_ids"] = new List<object> {
					new Dictionary<string, object> { { "tutorial_id", 6 }, { "tutorial_stage", 1 } },
					new Dictionary<string, object> { { "tutorial_id", 12 }, { "tutorial_stage", 1 } } };
				game.Tap("facilityButton/subButton");
				Assert.Contains("tutorialPrefab(Clone)/fairy/message: \"施設では英傑を配置して、資源を集められます。\"", game.Screen);
				game.Tap("rayguard/leftButton");
				// Only tutorial 6 is completed by this tap, and its guide then leaves the screen.
				Assert.Equal(new List<object> { 6L }, game.Args("Tutorial.Complete"));
				Assert.DoesNotContain("tutorialPrefab", game.Screen);

				// The strategy guide still appears, because tutorial 12 was left open.
				game.Tap("sidemenu/superMenu/strategyButton");
				Assert.Contains("tutorialPrefab(Clone)/fairy/message: \"戦略では、部隊に戦術を覚えさせられます。\"", game.Screen);
				game.NoErrors();
			}
		}
	}
}
