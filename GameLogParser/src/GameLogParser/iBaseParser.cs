/*
 * Parser contract in which ParseLogLine fills a caller's stLogItem passed by ref and ParseLog
 * takes a file path, each returning a bool. Callers set the progress callback, LogStorage, reading
 * stats and a start and end time filter. MultiThreadedParsing and ParserLanguage are read-only,
 * and MultiFileParse is write-only.
 */
using System;
using GameLogParser.LogUtilities;
namespace GameLogParser
{
    namespace Parser
    {
         
        public interface iBaseParser
        {
            ProgressFileParse cbProgressFileParse { get; set; }
            LogStorage LogStorage { get; set; }

           
            stLogReadingStats LogReadingStats { get; set; }
            bool MultiThreadedParsing { get; }
            bool MultiFileParse { set; }
            string LogFileDate { get; set; }
            GuildStats_Shared_All.eLanguageList ParserLanguage { get; }

            bool ParseLogLine(string Line, ref GuildStats_Shared_All.stLogItem TempLogItem);
            bool ParseLog(string LogFile);
            void SetLogFilterInformation(DateTime StarTime, DateTime EndTime);
        } 
 }
    }
