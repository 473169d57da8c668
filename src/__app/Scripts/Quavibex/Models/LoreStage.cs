/*
 * Builds a lore quest stage from JSON, filling the inherited QuestStage fields, three lists and a
 * derived rank before reading the lore-only fields. Missing keys fall back to fixed defaults, the
 * lists are always created, and the clear count and rank are derived from targets and the sorted
 * rank prizes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quavibex.Models
{
	public class LoreStage : QuestStage
	{
		public bool loreOpened;
		public string loreCardId;
		public string loreCardName;
		public string loreJobId;
		// generation
		public int loreGeneration;
		public int loreTribe;

		public LoreStage(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw)
		{
			// A null raw returns before anything is set, leaving every field as it was.
			if (raw == null) return;

			sectionId           = raw.GetValue("section_id", "0");
			chapterId           = raw.GetValue("chapter_id", 0L);
			stageId             = raw.GetValue("stage_id", 0L);
			questId             = raw.GetValue("quest_id", "0");
			questName           = raw.GetValue("quest_name", string.Empty);
			description         = raw.GetValue("description", string.Empty);
			// isNew, partOpened and chapterOpened default to true when absent; the three positions
			// below default to 1, 3 and 6.
			isNew               = raw.GetValue("new", true);
			difficulty          = (int)raw.GetValue("difficulty", 1L);
		    areaId              = raw.GetValue("area_id", "1");
		    locationId          = raw.GetValue("location_id", "1");
		    needCardId          = raw.GetValue("need_card_id", "0");
		    needCardName        = raw.GetValue("need_card_name", string.Empty);
		    canSkip             = (int)raw.GetValue("can_skip", 0L);
		    targetLv            = (int)raw.GetValue("target_lv", 0L);
		    mapImage            = raw.GetValue("map_image", "0");
		    posX                = (int)raw.GetValue("pos_x", 0L);
		    posY                = (int)raw.GetValue("pos_y", 0L);
			needQuestBet        = (int)raw.GetValue("need_quest_bet", 0L);
			partOpened          = raw.GetValue("part_opened", true);
			chapterOpened       = raw.GetValue("chapter_opened", true);

			var resourceJsonDic = (JsonDictionary)raw.GetObject("need_resource");
			if (resourceJsonDic != null) {
				needResource         = new Resource(resourceJsonDic);
			}

			prizeId             = raw.GetValue("prize_id", 0L);

			var prizeJsonDic    = (JsonDictionary)raw.GetObject("prize");
			if (prizeJsonDic != null) {
				prize             = new Prize(prizeJsonDic);
			}

			// Each list is created even when its key is absent, so the clear count below can
			// iterate targets without a null check.
			rareDrops           = new List<Drop>();
			var rareDropsArray  = (JsonCollection)raw.GetObject("rare_drops");
			if (rareDropsArray != null) {
				rareDropsArray.ForEach(
					(i) => {
						var newValue = new Drop((JsonDictionary)i);
						rareDrops.Add(newValue);
					}
				);
			}

		    plumPosition        = (int)raw.GetValue("plum_position", 1L);
		    bambooPosition      = (int)raw.GetValue("bamboo_position", 3L);
		    pinePosition        = (int)raw.GetValue("pine_position", 6L);

		    targets             = new List<Target>();
			var targetsArray    = (JsonCollection)raw.GetObject("target");
			if (targetsArray != null) {
				targetsArray.ForEach(
					(i) => {
						var newValue = new Target((JsonDictionary)i);
						targets.Add(newValue);
					}
				);
			}

			rankPrize           = new List<RankPrize>();
			var rankPrizeArray  = (JsonCollection)raw.GetObject("rank_prize");
			if (rankPrizeArray != null) {
				rankPrizeArray.ForEach(
					(i) => {
						var newValue = new RankPrize((JsonDictionary)i);
						rankPrize.Add(newValue);
					}
				);
			}
			// Highest rankId first; the rank loop below walks prizes in this order.
			rankPrize = rankPrize.OrderByDescending(value => value.rankId).ToList();

			// Counts targets whose targetClear parses above zero; int.Parse throws on a
			// non-numeric value.
			clearCount = 0;
			targets.ForEach(target => {
				if (int.Parse(target.targetClear) > 0) {
					clearCount++;
				}
			});
			// Keeps the last index whose point the clear count reaches, stopping at the first it
			// misses; e.g. points 0, 1, 3 with clearCount 2 give rank 1. If the first prize
			// already needs more, rank is not written here.
			for (int i = 0; i < rankPrize.Count; i++) {
				if (clearCount < rankPrize[i].point) break;
				rank = i;
			}

			// Lore quest parameter
			loreOpened = raw.GetValue("opened", false);
			loreCardId = raw.GetValue("card_id", "0");
			loreCardName = raw.GetValue("card_name", string.Empty);
			loreJobId = raw.GetValue("job_id", "0");
			loreGeneration = (int)raw.GetValue("generation", 0L);
			loreTribe = (int)raw.GetValue("tribe", 0L);
			questType = (int)raw.GetValue("quest_type", 0L);
		}
	}
}
