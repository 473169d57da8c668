namespace Quavibex.Models
{
	/// <summary>
	/// 好感度
	/// </summary>
	public class Love : Model
	{
		/// <summary>
		/// The get love.
		/// </summary>
		public int guardGetLove;

		public int pavilionGetLove;

		public int getLove;

		/// <summary>
		/// The matching card.
		/// </summary>
		public Card card1;

		public Card card2;

		/// <summary>
		/// The message1.
		/// </summary>
		public string message1;

		public string message2;

		/// <summary>
		/// The need love.
		/// </summary>
		public int needLove;

		/// <summary>
		/// The has quest.
		/// </summary>
		public int hasQuest;

		/// <summary>
		/// The quest identifier.
		/// </summary>
		public string questId;

		/// <summary>
		/// The quest opened.
		/// </summary>
		public int questOpened;

		/// <summary>
		/// The card love.
		/// </summary>
		public int cardLove;

		/// <summary>
		/// The add value.
		/// </summary>
		public int addValue;

		public long voiceKey1;

		public long voiceKey2;

		public Love(JsonDictionary raw) : base(raw) {}

		/// <summary>
		/// Fields absent from raw fall back to 0, "0" or empty text. Numbers are narrowed from long
		/// to int.
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
			guardGetLove = (int)raw.GetValue("guard_get_love", 0L);
			pavilionGetLove = (int)raw.GetValue("pavilion_get_love", 0L);

			// card_1 and card_2 are optional. Each Card is built only when its object is present,
			// and the same variable is reused for the second card.
			var matchingCardDictionary = raw.GetObject("card_1");
			if (matchingCardDictionary != null) {
				card1 = new Card(matchingCardDictionary.dictionary);
			}

			matchingCardDictionary = raw.GetObject("card_2");
			if (matchingCardDictionary != null) {
				card2 = new Card(matchingCardDictionary.dictionary);
			}

			message1 = raw.GetValue("message_1", string.Empty);
			message2 = raw.GetValue("message_2", string.Empty);
			needLove = (int)raw.GetValue("need_love", 0L);
			hasQuest = (int)raw.GetValue("has_quest", 0L);
			questId = raw.GetValue("quest_id", "0");
			questOpened = (int)raw.GetValue("quest_opened", 0L);
			cardLove = (int)raw.GetValue("card_love", 0L);
			addValue = (int)raw.GetValue("add_value", 0L);
			// The voice keys come from voice_name_1 and voice_name_2, are read as long, and
			// default to 0.
			voiceKey1 = raw.GetValue("voice_name_1", 0L);
			voiceKey2 = raw.GetValue("voice_name_2", 0L);
		}
	}
}
