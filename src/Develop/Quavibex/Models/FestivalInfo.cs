/*
 * Builds a three-level part → chapter → stage tree from a flat list of stage rows, and rolls stage
 * state up into new, open and rank flags for each part and chapter. SetFestivalData is the only
 * code here that fills parts, chapters and stages; Initialize reads nothing from the raw data. As
 * it walks the rows, it keeps running flags for the current part and chapter. It writes them
 * through SetPartParam and SetChapterParam each time a group ends, and once more after the last
 * row. The get methods then read the three collections, where chapters and stages are keyed first
 * by the part_id string and then by the chapter_id string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Models
{
    public class FestivalInfo : Model
    {
        /// <summary>
        /// One entry per run of rows that share a part_id, in row order.
        /// </summary>
        public List<QuestPart> parts;
        /// <summary>
        /// Keyed by the part_id string exactly as read from the row; each list holds that part's
        /// chapters in row order.
        /// </summary>
        public Dictionary<string, List<QuestChapter>> chapters;
        /// <summary>
        /// Keyed by part_id and then chapter_id; each innermost list holds that chapter's stages in
        /// row order.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<QuestStage>>> stages;

        public FestivalInfo()
        {
        }

        public FestivalInfo(JsonDictionary raw) : base(raw)
        {
        }

        /// <summary>
        /// Reads no fields, so the tree exists only after SetFestivalData has run.
        /// </summary>
        protected override void Initialize(JsonDictionary raw)
        {
        }

        /// <summary>
        /// Rows must arrive grouped: all rows of a part together and, within a part, all rows of a
        /// chapter together. A group starts whenever an id differs from the previous row's, so an
        /// id that appears again later is added to the dictionaries a second time, and
        /// Dictionary.Add throws ArgumentException. A null collection returns early and keeps any
        /// earlier tree; any other call replaces it.
        /// </summary>
        public void SetFestivalData(JsonCollection collection)
        {
            if (collection == null)
            {
                return;
            }

            // "-1" means no part or chapter is open yet. Ids are compared through long.Parse, so
            // every row id must be numeric, and the sentinel sits below any non-negative id.
            string prevPartId = "-1";
            string prevChapterId = "-1";
            // Running flags for the current part and chapter. Open starts true and can only turn
            // false, new starts false and can only turn true, and an archive flag of -1 means no
            // stage has set it yet.
            var isOpenedPart = true;
            var isOpenedChapter = true;
            var hasNewPart = false;
            var hasNewChapter = false;
            var partArchiveFlg = -1;
            var chapterArchiveFlg = -1;

            parts = new List<QuestPart>();
            chapters = new Dictionary<string, List<QuestChapter>>();
            stages = new Dictionary<string, Dictionary<string, List<QuestStage>>>();

            for (var i = 0; i < collection.Count; i++)
            {
                var partId = collection[i].dictionary.GetValue("part_id", "-1");

                // A part boundary closes both the previous part and its open chapter. The chapter
                // is flushed here, before prevPartId moves on, because it is found through
                // chapters[prevPartId].
                if (long.Parse(prevPartId) != long.Parse(partId))
                {
                    // 過去にパートの設定を行っていた場合、アクティブ情報を設定する
                    if (long.Parse(prevPartId) >= 0)
                    {
                        SetPartParam(parts[parts.Count - 1], hasNewPart, isOpenedPart, partArchiveFlg);

                        hasNewPart = false;
                        isOpenedPart = true;
                        partArchiveFlg = -1;
                    }

                    // 過去にチャプターの設定を行っていた場合、アクティブ情報を設定する
                    if (long.Parse(prevChapterId) >= 0)
                    {
                        SetChapterParam(chapters[prevPartId][chapters[prevPartId].Count - 1], hasNewChapter,
                            isOpenedChapter, chapterArchiveFlg);

                        hasNewChapter = false;
                        isOpenedChapter = true;
                        chapterArchiveFlg = -1;
                    }

                    prevPartId = partId;

                    // The first row of a new part also supplies the QuestPart fields; later rows
                    // of that part are read only as chapters and stages.
                    var part = new QuestPart(collection[i].dictionary);
                    parts.Add(part);
                    chapters.Add(prevPartId, new List<QuestChapter>());
                    stages.Add(prevPartId, new Dictionary<string, List<QuestStage>>());

                    // Resetting to -1 makes the chapter check below always start a new chapter on
                    // a part's first row, and its flush branch is skipped because -1 is negative.
                    prevChapterId = "-1";
                }

                var chapterId = collection[i].dictionary.GetValue("chapter_id", "0");

                if (long.Parse(prevChapterId) != long.Parse(chapterId))
                {
                    // 過去にチャプターの設定を行っていた場合、アクティブ情報を設定する
                    if (long.Parse(prevChapterId) >= 0)
                    {
                        SetChapterParam(chapters[prevPartId][chapters[prevPartId].Count - 1], hasNewChapter,
                            isOpenedChapter, chapterArchiveFlg);

                        hasNewChapter = false;
                        isOpenedChapter = true;
                        chapterArchiveFlg = -1;
                    }

                    prevChapterId = chapterId;

                    // As with parts, the first row of a chapter supplies the QuestChapter fields.
                    var chapter = new QuestChapter(collection[i].dictionary);
                    chapters[prevPartId].Add(chapter);
                    stages[prevPartId].Add(prevChapterId, new List<QuestStage>());
                }

                var stage = new QuestStage(collection[i].dictionary);

                hasNewPart = stage.isNew || hasNewPart;
                hasNewChapter = stage.isNew || hasNewChapter;
                // A chapter stays open only while every stage row in it has chapterOpened true. A
                // part stays open only while every row in it has both partOpened and chapterOpened
                // true.
                isOpenedChapter = stage.chapterOpened ? isOpenedChapter : stage.chapterOpened;
                isOpenedPart = stage.partOpened && stage.chapterOpened
                    ? isOpenedPart
                    : false; // VAMPIRE-4168 開いているチャプター内のステージでも判定する

                // ★の数を取得
                var clearCount = 0;
                // clearCount is the number of targets whose targetClear parses to a value above
                // zero.
                stage.targets.ForEach(target =>
                {
                    if (int.Parse(target.targetClear) > 0)
                    {
                        clearCount++;
                    }
                });

                // ランクを調べて★の個数に応じて更新
                for (int rank = 0; rank < stage.rankPrize.Count; rank++)
                {
                    // rankPrize is read as ascending thresholds: stage.rank becomes the last index
                    // whose point is at most clearCount, and the loop stops at the first unmet
                    // one. With points 0, 2, 3 and clearCount 2, rank goes 0, then 1, and the loop
                    // breaks at index 2. If the first threshold is already above clearCount,
                    // stage.rank keeps the value QuestStage gave it.
                    if (clearCount < stage.rankPrize[rank].point)
                    {
                        break;
                    }

                    stage.rank = rank;
                }

                //  new状態なら、最初の縄→ｅｔｃに強制的に設定
                if (stage.isNew)
                {
                    // A new stage forces both archive flags to typeRankUme (0). No branch below
                    // changes a flag that is already 0, so it stays 0 for the rest of the group.
                    partArchiveFlg = 0;
                    chapterArchiveFlg = 0;
                    hasNewPart = true;
                    hasNewChapter = true;
                }
                else
                {
                    // 再訪問時の最小値設定
                    switch (stage.rank)
                    {
                        // Each archive flag ends as the lowest value its stages map to. A new
                        // stage maps to typeRankUme, a stage ranked typeRankUme or typeRankTake
                        // maps to typeRankTake, and one ranked typeRankMatu maps to typeRankMatu.
                        // For stage ranks Matu, Take, Matu the flag goes -1 → 2 → 1 → 1. Any other
                        // rank leaves the flags unchanged.
                        case Constants.typeRankUme:
                            if (partArchiveFlg < 0)
                            {
                                partArchiveFlg = Constants.typeRankTake;
                            }
                            else if (partArchiveFlg == Constants.typeRankMatu)
                            {
                                partArchiveFlg = Constants.typeRankTake;
                            }
                            if (chapterArchiveFlg < 0)
                            {
                                chapterArchiveFlg = Constants.typeRankTake;
                            }
                            else if (chapterArchiveFlg == Constants.typeRankMatu)
                            {
                                chapterArchiveFlg = Constants.typeRankTake;
                            }
                            break;
                        case Constants.typeRankTake:
                            if (partArchiveFlg < 0)
                            {
                                partArchiveFlg = Constants.typeRankTake;
                            }
                            else if (partArchiveFlg == Constants.typeRankMatu)
                            {
                                partArchiveFlg = Constants.typeRankTake;
                            }
                            if (chapterArchiveFlg < 0)
                            {
                                chapterArchiveFlg = Constants.typeRankTake;
                            }
                            else if (chapterArchiveFlg == Constants.typeRankMatu)
                            {
                                chapterArchiveFlg = Constants.typeRankTake;
                            }
                            break;
                        case Constants.typeRankMatu:
                            if (partArchiveFlg < 0)
                            {
                                partArchiveFlg = Constants.typeRankMatu;
                            }
                            if (chapterArchiveFlg < 0)
                            {
                                chapterArchiveFlg = Constants.typeRankMatu;
                            }
                            break;
                    }
                }

                // By this point prevChapterId always names a key added for the current part, so
                // the stage joins the chapter opened above.
                stages[prevPartId][prevChapterId].Add(stage);
            }

            // 最終情報を適用
            if (parts.Count > 0)
            {
                // The loop flushes only when a later row starts a new group, so the last part and
                // chapter are written here. An empty collection creates no part and skips this.
                SetPartParam(parts[parts.Count - 1], hasNewPart, isOpenedPart, partArchiveFlg);
                SetChapterParam(chapters[prevPartId][chapters[prevPartId].Count - 1], hasNewChapter, isOpenedChapter,
                    chapterArchiveFlg);
            }
        }

        /// <summary>
        /// An unopened chapter cannot report typeRankMatu and is lowered to typeRankTake. For
        /// example, isOpend false with rank 2 stores 1. A rank of -1, left when no stage set one,
        /// is stored as it is.
        /// </summary>
        private void SetChapterParam(QuestChapter chapter, bool isNew, bool isOpend, int rank)
        {
            if (!isOpend && rank == Constants.typeRankMatu)
            {
                rank = Constants.typeRankTake;
            }

            chapter.isNew = isNew;
            chapter.isOpen = isOpend;
            chapter.rank = rank;
        }

        /// <summary>
        /// Writes the part's accumulated flags with the same cap as for chapters: not opened plus
        /// typeRankMatu becomes typeRankTake.
        /// </summary>
        private void SetPartParam(QuestPart part, bool isNew, bool isOpend, int rank)
        {
            if (!isOpend && rank == Constants.typeRankMatu)
            {
                rank = Constants.typeRankTake;
            }

            part.isNew = isNew;
            part.isOpen = isOpend;
            part.rank = rank;
        }

        /// <summary>
        /// Returns null if SetFestivalData has not built the list yet or if no part has that
        /// partId.
        /// </summary>
        public QuestPart getPart(string partId)
        {
            QuestPart result = null;

            if (parts != null)
            {
                result = parts.Find(i => i.partId == partId);
            }

            return result;
        }

        /// <summary>
        /// Indexes chapters directly, so partId must be a key that SetFestivalData added; it
        /// returns null only before the tree is built.
        /// </summary>
        public List<QuestChapter> getChapters(string partId)
        {
            List<QuestChapter> result = null;

            if (chapters != null)
            {
                result = chapters[partId];
            }

            return result;
        }

        /// <summary>
        /// Also returns null for a null or empty partId, or when no chapter in that part matches
        /// chapterId.
        /// </summary>
        public QuestChapter getChapter(string partId, string chapterId)
        {
            QuestChapter result = null;
            if (chapters != null && !string.IsNullOrEmpty(partId))
            {
                result = chapters[partId].Find(i => i.chapterId == chapterId);
            }
            return result;
        }

        /// <summary>
        /// The only lookup that checks both keys first, so unknown or empty ids give null instead
        /// of reaching the indexer.
        /// </summary>
        public List<QuestStage> getStages(string partId, string chapterId)
        {
            List<QuestStage> result = null;

            if (stages != null && !string.IsNullOrEmpty(partId) && !string.IsNullOrEmpty(chapterId)
                               && stages.ContainsKey(partId)
                               && stages[partId].ContainsKey(chapterId))
            {
                result = stages[partId][chapterId];
            }

            return result;
        }

        /// <summary>
        /// The rank values used for stages, chapters and parts in SetFestivalData. typeRankNon,
        /// typeRankClear and typeRankGreatClear reuse the same numbers 0, 1 and 2.
        /// </summary>
        public static class Constants
        {
            public const int typeRankUme = 0;
            public const int typeRankTake = 1;
            public const int typeRankMatu = 2;

            public const int typeRankNon = 0;
            public const int typeRankClear = 1;
            public const int typeRankGreatClear = 2;
        }
    }
}
