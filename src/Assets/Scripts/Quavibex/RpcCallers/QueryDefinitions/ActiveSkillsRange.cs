/*
 * Binds the generic Query base to ActiveSkillsRange rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class ActiveSkillsRange : Query<Quavibex.Models.ActiveSkillsRange>
    {
    }
}
