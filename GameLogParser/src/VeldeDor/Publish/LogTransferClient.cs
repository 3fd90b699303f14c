/*
 * Turns a list of raw combat log items into self-contained tables for publishing, then serializes
 * those tables as UTF-8 text. SetLogData clears the previous result and starts a worker thread
 * that walks the raw logs several times. The worker gathers the humans, pets and unknown-type
 * entities seen in published encounters, repairs missing class or type data, and drops logs that
 * involve short-lived entities it could not classify. It then rewrites each kept log so its
 * entity, ability and encounter ids point into this object's own lists, which GetLocalEntity,
 * GetLocalAbility and GetTimeInCombatIndex build on first use. Combat seconds are summed per local
 * encounter and in a total row each time the encounter changes, and the worker reports progress,
 * warnings and its final result through the status delegate before GetTransferData reads the
 * tables.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using GameLogParser;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using GuildStats_Shared_All;
using GuildStats_Shared_All.Logs;
using GuildStats_Shared_All.Stats;

#endregion

namespace VeldeDor.Publish
{

    /// <summary>
    /// Holds the result of one publish run; every table is owned by this instance and is emptied
    /// again by each SetLogData call.
    /// </summary>
    public class LogTransferClient
    {
        /// <summary>
        /// Status callback signature; in this class UpdateInfo is a message string for progress
        /// steps and results, an entity name for unknown-class or unknown-type warnings, or null
        /// for a bare progress tick.
        /// </summary>
        public delegate void LogParsingUpdate(eLogParseUpdate Update, object UpdateInfo);

        /// <summary>
        /// Written after each section header and after each serialized item in GetTransferData.
        /// </summary>
        private const char LineSpliter = '\n';
        /// <summary>
        /// Invoked directly from the worker thread, so a handler must be assigned before
        /// SetLogData, and it runs on that thread rather than the caller's.
        /// </summary>
        private LogParsingUpdate m_cbLogParseStatus;
        /// <summary>
        /// Kept logs after remapping to local ids and local encounter indices; sorted by LogTime at
        /// the end of the worker.
        /// </summary>
        private List<stLogItem> gLogList;
        /// <summary>
        /// Local encounters in order of first appearance; a local encounter index is a position in
        /// this list, with Trash at 0 when trash is included.
        /// </summary>
        private List<stEncounter> gEncounterList;
        /// <summary>
        /// Local entity table; an entity's local EntIndex is its position here, and each entry
        /// keeps the RemoteEntInfo it was mapped from so raw logs can still be searched for it.
        /// </summary>
        private List<stTransferEntity> gEntityList;
        /// <summary>
        /// Local ability table; a local ability id is its position here, and RemoteAbilityID keeps
        /// the id it was mapped from.
        /// </summary>
        private List<stTransferAbility> gAbilityList;
        /// <summary>
        /// Combat seconds per entity: one row per local encounter index, plus one row keyed by
        /// encounter -1 that holds the entity's total.
        /// </summary>
        private List<stTimeInCombat> gTimeInCombat;
        /// <summary>
        /// Thread running WorkerSetLogs for the most recent SetLogData call.
        /// </summary>
        private Thread gWorkerthread;
        /// <summary>
        /// gIncludeTrashEncounters is read by the worker in both its first and last pass, so
        /// changing it while a run is in progress can make the two passes disagree.
        /// </summary>
        private bool gIncludeTrashEncounters, gRemoveLowActivity;
        /// <summary>
        /// Set by the worker when a publish check fails and exposed through CriticalError.
        /// </summary>
        private bool gCriticalError;

        /// <summary>
        /// Attaches or detaches single handlers on the same delegate that cbLogParseStatus exposes.
        /// </summary>
        private event LogParsingUpdate eventLogParseStatus
        {
            add { m_cbLogParseStatus += value; }
            remove { m_cbLogParseStatus -= value; }
        }

        /// <summary>
        /// Starts with empty tables; nothing is parsed until SetLogData.
        /// </summary>
        public LogTransferClient()
        {
            gLogList = new List<stLogItem>();
            gEncounterList = new List<stEncounter>();
            gEntityList = new List<stTransferEntity>();
            gAbilityList = new List<stTransferAbility>();
            gTimeInCombat = new List<stTimeInCombat>();
        }

        public bool RemoveLowActivity
        {
            set { gRemoveLowActivity = value; }
        }

        /// <summary>
        /// Chooses whether Trash encounters, including logs with encounter id -1, are published
        /// under the shared local encounter 0 or skipped.
        /// </summary>
        public bool IncludeTrashEncounters
        {
            set { gIncludeTrashEncounters = value; }
        }

        /// <summary>
        /// True once the worker has reported a failed check.
        /// </summary>
        public bool CriticalError
        {
            get { return gCriticalError; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see the worker's table as it is
        /// filled.
        /// </summary>
        internal List<stTransferEntity> EntityList
        {
            get { return gEntityList; }
        }

        /// <summary>
        /// Returns the live ability table, with the same visibility as EntityList.
        /// </summary>
        internal List<stTransferAbility> AbilityList
        {
            get { return gAbilityList; }
        }

        /// <summary>
        /// Setting this replaces the whole delegate chain, unlike the event, which adds or removes
        /// one handler.
        /// </summary>
        public LogParsingUpdate cbLogParseStatus
        {
            get { return m_cbLogParseStatus; }
            set { m_cbLogParseStatus = value; }
        }

        /// <summary>
        /// Serializes the five tables as UTF-8 text, one item per line after a bracketed header, in
        /// the order entities, abilities, logs, encounters, time in combat. There is no locking
        /// here, so reading before the worker reports LogParseSucceess can return partial tables.
        /// Example: with one entity and nothing else, the output is the entity header, the entity
        /// line, and then the four remaining headers, each followed by '\n'.
        /// </summary>
        public byte[] GetTransferData()
        {
            var msToSend = new MemoryStream();
            var NewLine = LineSpliter.ToString();
            //Entity
            AddStringToMemStream(ref msToSend, "[Entities]" + NewLine);
            for (var iCount = 0; iCount < gEntityList.Count; iCount++)
            {
                AddStringToMemStream(ref msToSend, gEntityList[iCount] + NewLine);
            }

            //Ability
            AddStringToMemStream(ref msToSend, "[Abilitys]" + NewLine);
            for (var iCount = 0; iCount < gAbilityList.Count; iCount++)
            {
                AddStringToMemStream(ref msToSend, gAbilityList[iCount] + NewLine);
            }

            //Logs
            AddStringToMemStream(ref msToSend, "[Logs:]" + NewLine);
            for (var iCount = 0; iCount < gLogList.Count; iCount++)
            {
                AddStringToMemStream(ref msToSend, gLogList[iCount] + NewLine);
            }

            //Encounters
            AddStringToMemStream(ref msToSend, "[Encounters:]" + NewLine);
            for (var iCount = 0; iCount < gEncounterList.Count; iCount++)
            {
                // Encounters are written with ToShortString; every other section uses the item's
                // ToString.
                AddStringToMemStream(ref msToSend, gEncounterList[iCount].ToShortString() + NewLine);
            }

            //Time in combat
            AddStringToMemStream(ref msToSend, "[TimeInCombat:]" + NewLine);
            for (var iCount = 0; iCount < gTimeInCombat.Count; iCount++)
            {
                AddStringToMemStream(ref msToSend, gTimeInCombat[iCount] + NewLine);
            }
            // ToArray returns the written bytes as a new array sized to the stream's length.
            return msToSend.ToArray();
        }

        /// <summary>
        /// Appends the UTF-8 encoding of NewText at the current position, which Write advances, so
        /// successive calls concatenate.
        /// </summary>
        private static void AddStringToMemStream(ref MemoryStream ms, string NewText)
        {
            var strbytes = Encoding.UTF8.GetBytes(NewText);
            ms.Write(strbytes, 0, strbytes.Length);
        }

        /// <summary>
        /// Starts a new publish run and returns at once; results arrive through the status
        /// delegate. The clears come first so that local ids restart at 0 and tables from an
        /// earlier attempt do not mix with the new ones.
        /// </summary>
        public void SetLogData(List<stLogItem> RawLogs)
        {
            // PublishLogs calls this again when the user retries, e.g. after a bad password
            gLogList.Clear();
            gEncounterList.Clear();
            gEntityList.Clear();
            gAbilityList.Clear();
            gTimeInCombat.Clear();
            gWorkerthread = new Thread(WorkerSetLogs);
            gWorkerthread.Name = "Publish worker";
            // The RawLogs list itself is handed to the thread, so the caller should not change it
            // while the worker runs.
            gWorkerthread.Start(RawLogs);
        }

        /// <summary>
        /// Renders the current logs to an HTML file at a fixed path on drive D, deleting any older
        /// file there first.
        /// </summary>
        public void DebugWriteLog()
        {
            using (var ltHtml = new LogTransferLogsToHtml())
            {
                ltHtml.SetLogTransfer(this);
                // Passed by ref, so GetDataFromLogs is able to replace the gLogList reference this
                // object holds.
                ltHtml.GetDataFromLogs(ref gLogList);
                if (File.Exists(@"d:\LogTransfer.html"))
                {
                    File.Delete(@"d:\LogTransfer.html");
                }
                File.WriteAllText(@"d:\LogTransfer.html", ltHtml.HTMLText);
            }
        }

        /// <summary>
        /// Worker body: four passes over RawLogs, then the publish checks, ending in a success or
        /// failure report. An exception goes to Program.SendErrorMessage and a LogParseFailed
        /// status instead of escaping the thread.
        /// </summary>
        private void WorkerSetLogs(object oRawLogs)
        {
            try
            {
                // Cast from object because Thread.Start passes a single object argument.
                var RawLogs = (List<stLogItem>) oRawLogs;
                m_cbLogParseStatus(eLogParseUpdate.WorkProgress, "Checking for active players");
                var gVIPList = new List<stEntityInfo>();
                var gUnkownEntities = new List<stEntityInfo>();
                var gPetList = new List<stEntityInfo>();

                // The first pass decides for each log whether its encounter is published and
                // collects entities from published encounters only.
                var bSkipEncounter = false;
                var iPrevEncounterIndex = -2;
                for (var iCount = 0; iCount < RawLogs.Count; iCount++)
                {
                    //XP and skill point logs are never published
                    if (RawLogs[iCount].ActionType != eActionType.XPOrSkillPoints)
                    {
                        //New encounter
                        if ((RawLogs[iCount].EncounterID != iPrevEncounterIndex))
                        {
                            // Encounter id -1 has no entry in the global encounter list and is
                            // treated as Trash.
                            var bTempType = eEncounterType.Trash;
                            if (RawLogs[iCount].EncounterID != -1)
                            {
                                bTempType = EntityLists.gEncounterList.GetItem(RawLogs[iCount].EncounterID).Type;
                            }

                            // Trash is kept only when gIncludeTrashEncounters is set, PvP is
                            // always skipped, and every other type is kept.
                            switch (bTempType)
                            {
                                case eEncounterType.Trash:
                                    if (!gIncludeTrashEncounters)
                                    {
                                        bSkipEncounter = true;
                                    }
                                    else
                                    {
                                        bSkipEncounter = false;
                                    }
                                    break;
                                case eEncounterType.PVP:
                                    bSkipEncounter = true;
                                    break;
                                default:
                                    bSkipEncounter = false;
                                    break;
                            }
                        }
                        //Only collect from encounters that are sent
                        if (!bSkipEncounter)
                        {
                            // Each human goes into gVIPList once, and each newly found entity
                            // sends a null progress tick.
                            if (RawLogs[iCount].Attacker.EntType == eEntityType.Human)
                            {
                                if (!gVIPList.Contains(RawLogs[iCount].Attacker))
                                {
                                    gVIPList.Add(RawLogs[iCount].Attacker);
                                    m_cbLogParseStatus(eLogParseUpdate.WorkProgress, null);
                                }
                            }
                            if (RawLogs[iCount].Victim.EntType == eEntityType.Human)
                            {
                                if (!gVIPList.Contains(RawLogs[iCount].Victim))
                                {
                                    gVIPList.Add(RawLogs[iCount].Victim);
                                    m_cbLogParseStatus(eLogParseUpdate.WorkProgress, null);
                                }
                            }

                            //Check if the attacker is a pet

                            if (RawLogs[iCount].Attacker.EntType == eEntityType.Pet &&
                                !gPetList.Contains(RawLogs[iCount].Attacker))
                            {
                                // A pet is looked up only once; its owner joins gVIPList when
                                // human, so a player seen only through a pet still gets its class
                                // checked.
                                var petEntInfo = EntityLists.gNPCList.GetOwnerEntity(RawLogs[iCount].Attacker);
                                if (petEntInfo.EntType == eEntityType.Human)
                                {
                                    if (!gVIPList.Contains(petEntInfo))
                                    {
                                        gVIPList.Add(petEntInfo);
                                        m_cbLogParseStatus(eLogParseUpdate.WorkProgress, null);
                                    }
                                }
                                // Recorded even when the owner is not human, so the owner lookup
                                // is not repeated for this pet.
                                gPetList.Add(RawLogs[iCount].Attacker);
                            }
                            if (RawLogs[iCount].Victim.EntType == eEntityType.Pet &&
                                !gPetList.Contains(RawLogs[iCount].Victim))
                            {
                                var petEntInfo = EntityLists.gNPCList.GetOwnerEntity(RawLogs[iCount].Victim);
                                if (petEntInfo.EntType == eEntityType.Human)
                                {
                                    if (!gVIPList.Contains(petEntInfo))
                                    {
                                        gVIPList.Add(petEntInfo);
                                        m_cbLogParseStatus(eLogParseUpdate.WorkProgress, null);
                                    }
                                }
                                gPetList.Add(RawLogs[iCount].Victim);
                            }

                            //Check if any unkown types
                            if (RawLogs[iCount].Attacker.EntType == eEntityType.Unkown &&
                                !gUnkownEntities.Contains(RawLogs[iCount].Attacker))
                            {
                                // Unknown-type entities are held for the type repair in the third
                                // pass.
                                gUnkownEntities.Add(RawLogs[iCount].Attacker);
                                m_cbLogParseStatus(eLogParseUpdate.WorkProgress, null);
                            }
                            if (RawLogs[iCount].Victim.EntType == eEntityType.Unkown &&
                                !gUnkownEntities.Contains(RawLogs[iCount].Victim))
                            {
                                gUnkownEntities.Add(RawLogs[iCount].Victim);
                                m_cbLogParseStatus(eLogParseUpdate.WorkProgress, null);
                            }
                        }
                    }
                }

                //Now check for unkowns and correct
                var gRemoteRemovedEntities = new List<stEntityInfo>();
                // The second pass maps each collected human to a local entity, which creates its
                // table entry, and tries to fill in an unknown class.
                m_cbLogParseStatus(eLogParseUpdate.WorkProgress, "Checking players for missing class information");

                for (var iCount = 0; iCount < gVIPList.Count; iCount++)
                {
                    var gLocalEntInfo = GetLocalEntity(gVIPList[iCount]);
                    if (gEntityList[gLocalEntInfo.EntIndex].Class == eHumanClasses.Unkown)
                    {
                        var gRemoteEntInfo = gEntityList[gLocalEntInfo.EntIndex].RemoteEntInfo;
                        // The class is inferred from the abilities this entity used anywhere in
                        // the raw logs.
                        gEntityList[gLocalEntInfo.EntIndex].Class = GameLogParser.LogUtilities.GetClassFromAbility.GetHumanClassFromAbility(
                            RawLogs,
                            gRemoteEntInfo);
                        if (gEntityList[gLocalEntInfo.EntIndex].Class == eHumanClasses.Unkown)
                        {
                            // An entity with under 30 seconds in combat and still no class is
                            // queued for removal, and its logs are dropped in the last pass; 29.5
                            // seconds is removed, while 30 is kept with a warning.
                            var timeIncombat = ParserUtils.GetTimeInCombat(gRemoteEntInfo, ref RawLogs, -1);
                            //For guest entities, we don't care about them
                            if (timeIncombat.TotalSeconds < 30)
                            {
                                gRemoteRemovedEntities.Add(gRemoteEntInfo);
                            }
                            else
                            {
                                // Longer-active entities are kept, reported by name with a
                                // warning, and given the class held in the global human list.
                                m_cbLogParseStatus(eLogParseUpdate.LogParseWarningHumanUnkownClass,
                                    gEntityList[gLocalEntInfo.EntIndex].EntName);
                                gEntityList[gLocalEntInfo.EntIndex].Class =
                                    EntityLists.gHumanList.GetHumanClass(gRemoteEntInfo);
                            }
                        }
                    }
                }
                //We no longer need that, destory it
                gVIPList.Clear();

                // The third pass applies the same 30-second rule to entities whose type is
                // unknown.
                m_cbLogParseStatus(eLogParseUpdate.WorkProgress, "Checking entities with missing type.");

                for (var iCount = 0; iCount < gUnkownEntities.Count; iCount++)
                {
                    var gLocalEntInfo = GetLocalEntity(gUnkownEntities[iCount]);
                    // Only entities still unknown after mapping are handled.
                    if (gLocalEntInfo.EntType == eEntityType.Unkown)
                    {
                        var gRemoteEntInfo = gEntityList[gLocalEntInfo.EntIndex].RemoteEntInfo;
                        //Tome in combat for entity

                        var timeIncombat = ParserUtils.GetTimeInCombat(gRemoteEntInfo, ref RawLogs, -1);
                        if (timeIncombat.TotalSeconds < 30)
                        {
                            gRemoteRemovedEntities.Add(gRemoteEntInfo);
                        }
                        else
                        {
                            m_cbLogParseStatus(eLogParseUpdate.LogParseWarningEntityUnkown,
                                gEntityList[gLocalEntInfo.EntIndex].EntName);
                            // The type is looked up again by name and the name's hash code and
                            // stored in RemoteEntInfo; EntInfo takes it only while still unknown,
                            // so a type already set locally is kept.
                            gEntityList[gLocalEntInfo.EntIndex].RemoteEntInfo.EntType =
                                EntityLists.GetEntityInformation(ref gEntityList[gLocalEntInfo.EntIndex].EntName,
                                    gEntityList[gLocalEntInfo.EntIndex].EntName.GetHashCode(), false)
                                    .EntType;
                            if (gEntityList[gLocalEntInfo.EntIndex].EntInfo.EntType == eEntityType.Unkown)
                            {
                                gEntityList[gLocalEntInfo.EntIndex].EntInfo.EntType =
                                    gEntityList[gLocalEntInfo.EntIndex].RemoteEntInfo.EntType;
                            }
                        }
                    }
                }
                //We no longer need that, destory it
                gUnkownEntities.Clear();
                //Next up new encounters

                bSkipEncounter = false;
                // Last-pass state: bCurrentLocalEncounterIndex is the local index stamped on kept
                // logs, iCurrEncounter is the last non-trash index handed out, and
                // iPrevRemoteEncounterIndex is the raw id whose change marks a new encounter;
                // int.MinValue means none yet.
                var bCurrentLocalEncounterIndex = int.MinValue;
                var iCurrEncounter = 0;
                var iPrevRemoteEncounterIndex = int.MinValue;
                // With trash, Trash takes local 0 and the first boss gets 1; without it, the first
                // boss gets 0. Example: raw ids -1, 5, 5, 9 give Trash 0, encounter 5 at 1 and
                // encounter 9 at 2 with trash, but 5 at 0 and 9 at 1 without.
                if (gIncludeTrashEncounters)
                {
                    iCurrEncounter = 0;
                    gEncounterList.Add(new stEncounter {Name = "Trash", Type = eEncounterType.Trash});
                }
                else
                {
                    iCurrEncounter = int.MinValue;
                }
                m_cbLogParseStatus(eLogParseUpdate.WorkProgress, "Building the list of logs to transfer");
                for (var iCount = 0; iCount < RawLogs.Count; iCount++)
                {
                    //if no log removing, just transfer everything, otherwise check for it, for better perfromace on boss only logs
                    if ((gRemoteRemovedEntities.Count == 0) ||
                        (!gRemoteRemovedEntities.Contains(RawLogs[iCount].Attacker) && !gRemoteRemovedEntities.Contains(RawLogs[iCount].Victim)))
                    {
                        // Changes are detected only on logs that survive the removal filter, and a
                        // return to an earlier id counts as a change: raw ids 5, -1, 5 give
                        // encounter 5 two separate local entries.
                        if ((RawLogs[iCount].EncounterID != iPrevRemoteEncounterIndex))
                        {
                            m_cbLogParseStatus(eLogParseUpdate.WorkProgress, null);
                            // Runs when an encounter changes: adds combat time for the entities
                            // seen in the encounter just ended, under its own local index, then
                            // the list is cleared for the new one. At the very first change the
                            // list is empty.
                            SyncActiviyEncounter(ref gVIPList, iPrevRemoteEncounterIndex, bCurrentLocalEncounterIndex, ref RawLogs);
                            var gTempEncounter = new stEncounter();
                            //Some errors some times put a -1, this fixes that
                            if (RawLogs[iCount].EncounterID == -1)
                            {
                                // Only Type is set; this value is never added to gEncounterList,
                                // because all trash shares the pre-added entry.
                                gTempEncounter.Type = eEncounterType.Trash;
                            }
                            else
                            {
                                gTempEncounter = new stEncounter
                                {
                                    Name = EntityLists.gEncounterList.GetItem(RawLogs[iCount].EncounterID).Name,
                                    Type = EntityLists.gEncounterList.GetItem(RawLogs[iCount].EncounterID).Type
                                };
                            }
                            if (gTempEncounter.Type == eEncounterType.Trash)
                            {
                                if (!gIncludeTrashEncounters)
                                {
                                    bSkipEncounter = true;
                                }
                                else
                                {
                                    bSkipEncounter = false;
                                }
                                // All trash, wherever it appears in the log, shares local index 0.
                                bCurrentLocalEncounterIndex = 0;
                            }
                            // PvP encounters are never published, as in the first pass.
                            else if (gTempEncounter.Type == eEncounterType.PVP)
                            {
                                // The local index is left unchanged, since no logs of this
                                // encounter are kept.
                                bSkipEncounter = true;
                            }
                            else
                            {
                                bSkipEncounter = false;
                                // A kept non-trash encounter takes the next local index, which
                                // matches its position in gEncounterList.
                                if (iCurrEncounter == int.MinValue)
                                {
                                    iCurrEncounter = 0;
                                }
                                else
                                {
                                    iCurrEncounter ++;
                                }
                                //Set the local encounter
                                bCurrentLocalEncounterIndex = iCurrEncounter;
                                gEncounterList.Add(gTempEncounter);
                            }

                            //Last remote encounter id
                            iPrevRemoteEncounterIndex = RawLogs[iCount].EncounterID;
                            // Emptied after SyncActiviyEncounter has used it, so the next
                            // encounter collects only its own active entities.
                            gVIPList.Clear();
                        }
                        //Skip adding entries of skipped encounters
                        if (!bSkipEncounter)
                        {
                            // Remaps attacker, victim and ability to local ids; every ability
                            // table entry is created through this call.
                            var gTempLog = ConvertLogItem(RawLogs[iCount]);
                            // Replaces the raw encounter id with the local index chosen above.
                            gTempLog.EncounterID = bCurrentLocalEncounterIndex;
                            //Check if player 
                            if ((gTempLog.Attacker.EntType == eEntityType.Human) ||
                                (gTempLog.Attacker.EntType == eEntityType.NPCBoss) ||
                                (gTempLog.Attacker.EntType == eEntityType.NPCSubBoss))
                            {
                                // gVIPList now holds the local infos of the humans, bosses and
                                // sub-bosses active in the current encounter, for
                                // SyncActiviyEncounter.
                                if (!gVIPList.Contains(gTempLog.Attacker))
                                {
                                    gVIPList.Add(gTempLog.Attacker);
                                }
                            }
                            if ((gTempLog.Victim.EntType == eEntityType.Human) ||
                                (gTempLog.Victim.EntType == eEntityType.NPCBoss) ||
                                (gTempLog.Victim.EntType == eEntityType.NPCSubBoss))
                            {
                                if (!gVIPList.Contains(gTempLog.Victim))
                                {
                                    gVIPList.Add(gTempLog.Victim);
                                }
                            }
                            gLogList.Add(gTempLog);
                        }
                    }
                }
                //The log's last encounter never sees a change, so its time is added here
                SyncActiviyEncounter(ref gVIPList, iPrevRemoteEncounterIndex, bCurrentLocalEncounterIndex, ref RawLogs);
                // Sorting happens after encounter grouping, so grouping follows the raw order;
                // List.Sort is not stable, so logs with equal LogTime may swap places.
                gLogList.Sort(SortLogListBasedOnTime);

                //Do a error check, does the parsed and changed log contain encounters

                //If we have a critical error then its due to missing abilities
                if (gAbilityList.Count == 0)
                {
                    // There is no return here: the other checks still run, and if none of them
                    // returns first, the gCriticalError check below sends a second, generic
                    // failure report.
                    gCriticalError = true;
                    m_cbLogParseStatus(eLogParseUpdate.LogParseFailed,
                        "Critical error trying to publish log, there was no ability information");
                }

                if (((gEncounterList.Count < 1) && (gIncludeTrashEncounters)) ||
                    ((gEncounterList.Count < 0) && (gIncludeTrashEncounters)))
                {
                    gCriticalError = true;
                    m_cbLogParseStatus(eLogParseUpdate.LogParseFailed,
                        "The log file your trying to send does not contain any boss encounters");
                    return;
                }
                // 1000 or fewer kept logs fails the run; 1001 passes this check.
                if (gLogList.Count <= 1000)
                {
                    gCriticalError = true;
                    m_cbLogParseStatus(eLogParseUpdate.LogParseFailed, "To few log lines to be published");
                    return;
                }
                // Needs at least one local entity typed NPCBoss.
                if (GetBossCount() == 0)
                {
                    gCriticalError = true;
                    m_cbLogParseStatus(eLogParseUpdate.LogParseFailed,
                        "The log file your trying to send does not contain any boss encounters");
                    return;
                }

                if (gCriticalError)
                {
                    gCriticalError = true;
                    m_cbLogParseStatus(eLogParseUpdate.LogParseFailed,
                        "Sadly there was a critical internal errors, please restart GuildStats.NET and try again ( Error has been reported)");
                    return;
                }
                // Reached only when no check failed; GetTransferData then has complete tables.
                m_cbLogParseStatus(eLogParseUpdate.LogParseSucceess,
                    "Done making logs ready for transfer");
            }
            catch (Exception cre)
            {
                // Exceptions from any pass end up here, after the tables may already be partly
                // filled.
                Program.SendErrorMessage(cre, "Crash when trying to publish logs.");
                m_cbLogParseStatus(eLogParseUpdate.LogParseFailed,
                    "Critical error trying to publish logs, please try again");
            }
        }

        /// <summary>
        /// Sync active in encounter with the remote encounter
        /// </summary>
        /// <param name="ActiveInEncounter"></param>
        /// <param name="RemoteEncounterIndex"></param>
        /// <param name="LocalEncounterIndex"></param>
        private void SyncActiviyEncounter(ref List<stEntityInfo> ActiveInEncounter, int RemoteEncounterIndex, int LocalEncounterIndex, ref List<stLogItem> RawLogList)
        {
            // For each local entity active in the encounter that just ended, combat time is
            // measured in the raw logs under the remote encounter id and added to two rows: the
            // local encounter row and the total row keyed -1. Rows are created by
            // GetTimeInCombatIndex even when the time is zero. Example: 95.8 seconds adds 95 to
            // both rows; 40 and 60 seconds in two encounters give rows 40 and 60 and a total of
            // 100.
            foreach (var RemoteEntInfo in ActiveInEncounter)
            {
                //Create new entries in list for encounter time
                var iEntityIndexPerEncounter = GetTimeInCombatIndex(RemoteEntInfo, LocalEncounterIndex);
                var iEntityIndexTotal = GetTimeInCombatIndex(RemoteEntInfo, -1);
                // The local EntIndex leads back to the stored remote identity, which is what the
                // raw logs contain.
                var timeIncombat = ParserUtils.GetTimeInCombat(gEntityList[RemoteEntInfo.EntIndex].RemoteEntInfo, ref RawLogList, RemoteEncounterIndex);
                var iinCombatSecs = (int)timeIncombat.TotalSeconds;

                //Forth some entities that wasn't involved in the actual encounter but see deaths/hits on boss is counted, this is 
                //not visible in logs publication but visible actual logs.
                if (iinCombatSecs != 0)
                {
                    // Trash stretches all use local index 0, so their seconds accumulate in one
                    // row per entity.
                    gTimeInCombat[iEntityIndexPerEncounter].TimeInCombat += iinCombatSecs;
                    gTimeInCombat[iEntityIndexTotal].TimeInCombat += iinCombatSecs;
                }
            }
        }

        /// <summary>
        /// Converts a CR log item, from remote data to local data
        /// </summary>
        /// <param name="RemoteLogItem"></param>
        private stLogItem ConvertLogItem(stLogItem RemoteLogItem)
        {
            //Make a duplicate
            var gLocalLog = RemoteLogItem;
            // Both mappings can add new entries to gEntityList, and the ability mapping can add to
            // gAbilityList.
            gLocalLog.Attacker = GetLocalEntity(RemoteLogItem.Attacker);
            gLocalLog.Victim = GetLocalEntity(RemoteLogItem.Victim);
            gLocalLog.AbilityNameIndex = GetLocalAbility(RemoteLogItem.AbilityNameIndex);
            return gLocalLog;
        }

        /// <summary>
        /// Finds the row for this entity and encounter index by a linear search, or appends a
        /// zero-second row and returns its position; index -1 is used for the entity's total.
        /// </summary>
        private int GetTimeInCombatIndex(stEntityInfo LocalEntInfo, int EncounterIndex)
        {
            var gTransferEnt = gEntityList[LocalEntInfo.EntIndex].EntInfo;
            for (var iCount = 0; iCount < gTimeInCombat.Count; iCount++)
            {
                if ((gTimeInCombat[iCount].SqlEncounterIndex == EncounterIndex) 
                    && (gTimeInCombat[iCount].EntInfo == LocalEntInfo))
                {
                    return iCount;
                }
            }

            var gNewTimeInCombat = new stTimeInCombat();
            // The new row takes the entity info stored in gEntityList at that index.
            gNewTimeInCombat.EntInfo = gTransferEnt;
            gNewTimeInCombat.TimeInCombat = 0;
            gNewTimeInCombat.SqlEncounterIndex = EncounterIndex;
            gTimeInCombat.Add(gNewTimeInCombat);
            return gTimeInCombat.Count - 1; //Return last index
        }

        /// <summary>
        /// Converts a remote ability id, to a local ability id
        /// </summary>
        /// <param name="RemoteAbilityIndex"></param>
        private int GetLocalAbility(int RemoteAbilityIndex)
        {
            // -1 stays -1 and gets no table entry.
            if (RemoteAbilityIndex == -1)
            {
                return -1;
            }
            else
            {
                // Linear search by remote id; a new id is appended with its name from the global
                // ability list, so ids are numbered in order of first use. Example: remote 412,
                // then 87, then 412 give local 0, 1, 0.
                for (var iCount = 0; iCount < gAbilityList.Count; iCount++)
                {
                    if (gAbilityList[iCount].RemoteAbilityID == RemoteAbilityIndex)
                    {
                        return iCount;
                    }
                }
                var gItemToAdd = new stTransferAbility();
                gItemToAdd.AbilityName = EntityLists.gAbilityList.GetAbilityName(RemoteAbilityIndex);
                gItemToAdd.RemoteAbilityID = RemoteAbilityIndex;
                gAbilityList.Add(gItemToAdd);
                return gAbilityList.Count - 1;
            }
        }

        private int GetBossCount()
        {
            var iBossCount = 0;
            // Counts entries whose local EntInfo is NPCBoss; NPCSubBoss entries are not counted.
            foreach (var entityToCheck in gEntityList)
            {
                if (entityToCheck.EntInfo.EntType == eEntityType.NPCBoss)
                {
                    iBossCount++;
                }
            }
            return iBossCount;
        }

        /// <summary>
        /// Converts a remote entity id, to a local entity id
        /// </summary>
        /// <param name="RemoteEntInfo"></param>
        private stEntityInfo GetLocalEntity(stEntityInfo RemoteEntInfo)
        {
            
            //Non existent
            if (RemoteEntInfo.EntType == eEntityType.None)
            {
                // Type None marks an absent entity, which passes through unmapped and gets no
                // table entry.
                return RemoteEntInfo;
            }
            else
            {
                // Matched on the whole remote info, so each remote entity is mapped once and later
                // calls return the same local info.
                for (var iCount = 0; iCount < gEntityList.Count; iCount++)
                {
                    if (gEntityList[iCount].RemoteEntInfo == RemoteEntInfo)
                    {
                        return gEntityList[iCount].EntInfo;
                    }
                }
                var gItemToAdd = new stTransferEntity();

                gItemToAdd.RemoteEntInfo = RemoteEntInfo;
                // EntInfo starts equal to the remote info, and only its EntIndex is replaced
                // below.
                gItemToAdd.EntInfo = RemoteEntInfo;
                gItemToAdd.EntName = EntityLists.GetEntityName(RemoteEntInfo);
                //Do fine some data, first if human, fetch class
                if (gItemToAdd.EntInfo.EntType == eEntityType.Pet)
                {
                    // The owner is mapped first through a recursive call, so it gets the lower
                    // index. Example: on an empty table, a pet with a new owner leaves the owner
                    // at 0 and the pet at 1.
                    var PetOwner = EntityLists.gNPCList.GetOwnerEntity(RemoteEntInfo);

                    if (PetOwner.EntType != eEntityType.None)
                    {
                        gItemToAdd.OwnerInfo = GetLocalEntity(PetOwner);
                    }
                    else
                    {
                        //Fix for the error which i couldn't fix later in fights
                        gItemToAdd.OwnerInfo = new stEntityInfo(0, eEntityType.None);
                    }
                }
                else
                {
                    // Non-pets get an owner of type None; humans also take their class from the
                    // global human list, which the second pass may later replace.
                    gItemToAdd.OwnerInfo = new stEntityInfo();
                    gItemToAdd.OwnerInfo.EntType = eEntityType.None;
                    if (gItemToAdd.EntInfo.EntType == eEntityType.Human)
                    {
                        gItemToAdd.Class = EntityLists.gHumanList.GetHumanClass(RemoteEntInfo);
                    }
                }

                // Set to the count before Add, so EntIndex equals the entry's position in
                // gEntityList.
                gItemToAdd.EntInfo.EntIndex = gEntityList.Count;
                gEntityList.Add(gItemToAdd);
                return gItemToAdd.EntInfo;
            }
        }

        #region Sort functions

        /// <summary>
        /// Orders logs by ascending LogTime, and equal times compare as 0.
        /// </summary>
        private static int SortLogListBasedOnTime(stLogItem x, stLogItem y)
        {
            if (x.LogTime < y.LogTime)
            {
                return -1;
            }
            if (x.LogTime > y.LogTime)
            {
                return 1;
            }
            return 0;
        }

        #endregion
    }
}
