/*
 * Turns a flat server list of quest-stage rows into parts and their stages. SetWeekData walks the
 * rows in order and starts a new QuestPart each time part_id changes. It files each QuestStage
 * under its part ID, and meanwhile accumulates a new flag, an opened flag and a rank for the
 * current part, writing them into the part through SetPartParam when the part ends. getPart and
 * getStages then look up parts and stage lists by part ID, returning null until SetWeekData has
 * run.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class WeekInfo : Model
	{
		public static class Constants
		{
			/// <summary>
			/// The rank names and the clear states share the values 0 to 2. SetWeekData switches on
			/// clear-state constants but stores rank constants, so a great clear becomes
			/// typeRankMatu.
			/// </summary>
			public const int typeRankUme = 0;		// ランク 「梅」
			public const int typeRankTake = 1;		// 「竹」
			public const int typeRankMatu = 2;		// 「松」
			public const int typeRankNon = 0;		// 未クリア
            public const int typeRankClear = 1;		// 「クリア」
			public const int typeRankGreatClear = 2;// 「大クリア」
		}

		// part情報
		public List<QuestPart> parts;

		// stage情報
		public Dictionary<string, List<QuestStage>> stages;
		
		// コンストラクタ
		public WeekInfo()
		{ }

		public WeekInfo(JsonDictionary raw) : base(raw)
        { }

		/// <summary>
		/// Does nothing, so a WeekInfo built from a dictionary stays empty until SetWeekData is
		/// called.
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
		}

		/// <summary>
		/// データセット
		/// </summary>
		public void SetWeekData(JsonCollection collection)
		{
			// A null collection leaves parts and stages as they were, including null if they were
			// never set.
			if(collection == null) { return ;}

			// クエスト部分
			string strInitFlag = "-1";
			// Per-part accumulators: opened starts true and can only turn false, new starts false
			// and can only turn true, and a rank of -1 means no stage has set it yet. strInitFlag
			// holds the current part ID, with -1 meaning none yet; part IDs must parse as long.
			bool isCurrentOpend = true;
			bool isCurrentNew = false;
			int currentRank = -1;
			this.parts = new List<QuestPart>();
			this.stages = new Dictionary<string, List<QuestStage>>();                                                  
			// クエストステージ
			for(int statgeCnt =0; statgeCnt<collection.Count; statgeCnt++)
			{
				// 現状パーツIDごとにステージを作る
				string strPartId = collection[statgeCnt].dictionary.GetValue("part_id", "-1");
				// パーツ情報が更新された時(partIdが切り替わったとき)
				if (long.Parse(strInitFlag) != long.Parse(strPartId))
				{
					// パーツ情報が何かセットされているとき
					if (long.Parse(strInitFlag) >= 0)
					{
						// Flushes the finished part before starting the next. Rows must be grouped
						// by part, because a part ID that appears again later is passed to
						// stages.Add as an existing key, which Dictionary.Add rejects with an
						// exception.
						this.SetPartParam(parts[parts.Count - 1], isCurrentNew, isCurrentOpend, currentRank);
						isCurrentNew = false;
						isCurrentOpend = true;
						currentRank = -1;
					}
					// パーツのフラグ更新
					strInitFlag = strPartId;
					QuestPart part = new QuestPart(collection[statgeCnt].dictionary);
					parts.Add(part);
					// Dictionaryに空クラスの入れ物だけ作る
					stages.Add(strInitFlag, new List<QuestStage>());
				}
				// ステージ情報を作成
				QuestStage stage = new QuestStage(collection[statgeCnt].dictionary);
				// New情報更新
				isCurrentNew = stage.isNew || isCurrentNew;
				// A single stage whose part or chapter is not opened marks the whole part as not
				// opened.
				isCurrentOpend = stage.partOpened && stage.chapterOpened ? isCurrentOpend : false;

				// クリア状況を判定する
				int clearCount = 0;	// クリア数
				// Counts the targets whose targetClear parses to a positive integer.
				stage.targets.ForEach((QuestStage.Target target) => {
					if (int.Parse(target.targetClear) > 0) {
						clearCount++;
					}
				});
				// クリア数から大クリアなのかを判定する
				for (int i = 0; i < stage.rankPrize.Count; i++) {
					// Keeps the highest index whose threshold is met and stops at the first unmet
					// one. With thresholds 0, 2, 3 and 2 clears, rank is set to 0, then 1, then
					// the loop breaks at 3, giving rank 1.
					if (clearCount < stage.rankPrize[i].point) {
						break;
					}
					stage.rank = i;
				}
				if (stage.isNew)
				{
					// A new stage pins the part rank to 0. None of the cases below change a rank
					// of 0, so it stays 0 for the rest of the part.
					currentRank = 0;
					isCurrentNew = true;
				}
				else
				{
					// Models.QuestStageのcleardにはクリアしたタイミングで
					// typeは*_clear
					switch (stage.rank)
					{
						// 未クリア
						case Constants.typeRankNon:
							// Both uncleared and cleared stages bring an unset or great-clear part
							// down to typeRankClear.
							if (currentRank < 0) {
								currentRank = Constants.typeRankClear;
							} else if (currentRank == Constants.typeRankMatu) {
								currentRank = Constants.typeRankClear;
							}
							break;
						// クリア
						case Constants.typeRankClear:
							// Mapのタイミングで返却されているので修正
							if (currentRank < 0) {
								currentRank = Constants.typeRankClear;
							} else if (currentRank == Constants.typeRankMatu) {
								currentRank = Constants.typeRankClear;
							}
							break;
						case Constants.typeRankGreatClear:
							// A great clear only sets the rank when nothing has set it yet. So a
							// part ends as typeRankMatu only if its first stage is a great clear
							// and no later stage lowers it. For example, stage ranks 2, 2, 1 move
							// the part rank through 2, 2 and then 1.
							if (currentRank < 0) {
								currentRank = Constants.typeRankMatu;
							}
							break;
					}
				}
				// クラスに保存する
				this.stages[strInitFlag].Add(stage);
			}
			// 最後のパーツの処理
			if (parts.Count > 0)
			{
				// The loop flushes a part only when the next one starts, so the last part is
				// written here.
				this.SetPartParam(parts[parts.Count -1], isCurrentNew, isCurrentOpend, currentRank);
			}
		}

		/// <summary>
		/// パーツクラスにパラメータを保存する
		/// </summary>
		private void SetPartParam(QuestPart part,bool isNew ,bool isOpend, int rank)
		{
			// クリア評価でnewとなっているパーツもランクが0となっているので梅になってしまう！
			if(!isOpend && rank == Constants.typeRankMatu) rank = Constants.typeRankClear;
			// A part that is not fully opened cannot keep typeRankMatu; it is lowered to
			// typeRankClear before the values are stored.
			part.isNew = isNew;
			part.isOpen = isOpend;
			part.rank = rank;
		}

		/// <summary>
		/// partを返す
		/// </summary>
		public QuestPart getPart(string partId)
		{
			QuestPart part = null;

			if (this.parts != null) {
				// Returns the first part with an equal partId, or null when none matches or
				// SetWeekData has not run.
				part = this.parts.Find(i => i.partId ==partId);
			}
			return part;
		}
		/// <summary>
		/// stagesを返す
		/// </summary>
		public List<QuestStage> getStages(string partId)
		{
			List<QuestStage> stageList = null;
			if (this.stages != null) {
				// Returns null both when no data has been set and when the part ID is unknown.
				stageList = this.stages.ContainsKey(partId) ? this.stages[partId] : null;
			}
			return stageList;
		}
	}
}
