/*
 * Opens the formation from Home and puts a card into an empty deck slot, then checks the
 * Deck.SetSlot command and the deck's level sum and average after the server's answer.
 */
using System.Linq;
using Xunit;

namespace Quavibex.Tests
{
	public class FormationTests
	{
		[Fact]
		public void ACardPutIntoAnEmptySlotJoinsTheDeckOnTheServersWord()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("formationButton/subButton");
				Assert.Contains("FormationView/strategyName: \"鶴翼の陣\"", game.Screen);
				Assert.Contains("FormationView/deckLevelSum: \"38\"", game.Screen);
				Assert.True(game.Sent("Deck.GetAll") && game.Sent("CardBox.GetCardsAll"));

				game.Tap("12");
				Assert.Contains("cardInfoPopUpList/charNameText: \"ミナト\"", game.Screen);
				game.Tap("panels2");

				// SetSlot sends deck 0, slot 2, card 104, and the level sum rises by 12, from 38
				// to 50.
				Assert.Equal(new long[] { 0, 2, 104 }, game.Args("Deck.SetSlot").Select(a => (long)a));
				Assert.Contains("FormationView/deckLevelSum: \"50\"", game.Screen);
				Assert.Contains("FormationView/deckLevelAvg: \"16\"", game.Screen);
				game.NoErrors();
			}
		}
	}
}
