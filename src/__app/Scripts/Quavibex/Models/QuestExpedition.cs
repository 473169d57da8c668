/*
 * Holds expedition quests and the status of dispatched decks, both built from JSON. Initialize
 * fills a full expedition list plus four tab lists and a status list; UpdateStatusList later swaps
 * in a new status list. LocalNotificationExpeditions is static: it clears all expedition
 * notifications, then schedules one per status with time left, picking the notification type by
 * tab. Each Status reads its deck and turns complete_at into a DateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex.Models
{
	public class QuestExpedition : Model
	{

		#region メンバ変数

		/// <summary>
		/// すべて
		/// </summary>
		public List<ExpeditionModel> expeditions;

		/// <summary>
		/// 各タブ別
		/// </summary>
		public List<ExpeditionModel> tab1Expeditions;
		public List<ExpeditionModel> tab2Expeditions;
		public List<ExpeditionModel> tab3Expeditions;
		public List<ExpeditionModel> tab4Expeditions;

		/// <summary>
		/// ステータス一覧
		/// </summary>
		public List<Status> status;

		#endregion










		#region  クラス：定数

		/// <summary>
		/// TabType1 to TabType4 decide which tab list an expedition joins in Initialize; the other
		/// groups are codes for badges, difficulty, resources, state, probability and job checks.
		/// </summary>
		public static class Constants {

			public const int TabType1 = 1;
			public const int TabType2 = 2;
			public const int TabType3 = 3;
			public const int TabType4 = 4;

			public const int BadgeTypeNon = 0;
			public const int BadgeTypeNew = 1;
			public const int BadgeTypeSuccess = 2;
			public const int BadgeTypeGreat = 3;

			public const int DifficultyType1 = 1;
			public const int DifficultyType2 = 2;
			public const int DifficultyType3 = 3;
			public const int DifficultyType4 = 4;

			public const int ResourceType1 = 1;
			public const int ResourceType2 = 2;
			public const int ResourceType3 = 3;
			public const int ResourceType4 = 4;

			public const int StateTypePlay = 1;
			public const int StateTypeEnd = 2;

			public const int ProbabilityTypeLow = 1;
			public const int ProbabilityTypeMid = 2;
			public const int ProbabilityTypeHigh = 3;

			public const int JobCheckNg = 0;
			public const int JobCheckOk = 1;
		}

		#endregion







		#region コンストラクタ

		public QuestExpedition(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw)
		{
			// すべて
			expeditions = new List<ExpeditionModel>();

			// タブ別
			tab1Expeditions = new List<ExpeditionModel>();
			tab2Expeditions = new List<ExpeditionModel>();
			tab3Expeditions = new List<ExpeditionModel>();
			tab4Expeditions = new List<ExpeditionModel>();

			// すべて
			var expeditionsArray  = raw.GetObject("expeditions");
			// Only a non-null collection is walked; each expedition goes into expeditions and, by
			// tabId, into one tab list.
			if (expeditionsArray.collection != null) {
				expeditionsArray.collection.ForEach(
					i => {
						var model = new ExpeditionModel(i.dictionary);
						expeditions.Add(model);

						switch (model.tabId)
						{
							case QuestExpedition.Constants.TabType1:
								tab1Expeditions.Add(model);
								break;
							case QuestExpedition.Constants.TabType2:
								tab2Expeditions.Add(model);
								break;
							case QuestExpedition.Constants.TabType3:
								tab3Expeditions.Add(model);
								break;
							case QuestExpedition.Constants.TabType4:
								tab4Expeditions.Add(model);
								break;
							// A tabId outside 1 to 4 leaves the expedition in the full list only.
							default:
								break;
						}

					}
				);
			}

			// 配置
			status = new List<Status>();
			// Statuses are rebuilt the same way into a fresh list, replacing any earlier one.
			var statusArray  = raw.GetObject("status");
			if (statusArray.collection != null) {
				statusArray.collection.ForEach(
					i => {
						var model = new Status(i.dictionary);
						status.Add(model);
					}
				);
			}
		}


		/// <summary>
		/// Updates the status list.
		/// </summary>
		/// <param name="raw">Raw.</param>
		public void UpdateStatusList(JsonCollection raw) {

			// 配置
			status = new List<Status>();

			// Replaces rather than merges: statuses absent from raw are dropped, and a null raw
			// leaves the list empty.
			if (raw != null) {
				raw.ForEach(
					i => {
						var model = new Status(i.dictionary);
						status.Add(model);
					}
				);
			}
		}

		/// <summary>
		/// Locals the notification expeditions.
		/// </summary>
		/// <param name="statusList">Status list.</param>
		public static void LocalNotificationExpeditions(List<Status> statusList) {

			// 一度ローカルに保存されている物全てを消す
			LocalNotificationService.ClearLocalNotification(LocalNotificationService.NotificationType.ExpecitionAll);

			// The clear above runs first, so only statuses with time still left (restTime above
			// zero) get a new notification; an empty list leaves none scheduled.
			var newStatusList = statusList.Where(status => status.restTime > 0).ToList();

			if (newStatusList.Any()) {

				// 遠征の1~4部隊分のローカル通知を登録
				newStatusList.ForEach(status => {

					// deckIndex counts from zero, so one is added before indexing KanjiNumber;
					// deck 0 uses entry 1 as the unit label in the message.
					var deckIndex = QuestStage.Constants.KanjiNumber[status.deck.deckIndex + 1];

					// Each tab has its own notification type; statuses with tabId outside 1 to 4
					// are skipped. The message says the unit has completed its expedition, and
					// restTime is narrowed by Convert.ToInt32, which throws OverflowException
					// above int.MaxValue.
					switch (status.tabId) {
						case 1:
							LocalNotificationService.SetLocalNotification(
								LocalNotificationService.NotificationType.Expecition1,
								$"第{deckIndex}部隊が遠征を完了しました",
								$"第{deckIndex}部隊が遠征を完了しました",
								Convert.ToInt32(status.restTime)
							);
							break;
						case 2:
							LocalNotificationService.SetLocalNotification(
								LocalNotificationService.NotificationType.Expecition2,
								$"第{deckIndex}部隊が遠征を完了しました",
								$"第{deckIndex}部隊が遠征を完了しました",
								Convert.ToInt32(status.restTime)
							);
							break;
						case 3:
							LocalNotificationService.SetLocalNotification(
								LocalNotificationService.NotificationType.Expecition3,
								$"第{deckIndex}部隊が遠征を完了しました",
								$"第{deckIndex}部隊が遠征を完了しました",
								Convert.ToInt32(status.restTime)
							);
							break;
						case 4:
							LocalNotificationService.SetLocalNotification(
								LocalNotificationService.NotificationType.Expecition4,
								$"第{deckIndex}部隊が遠征を完了しました",
								$"第{deckIndex}部隊が遠征を完了しました",
								Convert.ToInt32(status.restTime)
							);
							break;
						default:
							break;
					}
				});
			}
		}

		#endregion




		#region クラス：ステータス
		/// <summary>
		/// Status.
		/// </summary>
		public class Status 
		{

			#region メンバ変数

			public string expeditionId;

			public string expeditionName;

			public int tabId;

			public Deck deck;

			public int state;

			public string situation;

			public long needTime;

			public long restTime;

			public DateTime completeAt;

			#endregion




			#region コンストラクタ

			/// <summary>
			/// Initializes a new instance of the <see cref="Quavibex.Models.QuestExpedition+Status"/> class.
			/// </summary>
			/// <param name="raw">Raw.</param>
			public Status(JsonDictionary raw) {
				// A null raw leaves all fields at defaults, including completeAt at
				// DateTime.MinValue.
				if (raw == null) return;

				expeditionId = raw.GetValue("expedition_id", "0");
				expeditionName = raw.GetValue("expedition_name", string.Empty);
				tabId        = (int)raw.GetValue("tab_id", 0L);

				// deck stays null when the deck object is null.
				var deckArray  = raw.GetObject("deck");
				if (deckArray != null) {
					deck         = new Deck(deckArray.dictionary); 
				}

				state        = (int)raw.GetValue("state", 0L);
				situation    = raw.GetValue("situation", string.Empty);
				needTime     = raw.GetValue("need_time", 0L);
				restTime     = raw.GetValue("rest_time", 0L);

				// completeAt comes from the complete_at string via DateTime.Parse with the current
				// culture; a null value makes it the local time at construction.
				string countDownTime = raw.GetValue("complete_at", (string)null);
				if(countDownTime == null){
					completeAt = DateTime.Now;
				}else{
					completeAt = DateTime.Parse(countDownTime);
				}
			}


			#endregion
		}
		#endregion

	}
}
