/*
 * Turns a WoW combat log text file into stLogItem records in a shared LogStorage. ParseLog reads
 * the file line by line and hands each line to ParseLogLine. ParseLogLine parses the timestamp
 * with the year prefix from LogFileDate, splits the comma fields and maps the event name to an
 * eActionType. It then picks a ParseLineLengthN method by field count, which fills in attacker,
 * victim, ability, amount and school. Side amounts such as absorbed, blocked, resisted, overkill,
 * overheal and drain become extra items that the Do...Check helpers store at once.
 * DoWoWSpesificLogChecks reattributes or drops items that have no attacker, and every line updates
 * the shared reading statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using GuildStats_Shared_All;
using GameLogParser.LogUtilities;


namespace GameLogParser.Parser.WoW
{
    /// <summary>
    /// An instance holds the storage, statistics, filter window, year prefix and last seen own
    /// player. Entity and ability registries live in the static EntityLists, so every parser
    /// instance reads and writes the same lists. LogFileDate should be set before ParseLog, because
    /// ParseLogLine puts its year prefix in front of every timestamp it parses.
    /// </summary>
    public class WoWLogParser : iBaseParser
    {
        /// <summary>
        /// Both filter bounds start at DateTime.MinValue, which ParseLog treats as no bound. The
        /// nb-NO culture is kept for timestamp parsing in ParseLogLine. The White damage index goes
        /// into a static field, so each construction, including those made by CopyInstance, repeats
        /// the lookup and overwrites that field.
        /// </summary>
        public WoWLogParser()
        {
            // gNoOwner is the entity returned when the flags carry the COMBATLOG_OBJECT_NONE bit
            // and none of the player, NPC, pet or guardian bits: index 0, type None.
            gNoOwner = new stEntityInfo(0, eEntityType.None);
            gLogReadingStats = new stLogReadingStats();
            // The second argument is useUserOverride, so user overrides of that culture's settings
            // on the machine apply when timestamps are parsed.
            gCultureInfoNO = new System.Globalization.CultureInfo("nb-NO", true);

            string WhiteDamageAbilityName = "White damage";
            // This is the same ability name that the ten-, eleven- and eighteen-field layouts look
            // up for hits and misses that carry no ability name of their own.
            gWhiteHandDamageAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref WhiteDamageAbilityName, true);

            gFilterStartTime = DateTime.MinValue;
            gFilterEndTime = DateTime.MinValue;
        }

        #region id
        /// <summary>
        /// Always true for this parser. CopyInstance gives further instances that share storage,
        /// statistics, filter window and progress handlers.
        /// </summary>
        public bool MultiThreadedParsing { get { return true; } }
        /// <summary>
        /// Only stored and returned here. No parsing method in this class reads it.
        /// </summary>
        public bool MultiFileParse { get { return gMultiFileParse; } set { gMultiFileParse = value; } }
        /// <summary>
        /// Holds only a year prefix, not the full date. The setter reads any date string and keeps
        /// its year followed by a slash, and the getter returns that prefix. ParseLogLine prepends
        /// it to every timestamp, so it must be set before ParseLog runs.
        /// </summary>
        public string LogFileDate
        {
            get { return gCurrentYear; }
            set
            {
                // DateTime.Parse here uses the current culture, unlike ParseLogLine, which uses
                // nb-NO. Text that cannot be read as a date throws FormatException from the
                // setter.
                DateTime TempUseToGetYear = DateTime.Parse(value);
                gCurrentYear = TempUseToGetYear.Year + "/";
            }
        }
        /// <summary>
        /// The new instance shares this one's progress handlers, LogStorage object, reading
        /// statistics and filter window. The year prefix and the MultiFileParse flag are not
        /// carried over, so LogFileDate has to be set on the copy before it parses.
        /// </summary>
        public iBaseParser CopyInstance()
        {
            iBaseParser NewInstanec = new WoWLogParser();
            // Passing the event's delegate hands over every handler attached so far. Handlers
            // attached later to either instance are not shared, because delegates are immutable
            // and the setter just assigns.
            NewInstanec.cbProgressFileParse = eLogParse;

            NewInstanec.LogStorage = gLogStorage;
            NewInstanec.LogReadingStats = gLogReadingStats;
            NewInstanec.SetLogFilterInformation(gFilterStartTime, gFilterEndTime);

            return NewInstanec;
        }
        /// <summary>
        /// Must be set before ParseLog or ParseLogLine run. Both call into it directly, and the
        /// side-item helpers add to it while a line is still being parsed.
        /// </summary>
        public LogStorage LogStorage { get { return gLogStorage; } set { gLogStorage = value; } }
        /// <summary>
        /// Fixed to English. The event names matched in GetLogActionType and the ability and NPC
        /// names looked up in DoWoWSpesificLogChecks are English text.
        /// </summary>
        public eLanguageList ParserLanguage { get { return eLanguageList.English; } }
        #endregion

        /// <summary>
        /// Setting replaces all handlers at once. ParseLog invokes them with whole-number
        /// percentages of the file read so far.
        /// </summary>
        public ProgressFileParse cbProgressFileParse { get { return eLogParse; } set { eLogParse = value; } }

        /// <summary>
        /// Null when no handler is attached. In that case ParseLog skips the progress computation
        /// entirely.
        /// </summary>
        private event ProgressFileParse eLogParse;

        /// <summary>
        /// LinesRead, LinesReadTotal, LinesFailed and LinesSkippedDueToDate are updated by ParseLog
        /// and ParseLogLine. CopyInstance passes this value on to copies.
        /// </summary>
        public stLogReadingStats LogReadingStats
        {
            get { return gLogReadingStats; }
            set { gLogReadingStats = value; }
        }

        /// <summary>
        /// Each bound works on its own, and DateTime.MinValue switches it off. Items exactly at a
        /// bound are kept because ParseLog compares with &lt; and &gt;. Example: a start bound of
        /// 20:00 with the end left at MinValue keeps everything from 20:00 onward.
        /// </summary>
        public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
        {
            gFilterStartTime = StarTime;
            gFilterEndTime = EndTime;
        }
        /// <summary>
        /// Returns false only when the file cannot be opened. Once reading starts it returns true,
        /// even when it stops early because of too many failed lines. Each line is parsed into a
        /// fresh item, validated by LogStorage, checked against the date window and stored; failed
        /// lines go to BadLogStorage. No exception from a single line escapes this loop.
        /// </summary>
        public bool ParseLog(string FileName)
        {
            // ParserUtils returns null for a file it cannot open. The second argument is passed as
            // null both here and to GetNextLine.
            StreamReader sr = ParserUtils.GetLogFileStream(FileName, null);

            if(sr == null)
            {
                return false;
            }

            // Captured once for the progress percentage. A zero-length file never reaches the
            // division, because the first read already returns null.
            long FileSize = sr.BaseStream.Length;
            int LastProgressReported = 0;

            while(true)
            {
                // A null line marks the end of the file and is the loop's normal exit.
                string CurrentLine = ParserUtils.GetNextLine(ref sr, null);
                if(CurrentLine == null)
                {
                    break;
                }

                stLogItem TempLogItem = new stLogItem();
                // Set to -1 before parsing. Nothing in this class assigns an encounter, so later
                // stages see -1 unless they set it themselves.
                TempLogItem.EncounterID = -1;

                bool Result;
                try
                {
                    // Any exception from the split, a layout method, a number parse or an unknown
                    // token becomes a false result. One malformed line therefore never ends the
                    // file.
                    Result = ParseLogLine(CurrentLine, ref TempLogItem);
                }
                catch
                {
                    Result = false;
                }

                if (Result == true)
                {
                    // Validation runs before the date filter and may change the item or the line
                    // through ref. Lines it rejects are neither stored nor counted as skipped or
                    // failed.
                    if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref CurrentLine) == true)
                    {
                        // Lines before the start bound or after the end bound are counted and not
                        // stored. Side items that the Do...Check helpers already added for the
                        // same line stay in storage, since they were stored during ParseLogLine.
                        if(gFilterStartTime != DateTime.MinValue && TempLogItem.LogTime < gFilterStartTime)
                        {
                            gLogReadingStats.LinesSkippedDueToDate++;
                            continue;
                        }

                        if(gFilterEndTime != DateTime.MinValue && TempLogItem.LogTime > gFilterEndTime)
                        {
                            gLogReadingStats.LinesSkippedDueToDate++;
                            continue;
                        }
                    
                        // The main item is stored after any side items of the same line, because
                        // those were added while ParseLogLine ran.
                        gLogStorage.AddLogItem(TempLogItem);
                    }
                }
                else
                {
                    // RemoveLogItem marks lines dropped on purpose, such as SPELL_CAST_FAILED.
                    // These are neither counted as failed nor copied to BadLogStorage. Error types
                    // (SPELL_LEECH, SPELL_DISPEL_FAILED) and lines that threw are counted.
                    if (TempLogItem.ActionType != eActionType.RemoveLogItem)
                    {
                        gLogReadingStats.LinesFailed += 1;

                        gLogStorage.BadLogStorage.AddFailedLine(CurrentLine);
                    }

                    // Giving up on the file needs both more than 2000 failures and a failure rate
                    // above 90%. LinesReadTotal is only updated after the loop, so the lines read
                    // so far in this file are added to it for the rate.
                    if(gLogReadingStats.LinesFailed > 2000)
                    {
                        // Example: 2,100 failures after 2,200 lines in the first file, with
                        // LinesReadTotal at 0, gives 2100 / 2200 * 100 ≈ 95.5. That is above 90,
                        // so reading stops. With 2,100 failures out of 3,000 lines the rate is 70
                        // and reading goes on.
                        double FailedPercent = ((double)gLogReadingStats.LinesFailed / ((double)gLogReadingStats.LinesReadTotal + (double)gLogReadingStats.LinesRead)) * 100;
                        if(FailedPercent > 90)
                        {
                            break;
                        }
                    }
                }

                if(eLogParse != null)
                {
                    // The underlying stream's position counts bytes already pulled into the
                    // reader's buffer. It can therefore run ahead of the line just handled, and
                    // the percentage advances in buffer-sized steps.
                    double CurrentFilePosition = sr.BaseStream.Position;
                    double FilePercetReadAtd = (CurrentFilePosition / FileSize) * 100;
                    // Example: position 5,242,880 of 10,485,760 gives 50.0, cast to 50. The event
                    // fires only when this whole number differs from the last one reported, so
                    // there is at most about one call per percent.
                    int CurrentProgress = (int)FilePercetReadAtd;

                    if(LastProgressReported != CurrentProgress)
                    {
                        eLogParse(CurrentProgress);
                        LastProgressReported = CurrentProgress;
                    }
                }
            }

            // Adds this file's LinesRead to the running total, also when the loop stopped early.
            // LinesRead itself is not reset in this class.
            gLogReadingStats.LinesReadTotal += gLogReadingStats.LinesRead;

            sr.Close();
            return true;
        }

        /// <summary>
        /// Splits one raw line on commas into fields. A field that begins with a double quote runs
        /// up to the next quote-comma pair and is returned without its quotes, so names containing
        /// commas stay whole. Example: A,"B, C",7 yields A, then B, C, then 7. A quoted last field
        /// has no quote-comma after it and is returned with both quotes.
        /// </summary>
        static string[] SplitLogLine(string RawLine)
        {        
            // Get all the extpeted tokens         
            List<string> Tokens = new List<string>();
            
            int CurrentTextIndex = 0;
            // Index of the last character. A double quote in that last position is handled as
            // plain text, because the quote branch needs the index to be below this value.
            int EndOfWholeLine = RawLine.Length - 1; 

            while (true)
            {      			
                if (CurrentTextIndex < EndOfWholeLine && RawLine[CurrentTextIndex] == '"')
                {
                    // Looks for a closing quote directly followed by a comma. A quote inside a
                    // name that is not followed by a comma does not end the field.
                    int EndOfString = RawLine.IndexOf("\",", CurrentTextIndex);
                    if (EndOfString == -1)
                    {	
                        string Token = RawLine.Substring(CurrentTextIndex, RawLine.Length - CurrentTextIndex);
                        Tokens.Add(Token);
                        break;
                    }
                    else
                    {	
                        // Steps past the opening quote, takes the text up to the closing quote,
                        // then moves two characters on to skip both the quote and the comma.
                        CurrentTextIndex = CurrentTextIndex + 1;
					    string Token = RawLine.Substring(CurrentTextIndex, EndOfString - CurrentTextIndex);
                        Tokens.Add(Token);
                        CurrentTextIndex = EndOfString + 2;
                    }
                }
                else
                {
                    // Unquoted fields end at the next comma. After a trailing comma the index
                    // equals the line length, IndexOf returns -1, and an empty last field is
                    // added.
                    int EndOfString = RawLine.IndexOf(',', CurrentTextIndex);
                    if (EndOfString == -1)
                    {	
                        string Token = RawLine.Substring(CurrentTextIndex, RawLine.Length - CurrentTextIndex);
                        Tokens.Add(Token);
                        break;
                    }
                    else
                    {
                        string Token = RawLine.Substring(CurrentTextIndex, EndOfString - CurrentTextIndex);
                        Tokens.Add(Token);
                        CurrentTextIndex = EndOfString + 1;
                    }
                }
            }
           
            // Field 0 still holds the timestamp and event name together. ParseLogLine cuts the
            // event name out of it.
            return Tokens.ToArray();
        }
        /// <summary>
        /// Parses one line into TempLogItem and returns whether the item is usable. It reads the
        /// timestamp, then splits the line, sets the event type and runs the layout chosen by field
        /// count, then applies the WoW-specific fixes. RemoveLogItem and Error types give false
        /// without throwing; most other bad input throws, which ParseLog catches. Side items may
        /// already be in LogStorage when it returns or throws.
        /// </summary>
        public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {	
            // Counted before anything can throw. Every line handed in, including failures, is
            // therefore in LinesRead, which the failure rate in ParseLog divides by.
            gLogReadingStats.LinesRead += 1;

            #region Time
            // Searching from index 7 passes over the space inside the date part, so the space
            // found is the one that ends the time. A line with no space at or after index 7 makes
            // the Substring below throw.
            int LogTimeEndAt = Line.IndexOf(' ', 7); // OBS remove the chars that the timestamp contains
            // If LogFileDate was never set, the prefix is null and concatenation adds nothing. The
            // year is then left to DateTime.Parse.
            string sLogTime = gCurrentYear + Line.Substring(0, LogTimeEndAt);

            // Parsed with the nb-NO culture. Text it cannot read throws FormatException, and
            // ParseLog counts the line as failed.
            TempLogItem.LogTime = DateTime.Parse(sLogTime, gCultureInfoNO);
            #endregion

            #region SplitLine

            // The split runs over the whole line, so field 0 is the timestamp plus the event name.
            string[] LineContent = SplitLogLine(Line);

            // The event name starts two characters past the space that ends the time. The code
            // skips that space and exactly one more separator character.
            string WoWLogAction = LineContent[0].Substring(LogTimeEndAt+2); 
            // Unknown event names throw from GetLogActionType and become failed lines.
            TempLogItem.ActionType = GetLogActionType(ref WoWLogAction);
            
            // Dropped on purpose: ParseLog neither stores nor counts these lines.
            if(TempLogItem.ActionType == eActionType.RemoveLogItem)
            {
                return false;
            }

            // Error types also return false, but ParseLog counts them as failed and copies them to
            // BadLogStorage.
            if(TempLogItem.ActionType == eActionType.Error)
            {
                return false;
            }
            
            bool Result = false;
            // Field counts 7 to 16, 18, 19 and 21 each have a layout method. Any other count, such
            // as 17 or 20, throws. Within a layout the event type picks the branch, and an event
            // type that the layout does not handle throws as well.
            switch(LineContent.Length)
            {
                case 7: Result = ParseLineLength7(ref TempLogItem, ref LineContent); break;

                case 8: Result = ParseLineLength8(ref TempLogItem, ref LineContent); break;

                case 9: Result = ParseLineLength9(ref TempLogItem, ref LineContent); break;

                case 10: Result = ParseLineLength10(ref TempLogItem, ref LineContent); break;

                case 11: Result = ParseLineLength11(ref TempLogItem, ref LineContent); break;

                case 12: Result = ParseLineLength12(ref TempLogItem, ref LineContent); break;

                case 13: Result = ParseLineLength13(ref TempLogItem, ref LineContent); break;

                case 14: Result = ParseLineLength14(ref TempLogItem, ref LineContent); break;

                case 15: Result = ParseLineLength15(ref TempLogItem, ref LineContent); break;

                case 16: Result = ParseLineLength16(ref TempLogItem, ref LineContent); break;

                case 18: Result = ParseLineLength18(ref TempLogItem, ref LineContent); break;

                case 19: Result = ParseLineLength19(ref TempLogItem, ref LineContent); break;

                case 21: Result = ParseLineLength21(ref TempLogItem, ref LineContent); break;

                default: throw new Exception("When breaking line up, it split into a unkown number of lines " + LineContent.Length);
            }
            #endregion

            // Rechecks the type after the layout ran. On false, ParseLog drops the line without
            // counting it.
            if (TempLogItem.ActionType == eActionType.RemoveLogItem)
            {
                return false;
            }

           // Runs last, so it sees the final attacker, victim, ability and type. Its changes,
           // including marking RemoveLogItem, come after the check above, so Result is returned
           // exactly as the layout set it. Its return value is ignored.
           DoWoWSpesificLogChecks(ref TempLogItem);

            return Result;
        }

        /// <summary>
        /// Seven fields: attacker GUID, name and flags at 1–3 and the victim's at 4–6, with no
        /// ability. Only deaths are accepted. They get value 0, no damage type and ability index
        /// -1.
        /// </summary>
        private bool ParseLineLength7(ref stLogItem TempLogItem, ref string[] LineContent)
        {
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[4], ref LineContent[5], ref LineContent[6], TempLogItem.LogTime);

            if (TempLogItem.ActionType == eActionType.Died)
            {
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = -1;
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        /// <summary>
        /// Eight fields: the same entity blocks as seven plus a miss kind at 7. Only Missed is
        /// accepted, and GetDefensiveMode replaces the type with the specific kind; for example,
        /// DODGE gives Dodged.
        /// </summary>
        private bool ParseLineLength8(ref stLogItem TempLogItem, ref string[] LineContent)
        {         
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[4], ref LineContent[5], ref LineContent[6], TempLogItem.LogTime);

            if (TempLogItem.ActionType == eActionType.Missed)
            {
                GetDefensiveMode(ref TempLogItem, LineContent[7]);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = -1;
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }            

            return true;
        }
        /// <summary>
        /// Nine fields. For a death the victim block starts at index 5, so index 4 is skipped; a
        /// miss has the eight-field layout (victim block at index 4, miss kind at 7) plus its
        /// amount at index 8.
        /// </summary>
        private bool ParseLineLength9(ref stLogItem TempLogItem, ref string[] LineContent)
        {        
            int VictimAt = TempLogItem.ActionType == eActionType.Missed ? 4 : 5;
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[VictimAt], ref LineContent[VictimAt + 1], ref LineContent[VictimAt + 2], TempLogItem.LogTime);
            
            if (TempLogItem.ActionType == eActionType.Missed)
            {
                GetDefensiveMode(ref TempLogItem, LineContent[7]);
                // The amount at 8 is parsed as an integer. Text that is not a number throws, and
                // the line counts as failed.
                TempLogItem.ActionValue = int.Parse(LineContent[8]); 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = -1;
            }
            else if(TempLogItem.ActionType == eActionType.Died)
            {
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = -1;                
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }
            
            return true;
        }
        /// <summary>
        /// Ten fields. From here on the victim block is at 5–7 and index 4 is not read. Casts and
        /// cast starts take the ability from 8, Buff from 7, and misses are recorded under White
        /// damage with the miss kind at 9.
        /// </summary>
        private bool ParseLineLength10(ref stLogItem TempLogItem, ref string[] LineContent)
        {     
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            // CastStart and Cast read the same fields; only the stored action type differs.
            if(TempLogItem.ActionType == eActionType.CastStart)
            {
                string CastAbltiyName = LineContent[8];
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
            }
            else if (TempLogItem.ActionType == eActionType.Cast)
            {
                string CastAbltiyName = LineContent[8];
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
            }
            else if (TempLogItem.ActionType == eActionType.Buff)
            {
                // Buff reads its ability name from index 7, one field earlier than the cast
                // branches above.
                string CastAbltiyName = LineContent[7];
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
            }
            else if (TempLogItem.ActionType == eActionType.Missed)
            {
                // The miss is recorded under the White damage ability instead of a name from the
                // line. GetDefensiveMode then replaces Missed with the kind found at 9.
                string CastAbltiyName = "White damage";
                GetDefensiveMode(ref TempLogItem, LineContent[9]);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        /// <summary>
        /// Eleven fields. Aura removals take the ability from 8. Aura applications also read BUFF
        /// or DEBUFF at 10 and turn Buff into Debuff when needed. Misses again go under White
        /// damage, with the kind at 9.
        /// </summary>
        private bool ParseLineLength11(ref stLogItem TempLogItem, ref string[] LineContent)
        {         
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);
            
            if (TempLogItem.ActionType == eActionType.BuffRemoved)
            {
                string CastAbltiyName = LineContent[8];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if (TempLogItem.ActionType == eActionType.Buff)
            {
                // Must run while the type is still Buff, because GetIsBuffOrDebuff decides from
                // the current type together with the token.
                GetIsBuffOrDebuff(ref TempLogItem, LineContent[10]);
                string CastAbltiyName = LineContent[8];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if (TempLogItem.ActionType == eActionType.Missed)
            {
                GetDefensiveMode(ref TempLogItem, LineContent[9]);
                string CastAbltiyName = "White damage";
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }
            return true;
        }
        /// <summary>
        /// Twelve fields. Cast-like events, deaths and summons take the ability from 10. Aura
        /// events take it from 11, with no BUFF/DEBUFF refinement.
        /// </summary>
        private bool ParseLineLength12(ref stLogItem TempLogItem, ref string[] LineContent)
        {      
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            // Resurrect is grouped with the casts; only the stored action type tells them apart.
            if(TempLogItem.ActionType == eActionType.Cast || TempLogItem.ActionType == eActionType.CastStart || TempLogItem.ActionType == eActionType.Resurrect)
            {                
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if(TempLogItem.ActionType == eActionType.Buff || TempLogItem.ActionType == eActionType.BuffRemoved)
            {                
                string CastAbltiyName = LineContent[11];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if(TempLogItem.ActionType == eActionType.Died)
            {
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if(TempLogItem.ActionType == eActionType.Summon)
            {                
                string CastAbltiyName = LineContent[10];

                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 

                // Records the summoned unit (victim) as owned by the caster (attacker) in the
                // shared NPC list.
                EntityLists.gNPCList.SetPetOwner(TempLogItem.Victim, TempLogItem.Attacker);
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        /// <summary>
        /// Thirteen fields. Damage: ability 10, school 11, amount 12. Aura events: ability 10, with
        /// BUFF/DEBUFF at 12. Misses: ability 10, amount 9, miss kind 12.
        /// </summary>
        private bool ParseLineLength13(ref stLogItem TempLogItem, ref string[] LineContent)
        {          
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            if(TempLogItem.ActionType == eActionType.Damage)
            {
                string AbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[12]);
                TempLogItem.DamageType = GetWoWSchool(LineContent[11]); 
            }
            else if(TempLogItem.ActionType == eActionType.Buff || TempLogItem.ActionType == eActionType.BuffRemoved)
            {
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
                GetIsBuffOrDebuff(ref TempLogItem, LineContent[12]);
            }
            else if(TempLogItem.ActionType == eActionType.Missed)
            {
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                // The amount at 9 is parsed before GetDefensiveMode. A non-numeric field throws,
                // and the miss kind is never read.
                TempLogItem.ActionValue = int.Parse(LineContent[9]);
                TempLogItem.DamageType = eDamageType.None; 
                GetDefensiveMode(ref TempLogItem, LineContent[12]);
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        /// <summary>
        /// Fourteen fields. Buff looks for its BUFF/DEBUFF token at 12 or 13, while removals use
        /// 12. Misses and mana gains read their amount from 9.
        /// </summary>
        private bool ParseLineLength14(ref stLogItem TempLogItem, ref string[] LineContent)
        {      
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            if(TempLogItem.ActionType == eActionType.Buff)
            {
                // Example: if field 13 is 3, it starts with a digit, so the token is taken from
                // 12; if field 13 is DEBUFF, it is the token itself. An empty field 13 throws,
                // because an empty string has no index 0.
                if(char.IsDigit(LineContent[13][0]))
                {
                    GetIsBuffOrDebuff(ref TempLogItem, LineContent[12]);
                }
                else
                {
                    GetIsBuffOrDebuff(ref TempLogItem, LineContent[13]);
                }
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if(TempLogItem.ActionType == eActionType.BuffRemoved)
            {
                GetIsBuffOrDebuff(ref TempLogItem, LineContent[12]);
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if(TempLogItem.ActionType == eActionType.Missed)
            {
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[9]);
                TempLogItem.DamageType = eDamageType.None; 
                GetDefensiveMode(ref TempLogItem, LineContent[12]); 
            }
            else if (TempLogItem.ActionType == eActionType.GainedMana)
            {
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[9]);
                TempLogItem.DamageType = eDamageType.None; 
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        /// <summary>
        /// Fifteen fields. Interrupts only name the ability. Damage adds a drain side item from 14.
        /// LostMana and GainedMana both become Damage with amount 13 and school 11, and each emits
        /// a mana drain or leech side item from 14.
        /// </summary>
        private bool ParseLineLength15(ref stLogItem TempLogItem, ref string[] LineContent)
        {          
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            if(TempLogItem.ActionType == eActionType.Interrupted)
            {
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }            
            else if (TempLogItem.ActionType == eActionType.Damage)
            {
                string CastAbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[12]);
                TempLogItem.DamageType = GetWoWSchool(LineContent[11]);
                // The side item is stored right away, before ParseLog stores this main item.
                DoDamageDrainCheck(TempLogItem, LineContent[14]);
            }
            else if (TempLogItem.ActionType == eActionType.LostMana)
            {                
                string CastAbltiyName = LineContent[10];

                // The type is changed before the side item is built. DoManaDrainCheck sets its own
                // type, LostMana, so storage receives one Damage item and one LostMana item tagged
                // Drain.
                TempLogItem.ActionType = eActionType.Damage;
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[13]);
                TempLogItem.DamageType = GetWoWSchool(LineContent[11]);
                DoManaDrainCheck(TempLogItem, LineContent[14]);
            }
            else if (TempLogItem.ActionType == eActionType.GainedMana)
            {                
                string CastAbltiyName = LineContent[10];

                // Same pattern for GainedMana: the main item becomes Damage, and DoLeechDrainCheck
                // adds a GainedMana item tagged Leech.
                TempLogItem.ActionType = eActionType.Damage;
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref CastAbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[13]);
                TempLogItem.DamageType = GetWoWSchool(LineContent[11]);
                DoLeechDrainCheck(TempLogItem, LineContent[14]);
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }
            return true;
        }
        /// <summary>
        /// Sixteen fields. Heals: amount 12, overheal 13, absorbed 14, critical flag 15. Aura
        /// events classify BUFF/DEBUFF at 12. Debuff only names the ability. Dispel, which comes
        /// from the SPELL_AURA_BROKEN events, reads amount 12, school 11 and the critical flag at
        /// 14. SpellStolen takes the ability and school.
        /// </summary>
        private bool ParseLineLength16(ref stLogItem TempLogItem, ref string[] LineContent)
        {          
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            if(TempLogItem.ActionType == eActionType.Heal)
            {
                string AbilityName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[12]);
                TempLogItem.DamageType = eDamageType.None; 
                // Both heal side items replace ExtraInfo with their own flag, so neither carries
                // this item's critical flag. If the overheal parse below throws, the absorbed item
                // is already stored.
                DoHealAbsorbedCheck(TempLogItem, LineContent[14]);

                if(IsCriticalHit(LineContent[15]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }

                DoOverhealCheck(TempLogItem, LineContent[13]);
            }
            else if (TempLogItem.ActionType == eActionType.Buff || TempLogItem.ActionType == eActionType.BuffRemoved)
            {
                string AbilityName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                TempLogItem.ActionValue = 0;
                TempLogItem.DamageType = eDamageType.None; 

                string BuffType = LineContent[12];
                GetIsBuffOrDebuff(ref TempLogItem, BuffType);
            }
            else if(TempLogItem.ActionType == eActionType.Debuff)
            {
                string AbilityName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                TempLogItem.ActionValue = 0; 
                TempLogItem.DamageType = eDamageType.None; 
            }
            else if(TempLogItem.ActionType == eActionType.Dispel)
            {
                string AbilityName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                
                TempLogItem.ActionValue = int.Parse(LineContent[12]);
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.DamageType = GetWoWSchool(LineContent[11]);

                if(IsCriticalHit(LineContent[14]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }
            }
            else if(TempLogItem.ActionType == eActionType.SpellStolen)
            {
                string AbilityName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
                
                TempLogItem.DamageType = eDamageType.None; 
                TempLogItem.DamageType = GetWoWSchool(LineContent[11]);
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }
            return true;
        }
        /// <summary>
        /// Eighteen fields. This damage layout reads the amount from index 9 and records the hit
        /// under the White damage ability.
        /// </summary>
        private bool ParseLineLength18(ref stLogItem TempLogItem, ref string[] LineContent)
        {           
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            if(TempLogItem.ActionType == eActionType.Damage)
            {
                string AbltiyName = "White damage";
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[9]);
                TempLogItem.DamageType = GetWoWSchool(LineContent[11]);

                // Side items are stored in this order: overkill, resisted, blocked. All of them
                // are stored before the critical, glancing and crushing flags are set on the main
                // item.
                DoOverKillCheck(TempLogItem, LineContent[10]);
                DoResistedCheck(TempLogItem, LineContent[12]);
                DoBlockedCheck(TempLogItem, LineContent[13]);

                // IsCriticalHit only tests whether a field is set, so it serves the glancing field
                // at 15 and the crushing field at 16 as well.
                if(IsCriticalHit(LineContent[14]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }
                if(IsCriticalHit(LineContent[15]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Glancing;
                }
                if(IsCriticalHit(LineContent[16]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Crushing;
                }
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        /// <summary>
        /// Nineteen fields, used for environmental damage. Attacker and victim are both the entity
        /// from 5–7, so the damage is recorded as coming from and landing on the same unit. Fields
        /// 1–3 are not read.
        /// </summary>
        private bool ParseLineLength19(ref stLogItem TempLogItem, ref string[] LineContent)
        {           
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            if(TempLogItem.ActionType == eActionType.Damage)
            {
                TempLogItem.Victim = TempLogItem.Attacker;

                // The ability name is built from the environmental type; for example, FALLING
                // gives Enviromental - FALLING. The type at 9 also sets the damage type. A type
                // other than FALLING, FIRE or LAVA throws, after the ability has already been
                // looked up.
                string EnviromentalDamage = "Enviromental - " + LineContent[9];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref EnviromentalDamage, true);
                TempLogItem.ActionValue = int.Parse(LineContent[10]);
                TempLogItem.DamageType = GetEnvironmentalDamageType(LineContent[9]);

                DoResistedCheck(TempLogItem, LineContent[11]);
                DoBlockedCheck(TempLogItem, LineContent[12]);
                DoAbsorbedCheck(TempLogItem, LineContent[13]);

                if(IsCriticalHit(LineContent[14]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }
                if(IsCriticalHit(LineContent[15]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Glancing;
                }
                if(IsCriticalHit(LineContent[16]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Crushing;
                }
            }
            else
            {
                 throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        /// <summary>
        /// Twenty-one fields. Damage: ability 10, amount 12, overkill 13, school 14, resisted 15,
        /// blocked 16, flags 17–19. Shield: school 13, resisted 14, blocked 15, absorbed 16, then
        /// the same flags. DamageTransfer stores only the ability and amount.
        /// </summary>
        private bool ParseLineLength21(ref stLogItem TempLogItem, ref string[] LineContent)
        {      
            TempLogItem.Attacker = GetEntityInfo(ref LineContent[1], ref LineContent[2], ref LineContent[3], TempLogItem.LogTime);
            TempLogItem.Victim = GetEntityInfo(ref LineContent[5], ref LineContent[6], ref LineContent[7], TempLogItem.LogTime);

            #region eActionType.Damage:
            if(TempLogItem.ActionType == eActionType.Damage)
            {
                string AbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[12]);
                TempLogItem.DamageType = GetWoWSchool(LineContent[14]);

                DoOverKillCheck(TempLogItem, LineContent[13]);
                DoResistedCheck(TempLogItem, LineContent[15]);
                DoBlockedCheck(TempLogItem, LineContent[16]);
               
                if(IsCriticalHit(LineContent[17]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }
                if(IsCriticalHit(LineContent[18]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Glancing;
                }
                if(IsCriticalHit(LineContent[19]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Crushing;
                }
            }
            #endregion
            #region eActionType.Shield
            else if(TempLogItem.ActionType == eActionType.Shield)
            {
                string AbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[12]);
                TempLogItem.DamageType = GetWoWSchool(LineContent[13]);

                DoResistedCheck(TempLogItem, LineContent[14]);
                DoBlockedCheck(TempLogItem, LineContent[15]);
                DoAbsorbedCheck(TempLogItem, LineContent[16]);

                if(IsCriticalHit(LineContent[17]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.CriticalHit;
                }
                if(IsCriticalHit(LineContent[18]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Glancing;
                }
                if(IsCriticalHit(LineContent[19]) == true)
                {
                    TempLogItem.ExtraInfo |= eExtraInfo.Crushing;
                }
            }
            #endregion
            else if(TempLogItem.ActionType == eActionType.DamageTransfer)
            {
                // A damage split keeps no school; only the ability at 10 and the amount at 12 are
                // read.
                string AbltiyName = LineContent[10];
                TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbltiyName, true);
                TempLogItem.ActionValue = int.Parse(LineContent[12]);
                TempLogItem.DamageType = eDamageType.None; 
            }
            else
            {
                throw new Exception("When parsing line it had unhanded information, arg count: " + LineContent.Length);
            }

            return true;
        }
        #region WoW extra actions
        /// <summary>
        /// Bit masks for the log's spell school field. A school that combines several bits, such as
        /// 0x14, has each of those bits set.
        /// </summary>
        [Flags]
        enum eWoWSchools
        {
            SCHOOL_MASK_NONE =      0x00, 
            SCHOOL_MASK_PHYSICAL =  0x01, 
            SCHOOL_MASK_HOLY =      0x02, 
            SCHOOL_MASK_FIRE =      0x04, 
            SCHOOL_MASK_NATURE =    0x08, 
            SCHOOL_MASK_FROST =     0x10, 
            SCHOOL_MASK_SHADOW =    0x20, 
            SCHOOL_MASK_ARCANE =    0x40, 
        }
        /// <summary>
        /// Maps a school field to eDamageType flags. "0" and "-1" mean none. Text starting with 0x
        /// is read as hex, anything else as decimal. Example: "0x14" is 20, which is 0x10 | 0x04
        /// and gives Frost | Fire. Bits above 0x40 are ignored, and text that is not a number
        /// throws.
        /// </summary>
        private eDamageType GetWoWSchool(string RawText)
        {            
            if(RawText == "0" || RawText == "-1")
            {
                return eDamageType.None;
            }

            int SchoolNumber;
            if(RawText.StartsWith("0x") == true)
            {
                // The prefix is removed because int.Parse with NumberStyles.HexNumber does not
                // accept a leading 0x.
                RawText = RawText.Remove(0, 2);
                SchoolNumber = int.Parse(RawText, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                SchoolNumber = int.Parse(RawText);
            }

            eWoWSchools CurrentState = (eWoWSchools)SchoolNumber;

            eDamageType Result = eDamageType.None;

            if( (CurrentState & eWoWSchools.SCHOOL_MASK_ARCANE )  == eWoWSchools.SCHOOL_MASK_ARCANE )
            {
                Result |= eDamageType.Arcane;
            }
            if( (CurrentState & eWoWSchools.SCHOOL_MASK_FIRE )  == eWoWSchools.SCHOOL_MASK_FIRE )
            {
                Result |= eDamageType.Fire;
            }
            if( (CurrentState & eWoWSchools.SCHOOL_MASK_FROST )  == eWoWSchools.SCHOOL_MASK_FROST)
            {
                Result |= eDamageType.Frost;
            }
            if( (CurrentState & eWoWSchools.SCHOOL_MASK_HOLY )  == eWoWSchools.SCHOOL_MASK_HOLY)
            {
                Result |= eDamageType.Holy;
            }
            if( (CurrentState & eWoWSchools.SCHOOL_MASK_NATURE )  == eWoWSchools.SCHOOL_MASK_NATURE)
            {
                Result |= eDamageType.Nature;
            }
            if( (CurrentState & eWoWSchools.SCHOOL_MASK_PHYSICAL )  == eWoWSchools.SCHOOL_MASK_PHYSICAL)
            {
                Result |= eDamageType.Physical;
            }
            if((CurrentState & eWoWSchools.SCHOOL_MASK_SHADOW)  == eWoWSchools.SCHOOL_MASK_SHADOW)
            {
                Result |= eDamageType.Shadow;
            }

            return Result;
        }

        /// <summary>
        /// Builds an Absorbed side item from the damage item, using the absorbed amount. It runs
        /// the WoW fixes, validates the item with a null raw line and adds it directly to
        /// LogStorage, bypassing ParseLog's date filter. "0" and "-1" mean nothing was absorbed;
        /// any other non-number throws and fails the whole line.
        /// </summary>
        private void DoAbsorbedCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0" || RawText == "-1")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            // Starts from the source item, so time, attacker, victim, ability and school carry
            // over. Value and type are then overwritten.
            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ActionType = eActionType.Absorbed;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            // IsValidLogEntry takes the raw line by ref. Side items have no line of their own, so
            // null is passed.
            string Data = null;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Blocked side item, built the same way as in DoAbsorbedCheck but with type Blocked. "0"
        /// and "-1" skip it.
        /// </summary>
        private void DoBlockedCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0" || RawText == "-1")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ActionType = eActionType.Blocked;

            string Data = null;
            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Resist side item with type Resist. "0" and "-1" skip it, and any other non-number
        /// throws.
        /// </summary>
        private void DoResistedCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0" || RawText == "-1")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ActionType = eActionType.Resist;

            string Data = null;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Overkill side item. The type stays whatever the source had, here Damage, and ExtraInfo
        /// is set to OverDamage alone. The item differs from the main hit only by that flag and its
        /// amount.
        /// </summary>
        private void DoOverKillCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0" || RawText == "-1")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ExtraInfo = eExtraInfo.OverDamage;
            
            string Data = null;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Absorbed part of a heal, stored as a Heal tagged Absorbed. Only "0" skips it; "-1" or
        /// any other number is stored as that amount.
        /// </summary>
        private void DoHealAbsorbedCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ExtraInfo = eExtraInfo.Absorbed;
            TempLogItemAbsorp.ActionType = eActionType.Heal;

            string Data = null;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Overheal part of a heal, stored as a Heal tagged OverHealing with the overheal amount.
        /// Only "0" skips it.
        /// </summary>
        private void DoOverhealCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ExtraInfo = eExtraInfo.OverHealing;
            TempLogItemAbsorp.ActionType = eActionType.Heal;

            string Data = null;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Drain part of a damage event, stored as Damage tagged Drain. Only "0" skips it.
        /// </summary>
        private void DoDamageDrainCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ExtraInfo = eExtraInfo.Drain;
            TempLogItemAbsorp.ActionType = eActionType.Damage;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            string Data = null;

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Leech part of a mana event, stored as GainedMana tagged Leech. Only "0" skips it.
        /// </summary>
        private void DoLeechDrainCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ExtraInfo = eExtraInfo.Leech;
            TempLogItemAbsorp.ActionType = eActionType.GainedMana;

            string Data = null;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }
        /// <summary>
        /// Mana drain part, stored as LostMana tagged Drain. Only "0" skips it.
        /// </summary>
        private void DoManaDrainCheck(stLogItem TempLogItem, string RawText)
        {
            if(RawText == "0")
            {
                return;
            }

            int Amount = int.Parse(RawText);

            stLogItem TempLogItemAbsorp = new stLogItem();

            TempLogItemAbsorp = TempLogItem;

            TempLogItemAbsorp.ActionValue = Amount;
            TempLogItemAbsorp.ExtraInfo = eExtraInfo.Drain;
            TempLogItemAbsorp.ActionType = eActionType.LostMana;

            string Data = null;

            DoWoWSpesificLogChecks(ref TempLogItemAbsorp);

            if(gLogStorage.IsValidLogEntry(ref TempLogItemAbsorp, ref Data) == true)
            {
                gLogStorage.AddLogItem(TempLogItemAbsorp);
            }
        }

        /// <summary>
        /// Only "nil" and "0" count as unset. Any other text, including "1" or "-1", counts as set.
        /// The same test is used for the critical, glancing and crushing fields.
        /// </summary>
        private static bool IsCriticalHit(string RawText)
        {
            switch(RawText)
            {
                case "nil": return false;

                case "0": return false;
            }

            return true;
        }                
        /// <summary>
        /// Maps the environmental type token, with FIRE and LAVA both counting as Fire. Any other
        /// token throws, and the line fails.
        /// </summary>
        private static eDamageType GetEnvironmentalDamageType(string RawText)
        {
            switch(RawText)
            {
                case "FALLING": 
                    return eDamageType.FallDamage;

                case "FIRE":
                case "LAVA":
                    return eDamageType.Fire;
            }
            throw new Exception("GetEnvironmentalDamageType cannot Found a unhandled type: " + RawText);
        }
        /// <summary>
        /// Replaces the action type with the specific avoidance kind, while MISS keeps Missed.
        /// Unknown tokens throw, so the line fails.
        /// </summary>
        private static void GetDefensiveMode(ref stLogItem TempLogItem, string RawText)
        {
            switch (RawText)
            {
                case "DEFLECT": TempLogItem.ActionType = eActionType.Deflect; break;

                case "BLOCK": TempLogItem.ActionType = eActionType.Blocked; break;

                case "ABSORB": TempLogItem.ActionType = eActionType.Absorbed; break;

                case "PARRY": TempLogItem.ActionType = eActionType.Parried; break;

                case "DODGE": TempLogItem.ActionType = eActionType.Dodged; break;

                case "MISS": TempLogItem.ActionType = eActionType.Missed; break;

                case "IMMUNE": TempLogItem.ActionType = eActionType.Immune; break;

                case "EVADE": TempLogItem.ActionType = eActionType.Evade; break;

                case "RESIST": TempLogItem.ActionType = eActionType.Resist; break;

                default: throw new Exception("GetDefensiveMode cannot Found a unhandled type: " + RawText);
            }
        }
        /// <summary>
        /// Refines an aura type with the BUFF/DEBUFF token. Buff with DEBUFF becomes Debuff, and
        /// BuffRemoved or Dispel with DEBUFF become DebuffRemoved. Dispel with BUFF stays Dispel,
        /// and types not listed, such as Missed, are left as they are. Any other token throws.
        /// </summary>
        private static void GetIsBuffOrDebuff(ref stLogItem TempLogItem, string RawText)
        {
            switch (RawText)
            {
                case "DEBUFF":

                    switch (TempLogItem.ActionType)
                    {
                        case eActionType.BuffRemoved:
                        case eActionType.DebuffRemoved:
                        case eActionType.Dispel: 
                            TempLogItem.ActionType = eActionType.DebuffRemoved;
                            break;

                        case eActionType.Buff:
                        case eActionType.Debuff:
                            TempLogItem.ActionType = eActionType.Debuff;
                            break;
                    }
                    break;
                case "BUFF":

                    switch (TempLogItem.ActionType)
                    {
                        case eActionType.BuffRemoved:
                        case eActionType.DebuffRemoved:
                            TempLogItem.ActionType = eActionType.BuffRemoved;
                            break;

                        case eActionType.Buff:
                        case eActionType.Debuff:
                            TempLogItem.ActionType = eActionType.Buff;
                            break;
                    }

                    break;

                default: throw new Exception("IsBuffOrDebuff cannot Found a unhandled type: " + RawText); 
            }
        }

        /// <summary>
        /// The last entity classified as Self, holding its default value until the first one is
        /// seen. A different Self entity clears the raid list and becomes the current player of
        /// both the raid list and the storage.
        /// </summary>
        stEntityInfo gCurrentPlayer;
        /// <summary>
        /// Resolves one GUID/name/flags block into an entity. Flags are tested in this order: own
        /// player, any player, NPC, pet or guardian, the NONE bit, then object; the first match
        /// wins. Example: 0x511 has MINE (0x1) and TYPE_PLAYER (0x400), so it is Self. Flags with
        /// none of these bits, such as 0, throw and fail the line.
        /// </summary>
        private stEntityInfo GetEntityInfo(ref string RawGUID, ref string EntName, ref string RawSourceFlags, DateTime LogTime)
        {
            eWoWSourceFlag SourceFlag = DecodeSourceFlags(RawSourceFlags);
            eEntityType EntityType = eEntityType.Error;

            if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_MINE) == eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_MINE 
                && (SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_PLAYER) == eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_PLAYER)
            {
                EntityType = eEntityType.Self;
            }
            else if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_PLAYER) == eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_PLAYER)
            {
                EntityType = eEntityType.Human;
            }
            else if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_NPC) == eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_NPC)
            {
                EntityType = eEntityType.NPC;
            }
            else if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_GUARDIAN) == eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_GUARDIAN
                || (SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_PET) == eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_PET 
                || (SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_GUARDIAN) == eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_GUARDIAN)
            {
                EntityType = eEntityType.Pet;
            }
            else if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_NONE) == eWoWSourceFlag.COMBATLOG_OBJECT_NONE)
            {
                // Returns before the raid checks below, so entries with no owner never touch the
                // raid list.
                return gNoOwner;
            }
            else if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_OBJECT) == eWoWSourceFlag.COMBATLOG_OBJECT_TYPE_OBJECT)
            {
                EntityType = eEntityType.NPC;
            }
            else
            {
                throw new Exception("Entity mast is all wrong: " + EntName + " " + RawSourceFlags);
            }

            // The GUID string passed by ref loses its first two characters inside this call. The
            // change also shows in the caller's field array.
            stEntityInfo Entity = GetEntityInfo(EntityType, ref RawGUID, ref EntName);

            // A party or raid bit marks the entity as active at the line's time.
            if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_PARTY) == eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_PARTY 
                || (SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_RAID) == eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_RAID)
            {
                EntityLists.gRaidList.UpdateMemberActivity(Entity, LogTime);
            }

            // With neither bit set and removal enabled on the raid list, the entity is removed
            // from it. This runs for every entity type classified above, not only players.
            if((SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_PARTY) != eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_PARTY 
                && (SourceFlag & eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_RAID) != eWoWSourceFlag.COMBATLOG_OBJECT_AFFILIATION_RAID 
                && EntityLists.gRaidList.RemovePlayersThatLeaveRaid == true)
            {
               EntityLists.gRaidList.Remove(Entity);
            }

            return Entity;
        }
        /// <summary>
        /// Looks the entity up by numeric GUID and name in the human or NPC list. A name of nil or
        /// 0x0 returns index 0 with type None without touching any list or parsing the GUID.
        /// </summary>
        private stEntityInfo GetEntityInfo(eEntityType EntityType, ref string RawGUID, ref string RawEntName)
        {
            stEntityInfo Entity;

            if(RawEntName == "nil" || RawEntName == "0x0")
            {
                Entity.EntIndex = 0;
                Entity.EntType = eEntityType.None;
                return Entity;
            }

            // Drops the first two characters, expected to be 0x, and writes the result back
            // through ref. A GUID with more than 16 hex digits overflows ulong and throws.
            RawGUID = RawGUID.Remove(0, 2);
            ulong ID = ulong.Parse(RawGUID, System.Globalization.NumberStyles.HexNumber);

            switch(EntityType)
            {
                case eEntityType.Human:
                    Entity = EntityLists.gHumanList.GetIndexFromID(ID, ref RawEntName, true);
                    break;

                case eEntityType.NPC:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    Entity = EntityLists.gNPCList.GetIndexFromID(ID, ref RawEntName, true);
                    break;

                case eEntityType.Self:
                    // The own player is stored in the human list like any other player; only the
                    // identity switch below is extra.
                    Entity = EntityLists.gHumanList.GetIndexFromID(ID, ref RawEntName, true);

                    if(gCurrentPlayer != Entity)
                    {
                        // When the logging player changes, the raid list is cleared before the new
                        // player is set, so raid membership starts over for that player.
                        EntityLists.gRaidList.Clear();
                        EntityLists.gRaidList.CurrentPlayer = Entity;
                        gLogStorage.CurrentPlayer = Entity;
                        gCurrentPlayer = Entity;
                    }
                    break;

                // Pets and guardians are kept in the same NPC list as other NPCs.
                case eEntityType.Pet:
                    Entity = EntityLists.gNPCList.GetIndexFromID(ID, ref RawEntName, true);
                    break;

                default: throw new Exception("GetEntityInfo failed to get entity type for " + RawEntName + "GUID: " + RawGUID + " Type" + EntityType);
            }

            return Entity;
        }

        /// <summary>
        /// Expects a 0x prefix: the first two characters are dropped whatever they are, and the
        /// rest is read as hex. For example, "0x511" gives 0x511. Non-hex text throws.
        /// </summary>
        private eWoWSourceFlag DecodeSourceFlags(string SourceFlags)
        {
            SourceFlags = SourceFlags.Remove(0, 2);
            uint Flags = uint.Parse(SourceFlags, System.Globalization.NumberStyles.HexNumber);
            return (eWoWSourceFlag)Flags;
        }

        /// <summary>
        /// Bit layout of the unit flags. Affiliation uses 0x1–0x8, reaction 0x10–0x40, control
        /// 0x100–0x200, unit type 0x400–0x4000, and marker and target bits lie above 0xFFFF; each
        /// MASK covers its group. GetEntityInfo tests the affiliation, type and NONE bits.
        /// </summary>
        [Flags]
        enum eWoWSourceFlag:uint
        {
            COMBATLOG_OBJECT_AFFILIATION_MINE       = 0x00000001,
            COMBATLOG_OBJECT_AFFILIATION_PARTY      = 0x00000002,
            COMBATLOG_OBJECT_AFFILIATION_RAID       = 0x00000004,
            COMBATLOG_OBJECT_AFFILIATION_OUTSIDER   = 0x00000008,
            COMBATLOG_OBJECT_AFFILIATION_MASK       = 0x0000000F,

            COMBATLOG_OBJECT_REACTION_FRIENDLY      = 0x00000010,
            COMBATLOG_OBJECT_REACTION_NEUTRAL       = 0x00000020,
            COMBATLOG_OBJECT_REACTION_HOSTILE       = 0x00000040,
            COMBATLOG_OBJECT_REACTION_MASK          = 0x000000F0,
    
            COMBATLOG_OBJECT_CONTROL_PLAYER         = 0x00000100,
            COMBATLOG_OBJECT_CONTROL_NPC            = 0x00000200,
            COMBATLOG_OBJECT_CONTROL_MASK           = 0x00000300,

            COMBATLOG_OBJECT_TYPE_PLAYER            = 0x00000400,
            COMBATLOG_OBJECT_TYPE_NPC               = 0x00000800,
            COMBATLOG_OBJECT_TYPE_PET               = 0x00001000,
            COMBATLOG_OBJECT_TYPE_GUARDIAN          = 0x00002000,
            COMBATLOG_OBJECT_TYPE_OBJECT            = 0x00004000,
            COMBATLOG_OBJECT_TYPE_MASK              = 0x0000FC00,

            COMBATLOG_OBJECT_TARGET                 = 0x00010000,
            COMBATLOG_OBJECT_FOCUS                  = 0x00020000,
            COMBATLOG_OBJECT_MAINTANK               = 0x00040000,
            COMBATLOG_OBJECT_MAINASSIST             = 0x00080000,
            COMBATLOG_OBJECT_RAIDTARGET1            = 0x00100000,
            COMBATLOG_OBJECT_RAIDTARGET2            = 0x00200000,
            COMBATLOG_OBJECT_RAIDTARGET3            = 0x00400000,
            COMBATLOG_OBJECT_RAIDTARGET4            = 0x00800000,
            COMBATLOG_OBJECT_RAIDTARGET5            = 0x01000000,
            COMBATLOG_OBJECT_RAIDTARGET6            = 0x02000000,
            COMBATLOG_OBJECT_RAIDTARGET7            = 0x04000000,
            COMBATLOG_OBJECT_RAIDTARGET8            = 0x08000000,
            COMBATLOG_OBJECT_NONE                   = 0x80000000,
            COMBATLOG_OBJECT_SPECIAL_MASK           = 0xFFFF0000
        }

        /// <summary>
        /// Classifies an entity by the hex digit at string index 4 of the GUID, the third digit
        /// after 0x. 8 gives Self, 0 Human, 1, 3 or 5 NPC, and 4 Pet; any other digit throws. A
        /// string shorter than five characters or with non-hex text throws before the switch.
        /// </summary>
        private eEntityType GetEntityTypeFromGuid(string Guid)
        {
            char TypeFlag = Guid[4];
            Guid = Guid.Remove(0, 2);
            ulong ID = ulong.Parse(Guid, System.Globalization.NumberStyles.HexNumber);

            switch (TypeFlag) //http://www.wowwiki.com/GUID
            {
                case '8': 
                    return eEntityType.Self;

                case '0': 
                    return eEntityType.Human;

                case '1':
                case '3':
                case '5': 
                    return eEntityType.NPC;                    

                case '4':                
                    return eEntityType.Pet;                    
            }

            throw new Exception("GetEntityInfo failed to get entity type for " + Guid);
        }
        /// <summary>
        /// Maps an event name to an eActionType by exact, case-sensitive match. Several names share
        /// a type; SWING_DAMAGE, RANGE_DAMAGE and SPELL_PERIODIC_DAMAGE all become Damage.
        /// SPELL_DISPEL maps to Debuff, while the SPELL_AURA_BROKEN events map to Dispel.
        /// SPELL_LEECH and SPELL_DISPEL_FAILED give Error, which counts as failed;
        /// SPELL_CAST_FAILED gives RemoveLogItem, dropped quietly. Any other name throws.
        /// </summary>
        private static eActionType GetLogActionType(ref string sActionType)
        {
            switch(sActionType)
            {
                case "SPELL_CAST_START": return eActionType.CastStart;

                case "SPELL_RESURRECT": return eActionType.Resurrect;

                case "SPELL_SUMMON": return eActionType.Summon;

                case "SPELL_CAST_SUCCESS":
                case "SPELL_CREATE":
                    return eActionType.Cast;

                case "SPELL_ENERGIZE":
                case "SPELL_PERIODIC_ENERGIZE":
                    return eActionType.GainedMana;
                    
                case "SPELL_HEAL": return eActionType.Heal;

                case "SPELL_DAMAGE": 
                    return eActionType.Damage;

                case "SPELL_AURA_REFRESH":
                case "SPELL_AURA_APPLIED_DOSE":
                case "SPELL_AURA_APPLIED":
                    return eActionType.Buff;

                case "SPELL_PERIODIC_HEAL": return eActionType.Heal;

                case "SPELL_AURA_REMOVED_DOSE":
                case "SPELL_AURA_REMOVED":
                    return eActionType.BuffRemoved;

                case "SWING_DAMAGE": return eActionType.Damage;

                case "SPELL_MISSED":
                case "SWING_MISSED":
                    return eActionType.Missed;
                    
                case "SPELL_INSTAKILL":
                case "UNIT_DESTROYED":
                case "PARTY_KILL":
                case "UNIT_DIED":
                    return eActionType.Died;

                case "SPELL_PERIODIC_DAMAGE": return eActionType.Damage;

                case "ENCHANT_APPLIED": return eActionType.Buff;

                case "ENCHANT_REMOVED": return eActionType.BuffRemoved;

                case "SPELL_INTERRUPT": return eActionType.Interrupted;

                case "SPELL_PERIODIC_MISSED": return eActionType.Missed;

                case "SPELL_DISPEL": return eActionType.Debuff;

                case "RANGE_DAMAGE": return eActionType.Damage;

                case "SPELL_EXTRA_ATTACKS": return eActionType.Damage;

                case "DAMAGE_SHIELD": return eActionType.Shield;

                case "RANGE_MISSED": return eActionType.Missed;

                case "ENVIRONMENTAL_DAMAGE": return eActionType.Damage;

                case "DAMAGE_SPLIT": return eActionType.DamageTransfer;

                // SPELL_PERIODIC_DRAIN is treated as plain damage. SPELL_DRAIN becomes LostMana,
                // which the fifteen-field layout then turns into Damage plus a drain side item.
                case "SPELL_PERIODIC_DRAIN": return eActionType.Damage;
                    
                case "SPELL_DRAIN": return eActionType.LostMana;

                case "SPELL_PERIODIC_LEECH": return eActionType.GainedMana;

                case "SPELL_DISPEL_FAILED":
                case "SPELL_LEECH":
                    return eActionType.Error;

                case "DAMAGE_SHIELD_MISSED": return eActionType.Missed;

                case "SPELL_AURA_BROKEN_SPELL":
                case "SPELL_AURA_BROKEN":
                    return eActionType.Dispel;

                case "SPELL_STOLEN": return eActionType.SpellStolen;

                case "SPELL_CAST_FAILED": return eActionType.RemoveLogItem;
            }

            throw new Exception("Unsuppored action type: '" + sActionType + "'");
        }
        #endregion
        #region WoW spesific data
        /// <summary>
        /// DateTime.MinValue in either bound means that side is not filtered. Both are set only
        /// through the constructor and SetLogFilterInformation.
        /// </summary>
        private DateTime gFilterStartTime;
        private DateTime gFilterEndTime;
        private LogStorage gLogStorage;
        private System.Globalization.CultureInfo gCultureInfoNO;
        /// <summary>
        /// Static, so every instance shares it, and each constructor writes it again.
        /// </summary>
        private static int gWhiteHandDamageAbilityIndex;
        private stLogReadingStats gLogReadingStats;
        /// <summary>
        /// Ability indices for the special cases in DoWoWSpesificLogChecks, each -1 until the first
        /// Damage item without an attacker triggers the lookups. AbilityHandofElune is looked up
        /// separately, on the first ownerless cast, debuff or removal item. Each instance does its
        /// own lookups.
        /// </summary>
        private int AbilityCosmicSmash = -1;
        private int AbilityBitingCold = -1;
        private int AbilityShadowWordDeath = -1;
        private int AbilityHandofElune = -1;
        private int AbilityArcaneBlast = -1;
        private int AbilityFelFlames = -1;
        private int AbilityPunishingFlames = -1;
        private int AbilityDrainEssence = -1;
        private int AbilityMagma = -1;
        private int AbilitySeekingShadows = -1;
        private int AbilityLightningSurge = -1;
        private int AbilityWaterspout = -1;
        private int AbilityDarkFissure = -1;
        private int AbilityBlightedArrows = -1;
        private int AbilityWrackingPain = -1;
        private int AbilityLightningShock = -1;
        private int AbilityRunicSmash = -1;
        private int AbilityDeafeningThunder = -1;
        private int AbilityGroundFissure = -1;
        private int AbilitySqueeze = -1;
        private int AbilityNaturesFury = -1;

        /// <summary>
        /// Static list of ability indices seen on ownerless Damage items that matched no special
        /// case. Each index is added once, and the list is shared by all instances.
        /// </summary>
        private static List<int> gAbiltiesWithNoAttacker = new List<int>();

        stEntityInfo gNoOwner;

        /// <summary>
        /// The year-and-slash prefix set by LogFileDate; null until then.
        /// </summary>
        string gCurrentYear;
        bool gMultiFileParse;

        /// <summary>
        /// Fixes items whose attacker came out as None. For Damage, certain abilities are credited
        /// to the victim or to a fixed NPC, or dropped as RemoveLogItem; the rest are credited to
        /// the NPC named World. Ownerless cast, cast start, debuff, dispel and removal items are
        /// dropped when the victim is also None or the ability is Hand of Elune. Other types, and
        /// items with an attacker, are left as they are.
        /// </summary>
        public bool DoWoWSpesificLogChecks(ref GuildStats_Shared_All.stLogItem LogItem)
        {
            switch(LogItem.ActionType)
            {
                case eActionType.Damage:
                {
                    if(LogItem.Attacker.EntType == eEntityType.None)
                    {
                        // All lookups run together while AbilityCosmicSmash is still -1, so if
                        // that name resolves to -1 they run again on the next ownerless damage
                        // item.
                        if(AbilityCosmicSmash == -1)
                        {
                            string LookingFor = "Cosmic Smash";
                            AbilityCosmicSmash = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Biting Cold";
                            AbilityBitingCold = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Shadow Word: Death";
                            AbilityShadowWordDeath = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Arcane Bomb";
                            AbilityArcaneBlast = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Fel Flames";
                            AbilityFelFlames = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Punishing Flames";
                            AbilityPunishingFlames = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Drain Essence";
                            AbilityDrainEssence = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Magma";
                            AbilityMagma = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Seeking Shadows";
                            AbilitySeekingShadows = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Lightning Surge";
                            AbilityLightningSurge = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Waterspout";
                            AbilityWaterspout = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Dark Fissure";
                            AbilityDarkFissure = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Squeeze";
                            AbilitySqueeze = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Blighted Arrows";
                            AbilityBlightedArrows = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Wracking Pain";
                            AbilityWrackingPain = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);
                        
                            LookingFor = "Lightning Shock";
                            AbilityLightningShock = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Runic Smash";
                            AbilityRunicSmash = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Deafening Thunder";
                            AbilityDeafeningThunder = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Ground Fissure";
                            AbilityGroundFissure = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);

                            LookingFor = "Nature's Fury";
                            AbilityNaturesFury = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);
                        }

                        // Order matters. The first matching ability decides, and break leaves the
                        // switch case, so no later rule and no World fallback runs for it.
                        if(LogItem.AbilityNameIndex == AbilityShadowWordDeath || LogItem.AbilityNameIndex == AbilityFelFlames || LogItem.AbilityNameIndex == AbilityPunishingFlames)
                        {
                            // For these abilities the victim is also recorded as the source.
                            LogItem.Attacker = LogItem.Victim;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityLightningSurge || LogItem.AbilityNameIndex == AbilityWaterspout)
                        {
                            // These abilities are marked RemoveLogItem instead of being
                            // reattributed.
                            LogItem.ActionType = eActionType.RemoveLogItem;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityDrainEssence)
                        {
                            string NPCName = "Peroth'arn"; 
                            // These cases resolve the NPC through EntityLists.GetEntityInformation
                            // with the name and its string hash. The cases from Wracking Pain
                            // onward use the NPC list's GetItemIndex and GetEntInfoItem instead.
                            stEntityInfo NpcInfo = EntityLists.GetEntityInformation(ref NPCName, NPCName.GetHashCode(), true);
                            LogItem.Attacker = NpcInfo;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityDarkFissure || LogItem.AbilityNameIndex == AbilitySqueeze)
                        {
                            string NPCName = "Commander Uthok";
                            stEntityInfo NpcInfo = EntityLists.GetEntityInformation(ref NPCName, NPCName.GetHashCode(), true);
                            LogItem.Attacker = NpcInfo;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityRunicSmash)
                        {
                            string NPCName = "Thorim";
                            stEntityInfo NpcInfo = EntityLists.GetEntityInformation(ref NPCName, NPCName.GetHashCode(), true);
                            LogItem.Attacker = NpcInfo;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityBitingCold)
                        {
                            string NPCName = "Hodir";
                            stEntityInfo NpcInfo = EntityLists.GetEntityInformation(ref NPCName, NPCName.GetHashCode(), true);
                            LogItem.Attacker = NpcInfo;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityWrackingPain)
                        {
                            string NPCName = "Baron Ashbury";
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityNaturesFury)
                        {
                            string NPCName = "Ancient Conservator";
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityDeafeningThunder)
                        {
                            string NPCName = "Stormhummer";
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityLightningShock)
                        {
                            string NPCName = "Bound Zephyr";
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityMagma)
                        {
                            string NPCName = "Volcano";
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityBlightedArrows)
                        {
                            string NPCName = "Echo of Sylvanas";                           
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilitySeekingShadows)
                        {
                            string NPCName = "Faceless Shadow Weaver";                           
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityGroundFissure)
                        {
                            string NPCName = "World";                           
                            int EntityIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, NPCName.GetHashCode(), true);
                            stEntityInfo NPCEntity = EntityLists.gNPCList.GetEntInfoItem(EntityIndex);
                            LogItem.Attacker = NPCEntity;
                            break;
                        }
                        if(LogItem.AbilityNameIndex == AbilityArcaneBlast)
                        {
                            // Marked RemoveLogItem, like the earlier removal branch, without being
                            // credited to anyone.
                            LogItem.ActionType = eActionType.RemoveLogItem;
                            break;
                        }                           
                        
                        // Records each fallback ability once in the shared static list before the
                        // item is credited to World.
                        if(gAbiltiesWithNoAttacker.Contains(LogItem.AbilityNameIndex) == false)
                        {
                            gAbiltiesWithNoAttacker.Add(LogItem.AbilityNameIndex);
                        }

                        // Every remaining ownerless damage item is credited to the NPC entry named
                        // World, looked up by that name and its hash.
                        string Type = "World"; 
                        int EntityIndex2 = EntityLists.gNPCList.GetItemIndex(ref Type, Type.GetHashCode(), true);
                        stEntityInfo NPCEntity2 = EntityLists.gNPCList.GetEntInfoItem(EntityIndex2);
                        LogItem.Attacker = NPCEntity2;
                    }
                    break;
                }
                case eActionType.Debuff:
                case eActionType.BuffRemoved:
                case eActionType.Dispel:
                case eActionType.Cast:
                case eActionType.DebuffRemoved:
                case eActionType.CastStart:
                {
                    // Only items with no attacker are considered; items with an attacker keep
                    // their type.
                    if(LogItem.Attacker.EntType == eEntityType.None)
                    {
                        if(AbilityHandofElune == -1)
                        {
                            string LookingFor = "Hand of Elune";
                            AbilityHandofElune = EntityLists.gAbilityList.GetAbilityIndex(ref LookingFor, true);
                        }
                        // With both attacker and victim missing, the item is marked RemoveLogItem.
                        if(LogItem.Victim.EntType == eEntityType.None)
                        {
                            LogItem.ActionType = eActionType.RemoveLogItem;
                        }
                        // Hand of Elune without an attacker is removed even when a victim is
                        // present.
                        if(LogItem.AbilityNameIndex == AbilityHandofElune)
                        {
                            LogItem.ActionType = eActionType.RemoveLogItem;
                        }
                    }
                    break;
                }
            }

            // Always true. ParseLogLine and the side-item helpers ignore the result.
            return true;
        }
        #endregion
    }
}
