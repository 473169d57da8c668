/*
 * Checks buying items with in-game money. The lineup loads when the shop opens, and a purchase
 * passes through a check popup and then a completion popup. The money in the answer then replaces
 * the money shown in both headers. One test changes the count in the item's dropdown. Another
 * finds the unaffordable item among the live UI objects and clicks it with a pointer event instead
 * of the screen tap.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Quavibex.Tests
{
	public class ShopTests
	{
		/// <summary>
		/// Path prefix of an item row in the item tab's list, shared by the name, price, button and
		/// dropdown paths below.
		/// </summary>
		const string ItemField = "ShopView/buyItemWindowGameObject/buyItemWindowPrefab(Clone)/scrollPager/content/itemPrefab(Clone)";

		[Fact]
		public void AnItemBoughtInTheShopIsSentWithItsPriceAndTheHeaderShowsTheAnswersMoney()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("header/_headerSp/shopsButton");
				Assert.True(game.Sent("ItemShop.GetAllLineup"));
				game.Tap("itemTabButton/defaultButton");

				var shop = game.Screen;
				Assert.Contains(ItemField + "/itemNameText: \"回復薬\"", shop);
				Assert.Contains(ItemField + "/needCoinText: \"500\"", shop);
				Assert.Contains("ShopView/subResource/_headerSp/goldCoinText: \"12000\"", shop);

				game.Tap(ItemField + "/changeButton");
				Assert.Contains("ShopBuyItemCheckPopUp/itemNameText: \"回復薬\"", game.Screen);
				Assert.Contains("ShopBuyItemCheckPopUp/needMoneyText: \"500\"", game.Screen);
				game.Tap("ShopBuyItemCheckPopUp/changeButton");

				// Single makes sure Buy was sent once. Its args are the item id 201, the count,
				// and a dictionary holding the total price under "money".
				var buy = game.Server.Received.Single(r => (string)r["method"] == "ItemShop.Buy");
				var args = (List<object>)buy["args"];
				Assert.Equal(201L, args[0]);
				Assert.Equal(1L, args[1]);
				Assert.Equal(500L, ((Dictionary<string, object>)args[2])["money"]);
				var done = game.Screen;
				Assert.Contains("ShopBuyItemCompletionPopUp/itemCountText: \"1個\"", done);
				// Both the home header and the shop's own header drop from 12000 to 11500, the
				// price of one item.
				Assert.Contains("HomeView/header/_headerSp/resourceslUI/moneyText: \"11500\"", done);
				Assert.Contains("ShopView/subResource/_headerSp/goldCoinText: \"11500\"", done);

				game.Tap("ShopBuyItemCompletionPopUp/completionButton");
				// Closing the completion popup reloads the lineup, and closing the shop sends
				// ResetNews.
				Assert.True(game.Sent("ItemShop.GetLineup"));
				game.Tap("ShopView/closeButton");
				Assert.True(game.Sent("ItemShop.ResetNews"));
				Assert.DoesNotContain("== ShopView", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void TwoOfAnItemPickedInItsDropdownAreBoughtAtTwiceThePrice()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("header/_headerSp/shopsButton");
				game.Tap("itemTabButton/defaultButton");

				// Pick chooses the dropdown entry by its text. Two at 500 each gives the 1000
				// shown in the popup and sent in the request.
				Assert.True(game.Host.Pick(ItemField + "/dropDown", "2 個"));
				game.Tap(ItemField + "/changeButton");
				Assert.Contains("ShopBuyItemCheckPopUp/itemCountText: \"2個\"", game.Screen);
				Assert.Contains("ShopBuyItemCheckPopUp/needMoneyText: \"1000\"", game.Screen);
				game.Tap("ShopBuyItemCheckPopUp/changeButton");

				var args = game.Args("ItemShop.Buy");
				Assert.Equal(2L, args[1]);
				Assert.Equal(1000L, ((Dictionary<string, object>)args[2])["money"]);
			}
		}

		[Fact]
		public void AnItemDearerThanThePlayersMoneyCannotBeBoughtAndNothingIsSent()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("header/_headerSp/shopsButton");
				game.Tap("itemTabButton/defaultButton");

				// The row is found among the live objects by its name text, so its button and
				// price text can be checked directly.
				var field = Object.FindObjectsOfType<ShopBuyItemField>().Single(f => f.GetComponentsInChildren<Text>().Any(t => t.text == "秘伝書"));
				var button = field.transform.Find("changeButton").GetComponent<Button>();
				Assert.False(button.IsInteractable());
				// A red price marks an item that costs more than the player's money.
				Assert.Equal(Color.red, field.transform.Find("needCoinText").GetComponent<Text>().color);

				// A touch on it, as the player's finger would give.
				ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }, ExecuteEvents.pointerClickHandler);
				// Running until idle lets anything the click started finish before the checks.
				game.Host.RunUntilIdle();

				Assert.DoesNotContain("ShopBuyItemCheckPopUp", game.Screen);
				Assert.False(game.Sent("ItemShop.Buy"));
			}
		}
	}
}
