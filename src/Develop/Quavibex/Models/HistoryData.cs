/*
 * Reads a player history summary: profile fields, a set of int counters, and six nested blocks
 * covering quest progress, target counts, card collection counts per category, and three
 * card-with-count records. Initialize narrows each long counter to int. For every nested block it
 * substitutes new JsonDictionary(null) when GetObject returns null, so all six nested fields are
 * always assigned. The nested classes are plain readers whose constructors return early on a null
 * dictionary.
 */
namespace Quavibex.Models
{
    public class HistoryData : Model
    {
        public string nickname;
        public int level;
        public string createAt;
        public int dataDiff;
        public int questCount;
        public int expeditionFinishCount;
        public int recipeCount;
        public int cardQuestOpenedCount;
        public int couplingQuestOpenedCount;
        public int monsterAllKillCount;
        public string mainCardName;
        public QuestProgress questProgress;
        public QuestTargetCount questTargetCount;
        public CollectCardCounts collectCardCounts;
        public CardQuestCount cardQuestCount;
        public CardQuestCount cardLeaderQuestCount;
        public CardQuestCount cardMonsterKillCount;
        
        /// <summary>
        /// Only this JsonDictionary constructor is declared, so a HistoryData cannot be built
        /// empty.
        /// </summary>
        public HistoryData(JsonDictionary raw) : base(raw)
        {
        }

        protected override void Initialize(JsonDictionary raw)
        {
            nickname = raw.GetValue("nickname", "あいうえおかきくけこさしす");
            // Counters are read as long with a default of 0 and cast to int.
            level = (int) raw.GetValue("level", 0L);
            createAt = raw.GetValue("create_at", string.Empty);
            dataDiff = (int) raw.GetValue("date_diff", 0L);
            questCount = (int) raw.GetValue("quest_count", 0L);
            expeditionFinishCount = (int) raw.GetValue("expedition_finish_count", 0L);
            recipeCount = (int) raw.GetValue("recipe_count", 0L);
            cardQuestOpenedCount = (int) raw.GetValue("card_quest_opened_count", 0L);
            couplingQuestOpenedCount = (int) raw.GetValue("coupling_quest_opened_count", 0L);
            monsterAllKillCount = (int) raw.GetValue("monster_all_kill_count", 0L);
            mainCardName = raw.GetValue("main_card_name", string.Empty);
            
            // GetObject yields a wrapper whose dictionary holds the nested object. The null
            // fallback keeps questProgress assigned even when quest_progress is absent, and the
            // same pattern repeats for every block below.
            var questProgressObject = raw.GetObject("quest_progress");
            var questProgressDic = questProgressObject == null
                ? new JsonDictionary(null)
                : questProgressObject.dictionary;
            questProgress = new QuestProgress(questProgressDic);
            
            var questTargetCountObject = raw.GetObject("quest_target_count");
            var questTargetCountDic = questTargetCountObject == null
                ? new JsonDictionary(null)
                : questTargetCountObject.dictionary;
            questTargetCount = new QuestTargetCount(questTargetCountDic);
            
            var collectCardCountsObject = raw.GetObject("collect_card_counts");
            var collectCardCountsDic = collectCardCountsObject == null
                ? new JsonDictionary(null)
                : collectCardCountsObject.dictionary;
            collectCardCounts = new CollectCardCounts(collectCardCountsDic);
            
            var cardQuestCountObject = raw.GetObject("card_quest_count");
            var cardQuestCountDic = cardQuestCountObject == null
                ? new JsonDictionary(null)
                : cardQuestCountObject.dictionary;
            cardQuestCount = new CardQuestCount(cardQuestCountDic);
            
            var cardLeaderQuestCountObject = raw.GetObject("card_leader_quest_count");
            var cardLeaderQuestCountDic = cardLeaderQuestCountObject == null
                ? new JsonDictionary(null)
                : cardLeaderQuestCountObject.dictionary;
            // cardQuestCount, cardLeaderQuestCount and cardMonsterKillCount share the
            // CardQuestCount shape, and each is built from its own key.
            cardLeaderQuestCount = new CardQuestCount(cardLeaderQuestCountDic);
            
            var cardMonsterKillCountObject = raw.GetObject("card_monster_kill_count");
            var cardMonsterKillCountDic = cardMonsterKillCountObject == null
                ? new JsonDictionary(null)
                : cardMonsterKillCountObject.dictionary;
            cardMonsterKillCount = new CardQuestCount(cardMonsterKillCountDic);
        }
        
        /// <summary>
        /// partId, chapterId and stageId are ints here, whereas FestivalInfo keys parts and
        /// chapters by string ids.
        /// </summary>
        public class QuestProgress
        {
            public int partId;
            public int chapterId;
            public int stageId;
        
            public QuestProgress(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                partId = (int)jsonDictionary.GetValue("part_id", 0L);
                chapterId = (int)jsonDictionary.GetValue("chapter_id", 0L);
                stageId = (int)jsonDictionary.GetValue("stage_id", 0L);
            }
        }
        
        /// <summary>
        /// Three counters read from rank_1_count to rank_3_count, each 0 when absent.
        /// </summary>
        public class QuestTargetCount
        {
            public int rank1Count;
            public int rank2Count;
            public int rank3Count;
        
            public QuestTargetCount(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                rank1Count = (int)jsonDictionary.GetValue("rank_1_count", 0L);
                rank2Count = (int)jsonDictionary.GetValue("rank_2_count", 0L);
                rank3Count = (int)jsonDictionary.GetValue("rank_3_count", 0L);
            }
        }
        
        /// <summary>
        /// Maps eight numbered keys and total to fixed fields. Keys not listed here are ignored, so
        /// another category needs both a new field and a new block.
        /// </summary>
        public class CollectCardCounts
        {
            public CollectionData swordsman;
            public CollectionData demon;
            public CollectionData samurai;
            public CollectionData heaven;
            public CollectionData musician;
            public CollectionData shaman;
            public CollectionData star;
            public CollectionData shinobi;
            public CollectionData allChara;
            
            public CollectCardCounts(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                // Each category uses the same null fallback as Initialize, so all nine
                // CollectionData fields are always assigned.
                var swordsmanObject = jsonDictionary.GetObject("101");
                var swordsmanDic = swordsmanObject == null ? new JsonDictionary(null) : swordsmanObject.dictionary;
                swordsman = new CollectionData(swordsmanDic);
                
                var demonObject = jsonDictionary.GetObject("102");
                var demonDic = demonObject == null ? new JsonDictionary(null) : demonObject.dictionary;
                demon = new CollectionData(demonDic);
                
                var samuraiObject = jsonDictionary.GetObject("103");
                var samuraiDic = samuraiObject == null ? new JsonDictionary(null) : samuraiObject.dictionary;
                samurai = new CollectionData(samuraiDic);
                
                var heavenObject = jsonDictionary.GetObject("104");
                var heavenDic = heavenObject == null ? new JsonDictionary(null) : heavenObject.dictionary;
                heaven = new CollectionData(heavenDic);
                
                var musicianObject = jsonDictionary.GetObject("105");
                var musicianDic = musicianObject == null ? new JsonDictionary(null) : musicianObject.dictionary;
                musician = new CollectionData(musicianDic);
                
                var shamanObject = jsonDictionary.GetObject("106");
                var shamanDic = shamanObject == null ? new JsonDictionary(null) : shamanObject.dictionary;
                shaman = new CollectionData(shamanDic);
                
                var starObject = jsonDictionary.GetObject("107");
                var starDic = starObject == null ? new JsonDictionary(null) : starObject.dictionary;
                star = new CollectionData(starDic);
                
                var shinobiObject = jsonDictionary.GetObject("108");
                var shinobiDic = shinobiObject == null ? new JsonDictionary(null) : shinobiObject.dictionary;
                shinobi = new CollectionData(shinobiDic);
                
                var allCharaObject = jsonDictionary.GetObject("total");
                var allCharaDic = allCharaObject == null ? new JsonDictionary(null) : allCharaObject.dictionary;
                allChara = new CollectionData(allCharaDic);
            }
        }
        
        /// <summary>
        /// A pair of counts for one category, each read as long and narrowed to int, with 0 when
        /// absent.
        /// </summary>
        public class CollectionData
        {
            public int collectCount;
            public int totalCount;
            
            public CollectionData(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                collectCount = (int)jsonDictionary.GetValue("collect_count", 0L);
                totalCount = (int)jsonDictionary.GetValue("total_count", 0L);
            }
        }
        
        /// <summary>
        /// cardId and cardName are strings that default to "0" rather than string.Empty. questCount
        /// is always read from quest_count, whichever of the three history fields this record
        /// fills.
        /// </summary>
        public class CardQuestCount
        {
            public string cardId;
            public int questCount;
            public string cardName;
            
            public CardQuestCount(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                cardId = jsonDictionary.GetValue("card_id", "0");
                questCount = (int)jsonDictionary.GetValue("quest_count", 0L);
                cardName = jsonDictionary.GetValue("card_name", "0");
            }
        }
    }
}
