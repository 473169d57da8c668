/*
 * Model for one active skill attack type. Initialize fills it from the raw keys
 * active_skill_attack_type and active_skill_attack_name.
 */
namespace Quavibex.Models
{
    public class ActiveSkillAttackType : Model
    {
        public int activeSkillAttackType;
        public string activeSkillAttackName;

        public ActiveSkillAttackType(JsonDictionary raw) : base(raw) { }

        protected override void Initialize(JsonDictionary raw)
        {
            activeSkillAttackType = (int)raw["active_skill_attack_type"];
            activeSkillAttackName = (string)raw["active_skill_attack_name"];
        }
    }
}
