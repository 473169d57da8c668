/*
 * Sends decks on expeditions from the quest menu and checks the cost, the countdown, the return
 * and finishing early. OpenExpeditions is the shared path from Home to the expedition menu, and
 * Situation prefixes the rows of the running expeditions.
 */
using System.Linq;
using Xunit;

namespace Quavibex.Tests
{
	public class ExpeditionTests
	{
		const string Situation = "expeditionMenuPrefub(Clone)/subWindowObject/situationWindowPrefab(Clone)/";

		static void OpenExpeditions(Game game)
		{
			game.StartToHome();
			game.Tap("questButton/subButton");
			game.Tap("expeditionButton");
		}

		[Fact]
		public void ADeckSentOnAnExpeditionCountsDownItsTimeAndPaysItsMoney()
		{
			using (var game = new Game()) {
				OpenExpeditions(game);
				Assert.Contains(Situation + "cardObject2/cardPrefab(Clone)/stateText: \"探索中\"", game.Screen);
				// A finished expedition's timer shows all zeros.
				Assert.Contains(Situation + "cardObject3/cardPrefab(Clone)/timeText: \"00:00:00\"", game.Screen);

				game.Tap("朝");
				Assert.Contains("detailWindowPrefab(Clone)/needMoneyText: \"300\"", game.Screen);
				game.Tap("deckSelectButton");
				Assert.Contains("DeckSelectExpeditionView/deckSelectCommon/warningText: \"出撃の準備ができています！\"", game.Screen);
				Assert.True(game.Sent("Expedition.EstimateProbability"));
				game.Tap("startButton");

				// Depart carries 1001, 0 and the 300 cost shown in the detail.
				Assert.Equal(new long[] { 1001, 0, 300 }, game.Args("Expedition.Depart").Select(a => (long)a));
				Assert.DoesNotContain("== DeckSelectExpeditionView", game.Screen);
				Assert.Contains(Situation + "cardObject1/cardPrefab(Clone)/stateText: \"探索中\"", game.Screen);
				// Keeps the whole timer line. After 1.5 real seconds and a wait on the host, that
				// exact line must be gone, so the countdown follows the clock.
				var left = game.Screen.Split('\n').First(l => l.Contains(Situation + "cardObject1/cardPrefab(Clone)/timeText"));
				System.Threading.Thread.Sleep(1500);
				game.Host.Wait(2);
				Assert.DoesNotContain(left, game.Screen);
				game.NoErrors();

				game.Tap("QuestView/backButton");
				game.Tap("returnButton/homeButton");
				Assert.Contains("resourceslUI/moneyText: \"11700\"", game.Screen);
			}
		}

		[Fact]
		public void WithoutEnoughMoneyNoDeckCanBeSent()
		{
			using (var game = new Game()) {
				OpenExpeditions(game);
				game.Tap("黄");
				game.Tap("deckSelectButton");

				Assert.Contains("warningText: \"遠征必要界貨が不足しています！\"", game.Screen);
				Assert.Contains("deckSelectCommon/startButton [button] [disabled]", game.Screen);
				// Host.Tap is called directly rather than Game.Tap, so the test doesn't depend on
				// whether a tap on the disabled button counts as done. No Depart may follow.
				game.Host.Tap("startButton");
				game.Host.RunUntilIdle();
				Assert.False(game.Sent("Expedition.Depart"));
			}
		}

		[Fact]
		public void FinishingEarlyTakesMagicAndWithoutEnoughItCannot()
		{
			using (var game = new Game()) {
				OpenExpeditions(game);
				game.Tap("朝");
				game.Tap("deckSelectButton");
				game.Tap("startButton");

				game.Tap(Situation + "cardObject2/cardPrefab(Clone)/situationButton");
				game.Tap("immediateButton");
				// Finishing early shows 100 as the after value. Confirming sends SkipWait, and the
				// row then reads as returned.
				Assert.Contains("ExpeditionImmediatePopUp/afterText: \"100\"", game.Screen);
				game.Tap("ExpeditionImmediatePopUp/immediateButton");
				Assert.True(game.Sent("Expedition.SkipWait"));
				Assert.Contains(Situation + "cardObject2/cardPrefab(Clone)/stateText: \"帰還しました\"", game.Screen);

				game.Tap(Situation + "cardObject1/cardPrefab(Clone)/situationButton");
				game.Tap("immediateButton");
				// A second early finish can't be paid: the after text says it is short, and the
				// button is disabled.
				Assert.Contains("ExpeditionImmediatePopUp/afterText: \"不足しています\"", game.Screen);
				Assert.Contains("ExpeditionImmediatePopUp/immediateButton [button] [disabled]", game.Screen);
			}
		}
	}
}
