/*
 * Plays a main quest stage through its story and checks the deck screen's rules. ToDeckSelect
 * walks from home through quest, part and chapter to the first stage's deck screen, which three of
 * the tests share. The fourth test edits the quest list data so that a second part exists. Story
 * scenes advance on taps of clickableArea. The requests Quest.MainEnter, Quest.NextScenario and
 * Quest.Finish are checked by their args or by their counts.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Quavibex.Tests
{
	public class QuestTests
	{
		// Home -> quest -> part -> chapter -> the first stage's deck screen.
		static void ToDeckSelect(Game game)
		{
			game.StartToHome();
			game.Tap("HomeView/questButton/subButton");
			game.Tap("questButton");
			game.Tap("m_partButtonPrefab(Clone)/button");
			game.Tap("chaterButtonPrefab(Clone)/button");
			Assert.Contains("informationWindow/titleText: \"桶狭間の戦い\"", game.Screen);
			// The title check makes sure the window whose unit button is tapped belongs to the
			// first stage.
			game.Tap("informationWindow/unitButton");
		}

		[Fact]
		public void TheStageStoryPlaysItsScriptThroughASelectionToItsEnd()
		{
			using (var game = new Game()) {
				ToDeckSelect(game);
				Assert.Contains("warningText: \"出撃の準備ができています！\"", game.Screen);
				game.Tap("deckSelectCommon/startButton");

				// Numbers come out of the decoded request as long, so the expected values are
				// written as 10101L and 0L next to plain bools.
				Assert.Equal(new object[] { 10101L, 0L, false, 0L, 0L, 0L, false }, game.Args("Quest.MainEnter"));
				Assert.Contains("textManager/characterName: \"織田信長\"", game.Screen);
				Assert.Contains("textManager/scriptText: \"皆の者、出陣の時だ！\"", game.Screen);
				game.Tap("clickableArea");
				Assert.Contains("scriptText: \"今川の大軍、侮れぬぞ。\"", game.Screen);
				game.Tap("clickableArea");
				Assert.Contains("characterName: \"豊臣秀吉\"", game.Screen);
				// sound, shake, foreground, colour, rain, a wait: they run on to the narration
				game.Tap("clickableArea");
				Assert.Contains("scriptText: \"――雨が上がった。\"", game.Screen);
				game.Tap("clickableArea");
				Assert.Contains("selectionText: \"正面から攻める\"", game.Screen);

				game.Tap("奇襲をかける");
				// The tapped choice is the second of the two shown, and 2 is sent for it before
				// the branch's lines appear.
				Assert.Equal(new object[] { 2L, true, "19" }, game.Args("Quest.NextScenario"));
				Assert.Contains("scriptText: \"敵の本陣は手薄にございます。\"", game.Screen);
				game.Tap("clickableArea");
				game.Tap("clickableArea");
				Assert.Contains("scriptText: \"――こうして尾張の危機は去った。\"", game.Screen);
				// Finish is sent only on the tap after the last line, not when that line is shown.
				Assert.False(game.Sent("Quest.Finish"));
				game.Tap("clickableArea");

				Assert.True(game.Sent("Quest.Finish"));
				Assert.Contains("== QuestResultView", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void ADeckWithoutSoulIsRefusedAndTooFewJewelsBarTheBattleSkip()
		{
			using (var game = new Game()) {
				ToDeckSelect(game);
				game.Tap("deckButtons1");
				// Deck 1 holds a hero with no soul left, so the start button is disabled and a tap
				// on it sends nothing.
				Assert.Contains("warningText: \"魂が残っていない英傑が含まれています！\"", game.Screen);
				Assert.Contains("deckSelectCommon/startButton [button] [disabled]", game.Screen);
				game.Tap("deckSelectCommon/startButton");
				Assert.False(game.Sent("Quest.MainEnter"));

				game.Tap("deckButtons0");
				// Raising all four boosts uses up the jewels. The tooltip then reports them short,
				// and the battle skip toggle stays off and disabled.
				foreach (var ruby in new[] { "riseMoneyRubys0", "riseMoneyRubys1", "riseExpRubys0", "riseGetRubys0" }) game.Tap(ruby + "/riseButton");
				Assert.Contains("tooltipWindow/message: \"紫玉が不足しております\"", game.Screen);
				Assert.Contains("skipBattleButton/skipButton/toggle [toggle off] [disabled]", game.Screen);
			}
		}

		[Fact]
		public void FastPlayStoppedAfterTheWaitHoldsAtTheNarrationUntilTapped()
		{
			using (var game = new Game()) {
				ToDeckSelect(game);
				game.Tap("deckSelectCommon/startButton");
				Assert.Contains("scriptText: \"皆の者、出陣の時だ！\"", game.Screen);

				// fast play through the thunder, the rain and the wait, stopped while the rain clears
				game.Host.Tap("fastPlayButton/button");
				game.Host.Wait(2f);
				game.Tap("fastPlayButton/button");
				Assert.Contains("scriptText: \"――雨が上がった。\"", game.Screen);
				// Stopped fast play holds at the narration; the choice appears only after the next
				// tap.
				Assert.DoesNotContain("selectionText", game.Screen);

				game.Tap("clickableArea");
				Assert.Contains("selectionText: \"正面から攻める\"", game.Screen);
				Assert.Contains("selectionText: \"奇襲をかける\"", game.Screen);
				game.Tap("奇襲をかける");
				// After the choice, fast play runs the rest of the story, and the count of one
				// shows Finish is sent once.
				game.Tap("fastPlayButton/button");
				Assert.Equal(1, game.SentCount("Quest.Finish"));
				Assert.Contains("== QuestResultView", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void AMainQuestListWithTwoPartsOpensTheSecondPartsStages()
		{
			// The edit moves the entry for stage 3 of part 1, chapter 1 into part 2, chapter 2 as
			// its stage 1, so the list shows two part buttons.
			var data = HomeTests.DataWith(("Quest.AllQuests.json",
				"\"part_id\": 1,\n\t\t\t\t\"part_name\": \"天下統一編\",\n\t\t\t\t\"chapter_id\": 1,\n\t\t\t\t\"chapter_name\": \"尾張の風雲\",\n\t\t\t\t\"stage_id\": 3",
				"\"part_id\": 2,\n\t\t\t\t\"part_name\": \"天下布武編\",\n\t\t\t\t\"chapter_id\": 2,\n\t\t\t\t\"chapter_name\": \"美濃攻略\",\n\t\t\t\t\"stage_id\": 1"));
			try {
				using (var game = new Game(data)) {
					game.StartToHome();
					game.Tap("HomeView/questButton/subButton");
					game.Tap("questButton");
					Assert.Equal(2, Regex.Matches(game.Screen, "m_partButtonPrefab\\(Clone\\)/button \\[button\\]").Count);

					// "#2" selects the second part button, whose chapter and stage screens must
					// show the moved entry.
					game.Tap("m_partButtonPrefab(Clone)/button#2");
					Assert.Contains("chapterPrefub(Clone)/titleSubText: \"天下布武編\"", game.Screen);
					game.Tap("chaterButtonPrefab(Clone)/button");
					Assert.Contains("stagePrefub(Clone)/titleSubText: \"美濃攻略\"", game.Screen);
					Assert.Contains("informationWindow/titleText: \"稲葉山城攻め\"", game.Screen);
					game.NoErrors();
				}
			} finally {
				Directory.Delete(data, true);
			}
		}
	}
}
