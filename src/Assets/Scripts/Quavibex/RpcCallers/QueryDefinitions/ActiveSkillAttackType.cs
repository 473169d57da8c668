/*
 * Binds the generic Query base to ActiveSkillAttackType rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class ActiveSkillAttackType : Query<Quavibex.Models.ActiveSkillAttackType>
    {
    }
}
