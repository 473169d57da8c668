/*
 * Queries Job rows and adds a lookup by id and rank that returns the default value when no row
 * matches.
 */
using System.Linq;

namespace Quavibex.Queries
{
    public class Jobs : Query<Quavibex.Models.Job>
    {
        public Quavibex.Models.Job Get(int jobId, int jobRank)
        {
            return rows.Where(i => i.jobId == jobId && i.jobRank == jobRank).FirstOrDefault();
        }
    }
}
