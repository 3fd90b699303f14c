/*
 * Parser status flags and syncer status values. Error is 0, so it means no flag is set, and a test
 * such as HasFlag(Error) is true for every value.
 */
using System;
namespace GameLogParser
{


    namespace Parser
    {
        [Flags]
        public enum eRealTimeParserStatus
        {
            Error = 0,
            SearchingForFile = 1,
            FoundLogFile = 2,
            ManualLogFile = 4,
            ParsingLog = 8


        }
        public enum eSyncerStatusUpdate
        {
            NotUsing, 
            Error,
            Disconnected,
            Connected,
            Connecting,
            ConnectingAndWaitForLogSyncID,
            SendingData,
            SendingComplete,
            ReciveData, 
            ReciveComplete,
            ClientOutDated,

        }
    }
}
