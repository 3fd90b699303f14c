/*
 * Reads a game combat log file line by line and turns each bracketed line into one or more
 * stLogItem records in a shared LogStorage. ParseLog drives the loop and hands each line to
 * ParseLogLine. ParseLogLine splits the line on "] [", builds the timestamp with
 * GetLogTimeFromString, and resolves entities and abilities into the static EntityLists. It then
 * dispatches the effect text to ParseCombatTextEffect, which recognises German, French and English
 * keywords. Damage and heal threat rows are stored directly from inside the effect parsing, and
 * the main item is stored afterwards by ParseLog. The storage and the log file date must be set
 * before ParseLog runs, because the timestamps are built from the date and every item goes into
 * the storage.
 */
using System;
using System.IO;
using System.Globalization;
using GameLogParser.LogUtilities;
using GuildStats_Shared_All;
using System.Text;
using System.Threading;

namespace GameLogParser.Parser.SWTOR
{
    /// <summary>
    /// Implements the iBaseParser contract. Per-file state such as the running date, the last log
    /// time and the detected current player lives in instance fields, while entity and ability
    /// lookups go through the static EntityLists.
    /// </summary>
    public class SWTorParser : iBaseParser
    {
        /// <summary>
        /// Progress callback, called with a whole percentage of the file read, and only when that
        /// percentage changes.
        /// </summary>
        internal event ProgressFileParse eLogParse;

        /// <summary>
        /// Destination for every parsed item and for failed lines. It is assigned from outside, and
        /// ParseLog and the add helpers use it without a null check.
        /// </summary>
        internal LogStorage gLogStorage;
        /// <summary>
        /// Counters for read, failed and date-skipped lines. ParseLog also reads these counters to
        /// decide whether to abort a file that is mostly unparseable.
        /// </summary>
        internal stLogReadingStats gLogReadingStats;

        /// <summary>
        /// Set to English in the constructor and exposed read-only; the keyword switches below
        /// still accept German, French and English text whatever this value is.
        /// </summary>
        internal eLanguageList gParserLanguage;

        /// <summary>
        /// Optional time window for kept lines; DateTime.MinValue in either field means that side
        /// of the window is open.
        /// </summary>
        internal DateTime gFilterStartTime;
        internal DateTime gFilterEndTime;

        private stEntityInfo gNoneEntity;
        /// <summary>
        /// Source entity of the most recent Spend line; a change in it is treated as a new logging
        /// player.
        /// </summary>
        private stEntityInfo gCurrentPlayer;

        /// <summary>
        /// Serialises the read-modify-write of gLogFileDate and gLastLogTime in
        /// GetLogTimeFromString; each instance creates its own lock object, so it only guards calls
        /// on the same instance.
        /// </summary>
        private object gLockObjectLogFileDate;
        /// <summary>
        /// Date prefix joined to each line's time-of-day before parsing. It is advanced by one day
        /// when the times wrap past midnight, and is then written in "dd.MM.yyyy " form.
        /// </summary>
        internal string gLogFileDate;

        /// <summary>
        /// Two parsing cultures: en-US is used when the combined date text contains "/", and nb-NO
        /// is used for the dot-separated "dd.MM.yyyy" form written on midnight rollover.
        /// </summary>
        private CultureInfo gCultureInfoNO;
        private CultureInfo gCultureInfoUS;
        
        /// <summary>
        /// Ability indexes resolved once at construction, used as fallbacks when a heal, a
        /// fall-damage event or a damage line carries no ability of its own (AbilityNameIndex still
        /// -1).
        /// </summary>
        private int gUnkownHealAbilityIndex;
        private int gUnkownUnkownFallDamgeAbilityIndex;
        private int gWhiteDamageAbilityIndex;


        /// <summary>
        /// When true, detecting a new player on a Spend line does not clear the raid list, so
        /// several files can build one shared raid.
        /// </summary>
        private bool gMultiFileParse;

        /// <summary>
        /// Latest timestamp seen so far, used to notice a backwards jump of more than 22 hours (a
        /// midnight wrap); it starts at the DateTime default, DateTime.MinValue.
        /// </summary>
        private DateTime gLastLogTime;

        #region Parser Setup

        /// <summary>
        /// Every instance starts in English and then runs the shared setup.
        /// </summary>
        public SWTorParser() : base()
        {
            gParserLanguage = eLanguageList.English;
            SharedConstructor();
        }

        /// <summary>
        /// Builds cultures, registers the fallback ability names in the shared ability list, resets
        /// the statistics and clears both filter bounds. It runs on every new instance, including
        /// those made by CopyInstance.
        /// </summary>
        internal void SharedConstructor()
        {
            gCultureInfoNO = new CultureInfo ("nb-NO", true); // Norwegian  
            gCultureInfoUS = new CultureInfo("en-US", true);

            string TempAbilityName = "Unkown heal";
            // The name is passed by ref because GetAbilityIndex takes a ref string; the returned
            // index is kept as the heal fallback.
            gUnkownHealAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempAbilityName, true);

            TempAbilityName = "Falling Damage";
            gUnkownUnkownFallDamgeAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempAbilityName, true);

            TempAbilityName = "White damage";
            gWhiteDamageAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref TempAbilityName, true);

            gLogReadingStats = new stLogReadingStats();

            // Only the entity type of gNoneEntity is set here, to eEntityType.None.
            gNoneEntity.EntType = eEntityType.None;

            gLockObjectLogFileDate = new object();

            // MinValue disables both filter checks in ParseLog and ParseLogLine until
            // SetLogFilterInformation is called.
            gFilterStartTime = DateTime.MinValue;
            gFilterEndTime = DateTime.MinValue;
        }

        /// <summary>
        /// Creates a parser for another file or thread that shares the callback, storage,
        /// statistics object, date and filter window of this one. MultiFileParse, the last log time
        /// and the detected player are not carried over, so the new instance starts its midnight
        /// detection fresh.
        /// </summary>
        public virtual iBaseParser CopyInstance()
        {
            iBaseParser NewInstance = new SWTorParser();

            NewInstance.cbProgressFileParse = eLogParse;
            NewInstance.LogStorage = gLogStorage;
            NewInstance.LogReadingStats = gLogReadingStats;
            NewInstance.LogFileDate = gLogFileDate;

            // Filter bounds go through the interface method, which just stores both values.
            NewInstance.SetLogFilterInformation(gFilterStartTime, gFilterEndTime);

            return NewInstance;
        }

        /// <summary>
        /// Always reports true, telling callers this parser may be used for parallel parsing.
        /// </summary>
        public bool MultiThreadedParsing
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read and written by callers; ParseCombatTextEffect consults it before clearing the raid
        /// list.
        /// </summary>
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
        /// Must hold a date string DateTime.Parse can combine with a time-of-day (for example
        /// "dd.MM.yyyy" or a "/" date) before the first line is parsed.
        /// </summary>
        public string LogFileDate
        {
            get
            {
                return gLogFileDate;
            }

            set
            {
                gLogFileDate = value;
            }
        }


        /// <summary>
        /// Setter only stores the reference; ParseLog and the add helpers use it directly.
        /// </summary>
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

        public eLanguageList ParserLanguage 
        {
            get
            {
                return gParserLanguage;
            }
        }

        /// <summary>
        /// Get and set both map straight to the eLogParse event field.
        /// </summary>
        public ProgressFileParse cbProgressFileParse 
        {
            get
            {
                return eLogParse;
            }

            set
            {
                eLogParse = value;
            }
        }

        /// <summary>
        /// Assigning here replaces the statistics object the counters are written to.
        /// </summary>
        public stLogReadingStats LogReadingStats
        {
            get
            {
                return gLogReadingStats;
            }

            set
            {
                gLogReadingStats = value;
            }
        }

        #endregion Parser Setup

        #region Log parsing

        /// <summary>
        /// Stores the window used by ParseLogLine and ParseLog; pass DateTime.MinValue for either
        /// bound to leave that side open.
        /// </summary>
        public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
        {
            gFilterStartTime = StarTime;
            gFilterEndTime = EndTime;
        }

        /// <summary>
        /// Reads the whole file, parsing and storing each line, and returns false only when the
        /// stream cannot be opened. A run that stops early because of too many failures still
        /// closes the stream and returns true.
        /// </summary>
        public bool ParseLog(string FileName)
        {
            // A null stream (file could not be opened) ends the parse with false before anything
            // is counted.
            StreamReader LogStream = ParserUtils.GetLogFileStream(FileName, Encoding.Default);
            
            if (LogStream == null)
                return false;

            // Total length, used as the denominator for the progress percentage.
            long FileSize = LogStream.BaseStream.Length;
            int lastProgress = 0;

            while (true)
            {
                // A null line marks the end of the file and the only normal exit from the loop.
                string CurrentLine = ParserUtils.GetNextLine(ref LogStream, Encoding.Default);
                if (CurrentLine == null)
                    break;

                stLogItem TempLogItem = new stLogItem();
                // EncounterID starts at -1 on every new item before parsing.
                TempLogItem.EncounterID = -1;

                bool ParseResult;

                // Any exception from parsing (bad index, unknown keyword, number parse error) is
                // turned into a failed line instead of ending the file.
                try
                {
                    ParseResult = ParseLogLine(CurrentLine, ref TempLogItem);
                }
                catch
                {
                    ParseResult = false;
                }

                // ParseLogLine returns true even when it set ActionType to RemoveLogItem, so such
                // items are still handed to IsValidLogEntry, which decides whether they are kept.
                if (ParseResult)
                {
                    if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref CurrentLine))
                    {
                        // The same time window is checked again here on the item returned by
                        // parsing; lines outside it are counted as date-skipped and not stored.
                        if (gFilterStartTime != DateTime.MinValue && TempLogItem.LogTime < gFilterStartTime)
                        {
                            gLogReadingStats.LinesSkippedDueToDate++;
                            continue;
                        }

                        if (gFilterEndTime != DateTime.MinValue && TempLogItem.LogTime > gFilterEndTime)
                        {
                            gLogReadingStats.LinesSkippedDueToDate++;
                            continue;
                        }

                        gLogStorage.AddLogItem(TempLogItem);
                    }
                }
                else
                {
                    // Date-filtered lines come back as false with RemoveLogItem set and are not
                    // counted as failures; anything else that failed is counted and kept in the
                    // bad-line store.
                    if (TempLogItem.ActionType != eActionType.RemoveLogItem)
                    {
                        gLogReadingStats.LinesFailed++;
                        gLogStorage.BadLogStorage.AddFailedLine(CurrentLine);
                    }

                    // The abort check only starts after more than 500 failures. Example: with 600
                    // failed, 0 from earlier files and 650 read, the rate is 600 / 650 * 100 ≈
                    // 92.3, which exceeds 90 and stops reading.
                    if (gLogReadingStats.LinesFailed > 500)
                    {
                        // LinesReadTotal is not raised in this class, so the lines read so far in
                        // this file are added to it for the rate.
                        double FailedPercent = (double)gLogReadingStats.LinesFailed / ((double)gLogReadingStats.LinesReadTotal + (double)gLogReadingStats.LinesRead) * 100;
                        if (FailedPercent > 90)
                        {
                            break;
                        }
                    }
                }

                if (eLogParse != null)
                {
                    double TempPositionValue = LogStream.BaseStream.Position;
                    // Example: position 5,300 of a 10,000-byte file gives 53.0, truncated to 53;
                    // the callback fires only when this differs from the last reported value.
                    double TempFileSize = (double)TempPositionValue / (double)FileSize * 100;
                    int TempProcentValue = (int)TempFileSize;

                    if (lastProgress != TempProcentValue)
                    {
                        eLogParse(TempProcentValue);
                        lastProgress = TempProcentValue;
                    }
                }
            }

            // Reached both at end of file and after the failure-rate abort.
            LogStream.Close();

            return true;
        }

        /// <summary>
        /// Converts the leading timestamp field into a full DateTime by prefixing gLogFileDate, and
        /// keeps the date moving forward across midnight. It also records the highest time seen in
        /// gLastLogTime.
        /// </summary>
        private DateTime GetLogTimeFromString(string Text)
        {
            // The first field still carries the "[" that the "] [" split leaves on the first
            // piece.
            if (Text.StartsWith("["))
                Text = Text.Remove(0, 1);

            Monitor.Enter(gLockObjectLogFileDate);

            string NewString = Text;
            // TrimEnd removes trailing spaces, since the rollover form of gLogFileDate ends in a
            // space.
            string NewString2 = (gLogFileDate + " " + NewString).TrimEnd();
            DateTime ThisLogTime;

            // A "/" in the combined text selects US date order; otherwise the Norwegian culture
            // reads the dot-separated day-first form.
            if (NewString2.Contains("/"))
            {
                ThisLogTime = DateTime.Parse(NewString2, gCultureInfoUS);
            }
            else
            {
                ThisLogTime = DateTime.Parse(NewString2, gCultureInfoNO);
            }

            if (gLastLogTime != DateTime.MinValue)
            {
                TimeSpan TimeDiff = ThisLogTime - gLastLogTime;

                if (ThisLogTime < gLastLogTime
                    && TimeDiff.TotalHours < -22) // Warped past midnight
                {
                    // Uses the property setter, which just stores the value; the new date is
                    // always in "dd.MM.yyyy " form, so later lines are parsed with the Norwegian
                    // culture.
                    LogFileDate = ThisLogTime.AddDays(1).ToString("dd.MM.yyyy ");
                    NewString2 = gLogFileDate + " " + Text;
                    ThisLogTime = DateTime.Parse(NewString2, gCultureInfoNO);
                }
            }

            // gLastLogTime only grows, so small backward steps between lines never move the
            // reference point back.
            if (ThisLogTime > gLastLogTime)
                gLastLogTime = ThisLogTime;

            // Enter and Exit are paired without a finally block, so the exit here is only reached
            // when neither parse throws.
            Monitor.Exit(gLockObjectLogFileDate);

            return ThisLogTime;
        }

        #region New MatchText
        /// <summary>
        /// Splits one raw line into its bracketed fields and fills TempLogItem, dispatching on the
        /// field count. It returns false only for lines outside the time filter, and lets
        /// exceptions from malformed fields propagate to ParseLog.
        /// </summary>
        public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {
            // Counted before anything can throw, so every line handed in counts as read, including
            // ones that later fail.
            gLogReadingStats.LinesRead++;
            // Example: "[t] [@A] [B {1}] [C {2}] [ApplyEffect {3}: Damage {4}] (5 energy {6} ~5)"
            // gives five parts. The last part keeps its closing "]" and the trailing "(...)" text,
            // which later searches for "}] " and "(" rely on.
            string[] RawLines = Line.Split(new string[] { "] [" }, StringSplitOptions.RemoveEmptyEntries);

            // A line with no "] [" leaves only one part, so the RawLines[1] access below throws
            // and the line is counted as failed by ParseLog.
            TempLogItem.LogTime = GetLogTimeFromString(RawLines[0]);
            TempLogItem.DamageType = eDamageType.None;

            // Date filtering happens before entity parsing, so skipped lines never add names to
            // the shared entity lists.
            if (gFilterStartTime != DateTime.MinValue && TempLogItem.LogTime < gFilterStartTime)
            {
                gLogReadingStats.LinesSkippedDueToDate++;
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return false;
            }

            if (gFilterEndTime != DateTime.MinValue && TempLogItem.LogTime > gFilterEndTime)
            {
                gLogReadingStats.LinesSkippedDueToDate++;
                TempLogItem.ActionType = eActionType.RemoveLogItem;
                return false;
            }

            // Field 1 is always the source entity; AbilityNameIndex starts at -1 so later code can
            // tell that no ability field was present.
            TempLogItem.Attacker = GetEntityInfoFromString(RawLines[1]);
            TempLogItem.AbilityNameIndex = -1;

            // Field counts other than 3, 4 or 5 match no case; the item is returned with only time
            // and source entity filled in.
            switch (RawLines.Length)
            {
                // 3 lines - no other information
                case 3:
                    // With three fields there is no target; a None victim lets later branches
                    // (buff, death, revive, fall damage) fall back to the source entity.
                    TempLogItem.Victim = new stEntityInfo(0, eEntityType.None);
                    ParseCombatTextSplit3(ref RawLines, ref TempLogItem);
                    break;
                // 4 lines - no special ability keyword
                case 4:
                    TempLogItem.Victim = GetEntityInfoFromString(RawLines[2]);
                    ParseCombatTextSplit4(ref RawLines, ref TempLogItem);
                    break;
                // 5 lines - special ability keyword
                case 5:
                    TempLogItem.Victim = GetEntityInfoFromString(RawLines[2]);
                    ParseCombatTextSplit5(ref RawLines, ref TempLogItem);
                    break;
            }

            return true;
        }

        /// <summary>
        /// The third field carries the effect; the ability index stays -1.
        /// </summary>
        private void ParseCombatTextSplit3(ref string[] RawLines, ref stLogItem LogItem)
        {
            // 3 bits - no victim and no extra abilities
            ParseCombatTextEffect(RawLines[2], ref LogItem);
        }

        // No ability
        private void ParseCombatTextSplit4(ref string[] RawLines, ref stLogItem LogItem)
        {
            // 4 bits - no extra abilities
            ParseCombatTextEffect(RawLines[3], ref LogItem);
        }

        private stEntityInfo GetEntityInfoFromString(string Text)
        {
            int Pos;

            if (Text.StartsWith("@"))
            {
                // Player
                string Name = Text.Substring(1);
                // A ":" after the player name marks a companion owned by that player rather than
                // the player itself.
                Pos = Name.IndexOf(':');

                if (Pos != -1)
                {
                    // This player pets data still hurts my damn head
                    // @<Merc - name>:<?others?> on player pet
                    // @<Merc - name>/<Entry id>/:<?others?> on gunner
                    string MercName = Name.Substring(0, Pos);
                    int MercNameHashCode = MercName.GetHashCode();
                    stEntityInfo EntOwner = new stEntityInfo(-1, eEntityType.Human);
                    // The owner is registered in the human list first so the pet can be stored
                    // against that owner.
                    EntOwner.EntIndex = EntityLists.gHumanList.GetItemIndex(ref MercName, MercNameHashCode, true);

                    Pos++;
                    int EndPos2 = Name.IndexOf(" {");
                    // The pet name runs from after ":" up to " {"; if " {" is missing, EndPos2 is
                    // -1, Substring throws and the line fails.
                    string PetName = Name.Substring(Pos, EndPos2 - Pos);
                    stEntityInfo EntInfo = EntityLists.gNPCList.GetItem(ref PetName, EntOwner);

                    return EntInfo;
                }

                // Plain player: the name without "@" plus its hash code is used to look up or add
                // the human.
                int NameHashCode = Name.GetHashCode();
                stEntityInfo EntInfo2 = new stEntityInfo(-1, eEntityType.Human);
                EntInfo2.EntIndex = EntityLists.gHumanList.GetItemIndex(ref Name, NameHashCode, true);

                return EntInfo2;
            }

            // Non-player entities must contain " {"; the text before it is the name and the number
            // inside is the id.
            Pos = Text.IndexOf(" {");
            if (Pos != -1)
            {
                // The last character is dropped as the closing brace. Example: "Name {123}" gives
                // Id "123".
                int EndPos = Text.Length - 1;

                string Name = Text.Substring(0, Pos);

                Pos += " {".Length;
                string Id = Text.Substring(Pos, EndPos - Pos);
                // For "Name {123}:456}" the slice is "123}:456", and cutting at "}:" leaves "123".
                int IdPos = Id.IndexOf("}:");
                if (IdPos != -1)
                    Id = Id.Remove(IdPos);

                // The id is parsed before the empty-name check, so a non-numeric id throws even
                // for an unnamed entity.
                ulong ID = ulong.Parse(Id);

                // Unnamed entities map to a None entity, the same value used for missing targets.
                if (String.IsNullOrEmpty(Name))
                {
                    stEntityInfo EntInfo2 = new stEntityInfo(0, eEntityType.None);
                    return EntInfo2;
                }

                return EntityLists.gNPCList.GetIndexFromID(ID, ref Name, true);
            }

            // Neither a player nor a braced id: the exception reaches ParseLog and the line counts
            // as failed.
            throw new Exception("Failed to get GetEntityInfoFromString:" + Text);
        }

        /// <summary>
        /// Turns an ability field "Name {id}" into an index in the shared ability list, returning
        /// -1 for an empty name and throwing when there is no " {".
        /// </summary>
        private int GetAbilityIndex(string Text)
        {
            int Pos = Text.IndexOf(" {");
            if (Pos != -1)
            {
                int EndPos = Text.Length - 1;

                string Name = Text.Substring(0, Pos);
                // The empty-name check comes before the id is parsed, so an unnamed ability never
                // fails on its id.
                if (String.IsNullOrEmpty(Name))
                {
                    return -1;
                }

                Pos += " {".Length;
                // As for entities, the last character is treated as the closing brace and dropped
                // before ulong.Parse.
                string Id = Text.Substring(Pos, EndPos - Pos);

                ulong ID = ulong.Parse(Id);

                return EntityLists.gAbilityList.GetAbilityIndexFromID(ID, ref Name, true);
            }

            throw new Exception("Failed to get GetEntityInfoFromString:" + Text);
        }

        /// <summary>
        /// Decodes the effect field into ActionType, ActionValue, DamageType and ExtraInfo. It
        /// branches first on the command word and then on the effect, event, restore or spend name.
        /// Some branches store extra items themselves; unknown keywords throw so ParseLog records
        /// the line as failed.
        /// </summary>
        private void ParseCombatTextEffect(string Text, ref stLogItem LogItem)
        {
            // Effect we want is the first section in the text, second is id
            int StartPos = Text.IndexOf(" {");
            // When " {" is absent, StartPos + 1 is 0 and the brace search starts at the beginning;
            // either index being -1 marks the field as not worth keeping.
            int EndPos = Text.IndexOf("}", StartPos + 1);
            if (StartPos == -1 || EndPos == -1)
            {
                LogItem.ActionType = eActionType.RemoveLogItem;
                return;
            }

            // Command is the leading keyword, for example "ApplyEffect", "Event", "Restore" or
            // "Spend", in any of the three languages.
            string Command = Text.Substring(0, StartPos);

            StartPos += " {".Length;
            string Effect = Text.Substring(StartPos, EndPos - StartPos);

            // The id must be numeric or the whole line fails, even though the switch below only
            // uses the command text.
            ulong EffectId = ulong.Parse(Effect);
            switch (Command)
            {
                case "Effekt anwenden":
                case "Application effet":
                case "ApplyEffect":
                    {
                        /*
                         * Effect {836045448945477}: Half Drained {807387123089480} (1 unit)
                         * Effect {836045448945477}: Heat Sink {807387123089484} (35 units)
                         * 
                         * Effect {836045448945477}: Unend. Wut {807387123089389}
                        */

                        // Get ability name
                        StartPos = Text.IndexOf("}: ") + "}: ".Length;
                        // The effect or event name is read between the first "}: " and the
                        // following " {".
                        EndPos = Text.IndexOf(" {", StartPos);
                        string EffectName = Text.Substring(StartPos, EndPos - StartPos);

                        switch (EffectName)
                        {
                            // Command
                            case "Persönliches Fahrzeug":
                            case "Véhicule personnel":
                            case "En pleine conversation":
                            case "In Conversation":
                            case "Personal Vehicle":
                            case "Holokom":
                                // Conversation, vehicle and similar states carry no combat data
                                // and are marked for removal.
                                LogItem.ActionType = eActionType.RemoveLogItem;
                                break;
                            // Stun
                            case "Betäubt":
                            case "Étourdissement":
                            case "Stunned.":
                            case "Stunned (Physical)":
                            case "Stunned":
                                LogItem.ActionType = eActionType.Stunned;
                                break;
                            // Miss/Dodge/Etc - complete miss?
                            case "Ignored":
                                // An ignored hit is kept as zero-value damage, flagged Ignored in
                                // ExtraInfo.
                                LogItem.ActionType = eActionType.Damage;
                                LogItem.ExtraInfo = eExtraInfo.Ignored;
                                LogItem.ActionValue = 0;
                                break;
                            // Damage
                            case "Schaden":
                            case "Dégâts":
                            case "Damage":
                                {
                                    // Damage without an ability field is attributed to the
                                    // white-damage fallback ability.
                                    if (LogItem.AbilityNameIndex == -1)
                                        LogItem.AbilityNameIndex = gWhiteDamageAbilityIndex;

                                    // (16431 energie {836045448940874} ~0)
                                    // Is white damage to, will always write actual damage after ~

                                    // Find damage
                                /*
                                Effect {836045448945477}: Damage {836045448945501}: (0 kinetic {836045448940873} -reflected <366> ~0) <366>
                                Effect {836045448945477}: Damage {836045448945501}: (0 kinetic {836045448940873} -reflected <318> ~0) <318>
                                Effect {836045448945477}: Damage {836045448945501}: (0 kinetic {836045448940873} -shield <0 ~<0>
                                Effect {836045448945477}: Damage {836045448945501}: (0 energy {836045448940874} -shield <0 ~<0>
                                */

                                    StartPos = Text.IndexOf("(") + 1;
                                    // The damage text is everything between the first "(" and the
                                    // next ")". Example: "(716 energy {9} -absorbed ~0)" gives
                                    // "716 energy {9} -absorbed ~0".
                                    EndPos = Text.IndexOf(")", StartPos);
                                    string Damage = Text.Substring(StartPos, EndPos - StartPos);

                                    // The damage rows are stored here, before this item returns;
                                    // the item itself is turned into a threat row or removal
                                    // below.
                                    AddDamageLogItem(ref LogItem, Damage);

                                    // Add threat - (632 energy {836045448940874} ~0) <632>
                                    StartPos = Text.IndexOf("<", StartPos) + 1;
                                    // IndexOf returns -1 when there is no "<", making StartPos 0;
                                    // a positive value means a "<value>" follows within or after
                                    // the damage text.
                                    if (StartPos > 0)
                                    {
                                        EndPos = Text.IndexOf(">", StartPos);
                                        string Threat = Text.Substring(StartPos, EndPos - StartPos);
                                        LogItem.ActionValue = Int32.Parse(Threat);

                                        // The item ParseLog stores for a damage line is its threat
                                        // row; the damage rows were already stored separately.
                                        LogItem.ActionType = eActionType.Threat;
                                    }
                                    else
                                    {
                                        // Without a threat value the main item is dropped, so only
                                        // the damage rows from AddDamageLogItem remain.
                                        LogItem.ActionType = eActionType.RemoveLogItem;
                                    }
                                }
                                break;

                            // Healing
                            case "Heilung":
                            case "Soins":
                            case "Heal":
                                {
                                    /*
                                    Effect {836045448945477}: Heilung {836045448945500}: (28241~0) <14121>
                                    Effect {836045448945477}: Heilung {836045448945500}: (1945~0) <972>
                                    */

                                    // Find heal
                                    StartPos = Text.IndexOf("(", StartPos) + 1;
                                    // The search for "(" starts after the effect name. Example:
                                    // "(1945~0) <972>" gives Heal "1945~0".
                                    EndPos = Text.IndexOf(")", StartPos);
                                    string Heal = Text.Substring(StartPos, EndPos - StartPos);

                                    // Was it a crit?
                                    if (Heal.EndsWith("*"))
                                    {
                                        Heal = Heal.Remove(Heal.Length - 1);
                                        LogItem.ExtraInfo = eExtraInfo.CriticalHit;
                                    }

                                    // Int32.Parse takes only the heal text left after any "*" is
                                    // removed.
                                    LogItem.ActionValue = Int32.Parse(Heal);

                                    // Heal
                                    LogItem.ActionType = eActionType.Heal;

                                    // Heals without an ability field are attributed to the
                                    // unknown-heal fallback ability.
                                    if (LogItem.AbilityNameIndex == -1)
                                        LogItem.AbilityNameIndex = gUnkownHealAbilityIndex;

                                    // Added threat - (1910~0) <955>
                                    StartPos = Text.IndexOf("<", StartPos) + 1;

                                    // Same "<value>" test as for damage: StartPos is 0 when no "<"
                                    // is found.
                                    if (StartPos > 0)
                                    {
                                        EndPos = Text.IndexOf(">", StartPos);
                                        string Threat = Text.Substring(StartPos, EndPos - StartPos);

                                        // Healing gives threat onwards, so add a additoinal event
                                        stLogItem TempLogItem = LogItem;
                                        // The threat row starts from LogItem's fields, with only
                                        // value and type changed here.
                                        TempLogItem.ActionValue = Int32.Parse(Threat);
                                        TempLogItem.ActionType = eActionType.Threat;
                                        // The threat row is stored at once, before ParseLog stores
                                        // the Heal item this method returns.
                                        AddLogItem(ref TempLogItem);
                                    }
                                }
                                break;

                            // Taunt [ApplyEffect {836045448945477}: Taunt {973870949466357}] (3012 ~0)
                            case "Taunt":
                                LogItem.ActionType = eActionType.RemoveLogItem;
                                break;

                            case "Interrupted":
                                LogItem.ActionType = eActionType.Interrupted;
                                break;

                            case "Field Revive":
                                LogItem.ActionType = eActionType.Resurrect;
                                break;

                            // Any other applied effect is treated as a buff. Its name and id are
                            // taken from the effect text, and its index replaces any ability from
                            // the separate ability field.
                            default:
                                {
                                    // Get name and ability id
                                    StartPos = Text.IndexOf("}: ") + "}: ".Length;
                                    // The buff name runs from after the first "}: " to the next "
                                    // {".
                                    EndPos = Text.IndexOf(" {", StartPos);
                                    string DamageEffectName = Text.Substring(StartPos, EndPos - StartPos);

                                    // Check EffectName id
                                    StartPos = EndPos = EndPos + " {".Length;
                                    // The id ends at the first "}] ", the end of the bracketed
                                    // field; without it EndPos is -1 and Substring throws.
                                    EndPos = Text.IndexOf("}] ");
                                    string DamageEffectId = Text.Substring(StartPos, EndPos - StartPos);

                                    ulong DamageEffectID = ulong.Parse(DamageEffectId);

                                    // The id is parsed before this check, so an empty name only
                                    // avoids the lookup, not the number parse.
                                    if (String.IsNullOrEmpty(DamageEffectName))
                                    {
                                        LogItem.ActionType = eActionType.RemoveLogItem;
                                        return;
                                    }

                                    // Name of buff/debuff is victim
                                    LogItem.DamageType = eDamageType.None;
                                    LogItem.ActionType = eActionType.Buff;
                                    // GetAbilityIndexFromID is called with the buff's id and name,
                                    // and its result becomes the item's ability index.
                                    LogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndexFromID(DamageEffectID, ref DamageEffectName, true);

                                    // Three-field lines have no target; the buff is then recorded
                                    // on the source entity itself.
                                    if (LogItem.Victim.EntType == eEntityType.None)
                                        LogItem.Victim = LogItem.Attacker;
                                }
                                break;
                        }
                    }

                    break;
                // Effect removal mirrors the generic buff branch: it reads the name and id the
                // same way and records BuffRemoved.
                case "Effekt entfernen":
                case "Retrait effet":
                case "RemoveEffect":
                    {
                        // Get ability name
                        StartPos = Text.IndexOf("}: ") + "}: ".Length;
                        EndPos = Text.IndexOf(" {", StartPos);
                        string EffectName = Text.Substring(StartPos, EndPos - StartPos);

                        // Check EffectName id
                        StartPos = EndPos = EndPos + " {".Length;
                        // The id is bounded by "}] ", the end of the effect field.
                        EndPos = Text.IndexOf("}] ");
                        string EffectIdString = Text.Substring(StartPos, EndPos - StartPos);

                        ulong EffectID = ulong.Parse(EffectIdString);

                        if (String.IsNullOrEmpty(EffectName))
                        {
                            LogItem.ActionType = eActionType.RemoveLogItem;
                            return;
                        }

                        LogItem.DamageType = eDamageType.None;
                        // The removed effect is stored as the ability index, found by id and name
                        // in the shared list.
                        LogItem.ActionType = eActionType.BuffRemoved;
                        LogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndexFromID(EffectID, ref EffectName, true);

                        if (LogItem.Victim.EntType == eEntityType.None)
                            LogItem.Victim = LogItem.Attacker;
                    }

                    break;
                    
                // Event lines carry casts, combat start and end, deaths, experience, interrupts,
                // revives and falling damage, selected by the event name.
                case "Ereignis":
                case "Événement":
                case "Event":
                    {
                        // Get ability name
                        StartPos = Text.IndexOf("}: ") + "}: ".Length;
                        EndPos = Text.IndexOf(" {", StartPos);
                        // The event name sits between the first "}: " and the next " {".
                        string EventName = Text.Substring(StartPos, EndPos - StartPos);

                        switch (EventName)
                        {
                            /*
                             * [Event {836045448945472}: Ability Activate {836045448945479} {16114642494080512}: Jet Jump {3421622078402888}] (0 ~0)
                             * [Event {836045448945472}: Ability Activate {836045448945479} {15048069710680064}: Force Leap {840971711516673} 2] (0 ~0)
                             * [Event {836045448945472}: Ability Activate {836045448945479} {2597879543296000}: Killing Machine {839607530430609}/488025382086832986/] (0 ~0)
                             * [Event {836045448945472}: Ability Activate {836045448945479} {2689902479720448}: Hexa-Rocket {3344814457847808} =] (0 ~0)
                             * 
                             * [Event {836045448945472}: Ability Activate {836045448945479} {15048069710680064}: Force Leap {840971711516673} 2] (0 ~0)
                            */

                            case "Fähigkeit aktivieren":
                            case "F�higkeit aktivieren":
                            case "Activation pouvoir":
                            case "AbilityActivate":
                                // A cast is kept only when the line had an ability field;
                                // four-field lines leave the index at -1 and are dropped.
                                LogItem.ActionType = eActionType.Cast;

                                if (LogItem.AbilityNameIndex == -1)
                                    LogItem.ActionType = eActionType.RemoveLogItem;
                                break;

                            case "F�higkeit deaktivieren":
                            case "Fähigkeit deaktivieren":
                            case "Désactivation pouvoir":
                            case "AbilityDeactivate":
                                LogItem.ActionType = eActionType.RemoveLogItem;
                                break;

                                // Combat starts / ends
                            case "Kampf beginnen":
                            case "Entrée en combat":
                            case "EnterCombat":
                                // Combat start and end are passed through as encounter markers.
                                LogItem.ActionType = eActionType.EncounterStart;
                                break;
                            case "Kampf verlassen":
                            case "Sortie de combat":
                            case "ExitCombat":
                                LogItem.ActionType = eActionType.EncounterEnd;
                                break;

                                // Mod threat, cba to with this
                            case "Verspotten":
                            case "Bedrohung modifizieren":
                            case "Modification animosité":
                            case "Taunt":
                            case "ModifyThreat":
                                LogItem.ActionType = eActionType.RemoveLogItem;
                                break;

                            case "Tod":
                            case "Mort":
                            case "Death":
                                // Died - check if target is empty, fix it if true
                                if (LogItem.Victim.EntType == eEntityType.None)
                                {
                                    // With no target the dying entity is the one in the source
                                    // field, so it is moved to Victim and the source becomes None.
                                    LogItem.Victim = LogItem.Attacker;
                                    LogItem.Attacker = new stEntityInfo(0, eEntityType.None);
                                }
                                // Died is set whether or not the entities were swapped.
                                LogItem.ActionType = eActionType.Died;
                                break;

                                // Get force/exp gain?
                                // [Event {836045448945472}: Erfahrungsgewinn {64424537496934139}:] (112)
                            case "Erfahrungsgewinn":
                            case "Gain d'EXP":
                            case "GainXp":
                                {
                                    // The experience amount is the number in the first
                                    // parentheses. Example: "(112)" gives 112.
                                    StartPos = Text.IndexOf("(") + 1;
                                    EndPos = Text.IndexOf(")", StartPos);
                                    string TempValue = Text.Substring(StartPos, EndPos - StartPos);
                                    LogItem.ActionValue = Int32.Parse(TempValue);

                                    LogItem.ActionType = eActionType.XPOrSkillPoints;
                                    // The flag is OR-ed into ExtraInfo, so any bits already set on
                                    // the item are kept.
                                    LogItem.ExtraInfo |= eExtraInfo.XP;
                                }
                                break;

                            case "Définition de niveau":
                            case "StufeFestlegen":
                            case "SetLevel":
                                LogItem.ActionType = eActionType.RemoveLogItem;
                                break;

                                // Interrupt
                                // [Event {836045448945472}: Fähigkeit unterbrechen {836045448945496}: Triangle Drop {3291268243501056}]
                                // [Event {836045448945472}: Fähigkeit abbrechen {836045448945496}: Forced Detonation {3785532342009856}]
                            case "Fähigkeit unterbrechen":
                            case "Fähigkeit abbrechen":
                            case "Interruption pouvoir":
                            case "AbilityInterrupt":
                                LogItem.ActionType = eActionType.Interrupted;
                                break;

                                // Resurrect
                                // [Event {836045448945472}: Wiederbelebt {836045448945493}:]
                            case "Wiederbelebt":
                            case "Ranimation":
                            case "Revived":
                                LogItem.ActionType = eActionType.Resurrect;
                                // A revive with no target is recorded on the source entity.
                                if (LogItem.Victim.EntType == eEntityType.None)
                                {
                                    LogItem.Victim = LogItem.Attacker;
                                }
                                break;

                            // Fall damage
                            // [Event {836045448945472}: Fallschaden {836045448945473}:] (644)
                            case "Fallschaden":
                            case "FallingDamage":
                                {
                                    // Fall damage amount is the first parenthesised number.
                                    // Example: "(644)" gives 644.
                                    StartPos = Text.IndexOf("(") + 1;
                                    EndPos = Text.IndexOf(")", StartPos);
                                    string TempValue = Text.Substring(StartPos, EndPos - StartPos);
                                    LogItem.ActionValue = Int32.Parse(TempValue);

                                    LogItem.ActionType = eActionType.Damage;
                                    LogItem.DamageType = eDamageType.FallDamage;

                                    // Fall damage usually names no target, so the source entity is
                                    // recorded as the one hurt.
                                    if (LogItem.Victim.EntType == eEntityType.None)
                                    {
                                        LogItem.Victim = LogItem.Attacker;
                                    }

                                    // Without an ability field the fall-damage fallback ability is
                                    // used.
                                    if (LogItem.AbilityNameIndex == -1)
                                    {
                                        LogItem.AbilityNameIndex = gUnkownUnkownFallDamgeAbilityIndex;
                                    }
                                }
                                break;

                            default:
                                // Unknown events are dropped when they have no parenthesised
                                // value. Example: "()" puts StartPos and EndPos on the same index.
                                // A missing "(" gives StartPos 0, and with no ")" either, EndPos
                                // is -1.
                                StartPos = Text.IndexOf("(") + 1;
                                EndPos = Text.IndexOf(")", StartPos);
                                // Simple check for numbers, these are omnitool events
                                if ((StartPos <= 0 && EndPos == -1) || (StartPos == EndPos))
                                {
                                    LogItem.ActionType = eActionType.RemoveLogItem;
                                    return;
                                }
                                
                                // An unknown event that does carry a value is reported as a failed
                                // line.
                                throw new Exception("ParseCombatTextEffect unhanlded in Event - " + EventName);
                        }
                    }

                    break;

                case "Restore":
                case "Wiederherstellen":
                case "Restaurer":
                    {
                        // Restore lines name the resource between "}: " and " {", and the amount
                        // in the first parentheses.
                        StartPos = Text.IndexOf("}: ") + "}: ".Length;
                        EndPos = Text.IndexOf(" {", StartPos);
                        string RestoreType = Text.Substring(StartPos, EndPos - StartPos);

                        // The amount is cut out before the resource is checked, so a line without
                        // "(" and ")" throws even for resources that would be dropped.
                        StartPos = Text.IndexOf("(") + 1;
                        EndPos = Text.IndexOf(")", StartPos);
                        string TempValue = Text.Substring(StartPos, EndPos - StartPos);

                        // Focus, force and rage gains become XPOrSkillPoints rows, each with its
                        // own ExtraInfo flag. Health, energy, heat and ammo are dropped, and
                        // anything else fails the line.
                        switch (RestoreType)
                        {
                            // Focus gain (dps spec)
                            case "focus point":
                                LogItem.AbilityNameIndex = -1;
                                LogItem.DamageType = eDamageType.None;

                                LogItem.ActionType = eActionType.XPOrSkillPoints;
                                // Each resource case clears the ability and damage type first so
                                // the row is not mistaken for a hit.
                                LogItem.ExtraInfo |= eExtraInfo.FocusGainPoints;

                                LogItem.ActionValue = Int32.Parse(TempValue);
                                break;

                            // Force Gain
                            case "de Force":
                            case "Macht":
                            case "Force":
                                LogItem.AbilityNameIndex = -1;
                                LogItem.DamageType = eDamageType.None;

                                LogItem.ActionType = eActionType.XPOrSkillPoints;
                                LogItem.ExtraInfo |= eExtraInfo.ForceGainPoints;

                                LogItem.ActionValue = Int32.Parse(TempValue);
                                break;

                            case "Wutpunkt":
                            case "point de Rage":
                            case "rage point":
                                LogItem.AbilityNameIndex = -1;
                                LogItem.DamageType = eDamageType.None;

                                LogItem.ActionType = eActionType.XPOrSkillPoints;
                                LogItem.ExtraInfo |= eExtraInfo.RageGainPoints;

                                LogItem.ActionValue = Int32.Parse(TempValue);
                                break;

                            // No Health or Munitions are useful
                            case "Gesundheitspunkt":
                            case "Energie":
                            case "unité de munition":
                            case "Munitionseinheit":
                            case "Hitze":
                            case "heat":
                            case "energy":
                            case "ammo unit":
                                // Returns straight away; the item leaves with ActionType
                                // RemoveLogItem.
                                LogItem.ActionType = eActionType.RemoveLogItem;
                                return;

                            default:
                                // An unrecognised resource name becomes a failed line through
                                // ParseLog's catch.
                                throw new Exception("ParseCombatTextEffect unhanlded in Restore - " + RestoreType);
                        }
                    }

                    break;

                case "Spend":
                case "Verbrauchen":
                case "Dépenser":
                    {
                        // [Spend {836045448945476}: focus point {836045448940891} (8.14~56)]
                        // [Spend {836045448945476}: Gesundheitspunkt {836045448940890} (206~56)]
                        // [Spend {836045448945476}: Munitionseinheit {836045448940892} (3~56)]
                        StartPos = Text.IndexOf("}: ") + "}: ".Length;
                        // Spend lines use the same layout as Restore: resource name after "}: ",
                        // amount in the first parentheses.
                        EndPos = Text.IndexOf(" {", StartPos);
                        string SpendType = Text.Substring(StartPos, EndPos - StartPos);

                        // As with Restore, the amount text is cut before the switch, so every
                        // spend line needs both parentheses.
                        StartPos = Text.IndexOf("(") + 1;
                        EndPos = Text.IndexOf(")", StartPos);
                        string TempValue = Text.Substring(StartPos, EndPos - StartPos);
                        
                        switch (SpendType)
                        {
                            case "focus point":
                                LogItem.AbilityNameIndex = -1;
                                LogItem.DamageType = eDamageType.None;

                                LogItem.ActionType = eActionType.XPOrSkillPoints;
                                LogItem.ExtraInfo |= eExtraInfo.ForceUsedPoints;

                                LogItem.ActionValue = Int32.Parse(TempValue);

                                // Only the logging player spends resources, so a Spend line from a
                                // new source entity is taken as a change of player. In single-file
                                // mode the raid list is cleared before the new player is recorded
                                // in the raid list, the storage and gCurrentPlayer.
                                if (gCurrentPlayer != LogItem.Attacker)
                                {
                                    // New player?
                                    if (!gMultiFileParse)
                                        EntityLists.gRaidList.Clear();
                                    EntityLists.gRaidList.CurrentPlayer = LogItem.Attacker;
                                    gLogStorage.CurrentPlayer = LogItem.Attacker;
                                    gCurrentPlayer = LogItem.Attacker;
                                }
                                break;

                            case "Gesundheitspunkt":
                            case "health point":
                                // Health spends are not kept as rows, but they still update the
                                // detected player below.
                                LogItem.ActionType = eActionType.RemoveLogItem;

                                if (gCurrentPlayer != LogItem.Attacker)
                                {
                                    // New player?
                                    if (!gMultiFileParse)
                                        EntityLists.gRaidList.Clear();
                                    EntityLists.gRaidList.CurrentPlayer = LogItem.Attacker;
                                    gLogStorage.CurrentPlayer = LogItem.Attacker;
                                    gCurrentPlayer = LogItem.Attacker;
                                }
                                break;

                            case "de Force":
                            case "Macht":
                            case "Force":
                                LogItem.AbilityNameIndex = -1;
                                LogItem.DamageType = eDamageType.None;

                                LogItem.ActionType = eActionType.XPOrSkillPoints;
                                LogItem.ExtraInfo |= eExtraInfo.ForceUsedPoints;

                                LogItem.ActionValue = Int32.Parse(TempValue);
                                
                                if (gCurrentPlayer != LogItem.Attacker)
                                {
                                    // New player?
                                    if (!gMultiFileParse)
                                        EntityLists.gRaidList.Clear();
                                    EntityLists.gRaidList.CurrentPlayer = LogItem.Attacker;
                                    gLogStorage.CurrentPlayer = LogItem.Attacker;
                                    gCurrentPlayer = LogItem.Attacker;
                                }
                                break;

                            case "Wutpunkt":
                            case "point de Rage":
                            case "rage point":
                                LogItem.AbilityNameIndex = -1;
                                LogItem.DamageType = eDamageType.None;

                                LogItem.ActionType = eActionType.XPOrSkillPoints;
                                LogItem.ExtraInfo |= eExtraInfo.RageUsedPoints;

                                LogItem.ActionValue = Int32.Parse(TempValue);

                                if (gCurrentPlayer != LogItem.Attacker)
                                {
                                    // New player?
                                    if (!gMultiFileParse)
                                        EntityLists.gRaidList.Clear();
                                    EntityLists.gRaidList.CurrentPlayer = LogItem.Attacker;
                                    gLogStorage.CurrentPlayer = LogItem.Attacker;
                                    gCurrentPlayer = LogItem.Attacker;
                                }
                                break;

                            case "Munitionseinheit":
                            case "unité de munition":
                            case "Hitze":
                            case "heat":
                            case "energy":
                            case "ammo unit":
                            case "Energie":
                                LogItem.AbilityNameIndex = -1;
                                LogItem.DamageType = eDamageType.None;

                                // Ammo, heat and energy spends are dropped as rows but, like every
                                // spend case, still update the current player.
                                LogItem.ActionType = eActionType.RemoveLogItem;

                                if (gCurrentPlayer != LogItem.Attacker)
                                {
                                    // New player based on ammo? Probably never anything, forcers/rage/energy/health is used more often
                                    if (!gMultiFileParse)
                                        EntityLists.gRaidList.Clear();
                                    EntityLists.gRaidList.CurrentPlayer = LogItem.Attacker;
                                    gLogStorage.CurrentPlayer = LogItem.Attacker;
                                    gCurrentPlayer = LogItem.Attacker;
                                }

                                break;

                            default:
                                // Unknown spend resources fail the line through ParseLog's catch.
                                throw new Exception("ParseCombatTextEffect unhanlded in Spend - " + SpendType);
                        }
                    }

                    break;

                default:
                    // An unknown command word makes the whole line count as failed.
                    throw new Exception("ParseCombatTextEffect unhanlded - " + Command);
            }
        }

        /// <summary>
        /// Turns the text inside a damage line's parentheses into damage rows, one per "} (" chunk,
        /// and stores each through IsValidLogEntry. The outcome keyword decides whether a row is a
        /// hit with a damage type, or a miss, parry, dodge, absorb, resist or immune row.
        /// </summary>
        private void AddDamageLogItem(ref stLogItem LogItem, string DamageText)
        {
            // Passed by ref to IsValidLogEntry, which has no raw line for these generated rows.
            string TempNewString = null;

            /*
            ApplyEffect {836045448945477}: Damage
            {836045448945501}: (716 energy {836045448940874} -absorbed ~0)
            {836045448945501}: (51 energy {836045448940874} ~51) {836045448945511}: (-51 {836045448945511})
            */

            string[] RawLinesBits = DamageText.Split(new string[]{"} ("}, StringSplitOptions.RemoveEmptyEntries);

            // Each row starts from LogItem's time, entities and ability and defaults to Damage
            // before the outcome is examined.
            foreach (string SubBit in RawLinesBits)
            {
                // Tokens are split on single spaces. Example: "716 energy {9} -absorbed ~0" gives
                // "716", "energy", "{9}", "-absorbed", "~0".
                string[] SubLines = SubBit.Split(' ');

                stLogItem NewLogItem = LogItem;
                NewLogItem.ActionType = eActionType.Damage;

                // Only a chunk that starts with "-glance" matches here. "252 -glance ~0" does not;
                // it reaches the outcome switch below through DmgType "-glance".
                if (SubLines[0] == "-glance")
                {
                    /*
                    ApplyEffect {836045448945477}: Damage
                    {836045448945501}: (252 -glance ~0) {836045448945511}: (-52 {836045448945511}) <200>
                    */
                    NewLogItem.DamageType = eDamageType.None;
                    NewLogItem.ActionType = eActionType.Missed;
                    NewLogItem.ExtraInfo = eExtraInfo.Glancing;
                }
                else
                {
                    /*
                        ApplyEffect {836045448945477}: Damage
                        {836045448945501}: (0 kinetic {836045448940873} -miss ~0) {836045448945511}: (-0 {836045448945511})
                        {836045448945501}: (2722 elemental {836045448940875} -resist ~0) {836045448945511}: (-0 {836045448945511})
                        {836045448945501}: (0 kinetic {836045448940873} -parry ~0) {836045448945511}: (-0 {836045448945511})
                        {836045448945501}: (0 kinetic {836045448940873} -dodge ~0) {836045448945511}: (-0 {836045448945511})
                        {836045448945501}: (208 kinetic {836045448940873} -cover ~0) {836045448945511}: (-0 {836045448945511})
                        {836045448945501}: (0 energy {836045448940874} -immune ~0) {836045448945511}: (0 {836045448945511})
                        {836045448945501}: (1294 energy {836045448940874} -absorbed ~0)
                        {836045448945501}: (67 energy {836045448940874} ~67) {836045448945511}: (-67 {836045448945511})

                        {836045448945501}: (902 kinetic {836045448940873} ~902) {836045448945511}: (-902 {836045448945511}) <0>
                        {836045448945501}: (4683 energy {836045448940874} -shield ~4683) {836045448945511}: (-4683 {836045448945511}) <4683>

                        {836045448945501}: (0 kinetic {836045448940873} -reflected <169> ~0) <169>
                        {836045448945501}: (0 -glance ~0)
                        {836045448945501}: (-1307 energy {836045448940874}* ~0) {836045448945511}: (-0 {836045448945511}) <319>

                        ApplyEffect {836045448945477}: Damage {836045448945501}: (-162 internal {836045448940877} ~0) {836045448945511}: (-0 {836045448945511})
                        ApplyEffect {836045448945477}: Damage {836045448945501}: (-10 kinetic {836045448940873} ~0) {836045448945511}: (-0 {836045448945511})
                        
                        ApplyEffect {836045448945477}: Damage {836045448945501}: (0 kinetic {836045448940873} -reflected <220> ~0)
                    */

                    if (SubLines[0].EndsWith("*"))
                    {
                        // A "*" on the amount marks a critical hit and is removed so the number
                        // parses.
                        SubLines[0] = SubLines[0].Remove(SubLines[0].Length - 1);
                        NewLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                    }
                    // The crit star can also sit on the type id. Example: "-1307 energy {6}* ~0"
                    // is flagged critical and keeps the value -1307.
                    if (SubLines.Length > 2 && SubLines[2].EndsWith("*"))
                        NewLogItem.ExtraInfo = eExtraInfo.CriticalHit;
                    // Amounts may be negative; Int32.Parse accepts the leading "-".
                    NewLogItem.ActionValue = Int32.Parse(SubLines[0]);

                    // (-1307 energy {836045448940874}* ~0) {836045448945511}: (-0 {836045448945511}) <319>
                    string DmgType = SubLines[1].ToLower();

                    // The outcome keyword, when present, follows the damage type id.
                    string OutcomeType = DmgType;
                    // The fourth token is the outcome only when it starts with "-". Example: "0
                    // kinetic {7} -miss ~0" gives "-miss", while "67 energy {6} ~67" keeps
                    // "energy".
                    if (SubLines.Length > 3 && SubLines[3].StartsWith("-"))
                        OutcomeType = SubLines[3].ToLower();

                    switch (OutcomeType)
                    {
                        // Miss
                        case "-verfehlt":
                        case "-miss":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Missed;
                            break;
                        // Deflect
                        case "-abgelenkt":
                        case "-deflect":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Deflect;
                            break;
                        // Glancing
                        case "-glance":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Missed;
                            NewLogItem.ExtraInfo = eExtraInfo.Glancing;
                            break;

                        // Cover rows are built but marked for removal, so IsValidLogEntry gets a
                        // RemoveLogItem row.
                        case "-deckung":
                        case "-cover":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.RemoveLogItem;
                            break;
                        case "-pariert":
                        case "-parry":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Parried;
                            break;
                        case "-ausgewichen":
                        case "-esquive":
                        case "-dodge":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Dodged;
                            break;
                        // These absorbed keywords match with or without a leading "-".
                        case "-absorbiert":
                        case "-absorption":
                        case "-absorbed":
                        case "absorbiert":
                        case "absorption":
                        case "absorbed":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Absorbed;
                            break;
                        case "-widerstanden":
                        case "-resist":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Resist;
                            break;
                        case "-immun":
                        case "-immune":
                            NewLogItem.DamageType = eDamageType.None;
                            NewLogItem.ActionType = eActionType.Immune;
                            break;

                        // Anything not listed is taken as a damage type. If it is unknown,
                        // GetDamageTypeFromString throws and the whole line fails.
                        // Generic
                        case "-coup":
                        case "-déviation":
                        // Outcomes such as "-shield" or "-reflected" land here, and the row stays
                        // Damage with the type from the second token. Example: "0 kinetic {7}
                        // -reflected <169> ~0" becomes a Kinetic row of value 0.
                        default:
                            // DmgType is always the second token, not the outcome, so an unknown
                            // type word throws even when the outcome was known to be harmless.
                            NewLogItem.DamageType = GetDamageTypeFromString(DmgType);
                            break;
                    }
                }

                // Each row is stored as soon as it is built; an exception in a later chunk or in
                // the caller leaves the rows already stored in place.
                if (gLogStorage.IsValidLogEntry(ref NewLogItem, ref TempNewString))
                    gLogStorage.AddLogItem(NewLogItem);
            }
        }

        /// <summary>
        /// Maps a lower-cased damage type word in any of the three languages to eDamageType.
        /// Unknown words throw, which ParseLog records as a failed line.
        /// </summary>
        private eDamageType GetDamageTypeFromString(string DmgType)
        {
            // Get type
            switch (DmgType)
            {
                case "énergétiques":
                case "energie":
                case "energy":
                    return eDamageType.Energy;
                case "körperlich":
                case "internes":
                case "internal":
                    return eDamageType.Internal;
                case "kinetisch":
                case "cinétiques":
                case "kinetic":
                    return eDamageType.Kinetic;
                case "élémentaires":
                case "elementar":
                case "elemental":
                    return eDamageType.Elemental;
                // Empty or bare "-" tokens, for example from a double space in the split, mean no
                // damage type.
                case "":
                case "-":
                    return eDamageType.None;

                default:
                    throw new Exception("GetDamageTypeFromString unhanlded - " + DmgType);
            }
        }

        /// <summary>
        /// Stores an extra item produced while parsing, such as a heal's threat row, with no raw
        /// line for IsValidLogEntry.
        /// </summary>
        private void AddLogItem(ref stLogItem LogItem)
        {
            string TempNewString = null;

            if (gLogStorage.IsValidLogEntry(ref LogItem, ref TempNewString))
                gLogStorage.AddLogItem(LogItem);
        }

        /// <summary>
        /// The fourth field is the ability and the fifth the effect; the ability index is set first
        /// so the effect branches can see that one was given.
        /// </summary>
        private void ParseCombatTextSplit5(ref string[] RawLines, ref stLogItem LogItem)
        {
            LogItem.AbilityNameIndex = GetAbilityIndex(RawLines[3]);
            ParseCombatTextEffect(RawLines[4], ref LogItem);
        }
        #endregion New MatchText

        #endregion Log parsing
    }
}
