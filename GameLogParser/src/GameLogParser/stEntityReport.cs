/*
 * One entity's report text, stats text and creation time, all as strings.
 */
using GuildStats_Shared_All;

namespace GameLogParser
{
    public struct stEntityReport
    {
        public stEntityInfo EntInfo;
        public string Report;
        public string ReportStats;
        public string CreatedTime;

    }
}
