/*
 * Builds a one-line in-game chat report of the top entities for a chosen statistic and places it
 * on the clipboard. The public GenerateReport first turns the target channel into a chat command
 * prefix, adding the encounter name when one encounter is selected. The private overload parses
 * either the whole log or one encounter's entries into a StatsGenTopX ranking and StatsTrivial
 * combat times. It then formats up to five entries with their share of the total and a per-second
 * rate. CurrentEncounter -1 means the whole log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameLogParser;
using GuildStats_Shared_All;
using VeldeDor.IngameReports;

namespace VeldeDor.IngameReports
{
    class RiftGenerateIngameReport : IngameReportUtils
    {
        /// <summary>
        /// Limits the entries considered, not the entries printed: skipped entries still use a
        /// slot, so fewer than five may appear.
        /// </summary>
        const int MaximumPeopleInReports = 5;

        String gTargetPlayerName;
        Int32 gCurrentEncounter;
        stStatsSettings gGameStatsSettings;

        /// <summary>
        /// Reused across reports; it supplies each raid member's time in combat for the per-second
        /// rate.
        /// </summary>
        GameLogParser.Stats.StatsTrivial gTrivialStats;
        public RiftGenerateIngameReport()
        {
            // Starts on the whole log until an encounter is chosen.
            gCurrentEncounter = -1;
            gTrivialStats = new GameLogParser.Stats.StatsTrivial();
        }

        #region Properties
        public string TargetPlayerName
        {
            get { return gTargetPlayerName; }
            set { gTargetPlayerName = value; }
        }

        public Int32 CurrentEncounter
        {
            get { return gCurrentEncounter; }
            set 
            {
                gCurrentEncounter = value;
                // The LastItem value is replaced by the real index of the last encounter at
                // assignment time, so encounters added later do not change the selection.
                if (gCurrentEncounter == ((Int32)GameLogParser.EntityLists.eEncounterListIndexes.LastItem))
                { gCurrentEncounter = GameLogParser.EntityLists.gEncounterList.GetLastEncounterIndex(); }
            }
        }
        #endregion

        public Boolean GenerateReport( stStatsSettings GameStatsSettings, eReportChannel ReportPlace, GameLogParser.Stats.eStatsSortMethod ReportType)
        {
            // The placeholder goes on the clipboard first, so when the basic checks fail the
            // clipboard holds it instead of older text.
            SetClipboardInfo("GuildStats.NET - Not done yet");
            if (DoBasicChecks() == false)
                return false;

            // Stored in a field because the private overload passes these settings to both
            // parsers.
            gGameStatsSettings = GameStatsSettings;
            
            string TitleInfo= "";

            if (ReportPlace == eReportChannel.GroupOrRaid)
            {
                // GroupOrRaid is resolved by raid list size: 7 entries use "/raid ", 6 or fewer
                // use "/party ".
                if (GameLogParser.EntityLists.gRaidList.Count > 6)
                {
                    ReportPlace = eReportChannel.Raid;
                }
                else
                {
                    ReportPlace = eReportChannel.Group;
                }
            }

            switch (ReportPlace)
            {
                case eReportChannel.Group:
                    TitleInfo = "/party ";
                    break;
                case eReportChannel.Raid:
                    TitleInfo = "/raid ";
                    break;
                case eReportChannel.Tell:
                    // Uses TargetPlayerName, so it should be set before a Tell report; a null name
                    // yields "/tell  " with nothing between the spaces.
                    TitleInfo = "/tell " + gTargetPlayerName + " ";
                    break;
                case eReportChannel.IngameToFacebook:
                    TitleInfo = "/fb ";
                    break;
                case eReportChannel.Guild:
                    TitleInfo = "/guild ";
                    break;
                // The current channel and any unlisted channel get no prefix, so the pasted text
                // goes to whichever chat channel is active.
                case eReportChannel.CurrentChannel:
                default:
                    TitleInfo = "";
                    break;
            }

            string ClipData;
            if (gCurrentEncounter != -1)
            {
                // For a single encounter the encounter name follows the channel command.
                ClipData = TitleInfo + GameLogParser.EntityLists.gEncounterList.GetItem(gCurrentEncounter).Name + " - " + GenerateReport(ReportType) + GetFooterMsg();
            }
            else
            {
                ClipData = TitleInfo + GenerateReport(ReportType) + GetFooterMsg();
            }
            
            // The return value is SetClipboardInfo's result, so a report that was built but could
            // not be copied still reports failure.
            return SetClipboardInfo(ClipData);
        }

        #region Gernerate
        /// <summary>
        /// Both parsers must see the same entries, because the raid list index found below selects
        /// this member's combat time from gTrivialStats.
        /// </summary>
        String GenerateReport(GameLogParser.Stats.eStatsSortMethod ReportType)
        {
            GameLogParser.Stats.StatsGenTopX GSR = new GameLogParser.Stats.StatsGenTopX();
            GSR.GameStatsSettings = gGameStatsSettings;
            GSR.StatsType = ReportType;
            // The ranking uses a snapshot of the raid list taken at report time.
            GSR.PartyList = GameLogParser.EntityLists.gRaidList.ToArray();

            List<stLogItem> TempList;

            if (gCurrentEncounter == -1)
            {
                GSR.ParseLogs(MainWindow.gLogStorage.Logs);
                gTrivialStats.Parse(MainWindow.gLogStorage.Logs, gGameStatsSettings);
            }
            else
            {
                // The encounter's entries are parsed by both parsers, and the temporary list is
                // emptied and trimmed once both have finished with it.
                TempList = MainWindow.gLogStorage.GetList(gCurrentEncounter);
                GSR.ParseLogs(TempList);
                gTrivialStats.Parse(TempList, gGameStatsSettings);
                TempList.Clear(); TempList.TrimExcess();
            }

            String SecondValue = "";
            StringBuilder sb = new StringBuilder();
            // Deaths and unlisted types add no heading and leave SecondValue empty, so their rate
            // is printed without a label.
            switch (ReportType)
            {
                case GameLogParser.Stats.eStatsSortMethod.DamageDone:
                    SecondValue = "DPS:";
                    sb.Append("Dmg done: ");
                    break;
                case GameLogParser.Stats.eStatsSortMethod.DamageTaken:
                    sb.Append("Dmg taken: ");
                    SecondValue = "DPS:";
                    break;
                case GameLogParser.Stats.eStatsSortMethod.HealingTaken:
                    sb.Append("Heal taken: ");
                    SecondValue = "HPS:";
                    break;
                case GameLogParser.Stats.eStatsSortMethod.HealingDone:
                    sb.Append("Heal done: ");
                    SecondValue = "HPS:";
                    break;
                case GameLogParser.Stats.eStatsSortMethod.Deaths:
                    break;
                default:
                    break;
            }

            int Counter = 1;
            int NumberOfItemsToList = MaximumPeopleInReports;

            // Clamps the loop to the ranking size, so a ranking with 3 entries lists at most 3.
            if (NumberOfItemsToList > GSR.List.Count)
                NumberOfItemsToList = GSR.List.Count;

            for (int i = 0; i < NumberOfItemsToList; i++)
            {
                GameLogParser.Stats.stTopXStats CI = GSR.List[i];
                // Entries with no entity type are skipped but still use one of the five slots.
                if (CI.EntInfo.EntType == eEntityType.None)
                    continue;

                string EntityName = GameLogParser.EntityLists.GetEntityName(CI.EntInfo);

                // Share of GSR.TotalValue: 30000 of 120000 gives 25.
                double ClassPerc = ((double)CI.Value / (double)GSR.TotalValue * 100);

                // Only show member that did participate in this battle...
                Int32 Index = GameLogParser.EntityLists.gRaidList.GetItemIndex(CI.EntInfo);
                // The raid list index also selects the TimeInCombat entry below, so an entity
                // without one has no combat time to divide by.
                if(Index == -1)
                    continue;

                // The rate uses this member's own combat time, looked up by raid list index. For
                // example, 30000 over 120 s gives 250, printed as "1) Name (25%-DPS:250) ". A zero
                // duration gives a rate of zero.
                double DPS = gTrivialStats.TimeInCombat[Index].TotalSeconds != 0 ? (CI.Value / gTrivialStats.TimeInCombat[Index].TotalSeconds) : 0;
                // Both values are truncated rather than rounded: 250.9 prints as 250 and 25.7 % as
                // 25.
                int IDPS = (int)DPS;
                int IClassPerc = (int)ClassPerc;
                sb.Append(Counter + ") " + EntityName + " (" + IClassPerc + "%-" + SecondValue + IDPS + ") ");

                // Only printed entries advance the counter, so numbering stays consecutive when
                // entries are skipped.
                Counter++;
            }

            return sb.ToString();
        }
        /// <summary>
        /// Returns the fixed footer text that the public GenerateReport appends after the stats.
        /// </summary>
        string GetFooterMsg()
        {
            string text = "";
            return text + " (www.raidreport.example)";
        }
        #endregion
    }
}
