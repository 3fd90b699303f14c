using GuildStats_Shared_All;

namespace GameLogParser.Parser.SWTOR
{
    public class SWTorParserGerman : SWTorParser
    {
        /// <summary>
        /// Create a GermanSwtor parser
        /// </summary>
        public SWTorParserGerman()
        {
            gParserLanguage = eLanguageList.German;
            SharedConstructor();
        }

        /// <summary>
        /// Copy the current instance of the parser. The new instance's cbProgressFileParse is not a copy of the current cbProgressFileParse
        /// </summary>
        public override iBaseParser CopyInstance()
        {
            // The callback delegate is shared with the new instance, not copied.
            ProgressFileParse tProgressFileParse = this.cbProgressFileParse;
            iBaseParser NewInstance = new SWTorParserGerman();
            NewInstance.cbProgressFileParse = tProgressFileParse;
            // The log storage and stats are passed by reference, so both parsers work on the same
            // data if these are reference types.
            NewInstance.LogStorage = gLogStorage;
            NewInstance.LogReadingStats = gLogReadingStats;
            NewInstance.LogFileDate = gLogFileDate;
            NewInstance.SetLogFilterInformation(gFilterStartTime, gFilterEndTime);
            return NewInstance;
        }
    }
}
