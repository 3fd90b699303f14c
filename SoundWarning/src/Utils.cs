/*
 * Formats a time as the culture's short time followed by two-digit seconds.
 */
using System;

namespace Sound_Warning
{
    public static class Utils
    {
        public static string GetShortDateTime(DateTime tSpan)
        {
            string retVal = tSpan.ToShortTimeString();
            // Seconds below 10 get a leading zero, so 7 becomes ":07".
            if (tSpan.Second >= 10)
                retVal = retVal + ":" + tSpan.Second;
            else
                retVal = retVal + ":0" + tSpan.Second;

            return retVal;
        }
    }
}
