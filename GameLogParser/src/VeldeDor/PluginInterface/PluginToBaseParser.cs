/*
 * Adapts a loaded plugin parser to the program's iBaseParser interface so that base code can drive
 * it like a built-in parser. Most members forward to gPluginParser.ParserInstance, converting log
 * items and reading stats between the plugin's struct types and the base ones on each call. Plugin
 * progress reports go through PluginProgressCallback, which drops repeats before raising the
 * caller's ProgressFileParse delegate. ParseLog opens the file and hands the stream to the plugin,
 * while ParseLogLine converts a single line's result.
 */
using GameLogParser;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using VeldeDor.PluginInterface.Types;
using GuildStats_Shared_All;
using PluginInterface;
using System;
using System.IO;

namespace VeldeDor.PluginInterface
{
    class PluginToBaseParser : iBaseParser
    {
        LogStorage gLogStorage;
        stLogReadingStats gLogReadingStats;
        AvailablePlugin gPluginParser;
        eLanguageList gParserLanguage;
        /// <summary>
        /// Starts at 0, so a first plugin report of 0 is treated as a repeat and not forwarded.
        /// </summary>
        int gLastProgress;
        private event ProgressFileParse eventProgressFileParse;
        private bool gMultiFileParse;

        public PluginToBaseParser(AvailablePlugin Parser)
        {
            gPluginParser = Parser;
            // Takes the plugin's numeric language value directly as an eLanguageList value.
            gParserLanguage = (eLanguageList)gPluginParser.ParserInstance.ParserLanguage;
            // Subscribed once in the constructor, so the plugin can report progress from its first
            // parse onward.
            gPluginParser.ParserInstance.cbProgressFileParse += new dPluginProgressFileParse(PluginProgressCallback);
            gLogReadingStats = new stLogReadingStats();
        }

        private void PluginProgressCallback(int Progress)
        {
            // Suppresses unchanged values. For example, reports of 5, 5, 6 reach the listener as 5
            // and 6 only.
            if (gLastProgress == Progress) return;
            
            gLastProgress = Progress;
            
            if (eventProgressFileParse != null) eventProgressFileParse(Progress);
        }

        public bool MultiFileParse
        { 
            get 
            { 
                return gMultiFileParse; 
            } 
            set 
            { 
                gMultiFileParse = value; 
            } 
        }

        public bool MultiThreadedParsing
        {
            get
            {
                return gPluginParser.ParserInstance.MultiThreadedParsing;
            }
        }

        public string LogFileDate
        { 
            get
            {
                return gPluginParser.ParserInstance.LogFileDate;
            }
            set
            {
                gPluginParser.ParserInstance.LogFileDate = value;
            } 
        }

        public ProgressFileParse cbProgressFileParse
        { 
            get
            {
                return eventProgressFileParse;
            }
            set
            {
                eventProgressFileParse = value;
            } 
        }

        public LogStorage LogStorage
        { 
            get
            {
                return gLogStorage;
            }
            set
            {
                gLogStorage = value;
            } 
        }

        public stLogReadingStats LogReadingStats
        { 
            get
            {
                // Refreshes the local copy from the plugin on every read, so callers see the
                // plugin's current counts.
                gLogReadingStats.UpdateFromPluginReaderStats(gPluginParser.ParserInstance.LogReadingStats);
                return gLogReadingStats;
            }
            set
            {
                gLogReadingStats = value;
                gPluginParser.ParserInstance.LogReadingStats = stLogReadingStats.TooPluginReaderStats(gLogReadingStats); // Overwrites with local copy, so the correct referance is held.
            } 
        }

        public eLanguageList ParserLanguage
        {
            get 
            { 
                return gParserLanguage;
            }
        }

        public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {
            bool ParseSucces = false;

            // Do the parsing:
            stPluginLogItem TempPluginLogItem = new stPluginLogItem();


            try
            {
                gPluginParser.ParserInstance.ParseLogLine(Line, ref TempPluginLogItem);
            } 
            catch(Exception greatEx)
            {
                ParseSucces = false;
                // Execution continues to the validity check below, so the result depends on
                // whatever the plugin wrote into the item before throwing.
                Program.SendErrorMessage(greatEx, Line);
            }

            // Only a valid plugin item overwrites TempLogItem; otherwise the caller's item is left
            // as it was.
            if (PluginUtilities.IsValidLogLine(ref TempPluginLogItem))
            {
                TempLogItem = PluginConverters.ConvertFromPluginLogItem(ref TempPluginLogItem);
                ParseSucces = true;
            }
            else
            {
                ParseSucces = false;
            }
            return ParseSucces;
        }

        public bool ParseLog(string LogFile)
        {
            StreamReader stream = ParserUtils.GetLogFileStream(LogFile, null);

            if (stream == null)
            {
                return false; // No access to the log file
            }

            // With DebugPlugins on, plugin exceptions propagate to the caller instead of being
            // reported and turned into false.
            if (LocalDB.Settings.DebugPlugins)
            {
                return gPluginParser.ParserInstance.ParseFile(ref stream);
            }
            else
            {
                try
                {
                    return gPluginParser.ParserInstance.ParseFile(ref stream);
                }
                catch (Exception greatEx)
                {
                    Program.SendErrorMessage(greatEx, LogFile);
                    return false;
                }
                finally
                {
                    // Uses the current stream reference, which the plugin may have replaced
                    // through ref, and skips closing when the base stream is no longer readable.
                    if (stream != null && stream.BaseStream != null && stream.BaseStream.CanRead)
                    {
                        stream.Close();
                    }
                }

            }
        }

        public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
        {
        }
    }
}
