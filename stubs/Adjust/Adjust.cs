// Stand-in for the Adjust SDK (com.adjust.sdk): attribution and event tracking. There is no
// Adjust server here, so nothing is switched on and a tracked event goes nowhere.
namespace com.adjust.sdk
{
	public static class Adjust
	{
		public static void setEnabled(bool enabled) { }
		/// <summary>
		/// Does nothing here; the Adjust SDK would send the event.
		/// </summary>
		public static void trackEvent(AdjustEvent adjustEvent) { }
	}

	public class AdjustEvent
	{
		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public string eventToken { get; private set; }
		public double revenue { get; private set; }
		public string currency { get; private set; }

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}
	}
}
