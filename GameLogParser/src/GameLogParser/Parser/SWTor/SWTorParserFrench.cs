using GuildStats_Shared_All;
using GameLogParser.LogUtilities;

namespace GameLogParser.Parser.SWTOR
{
    /// <summary>
    /// sw:tor "French" specific log parser
    /// </summary>
    public class SWTorParserFrench : SWTorParser
    {
        #region Constructor

        /// <summary>
        /// Initializes a French specific log parser
        /// </summary>
        public SWTorParserFrench()
        {
            // The language has to be set before SharedConstructor runs, since the shared setup may
            // depend on it.
            gParserLanguage = eLanguageList.French;
            SharedConstructor();
        }

        #endregion

        #region Access Functions

        /// <summary>
        /// Creates an empty instance of this parser
        /// </summary>
        /// <returns></returns>
        public override iBaseParser CopyInstance()
        {
            // The progress callback is saved first, so the new instance reports progress to the
            // same listener.
            ProgressFileParse oldUpdateMethod = cbProgressFileParse;
            iBaseParser NewInstance = new SWTorParserFrench();

            NewInstance.cbProgressFileParse = oldUpdateMethod;
            // The new instance gets the same log storage, reading stats, file date and time
            // filter, but none of the parsed state.
            NewInstance.LogStorage = gLogStorage;
            NewInstance.LogReadingStats = gLogReadingStats;
            NewInstance.LogFileDate = gLogFileDate;
            NewInstance.SetLogFilterInformation(gFilterStartTime, gFilterEndTime);

            return NewInstance;
        }

        #endregion
    }
}
