/*
 * Holds a rune's id, name and icon id read from JSON, with "0" as the id fallback and an empty
 * name fallback.
 */
namespace Quavibex.Models
{
	public class Rune : Model
	{
		public string runeId;
		public string runeName;
		public string iconId;

		public Rune(JsonDictionary raw)
			: base(raw)
		{
		}

		protected override void Initialize(JsonDictionary raw)
		{
			this.runeId = raw.GetValue("rune_id", "0");
			this.runeName = raw.GetValue("rune_name", string.Empty);
			this.iconId = raw.GetValue("icon_id", "0");
		}
	}
}
