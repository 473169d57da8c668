/*
 * Holds the user's currency and resource counts together with their caps, filled from JSON.
 * Initialize only delegates to Update, so construction and later refreshes share one parsing path.
 */
namespace Quavibex.Models
{
	public class UserResource : Model
	{
		public UserResource (JsonDictionary raw) : base(raw){}
		public int magic                    { get; private set; }
		public long money                   { get; private set; }
		public long resource1               { get; private set; }
		public long resource2               { get; private set; }
		public long resource3               { get; private set; }
		public long resource4               { get; private set; }
		public long battleCoin              { get; private set; }
		public long maxResource1            { get; private set; }
		public long maxResource2            { get; private set; }
		public long maxResource3            { get; private set; }
		public long maxResource4            { get; private set; }
		public long maxBattleCoin           { get; private set; }
		public long maxMoney                { get; private set; }
		public long free                    { get; private set; }
		public long pay                     { get; private set; }

		protected override void Initialize (JsonDictionary raw)
		{
			Update (raw);
		}

		/// <summary>
		/// Rewrites every property from the dictionary, and each absent key falls back to 0, so a
		/// partial update zeroes the values it omits rather than keeping them.
		/// </summary>
		public void Update (JsonDictionary raw)
		{
			// magic is read as long and narrowed to int; every other value stays long.
			this.magic           = (int)raw.GetValue ("magic", 0L);
			this.money            = raw.GetValue ("money", 0L);
			this.resource1       = raw.GetValue ("resource_1", 0L);
			this.resource2       = raw.GetValue ("resource_2", 0L);
			this.resource3       = raw.GetValue ("resource_3", 0L);
			this.resource4       = raw.GetValue ("resource_4", 0L);
			this.battleCoin      = raw.GetValue ("battle_coin", 0L);
			this.maxResource1    = raw.GetValue ("max_resource_1", 0L);
			this.maxResource2    = raw.GetValue ("max_resource_2", 0L);
			this.maxResource3    = raw.GetValue ("max_resource_3", 0L);
			this.maxResource4    = raw.GetValue ("max_resource_4", 0L);
			this.maxBattleCoin   = raw.GetValue ("max_battle_coin", 0L);
			this.maxMoney        = raw.GetValue ("max_money", 0L);
			this.free            = raw.GetValue ("free", 0L);
			this.pay             = raw.GetValue ("pay", 0L);
		}
	}
}
