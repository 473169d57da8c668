/*
 * Checks figurine placement in the worship room. The room loads its map and the list refuses an
 * item already at its limit. A new figurine arrives on a taken cell and can be set only after a
 * touch moves it to a free one, and setting it sends Palace.SetObject with that cell.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Quavibex.Tests
{
	public class WorshipTests
	{
		const string Operation = "WorshipView/worshipGrid/operation/";

		// A touch on the room's grid at the screen point of cell (x, y), as the grid reads it (WorshipMathChecker).
		static void TouchCell(Game game, int x, int y)
		{
			// For cell (5, 1), x − y = 4 gives 568 + (38 + 144) / 0.9 ≈ 770.2, and x + y + 1 = 7
			// gives 320 + (50 − 133) / 0.9 ≈ 227.8.
			var at = new Vector2(568f + (38f + 36f * (x - y)) / 0.9f, 320f + (50f - 19f * (x + y + 1)) / 0.9f);
			// The assert fails if the tap does not hit the checker; running until idle lets the
			// grid react before the next screen read.
			Assert.True(game.Host.Tap("worshipGrid/checker", at));
			game.Host.RunUntilIdle();
		}

		[Fact]
		public void AFigurineIsRefusedWhereTheGridIsTakenAndPlacedOnAFreeCell()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("sidemenu/superMenu/worShipButton");
				Assert.True(game.Sent("Palace.GetMapSettings"));
				Assert.Contains("WorshipView/worshipGrid/baseFurnitureGrid/furnitureObj/image (5001)", game.Screen);

				game.Tap("worshipTransition/setFigurineButton");
				Assert.True(game.Sent("Palace.GetObjects"));
				// The gramophone: one is in the room already.
				game.Tap("itemPrefab(Clone)/button#2");
				Assert.Contains("WorshipListView/nameText: \"蓄音機\"", game.Screen);
				Assert.Contains("WorshipListView/setButton/button [button] [disabled]", game.Screen);
				Assert.Contains("WorshipListView/setButton/tooltipText: \"蓄音機は1個以上設置できません\"", game.Screen);

				game.Tap("itemPrefab(Clone)/button");
				Assert.Contains("WorshipListView/nameText: \"招き猫\"", game.Screen);
				game.Tap("WorshipListView/setButton/button");

				// It comes in at cell (6, 7), where the desk stands.
				var screen = game.Screen;
				Assert.Contains("WorshipView/worshipGrid/baseSelectGrid/furnitureObj/image (5101)", screen);
				Assert.Contains(Operation + "setButton [button] [disabled]", screen);
				// The off sprite marks the taken cell, matching the disabled set button.
				Assert.Contains("baseMathPrefab(Clone)/image (offSprite)", screen);

				TouchCell(game, 5, 1);
				Assert.Contains(Operation + "setButton [button]\n", game.Screen);
				Assert.Contains("baseMathPrefab(Clone)/image (okSprite)", game.Screen);
				game.Tap(Operation + "setButton");

				// Single throws unless exactly one SetObject request was received; its cell
				// arguments 5 and 1 are the cell touched above.
				var args = (List<object>)game.Server.Received.Single(r => (string)r["method"] == "Palace.SetObject")["args"];
				Assert.Equal(new object[] { 1L, "5101", 5L, 1L, false }, args);
				screen = game.Screen;
				Assert.Contains("WorshipView/worshipGrid/baseFurnitureGrid/furnitureObj/image (5101)", screen);
				Assert.DoesNotContain("baseSelectGrid/furnitureObj", screen);
				Assert.DoesNotContain(Operation + "setButton", screen);
				game.NoErrors();
			}
		}
	}
}
