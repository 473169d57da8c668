/*
 * Tests the inventory reached from the header's tool button and the sort and filter of the
 * all-unit card list. They use the same Game harness as the facility tests: tap paths, then check
 * game.Screen and the arguments of sent requests. The Supplies and Materials constants prefix the
 * paths of the two tabs' panels. Levels reads each card's level in screen order, so that a sort
 * can be compared as one sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Quavibex.Tests
{
	// The inventory from the header (use and sale), and the sort and filter of a card list.
	public class InventoryTests
	{
		const string Supplies = "InventoryView/backgrounds/supplyBackground";
		const string Materials = "InventoryView/backgrounds/materialBackground";

		// The supplies are listed by item id: 印粉 (3), 炭 (4, not usable), 背景絵巻 (1), 経験値上昇札 (1, used one at a time).
		[Fact]
		public void UsingOneSupplySendsItAndTheInventoryShowsTheSuppliesTheServerSendsAgain()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("header/_headerSp/toolButton");
				// Opening the inventory first requests the equipment for part 0 with two true
				// flags.
				Assert.Equal(new object[] { 0L, true, true }, game.Args("EquipmentBox.GetEquipmentsAtPart"));
				game.Tap("tabs/supplyTab");
				// Collects each supply icon's quantity in screen order, in line with the listing
				// in the comment above.
				var quantities = Regex.Matches(game.Screen, Supplies + "/scrollPager/content/iconPrefab\\(Clone\\)/quantity: \"(\\d+)\"").Select(m => m.Groups[1].Value);
				Assert.Equal(new[] { "3", "4", "1", "1" }, quantities);

				// "#4" picks the fourth icon, which the item name check confirms is the one used
				// one at a time.
				game.Tap(Supplies + "/scrollPager/content/iconPrefab(Clone)#4");
				Assert.Contains(Supplies + "/itemName: \"経験値上昇札\"", game.Screen);
				game.Tap(Supplies + "/useButton");
				var use = game.Screen;
				Assert.Contains("UseSupplyView/itemName: \"経験値上昇札\"", use);
				// With no plus button, the count stays at 1.
				Assert.DoesNotContain("UseSupplyView/countPlusButton", use);
				game.Tap("UseSupplyView/okButton");

				// Item id 3402001 is sent with a count of 1.
				Assert.Equal(new object[] { 3402001L, 1L }, game.Args("ItemBox.Use"));
				// Two fetches of the supply list: one when the tab opened and one after the use.
				Assert.Equal(2, game.SentCount("ItemBox.GetSupplyItemsAll"));
				var after = game.Screen;
				Assert.DoesNotContain("UseSupplyView", after);
				Assert.Contains(Supplies + "/itemName: \"経験値上昇札\"", after);
				// The quantity shown is the one in the list the server sends again, not one worked
				// out by the client.
				Assert.Contains(Supplies + "/quantity: \"1\"", after);
				game.NoErrors();
			}
		}

		[Fact]
		public void NothingSelectedCannotBeSoldAndASaleStopsAtTheQuantityOwned()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("header/_headerSp/toolButton");
				// With nothing selected, the sale button is disabled on the equipment tab and also
				// on the materials tab.
				Assert.Contains("InventoryView/backgrounds/equipmentBackground/saleButton [button] [disabled]", game.Screen);
				game.Tap("tabs/materialTab");
				Assert.Contains(Materials + "/saleButton [button] [disabled]", game.Screen);

				// 古銭: 5 owned at 100 each
				game.Tap(Materials + "/scrollPager/content/iconPrefab(Clone)#1");
				game.Tap(Materials + "/saleButton");
				game.Tap("SaleMaterialsView/countPlusButton");
				// The count starts at 1, and one plus makes it 2, so 2 × 100 = 200.
				Assert.Contains("SaleMaterialsView/price: \"200\"", game.Screen);
				game.Tap("SaleMaterialsView/countMaxButton");
				var max = game.Screen;
				// Max stops at the 5 owned, so 5 × 100 = 500, and both raising buttons are
				// disabled.
				Assert.Contains("SaleMaterialsView/quantityText: \"5\"", max);
				Assert.Contains("SaleMaterialsView/price: \"500\"", max);
				Assert.Contains("SaleMaterialsView/countPlusButton [button] [disabled]", max);
				Assert.Contains("SaleMaterialsView/countMaxButton [button] [disabled]", max);
				game.Tap("SaleMaterialsView/okButton");

				// The sale sends a list of item ids and then the count.
				Assert.Equal(new object[] { new List<object> { 1001001L }, 5L }, game.Args("ItemBox.Sale"));
				var sold = game.Screen;
				Assert.DoesNotContain("SaleMaterialsView", sold);
				Assert.Contains(Materials + "/money: \"12500\"", sold);
				// The new balance, 12000 + 500 = 12500, shows in the inventory and in the home
				// header.
				Assert.Contains("HomeView/header/_headerSp/resourceslUI/moneyText: \"12500\"", sold);
				game.NoErrors();
			}
		}

		// Unlocked cards by level: the locked アルト (Lv 20) and リナ (Lv 15) are left out.
		[Fact]
		public void TheCardListIsSortedByLevelAndFilteredToUnlockedCardsAndKeepsThatChoice()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("HomeView/allUnitButton/subButton");
				game.Tap("AllUnitView/sortFilterButton/button");
				game.Tap("SortFilterView/cardContainer/sortTypeLevel");
				game.Tap("SortFilterView/cardContainer/filterTypeNoLocked");
				game.Tap("SortFilterView/decideButton");

				// Thirteen unlocked cards, two of them at level 20.
				var ascending = new[] { "1", "3", "8", "10", "12", "15", "18", "20", "20", "25", "30", "32", "50" };
				Assert.Equal(ascending, Levels(game.Screen));
				Assert.DoesNotContain("cardIconPrefab(Clone)/lockedButton", game.Screen);
				Assert.Contains("AllUnitView/sortFilterButton/filterText: \"Lv\"", game.Screen);
				game.Tap("AllUnitView/sortFilterButton/orderButton");
				// The order button reverses the list without reopening the sort view.
				Assert.Equal(ascending.Reverse(), Levels(game.Screen));
				// The settings request carries a JSON string whose key holds the chosen sort and
				// filter.
				Assert.Contains("\"SelectFilterSortCardAllUnit\":\"7051\"", (string)game.Args("User.SetUserSettings")[0]);

				game.Tap("AllUnitView/homeButton/homeButton");
				game.Tap("HomeView/allUnitButton/subButton");
				// After going home and back, the descending order is still used.
				Assert.Equal(ascending.Reverse(), Levels(game.Screen));
				game.NoErrors();
			}
		}

		// By job, 101 to 103, each job's cards in the server's order (the name sort starts アオイ, アルト, カイ).
		[Fact]
		public void TheJobSortOrdersTheCardsByTheirJob()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("HomeView/allUnitButton/subButton");
				game.Tap("AllUnitView/sortFilterButton/button");
				game.Tap("SortFilterView/cardContainer/sortTypeJob");
				game.Tap("SortFilterView/decideButton");

				// With no filter, all fifteen cards are listed, the two locked ones included.
				var byJob = new[] { "20", "50", "30", "15", "1", "20", "18", "15", "12", "10", "8", "25", "32", "3", "20" };
				Assert.Equal(byJob, Levels(game.Screen));
				game.NoErrors();
			}
		}

		static IEnumerable<string> Levels(string screen)
		{
			// The capture takes only the digits of each levelText, in the order they appear in the
			// dump.
			return Regex.Matches(screen, "AllUnitView/scrollPager/content/cardIconPrefab\\(Clone\\)/levelText: \"(\\d+)\"").Select(m => m.Groups[1].Value);
		}
	}
}
