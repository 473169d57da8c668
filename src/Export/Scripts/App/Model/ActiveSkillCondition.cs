/*
 * Model for one active skill condition. Initialize fills its type and name from the raw keys
 * active_skill_condition_type and active_skill_condition_name.
 */
namespace Quavibex.Models
{
    public class ActiveSkillCondition : Model
    {
        public int activeSkillConditionType;
        public string activeSkillConditionName;

        public ActiveSkillCondition(JsonDictionary raw) : base(raw) { }

        protected override void Initialize(JsonDictionary raw)
        {
            activeSkillConditionType = (int)raw["active_skill_condition_type"];
            activeSkillConditionName = (string)raw["active_skill_condition_name"];
        }
    }
}
