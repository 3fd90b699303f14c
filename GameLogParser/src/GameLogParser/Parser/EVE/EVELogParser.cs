/*
 * Turns EVE combat log text into stLogItem records kept in gLogItems. It can read a whole file in
 * one pass with ParseLog, or follow files as they grow, driven by a FileSystemWatcher on a folder.
 * Every line goes through ParseLogLine. Header lines starting with a space set the current player.
 * Bracketed "(combat)" lines go to ParseCombatLog, which finds the attacker, weapon, victim, hit
 * kind and damage by searching for fixed phrases. GetEntityInfo turns names into entities and maps
 * "you"/"Your" to the current player. In real-time mode, OnChanged reads only the bytes added
 * since the last read, and the RealTimeGetDPSInfo methods sum values from the newest second of
 * items while holding a lock on gLogItems, because the watcher's thread adds to that list at the
 * same time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Globalization;
using GuildStats_Shared_All;
using GameLogParser;
using GameLogParser.EVE;

namespace GameLogParser.Parser.EVE
{
    public class EVELogParser
    {
        /////////////////////////////////////////////////////////
        //  Private / Internal
        const int gTimeBetweenEncounters = 15;

        /// <summary>
        /// "you" and "Your" stand for the current player. Their hashes are computed once so
        /// GetEntityInfo can compare an int before it compares strings.
        /// </summary>
        const string StrYou = "you";
        static int StrYouHash = StrYou.GetHashCode();
        const string StrYour = "Your";
        static int StrYourHash = StrYour.GetHashCode();

        /// <summary>
        /// Phrases that end the attacker part of a combat line. They are tried in array order, not
        /// by where they occur, and the first one found anywhere wins. So " barely misses " must
        /// come before " misses ": for "&lt;x&gt; barely misses you completely." the earlier entry
        /// matches first and the attacker is "&lt;x&gt;".
        /// </summary>
        static string[] gWordAfterFirstName = new string[] { " lightly ", " hits ", " lands a hit on ", " barely scratches ", " barely misses ", " aims well at "
                                                , " places an excellent hit on ", " strikes ", " misses " };

        /// <summary>
        /// Items from ParseLog and from the watcher thread. The real-time methods lock on this list
        /// while they add to it or read it.
        /// </summary>
        List<stLogItem> gLogItems;
        /// <summary>
        /// Raw text of each rejected line, with the exception message or the rule it broke
        /// appended.
        /// </summary>
        List<string> gLinesFailed;
        DateTime gLastDateParsed;
        stLogReadingStats gLogReadingStats;
        /// <summary>
        /// Ability index used for damage lines whose weapon could not be found in the text.
        /// </summary>
        int gWhiteHandDamageAbilityIndex;
        /// <summary>
        /// Timestamps in combat lines are parsed with the nb-NO culture, not the current one.
        /// </summary>
        System.Globalization.CultureInfo gCultureInfoNO;
        /// <summary>
        /// Both are set by a "Listener:" header line. Until one has been read, "you"/"Your" resolve
        /// to the default gCurrentPlayer.
        /// </summary>
        string gCurrentPlayerName = null;
        stEntityInfo gCurrentPlayer;

        // Real time stuff
        const int RealTimeMaxFailedPokeTimes = 5;
        FileSystemWatcher gWatcher;
        DateTime gRealTimeLastUpdateTime;
        DateTime gRealTimeLastEventUpdateTime;
        DateTime gLastHumanClassCheck;
        /// <summary>
        /// Byte offset in gRealTimeLogFile where the next real-time read starts. It only moves past
        /// lines that were handled without an exception.
        /// </summary>
        long gLastRealTimeFileNamePos;
        bool gIsMonitoringFileRealTime = false;
        bool gRealTimeStatsUpdate = false;
        bool gRealTimeHasFoundLogFile = false;
        /// <summary>
        /// Re-entrancy guard for OnChanged. It is always checked and set under
        /// gRealTimeIsWorkingLock.
        /// </summary>
        bool gRealTimeIsWorking = false;
        object gRealTimeIsWorkingLock = new object();
        string gRealTimeLogFile;
        /// <summary>
        /// Reset to 0 by every successful OnChanged and raised by each poke of the known file.
        /// </summary>
        int gRealTimeFailedPokeTimes = 0;

        /// <summary>
        /// Counters returned to callers as a copy through LogReadingStats.
        /// </summary>
        public struct stLogReadingStats
        {
            /// <summary>
            /// Reset at the start of each ParseLog and raised for every line ParseLogLine sees,
            /// including headers and lines that fail. Real-time reads raise it too, but never reset
            /// it.
            /// </summary>
            public int LinesRead;
            /// <summary>
            /// LinesRead of each ParseLog run is added here when the run ends, so it grows across
            /// files.
            /// </summary>
            public int LinesReadTotal;
            public long TotalSize;
            public int LinesFailed;
            public int LinesSkippedDueToDate;
            public int LinesSkipped;
            public int LinesFilteredDueToPartyRule;
        };  

        /////////////////////////////////////////////////////////
        //  Constructor
        public EVELogParser()
        {
            gLogReadingStats = new stLogReadingStats();
            gLogItems = new List<stLogItem>();
            gLinesFailed = new List<string>();
            gCultureInfoNO = new CultureInfo("nb-NO", true);

            string abilname = "White damage";
            // Looked up once so that every damage line without a named weapon can reuse the same
            // index.
            gWhiteHandDamageAbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref abilname, true);
        }

        public stEntityInfo CurrentPlayer
        {
            get
            {
                return gCurrentPlayer;
            }
        }

        /// <summary>
        /// stLogReadingStats is a struct, so callers get a snapshot that does not change as parsing
        /// goes on.
        /// </summary>
        public stLogReadingStats LogReadingStats
        {
            get
            {
                return gLogReadingStats;
            }
        }

        /////////////////////////////////////////////////////////
        //  Log file parsing
        public List<stLogItem> FullLogList
        {
            get
            {
                // Returns the live list that the watcher thread adds to. While real-time
                // monitoring runs, callers should lock on it as the methods here do.
                return gLogItems;
            }
        }

        public void ParseLog(string FileName)
        {
            System.IO.StreamReader sr = ParserUtils.GetLogFileStream(FileName);
            gLastDateParsed = DateTime.MinValue;
            // Only the per-file counter is reset. LinesReadTotal keeps summing across calls (see
            // the end of this method).
            gLogReadingStats.LinesRead = 0;

            string Line = "";
            while ((Line = ParserUtils.GetNextLine(ref sr)) != null)
            {
                stLogItem TempLogItem = new stLogItem();
                TempLogItem.DamageType = eDamageType.None; // -> No damage by default
                // Error is the default so that a line no branch classifies fails IsValidLogEntry
                // and is left out.
                TempLogItem.ActionType = eActionType.Error;

                bool ValidLogLine;
                // An exception fails only this one line: it is counted and logged, and the loop
                // moves on to the next line.
                try
                {
                    ValidLogLine = ParseLogLine(Line, ref TempLogItem);
                }
                catch (Exception e)
                {
                    ValidLogLine = false;
                    gLogReadingStats.LinesFailed++;
                    gLinesFailed.Add(Line + " - " + e.Message + "Source: " + e.Source);
                }

                // ParseLogLine returns false for headers and notify lines, so those never reach
                // the validity check.
                if (ValidLogLine && IsValidLogEntry(ref TempLogItem, ref Line))
                {
                    gLogItems.Add(TempLogItem);
                }
            }
            gLogReadingStats.LinesReadTotal += gLogReadingStats.LinesRead;
            sr.Close();
            GC.Collect();
        }

        private bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {
            gLogReadingStats.LinesRead++;
            // An empty line throws on Line[0]. In ParseLog that is caught and counted as a failed
            // line.
            if (Line[0] == ' ')
            {
                // Header lines only update parser state. ParseLogData never returns true, so no
                // item comes from them.
                return ParseLogData(TempLogItem, ref Line);
            }
            else if (Line[0] == '-')
            {
                // I don't care about category headers
                return false;
            }
            else if (Line[0] == '[')
            {
                // The timestamp is the text between the leading '[' and the first ']'.
                // EndOfDateTime is then reused to hold the index of the '(' that opens the
                // category.
                int EndOfDateTime = Line.IndexOf(']');
                string LogDateTime = Line.Substring(1, EndOfDateTime - 1);
                EndOfDateTime = Line.IndexOf('(', EndOfDateTime + 1);
                int EndOfCategory = Line.IndexOf(')', EndOfDateTime + 1);
                // If there is no '(' the search for ')' starts at 0. This check rejects such lines
                // without throwing, and they fall through to return false.
                if (EndOfDateTime != -1 && EndOfCategory != -1)
                {
                    EndOfDateTime++;
                    string Type = Line.Substring(EndOfDateTime, EndOfCategory - EndOfDateTime);
                    switch (Type)
                    {
                        case "None":
                        case "notify":
                            //No log data in notify
                            break;
                        case "combat":
                            TempLogItem.LogTime = DateTime.Parse(LogDateTime, gCultureInfoNO);
                            // The message starts two characters after ')', which skips the bracket
                            // and the one space that follows it.
                            return ParseCombatLog(ref TempLogItem, Line.Substring(EndOfCategory + 2));
                        default:
                            // Any category other than None, notify or combat is counted as a
                            // failed line by the caller.
                            throw new Exception("Unsupported line");
                    }
                }
            }
            else
            {
                throw new Exception("Unsupported line");
            }
            return false;
        }

        private bool ParseCombatLog(ref stLogItem TempLogItem, string Line)
        {
            int IndexStart = 0;
            // Only the first markup tag, up to its '>', is skipped. Tags later in the line stay in
            // the text.
            if (Line[0] == '<')
            {
                IndexStart = Line.IndexOf('>');
                IndexStart++;
            }

            int EndOfFirstName;
            // The attacker text runs from IndexStart up to the phrase. EndOfFirstName is the index
            // just past the phrase, where the victim search starts.
            int IndexOfWordStart = GetIndexOfWordAfterFirstName(ref Line, IndexStart, out EndOfFirstName);
            string Attacker = Line.Substring(IndexStart, IndexOfWordStart - IndexStart);
            // "Your <weapon> hits ..." is the player's own weapon: the text after "Your " becomes
            // the ability, and the attacker becomes "Your", which resolves to the current player.
            // Without " hits " the whole "Your <weapon>" text is looked up as an entity.
            if (Attacker.StartsWith("Your "))
            {
                int EndOfName = Line.IndexOf(" hits ", IndexStart);
                if (EndOfName != -1)
                {
                    string Ability = Attacker.Substring("Your ".Length);
                    Attacker = StrYour;
                    TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Ability, true);
                    TempLogItem.ActionType = eActionType.Damage;
                }
            }
            else
            {
                // For "<weapon> belonging to <owner> <phrase>..." the weapon becomes the ability
                // and the owner becomes the attacker.
                int EndOfName = Line.IndexOf(" belonging to ", IndexStart);
                if (EndOfName != -1)
                {
                    string Ability = Line.Substring(IndexStart, EndOfName - IndexStart);
                    EndOfName += " belonging to ".Length;
                    Attacker = Line.Substring(EndOfName, IndexOfWordStart - EndOfName);

                    TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Ability, true);
                    TempLogItem.ActionType = eActionType.Damage;
                }
            }

            TempLogItem.Attacker = GetEntityInfo(ref Attacker);

            IndexStart = EndOfFirstName;
            int IndexOfWordEnd;
            int StartOfEntity;
            // The callee's first out value is where the victim name ends and its second is where
            // the name begins, matching the local names here and not the callee's parameter names.
            EVEConstants.eEvEHitType Type = GetIndexOfWordAfterSecondName(ref Line, EndOfFirstName, out IndexOfWordEnd, out StartOfEntity);
            string Victim = Line.Substring(StartOfEntity, IndexOfWordEnd - StartOfEntity);
            TempLogItem.Victim = GetEntityInfo(ref Victim);

            switch (Type)
            {
                case EVEConstants.eEvEHitType.HitNoDamage:
                    TempLogItem.ActionType = eActionType.Damage;
                    // A glancing hit is stored as damage with value 0. IsValidLogEntry rejects
                    // damage with value 0, so ParseLog does not keep these lines.
                    TempLogItem.ActionValue = 0;
                    TempLogItem.DamageType = eDamageType.None;

                    break;
                case EVEConstants.eEvEHitType.Missed:
                    TempLogItem.ActionType = eActionType.Missed;
                    break;
                case EVEConstants.eEvEHitType.Damage:
                    int IndexToDamageStart;
                    // Scans back from the last character before " damage." to the nearest space.
                    // Example: for a line ending " 37.5 damage." of length L, the space is at
                    // L-13, and the length is L-8-(L-13)=5, giving " 37.5".
                    for (IndexToDamageStart = Line.Length - " damage.".Length - 1; IndexToDamageStart > 0; IndexToDamageStart--)
                    {
                        if (Line[IndexToDamageStart] == ' ')
                        {
                            IndexStart = IndexToDamageStart;
                            break;
                        }
                    }
                    IndexOfWordStart = Line.Length - (" damage.".Length + IndexStart);
                    string DamageTaken = Line.Substring(IndexStart, IndexOfWordStart);
                    // No weapon was found in the text, so the hit is booked under "White damage".
                    if (TempLogItem.ActionType == eActionType.Error)
                    {
                        TempLogItem.ActionType = eActionType.Damage;
                        TempLogItem.AbilityNameIndex = gWhiteHandDamageAbilityIndex;
                    }
                    // Double.Parse uses the current culture and accepts the leading space. The
                    // fraction is then truncated, so 37.5 becomes 37.
                    TempLogItem.ActionValue = (int)Double.Parse(DamageTaken);
                    break;
            }
            // Every combat line that gets here without an exception counts as valid at this stage.
            return true;
        }

        private bool ParseLogData(stLogItem TempLogItem, ref string Line)
        {
            // The first word after trimming picks the header kind. A line with no space is a kind
            // on its own.
            Line = Line.Trim();
            int IndexOf = Line.IndexOf(' ');
            string Type;
            if (IndexOf != -1)
            {
                Type = Line.Substring(0, IndexOf);
            }
            else
            {
                Type = Line;
            }

            switch (Type)
            {
                case "Gamelog":
                case "Session":
                    //No interesting log information
                    break;
                case "Listener:":
                    // Everything after the first space, trimmed, is taken as the listening
                    // player's name.
                    gCurrentPlayerName = Line.Substring(IndexOf + 1).Trim();
                    GameLogParser.AoC.AoCConstants.stEntityHuman PlayerInfo = new GameLogParser.AoC.AoCConstants.stEntityHuman();
                    PlayerInfo.Name = gCurrentPlayerName;
                    PlayerInfo.NameHash = gCurrentPlayerName.GetHashCode();
                    // The name is added to the human list before GetEntityInfo looks it up, and
                    // the result becomes gCurrentPlayer.
                    EntityLists.gHumanList.AddItem(PlayerInfo);

                    gCurrentPlayer = GetEntityInfo(ref gCurrentPlayerName);
                    break;
                default:
                    // Unknown header words are counted as failed lines by the caller.
                    throw new Exception("Unsupported line");
            }
            return false;
        }

        // First name is always a player, don't need to check if hint is present
        int GetIndexOfWordAfterFirstName(ref string Line, int StartIndex, out int EndIndex)
        {
            // Returns the start of the first phrase, in array order, that occurs at or after
            // StartIndex. EndIndex is set to the index just past that phrase. Throws if no phrase
            // occurs.
            for (int i = 0; i < gWordAfterFirstName.Length; i++)
            {
                int ret = Line.IndexOf(gWordAfterFirstName[i], StartIndex);
                if (ret != -1)
                {
                    EndIndex = ret + gWordAfterFirstName[i].Length;
                    return ret;
                }
            }
            throw new Exception("GetIndexOfWordAfterFirstName failed with this line: " + Line);
        }

        /// <summary>
        /// Works out the hit kind and the victim's bounds from the text after the first phrase.
        /// With no comma after StartIndex, only a miss is accepted. With a comma, the text just
        /// before it picks a glancing hit, a "  perfectly," hit or a plain hit, and plain hits take
        /// the victim from StartIndex to the comma.
        /// </summary>
        EVEConstants.eEvEHitType GetIndexOfWordAfterSecondName(ref string Line, int StartIndex, out int StartOfName, out int EndOfName)
        {
            int indexOfAfterName = Line.IndexOf(',', StartIndex);
            EndOfName = indexOfAfterName;
            if (indexOfAfterName == -1 || indexOfAfterName < StartIndex)
            {

                int IndexOfStartOfName;
                // Walks back from just before the phrase's trailing space to the previous space.
                // str is then the last word of the phrase with its spaces, so " misses " and "
                // barely misses " both give " misses ".
                for (IndexOfStartOfName = StartIndex - 2; IndexOfStartOfName > 0; IndexOfStartOfName--)
                {
                    if (Line[IndexOfStartOfName] == ' ')
                    {
                        indexOfAfterName = IndexOfStartOfName;
                        break;
                    }
                }

                string str = Line.Substring(indexOfAfterName, StartIndex - indexOfAfterName);
                if (str == " misses ")
                {
                    EndOfName = indexOfAfterName + " misses ".Length;
                    // The victim runs from just after " misses " to just before " completely." or,
                    // otherwise, the final '.'.
                    if (Line.EndsWith(" completely."))
                    {
                        StartOfName = Line.Length - " completely.".Length;
                        return EVEConstants.eEvEHitType.Missed;
                    }
                    StartOfName = Line.Length - ".".Length;
                    return EVEConstants.eEvEHitType.Missed;
                }

                throw new Exception("GetIndexOfWordAfterSecondName failed with this line: " + Line);
            }
            else
            {
                // <attacker>, which glances off <victim> on impact.
                int StartOfWord = indexOfAfterName - " which glances off".Length;
                // The 18 characters just before the comma must be " which glances off". The victim
                // is the text between the first phrase and those 18 characters.
                if (Line[StartOfWord] == ' ' &&
                    Line.Substring(StartOfWord, indexOfAfterName - StartOfWord) == " which glances off")
                {
                    StartOfName = StartOfWord;
                    indexOfAfterName = Line.IndexOf(" on ") + " on ".Length;
                    EndOfName = StartOfWord;
                    StartIndex = indexOfAfterName;
                    return EVEConstants.eEvEHitType.HitNoDamage;
                }

                // <attacker> -> <victim>  perfectly, strikes <target>
                StartOfWord = indexOfAfterName - "  perfectly,".Length + 1;
                // The 12 characters ending at the comma must be two spaces, "perfectly" and the
                // comma. The victim is the text after the first " strikes " in the line, up to
                // those two spaces.
                if (Line[StartOfWord] == ' ' &&
                    Line.Substring(StartOfWord, "  perfectly,".Length) == "  perfectly,")
                {
                    EndOfName = Line.IndexOf(" strikes ");
                    if (EndOfName == -1)
                    {
                        throw new Exception("Failed to find strike inside GetIndexOfWordAfterSecondName");
                    }
                    EndOfName = EndOfName + " strikes ".Length;

                    StartOfName = indexOfAfterName + 1 - "  perfectly,".Length;
                    return EVEConstants.eEvEHitType.Damage;
                }

                // The first phrase is followed by "hits " (as with " lightly "). The victim then
                // starts after "hits " and ends at the comma.
                if (Line[StartIndex + ("hits ".Length - 1)] == ' ' && Line.Substring(StartIndex, "hits ".Length) == "hits ")
                {
                    StartOfName = indexOfAfterName;
                    EndOfName = StartIndex + "hits ".Length;
                    return EVEConstants.eEvEHitType.Damage;
                }

                // Any other line with a comma: the victim is everything from the end of the first
                // phrase up to the comma.
                StartOfName = indexOfAfterName;
                EndOfName = StartIndex;
                return EVEConstants.eEvEHitType.Damage;
            }
        }

        stEntityInfo GetEntityInfo(ref string Name)
        {

            int NameHash = Name.GetHashCode();
            // The match is case-sensitive, so only "you" and "Your" exactly map to the current
            // player.
            if ((NameHash == StrYouHash && Name == StrYou) || (NameHash == StrYourHash && Name == StrYour))
            {
                return gCurrentPlayer;
            }
            else
            {
                return EntityLists.GetEntityInformation(ref Name, Name.GetHashCode(), false);
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and only the first rule an item breaks is logged with
        /// its line. Only ParseLog applies these rules; real-time reads store items without them.
        /// </summary>
        bool IsValidLogEntry(ref stLogItem TempLogItem, ref string Line)
        {
            if (TempLogItem.Victim.EntType == eEntityType.Error)
            {
                lock (gLinesFailed)
                {
                    gLinesFailed.Add(Line + " - VictimType is Error");
                }
                return false;
            }
            if (TempLogItem.Attacker.EntType == eEntityType.Error)
            {
                lock (gLinesFailed)
                {
                    gLinesFailed.Add(Line + " - AttackerType is Error");
                }
                return false;
            }
            if (TempLogItem.ActionType == eActionType.Error)
            {
                lock (gLinesFailed)
                {
                    gLinesFailed.Add(Line + " - eActionType is Error");
                }
                return false;
            }
            if (TempLogItem.ActionType == eActionType.Damage &&
                 TempLogItem.AbilityNameIndex == -1)
            {
                lock (gLinesFailed)
                {
                    gLinesFailed.Add(Line + " - Damage event has no ActionIndex");
                }
                return false;
            }
            if (TempLogItem.ActionType == eActionType.Damage &&
                 TempLogItem.ActionValue == 0)
            {
                lock (gLinesFailed)
                {
                    gLinesFailed.Add(Line + " - ActionType required a action value but none was found");
                }
                return false;
            }

            return true;
        }

        /////////////////////////////////////////////////////////
        //  Real time stuff

        public bool IsMonitoringFileRealTime
        {
            get
            {
                return gIsMonitoringFileRealTime;
            }
        }
        public bool RealTimeStatsUpdate
        {
            get
            {
                return gRealTimeStatsUpdate;
            }
            set
            {
                gRealTimeStatsUpdate = value;
            }
        }
        public bool RealTimeHasFoundLogFile
        {
            get
            {
                return gRealTimeHasFoundLogFile;
            }
        }
        public DateTime RealTimeLastUpdate
        {
            get
            {
                return gRealTimeLastUpdateTime;
            }
        }
        public DateTime RealTimeLastEventUpdateTime
        {
            get
            {
                return gRealTimeLastEventUpdateTime;
            }
        }

        public void RealTimeParseLogs(string BaseFolder)
        {
            // The read position starts at 0 again. If a watcher already exists, a second call
            // keeps its folder and gRealTimeLogFile, so the next change to the same file is read
            // from its start.
            gLastRealTimeFileNamePos = 0;
            gRealTimeFailedPokeTimes = 0;

            gLastHumanClassCheck = DateTime.Now;

            gRealTimeIsWorking = false;

            // Only the first call creates the watcher, and only that call sets BaseFolder. Its
            // Changed events arrive on a thread-pool thread.
            if (gWatcher == null)
            {
                gWatcher = new FileSystemWatcher();

                gWatcher.Path = BaseFolder;
                /* Watch for changes in LastWrite times. */
                gWatcher.NotifyFilter = NotifyFilters.LastWrite;

                // Only watch text files.
                gWatcher.Filter = "*.txt";

                // Add event handlers.
                gWatcher.Changed += new FileSystemEventHandler(OnChanged);

                // Begin watching.
                gWatcher.EnableRaisingEvents = true;
                gIsMonitoringFileRealTime = true;

                gRealTimeLogFile = null;
                gRealTimeHasFoundLogFile = false;
            }
        }

        public void ClearLogItems()
        {
            // Records when the items were cleared. The encounter list is cleared after the lock on
            // gLogItems has been released.
            gRealTimeLastEventUpdateTime = DateTime.Now;
            lock (gLogItems)
            {
                gLogItems.Clear();
            }
            EntityLists.gEncounterList.Clear();
        }

        public void RealTimePokeLog()
        {
            // Needs gWatcher, so RealTimeParseLogs must run first. Files are only opened and
            // closed, never read. Once the counter passes 5 (the seventh poke after a change
            // event), every poke opens all CombatLog files until OnChanged sets the counter back
            // to 0.
            if (gRealTimeLogFile == null || gRealTimeFailedPokeTimes > RealTimeMaxFailedPokeTimes)
            {
                string[] LogFiles = Directory.GetFiles(gWatcher.Path, "CombatLog-*.txt");
                foreach (string str in LogFiles)
                {
                    FileStream fs = new FileStream(str, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                    sr.Close();
                    fs.Close();
                }
            }
            else
            {
                gRealTimeFailedPokeTimes++;
                FileStream fs2 = new FileStream(gRealTimeLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader sr2 = new StreamReader(fs2, Encoding.UTF8);
                sr2.Close();
                fs2.Close();
            }
        }

        public void StopRealTimeParseLogs()
        {
            gIsMonitoringFileRealTime = false;
            // Throws if monitoring was never started. gRealTimeLogFile and the read position are
            // kept.
            gWatcher.Dispose();
            gWatcher = null;
        }

        public stDPSInfoRaid RealTimeGetDPSInfoRaid()
        {
            stDPSInfoRaid DPS = new stDPSInfoRaid();
            // The watcher thread adds to gLogItems while the UI asks for these figures.
            lock (gLogItems)
            {
                if (gLogItems.Count == 0 ||
                    EntityLists.gEncounterList.Count == 0)
                {
                    // With no items or no encounters, the caller gets a struct with every figure
                    // zero.
                    return DPS;
                }
                int index = EntityLists.gEncounterList.Count - 1;
                stEncounter TempEncounter = EntityLists.gEncounterList.GetItem(index);
                // LogIndexes holds positions in gLogItems. The last one is the newest item of the
                // latest encounter.
                int Index = TempEncounter.LogIndexes[TempEncounter.LogIndexes.Count - 1];
                TimeSpan diff = DateTime.Now - gLogItems[Index].LogTime;
                if (diff.TotalSeconds > gTimeBetweenEncounters)
                {
                    return DPS;
                }

                bool First = false;
                DateTime LastLogTime = DateTime.MinValue;
                // Walks back from the newest item and stops once an item is more than one second older
                // than it. Index 0 is never visited.
                for (int i = gLogItems.Count - 1; i > 0; i--)
                {
                    if (!First)
                    {
                        LastLogTime = gLogItems[i].LogTime;
                        First = true;
                    }
                    // The window is one second before the newest item, inclusive. Example: with
                    // the newest item at time T, items at T-0.5 and T-1.0 are summed, and an item
                    // at T-1.2 ends the loop. The sums are totals over that window and are not
                    // divided by time.
                    if ((LastLogTime - gLogItems[i].LogTime).TotalSeconds > 1)
                    {
                        break;
                    }
                    if (EVELogUtils.IsCombatEvent(gLogItems[i]))
                    {
                        // Damage done counts when the attacker is in the raid list. Damage taken
                        // counts when the victim is, so a fight between two raid members adds to
                        // both.
                        if (EntityLists.gRaidList.GetItemIndex(gLogItems[i].Attacker) >= 0)
                        {
                            DPS.RaidDPS += gLogItems[i].ActionValue;
                            if (gLogItems[i].Attacker == gCurrentPlayer)
                            {
                                DPS.SelfDPS += gLogItems[i].ActionValue;
                            }

                        }
                        if (EntityLists.gRaidList.GetItemIndex(gLogItems[i].Victim) >= 0)
                        {
                            DPS.RaidDPSTaken += gLogItems[i].ActionValue;
                            if (gLogItems[i].Victim == gCurrentPlayer)
                            {
                                DPS.SelfDPSTaken += gLogItems[i].ActionValue;
                            }
                        }
                    }
                    if (gLogItems[i].ActionType == eActionType.Heal)
                    {
                        if (EntityLists.gRaidList.GetItemIndex(gLogItems[i].Attacker) >= 0)
                        {
                            DPS.RaidHPS += gLogItems[i].ActionValue;
                            if (gLogItems[i].Attacker == gCurrentPlayer)
                            {
                                DPS.SelfHPS += gLogItems[i].ActionValue;
                            }
                        }
                        // Healing received is summed only for the current player and is not
                        // checked against the raid list.
                        if (gLogItems[i].Victim == gCurrentPlayer)
                        {
                            DPS.SelfHPSTaken += gLogItems[i].ActionValue;
                        }
                    }
                }
            }
            return DPS;
        }

        public stDPSInfo RealTimeGetDPSInfo(stEntityInfo EntInfo)
        {
            stDPSInfo DPS = new stDPSInfo();

            // The watcher thread adds to gLogItems while the UI asks for these figures.
            lock (gLogItems)
            {
                // Returns zeros when there are no encounters, even though the loop below does not
                // use them. Unlike the raid version, there is no 15-second age check.
                if (gLogItems.Count == 0 ||
                    EntityLists.gEncounterList.Count == 0)
                {
                    return DPS;
                }

                bool First = false;
                DateTime LastLogTime = DateTime.MinValue;
                for (int i = gLogItems.Count - 1; i > 0; i--)
                {
                    if (!First)
                    {
                        LastLogTime = gLogItems[i].LogTime;
                        First = true;
                    }
                    if ((LastLogTime - gLogItems[i].LogTime).TotalSeconds > 1)
                    {
                        break;
                    }
                    if (EVELogUtils.IsCombatEvent(gLogItems[i]))
                    {
                        if (gLogItems[i].Attacker == EntInfo)
                        {
                            DPS.DPS += gLogItems[i].ActionValue;
                        }
                        if (gLogItems[i].Victim == EntInfo)
                        {
                            DPS.DPSTaken += gLogItems[i].ActionValue;
                        }
                    }
                    if (gLogItems[i].ActionType == eActionType.Heal)
                    {
                        if (gLogItems[i].Attacker == EntInfo)
                        {
                            DPS.HPS += gLogItems[i].ActionValue;
                        }
                        if (gLogItems[i].Victim == EntInfo)
                        {
                            DPS.HPSTaken += gLogItems[i].ActionValue;
                        }
                    }
                }
            }
            return DPS;
        }

        // Define the event handlers.
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // Ignores events that arrive while a read is running; the check and the setting of
            // the flag are one step under gRealTimeIsWorkingLock.
            lock (gRealTimeIsWorkingLock)
            {
                if (gRealTimeIsWorking)
                    return;
                gRealTimeIsWorking = true;
            }
            // The flag is cleared even when the read throws (the file cannot be opened for a
            // moment), so the next change is read.
            try
            {
                // Switching to another file reads it from its start.
                if (gRealTimeLogFile == null || gRealTimeLogFile != e.FullPath)
                {
                    // A change to another file switches the real-time target to it, and that file
                    // is read from its start.
                    gRealTimeLogFile = e.FullPath;
                    gLastRealTimeFileNamePos = 0;
                }
                
                RealTimeReadLogFileName(e.FullPath);
                if (gRealTimeStatsUpdate)
                {
                    DoRealTimeStatsUpdate();
                }

                // These are updated only after a read that did not throw. A failed read leaves the
                // poke counter running.
                gRealTimeHasFoundLogFile = true;
                gRealTimeLastUpdateTime = DateTime.Now;
                gRealTimeFailedPokeTimes = 0;
            }
            finally
            {
                gRealTimeIsWorking = false;
            }
        }

        private void DoRealTimeStatsUpdate()
        {
        }

        private void RealTimeReadLogFileName(string FileName)
        {
            System.IO.StreamReader sr = ParserUtils.GetLogFileStream(FileName);

            // Resumes at the byte offset saved by the previous read, so only newly written text is
            // parsed.
            sr.BaseStream.Position = gLastRealTimeFileNamePos;

            string Line;

            // Reading stops at the end of the stream or at the first empty line.
            while ((Line = ParserUtils.GetNextLine(ref sr, null, true)) != null && Line.Length != 0)
            {
                stLogItem TempLogItem = new stLogItem();
                TempLogItem.DamageType = eDamageType.None; // -> No damage by default
                TempLogItem.ActionType = eActionType.Error;

                try
                { 
                    bool ValidLogLine = ParseLogLine(Line, ref TempLogItem); 
                    // Items typed XPOrSkillPoints are not stored, and the saved position does not
                    // move past them.
                    if (TempLogItem.ActionType != eActionType.XPOrSkillPoints)
                    {
                        if (ValidLogLine)
                        {
                            lock (gLogItems)
                            {
                                gLogItems.Add(TempLogItem);
                            }
                        }
                        // The position is saved after every handled line, including headers that
                        // give no item.
                        gLastRealTimeFileNamePos = sr.BaseStream.Position;
                    }
                 }
                catch
                {
                   // Reading stops at the first line that throws. Since the position is still
                   // before that line, the next change event parses it again.
                   gLogReadingStats.LinesFailed++;
                   gLinesFailed.Add(Line);
                   break;
                }
            }

            sr.Close();
        }
    }
}
