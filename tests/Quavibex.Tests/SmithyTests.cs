/*
 * Checks making equipment at the smithy. OpenDevise opens the smithy from the side menu and then
 * its devise popup, which loads the recipes. One test makes the first recipe and checks the
 * Produce request, the animation and completion popups, and the resource left afterwards. The
 * other picks a recipe beyond the player's resources and checks the magic estimate popup.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Quavibex.Tests
{
	public class SmithyTests
	{
		static void OpenDevise(Game game)
		{
			game.StartToHome();
			game.Tap("sidemenu/superMenu/smithyButton");
			Assert.Contains("SmithyView/lvField/nowLvText: \"3\"", game.Screen);
			game.Tap("mainField/smithyButton");
			Assert.True(game.Sent("Facility.GetAllRecipes"));
		}

		[Fact]
		public void APieceMadeFromTheRecipeIsSentWithItsResourcesAndShownFinished()
		{
			using (var game = new Game()) {
				OpenDevise(game);
				Assert.Contains("SmithyDevisePopUp/operationField/productNameText: \"銅の剣\"", game.Screen);
				Assert.Contains("SmithyDevisePopUp/operationField/resourceField/resource1Text: \"100\"", game.Screen);

				game.Tap("operationField/confirmButton");
				game.Tap("SmithyConfirmationPopUp/confirmButton");
				// The recipe id is sent as the string "5001"; the second arg holds the four
				// resource costs under resource_1 to resource_4.
				var args = (List<object>)game.Server.Received.Single(r => (string)r["method"] == "Facility.Produce")["args"];
				Assert.Equal("5001", args[0]);
				var resources = (Dictionary<string, object>)args[1];
				Assert.Equal(new long[] { 100, 50, 30, 10 }, new[] { "resource_1", "resource_2", "resource_3", "resource_4" }.Select(k => (long)resources[k]));
				Assert.Contains("== SmithyAnimationPopUp", game.Screen);

				game.Tap("SmithyAnimationPopUp/closeButton");
				var done = game.Screen;
				Assert.Contains("SmithyCompletionPopUp/equipmentNameText: \"銅の剣\"", done);
				Assert.Contains("SmithyCompletionPopUp/performanceField/attackText: \"14\"", done);
				// 400 is read from the user service after the answer: the 500 shown at home less
				// the recipe's cost of 100.
				Assert.Equal(400, SingletonComponent<UserService>.Instance.resource.resource1);

				game.Tap("SmithyCompletionPopUp/closeButton");
				Assert.DoesNotContain("SmithyConfirmationPopUp", game.Screen);
				Assert.Contains("== SmithyDevisePopUp", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void APieceBeyondTheResourcesAndTheMagicToMakeUpForThemCannotBeMade()
		{
			using (var game = new Game()) {
				OpenDevise(game);
				game.Tap("productButton#2");
				Assert.Contains("SmithyDevisePopUp/operationField/productNameText: \"名刀\"", game.Screen);

				game.Tap("operationField/confirmButton");
				var screen = game.Screen;
				// Short of resources, confirm asks the server for the magic needed instead of
				// opening the normal confirmation. 900 is more than the player's 300, so the
				// confirm button is disabled and nothing is produced.
				Assert.True(game.Sent("Facility.EstimateMagic"));
				Assert.DoesNotContain("SmithyConfirmationPopUp", screen);
				Assert.Contains("SmithyMagicConfirmationPopUp/needMagicText: \"900\"", screen);
				Assert.Contains("SmithyMagicConfirmationPopUp/afterMagicText: \"不足しています\"", screen);
				Assert.Contains("SmithyMagicConfirmationPopUp/confirmButton [button] [disabled]", screen);
				Assert.False(game.Sent("Facility.ProduceMagic") || game.Sent("Facility.Produce"));
			}
		}
	}
}
