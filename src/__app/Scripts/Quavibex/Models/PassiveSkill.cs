
/*
 * Maps one passive skill condition record, a numeric type and its display name, from JSON; both
 * keys are read without fallbacks.
 */
namespace Quavibex.Models
{
	public class PassiveSkillConditionsType : Model
	{
		public int passiveSkillConditionsType;
		public string passiveSkillConditionsName;

		public PassiveSkillConditionsType(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw)
		{
			passiveSkillConditionsType = (int)raw["passive_skill_conditions_type"];
			passiveSkillConditionsName = (string)raw["passive_skill_conditions_name"];
		}
	}
}
