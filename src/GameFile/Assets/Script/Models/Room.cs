/*
 * Reads a room's number (default 1), its background and eight_crow ids, and its carpet and
 * furniture lists from JSON. Both lists are created before reading, so they are empty rather than
 * null when their keys are missing. Each element becomes a Figurine built from its dictionary.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Room : Model
	{
		public int roomNumber;
		public long backgroundId;
		public long eightCrowId;
		public List<Figurine> carpets;
		public List<Figurine> furnitures;

		public Room(JsonDictionary raw)
			: base(raw)
		{
		}

		protected override void Initialize(JsonDictionary raw)
		{
			this.roomNumber = (int)raw.GetValue("room_number", 1L);
			this.backgroundId = raw.GetValue("background_id", 0L);
			this.eightCrowId = raw.GetValue("eight_crow_id", 0L);
			this.carpets = new List<Figurine>();
			this.furnitures = new List<Figurine>();
			JsonObject @object = raw.GetObject("carpets");
			if (@object != null)
			{
				@object.collection.ForEach(delegate(JsonObject i)
				{
					Figurine item = new Figurine(i.dictionary);
					this.carpets.Add(item);
				});
			}
			JsonObject object2 = raw.GetObject("furnitures");
			if (object2 != null)
			{
				object2.collection.ForEach(delegate(JsonObject i)
				{
					Figurine item = new Figurine(i.dictionary);
					this.furnitures.Add(item);
				});
			}
		}
	}
}
