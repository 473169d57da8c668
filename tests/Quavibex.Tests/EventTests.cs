using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

namespace Quavibex.Tests
{
	public class EventTests
	{
		/// <summary>
		/// Path prefix shared by every item row in the event shop's list.
		/// </summary>
		const string ShopItems = "Event16122801ShopView/buyItemWindowGameObject/buyItemWindowPrefab(Clone)/scrollPager/content/itemPrefab(Clone)";

		[Fact]
		public void AnEventShopPurchasePaysInTheEventsPointsAndShowsWhatIsLeft()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("event16122801_8c1d4a70");
				Assert.True(game.Sent("Event16122801.GetEventData"));
				// The event starts at 150 points, the same count the shop shows as its coins.
				Assert.Contains("Event16122801MainPageView/eventPointsManager/eventPoint/quantityText: \"150\"", game.Screen);

				game.Tap("Event16122801MainPageView/shopButton");
				Assert.True(game.Sent("Event16122801.GetAllLineup"));
				var shop = game.Screen;
				Assert.Contains(ShopItems + "/itemNameText: \"門松\"", shop);
				Assert.Contains(ShopItems + "/needCoinText: \"40\"", shop);
				Assert.Contains("Event16122801ShopView/eventCoinText: \"150\"", shop);

				game.Tap(ShopItems + "/changeButton");
				// One item at 40 points.
				Assert.Contains("Event16122801ShopBuyItemCheckPopUp/itemCountText: \"40 × 1個\"", game.Screen);
				game.Tap("Event16122801ShopBuyItemCheckPopUp/changeButton");

				// Buy's args are 28301, the count 1, and a map whose key 11050002 holds the 40
				// points paid.
				var args = (List<object>)game.Server.Received.Single(r => (string)r["method"] == "Event16122801.Buy")["args"];
				Assert.Equal(28301L, args[0]);
				Assert.Equal(1L, args[1]);
				Assert.Equal(40L, ((Dictionary<string, object>)args[2])["11050002"]);
				Assert.Contains("ShopBuyItemCompletionPopUp/itemNameText: \"門松\"", game.Screen);

				game.Tap("ShopBuyItemCompletionPopUp/completionButton");
				// Closing the completion re-fetches the lineup with 3, and the coins read 110,
				// which is 150 less 40.
				Assert.Equal(new object[] { 3L }, game.Args("Event16122801.GetLineup"));
				Assert.Contains("Event16122801ShopView/eventCoinText: \"110\"", game.Screen);

				game.Tap("Event16122801ShopView/closeButton");
				// Leaving the shop sends ResetNews, and the main page's points follow the purchase
				// down to 110.
				Assert.True(game.Sent("Event16122801.ResetNews"));
				var page = game.Screen;
				Assert.DoesNotContain("== Event16122801ShopView", page);
				Assert.Contains("Event16122801MainPageView/eventPointsManager/eventPoint/quantityText: \"110\"", page);
				game.NoErrors();
			}
		}

		[Fact]
		public void AReachedPrizeIsReceivedAndThePageAsksForTheEventAgain()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("event16072701_c2b7edfc");
				var page = game.Screen;
				// The trailing newline shows that the first prize button has no [disabled] marker.
				// The second one is still disabled.
				Assert.Contains("Event16072701MainPageView/prizeIcon1/recieveButton [button]\n", page);
				Assert.Contains("Event16072701MainPageView/prizeIcon2/recieveButton [button] [disabled]", page);
				Assert.Contains("setPrefab(Clone)/descriptionText: \"花火玉を300個集める\"", page);

				game.Tap("prizeIcon1/recieveButton");
				// Receiving sends the prize's number, 1.
				Assert.Equal(new object[] { 1L }, game.Args("Event16072701.GetPrize"));
				var prize = game.Screen;
				Assert.Contains("Event16072701PrizeView/missionNameText: \"祭事目標 達成報酬「梅」\"", prize);
				Assert.Contains("Event16072701PrizeView/messageText: \"上記の報酬を受け取りました\"", prize);
				Assert.Contains("Event16072701PrizeView/prizeGrid/prizeSetPrefab(Clone)/numText: \"3\"", prize);

				game.Tap("Event16072701PrizeView/closeButton");
				// Closing the prize view asks for the event again, making this the second Get
				// after opening the page.
				Assert.Equal(2, game.SentCount("Event16072701.Get"));
				Assert.DoesNotContain("Event16072701PrizeView", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void APaidLuckyBagSendsItsReceiptAndShowsWhatWasInIt()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("event17010101_cc30189b");
				Assert.Contains("Event17010101MainPageView/unitTexts0: \"480\"", game.Screen);

				// unpaid: the store's failure, nothing sent
				game.Tap("Event17010101MainPageView/buyButtons0");
				Assert.False(game.Sent("Event17010101.FinishGoogleplay"));

				StandInStore.PayNextPurchase();
				game.Tap("Event17010101MainPageView/buyButtons0");
				var finish = (List<object>)game.Server.Received.Single(r => (string)r["method"] == "Event17010101.FinishGoogleplay")["args"];
				// The args hold the product id at index 1 and, at index 3, a JSON text naming the
				// same product.
				Assert.Equal("com.quavibex.app.bag1", finish[1]);
				Assert.Contains("\"productId\":\"com.quavibex.app.bag1\"", (string)finish[3]);
				var bag = game.Screen;
				Assert.Contains("Event17010101FinishView/bagName: \"福袋\"", bag);
				Assert.Contains("nameText: \"回復薬x5\"", bag);
				// The header's magic count is already updated while the finish view is up.
				Assert.Contains("HomeView/header/_headerSp/resourceslUI/magicText: \"350\"", bag);

				// Closing the finish view lists the store's products once more.
				int lists = game.SentCount("Event17010101.ListGoogleplay");
				game.Tap("Event17010101FinishView/closeButton");
				Assert.Equal(lists + 1, game.SentCount("Event17010101.ListGoogleplay"));
				game.NoErrors();
			}
		}

		[Fact]
		public void AnEndedEventSaysSoAndItsShopRefusesWhatThePointsDontCover()
		{
			// A copy of the server data with the event's is_period flag changed from 1 to 0. The
			// finally block deletes it.
			var data = HomeTests.DataWith(("Event16122801.GetEventData.json", "\"is_period\": 1", "\"is_period\": 0"));
			try {
				using (var game = new Game(data)) {
					game.StartToHome();
					game.Tap("event16122801_8c1d4a70");
					var page = game.Screen;
					Assert.Contains("Event16122801MainPageView/questEndBg (quest_end)", page);
					Assert.Contains("Event16122801MainPageView/questButton [button] [disabled]", page);

					game.Tap("Event16122801MainPageView/shopButton");
					game.Tap("itemTabButton/defaultButton");
					Assert.Contains(ShopItems + "/needCoinText: \"500\"", game.Screen);
					// At 500 points, the item's button is disabled.
					Assert.Contains(ShopItems + "/changeButton [button] [disabled]", game.Screen);

					// the dear item's button, touched anyway
					game.Tap(ShopItems + "/changeButton#2");
					// Tapping it anyway opens no check popup and sends no Buy.
					Assert.DoesNotContain("Event16122801ShopBuyItemCheckPopUp", game.Screen);
					Assert.False(game.Sent("Event16122801.Buy"));
					game.NoErrors();
				}
			} finally {
				Directory.Delete(data, true);
			}
		}
	}
}
