/*
 * Splits a stored combat log into encounters and stamps every line of a kept encounter with its
 * ID. DoEncounterGeneration walks the log under the encounter list's lock. Lines that touch a
 * group member open, extend or close an encounter. Closed encounters are named by kind (boss, PVP,
 * resting or trash), wipes are flagged, and the result is written back to the log and to
 * EntityLists.gEncounterList. UpdatePlayerStatus runs on each of those lines and keeps the group's
 * alive and dead state, which feeds both the splitting rules and IsWipe. In real-time mode, an
 * encounter closed only because the log ended is rebuilt on the next pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GameLogParser.Lists;
using GameLogParser.AoC;
using GuildStats_Shared_All;

namespace GameLogParser.LogUtilities {
  public class GenEncounterListFromCombat : IDisposable {
    /// <summary>
    /// Seconds without group combat that end an encounter. Boss and sub-boss fights raise the
    /// per-encounter limit to 30.
    /// </summary>
    public const int MinTimeBetweenEncounters=15;
    public const int MaxTimeModifierBoss=2;
    private LogStorage gLogStorge;
    //Holds info valid for a single player even if the encounters comes from multiple player logs, this is not valid for network players
    private stEntityInfo gCurrentPlayerInfo;
    private stEncounterGenerationInfo gEncounterGenerationInfo;
    /// <summary>
    /// Count of kept encounters, used to number the names "PVP n" and "Trash n". It is stepped back
    /// when an encounter is rejected or rebuilt.
    /// </summary>
    private int gLastEncounterIndex;
    private bool gRealTimeParserActive;
    private DateTime gRealTimeLastEventUpdateTime;
    private List<stPlayerEncStatus> gRaidStatus;
    private List<stEntityInfo> gRaidDeath;
    /// <summary>
    /// Set once the first engine start or end marker is seen. From then on, splitting follows those
    /// markers instead of time gaps, unless the current player is dead.
    /// </summary>
    private bool gHasEngineSupportForEncounters;
    private bool gIsCurrentPlayerDead;
    /// <summary>
    /// Tells the next pass to clear the encounter list so the whole log is regrouped under the
    /// engine rules.
    /// </summary>
    private bool gClearLogListBeforeBegin;

    //Do not use directly, because no atomic access is done
    private int gCurrentPlayerRaidIndex;
    /// <summary>
    /// The shared encounter list holds a reference to this object through the cleared callback
    /// until Dispose removes it.
    /// </summary>
    public GenEncounterListFromCombat(LogStorage iLogStorage) {
      gRaidDeath = new List<stEntityInfo>();
      gRaidStatus = new List<stPlayerEncStatus>();
      gLogStorge = iLogStorage;
      gCurrentPlayerInfo = iLogStorage.CurrentPlayer;
      gEncounterGenerationInfo = new stEncounterGenerationInfo();
      EntityLists.gEncounterList.cbEncounterListCleared += EncounterListCleared;
    }

    public void Dispose() {
      if(EntityLists.gEncounterList.cbEncounterListCleared != null) {
        EntityLists.gEncounterList.cbEncounterListCleared -= EncounterListCleared;
      }
      gRaidStatus = null;
      gRaidDeath= null;
    }

    /// <summary>
    /// Resets per-list state so numbering and death tracking restart with an empty list. gRaidDeath
    /// is not touched here.
    /// </summary>
    private void EncounterListCleared() {
      gRaidStatus.Clear();
      gLastEncounterIndex = 0;
      gIsCurrentPlayerDead = false;
      gEncounterGenerationInfo.LastEncounterWasForced = false;
    }

    public stEncounterGenerationInfo EncounterGenInfo {
      get { return gEncounterGenerationInfo; }
    }

    public bool RealTimeParserActive {
      get { return gRealTimeParserActive; }
      set { gRealTimeParserActive = value; }
    }

    //Since the encounter list info is gotten from different sources we need to get a current player to base the generation from
    // update since a new log have been added
    public void DoEncounterGeneration() {
      if(gLogStorge.Logs.Count==0) {
        return;
      }

      // This clear happens before the encounter-list lock is taken.
      if(gClearLogListBeforeBegin) {
				gClearLogListBeforeBegin = false;
				EntityLists.gEncounterList.Clear();
      }

      // Held for the whole scan. Every exit path must call Monitor.Exit, as the engine-marker
      // branch does before recursing.
      Monitor.Enter(EntityLists.gEncounterList.LockObject);
      int RaidSize = EntityLists.gRaidList.Count;
      bool EncounterInProgress = false;
      bool BossEncounter = false;
      bool SubBossEncounter = false;
      bool PVPEncounter = false;
      bool TrashKilled = false;
      bool BossKilled = false;
      bool RemovePrevEncounter = false;
      string BossName = "";
      int TrashActions = 0;
      DateTime LastCombatAction = DateTime.Now;
      stEncounter NewEncounter = new stEncounter();
      stEntityInfo BossID = new stEntityInfo();
      int FirstLogIndex = 0;
      // Group combat lines needed per group member to keep an encounter. With a group of 6, 30 or
      // fewer such lines reject it.
      const int TrashKillAction = 5;
      stDPSInfoRaidEncounter DPSInfo = new stDPSInfoRaidEncounter();

      if(gRealTimeParserActive) {
        //In case we are about to update an EncInProgress
        if(EntityLists.gEncounterList.Count != 0) {
          // An encounter closed only by the end of the log is dropped and rebuilt, since more
          // lines may have arrived. Its number is given back, so the rebuilt one reuses it.
          if(gEncounterGenerationInfo.LastEncounterWasForced && gLastEncounterIndex > 0) {
            gRealTimeLastEventUpdateTime = DateTime.Now;
            gEncounterGenerationInfo.LastEncounterWasForced = false;
            RemovePrevEncounter=true;
            gLastEncounterIndex--;
          }

          if(EntityLists.gEncounterList.Count != 0) {
            NewEncounter = EntityLists.gEncounterList.GetItem(EntityLists.gEncounterList.Count - 1);

            if(RemovePrevEncounter) {
              // Restart from the first line of the removed encounter so it is rebuilt whole;
              // otherwise start after the last line already assigned.
              FirstLogIndex = NewEncounter.LogIndexes[0];
            } else {
              FirstLogIndex = NewEncounter.LogIndexes[NewEncounter.LogIndexes.Count - 1] + 1;
            }

            // Only the start index was needed; a fresh record keeps the old encounter's data out
            // of the new one.
            NewEncounter = new stEncounter();
          } else {
            FirstLogIndex = 0;
          }
        }
      }

      // Resets to 15 after each kept encounter; boss lines raise it to 30.
      int CurrentMinTimeBetweenEncounters = MinTimeBetweenEncounters;
      for(int i = FirstLogIndex; i < gLogStorge.Logs.Count; i++) {
        stLogItem CurrentLogItem = gLogStorge.Logs[i];
        // -1 means the entity is not in the group.
        int AttackerRaidIndex = EntityLists.gRaidList.GetItemIndex(CurrentLogItem.Attacker);
        int VictimRaidIndex = EntityLists.gRaidList.GetItemIndex(CurrentLogItem.Victim);

        // The first engine marker aborts this pass. The lock is released, engine mode is switched
        // on, and a clear is requested. A recursive call then regroups the log, and this pass
        // returns without touching the lock again.
        if(!gHasEngineSupportForEncounters) {
          if(CurrentLogItem.ActionType == eActionType.EncounterStart || CurrentLogItem.ActionType == eActionType.EncounterEnd) {
            Monitor.Exit(EntityLists.gEncounterList.LockObject);
            gClearLogListBeforeBegin=true;
            gHasEngineSupportForEncounters=true;
            DoEncounterGeneration();
         
            return;
          }
        }

        // Only lines that touch a group member or are engine markers take part in encounters; all
        // other lines are skipped and get no encounter. The log's last line is let in, so it closes
        // the open encounter.
        if(AttackerRaidIndex != -1 || VictimRaidIndex != -1 || CurrentLogItem.ActionType == eActionType.EncounterEnd || CurrentLogItem.ActionType == eActionType.EncounterStart || i == gLogStorge.Logs.Count - 1) {
          // Runs before the open and close tests, so a death on this line already counts toward
          // the dead-player and wipe checks below.
          UpdatePlayerStatus(
            EntityLists.gEncounterList.Count,
            AttackerRaidIndex, CurrentLogItem.Attacker,
            VictimRaidIndex, CurrentLogItem.Victim,
            CurrentLogItem.ActionType,
            CurrentLogItem.LogTime);

          if(!EncounterInProgress) {
            // A Died line opens an encounter even when the attacker and victim are the same. PVP
            // starts as true and is cleared later by any NPC or unknown entity.
            if(AoCLogUtils.IsCombatEvent(CurrentLogItem.ActionType)
                && !(CurrentLogItem.Attacker == CurrentLogItem.Victim && CurrentLogItem.ActionType != eActionType.Died)  //Block selfharming damage
              ) {
              EncounterInProgress = true;
              LastCombatAction = CurrentLogItem.LogTime;
              BossEncounter = false;
              SubBossEncounter = false;
              TrashKilled = false;
              BossKilled = false;
              PVPEncounter = true;
              TrashActions = 0;
              NewEncounter = new stEncounter();
              NewEncounter.Type = eEncounterType.Unkown;
              NewEncounter.LogIndexes = new List<int>();
              // The ID is the list count at the start, so it matches the position the encounter
              // takes when appended; a resumed encounter keeps the position of the one it replaces.
              NewEncounter.EncounterID = RemovePrevEncounter ? EntityLists.gEncounterList.Count - 1 : EntityLists.gEncounterList.Count;

              NewEncounter.LogIndexes.Add(i); //Mark the first event
            }
          } else {
            //Terrible way of getting a monster in combat, try to do this better
            bool CanSplitEncounter = false;
            // Time-gap splitting is allowed without engine markers, or with them while the current
            // player is dead. Otherwise only an engine end or start marker or the end of the log
            // closes the encounter, plus the low-activity rule.
            if(!gHasEngineSupportForEncounters || gIsCurrentPlayerDead) {
              if(gHasEngineSupportForEncounters) {
                CanSplitEncounter = true;
              } else {
                CanSplitEncounter = true;
              }
            }

            TimeSpan EncounterTimeSpan = CurrentLogItem.LogTime - LastCombatAction;
            // MinValue is kept when no line is recorded; its negative seconds make both duration
            // tests fail.
            TimeSpan NewEncounterTimeSpan = TimeSpan.MinValue;
            if(NewEncounter.LogIndexes.Count > 0) {
              NewEncounterTimeSpan = CurrentLogItem.LogTime - gLogStorge.Logs[NewEncounter.LogIndexes[0]].LogTime;
            }

            // A time gap ends the encounter before this line, which opens the next one.
            bool GapClose = CanSplitEncounter && EncounterTimeSpan.TotalSeconds > CurrentMinTimeBetweenEncounters;
            // The encounter closes on any of five conditions. The first is a gap longer than the
            // current limit, for example last group combat at 10:00:00 and this line at 10:00:16.
            // The others are an engine end marker, the last log line, a combat line arriving more
            // than 15s after the start with at most 10 group combat lines, and an engine start
            // marker after 15s. The last two always compare against the fixed 15s.
            if(GapClose
               || (!CanSplitEncounter && CurrentLogItem.ActionType==eActionType.EncounterEnd)
               || (i==gLogStorge.Logs.Count-1)
               || (NewEncounterTimeSpan.TotalSeconds > MinTimeBetweenEncounters
                 && TrashActions <= 10
                 && AoCLogUtils.IsCombatEvent(CurrentLogItem.ActionType))
               || (!CanSplitEncounter 
                 && NewEncounterTimeSpan.TotalSeconds > MinTimeBetweenEncounters 
                 && CurrentLogItem.ActionType==eActionType.EncounterStart)
              ) {

              #region Cleanup after encounter and apply data to logitems
              // Counted before the validity test and undone below if the encounter is rejected.
              gLastEncounterIndex++;
              EncounterInProgress = false;
              int LogItemIndex = NewEncounter.LogIndexes[0];
              NewEncounter.StartTime = gLogStorge.Logs[LogItemIndex].LogTime;
              LogItemIndex = NewEncounter.LogIndexes[NewEncounter.LogIndexes.Count - 1];
              NewEncounter.EndTime = gLogStorge.Logs[LogItemIndex].LogTime;
              EncounterTimeSpan = NewEncounter.EndTime - NewEncounter.StartTime;

              //Too short to be a valid encounter and count as a kill
              if((EncounterTimeSpan.TotalSeconds <= 2 && !TrashKilled) || TrashActions <= TrashKillAction * EntityLists.gRaidList.Count) {
                EncounterInProgress = false;
                gLastEncounterIndex--;
                // After a gap, the current line is scanned again so it can open the next
                // encounter; otherwise it is consumed.
                if(GapClose) {
                  i--;
                }
              } else {
                DateTime CurrentLogTime = CurrentLogItem.LogTime;
                // This moves the outer loop index forward, so lines sharing the closing timestamp
                // are not scanned again as the start of a new encounter. After a time gap the
                // closing line opens the next encounter, so it is scanned again.
                for(; !GapClose && i < gLogStorge.Logs.Count; i++) {
                  //All events that happens in the exact moment marks the end of the encounter
                  if(gLogStorge.Logs[i].LogTime != CurrentLogTime) {
                    break;
                  } else {
                    NewEncounter.LogIndexes.Add(i);
                  }
                }
                i--;

                int FirstEncounterIndex = NewEncounter.LogIndexes[0];
                // The range runs up to the outer loop's line: the closing moment's last line or,
                // after a time gap, the line before the one opening the next fight.
                int LastEncounterIndex = i;

                NewEncounter.LogIndexes.Clear();
                // The list is rebuilt as the full range from first to last line, so lines that
                // never passed the group filter also get this encounter's ID.
                for(int InnerEncloop = FirstEncounterIndex; InnerEncloop <= LastEncounterIndex; InnerEncloop++) {
                  NewEncounter.LogIndexes.Add(InnerEncloop);
                }
                // The name below still uses the duration measured before the closing lines were
                // added.
                NewEncounter.EndTime = gLogStorge.Logs[LastEncounterIndex].LogTime;

                 
                if(BossEncounter || SubBossEncounter) {
                  // Produces a name like "<boss name> - <duration text>", with " (Killed)" added
                  // when the tracked boss died.
                  NewEncounter.Name = BossName + " - " + GSStringUtils.GetTimeSpanString(EncounterTimeSpan);
                  if(BossKilled) {
                    NewEncounter.Type = eEncounterType.BossKilled;
                    NewEncounter.Name += " (Killed)";
                  } else {
                    NewEncounter.Type = eEncounterType.Boss;
                  }
                } else if(PVPEncounter) {
                  NewEncounter.Type = eEncounterType.PVP;
                  NewEncounter.Name = "PVP " + gLastEncounterIndex;
                } else if(TrashActions <= TrashKillAction * EntityLists.gRaidList.Count) {
                  NewEncounter.Type = eEncounterType.NoneCombat;
                  NewEncounter.Name = "Resting encounter " + gLastEncounterIndex;
                } else {
                  NewEncounter.Type = eEncounterType.Trash;
                  NewEncounter.Name = "Trash " + gLastEncounterIndex;
                }

                // IsWipe counts the group deaths gathered since the last kept encounter.
                if(IsWipe(CurrentLogItem.LogTime)) {
                  NewEncounter.Name += " (Wipe)";
                }

                // Each line in the range gets the ID and is stored back at its own index.
                foreach(int TmpLogItemIndex in NewEncounter.LogIndexes) {
                  stLogItem TmpLogItem = gLogStorge.Logs[TmpLogItemIndex];
                  TmpLogItem.EncounterID = NewEncounter.EncounterID;
                  gLogStorge.AddLogItem(TmpLogItem, TmpLogItemIndex, true);
                }
                #endregion

                // A close at the log's last line marks the encounter as forced, so the next
                // real-time pass rebuilds it.
                if(i == gLogStorge.Logs.Count - 1) {
                  //The log entries might continue and a new encounter resumed at a later time
                  gEncounterGenerationInfo.LastEncounterWasForced = true;
                } else {
                  gEncounterGenerationInfo.LastEncounterWasForced = false;
                }

                // A rebuilt encounter goes through InsertIntoLast in place of the one removed; new
                // ones are appended.
                if(!RemovePrevEncounter) {
                  EntityLists.gEncounterList.AddItem(NewEncounter);
                } else {
                  EntityLists.gEncounterList.InsertIntoLast(NewEncounter);
                }

                if(gHasEngineSupportForEncounters) {
                  CanSplitEncounter = false;
                }

                RemovePrevEncounter = false;
                //Reset to right value, since engine might not support encounters or could be other things like an unknown network struct
                CurrentMinTimeBetweenEncounters = MinTimeBetweenEncounters;
                // Deaths are cleared only when an encounter is kept, so deaths in a rejected
                // encounter carry into the next one.
                gRaidDeath.Clear();
              }
            } else {
              //Encounter continues, so we cache some data here
              if(PVPEncounter) {
                //If an NPC takes part it is not a PVP encounter
                if(AoCLogUtils.IsEntityNPC(CurrentLogItem.Victim.EntType, false) || AoCLogUtils.IsEntityNPC(CurrentLogItem.Attacker.EntType, false)) {
                  PVPEncounter = false;
                }
              }

              if(PVPEncounter) {
                if(CurrentLogItem.Victim.EntType == eEntityType.Unkown || CurrentLogItem.Attacker.EntType == eEntityType.Unkown) {
                  PVPEncounter = false;
                }
              }

              // Only Damage lines detect a boss. If both sides are bosses, the attacker is checked
              // last and supplies the name and ID.
              if(!BossEncounter && CurrentLogItem.ActionType == eActionType.Damage) {
                if(CurrentLogItem.Victim.EntType == eEntityType.NPCBoss || CurrentLogItem.Attacker.EntType == eEntityType.NPCBoss) {
                  if(CurrentLogItem.Victim.EntType == eEntityType.NPCBoss) {
                    BossName = EntityLists.gNPCList.GetName(CurrentLogItem.Victim.EntIndex);
                    BossID = CurrentLogItem.Victim;
                    CurrentMinTimeBetweenEncounters = 30;
                  }

                  if(CurrentLogItem.Attacker.EntType == eEntityType.NPCBoss) {
                    BossName = EntityLists.gNPCList.GetName(CurrentLogItem.Attacker.EntIndex);
                    BossID = CurrentLogItem.Attacker;
                    CurrentMinTimeBetweenEncounters = 30;
                  }

                  BossKilled = false;
                  BossEncounter = true;
                  PVPEncounter = false;
                }
              }

              // Because this only sets SubBossEncounter, later sub-boss lines keep replacing the
              // name with the latest one, and a real boss can still take over.
              if(!BossEncounter && CurrentLogItem.ActionType == eActionType.Damage) {
                if(CurrentLogItem.Victim.EntType == eEntityType.NPCSubBoss || CurrentLogItem.Attacker.EntType == eEntityType.NPCSubBoss) {
                  if(CurrentLogItem.Victim.EntType == eEntityType.NPCSubBoss) {
                    BossName = EntityLists.gNPCList.GetName(CurrentLogItem.Victim.EntIndex);
                    BossID = CurrentLogItem.Victim;
                    CurrentMinTimeBetweenEncounters = 30;
                  }

                  if(CurrentLogItem.Attacker.EntType == eEntityType.NPCSubBoss) {
                    BossName = EntityLists.gNPCList.GetName(CurrentLogItem.Attacker.EntIndex);
                    BossID = CurrentLogItem.Attacker;
                    CurrentMinTimeBetweenEncounters = 30;
                  }

                  SubBossEncounter = true;
                  PVPEncounter = false;
                }
              }

              if(!BossKilled) {
                if(CurrentLogItem.ActionType == eActionType.Died && CurrentLogItem.Victim == BossID) {
                  BossKilled = true;
                }
              }

              // This flag is set by the death of a group member. It lets an encounter of 2s or
              // less pass the duration test.
              if(!TrashKilled) {
                if(CurrentLogItem.ActionType == eActionType.Died && VictimRaidIndex != -1) {
                  TrashKilled = true;
                }
              }

              // Only group combat lines extend the gap timer and count toward the activity
              // thresholds.
              if(AoCLogUtils.IsCombatEvent(CurrentLogItem.ActionType)) {
                if(AttackerRaidIndex != -1 || VictimRaidIndex != -1) {
                  LastCombatAction = CurrentLogItem.LogTime;
                  TrashActions++;
                }
              }

              // Lines that close an encounter are not added here; the closing loop and the range
              // rebuild cover them.
              NewEncounter.LogIndexes.Add(i);
            }
          }
        }
      }
      System.Threading.Monitor.Exit(EntityLists.gEncounterList.LockObject);
    }

    /// <summary>
    /// Tallies a log line into RaidDPS, counting only the side that is a group member: blocks,
    /// parries, absorbs and interrupts by the group, damage dealt and taken, and heals given. Other
    /// action types add nothing.
    /// </summary>
    private void UpdateDPSInfo(int AttackerRaidIndex, int VictimRaidIndex, ref stDPSInfoRaidEncounter RaidDPS, ref stLogItem LogLine) {
      switch(LogLine.ActionType) {
        case eActionType.Parried:
        case eActionType.Blocked:
        case eActionType.Absorbed:
        case eActionType.Interrupted:
          if(AttackerRaidIndex != -1) {
            RaidDPS.AttacksBlocked++;
          }
          break;
        case eActionType.Damage:
          if(AttackerRaidIndex != -1) {
            RaidDPS.Attacks++;
          }

          if(VictimRaidIndex != -1) {
            RaidDPS.AttacksTaken++;
          }
          break;
        case eActionType.Heal:
          if(AttackerRaidIndex != -1) {
            RaidDPS.Healing++;
          }
          break;
        case eActionType.XPOrSkillPoints:
          break;
        case eActionType.SpellStolen:
          break;
        case eActionType.Buff:
        case eActionType.Debuff:
          break;
      }
    }

    /// <summary>
    /// Entries whose entity left the group are removed first. A wipe means the distinct group
    /// deaths since the last kept encounter are at least 90% of the tracked entries; for example, 9
    /// of 10 is a wipe. With no entries and no deaths the ratio is NaN and the test is false.
    /// </summary>
    private bool IsWipe(DateTime LogTime) {
      int AliveCount = 0;
      for(int i = 0; i < gRaidStatus.Count; i++) {
        if(EntityLists.gRaidList.GetItemIndex(gRaidStatus[i].EntInfo) == -1) {
          gRaidStatus.RemoveAt(i);
          i = 0;
          continue;
        }

        if((LogTime - gRaidStatus[i].LastActiviy).TotalMinutes >= 2 || !gRaidStatus[i].IsAlive) {
          AliveCount++;
        }
      }

      double WipePercentage = ((double)gRaidDeath.Count / ((double)gRaidStatus.Count)) * 100;
      if(WipePercentage >= 90) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Ignores lines with no group member. It grows gRaidStatus when a group index is past its end
    /// and records which entity owns each slot. It revives members acting more than 15s after their
    /// death and marks deaths, adding each dead entity to gRaidDeath once. LogTime is the line's
    /// time.
    /// </summary>
    private void UpdatePlayerStatus(int EncounterIndex, int AttackerRaidIndex, stEntityInfo AttackerEntInfo, int VictimRaidIndex, stEntityInfo VictimEntInfo, eActionType ActionType, DateTime LogTime) {
      if(AttackerRaidIndex == -1 && VictimRaidIndex == -1) {
        return;
      }

      gCurrentPlayerRaidIndex = EntityLists.gRaidList.GetItemIndex(gCurrentPlayerInfo);

      #region FixSizeProblem
      int MaxListIndex = VictimRaidIndex;
      if(AttackerRaidIndex > MaxListIndex) {
        MaxListIndex = AttackerRaidIndex;
      }

      // Example: 3 entries, a group of 5 and index 4 add 2 entries, so the list matches the
      // group's size.
      if(MaxListIndex >= gRaidStatus.Count) {
        int StateSizeDiff = EntityLists.gRaidList.Count - gRaidStatus.Count;
        for(int i = 0; i < StateSizeDiff; i++) {
          stPlayerEncStatus NewStatus = new stPlayerEncStatus();
          NewStatus.IsAlive = false;
          NewStatus.LastActiviy = DateTime.MinValue;
          gRaidStatus.Add(NewStatus);
        }
      }

      if(AttackerRaidIndex != -1) {
        // A slot whose entity changed, including a new default slot, is reset to alive with this
        // line's time.
        if(gRaidStatus[AttackerRaidIndex].EntInfo != AttackerEntInfo) {
          gRaidStatus[AttackerRaidIndex].EntInfo = AttackerEntInfo;
          gRaidStatus[AttackerRaidIndex].IsAlive = true;
          gRaidStatus[AttackerRaidIndex].LastActiviy = LogTime;
        }
      }

      if(VictimRaidIndex != -1) {
        if(gRaidStatus[VictimRaidIndex].EntInfo != VictimEntInfo) {
          gRaidStatus[VictimRaidIndex].EntInfo = VictimEntInfo;
          gRaidStatus[VictimRaidIndex].IsAlive = true;
          gRaidStatus[VictimRaidIndex].LastActiviy = LogTime;
        }
      }
      #endregion

      switch(ActionType) {
        case eActionType.Damage:
        case eActionType.Heal:
        case eActionType.Debuff:
        case eActionType.Cast:
        case eActionType.CastStart:
          if(AttackerRaidIndex != -1) {
            // Actions within 15s of a death do not revive the member, so lines logged around the
            // death keep them dead.
            if(!gRaidStatus[AttackerRaidIndex].IsAlive && LogTime > gRaidStatus[AttackerRaidIndex].DeathTime.AddSeconds(15)) {
              gRaidStatus[AttackerRaidIndex].IsAlive = true;
              gRaidStatus[AttackerRaidIndex].LastActiviy = LogTime;
              if(gCurrentPlayerRaidIndex == AttackerRaidIndex) {
                gIsCurrentPlayerDead = false;
              }
            }
          }

          if(VictimRaidIndex != -1 && !gRaidStatus[VictimRaidIndex].IsAlive && LogTime > gRaidStatus[VictimRaidIndex].DeathTime.AddSeconds(15)) {
            gRaidStatus[VictimRaidIndex].IsAlive = true;
            gRaidStatus[VictimRaidIndex].LastActiviy = LogTime;
            if(gCurrentPlayerRaidIndex == VictimRaidIndex) {
              gIsCurrentPlayerDead = false;
            }
          }
          break;
        case eActionType.Resurrect:
          // A resurrect also needs more than 15s since the death before it counts.
          if(VictimRaidIndex != -1 && !gRaidStatus[VictimRaidIndex].IsAlive && LogTime > gRaidStatus[VictimRaidIndex].DeathTime.AddSeconds(15)) {
            gRaidStatus[VictimRaidIndex].IsAlive = true;
            gRaidStatus[VictimRaidIndex].LastActiviy = LogTime;
            if(gCurrentPlayerRaidIndex == VictimRaidIndex) {
              gIsCurrentPlayerDead = false;
            }
          }
          break;
        case eActionType.Died:
          if(VictimRaidIndex != -1) {
            // Only an alive-to-dead change is recorded, so repeated Died lines for the same member
            // are ignored.
            if(gRaidStatus[VictimRaidIndex].IsAlive) {
              if(gCurrentPlayerRaidIndex == VictimRaidIndex) {
                gIsCurrentPlayerDead = true;
              }

              gRaidStatus[VictimRaidIndex].IsAlive = false;
              gRaidStatus[VictimRaidIndex].DeathTime = LogTime;
              gRaidStatus[VictimRaidIndex].LastDeathEncounter = EncounterIndex;
              if(!gRaidDeath.Contains(gRaidStatus[VictimRaidIndex].EntInfo)) {
                gRaidDeath.Add(gRaidStatus[VictimRaidIndex].EntInfo);
              }
            }
          }
          break;
        default:
          break;
      }
    }
  }

  public class stDPSInfoRaidEncounter {
    public int BuffsDone;
    public int BuffsTaken;
    public int DebuffTaken;
    public int DebuffDone;
    public int Attacks;
    public int AttacksBlocked; //Blocks and also misses and yellow spells that are blocked/interrupted/parry etc
    public int AttacksTaken;
    public int Healing;
  }

  /// <summary>
  /// One per group slot; EntInfo holds the entity currently in that slot, so a changed entity
  /// resets its state.
  /// </summary>
  internal class stPlayerEncStatus {
    public stEntityInfo EntInfo;
    public bool IsAlive;
    public DateTime DeathTime;
    public int LastDeathEncounter; //Encounter index when the player died
    public DateTime LastActiviy;
  }
}
