/*
 * Holds one special skill record: its id, name, ruby reading, point cost, tribe and two parent
 * tribes, period and three effect values, all filled from a JSON dictionary in the Initialize
 * override.
 */
namespace Quavibex.Models
{
	public class SpecialSkill : Model
	{
		public int specialSkillId;
		public string specialSkillName;
		public string specialSkillRuby;
		public int specialSkillPoint;
		public int tribe;
		public int parent1Tribe;
		public int parent2Tribe;
		public string description;
		public int specialSkillType;
		public string periodType;
		public int periodCount;
		public int effectValue1;
		public int effectValue2;
		public int effectValue3;

		public SpecialSkill (JsonDictionary raw) : base(raw)
		{
		}

		protected override void Initialize (JsonDictionary raw)
		{
			// Every field is read through the indexer with a direct cast and no fallback, so
			// unlike the GetValue-based models each key is expected to be present with the
			// matching type.
			specialSkillId = (int)raw ["special_skill_id"];
			specialSkillName = (string)raw ["special_skill_name"];
			specialSkillRuby = (string)raw ["special_skill_ruby"];
			specialSkillPoint = (int)raw ["special_skill_point"];
			tribe = (int)raw ["tribe"];
			parent1Tribe = (int)raw ["parent1_tribe"];
			parent2Tribe = (int)raw ["parent2_tribe"];
			description = (string)raw ["description"];
			specialSkillType = (int)raw ["special_skill_type"];
			periodType = (string)raw ["period_type"];
			periodCount = (int)raw ["period_count"];
			effectValue1 = (int)raw ["effect_value_1"];
			effectValue2 = (int)raw ["effect_value_2"];
			effectValue3 = (int)raw ["effect_value_3"];
		}
	}
}
