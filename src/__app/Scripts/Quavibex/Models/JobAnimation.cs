
/*
 * Holds one animation entry for a card, job, rank and gender, read from JSON; the id fields arrive
 * as strings and are turned into ints by GetInt.
 */
namespace Quavibex.Models
{
	public class JobAnimation : Model
	{
		public int cardId { get; private set; }
		public int jobId { get; private set; }
		public int jobRank { get; private set; }
		public int gender { get; private set; }
		public string animationName { get; private set; }
		public int frames { get; private set; }
		public int loop { get; private set; }

		public JobAnimation(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw)
		{
			cardId        = GetInt((string)raw["card_id"]);
			jobId         = GetInt((string)raw["job_id"]);
			jobRank       = GetInt((string)raw["job_rank"]);
			gender        = GetInt((string)raw["gender"]);
			animationName = (string)raw["animation_name"];
			frames        = (int)raw["frames"];
			loop          = (int)raw["loop"];
		}

		/// <summary>
		/// Strips every underscore before parsing, so "1_200" gives 1200; int.Parse throws if what
		/// remains is not an integer.
		/// </summary>
		static int GetInt(string str)
		{
			return int.Parse(str.Replace("_", string.Empty));
		}
	}
}
