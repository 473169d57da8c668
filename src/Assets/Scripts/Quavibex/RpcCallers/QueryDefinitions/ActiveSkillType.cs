/*
 * Binds the generic Query base to ActiveSkillType rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class ActiveSkillType : Query<Quavibex.Models.ActiveSkillType>
    {
    }
}
