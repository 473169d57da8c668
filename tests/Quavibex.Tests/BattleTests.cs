using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Quavibex.Tests
{
	public class BattleTests
	{
		/// <summary>
		/// Slider paths for the first ally panel and the first enemy panel. The screen shows each
		/// one as "[slider value/1]".
		/// </summary>
		const string Hikari = "BattleUI/allyPanels/panels0/slider";
		const string Enemy = "BattleUI/enemyPanels/panels0/slider";

		// Home -> quest -> the first stage's deck -> its story, through the selection whose route
		// holds the battle; the game stops in the battle's first quiet moment (the enemy's effect
		// in the second turn).
		static void ToBattle(Game game)
		{
			game.StartToHome();
			game.Tap("HomeView/questButton/subButton");
			game.Tap("questButton");
			game.Tap("m_partButtonPrefab(Clone)/button");
			game.Tap("chaterButtonPrefab(Clone)/button");
			game.Tap("informationWindow/unitButton");
			game.Tap("deckSelectCommon/startButton");
			for (int i = 0; i < 4; i++) game.Tap("clickableArea");
			game.Tap("正面から攻める");
			game.Tap("clickableArea");
			// Confirms that the tap path ended in the battle and not on another story screen.
			Assert.Contains("== BattleView", game.Screen);
		}

		[Fact]
		public void TheStoryBattlePlaysTheServersTurnsAndThePlayersSkillToAWinAndTheResultShowsRankDropsAndGrowth()
		{
			using (var game = new Game()) {
				ToBattle(game);
				var battle = game.Screen;
				// Both calls are made before any tap in the battle: the battle is entered and its
				// first round fetched on the way to the first quiet moment.
				Assert.True(game.Sent("Quest.Battle") && game.Sent("Quest.StartRound"));
				Assert.Contains("BattleUI/questTitle: \"桶狭間の戦い\"", battle);
				Assert.Contains(Hikari + " [slider 1/1]", battle);
				Assert.Contains(Enemy + " [slider 0.5833333/1]", battle);   // 1200 - 500
				Assert.Contains("skillButton/skillValue010 (skill_value3)", battle);   // vitality 30 after the first turn

				// the skill button pauses the battle after the enemy's turn (400 damage to Hikari)
				game.Tap("skillButton/button");
				var skills = game.Screen;
				// 0.6 is 600 of 1000. The 400 damage from the enemy's turn takes a full slider
				// down by four tenths, so Hikari's maximum is 1000.
				Assert.Contains(Hikari + " [slider 0.6/1]", skills);
				Assert.Contains("layout/baseIcon/valueText: \"秘術力：<color=yellow>50</color>\"", skills);
				// The skill value is drawn as digit sprites, and the tens digit went from 3 to 6
				// across the enemy's turn.
				Assert.Contains("skillButton/skillValue010 (skill_value6)", skills);

				game.Tap("BattleSpecialSkillView/recoveryButton");
				// The recovery screen previews the value after recovering, 100, before anything is
				// sent.
				Assert.Contains("BattleRecoveryVitalView/nextValueText: \"100\"", game.Screen);
				game.Tap("BattleRecoveryVitalView/decideButton");
				// Deciding sends Quest.RecoverVitality with the single argument 3, and the
				// recovery button is disabled right after.
				Assert.Equal(new object[] { 3L }, game.Args("Quest.RecoverVitality"));
				Assert.Contains("BattleSpecialSkillView/recoveryButton [button] [disabled]", game.Screen);

				// the skill's script: 300 recovery for Hikari, the enemy falls
				game.Tap("layout/baseIcon/button");
				// Using the skill sends 0 and 3, and the server's script plays out on screen
				// before the next look.
				Assert.Equal(new object[] { 0L, 3L }, game.Args("Quest.PlayerSkill"));
				var end = game.Screen;
				// 0.9 is 600 plus the 300 recovery, out of 1000. The enemy's slider at 0 is its
				// fall.
				Assert.Contains(Hikari + " [slider 0.9/1]", end);
				Assert.Contains(Enemy + " [slider 0/1]", end);
				Assert.Contains("skillButton/skillValue001 (skill_value0)", end);
				Assert.Contains("skillButton/skillValue010 (skill_value1)", end);
				// Both round-closing commands follow the skill within the same run to idle.
				Assert.True(game.Sent("Quest.EndRound") && game.Sent("Quest.Next"));

				// the win goes back to the story after the battle, and its end to the result
				game.Host.RunUntilIdle();
				Assert.Contains("scriptText: \"勝鬨をあげよ！\"", game.Screen);
				// Two taps on the story's text area end it and open the result view.
				game.Tap("clickableArea");
				game.Tap("clickableArea");
				var result = game.Screen;
				Assert.Contains("== QuestResultView", result);
				Assert.Contains("targetFramePrefab(Clone)/targetText: \"魂を失わずに勝利する\"", result);
				Assert.Contains("rankGuage/slider [slider 0.6666666/1]", result);
				Assert.Contains("prizeList/prizeItemIcon0/itemImage (moneySprite)", result);
				Assert.Contains("dropItemIconPrefab(Clone)/quentityText: \"<color=white>×3</color>\"", result);

				// The next button steps from the result to the deck growth, then to the level-up
				// window. 13 appears there both as the user level and as the next level.
				game.Tap("nextBottomButton");
				var deck = game.Screen;
				Assert.Contains("== QuestResultDeckView", deck);
				Assert.Contains("QuestResultDeckView/userLevelText: \"13\"", deck);
				Assert.Contains("cardPrefab(Clone)/levelText: \"21\"", deck);
				Assert.Contains("cardPrefab(Clone)/plusHpText: \"(+12)\"", deck);
				game.Tap("nextBottomButton");
				Assert.Contains("QuestResultLevelUpView/nextLevelText: \"13\"", game.Screen);
				game.Tap("QuestResultLevelUpView/closeButton");
				Assert.Contains("startButton/changeImage (retryOffSprite)", game.Screen);

				// Keeps only Quest.* commands, drops Quest.GetQuestBetStatus wherever it falls,
				// and starts at Quest.MainEnter so earlier quest traffic doesn't count. Take(9)
				// allows further commands after Quest.Finish.
				var order = game.Server.Received.Select(r => (string)r["method"]).Where(m => m.StartsWith("Quest.") && m != "Quest.GetQuestBetStatus").SkipWhile(m => m != "Quest.MainEnter").ToList();
				Assert.Equal(new[] { "Quest.MainEnter", "Quest.NextScenario", "Quest.Battle", "Quest.StartRound", "Quest.RecoverVitality", "Quest.PlayerSkill", "Quest.EndRound", "Quest.Next", "Quest.Finish" }, order.Take(9));
				game.NoErrors();
			}
		}

		[Fact]
		public void GivingUpAsksFirstAndCancellingResumesTheBattleWhereItWas()
		{
			using (var game = new Game()) {
				ToBattle(game);
				// The ask is shown over the paused battle, and the give-up button is disabled
				// while it is up.
				game.Tap("giveupButton");
				var ask = game.Screen;
				Assert.Contains("== BattleGiveupView", ask);
				Assert.Contains(Hikari + " [slider 0.6/1]", ask);   // paused after the second turn
				Assert.Contains("giveupButton [button] [disabled]", ask);

				game.Tap("BattleGiveupView/cancelButton");
				var resumed = game.Screen;
				Assert.DoesNotContain("== BattleGiveupView", resumed);
				// Cancelling closes the view and the battle goes on from the pause: 0.85 is 850 of
				// 1000, which is 250 recovered from 600.
				Assert.Contains(Hikari + " [slider 0.85/1]", resumed);   // the third turn's recovery, not a new round
				// The trailing newline makes sure no [disabled] marker follows, so the button is
				// enabled again.
				Assert.Contains("BattleView/BattleEngine/BattleUI/giveupButton [button]\n", resumed);
				Assert.False(game.Sent("Quest.GiveUp"));
				// A single StartRound plus a sent EndRound show that the paused round was
				// finished, not restarted.
				Assert.Equal(1, game.SentCount("Quest.StartRound"));
				Assert.True(game.Sent("Quest.EndRound"));
				game.NoErrors();
			}
		}

		[Fact]
		public void ALostBattleOffersAContinueAndGivingUpThereShowsTheFailedPopup()
		{
			// A fresh temp folder for each run holds a copy of the shipped server data, so the
			// edits below never touch it. The finally block deletes it even when an assertion
			// fails.
			var data = Path.Combine(Path.GetTempPath(), "quavibex-lose-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(data);
			foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"))) File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
			// the last blow misses and the round ends with the enemy standing
			var round = Path.Combine(data, "Quest.StartRound.json");
			// String.Replace changes nothing if the quoted JSON does not match the file's text
			// exactly, so this pattern must track the data file character for character.
			File.WriteAllText(round, File.ReadAllText(round).Replace("\"value\": 900, \"critical\": false, \"effect_name\": \"\", \"soul\": 1, \"death\": true, \"drop\": 2", "\"value\": 0, \"critical\": false, \"effect_name\": \"\""));
			// The end-of-round answer is replaced wholesale with no win and no next round.
			File.WriteAllText(Path.Combine(data, "Quest.EndRound.json"), "{\"body\": {\"win\": false, \"has_next\": false}}");
			try {
				using (var game = new Game(data)) {
					ToBattle(game);
					// Running to idle twice carries the battle on past the pause where ToBattle
					// stopped, through the end of the round to the continue offer.
					game.Host.RunUntilIdle();
					game.Host.RunUntilIdle();
					var lost = game.Screen;
					// The enemy slider stays at 700 of 1200, because the missed blow took nothing.
					Assert.Contains(Enemy + " [slider 0.5833333/1]", lost);
					Assert.Contains("== BattleContinueView", lost);
					Assert.Contains("BattleContinueView/needValueText: \"200\"", lost);
					Assert.Contains("BattleContinueView/hasValueText: \"300\"", lost);

					// The continue costs 200 and the player has 300, yet cancelling it gives the
					// quest up without a retry. The failed popup then leads back to the quest list
					// with no battle left on screen.
					game.Tap("BattleContinueView/cancelButton");
					Assert.True(game.Sent("Quest.GiveUp"));
					Assert.False(game.Sent("Quest.Retry"));
					var failed = game.Screen;
					Assert.Contains("== QuestFailedPopup", failed);
					game.Tap("QuestFailedPopup/questButton");
					Assert.Contains("== QuestView", game.Screen);
					Assert.DoesNotContain("== BattleView", game.Screen);
					game.NoErrors();
				}
			} finally {
				Directory.Delete(data, true);
			}
		}
	}
}
