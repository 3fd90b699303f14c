/*
 * Builds chat-command text files for in-game reports from parsed combat logs and writes them into
 * the scripts folder under the base folder given to the constructor. Every public report method
 * follows the same path: pass a placeholder to SetClipboardInfo, run DoBasicChecks and
 * DoAoCBasicChecks, start the text with a channel prefix from BuildReportPlace, and load gLogs
 * from all stored logs (gCurrentEncounter -1), from one encounter, or from one entity. It then
 * appends one or more link sections built by the private helpers, writes the file, and passes a
 * slash command naming that file to SetClipboardInfo. The helpers share gLogs, gCurrentEncounter
 * and gTrivialStats, so gLogs must be loaded before any section is built. The DPS/HPS column in
 * ranked lists appears only once GenerateTrivialStats has filled gTrivialStats.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using SolreRen.UtilityClasses;
using AppErrorReport;
using GameLogParser;
using GameLogParser.Stats;

namespace VeldeDor.IngameReports
{
    /// <summary>
    /// Derives from IngameReportUtils, which supplies DoBasicChecks, SetClipboardInfo and the base
    /// Dispose called below; one instance keeps its encounter choice, target name and trivial stats
    /// between report calls.
    /// </summary>
    class AoCGenerateIngameReport : IngameReportUtils
    {
        const int MaxScriptLength = 1024;
        /// <summary>
        /// Assigned only in GenerateTrivialStats and kept afterwards;
        /// GenerateReport(eStatsSortMethod) reads its TimeInCombat by raid-list index for the
        /// DPS/HPS column, and Dispose releases it.
        /// </summary>
        StatsTrivial gTrivialStats;
        
        /// <summary>
        /// Stored once at construction and handed to every StatsGenTopX and StatsTrivial run; its
        /// MergePetsWithOwners and HideSelfInflicted flags also choose the footer notes.
        /// </summary>
        stStatsSettings gGameStatsSettings;
        /// <summary>
        /// Used as the whisper target by BuildReportPlace and appended to the clipboard command for
        /// Tell reports; GenerateReport(EntInfo) overwrites it with the reported entity's name.
        /// </summary>
        public string TargetPlayerName { get { return gTargetPlayerName; } set { gTargetPlayerName = value; } }
        string gAoCScriptFolder;
        /// <summary>
        /// -1 selects every stored log; any other value is used as an index into gEncounterList and
        /// as the argument to gLogStorage.GetList.
        /// </summary>
        int gCurrentEncounter;
        public int CurrentEncounter
        {
            get { return gCurrentEncounter; }
            set 
            {
                gCurrentEncounter = value;
                // -2 is a request for the newest encounter: the setter replaces it with whatever
                // GetLastEncounterIndex returns, so -2 is never kept as the stored value.
                if (gCurrentEncounter == -2)
                {
                    gCurrentEncounter = GameLogParser.EntityLists.gEncounterList.GetLastEncounterIndex();
                }
            }
        }

        string gTargetPlayerName;
        /// <summary>
        /// Set only by the constructor; DoAoCBasicChecks reads it before every report, so a failed
        /// folder setup blocks all report methods for the life of the instance.
        /// </summary>
        bool gHasProperAoCFolder;

        /// <summary>
        /// The log list the report being built reads; each public method reloads it before building
        /// sections, since the private helpers take no log argument.
        /// </summary>
        List<GuildStats_Shared_All.stLogItem> gLogs;

        /// <summary>
        /// Appends "\\scripts\\" to the base folder, so a base of "D:\\Base" gives
        /// "D:\\Base\\scripts\\", and every script file is written there by plain concatenation
        /// with its name.
        /// </summary>
        public AoCGenerateIngameReport(string AocBaseFolder, stStatsSettings GameStatsSettings)
        {
            this.gGameStatsSettings = GameStatsSettings;
            gAoCScriptFolder = AocBaseFolder + "\\scripts\\";
            // Starts at -1 so reports cover all stored logs until a caller sets CurrentEncounter.
            gCurrentEncounter = -1;
            gTargetPlayerName = "SomePlayerName";
            if (Directory.Exists(gAoCScriptFolder))
            {
                gHasProperAoCFolder = true;
            }
            else
            {
                try
                {
                    // Creating the folder when it is missing lets the first report write into it;
                    // if creation throws, the flag stays false and the dialog below is the only
                    // notice given.
                    Directory.CreateDirectory(gAoCScriptFolder);
                    gHasProperAoCFolder = true;
                }
                catch
                {
                    string Temp;
                    Temp = "Error writing the script file";
                    string Temp2;
                    Temp2 = "There was a error writing the script file, the reason was GuildStats.NET unable to write the file. Would you like to open the web browser to see how to fix this?";
                    DialogResult Result;
                    gHasProperAoCFolder = false;
                    // Whether the user picks Yes or No, construction completes; the false flag is
                    // what later stops the report methods in DoAoCBasicChecks.
                    Result = MessageBox.Show(Temp2, Temp, MessageBoxButtons.YesNo);
                    if (Result == DialogResult.Yes)
                    {
                        UtilFunctions.StartWebPage("http://www.raidmeter.example/faq.aspx");
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one file holding the death timelines of the top three dying raid members of a
        /// single encounter, each as its own link section.
        /// </summary>
        public void GenerateEncounterDeathsReport(eReportChannel ReportPlace)
        {
            // The placeholder goes first so that any early return below leaves it in place instead
            // of a command from an earlier report.
            SetClipboardInfo("GuildStats.NET - Not done yet");
            bool BoolResult;
            BoolResult = DoBasicChecks();
            if (BoolResult == false)
            {
                return;
            }
            BoolResult = DoAoCBasicChecks();
            if (BoolResult == false)
            {
                return;
            }
            // Going through the CurrentEncounter setter with -2 switches this instance to the
            // newest encounter and keeps that choice, so later reports on the same instance also
            // use that encounter instead of all logs.
            if (gCurrentEncounter == -1)
            {
                CurrentEncounter = -2;
            }
            string Report;
            Report = BuildReportPlace(ReportPlace);
            StatsGenTopX DeathStat;
            DeathStat = new StatsGenTopX();
            DeathStat.StatsType = eStatsSortMethod.Deaths;
            DeathStat.GameStatsSettings = gGameStatsSettings;
            // The raid list limits who is ranked; PartyList is filled the same way in
            // GenerateReport(eStatsSortMethod) and GenerateDeathList.
            DeathStat.PartyList = GameLogParser.EntityLists.gRaidList.ToArray();

            if (gCurrentEncounter == -1)
            {
                gLogs = MainWindow.gLogStorage.Logs;
            }
            else
            {
                gLogs = MainWindow.gLogStorage.GetList(gCurrentEncounter);
            }
            DeathStat.ParseLogs(gLogs);
            int StatCount;
   
            // Caps the timelines at three: five ranked entries give StatCount 3, two give 2, and
            // zero is handled below before the loop runs.
            if (DeathStat.List.Count > 3)
            {
                StatCount = 3;
            }
            else
            {
                StatCount = DeathStat.List.Count;
            }
            GuildStats_Shared_All.stEncounter CurrEncInfo;
            int LogIndex;
            int LogCount;
            int LastInde;
            // The encounter entry supplies the name shown in the report text and in the no-death
            // message.
            CurrEncInfo = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter);
            LogIndex = CurrEncInfo.LogIndexes[0];
            LogCount = CurrEncInfo.LogIndexes.Count;
            LastInde = CurrEncInfo.LogIndexes[LogCount - 1];
            Report = Report + "Encounter: " + CurrEncInfo.Name + " : ";
            // With no deaths the method returns before writing any file, and the explanation is
            // passed to SetClipboardInfo in place of a command.
            if (DeathStat.List.Count == 0)
            {
                string Temp1;
                string Temp2;
                Temp1 = "No death in selected";
                Temp2 = "GuildStats.NET did not find any death in the "+ CurrEncInfo.Name +" encounter you have selected";
                SetClipboardInfo("GuildStats.NET did not find any death in the " + CurrEncInfo.Name + " encounter you have selected");
                MessageBox.Show(Temp2, Temp1);
                return;
            }
            // GenerateEntDeathReport appends to Report through ref, so each timeline lands after
            // the previous one, separated by " | "; a timeline it cannot build leaves Report as it
            // was.
            for (int i = 0; i < StatCount; i++)
            {
                stTopXStats CurrStats = DeathStat.List[i];
                if (i != 0) { Report += " | "; }
                GenerateEntDeathReport(CurrStats.EntInfo, ref Report);

            }
            
            string FileName;
            // MakeCleanScriptName strips every non-alphanumeric character, so this name becomes
            // "EncounterDeathReportstxt"; the file written and the command handed to
            // SetClipboardInfo both use that same cleaned name.
            FileName = MakeCleanScriptName("EncounterDeathReports.txt");

            WriteScriptFile(gAoCScriptFolder + FileName, Report);
            SetClipboardInfo("/" + FileName);
            // gLogs is cleared once the file is written; every public method reloads it before
            // use.
            gLogs = null;
        }
        /// <summary>
        /// Writes the death timeline of one entity, from every log (-1) or from one encounter.
        /// </summary>
        public void GenerateDeathReport(GuildStats_Shared_All.stEntityInfo EntInfo, eReportChannel ReportPlace)
        {
            // Same placeholder-first pattern as the other public methods, so the checks below can
            // return without leaving a stale command.
            SetClipboardInfo("GuildStats.NET - Not done yet");
            bool BoolResult;
            BoolResult = DoBasicChecks();
            if (BoolResult == false)
            {
                return;
            }
            BoolResult = DoAoCBasicChecks();
            if (BoolResult == false)
            {
                return;
            }
            string Report;
            Report = BuildReportPlace(ReportPlace);
            // Unlike GenerateEncounterDeathsReport, -1 is kept here rather than replaced with the
            // newest encounter.
            gLogs = gCurrentEncounter == -1 ? MainWindow.gLogStorage.Logs : MainWindow.gLogStorage.GetList(gCurrentEncounter);
            GenerateEntDeathReport(EntInfo, ref Report);
            string EntName;

            string FileName;
            EntName = GameLogParser.EntityLists.GetEntityName(EntInfo);
            // Spaces become underscores before cleaning, but the cleaning then removes them too:
            // "Some Name" gives "Some_Name.txt" and then "SomeNametxt".
            FileName = MakeCleanScriptName(EntName.Replace(' ', '_') + ".txt");

            WriteScriptFile(gAoCScriptFolder + FileName, Report);
            // For Tell reports the target name follows the command, separated by a space.
            if (ReportPlace == eReportChannel.Tell)
            {
                SetClipboardInfo("/" + FileName + " " + TargetPlayerName);
            }
            else
            {
                SetClipboardInfo("/" + FileName);
            }
        }
        /// <summary>
        /// Builds a detailed stats link for one entity, using fresh log data when any is in memory
        /// and otherwise the report cached in gReportList for that entity.
        /// </summary>
        public void GenerateReport(GuildStats_Shared_All.stEntityInfo EntInfo, eReportChannel ReportPlace)
        {
            SetClipboardInfo("GuildStats.NET - Not done yet");
            bool BoolResult;
            BoolResult = DoBasicChecks();
            if (BoolResult == false)
            {
                return;
            }
            BoolResult = DoAoCBasicChecks();
            if (BoolResult == false)
            {
                return;
            }

            string EntName;
            Int32 ListIndex;
            EntName = GameLogParser.EntityLists.GetEntityName(EntInfo);
            // The target is set to the entity before BuildReportPlace runs, so a Tell report
            // whispers the entity itself; the new name stays set for later reports on this
            // instance.
            gTargetPlayerName = EntName;
            string Report;
            Report = BuildReportPlace(ReportPlace);

            Report = Report + "<a href=\"text://<font face='LARGE_BOLD'>Entity info " + EntName + "</font><br><br><font face='HYBORIANLARGE'></font>";

            // Entity-filtered logs are requested using the pet-merge setting from LocalDB rather
            // than from gGameStatsSettings.
            gLogs = MainWindow.gLogStorage.GetList(EntInfo, -1, LocalDB.Settings.FilterSettings.MergePetsWithOwners, true);

            string ReportStr;
            string ReportQuickStr;
            // Fresh parse path: when logs exist, the entity is reparsed with the three filter
            // settings from LocalDB and the result replaces or adds to the cached report.
            if (gLogs != null && (gLogs.Count != 0))
            {
                StatsGenEntity EntStats;
                EntStats = new StatsGenEntity(EntName, EntInfo);
                EntStats.HideSelfDmg = LocalDB.Settings.FilterSettings.HideSelfInflicted;
                EntStats.MergePetDamage = LocalDB.Settings.FilterSettings.MergePetsWithOwners;
                EntStats.FilterAbilities = LocalDB.Settings.FilterSettings.DoAbilityFilter;
                // gLogs goes in by ref, so Parse is able to replace the list this instance holds.
                EntStats.Parse(ref gLogs);

                ReportStr = EntStats.GetStatsStringDetails();
                ReportQuickStr = EntStats.GetStatsString();

                // Caching both strings lets a later call for the same entity still produce a
                // report after its log entries are gone from memory.
                GameLogParser.EntityLists.gReportList.AddItem(EntInfo, ReportStr, ReportQuickStr);
            }
            else
            {
                // Fallback path: with no logs, a report stored earlier for this entity is used; an
                // index of -1 means none exists.
                ListIndex = GameLogParser.EntityLists.gReportList.GetReportIndex(EntInfo);
                // With neither logs nor a cached report, the method shows the reason and returns
                // before any file is written.
                if (ListIndex == -1)
                {
                    string Report1;
                    string Report2;
                    Report1 = "Failed to generate report for " + EntName;
                    Report2 = "There was not sufficient log entries in memory nor a old report to show";
                    SetClipboardInfo("There was not sufficient log entries in memory nor a old report to show");
                    MessageBox.Show(Report2, Report1);
                    return;
                }
                else
                {
                    ReportStr = GameLogParser.EntityLists.gReportList.GetItem(ListIndex).Report;
                    ReportQuickStr = GameLogParser.EntityLists.gReportList.GetItem(ListIndex).ReportStats;
                }
            }
            string CleanReport;
            // Newlines become "<br>" and every hyphen is wrapped in a bold font tag, so "Hits - 5"
            // followed by a newline turns into "Hits <font face='LARGE_BOLD'>-</font> 5<br>";
            // hyphens inside names are wrapped as well.
            CleanReport = ReportStr + "<br><br>" + ReportQuickStr;
            CleanReport = CleanReport.Replace(Environment.NewLine, "<br>");
            CleanReport = CleanReport.Replace("-", "<font face='LARGE_BOLD'>-</font>");
            Report += CleanReport;
            Report += GetFooterMsg();
            // The closing quote ends the href body opened at the header, and the text before
            // "</a>" is the label shown for the link.
            Report = Report + "\">Entity info - " + EntName + "</a>";

            string FileName;
            // Cleaned the same way as in GenerateDeathReport, so "Some Name" is written to the
            // file "SomeNametxt".
            FileName = MakeCleanScriptName(EntName.Replace(' ', '_') + ".txt");

            WriteScriptFile(gAoCScriptFolder + FileName, Report);
            if (ReportPlace == eReportChannel.Tell)
            {
                SetClipboardInfo("/" + FileName + " " + TargetPlayerName);
            }
            else
            {
                SetClipboardInfo("/" + FileName);
            }
        }
        /// <summary>
        /// Builds one ranked section for the chosen stat, or for All a summary of every ranked
        /// section plus trivial stats, and writes it to a file named after the stat.
        /// </summary>
        public void GenerateReport(eStatsSortMethod ReportType, eReportChannel ReportPlace)
        {
            SetClipboardInfo("GuildStats.NET - Not done yet");
            bool BoolResult;
            BoolResult = DoBasicChecks();
            if (BoolResult == false)
            {
                return;
            }
            BoolResult = DoAoCBasicChecks();
            if (BoolResult == false)
            {
                return;
            }
            string Report;
            Report = BuildReportPlace(ReportPlace);

            // Left at its default when gCurrentEncounter is -1; its Name is read only in the
            // encounter branch and in the All prefix for an encounter.
            GuildStats_Shared_All.stEncounter TempEncInfo = new GuildStats_Shared_All.stEncounter();
            string ReportTime;
            ReportTime = "";
            // The all-logs header takes its times from the first and last stored log, which needs
            // at least one stored log to index.
            if (gCurrentEncounter == -1)
            {
                ReportTime = "Encounter: Everything<br>";
                ReportTime = ReportTime + "Report start: " + MainWindow.gLogStorage.Logs[0].LogTime.ToShortTimeString() + "<br>";
                ReportTime = ReportTime + "Last log entry: " + MainWindow.gLogStorage.Logs[MainWindow.gLogStorage.Logs.Count - 1].LogTime.ToShortTimeString();
                gLogs = MainWindow.gLogStorage.Logs;
            }
            else
            {
                // The encounter's first and last log indexes pick the start and end times: for
                // LogIndexes of 120 through 480, the times come from Logs[120] and Logs[480].
                try
                {
                    TempEncInfo = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter);
                    int FirstIndex, LastIndex, Count;
                    FirstIndex = TempEncInfo.LogIndexes[0];
                    Count = TempEncInfo.LogIndexes.Count;
                    LastIndex = TempEncInfo.LogIndexes[Count - 1];
                    ReportTime = "Encounter: " + TempEncInfo.Name + "<br>";
                    ReportTime = ReportTime + "Report start: " + MainWindow.gLogStorage.Logs[FirstIndex].LogTime.ToShortTimeString() + "<br>";
                    ReportTime = ReportTime + "Last log entry: " + MainWindow.gLogStorage.Logs[LastIndex].LogTime.ToShortTimeString();

                    gLogs = MainWindow.gLogStorage.GetList(gCurrentEncounter);
                }
                catch (Exception Ex)
                {
                    // Any failure in the lookup or indexing is sent as an error report carrying
                    // the encounter-list state and the chosen index, and the method returns
                    // without writing a file, leaving the placeholder in place.
                    SubmitError ErrReport;
                    ErrReport = new SubmitError();
                    ErrReport.HostApplicationDataFolder = Application.CommonAppDataPath;
                    ErrReport.ApplicationName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                    ErrReport.ApplicationVersion = MainWindow.gAppVersion.ToString();
                    ErrReport.CloseApplicationWhenDone = false;
                    ErrReport.AddExeception(Ex, "Failed to get encounter info: " + Environment.NewLine + "LastEncounterWasForced: " + MainWindow.gLogStorage.GenEncounterList.EncounterGenInfo.LastEncounterWasForced
                        + Environment.NewLine + "gEncounterList.Count: " + GameLogParser.EntityLists.gEncounterList.Count
                        + Environment.NewLine + "IsRebuildingList: " + MainWindow.gLogStorage.GenEncounterList.EncounterGenInfo.IsRebuildingList
                        + Environment.NewLine + "gCurrentEncounter: " + gCurrentEncounter);
                    ErrReport.SendErrorReport(false);
                    return;
                }
            }
            // ReportTime ends with a blank line so the ranked lines start below the time block in
            // every section that copies it.
            ReportTime += "<br><br>";

            // Single stat types produce one section whose label names the encounter, or "Total"
            // for all logs.
            switch (ReportType)
            {
                case eStatsSortMethod.DamageDone:
                    GetReportStringDmgDone(ref Report, ref ReportTime, false);
                    break;
                case eStatsSortMethod.DamageTaken:
                    GetReportStringDmgTaken(ref Report, ref ReportTime, false);
                    break;
                case eStatsSortMethod.Deaths:
                    GetReportStringDeath(ref Report, ref ReportTime, false);
                    break;
                case eStatsSortMethod.HealingDone:
                    GetReportStringHealingDone(ref Report, ref ReportTime, false);
                    break;
                case eStatsSortMethod.HealingTaken:
                    GetReportStringHealingTaken(ref Report, ref ReportTime, false);
                    break;
                case eStatsSortMethod.All:
                    {
                        string TempTrivStats;
                        TempTrivStats = "";
                        // Trivial stats run first because they assign gTrivialStats, which the
                        // damage-done and healing-done sections below need for their DPS/HPS
                        // column; ShortName true gives each section a short label.
                        this.GenerateTrivialStats(ref TempTrivStats, true);
                        string TempRepStrDmgDone;
                        TempRepStrDmgDone = "";
                        this.GetReportStringDmgDone(ref TempRepStrDmgDone, ref ReportTime, true);
                        string TempRepStrDmgTaken;
                        TempRepStrDmgTaken = "";
                        this.GetReportStringDmgTaken(ref TempRepStrDmgTaken, ref ReportTime, true);
                        string TempRepStrHealingDone;
                        TempRepStrHealingDone = "";
                        this.GetReportStringHealingDone(ref TempRepStrHealingDone, ref ReportTime, true);
                        string TempRepStrHealingTaken;
                        TempRepStrHealingTaken = "";
                        this.GetReportStringHealingTaken(ref TempRepStrHealingTaken, ref ReportTime, true);
                        string TempRepStrDeath;
                        TempRepStrDeath = "";
                        this.GetReportStringDeath(ref TempRepStrDeath, ref ReportTime, true);
                        // Only this All prefix names the scope; the short labels of the sections
                        // themselves do not.
                        if (gCurrentEncounter == -1)
                        {
                            Report += "All Encounters - ";
                        }
                        else
                        {
                            Report = Report + "Encounters " + TempEncInfo.Name + " - ";
                        }
                        // The sections are joined with " | " after the channel prefix, the death
                        // section following the two healing sections and the trivial stats last.
                        Report = Report + TempRepStrDmgDone + " | " + TempRepStrDmgTaken + " | " + TempRepStrHealingDone + " | " + TempRepStrHealingTaken + " | " + TempRepStrDeath + " | " + TempTrivStats;

                        break;
                    }
                default:
                    break;
            }

            string FileName;
            // These fixed names are used as they are and do not pass through MakeCleanScriptName,
            // so they keep their ".txt".
            switch (ReportType)
            {
                case eStatsSortMethod.DamageDone:
                    FileName = "DamageDone.txt";
                    break;
                case eStatsSortMethod.DamageTaken:
                    FileName = "DamageTaken.txt";
                    break;
                case eStatsSortMethod.Deaths:
                    FileName = "Deaths.txt";
                    break;
                case eStatsSortMethod.HealingDone:
                    FileName = "HealingDone.txt";
                    break;
                case eStatsSortMethod.HealingTaken:
                    FileName = "HealingTaken.txt";
                    break;
                case eStatsSortMethod.All:
                    FileName = "VeldeDorAll.txt";
                    break;
                default:
                    // Any other stat type writes to DamageDone.txt; its report holds only the
                    // channel prefix, since the first switch appended nothing for it.
                    FileName = "DamageDone.txt";
                    break;
            }
            WriteScriptFile(gAoCScriptFolder + FileName, Report);
            if (ReportPlace == eReportChannel.Tell)
            {
                SetClipboardInfo("/" + FileName + " " + gTargetPlayerName);
            }
            else
            {
                SetClipboardInfo("/" + FileName);
            }
        }
        /// <summary>
        /// Declared with new, so this version runs only when called through an
        /// AoCGenerateIngameReport reference; a call through a base-type reference runs only the
        /// base Dispose.
        /// </summary>
        public new void Dispose()
        {
            if (gTrivialStats != null)
            {
                gTrivialStats.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Builds a damage-done link section: header, the shared time block, the ranked lines from
        /// GenerateReport, the footer, then the label that closes the link.
        /// </summary>
        private void GetReportStringDmgDone(ref string Report, ref string ReportTime, bool ShortName)
        {
            Report = Report + "<a href=\"text://<font face='LARGE_BOLD'>Top damage done:</font><br><br><font face='HYBORIANLARGE'></font>";
            Report = Report + ReportTime;
            Report = Report + GenerateReport(eStatsSortMethod.DamageDone);
            Report = Report + GetFooterMsg();
            // ShortName wins over the encounter choice, so All summaries always get the plain
            // label; otherwise -1 gives "- Total" and an encounter gives its name, looked up again
            // from gEncounterList.
            if (ShortName)
            {
                Report = Report + "\">Damage done</a>";
            }
            else if (gCurrentEncounter == -1)
            {
                Report = Report + "\">Damage done - Total</a>";
            }
            else
            {
                string EncounterName;
                EncounterName = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter).Name;
                Report = Report + "\">Damage done - " + EncounterName + "</a>";
            }
        }
        /// <summary>
        /// Same layout as GetReportStringDmgDone for damage taken; its ranked lines never get the
        /// rate column, because GenerateReport adds that only for damage done and healing done.
        /// </summary>
        private void GetReportStringDmgTaken(ref string Report, ref string ReportTime, bool ShortName)
        {
            Report = Report + "<a href=\"text://<font face='LARGE_BOLD'>Top damage taken:</font><br><br><font face='HYBORIANLARGE'></font>";
            Report = Report + ReportTime;
            Report = Report + GenerateReport(eStatsSortMethod.DamageTaken);
            
            
            Report = Report + GetFooterMsg();
            if (ShortName)
            {
                Report = Report + "\">Damage taken</a>";
            }
            else if (gCurrentEncounter == -1)
            {
                Report = Report + "\">Damage taken - Total</a>";
            }
            else
            {
                string EncounterName;
                EncounterName = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter).Name;
                Report = Report + "\">Damage taken - " + EncounterName + "</a>";
            }
        }
        /// <summary>
        /// Same layout for deaths; GenerateReport sends this stat to GenerateDeathList, so the
        /// lines show death counts and last death times instead of percentages.
        /// </summary>
        private void GetReportStringDeath(ref string Report, ref string ReportTime, bool ShortName)
        {
            Report = Report + "<a href=\"text://<font face='LARGE_BOLD'>Top Death:</font><br><br><font face='HYBORIANLARGE'></font>";
            Report = Report + ReportTime;
            Report = Report + GenerateReport(eStatsSortMethod.Deaths);
            
            Report = Report + GetFooterMsg();
            if (ShortName)
            {
                Report = Report + "\">Deaths</a>";
            }
            else if (gCurrentEncounter == -1)
            {
                Report = Report + "\">Deaths - Total</a>";
            }
            else
            {
                string EncounterName;
                EncounterName = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter).Name;
                Report = Report + "\">Deaths - " + EncounterName + "</a>";
            }
        }
        /// <summary>
        /// Same layout for healing done; these lines can carry the HPS rate once gTrivialStats
        /// exists.
        /// </summary>
        private void GetReportStringHealingDone(ref string Report, ref string ReportTime, bool ShortName)
        {
            Report = Report + "<a href=\"text://<font face='LARGE_BOLD'>Top healing done:</font><br><br><font face='HYBORIANLARGE'></font>";
            Report = Report + ReportTime;
            Report = Report + GenerateReport(eStatsSortMethod.HealingDone);
            
            Report = Report + GetFooterMsg();
            if (ShortName)
            {
                Report = Report + "\">Healing done</a>";
            }
            else if (gCurrentEncounter == -1)
            {
                Report = Report + "\">Healing done - Total</a>";
            }
            else
            {
                string EncounterName;
                EncounterName = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter).Name;
                Report = Report + "\">Healing done - " + EncounterName + "</a>";
            }
        }
        /// <summary>
        /// Same layout for healing taken; like damage taken, its lines show only value and share.
        /// </summary>
        private void GetReportStringHealingTaken(ref string Report, ref string ReportTime, bool ShortName)
        {
            Report = Report + "<a href=\"text://<font face='LARGE_BOLD'>Top healing taken:</font><br><br><font face='HYBORIANLARGE'></font>";
            Report = Report + ReportTime;
            Report = Report + GenerateReport(eStatsSortMethod.HealingTaken);
            Report = Report + GetFooterMsg();
            if (ShortName)
            {
                Report = Report + "\">Healing taken</a>";
            }
            else if (gCurrentEncounter == -1)
            {
                Report = Report + "\">Healing taken - Total</a>";
            }
            else
            {
                string EncounterName;
                EncounterName = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter).Name;
                Report = Report + "\">Healing taken - " + EncounterName + "</a>";
            }
        }
        /// <summary>
        /// Builds the trivial-stats link section from gLogs and stores the parsed results in
        /// gTrivialStats for the ranked sections built after it.
        /// </summary>
        private void GenerateTrivialStats(ref string Report, bool ShortName)
        {
            StringBuilder TempReport = new StringBuilder();
            TempReport.Append("<a href=\"text://<font face='LARGE_BOLD'>Trivial Stats</font><br><br><font face='HYBORIANLARGE'></font>");
            // A new StatsTrivial is made on each call and replaces the previous reference, so
            // combat times always match the logs of the latest run.
            gTrivialStats = new StatsTrivial();
            gTrivialStats.Parse(gLogs, gGameStatsSettings);
            string TempName;
            // A record is printed only when its entity type is neither the enum default nor None;
            // an empty record is dropped instead of being printed with a blank name.
            if (gTrivialStats.HighestDPS.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestDPS.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestDPS.EntInfo);
                TempReport.Append("Highest DPS: " + TempName + " (" + UIUtils.GetDamageString(gTrivialStats.HighestDPS.Value) + ")<br>");
            }
            if (gTrivialStats.HighestHPS.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestHPS.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestHPS.EntInfo);
                TempReport.Append("Highest HPS: " + TempName + " (" + UIUtils.GetDamageString(gTrivialStats.HighestHPS.Value) + ")<br>");
            }
            if (gTrivialStats.HighestCritHit.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestCritHit.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestCritHit.EntInfo);
                TempReport.Append("Highest critical hit: " + TempName + " (" + UIUtils.GetDamageString(gTrivialStats.HighestCritHit.Value) + ")<br>");
            }
            if (gTrivialStats.HighestNormalHit.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestNormalHit.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestNormalHit.EntInfo);
                TempReport.Append("Highest normal hit: " + TempName + " (" + UIUtils.GetDamageString(gTrivialStats.HighestNormalHit.Value) + ")<br>");
            }
            if (gTrivialStats.HighestDmgTaken.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestDmgTaken.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestDmgTaken.EntInfo);
                // The hit-taken line also names the attacker, taken from AttackerEntInfo.
                TempReport.Append("Highest hit taken: " + TempName + " (" + UIUtils.GetDamageString(gTrivialStats.HighestDmgTaken.Value) + ") from " + GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestDmgTaken.AttackerEntInfo) + "<br>");
            }
            if (gTrivialStats.HighestBurstDamageDone.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestBurstDamageDone.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestBurstDamageDone.EntInfo);
                TempReport.Append("Highest burst damage done: " + TempName + " - " + UIUtils.GetDamageString(gTrivialStats.HighestBurstDamageDone.Value) + "<br>");
            }
            if (gTrivialStats.HighestBurstHealingDone.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestBurstHealingDone.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestBurstHealingDone.EntInfo);
                TempReport.Append("Highest burst healing done: " + TempName + " - " + UIUtils.GetDamageString(gTrivialStats.HighestBurstHealingDone.Value) + "<br>");
            }
            // Milestones use RecordTime to tell whether they were reached: DateTime.MinValue means
            // no entity got there, and the line is left out.
            if (gTrivialStats.OneMillionDmgTime.RecordTime != DateTime.MinValue && gTrivialStats.OneMillionDmgTime.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.OneMillionDmgTime.EntInfo);
                TempReport.Append("First to make 1 million damage: " + TempName + " - " + UIUtils.GetShortDateTime(gTrivialStats.OneMillionDmgTime.RecordTime) + "<br>");
            }
            if (gTrivialStats.TwoMillionDmgTime.RecordTime != DateTime.MinValue && gTrivialStats.TwoMillionDmgTime.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.TwoMillionDmgTime.EntInfo);
                TempReport.Append("First to make 2 million damage: " + TempName + " - " + UIUtils.GetShortDateTime(gTrivialStats.TwoMillionDmgTime.RecordTime) + "<br>");
            }
            if (gTrivialStats.OneMillionHealTime.RecordTime != DateTime.MinValue && gTrivialStats.OneMillionHealTime.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.OneMillionHealTime.EntInfo);
                TempReport.Append("First to make 1 million heal: " + TempName + " - " + UIUtils.GetShortDateTime(gTrivialStats.OneMillionHealTime.RecordTime) + "<br>");
            }
            if (gTrivialStats.TwoMillionHealTime.RecordTime != DateTime.MinValue && gTrivialStats.TwoMillionHealTime.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.TwoMillionHealTime.EntInfo);
                TempReport.Append("First to make 2 million heal: " + TempName + " - " + UIUtils.GetShortDateTime(gTrivialStats.TwoMillionHealTime.RecordTime) + "<br>");
            }
            // The combat-time records print a time span through UtilFunctions.GetTimeSpanString
            // rather than a damage figure.
            if (gTrivialStats.MostInCombat.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.MostInCombat.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.MostInCombat.EntInfo);
                TempReport.Append("Most time in combat: " + TempName + " - " + UtilFunctions.GetTimeSpanString(gTrivialStats.MostInCombat.RecordTime) + "<br>");
            }
            if (gTrivialStats.LeastInCombat.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.LeastInCombat.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.LeastInCombat.EntInfo);
                TempReport.Append("Least time in combat: " + TempName + " - " + UtilFunctions.GetTimeSpanString(gTrivialStats.LeastInCombat.RecordTime) + "<br>");
            }
            
            if (gTrivialStats.HighestSelfDamge.EntInfo.EntType != default(GuildStats_Shared_All.eEntityType) && gTrivialStats.HighestSelfDamge.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
            {
                TempName = GameLogParser.EntityLists.GetEntityName(gTrivialStats.HighestSelfDamge.EntInfo);
                TempReport.Append("Biggest Masochism: " + TempName + " - " + UIUtils.GetDamageString(gTrivialStats.HighestSelfDamge.Value) + "<br>");
            }

            

            TempReport.Append(GetFooterMsg());

            // The label rules are the same as in the GetReportString helpers: short when ShortName
            // is set, then "Total" for -1, then the encounter name.
            if (ShortName)
            {
                TempReport.Append("\">Trivial Stats</a>");
            }
            else if (gCurrentEncounter == -1)
            {
                TempReport.Append("\">Trivial Stats - Total</a>");
            }
            else
            {
                string EncounterName;
                EncounterName = GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter).Name;
                TempReport.Append("\">Trivial Stats - " + EncounterName + "</a>");
            }
            // Report is replaced rather than appended to, so callers pass an empty string and join
            // the result themselves.
            Report = TempReport.ToString();
        }
        /// <summary>
        /// Removes every run of characters outside a-z, A-Z and 0-9, including dots and
        /// underscores: "EncounterDeathReports.txt" becomes "EncounterDeathReportstxt".
        /// </summary>
        private string MakeCleanScriptName(string RawText)
        {
            string Temp;
            Temp = Regex.Replace(RawText, @"[^a-zA-Z0-9]+", "");
            return Temp;
        }
        private void WriteScriptFile(string FileName, string ScriptText)
        {
            try
            {
                // File.WriteAllText overwrites any earlier file of the same name; Encoding.ASCII
                // turns each non-ASCII character, such as an accented letter in an entity name,
                // into '?'.
                File.WriteAllText(FileName, ScriptText, Encoding.ASCII);
            }
            catch
            {
                string Temp;
                Temp = "Error writing the script file";
                string Temp2;
                Temp2 = "There was a error writing the script file, the reason was GuildStats.NET unable to write the file. Would you like to open the web browser to see how to fix this?";
                DialogResult Result;
                // The failure is not passed on: after the dialog the caller continues and still
                // hands the command to SetClipboardInfo.
                Result = MessageBox.Show(Temp2, Temp, MessageBoxButtons.YesNo);
                if (Result == DialogResult.Yes)
                {
                    UtilFunctions.StartWebPage("http://www.raidmeter.example/faq.aspx");
                }
                else
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Adds seconds to the culture's short time, padded to two digits: with a short time
        /// pattern of "HH:mm", 14:05:07 gives "14:05" followed by ":07", so "14:05:07"; 14:05:12
        /// gives "14:05:12".
        /// </summary>
        private string GetTimeShort(DateTime TempTime)
        {
            string TimeString;
            TimeString = TempTime.ToShortTimeString();
            if (TempTime.Second >= 10)
            {
                TimeString = TimeString + ":" + TempTime.Second;
            }
            else
            {
                TimeString = TimeString + ":" + "0" + TempTime.Second;
            }
            return TimeString;
        }
        /// <summary>
        /// Returns the ranked lines for one stat from gLogs, numbering each entity and showing its
        /// share of the total; death rankings go to GenerateDeathList.
        /// </summary>
        private string GenerateReport(eStatsSortMethod ReportType)
        {
            if (ReportType == eStatsSortMethod.Deaths)
            {
                return GenerateDeathList();
            }

            StatsGenTopX StatData;
            StatData = new StatsGenTopX();
            StatData.GameStatsSettings = gGameStatsSettings;
            StatData.StatsType = ReportType;
            StatData.PartyList = GameLogParser.EntityLists.gRaidList.ToArray();
            StatData.ParseLogs(gLogs);

            string DPSHPSString;
            // Only DamageDone gets " DPS: "; every other type gets " HPS: ", though only
            // HealingDone among them ever prints the rate.
            switch (ReportType)
            {
                case eStatsSortMethod.DamageDone:
                    DPSHPSString = " DPS: ";
                    break;
                default:
                    DPSHPSString = " HPS: ";
                    break;
            }
            // Counter runs apart from i so the numbering has no gaps: if the second entry has type
            // None, the third entry is printed as "2)".
            uint Counter = 1;
            StringBuilder TempReport = new StringBuilder();
            for (int i = 0; i < StatData.List.Count; i++)
            {
                stTopXStats TempStat = StatData.List[i];
                if (TempStat.EntInfo.EntType != GuildStats_Shared_All.eEntityType.None)
                {
                    string EntName = GameLogParser.EntityLists.GetEntityName(TempStat.EntInfo);
                    double ValPercent;
                    // Share of the total in percent: a value of 250 against a TotalValue of 1000
                    // gives 25.
                    ValPercent = (TempStat.Value / (double)StatData.TotalValue) * 100;
                    // The rate column needs gTrivialStats, a Human entity and a damage-done or
                    // healing-done ranking; every other entry takes the plain line below.
                    if (this.gTrivialStats != null && TempStat.EntInfo.EntType == GuildStats_Shared_All.eEntityType.Human &&
                        (ReportType == eStatsSortMethod.DamageDone || ReportType == eStatsSortMethod.HealingDone))
                    {
                        int CurrIndex;
                        CurrIndex = GameLogParser.EntityLists.gRaidList.GetItemIndex(TempStat.EntInfo);
                        // An entity missing from the raid list is skipped entirely by continue, so
                        // it gets no line and Counter is not advanced.
                        if (CurrIndex == -1) continue;
                        double CalcedDPS;
                        // The value divided by combat seconds at the raid-list index. For example,
                        // 90000 over 60 seconds gives 1500. Zero seconds gives a rate of zero.
                        CalcedDPS = gTrivialStats.TimeInCombat[CurrIndex].TotalSeconds != 0 ? ((double)TempStat.Value / gTrivialStats.TimeInCombat[CurrIndex].TotalSeconds) : 0;
                        TempReport.Append(Counter + ") " + EntName + " - " + UIUtils.GetDamageString(TempStat.Value) + DPSHPSString + UIUtils.GetDamageString(CalcedDPS) + " (" + UIUtils.GetDoubleString(ValPercent) + "%)<br>");
                    }
                    else
                    {
                        TempReport.Append(Counter + ") " + EntName + " - " + UIUtils.GetDamageString(TempStat.Value) + " (" + UIUtils.GetDoubleString(ValPercent) + "%)<br>");
                    }
                    Counter++;
                }
            }
            return TempReport.ToString();
        }

        /// <summary>
        /// Lists every ranked death entry with its last death time and death count, or a single
        /// no-deaths line when nobody died.
        /// </summary>
        private string GenerateDeathList()
        {
            StatsGenTopX DeathStat;
            DeathStat = new StatsGenTopX();
            DeathStat.StatsType = eStatsSortMethod.Deaths;
            DeathStat.GameStatsSettings = gGameStatsSettings;
            DeathStat.PartyList = GameLogParser.EntityLists.gRaidList.ToArray();
            DeathStat.ParseLogs(gLogs);

            uint Counter = 1;
            StringBuilder TempReport;
            TempReport = new StringBuilder();
            // Unlike the ranked lists, no entries are filtered out here, so an entry of type None
            // is printed as well.
            for (int i = 0; i < DeathStat.List.Count; i++)
            {
                stTopXStats TempStat = DeathStat.List[i];
                string EntName;
                EntName = GameLogParser.EntityLists.GetEntityName(TempStat.EntInfo);
                TempReport.Append(Counter + ") " + EntName + " - last death: " + UIUtils.GetShortDateTime(TempStat.LastTimeInCombat) + " (" + TempStat.Value + ")<br>");
                Counter++;
            }
            if (DeathStat.List.Count == 0)
            {
                TempReport.Append("Nobody died, congrats<br>");
            }
            return TempReport.ToString();
        }
        /// <summary>
        /// Appends one entity's death timeline from gLogs to Report as a link section: time range,
        /// total damage and healing taken, then one colored line per shown log entry.
        /// </summary>
        private void GenerateEntDeathReport(GuildStats_Shared_All.stEntityInfo EntInfo, ref string Report)
        {
            string EntName;
            EntName = GameLogParser.EntityLists.GetEntityName(EntInfo);

            StatsGenDeathReport DeathStat;
            DeathStat = new StatsGenDeathReport();
            DeathStat.Parse(EntInfo, gLogs);
            
            // With no entries the reason is shown and Report is left unchanged, so callers go on
            // to write whatever they had built.
            if (DeathStat.LogList.Count == 0)
            {
                string Report1;
                string Report2;
                Report1 = "Failed to generate death report for " + EntName;
                Report2 = "There was no long entry of the player dying in memory, so generating a report for his death failed";
                MessageBox.Show(Report2, Report1);
                return;
            }
            int i;
            StringBuilder TempReport;
            TempReport = new StringBuilder();

            Report = Report + "<a href=\"text://<font face='LARGE_BOLD'>Death report for " + EntName + "</font><br><br><font face='HYBORIANLARGE'></font>";
            
            // Index 0 is treated as the end and the last index as the start, so the loop below
            // prints the timeline from the latest entry back to the earliest.
            TempReport.Append("Report Started: " + GetTimeShort(DeathStat.LogList[DeathStat.LogList.Count - 1].LogTime));
            TempReport.Append("<br>Report end: " + GetTimeShort(DeathStat.LogList[0].LogTime));
            TempReport.Append("<br>Total damage taken: " + UIUtils.GetDamageString(DeathStat.TotalDmgTaken));
            TempReport.Append("<br>Total healing taken: " + UIUtils.GetDamageString(DeathStat.TotalHealingTaken));

            TempReport.Append("<br><br><font face='LARGE_BOLD'> " + EntName + " Died</font><br>");
            Color OldColor;
            // Pink is never requested, so the first shown entry always emits a font tag through
            // GetColorString.
            OldColor = Color.Pink;
            string TempEntName;
            string TimeString;

            for (i = 0; i < DeathStat.LogList.Count; i++)
            {
                GuildStats_Shared_All.eActionType Action = DeathStat.LogList[i].ActionType;

                switch (Action)
                {
                    // Missed, XP or skill point, stolen spell and buff entries, and any type
                    // without a case, add no line and leave the current color unchanged.
                    case GuildStats_Shared_All.eActionType.Missed:
                        //No point showing missed atacks
                        break;
                    case GuildStats_Shared_All.eActionType.XPOrSkillPoints:
                        break;
                    case GuildStats_Shared_All.eActionType.SpellStolen:
                        break;
                    case GuildStats_Shared_All.eActionType.Buff:
                        break;
                    // Heals are green and name the healer, the spell and the amount.
                    case GuildStats_Shared_All.eActionType.Heal:
                        {
                            TempEntName = GameLogParser.EntityLists.GetEntityName(DeathStat.LogList[i].Attacker);
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            string SpellName;
                            SpellName = GameLogParser.EntityLists.gAbilityList.GetAbilityName(DeathStat.LogList[i].AbilityNameIndex);
                            TempReport.Append(GetColorString(Color.Green, ref OldColor) + TimeString + " " + TempEntName + " healed with " + SpellName + " for " + UIUtils.GetDamageString(DeathStat.LogList[i].ActionValue) + "<br>");
                        }
                        break;
                    // Debuffs are shown in red as plain attacks with their value and no ability
                    // name.
                    case GuildStats_Shared_All.eActionType.Debuff:
                        {
                            TempEntName = GameLogParser.EntityLists.GetEntityName(DeathStat.LogList[i].Attacker);
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            TempReport.Append(GetColorString(Color.Red, ref OldColor) + TimeString + " " + TempEntName + " attacked for " + UIUtils.GetDamageString(DeathStat.LogList[i].ActionValue) + "<br>");
                        }
                        break;
                    case GuildStats_Shared_All.eActionType.Damage:
                        {
                            TempEntName = GameLogParser.EntityLists.GetEntityName(DeathStat.LogList[i].Attacker);
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            string AbilityName;
                            AbilityName = GameLogParser.EntityLists.gAbilityList.GetAbilityName(DeathStat.LogList[i].AbilityNameIndex);
                            GuildStats_Shared_All.eDamageType DamageType = GameLogParser.EntityLists.gAbilityList.GetAbilityDamageType(DeathStat.LogList[i].AbilityNameIndex);
                            // The damage type is appended in parentheses only when it is known: an
                            // ability of a known type gets "(" plus the enum name plus ")" after
                            // its name, while Unkown and None add nothing.
                            if (DamageType != GuildStats_Shared_All.eDamageType.Unkown && DamageType != GuildStats_Shared_All.eDamageType.None)
                            {
                                AbilityName += "(" + DamageType.ToString() + ")";
                            }
                            TempReport.Append(GetColorString(Color.Red, ref OldColor) + TimeString + " " + TempEntName + " attacked with " + AbilityName + " for " + UIUtils.GetDamageString(DeathStat.LogList[i].ActionValue) + "<br>");
                        }
                        break;
                    // Mana loss is blue and names no source.
                    case GuildStats_Shared_All.eActionType.LostMana:
                        {
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            TempReport.Append(GetColorString(Color.Blue, ref OldColor) + TimeString + " lost " + UIUtils.GetDamageString(DeathStat.LogList[i].ActionValue) + " mana<br>");
                        }
                        break;
                    // Parries, blocks, dodges and casts are white; the first three name only the
                    // attacker, while casts also name the ability.
                    case GuildStats_Shared_All.eActionType.Parried:
                        {
                            TempEntName = GameLogParser.EntityLists.GetEntityName(DeathStat.LogList[i].Attacker);
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            TempReport.Append(GetColorString(Color.White, ref OldColor) + TimeString + " " + TempEntName + "`s attack was parried<br>");
                        }
                        break;
                    case GuildStats_Shared_All.eActionType.Blocked:
                        {
                            TempEntName = GameLogParser.EntityLists.GetEntityName(DeathStat.LogList[i].Attacker);
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            TempReport.Append(GetColorString(Color.White, ref OldColor) + TimeString + " " + TempEntName + "`s attack was blocked<br>");
                        }
                        break;
                    case GuildStats_Shared_All.eActionType.Dodged:
                        {
                            TempEntName = GameLogParser.EntityLists.GetEntityName(DeathStat.LogList[i].Attacker);
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            TempReport.Append(GetColorString(Color.White, ref OldColor) + TimeString + " " + TempEntName + "`s attack was dodged<br>");
                        }
                        break;
                    case GuildStats_Shared_All.eActionType.Cast:
                        {
                            TempEntName = GameLogParser.EntityLists.GetEntityName(DeathStat.LogList[i].Attacker);
                            string AbilityName;
                            AbilityName = GameLogParser.EntityLists.gAbilityList.GetAbilityName(DeathStat.LogList[i].AbilityNameIndex);
                            TimeString = GetTimeShort(DeathStat.LogList[i].LogTime);
                            TempReport.Append(GetColorString(Color.White, ref OldColor) + TimeString + " " + TempEntName + " cast " + AbilityName + "<br>");
                        }
                        break;
                    default:
                        break;
                }
            }
            // Closes the font opened by the last color change.
            TempReport.Append("</font>");
            Report = Report + TempReport.ToString();
            Report = Report + GetFooterMsg();
            Report = Report + "\">Death report for - " + EntName + "</a>";
        }

        /// <summary>
        /// Returns the markup that switches to ReqColor, or "" when that color is already active,
        /// so a run of same-colored lines carries one tag; OldColor is updated through ref to track
        /// the current color.
        /// </summary>
        private string GetColorString(Color ReqColor, ref Color OldColor)
        {
            if (ReqColor == OldColor)
            {
                return "";
            }
            else
            {
                OldColor = ReqColor;
                // Only white, blue, red and green have markup; any other color returns "" even
                // though OldColor has already been set to it.
                if (ReqColor == Color.White)
                {
                    return "</font><font color=white>";
                }
                else if (ReqColor == Color.Blue)
                {
                    return "</font><font color=blue>";
                }
                else if (ReqColor == Color.Red)
                {
                    return "</font><font color=red>";
                }
                else if (ReqColor == Color.Green)
                {
                    return "</font><font color=green>";
                }
                else
                {
                    return "";
                }
            }
        }
        

        /// <summary>
        /// Builds the footer shared by every section: optional filter notes followed by the version
        /// line.
        /// </summary>
        private string GetFooterMsg()
        {
            string FooterMsg;
            FooterMsg = "<br><br><font face='LARGE_BOLD'></font>Generated by GuildStats.NET " + MainWindow.gAppVersion.ToString() + "- http://www.raidmeter.example";

            string NoteText;
            NoteText = "";
            // Notes come from gGameStatsSettings and are placed before the version line, so
            // readers see which filters shaped the numbers.
            if (gGameStatsSettings.MergePetsWithOwners)
            {
                NoteText = NoteText + "<br>Pet damage merged<br>";
            }
            if (gGameStatsSettings.HideSelfInflicted)
            {
                NoteText = NoteText + "<br>Hiding self inflicted damage & healing<br>";
            }
            NoteText = NoteText + FooterMsg;
            return NoteText;
        }
        /// <summary>
        /// Turns the channel choice into the chat command that starts the report, or "" to post in
        /// the current channel.
        /// </summary>
        private string BuildReportPlace(eReportChannel ReportPlace)
        {
            if (ReportPlace == eReportChannel.GroupOrRaid)
            {
                // GroupOrRaid is decided by raid list size: seven or more members give "/raid ",
                // six or fewer give "/group ".
                if (GameLogParser.EntityLists.gRaidList.Count > 6)
                {
                    ReportPlace = eReportChannel.Raid;
                }
                else
                {
                    ReportPlace = eReportChannel.Group;
                }
            }
            string Report;
            switch (ReportPlace)
            {
                case eReportChannel.Group:
                    Report = "/group ";
                    break;
                case eReportChannel.Raid:
                    Report = "/raid ";
                    break;
                case eReportChannel.Tell:
                    {
                        // With no target name the whisper keeps a literal %1 where the name would
                        // go, followed by two spaces.
                        if (string.IsNullOrEmpty(gTargetPlayerName))
                        {
                            Report = "/whisper %1  ";
                        }
                        else
                        {
                            Report = "/whisper " + gTargetPlayerName + " ";
                        }
                    }
                    break;
                case eReportChannel.Guild:
                    Report = "/guild ";
                    break;
                case eReportChannel.CurrentChannel:
                default:
                    Report = "";
                    break;
            }
            return Report;
        }

        /// <summary>
        /// Shows why reports are blocked when the scripts folder could not be set up; returns false
        /// so the caller stops before building anything.
        /// </summary>
        private bool DoAoCBasicChecks()
        {
            if (!gHasProperAoCFolder)
            {
                SetClipboardInfo("The AoC folder is not correct, and ingame reports cannot be generated");
                string Temp;
                Temp = "No AoC folder";
                string Temp2;
                Temp2 = "The AoC folder is not correct, and ingame reports cannot be generated";
                MessageBox.Show(Temp2, Temp);
                return false;
            }
            return true;
        }
    }
}
