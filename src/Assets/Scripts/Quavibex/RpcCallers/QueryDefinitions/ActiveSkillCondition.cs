/*
 * Binds the generic Query base to ActiveSkillCondition rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class ActiveSkillCondition : Query<Quavibex.Models.ActiveSkillCondition>
    {
    }
}
