/*
 * Builds a part → chapter → stage tree from one flat list of quest rows and rolls stage state up
 * into part and chapter flags. SetQuestData walks the rows once, starting a new part or chapter
 * whenever the id changes. Along the way it accumulates new, open and rank state, writing it into
 * the finished part or chapter through SetPartParam and SetChapterParam as it moves on, and once
 * more at the end. The get methods then read parts, chapters keyed by part id, and stages keyed by
 * part and chapter id.
 */
using System.Collections.Generic;
using Quavibex;
using Quavibex.Models;

namespace Quavibex.Models
{
	/// <summary>
	/// クエストデータ保持用クラス
	/// </summary>
	public class QuestInfo : Model
	{
		//=================//
		// RankType定義    //
		//=================//
		public static class Constants{
			//梅.
			public const int typeRankUme  	  = 0;			
			//竹.
			public const int typeRankTake  	  = 1;
			//松.
			public const int typeRankMatu     = 2;
			//None.
			public const int typeRankNon 	  = 0;
			//クリア.
			public const int typeRankClear 	  = 1;
			//大クリア.
			public const int typeRankGreatClear    = 2;
		}
		

		/// <summary>
		/// 章データ
		/// </summary>
		public List<QuestPart> parts;
		/// <summary>
		/// 節データ
		/// </summary>
		public Dictionary<string ,List<QuestChapter>> chapters;
		/// <summary>
		/// クエストデータ
		/// </summary>
		public Dictionary<string, Dictionary<string, List<QuestStage>>> stages;

		/// <summary>
		/// コンストラクタ(仮)
		/// </summary>
		public QuestInfo(){}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="raw">Raw.</param>
		public QuestInfo(JsonDictionary raw) : base(raw) {}

		/// <summary>
		/// Does nothing; the tree is filled only by SetQuestData, so a new instance has null parts,
		/// chapters and stages.
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
		}

		/// <summary>
		/// クエストデータ設定.
		/// </summary>
		public void SetQuestData(JsonCollection collection){
			// A null collection leaves any earlier tree untouched; otherwise all three containers
			// are replaced. Rows of a part, and of each chapter within it, must be contiguous,
			// because an id seen again later calls Dictionary.Add with an existing key, which
			// throws.
			if(collection == null) return;
			// "-1" means no current part or chapter; ids are compared through long.Parse, so a
			// non-numeric id throws FormatException.
			string nowPartId    = "-1";
			string nowChapterId = "-1";
			bool isPartOpen     = true;
			bool isChapterOpen  = true;
			bool isPartNew      = false;
			bool isChapterNew   = false;
			int partRank   	    = -1;
			int chapterRank     = -1;

			// パートデータ生成
			parts    = new List<QuestPart>();
			// チャプターデータ生成
			chapters = new Dictionary<string, List<QuestChapter>>();
			// ステージデータ(クエストリスト)生成
			stages   = new Dictionary<string, Dictionary<string, List<QuestStage>>>();
			
			
			
			//各クエストデータの整理
			for(int i = 0; i < collection.Count; i++){

				//パートIDが変わったか
				string nowItemPartId = collection[i].dictionary.GetValue("part_id", "-1");
				if(long.Parse(nowPartId) != long.Parse(nowItemPartId))
				{
					//初回以外
					//1つ前のパートデータに状態を設定
					if(long.Parse(nowPartId) >= 0)
					{
						// The previous part's totals are written before nowPartId changes, because
						// its last chapter is found through chapters[nowPartId].
						SetPartParam(parts[parts.Count - 1], isPartNew, isPartOpen, partRank);
						isPartNew = false;
						isPartOpen = true;
						partRank = -1;

						//1つ前の章データに状態を設定
						SetChapterParam(chapters[nowPartId][chapters[nowPartId].Count - 1], isChapterNew, isChapterOpen, chapterRank);
						isChapterNew = false;
						isChapterOpen = true;
						chapterRank = -1;
						// Resetting makes the check below start a fresh chapter in the new part
						// even if the id repeats, and keeps it from flushing into the new part's
						// still empty chapter list.
						nowChapterId = "-1";
					}

					//今回のパートIDを定義
					nowPartId = nowItemPartId;

					//パートデータ登録
					QuestPart questPart = new QuestPart(collection[i].dictionary);
					parts.Add(questPart);

					//
					// 章データ生成
					//
					chapters.Add(nowPartId, new List<QuestChapter>());
					stages.Add(nowPartId, new Dictionary<string, List<QuestStage>>());
				}

				//章IDが変わったか
				string nowItemChapterId = collection[i].dictionary.GetValue("chapter_id", "-1");
				if(long.Parse(nowChapterId) != long.Parse(nowItemChapterId))
				{
					//初回以外
					//1つ前の章データに状態を設定
					if(long.Parse(nowChapterId) >= 0)
					{
						SetChapterParam(chapters[nowPartId][chapters[nowPartId].Count - 1], isChapterNew, isChapterOpen, chapterRank);
						isChapterNew = false;
						isChapterOpen = true;
						chapterRank = -1;
					}

					//今回の章IDを定義
					nowChapterId = nowItemChapterId;

					//章データ登録
					QuestChapter questChapter = new QuestChapter(collection[i].dictionary);
					chapters[nowPartId].Add(questChapter);

					//
					// 節データ生成
					//
					stages[nowPartId].Add(nowChapterId, new List<QuestStage>());

				}

				//
				// 節データ登録
				//
				QuestStage questStage = new QuestStage(collection[i].dictionary);
				isPartNew = questStage.isNew || isPartNew;
				isChapterNew = questStage.isNew || isChapterNew;
				// Open flags only fall and new flags only rise: one stage with chapterOpened false
				// closes the chapter, and one with partOpened or chapterOpened false closes the
				// part.
				isChapterOpen = questStage.chapterOpened ? isChapterOpen : questStage.chapterOpened;
				isPartOpen = questStage.partOpened && questStage.chapterOpened ? isPartOpen : false;

				//現在の達成状態割り出し
				int clearCount = 0;
				// targetClear is a string here and goes through int.Parse, so each target needs a
				// numeric value.
				questStage.targets.ForEach(delegate(QuestStage.Target target) {
					if(int.Parse(target.targetClear) > 0)
					{
						clearCount++;
					}
				});
				// Rank becomes the last index whose point the clear count reaches, stopping at the
				// first miss: with points 0, 2, 3 and two clears, rank ends at 1; if the first
				// point is already too high, rank keeps its parsed value.
				for(int j=0; j<questStage.rankPrize.Count; j++){
					if(clearCount < questStage.rankPrize[j].point)
						break;
					questStage.rank = j;
				}

				//初クエストの場合
				if(questStage.isNew)
				{
					// For stage ranks 0–2 the rolled-up rank ends as 0 if any stage is new, else 2
					// if every stage is Matu, else 1: a new stage sets 0, Ume or Take turns unset
					// or 2 into 1, and Matu only fills an unset rank.
					partRank = (int)Constants.typeRankUme;
					chapterRank = (int)Constants.typeRankUme;
					isPartNew = true;
					isChapterNew = true;
				}
				//2回目以降の場合
				else
				{
					//現在のクエストがumeかtake
					if(questStage.rank == (int)Constants.typeRankUme || questStage.rank == (int)Constants.typeRankTake)
					{
						//未設定またはmatuならクリア
						if(partRank < 0)
							partRank = (int)Constants.typeRankClear;
						else if(partRank == (int)Constants.typeRankMatu)
							partRank = (int)Constants.typeRankClear;

						if(chapterRank < 0)
							chapterRank = (int)Constants.typeRankClear;
						else if((chapterRank == (int)Constants.typeRankMatu))
							chapterRank = (int)Constants.typeRankClear;
					}
					//現在のクエストがmatu
					else if(questStage.rank == (int)Constants.typeRankMatu)
					{
						if(partRank < 0)
							partRank = (int)Constants.typeRankMatu;
						if(chapterRank < 0)
							chapterRank = (int)Constants.typeRankMatu;
					}
				}

				//実際にクエスト情報を追加
				stages[nowPartId][nowChapterId].Add(questStage);
			}

			//最後のパート・章データに状態を設定
			if(parts.Count > 0)
			{
				// No later row triggers the flush for the last part and chapter, so it happens
				// here; an empty collection skips it and leaves all three containers empty.
				SetPartParam(parts[parts.Count - 1], isPartNew, isPartOpen, partRank);
				SetChapterParam(chapters[nowPartId][chapters[nowPartId].Count - 1], isChapterNew, isChapterOpen, chapterRank);
			}
			
		}

		/// <summary>
		/// Sets the chapter parameter.
		/// </summary>
		/// <param name="chapter">Chapter.</param>
		/// <param name="isNew">If set to <c>true</c> is new.</param>
		/// <param name="isOpend">If set to <c>true</c> is opend.</param>
		/// <param name="rank">Rank.</param>
		void SetChapterParam(QuestChapter chapter, bool isNew, bool isOpend, int rank)
		{
			//開放されてない時にmatuを保持してたら、takeに代入
			if(isOpend == false && rank == (int)Constants.typeRankMatu)
				rank = (int)Constants.typeRankTake;

			// A closed chapter never keeps rank 2, since Matu is lowered to Take first; the rank
			// constants share values, so 0, 1 and 2 also read as None, Clear and GreatClear.
			chapter.isNew  = isNew;
			chapter.isOpen = isOpend;
			chapter.rank   = rank;
		}
		
		/// <summary>
		/// Sets the part parameter.
		/// </summary>
		/// <param name="part">Part.</param>
		/// <param name="isNew">If set to <c>true</c> is new.</param>
		/// <param name="isOpend">If set to <c>true</c> is opend.</param>
		/// <param name="rank">Rank.</param>
		void SetPartParam(QuestPart part, bool isNew, bool isOpend, int rank)
		{
			//開放されてない時にmatuを保持してたら、takeに代入
			if(isOpend == false && rank == (int)Constants.typeRankMatu)
				rank = (int)Constants.typeRankTake;

			part.isNew     = isNew;
			part.isOpen = isOpend;
			part.rank      = rank;
		}

		/// <summary>
		/// パートデータをゲット
		/// </summary>
		/// <returns>The part.</returns>
		/// <param name="partId">Part identifier.</param>
		public QuestPart getPart(string partId){
			QuestPart targetQuestPart = null;
			if (parts != null) {
				// Returns the first part with an equal id, or null when none matches or
				// SetQuestData has not run.
				targetQuestPart = parts.Find (
				i => i.partId == partId
				);
			}
			return targetQuestPart;
		}

		/// <summary>
		/// 節データをゲット
		/// </summary>
		/// <returns>The chapters.</returns>
		/// <param name="partId">Part identifier.</param>
		public List<QuestChapter> getChapters(string partId){
			List<QuestChapter> targetQuestChapters= null;
			if (chapters != null) {
				// An unknown partId throws KeyNotFoundException; null comes back only before
				// SetQuestData has run.
				targetQuestChapters= chapters [partId];
			}
			return targetQuestChapters;
		}
		
		/// <summary>
		/// 節データをゲット
		/// </summary>
		/// <returns>The chapter.</returns>
		/// <param name="partId">Part identifier.</param>
		/// <param name="chapterId">Chapter identifier.</param>
		public QuestChapter getChapter(string partId, string chapterId){
			QuestChapter targetQuestChapter= null;
			if (chapters != null) {
				// An unknown partId throws as in getChapters; an unknown chapterId within a known
				// part gives null.
				targetQuestChapter = chapters [partId].Find (
					i => i.chapterId == chapterId
				);
			}
			return targetQuestChapter;
		}

		/// <summary>
		/// クエスト情報をゲット
		/// </summary>
		/// <returns>The stages.</returns>
		/// <param name="partId">Part identifier.</param>
		/// <param name="chapterId">Chapter identifier.</param>
		public List<QuestStage> getStages(string partId, string chapterId){
			List<QuestStage> targetQuestStages= null;
			// Unlike the other getters this checks both keys, so any unknown id gives null.
			if (stages != null && stages.ContainsKey(partId) && stages[partId].ContainsKey(chapterId)) {
				targetQuestStages= stages [partId] [chapterId];
			}
			return targetQuestStages;
		}





	}
	
}
