/*
 * Runs the chosen log files through a matching parser, then post-processes the shared storage in
 * MainWindow.gLogStorage. ParseFile validates the player name and date range and orders the files
 * largest first. For each file it asks GetCorrectParser for a fresh parser, picked by the .zulf
 * extension or by the selected game and language, and runs it in a modal FileParseProgress dialog.
 * Reading statistics go into each new parser and are copied back out afterwards, so the counts
 * span all files. Afterwards it checks the failure rate, runs class and party detection, cleans or
 * sorts the logs, and generates encounters, reporting each stage through StatusUpdate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using GameLogParser;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using GameLogParser.Parser.Rift;
using GameLogParser.Parser.SWTOR;
using GameLogParser.Parser.UlfParser;
using GuildStats_Shared_All;
using PluginInterface;
using SolreRen.UtilityClasses;
using VeldeDor.Entity;
using VeldeDor.PluginInterface;
using VeldeDor.PluginInterface.Types;
using VeldeDor.Utils;

namespace VeldeDor
{
	/// <summary>
	/// Pairs a display name with a full path. ToString returns the full path, so anything that
	/// formats this value as text gets the path rather than the short name.
	/// </summary>
	struct stLogFiles
	{
		public string ShortName;
		public string FullName;
		
		
		public override string ToString()
		{
			return FullName;
		}
	}
	
	/// <summary>
	/// Handles parsing of log files n stuff
	/// </summary>
	class UIParserUtil
    {
        /// <summary>
        /// Signature of the status-line callback; SetStatusLineText passes each stage's text to it.
        /// </summary>
        public delegate void ParmString(string Str);

        /// <summary>
        /// Replaced with a new parser for every file in ParseFile, because each file may need a
        /// different parser.
        /// </summary>
        private GameLogParser.Parser.iBaseParser gParser;
        /// <summary>
        /// Set to true in the constructor. A parser is wrapped in MultiThreadedParser only when
        /// both this flag and the parser's own MultiThreadedParsing are true.
        /// </summary>
        private bool MultiThreadingParsing;
        /// <summary>
        /// Running totals for one ParseFile call. Reset at the start, handed to each new parser,
        /// and copied back after each file, so counts accumulate across files.
        /// </summary>
        private GameLogParser.stLogReadingStats gLogReadingStats;

        /// <summary>
        /// Status handler; SetStatusLineText does nothing while it is null.
        /// </summary>
        private event ParmString eventUpdateStatus;

        /// <summary>
        /// Static, so constructing any UIParserUtil rebuilds this list for every instance.
        /// </summary>
        static List<eLanguageList> gLanguageSupported;

        public UIParserUtil()
        {
            MultiThreadingParsing = true;
            gParser = null;
            gLanguageSupported = new List<eLanguageList>();
            //supported for sure
            gLanguageSupported.Add(eLanguageList.English);
            // German is added only when the DLL is configured for Rift. English is always in the
            // list.
            if (DllSettings.Game == GuildStats_Shared_All.eGame.Rift)
                gLanguageSupported.Add(eLanguageList.German);

            // Each loaded plugin that has a parser adds its language. Nothing checks for
            // duplicates, so a plugin reporting English adds English a second time.
            foreach (AvailablePlugin x in MainWindow.gPluginsHost.AvailablePlugins)
            {
                if(x.ParserInstance != null)
                {
                    // Converts the plugin's language to eLanguageList by numeric value, so the two
                    // enums must keep matching values.
                    eLanguageList i = (eLanguageList)x.ParserInstance.ParserLanguage;
                    gLanguageSupported.Add(i);
                }
            }
        }


        public stLogReadingStats LogReadingStats
        {
            get { return gLogReadingStats; }
        }

        /// <summary>
        /// The setter replaces any existing handler rather than adding to it.
        /// </summary>
        public ParmString StatusUpdate
        {
            get { return eventUpdateStatus; }
            set { eventUpdateStatus = value; }
        }

        /// <summary>
        /// Copies each entry's full path into a new array in list order; an empty list gives an
        /// empty array.
        /// </summary>
        public static string[] GetLogFilesArray(List<stLogFiles> gLogFiles)
        {
            string[] LogFiles = new string[gLogFiles.Count];
            for (int x = 0; x < LogFiles.Length; x++)
            {
                LogFiles[x] = gLogFiles[x].FullName;
            }

            return LogFiles;
        }

        struct stPluginParameter
        {
            public AvailablePlugin pluginOn;
            public string FileName;
        } 

        /// <summary>
        /// Returns false on any validation failure, when no parser exists for a file, when a .zulf
        /// file belongs to another game, or when the log type cannot be recognised. Returns true
        /// only after encounter generation has finished.
        /// </summary>
        public bool ParseFile(string[] LogFiles, bool DateStartChecked, DateTime dateStart, bool DateEndChecked, DateTime dateEnd)
        {
            // Age of Conan parsing needs the player's name. Both an empty name and the placeholder
            // "YourNameHere" are rejected.
            if (LocalDB.Settings.SelectedGame == GuildStats_Shared_All.eGame.AoC)
            {
                string Name = LocalDB.Settings.ActivePlayer;
                if (Name.Length == 0 || Name == "YourNameHere")
                {
                    string Title = "No char name set";
                    string Message = "You have not set the name of your character, this is required for correctly gathering log information.";
                    System.Windows.Forms.MessageBox.Show(Message, Title);
                    return false;
                }
            }

            // Fills in a missing bound so the parser always gets a full range. With only a start
            // date, the end becomes now. With only an end date, the start becomes OLE Automation
            // date 1, which leaves it effectively unbounded below. With both dates, start must be
            // strictly earlier than end.
            if (DateStartChecked || DateEndChecked)
            {
                if (DateStartChecked == true && DateEndChecked == true)
                {
                    if ((dateStart >= dateEnd))
                    {
                        string Title = "Wrong Date";
                        string Message = "You cannot have a start date thats after or equal to your end date";
                        System.Windows.Forms.MessageBox.Show(Message, Title);
                        return false;
                    }
                }
                else if (DateStartChecked == true && DateEndChecked == false)
                {
                    dateEnd = System.DateTime.Now;
                }
                else if (DateStartChecked == false)
                {
                    if (DateEndChecked == true)
                    {
                        dateStart = DateTime.FromOADate(0x1);
                    }
                }
            }

            // Turns off real-time parsing on the shared encounter list before the storage is
            // filled from files.
            if (MainWindow.gLogStorage.GenEncounterList != null)
                MainWindow.gLogStorage.GenEncounterList.RealTimeParserActive = false;

            gLogReadingStats = new stLogReadingStats();

            List<FileInfo> SortedFiles = new List<FileInfo>();
            for (int x = 0; x < LogFiles.Length; x++)
            {
                FileInfo file = new FileInfo(LogFiles[x]);
                SortedFiles.Add(file);
            }
            // SortBasedOfFileSize orders the files largest first.
            SortedFiles.Sort(SortBasedOfFileSize);
            bool _MultiFileParse = false;
            for (int x = 0; x < SortedFiles.Count; x++)
            {
                string FileName = SortedFiles[x].FullName;
                this.SetStatusLineText("Parsing: " + UtilFunctions.GetFileNameShort(SortedFiles[x].FullName));

                // LinesRead counts lines per file, so it starts at zero for each file. TotalSize
                // sums the sizes of all files seen so far.
                gLogReadingStats.LinesRead = 0;
                gLogReadingStats.TotalSize += SortedFiles[x].Length;

                if (gParser != null)
                    gParser = null;

                // A null result means the selected game and parser language have no parser, and
                // the whole parse stops.
                gParser = GetCorrectParser(ref MainWindow.gLogStorage, FileName);
                if (gParser == null)
                {
                    string Title = "No parser available";
                    string Message = "There is no parser for the selected game and parser language, please select another parser language.";
                    System.Windows.Forms.MessageBox.Show(Message, Title);
                    SetStatusLineText("");
                    return false;
                }

                // With several files, the first file is parsed with MultiPlayerLogsFiles cleared,
                // and the saved value is put back from the second file on. For example, a saved
                // value of true gives false for file one and true for files two onward. With a
                // single file the flag is untouched. If the loop breaks after file one, the flag
                // stays false for the post-processing below.
                if (SortedFiles.Count > 1)
                {
                    gParser.MultiFileParse = true;
                    if (x == 0)
                    {
                        _MultiFileParse = MainWindow.gLogStorage.MultiPlayerLogsFiles;
                        MainWindow.gLogStorage.MultiPlayerLogsFiles = false;
                    }
                    else
                    {
                        MainWindow.gLogStorage.MultiPlayerLogsFiles = _MultiFileParse;
                    }
                }

                if (DateStartChecked || DateEndChecked)
                {
                    // The bounds were completed above, so this filter receives both a start and an
                    // end.
                    gParser.SetLogFilterInformation(dateStart, dateEnd);
                }

                // Gives the new parser the running totals so its counts continue from the previous
                // files.
                gParser.LogReadingStats = LogReadingStats;                

                FileParseProgress fusion = new FileParseProgress();                
                if (MultiThreadingParsing == true && gParser.MultiThreadedParsing == true)
                {
                    GameLogParser.Parser.iBaseParser iParser = new GameLogParser.Parser.MultiThreadedParser(gParser);
                    // SetLogFile takes the wrapper by ref, so the dialog drives the wrapped
                    // parser. ShowDialog blocks until the progress dialog closes.
                    fusion.SetLogFile(ref iParser, FileName);
                    fusion.ShowDialog();

                    //This is needed as we have to create and destroy som many parser insrances
                    this.gLogReadingStats = iParser.LogReadingStats;
                    
                }
                else
                {
                    fusion.SetLogFile(ref gParser, FileName);
                    fusion.ShowDialog();
                    
                }

                // Adds this file's lines to the running total, then copies the statistics back so
                // the next parser continues from them.
                gParser.LogReadingStats.LinesReadTotal += gParser.LogReadingStats.LinesRead;
                //This is needed as we have to create and destroy som many parser insrances
                this.gLogReadingStats = gParser.LogReadingStats;
                // A .zulf file records the game it came from. If that differs from the selected
                // game, the parse is marked aborted, the shared storage is cleared, and the call
                // returns false.
                if (gParser is GameLogParser.Parser.UlfParser.CompressedULFParser)
                {
                    if ((gParser as GameLogParser.Parser.UlfParser.CompressedULFParser).GameParsed != LocalDB.Settings.SelectedGame)
                    {
                        string Title = "Incorrect active game";
                        string Message = "Please Select " + (gParser as GameLogParser.Parser.UlfParser.CompressedULFParser).GameParsed + " as your active game before parsing this log";
                        System.Windows.Forms.MessageBox.Show(Message, Title);
                        this.gLogReadingStats.ParseUserAborted = true;
                        MainWindow.gLogStorage.Clear();
                        return false;
                    }
                }

                // A user abort skips the remaining files but still runs the post-processing below.
                if (gLogReadingStats.ParseUserAborted == true)
                {
                    break;
                }
            }

            // Failure percentage over all files read. For example, 30 failed lines out of 600
            // gives 5. With zero lines read this is NaN, so neither check below matches and
            // processing continues.
            double Percent = (double)gLogReadingStats.LinesFailed / (double)gLogReadingStats.LinesReadTotal * 100;
            if (gLogReadingStats.ParseUserAborted == false)
            {
                // Fewer than 200 lines with at most 10% failures only shows a notice. For example,
                // 150 lines with 5 failures (3.3%) shows the notice, and parsing continues.
                if (gLogReadingStats.LinesReadTotal < 200 && Percent <= 10.0)
                {
                    string Title = "Small log file";
                    string Message = "The log you provided is very small, so only basic stastics can be shows. " + Environment.NewLine + Environment.NewLine +
                        "Did you intend to parse a log in real time? if so please use the Minimal UI";
                    System.Windows.Forms.MessageBox.Show(Message, Title);
                }
                else if (Percent > 95 || (MainWindow.gLogStorage.Logs.Count == 0 && gLogReadingStats.LinesReadTotal > 200))
                {
                    VeldeDor.Forms.ViewLogType findLogType = new VeldeDor.Forms.ViewLogType(LogFiles);
                    findLogType.ShowDialog();
                    //No need for finishing up as only a log head file was found.
                    //we cant continue as we do not know what log type we are dealing with
                    return false;
                }
            }


            SetStatusLineText("Detecting class information information");
            // Age of Conan and Secret World use DoComplexEntityChecks, and the other games use
            // DoClassDetection. Either failure is reported through SendErrorReport, the user is
            // told, and the call returns false.
            if (LocalDB.Settings.SelectedGame == eGame.AoC || LocalDB.Settings.SelectedGame == eGame.SecretWorld)
            {
                try
                {
                    MainWindow.gLogStorage.DoComplexEntityChecks();
                }
                catch (Exception ex)
                {
                    UIUtils.SendErrorReport(ex, "Handled crash when doing DoComplexEntityChecks");
                    string Title = "Failed to do class detection";
                    string Message = "GuildStats.NET failed to do a internal class detection, if this error contiunes, please delete the local database via the menu in the main screen";
                    System.Windows.Forms.MessageBox.Show(Message, Title);
                    SetStatusLineText("");
                    return false;
                }
            }
            else
            {
                try
                {
                    MainWindow.gLogStorage.DoClassDetection();
                }
                catch (Exception ex)
                {
                    UIUtils.SendErrorReport(ex, "Handled crash when doing DoClassDetection");
                    string Title = "Failed to do class detection";
                    string Message = "GuildStats.NET failed to do a internal class detection, if this error contiunes, please delete the local database via the menu in the main screen";
                    System.Windows.Forms.MessageBox.Show(Message, Title);
                    SetStatusLineText("");
                    return false;
                }
            }

            // Party membership is determined only for these two games, before the party filter
            // below relies on it.
            if (LocalDB.Settings.SelectedGame == eGame.AoC || LocalDB.Settings.SelectedGame == eGame.SecretWorld)
            {
                SetStatusLineText("Finding party members");
                MainWindow.gLogStorage.PartyListGenerator.DoPartyMemberChecks();
            }

            // Removing non-party entries requires both the party filter and the
            // RemoveNonePartyLogItem setting.
            bool CleanFromNonePartyList = false;
            if (LocalDB.Settings.FilterSettings.PartyFilter && LocalDB.Settings.RemoveNonePartyLogItem)
            {
                SetStatusLineText("Filtering away none party members");
                CleanFromNonePartyList = true;
            }
            // DoCleanUp runs once whenever either flag is set. It removes non-party entries,
            // duplicates from multi-player logs, or both, depending on the flags. When neither
            // flag is set, the logs are only sorted.
            if (CleanFromNonePartyList || MainWindow.gLogStorage.MultiPlayerLogsFiles)
            {                
                if (MainWindow.gLogStorage.MultiPlayerLogsFiles == false)
                {
                    //Remove all none party members
                    if (CleanFromNonePartyList)
                    {
                        SetStatusLineText("Cleaning none party/raid members from log list");
                        MainWindow.gLogStorage.DoCleanUp(CleanFromNonePartyList, MainWindow.gLogStorage.MultiPlayerLogsFiles);
                    }
                }

                //Remove dublicend logs @datetime
                if (MainWindow.gLogStorage.MultiPlayerLogsFiles == true)
                {
                    if (CleanFromNonePartyList)
                    {
                        SetStatusLineText("Cleaning none party/raid members and duplicates from Log list");
                        MainWindow.gLogStorage.DoCleanUp(CleanFromNonePartyList, MainWindow.gLogStorage.MultiPlayerLogsFiles);
                    }
                }

                if (MainWindow.gLogStorage.MultiPlayerLogsFiles == true && CleanFromNonePartyList == false)
                {                    
                    SetStatusLineText("Cleaning duplicates logs from Log list");
                    MainWindow.gLogStorage.DoCleanUp(CleanFromNonePartyList, MainWindow.gLogStorage.MultiPlayerLogsFiles);
                }
            }
            else
            {
                MainWindow.gLogStorage.SortList();
            }

            SetStatusLineText("Calculating encounter information");
            // Encounters are generated last, from the storage after cleanup or sorting.
            MainWindow.gLogStorage.GenEncounterList.DoEncounterGeneration();

            SetStatusLineText("");
            return true;
        }

        /// <summary>
        /// A .zulf extension, matched without regard to case, takes priority over the selected
        /// game. Otherwise the parser is chosen by game and ParserLanguage. Null is returned for a
        /// game not handled here, or for Secret World with a language other than English. The
        /// chosen parser gets iLogStorage, but CurrentPlayer is set on MainWindow.gLogStorage.
        /// </summary>
        public static GameLogParser.Parser.iBaseParser GetCorrectParser(ref GameLogParser.LogUtilities.LogStorage iLogStorage, string LogFile)
        {
            GameLogParser.Parser.iBaseParser iParser = null;
            if (!String.IsNullOrEmpty(LogFile) && LogFile.ToLower().EndsWith(".zulf"))
            {                
                iParser = new CompressedULFParser();
                iParser.LogStorage = iLogStorage;
            }
            else if (LocalDB.Settings.SelectedGame == eGame.AoC)
            {
                string PlayerName = LocalDB.Settings.ActivePlayer;
                // Looks up the active player's entity by name and name hash, and makes it
                // CurrentPlayer only when it differs from the current one.
                stEntityInfo tempEntityInfo = GameLogParser.EntityLists.GetEntityInformation(ref PlayerName, PlayerName.GetHashCode(), true);
                if (tempEntityInfo != MainWindow.gLogStorage.CurrentPlayer)
                {
                    MainWindow.gLogStorage.CurrentPlayer = tempEntityInfo;
                }                
                if (LocalDB.Settings.ParserLanguage == eLanguageList.English)
                {
                    GameLogParser.AoC.ParserAoCEnglish Parser = new GameLogParser.AoC.ParserAoCEnglish();
                    Parser.LogStorage = iLogStorage;
                    iParser = Parser;
                }
                else
                {
                    // Non-English Age of Conan parsing goes through a plugin. Language and game
                    // are cast to the plugin enums by numeric value.
                    global::PluginInterface.ePluginLanguageList eLanguage = (global::PluginInterface.ePluginLanguageList)LocalDB.Settings.ParserLanguage;
                    global::PluginInterface.ePlugineGame PluginGame = (global::PluginInterface.ePlugineGame)LocalDB.Settings.SelectedGame;

                    AvailablePlugin pluginOn = PluginUtilities.GetPluginParser(eLanguage, PluginGame);
                    VeldeDor.PluginInterface.PluginToBaseParser Parser = 
                        new VeldeDor.PluginInterface.PluginToBaseParser(pluginOn);
                    Parser.LogStorage = iLogStorage;
                    iParser = Parser;
                }
                
            }
            else if (LocalDB.Settings.SelectedGame == eGame.SecretWorld)
            {
                string Name = LocalDB.Settings.ActivePlayer;
                stEntityInfo eEntityInfo = GameLogParser.EntityLists.GetEntityInformation(ref Name, Name.GetHashCode(), true);
                if (eEntityInfo != MainWindow.gLogStorage.CurrentPlayer)
                {
                    MainWindow.gLogStorage.CurrentPlayer = eEntityInfo;
                }
                if (LocalDB.Settings.ParserLanguage == eLanguageList.English)
                {
                    GameLogParser.Parser.SecretWorld.SWLogParser Parser = new GameLogParser.Parser.SecretWorld.SWLogParser();
                    Parser.LogStorage = iLogStorage;
                    iParser = Parser;
                }                
            }
            else if (LocalDB.Settings.SelectedGame == eGame.Rift)
            {
                if (LocalDB.Settings.ParserLanguage == eLanguageList.German)
                {
                    GameLogParser.Parser.Rift.RiftParserGerman Parser = new RiftParserGerman();
                    Parser.LogStorage = iLogStorage;
                    iParser = Parser;
                }
                else
                {
                    RiftParser Parser = new RiftParser();
                    Parser.LogStorage = iLogStorage;
                    iParser = Parser;
                }
            }
            else if (LocalDB.Settings.SelectedGame == eGame.SWTOR)
            {
                // French and German have their own parsers; any other language gets the default
                // SWTOR parser. LogStorage is set once after the choice.
                if (LocalDB.Settings.ParserLanguage == eLanguageList.French)
                {
                    iParser = new GameLogParser.Parser.SWTOR.SWTorParserFrench();
                }
                else if (LocalDB.Settings.ParserLanguage == eLanguageList.German)
                {
                    iParser = new GameLogParser.Parser.SWTOR.SWTorParserGerman();
                }
                else
                {
                    iParser = new GameLogParser.Parser.SWTOR.SWTorParser();
                }
                iParser.LogStorage = iLogStorage;
            }
            else if (LocalDB.Settings.SelectedGame == eGame.WoW)
            {
                iParser = new GameLogParser.Parser.WoW.WoWLogParser();
                iParser.LogStorage = iLogStorage;
            }

            // The log file date is taken from the file only when a parser was chosen and a file
            // name was given.
            if (iParser != null && !String.IsNullOrEmpty(LogFile))
                iParser.LogFileDate = GameLogParser.Parser.ParserUtils.GetFileDate(LogFile);

            return iParser;
        }

        /// <summary>
        ///  Just used for sorting a list
        ///  largest on top
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static int SortBasedOfFileSize(FileInfo x, FileInfo y)
        {
            // Returns 1 when x is smaller, which places larger files first. For example, comparing
            // 10 MB with 2 MB returns -1, so the 10 MB file comes first.
            if (x.Length < y.Length)
                return 1;
            if (x.Length > y.Length)
                return -1;
            else return 0;
        }


        /// <summary>
        /// Does nothing when no status handler has been assigned.
        /// </summary>
        void SetStatusLineText(string NewText)
        {
            if (eventUpdateStatus == null)
                return;
            eventUpdateStatus(NewText);
        }
	}
}
