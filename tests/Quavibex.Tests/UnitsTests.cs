/*
 * Drives the game from Home into one unit's screens and checks both what the screen shows and
 * which server calls go out with which arguments. Each test opens a unit through OpenUnit, taps
 * through the equipment, class up or synthesis views, then reads game.Screen, game.Args or
 * game.Sent, with NoErrors coming after the checked steps.
 */
using System.Collections.Generic;
using Xunit;

namespace Quavibex.Tests
{
	// The unit list and a unit's equipment and growth, from Home.
	public class UnitsTests
	{
		// The list is sorted by card id: アルト (main, in the first deck, locked), カイ (can be promoted),
		// ミオ, リナ (locked), ノア, セラ (in the first deck).
		static void OpenUnit(Game game, int index)
		{
			game.StartToHome();
			game.Tap("HomeView/allUnitButton/subButton");
			// The index is counted from 1 in the order listed above, so 1 opens アルト and 2 opens
			// カイ, the unit the class up test promotes.
			game.Tap("cardIconPrefab(Clone)/button#" + index);
			game.Tap("detailButton");
		}

		[Fact]
		public void EquippingAFreeWeaponSendsItForTheWeaponSlotAndShowsTheNewAttack()
		{
			using (var game = new Game()) {
				OpenUnit(game, 1);
				game.Tap("equimentsButton");
				Assert.Contains("AllUnitEquipmentView/charDetailPanel/attackText: \"144\"", game.Screen);
				Assert.Equal(new object[] { 1L, 0L }, game.Args("EquipmentBox.GetAvailableEquipmentsAtPartSlot"));

				game.Tap("slectPanel/scrollPager/content/iconPrefab(Clone)/iconButton#1");
				// The preview shows +12 before anything is sent; after the change the attack reads
				// 144 + 12 = 156.
				Assert.Contains("AllUnitEquipmentView/charDetailPanel/changeAttackText: \"(+12)\"", game.Screen);
				game.Tap("AllUnitEquipmentView/changeButton");

				Assert.Equal(new object[] { 1L, 102L, 0L }, game.Args("CardBox.Equip"));
				var screen = game.Screen;
				Assert.Contains("AllUnitEquipmentView/charDetailPanel/attackText: \"156\"", screen);
				Assert.Contains("AllUnitEquipmentView/changeButton [button] [disabled]", screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void TakingTheWeaponAnotherUnitWearsShowsBothUnitsAndEquipsIt()
		{
			using (var game = new Game()) {
				OpenUnit(game, 1);
				game.Tap("equimentsButton");
				// 鋼の剣 (+1) first, then 炎の剣, which セラ wears
				game.Tap("slectPanel/scrollPager/content/iconPrefab(Clone)/iconButton#1");
				game.Tap("AllUnitEquipmentView/changeButton");
				// Picking a weapon another unit wears opens a confirmation instead of equipping,
				// so CardBox.Equip is checked only after the yes button.
				game.Tap("slectPanel/scrollPager/content/iconPrefab(Clone)/iconButton#3");
				game.Tap("AllUnitEquipmentView/changeButton");
				var screen = game.Screen;
				// The weapon equipped by the first change is what the dialog shows as this unit's
				// own.
				Assert.Contains("AllUnitChangeEquipmentView/selfEquipmentsText: \"鋼の剣\"", screen);
				Assert.Contains("AllUnitChangeEquipmentView/otherCardNameText: \"セラ\"", screen);
				game.NoErrors();

				game.Tap("AllUnitChangeEquipmentView/yesButton/button");
				Assert.Equal(new object[] { 1L, 103L, 0L }, game.Args("CardBox.Equip"));
			}
		}

		[Fact]
		public void AClassUpPromotesTheUnitShowsTheResultAndTakesTheMoneyFromTheHeader()
		{
			using (var game = new Game()) {
				OpenUnit(game, 2);
				game.Tap("classUpButton");
				Assert.Contains("ClassUpView/afterJobNameText: \"剣豪\"", game.Screen);
				Assert.Contains("ClassUpView/needMoneyText: \"3000\"", game.Screen);

				game.Tap("classUpLawButton/button");
				Assert.Equal(new object[] { 4L }, game.Args("Classup.Excute"));
				Assert.Contains("ClassUpEffectView/messageText: \"新たな力に目覚めた！\"", game.Screen);
				// Gives the effect view time to run before its next button is tapped.
				game.Host.Wait(10);
				game.Tap("ClassUpEffectView/nextButton");
				Assert.Contains("ClassUpResultView/jobNameText: \"剣豪\"", game.Screen);
				game.Tap("ClassUpResultView/closeButton");

				var info = game.Screen;
				Assert.DoesNotContain("ClassUpView", info);
				// After the promotion the level reads 1 and class up is disabled for this unit.
				Assert.Contains("AllUnitInfoView/cardInfo/levelText: \"1\"", info);
				Assert.Contains("AllUnitInfoView/classUpButton [button] [disabled]", info);
				game.Tap("AllUnitInfoView/homeButton/homeButton");
				// The header shows 9000 once the 3000 class up cost has been taken.
				Assert.Contains("moneyText: \"9000\"", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void LockedOrDeckUnitsCanBeNeitherSoldNorUsedAsMaterialAndSynthesisNeedsMaterial()
		{
			using (var game = new Game()) {
				OpenUnit(game, 1);
				Assert.Contains("AllUnitInfoView/saleButton [button] [disabled]", game.Screen);

				game.Tap("synthesisButton");
				Assert.Contains("SynthesisView/okButton [button] [disabled]", game.Screen);
				// リナ (locked) and セラ (in a deck) stay unselected; ミオ is taken
				game.Tap("cardPrefab(Clone)/button#3");
				game.Tap("cardPrefab(Clone)/button#5");
				// Tapping only locked or deck units selects nothing, so no simulation request goes
				// out and OK stays disabled.
				Assert.False(game.Sent("Synthesis.Simulate"));
				Assert.Contains("SynthesisView/okButton [button] [disabled]", game.Screen);
				game.Tap("cardPrefab(Clone)/button#2");
				Assert.Equal(new object[] { 1L, new List<object> { 5L } }, game.Args("Synthesis.Simulate"));
				// The trailing newline makes this match only the enabled button, since a disabled
				// one continues with " [disabled]".
				Assert.Contains("SynthesisView/okButton [button]\n", game.Screen);
			}
		}
	}
}
