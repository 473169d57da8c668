/*
 * Parses a result holding an item limit, a list of prize items and an error text. The list is
 * always created and the error falls back to an empty string, so neither is null unless the
 * dictionary itself is null.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Event16072701GetPrize
	{
		public long itemLimit;
		public List<Prize> prizeList;
		public string error;

		public Event16072701GetPrize(JsonDictionary jsonDictionary)
		{
			if (jsonDictionary == null) return;

			itemLimit = jsonDictionary.GetValue("item_limit", 0L);

			// Empty rather than null when "prizes" is absent.
			prizeList = new List<Prize>();
			if (jsonDictionary.ContainsKey("prizes") && jsonDictionary["prizes"] != null)
			{
				((JsonCollection)jsonDictionary["prizes"]).ForEach(dictionary => prizeList.Add(new Prize((JsonDictionary)dictionary)));
			}

			error = jsonDictionary.GetValue("error", String.Empty);
		}

		/// <summary>
		/// Carries the same four fields and keys as Event16072701's PrizeChildChild, as a class of
		/// its own.
		/// </summary>
		public class Prize
		{
			public long itemId;
			public long iconId;
			public long quantity;
			public string itemName;

			public Prize(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;

				this.itemId = jsonDictionary.GetValue("item_id", 0L);
				this.iconId = jsonDictionary.GetValue("icon_id", 0L);
				this.quantity = jsonDictionary.GetValue("quantity", 0L);
				this.itemName = jsonDictionary.GetValue("item_name", String.Empty);
			}
		}
	}
}
