/*
 * Turns a quest-stage JSON dictionary into a QuestStage and its nested records: Resource, Prize,
 * Drop, Target, RankPrize and ChallengeConditions, each built by its own constructor from a
 * sub-dictionary. The constructor hands raw to the Model base, and Initialize is the override that
 * fills the fields. Initialize reads scalar keys straight into fields and builds nested objects
 * only when their key is present. It fills the three lists element by element, then derives
 * clearCount from the targets and reorders rankPrize by rank. Constants gathers the integer codes
 * for treasure types, rarities, acquisition state and prize types, plus a table of numerals.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quavibex.Models
{
	public class QuestStage : Model
	{
		public long partId;
		public string sectionId;
		public long chapterId;
		public long stageId;
		public string questId;
		public string questName;
		public string description;
		public bool isNew;
		public int difficulty;
		public string areaId;
		public string locationId;
		public string needCardId;
		public string needCardName;
		public int canSkip;
		public int targetLv;
		public string mapImage;
		public int posX;
		public int posY;
		public int needQuestBet;
		public int needBattleSkipBet;
		public int needDeckLv;
		public bool battleSkipFlag;
		public Resource needResource;
		public long prizeId;
		public Prize prize;
		public List<Drop> rareDrops;
		public int plumPosition;
		public int bambooPosition;
		public int pinePosition;
		public List<Target> targets;
		public List<RankPrize> rankPrize;
		public int rank;
		public bool partOpened;
		public bool chapterOpened;
		public int clearCount;
		public ChallengeConditions challengeConditions;
		public int questType;
		public int moneyQuestBetCount;
		public int expQuestBetCount;
		public int boxQuestBetCount;
		public bool isBattleSkip;

		public QuestStage(JsonDictionary raw)
			: base(raw)
		{
		}

		/// <summary>
		/// A null raw returns before any field is set, so rareDrops, targets and rankPrize stay
		/// null rather than empty, and every nested object is null. With a non-null raw all three
		/// lists are created, and a list is empty when its key is missing.
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
			if (raw == null)
			{
				return;
			}
			this.partId = raw.GetValue("part_id", 0L);
			this.sectionId = raw.GetValue("section_id", "0");
			this.chapterId = raw.GetValue("chapter_id", 0L);
			this.stageId = raw.GetValue("stage_id", 0L);
			this.questId = raw.GetValue("quest_id", "0");
			this.questName = raw.GetValue("quest_name", string.Empty);
			this.description = raw.GetValue("description", string.Empty);
			// isNew, partOpened and chapterOpened fall back to true when their keys are absent, so
			// a stage reads as new and open unless the JSON says otherwise.
			this.isNew = raw.GetValue("new", true);
			// Integer fields are read as long and narrowed with an unchecked cast, so a value
			// beyond the int range wraps instead of throwing. Difficulty falls back to 1, not 0.
			this.difficulty = (int)raw.GetValue("difficulty", 1L);
			this.areaId = raw.GetValue("area_id", "1");
			this.locationId = raw.GetValue("location_id", "1");
			this.needCardId = raw.GetValue("need_card_id", "0");
			this.needCardName = raw.GetValue("need_card_name", string.Empty);
			this.canSkip = (int)raw.GetValue("can_skip", 0L);
			this.targetLv = (int)raw.GetValue("target_lv", 0L);
			this.mapImage = raw.GetValue("map_image", "0");
			this.posX = (int)raw.GetValue("pos_x", 0L);
			this.posY = (int)raw.GetValue("pos_y", 0L);
			this.needQuestBet = (int)raw.GetValue("need_quest_bet", 0L);
			this.partOpened = raw.GetValue("part_opened", true);
			this.chapterOpened = raw.GetValue("chapter_opened", true);
			// needResource and prize are built only when their key is present and stay null
			// otherwise.
			JsonDictionary jsonDictionary = (JsonDictionary)raw.GetObject("need_resource");
			if (jsonDictionary != null)
			{
				this.needResource = new Resource(jsonDictionary);
			}
			this.prizeId = raw.GetValue("prize_id", 0L);
			JsonDictionary jsonDictionary2 = (JsonDictionary)raw.GetObject("prize");
			if (jsonDictionary2 != null)
			{
				this.prize = new Prize(jsonDictionary2);
			}
			this.rareDrops = new List<Drop>();
			JsonCollection jsonCollection = (JsonCollection)raw.GetObject("rare_drops");
			if (jsonCollection != null)
			{
				jsonCollection.ForEach(delegate(JsonObject i)
				{
					Drop item = new Drop((JsonDictionary)i);
					this.rareDrops.Add(item);
				});
			}
			// When their keys are absent the three positions fall back to 1, 3 and 6 for plum,
			// bamboo and pine.
			this.plumPosition = (int)raw.GetValue("plum_position", 1L);
			this.bambooPosition = (int)raw.GetValue("bamboo_position", 3L);
			this.pinePosition = (int)raw.GetValue("pine_position", 6L);
			// clearCount must be zeroed before the targets loop because the loop only ever
			// increments it. It counts cleared targets within this stage.
			this.clearCount = 0;
			this.targets = new List<Target>();
			JsonCollection jsonCollection2 = (JsonCollection)raw.GetObject("target");
			if (jsonCollection2 != null)
			{
				jsonCollection2.ForEach(delegate(JsonObject i)
				{
					Target target = new Target((JsonDictionary)i);
					this.targets.Add(target);
					// targetClear is a string, and int.Parse throws FormatException for text that
					// is not an integer, including an empty string; the Target fallback of "0"
					// covers only a missing key. Example: target_clear values "1", "0" and "2"
					// give clearCount 2.
					if (int.Parse(target.targetClear) > 0)
					{
						this.clearCount++;
					}
				});
			}
			this.rankPrize = new List<RankPrize>();
			JsonCollection jsonCollection3 = (JsonCollection)raw.GetObject("rank_prize");
			if (jsonCollection3 != null)
			{
				jsonCollection3.ForEach(delegate(JsonObject i)
				{
					RankPrize item = new RankPrize((JsonDictionary)i);
					this.rankPrize.Add(item);
				});
			}
			// Reorders by rankId from highest to lowest. The LINQ sort is stable, so entries with
			// equal rankId keep their JSON order. Example: rank ids 1, 3, 2 become 3, 2, 1.
			this.rankPrize = (from value in this.rankPrize
			orderby value.rankId descending
			select value).ToList<RankPrize>();
			JsonObject @object = raw.GetObject("challenge_conditions");
			if (@object != null)
			{
				// Unlike the other nested objects, this one is reached through the JsonObject's
				// dictionary property rather than by a cast.
				this.challengeConditions = new ChallengeConditions(@object.dictionary);
			}
			this.questType = (int)raw.GetValue("quest_type", 0L);
			this.needBattleSkipBet = (int)raw.GetValue("need_battle_skip_bet", 0L);
			this.needDeckLv = (int)raw.GetValue("need_deck_lv", 0L);
			this.battleSkipFlag = raw.GetValue("battle_skip_flag", false);
		}

		public static class Constants
		{
			public const int TypeTreasureItem = 0;
			public const int TypeTreasureRecipe = 1;
			public const int TypeTreasureEquipment = 2;
			public const int TypeRearityBronze = 1;
			public const int TypeRearitySilver = 2;
			public const int TypeRearityGold = 3;
			public const int TypeRearityBlack = 4;
			public const int EunacquiredItem = 0;
			public const int AcquiredItem = 1;
			public const int TypePrizeMoney = 0;
			public const int TypePrizeBattleCoin = 1;
			public const int TypePrizeMagic = 2;
			public const int TypePrizeItem = 3;
			public const int TypePrizeEquipment = 4;
			public const int TypePrizeCard = 5;
			public const int TypePrizeRecipe = 6;
			/// <summary>
			/// Index 0 is an empty string so that index n holds the numeral for n, for n from 1 to
			/// 9. Any index outside 0 to 9 throws IndexOutOfRangeException.
			/// </summary>
			public static readonly string[] KanjiNumber = new string[]
			{
				string.Empty,
				"一",
				"二",
				"三",
				"四",
				"五",
				"六",
				"七",
				"八",
				"九"
			};
		}

		/// <summary>
		/// Conditions read from the challenge_conditions object: a troop count and four integer
		/// lists. Each list is created empty and filled only when its key is present, with every
		/// element cast to int. A null raw leaves all four lists null.
		/// </summary>
		public class ChallengeConditions
		{
			public int troopsPersons;
			public List<int> tribeIds;
			public List<int> jobRanks;
			public List<int> jobIds;
			public List<int> cardIds;
			public string rarity;

			public ChallengeConditions(JsonDictionary raw)
			{
				if (raw == null)
				{
					return;
				}
				this.troopsPersons = (int)raw.GetValue("troops_persons", 0L);
				this.tribeIds = new List<int>();
				JsonObject @object = raw.GetObject("tribe_id");
				if (@object != null)
				{
					@object.collection.ForEach(delegate(JsonObject i)
					{
						this.tribeIds.Add((int)i);
					});
				}
				this.jobRanks = new List<int>();
				JsonObject object2 = raw.GetObject("job_rank");
				if (object2 != null)
				{
					object2.collection.ForEach(delegate(JsonObject i)
					{
						this.jobRanks.Add((int)i);
					});
				}
				this.jobIds = new List<int>();
				JsonObject object3 = raw.GetObject("job_id");
				if (object3 != null)
				{
					object3.collection.ForEach(delegate(JsonObject i)
					{
						this.jobIds.Add((int)i);
					});
				}
				this.cardIds = new List<int>();
				JsonObject object4 = raw.GetObject("card_id");
				if (object4 != null)
				{
					object4.collection.ForEach(delegate(JsonObject i)
					{
						this.cardIds.Add((int)i);
					});
				}
			}
		}

		/// <summary>
		/// Money is kept as a string falling back to "0", while the other amounts are long values
		/// falling back to 0. A null raw leaves money null and the rest 0.
		/// </summary>
		public class Resource
		{
			public string money;
			public long resource1;
			public long resource2;
			public long resource3;
			public long resource4;
			public long battleCoin;
			public long magic;

			public Resource(JsonDictionary raw)
			{
				if (raw == null)
				{
					return;
				}
				this.magic = raw.GetValue("magic", 0L);
				this.money = raw.GetValue("money", "0");
				this.resource1 = raw.GetValue("resource_1", 0L);
				this.resource2 = raw.GetValue("resource_2", 0L);
				this.resource3 = raw.GetValue("resource_3", 0L);
				this.resource4 = raw.GetValue("resource_4", 0L);
				this.battleCoin = raw.GetValue("battle_coin", 0L);
			}
		}

		/// <summary>
		/// prizeId is a string here, unlike the long prizeId on QuestStage. resource stays null
		/// when its key is absent.
		/// </summary>
		public class Prize
		{
			public Resource resource;
			public string prizeId;

			public string rarity;

			public Prize(JsonDictionary raw)
			{
				if (raw == null)
				{
					return;
				}
				this.prizeId = raw.GetValue("prize_id", "0");
				this.rarity = raw.GetValue("rarity", string.Empty);
				JsonDictionary jsonDictionary = (JsonDictionary)raw.GetObject("resource");
				if (jsonDictionary != null)
				{
					this.resource = new Resource(jsonDictionary);
				}
			}
		}

		public class Drop
		{
			public string displayIndex;
			public string questId;
			public string itemId;
			public string itemName;
			public string iconId;
			public int rarity;
			public int acquired;
			public int treasureType;

			/// <summary>
			/// The entry is classified by which id key it carries. item_id takes precedence when
			/// both are present and gives treasureType 0 (TypeTreasureItem). recipe_id alone gives
			/// treasureType 1 (TypeTreasureRecipe) and also reads acquired. With neither key,
			/// itemId and itemName stay null, treasureType stays 0, and iconId keeps the value read
			/// above.
			/// </summary>
			public Drop(JsonDictionary raw)
			{
				if (raw == null)
				{
					return;
				}
				this.questId = raw.GetValue("quest_id", "0");
				this.displayIndex = raw.GetValue("display_index", "0");
				this.rarity = (int)raw.GetValue("rarity", 0L);
				// This is read before the branching so the icon is set even when neither id key is
				// present. The recipe branch overwrites it with recipe_icon_id.
				this.iconId = raw.GetValue("item_icon_id", "0");
				if (raw.ContainsKey("item_id"))
				{
					this.itemId = raw.GetValue("item_id", "0");
					this.itemName = raw.GetValue("item_name", string.Empty);
					this.iconId = raw.GetValue("item_icon_id", "0");
					this.treasureType = 0;
					return;
				}
				if (raw.ContainsKey("recipe_id"))
				{
					this.itemId = raw.GetValue("recipe_id", "0");
					this.itemName = raw.GetValue("recipe_name", string.Empty);
					this.iconId = raw.GetValue("recipe_icon_id", "0");
					this.acquired = (int)raw.GetValue("acquired", 0L);
					this.treasureType = 1;
				}
			}
		}

		public class Target
		{
			public string targetId;
			public string targetDescription;
			public string targetClear;

			/// <summary>
			/// Leaves all three fields null.
			/// </summary>
			public Target()
			{
			}

			public Target(JsonDictionary raw)
			{
				if (raw == null)
				{
					return;
				}
				this.targetId = raw.GetValue("target_id", string.Empty);
				this.targetDescription = raw.GetValue("target_description", string.Empty);
				// The fallback "0" makes a target without this key count as not cleared in
				// QuestStage.clearCount.
				this.targetClear = raw.GetValue("target_clear", "0");
			}
		}

		public class RankPrize
		{
			public string itemId;
			public int prizeType;
			public string itemName;
			public string iconId;
			public string recipeId;
			public string recipeName;
			public int quantity;
			public int magic;
			public int money;
			public int battleCoin;
			public string cardId;
			public string cardName;
			public int rankId;
			public int point;

			/// <summary>
			/// QuestStage sorts its list by rankId, and the other fields are copied as read. The
			/// item, recipe and card ids stay strings, while the amounts are narrowed to int.
			/// </summary>
			public RankPrize(JsonDictionary raw)
			{
				if (raw == null)
				{
					return;
				}
				this.itemId = raw.GetValue("item_id", "0");
				this.prizeType = (int)raw.GetValue("prize_type", 0L);
				this.itemName = raw.GetValue("item_name", string.Empty);
				this.iconId = raw.GetValue("icon_id", "0");
				this.recipeId = raw.GetValue("recipe_id", "0");
				this.recipeName = raw.GetValue("recipe_name", "0");
				this.quantity = (int)raw.GetValue("quantity", 0L);
				this.magic = (int)raw.GetValue("magic", 0L);
				this.money = (int)raw.GetValue("money", 0L);
				this.battleCoin = (int)raw.GetValue("battle_coin", 0L);
				this.cardId = raw.GetValue("card_id", "0");
				this.cardName = raw.GetValue("card_name", string.Empty);
				this.rankId = (int)raw.GetValue("rank_id", 0L);
				this.point = (int)raw.GetValue("point", 0L);
			}
		}
	}
}
