/*
 * Parses a dropped card; one flat dictionary feeds both the Card fields and the "drop_message"
 * text.
 */
namespace Quavibex.Models
{
	public class DropCard
	{
		public Card card;
		public string dropMessage;

		public DropCard(JsonDictionary jsonDictionary)
		{
			if (jsonDictionary == null) return;

			card = new Card(jsonDictionary);
			dropMessage = jsonDictionary.GetValue("drop_message", string.Empty);
		}
	}
}
