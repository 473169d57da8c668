/*
 * Checks buying magic through the store. OpenMagicView goes from home to the shop and checks its
 * one product. The unpaid test taps buy without preparation and expects the count to stay at 300
 * with no finish request. The paid test calls StandInStore.PayNextPurchase first, so the store
 * completes the purchase and the receipt reaches the server.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

namespace Quavibex.Tests
{
	public class MagicTests
	{
		const string Product = "MagicView/magicObject/magicPrefab(Clone)";

		static void OpenMagicView(Game game)
		{
			game.StartToHome();
			game.Tap("header/_headerSp/buyButton/buyButton");
			var screen = game.Screen;
			Assert.True(game.Sent("MagicShop.List_googleplay"));
			Assert.Contains(Product + "/titleObject/titleDefaultPrefab(Clone)/defaultText: \"御統珠100個\"", screen);
			Assert.Contains(Product + "/needPoint: \"¥120\"", screen);
		}

		[Fact]
		public void AnUnpaidPurchaseEndsInTheStoresFailureAndAddsNoMagic()
		{
			using (var game = new Game()) {
				OpenMagicView(game);

				game.Tap(Product + "/changeButton");

				var screen = game.Screen;
				Assert.DoesNotContain("MagicCompPopUp", screen);
				Assert.Contains("== MagicView", screen);
				Assert.Contains("resourceslUI/magicText: \"300\"", screen);
				Assert.False(game.Sent("MagicShop.Finish_googleplay"));
				game.NoErrors();
			}
		}

		[Fact]
		public void APaidPurchaseSendsItsSignedReceiptAndShowsTheMagicBought()
		{
			using (var game = new Game()) {
				OpenMagicView(game);

				StandInStore.PayNextPurchase();
				game.Tap(Product + "/changeButton");

				// Single fails unless the finish request was sent exactly once. Its args carry the
				// product id at index 1, a receipt JSON at 3 and a signature at 4, which must not
				// be empty.
				var finish = (List<object>)game.Server.Received.Single(r => (string)r["method"] == "MagicShop.Finish_googleplay")["args"];
				Assert.Equal("com.quavibex.app.magic100", finish[1]);
				Assert.Contains("\"productId\":\"com.quavibex.app.magic100\"", (string)finish[3]);
				Assert.False(string.IsNullOrEmpty((string)finish[4]));
				var screen = game.Screen;
				Assert.Contains("MagicCompPopUp/magicCountText: \"<color=#D22FFA>100個</color> 購入しました\"", screen);
				Assert.Contains("resourceslUI/magicText: \"400\"", screen);

				game.Tap("MagicCompPopUp/compButton");
				// Closing the popup reloads the list; the count of three includes the request sent
				// when the view opened.
				Assert.Equal(3, game.SentCount("MagicShop.List_googleplay"));
				game.NoErrors();
			}
		}
	}
}
