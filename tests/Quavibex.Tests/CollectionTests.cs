/*
 * Walks the collection screens from Home and checks what each one sends and shows: a trust gift,
 * the card book with its history and message playback, a main-story replay through a selection,
 * and ending a love story. Each test starts a fresh Game, and most end by checking that no errors
 * were logged.
 */
using Xunit;

namespace Quavibex.Tests
{
	// The collection from Home: card gifts, the card book, the love stories and the story replays.
	public class CollectionTests
	{
		[Fact]
		public void AGiftOfAllTheFlowersRaisesTheTrustLevelShownForTheCard()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("HomeView/collectionButton/subButton");
				game.Tap("cardGiftButton");
				// OK stays disabled until a card is chosen.
				Assert.Contains("CardGiftSelectCardView/okButton [button] [disabled]", game.Screen);
				game.Tap("cardIconPrefab(Clone)/button#1");
				game.Tap("CardGiftSelectCardView/okButton");
				Assert.Contains("cardInfoPanel/nameText: \"アルト\"", game.Screen);
				Assert.Contains("cardInfoPanel/trustGuage/levelText: \"2\"", game.Screen);

				// 花束: 5 owned. Holding + counts up and stops at what is owned.
				game.Tap("giftIconPrefab(Clone)/button#1");
				Assert.Contains("CardGiftSelectQuantityView/itemNameText: \"花束\"", game.Screen);
				// Holding + for one second repeats the count up, and running to idle lets the
				// repeats finish. The count stops at the 5 owned, and + is disabled.
				Assert.True(game.Host.Hold("countPlusButton", 1f));
				game.Host.RunUntilIdle();
				Assert.Contains("CardGiftSelectQuantityView/quantityText: \"5\"", game.Screen);
				Assert.Contains("CardGiftSelectQuantityView/countPlusButton [button] [disabled]", game.Screen);

				game.Tap("sendButton");
				// GiveGift carries 1, 1 and the quantity 5.
				Assert.Equal(new object[] { 1L, 1L, 5L }, game.Args("CardGift.GiveGift"));
				var levelUp = game.Screen;
				// The level-up view shows trust 2 before and 3 after, with the unlock it brings.
				// Closing it leaves the card panel at 3.
				Assert.Contains("CardGiftLevelUpView/beforeTrustGuage/levelText: \"2\"", levelUp);
				Assert.Contains("CardGiftLevelUpView/afterTrustGuage/levelText: \"3\"", levelUp);
				Assert.Contains("nameText: \"【目録 ボイス解放】親愛度Lv.3のボイス\"", levelUp);

				game.Tap("CardGiftLevelUpView/closeButton");
				Assert.DoesNotContain("CardGiftLevelUpView", game.Screen);
				Assert.Contains("cardInfoPanel/trustGuage/levelText: \"3\"", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void TheCardBookAsksForACardFirstAndADetailMarksTheCardSeen()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("HomeView/collectionButton/subButton");
				game.Tap("cardCollectionButton");
				// Before any card is picked the book shows only the notice and no detail.
				Assert.Contains("CardCollectionView/notice: \"情報を確認したい英傑を選択してください\"", game.Screen);
				Assert.DoesNotContain("CardCollectionDetailView", game.Screen);

				game.Tap("generation2Tab");
				// The generation tab fetches its cards with the generation number, 2.
				Assert.Equal(new object[] { 2L }, game.Args("CardBook.GetCards"));
				game.Tap("cardPrefab(Clone)");
				Assert.Contains("CardCollectionDetailView/message: \"ヤマトの言葉。\"", game.Screen);
				// Opening a card's detail resets its new mark using the card id.
				Assert.Equal(new object[] { 10123001L }, game.Args("CardBook.ResetNew"));

				game.Tap("historyButton");
				Assert.Contains("historyPrefab(Clone)/parentName1: \"剣の英傑\"", game.Screen);
				game.Tap("CardCollectionDetailHistoryView/closeButton");
				game.Tap("messageButton");
				// Play stays disabled until a message is chosen.
				Assert.Contains("MessageCollectionView/playButton [button] [disabled]", game.Screen);
				game.Tap("messagePrefab(Clone)/button");
				game.Tap("playButton");
				Assert.Contains("CardGiftLotteryView/nameText: \"ヤマト より\"", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void AMainStoryReplaysThroughItsSelectionAndReturnsToTheChapter()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("HomeView/collectionButton/subButton");
				game.Tap("scenarioCollectionButton");
				// The festival replay button is disabled here.
				Assert.Contains("festivalQuestButton [button] [disabled]", game.Screen);
				game.Tap("mainQuestButton");
				game.Tap("partIconPrefab(Clone)#1");
				// Picking the first part asks for its title with the string "01" and 0.
				Assert.Equal(new object[] { "01", 0L }, game.Args("ScenarioCollection.GetMainQuestTitle"));
				Assert.Contains("description: \"第一部 「天下布武」\\nもう一度見たい本編の章を選択してください\"", game.Screen);
				game.Tap("chapterIconPrefab(Clone)#2");
				game.Tap("storyIconPrefab(Clone)#2");

				// The chosen story is entered by its id as a string, and the selection then
				// answers with Next(2).
				Assert.Equal(new object[] { "10010101" }, game.Args("ScenarioCollection.MainEnter"));
				Assert.Contains("TalkView/scenarioWindow/textManager/scriptText: \"あの日のことを覚えているか。\"", game.Screen);
				game.Tap("clickableArea");
				game.Tap("忘れてしまった");
				Assert.Equal(new object[] { 2L }, game.Args("ScenarioCollection.Next"));
				Assert.Contains("scriptText: \"ならば、もう一度語ろう。\"", game.Screen);
				game.Tap("clickableArea");
				// Two taps end the replay, which returns to the chapter's story list and not to
				// Home.
				game.Tap("clickableArea");

				Assert.Contains("ScenarioCollectionSelectStoryView/description: \"一章 「尾張統一」\\nもう一度見たい本編の話を選択してください\"", game.Screen);
				game.NoErrors();
			}
		}

		[Fact]
		public void EndingALoveStoryGivesItUpAndReturnsToTheLoveList()
		{
			using (var game = new Game()) {
				game.StartToHome();
				game.Tap("HomeView/collectionButton/subButton");
				game.Tap("cardLoveButton");
				game.Tap("jobIconButton");
				game.Tap("confirmButton");
				game.Tap("cardLoveStoryPrefab(Clone)");
				game.Tap("endButton/button");
				game.Tap("EndConfirmView/EndButton");
				// Ending sends CouplingQuest.GiveUp, not Finish, and the love list is shown again.
				Assert.True(game.Sent("CouplingQuest.GiveUp"));
				Assert.False(game.Sent("CouplingQuest.Finish"));
				Assert.Contains("== CardLoveView", game.Screen);
				game.NoErrors();
			}
		}
	}
}
