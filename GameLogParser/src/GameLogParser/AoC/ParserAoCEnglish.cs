/*
 * Turns English game combat log text into stLogItem records. ParseLog opens a file for shared
 * reading and passes each line of at least five characters to ParseLine. Items that LogStorage
 * accepts are stored, a progress percentage is raised and failed lines are counted. ParseLine
 * stamps the time, applies the optional time filter and skip rules, strips flag suffixes, then
 * routes the line by its opening words to one of four branch parsers that fill attacker, victim,
 * ability index, action type, damage type and value. Most unparsable lines are reported by
 * throwing, which ParseLog turns into a failed-line record. LogStorage and LogFileDate must be set
 * before ParseLog, since the current player and the date prefix come from them.
 */
using System;
using System.IO;
using GuildStats_Shared_All;
using GameLogParser.Parser;
using System.Globalization;
using GameLogParser.LogUtilities;
using GameLogParser.Lists;

namespace GameLogParser.AoC
{
    /// <summary>
    /// All parse state (date prefix, latest time, filter bounds, statistics and the cached current
    /// player) lives in instance fields that every call reads and writes, so one instance works
    /// through one file at a time.
    /// </summary>
    public class ParserAoCEnglish : iBaseParser
    {
        public bool MultiFileParse
        {
            set { gMultiFileParse = value; }
            get { return gMultiFileParse; }
        }

        public bool MultiThreadedParsing
        {
            // Reports a constant true, whatever the instance state.
            get { return true; }
        }

        /// <summary>
        /// Date text put in front of each bracketed time before parsing. ParseLog refuses to run
        /// when it is null or empty, and GetLogTimeFromString moves it on by one day when times
        /// wrap past midnight.
        /// </summary>
        public String LogFileDate
        {
            set { gFileDate = value; }
            get { return gFileDate; }
        }

        public LogStorage LogStorage
        {
            // Setting the storage also copies its CurrentPlayer into gCurrentPlayerInfo, which the
            // parsers assign as attacker or victim for first-person lines. Set it before ParseLog,
            // which also calls IsValidLogEntry, AddLogItem and BadLogStorage on it.
            set
            {
                gLogStorage = value;
                gCurrentPlayerInfo = gLogStorage.CurrentPlayer;
            }
            get { return gLogStorage; }
        }

        public eLanguageList ParserLanguage
        {
            get { return eLanguageList.English; }
        }

        public String ErrorMsg
        {
            get { return gErrorMsg; }
        }

        /// <summary>
        /// Returns the player captured when LogStorage was last set, not a value read live from the
        /// storage.
        /// </summary>
        public stEntityInfo CurrentPlayer
        {
            get { return gCurrentPlayerInfo; }
        }

        /// <summary>
        /// Receives a whole percent of file bytes consumed. ParseLog calls it only when that
        /// percent changes, and only when a handler is attached.
        /// </summary>
        public ProgressFileParse cbProgressFileParse
        {
            get { return eLogParse; }
            set { eLogParse = value; }
        }

        public stLogReadingStats LogReadingStats
        {
            get { return gLogReadingStats; }
            set { gLogReadingStats = value; }
        }



#region MemberData

        /// <summary>
        /// Phrase lists for the GetIndexOf helpers below. Each helper reports the earliest position
        /// where any entry of its list occurs, so list order only matters when two entries start at
        /// the same index.
        /// </summary>
        String[] gTextAfterName = new String[] { "'", "affects", "pierces", "slashes", "crush", "afflicts", "casts", "slash", "afflict", "affect" };
        /// <summary>
        /// Entries have a space on both sides, so only whole words match.
        /// GetIndexOfAfterAttackerName2 adds one to the match to skip the leading space and land on
        /// the verb itself.
        /// </summary>
        String[] gTextAfterAttackerName2 = new String[] { " afflicts ", " affects ", " pierces ", " crushes ", " slashes ", " absorbed ", " hits ", " casts ", " lost ", " hit ", " heals ", " gained ", " mitigated " };
        String[] gTextAfterAttackerName = new String[] { "for", "with", "afflict" };
        /// <summary>
        /// Entries without padding also match inside longer words, for example "hit" inside "hits".
        /// Both start at the same position, so the reported index is the same either way.
        /// </summary>
        String[] gTextAfterActionName = new String[] { "heals", "offhand", "pierces", "hits", "hit", "slashes", "crushes", "crits", "healed", "lost", "with", "affects", "absorbed", "hits ", "casts ", "misses.", "dodged", "mitigated" };

        /// <summary>
        /// Used by GetIndexOfTextAfterVictimName in the first-person melee branch. "for " includes
        /// its trailing space while "with" does not.
        /// </summary>
        String[] gTextAfterVictimName = new String[] { "for ", "with"};

        /// <summary>
        /// Used only in ParseLine to decide whether the first apostrophe on a line comes before the
        /// action verb and so belongs to the attacker's name.
        /// </summary>
        String[] gTextAfterVictimNameOnlyParseLogLine = new String[] { " casts ", " affects ", "slashes", "crushes", "pierces", " afflicts", " heals", " hits " };

        /// <summary>
        /// Inclusive bounds for the optional time filter. They are read only while
        /// gFilterLogsBasedOnTime is true.
        /// </summary>
        DateTime gFilterStartTime;
        DateTime gFilterEndTime;
        /// <summary>
        /// Holds the latest time seen in the current file. ParseLog resets it to MinValue, and
        /// GetLogTimeFromString raises it whenever it parses a later time.
        /// </summary>
        DateTime gFirstLogLineTime;

        private LogStorage gLogStorage;
        /// <summary>
        /// Static, so every instance shares it and each constructor replaces it. Every timestamp is
        /// parsed with this nb-NO culture, so the date prefix and bracketed times must follow its
        /// formats.
        /// </summary>
        internal static CultureInfo gCultureInfoNO = null;

        stLogReadingStats gLogReadingStats;
        private event ProgressFileParse eLogParse;

        private bool gFilterLogsBasedOnTime = false;
        /// <summary>
        /// Date prefix for timestamps. The midnight rollover in GetLogTimeFromString can rewrite it
        /// in the middle of a file, and it is also exposed through LogFileDate.
        /// </summary>
        private volatile String gFileDate;
        private String gErrorMsg;

        private stEntityInfo gCurrentPlayerInfo;

        /// <summary>
        /// Ability indexes resolved once in the constructor from fixed names. Parsers assign them
        /// as defaults when a line names no ability. gShieldOfTheRisenIndex also acts as a marker
        /// that makes ParseLine drop the item.
        /// </summary>
        int gShieldOfTheRisenIndex;
        int gWhiteHandDamageAbilityIndex;
        int gUnkownHealAbilityIndex;
        int gOffhandDmgAbilityIndex;
        int gFallDamageDmgAbilityIndex;
        int gHealthTapAbilityIndex;
        int gManaTapAbilityIndex;
        int gStaminaTapAbilityIndex;
        int gUnkownHealthTapAbilityIndex;
        int gUnkownManaGainAbilityIndex;
        int gUnkownStaminaGainAbilityIndex;
        int gUnkownManaLossAbilityIndex;
        int gUnkownStaminaLossAbilityIndex;

        bool gMultiFileParse;
        #endregion

        /// <summary>
        /// Creates empty statistics, sets the shared culture and resolves the fixed ability names.
        /// LogStorage, LogFileDate and, if wanted, the time filter still have to be set before
        /// parsing.
        /// </summary>
        public ParserAoCEnglish()
        {
            gLogReadingStats = new stLogReadingStats();
            gCultureInfoNO = new CultureInfo("nb-NO", true);

            // DataForString is reused for every lookup because GetAbilityIndex takes the name by
            // reference.
            String DataForString = "Shield of the Risen";
            gShieldOfTheRisenIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "White damage";
            gWhiteHandDamageAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Unkown heal";
            gUnkownHealAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Offhand damage";
            gOffhandDmgAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Fall damage";
            gFallDamageDmgAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Health Tap";
            gHealthTapAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Mana Tap";
            gManaTapAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Staimina Tap";
            gStaminaTapAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Unkown mana loss";
            gUnkownManaLossAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Unkown staimina";
            gUnkownStaminaLossAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);

            DataForString = "Unkown Health Gain";
            gUnkownHealthTapAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Unkown Mana Gain";
            gUnkownManaGainAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);
            DataForString = "Unkown Staimina Gain";
            gUnkownStaminaGainAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref DataForString, true);

            // MinValue here only marks the bounds as unset. Filtering stays off until
            // SetLogFilterInformation turns it on.
            gFilterStartTime = DateTime.MinValue;
            gFilterEndTime = DateTime.MinValue;
        }

        /// <summary>
        /// Turns filtering on with both bounds inclusive: ParseLine rejects a line only when its
        /// time is strictly before StarTime or strictly after EndTime. Nothing in this class turns
        /// filtering off again, and Clear leaves it on.
        /// </summary>
        public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
        {
            gFilterStartTime = StarTime;
            gFilterEndTime = EndTime;
            gFilterLogsBasedOnTime = true;
        }

        /// <summary>
        /// Parses a single line without touching storage or progress. Unlike in ParseLog, parser
        /// exceptions reach the caller here, and LinesRead still grows by one per call.
        /// </summary>
        public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {
            bool ParseResult = ParseLine(Line, ref TempLogItem);
            return ParseResult;
        }

        /// <summary>
        /// Reads the whole file line by line. It returns false only when the file cannot be opened
        /// or no date prefix is set; a read stopped early by too many failures still returns true.
        /// </summary>
        public bool ParseLog(String FileName)
        {
            FileStream LogFile;
            StreamReader ReaderOfLog;

            try
            {
                // ReadWrite sharing lets the file be opened while another process still has it
                // open for writing. Any failure to open ends the call with an error message
                // instead of an exception.
                LogFile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                ReaderOfLog = new StreamReader(LogFile, System.Text.Encoding.UTF8);
            }
            catch
            {
                gErrorMsg = "Failed to get a open the file " + FileName;
                return false;
            }

            // Reset for each file so the rollover check in GetLogTimeFromString never compares
            // against times from a previous file.
            gFirstLogLineTime = DateTime.MinValue;
            // Checked before reading because every timestamp is built from this date. The reader
            // is closed so the file handle is released.
            if (gFileDate == null || gFileDate.Length == 0)
            {
                gErrorMsg = "Failed to get log file date from file " + FileName;
                ReaderOfLog.Close();
                return false;
            }

            // Only the per-file line count is reset. LinesFailed keeps growing across files until
            // Clear replaces the statistics.
            gLogReadingStats.LinesRead = 0;
            // Captured once, so every progress percentage is measured against the starting size
            // even if the file grows during the read.
            long LogBaseStreamLenght = ReaderOfLog.BaseStream.Length;
            int CurrentProgressValue = 0;
            Boolean gCurrentFirstLine = true;
            int Input = (int)gLogReadingStats.TotalSize / 1000000;
            string LineFromFile;
            while ((LineFromFile = ReaderOfLog.ReadLine()) != null)
            {
                // Lines shorter than five characters are skipped before ParseLine, so they count
                // neither as read nor as failed.
                if (string.IsNullOrEmpty(LineFromFile)
                    || LineFromFile.Length < 5)
                    continue;

                stLogItem TempLogItem;
                TempLogItem = new stLogItem();
                Boolean ParseResult;

                // Parsers signal an unrecognised line by throwing. The exception message and
                // source are stored with the raw line, and the item is discarded.
                try
                {
                    ParseResult = ParseLine(LineFromFile, ref TempLogItem);
                }
                catch (Exception e)
                {
                    ParseResult = false;
                    gLogReadingStats.LinesFailed++;
                    gLogStorage.BadLogStorage.AddFailedLine(LineFromFile + " - " + e.Message + "Source: " + e.Source);
                }
                if (ParseResult)
                {
                    // A true result also covers RemoveLogItem items. Whether an item is kept is
                    // left to LogStorage.IsValidLogEntry, which also receives the raw line.
                    if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref LineFromFile))
                    {
                        gLogStorage.AddLogItem(TempLogItem);
                    }
                }

                if (eLogParse != null)
                {
                    // Percentage of bytes consumed: at position 5,000,000 of 20,000,000 it is 25.
                    // A buffered reader's stream position runs ahead of the current line, so the
                    // value moves in buffer-sized steps.
                    double TempValue = (double)ReaderOfLog.BaseStream.Position;
                    double CurrentFileSize = (TempValue / LogBaseStreamLenght * 100);
                    int CurrentFileSize2 = (int)CurrentFileSize;
                    if (CurrentProgressValue != CurrentFileSize2)
                    {
                        eLogParse((int)(CurrentFileSize2));
                        CurrentProgressValue = CurrentFileSize2;
                    }
                }

                // Checked only after 500 failures, so short files never stop early. Example: 600
                // failed against 0 earlier lines plus 650 read here gives about 92.3 percent,
                // which ends the loop.
                if (gLogReadingStats.LinesFailed > 500)
                {
                    // LinesReadTotal is maintained outside this class, so the lines read so far
                    // in this file are added to it.
                    double Value = gLogReadingStats.LinesFailed / ((double)gLogReadingStats.LinesReadTotal + (double)gLogReadingStats.LinesRead) * 100;
                    if (Value > 90)
                    {
                        //sanity check. if it's so many failed to read it's better to stop
                        break;
                    }
                }

                //setting the first log line time logged, used to figure out if the log was written in the next day.
                if (gCurrentFirstLine)
                {
                    // Set once per file, from the first line that got this far. If that line threw
                    // before its time was read, LogTime still holds the default value.
                    gCurrentFirstLine = false;
                    gFirstLogLineTime = TempLogItem.LogTime;
                }
            }

            // Both objects are closed and a full collection is forced after each file. The error
            // message is cleared even when the loop ended early because of the failure ratio.
            LogFile.Close();
            ReaderOfLog.Close();
            GC.Collect();
            gErrorMsg = "";
            return true;
        }


        public void Clear()
        {
            Clear(true);
        }
        /// <summary>
        /// Resets the error text, the shared encounter list and all statistics. The date prefix,
        /// latest time, time filter and storage are kept.
        /// </summary>
        public void Clear(Boolean DisconnectLogSync)
        {
            gErrorMsg = "";
            EntityLists.gEncounterList.Clear();
            gLogReadingStats = new stLogReadingStats();
        }


        /// <summary>
        /// Joins the date prefix and the bracketed time text and parses them with the nb-NO
        /// culture. A malformed time throws a FormatException, which ParseLog records as a failed
        /// line.
        /// </summary>
        private DateTime GetLogTimeFromString(String TempString)
        {
            String TempDateString = gFileDate + " " + TempString;
            DateTime RetValue = DateTime.Parse(TempDateString, gCultureInfoNO);

            // No rollover check is made until a time has been seen in this file.
            if (gFirstLogLineTime != DateTime.MinValue)
            {
                // Example: with 23:59:50 as the latest time, a line stamped 00:00:05 first parses
                // on the same date, about 23.99 hours earlier. ck.TotalHours is below -22, so the
                // date is advanced.
                TimeSpan ck = RetValue - gFirstLogLineTime;
                //if the last log line is more than 22 hours from the last one than its on the next day
                if (RetValue < gFirstLogLineTime && ck.TotalHours < -22)
                {
                    // The new date is written through LogFileDate in day.month.year form, so this
                    // line and every later line of the file use the next day. The time is then
                    // parsed again with it.
                    LogFileDate = RetValue.AddDays(1).ToString("dd.MM.yyyy ");
                    TempDateString = gFileDate + " " + TempString;
                    RetValue = DateTime.Parse(TempDateString, gCultureInfoNO);
                }
            }

            // Keeps the latest time rather than the first, so the rollover test always compares
            // against the furthest point reached. Lines that are out of order by less than 22
            // hours keep the current date.
            if (RetValue > gFirstLogLineTime)
            {
                gFirstLogLineTime = RetValue;
            }

            return RetValue;
        }

        /// <summary>
        /// Fills TempLogItem from one raw line. It returns false for lines filtered by time or
        /// starting with "The attackers", returns true with RemoveLogItem for lines to discard, and
        /// throws for anything it cannot parse.
        /// </summary>
        private Boolean ParseLine(string Line, ref stLogItem TempLogItem)
        {
            // Counted before any check, so filtered, skipped and failing lines are all included in
            // LinesRead and in the failure ratio that ParseLog computes.
            gLogReadingStats.LinesRead++;

            // Every field is first reset to an error or empty value. The branch parsers rely on
            // AbilityNameIndex being -1 to know that no ability has been chosen yet, and only then
            // assign their fallback index.
            TempLogItem.ActionType = eActionType.Error;
            TempLogItem.Victim.EntType = eEntityType.Error;
            TempLogItem.Attacker.EntType = eEntityType.Error;
            TempLogItem.Victim.EntIndex = -1;
            TempLogItem.Attacker.EntIndex = -1;
            TempLogItem.AbilityNameIndex = -1;
            TempLogItem.DamageType = eDamageType.Unkown;
            TempLogItem.ActionValue = 0;
            TempLogItem.ExtraInfo = eExtraInfo.None;
            TempLogItem.EncounterID = -1;

            // Example: "[21:05:33] You hit X for 5." has ']' at 9, so the time text is the 8
            // characters from index 1. Removing 11 characters drops the bracket and the space
            // after it.
            int indexOfEndOfDate = Line.IndexOf("]");
            if (indexOfEndOfDate == -1)
            {
                throw new Exception("Failed to find Date in line: " + Line);
            }
            string logtime = Line.Substring(1, indexOfEndOfDate - 1);
            TempLogItem.LogTime = GetLogTimeFromString(logtime);
            Line = Line.Remove(0, indexOfEndOfDate + 2); //also remove the white space

            // Filtered lines return false, so ParseLog neither stores them nor counts them as
            // failures; only LinesSkippedDueToDate records them.
            if(gFilterLogsBasedOnTime)
            {
                if(gFilterStartTime > TempLogItem.LogTime)
                {
                    gLogReadingStats.LinesSkippedDueToDate += 1;
                    return false;
                }
                
                if (gFilterEndTime < TempLogItem.LogTime)
                {
                    gLogReadingStats.LinesSkippedDueToDate += 1;
                    return false;
                }
            }
                        

            // Lines accepted by AoCStaticData.SkipLogLine come back as true with RemoveLogItem, so
            // they never count as failures.
            if (AoCStaticData.SkipLogLine(ref Line, Line.GetHashCode()))
            {
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return true;
            }

            if (Line.EndsWith("terminated.")
                || Line.EndsWith("'For the Empire'"))
            {
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return true;
            }

            // Suffix flags are removed before routing so that the number at the end of the line
            // can be parsed. Glancing is tested first, so both flags are taken only when
            // "(Overwhelming)" comes before "(Glancing)".
            if (Line.EndsWith(" (Glancing)"))
            {
                Line = Line.Remove(Line.Length - (" (Glancing)".Length));
                TempLogItem.ExtraInfo |= eExtraInfo.Glancing;
            }

            if (Line.EndsWith(" (Overwhelming)"))
            {
                Line = Line.Remove(Line.Length - (" (Overwhelming)".Length));
                TempLogItem.ExtraInfo |= eExtraInfo.Overwhelming;
            }

            // Removing " critically" drops the space before the word and keeps the one after, so
            // "A critically hits B for 5." becomes "A hits B for 5." with the flag set.
            indexOfEndOfDate = Line.IndexOf(" critically ");
            if (indexOfEndOfDate != -1)
            {
                Line = Line.Remove(indexOfEndOfDate, " critically".Length);
                TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
            }

            // "You " and "Your " differ at their fourth character, so these two tests never match
            // the same line.
            if (Line.StartsWith("You "))
            {
                ParseLogItemsStartingWithYou(ref TempLogItem, Line);
            }
            else if (Line.StartsWith("Your "))
            {
                ParseLogItemsStartingWithYour(ref TempLogItem, Line);
            }
            else
            {
                // Finds the first apostrophe anywhere in the line that is followed by a space or
                // 's', which usually marks a possessive name such as "<name>'s Strike".
                int ApostofeIndex = IsLineStartingWithSingelApostrophe(ref Line);

                if (ApostofeIndex != -1)
                {
                    int iTemp2 = GetIndexOfTextAfterVictimNameOnlyParseLog(ref Line);
                    int iTemp = iTemp2;

                    // The apostrophe belongs to the attacker only when no action verb comes before
                    // it. In "Abcd's Strike hits Efgh for 40." the verb follows the apostrophe, so
                    // this branch runs; in "Abcd hits Efgh's pet for 40." the verb comes first and
                    // the line goes to ParseLogItemsStartingName.
                    if (iTemp2 > ApostofeIndex || iTemp == -1)
                    {
                        String OriginalLine = Line.Substring(0, ApostofeIndex);
                        int HashCodeOfName = OriginalLine.GetHashCode();
                        // The character two places after the apostrophe decides how much to cut.
                        // For "Abcd's Strike ..." the apostrophe is at 4 and index 6 is a space,
                        // so 7 characters go, leaving "Strike ...". Otherwise index+2 characters
                        // go: "Abcds' Strike" (apostrophe at 5) loses "Abcds' ".
                        char CharAfterApostrofe = Line[ApostofeIndex + 2];

                        switch (CharAfterApostrofe)
                        {
                            case 's':
                            case 'e':
                            case 'r':
                                Line = Line.Remove(0, ApostofeIndex + 2);
                                break;
                            case ' ':
                                Line = Line.Remove(0, ApostofeIndex + 3);
                                break;
                            default:
                                Line = Line.Remove(0, ApostofeIndex + 2);
                                break;
                        }

                        // The owner name before the apostrophe becomes the attacker.
                        // ParseLogItemsStartingWithS then reads the rest of the line and may
                        // replace the attacker with a pet looked up together with it.
                        SetAttackerInfo(ref OriginalLine, ref TempLogItem);
                        ParseLogItemsStartingWithS(ref TempLogItem, Line);

                        // The same discard check as at the end of the method, repeated here
                        // because this branch returns early.
                        if (TempLogItem.AbilityNameIndex == gShieldOfTheRisenIndex)
                        {
                            TempLogItem.ActionType = eActionType.RemoveLogItem;
                        }

                        return true;
                    }
                }

                // These lines return false, so they are neither stored nor counted as failures.
                if (Line.StartsWith("The attackers"))
                {
                    return false;
                }

                ParseLogItemsStartingName(ref TempLogItem, Line);
            }

            if (TempLogItem.AbilityNameIndex == gShieldOfTheRisenIndex)
            {
                TempLogItem.ActionType = eActionType.RemoveLogItem;
            }

            return true;
        }

        /// <summary>
        /// Handles lines ending in " move." that carry no value. When the line starts with "You ",
        /// the player is the attacker and the named entity the victim; otherwise the leading name
        /// is the attacker, the player is the victim, and the action comes from the first keyword
        /// found.
        /// </summary>
        private Boolean ParseAttackBlockLines(ref stLogItem TempLogItem, string Line)
        {
            if (Line.StartsWith("You "))
            {
                TempLogItem.AbilityNameIndex = 0;
                TempLogItem.Attacker = gCurrentPlayerInfo;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Blocked;

                // Example: "You blocked Abcd's attack move." gives start 12 and end 16, so the
                // victim name is "Abcd".
                int start = "You blocked ".Length;
                int end = Line.IndexOf("'s attack move.", start);
                if(end == -1)
                {
                    throw new Exception("Failed to parse line");
                }
                String Victim = Line.Substring(start, end - start);
                TempLogItem.Victim = EntityLists.GetEntityInformation(ref Victim, Victim.GetHashCode(), false);
            }
            else
            {
                TempLogItem.AbilityNameIndex = 0;
                TempLogItem.Victim = gCurrentPlayerInfo;
                TempLogItem.DamageType = eDamageType.None;

                // Keywords are tried in the order parried, dodged, blocked, evaded. The action
                // type always follows the last keyword tried, so it matches whichever keyword was
                // found.
                int end = Line.IndexOf(" parried ");
                if (end == -1)
                {
                    end = Line.IndexOf(" dodged ");

                    TempLogItem.ActionType = eActionType.Dodged;
  
                    if (end == -1)
                    {
                        end = Line.IndexOf(" blocked ");
                        TempLogItem.ActionType = eActionType.Blocked;
                    }
                    if (end == -1)
                    {
                        end = Line.IndexOf(" evaded ");
                        TempLogItem.ActionType = eActionType.Evade;
                    }
                }
                else
                {
                    TempLogItem.ActionType = eActionType.Parried;
                }
                // If no keyword matched, end is -1 and Substring throws, which ParseLog records as
                // a failed line.
                String Attacker = Line.Substring(0, end);
                TempLogItem.Attacker = EntityLists.GetEntityInformation(ref Attacker, Attacker.GetHashCode(), false);
            }

            return true;
        }

        /// <summary>
        /// Handles first-person lines. After "You " is cut, the next word picks the branch: a melee
        /// verb, a heal, gained or gain, a defence, an effect, a loss, a cast, a plain hit, a
        /// resist or a mitigation. Anything else throws.
        /// </summary>
        private Boolean ParseLogItemsStartingWithYou(ref stLogItem TempLogItem, string Line)
        {
            if (Line.EndsWith(" move."))
            {
                ParseAttackBlockLines(ref TempLogItem, Line);
                return true;
            }

            Line = Line.Remove(0, "You ".Length);
            TempLogItem.Attacker = gCurrentPlayerInfo;

            eDamageType TempDamageType;
            // A first word such as slash, crush or pierce, as listed in GetDamageType, marks a
            // melee line. RemoveWord is false, so the word is cut separately just below.
            TempLogItem.DamageType = TempDamageType = GetDamageType(ref Line, false);

            if (TempDamageType != eDamageType.Unkown)
            {
                Line = Line.Remove(0, Line.IndexOf(' ') + 1);
                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;//white damage index
                TempLogItem.ActionType = eActionType.Damage;
                // Example: "You slash Abcd for 12." becomes "Abcd for 12." once the verb is cut.
                // "for " is found at 5, so the victim is the 4 characters before the space.
                int iTemp = GetIndexOfTextAfterVictimName(ref Line);

                if (iTemp == -1)
                {
                    throw new Exception("Failed to find GetIndexOfTextAfterVictimName in: ");
                }
                String VictimName = Line.Substring(0, iTemp - 1);
                SetVictimInfo(ref VictimName, ref TempLogItem);

                // What is left is either "for 12." or "with <ability>". The first gives a value;
                // the second turns the item into a cast of that ability with no value.
                Line = Line.Remove(0, iTemp).Trim();

                if (Line.StartsWith("for"))
                {
                    // Cuts the word "for" and the final period, so "for 12." becomes "12".
                    iTemp = Line.IndexOf(' ', 1);
                    Line = Line.Remove(0, iTemp).Trim();
                    if(Line.EndsWith("."))
                    {
                        Line = Line.Remove(Line.Length - 1).Trim();
                    }
                    TempLogItem.ActionValue = Int32.Parse(Line);
                }
                else if (Line.StartsWith("with "))
                {
                    Line = Line.Remove(0, "with ".Length).Trim();
                    TempLogItem.ActionType = eActionType.Cast;
                    TempLogItem.DamageType = eDamageType.None;
                    String AbilityName = Line;
                    TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                }
                else
                {
                    throw new Exception("Failed to find GetIndexOfTextAfterName in ParseLogItemsStartingWithYou: ");
                }

                return true;
            }

            if (Line.StartsWith("are healed for "))
            {
                // Example: "are healed for 50 (health tap)." becomes "50 (health tap).", loses its
                // final period, then loses " (health tap)", and 50 is parsed.
                Line = Line.Remove(0, "are healed for ".Length);
                Line = Line.Remove(Line.Length - 1);
                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.Victim = gCurrentPlayerInfo;
                TempLogItem.DamageType = eDamageType.None;


                if (Line.EndsWith("(health tap)"))
                {
                    Line = Line.Remove(Line.Length - " (health tap)".Length);
                    TempLogItem.AbilityNameIndex = gHealthTapAbilityIndex;
                }

                TempLogItem.ActionValue = Int32.Parse(Line);
                // AbilityNameIndex is still -1 unless the health-tap suffix set it, so plain heals
                // get the unknown-heal index.
                if (TempLogItem.AbilityNameIndex == -1)
                {
                    TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                }

                return true;
            }

            if (Line.StartsWith("gained"))
            {
                // Example: "gained 120 PvP XP." ends with "XP.", loses " XP." and then " PvP", and
                // records 120 with the PvP flag.
                Line = Line.Remove(0, "gained ".Length);
                if (Line.EndsWith("XP."))
                {
                    Line = Line.Remove(Line.Length - " XP.".Length);
                    
                    if (Line.EndsWith("PvP"))
                    {
                        TempLogItem.ActionType = eActionType.XPOrSkillPoints;
                        TempLogItem.ExtraInfo |= eExtraInfo.PVPXP;
                        Line = Line.Remove(Line.Length - " PvP".Length);
                    }
                    else
                    {
                        TempLogItem.ActionType = eActionType.XPOrSkillPoints;                        
                    }
                    TempLogItem.Victim.EntType = eEntityType.None; 
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ActionValue = Int32.Parse(Line);
                }
                else if (Line.EndsWith("skillpoints!"))
                {
                    // "gained 3 skillpoints!" leaves "3 " here. Int32.Parse accepts the trailing
                    // space under its default integer style.
                    Line = Line.Remove(Line.Length - "skillpoints!".Length);
                    TempLogItem.ActionType = eActionType.XPOrSkillPoints;
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.Victim.EntType = eEntityType.None;
                    TempLogItem.ExtraInfo |= eExtraInfo.Skillpoints;
                }
                else if (Line.EndsWith(" PvP XP."))
                {
                    Line = Line.Remove(Line.Length - " PvP XP.".Length);
                    TempLogItem.ActionType = eActionType.XPOrSkillPoints;
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.Victim.EntType = eEntityType.None;
                    TempLogItem.ExtraInfo |= eExtraInfo.PVPXP;
                }
                else
                {
                    throw new Exception("Failed to find what was gained in ParseLogItemsStartingWithYou: ");
                }
                return true;
            }

            if (Line.StartsWith("gain "))
            {
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.Victim.EntType = eEntityType.None;
                Line = Line.Remove(0, "gain ".Length);

                // Example: "gain 30 stamina (stamina tap)." loses " stamina (stamina tap)." and
                // parses 30 with the stamina-tap index. "gain 30 stamina." uses the unknown-gain
                // index instead.
                if (Line.EndsWith(" stamina.") || Line.EndsWith(" (stamina tap)."))
                {
                    if (Line.EndsWith(" (stamina tap)."))
                    {
                        Line = Line.Remove(Line.Length - " stamina (stamina tap).".Length);
                        TempLogItem.AbilityNameIndex = gStaminaTapAbilityIndex;
                    }
                    else
                    {
                        Line = Line.Remove(Line.Length - " stamina.".Length);
                        TempLogItem.AbilityNameIndex = gUnkownStaminaGainAbilityIndex;
                    }

                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.ActionType = eActionType.GainedStamina;
                    // Victim.EntType was set to None just above, so this always copies the
                    // attacker, the current player, into the victim.
                    if (TempLogItem.Victim.EntType == 0 || TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        TempLogItem.Victim = TempLogItem.Attacker;
                    }
                }
                else if (Line.EndsWith(" mana.") || Line.EndsWith(" (mana tap)."))
                {

                    if (Line.EndsWith(" (mana tap)."))
                    {
                        Line = Line.Remove(Line.Length - " mana (mana tap).".Length);
                        TempLogItem.AbilityNameIndex = gManaTapAbilityIndex;
                    }
                    else
                    {
                        Line = Line.Remove(Line.Length - " mana.".Length);
                        TempLogItem.AbilityNameIndex = gUnkownManaGainAbilityIndex;
                    }
                    
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.ActionType = eActionType.GainedMana;
                    if (TempLogItem.Victim.EntType == 0 || TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        TempLogItem.Victim = TempLogItem.Attacker;
                    }
                }
                else
                {
                    //it must be a cast, gain effect: Minor Adrenaline rush (Rank 1).
                    if(!Line.EndsWith("."))
                    {
                        // Text without a final period is taken as the name of an effect the player
                        // gained and recorded as a cast of it; text ending in a period throws
                        // below.
                        String TempStringLine = Line;
                        TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempStringLine, true);
                        TempLogItem.ActionType = eActionType.Cast;
                    }
                    else
                    {
                        throw new Exception("Unkown gain that failed to parse");
                    }
                }

                return true;
            }

            if (Line.StartsWith("blocked "))
            {
                Line = Line.Remove(0, "blocked ".Length);
                TempLogItem.ActionType = eActionType.Blocked;
                // Example: "blocked Abcd's attack." makes "Abcd" the attacker and the player the
                // victim. Without "'s" the index is -1 and Substring throws.
                int indexOfFirstApostrofe = Line.IndexOf("'s");
                
                String AttackerName = Line.Substring(0, indexOfFirstApostrofe);
                SetAttackerInfo(ref AttackerName, ref TempLogItem);
                TempLogItem.Victim = gCurrentPlayerInfo;
                TempLogItem.DamageType = eDamageType.None;
            }
            else if (Line.StartsWith("parried "))
            {
                Line = Line.Remove(0, "parried ".Length);
                TempLogItem.ActionType = eActionType.Parried;
                // Same layout as the blocked branch, recorded as a parry.
                int indexOfFirstApostrofe = Line.IndexOf("'s");

                String AttackerName = Line.Substring(0, indexOfFirstApostrofe);
                SetAttackerInfo(ref AttackerName, ref TempLogItem);
                TempLogItem.Victim = gCurrentPlayerInfo;
                TempLogItem.DamageType = eDamageType.None;
            }
            else if (Line.StartsWith("dodged "))
            {
                Line = Line.Remove(0, "dodged ".Length);
                TempLogItem.ActionType = eActionType.Dodged;
                // Same layout as the blocked branch, recorded as a dodge.
                int indexOfFirstApostrofe = Line.IndexOf("'s");

                String AttackerName = Line.Substring(0, indexOfFirstApostrofe);
                SetAttackerInfo(ref AttackerName, ref TempLogItem);
                TempLogItem.Victim = gCurrentPlayerInfo;
                TempLogItem.DamageType = eDamageType.None;
            }
            else if (Line.StartsWith("absorbed"))
            {
                Line = Line.Remove(0, "absorbed ".Length);
                TempLogItem.ActionType = eActionType.Absorbed;
                TempLogItem.DamageType = eDamageType.None;
                // The value is the trimmed text before "points", so "absorbed 40 points ..." gives
                // 40.
                int indexOfEndWords = Line.IndexOf("points");
                TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfEndWords).Trim());

                indexOfEndWords = Line.IndexOf("from");
                if(indexOfEndWords == -1)
                {
                    throw new Exception("ParseLogItemsStartingWithYou failed to index with IndexOf 'from': ");
                }
                indexOfEndWords += "from ".Length;
                // Takes the text from after "from " to the end, minus " attack." with its final
                // period.
                String AttackerName = Line.Substring(indexOfEndWords, Line.Length - indexOfEndWords - " attack.".Length);
                SetVictimInfo(ref AttackerName, ref TempLogItem);

            }
            else if (Line.StartsWith("suffer "))
            {
                // "suffer 25 fall damage." leaves 25, and the player ends up as both attacker and
                // victim.
                Line = Line.Remove(0, "suffer ".Length);
                if (Line.EndsWith("fall damage."))
                {
                    Line = Line.Remove(Line.Length - " fall damage.".Length);
                    TempLogItem.AbilityNameIndex = gFallDamageDmgAbilityIndex;
                    TempLogItem.ActionType = eActionType.Damage;
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.DamageType = eDamageType.FallDamage;
                    TempLogItem.Victim.EntType = eEntityType.None;
                    TempLogItem.Victim = TempLogItem.Attacker;
                }
                else
                {
                    throw new Exception("Failed to find what was gained in ParseLogItemsStartingWithYou: ");
                }
            }
            else if (Line.StartsWith("afflict "))
            {
                Line = Line.Remove(0, "afflict ".Length);
                // Example: "afflict Abcd with Bleed" has " with " at 4, so the victim is "Abcd"
                // and removing 4 + 6 characters leaves "Bleed" as the ability. A missing " with "
                // makes Substring throw.
                int indexOfEndWords = Line.IndexOf(" with ");
                String TempString = Line.Substring(0, indexOfEndWords);
                SetVictimInfo(ref TempString, ref TempLogItem);
                Line = Line.Remove(0, "with ".Length + indexOfEndWords + 1);

                TempString = Line;
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
                TempLogItem.ActionType = eActionType.Debuff;
                TempLogItem.DamageType = eDamageType.None;
            }
            else if (Line.StartsWith("affect "))
            {
                // Same layout as afflict, recorded as a buff instead of a debuff.
                Line = Line.Remove(0, "affect ".Length);
                int indexOfEndWords = Line.IndexOf(" with ");
                String TempString = Line.Substring(0, indexOfEndWords);
                SetVictimInfo(ref TempString, ref TempLogItem);
                Line = Line.Remove(0, "with ".Length + indexOfEndWords + 1);

                TempString = Line;
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
                TempLogItem.ActionType = eActionType.Buff;
                TempLogItem.DamageType = eDamageType.None;
            }
            else if (Line.StartsWith("lose "))
            {
                Line = Line.Remove(0, "lose ".Length);
                if (Line.EndsWith(" stamina."))
                {
                    Line = Line.Remove(Line.Length - " stamina.".Length);

                    // The victim is the player here, so the fallback check below only changes it
                    // when the cached player itself has no entity type.
                    TempLogItem.Victim = gCurrentPlayerInfo;
                    TempLogItem.ActionType = eActionType.LostStamina;
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ActionValue = Int32.Parse(Line);

                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownStaminaLossAbilityIndex;

                    //most cases victim will be set but some cases victim will not be set, like: you lose 120 stamina.
                    if (TempLogItem.Victim.EntType == 0 || TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        TempLogItem.Victim = TempLogItem.Attacker;
                    }
                    return true;
                }
                else if (Line.EndsWith(" mana."))
                {
                    Line = Line.Remove(Line.Length - " mana.".Length);

                    TempLogItem.Victim = gCurrentPlayerInfo;
                    TempLogItem.ActionType = eActionType.LostMana;
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ActionValue = Int32.Parse(Line);

                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownManaLossAbilityIndex;

                    //most cases victim will be set but some cases victim will not be set, like: you lose 120 stamina.
                    if (TempLogItem.Victim.EntType == 0 || TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        TempLogItem.Victim = TempLogItem.Attacker;
                    }
                    return true;
                }
                else
                {
                    throw new Exception("Failed to parse line: ");
                }
            }
            else if (Line.StartsWith("start casting "))
            {
                // Both cast forms record the remaining text, as it stands, as the ability name,
                // with no victim and no value.
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.DamageType = eDamageType.None;
                String TempString = Line.Remove(0, "start casting ".Length);
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
            }
            else if (Line.StartsWith("successfully cast spell "))
            {
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.DamageType = eDamageType.None;
                String TempString = Line.Remove(0, "successfully cast spell ".Length);
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
            }

            else if (Line.StartsWith("hit "))
            {
                Line = Line.Remove(0, "hit ".Length);
                // Example: "hit Abcd for 25." gives victim "Abcd". "for 25." then loses "for " and
                // the period, and 25 is recorded as white damage.
                int All = Line.IndexOf(" for ");
                if (All == -1)
                {
                    throw new Exception("Failed to parse line: ");
                }
                String TempString = Line.Substring(0, All);
                SetVictimInfo(ref TempString, ref TempLogItem);
                Line = Line.Remove(0, All + 1);

                if (Line.EndsWith("."))
                {
                    Line = Line.Remove(0, "for ".Length);
                    Line = Line.Remove(Line.Length - 1);
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    TempLogItem.ActionType = eActionType.Damage;
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ActionValue = Int32.Parse(Line);
                }
                else
                {
                    throw new Exception("Failed to parse line: ");
                }
            }
            //You resisted <name>'s Wall of Pain!
            //You were lucky not to get damaged!!
            else if (Line.StartsWith("resisted"))
            {
                // Resisted lines get the Shield of the Risen index, which makes ParseLine turn
                // them into RemoveLogItem items.
                TempLogItem.AbilityNameIndex = gShieldOfTheRisenIndex;
            }
            else if (Line.StartsWith("mitigated "))
            {
                // For "mitigated 21 points of damage from X attack." the value is the 21 between
                // "mitigated " and " points ", and the victim is the text after " damage from " up
                // to the final " attack.", here "X". The item is recorded as a dodge.
                int indexOfEndOfDate = Line.IndexOf(" points ", "mitigated ".Length);
                TempLogItem.ActionValue = Int32.Parse(Line.Substring("mitigated ".Length, indexOfEndOfDate - "mitigated ".Length));
                indexOfEndOfDate = Line.IndexOf(" damage from ", indexOfEndOfDate) + " damage from ".Length;
                String Victim = Line.Substring(indexOfEndOfDate, Line.Length - " attack.".Length - indexOfEndOfDate);
                SetVictimInfo(ref Victim, ref TempLogItem);
                TempLogItem.ActionType = eActionType.Dodged;
                TempLogItem.DamageType = eDamageType.None;
            }
            else
            {
                throw new Exception("Failed to parse line: ");
            }

            return true;
        }

        /// <summary>
        /// Handles "Your ..." lines, where the player or a pet of the player acts. It first splits
        /// off the part naming the ability or pet, then picks a branch from the verb that follows:
        /// a melee verb, hits, heals, any other line with " for ", or a loss.
        /// </summary>
        private Boolean ParseLogItemsStartingWithYour(ref stLogItem TempLogItem, string Line)
        {
            Line = Line.Remove(0, "Your ".Length);
            TempLogItem.Attacker = gCurrentPlayerInfo;
            TempLogItem.ActionType = eActionType.Damage;


            // A trailing parenthesised combo note is removed together with the character before
            // its '(' so that the line ends at the rest of the text.
            if (Line.EndsWith("combo damage)"))
            {
                int Indexty = Line.LastIndexOf('(');
                Line = Line.Remove(Indexty - 1);
            }

            String EntityAssocitedWithDamage;

            int indexOfNextSpace;
            if (Line.StartsWith("offhand "))
            {
                // Offhand lines take gOffhandDmgAbilityIndex. The name part stays empty, and the
                // ability lookup below is skipped because AbilityNameIndex is already set.
                EntityAssocitedWithDamage = "";
                Line = Line.Remove(0, "offhand ".Length);
                TempLogItem.ActionType = eActionType.Damage;
                TempLogItem.AbilityNameIndex = gOffhandDmgAbilityIndex;
            }
            else
            {

                // Example: for "Fireball hits Abcd for 300 fire damage." the earliest keyword is
                // at 9, so the name part is "Fireball" and the line continues from "hits".
                indexOfNextSpace = GetIndexOfTextAfterActionName(ref Line);
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingWithYour and GetIndexOfTextAfterActionName failed to index with GetIndexOfTextAfterActionName: ");
                }
                EntityAssocitedWithDamage = Line.Substring(0, indexOfNextSpace - 1);
                Line = Line.Remove(0, indexOfNextSpace);
            }

            Boolean IsPet = false;
            String AbilityName = EntityAssocitedWithDamage;
            String PetName = null;

            // A name part starting with "crits " is a critical hit by the player with the ability
            // named after it.
            if (AbilityName.StartsWith("crits "))
            {
                AbilityName = AbilityName.Remove(0, "crits ".Length);
                TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
            }
            else
            {
                // In "Wolf's Bite" the text before the apostrophe is checked as a pet. If it is
                // one, the pet is fetched from gNPCList with the player's entry and becomes the
                // attacker, and the 3 characters "'s " are skipped, leaving "Bite" as the pending
                // ability name.
                int ApostofeIndex = AbilityName.IndexOf('\'');
                
                if (ApostofeIndex != -1)
                {
                    PetName = AbilityName.Substring(0, ApostofeIndex);
                    IsPet = GameLogParser.Lists.EntityStaticList.IsPet(ref PetName, eGame.Error);
                    if (IsPet)
                    {
                        TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref PetName, gCurrentPlayerInfo);
                        AbilityName = AbilityName.Remove(0, ApostofeIndex + 3);
                    }
                    if(Line.StartsWith("crits "))
                    {
                        Line = Line.Remove(0, "crits ".Length);
                        TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                    }
                }
            }

            // If the whole name part is a pet, that pet becomes the attacker and AbilityName is
            // cleared, meaning a plain attack. Otherwise the name is resolved as a player ability.
            // After this step AbilityName is non-null only for the "<pet>'s <ability>" form, which
            // the branches below resolve.
            if (IsPet == false
                && GameLogParser.Lists.EntityStaticList.IsPet(ref AbilityName, eGame.Error))
            {
                IsPet = true;
                PetName = AbilityName;
                AbilityName = null;
                TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref PetName, gCurrentPlayerInfo);                
            }
            else if (IsPet == false)
            {
                if (TempLogItem.AbilityNameIndex == -1)
                {
                    TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                }
                AbilityName = null;
            }
            
            // GetDamageTypeName cuts a melee verb (crushes, pierces, slashes). Example: "slashes
            // Abcd for 30." gives victim "Abcd"; dropping the period and reading from after " for
            // " gives 30.
            if ( (TempLogItem.DamageType = GetDamageTypeName(ref Line)) != eDamageType.Unkown)
            {
                indexOfNextSpace = Line.IndexOf(" for ");
                String VictimName = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref VictimName, ref TempLogItem);

                Line = Line.Remove(Line.Length - 1);
                TempLogItem.ActionValue = Int32.Parse(Line.Substring(indexOfNextSpace + " for ".Length));

                if (TempLogItem.AbilityNameIndex == -1)
                {
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                }
            }
            else if (Line.StartsWith("hits "))
            {
                // Example: "hits Abcd for 300 fire damage." leaves "300 fire damage.". A space
                // follows the number, so 300 is the value and the type comes from "fire damage.",
                // with an unknown word giving None. "hits Abcd for 300." has no space and parses
                // 300 once the period is cut.
                Line = Line.Remove(0, "hits ".Length);
                indexOfNextSpace = Line.IndexOf(" for ");
                String VictimName = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref VictimName, ref TempLogItem);

                Line = Line.Remove(0, indexOfNextSpace + " for ".Length);

                indexOfNextSpace = Line.IndexOf(' ');
                if (indexOfNextSpace == -1)
                {
                    Line = Line.Remove(Line.Length - 1);
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ActionType = eActionType.Damage;
                }
                else
                {
                    TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfNextSpace));

                    VictimName = Line.Substring(indexOfNextSpace + 1);
                    TempLogItem.DamageType = GetDamageType(ref VictimName, false);
                    TempLogItem.ActionType = eActionType.Damage;
                    if (TempLogItem.DamageType == eDamageType.Unkown)
                    {
                        TempLogItem.DamageType = eDamageType.None;
                    }
                }
                // For a pet, any pending ability name is resolved here; otherwise the pet's hit
                // counts as white damage.
                if (IsPet)
                {
                    TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref PetName, gCurrentPlayerInfo);
                    if (AbilityName == null)
                    {
                        TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                        TempLogItem.ActionType = eActionType.Damage;
                    }
                    else
                    {
                        TempLogItem.ActionType = eActionType.Damage;
                        TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                    }
                }
            }
            else if (Line.StartsWith("heals "))
            {
                Line = Line.Remove(0, "heals ".Length);
                indexOfNextSpace = Line.IndexOf(" for ");
                if (indexOfNextSpace == -1)
                {
                    // Without " for ", the number is taken after the last run of spaces. Example:
                    // in "Abcd 225." the scan back from the end meets the space at 4 first and
                    // stops at the 'd' at 3, giving 4. The victim is "Abcd", and " 225" parses to
                    // 225.
                    bool SpaceMode = false;
                    //healed self for 225.
                    for (int i = (Line.Length - 1); i > 0; i--)
                    {
                        Char tempChar1 = Line[i];

                        if (SpaceMode == false && Char.IsWhiteSpace(tempChar1)) SpaceMode = true;
                        else if (SpaceMode == true && Char.IsWhiteSpace(tempChar1) == false)
                        {
                            indexOfNextSpace = (i + 1);
                            break;
                        }
                    }

                    String VictimName1 = Line.Substring(0, indexOfNextSpace);
                    SetVictimInfo(ref VictimName1, ref TempLogItem);
                    Line = Line.Remove(Line.Length - 1);
                    Line = Line.Remove(0, indexOfNextSpace);
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.ActionType = eActionType.Heal;
                    TempLogItem.DamageType = eDamageType.None;
                    return true;
                }
                else if (IsPet == true)
                {
                    // For a pet's heal the healed target is resolved here. "Your " text, or a name
                    // that resolves to Self or None, maps to the player.
                    String VictimName1 = Line.Substring(0, indexOfNextSpace);
                    stEntityInfo VictimInfo1;
                    if (Line.StartsWith("Your "))
                    {
                        VictimInfo1 = gCurrentPlayerInfo;
                    }
                    else
                    {
                        VictimInfo1 = EntityLists.GetEntityInformation(ref VictimName1, VictimName1.GetHashCode(), false);
                        if (VictimInfo1.EntType == eEntityType.Self || VictimInfo1.EntType == eEntityType.None)
                        {
                            VictimInfo1 = gCurrentPlayerInfo;
                        }
                    }
                    // The healed target is the victim, and the pet stays the attacker.
                    TempLogItem.Victim = VictimInfo1;

                    // A pet heal with no pending ability name gets the unknown-heal index.
                    if (String.IsNullOrEmpty(AbilityName))
                    {
                        TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                    }
                    else
                    {
                        TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                    }
                }
                else
                {
                    // Heals by the player or a player ability resolve the victim through
                    // SetVictimInfo, including the "<owner>'s <pet>" forms.
                    String VictimName1 = Line.Substring(0, indexOfNextSpace);

                    SetVictimInfo(ref VictimName1, ref TempLogItem);
                }

                // The final character is always dropped, then the text up to and including " for
                // ". A period still left at the end is removed as well before parsing.
                Line = Line.Remove(Line.Length - 1);
                Line = Line.Remove(0, indexOfNextSpace + " for ".Length);
                if (Line.EndsWith("."))
                    Line = Line.Remove(Line.Length - 1); //some lines lacked the ending dot - but not all
                TempLogItem.ActionValue = Int32.Parse(Line);
                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.DamageType = eDamageType.None;
            }
            else if ((indexOfNextSpace = Line.IndexOf(" for ")) != -1)
            {
                // Handles the remaining lines that contain " for ". Each optional prefix (hit,
                // crits, healed) is cut, and the position of " for " is found again because
                // cutting moved it.
                if (Line.StartsWith("hit "))
                {
                    Line = Line.Remove(0, "hit ".Length);
                    indexOfNextSpace = Line.IndexOf(" for ");
                }

                if (Line.StartsWith("crits "))
                {
                    Line = Line.Remove(0, "crits ".Length);
                    indexOfNextSpace = Line.IndexOf(" for ");
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }

                if (Line.StartsWith("healed "))
                {
                    Line = Line.Remove(0, "healed ".Length);
                    indexOfNextSpace = Line.IndexOf(" for ");
                    // "healed" is a heal, and also sets the critical flag.
                    TempLogItem.ActionType = eActionType.Heal;
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }
                String VictimName = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref VictimName, ref TempLogItem);
                
                if (Line.StartsWith("crits "))
                {
                    Line = Line.Remove(0, "crits ".Length);
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }
                // Example with victim "Abcd" and " for " at 4: removing 3 characters leaves "d for
                // 300.", and removing 6 more leaves "300.". There is no space, so the number ends
                // at the period and 300 is parsed.
                Line = Line.Remove(0, indexOfNextSpace-1);
                if (Line.Contains(" for "))
                {
                    Line = Line.Remove(0,"  for ".Length);
                }
                indexOfNextSpace = Line.IndexOf(' ');
                if (indexOfNextSpace == -1)
                {
                    indexOfNextSpace = Line.IndexOf('.');
                }
                TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfNextSpace));

                VictimName = Line.Substring(indexOfNextSpace);
                // The text after the number goes to GetDamageType, and an unknown result is stored
                // as None.
                TempLogItem.DamageType = GetDamageType(ref VictimName, false);
                if (TempLogItem.DamageType == eDamageType.Unkown)
                {
                    TempLogItem.DamageType = eDamageType.None;
                }

                // A pet attacker found earlier is kept; its ability is the pending name, or white
                // damage when there is none.
                if (IsPet)
                {
                    if (String.IsNullOrEmpty(AbilityName))
                    {
                        TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    }
                    else
                    {
                        TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                    }
                }
            }
            else if (IsPet && Line.StartsWith("lost"))
            {
                // For "<pet> lost 50 mana." the value is parsed from what is left once the
                // resource word is cut. Both attacker and victim end up as the pet, since the
                // victim is cleared to None below and then copied from the attacker.
                Line = Line.Remove(0, "lost ".Length);
                TempLogItem.Victim = gCurrentPlayerInfo;
                
                if (Line.EndsWith("mana."))
                {
                    Line = Line.Remove(Line.Length - "mana.".Length);
                    TempLogItem.ActionType = eActionType.LostMana;
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownManaLossAbilityIndex;
                }
                else if (Line.EndsWith("stamina") || Line.EndsWith("stamina."))
                {
                    Line = Line.Remove(Line.LastIndexOf("stamina"));
                    TempLogItem.ActionType = eActionType.LostStamina;
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownStaminaLossAbilityIndex;
                }
                TempLogItem.ActionValue = Int32.Parse(Line);
                TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref PetName, gCurrentPlayerInfo);
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.DamageType = eDamageType.None;

                if (TempLogItem.Victim.EntType == 0 || TempLogItem.Victim.EntType == eEntityType.None)
                {
                    TempLogItem.Victim = TempLogItem.Attacker;
                }
            }
                //<owner>'s <pet> lost 50 mana.
                //<owner>'s <pet> lost 60 stamina.
            else if (Line.StartsWith("lost "))
            {
                // Example: "lost 50 mana." gives start 5 and end 7, so "50" is the value. The
                // victim is cleared to None and then copied from the attacker, the player.
                int start = "lost ".Length;
                int end = Line.IndexOf(' ', start+1);
                String ManaAmount = Line.Substring(start, end - start);
                TempLogItem.ActionValue = Int32.Parse(ManaAmount);
                TempLogItem.AbilityNameIndex = -1;
                TempLogItem.ActionType = eActionType.LostMana;
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.DamageType = eDamageType.None;
                // AbilityNameIndex was just set to -1, so a loss fallback is always assigned: the
                // stamina type and fallback for a line ending in stamina, else the mana fallback.
                if (Line.EndsWith("stamina") || Line.EndsWith("stamina."))
                {
                    TempLogItem.ActionType = eActionType.LostStamina;
                    TempLogItem.AbilityNameIndex = gUnkownStaminaLossAbilityIndex;
                }
                else if (TempLogItem.AbilityNameIndex == -1)
                    TempLogItem.AbilityNameIndex = gUnkownManaLossAbilityIndex;

                if (TempLogItem.Victim.EntType == 0 || TempLogItem.Victim.EntType == eEntityType.None)
                {
                    TempLogItem.Victim = TempLogItem.Attacker;
                }
            }
            else
            {
                throw new Exception("ParseLogItemsStartingWithYour had unhandled information: ");
            }

            return true;
        }

        /// <summary>
        /// Parses the rest of a line whose attacker ParseLine already took from a possessive name,
        /// so Line starts after "&lt;owner&gt;'s ". It first handles the offhand, afflicts and died
        /// forms, then detects a pet or ability name at the front, and finally picks a branch by
        /// the verb that remains.
        /// </summary>
        private Boolean ParseLogItemsStartingWithS(ref stLogItem TempLogItem, string Line)
        {
            int indexOfNextSpace;

            if (Line.StartsWith("offhand "))
            {
                Line = Line.Remove(0, "offhand ".Length);
                
                // Example: "offhand slashes Abcd for 20." loses "slashes " here. Removing up to
                // and including " for" leaves " 20."; once the period is cut, Int32.Parse accepts
                // the leading space and gives 20.
                TempLogItem.DamageType = GetDamageType(ref Line, true);

                indexOfNextSpace = Line.IndexOf(" for ");
                String TempString = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString, ref TempLogItem);
                
                Line = Line.Remove(0, (indexOfNextSpace + "for ".Length));
                Line = Line.Substring(0, Line.Length - 1);
                TempLogItem.ActionValue = Int32.Parse(Line);
                TempLogItem.ActionType = eActionType.Damage;
                TempLogItem.AbilityNameIndex = gOffhandDmgAbilityIndex;
                return true;
            }

            // Example: "Efgh afflicts Abcd with Bleed" has " afflicts " at 4 and " with " at 18.
            // The attacker becomes "Efgh", 14 characters are cut, the victim is the 4 characters
            // "Abcd", and cutting 4 + 6 more leaves "Bleed".
            if ((indexOfNextSpace = Line.IndexOf(" with ")) != -1)
            {
                int indexOfNextSpace2 = 0;
                if ((indexOfNextSpace2 = Line.IndexOf(" afflicts ")) != -1)
                {
                    String VictimName = Line.Substring(0, indexOfNextSpace2);
                    SetAttackerInfo(ref VictimName, ref TempLogItem);
                    indexOfNextSpace2 += " afflicts ".Length;
                    Line = Line.Remove(0, indexOfNextSpace2);
                    VictimName = Line.Substring(0, indexOfNextSpace - indexOfNextSpace2);
                    SetVictimInfo(ref VictimName, ref TempLogItem);


                    Line = Line.Remove(0, indexOfNextSpace - indexOfNextSpace2 + " with ".Length);
                    TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Line, true);
                    TempLogItem.ActionType = eActionType.Debuff;
                    TempLogItem.DamageType = eDamageType.None;

                    return true;
                }
            }

            // For "<pet> died." after an owner's possessive, the victim is looked up in gNPCList
            // with the owner, the previous attacker, and the attacker is cleared.
            if (Line.EndsWith("died."))
            {
                String TempString = Line.Remove(Line.Length - " died.".Length);
                stEntityInfo TempEntityInfo = TempLogItem.Attacker;
                TempLogItem.Attacker.EntIndex = 0;
                TempLogItem.Attacker.EntType = eEntityType.None;
                TempLogItem.AbilityNameIndex = -1;
                TempLogItem.ActionType = eActionType.Died;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.Victim = EntityLists.gNPCList.GetItem(ref TempString, TempEntityInfo);
                return true;
            }


            String PetName = null;
            // A pet name is only looked for when the line has at least two spaces. The first word,
            // with any "'s" cut, is the candidate.
            indexOfNextSpace = Line.IndexOf(' ');
            int secondIndexOfNextSpace = Line.IndexOf(' ', indexOfNextSpace + 1);
            if (secondIndexOfNextSpace != -1)
            {
                PetName = Line.Substring(0, indexOfNextSpace );
                if (PetName.EndsWith("'s"))
                {
                    PetName = PetName.Remove(PetName.Length - "'s".Length);
                }
                indexOfNextSpace++;
                String ActionName = Line.Substring(indexOfNextSpace, secondIndexOfNextSpace - indexOfNextSpace);
                // Example: in "Abcd absorbed 200 damage." the second word starts at 5, so parsing
                // starts at 14 and the next space at 17 gives 200. This applies only when looking
                // the current attacker up again by name gives a type other than None.
                if (ActionName.StartsWith("absorbed"))//<owner>'s <pet> absorbed xx
                {
                    String TempString = EntityLists.GetEntityName(TempLogItem.Attacker);
                    stEntityInfo TempAttackerInfo = EntityLists.GetEntityInformation(ref TempString, TempString.GetHashCode(), false);
                    if (TempAttackerInfo.EntType != eEntityType.None)
                    {
                        TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref PetName, TempAttackerInfo);

                        int iStartParse = "absorbed".Length + indexOfNextSpace + 1;
                        int indexOfIStart = Line.IndexOf(' ', iStartParse);
                        String ValueString = Line.Substring(iStartParse, indexOfIStart - iStartParse);
                        TempLogItem.ActionValue = Int32.Parse(ValueString);
                        TempLogItem.DamageType = eDamageType.None;
                        TempLogItem.Victim.EntType = eEntityType.None;
                        TempLogItem.ActionType = eActionType.Absorbed;
                        return true;
                    }
                }
                // If the first word is a known pet, it replaces the attacker, looked up with the
                // previous attacker, and is cut from the line together with its space.
                if (GameLogParser.Lists.EntityStaticList.IsPet(ref PetName, eGame.Error))
                {
                    stEntityInfo AttackerPet = TempLogItem.Attacker;
                    stEntityInfo NewAttackerPet = EntityLists.gNPCList.GetItem(ref PetName, AttackerPet);
                    TempLogItem.Attacker = NewAttackerPet;
                    Line = Line.Remove(0, indexOfNextSpace);
                }
            }

            // indexOfNextSpace is the start of the first action keyword. 0 means the line begins
            // with the verb, so no ability name comes before it.
            indexOfNextSpace = GetIndexOfTextAfterActionName(ref Line);
            if (indexOfNextSpace == -1)
            {
                throw new Exception("ParseLogItemsStartingWithS failed to GetIndexOfTextAfterActionName: ");
            }
            if (indexOfNextSpace > 0)
            {
                // If the text before the keyword is itself a pet name, that pet becomes the
                // attacker and the line is cut to start at the verb. Setting 0 records that no
                // ability name remains.
                string temp = Line.Substring(0, indexOfNextSpace - 1);
                int hash = temp.GetHashCode();
                if (GameLogParser.Lists.EntityStaticList.IsPet(ref temp, eGame.Error))
                {
                    String PetOwnerName = EntityLists.GetEntityName(TempLogItem.Attacker);
                    int PetOwnerHash = PetOwnerName.GetHashCode();
                    stEntityInfo TempAttackerInfo = EntityLists.GetEntityInformation(ref PetOwnerName, PetOwnerHash, false);
                    TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref temp, TempAttackerInfo);
                    Line = Line.Remove(0, temp.Length + 1);
                    indexOfNextSpace = 0;
                }
            }

            // No ability text comes before the verb, so the ability is cleared and the fallbacks
            // below apply.
            if (indexOfNextSpace == 0)
            {
                TempLogItem.AbilityNameIndex = -1;
            }
            else
            {
                //handle :<pet> hits xxx for 434.
                //                 
                //the rest just have an ability name or nothing,
                //<name> succumbed to the effects of Valiant Strike.
                //<name> succumbed to the effects of Valiant Strike (Rank 3).
                //handle nested ().
                int indexOfRankParantesesStart = Line.IndexOf("(Rank ");
                // Example: "Valiant Strike (Rank 3) hits Abcd for 40." has "(Rank " at 15 and ')'
                // at 22, so the end is 24, the start of "hits". It is used because 24 is below 41
                // - 5, and the ability text becomes "Valiant Strike (Rank 3)".
                if (indexOfRankParantesesStart != -1)
                {
                    int endOfRankParantesesProp = Line.IndexOf(')', indexOfRankParantesesStart) + 2;
                    
                    if (endOfRankParantesesProp < Line.Length - 5)
                    {
                        indexOfNextSpace = endOfRankParantesesProp;
                    }
                }
                else
                {
                    //:<pet> hits <name> for -393.
                    //:<name> heals <name> for 0.
                    indexOfRankParantesesStart = Line.IndexOf(" hits ");
                    // When " hits " is absent, " heals " is tried. If either is found, the start
                    // of its verb replaces the keyword position; otherwise the position found
                    // earlier is kept.
                    if (indexOfRankParantesesStart == -1)
                    {
                        indexOfRankParantesesStart = Line.IndexOf(" heals ");
                    }
                    if (indexOfRankParantesesStart != -1)
                    {
                        indexOfNextSpace = indexOfRankParantesesStart + 1;
                    }
                }


                // The ability text ends one character before the verb, dropping the space, and the
                // line then starts at the verb.
                String TempString = Line.Substring(0, indexOfNextSpace-1);
                Line = Line.Remove(0, indexOfNextSpace);

                // A "<name>'s " prefix inside the ability text is checked. If the name resolves
                // and differs from the current attacker's name, the attacker becomes that name
                // looked up in gNPCList with the current attacker. Once the name resolves, the
                // prefix is cut either way.
                indexOfNextSpace = TempString.IndexOf("'s "); //can be created with TempLogItem.Attacker + "'s " + TempString
                if (indexOfNextSpace != -1)
                {
                    String AttackerName = TempString.Substring(0, indexOfNextSpace);
                    stEntityInfo AttackerInfo = EntityLists.GetEntityInformation(ref AttackerName, AttackerName.GetHashCode(), true);
                    if (AttackerInfo.EntType != eEntityType.None)
                    {
                        String OriginalAttacker = EntityLists.GetEntityName(TempLogItem.Attacker);
                        if (AttackerName != OriginalAttacker)
                        {
                            AttackerInfo = TempLogItem.Attacker;
                            TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref AttackerName, AttackerInfo);
                        }

                        TempString = TempString.Remove(0, AttackerName.Length + "'s ".Length); //horror hard coding that will die in the future
                    }
                }
                
                // An empty remainder leaves AbilityNameIndex at -1 so that the fallbacks in the
                // branches can set it.
                if (String.IsNullOrEmpty(TempString) == false)
                {
                    TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
                }
            }


            // RemoveWord is true, so a leading melee verb such as "slashes" is cut, and the branch
            // below expects "<victim> for <value>.".
            TempLogItem.DamageType = GetDamageType(ref Line, true);

            if (TempLogItem.DamageType != eDamageType.Unkown)
            {
                //<name> hit <name> for 380 physical effective.
                indexOfNextSpace = Line.IndexOf(" for ");
                String VictimName = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref VictimName, ref TempLogItem);
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingWithS failed get index of 'for ': ");
                }
                // Example: "Abcd for 35." loses everything up to and including " for", leaving "
                // 35" once the period is cut; Int32.Parse accepts the leading space.
                Line = Line.Remove(0, indexOfNextSpace + "for ".Length);
                Line = Line.Remove(Line.Length - 1);

                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Damage;
                TempLogItem.ActionValue = Int32.Parse(Line);

                if (TempLogItem.AbilityNameIndex == -1)
                {
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex; //This is a white hand damage,
                }
            }
            //<name> heals <name> for 1.
            else if (Line.StartsWith("heals "))
            {
                // Example: "heals Abcd for 164." gives victim "Abcd" and value 164. Heals that
                // name no ability get the unknown-heal index.
                Line = Line.Remove(0, "heals ".Length);
                indexOfNextSpace = Line.IndexOf(" for ");
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingWithS failed get index of space after heals: ");
                }
                String TempString = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString, ref TempLogItem);

                Line = Line.Remove(0, indexOfNextSpace + "for ".Length);
                Line = Line.Remove(Line.Length - 1);
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.ActionValue = Int32.Parse(Line);

                if (TempLogItem.AbilityNameIndex == -1)
                {
                    TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                }
            }
            else if (Line.StartsWith("hit "))
            {
                // LastIndexOf takes the last "for ", and the victim is the text before the space
                // that precedes it. "Abcd for 27 fire effective." gives 27 and the type read from
                // "fire effective.".
                Line = Line.Remove(0, "hit ".Length);
                indexOfNextSpace = Line.LastIndexOf("for ");
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingWithS failed get index of 'for ': ");
                }
                String ValueString = Line.Substring(0, indexOfNextSpace-1);
                SetVictimInfo(ref ValueString, ref TempLogItem);
                Line = Line.Remove(0, indexOfNextSpace + "for ".Length);
                indexOfNextSpace = Line.IndexOf(' ');

                if (indexOfNextSpace == -1)
                {
                    TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, Line.Length - 1));
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ActionType = eActionType.Damage;
                }
                else
                {
                    TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfNextSpace));
                    Line = Line.Remove(0, indexOfNextSpace + 1);
                    TempLogItem.DamageType = GetDamageType(ref Line, false);
                    TempLogItem.ActionType = eActionType.Damage;
                }
            }
            else if (Line.StartsWith("hits "))
            {
                Line = Line.Remove(0, "hits ".Length);
                indexOfNextSpace = Line.LastIndexOf("for ");
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingWithS failed get index of 'for ': ");
                }

                // Victim text starting with "Your " is a pet of the player. Text containing an
                // apostrophe is tried as "<owner>'s <pet>" and used when the pet part resolves.
                // Anything else goes to SetVictimInfo.
                Boolean SpecialParse = false;
                String ValueString = Line.Substring(0, indexOfNextSpace-1);
                if(ValueString.StartsWith("Your "))
                {
                    ValueString = ValueString.Remove(0, "Your ".Length);
                    TempLogItem.Victim = EntityLists.gNPCList.GetItem(ref ValueString, gCurrentPlayerInfo);
                }
                else
                {
                    int StartParse = Line.IndexOf('\'');
                    if(StartParse != -1)
                    {
                        //<pet>'s mark hits <name>'s body for 131 cold effective.
                        StartParse += 3;

                        // StartParse skips the "'s " after the apostrophe. The pet text runs up to
                        // "for " and is trimmed of the space before it.
                        String Temp = Line.Substring(StartParse, indexOfNextSpace - StartParse).Trim();
                        
                        int HashCode = Temp.GetHashCode();
                        stEntityInfo VictimOwnerInfo1 = EntityLists.GetEntityInformation(ref Temp, HashCode, true);
                        if(VictimOwnerInfo1.EntType != eEntityType.None)
                        {
                            stEntityInfo VictimOwnerInfo;
                            String OwnerName = Line.Substring(0, StartParse - 3);
                            VictimOwnerInfo = EntityLists.GetEntityInformation(ref OwnerName, OwnerName.GetHashCode(), false);

                            TempLogItem.Victim = EntityLists.gNPCList.GetItem(ref Temp, VictimOwnerInfo);
                            SpecialParse = true;
                        }
                    }
                }
                if (SpecialParse == false)
                {
                    SetVictimInfo(ref ValueString, ref TempLogItem);
                }

                Line = Line.Remove(0, indexOfNextSpace + "for ".Length);
                indexOfNextSpace = Line.IndexOf(' ');

                if (indexOfNextSpace == -1 && Line.EndsWith("."))
                {
                    Line = Line.Remove(Line.Length - 1);
                }

                if (indexOfNextSpace == -1)
                {
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    Line = "";
                }
                else
                {
                    TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfNextSpace));
                }
                
                //valid strings are damage. or just damage
                int NextSubstring = " damage.".Length + indexOfNextSpace;
                // Example: in "40 damage." the space is at 2, so NextSubstring is 10, equal to the
                // length, and the type is None. "40 fire damage." is longer, and its type comes
                // from "fire damage.".
                if (Line.Length == 0 || Line.Length == NextSubstring)
                {
                    TempLogItem.DamageType = eDamageType.None;
                }
                else
                {
                    ValueString = Line.Substring(indexOfNextSpace + 1);
                    TempLogItem.DamageType = GetDamageType(ref ValueString, false);
                }
                // A hit with no ability found earlier counts as white damage.
                if (TempLogItem.AbilityNameIndex == -1)
                {
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                }
                TempLogItem.ActionType = eActionType.Damage;
            }
            else if (Line.StartsWith("crits "))
            {
                // Same victim handling as the hits branch, plus the critical flag. Here a space
                // must follow the number, and a remainder exactly as long as "damage." means no
                // damage type.
                Line = Line.Remove(0, "crits ".Length);
                TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                indexOfNextSpace = Line.LastIndexOf("for ");
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingWithS failed get index of 'for ': ");
                }
                Boolean SpecialParse = false;
                String ValueString = Line.Substring(0, indexOfNextSpace-1);
                if (ValueString.StartsWith("Your "))
                {
                    ValueString = ValueString.Remove(0,"Your ".Length);
                    TempLogItem.Victim = EntityLists.gNPCList.GetItem(ref ValueString, gCurrentPlayerInfo);
                }
                else
                {
                    int StartParse = Line.IndexOf('\'');
                    if(StartParse != -1)
                    {
                        StartParse += 3;

                        String Temp = Line.Substring(StartParse, indexOfNextSpace - StartParse).Trim();
                        int HashCode = Temp.GetHashCode();
                        stEntityInfo VictimOwnerInfo1 = EntityLists.GetEntityInformation(ref Temp, HashCode, true);
                        if(VictimOwnerInfo1.EntType != eEntityType.None)
                        {
                            stEntityInfo VictimOwnerInfo;
                            String OwnerName = Line.Substring(0, StartParse - 3);
                            VictimOwnerInfo = EntityLists.GetEntityInformation(ref OwnerName, OwnerName.GetHashCode(), false);

                            TempLogItem.Victim = EntityLists.gNPCList.GetItem(ref Temp, VictimOwnerInfo);
                            SpecialParse = true;
                        }
                    }
                }
                if (SpecialParse == false)
                {
                    SetVictimInfo(ref ValueString, ref TempLogItem);
                }

                Line = Line.Remove(0, indexOfNextSpace + "for ".Length);

                indexOfNextSpace = Line.IndexOf(' ');
                TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfNextSpace));
                Line = Line.Remove(0, indexOfNextSpace + 1);

                if (Line.Length != "damage.".Length)
                {
                    TempLogItem.DamageType = GetDamageType(ref Line, false);
                }
                else
                {
                    TempLogItem.DamageType = eDamageType.None;
                }
                TempLogItem.ActionType = eActionType.Damage;
            }
            //<name> lost 409 stamina.
            else if(Line.StartsWith("lost "))
            {
                // "lost 409 stamina." leaves "409 " for parsing. The victim starts as the player,
                // so the fallback below only applies when the cached player has no type. A line
                // ending in neither word keeps its text and fails to parse.
                Line = Line.Remove(0, "lost ".Length);
                TempLogItem.Victim = gCurrentPlayerInfo;
                if (Line.EndsWith("mana."))
                {
                    Line = Line.Remove(Line.Length - "mana.".Length);
                    TempLogItem.ActionType = eActionType.LostMana;
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownManaLossAbilityIndex;
                }
                else if (Line.EndsWith("stamina") || Line.EndsWith("stamina."))
                {
                    Line = Line.Remove(Line.LastIndexOf("stamina"));
                    TempLogItem.ActionType = eActionType.LostStamina;
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownStaminaLossAbilityIndex;
                }

                if (TempLogItem.Victim.EntType == 0 || TempLogItem.Victim.EntType == eEntityType.None)
                {
                    TempLogItem.Victim = TempLogItem.Attacker;
                }

                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionValue = Int32.Parse(Line);
            }
            else if (Line.StartsWith("with "))
            {
                // "with <ability>" records a cast of that ability with no value.
                Line = Line.Remove(0, "with ".Length);
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Line, true);
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.ActionValue = 0;
                TempLogItem.DamageType = eDamageType.None;
            }
            else if (Line.StartsWith("affects "))
            {
                // "affects Abcd with <ability>" gives victim "Abcd" and a cast of the text after "
                // with ".
                Line = Line.Remove(0, "affects ".Length);
                indexOfNextSpace = Line.IndexOf(" with ");
                String TempString = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString, ref TempLogItem);
                Line = Line.Substring((indexOfNextSpace + " with ".Length));
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Line, true);
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.ActionValue = 0;
                TempLogItem.DamageType = eDamageType.None;
            }
            //<pet>'s mark absorbed 200 damage.
            else if (Line.StartsWith("absorbed "))
            {
                // Example: "absorbed 200 damage." gives start 9 and end 12, so the value is 200.
                int start = "absorbed ".Length;
                int end = Line.IndexOf(' ', start+1);
                String ValueString = Line.Substring(start, end - start);
                TempLogItem.ActionValue = Int32.Parse(ValueString);
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Absorbed;
            }
            else if (Line.StartsWith("offhand"))
            {
                // The offhand check at the top runs before any pet or ability prefix is cut, so
                // this branch catches offhand lines that appear only after such a cut.
                Line = Line.Remove(0, "offhand ".Length);

                TempLogItem.DamageType = GetDamageType(ref Line, true);

                indexOfNextSpace = Line.IndexOf(" for ");
                String TempString = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString, ref TempLogItem);
                if (Line.EndsWith("."))
                {
                    Line = Line.Remove(Line.Length - 1);
                }
                // The value is read after " for " once a trailing period is cut.
                TempLogItem.ActionValue = Int32.Parse(Line.Substring(indexOfNextSpace + " for ".Length));

                TempLogItem.ActionType = eActionType.Damage;
                TempLogItem.AbilityNameIndex = gOffhandDmgAbilityIndex;
            }
            else if (Line.StartsWith("casts"))
            {
                //<pet> casts <ability>.
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.DamageType = eDamageType.None;
                Line = Line.Substring("casts ".Length);
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Line, true);
            }
            else if (Line.StartsWith("misses."))
            {
                //<pet> misses.
                TempLogItem.ActionType = eActionType.Missed;
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.AbilityNameIndex = -1;
            }
            else if (Line.StartsWith("dodged "))
            {
                // For "dodged your <ability>." the player is the victim and the line has no value.
                // Text not starting with "your " throws.
                Line = Line.Remove(0, "dodged ".Length);
                //<name> dodged your Guard.
                //<name> dodged your Wild Slash.
                if (!Line.StartsWith("your "))
                {
                    throw new Exception("Line does not have Your in it the dodge ");
                }

                TempLogItem.ActionType = eActionType.Dodged;
                TempLogItem.Victim = gCurrentPlayerInfo;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.AbilityNameIndex = -1;
            }
            //<name> mitigated 21 additional physical damage from your attack.
            //<name> mitigated 11 physical damage from your attack.
            else if (Line.StartsWith("mitigated"))
            {
                // Example: "mitigated 21 additional physical damage ..." gives start 10 and end
                // 12, so the value is 21. It is recorded as Immune, and the victim falls back to
                // the attacker when none was set.
                int start = "mitigated ".Length;
                int end = Line.IndexOf(' ', start + 1);
                String ValueString = Line.Substring(start, end - start);
                TempLogItem.ActionValue = Int32.Parse(ValueString);
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Immune;
                if (TempLogItem.Victim.EntType == eEntityType.None || TempLogItem.Victim.EntType == 0)
                {
                    TempLogItem.Victim = TempLogItem.Attacker;
                }
            }
            else
            {
                throw new Exception("ParseLogItemsStartingWithS found unhanded data ");
            }

            return true;
        }

        /// <summary>
        /// Handles lines that start with a plain name. The earliest padded verb marks where the
        /// attacker name ends. The verb then picks a branch for effects, melee verbs, hits, casts,
        /// losses, heals, absorbs, gains or mitigation; anything else throws.
        /// </summary>
        private Boolean ParseLogItemsStartingName(ref stLogItem TempLogItem, string Line)
        {
            if (Line.EndsWith(" move."))
            {
                ParseAttackBlockLines(ref TempLogItem, Line);
                return true;
            }

            // Example: "Abcd crushes Efgh for 35." has " crushes " at 4, so 5 is returned and the
            // attacker is "Abcd".
            int indexOfNextSpace = GetIndexOfAfterAttackerName2(ref Line);
            if (indexOfNextSpace == -1)
            {
                // Lines without any marker can still be "<name> misses." or "<name> died."; all
                // others reach the throw below.
                if (Line.EndsWith(" misses."))
                {
                    String TempStringBlaBla = Line.Substring(0, Line.Length - " misses.".Length);
                    SetAttackerInfo(ref TempStringBlaBla, ref TempLogItem);
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.Victim.EntType = eEntityType.None;
                    TempLogItem.ActionType = eActionType.Missed;
                    return true;
                }
                else if (Line.EndsWith(" died."))
                {
                    String TempStringBlaBla = Line.Substring(0, Line.Length - " died.".Length);
                    SetVictimInfo(ref TempStringBlaBla, ref TempLogItem);
                    TempLogItem.Attacker.EntIndex = 0;
                    TempLogItem.Attacker.EntType = eEntityType.None;
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ActionType = eActionType.Died;
                    return true;
                }
            }

            if (Line.StartsWith("You start casting Social Ability:"))
            {
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return true;
            }



            if (indexOfNextSpace == -1)
            {
                throw new Exception("ParseLogItemsStartingName failed get index of ' ': ");
            }

            // Drops the space before the verb to leave the attacker name.
            String TempString = Line.Substring(0, indexOfNextSpace - 1);

            if (TempString.EndsWith(" critically"))
            {
                TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                TempString = TempString.Remove(TempString.Length - " critically".Length);
            }

            SetAttackerInfo(ref TempString, ref TempLogItem);

            Line = Line.Remove(0, indexOfNextSpace);
            // Order matters: afflicts and affects are tested before the melee test, and the melee
            // test both assigns DamageType and cuts the verb when it matches.
            if (Line.StartsWith("afflicts"))
            {
                Line = Line.Remove(0, "afflicts ".Length);
                indexOfNextSpace = Line.IndexOf(" with ");
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingName failed get index of 'with': ");
                }
                TempString = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString, ref TempLogItem);

                TempString = Line.Substring(indexOfNextSpace + " with ".Length);
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Debuff;
            }
            else if (Line.StartsWith("affects"))
            {
                //<name> affects <name> with Protection of the Exile.
                Line = Line.Remove(0, "affects ".Length);
                indexOfNextSpace = Line.IndexOf(" with ");
                if (indexOfNextSpace == -1)
                {
                    throw new Exception("ParseLogItemsStartingName failed get index of 'with': ");
                }
                TempString = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString, ref TempLogItem);

                TempString = Line.Substring(indexOfNextSpace + " with ".Length);
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Buff;
            }
            else if ((TempLogItem.DamageType = GetDamageTypeName(ref Line)) != eDamageType.Unkown)
            {
                //<name> crushes <name> for 35.
                indexOfNextSpace = Line.IndexOf(" for ");
                // With "Efgh for 35." the victim is "Efgh". The value starts at 9 and runs to one
                // character before the end, so "35" is parsed.
                String TempString2 = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString2, ref TempLogItem);

                indexOfNextSpace = indexOfNextSpace + " for ".Length;
                Line = Line.Substring(indexOfNextSpace, Line.Length - (indexOfNextSpace + 1));
                TempLogItem.ActionValue = Int32.Parse(Line);
                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                TempLogItem.ActionType = eActionType.Damage;
            }
            else if (Line.StartsWith("hits"))
            {
                //<name> hits <name> for 68.
                Line = Line.Remove(0, "hits ".Length);
                // "hits Efgh for 68 fire damage." leaves "68 fire damage" once the period is cut.
                // It ends in "damage", so 68 is the value and the type comes from "fire damage".
                indexOfNextSpace = Line.IndexOf(" for ");
                TempString = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString, ref TempLogItem);

                indexOfNextSpace = indexOfNextSpace + " for ".Length;
                Line = Line.Substring(indexOfNextSpace, Line.Length - (indexOfNextSpace + 1));
                if (Line.EndsWith("damage"))
                {
                    indexOfNextSpace = Line.IndexOf(' ');
                    String TempString2 = Line.Substring(indexOfNextSpace + 1);
                    TempLogItem.DamageType = GetDamageType(ref TempString2, false);
                    TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfNextSpace));
                }
                else
                {
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    TempLogItem.DamageType = eDamageType.None;
                }

                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;  //this is most likely white hand damage
                TempLogItem.ActionType = eActionType.Damage;
            }
            //<name> casts <ability>.
            else if (Line.StartsWith("casts"))
            {
                TempString = Line.Remove(0, "casts ".Length);
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempString, true);
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.Victim.EntType = eEntityType.None;
            }
            //<name> lost 499 stamina.
            else if (Line.StartsWith("lost"))
            {
                // The victim starts as None here, so after a loss the victim is always the
                // attacker. Text with neither resource word throws.
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.Victim.EntType = eEntityType.None;
                Line = Line.Remove(0, "lost ".Length);
                if (Line.EndsWith("mana."))
                {
                    TempLogItem.ActionType = eActionType.LostMana;
                    Line = Line.Substring(0, Line.Length - "mana.".Length);
                    TempLogItem.ActionValue = Int32.Parse(Line);
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownManaLossAbilityIndex;

                    if (TempLogItem.Victim.EntType == eEntityType.None || TempLogItem.Victim.EntType == 0)
                    {
                        TempLogItem.Victim = TempLogItem.Attacker;
                    }
                }
                else if (Line.EndsWith("stamina") || Line.EndsWith("stamina."))
                {
                    TempLogItem.ActionType = eActionType.LostStamina;

                    if (Line.EndsWith("stamina."))
                    {
                        Line = Line.Substring(0, Line.Length - "stamina.".Length);
                    }
                    else
                    {
                        Line = Line.Substring(0, Line.Length - "stamina".Length);
                    }
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownStaminaLossAbilityIndex;
                    TempLogItem.ActionValue = Int32.Parse(Line);

                    if (TempLogItem.Victim.EntType == eEntityType.None || TempLogItem.Victim.EntType == 0)
                    {
                        TempLogItem.Victim = TempLogItem.Attacker;
                    }
                }
                else
                {
                    throw new Exception("ParseLogItemsStartingName failed to parse line: ");
                }
            }
                //<name> heals <name> for 164.
            else if (Line.StartsWith("heals"))
            {
                Line = Line.Remove(0, "heals ".Length);
                indexOfNextSpace = Line.IndexOf(" for ");
                String VictimName = Line.Substring(0, indexOfNextSpace);
                // For "<owner>'s <pet>" the pet becomes the victim only if it is a known pet;
                // otherwise the victim keeps its reset values. A value that does not parse becomes
                // 0 instead of failing the line.
                int IndexOfApostrifeAfterName = Line.IndexOf('\'');
                if (IndexOfApostrifeAfterName != -1)
                {
                    String VictimOwner = Line.Substring(0, IndexOfApostrifeAfterName);
                    IndexOfApostrifeAfterName += 3;
                    String RealVictimName = Line.Substring(IndexOfApostrifeAfterName, indexOfNextSpace - IndexOfApostrifeAfterName);
                    if(GameLogParser.Lists.EntityStaticList.IsPet(ref RealVictimName, eGame.Error))
                    {
                        stEntityInfo VictimOwnerInfo = EntityLists.GetEntityInformation(ref VictimOwner, VictimOwner.GetHashCode(), true);
                        TempLogItem.Victim = EntityLists.gNPCList.GetItem(ref RealVictimName, VictimOwnerInfo);
                    }
                }
                else
                {
                    SetVictimInfo(ref VictimName, ref TempLogItem);
                }
                indexOfNextSpace = indexOfNextSpace + " for ".Length;
                Line = Line.Substring(indexOfNextSpace, Line.Length - (indexOfNextSpace + 1));
                int TemporaryValue;
                if (Int32.TryParse(Line, out TemporaryValue))
                {
                    TempLogItem.ActionValue = TemporaryValue;
                }
                else
                {
                    TempLogItem.ActionValue = 0;
                }

                if (TempLogItem.AbilityNameIndex == -1)
                {
                    TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                }

                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.DamageType = eDamageType.None;
            }
            //<name> hit <name> for 27 fire effective.
            else if (Line.StartsWith("hit"))
            {
                Line = Line.Remove(0, "hit ".Length);
                indexOfNextSpace = Line.IndexOf(" for ");
                String TempString2 = Line.Substring(0, indexOfNextSpace);
                SetVictimInfo(ref TempString2, ref TempLogItem);
                indexOfNextSpace = indexOfNextSpace + " for ".Length;
                Line = Line.Substring(indexOfNextSpace, Line.Length - (indexOfNextSpace + 1));
                indexOfNextSpace = Line.IndexOf(' ');
                TempLogItem.ActionValue = Int32.Parse(Line.Substring(0, indexOfNextSpace));
                TempLogItem.ActionType = eActionType.Damage;
                TempString = Line.Substring(indexOfNextSpace + 1);
                TempLogItem.DamageType = GetDamageType(ref TempString, false);
            }
            //<name> absorbed 40 points from Blazing Shield!.
            else if (Line.StartsWith("absorbed "))
            {
                Line = Line.Remove(0, "absorbed ".Length);

                indexOfNextSpace = Line.IndexOf("points");

                // "absorbed 40 points ..." leaves "40 ", which parses with its trailing space.
                Line = Line.Substring(0, indexOfNextSpace);
                TempLogItem.ActionValue = Int32.Parse(Line);
                TempLogItem.Victim.EntType = eEntityType.None;
                TempLogItem.ActionType = eActionType.Absorbed;
                TempLogItem.DamageType = eDamageType.None;
            }
            //<name> gained 19 mana
            else if (Line.StartsWith("gained "))
            {
                // "gained 19 mana." loses its period and " mana" to give 19. The victim falls back
                // to the attacker when its type is None or 0.
                Line = Line.Remove(0, "gained ".Length);

                if (Line.EndsWith("."))
                {
                    Line = Line.Remove(Line.Length - 1);
                }

                if (Line.EndsWith(" stamina"))
                {
                    TempLogItem.ActionType = eActionType.GainedStamina;
                    Line = Line.Remove(Line.Length - " stamina".Length);
                    
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownStaminaGainAbilityIndex;
                }
                else if (Line.EndsWith(" mana"))
                {
                    TempLogItem.ActionType = eActionType.GainedMana;
                    Line = Line.Remove(Line.Length - " mana".Length);
                    if (TempLogItem.AbilityNameIndex == -1)
                        TempLogItem.AbilityNameIndex = gUnkownManaGainAbilityIndex;
                }
                else
                {
                    throw new Exception("Expected stamina line found something else");
                }

                if (TempLogItem.Victim.EntType == eEntityType.None || TempLogItem.Victim.EntType == 0)
                {
                    TempLogItem.Victim = TempLogItem.Attacker;
                }
                TempLogItem.ActionValue = Int32.Parse(Line);
                TempLogItem.DamageType = eDamageType.None;
            }
            else if (Line.StartsWith("mitigated "))
            {
                // Recorded as Absorbed with the victim type set to Error. The value is the word
                // after "mitigated ".
                int start = "mitigated ".Length;
                int end = Line.IndexOf(' ', start+1);
                String ValueString = Line.Substring(start, end - start);
                TempLogItem.ActionValue = Int32.Parse(ValueString);
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionType = eActionType.Absorbed;
                TempLogItem.Victim.EntType = eEntityType.Error;
            }
            else
            {
                throw new Exception("ParseLogItemsStartingName failed to parse line: ");
            }

            return true;
        }

        /// <summary>
        /// Returns the index of the first apostrophe anywhere in the line that is followed by a
        /// space or 's', or -1. The last character is never tested because nothing follows it, and
        /// an empty line gives -1.
        /// </summary>
        private int IsLineStartingWithSingelApostrophe(ref string Line)
        {
            int LineLen = Line.Length;

            for (int i = 0; i < LineLen; i++)
            {
                if (i + 1 >= LineLen)
                {
                    return -1;
                }
                if (Line[i] == '\'')
                {
                    if (Line[i + 1] == ' '
                        || Line[i + 1] == 's')
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Resolves victim text into TempLogItem.Victim. "&lt;owner&gt;'s &lt;pet&gt;" and "Your
        /// &lt;pet&gt;" become a pet from gNPCList when the pet part resolves to a type other than
        /// None. Other text is looked up whole, with Self mapped to the cached player.
        /// </summary>
        private void SetVictimInfo(ref String EntName, ref stLogItem TempLogItem)
        {
            // Text with a leading or trailing space means a split landed in the wrong place;
            // throwing turns the line into a failed line.
            if (IsNameStringGood(ref EntName) == false)
            {
                throw new Exception("SetVictimInfo failed name check '" + EntName + "'");
            }

            // Example: "Your Wolf" has no "'s ", and "Your " at 0 sets the split at 4 with a skip
            // of 1. The pet part is "Wolf", and the owner text "Your" selects the player.
            int ApostofeAndS = EntName.IndexOf("'s ");
            int ApostofeAndS_2 = "'s ".Length;

            if (ApostofeAndS == -1)
            {
                ApostofeAndS = EntName.IndexOf("Your ");
                if (ApostofeAndS == 0)
                {
                    ApostofeAndS = "Your".Length;
                    ApostofeAndS_2 = 1;
                }
            }

            if (ApostofeAndS != -1)
            {
                String TempString = EntName.Substring(ApostofeAndS + ApostofeAndS_2);
                int HashCode = TempString.GetHashCode();
                stEntityInfo VictimOwnerInfo1 = EntityLists.GetEntityInformation(ref TempString, HashCode, true);
                if (VictimOwnerInfo1.EntType != eEntityType.None)
                {
                    String OwnerName = EntName.Substring(0, ApostofeAndS);
                    stEntityInfo VictimOwnerInfo;
                    if (OwnerName == "Your")
                    {
                        VictimOwnerInfo = gCurrentPlayerInfo;
                    }
                    else
                    {
                        VictimOwnerInfo = EntityLists.GetEntityInformation(ref OwnerName, OwnerName.GetHashCode(), true);
                    }

                    TempLogItem.Victim = EntityLists.gNPCList.GetItem(ref TempString, VictimOwnerInfo);
                    return;
                }
            }

            stEntityInfo VictimInfo = EntityLists.GetEntityInformation(ref EntName, EntName.GetHashCode(), true);
            if (VictimInfo.EntType == eEntityType.Self)
            {
                TempLogItem.Victim = gCurrentPlayerInfo;
                return;
            }
            TempLogItem.Victim = VictimInfo;
        }

        /// <summary>
        /// Works like SetVictimInfo but writes TempLogItem.Attacker, with no "Your " case and no
        /// mapping of Self to the player.
        /// </summary>
        private void SetAttackerInfo(ref String EntName, ref stLogItem TempLogItem)
        {
            if (IsNameStringGood(ref EntName) == false)
            {
                throw new Exception("SetAttackerInfo failed name check '" + EntName + "'");
            }
            stEntityInfo AttackerInfo;

            int ApostofeAndS = EntName.IndexOf("'s ");

            if (ApostofeAndS != -1)
            {

                String TempString = EntName.Substring(ApostofeAndS + "'s ".Length);
                int HashCode = TempString.GetHashCode();
                stEntityInfo VictimOwnerInfo = EntityLists.GetEntityInformation(ref TempString, HashCode, true);
                if (VictimOwnerInfo.EntType != eEntityType.None)
                {
                    String OwnerName = EntName.Substring(0, ApostofeAndS);
                    AttackerInfo = EntityLists.GetEntityInformation(ref OwnerName, OwnerName.GetHashCode(), true);
                    TempLogItem.Attacker = EntityLists.gNPCList.GetItem(ref TempString, AttackerInfo);
                    return;
                }
            }

            AttackerInfo = EntityLists.GetEntityInformation(ref EntName, EntName.GetHashCode(), true);
            TempLogItem.Attacker = AttackerInfo;
        }

        /// <summary>
        /// Returns the earliest start of any action keyword, or -1. The Int32.MaxValue start value
        /// also serves as "not found".
        /// </summary>
        private int GetIndexOfTextAfterActionName(ref String LogText)
        {
            int ReturnIndex = Int32.MaxValue;

            for (int i = 0; i < gTextAfterActionName.Length; i++)
            {
                int TempIndex = LogText.IndexOf(gTextAfterActionName[i]);
                if (TempIndex != -1)
                {
                    if (TempIndex <= ReturnIndex)
                    {
                        ReturnIndex = TempIndex;
                    }
                }
            }

            if (ReturnIndex == Int32.MaxValue)
                return -1;

            return ReturnIndex;
        }

        /// <summary>
        /// Works like the other finders, but adds one so the result lands past the marker's leading
        /// space, on the verb itself.
        /// </summary>
        private int GetIndexOfAfterAttackerName2(ref String LogText)
        {
            int ReturnIndex = Int32.MaxValue;

            for (int i = 0; i < gTextAfterAttackerName2.Length; i++)
            {
                int TempIndex = LogText.IndexOf(gTextAfterAttackerName2[i]);
                if (TempIndex != -1)
                {
                    if (TempIndex <= ReturnIndex)
                    {
                        ReturnIndex = TempIndex;
                    }
                }
            }

            if (ReturnIndex == Int32.MaxValue)
                return -1;

            return ReturnIndex + 1;
        }

        /// <summary>
        /// Returns the earliest position of "for " or "with", or -1.
        /// </summary>
        private int GetIndexOfTextAfterVictimName(ref String LogText)
        {
            int ReturnIndex = Int32.MaxValue;

            for (int i = 0; i < gTextAfterVictimName.Length; i++)
            {
                int TempIndex = LogText.IndexOf(gTextAfterVictimName[i]);
                if (TempIndex != -1)
                {
                    if (TempIndex <= ReturnIndex)
                    {
                        ReturnIndex = TempIndex;
                    }
                }
            }

            if (ReturnIndex == Int32.MaxValue)
                return -1;

            return ReturnIndex;
        }

        /// <summary>
        /// Returns the earliest position of any entry in gTextAfterName, or -1.
        /// </summary>
        private int GetIndexOfTextAfterName(ref String LogText)
        {
            int ReturnIndex = Int32.MaxValue;

            for (int i = 0; i < gTextAfterName.Length; i++)
            {
                int TempIndex = LogText.IndexOf(gTextAfterName[i]);
                if (TempIndex != -1)
                {
                    if (TempIndex <= ReturnIndex)
                    {
                        ReturnIndex = TempIndex;
                    }
                }
            }

            if (ReturnIndex == Int32.MaxValue)
                return -1;

            return ReturnIndex;
        }

        /// <summary>
        /// Returns the earliest position of any entry in gTextAfterAttackerName, or -1.
        /// </summary>
        private int GetIndexOfAfterAttackerName(ref String LogText)
        {
            int ReturnIndex = Int32.MaxValue;

            for (int i = 0; i < gTextAfterAttackerName.Length; i++)
            {
                int TempIndex = LogText.IndexOf(gTextAfterAttackerName[i]);
                if (TempIndex != -1)
                {
                    if (TempIndex <= ReturnIndex)
                    {
                        ReturnIndex = TempIndex;
                    }
                }
            }

            if (ReturnIndex == Int32.MaxValue)
                return -1;

            return ReturnIndex;
        }

        /// <summary>
        /// Returns the earliest position of any padded verb in
        /// gTextAfterVictimNameOnlyParseLogLine, or -1.
        /// </summary>
        private int GetIndexOfTextAfterVictimNameOnlyParseLog(ref String LogText)
        {
            int ReturnIndex = Int32.MaxValue;

            for (int i = 0; i < gTextAfterVictimNameOnlyParseLogLine.Length; i++)
            {
                int TempIndex = LogText.IndexOf(gTextAfterVictimNameOnlyParseLogLine[i]);
                if (TempIndex != -1)
                {
                    if (TempIndex <= ReturnIndex)
                    {
                        ReturnIndex = TempIndex;
                    }
                }
            }

            if (ReturnIndex == Int32.MaxValue)
                return -1;

            return ReturnIndex;
        }

        /// <summary>
        /// Empty text passes. Otherwise only the first and last characters are checked for
        /// whitespace.
        /// </summary>
        private Boolean IsNameStringGood(ref String refText)
        {
            if (refText.Length == 0)
                return true;

            if (Char.IsWhiteSpace(refText[0]))
                return false;

            if (Char.IsWhiteSpace(refText[refText.Length - 1]))
                return false;

            return true;
        }

        /// <summary>
        /// Recognises only the third-person melee verbs and cuts the verb with its space when one
        /// is found. The text needs a space: with none, IndexOf gives -1 and Substring throws.
        /// </summary>
        private eDamageType GetDamageTypeName(ref String LineText)
        {
            eDamageType TempDamageType = eDamageType.Unkown;

            int endOfNextWord = LineText.IndexOf(' ');
            String TempWord = LineText.Substring(0, endOfNextWord);
            switch (TempWord)
            {
                case "crushes":
                    TempDamageType = eDamageType.Crushing;
                    break;

                case "pierces":
                    TempDamageType = eDamageType.Piercing;
                    break;

                case "slashes":

                    TempDamageType = eDamageType.Slashing;
                    break;
            }

            if (TempDamageType != eDamageType.Unkown)
            {
                LineText = LineText.Remove(0, endOfNextWord + 1); //so that "Unholy damage" Becomes "damage" since unholy is not a damge type it's a side number
            }

            return TempDamageType;
        }

        /// <summary>
        /// Maps the first word, in several verb and adjective forms, to a damage type. Text with no
        /// space returns Unkown unchanged. With RemoveWord, the matched word and its space are cut
        /// from the caller's string.
        /// </summary>
        private eDamageType GetDamageType(ref String LineText, Boolean RemoveWord)
        {
            eDamageType TempDamageType = eDamageType.Unkown;
            int endOfNextWord = LineText.IndexOf(' ');
            if (endOfNextWord == -1)
            {
                return eDamageType.Unkown;
            }

            String TempWord = LineText.Substring(0, endOfNextWord);
            switch (TempWord)
            {
                case "crush":
                case "crushes":
                case "crushing":
                    TempDamageType = eDamageType.Crushing;
                    break;

                case "pierce":
                case "pierces":
                case "piercing":
                    TempDamageType = eDamageType.Piercing;
                    break;

                case "slash":
                case "slashes":
                case "slashing":

                    TempDamageType = eDamageType.Slashing;
                    break;
                case "unholy":

                    TempDamageType = eDamageType.Unholy;
                    break;
                case "poison":

                    TempDamageType = eDamageType.Poison;
                    break;
                case "holy":

                    TempDamageType = eDamageType.Unholy;
                    break;
                case "fire":

                    TempDamageType = eDamageType.Fire;
                    break;
                case "frost":

                    TempDamageType = eDamageType.Frost;
                    break;
                case "electrical":

                    TempDamageType = eDamageType.Electrical;
                    break;
                case "drowning":

                    TempDamageType = eDamageType.Drowning;
                    break;
                case "shield":

                    TempDamageType = eDamageType.Shield;
                    break;
                case "siege":

                    TempDamageType = eDamageType.Siege;
                    break;
            }

            if (TempDamageType != eDamageType.Unkown)
            {
                if (RemoveWord == true)
                {
                    LineText = LineText.Remove(0, endOfNextWord + 1); //so that "Unholy damage" Becomes "damage" since unholy is not a damge type it's a side number
                }
            }

            return TempDamageType;
        }
    }
}
