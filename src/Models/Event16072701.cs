/*
 * Parses one event's state: a completed-mission count, a mission table and a prize table. Both
 * tables arrive as dictionaries keyed by the strings "1", "2" and so on, not as arrays; Mission
 * scans keys "1" to "12" and Prize scans "1" to "3", skipping absent or null keys. Each child
 * keeps its key number in index, since after a skipped key list position and key no longer match.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Event16072701
	{
		public long missionCompleteCount;
		public Mission mission;
		public Prize prize;

		public Event16072701(JsonDictionary jsonDictionary)
		{
			if (jsonDictionary == null) return;

			missionCompleteCount = jsonDictionary.GetValue("mission_complete_count", 0L);

			// mission and prize stay null when their key is missing or null.
			if (jsonDictionary.ContainsKey("missions") && jsonDictionary["missions"] != null)
			{
				var missionRaw = (JsonDictionary)jsonDictionary["missions"];
				mission = new Mission(missionRaw);
			}

			if (jsonDictionary.ContainsKey("prizes") && jsonDictionary["prizes"] != null)
			{
				var prizeRaw = (JsonDictionary)jsonDictionary["prizes"];
				prize = new Prize(prizeRaw);
			}
		}

		public class Mission
		{
			public List<MissionChild> missionList;

			public class MissionChild
			{
				public long index;
				public string description;
				public long threshold;
				public long progress;
				public bool completed;

				/// <summary>
				/// index comes from the caller's key number, not from the JSON.
				/// </summary>
				public MissionChild(JsonDictionary jsonDictionary, int index)
				{
					// With a null dictionary index stays 0 as well; Mission never passes null.
					if (jsonDictionary == null) return;

					this.index = index;
					this.description = jsonDictionary.GetValue("description", string.Empty);
					this.threshold = jsonDictionary.GetValue("threshold", 0L);
					this.progress = jsonDictionary.GetValue("progress", 0L);
					this.completed = jsonDictionary.GetValue("completed", false);
				}
			}

			public Mission(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;

				missionList = new List<MissionChild>();
				// Keys above 12 are ignored. For keys "1", "2" and "5" the list holds three
				// entries with index 1, 2 and 5.
				for (var i = 1; i <= 12; i++)
				{
					if (jsonDictionary.ContainsKey(i.ToString()) && jsonDictionary[i.ToString()] != null)
					{
						var missionChildRaw = (JsonDictionary)jsonDictionary[i.ToString()];
						var missionChild = new MissionChild(missionChildRaw, i);
						missionList.Add(missionChild);
					}
				}
			}
		}

		public class Prize
		{
			public List<PrizeChild> prizeList;

			public class PrizeChild
			{
				/// <summary>
				/// Both field and key are spelled "recieved".
				/// </summary>
				public bool recieved;
				public long index;
				public List<PrizeChildChild> prizeList;

				public PrizeChild(JsonDictionary jsonDictionary, int index)
				{
					if (jsonDictionary == null) return;

					this.index = index;
					this.recieved = jsonDictionary.GetValue("recieved", false);

					// prizeList stays null when "prize" is missing.
					if (jsonDictionary.ContainsKey("prize") && jsonDictionary["prize"] != null)
					{
						prizeList = new List<PrizeChildChild>();
						((JsonCollection)jsonDictionary["prize"]).ForEach(dictionary => prizeList.Add(new PrizeChildChild((JsonDictionary)dictionary)));
					}
				}

				/// <summary>
				/// One item in a prize tier: item id, icon, quantity and name, with 0 or empty
				/// fallbacks.
				/// </summary>
				public class PrizeChildChild
				{
					public long itemId;
					public long iconId;
					public long quantity;
					public string itemName;

					public PrizeChildChild(JsonDictionary jsonDictionary)
					{
						if (jsonDictionary == null) return;

						this.itemId = jsonDictionary.GetValue("item_id", 0L);
						this.iconId = jsonDictionary.GetValue("icon_id", 0L);
						this.quantity = jsonDictionary.GetValue("quantity", 0L);
						this.itemName = jsonDictionary.GetValue("item_name", string.Empty);
					}
				}
			}

			public Prize(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;

				prizeList = new List<PrizeChild>();
				// Only keys "1" to "3" are read; any others are ignored.
				for (var i = 1; i <= 3; i++)
				{
					if (jsonDictionary.ContainsKey(i.ToString()) && jsonDictionary[i.ToString()] != null)
					{
						var prizeChildRaw = (JsonDictionary)jsonDictionary[i.ToString()];
						var missionChild = new PrizeChild(prizeChildRaw, i);
						prizeList.Add(missionChild);
					}
				}
			}
		}
	}
}
