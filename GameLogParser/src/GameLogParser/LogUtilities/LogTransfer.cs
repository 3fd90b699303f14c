/*
 * Turns the combat logs held in memory into a compact, index-based text form and reads that form
 * back. SetLogsToTransfer starts a worker thread that copies the chosen encounters from the
 * LogStorage into LogList. Along the way it replaces each remote entity and ability index with a
 * position in HumansList, NPCList or AbilityList, which grow in first-seen order. The worker then
 * sorts by encounter, rebuilds the time-in-combat table and reports through cbLogParseStatus.
 * BuildAllDataString writes the lists as newline-separated sections that SetLogData parses back,
 * and GetPlayerInEvents and BuildEncounterBossInfo derive player and boss links from a LogList
 * grouped by encounter.
 */
#define HP_DAMAGE

using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Linq;

using GuildStats_Shared_All;

namespace GameLogParser.LogUtilities
{
    /// <summary>
    /// This class handles the Logs before sending, TCPSPacket class is the one that actualy converts all of the data in this class but this class goes through all the memory describes the encounters etc.. 
    /// </summary>
    public class LogTransfer : IDisposable
    {
        // a line is spilted by return char, this line is the actual return char.
        const char LineSpliter = '\n';
        #region Public Structs
        /// <summary>
        /// Kind of report handed to cbLogParseStatus. The worker sends WorkProgress with the
        /// current encounter position, or 0 during its closing steps. The two warnings carry the
        /// entity's name, LogParseFailed carries a message or null, and LogParseSucceess carries
        /// null.
        /// </summary>
        public enum eLogParseUpdate
        {
            WorkProgress = 0,
            LogParseSucceess = 1,
            LogParseWarningEntityUnkown = 2,
            LogParseWarningHumanUnkownClass = 3,
            LogParseFailed = 4
        }
        /// <summary>
        /// The section of the raw data a line belongs to.
        /// </summary>
        public enum eLogLineDataType
        {
            /// <summary>
            /// Error is the state before the first header and after any unrecognised header.
            /// SetLogData's data switch has no Error case, so lines in that state are dropped.
            /// </summary>
            Error = 0,
            Humans = 1,
            NPC = 2,
            Abilitys = 3,
            Logs = 4,
            Encounter = 5,
            TimeInCombat = 6
        }
        /// <summary>
        /// When loaded in memory the humans names are trimed of unwanted symbols and the index of the Human from Local is now the Index in the humans vertual entity and the real index is now RemoteIndex
        /// </summary>
        public struct stEntityHumanAndRemoteIndex
        {
            public string Name;
            /// <summary>
            /// Computed from Name with string.GetHashCode wherever an entry is created.
            /// BuildAllDataString never writes it; SetLogData computes it again on load.
            /// </summary>
            public int NameHash;
            /// <summary>
            /// Index into EntityLists.gHumanList. The entry's own position in HumansList is the
            /// local index that LogList items hold. Entries read by SetLogData leave this at 0.
            /// </summary>
            public int RemoteIndex;
            public GuildStats_Shared_All.eHumanClasses Class;
            /// <summary>
            /// Optional third comma field of a human line. An empty value is written with None in
            /// its place.
            /// </summary>
            public string UniqeID;
        }
        /// <summary>
        /// When loaded in memory the Creatures names are trimed of unwanted symbols and the index of the creature from Local is now the Index in the creature vertual entity and the real index is now RemoteIndex
        /// </summary>
        public struct stEntityAndRemoteIndex
        {
            public string Name;
            public int NameHash;
            public GuildStats_Shared_All.eEntityType EntType;
            /// <summary>
            /// Index into the EntityLists NPC data. The default branch of GetLocalIndexOfEntity
            /// matches on this value alone, whatever EntType the entry has.
            /// </summary>
            public int RemoteIndex;
            /// <summary>
            /// For pets this comes from EntityLists when the entry is added. On load it comes from
            /// the fourth comma field, or from a parenthesised part of the name, which takes
            /// precedence.
            /// </summary>
            public string OwnerName;
            public int OwnerIndex;

            public string UniqeID;
        }
        /// <summary>
        /// When loaded in memory the Ability names are trimed of unwanted symbols and the index of the humans from Local is now the Index in the Abilities vertual entity and the real index is now RemoteIndex
        /// </summary>
        public struct stAbilityAndRemoteIndex
        {
            public string Name;
            public int NameHash;
            public GuildStats_Shared_All.eAbilityType AbilityType;
            public GuildStats_Shared_All.eDamageType DamageType;
            /// <summary>
            /// Index passed to EntityLists.gAbilityList.GetAbilityName, whereas a LogList item's
            /// AbilityIndex holds the position in AbilityList. Only Name is serialized, so this
            /// stays 0 after SetLogData.
            /// </summary>
            public int RemoteIndex;
        }
        /// <summary>
        /// One published encounter. EncounterSqlIndex equals its position in EncounterList and
        /// becomes the EncounterID of its logs. EncounterLocalIndex is the index in
        /// EntityLists.gEncounterList used to fetch those logs. Only Name and Type are serialized.
        /// </summary>
        public struct stExtendedEncounter
        {
            public string Name;
            public int EncounterSqlIndex;
            public int EncounterLocalIndex;
            /// <summary>
            /// Number of local log items the worker copied for this encounter.
            /// </summary>
            public int LogCount;
            public GuildStats_Shared_All.eEncounterType Type;

            /// <summary>
            /// Both lists stay null until BuildEncounterBossInfo fills them. A boss in BossesKilled
            /// is never also placed in Bosses.
            /// </summary>
            public List<GuildStats_Shared_All.stEntityInfo> Bosses;
            public List<GuildStats_Shared_All.stEntityInfo> BossesKilled;
        }

        /// <summary>
        /// Seconds that one entity spent in combat in one encounter. It is serialized as a single
        /// line of three fields, each ending in '£'.
        /// </summary>
        public struct stTimeInCombat
        {
            const string Spliter = "£";
            public GuildStats_Shared_All.stEntityInfo EntInfo;
            public int TimeInCombat;
            public int SqlEncounterIndex;
            /// <summary>
            /// For SqlEncounterIndex 3 and TimeInCombat 120 this yields the entity text followed by
            /// £3£120£. AddStringToMemStream encodes the line as UTF-8 and SetLogData decodes it
            /// the same way, so the two-byte '£' survives the round trip.
            /// </summary>
            public override string ToString()
            {
                StringBuilder ReturnValue = new StringBuilder();
                ReturnValue.Append(EntInfo.ToString() + Spliter);
                ReturnValue.Append(SqlEncounterIndex + Spliter);
                ReturnValue.Append(TimeInCombat + Spliter);
                return ReturnValue.ToString();
            }
            /// <summary>
            /// Splits on '£' and reads only the first three pieces; the trailing separator just
            /// adds an empty fourth piece. A missing piece throws IndexOutOfRangeException and a
            /// non-numeric one throws FormatException, and either aborts SetLogData.
            /// </summary>
            public static stTimeInCombat FromString(string RawText)
            {
                string[] SplitArray = RawText.Split(Spliter.ToCharArray()[0]);
                return new stTimeInCombat()
                {
                    EntInfo = GuildStats_Shared_All.stEntityInfo.FromString(SplitArray[0]),
                    SqlEncounterIndex = int.Parse(SplitArray[1]),
                    TimeInCombat = int.Parse(SplitArray[2]),
                };
            }
        }
        /// <summary>
        /// Returns an list that contains players, encounter and the boss refrance. This is used for quicker searching encounters killed in.
        /// </summary>
        public struct stPlayerInEvent
        {
            /// <summary>
            /// The encounter's sql index, or -1 in the one row per human that GetPlayerInEvents
            /// emits first.
            /// </summary>
            public int EncounterID;
            public int PlayerID;
            /// <summary>
            /// Remote index of the boss, or -1 in those per-human rows.
            /// </summary>
            public int BossID;
            public bool WasKilled;
        }
        #endregion
        #region Varibles
        /// <summary>
        /// Backing delegate for both cbLogParseStatus and the private eLogParseStatus event. The
        /// worker and VerityEntityInformation invoke it directly with no null check, so a handler
        /// must be assigned before SetLogsToTransfer is called.
        /// </summary>
        private LogParsingUpdate gLogParseStatus;
        /// <summary>
        /// Holds the thread started by SetLogsToTransfer. Nothing in this class joins it, so
        /// callers learn that the run has ended only through the LogParseSucceess or LogParseFailed
        /// callback.
        /// </summary>
        private Thread gClientMakeLogListWorker;
        /// <summary>
        /// A position in this list is the local human index stored in LogList. AddLogItem appends
        /// entries in first-seen order and SetLogData appends them in file order; neither clears
        /// the list.
        /// </summary>
        private List<stEntityHumanAndRemoteIndex> gHumansList;
        private List<stEntityAndRemoteIndex> gNPCList;
        private List<stAbilityAndRemoteIndex> gAbilityList;

        /// <summary>
        /// BuildEncounterList and SetLogData both append here without clearing.
        /// </summary>
        private List<stExtendedEncounter> gEncounterList;
        /// <summary>
        /// GetTimeInCombat merges into this list during the worker's encounter loop.
        /// BuildTimeInCombatAll then clears and rebuilds it from LogList.
        /// </summary>
        private List<stTimeInCombat> gTimeInCombat;
        /// <summary>
        /// Supplies the per-encounter log lists to the worker. VerityEntityInformation also reads
        /// it to infer a human's class from abilities used.
        /// </summary>
        LogStorage gLogStorage;

        /// <summary>
        /// Adds and removes handlers on the same delegate that cbLogParseStatus exposes, so
        /// assigning the property replaces every handler added through this event.
        /// </summary>
        private event LogParsingUpdate eLogParseStatus
        {
            add { gLogParseStatus += value; }
            remove { gLogParseStatus -= value; }
        }

        public delegate void LogParsingUpdate(eLogParseUpdate Update, object UpdateInfo);
        #endregion

        /// <summary>
        /// Contrusor
        /// </summary>
        public LogTransfer()
        {
            // Every list starts empty so that the worker and SetLogData can simply append.
            // CriticalError starts false and only VerityEntityInformation sets it.
            LogList = new List<stSqlLogItem>();
            gHumansList = new List<stEntityHumanAndRemoteIndex>();
            gNPCList = new List<stEntityAndRemoteIndex>();
            gAbilityList = new List<stAbilityAndRemoteIndex>();
            gEncounterList = new List<stExtendedEncounter>();
            gTimeInCombat = new List<stTimeInCombat>();
            CriticalError = false;
        }

        /// <summary>
        /// The version of this server.
        /// </summary>
        public string Version
        {
            get
            {
                return "1.0.0";
            }
        }

        #region Public Properites
        /// <summary>
        /// Recived updates on the state of the parsing.
        /// </summary>
        public LogParsingUpdate cbLogParseStatus
        {
            // Setting replaces the whole handler chain. Handlers run on the worker thread, not on
            // the thread that called SetLogsToTransfer.
            get { return gLogParseStatus; }
            set { gLogParseStatus = value; }
        }
        /// <summary>
        /// Should the publish function publish encounters that are marked as trash.
        /// Trash encounters should only be marked by the collecter who knows with traget was, basicly it is everything not single targeted.
        /// </summary>
        public bool TrashEncounters
        {
            // BuildEncounterList reads this once at the start of the worker run; changing it
            // afterwards has no effect on that run.
            get;
            set;
        }

        /// <summary>
        /// If it was a critcal error ( error that cannot be fixed ) this will be set.
        /// </summary>
        public bool CriticalError
        {
            // VerityEntityInformation sets this to true when it meets a human of unknown class or
            // an entity of type Unkown or None. Nothing in this class resets it.
            get;
            set;
        }


        /// <summary>
        /// This is the sorted list of encounters in the log storage.
        /// </summary>
        public List<stSqlLogItem> LogList
        {
            // Items hold local indices into HumansList, NPCList and AbilityList, not remote
            // indices. Near its end the worker replaces this with a new list sorted by
            // EncounterID, so a reference taken earlier no longer sees the sorted data.
            get;
            set;
        }

        /// <summary>
        /// This is the list of humans in this collection.
        /// </summary>
        public List<stEntityHumanAndRemoteIndex> HumansList
        {
            get { return gHumansList; }
        }

        /// <summary>
        /// This is the log storage to copy the data from.
        /// </summary>
        public LogStorage LogStorage
        {
            // SetLogsToTransfer also assigns this field, overwriting any value set here.
            get { return gLogStorage; }
            set { gLogStorage = value; }
        }

        /// <summary>
        /// This is an refrance list of the NPCs in the logs ( includes Pets, Pets that had an owner are marked ).
        /// </summary>
        public List<stEntityAndRemoteIndex> NPCList
        {
            get { return gNPCList; }
        }

        /// <summary>
        /// This is an refrance list of the abilities in the logs.
        /// </summary>
        public List<stAbilityAndRemoteIndex> AbilityList
        {
            get { return gAbilityList; }
        }

        /// <summary>
        /// This is the list of encounters in the logs and the badge information.
        /// </summary>
        public List<stExtendedEncounter> EncounterList
        {
            get { return gEncounterList; }
        }

        /// <summary>
        /// This is a list of refrances to players who in the encounter and if they killed the boss.
        /// </summary>
        public List<stTimeInCombat> TimeInCombat
        {
            get { return gTimeInCombat; }
        }
        #endregion

        /// <summary>
        /// Clear all varibles.
        /// </summary>
        public void Dispose()
        {
            // Only drops the references. Any later call that touches one of these lists throws
            // NullReferenceException.
            LogList = null;

            gHumansList = null;
            gNPCList = null;
            gAbilityList = null;

            gEncounterList = null;
            gTimeInCombat = null;
        }

        /// <summary>
        /// Convert the data in the memory storage to LogItems
        /// </summary>
        /// <param name="iLogStorage"></param>
        public void SetLogsToTransfer(LogStorage iLogStorage)
        {
            // Stores the storage for the worker and for VerityEntityInformation's class lookup,
            // then returns at once. Results appear in LogList, EncounterList and TimeInCombat once
            // the callback reports LogParseSucceess. The new thread is a foreground thread, so it
            // keeps the process alive until it finishes.
            gLogStorage = iLogStorage;

            gClientMakeLogListWorker = new Thread(new ParameterizedThreadStart(WorkerSetLogsToTransfer));
            gClientMakeLogListWorker.Name = "DorbeRia.NET - Publish worker thread";
            // WorkerSetLogsToTransfer ignores this argument.
            gClientMakeLogListWorker.Start(new object());
        }

        /// <summary>
        /// This will convert all the loaded data in this object to compressed packet data.
        /// </summary>
        /// <returns></returns>
        public byte[] GetCompressedAllData()
        {
            // Returns BuildAllDataString's bytes directly, with no Compress step. If building
            // throws, it returns null and the exception goes to ErrorLoggerRedirector instead of
            // the caller.
            byte[] RawData = null;
            try
            {
                RawData = BuildAllDataString();
            }
            catch (System.Exception exception)
            {
                ErrorLoggerRedirector.AddReport(exception);
                RawData = null;
            }
            return RawData;
        }

        /// <summary>
        /// This will convert all the loaded data in this object to compressed packet data.
        /// </summary>
        /// <returns></returns>
        public byte[] GetCompressedLogsOnlyData()
        {
            // Exceptions from building propagate to the caller here. The bytes pass through
            // GSUtilities.Compress before they are returned.
            byte[] RawData = BuildLogsOnlyString();
            return GSUtilities.Compress(RawData);
        }

        /// <summary>
        /// This will attempt to load data from array and add it to the class.
        /// </summary>
        /// <param name="RawBytes">This is the raw data array.</param>
        public void SetLogData(byte[] RawBytes)
        {
            // char array that holds a single human information
            string[] SplitArray;

            // convert packet data to an useable char array
            string[] RawLines = Encoding.UTF8.GetString(RawBytes).Split(LineSpliter);
            // The current section. It stays Error until the first recognised header, so any data
            // lines before that header are dropped.
            eLogLineDataType LogLineType = eLogLineDataType.Error;
            for (int Line = 0; Line < RawLines.Length; ++Line)
            {
                // Skips blank lines, including the empty line that BuildAllDataString's doubled
                // line end leaves after each log line.
                if (RawLines[Line].Length == 0)
                    continue;
                // section header
                if (RawLines[Line][0] == '[')
                {
                    // Headers must match exactly. A header with trailing spaces or a '\r' counts
                    // as unknown, and the lines after it fall under Error and are dropped.
                    switch (RawLines[Line])
                    {
                        case ("[Humans]"):
                            LogLineType = eLogLineDataType.Humans;
                            break;
                        case ("[NPCs]"):
                            LogLineType = eLogLineDataType.NPC;
                            break;
                        case ("[Abilitys]"):
                            LogLineType = eLogLineDataType.Abilitys;
                            break;
                        case ("[Logs:]"):
                            LogLineType = eLogLineDataType.Logs;
                            break;
                        case ("[Encounters:]"):
                            LogLineType = eLogLineDataType.Encounter;
                            break;
                        case ("[TimeInCombat:]"):
                            LogLineType = eLogLineDataType.TimeInCombat;
                            break;
                        default:
                            LogLineType = eLogLineDataType.Error;
                            break;
                    }
                    continue;
                }
                switch (LogLineType)
                {
                    // Line format is Name,Class[,UniqeID]. Class is parsed as a short, so a value
                    // outside -32768..32767 throws OverflowException. RemoteIndex stays 0.
                    case eLogLineDataType.Humans:
                        stEntityHumanAndRemoteIndex newHuman = new stEntityHumanAndRemoteIndex();
                        SplitArray = RawLines[Line].Split(',');
                        newHuman.Name = SplitArray[0];
                        newHuman.NameHash = newHuman.Name.GetHashCode();
                        newHuman.Class = (GuildStats_Shared_All.eHumanClasses)short.Parse(SplitArray[1]);
                        if (SplitArray.Length > 2)
                            newHuman.UniqeID = SplitArray[2];
                        gHumansList.Add(newHuman);
                        break;
                    case eLogLineDataType.NPC:
                        stEntityAndRemoteIndex newNPC = new stEntityAndRemoteIndex();
                        SplitArray = RawLines[Line].Split(',');
                        newNPC.Name = SplitArray[0];
                        newNPC.NameHash = newNPC.Name.GetHashCode();
                        // Line format is Name,Type[,UniqeID[,Owner]]. The int is narrowed to byte
                        // without a check, so 257 is read as type 1.
                        newNPC.EntType = (GuildStats_Shared_All.eEntityType)(byte)int.Parse(SplitArray[1]);
                        if (SplitArray.Length > 2)
                            newNPC.UniqeID = SplitArray[2];
                        if (SplitArray.Length > 3)
                            newNPC.OwnerName = SplitArray[3];
                        gNPCList.Add(newNPC);
                        break;
                    case eLogLineDataType.Abilitys:
                        stAbilityAndRemoteIndex NewAbility = new stAbilityAndRemoteIndex();
                        // The whole line becomes the name, commas included, and RemoteIndex stays
                        // 0.
                        NewAbility.Name = RawLines[Line];
                        NewAbility.NameHash = NewAbility.Name.GetHashCode();
                        gAbilityList.Add(NewAbility);
                        break;
                    case eLogLineDataType.Logs:
                        // Eleven comma fields in the order BuildAllDataString writes them:
                        // attacker index and type, victim index and type, ability index, action
                        // type, action value, damage type, encounter ID, file-time ticks and extra
                        // info. The indices are positions in the lists loaded from the same text.
                        stSqlLogItem NewLog = new stSqlLogItem();
                        SplitArray = RawLines[Line].Split(',');
                        NewLog.Attacker.EntIndex = int.Parse(SplitArray[0]);
                        NewLog.Attacker.EntType = (GuildStats_Shared_All.eSqlEntityType)(int.Parse(SplitArray[1]));

                        NewLog.Victim.EntIndex = int.Parse(SplitArray[2]);
                        NewLog.Victim.EntType = (GuildStats_Shared_All.eSqlEntityType)(int.Parse(SplitArray[3]));

                        NewLog.AbilityIndex = int.Parse(SplitArray[4]);
                        // The value is narrowed to byte before the enum cast, so only 0..255 keeps
                        // its value; 260 would arrive as 4.
                        NewLog.ActionType = (GuildStats_Shared_All.eActionType)(byte)int.Parse(SplitArray[5]);
                        NewLog.ActionValue = int.Parse(SplitArray[6]);

                        // The uint cast restores the bit pattern that the writer stored as a
                        // signed int. For example, -2147483648 becomes 2147483648.
                        NewLog.DamageType = (GuildStats_Shared_All.eDamageType)(uint)int.Parse(SplitArray[7]);
                        NewLog.EncounterID = int.Parse(SplitArray[8]);
                        // FromFileTime returns local time, reversing the UTC conversion that
                        // ToFileTime applied when the line was written.
                        NewLog.LogTime = DateTime.FromFileTime(long.Parse(SplitArray[9]));
                        NewLog.ExtraInfo = (GuildStats_Shared_All.eExtraInfo)int.Parse(SplitArray[10]);
                        LogList.Add(NewLog);
                        break;
                    case eLogLineDataType.Encounter:
                        // Reads only Name and Type. EncounterSqlIndex, EncounterLocalIndex and
                        // LogCount stay 0, and Bosses and BossesKilled stay null.
                        stExtendedEncounter NewEncounter = new stExtendedEncounter();
                        SplitArray = RawLines[Line].Split(',');

                        NewEncounter.Name = SplitArray[0];
                        NewEncounter.Type = (GuildStats_Shared_All.eEncounterType)int.Parse(SplitArray[1]);
                        gEncounterList.Add(NewEncounter);
                        break;
                    case eLogLineDataType.TimeInCombat:
                        // Each line is one stTimeInCombat.ToString result.
                        gTimeInCombat.Add(stTimeInCombat.FromString(RawLines[Line]));
                        break;
                }
            }
            // Runs after all sections are read, so an owner found in a pet's name replaces any
            // owner from the fourth field. For "Beast (Ranger)", '(' is at index 6, so the start
            // moves to 7. The ')' is at 13, and Substring(7, 6) gives "Ranger".
            for (int iLoop = 0; iLoop < gNPCList.Count; iLoop++)
            {
                if (gNPCList[iLoop].EntType == GuildStats_Shared_All.eEntityType.Pet)
                {
                    string petName = gNPCList[iLoop].Name;
                    int indexOf = petName.IndexOf('(');
                    if (indexOf != -1)
                    {
                        indexOf++;
                        int indexOfEnd = petName.IndexOf(')', indexOf);
                        if (indexOfEnd != -1)
                        {
                            // The list holds structs, so the entry is copied, changed and written
                            // back; assigning gNPCList[iLoop].OwnerName directly would not
                            // compile.
                            stEntityAndRemoteIndex tempStruct = gNPCList[iLoop];
                            string owner = petName.Substring(indexOf, indexOfEnd - indexOf).Trim();
                            tempStruct.OwnerName = owner;
                            gNPCList[iLoop] = tempStruct;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// This will get all the humans in this event and make it to an string
        /// </summary>
        /// <returns></returns>
        public string GetPlayersInEvent()
        {
            // Joins the names in list order with commas and removes the trailing comma. An empty
            // list gives an empty string.
            StringBuilder ReturnValue = new StringBuilder(512);
            for (int iLoop = 0; iLoop < gHumansList.Count; ++iLoop)
                ReturnValue.Append(gHumansList[iLoop].Name + ",");
            if (ReturnValue.Length > 0) ReturnValue.Remove(ReturnValue.Length - 1, 1);
            return ReturnValue.ToString();
        }

        /// <summary>
        /// This will get all the bosses in this event, bosses are NPCBoss and NPCBoss.
        /// </summary>
        /// <returns></returns>
        public string GetBossesInEvent()
        {
            StringBuilder ReturnValue = new StringBuilder(512);
            for (int iLoop = 0; iLoop < gNPCList.Count; ++iLoop)
            {
                // IsBossEntity is an extension method on eEntityType; only entries it accepts are
                // joined.
                if (gNPCList[iLoop].EntType.IsBossEntity())
                    ReturnValue.Append(gNPCList[iLoop].Name + ",");
            }
            if (ReturnValue.Length > 0) ReturnValue.Remove(ReturnValue.Length - 1, 1);
            return ReturnValue.ToString();
        }

        /// <summary>
        /// This will generate a list of structures that links players with bosses with the CURRENT data in memory.
        /// Call this once
        /// EncounterID should be -1
        /// </summary>
        public List<stPlayerInEvent> GetPlayerInEvents()
        {
            // Expects LogList to hold local indices and to be grouped by EncounterID, as the
            // worker or SetLogData leave it. If one encounter's lines were split into separate
            // runs, each run would be flushed on its own and its rows repeated.
            List<stPlayerInEvent> ReturnList = new List<stPlayerInEvent>();
            List<stSqlEntityInfo> CurrentHumansInEvent = new List<stSqlEntityInfo>();
            List<stSqlEntityInfo> CurrentBossesInEvent = new List<stSqlEntityInfo>();
            List<stSqlEntityInfo> CurrentKilledBossesInEvent = new List<stSqlEntityInfo>();
            // Starts at -1, so a first log line with any other EncounterID triggers a flush of the
            // still-empty sets, which emits nothing.
            int CurrentEventIndex = -1;
            // add all humans
            for (int iLoop = 0; iLoop < gHumansList.Count; ++iLoop)
            {
                // One row per human comes first, with EncounterID -1, BossID -1 and WasKilled
                // false, regardless of which encounters the human appears in.
                stPlayerInEvent NewValue = new stPlayerInEvent();
                NewValue.EncounterID = CurrentEventIndex;
                NewValue.PlayerID = gHumansList[iLoop].RemoteIndex;
                NewValue.BossID = -1;
                NewValue.WasKilled = false;
                ReturnList.Add(NewValue);
            }
            for (int iLoop = 0; iLoop <= LogList.Count; ++iLoop)
            {
                // On the extra pass past the last item a default item stands in. It is never
                // counted, because the flush breaks out before the counting block.
                stSqlLogItem LogItem = (iLoop < LogList.Count) ? LogList[iLoop] : default(stSqlLogItem);
                // On an encounter change, and after the last log, the gathered set is flushed; the
                // line that starts a new encounter is then counted.
                if ((iLoop == LogList.Count) || (LogItem.EncounterID != CurrentEventIndex))
                {
                    // spew info
                    for (int iDead = 0; iDead < CurrentKilledBossesInEvent.Count; ++iDead)
                    {
                        for (int iPlayer = 0; iPlayer < CurrentHumansInEvent.Count; ++iPlayer)
                        {
                            // Rows are a cross product per encounter. With humans A and B, boss X
                            // that died and boss Y that did not, encounter 2 yields (2,A,X,true)
                            // and (2,B,X,true), then (2,A,Y,false) and (2,B,Y,false).
                            stPlayerInEvent NewValue = new stPlayerInEvent();
                            NewValue.EncounterID = CurrentEventIndex;
                            // The gathered entries hold local indices. They are turned into remote
                            // indices through gHumansList here, and through gNPCList for bosses.
                            NewValue.PlayerID = gHumansList[CurrentHumansInEvent[iPlayer].EntIndex].RemoteIndex;
                            NewValue.BossID = gNPCList[CurrentKilledBossesInEvent[iDead].EntIndex].RemoteIndex;
                            NewValue.WasKilled = true;
                            ReturnList.Add(NewValue);
                        }
                    }
                    for (int iBoss = 0; iBoss < CurrentBossesInEvent.Count; ++iBoss)
                    {
                        // A boss seen alive that later dies is in both lists; this check stops it
                        // from also getting a not-killed row.
                        if (!CurrentKilledBossesInEvent.Contains(CurrentBossesInEvent[iBoss]))
                        {
                            for (int iPlayer = 0; iPlayer < CurrentHumansInEvent.Count; ++iPlayer)
                            {
                                stPlayerInEvent NewValue = new stPlayerInEvent();
                                NewValue.EncounterID = CurrentEventIndex;
                                NewValue.PlayerID = gHumansList[CurrentHumansInEvent[iPlayer].EntIndex].RemoteIndex;
                                NewValue.BossID = gNPCList[CurrentBossesInEvent[iBoss].EntIndex].RemoteIndex;
                                NewValue.WasKilled = false;
                                ReturnList.Add(NewValue);
                            }
                        }
                    }
                    // State is reset before the end check. On the extra pass, CurrentEventIndex
                    // takes the default item's EncounterID just before the loop ends, and nothing
                    // reads it after that.
                    CurrentEventIndex = LogItem.EncounterID;
                    CurrentHumansInEvent.Clear();
                    CurrentBossesInEvent.Clear();
                    CurrentKilledBossesInEvent.Clear();
                    // Leaves once the final encounter has been flushed, skipping the counting
                    // block for the default item.
                    if (iLoop == LogList.Count)
                        break;
                }
                {
                    // A human counts as present whether it is the attacker or the victim.
                    if (LogItem.Attacker.EntType == eSqlEntityType.Human)
                    {
                        if (!CurrentHumansInEvent.Contains(LogItem.Attacker))
                            CurrentHumansInEvent.Add(LogItem.Attacker);
                    }
                    if (LogItem.Victim.EntType == eSqlEntityType.Human)
                    {
                        if (!CurrentHumansInEvent.Contains(LogItem.Victim))
                            CurrentHumansInEvent.Add(LogItem.Victim);
                    }
                    // Boss status comes from the NPCList entry, since the sql type only says NPC.
                    // A Died line moves the boss to the killed set. Because of the else-if, a
                    // second Died line for an already-killed boss adds it to the seen set instead,
                    // where the check above ignores it.
                    if ((LogItem.Victim.EntType == eSqlEntityType.NPC) && (gNPCList[LogItem.Victim.EntIndex].EntType.IsBossEntity()))
                    {
                        if ((LogItem.ActionType == eActionType.Died) && ((!CurrentKilledBossesInEvent.Contains(LogItem.Victim))))
                            CurrentKilledBossesInEvent.Add(LogItem.Victim);
                        else if ((!CurrentBossesInEvent.Contains(LogItem.Victim)))
                            CurrentBossesInEvent.Add(LogItem.Victim);
                    }
                    // The same rule applies to the attacker side, so a Died line whose attacker is
                    // a boss also marks that boss as killed.
                    if ((LogItem.Attacker.EntType == eSqlEntityType.NPC) && (gNPCList[LogItem.Attacker.EntIndex].EntType.IsBossEntity()))
                    {
                        if ((LogItem.ActionType == eActionType.Died) && ((!CurrentKilledBossesInEvent.Contains(LogItem.Attacker))))
                            CurrentKilledBossesInEvent.Add(LogItem.Attacker);
                        else if ((!CurrentBossesInEvent.Contains(LogItem.Attacker)))
                            CurrentBossesInEvent.Add(LogItem.Attacker);
                    }
                }
            }
            return ReturnList;
        }

        /// <summary>
        /// This will make a list of bosses in the event.
        /// </summary>
        /// <returns>The end event may not be included so this may need to be called again.</returns>
        public void BuildEncounterBossInfo()
        {
            // Works on local NPCList positions. LogList must not be empty, because LogList[0] is
            // read before the loop. It must also be grouped by EncounterID, with the groups in the
            // same order as EncounterList, because each change of ID simply moves to the next
            // slot.
            List<int> CurrentBossesKilledInEncounter = new List<int>();
            List<int> CurrentBossesInEncounter = new List<int>();
            int CurrentEncounterIndex = LogList[0].EncounterID;
            // Position in gEncounterList that is being filled. It advances by one on each ID
            // change rather than being looked up from the ID.
            int CurrentBossEncounterListIndex = 0;  // super bad but has to be
            for (int iLoop = 0; iLoop <= LogList.Count; ++iLoop)
            {
                // Past the last item a default item stands in; the break below stops it from ever
                // being counted.
                stSqlLogItem LogItem = (iLoop < LogList.Count) ? LogList[iLoop] : default(stSqlLogItem);
                // After the last log has been counted, one more pass flushes the final encounter.
                if ((iLoop == LogList.Count) || (LogItem.EncounterID != CurrentEncounterIndex))
                {
                    // temp is a struct copy, written back after its lists are set. Both lists are
                    // replaced rather than appended to, so calling this method again rebuilds
                    // them.
                    stExtendedEncounter temp = gEncounterList[CurrentBossEncounterListIndex];

                    temp.BossesKilled = new List<stEntityInfo>();
                    temp.Bosses = new List<stEntityInfo>();
                    foreach (int CurrentBossIndex in CurrentBossesKilledInEncounter)
                    {
                        int remoteId = gNPCList[CurrentBossIndex].RemoteIndex;
                        // Every boss is stored with its remote index and with type NPCBoss,
                        // whatever its NPCList type. The IndexOf test below compares both parts.
                        stEntityInfo tempEnt = new stEntityInfo(remoteId, GuildStats_Shared_All.eEntityType.NPCBoss);
                        temp.BossesKilled.Add(tempEnt);
                    }
                    foreach (int CurrentBossIndex in CurrentBossesInEncounter)
                    {
                        int remoteId = gNPCList[CurrentBossIndex].RemoteIndex;
                        stEntityInfo tempEnt = new stEntityInfo(remoteId, GuildStats_Shared_All.eEntityType.NPCBoss);
                        // A boss that died is left out of Bosses, even if it also dealt damage or
                        // healed.
                        if (temp.BossesKilled.IndexOf(tempEnt) == -1)
                        {
                            temp.Bosses.Add(tempEnt);
                        }
                    }
                    gEncounterList[CurrentBossEncounterListIndex] = temp;

                    // The sets are cleared and the slot index is advanced even on the final pass.
                    // The last slot has already been written at this point, so the extra increment
                    // is never used.
                    CurrentBossesInEncounter.Clear();
                    CurrentBossesKilledInEncounter.Clear();
                    CurrentEncounterIndex = LogItem.EncounterID;
                    CurrentBossEncounterListIndex++;
                    // Leaves once the final encounter has been written.
                    if (iLoop == LogList.Count)
                        break;
                }
                {
                    GuildStats_Shared_All.eEntityType Attacker;
                    if (LogItem.Attacker.EntType == eSqlEntityType.NPC) Attacker = gNPCList[LogItem.Attacker.EntIndex].EntType;
                    else Attacker = eEntityType.None;

                    GuildStats_Shared_All.eEntityType Victim;
                    if (LogItem.Victim.EntType == eSqlEntityType.NPC) Victim = gNPCList[LogItem.Victim.EntIndex].EntType;
                    else Victim = eEntityType.None;

                    // Only lines with a boss on either side matter here. A side that is not an NPC
                    // is given the type None.
                    if (Attacker.IsBossEntity() || Victim.IsBossEntity())
                    {
                        switch (LogItem.ActionType)
                        {
                            // Damage and Heal record only an attacking boss as present. A boss
                            // that players damage is recorded only if it deals damage, heals or
                            // dies.
                            case eActionType.Damage:
                                if (Attacker.IsBossEntity())
                                {
                                    if (CurrentBossesInEncounter.IndexOf(LogItem.Attacker.EntIndex) == -1)
                                        CurrentBossesInEncounter.Add(LogItem.Attacker.EntIndex);
                                }
                                break;
                            case eActionType.Heal:
                                if (Attacker.IsBossEntity() && CurrentBossesInEncounter.IndexOf(LogItem.Attacker.EntIndex) == -1)
                                    CurrentBossesInEncounter.Add(LogItem.Attacker.EntIndex);
                                break;
                            // Died records the victim boss as killed.
                            case eActionType.Died:
                                if (Victim.IsBossEntity())
                                {
                                    if (CurrentBossesKilledInEncounter.IndexOf(LogItem.Victim.EntIndex) == -1)
                                        CurrentBossesKilledInEncounter.Add(LogItem.Victim.EntIndex);
                                }
                                break;
                        }
                    }
                }
            }
        }
        #region Parsing
        /// <summary>
        /// This will make a list of encounters that need to be published.
        /// Only encounters that are marked as bosses or BossesKilled.
        /// If you want trash (garbge, trish, non single target fights) mark TrashEncounters = true.
        /// </summary>
        private void BuildEncounterList()
        {
            // Sql indices are handed out consecutively, so each entry's EncounterSqlIndex equals
            // its position in gEncounterList. With TrashEncounters set and local encounters Trash,
            // Boss, Trash, BossKilled, the list becomes: the trash entry (sql 0), the Boss (sql 1,
            // local 1), and the BossKilled (sql 2, local 3).
            int CurrentSqlIndex = 0;
            if (TrashEncounters)
            {
                // The single trash entry keeps EncounterLocalIndex 0, because the worker fetches
                // its logs by type instead.
                stExtendedEncounter TrashEncounterTop = new stExtendedEncounter();
                TrashEncounterTop.Name = "Trash encounters";
                TrashEncounterTop.Type = eEncounterType.Trash;
                gEncounterList.Add(TrashEncounterTop);
                CurrentSqlIndex = 1;
            }
            for (int iLoop = 0; iLoop < EntityLists.gEncounterList.Count; iLoop++)
            {
                eEncounterType EncType = EntityLists.gEncounterList.GetItem(iLoop).Type;
                // Any local encounter type other than Boss and BossKilled is skipped here.
                switch (EncType)
                {
                    case eEncounterType.Boss:
                    case eEncounterType.BossKilled:
                        stExtendedEncounter NewEncounter = new stExtendedEncounter();
                        NewEncounter.Name = EntityLists.gEncounterList.GetItem(iLoop).Name;
                        NewEncounter.Type = EncType;
                        NewEncounter.EncounterSqlIndex = CurrentSqlIndex;
                        NewEncounter.EncounterLocalIndex = iLoop;
                        gEncounterList.Add(NewEncounter);
                        CurrentSqlIndex++;
                        break;
                }
            }
        }
        /// <summary>
        /// Runs on the thread started by SetLogsToTransfer. For each encounter it copies the logs
        /// into LogList, collects every entity seen so far along with pet owners, and merges their
        /// time in combat. It then sorts LogList, sorts and rebuilds the time table, and reports
        /// success. Any exception is logged and reported as LogParseFailed.
        /// </summary>
        private void WorkerSetLogsToTransfer(object oUnuserd)
        {
            try
            {
                // if there are no encounters to transfer exit
                if (EntityLists.gEncounterList.Count == 0)
                {
                    // Checked before BuildEncounterList, so an empty local list ends the run
                    // without touching any list.
                    gLogParseStatus(eLogParseUpdate.LogParseFailed, "No encounters in memory, logs cannot be published");
                    return;
                }

                // Declared outside the encounter loop and never cleared. The time pass for
                // encounter N therefore covers entities from encounters 0 through N, not just N.
                List<stEntityInfo> AllActiveEntitys = new List<stEntityInfo>();
                // Appends to gEncounterList without clearing it. Running once per instance keeps
                // every entry's position equal to its sql index.
                BuildEncounterList();
                for (int iEncounter = 0; iEncounter < gEncounterList.Count; iEncounter++)
                {
                    gLogParseStatus(eLogParseUpdate.WorkProgress, (object)iEncounter);
                    stExtendedEncounter TempEncounter = gEncounterList[iEncounter];
                    List<stLogItem> LogStorage;
                    // The trash entry's logs are fetched by encounter type; every other entry uses
                    // its local index.
                    if (gEncounterList[iEncounter].Type == eEncounterType.Trash)
                        LogStorage = gLogStorage.GetList(eEncounterType.Trash);
                    else
                        LogStorage = gLogStorage.GetList(gEncounterList[iEncounter].EncounterLocalIndex);
                    gLogParseStatus(eLogParseUpdate.WorkProgress, (object)iEncounter);
                    for (int iLog = 0; iLog < LogStorage.Count; ++iLog)
                    {
                        stLogItem LocalLogItem = LogStorage[iLog];
                        // Passed by ref, but AddLogItem only reads it. The remote entity info left
                        // in LocalLogItem is what the active-entity list collects below.
                        AddLogItem(ref LocalLogItem, TempEncounter.EncounterSqlIndex);
                        // fill this for time in combat
                        if (LocalLogItem.Attacker.EntType != eEntityType.None)
                        {
                            // Remote stEntityInfo values are collected, the same form used by the
                            // stLogItem entries handed to GetTimeInCombat.
                            if (AllActiveEntitys.IndexOf(LocalLogItem.Attacker) == -1) // add entry
                            {
                                AllActiveEntitys.Add(LocalLogItem.Attacker);
                                // A pet's owner is added too, unless the lookup returns Unkown or
                                // None or the owner is already listed.
                                if (LocalLogItem.Attacker.EntType == eEntityType.Pet)
                                {
                                    stEntityInfo OwnerTempOwner = EntityLists.gNPCList.GetOwnerEntity(LocalLogItem.Attacker);
                                    if (OwnerTempOwner.EntType != eEntityType.Unkown
                                        && OwnerTempOwner.EntType != eEntityType.None
                                        && AllActiveEntitys.IndexOf(OwnerTempOwner) == -1) // add entry
                                        AllActiveEntitys.Add(OwnerTempOwner);

                                }
                            }
                        }
                        if (LocalLogItem.Victim.EntType != eEntityType.None)
                        {
                            if (AllActiveEntitys.IndexOf(LocalLogItem.Victim) == -1) // add entry
                            {
                                AllActiveEntitys.Add(LocalLogItem.Victim);
                                if (LocalLogItem.Victim.EntType == eEntityType.Pet)
                                {
                                    stEntityInfo OwnerTempOwner = EntityLists.gNPCList.GetOwnerEntity(LocalLogItem.Victim);
                                    if (OwnerTempOwner.EntType != eEntityType.Unkown
                                        && OwnerTempOwner.EntType != eEntityType.None
                                        && AllActiveEntitys.IndexOf(OwnerTempOwner) == -1) // add entry
                                        AllActiveEntitys.Add(OwnerTempOwner);

                                }
                            }
                        }
                    }
                    // TempEncounter is a copy, so this count only reaches the list when it is
                    // written back below.
                    TempEncounter.LogCount = LogStorage.Count;
                    gLogParseStatus(eLogParseUpdate.WorkProgress, (object)iEncounter);
                    // GetTimeInCombat returns true on every path, so the write-back below always
                    // runs.
                    if (!GetTimeInCombat(ref AllActiveEntitys, TempEncounter.EncounterSqlIndex, ref LogStorage))
                        return;

                    // The write-back is needed because TempEncounter is a struct copy.
                    gEncounterList[iEncounter] = TempEncounter;
                }
                gLogParseStatus(eLogParseUpdate.WorkProgress, 0);
                // OrderBy is stable, so logs within one encounter keep their time order.
                LogList = LogList.OrderBy(x => x.EncounterID).ToList();
                gLogParseStatus(eLogParseUpdate.WorkProgress, 0);
                // Sorts by SqlEncounterIndex. List.Sort is not stable, so entries of the same
                // encounter may change order.
                gTimeInCombat.Sort(SortByEncounterIndex);
                gLogParseStatus(eLogParseUpdate.WorkProgress, 0);
                // Clears what GetTimeInCombat merged above and rebuilds the table from the sorted
                // LogList.
                BuildTimeInCombatAll();
                gLogParseStatus(eLogParseUpdate.WorkProgress, 0);
                gLogParseStatus(eLogParseUpdate.LogParseSucceess, null);
            }
            catch (Exception ex)
            {
                // A callback that throws inside the try block also ends up here.
                ErrorLoggerRedirector.AddReport(ex);
                gLogParseStatus(eLogParseUpdate.LogParseFailed, null);
            }
        }

        /// <summary>
        /// Recomputes every entity's time for each encounter position, plus -1, using
        /// ParserUtils.GetTimeInCombat over LogList, and keeps only non-zero results. With n
        /// encounters, h humans and p NPCs that is (n+1)*(h+p) calls. The result comes out grouped
        /// by encounter with -1 first, and humans before NPCs within each group.
        /// </summary>
        void BuildTimeInCombatAll()
        {
            gTimeInCombat.Clear();
            // Starts at -1, one pass before the first encounter position; the value is passed to
            // ParserUtils unchanged.
            for (int iEncView = -1; iEncView < gEncounterList.Count; ++iEncView)
            {
                for (int iLoop = 0; iLoop < gHumansList.Count; iLoop++)
                {
                    GuildStats_Shared_All.stSqlEntityInfo entInf = new stSqlEntityInfo(iLoop, GuildStats_Shared_All.eSqlEntityType.Human);

                    stTimeInCombat NewVal = new stTimeInCombat();
                    NewVal.SqlEncounterIndex = iEncView;
                    TimeSpan tempSpan = GameLogParser.Parser.ParserUtils.GetTimeInCombat(entInf, LogList, iEncView);
                    NewVal.TimeInCombat = (int)tempSpan.TotalSeconds;
                    // Entries are identified by local index here, with type Human for humans and
                    // the NPCList type for NPCs.
                    GuildStats_Shared_All.stEntityInfo InfHuman = new stEntityInfo(iLoop, GuildStats_Shared_All.eEntityType.Human);
                    NewVal.EntInfo = InfHuman;
                    if (NewVal.TimeInCombat != 0)
                        gTimeInCombat.Add(NewVal);
                }
                for (int iLoop = 0; iLoop < gNPCList.Count; iLoop++)
                {
                    GuildStats_Shared_All.stSqlEntityInfo entInf = new stSqlEntityInfo(iLoop, GuildStats_Shared_All.eSqlEntityType.NPC);

                    stTimeInCombat NewVal = new stTimeInCombat();
                    NewVal.SqlEncounterIndex = iEncView;
                    NewVal.TimeInCombat = (int)GameLogParser.Parser.ParserUtils.GetTimeInCombat(entInf, LogList, iEncView).TotalSeconds;
                    GuildStats_Shared_All.stEntityInfo InfNPC = new stEntityInfo(iLoop, gNPCList[iLoop].EntType);
                    NewVal.EntInfo = InfNPC;
                    if (NewVal.TimeInCombat != 0)
                        gTimeInCombat.Add(NewVal);
                }
            }
            // error check
            for (int iLoop = 0; iLoop < gTimeInCombat.Count; ++iLoop)
            {
                // Negative seconds are flipped, so -45 is stored as 45. Zero results were already
                // left out above.
                stTimeInCombat Temp = gTimeInCombat[iLoop];
                if (Temp.TimeInCombat < 0)
                {
                    Temp.TimeInCombat = Math.Abs(Temp.TimeInCombat);
                }
                gTimeInCombat[iLoop] = Temp;
            }
        }
        /// <summary>
        /// Compares items ascending by EncounterID, in the Comparison form that List.Sort takes.
        /// The worker sorts LogList with OrderBy instead.
        /// </summary>
        static int SortByEncounterIndex(stSqlLogItem x, stSqlLogItem y)
        {
            if (x.EncounterID < y.EncounterID) return -1;
            if (x.EncounterID > y.EncounterID) return 1;
            return 0;
        }
        /// <summary>
        /// Orders time entries ascending by SqlEncounterIndex; equal indices return 0.
        /// </summary>
        static int SortByEncounterIndex(stTimeInCombat x, stTimeInCombat y)
        {
            if (x.SqlEncounterIndex < y.SqlEncounterIndex) return -1;
            if (x.SqlEncounterIndex > y.SqlEncounterIndex) return 1;
            return 0;
        }

        /// <summary>
        /// Adds each listed entity's seconds for one encounter into gTimeInCombat. An entry with
        /// the same SqlEncounterIndex and EntInfo gains the seconds; otherwise a new entry is
        /// appended. For example, 30 s and then 45 s for the same entity and encounter give one
        /// entry of 75. The LogList parameter is this encounter's local stLogItem list and hides
        /// the property of the same name.
        /// </summary>
        private bool GetTimeInCombat(ref List<stEntityInfo> ActiveInEncounter, int EncounterIndexSql, ref List<stLogItem> LogList)
        {
            foreach (stEntityInfo stEnt in ActiveInEncounter)
            {

                // The list passed in holds only this encounter's items.
                TimeSpan EstimatedTimeInCombat = GameLogParser.AoC.AoCLogUtils.GetTimeInCombat(stEnt, LogList, -1);

                int TotalSecondsInCombat = (int)EstimatedTimeInCombat.TotalSeconds;

                // Called for its side effects: class inference, CriticalError and warnings. Its
                // result is not used here, so times are recorded whether or not the check passes.
                VerityEntityInformation(stEnt);
                // Estimates of zero or less add nothing.
                if (TotalSecondsInCombat > 0)
                {
                    stTimeInCombat TempTIC = new stTimeInCombat();
                    int idIndex = -1;
                    for (int iIn = 0; iIn < gTimeInCombat.Count; ++iIn)
                    {
                        // A linear search, so each merge scans the whole table built so far.
                        if ((gTimeInCombat[iIn].SqlEncounterIndex == EncounterIndexSql) && (gTimeInCombat[iIn].EntInfo == stEnt))
                        {
                            TempTIC = gTimeInCombat[iIn];
                            idIndex = iIn;
                            break;
                        }
                    }
                    if (idIndex != -1)
                    {
                        TempTIC.TimeInCombat += TotalSecondsInCombat;
                        gTimeInCombat[idIndex] = TempTIC;
                    }
                    else
                    {
                        TempTIC.SqlEncounterIndex = EncounterIndexSql;
                        TempTIC.TimeInCombat = TotalSecondsInCombat;
                        TempTIC.EntInfo = stEnt;
                        gTimeInCombat.Add(TempTIC);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns true only when the entity's type is neither Unkown nor None and, for a human,
        /// the class is known or can be inferred. A class inferred from abilities in gLogStorage is
        /// written back to EntityLists. Otherwise CriticalError is set and a warning carrying the
        /// entity's name is raised.
        /// </summary>
        private bool VerityEntityInformation(stEntityInfo EntInfo)
        {
            // A human with an unknown class gets one more chance through ability-based inference
            // before it is reported.
            if (EntInfo.EntType == eEntityType.Human && EntityLists.gHumanList.GetHumanClass(EntInfo) == eHumanClasses.Unkown)
            {
                eHumanClasses TempClass = GetClassFromAbility.GetHumanClassFromAbility(gLogStorage, EntInfo);
                if (TempClass != eHumanClasses.Unkown)
                    EntityLists.gHumanList.SetHumanClass(EntInfo.EntIndex, TempClass);
                if (TempClass == eHumanClasses.Unkown)
                {
                    CriticalError = true;
                    string EntName = EntityLists.GetEntityName(EntInfo);

                    // CriticalError was set just above, so this is only an empty-name test: a
                    // warning is sent only for an entity that has a name.
                    if (string.IsNullOrEmpty(EntName) && CriticalError)
                        return false;

                    gLogParseStatus(eLogParseUpdate.LogParseWarningHumanUnkownClass, EntName);
                    return false;
                }
            }
            if (EntInfo.EntType == eEntityType.Unkown)
            {
                CriticalError = true;
                string EntName = EntityLists.GetEntityName(EntInfo);

                if (string.IsNullOrEmpty(EntName) && CriticalError)
                    return false;

                gLogParseStatus(eLogParseUpdate.LogParseWarningEntityUnkown, EntName);
                return false;
            }
            if (EntInfo.EntType == eEntityType.None)
            {
                CriticalError = true;
                string EntName = EntityLists.GetEntityName(EntInfo);

                if (string.IsNullOrEmpty(EntName) && CriticalError)
                    return false;

                gLogParseStatus(eLogParseUpdate.LogParseWarningEntityUnkown, EntName);
                return false;
            }
            return true;
        }
        /// <summary>
        /// This function converts local log entries to shared log entires that can be transfered.
        /// </summary>
        /// <param name="LocalLogItem">This is the local log item to convert.</param>
        /// <param name="SqlEncounterIndex">This is the encounter index that it belongs to.</param>
        private void AddLogItem(ref GuildStats_Shared_All.stLogItem LocalLogItem, int SqlEncounterIndex)
        {
            // Turns remote entity and ability indices into positions in HumansList, NPCList and
            // AbilityList, adding entries the first time each is seen. The EncounterID becomes the
            // encounter's sql index. For example, the first log naming remote human 57 appends it
            // at position 0, and later logs naming 57 reuse position 0.
            GuildStats_Shared_All.stSqlLogItem NewSQLLogItem = new stSqlLogItem();

            NewSQLLogItem.Attacker.EntIndex = GetLocalIndexOfEntity(LocalLogItem.Attacker);
            // GSConverter.ConvertToSqlType converts the type; together with the list position it
            // forms the stSqlEntityInfo.
            NewSQLLogItem.Attacker.EntType = GuildStats_Shared_All.GSConverter.ConvertToSqlType(LocalLogItem.Attacker.EntType);

            NewSQLLogItem.Victim.EntIndex = GetLocalIndexOfEntity(LocalLogItem.Victim);
            NewSQLLogItem.Victim.EntType = GuildStats_Shared_All.GSConverter.ConvertToSqlType(LocalLogItem.Victim.EntType);

            NewSQLLogItem.AbilityIndex = GetLocalIndexOfAbility(LocalLogItem.AbilityNameIndex);

            // action type
            NewSQLLogItem.ActionType = LocalLogItem.ActionType;

            // raw damage
            NewSQLLogItem.ActionValue = LocalLogItem.ActionValue;

            // damage type*
            NewSQLLogItem.DamageType = LocalLogItem.DamageType;

            // encounterindex
            NewSQLLogItem.EncounterID = SqlEncounterIndex;

            // timelog 
            NewSQLLogItem.LogTime = LocalLogItem.LogTime;

            // extra info
            NewSQLLogItem.ExtraInfo = LocalLogItem.ExtraInfo;

            // Items are appended in storage order; the worker sorts them by encounter later.
            LogList.Add(NewSQLLogItem);
        }


        /// <summary>
        /// Writes the UTF-8 bytes of the text with no length prefix or separator, so callers append
        /// LineSpliter themselves.
        /// </summary>
        private static void AddStringToMemStream(ref MemoryStream ms, string NewText)
        {
            byte[] Add = Encoding.UTF8.GetBytes(NewText);
            ms.Write(Add, 0, Add.Length);
        }

        /// <summary>
        /// This function goes through the list and sees if this entity is already defined, if it is it returns that id, it not it is added.
        /// </summary>
        /// <param name="EntInfo">The Entinf to get a local index of.</param>
        /// <returns></returns>
        private int GetLocalIndexOfEntity(GuildStats_Shared_All.stEntityInfo EntInfo)
        {
            // An index of -1 or type None maps to 0 without touching any list.
            if (EntInfo.EntIndex == -1 || EntInfo.EntType == eEntityType.None)
                return 0;
            switch (EntInfo.EntType)
            {
                // Humans are matched by RemoteIndex in gHumansList. A miss appends a new entry
                // built from EntityLists.gHumanList and returns its position.
                case eEntityType.Human:
                    // lookup
                    for (int iLoop = 0; iLoop < gHumansList.Count; ++iLoop)
                        if (gHumansList[iLoop].RemoteIndex == EntInfo.EntIndex)
                            return iLoop;
                    // not found dummy, do the dummy and readd ;p
                    stEntityHumanAndRemoteIndex AddHuman = new stEntityHumanAndRemoteIndex();
                    AddHuman.Name = EntityLists.gHumanList.GetName(EntInfo.EntIndex);
                    AddHuman.NameHash = AddHuman.Name.GetHashCode();
                    AddHuman.RemoteIndex = EntInfo.EntIndex;
                    AddHuman.Class = EntityLists.gHumanList.GetHumanClass(EntInfo.EntIndex);
                    AddHuman.UniqeID = EntityLists.gHumanList.GetUniqeID(EntInfo.EntIndex);
                    // An empty name throws before anything is appended. In the worker this ends
                    // the run with LogParseFailed.
                    if (String.IsNullOrEmpty(AddHuman.Name))
                        throw new Exception("Tried to add Human entity with no name");
                    gHumansList.Add(AddHuman);
                    return gHumansList.Count - 1;
                // Every type other than Human, pets and bosses included, is matched in gNPCList by
                // RemoteIndex alone.
                default:
                    for (int iLoop = 0; iLoop < gNPCList.Count; ++iLoop)
                        if (gNPCList[iLoop].RemoteIndex == EntInfo.EntIndex)
                            return iLoop;
                    // not found dummy, do the dummy and readd ;p
                    stEntityAndRemoteIndex AddNPC = new stEntityAndRemoteIndex();
                    AddNPC.Name = EntityLists.GetEntityName(EntInfo);
                    AddNPC.NameHash = AddNPC.Name.GetHashCode();
                    AddNPC.RemoteIndex = EntInfo.EntIndex;
                    AddNPC.EntType = EntInfo.EntType;
                    AddNPC.UniqeID = EntityLists.GetEntityUniqeID(EntInfo);
                    // A failed owner lookup for a pet is reported and leaves OwnerName null
                    // instead of aborting the run.
                    if (AddNPC.EntType == eEntityType.Pet)
                    {
                        try
                        {
                            stEntityInfo Owner = EntityLists.gNPCList.GetOwnerEntity(EntInfo);
                            if (Owner.EntType != eEntityType.None)
                                AddNPC.OwnerName = EntityLists.GetEntityName(Owner);
                        }
                        catch (Exception ex)
                        {
                            ErrorLoggerRedirector.AddReport(ex, AddNPC.Name + " Failed to get entity owner for pet.");
                            AddNPC.OwnerName = null;
                        }
                    }
                    if (String.IsNullOrEmpty(AddNPC.Name))
                        throw new Exception("Tried to add NPC entity with no name");

                    gNPCList.Add(AddNPC);

                    return gNPCList.Count - 1;
            }
        }
        /// <summary>
        /// This function goes through the list and sees if this ability is already defined, if it is it returns that id, it not it is added.
        /// </summary>
        /// <param name="AbilityIndex">The ability index to get a local index of.</param>
        /// <returns></returns>
        private int GetLocalIndexOfAbility(int AbilityIndex)
        {
            // -1 passes through unchanged, and ConvertSqlLogItem turns it back into -1.
            if (AbilityIndex == -1)
                return -1;

            for (int iLoop = 0; iLoop < gAbilityList.Count; ++iLoop)
            {
                if (gAbilityList[iLoop].RemoteIndex == AbilityIndex)
                {
                    return iLoop;
                }
            }
            // not found dummy, do the dummy and readd ;p
            string Name = EntityLists.gAbilityList.GetAbilityName(AbilityIndex);
            stAbilityAndRemoteIndex AddAbility = new stAbilityAndRemoteIndex();
            AddAbility.Name = Name;
            AddAbility.NameHash = Name.GetHashCode();
            AddAbility.RemoteIndex = AbilityIndex;
            // An empty name gives -1 without adding an entry, so the same remote index is looked
            // up again the next time it is used.
            if (AddAbility.Name.Length == 0)
                return -1;

            gAbilityList.Add(AddAbility);
            return gAbilityList.Count - 1;
        }
        /// <summary>
        /// Builds a full log
        /// </summary>
        /// <returns>Byte array</returns>
        private byte[] BuildLogsOnlyString()
        {
            // Writes only the Logs, Encounters and TimeInCombat sections. Each log is converted
            // back to remote indices through ConvertSqlLogItem and written with
            // stLogItem.ToString, because no entity or ability tables travel with this form.
            string LogItemToParse = "";
            // the list that holds raw data
            MemoryStream ms = new MemoryStream();
            // append the header of the logs section
            AddStringToMemStream(ref ms, "[Logs:]" + LineSpliter.ToString());
            for (int i = 0; i < LogList.Count; ++i)
            {
                LogItemToParse = ConvertSqlLogItem(LogList[i]).ToString();
                AddStringToMemStream(ref ms, LogItemToParse + LineSpliter);
            }
            AddStringToMemStream(ref ms, "[Encounters:]" + LineSpliter.ToString());
            for (int i = 0; i < gEncounterList.Count; ++i)
            {
                LogItemToParse = gEncounterList[i].Name + "," + (int)gEncounterList[i].Type;
                AddStringToMemStream(ref ms, LogItemToParse + LineSpliter);
            }
            AddStringToMemStream(ref ms, "[TimeInCombat:]" + LineSpliter.ToString());
            for (int i = 0; i < gTimeInCombat.Count; ++i)
            {
                LogItemToParse = gTimeInCombat[i].ToString();
                AddStringToMemStream(ref ms, LogItemToParse + LineSpliter);
            }
            return ms.ToArray();
        }
        /// <summary>
        /// This function accumulates all the logs in the memory and add them to a stream for transportation
        /// </summary>
        private byte[] BuildAllDataString()
        {
            // Sections are written in the order Humans, NPCs, Abilitys, Logs, Encounters,
            // TimeInCombat. Each starts with the header SetLogData recognises, on its own line,
            // followed by one entry per line.
            string LogItemToParse = "";
            // the list that holds raw data
            MemoryStream ms = new MemoryStream();

            // convert to string
            AddStringToMemStream(ref ms, "[Humans]" + LineSpliter.ToString());
            for (int i = 0; i < gHumansList.Count; ++i)
            {
                // Produces Name,Class,UniqeID, with None in place of a missing ID. Class is
                // written as a short to match short.Parse on load.
                if (String.IsNullOrEmpty(gHumansList[i].UniqeID))
                    AddStringToMemStream(ref ms, gHumansList[i].Name + "," + (short)gHumansList[i].Class + ", None" + LineSpliter);
                else
                    AddStringToMemStream(ref ms, gHumansList[i].Name + "," + (short)gHumansList[i].Class + "," + gHumansList[i].UniqeID + LineSpliter);
            }
            AddStringToMemStream(ref ms, "[NPCs]" + LineSpliter.ToString());
            for (int i = 0; i < gNPCList.Count; ++i)
            {
                // Produces Name,Type,UniqeID and, for entries with an owner, a fourth field for
                // OwnerName. An empty ID is written as None so that the owner always stays in the
                // fourth field.
                if (String.IsNullOrEmpty(gNPCList[i].OwnerName))
                {
                    if (String.IsNullOrEmpty(gNPCList[i].UniqeID))
                        AddStringToMemStream(ref ms, gNPCList[i].Name + "," + (int)gNPCList[i].EntType + ",None" + LineSpliter);
                    else
                        AddStringToMemStream(ref ms, gNPCList[i].Name + "," + (int)gNPCList[i].EntType + "," + gNPCList[i].UniqeID + LineSpliter);
                }
                else
                {
                    if (String.IsNullOrEmpty(gNPCList[i].UniqeID))
                        AddStringToMemStream(ref ms, gNPCList[i].Name + "," + (int)gNPCList[i].EntType + ",None," + gNPCList[i].OwnerName + LineSpliter);
                    else
                        AddStringToMemStream(ref ms, gNPCList[i].Name + "," + (int)gNPCList[i].EntType + "," + gNPCList[i].UniqeID + "," + gNPCList[i].OwnerName + LineSpliter);
                }
            }
            AddStringToMemStream(ref ms, "[Abilitys]" + LineSpliter.ToString());
            for (int i = 0; i < gAbilityList.Count; ++i)
            {
                // Abilities are written as bare names, so a name's line position within the
                // section is its local ability index.
                AddStringToMemStream(ref ms, gAbilityList[i].Name + LineSpliter);
            }

            AddStringToMemStream(ref ms, "[Logs:]" + LineSpliter.ToString());
            for (int i = 0; i < LogList.Count; ++i)
            {
                // Indices stay local, matching the entity and ability sections above by position.
                // DamageType goes through uint to int, so large flag values appear negative, and
                // LogTime is written as ToFileTime ticks.
                LogItemToParse = LogList[i].Attacker.EntIndex + "," + (int)LogList[i].Attacker.EntType + "," +
                    LogList[i].Victim.EntIndex + "," + (int)LogList[i].Victim.EntType + "," +
                    LogList[i].AbilityIndex + "," + (int)LogList[i].ActionType + "," + LogList[i].ActionValue + "," +
                    (int)(uint)LogList[i].DamageType + "," + LogList[i].EncounterID + "," + LogList[i].LogTime.ToFileTime().ToString() + "," +
                    (int)LogList[i].ExtraInfo + LineSpliter;
                // The item already ends with LineSpliter and another is added, which leaves an
                // empty line that SetLogData skips.
                AddStringToMemStream(ref ms, LogItemToParse + LineSpliter);
            }

            AddStringToMemStream(ref ms, "[Encounters:]" + LineSpliter.ToString());
            for (int i = 0; i < gEncounterList.Count; ++i)
            {
                // Only the name and the numeric type are written.
                LogItemToParse = gEncounterList[i].Name + "," + (int)gEncounterList[i].Type;
                AddStringToMemStream(ref ms, LogItemToParse + LineSpliter);
            }
            AddStringToMemStream(ref ms, "[TimeInCombat:]" + LineSpliter.ToString());
            for (int i = 0; i < gTimeInCombat.Count; ++i)
            {
                LogItemToParse = gTimeInCombat[i].ToString();
                AddStringToMemStream(ref ms, LogItemToParse + LineSpliter);
            }
            return ms.ToArray();
        }
        /// <summary>
        /// This function converts an sql local data log item to a global data log item.
        /// </summary>
        /// <param name="SQLLogItem">The local log item.</param>
        /// <returns>The global log item.</returns>
        private GuildStats_Shared_All.stLogItem ConvertSqlLogItem(GuildStats_Shared_All.stSqlLogItem SQLLogItem)
        {
            // Reverses AddLogItem's mapping for a single item. The ability position becomes its
            // RemoteIndex and each side becomes a remote stEntityInfo; all other fields are
            // copied.
            GuildStats_Shared_All.stLogItem NewLogItem = new stLogItem();

            if (SQLLogItem.AbilityIndex != -1)
                NewLogItem.AbilityNameIndex = gAbilityList[SQLLogItem.AbilityIndex].RemoteIndex;
            else
                NewLogItem.AbilityNameIndex = -1;

            NewLogItem.ActionType = SQLLogItem.ActionType;

            NewLogItem.ActionValue = SQLLogItem.ActionValue;

            NewLogItem.DamageType = SQLLogItem.DamageType;

            NewLogItem.EncounterID = SQLLogItem.EncounterID;

            NewLogItem.ExtraInfo = SQLLogItem.ExtraInfo;

            NewLogItem.LogTime = SQLLogItem.LogTime;

            NewLogItem.Attacker = GetRemoteEntityInfo(SQLLogItem.Attacker);

            NewLogItem.Victim = GetRemoteEntityInfo(SQLLogItem.Victim);

            return NewLogItem;
        }
        /// <summary>
        /// A Human side takes its RemoteIndex from gHumansList. An NPC side takes both its EntType
        /// and RemoteIndex from gNPCList, and anything else becomes None with index 0. For example,
        /// (2, NPC) where gNPCList[2] is a Pet with remote index 41 gives (41, Pet).
        /// </summary>
        private stEntityInfo GetRemoteEntityInfo(stSqlEntityInfo SqlEntInfo)
        {
            stEntityInfo TempEntity;

            // Every branch of the switch below overwrites this value.
            TempEntity.EntIndex = SqlEntInfo.EntIndex;
            TempEntity.EntType = ConvertToEntityType(SqlEntInfo.EntType, SqlEntInfo.EntIndex);

            switch (TempEntity.EntType)
            {
                case eEntityType.Human:
                    TempEntity.EntIndex = gHumansList[SqlEntInfo.EntIndex].RemoteIndex;
                    break;
                case eEntityType.None:
                    TempEntity.EntIndex = 0;
                    break;
                default:
                    TempEntity.EntIndex = gNPCList[SqlEntInfo.EntIndex].RemoteIndex;
                    break;
            }

            return TempEntity;
        }
        /// <summary>
        /// An NPC sql entry takes its detailed type, such as Pet or NPCBoss, from gNPCList. Any sql
        /// type other than Human or NPC maps to None.
        /// </summary>
        private eEntityType ConvertToEntityType(eSqlEntityType NPCType, int EntityID)
        {
            switch (NPCType)
            {
                case eSqlEntityType.Human:
                    return eEntityType.Human;
                case eSqlEntityType.NPC:
                    return gNPCList[EntityID].EntType;
            }
            return eEntityType.None;
        }

        #endregion
    }

}
