
/*
 * Holds one equipment layer entry, keyed by card, job, rank, type, gender, side, animation and
 * frame, read from JSON; every numeric field comes in as a string and goes through GetInt.
 */
namespace Quavibex.Models
{
	public class JobEquipmentLayer : Model
	{
		public int cardId { get; private set; }
		public int jobId { get; private set; }
		public int jobRank { get; private set; }
		public int jobType { get; private set; }
		public int gender { get; private set; }
		public int side { get; private set; }
		public string animationName { get; private set; }
		public string layer { get; private set; }
		public int frame { get; private set; }
		public int order { get; private set; }

		public JobEquipmentLayer(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw)
		{
			cardId        = GetInt((string)raw["card_id"]);
			jobId         = GetInt((string)raw["job_id"]);
			jobRank       = GetInt((string)raw["job_rank"]);
			jobType       = GetInt((string)raw["job_type"]);
			gender        = GetInt((string)raw["gender"]);
			side          = GetInt((string)raw["side"]);
			// animationName and layer are the only fields kept as raw strings.
			animationName = (string)raw["animation_name"];
			layer         = (string)raw["layer"];
			frame         = GetInt((string)raw["frame"]);
			order         = GetInt((string)raw["order"]);
		}

		/// <summary>
		/// Same rule as in JobAnimation: underscores are removed, then int.Parse runs, so "0_3"
		/// gives 3.
		/// </summary>
		static int GetInt(string str)
		{
			return int.Parse(str.Replace("_", string.Empty));
		}
	}
}
