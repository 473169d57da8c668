/*
 * Parses a deck: its index, strategy id and name, expandable capacity, the cards in it, and event
 * ids from "event_equipment_activate_ids". Both lists are always created, so they are empty rather
 * than null when their keys are missing; each card goes through Card's own Update.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Deck : Model {
		public int deckIndex;
		public string strategyId = "0";
		public string strategyName = string.Empty;
		public int maxExpandableDeckCapacity;
		public List<Card> cards;
		public List<EventEquipmentActivateId> eventEquipmentActivateIds;

		public Deck(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw) {
			// The long value is narrowed to int.
			deckIndex = (int)raw.GetValue("deck_index", 0L);
			// strategyId stays a string, with "0" as fallback, matching the field initializer.
			strategyId = raw.GetValue("strategy_id", "0");
			strategyName = raw.GetValue("strategy_name", string.Empty);
			maxExpandableDeckCapacity = (int)raw.GetValue("max_expandable_deck_capacity", 0L);

			cards = new List<Card>();
			// GetObject's result is cast to JsonCollection; a null result leaves cards empty.
			var jsonCards = (JsonCollection)raw.GetObject("cards");
			if (jsonCards != null)
			{
				jsonCards.ForEach(i => {
					var card = new Card((JsonDictionary)i);
					cards.Add(card);
				});
			}

			eventEquipmentActivateIds = new List<EventEquipmentActivateId>();
			if (raw.ContainsKey("event_equipment_activate_ids") && raw["event_equipment_activate_ids"] != null)
			{
				((JsonCollection)raw["event_equipment_activate_ids"]).ForEach(dictionary => eventEquipmentActivateIds.Add(new EventEquipmentActivateId((JsonDictionary)dictionary)));
			}
		}

		/// <summary>
		/// Wraps a single event_id per entry; a null dictionary leaves it 0.
		/// </summary>
		public class EventEquipmentActivateId
		{
			public long eventId;

			public EventEquipmentActivateId(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;

				eventId = jsonDictionary.GetValue("event_id", 0L);
			}
		}
	}
}
