using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GuildStats_Shared_All;
using GuildStats_Shared_All.Logs;

using GameLogParser.AoC;

namespace GameLogParser.LogUtilities
{
    public class LogStorage
    {
        #region Delegate & event 
        public delegate void dNewLogLine(stLogItem LogLine);
        #endregion
        /// <summary>
        /// List with all logs
        /// </summary>
        List<stLogItem> gLogList;
        GenPartyListFromHeals gPartyCheckFromHeal;
        GenEntTypeFromXP gEntTypeFromXP;
        GenRealTimeInfo gGetRealTimeInfo;
        /// <summary>
        /// List with all stranger(s)
        /// </summary>
        List<stEntityInfo> gStrangerList;

        /// <summary>
        /// Hack, some loglines in AOC got no effect on party, pet owners and other stuff
        /// so they are handled here, not atm used in Rift
        /// </summary>
        BadLogStorage gBadLogStorage;
      

        /// <summary>
        /// New version of the LogParser, that have changes to include Logs from MANY AOC clients
        /// </summary>
        LogFilters gLogFilter;
        event dNewLogLine eventLogLine;
        object gListLockObj;
   
        GenEncounterListFromCombat gEncounterListFromCombat;
        stEntityInfo gCurrentPlayer;
        GenPartyList gPartyListGen;
        DateTime gLastLogTime;
        bool gMultiPlayerLogsFiles;
        public LogStorage()
        {
            gLogList = new List<stLogItem>();
            gBadLogStorage = new BadLogStorage();
            gStrangerList = new List<stEntityInfo>();
            gEntTypeFromXP = new GenEntTypeFromXP(this);
            gListLockObj = new object();
        }
        /// <summary>
        /// Prevent stranger from being added to list
        /// </summary>
        /// <param name="NPCName">Name of the NPC to block</param>
        public void AddBlockedItems(string NPCName)
        {
            // The name's hash is passed with it. The same name always maps to the same NPC entry,
            // and Contains keeps the stranger list free of repeats.
            int HashCode = NPCName.GetHashCode();
            stEntityInfo EntInfo = new stEntityInfo();
            EntInfo.EntIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, HashCode, true);
            EntInfo.EntType = eEntityType.NPC;

            if (!gStrangerList.Contains(EntInfo))
            {
                gStrangerList.Add(EntInfo);  
            }
        }
        /// <summary>
        /// Prevents stranger etc from beeing added to the list
        /// </summary>
        /// <param name="Game">Game to filter</param>
        public void SetActiveGame(eGame Game)
        {
            stEntityInfo EntInfo = new stEntityInfo();
            // The filter is rebuilt here, and this also resets its duplicate count. AddLogItem,
            // the time-checked adds, DoCleanUp and LogLinesDuplicateFiltered all use gLogFilter,
            // so this method must run before any of them.
            gLogFilter = new LogFilters(Game);
            switch (Game)
            {
                case eGame.AoC:
                    string NPCName = "Stranger";
                    int HashCode = NPCName.GetHashCode();
                    EntInfo.EntIndex = EntityLists.gNPCList.GetItemIndex(ref NPCName, HashCode, true);
                    EntInfo.EntType = eEntityType.NPC;

                    if (!gStrangerList.Contains(EntInfo))
                    {
                        gStrangerList.Add(EntInfo);
                    }
                    break;
                case eGame.Rift:
                    string TempName = "Unkown";
                    int TempHashCode = TempName.GetHashCode();
                    EntInfo.EntIndex = EntityLists.gNPCList.GetItemIndex(ref TempName, TempHashCode, true);
                    EntInfo.EntType = eEntityType.NPC;

                    if (!gStrangerList.Contains(EntInfo))
                    {
                        gStrangerList.Add(EntInfo);
                    }
                    break;
            }
            gMultiPlayerLogsFiles = false;
            gEncounterListFromCombat = new GenEncounterListFromCombat(this);
            gPartyCheckFromHeal = new GenPartyListFromHeals(this);
            // Blocked entries reach the raid list, the human list and the heal party check only
            // here. A name given to AddBlockedItems later has no effect on them until this runs
            // again.
            for (int i = 0; i < gStrangerList.Count; i++)
            {
                EntityLists.gRaidList.AddBlockedItem(gStrangerList[i]);
                EntityLists.gHumanList.AddBlockedItem(EntityLists.gNPCList.GetItem(gStrangerList[i]));
                gPartyCheckFromHeal.AddBlockedItem(gStrangerList[i]);
            }
        }
        #region Public props
        /// <summary>
        /// Gets a time for the last time a log file was recieved 
        /// Or Updated
        /// </summary>
        public DateTime LastLogDatetime
        {
            get { return gLastLogTime; }
        }
        /// <summary>
        /// Logs stored that passed filter
        /// </summary>
        public List<stLogItem> Logs
        {
            get { return gLogList; }
        }
        public int LogLinesDuplicateFiltered
        {
            get { return gLogFilter.DuplicateRemoved; }
        }
        public BadLogStorage BadLogStorage
        {
            get
            {
                return gBadLogStorage;
            }
        }
        public bool MultiPlayerLogsFiles
        {
            get
            {
                return gMultiPlayerLogsFiles;
            }
            set
            {
                gMultiPlayerLogsFiles = value;
            }
        }
        /// <summary>
        /// Current Player, Normally is only set once, but might be re-checked if playerchanges!
        /// </summary>
        public stEntityInfo CurrentPlayer
        {
            get
            {
                return gCurrentPlayer;
            }
            set
            {
                gCurrentPlayer = value;
                // A current player stored under another type is moved to a Human entry, and every
                // log line that points at the old entry is rewritten to the new one.
                if (gCurrentPlayer.EntType != eEntityType.Human)
                {
                    //Check that type is correct into human list
                    string HumanName = EntityLists.GetEntityName(gCurrentPlayer);
                    stEntityInfo Info = new stEntityInfo();
                    Info.EntIndex = EntityLists.gHumanList.GetItemIndex(ref HumanName, HumanName.GetHashCode(), true);
                    Info.EntType = eEntityType.Human;
                    ChangeEntityType(gCurrentPlayer, Info);
                    gCurrentPlayer = Info;
                }
                // The encounter generator is rebuilt, and the party and real-time generators are
                // dropped. Their getters create them again with the new player.
                ReNameEncounterListFromCombat();
                //Reset party check
                gPartyListGen =  null;
              
                gGetRealTimeInfo = null;
            }
        }
        public dNewLogLine cbOnNewLogLine
        {
            get { return eventLogLine; }
            set { eventLogLine = value; }
        }
        #endregion
        #region Public functions
        /// <summary>
        /// Adds a new log item to the list of logitems
        /// Thread Safe!
        /// </summary>
        /// <param name="LogItem">Item to add</param>
        public void AddLogItem(stLogItem LogItem)
        {
            if (!CheckLogItem(ref LogItem))
            {
                return;
            }      
            if (eventLogLine != null)
            {
                if ((LogItem.ExtraInfo & eExtraInfo.SyncedPlugins) == eExtraInfo.SyncedPlugins)
                {
                    eventLogLine(LogItem);                  
                    // Not SyncedRemote: the log sync server has not had the line yet.
                    LogItem.ExtraInfo &= ~eExtraInfo.SyncedPlugins;
                } 
            }
            //Skip duplicate logentry flag if multiplayer is set to false 
            //- video watching mode
            if (!gMultiPlayerLogsFiles)
            {
                // The |= also writes back into LogItem.ExtraInfo, so the outer assignment stores
                // the same value.
                LogItem.ExtraInfo = LogItem.ExtraInfo |= eExtraInfo.DuplicateChecked;
            }

            //since we detected a time change - do a lock just in case that it is important to have the logs continous in time order
            Monitor.Enter(gListLockObj);
            gLogList.Add(LogItem);
            if (gLastLogTime < LogItem.LogTime)
            {
                gLastLogTime = LogItem.LogTime;
            }
            Monitor.Exit(gListLockObj);         
        }

        /// <summary>
        /// This sorts a range of log items that typical comes from a file (that can be unsorted!)
        /// This will not update the gLastLogTime, since update of file might be manual (user selected a file)
        /// </summary>
        /// <param name="UnCheckedLogItems">Range of log items that are NOT checked </param>
        public void AddRangeLogItemWithTimeCheck(stLogItem[] UnCheckedLogItems)
        {
            // The lock is held for the whole dupe check, append and sort, so no other add can land
            // between the check and the sort.
            Monitor.Enter(gListLockObj);
            List<stLogItem> gTempLogList = new List<stLogItem>();
            foreach (stLogItem LogItem in UnCheckedLogItems)
            {
                // An index of -1 is passed so the item is checked against the whole stored list
                // rather than against a position in it.
                bool DuplicateOK = gLogFilter.CheckItemWithDupeFilter(LogItem, ref gLogList, -1);
                if (DuplicateOK)
                {
                    gTempLogList.Add(LogItem);
                }
            }
            if (gTempLogList.Count > 0)
            {
                for (int i = 0; i < gTempLogList.Count;i++ )
                {
                    stLogItem LogItem = gTempLogList[i];
                    if (eventLogLine != null)
                    {
                        if ((LogItem.ExtraInfo & eExtraInfo.SyncedPlugins) == eExtraInfo.SyncedPlugins)
                        {
                            eventLogLine(LogItem);
                            // Not SyncedRemote: the log sync server has not had the line yet.
                            LogItem.ExtraInfo &= ~eExtraInfo.SyncedPlugins;
                        }
                    }
                    // File ranges are always marked DuplicateChecked, whatever
                    // gMultiPlayerLogsFiles says, because they were just run through the dupe
                    // filter.
                    LogItem.ExtraInfo = LogItem.ExtraInfo |= eExtraInfo.DuplicateChecked;
                    gTempLogList[i] = LogItem;
                }          
                //Append items
                gLogList.AddRange(gTempLogList);
                //Now sort the List
                gLogList.Sort(SortLogListBasedOnTime);
           
            }
            Monitor.Exit(gListLockObj);
        }
        /// <summary>
        /// Used to add a single new log item, while checking that it have a correct time
        /// This is typical used when syncing logs with plugins, since it would be inpossible to call 
        /// the other commands since the log items often comes in to late
        /// </summary>
        /// <param name="LogItem">Item to add</param>
        public void AddLogItemWithTimeCheck(stLogItem LogItem)
        {
            if (!CheckLogItem(ref LogItem))
            {
                return;
            }
            bool DuplicateOK = gLogFilter.CheckItemWithDupeFilter(LogItem, ref gLogList, -1);
            if (!DuplicateOK)
            {
                return;
            }
            if (eventLogLine != null)
            {
                if ((LogItem.ExtraInfo & eExtraInfo.SyncedPlugins) == eExtraInfo.SyncedPlugins)
                {
                    eventLogLine(LogItem);
                    // Not SyncedRemote: the log sync server has not had the line yet.
                    LogItem.ExtraInfo &= ~eExtraInfo.SyncedPlugins;
                }
            }
            //Skip duplicate logentry flag if multiplayer is set to false 
            //- video watching mode
            if (!gMultiPlayerLogsFiles)
            {
                LogItem.ExtraInfo = LogItem.ExtraInfo |= eExtraInfo.DuplicateChecked;
            }
            //since we detected a time change - do a lock just in case that it is important to have the logs continous in time order
            Monitor.Enter(gListLockObj);
            //Check if we should add it correctly in time order or if it last
            if (gLastLogTime <= LogItem.LogTime)
            {
                gLogList.Add(LogItem);         
            }
            else
            {
                int InsertIndex = 0;
                for (int i = gLogList.Count - 1; i >= 0; i--)
                {
                    int Result = SortLogListBasedOnTime(LogItem, gLogList[i]);
                    // A result of 0 or 1 means the new item is not earlier than gLogList[i], so it
                    // goes right after that entry. The scan runs from the tail because late lines
                    // usually belong near the end.
                    if (Result == 0 || Result == 1)
                    {
                        InsertIndex = i + 1;
                        break;
                    }
                }
                // If every stored line is later than the item, InsertIndex stays 0 and the item
                // goes to the front. For example, times [10,20,30] plus 5 give [5,10,20,30], and
                // plus 25 give [10,20,25,30].
                gLogList.Insert(InsertIndex, LogItem);
            }
            // gLastLogTime only ever moves forward. A late line that is inserted earlier in the
            // list leaves it unchanged.
            if (gLastLogTime < LogItem.LogTime)
            {
                gLastLogTime = LogItem.LogTime;
            }
            Monitor.Exit(gListLockObj);
        }
        public void AddLogItem(stLogItem LogItem, int LogIndex, bool SkipValidation = false)
        {
            if (!SkipValidation)
            {
                if (!CheckLogItem(ref LogItem))
                {
                    return;
                }
            }
            Monitor.Enter(gListLockObj);
            // This replaces the line at LogIndex in place. It does not check time order or
            // duplicates.
            gLogList[LogIndex] = LogItem;
            Monitor.Exit(gListLockObj);
        }
        /// <summary>
        /// Gets a full list of encounters generated from the combatlog
        /// </summary>
        public GenEncounterListFromCombat GenEncounterList
        {
            get
            {
                return gEncounterListFromCombat;
            }
        }
        /// <summary>
        /// Gets a class generated from party list
        /// </summary>
        public GenPartyList PartyListGenerator
        {
            get
            {
                if (gPartyListGen == null)
                {
                    // The raid list is cleared before a new party generator is built, so it is
                    // refilled from scratch for the current player.
                    EntityLists.gRaidList.Clear();
                    gPartyListGen = new GenPartyList(this);
                }
                return gPartyListGen;
            }
        }
        /// <summary>
        /// Generates a real time info class
        /// </summary>
        public GenRealTimeInfo RealTimeInfo
        {
            get
            {
                if (gGetRealTimeInfo == null)
                {
                    // This captures gCurrentPlayer at creation time. Setting CurrentPlayer clears
                    // it so the next read uses the new player.
                    gGetRealTimeInfo = new GenRealTimeInfo(this,gCurrentPlayer);
                }
                return gGetRealTimeInfo;
            }
        }

        public List<stEntityInfo> StrangerList
        {
            get
            {
                return gStrangerList;
            }
        }
        /// <summary>
        /// CLears everything in the log storage
        /// </summary>
        public void Clear()
        {
            Monitor.Enter(gListLockObj);          
            gLogList.Clear();
            gMultiPlayerLogsFiles = false;
            Monitor.Exit(gListLockObj);
            EntityLists.gEncounterList.Clear();
            EntityLists.gRaidList.Clear();
            gBadLogStorage.Clear();
        }
        /// <summary>
        /// Removes all logs between two encounters
        /// Thread safe
        /// </summary>
        /// <param name="EncounterName">Name of the encounter in the encounter list</param>
        public void DeleteLogsRange(string EncounterName)
        {
            int EncounterListIndex = EntityLists.gEncounterList.GetItemIndex(EncounterName);
            stEncounter Encounter = EntityLists.gEncounterList.GetItem(EncounterListIndex);
            Monitor.Enter(gListLockObj);
            // Lines are removed from the first stored index up to and including the last one.
            // For example, indexes 10 through 25 remove 16 lines.
            int StartIndex = Encounter.LogIndexes[0];
            int EndIndex = Encounter.LogIndexes[Encounter.LogIndexes.Count -1];

            gLogList.RemoveRange(StartIndex, EndIndex - StartIndex + 1);
            Monitor.Exit(gListLockObj);
            //Reset the selected encounter
            EntityLists.gEncounterList.SelectedEncounter = -1;
            //Recreate the rename and do a complete encounter generation
            ReNameEncounterListFromCombat();
            //Clear out all previous encounters
            EntityLists.gEncounterList.Clear();
             //Now redo the whole encounter generation process
            gEncounterListFromCombat.DoEncounterGeneration();
        }
        /// <summary>
        /// Clear list with strangers
        /// </summary>
        public void ClearStranger()
        {
            Monitor.Enter(gListLockObj);
            gStrangerList.Clear();
            Monitor.Exit(gListLockObj);
        }
        /// <summary>
        /// Clear only the logs, and not the other lists
        /// </summary>
        public void ClearLogLines()
        {
            Monitor.Enter(gListLockObj);
            gLogList.Clear();
            Monitor.Exit(gListLockObj);
        }
       
        /// <summary>
        /// Used to do quick checks, will be called ~ 1 time per second, not intended for heavy processing
        /// </summary>
        public void DoQuickEntityChecks()
        {
            // gPartyCheckFromHeal exists only after SetActiveGame, so nothing runs before then.
            // DoComplexEntityChecks calls it without this check.
            if (gPartyCheckFromHeal != null)
            {
                gPartyCheckFromHeal.DoHealCheck();
            }
        }
        /// <summary>
        /// Used to do a quick check to see if humanclasses can be detected
        /// </summary>
        public void DoClassDetection()
        {
            HumanClassDetectionFromAbility ClassDetection = new HumanClassDetectionFromAbility(this);
            // A class is written only when detection finds one, so known classes are never
            // overwritten.
            for (int i = 0; i < EntityLists.gHumanList.Count; i++)
            {
                eHumanClasses HumanClass = EntityLists.gHumanList.GetHumanClass(i);
                if (HumanClass == eHumanClasses.Unkown)
                {
                    stEntityInfo CurrentInfo = EntityLists.gHumanList.GetEntInfoItem(i);
                    HumanClass = ClassDetection.DetectClass(CurrentInfo);
                    if (HumanClass != eHumanClasses.Unkown)
                    {
                        //Set the new class
                        EntityLists.gHumanList.SetHumanClass(i, HumanClass);
                    }
                }
            }
        }
        /// <summary>
        /// This might use much resources, since it processes lists and log entries
        /// </summary>
        public void DoComplexEntityChecks()
        {
            //Check If party can be found from heals in logs
            gPartyCheckFromHeal.DoHealCheck();
            //Go through all Unkowns and check if we can find out what they are from their xp gains
            for (int i = EntityLists.gUnkownList.Count, j = 0; j < i; j++)
            {
                string Name = EntityLists.gUnkownList.GetName(j);
                if (Name.Length > 0)
                {
                    int HashCode = Name.GetHashCode();
                    // The entity is looked up by name again, and only entries still typed Unkown
                    // get the XP check. A type found earlier in the loop is not checked twice.
                    stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref Name, HashCode, false);
                    if (EntInfo.EntType == eEntityType.Unkown)
                    {
                        gEntTypeFromXP.DoXpCheck(EntInfo);
                    }
                } 
            }
            //Do a humanclass check from ability's that are used
            if (EntityLists.gHumanList.UnkownClassCount != 0)
            {
                for (int i = 0; i < EntityLists.gHumanList.Count; i++)
                {
                    eHumanClasses CurrentClass = EntityLists.gHumanList.GetHumanClass(i);
                    if (CurrentClass == eHumanClasses.Unkown)
                    {
                        CurrentClass = GetClassFromAbility.GetHumanClassFromAbility(this, EntityLists.gHumanList.GetEntInfoItem(i));   
                        if (CurrentClass != eHumanClasses.Unkown)
                        {
                            EntityLists.gHumanList.SetHumanClass(i, CurrentClass);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Checks if the given log entry is valid, used primary by the RIFT parser, until I can figure out what goes 
        /// wrong with their logs
        /// </summary>
        /// <param name="TempLogItem">The Logentry</param>
        /// <param name="LogLine">Logline</param>
        /// <returns>true if log line is valid</returns>
        public bool IsValidLogEntry(ref stLogItem TempLogItem, ref string LogLine)
        {
            // Lines marked RemoveLogItem always fail, and nothing is added to the bad log storage
            // for them.
            if (TempLogItem.ActionType == eActionType.RemoveLogItem)
            {
                return false;
            }
            // A victim of type None or Self fails for every action type.
            if (TempLogItem.Victim.EntType == eEntityType.None || TempLogItem.Victim.EntType == eEntityType.Self)
            {
                // Failures are recorded only when raw line text is given. An empty or null LogLine
                // rejects the line without recording it.
                if (!string.IsNullOrEmpty(LogLine))
                {
                    gBadLogStorage.AddFailedLine(LogLine + " - VictimType is " + TempLogItem.Victim.EntType.ToString());
                }
                return false;
            }
            if ((TempLogItem.Attacker.EntType == eEntityType.None && TempLogItem.ActionType != eActionType.Died) || TempLogItem.Victim.EntType == eEntityType.Self)
            {
                if (!string.IsNullOrEmpty(LogLine))
                {
                    gBadLogStorage.AddFailedLine(LogLine + " - AttackerType is " + TempLogItem.Attacker.EntType.ToString());
                }
                return false;
            }
            switch (TempLogItem.ActionType)
            {
                case eActionType.XPOrSkillPoints:
                    if (TempLogItem.Attacker.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Attacker cannot be none");
                        }
                        return false;
                    }
                    break;
                case eActionType.EncounterStart:
                case eActionType.EncounterEnd:
                    // A LogTime of DateTime.MinValue means the line carried no time, and encounter
                    // bounds need one.
                    if (TempLogItem.LogTime == DateTime.MinValue)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - No time in log file");
                        }
                        return false;
                    }
                    break;
                case eActionType.Cast:
                case eActionType.CastStart:
                    if (TempLogItem.AbilityNameIndex == -1)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - No ability spesified");
                        }
                        return false;
                    }
                    if (TempLogItem.Attacker.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Attacker cannot be none");
                        }
                        return false;
                    }
                    break;
                case eActionType.Resurrect:
                case eActionType.Died:
                    if (TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Victim cannot be none");
                        }
                        return false;
                    }
                    break;
                case eActionType.Missed:
                case eActionType.Dodged:
                case eActionType.Resist:
                case eActionType.Parried:
                case eActionType.Blocked:
                case eActionType.Absorbed:
                case eActionType.Interrupted:
                case eActionType.Immune:
                case eActionType.Evade:
                case eActionType.Deflect:
                    if (TempLogItem.Victim.EntType == eEntityType.None && TempLogItem.Attacker.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Victim and attacker cannot be none");
                        }
                        return false;
                    }
                    break;

                case eActionType.Buff:
                case eActionType.Debuff:
                case eActionType.BuffRemoved:
                case eActionType.DebuffRemoved:
                    if (TempLogItem.AbilityNameIndex == -1)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - No ability spesified");
                        }
                        return false;
                    }
                    if (TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Victim cannot be none");
                        }
                        return false;
                    }
                    break;
                case eActionType.Damage:
                case eActionType.Heal:
                case eActionType.SpellStolen:
                case eActionType.Intercepted:
                case eActionType.LostMana:
                case eActionType.LostStamina:
                case eActionType.GainedMana:
                case eActionType.GainedStamina:
                case eActionType.Dispel:
                case eActionType.Summon:
                case eActionType.Shield:
                case eActionType.DamageTransfer:
                    if (TempLogItem.AbilityNameIndex == -1)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - No ability spesified");
                        }
                        return false;
                    }
                    if (TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Victim cannot be none");
                        }
                        return false;
                    }
                    if (TempLogItem.Attacker.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Attacker cannot be none");
                        }
                        return false;
                    }
                    break;
                case eActionType.Threat:
                    if (TempLogItem.Attacker.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Attacker cannot be none");
                        }
                        return false;
                    }
                    if (TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Victim cannot be none");
                        }
                        return false;
                    }
                    break;
                case eActionType.Stunned:
                    if (TempLogItem.Attacker.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Attacker cannot be none");
                        }
                        return false;
                    }
                    if (TempLogItem.Victim.EntType == eEntityType.None)
                    {
                        if (!string.IsNullOrEmpty(LogLine))
                        {
                            gBadLogStorage.AddFailedLine(LogLine + " - Victim cannot be none");
                        }
                        return false;
                    }
                    break;
                
               // Any action type not listed above throws, so a new action type must be added to
               // this switch.
               default:
                    throw new Exception("IsValidLogEntry - Got passed unkown action type " + TempLogItem.ActionType); 
            }
            return true;
        }

        public void ChangeEntityType(stEntityInfo OldEnt, stEntityInfo NewEnt)
        {
            // Pets, blocked strangers, and names with NPC-specific symbols that would become Self,
            // Human or Unkown are never retyped.
            if (OldEnt.EntType == eEntityType.Pet)
            {
                return;
            }
            // don't allow if OldEnt is a on the list of "strangers"
            if (gStrangerList.Contains(OldEnt))
            {
                return;
            }

            string OldEntSource = EntityLists.GetEntityName(OldEnt);

            if (AoCLogUtils.NameContainsNPCSpesficSymbols(ref OldEntSource) &&
                (NewEnt.EntType == eEntityType.Self ||
                NewEnt.EntType == eEntityType.Human ||
                NewEnt.EntType == eEntityType.Unkown))
            {
                return;
            }
            // Pet owners are moved before the old entity is removed from the entity lists, so no
            // pet is left pointing at a removed owner.
            EntityLists.gNPCList.ReplaceOwnerOfPets(OldEnt, NewEnt);
            EntityLists.Remove(OldEnt);
            // Every stored line that names OldEnt as victim or attacker is rewritten under the
            // list lock, so readers never see a mix of old and new entities.
            Monitor.Enter(gListLockObj);
            bool Modified = false;
            for (int i = 0; i < gLogList.Count; i++)
            {
                stLogItem LogItem = gLogList[i];
                Modified = false;
                if (LogItem.Victim == OldEnt)
                {
                    LogItem.Victim = NewEnt;
                    Modified = true;
                }
                if (LogItem.Attacker == OldEnt)
                {
                    LogItem.Attacker = NewEnt;
                    Modified = true;
                }
                if (Modified)
                {
                    // The copy is written back only when a side changed, which leaves untouched
                    // entries alone.
                    gLogList[i] = LogItem;
                }
            }
            Monitor.Exit(gListLockObj);
        }
        /// <summary>
        /// Gets a list of logitems from a given player
        /// </summary>
        /// <param name="EntInfo">The player</param>
        /// <param name="EncounterID">Index of the encounter, -1 for all, -2 for the last one</param>
        /// <param name="IncludePets">If we should include pets</param>
        /// <returns>List with all logitems from player</returns>
        public List<stLogItem> GetList(stEntityInfo EntInfo, int EncounterID, bool IncludePets = true,
            bool IncludeOverHealAndDamage = true)
        {
            // -2 means the last encounter. With an empty encounter list it becomes -1, which
            // returns lines from all encounters.
            if (EncounterID == -2)
            {
                EncounterID = EntityLists.gEncounterList.Count - 1;
            }
            Monitor.Enter(gListLockObj);
            List<stLogItem> TempLogItems = new List<stLogItem>();
            bool CheckEncounter = false;
            // Only -1 turns off the encounter match. Any other value keeps only lines whose
            // EncounterID equals it.
            if (EncounterID == -1)
            {
                CheckEncounter = false;
            }
            else
            {
                CheckEncounter = true;
            }
            for (int i = 0; i < gLogList.Count; i++)
            {
                if (CheckEncounter)
                {
                    if (EncounterID != gLogList[i].EncounterID)
                    {
                        continue;
                    }
                }
                if (IncludeOverHealAndDamage && (((gLogList[i].ExtraInfo & eExtraInfo.OverDamage) == eExtraInfo.OverDamage) ||
                    (gLogList[i].ExtraInfo & eExtraInfo.OverHealing) == eExtraInfo.OverHealing))
                {
                    continue;
                }
                //Check if this entity is a pet owner
                if (IncludePets && ((gLogList[i].Victim.EntType == eEntityType.Pet && EntityLists.gNPCList.GetOwnerEntity(gLogList[i].Victim) == EntInfo) ||
                    (gLogList[i].Attacker.EntType == eEntityType.Pet && EntityLists.gNPCList.GetOwnerEntity(gLogList[i].Attacker) == EntInfo)))
                {
                    TempLogItems.Add(gLogList[i]);
                    continue;
                }
                else if (gLogList[i].Victim == EntInfo || gLogList[i].Attacker == EntInfo)
                {
                    TempLogItems.Add(gLogList[i]);
                }
            }
            Monitor.Exit(gListLockObj);
            return TempLogItems;
        }
        /// <summary>
        /// Gets a subset of logitems that are not part of a boss encounter
        /// </summary>
        /// <param name="EventType">EventType to filter</param>
        /// <returns>List with logitems</returns>
        public List<stLogItem> GetList(eEncounterType EventType)
        {
            List<stLogItem> TempLogItems = new List<stLogItem>();
            // The encounter list lock is held so encounter types cannot change while each line's
            // encounter is looked up.
            Monitor.Enter(EntityLists.gEncounterList.LockObject);
            for (int i = 0; i < gLogList.Count; i++)
            {
                // An EncounterID of -1 marks a line outside any encounter, and such lines are
                // always kept.
                if (gLogList[i].EncounterID != -1)
                {
                    eEncounterType Temp = EntityLists.gEncounterList.GetItem(gLogList[i].EncounterID).Type;
                    switch (Temp)
                    {
                        case eEncounterType.Boss:
                        case eEncounterType.BossKilled:
                            continue;
                    }
                }
                TempLogItems.Add(gLogList[i]);
            }
            Monitor.Exit(EntityLists.gEncounterList.LockObject);
            return TempLogItems;
        }
        /// <summary>
        /// Gets a list with a given encounter
        /// </summary>
        /// <param name="EncounterID">Index of the encounter</param>
        public List<stLogItem> GetList(int EncounterID)
        {
            Monitor.Enter(EntityLists.gEncounterList.LockObject);
            // -2 maps to the last encounter, the same as in the player overload.
            if (EncounterID == -2)
            {
                EncounterID = EntityLists.gEncounterList.Count - 1;
            }
            List<stLogItem> TempLogItems = new List<stLogItem>();
            stEncounter Encounter = EntityLists.gEncounterList.GetItem(EncounterID);
            // The encounter lock is released before the lines are read. If a stored index is out
            // of range, the error is reported and the lines gathered so far are returned.
            Monitor.Exit(EntityLists.gEncounterList.LockObject);
            try
            {
                for (int i = 0; i < Encounter.LogIndexes.Count; i++)
                {
                    int LogIndex = Encounter.LogIndexes[i];
                    stLogItem NewLog = gLogList[LogIndex];
                    TempLogItems.Add(NewLog);
                }
            }
            catch (Exception ex)
            {
                ErrorLoggerRedirector.AddReport(ex, "GetList Index" + EncounterID + Environment.NewLine + "gList" + gLogList.Count);
            }
            return TempLogItems;
        }
        /// <summary>
        /// Resets all sync filters
        /// </summary>
        public void ResetLogSyncFilters()
        {
            Monitor.Enter(gListLockObj);
            for (int i = 0; i < gLogList.Count; i++)
            {
                if (gLogList[i].ExtraInfo.HasFlag(eExtraInfo.SyncedRemote))
                {
                    //Extra information (NOTE - this is a hack!)
                    //4 is the value of an synced extra info, by removing it 
                    //an logitem would be synced again the next sync - and we need
                    //to keep track of wich logs the client already have
                    stLogItem TempItem = gLogList[i];
                    // The subtraction happens only when SyncedRemote is set, so the flag value
                    // never drops for lines that lack it.
                    TempItem.ExtraInfo = TempItem.ExtraInfo - 4;
                    gLogList[i] = TempItem;
                }
            }
            Monitor.Exit(gListLockObj);
        }
        /// <summary>
        /// Removes all none party entries from the Logs
        /// after an Hacky duplicate filter
        /// </summary>
        public int DoCleanUp(bool RemoveNonePartyMembers, bool DoDuplicateClean)
        {
            //Some logs can be a bit out of sync, so reorder them?
            int Count = 0;
            if (DoDuplicateClean)
            {
                // SortList takes the same lock itself. Sorting first lets the dupe filter compare
                // lines in time order.
                SortList();
            }
            Monitor.Enter(gListLockObj);
            if (RemoveNonePartyMembers || DoDuplicateClean)
            {
                //Create a new list
                List<stLogItem> gTempLogList = new List<stLogItem>();
                gTempLogList.Capacity = gLogList.Capacity;

                for (int i = 0; i < gLogList.Count; i++)
                {
                    // Lines already flagged DuplicateChecked skip the dupe filter. Passing i gives
                    // the filter the line's own position in the list.
                    if (DoDuplicateClean && (gLogList[i].ExtraInfo & eExtraInfo.DuplicateChecked) != eExtraInfo.DuplicateChecked)
                    {
                        bool DuplicateOK = gLogFilter.CheckItemWithDupeFilter(gLogList[i], ref gLogList,i);
                        if (!DuplicateOK)
                        {
                            continue; //skip this, since it was a duplicate entry!
                        }
                    }
                    if (RemoveNonePartyMembers)
                    {
                        //Check if this item is a "Stranger"
                        if (gStrangerList.Contains(gLogList[i].Attacker) || gStrangerList.Contains(gLogList[i].Victim))
                        {
                            continue; //Skip, since this is a stranger
                        }
                        if ((EntityLists.gRaidList.GetItemIndex(gLogList[i].Attacker) != -1) || (EntityLists.gRaidList.GetItemIndex(gLogList[i].Victim) != -1))
                        {
                            gTempLogList.Add(gLogList[i]);
                        }
                        else if ((gLogList[i].Victim.EntType == eEntityType.Pet && AoCLogUtils.IsPetInRaid(gLogList[i].Victim))
                            || (gLogList[i].Attacker.EntType == eEntityType.Pet && AoCLogUtils.IsPetInRaid(gLogList[i].Attacker)))
                        {
                            gTempLogList.Add(gLogList[i]);
                        }
                        else
                        if (gLogList[i].ActionType == eActionType.Died)
                        {
                            //Even if these NPC's are not in EntityLists.gRaidList, we want them in combatlog
                            if (AoCLogUtils.IsEntityNPC(gLogList[i].Victim.EntType, true))
                            {
                                gTempLogList.Add(gLogList[i]);
                            }
                        }
                    else
                        switch (gLogList[i].ActionType)
                        {
                            case eActionType.EncounterStart:
                            case eActionType.EncounterEnd:
                                gTempLogList.Add(gLogList[i]);
                                break;
                        }
                    }
                    else
                    {
                        gTempLogList.Add(gLogList[i]);
                        // Count grows only when RemoveNonePartyMembers is false. So the return
                        // value is the number of lines kept by a duplicate-only clean, and 0
                        // otherwise.
                        Count++;
                    }
                }
                gLogList.Clear();
                gLogList.TrimExcess();
                gLogList.Capacity = 0;
                System.GC.Collect(); //This is important, since Gc isn't collecting enough to actually clear out the list
                System.GC.WaitForPendingFinalizers();
                // gLogList now points to a new list. A list reference taken earlier through Logs
                // is the old list, which is now empty.
                gLogList = gTempLogList;
                gLogList.TrimExcess(); //we don't need to take up more space than we must
            }
            else
            {
            //just trim it, since "Party Check" is false it cannot actully shrink in size
                gLogList.TrimExcess();
                System.GC.Collect(); //This is important, since Gc isn't collecting enough to actually clear out the list
                System.GC.WaitForPendingFinalizers();
            }
            Monitor.Exit(gListLockObj);
            return Count;
        }
        public void DebugSyncLogsWithPlugin()
        {
            int i = 0;
            if (eventLogLine != null)
            {
                // All stored lines are replayed to the callback without taking the lock, and their
                // sync flags are left unchanged.
                for (int I = i; I < gLogList.Count; I++)
                {
                    eventLogLine(gLogList[I]);
                }
            }
        }

        public void SortList()
        {
            Monitor.Enter(gListLockObj);
            gLogList.Sort(SortLogListBasedOnTime);
            Monitor.Exit(gListLockObj);
        }

        /// <summary>
        /// Checks if a given logitem should pass the filter
        /// </summary>
        /// <param name="LogItem">The logentry be added or not</param>
        /// <returns>if log item should be added or not</returns>
        private bool CheckLogItem(ref stLogItem LogItem)
        {
            // A line must not be a RemoveLogItem and must pass the game's filter. This is the only
            // check before the adds.
            if (LogItem.ActionType == eActionType.RemoveLogItem)
            {
                return false;    
            }
            if (!gLogFilter.CheckItem(LogItem))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Compares two log items based on time
        /// </summary>
        internal static int SortLogListBasedOnTime(stLogItem x, stLogItem y)
        {
            if (x.LogTime < y.LogTime)
            {
                return -1;
            }
            if (x.LogTime > y.LogTime)
            {
                return 1;
            }
            //Special hack, to sort logs based on time, and type,
            //so the died event is at the end of the log
            if (y.LogTime == x.LogTime)
            {
                // When two lines share a time, a Died line sorts after the other line, whichever
                // side it is on, so a kill shows up after the hit that caused it. For example, a
                // Damage line and a Died line both at 12:00:05 order as Damage, then Died.
                if (y.ActionType == eActionType.Died && x.ActionType != eActionType.Died)
                {
                    return -1;
                }
                if (x.ActionType == eActionType.Died && y.ActionType != eActionType.Died)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Re-generates the "Encounter Renamer Support"
        /// Since an item had been changed
        /// </summary>
        private void ReNameEncounterListFromCombat()
        {
            if (gEncounterListFromCombat != null)
            {
                // The rebuilt generator keeps the real-time parser setting of the one it replaces.
                bool KeepRealTime = gEncounterListFromCombat.RealTimeParserActive;
                if (gEncounterListFromCombat != null)
                {
                    gEncounterListFromCombat.Dispose();
                    gEncounterListFromCombat = null;
                }
                gEncounterListFromCombat = new GenEncounterListFromCombat(this);
                gEncounterListFromCombat.RealTimeParserActive = KeepRealTime;
            }
            else
            {
                gEncounterListFromCombat = null;
            }
        }
        #endregion
    }
}
