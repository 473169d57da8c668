/*
 * Parses thirteen base stat values, each read with a fallback of 0, as found under a card's "base"
 * key.
 */
namespace Quavibex.Models
{
	public class Base
	{
		public long attack;
		public long defense;
		public long mattack;
		public long mdefence;
		public long evasion;
		public long critical;
		public long maxHp;
		public long str;
		public long inte;
		public long vit;
		public long pie;
		public long agi;
		public long luk;

		public Base(JsonDictionary jsonDictionary)
		{
			// A null dictionary leaves every stat at its default of 0.
			if (jsonDictionary == null) return;

			attack = jsonDictionary.GetValue("attack", 0L);
			defense = jsonDictionary.GetValue("defense", 0L);
			mattack = jsonDictionary.GetValue("mattack", 0L);
			// The key here is spelled "mdefence", while Card reads "mdefense", so the two models
			// look for different keys.
			mdefence = jsonDictionary.GetValue("mdefence", 0L);
			evasion = jsonDictionary.GetValue("evasion", 0L);
			critical = jsonDictionary.GetValue("critical", 0L);
			maxHp = jsonDictionary.GetValue("max_hp", 0L);
			str = jsonDictionary.GetValue("str", 0L);
			inte = jsonDictionary.GetValue("inte", 0L);
			vit = jsonDictionary.GetValue("vit", 0L);
			pie = jsonDictionary.GetValue("pie", 0L);
			agi = jsonDictionary.GetValue("agi", 0L);
			luk = jsonDictionary.GetValue("luk", 0L);
		}
	}
}
