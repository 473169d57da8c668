/*
 * Wraps one job record built from JSON through the Model base, and can look up the same job one
 * rank higher from the master data.
 */
namespace Quavibex.Models
{
	public class Job : Model
	{
		public long jobId { get; private set; }
		public long jobRank { get; private set; }
		public string jobName { get; private set; }
		public long priceItemImageId { get; private set; }
		public string priceItemName { get; private set; }
		public int priceItemQuantity { get; private set; }

		public Job(JsonDictionary raw) : base(raw) {}

		/// <summary>
		/// Asks the Jobs query for the same job at rank plus one, with both values cast to int;
		/// e.g. job 3 rank 2 requests job 3 rank 3.
		/// </summary>
		public Job GetNextJob()
		{
			var masterService = SingletonComponent<MasterService>.Instance;
			return masterService.Get<Queries.Jobs>().Get((int)jobId, (int)jobRank + 1);
		}

		protected override void Initialize(JsonDictionary raw)
		{
			jobId   = (long)raw["job_id"];
			jobRank = (long)raw["job_rank"];
			jobName = (string)raw["job_name"];
		}
	}
}
