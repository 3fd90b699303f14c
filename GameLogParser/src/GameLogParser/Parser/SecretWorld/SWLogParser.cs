/*
 * Turns a game's combat log text into stLogItem records and hands the accepted ones to a shared
 * LogStorage. ParseLog reads a file line by line and passes each line to ParseLogLine, which cuts
 * off the bracketed time and resolves it to a full timestamp against LogFileDate. Lines ending in
 * ")" go to ParseCombatLines; other lines go through ShouldSkipLine and then ParseNoneCombatLines,
 * a long first-match chain of English phrase tests. Names become entity and ability indexes
 * through the static EntityLists tables, and "You"/"Your" resolve to the storage's current player.
 * Reading statistics, the time filter, the file date and the latest time seen carry over from line
 * to line, so LogStorage and LogFileDate must be set before ParseLog runs.
 */
using GameLogParser.LogUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using GuildStats_Shared_All;
using System.IO;
using System.Windows.Forms;

namespace GameLogParser.Parser.SecretWorld
{
    /// <summary>
    /// Implements iBaseParser. gFileDate and gFirstLogLineTime change while a file is read, so one
    /// instance should not parse two files at once; CopyInstance gives a fresh instance with the
    /// same settings.
    /// </summary>
    public class SWLogParser : iBaseParser
    {
        /// <summary>
        /// Lower bound of the time filter; DateTime.MinValue means no lower bound. ParseLog
        /// compares each item's LogTime against it.
        /// </summary>
        private DateTime gFilterStartTime;
        private DateTime gFilterEndTime;

        /// <summary>
        /// Holds the progress callback set through cbProgressFileParse; ParseLog calls it with
        /// whole percentages of the file read.
        /// </summary>
        private event ProgressFileParse eLogParse;

        /// <summary>
        /// Destination store: ParseLog calls IsValidLogEntry and AddLogItem on it, and the
        /// LogStorage setter reads CurrentPlayer from it.
        /// </summary>
        private LogStorage gLogStorage;
        /// <summary>
        /// Culture for DateTime.Parse on "date time" strings, where the date part is day.month.year
        /// as written by GetLogTimeFromString.
        /// </summary>
        private System.Globalization.CultureInfo gCultureInfoNO;
        stLogReadingStats gLogReadingStats;

        /// <summary>
        /// Returned by GetEntInfoFromString for any name starting with "You" and for entities of
        /// type Self; it is taken from the storage when LogStorage is assigned.
        /// </summary>
        stEntityInfo gCurrentPlayer;

        /// <summary>
        /// Static, so every instance shares these two ability indexes and each constructor assigns
        /// them again. Auto attacks, evades, absorbs and fall damage use the first; heals with no
        /// named ability use the second.
        /// </summary>
        private static int gWhiteHandDamageAbilityIndex;
        private static int gUnkownHealAbilityIndex;

        private bool gFilterLogsBasedOnTime;

        stEntityInfo gNoOwner;

        /// <summary>
        /// Despite its name, this holds the latest time seen so far. It starts at MinValue and only
        /// moves forward in GetLogTimeFromString, which uses it to detect a log that runs past
        /// midnight.
        /// </summary>
        DateTime gFirstLogLineTime;

        //format is dd.mm.yyyy 

        volatile string gFileDate;
        private bool gMultiFileParse = false;



        /// <summary>
        /// Looks up two fixed ability names in the shared ability list, passing true to the lookup,
        /// and starts with both filter bounds at MinValue, which means no time filtering.
        /// </summary>
        public SWLogParser()
        {

            gNoOwner = new stEntityInfo(0, eEntityType.None);

            gLogReadingStats = new stLogReadingStats();

            // Passing true lets user overrides of the culture's settings apply to parsing.
            gCultureInfoNO = new System.Globalization.CultureInfo("nb-NO", true);


            //Add some static abilities
            string EntityName;


            EntityName = "White damage";
            // GetAbilityIndex takes the name by ref, so a local variable holds each literal.
            gWhiteHandDamageAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref EntityName, true);

            EntityName = "Unkown heal";
            gUnkownHealAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref EntityName, true);

            gFilterStartTime = DateTime.MinValue;
            gFilterEndTime = DateTime.MinValue;

        }

        /// <summary>
        /// Always reports that parsing may run on several threads; per-file state lives in fields,
        /// so each thread needs its own instance from CopyInstance.
        /// </summary>
        public bool MultiThreadedParsing
        {
            get
            {
                return true;
            }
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

        /// <summary>
        /// Date prefix in day.month.year form that GetLogTimeFromString puts in front of every
        /// line's time. GetLogTimeFromString rewrites it when the log crosses midnight, and it is
        /// volatile so other threads see the latest value.
        /// </summary>
        public string LogFileDate
        {
            get { return gFileDate; }
            set { gFileDate = value; }
        }

        /// <summary>
        /// The new parser shares the same storage reference, callback, filter bounds and file date.
        /// It does not take gFirstLogLineTime or gMultiFileParse, so the copy starts its rollover
        /// tracking fresh and reports MultiFileParse as false.
        /// </summary>
        public iBaseParser CopyInstance()
        {
            iBaseParser TempParser = new SWLogParser();

            //Set all parameters
            TempParser.cbProgressFileParse = cbProgressFileParse;
            // Assigned through the property, so the copy also picks up the storage's current
            // player.
            TempParser.LogStorage = gLogStorage;
            TempParser.LogReadingStats = gLogReadingStats;
            // Set through the method rather than the fields, so the copy's filter flag follows the
            // bounds.
            TempParser.SetLogFilterInformation(gFilterStartTime, gFilterEndTime);
            TempParser.LogFileDate = gFileDate;


            return TempParser;
        }

        public LogStorage LogStorage
        {
            get
            {
                return gLogStorage;
            }
            // Also caches the storage's current player for "You"/"Your" resolution. Assigning null
            // throws here because CurrentPlayer is read from the value.
            set
            {
                gLogStorage = value;
                gCurrentPlayer = gLogStorage.CurrentPlayer;
            }
        }

        /// <summary>
        /// Fixed to English because every phrase matched in ParseNoneCombatLines and the helpers is
        /// English text.
        /// </summary>
        public eLanguageList ParserLanguage
        {
            get
            {
                return eLanguageList.English;
            }
        }

        public ProgressFileParse cbProgressFileParse
        {
            set
            {
                eLogParse = value;
            }
            get
            {
                return eLogParse;
            }
        }

        public stLogReadingStats LogReadingStats
        {
            set
            {
                gLogReadingStats = value;
            }
            get
            {
                return gLogReadingStats;
            }
        }

        /// <summary>
        /// Sets both bounds; MinValue on either side leaves that side open. Once either bound is
        /// non-MinValue, the filter flag is set to true, and this method never clears it.
        /// </summary>
        public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
        {
            gFilterStartTime = StarTime;
            gFilterEndTime = EndTime;

            // Example: start MinValue and end MinValue leave the flag untouched; start 21:30 with
            // end MinValue sets it, and ParseLog then drops lines before 21:30.
            if (gFilterStartTime != DateTime.MinValue || gFilterEndTime != DateTime.MinValue)
            {
                gFilterLogsBasedOnTime = true;
            }
        }

        /*New log format
         * 
         *[21:24:38] Cannot cast on dead target. <- bad
         *[21:24:38] Logging started (Sun Mar 27 21:24:38 2011) <- bad 
         *[21:24:38] Your group enters combat. 
         *[21:24:38] Your group leaves combat.
         *[21:24:38] Your group enters restoration mode.
         *[21:24:38] Your group is defeated. 
         *
         
         [21:25:00] PlayerA starts using Necrotic Pulse.
         [21:25:00] PlayerB split the loot. (this needs new log line)
         [21:25:02] PlayerC casts Signet of Bone Thorns.
         [21:25:02] PlayerD hits PlayerE for 13 filth damage. (Penetrated)
         [21:25:02] PlayerC successfully used the Signet of Bone Thorns.
         [21:25:04] PlayerF starts using PlayerG's Seal.
         [21:25:04] There are no valid targets in range.
         [21:25:08] Your Blood Bait heals PlayerC for 17 points. (See the special section for why these are off)
         [21:25:08] PlayerE starts using Blood Bait.
         [21:25:10] PlayerB slashes Dire-Pig for 93 slashing damage.
         [21:25:14] PlayerB uses Catlike Reflexes.
         [21:25:14] PlayerB successfully used the Catlike Reflexes.
         [21:25:18] PlayerD evaded 's attack.
         [21:25:18] Dire-Pig hits PlayerE for 144 holy damage.
         [21:25:19] PlayerF evade PlayerG's attack. (Hard to distinquish the evade from the auto attacks)
         [21:25:24] PlayerG's Piercing Strikes hits PlayerG's Seal for 89 crushing damage.
         [21:25:24] PlayerC starts using Signet of Bone Thorns. (No valid targets)
         [21:25:24] PlayerC terminated.

         */
        public bool ParseLog(string FileName)
        {
            // Starting at 0 means the callback is first called when progress reaches 1%.
            int LastPercentUsed = 0;
            // A null stream means the file could not be opened: the method returns false without
            // touching the statistics.
            StreamReader LogFile = ParserUtils.GetLogFileStream(FileName, null);

            if (LogFile == null)
            {
                return false;
            }

            // The length is read once; the percentage below divides the current stream position by
            // this value.
            long FileLength = LogFile.BaseStream.Length;

            while (true)
            {
                // Null signals the end of the file and ends the loop, which can also stop early on
                // too many failures.
                string TempLine = ParserUtils.GetNextLine(ref LogFile, null);

                if (TempLine == null)
                {
                    break;
                }

                //New item so have to create new instance each time as it has to be clean
                stLogItem TempLogItem = new stLogItem();
                // Each line gets a new item, so nothing set for an earlier line carries over; -1
                // marks an item with no encounter yet.
                TempLogItem.EncounterID = -1;//reset the encounter id

                bool LineIsGood = false;

                // Any exception from the line parsers (explicit throws, Substring with a -1 index,
                // int.Parse on text that is not a number) becomes a failed line instead of ending
                // the file.
                try
                {
                    LineIsGood = ParseLogLine(TempLine, ref TempLogItem);
                }
                catch
                {
                    LineIsGood = false;
                }


                if (LineIsGood)
                {
                    // The storage can reject a parsed item; rejected items are dropped without
                    // counting as failed or skipped.
                    if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref TempLine) == true)
                    {
                        // Example: with a start bound of 21:30, a line stamped 21:25:00 is counted
                        // in LinesSkippedDueToDate and never reaches AddLogItem.
                        if (gFilterStartTime != DateTime.MinValue)
                        {
                            if (TempLogItem.LogTime < gFilterStartTime)
                            {
                                gLogReadingStats.LinesSkippedDueToDate++;
                                continue;
                            }
                        }

                        // The end bound works the same way, and a time equal to the bound is kept.
                        if (gFilterEndTime != DateTime.MinValue)
                        {
                            if (TempLogItem.LogTime > gFilterEndTime)
                            {
                                gLogReadingStats.LinesSkippedDueToDate++;
                                continue;
                            }
                        }

                        // Only items that parsed, passed IsValidLogEntry and fell inside the
                        // filter get here.
                        gLogStorage.AddLogItem(TempLogItem);

                    }//if is valid log line
                }//if item was parsed
                else
                {
                    // RemoveLogItem marks lines that ParseLogLine dropped on purpose (too short or
                    // on the skip list), so they are not counted or stored as failures. Every
                    // other false result, including thrown exceptions that leave ActionType at
                    // Error, counts as failed.
                    if (TempLogItem.ActionType != eActionType.RemoveLogItem)
                    {
                        gLogReadingStats.LinesFailed++;
                        gLogStorage.BadLogStorage.AddFailedLine(TempLine);
                    }

                    // The early stop applies only after more than 2000 failures, and only when
                    // failures exceed 90% of the lines read. This method adds to LinesReadTotal
                    // only after its loop, so the lines read so far in this file are added to it.
                    if (gLogReadingStats.LinesFailed > 2000)
                    {
                        // Worked example: with LinesFailed 2001, LinesReadTotal 0 and LinesRead
                        // 2200, the ratio is 2001 / 2200 × 100 ≈ 90.95, which is over 90, so
                        // reading stops. With LinesRead 2300 the ratio is ≈ 87.0 and reading
                        // continues.
                        if ((double)((double)gLogReadingStats.LinesFailed / ((double)gLogReadingStats.LinesReadTotal + (double)gLogReadingStats.LinesRead)) * 100 > 90)
                        {
                            break;
                        }
                    }
                }

                if (cbProgressFileParse != null)
                {
                    // StreamReader reads ahead in buffers, so the underlying stream position, and
                    // with it the percentage, advances in jumps. Example: position 512000 of
                    // 1024000 bytes gives 50.
                    double Position = (double)LogFile.BaseStream.Position;
                    double Tempuse = (double)(((double)Position / (double)FileLength) * 100);
                    int PercentUsedNow = (int)Tempuse;
                    if (LastPercentUsed != PercentUsedNow)
                    {
                        cbProgressFileParse(PercentUsedNow);
                        LastPercentUsed = PercentUsedNow;
                    }
                }
            }

            // The per-file count is added to the running total once the loop ends; the method
            // returns true even when it stopped early on failures.
            gLogReadingStats.LinesReadTotal += gLogReadingStats.LinesRead;
            LogFile.Close();

            return true;
        }

        #region
        /// <summary>
        /// Fills TempLogItem from one raw line. It returns false only for lines that are too short
        /// or on the skip list, marking both RemoveLogItem, and it throws when a line cannot be
        /// parsed. A true result can still carry RemoveLogItem or Error when a phrase branch sets
        /// or leaves them.
        /// </summary>
        public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {
            // [21:25:08] Your Blood Bait heals PlayerC for 17 points. (See the special section for why these are off)

            if (Line.Length < 15)
            {
                // Fewer than 15 characters cannot hold "[hh:mm:ss] " plus a message. Such lines
                // return before LinesRead is incremented, so they are not counted as read.
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return false;
            }


            // Counted before any parsing, so lines that throw later still appear in LinesRead and
            // in the failure ratio used by ParseLog.
            gLogReadingStats.LinesRead++;
            // Every field gets a marker default (Error types, -1 indexes, zero value, no extra
            // info), so fields a phrase branch does not set stay recognisable.
            TempLogItem.ActionType = eActionType.Error;
            TempLogItem.Victim.EntType = eEntityType.Error;
            TempLogItem.Attacker.EntType = eEntityType.Error;
            TempLogItem.Victim.EntIndex = -1;
            TempLogItem.Attacker.EntIndex = -1;
            TempLogItem.AbilityNameIndex = -1;
            TempLogItem.DamageType = eDamageType.Unkown;
            TempLogItem.ActionValue = 0;
            TempLogItem.ExtraInfo = eExtraInfo.None;
            TempLogItem.EncounterID = -1;//reset the encounter id

            //[21:25:08]

            int IndexEnd = Line.IndexOf("]");

            if (IndexEnd == -1)
            {
                throw new Exception("Failed to find Date in line: " + Line);
            }

            // Example: "[21:25:08] Your Blood Bait heals..." has ']' at 9, so Substring(1, 8)
            // gives "21:25:08". The following Remove(0, 11) also drops the space after the
            // bracket.
            String TempString = Line.Substring(1, IndexEnd - 1);
            TempLogItem.LogTime = GetLogTimeFromString(TempString);

            //remove the date from the line
            Line = Line.Remove(0, IndexEnd + 2); //+2 to remove ,space/

            // A leading "(Critical) " marker is removed before phrase matching and recorded as a
            // critical hit.
            if (Line.StartsWith("(Critical) "))
            {
                Line = Line.Remove(0, "(Critical) ".Length);
                TempLogItem.ExtraInfo = eExtraInfo.CriticalHit;
            }


            if (Line.EndsWith(")")) //should be a combat line
            {
                //parse the combat line
                IndexEnd = Line.LastIndexOf(". (");

                // The last ". (" is preferred so the sentence's own period goes with the trailing
                // note. Example: "PlayerD hits PlayerE for 13 filth damage. (Penetrated)" becomes
                // "PlayerD hits PlayerE for 13 filth damage". Otherwise the cut falls at the last
                // " (".
                if (IndexEnd == -1)
                {
                    IndexEnd = Line.LastIndexOf(" (");
                }

                // If neither pattern is found, IndexEnd is -1 and Remove throws, so ParseLog
                // counts the line as failed.
                Line = Line.Remove(IndexEnd);//remove that extra info at the end

                ParseCombatLines(ref TempLogItem, Line);


            }
            else
            {
                // The skip list is only consulted for lines that do not end in ")".
                if (ShouldSkipLine(Line))
                {
                    TempLogItem.ActionType = eActionType.RemoveLogItem;
                    return false;
                }

                ParseNoneCombatLines(ref TempLogItem, Line);
            }



            return true;
        }
      
        #endregion

        #region parsing functions


        /// <summary>
        /// Returns true for messages that carry nothing to record: fixed system texts matched
        /// exactly, and a few prefix or suffix forms whose name slot is empty. ParseLogLine then
        /// marks the item RemoveLogItem and returns false.
        /// </summary>
        private bool ShouldSkipLine(string Line)
        {
            // These endings have nothing between the verb and the period, e.g. "PlayerC starts
            // using ." names no ability.
            if (Line.EndsWith(" terminated.") == true ||
            Line.EndsWith(" starts using .") == true ||
            Line.EndsWith(" used the .") == true)
            {
                //These are buffs/debuffs that are terminated that doesn't really provide any extra information
                //Since they don't have any ability/target information
                return true;
            }

            // "Buff terminated on " lines stop here, so the "Buff " branch in ParseNoneCombatLines
            // only sees lines of the form "Buff X terminated on Y".
            if (Line.StartsWith("Redacted- ") == true ||
                Line.StartsWith("Buff terminated on "))
            {
                //These are buffs/debuffs that ends, removing information we already have covered it seems.
                return true;
            }

            // " evaded 's " has an empty owner name before the "'s".
            if (Line.IndexOf(" evaded 's ") > -1)
            {
                return true;
            }

            if (Line == "Cannot cast on dead target.")
            {
                return true;
            }

            // Only the bare text " died." matches; a named line such as "PlayerD died." is parsed
            // later as a death.
            if (Line == " died.") //sometimes ended up with just  died. not sure if the target died
            {
                return true; //Not enough information to know who died
            }

            if (Line == "Logging started")
            {
                return true;
            }

            if (Line == "There are no valid targets in range.")
            {
                return true;
            }

            if (Line == "You have no line of sight to your target!")
            {
                return true;
            }

            if (Line == "Interrupted!")
            {
                return true;
            }

            if (Line == "Weapon missing. You cannot use the ability.")
            {
                return true; //This is because you do not have a weapon
            }

            if (Line == "The target is out of range.")
            {
                return true;
            }

            if (Line == "Logging finished")
            {
                return true;
            }

            if (Line == "The target resisted the effect of your spell.")
            {
                //Not worth the time to parse
                return true;
            }

            if (Line == "This spell is currently recharging.")
            {
                //Not worth the time to parse
                return true;
            }

            return false;
        }
        /// <summary>
        /// Tries phrase patterns in a fixed order. The first pattern that matches fills Attacker,
        /// Victim, AbilityNameIndex, ActionType and, where given, the value and damage type, then
        /// returns. The order matters because phrases overlap: " evaded your " is tested before "
        /// evaded ", "You gain buff " before "You gain ", and " critically heals " before " heals
        /// ". Text that matches no branch throws at the end, except " misses." lines.
        /// </summary>
        private void ParseNoneCombatLines(ref stLogItem TempLogItem, string Line)
        {
            int Index = -1;


            // " start using " is tested first; it does not occur inside " starts using " because
            // of the s. Both forms record a cast start with no target.
            if ((Index = Line.IndexOf(" start using ")) != -1)
            {
                // PlayerA starts using Necrotic Pulse.
                string Attacker = Line.Substring(0, Index);

                string Ability = Line.Substring(Index + " start using ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                // A cast start has no target, so the victim is the fixed none entity (index 0,
                // type None).
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.CastStart;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // Example: "PlayerA starts using Necrotic Pulse." gives attacker "PlayerA" and ability
            // "Necrotic Pulse". An owned name such as "PlayerG's Seal" is kept whole as the
            // ability.
            if ((Index = Line.IndexOf(" starts using ")) != -1 )
            {
                // PlayerA starts using Necrotic Pulse.
                string Attacker = Line.Substring(0, Index);

                string Ability = Line.Substring(Index + " starts using ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                // A space left before the dropped period is trimmed as well, so "Seal ." and
                // "Seal." give the same ability name.
                if (Ability.EndsWith(" ") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.CastStart;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // " uses " also records CastStart, the same as " starts using ".
            if ((Index = Line.IndexOf(" uses ")) != -1)
            {
                // PlayerB uses Catlike Reflexes.
                string Attacker = Line.Substring(0, Index);

                string Ability = Line.Substring(Index + " uses ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.CastStart;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // The completion phrase records Cast, while the "starts using" forms above record
            // CastStart.
            if ((Index = Line.IndexOf(" successfully used the ")) != -1)
            {
                // PlayerB successfully used the Catlike Reflexes.
                string Attacker = Line.Substring(0, Index);

                string Ability = Line.Substring(Index + " successfully used the ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                if (Ability.EndsWith(" ") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // The entity after " terminated on " is stored as the attacker, with no victim. If "
            // terminated on " is missing, Index is -1 and the Substring length goes negative, so
            // the line throws.
            if (Line.StartsWith("Buff "))
            {
                Index = Line.IndexOf(" terminated on ");
                int EntStartIndex = Index + " terminated on ".Length;

                string Ent = Line.Substring(EntStartIndex);
                // Example: "Buff Mask terminated on PlayerC." gives ability "Mask" and entity
                // "PlayerC".
                string Ability = Line.Substring("Buff ".Length, Index - "Buff ".Length);

                if (Ent.EndsWith(".") == true)
                {
                    Ent = Ent.Remove(Ent.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Ent);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.DamageType = eDamageType.None;

                // The ability list is static and shared, so marking the ability Friendly here
                // affects how it is classed for every later line and every parser instance.
                if (EntityLists.gAbilityList.GetAbilityType(TempLogItem.AbilityNameIndex) != eAbilityType.Friendly)
                {
                    EntityLists.gAbilityList.SetAbilityType(TempLogItem.AbilityNameIndex, eAbilityType.Friendly);
                }
                return; //done with processing
            }


            // The caster is the current player; the trailing period is removed from the ability
            // name.
            if (Line.StartsWith("You successfully used "))
            {
                //You successfully used Signet of Bone Thorns.

                string Attacker = "You";

                string Ability = Line.Substring("You successfully used ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }


            // " with " is searched from the end of the prefix, so a victim name cannot be taken
            // from inside the prefix. Example: "You afflict PlayerG with Blood Bait." gives victim
            // "PlayerG" and ability "Blood Bait".
            if (Line.StartsWith("You afflict "))
            {
                //You afflict PlayerG with Blood Bait.

                Index = Line.IndexOf(" with ", "You afflict ".Length);

                string Attacker = "You";

                string Victim = Line.Substring("You afflict ".Length, Index - "You afflict ".Length);

                string Ability = Line.Substring(Index + " with ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Cast;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // Example: "PlayerD died." gives victim "PlayerD"; the attacker is the none entity and
            // the ability index is 0.
            if (Line.EndsWith(" died."))
            {
                //PlayerD died.

                string Victim = Line.Substring(0, Line.Length - " died.".Length);

                TempLogItem.Attacker = new stEntityInfo(0, eEntityType.None);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = 0;
                TempLogItem.ActionType = eActionType.Died;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // In evade items Attacker holds the entity that evaded and Victim the one whose attack
            // missed. Here the evader is the text before " evaded your " and the victim is the
            // current player.
            if ((Index = Line.IndexOf(" evaded your ")) != -1)
            {
                // PlayerF evaded your Blood Bait.

                string Attacker = Line.Substring(0, Index);

                string Victim = "Your";

                string Ability = Line.Substring(Index + " evaded your ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Evade;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // Two forms: "You evade PlayerG's attack." records an auto attack against "PlayerG",
            // and "You evade PlayerC's Signet of Bone Thorns." records the named ability.
            if (Line.StartsWith("You evade "))
            {
                //You evade PlayerG's attack.

                Index = Line.IndexOf ( "'s attack." );

                string Attacker = "You";

                string Victim;

                if (Index != -1)
                {
                    Victim = Line.Substring("You evade ".Length, Index - "You evade ".Length);
                    TempLogItem.Victim = GetEntInfoFromString(Victim);
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                }
                else
                {
                    //You evade PlayerC's Signet of Bone Thorns.

                    Index = Line.IndexOf("'s ");

                    // The split is at the first "'s ", so the owner name is everything before it
                    // and the ability is everything after it, minus the final period.
                    Victim = Line.Substring("You evade ".Length, Index - "You evade ".Length);
                    string Ability = Line.Substring(Index + "'s ".Length);

                    if (Ability.EndsWith(".") == true)
                    {
                        Ability = Ability.Remove(Ability.Length - 1);
                    }

                    TempLogItem.Victim = GetEntInfoFromString(Victim);
                    TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                }


                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.ActionType = eActionType.Evade;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // Lines from this fixed name are marked RemoveLogItem, but the method returns
            // normally, so ParseLogLine still returns true for them.
            if (Line.StartsWith("InvisiAngryMonster "))
            {
                //this is a fake monster to ignore
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return; //done with processing
            }


            // Example: "PlayerE evaded Dire-Pig's attack." gives attacker "PlayerE" and victim
            // "Dire-Pig". Without the "'s attack." ending, the whole rest of the line, period
            // included, becomes the victim name.
            if ((Index = Line.IndexOf(" evaded ")) != -1)
            {
                //PlayerE evaded Dire-Pig's attack.

                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Index + " evaded ".Length);

                if (Victim.EndsWith("'s attack.") == true)
                {
                    Victim = Victim.Remove(Victim.Length - "'s attack.".Length);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                TempLogItem.ActionType = eActionType.Evade;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            // Example: "You were healed for 120 points." gives 120. The current player is both
            // healer and healed, and the ability is the fixed unknown-heal index.
            if (Line.StartsWith("You were healed for "))
            {
                Index = Line.IndexOf(" points.", "You were healed for ".Length);

                string Amount = Line.Substring("You were healed for ".Length, Index - "You were healed for ".Length);

                TempLogItem.Victim = GetEntInfoFromString("You");
                TempLogItem.Attacker = GetEntInfoFromString("You");
                TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                TempLogItem.ActionValue = int.Parse(Amount);
                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.DamageType = eDamageType.None;
                return;
            }

            // For "Your Blood Bait heals PlayerC for 17 points.", the local named Ability holds
            // "PlayerC" and is stored as the Victim, BuffOwner holds "Blood Bait", and the healer
            // is the current player. The recorded ability is the fixed unknown-heal index.
            if (Line.StartsWith("Your ") == true &&
                Line.IndexOf(" heals ") != -1)
            {
                // Your Blood Bait heals PlayerC for 17 points.
                Index = Line.IndexOf(" heals ");
                int VictimIndex = Line.IndexOf(" for ", Index);

                string Victim = "Your";

                string Ability = Line.Substring(Index + " heals ".Length, VictimIndex - (Index + " heals ".Length));

                string BuffOwner = Line.Substring("Your ".Length, Index - "Your ".Length);

                // "17 points." loses " points" to become "17.", the first word is "17.", and the
                // period is trimmed below, giving 17.
                string HealAmount = Line.Substring(VictimIndex + " for ".Length).Replace(" points", "").Split(' ')[0];

                if (HealAmount.EndsWith(".") == true)
                {
                    HealAmount = HealAmount.Remove(HealAmount.Length - 1);
                }

                TempLogItem.Victim = GetEntInfoFromString(Ability);
                TempLogItem.Attacker = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                TempLogItem.ActionValue = int.Parse(HealAmount);
                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.DamageType = eDamageType.None;
                return; //done with processing
            }



            // Example: "PlayerM afflicts PlayerN with Sardu's Revenge." records a debuff by
            // "PlayerM" on "PlayerN" with ability "Sardu's Revenge". " with " is searched from "
            // afflicts " onward, so an earlier " with " is ignored.
            if (Line.IndexOf(" afflicts ") != -1 && Line.IndexOf(" with ") != -1)
            {
                // [20:46:50] PlayerM afflicts PlayerN with Sardu's Revenge.
                Index = Line.IndexOf(" afflicts ");

                int EndOfAbilityNameIndex = Line.IndexOf(" with ", Index);


                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Index + " afflicts ".Length, EndOfAbilityNameIndex - (Index + " afflicts ".Length));

                string Ability = Line.Substring(EndOfAbilityNameIndex + " with ".Length);

                if (Ability.EndsWith(".") == true)
                {
                    Ability = Ability.Remove(Ability.Length - 1);
                }


                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker); ;
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Debuff;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }


            // Everything after the prefix, including any final period, becomes the ability name;
            // the current player is both source and target.
            if (Line.StartsWith("You gain buff "))
            {
                //You gain buff Blessed Mask of Ice. i.e gain buffs

                string Ability = Line.Substring("You gain buff ".Length);

                TempLogItem.Victim = GetEntInfoFromString("Your");
                TempLogItem.Attacker = GetEntInfoFromString("Your"); ;
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Buff;
                TempLogItem.DamageType = eDamageType.None;

                return; //done with processing
            }

            //Your Violent Slashes hits you for 117 damage.
            if (Line.StartsWith("Your ") == true &&
                Line.IndexOf(" you for ") != -1)
            {
                // Example: "Your Violent Slashes hits you for 117 damage." gives ability "Violent
                // Slashes" and 117 as damage, with the current player on both sides. The line must
                // also contain " hits "; otherwise the -1 start index makes the " for " search
                // throw.
                Index = Line.IndexOf(" hits ");
                int ValueIndex = Line.IndexOf(" for ", Index);


                string Attacker = "Your";

                string Ability = Line.Substring("Your ".Length, Index - "Your ".Length);

                string HealAmount = Line.Substring(ValueIndex + " for ".Length).Split(' ')[0];

                if (HealAmount.EndsWith(".") == true)
                {
                    HealAmount = HealAmount.Remove(HealAmount.Length - 1);
                }

                TempLogItem.Victim = GetEntInfoFromString("Your");
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionValue = int.Parse(HealAmount);
                TempLogItem.ActionType = eActionType.Damage;
                TempLogItem.DamageType = eDamageType.None;
                return; //done with processing
            }






            //You gained 232 XP.
            //You gained 232 PvP XP.
            if (Line.StartsWith("You gained ") == true &&
                Line.EndsWith("XP.") == true)
            {
                //You gained 232 XP.
                string Amount = Line.Substring("You gained ".Length);

                // The PvP ending must be removed first. If " XP." were removed first, "232 PvP
                // XP." would leave "232 PvP" and int.Parse would fail.
                if (Amount.EndsWith(" PvP XP.") == true)
                {
                    Amount = Amount.Remove(Amount.Length - " PvP XP.".Length);
                }

                if (Amount.EndsWith(" XP.") == true)
                {
                    Amount = Amount.Remove(Amount.Length - " XP.".Length);
                }

                TempLogItem.Attacker = GetEntInfoFromString("Your");
                TempLogItem.ActionValue = int.Parse(Amount);
                TempLogItem.ActionType = eActionType.XPOrSkillPoints;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);

                return;
            }
            //                                      healed for 494 (chi) .
            //Your Blood Transfusion critically heals PlayerC for 959 (health tap).
            if ((Index = Line.IndexOf(" critically heals ")) != -1 &&
                Line.IndexOf(" for ") != -1)
            {
                // Example: "Your Blood Transfusion critically heals PlayerC for 959 (health tap)."
                // gives attacker "Your Blood Transfusion", which resolves to the current player,
                // victim "PlayerC", amount 959 (the first word after " for "), and the
                // unknown-heal ability.
                int ValueIndex = Line.IndexOf(" for ", Index);

                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Index + " critically heals ".Length, ValueIndex - (Index + " critically heals ".Length));

                string HealAmount = Line.Substring(ValueIndex + " for ".Length).Split(' ')[0];

                if (HealAmount.EndsWith(".") == true)
                {
                    HealAmount = HealAmount.Remove(HealAmount.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                TempLogItem.ActionValue = int.Parse(HealAmount);
                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.DamageType = eDamageType.None;
                return; //done with processing
            }

            //                                     healed for 494 (pollen cloud) -  not checked, but should be this
            //Your Blood Dissembles's Psychic Siphon heals PlayerC for 350 (gift).
            if (Line.IndexOf(" heals ") != -1 &&
                Line.IndexOf(" for ") != -1)
            {
                // Needs a "'s " before " heals ". Without one, Index is -1 and IndexOf with a
                // negative start throws. Example: "Your Blood Dissembles's Psychic Siphon heals
                // PlayerC for 350 (gift)." gives ability "Psychic Siphon", victim "PlayerC" and
                // 350, and the healer is stored as the current player.
                Index = Line.IndexOf("'s ");
                int VictimIndex = Line.IndexOf(" heals ", Index);
                int ValueIndex = Line.IndexOf(" for ", VictimIndex);

                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(VictimIndex + " heals ".Length, ValueIndex - (VictimIndex + " heals ".Length));
                string Ability = Line.Substring(Index + "'s ".Length, VictimIndex - (Index + "'s ".Length));


                string HealAmount = Line.Substring(ValueIndex + " for ".Length).Split(' ')[0];

                if (HealAmount.EndsWith(".") == true)
                {
                    HealAmount = HealAmount.Remove(HealAmount.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString("Your");
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionValue = int.Parse(HealAmount);
                TempLogItem.ActionType = eActionType.Heal;
                TempLogItem.DamageType = eDamageType.None;
                return; //done with processing
            }


            //                                 health depleted on PlayerI.
            //Your Blood Transfusion health depleted on PlayerI.
            if (Line.EndsWith(" depleted.") && Line.IndexOf(" on ") != -1)
            {
                // The ability is the text before the first " on ", and the entity sits between "
                // on " and " depleted.". Example: "Blood Transfusion on PlayerI depleted." gives
                // ability "Blood Transfusion" with "PlayerI" as both attacker and victim.
                Index = Line.IndexOf(" on ");

                int EndOfLine = Line.Length - " depleted.".Length;
                string Ability = Line.Substring(0, Index);
                string Attacker = Line.Substring(Index + " on ".Length, EndOfLine - (Index + " on ".Length));

                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = TempLogItem.Attacker;
                TempLogItem.ActionType = eActionType.BuffRemoved;
                TempLogItem.DamageType = eDamageType.None;
                return;
            }

            //                                  time out period has been removed.
            //Your Cleansing Beam's time out period has been removed.
            if (Line.EndsWith(" has been removed."))
            {
                // Needs "'s " followed later by ") on "; if either is missing, a -1 start index or
                // length makes the line throw.
                Index = Line.IndexOf("'s ");
                int Index2 = Line.IndexOf(") on ", Index);
                int Index3 = Line.IndexOf(" has been removed.", Index2);


                string Attacker = Line.Substring(0, Index);

                // The length uses "'s" without its space, so it is one longer and keeps the ")" at
                // Index2. Example: "PlayerE's Shield (Rank 2) on PlayerI has been removed." gives
                // owner "PlayerE", ability "Shield (Rank 2)" and victim "PlayerI".
                string AbilityName = Line.Substring(Index + "'s ".Length, Index2 - (Index + "'s".Length));
                string Victim = Line.Substring(Index2 + ") on ".Length, Index3 - (Index2 + ") on ".Length));

                TempLogItem.AbilityNameIndex = GetAbilityIndex(AbilityName);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionType = eActionType.BuffRemoved;
                TempLogItem.DamageType = eDamageType.None;
                return;
            }

            //blessed wing affects PlayerC with Harmonic Surge.
            if (Line.IndexOf(" affects ") != -1 &&
                Line.IndexOf(" with ") != -1)
            {
                // Example: "blessed wing affects PlayerC with Harmonic Surge." gives attacker
                // "blessed wing", victim "PlayerC" and ability "Harmonic Surge.", with the period
                // kept because nothing trims it.
                Index = Line.IndexOf(" affects ");
                int Index2 = Line.IndexOf(" with ", Index);

                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Index + " affects ".Length, Index2 - (Index + " affects ".Length));
                string AbilityName = Line.Substring(Index2 + " with ".Length);

                TempLogItem.AbilityNameIndex = GetAbilityIndex(AbilityName);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionType = eActionType.Buff;
                TempLogItem.DamageType = eDamageType.None;
                return;
            }

            //PlayerE's Nanotech Boost increased PlayerI to strength 286.
            //Your Blood Transfusion increased your to strength 56.
            if (Line.IndexOf(" increased ") != -1 && Line.IndexOf(" to strength ") != -1)
            {
                // Index2 is the first "'s " anywhere in the line, so it decides which branch below
                // parses the line.
                Index = Line.IndexOf(" increased ");
                int Index2 = Line.IndexOf("'s ");
                int Index3;

                string Attacker;
                string Victim;
                string AbilityName;
                string BuffValue;


                // With no "'s ", the line is the "Your <ability> increased your" form and the
                // target is the current player. Otherwise the owner is the text before "'s ", the
                // ability runs from there to " increased ", and the target follows it.
                if (Index2 == -1)
                {
                    Index2 = Line.IndexOf(" your ", Index);
                    Index3 = Line.IndexOf(" to strength ", Index2);

                    Attacker = Line.Substring(0, Index);
                    Victim = "Your";
                    AbilityName = Line.Substring("Your ".Length, Index - "Your ".Length);
                    BuffValue = Line.Substring(Index3 + " to strength ".Length);

                    if (BuffValue.EndsWith(".") == true)
                    {
                        BuffValue = BuffValue.Remove(BuffValue.Length - 1);
                    }
                }
                else
                {
                    // Example: "PlayerE's Nanotech Boost increased PlayerI to strength 286." gives
                    // owner "PlayerE", ability "Nanotech Boost", target "PlayerI" and value 286.
                    Index3 = Line.IndexOf(" to strength ", Index);

                    Attacker = Line.Substring(0, Index2);
                    Victim = Line.Substring(Index + " increased ".Length, Index3 - (Index + " increased ".Length));
                    AbilityName = Line.Substring(Index2 + "'s ".Length, Index - (Index2 + "'s ".Length));
                    BuffValue = Line.Substring(Index3 + " to strength ".Length);

                    if (BuffValue.EndsWith(".") == true)
                    {
                        BuffValue = BuffValue.Remove(BuffValue.Length - 1);
                    }
                }

                TempLogItem.AbilityNameIndex = GetAbilityIndex(AbilityName);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionType = eActionType.Buff;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionValue = int.Parse(BuffValue);

                return;
            }

            //PlayerD's Nanotech Boost added 25% with strength 10 to PlayerF.
            if (Line.IndexOf(" added ") != -1 && Line.IndexOf(" with strength ") != -1)
            {
                // Example: "PlayerD's Nanotech Boost added 25% with strength 10 to PlayerF." first
                // gives attacker "PlayerD's Nanotech Boost", ability "25%", value "10" and victim
                // "PlayerF.".
                Index = Line.IndexOf(" added ");
                int Index2 = Line.IndexOf(" with strength ", Index);
                int Index3 = Line.IndexOf(" to ", Index2);


                string Attacker = Line.Substring(0, Index);

                string AbilityName = Line.Substring(Index + " added ".Length, Index2 - (Index + " added ".Length));
                string BuffValue = Line.Substring(Index2 + " with strength ".Length, Index3 - (Index2 + " with strength ".Length));
                string Victim = Line.Substring(Index3 + " to ".Length);

                // "PlayerD's Nanotech Boost": the owner is the attacker and the ability follows "'s ".
                int OwnerIndex = Attacker.IndexOf("'s ");
                if (OwnerIndex != -1)
                {
                    AbilityName = Attacker.Substring(OwnerIndex + "'s ".Length);
                    Attacker = Attacker.Substring(0, OwnerIndex);
                }


                // For the example, the owner split above replaces the ability with "Nanotech
                // Boost", so "25%" is dropped and the value stays 10. Without an owner, the
                // ability name stays "25%".
                if (BuffValue.EndsWith("%") == true)
                {
                    BuffValue = BuffValue.Remove(BuffValue.Length - 1);
                }

                if (Victim.EndsWith(".") == true)
                {
                    Victim = Victim.Remove(Victim.Length - 1);
                }

                TempLogItem.AbilityNameIndex = GetAbilityIndex(AbilityName);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionType = eActionType.Buff;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionValue = int.Parse(BuffValue);

                return;
            }

            //PlayerE's Inversion redirects PlayerH damage to PlayerI.
            if (Line.IndexOf(" redirects ") != -1 && 
                Line.IndexOf(" damage to ") != -1)
            {
                // Damage redirection lines are dropped.
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return;
            }

            //PlayerL resisted spell Nanotech Boost from PlayerG.
            if (Line.IndexOf(" resisted spell ") != -1 &&
                Line.IndexOf(" from ") != -1)
            {
                // As with evades, the resisting entity goes in Attacker and the caster in Victim.
                // Example: "PlayerL resisted spell Nanotech Boost from PlayerG." gives attacker
                // "PlayerL", ability "Nanotech Boost" and victim "PlayerG".
                Index = Line.IndexOf(" resisted spell ");
                int Index2 = Line.IndexOf(" from ", Index);



                string Attacker = Line.Substring(0, Index);

                string AbilityName = Line.Substring(Index + " resisted spell ".Length, Index2 - (Index + " resisted spell ".Length));
                string Victim = Line.Substring(Index2 + " from ".Length);

                if (Victim.EndsWith(".") == true)
                {
                    Victim = Victim.Remove(Victim.Length - 1);
                }

                TempLogItem.AbilityNameIndex = GetAbilityIndex(AbilityName);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionType = eActionType.Resist;
                TempLogItem.DamageType = eDamageType.None;


                return;
            }

            //PlayerJ absorbs 2014 damage of your Spike Rings.
            if (Line.IndexOf(" absorbs ") != -1 && 
                Line.IndexOf(" damage of ") != -1)
            {
                // The absorbing entity is stored as the Attacker and the current player as the
                // Victim, with the amount as the value and the fixed auto-attack ability. Example:
                // "PlayerJ absorbs 2014 damage of your Spike Rings." records 2014.
                Index = Line.IndexOf(" absorbs ");
                int Index2 = Line.IndexOf(" damage of ", Index);

                string Victim = Line.Substring(0, Index);

                string DamageAmount = Line.Substring(Index + " absorbs ".Length, Index2 - (Index + " absorbs ".Length));

                // The offset adds the length of " damage of your " to the position of " damage of
                // ", so it assumes "your " follows.
                string AbilityName = Line.Substring(Index2 + " damage of your ".Length);

                string Attacker = "Your";

                if (AbilityName.EndsWith(".") == true)
                {
                    AbilityName = AbilityName.Remove(AbilityName.Length - 1);
                }


                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                TempLogItem.Attacker = GetEntInfoFromString(Victim);
                TempLogItem.Victim = GetEntInfoFromString(Attacker);
                TempLogItem.ActionType = eActionType.Absorbed;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionValue = int.Parse(DamageAmount);
                return;
            }

            //Your Signet of Bone Thorns absorbs a monster's attack.
            if (Line.StartsWith("Your ") == true &&
                Line.IndexOf ( " absorbs " ) != -1 &&
                Line.EndsWith ( "'s attack." ) == true)
            {
                // Needs " damage from " between " absorbs " and the closing "'s attack.". Example:
                // "Your Shield absorbs 300 damage from Dire-Pig's attack." parses the local named
                // Ability ("300") as the value and records victim "Dire-Pig".
                Index = Line.IndexOf(" absorbs ");
                int Index2 = Line.IndexOf(" damage from ", Index);
                int Index3 = Line.IndexOf("'s attack.", Index);

                string Attacker = "Your";

                string Victim = Line.Substring(Index2 + " damage from ".Length, Index3 - (Index2 + " damage from ".Length));

                string Ability = Line.Substring(Index + " absorbs ".Length, Index2 - (Index + " absorbs ".Length));


                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionType = eActionType.Absorbed;
                TempLogItem.DamageType = eDamageType.None;
                TempLogItem.ActionValue = int.Parse(Ability);

                return;
            }
            //PlayerA's Wounding Bites effect hits PlayerC for 79 damage.
            if ((Index = Line.IndexOf(" effect hits ")) != -1 &&
                Line.EndsWith(" damage."))
            {
                // Example: "PlayerA's Wounding Bites effect hits PlayerC for 79 damage." gives
                // owner "PlayerA", ability "Wounding Bites", victim "PlayerC" and 79. The
                // damage-type text is empty, which GetDamageTypeFromString maps to None.
                int AbilityNameIndex = Index;

                Index = Line.IndexOf("'s ");
                int ValueIndex = Line.IndexOf(" for ", AbilityNameIndex);
                // The space search starts one character into the number, so it finds the space
                // after the amount even for a one-digit value like "7".
                int DamageTypeEndIndex = Line.IndexOf(" ", ValueIndex + " for ".Length + 1);

                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(AbilityNameIndex + " effect hits ".Length, ValueIndex - (AbilityNameIndex + " effect hits ".Length));

                string Ability = Line.Substring(Index + "'s ".Length, AbilityNameIndex - (Index + "'s ".Length));

                string DamageAmount = Line.Substring(ValueIndex + " for ".Length, DamageTypeEndIndex - (ValueIndex + " for ".Length));

                string DamageType = Line.Substring(DamageTypeEndIndex);

                if (DamageType.EndsWith(" damage.") == true)
                {
                    DamageType = DamageType.Remove(DamageType.Length - " damage.".Length);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionValue = int.Parse(DamageAmount);
                TempLogItem.DamageType = GetDamageTypeFromString(DamageType);
                TempLogItem.ActionType = eActionType.Damage;
                return;
            }

            //Currently only one... so no auto detect like above
            //Your shotgun hits Dire-Pig for 22780 physical damage.

            if ( ( ( Index = Line.IndexOf ( " hits " ) ) != -1 ) &&
                Line.EndsWith(" damage.") == true &&
                Line.IndexOf ( "'s" ) == -1 )
            {
                // Only lines with no "'s" anywhere get here, and the attack is recorded as an auto
                // attack. Example: "Your shotgun hits Dire-Pig for 22780 physical damage."
                // resolves "Your shotgun" to the current player and gives 22780 with type "
                // physical".
                int ValueIndex = Line.IndexOf(" for ", Index);
                int DamageTypeEndIndex = Line.IndexOf(" ", ValueIndex + (" for ".Length + 1));

                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Index + " hits ".Length, ValueIndex - (Index + " hits ".Length));

                string DamageAmount = Line.Substring(ValueIndex + " for ".Length, DamageTypeEndIndex - (ValueIndex + " for ".Length));

                string DamageType = Line.Substring(DamageTypeEndIndex);

                if (DamageType.EndsWith(" damage.") == true)
                {
                    DamageType = DamageType.Remove(DamageType.Length - " damage.".Length);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                TempLogItem.ActionValue = int.Parse(DamageAmount);
                TempLogItem.DamageType = GetDamageTypeFromString(DamageType);
                TempLogItem.ActionType = eActionType.Damage;
                return;
            }
            //Your Blood Transfusion depleted.

            if (Line.StartsWith("Your") == true &&
                Line.EndsWith(" depleted."))
            {
                // "Your X depleted." lines without " on " reach this branch and are dropped.
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return;
            }


            //You removed your Signet of Bone Thorns on PlayerC.
            if (Line.StartsWith("You removed your "))
            {
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return;
            }

            //PlayerA resisted your spell Blood Bait.
            if (Line.IndexOf(" resisted your spell ") != -1)
            {
                // Example: "PlayerA resisted your spell Blood Bait." gives resister "PlayerA" and
                // victim the current player. The ability is the rest of the line, so it keeps the
                // final period.
                Index = Line.IndexOf(" resisted ");
                string Attacker = Line.Substring(0, Index);
                string Victim = "Your";
                string Ability = Line.Substring(Index + " resisted your spell ".Length);

                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionType = eActionType.Resist;
                TempLogItem.DamageType = eDamageType.None;
                return;
            }


            // "You gained ..." does not start with "You gain " because of the 'e', and "You gain
            // buff " was handled earlier, so this branch sees the remaining self-buff lines,
            // period kept.
            if (Line.StartsWith("You gain "))
            {
                string Ability = Line.Substring("You gain ".Length);

                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.Attacker = GetEntInfoFromString("Your");
                TempLogItem.Victim = GetEntInfoFromString("Your");
                TempLogItem.ActionType = eActionType.Buff;
                TempLogItem.DamageType = eDamageType.None;
                return;
            }


            if (Line.StartsWith("You successfully use the "))
            {
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return;
            }

            // Example: "You affect PlayerC with Harmonic Surge." records a buff on "PlayerC".
            // DamageType stays at the Unkown default set by ParseLogLine.
            if (Line.StartsWith("You affect "))
            {
                Index = Line.IndexOf(" with ");

                string Attacker = "You";
                string Victim = Line.Substring("You affect ".Length, Index - "You affect ".Length);
                string Ability = Line.Substring(Index + " with ".Length);

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Buff;
                return;
            }



            //PlayerI start casting Breath of White Death.
            if ((Index = Line.IndexOf(" start casting ")) != -1)
            {
                // Here the start phrase records Cast, while " successfully cast spell " below
                // records CastStart. In both, the ability keeps any final period.
                string Attacker = Line.Substring(0, Index);
                string Ability = Line.Substring(Index + " start casting ".Length);

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Cast;

                return; //done with processing
            }


            //PlayerI successfully cast spell Breath of White Death.

            if ((Index = Line.IndexOf(" successfully cast spell ")) != -1)
            {
                // The success phrase records CastStart, with no target.
                string Attacker = Line.Substring(0, Index);
                string Ability = Line.Substring(Index + " successfully cast spell ".Length);

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.CastStart;

                return; //done with processing
            }



            //PlayerM critically hits PlayerN for 3330 crushing damage. (Critical) and critical
            if ((Index = Line.IndexOf(" critically " )) != -1 &&
                (Line.IndexOf(" for ") != -1))
            {

                // Removing " critically" turns "PlayerK critically healed PlayerG for 2444
                // points." into "PlayerK healed PlayerG for 2444 points." before the verb search
                // below.
                if (Line.IndexOf(" critically") != -1)
                {
                    Line = Line.Replace(" critically", "");
                    TempLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                }

                // Verbs are tried in the order crushes, slashes, healed, pierces, pierce. Each
                // step overwrites the damage type, ability and action, so the fields left at the
                // end belong to the verb that matched. If none matches, the method throws.
                int TextLenght = " crushes ".Length;
                

                Index = Line.IndexOf(" crushes ");

                if ( Index != -1)
                {
                    TempLogItem.DamageType = eDamageType.Crushing;
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    TempLogItem.ActionType = eActionType.Damage;
                }

                if (Index == -1)
                {
                    TextLenght = " slashes ".Length;
                    Index = Line.IndexOf(" slashes ");
                    TempLogItem.DamageType = eDamageType.Slashing;
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    TempLogItem.ActionType = eActionType.Damage;
                }

                if (Index == -1)
                {
                    //PlayerK critically healed PlayerG for 2444 points.
                    TextLenght = " healed ".Length;
                    Index = Line.IndexOf(" healed ");
                    TempLogItem.AbilityNameIndex = gUnkownHealAbilityIndex;
                    TempLogItem.ActionType = eActionType.Heal;
                    TempLogItem.DamageType = eDamageType.None;
                }

                
                if (Index == -1)
                {
                    TextLenght = " pierces ".Length;
                    Index = Line.IndexOf(" pierces ");
                    TempLogItem.DamageType = eDamageType.Piercing;
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    TempLogItem.ActionType = eActionType.Damage;
                }

                if (Index == -1)
                {
                    TextLenght = " pierce ".Length;
                    Index = Line.IndexOf(" pierce ");
                    TempLogItem.DamageType = eDamageType.Piercing;
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    TempLogItem.ActionType = eActionType.Damage;
                }

                if (Index == -1)
                {
                    throw new Exception("Failed to find damage type for:" + Line);
                }

                // For the healed example: attacker "PlayerK", victim "PlayerG" (between " healed "
                // and " for "), amount 2444.
                int ValueIndex = Line.IndexOf(" for ", Index);

                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Index + TextLenght, ValueIndex - (Index + TextLenght));

                // The amount is the first word after " for ", so "2444 points." and "3330 crushing
                // damage." both give the number.
                string DamageAmount = Line.Substring(ValueIndex + " for ".Length).Split(' ')[0];
                if (DamageAmount.EndsWith(".") == true)
                {
                    DamageAmount = DamageAmount.Remove(DamageAmount.Length - 1);
                }


                
                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.ActionValue = int.Parse(DamageAmount);



                return; //done with processing
            }


            //You are healed for 239 (health tap).
            if ((Index = Line.IndexOf(" are healed for " )) != -1 &&
                Line.EndsWith(" (health tap)."))
            {
                // The amount is cut from a fixed "You are healed for " prefix, so the line must
                // begin with "You". Example: "You are healed for 239 (health tap)." gives 239
                // under the ability named "health tap".
                string You = "You";


                string Healamount = Line.Substring("You are healed for ".Length);
                Healamount = Healamount.Remove(Healamount.Length - " (health tap).".Length);

                TempLogItem.Attacker = GetEntInfoFromString(You);
                TempLogItem.Victim = GetEntInfoFromString(You);
                TempLogItem.AbilityNameIndex = GetAbilityIndex("health tap");
                TempLogItem.ActionValue = int.Parse(Healamount);
                TempLogItem.ActionType = eActionType.Heal;

                return; //done with processing
            }

            if (Line.StartsWith("Your "))
            {
                //Your Piezon Bullets crits PlayerH for 751 physical damage. (Critical)
                if ((Index = Line.IndexOf(" crits ")) != -1 &&
                    Line.EndsWith(" damage."))
                {
                    // Example: "Your Piezon Bullets crits PlayerH for 751 physical damage." gives
                    // ability "Piezon Bullets", victim "PlayerH", 751 and type " physical". The
                    // space search starts at the first digit, so it stops after "751".
                    int ValueIndex = Line.IndexOf(" for ", Index);
                    int DamageTypeEndIndex = Line.IndexOf(" ", ValueIndex + " for ".Length);

                    string Attacker = "Your";

                    string Victim = Line.Substring(Index + " crits ".Length, ValueIndex - (Index + " crits ".Length));

                    string Ability = Line.Substring("Your ".Length, Index - "Your ".Length);

                    string DamageAmount = Line.Substring(ValueIndex + " for ".Length, DamageTypeEndIndex - (ValueIndex + " for ".Length));

                    string DamageType = Line.Substring(DamageTypeEndIndex);
                    DamageType = DamageType.Remove(DamageType.Length - " damage.".Length);


                    TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                    TempLogItem.Victim = GetEntInfoFromString(Victim);
                    TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                    TempLogItem.DamageType = GetDamageTypeFromString(DamageType);
                    TempLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                    TempLogItem.ActionType = eActionType.Damage;
                    TempLogItem.ActionValue = int.Parse(DamageAmount);


                    return;
                }
            }

            if (Line.StartsWith("Your "))
            {
                //Works now because the other combat lines are covered
                //Your Viral Rounds pierces 58 for 528 damage.
                if ((Index = Line.IndexOf(" for ")) != -1)
                {
                    // Example: "Your Viral Rounds pierces 58 for 528 damage." gives ability "Viral
                    // Rounds", victim "58" and 528 as piercing damage. If neither " pierces " nor
                    // " slashes " is present, Index stays -1 and the Substring calls throw.
                    int Tempindex = Index;

                    int Startindex = " pierces ".Length;

                    Index = Line.IndexOf(" pierces ");
                    TempLogItem.DamageType = eDamageType.Piercing;

                    if (Index == -1)
                    {
                        Startindex = " slashes ".Length;
                        Index = Line.IndexOf(" slashes ");
                        TempLogItem.DamageType = eDamageType.Slashing;
                    }

                    string Attacker = "Your";

                    string Victim = Line.Substring(Index + Startindex, Tempindex - (Index + Startindex));

                    string Ability = Line.Substring("Your ".Length, Index - "Your ".Length);

                    string DamageAmount = Line.Substring(Tempindex + " for ".Length).Split(' ')[0];

                    if (DamageAmount.EndsWith(".") == true)
                    {
                        DamageAmount = DamageAmount.Remove(DamageAmount.Length - 1);
                    }

                    TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                    TempLogItem.Victim = GetEntInfoFromString(Victim);
                    TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                    TempLogItem.ActionValue = int.Parse(DamageAmount);
                    TempLogItem.ActionType = eActionType.Damage;


                    return;
                }

            }

            //00casts Signet of Bone Thorns. - Buff?
            if ((Index = Line.IndexOf(" casts ")) != -1)
            {
                // Catch-all for " casts "; the ability is the rest of the line with its period,
                // and the item records Cast with no target.
                string Attacker = Line.Substring(0, Index);

                string Ability = Line.Substring(Index + " casts ".Length);

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Cast;


                return; //done with processing
            }

            //'s PlayerO critically heals Ground Rat for 1139 points.
            if ((Index = Line.IndexOf("'s ")) != -1 &&
                Line.IndexOf(" for ") != -1)
            {
                // Verbs are searched after the first "'s ", in the order slashes, crits, hits,
                // crushes, hit. Every verb but slashes also marks the item as a critical hit. If
                // none is found, Loc2 is -1 and the " for " search throws.
                int truncate_length = " slashes ".Length;
                int Loc2 = Line.IndexOf(" slashes ", Index);

                TempLogItem.DamageType = eDamageType.Slashing;

                if (Loc2 == -1)
                {
                    truncate_length = " crits ".Length;
                    Loc2 = Line.IndexOf(" crits ", Index);
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                }

                if (Loc2 == -1)
                {
                    truncate_length = " hits ".Length;
                    Loc2 = Line.IndexOf(" hits ", Index);
                    TempLogItem.DamageType = eDamageType.None;
                    TempLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                }

                if (Loc2 == -1)
                {
                    truncate_length = " crushes ".Length;
                    Loc2 = Line.IndexOf(" crushes ", Index);
                    TempLogItem.DamageType = eDamageType.Crushing;
                    TempLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                }

                if (Loc2 == -1)
                {
                    truncate_length = " hit ".Length;
                    Loc2 = Line.IndexOf(" hit ", Index);
                    TempLogItem.DamageType = eDamageType.Crushing;
                    TempLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                }

                int Loc3 = Line.IndexOf(" for ", Loc2);


                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Loc2 + truncate_length, Loc3 - (Loc2 + truncate_length));

                string Ability = Line.Substring(Index + "'s ".Length, Loc2 - (Index + "'s ".Length));

                // Without a "damage." ending, the amount is everything after " for " minus a final
                // period, so it must be a bare number for int.Parse.
                string DamageAmount = Line.Substring(Loc3 + " for ".Length);
                if (DamageAmount.EndsWith(".") == true)
                {
                    DamageAmount = DamageAmount.Remove(DamageAmount.Length - 1);
                }

                // Example: "PlayerA's Claw hits PlayerC for 50 frost damage." gives owner
                // "PlayerA", ability "Claw", victim "PlayerC", amount 50 and type " frost", which
                // overrides the type chosen from the verb.
                if (Line.EndsWith("damage.") == true)
                {
                    int DamageTypeEndIndex = Line.IndexOf(" ", Loc3 + ( " for ".Length + 1 ));
                    string DamageType = Line.Substring(DamageTypeEndIndex);
                    DamageAmount = Line.Substring(Loc3 + " for ".Length, DamageTypeEndIndex - (Loc3 + " for ".Length));
                    if (DamageType.EndsWith(" damage.") == true)
                    {
                        DamageType = DamageType.Remove(DamageType.Length - " damage.".Length);
                    }

                    TempLogItem.DamageType = GetDamageTypeFromString(DamageType);
                }

                


                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionValue = int.Parse(DamageAmount);
                TempLogItem.ActionType = eActionType.Damage;



                return; //done with processing
            }


            //something like this"HitAngryMonster for 853 slashing damage."
            if ((Index = Line.IndexOf(" for ")) != -1)
            {
                // Last damage fallback: verbs slashes, slash, pierce, pierces, crushes. Example:
                // "PlayerB slashes Dire-Pig for 93 slashing damage." gives attacker "PlayerB",
                // victim "Dire-Pig" and 93. The type comes from the verb, not from the word before
                // "damage".
                int Okoko = Index;

                Index = Line.IndexOf(" slashes ");

                int OffSetToName = " slashes ".Length;

                TempLogItem.DamageType = eDamageType.Slashing;

                if (Index == -1)
                {
                    Index = Line.IndexOf(" slash ");
                    TempLogItem.DamageType = eDamageType.Slashing;
                    OffSetToName = " slash ".Length;
                }

                if (Index == -1)
                {
                    Index = Line.IndexOf(" pierce ");
                    TempLogItem.DamageType = eDamageType.Piercing;
                    OffSetToName = " pierce ".Length;
                }

                if (Index == -1)
                {
                    Index = Line.IndexOf(" pierces ");
                    TempLogItem.DamageType = eDamageType.Piercing;
                    OffSetToName = " pierces ".Length;
                }

                if (Index == -1)
                {
                    Index = Line.IndexOf(" crushes ");
                    TempLogItem.DamageType = eDamageType.Crushing;
                    OffSetToName = " crushes ".Length;
                }


                // The search starts at the first " for ", so Loc3 always equals Okoko.
                int Loc3 = Line.IndexOf(" for ", Okoko);


                string Attacker = Line.Substring(0, Index);

                string Victim = Line.Substring(Index + OffSetToName, Okoko - (Index + OffSetToName));

                string DamageAmount = Line.Substring(Loc3 + " for ".Length).Split(' ')[0];

                if (DamageAmount.EndsWith(".") == true)
                {
                    DamageAmount = DamageAmount.Remove(DamageAmount.Length - 1);
                }

                TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                TempLogItem.Victim = GetEntInfoFromString(Victim);
                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                TempLogItem.ActionValue = int.Parse(DamageAmount);
                TempLogItem.ActionType = eActionType.Damage;
                return; //done with processing
            }


            // " misses." lines shorter than 35 characters are dropped. Longer ones match nothing,
            // skip the final throw in the else part, and return with the item still at the Error
            // defaults from ParseLogLine.
            if (Line.EndsWith(" misses.") == true)
            {
                if (Line.Length < 35) //this line can have a length of 10, currently no way to check the name befor it has been added as an entity
                {
                    TempLogItem.ActionType = eActionType.RemoveLogItem;
                    return;
                }
            }
            else
            {
                //Dodged attack/You dodged PlayerG's attack.
                if (Line.StartsWith("You dodged "))
                {
                    // Example: "You dodged PlayerG's attack." records the current player as the
                    // dodger in Attacker and "PlayerG" as Victim; the ability index stays -1.
                    Index = Line.IndexOf ( "'s" );

                    string Attacker = "You";

                    string Victim = Line.Substring("You dodged ".Length, Index - "You dodged ".Length);

                    TempLogItem.ActionType = eActionType.Dodged;
                    TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                    TempLogItem.Victim = GetEntInfoFromString(Victim);
                    return;
                }

                if (Line.EndsWith ( " fall damage.")) 
                {
                    // The cut assumes a "You suffer " prefix. "You suffer 120 fall damage." leaves
                    // "120 ", and int.Parse accepts the trailing space, giving 120.
                    string DamageAmount = Line.Substring("You suffer ".Length);
                    DamageAmount = DamageAmount.Remove(DamageAmount.Length - "fall damage.".Length);
                    TempLogItem.DamageType = eDamageType.FallDamage;
                    TempLogItem.ActionType = eActionType.Damage;
                    TempLogItem.Attacker = GetEntInfoFromString("You");
                    TempLogItem.Victim = GetEntInfoFromString("You");
                    TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    TempLogItem.ActionValue = int.Parse(DamageAmount);
                    return;
                }

                //Shield absorbed damage. a shield, weird line
                if ((Index = Line.IndexOf(" absorbed ")) != -1 &&
                    Line.EndsWith(" of damage.") == true)
                {
                    // Shield absorption totals are dropped.
                    TempLogItem.ActionType = eActionType.RemoveLogItem;
                    return;
                }

                if ((Index = Line.IndexOf(" mitigated ")) != -1 &&
                    Line.EndsWith(" of damage.") == true)
                {
                    // Mitigation totals are dropped the same way.
                    TempLogItem.ActionType = eActionType.RemoveLogItem;
                    return;
                }

                if (Line.EndsWith ( " dodged your combat move.") == true)
                {
                    // Example: "PlayerX dodged your combat move." records "PlayerX" as the dodger
                    // and the current player as the victim.
                    string Attacker = Line.Remove(Line.Length - " dodged your combat move.".Length);
                    TempLogItem.ActionType = eActionType.Dodged;
                    TempLogItem.Attacker = GetEntInfoFromString(Attacker);
                    TempLogItem.Victim = GetEntInfoFromString("You");
                    return;
                }

                // ParseLog catches this, counts the line as failed and keeps its text in
                // BadLogStorage.
                throw new Exception("ParseNoneCombatLines - Failed to parse " + Line);
            }
        }
        /// <summary>
        /// Splits a trimmed combat line at the first bracketed attack type found, in the order the
        /// array lists them. The text before the marker goes to ParseCombatLinesPart1 and the text
        /// after it to ParseCombatLinesPart2. Example: "PlayerA's Claw hits (Normal) PlayerC for
        /// 138 magical damage" splits into "PlayerA's Claw hits" and "PlayerC for 138 magical
        /// damage".
        /// </summary>
        private void ParseCombatLines(ref stLogItem TempLogItem, string Line)
        {
            string Line1 = null;
            string Line2 = null;

            bool PartsFound = false;


            // Each marker is padded with spaces on both sides, so only a marker inside the line
            // matches. One at the very end of the line, already removed by ParseLogLine, would
            // not.
            string[] AttackTypes = { " (Blocked) ", " (Penetrated) ", " (Normal) ", " (Medium) ", " (Glancing) ", };

            foreach(string AttackType in AttackTypes)
            {
                int Index = Line.IndexOf ( AttackType );
                if ( Index != -1)
                {
                    Line1 = Line.Substring(0, Index);
                    Line2 = Line.Substring(Index + AttackType.Length);
                    PartsFound = true;
                    break;
                }
            }

            //fall back to other parsing
            if (!PartsFound == true)
            {
                // With no marker, the whole trimmed text is treated as an ordinary line.
                ParseNoneCombatLines(ref TempLogItem, Line);
                return;
            }

            // Part1 sets the attacker, ability and action; Part2 sets the victim, amount and
            // damage type. The two do not write the same fields.
            ParseCombatLinesPart1(ref TempLogItem, Line1);
            ParseCombatLinesPart2(ref TempLogItem, Line2);
        }

        /// <summary>
        /// Unless the text starts with "Your ", the victim is the text before " for ". For the
        /// example part "PlayerC for 138 magical damage", the victim is "PlayerC" and the amount
        /// starts right after " for ". With a "Your " start, the number is expected right after
        /// "Your ".
        /// </summary>
        private void ParseCombatLinesPart2(ref stLogItem TempLogItem, string Line)
        {
            int Index;
            if (Line.StartsWith("Your ") == true)
            {
                TempLogItem.Victim = GetEntInfoFromString("Your");
                Index = "Your ".Length;
            }
            else
            {
                Index = Line.IndexOf(" for ");

                string TargetText = Line.Substring(0, Index);

                TempLogItem.Victim = GetEntInfoFromString(TargetText);

                Index += " for ".Length;
            }


            if (Line.EndsWith(" damage") == true)
            {
                //PlayerA hits PlayerC for 138 magical damage.
                int DamageTypeIndex = Line.IndexOf(' ', Index + 1);
                // The type is what lies between the space after the amount and " damage". For the
                // example this is " magical", which GetDamageTypeFromString maps to Magical, and
                // the amount is 138.
                int TextLenght = Line.Length - " damage".Length - DamageTypeIndex;

                string DamageAmount = Line.Substring(Index, DamageTypeIndex - Index);
                string DamageType = Line.Substring(DamageTypeIndex, TextLenght);

                TempLogItem.ActionValue = int.Parse(DamageAmount);
                TempLogItem.DamageType = GetDamageTypeFromString(DamageType);


            }
            else
            {
                throw new Exception("ParseCombatLinesPart2 - Failed to parse " + Line);
            }

        }

        /// <summary>
        /// Keys start with a space because callers cut at the space after the amount. An empty
        /// string (as in "for 79 damage.") and " type 0" both give None. Any other text throws, and
        /// ParseLog then counts the line as failed.
        /// </summary>
        private eDamageType GetDamageTypeFromString(string DmgType)
        {
            switch (DmgType)
            {
                case " magical":
                    return eDamageType.Magical;
                case " physical":
                    return eDamageType.Physical;
                case " fire":
                    return eDamageType.Fire;
                case " filth":
                    return eDamageType.Filth;
                case " type 0":
                    return eDamageType.None;
                case " slashing":
                    return eDamageType.Slashing;
                case " unholy":
                    return eDamageType.Unholy;
                case " electrical":
                    return eDamageType.Electrical;
                case " holy":
                    return eDamageType.Holy;
                case " crushing":
                    return eDamageType.Crushing;
                case " shield":
                    return eDamageType.Shield;
                case " piercing":
                    return eDamageType.Piercing;
                case " frost":
                    return eDamageType.Frost;
                case " poison":
                    return eDamageType.Poison;

                case "":
                    return eDamageType.None;

                default:
                    throw new Exception("GetDamageTypeFromString - Unsupported Damage type " + DmgType);
            }

        }

        /// <summary>
        /// For the example part "PlayerA's Claw hits", the attacker is the text before "'s"
        /// ("PlayerA"), the ability is the text from there to " hits" with its leading "'s "
        /// removed ("Claw"), and the action is Damage.
        /// </summary>
        private void ParseCombatLinesPart1(ref stLogItem TempLogItem, string Line)
        {
            int Index;
            if (Line.StartsWith("Your "))
            {
                TempLogItem.Attacker = GetEntInfoFromString("Your");
                Index = "Your ".Length;
            }
            else
            {
                // Text with no "'s" that ends in " hits" is credited to the current player, and
                // everything before " hits" becomes the ability name. Text with no "'s" and any
                // other ending makes Substring(0, -1) throw.
                Index = Line.IndexOf("'s");
                if (Index == -1 & Line.EndsWith(" hits"))
                {
                    TempLogItem.Attacker = GetEntInfoFromString("Your");
                    Index = 0;
                }
                else
                {
                    string AttackerName = Line.Substring(0, Index);
                    TempLogItem.Attacker = GetEntInfoFromString(AttackerName);
                }
            }

            // "... attack hits" is an auto attack and takes the fixed auto-attack ability index.
            if (Line.EndsWith(" attack hits"))
            {
                TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                TempLogItem.ActionType = eActionType.Damage;
            }
            else if (Line.EndsWith(" hits"))
            {
                int TextLenght = Line.Length - " hits".Length;
                string Ability = Line.Substring(Index, TextLenght - Index);

                if ( Ability.StartsWith ( "'s ") == true)
                {
                    Ability = Ability.Substring ( "'s ".Length );
                }
                TempLogItem.AbilityNameIndex = GetAbilityIndex(Ability);
                TempLogItem.ActionType = eActionType.Damage;

            }
            else
            {
                throw new Exception("ParseCombatLinesPart1 - Failed to parse " + Line);
            }




        }
        #endregion

        #region helper functions
        /// <summary>
        /// An empty name passes. A name with leading or trailing whitespace, such as " PlayerC",
        /// fails, so text cut at the wrong space is rejected.
        /// </summary>
        private bool IsNameStringGood(ref string refText)
        {
            if (refText.Length == 0)
            {
                return true;
            }

            if (char.IsWhiteSpace(refText[0]) || char.IsWhiteSpace(refText[refText.Length - 1]))
            {
                return false;
            }
            return true;

        }
        private int GetAbilityIndex(string AbilityName)
        {
            
            return EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, true);
        }

        /// <summary>
        /// Resolves a name to entity info in this order: whitespace check, then the "You" prefix,
        /// then an "'s " owned-name lookup, then a plain lookup by name and string hash.
        /// </summary>
        private stEntityInfo GetEntInfoFromString(string EntName)
        {
            stEntityInfo Temp = new stEntityInfo(0, eEntityType.Error);

            if (!IsNameStringGood(ref EntName))
            {
                throw new Exception("SetVictimInfo failed name check '" + EntName + "'");
            }

            // Any name that begins with the three letters "You" resolves to the current player.
            if (EntName.StartsWith("Your") || EntName.StartsWith("You"))
            {
                return gCurrentPlayer;
            }

            // For "PlayerG's Seal", the part after "'s " ("Seal") is looked up first. If that
            // lookup returns a type other than None, the owner "PlayerG" is resolved and
            // gNPCList.GetItem returns the entry for that name and owner; otherwise the whole name
            // is looked up below.
            int PetNameIndex = EntName.IndexOf("'s ");
            int TextLength = "'s ".Length;
            if (PetNameIndex != -1)
            {
                string Ability_Name = EntName.Substring(PetNameIndex + TextLength);
                stEntityInfo AbilityEntity = EntityLists.GetEntityInformation(ref Ability_Name, Ability_Name.GetHashCode(), true);

                if (AbilityEntity.EntType != eEntityType.None)
                {
                    //we know that this Ent is an ability
                    //the earlier parsing should be usefull
                    string Owner_Name = EntName.Substring(0, PetNameIndex);
                    if (Owner_Name == "Your")
                    {
                        AbilityEntity = gCurrentPlayer;
                    }
                    else
                    {
                        AbilityEntity = EntityLists.GetEntityInformation(ref Owner_Name, Owner_Name.GetHashCode(), true);
                    }

                    Temp = EntityLists.gNPCList.GetItem(ref Ability_Name, AbilityEntity);
                    return Temp;
                }
            }

            stEntityInfo Entity =  EntityLists.GetEntityInformation(ref EntName, EntName.GetHashCode(), true);

            // An entity of type Self is replaced by the cached current player, so it matches what
            // "You" lines produce.
            if (Entity.EntType == eEntityType.Self)
            {
                Temp = gCurrentPlayer;
            }
            else
            {
                Temp = Entity;
            }

            return Temp;

        }

        /// <summary>
        /// Maps the text after "(" of one of the five attack-type markers to extra info; each known
        /// marker gives None, and any other text throws.
        /// </summary>
        private eExtraInfo GetExtraInfo(string Text)
        {
            switch (Text)
            {
                case "Blocked) ":
                    return eExtraInfo.None;
                case "Penetrated) ":
                    return eExtraInfo.None;
                case "Normal) ":
                    return eExtraInfo.None;
                case "Medium) ":
                    return eExtraInfo.None;
                case "Glancing) ":
                    return eExtraInfo.None;
            }
            throw new Exception("Unsupported Type " + Text + " in  GetExtraInfo");
        }

        /// <summary>
        /// Joins the file date and the line's time and parses them with the nb-NO culture. If the
        /// result is more than 22 hours earlier than the latest time seen, the log is treated as
        /// having crossed midnight: the file date moves forward one day and the time is parsed
        /// again.
        /// </summary>
        private DateTime GetLogTimeFromString(string TempString)
        {
            string DateString = gFileDate + " " + TempString;

            DateTime LogTime = System.DateTime.Parse(DateString, gCultureInfoNO);

            // On the first line the latest time is still MinValue, so the rollover check is
            // skipped.
            if (gFirstLogLineTime != DateTime.MinValue)
            {
                TimeSpan Diff = LogTime - gFirstLogLineTime;

                // Example: latest 23:59:58 on day D, then a line at 00:00:03 parses as 00:00:03 on
                // day D, about 24 hours back. The date becomes D+1 and the line's time becomes
                // 00:00:03 on D+1. A line only a few seconds out of order does not trigger this.
                if (LogTime < gFirstLogLineTime && Diff.TotalHours < -22)
                {
                    //This is a new day //LogTime < gFirstLogLineTime (21:10 < 21:10) - Changing date abort
                    //Update the new filedate
                    LogFileDate = LogTime.AddDays(1).ToString("dd.MM.yyyy ");

                    DateString = gFileDate + " " + TempString;

                    LogTime = System.DateTime.Parse(DateString, gCultureInfoNO);
                }
            }

            // Only moves forward, so it always holds the latest parsed time and not the first.
            if (LogTime > gFirstLogLineTime)
            {
                gFirstLogLineTime = LogTime;
            }

            return LogTime;
        }



        

        #endregion

    }
}
