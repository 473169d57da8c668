/*
 * Plays the first and second gacha and the first tutorial's draw, checking the draw commands'
 * arguments and the result screens. Args serializes a command's last arguments to JSON so they can
 * be compared as one string. ChooseTwoAndDraw is the shared run from choosing two cards to the
 * start of the draw.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Quavibex.Tests
{
	public class GachaTests
	{
		static string Args(Game game, string method)
		{
			// MiniJSON renders the list compactly, for example [10111001,10211001,0,250].
			return MiniJSON.Json.Serialize(game.Args(method));
		}

		// Choose the first two cards of the list, confirm them and start the draw.
		static void ChooseTwoAndDraw(Game game)
		{
			game.Tap("charSelect1Button");
			// Two frame taps pick the first two cards before OK confirms them.
			game.Tap("frameButton");
			game.Tap("frameButton");
			game.Tap("okButton");
			game.Tap("gachaButton/button");
			game.Tap("GachaCheckDrawView/startButton");
		}

		[Fact]
		public void TwoCardsChosenInTheFirstGachaAreSentAndTheNewCardIsShown()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("gachaButton/subButton");
				game.Tap("generation1Button");
				Assert.Contains("selectMessageText: \"二体の神代英傑を選択してください\"", game.Screen);

				// Drawing before two cards are chosen does nothing.
				game.Tap("gachaButton/button");
				// Without two cards chosen, the check view never opens.
				Assert.DoesNotContain("GachaCheckDrawView", game.Screen);
				Assert.Contains("selectMessageText: \"二体の神代英傑を選択してください\"", game.Screen);

				ChooseTwoAndDraw(game);
				// The two chosen card ids, then 0 and 250.
				Assert.Equal("[10111001,10211001,0,250]", Args(game, "Gacha.DrawGeneration_1"));

				// The answer's price differs from the one shown: the change is shown first.
				Assert.Contains("GachaChangeNeedMagicView/afterNumText: \"200\"", game.Screen);
				// The header shows 100 magic while the price change is up.
				Assert.Contains("resourceslUI/magicText: \"100\"", game.Screen);
				game.Tap("GachaChangeNeedMagicView/closeButton");
				Assert.Contains("messageFrame/messageText: \"我が剣を継ぐ者よ。\"", game.Screen);
				game.Tap("nextButton");
				game.Tap("nextButton");
				game.Tap("nextButton");

				var result = game.Screen;
				Assert.Contains("== GachaResultGeneration1View", result);
				Assert.Contains("nameText: \"カグツチ\"", result);
				Assert.Contains("hpText: \"820\"", result);
				game.NoErrors();
			}
		}

		[Fact]
		public void TheSecondGachaSendsTheChosenCardsAndARetryWithoutEnoughMagicCannotStart()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("gachaButton/subButton");
				game.Tap("generation2Button");
				ChooseTwoAndDraw(game);
				// The second gacha sends its cards' ids, 11 and 12, with the same 0 and 250.
				Assert.Equal("[11,12,0,250]", Args(game, "Gacha.DrawGeneration_2"));
				game.Tap("nextButton");
				game.Tap("nextButton");
				game.Tap("nextButton");
				Assert.Contains("GachaResultGeneration2View/nameText: \"アマテラス\"", game.Screen);

				game.Tap("retryButton");
				game.Tap("gachaButton/button");
				var check = game.Screen;
				// A retry needs 250 with only 50 left, and the shortfall is shown in red. Start is
				// disabled, and tapping it sends no second draw.
				Assert.Contains("beforeMagicText: \"50<color=red>(-250)</color>\"", check);
				Assert.Contains("noMagicText: \"魔法石が足りません\"", check);
				Assert.Contains("GachaCheckDrawView/startButton [button] [disabled]", check);
				game.Tap("GachaCheckDrawView/startButton");
				Assert.Equal(1, game.SentCount("Gacha.DrawGeneration_2"));
			}
		}

		[Fact]
		public void ThePlayerInTheFirstTutorialDrawsWithTheTutorialCommandsAndDecides()
		{
			using (var game = new Game()) {
				game.StartToHome();
				// The player is found by the user_id of the last request and given tutorial 1 at
				// stage 1 before the gacha opens, so the tutorial path is taken.
				var userId = (string)game.Server.Received.Last()["user_id"];
				((Dictionary<string, object>)game.Server.Player(userId)["status"])["tutorial_ids"] =
					new List<object> { new Dictionary<string, object> { { "tutorial_id", 1 }, { "tutorial_stage", 1 } } };
				game.Tap("gachaButton/subButton");
				game.Tap("generation1Button");
				Assert.True(game.Sent("Tutorial.Enter"));
				Assert.Contains("tutorialPrefab(Clone)/fairy/message: \"ようこそ！まずは二体の英傑から、新たな英傑を生み出しましょう。\"", game.Screen);
				game.Tap("rayguard/leftButton");

				ChooseTwoAndDraw(game);
				// The tutorial draw sends only the two card ids, under the tutorial command
				// instead of the gacha's.
				Assert.Equal("[10111001,10211001]", Args(game, "Tutorial.DrawTutorial_1"));
				Assert.False(game.Sent("Gacha.DrawGeneration_1"));
				game.Tap("nextButton");
				game.Tap("nextButton");
				game.Tap("nextButton");
				Assert.Contains("GachaResultGeneration1View/nameText: \"タケル\"", game.Screen);

				game.Tap("retryTutorialNextButton");
				game.Tap("GachaTutorialDecideView/okButton");
				Assert.True(game.Sent("Tutorial.DecideTutorial_2"));
				Assert.Contains("tutorialPrefab(Clone)/fairy/message: \"新たな英傑が仲間になりましたね！\"", game.Screen);
				game.Tap("rayguard/leftButton");
				// Completing sends the tutorial id 1 and returns to Home.
				Assert.Equal(new List<object> { 1L }, game.Args("Tutorial.Complete"));
				Assert.Contains("== HomeView", game.Screen);
				game.NoErrors();
			}
		}
	}
}
