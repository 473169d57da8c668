/*
 * Binds the generic Query base to SpecialSkill rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class SpecialSkills : Query<Quavibex.Models.SpecialSkill>
    {
    }
}
