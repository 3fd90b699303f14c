namespace GameLogParser
{
    /// <summary>
    /// Counters for one log read. LinesReadTotal, TotalSize and LinesFilteredDueToPartyRule are not
    /// exchanged with the plugin stats.
    /// </summary>
    public class stLogReadingStats
    {
        public int LinesRead;      // # of lines that did not have a read error (were parsable)
        public int LinesReadTotal;
        public long TotalSize;
        public int LinesFailed;  // # of lines that threw an paring exception
        public int LinesSkippedDueToDate;        // # of lines that are older than the specified minimum date
        public int LinesSkipped;
        public int LinesFilteredDueToPartyRule;
        public bool ParseSuccessful;
        public bool ParseUserAborted;

        /// <summary>
        /// Copies only the fields the plugin reports; the other fields keep their current values.
        /// </summary>
        public void UpdateFromPluginReaderStats(PluginInterface.stPluginLogReadingStats PluginStats)
        {
            this.LinesRead = PluginStats.LinesRead;      // # of lines that did not have a read error (were parsable)                          
            this.LinesFailed = PluginStats.LinesFailed;  // # of lines that threw an paring exception
            this.LinesSkippedDueToDate = PluginStats.LinesSkippedDueToDate;        // # of lines that are older than the specified minimum date
            this.LinesSkipped = PluginStats.LinesSkipped;
            this.ParseSuccessful = PluginStats.ParseSuccessful;
            this.ParseUserAborted = PluginStats.ParseUserAborted;
        }

        /// <summary>
        /// Reverse mapping over the same six fields; the fields without a plugin counterpart are
        /// dropped.
        /// </summary>
        public static PluginInterface.stPluginLogReadingStats TooPluginReaderStats(stLogReadingStats PluginStats)
        {
            PluginInterface.stPluginLogReadingStats Stats = new PluginInterface.stPluginLogReadingStats();

            Stats.LinesRead = PluginStats.LinesRead;      // # of lines that did not have a read error (were parsable)                          
            Stats.LinesFailed = PluginStats.LinesFailed;  // # of lines that threw an paring exception
            Stats.LinesSkippedDueToDate = PluginStats.LinesSkippedDueToDate;        // # of lines that are older than the specified minimum date
            Stats.LinesSkipped = PluginStats.LinesSkipped;
            Stats.ParseSuccessful = PluginStats.ParseSuccessful;
            Stats.ParseUserAborted = PluginStats.ParseUserAborted;

            return Stats;
        }
    }
}
