/*
 * Binds the generic Query base to ActiveSkillDistance rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class ActiveSkillDistance : Query<Quavibex.Models.ActiveSkillDistance>
    {
    }
}
