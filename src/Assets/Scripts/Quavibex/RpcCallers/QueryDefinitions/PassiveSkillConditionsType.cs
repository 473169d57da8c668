/*
 * Binds the generic Query base to PassiveSkillConditionsType rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class PassiveSkillConditionsType : Query<Quavibex.Models.PassiveSkillConditionsType>
    {
    }
}
