/*
 * Turns the server's quest-finish JSON into plain fields for display. The constructor copies each
 * scalar with a default for an absent key, then builds the nested lists and objects: Drop, Target,
 * RankPrize, UserLevel and NextQuest here, plus GrowthCard, DropCard and
 * QuestStage.ChallengeConditions, each parsing its own sub-dictionary. Nothing is computed; values
 * are only read and, for a few counts and the quest type, narrowed from long to int. Which keys
 * are present decides which references stay null, so readers must check growthCardList, dropList,
 * rankPrizeList, dropCard, eventGetCard, userLevel, nextQuest and challengeConditions before use.
 */
using System.Collections.Generic;
using Quavibex.Models;

namespace Quavibex.Models
{
	// クエスト終了情報.
	public class QuestFinish
	{
		// パートID.
		public long partId;
		
		// 章ID.
		public long chapterId;
		
		// 節ID.
		public long stageId;
		
		// クエストID.
		public long questId;
		
		// カードID.
		public long cardId;
		
		// クエストタイプ.
		public int questType;
		
		// クエスト名.
		public string questName;
		
		// ターゲットレベル.
		public long targetLv;

		/// <summary>
		/// Challenge conditions for the quest; filled only when the JSON has a non-null
		/// challenge_conditions object, otherwise left null.
		/// </summary>
		public Models.QuestStage.ChallengeConditions challengeConditions;
		
		// 我慢突破クエスト枚数.
		public long moneyQuestBetCount;
		
		// 経験値突破クエスト枚数.
		public long expQuestBetCount;
		
		// 宝箱突破クエスト枚数.
		public long boxQuestBetCount;

		// デイリークエスト突破枚数.
		public int dailyEventQuestBetCount;
		
		// バトルスキップフラグ.
		public bool isBattleSkip;
		
		// ハーフカードID.
		public long halfHpCardId;
		
		// 死亡カードID.
		public long deadCardId;
		
		// カード経験値.
		public long cardExp;
		
		// ユーザ経験値.
		public long userExp;
		
		// 我慢.
		public long money;
		
		// 戦闘力.
		public long battleCoin;
		
		// 成長カードリスト.
		public List<GrowthCard> growthCardList;

		// ドロップ情報リスト
		public List<Drop> dropList;

		// カード報酬.
		public DropCard dropCard;

		// イベントガチャから排出されたカード.
		public DropCard eventGetCard;

		// 目標リスト
		public List<Target> targetList;
		
		// 達成記録リスト.
		public List<RankPrize> rankPrizeList;
		
		// ユーザレベル.
		public UserLevel userLevel;
		
		// 初達成かどうか.
		public bool firstAttained;
		
		// 次のクエスト情報.
		public NextQuest nextQuest;

		// クエスト達成に必要な枚数
		public int needBattleSkipBet;
		
		// クエスト達成に必要なデッキの人数
		public int needDeckLv;
		
		// バトルスキップアイコン出すかのフラグ．
		public bool battleSkipFlag;

		//=================//
		// クエストタイプ. //
		//=================//
		public static class Constants
		{
			/// <summary>
			/// Values compared against questType; since quest_type defaults to 0, a result without
			/// that key reads as QuestTypeMain.
			/// </summary>
			public const int QuestTypeMain = 0;
			public const int QuestTypeWeek = 1;
			public const int QuestTypeLore = 2;
			public const int QuestTypeFestival = 3;
		}
		
		// コンストラクタ.
		public QuestFinish(JsonDictionary jsonDictionary)
		{
			// On null input every field keeps its C# default: ids and counts 0, flags false,
			// strings and all lists null, including targetList, which is otherwise always created.
			if (jsonDictionary == null) return;

			partId              = jsonDictionary.GetValue("part_id", (long)0);
			chapterId           = jsonDictionary.GetValue("chapter_id", (long)0);
			stageId             = jsonDictionary.GetValue("stage_id", (long)0);
			questId             = jsonDictionary.GetValue("quest_id", (long)0);
			cardId 				= jsonDictionary.GetValue("card_id", (long)0);
			// quest_type is read as a long and cast to int, as are the daily count,
			// needBattleSkipBet and needDeckLv below; in an unchecked context a value outside int
			// range keeps only its low 32 bits.
			questType 			= (int)jsonDictionary.GetValue("quest_type", (long)0);
			questName 			= jsonDictionary.GetValue("quest_name", string.Empty);
			targetLv            = jsonDictionary.GetValue("target_lv", (long)0);
			moneyQuestBetCount  = jsonDictionary.GetValue("money_quest_bet_count", (long)0);
			expQuestBetCount    = jsonDictionary.GetValue("exp_quest_bet_count", (long)0);
			boxQuestBetCount    = jsonDictionary.GetValue("box_quest_bet_count", (long)0);
			dailyEventQuestBetCount    = (int)jsonDictionary.GetValue("daily_event_quest_bet_count", (long)0);
			isBattleSkip        = jsonDictionary.GetValue("battle_skip", false);
			halfHpCardId        = jsonDictionary.GetValue("half_hp_card_id", (long)0);
			deadCardId          = jsonDictionary.GetValue("dead_card_id", (long)0);
			cardExp             = jsonDictionary.GetValue("card_exp", (long)0);
			userExp             = jsonDictionary.GetValue("user_exp", (long)0);
			money               = jsonDictionary.GetValue("money", (long)0);
			battleCoin          = jsonDictionary.GetValue("battle_coin", (long)0);
			needBattleSkipBet	= (int)jsonDictionary.GetValue("need_battle_skip_bet", (long)0);
			needDeckLv 			= (int)jsonDictionary.GetValue("need_deck_lv", (long)0);
			battleSkipFlag 		= jsonDictionary.GetValue("battle_skip_flag", false);

			// 成長カード
			if (jsonDictionary.ContainsKey("growth_cards") && jsonDictionary["growth_cards"] != null)
			{
				// The list exists only when growth_cards is present and non-null, so a missing key
				// gives null rather than an empty list; each element is cast to JsonDictionary and
				// parsed by GrowthCard in array order.
				growthCardList = new List<GrowthCard>();
                var collection = (JsonCollection)jsonDictionary["growth_cards"];
                collection.ForEach(dictionary =>
				{
                    growthCardList.Add(new GrowthCard((JsonDictionary)dictionary));
				});
			}

			// ドロップ情報
			if (jsonDictionary.ContainsKey("drop") && jsonDictionary["drop"] != null)
			{
				// A missing or null drop key leaves dropList null rather than empty; entries are
				// added in array order.
				dropList = new List<Drop>();
                var collection = (JsonCollection)jsonDictionary["drop"];
                collection.ForEach(dictionary => {
                    dropList.Add(new Drop((JsonDictionary)dictionary));
				});
			}

			// カード報酬
			if (jsonDictionary.ContainsKey("drop_card") && jsonDictionary["drop_card"] != null)
			{
				// dropCard and eventGetCard below are both parsed by DropCard from their own
				// objects and stay null when their keys are absent.
				var dict = (JsonDictionary)jsonDictionary["drop_card"];
				dropCard = new DropCard(dict);
			}

			// ガチャから排出されたカード.
			if (jsonDictionary.ContainsKey("event_get_card") && jsonDictionary["event_get_card"] != null)
			{
				var dict = (JsonDictionary)jsonDictionary["event_get_card"];
				eventGetCard = new DropCard(dict);
			}

			// 目標情報.
			targetList = new List<Target>();
			// targetList was created just before this check, so unlike the other lists it is
			// empty, not null, when target is missing.
			if (jsonDictionary.ContainsKey("target") && jsonDictionary["target"] != null)
			{
				var collection = (JsonCollection)jsonDictionary["target"];
				collection.ForEach(dictionary => {
					targetList.Add(new Target((JsonDictionary)dictionary));
				});
			}
			
			// 達成記録
			if (jsonDictionary.ContainsKey("rank_prize") && jsonDictionary["rank_prize"] != null)
			{
				// rankPrizeList is null when rank_prize is absent; entries keep array order.
				rankPrizeList = new List<RankPrize>();
                var collection = (JsonCollection)jsonDictionary["rank_prize"];
                collection.ForEach(dictionary =>
				{
                    rankPrizeList.Add(new RankPrize((JsonDictionary)dictionary));
				});
			}

			if (jsonDictionary.ContainsKey("user_level") && jsonDictionary["user_level"] != null)
			{
				var dict = (JsonDictionary)jsonDictionary["user_level"];
				userLevel = new UserLevel(dict);
			}

			firstAttained = jsonDictionary.GetValue("first_attained", false);

			// When GetObject returns null, nextQuest is set to null; otherwise its dictionary
			// feeds NextQuest, whose ids are strings.
			JsonObject nextQuestObject = jsonDictionary.GetObject("next_quest");
			if(nextQuestObject != null){
				nextQuest = new NextQuest(nextQuestObject.dictionary);
			} else {
				nextQuest = null;
			}

			// Same lookup as next_quest, but nothing is assigned on null, so the field keeps its
			// default null.
			JsonObject challengeConditionSObject = jsonDictionary.GetObject("challenge_conditions");
			if(challengeConditionSObject != null){
				challengeConditions = new Models.QuestStage.ChallengeConditions(challengeConditionSObject.dictionary);
			}

		}
		
		/// <summary>
		/// ドロップ情報クラス.
		/// </summary>
		public class Drop
		{
			// 表示順.
			public long displayIndex;
			
			// レアリティ.
			public long rarity;
			
			// アイテムID.
			public long itemId;
			
			// アイテム名.
			public string itemName;
			
			// アイテムアイコン画像ID.
			public long itemIconId;

			// レシピID.
			public long recipeId;
			
			// レシピ名.
			public string recipeName;
			
			// すでに所持しているかフラグ.
			public bool acquired;
			
			// レシピアイコンID.
			public long recipeIconId;
			
			// 個数.
			public long quantity;

			// ツールチップ.
			public string tooltip;

			// メッセージ色.
			public string colorCode;
			
			// コンストラクタ.
			public Drop(JsonDictionary jsonDictionary)
			{
				// Null input leaves every field at its default; otherwise absent keys give 0 or an
				// empty string, except rarity, which defaults to 1, and colorCode, which defaults
				// to "white".
				if (jsonDictionary == null) return;
				displayIndex   = jsonDictionary.GetValue("display_index", (long)0);
				rarity         = jsonDictionary.GetValue("rarity", (long)1);
				quantity       = jsonDictionary.GetValue("quantity", (long)0);
				itemId         = jsonDictionary.GetValue("item_id", (long)0);
				itemName       = jsonDictionary.GetValue("item_name", string.Empty);
				itemIconId     = jsonDictionary.GetValue("item_icon_id", (long)0);
				recipeId       = jsonDictionary.GetValue("recipe_id", (long)0);
				recipeName     = jsonDictionary.GetValue("recipe_name", string.Empty);
				acquired       = jsonDictionary.GetValue("acquired", false);
				recipeIconId   = jsonDictionary.GetValue("recipe_icon_id", (long)0);
				// The tooltip is read from the key tool_tip here, while Target reads the key
				// tooltip.
				tooltip		   = jsonDictionary.GetValue("tool_tip", string.Empty);
				colorCode      = jsonDictionary.GetValue ("color_code", "white");
			}
		}
		
		/// <summary>
		/// 目標情報クラス.
		/// </summary>
		public class Target
		{
			// 目標情報ID.
			public long targetId;
			
			// 目標情報顕示文字列.
			public string targetDescription;
			
			// ツールチップ文字列.
			public string tooltip;
			
			// 目標情報クリア.
			public long targetClear;

			// 目標情報クリアの状態 (0 は未クリア).
			public enum TargetClear
			{
				/// <summary>
				/// Values for the long targetClear field, which needs a cast to compare:
				/// targetClear == (long)TargetClear.Cleared tests for 2.
				/// </summary>
				first = 1,
				Cleared = 2,
			}
			
			// コンストラクタ.
			public Target(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;
				targetId          = jsonDictionary.GetValue("target_id", (long)0);
				targetDescription = jsonDictionary.GetValue("target_description", string.Empty);
				tooltip           = jsonDictionary.GetValue("tooltip", string.Empty);
				targetClear       = jsonDictionary.GetValue("target_clear", (long)0);
			}
		}
		
		/// <summary>
		/// 記録情報(Rank報酬)クラス.
		/// </summary>
		public class RankPrize
		{
			// アイテムID.
			public long itemId;
			
			// アイテム名.
			public string itemName;
			
			// アイコンID.
			public long iconId;
			
			// アイテム数.
			public long quantity;

			// 紫玉.
			public long magic;
			
			// 我慢.
			public long money;
			
			// 戦闘力.
			public long battleCoin;
			
			// カードID.
			public long cardId;
			
			// カード名.
			public string cardName;
			
			// レシピID.
			public long recipeId;
			
			// レシピ名.
			public string recipeName;
			
			// ランクID.
			public long rankId;
			
			// ポイント数.
			public long point;

			// 報酬の種類.
			public long prizeType;

			/// <summary>
			/// Values of prizeType; because prize_type defaults to 0, a prize without that key
			/// reads as PrizeTypeMoney.
			/// </summary>
			public static class Constants
			{
				public const long PrizeTypeMoney = 0;
				public const long PrizeTypeBattleCoin = 1;
				public const long PrizeTypeMagic = 2;
				public const long PrizeTypeItem = 3;
				public const long PrizeTypeEquipments = 4;
				public const long PrizeTypeCard = 5;
				public const long PrizeTypeRecipe = 6;
			}
			
			// コンストラクタ.
			public RankPrize(JsonDictionary jsonDictionary)
			{
				// Null input leaves every field at its default; otherwise each absent key gives 0
				// or an empty string.
				if (jsonDictionary == null) return;
				itemId      = jsonDictionary.GetValue("item_id", (long)0);
				itemName    = jsonDictionary.GetValue("item_name", string.Empty);
				iconId      = jsonDictionary.GetValue("icon_id", (long)0);
				quantity    = jsonDictionary.GetValue("quantity", (long)0);
				magic       = jsonDictionary.GetValue("magic", (long)0);
				money       = jsonDictionary.GetValue("money", (long)0);
				battleCoin  = jsonDictionary.GetValue("battle_coin", (long)0);
				cardId      = jsonDictionary.GetValue("card_id", (long)0);
				cardName    = jsonDictionary.GetValue("card_name", string.Empty);
				recipeId    = jsonDictionary.GetValue("recipe_id", (long)0);
				recipeName  = jsonDictionary.GetValue("recipe_name", string.Empty);
				rankId      = jsonDictionary.GetValue("rank_id", (long)0);
				point       = jsonDictionary.GetValue("point", (long)0);
				prizeType   = jsonDictionary.GetValue("prize_type", (long)0);
			}
		}

		/// <summary>
		/// Parsed from user_level; both fields default to 0 and false when their keys are absent.
		/// </summary>
		public class UserLevel
		{
			public long diffUserLevel;
			public bool isResourceLimit;
			
			public UserLevel(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;
				diffUserLevel = jsonDictionary.GetValue("diff_user_level", (long)0);
				isResourceLimit = jsonDictionary.GetValue("is_resource_limit", false);
			}
		}

		/// <summary>
		/// Identifies the next quest with string ids, unlike the long ids on QuestFinish; the
		/// parameterless constructor and null input leave all four null, while a non-null
		/// dictionary defaults each missing id to "0".
		/// </summary>
		public class NextQuest{
			public string partId;	//パートID
			public string chapterId;//章ID
			public string stageId;	//節ID
			public string questId;	//クエストID

			public NextQuest(){
			}
			
			// コンストラクタ.
			public NextQuest(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;
				partId        = jsonDictionary.GetValue("part_id", "0");
				chapterId     = jsonDictionary.GetValue("chapter_id", "0");
				stageId       = jsonDictionary.GetValue("stage_id", "0");
				questId       = jsonDictionary.GetValue("quest_id", "0");
			}
		}
	}
}
