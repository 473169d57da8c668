/*
 * Binds the generic Query base to JobAnimation rows, adding nothing.
 */
namespace Quavibex.Queries
{
    public class JobAnimations : Query<Quavibex.Models.JobAnimation>
    {
    }
}
