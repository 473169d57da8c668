/*
 * Converts between Unix seconds and DateTime values.
 */
using System;
using System.Threading;
using System.Globalization;

namespace Quavibex.Helpers
{
    public static class TimeHelper
    {
        public static int GetUnixTimestamp()
        {
            var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The cast drops fractional seconds, and the result is held in an int.
            return (int)(DateTime.UtcNow - epochStart).TotalSeconds;
        }

        public static DateTime GetLocalTime(long unixtime)
        {
            // As a side effect, switches the calling thread to the ja-JP culture, which also sets
            // the format of GetLocalTimeString's output.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP");
            var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epochStart.AddSeconds(unixtime).ToLocalTime();
        }

        public static string GetLocalTimeString(long unixtime)
        {
            return GetLocalTime(unixtime).ToString();
        }
    }
}
