/*
 * Builds a ranked per-entity table from a game log for one statistic at a time: damage or healing,
 * done or taken, deaths, or who acted in the last moments. ParseLogs picks a generator by
 * StatsType, and each generator reads only the entries added since the previous call, adding them
 * into a persistent list through GetItemIndex. CanSkipLogLine, IsPartyMember and the settings
 * flags decide which entries count. The public List is then replaced by a trimmed copy, so the
 * accumulated totals carry over to the next call; setting RequiresClearing restarts from the first
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GuildStats_Shared_All;
using GameLogParser.AoC;

namespace GameLogParser.Stats
{
    public class stTopXStats
    {
        /// <summary>
        /// Sum of values from abilities of Filtered type, kept apart from Value so that they affect
        /// neither the ranking nor TotalValue.
        /// </summary>
        public int AbilityFilterValue;
        /// <summary>
        /// The ranking key that SortByHighestValue orders by, descending.
        /// </summary>
        public int Value;
        public stEntityInfo EntInfo;
        /// <summary>
        /// Log time of the last entry counted for this entity.
        /// </summary>
        public DateTime LastTimeInCombat;
    }

    public class StatsGenTopX : IDisposable
    {
        private stEntityInfo gCurrentPlayer;
        private stEntityInfo[] gPartyList;
        /// <summary>
        /// The list that callers see; after each ParseLogs call it is a trimmed copy, not the
        /// accumulator.
        /// </summary>
        private List<stTopXStats> gStatsList;
        /// <summary>
        /// Accumulates rows across calls; the constructor makes both fields point at the same list
        /// until the first ParseLogs call.
        /// </summary>
        private List<stTopXStats> gAllStatsList;
        private eStatsSortMethod gStatsType;
        private DateTime gLastPlayerAction;
        stStatsSettings gGameStatsSettings;
        /// <summary>
        /// Running sum across all rows, excluding ability-filtered values; for deaths it is the
        /// death count.
        /// </summary>
        int gTotalValue;
        /// <summary>
        /// First log index that the next call will read; everything before it has already been
        /// counted.
        /// </summary>
        int gStartParseIndex;
        int gEndParseIndex;
        bool gRequiresClearing;
        #region Constructor

        public StatsGenTopX()
        {
            gStatsList = new List<stTopXStats>();
            gAllStatsList = gStatsList;

            this.gStartParseIndex = 0;
            this.gTotalValue = 0;
            this.gRequiresClearing = false;

        }
        #endregion

        #region Access Functions

        public stStatsSettings GameStatsSettings
        {
            get { return this.gGameStatsSettings; }
            set { this.gGameStatsSettings = value; }
        }

        public bool RequiresClearing { get { return this.gRequiresClearing; } set { this.gRequiresClearing = value; } }
        public stEntityInfo CurrentPlayer { get { return this.gCurrentPlayer; } set { this.gCurrentPlayer = value; } }
        public DateTime LastPlayerActivity { get { return this.gLastPlayerAction; } }

        public List<stTopXStats> List { get { return this.gStatsList; } }
        public stEntityInfo[] PartyList { get { return this.gPartyList; } set { this.gPartyList = value; } }

        public int TotalValue { get { return this.gTotalValue; } }
        public eStatsSortMethod StatsType { get { return this.gStatsType; } set { this.gStatsType = value; } }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes of this instance and free's its memory
        /// </summary>
        public void Dispose()
        {
            // After this, the List property returns null.
            if (gPartyList != null)
                this.gPartyList = null;

            if (gStatsList != null)
            {
                this.gStatsList.Clear();
                this.gStatsList.TrimExcess();
                this.gStatsList = null;
            }
        }

        #endregion

        public void ParseLogs(List<stLogItem> Logs)
        {
            // Generators write to the accumulator, so it is put back in place before they run.
            this.gStatsList = this.gAllStatsList;

            // A reset puts the read index back to zero and empties the accumulator, so the whole
            // log is counted again on this call.
            if (this.gRequiresClearing)
            {
                this.gStartParseIndex = 0;
                this.gTotalValue = 0;
                this.gStatsList.Clear();
                gLastPlayerAction = DateTime.MinValue;
                this.gRequiresClearing = false;
            }

            this.gEndParseIndex = Logs.Count;
            switch (this.gStatsType)
            {
                case eStatsSortMethod.DamageDone:
                    GenerateDmgDoneList(Logs);
                    break;
                case eStatsSortMethod.DamageTaken:
                    GenerateDmgTakenList(Logs);
                    break;
                case eStatsSortMethod.HealingDone:
                    GenerateHealingDoneList(Logs);
                    break;
                case eStatsSortMethod.HealingTaken:
                    GenerateHealingTakenList(Logs);
                    break;
                case eStatsSortMethod.Deaths:
                    GenerateDeathsList(Logs);
                    break;
                case eStatsSortMethod.RealTimeDone:
                    RealTimeDoneList(Logs);
                    break;
            }
            // Entries before this index are not read again, so later edits to them are not
            // reflected unless RequiresClearing is set.
            this.gStartParseIndex = Logs.Count;

            // The copy holds the same row objects, but removing rows from it below leaves the
            // accumulator complete for the next call.
            this.gStatsList = new List<stTopXStats>(this.gAllStatsList);

            // Scans backwards for the newest entry where the current player is the attacker; if
            // none is found, LastPlayerActivity keeps its earlier value.
            for (int i = Logs.Count - 1; i > 0; i--)
            {
                if (Logs[i].Attacker == gCurrentPlayer)
                {
                    gLastPlayerAction = Logs[i].LogTime;
                    break;
                }
            }

            // A TopXDisplayNum of zero disables trimming, so every row is kept.
            if (this.gGameStatsSettings.TopXDisplayNum != 0)
            {
                // Find user (current player)
                int CurrentPlayerPos = -1;
                for (int i = 0; i < gStatsList.Count; i++)
                {
                    if (gStatsList[i].EntInfo == gCurrentPlayer)
                    {
                        CurrentPlayerPos = i;
                        break;
                    }
                }

                if (gGameStatsSettings.TopXDisplayNum != 0 && gGameStatsSettings.TopXDisplayNum < gStatsList.Count)
                {
                    // When the player is absent or already ranks within the first N rows, the list
                    // is simply cut to N rows.
                    if (CurrentPlayerPos == -1 || CurrentPlayerPos < gGameStatsSettings.TopXDisplayNum)
                        gStatsList.RemoveRange(gGameStatsSettings.TopXDisplayNum, gStatsList.Count - gGameStatsSettings.TopXDisplayNum);
                    else
                    {
                        // Keeps N-1 top rows plus the player. Example: with N = 3, ten rows and
                        // the player at index 6, CharListMax = 2 and distance = 4, so rows 2 to 5
                        // are removed and the player moves to index 2; the second removal then
                        // drops every row from index 3 on, leaving the two leaders and the player.
                        int CharListMax = gGameStatsSettings.TopXDisplayNum - 1;
                        int distance = CurrentPlayerPos - CharListMax;
                        
                        gStatsList.RemoveRange(CharListMax, distance);
                        gStatsList.RemoveRange(gGameStatsSettings.TopXDisplayNum, gStatsList.Count - gGameStatsSettings.TopXDisplayNum);
                    }
                }
            }
        }

        /// <summary>
        /// Each Died entry adds one to the victim's Value and to the total, subject to the party
        /// and entity-type filters.
        /// </summary>
        private void GenerateDeathsList(List<stLogItem> Logs)
        {
            int i, TempIndex;
            for (i = this.gStartParseIndex; i < this.gEndParseIndex; i++)
            {
                if (Logs[i].ActionType != eActionType.Died)
                    continue;

                if (gGameStatsSettings.PartyFilter && !IsPartyMember(Logs[i].Victim))
                    continue;

                if (CanSkipLogLine(Logs[i].Victim))
                    continue;

                TempIndex = GetItemIndex(Logs[i].Victim);
                if (TempIndex == -2)
                    continue;

                this.gTotalValue++;
                gStatsList[TempIndex].Value++;
                gStatsList[TempIndex].LastTimeInCombat = Logs[i].LogTime;
            }

            gStatsList.Sort(SortByHighestValue);
        }

        /// <summary>
        /// Heals are credited to the healer (the attacker). Filtered abilities go to
        /// AbilityFilterValue, and overheal entries are dropped only when HideOverhealAndDamage is
        /// set.
        /// </summary>
        private void GenerateHealingDoneList(List<stLogItem> Logs)
        {
            int i, TempIndex;
            for (i = this.gStartParseIndex; i < this.gEndParseIndex; i++)
            {
                if (Logs[i].ActionType != eActionType.Heal)
                    continue;
                if (gGameStatsSettings.HideSelfInflicted && Logs[i].Victim == Logs[i].Attacker)
                    continue;

                if (CanSkipLogLine(Logs[i].Attacker))
                    continue;

                if (gGameStatsSettings.PartyFilter && !IsPartyMember(Logs[i].Attacker))
                    continue;

                if (gGameStatsSettings.HideOverhealAndDamage && ((Logs[i]).ExtraInfo & eExtraInfo.OverHealing) == eExtraInfo.OverHealing)
                    continue;

                TempIndex = GetItemIndex(Logs[i].Attacker);
                if (TempIndex == -2)
                    continue;

                if (gGameStatsSettings.DoAbilityFilter && Logs[i].AbilityNameIndex != -1 && EntityLists.gAbilityList.GetAbilityType(Logs[i].AbilityNameIndex) == eAbilityType.Filtered)
                {
                    gStatsList[TempIndex].AbilityFilterValue += Logs[i].ActionValue;
                }
                else
                {
                    this.gTotalValue += Logs[i].ActionValue;
                    gStatsList[TempIndex].Value += Logs[i].ActionValue;
                }
                gStatsList[TempIndex].LastTimeInCombat = Logs[i].LogTime;
            }

            gStatsList.Sort(SortByHighestValue);
        }

        /// <summary>
        /// The same filters as healing done, but each heal is credited to the entity that received
        /// it.
        /// </summary>
        private void GenerateHealingTakenList(List<stLogItem> Logs)
        {
            int i, TempIndex;
            for (i = this.gStartParseIndex; i < this.gEndParseIndex; i++)
            {
                if (Logs[i].ActionType != eActionType.Heal)
                    continue;
                if (CanSkipLogLine(Logs[i].Victim))
                    continue;
                if (gGameStatsSettings.HideSelfInflicted && Logs[i].Victim == Logs[i].Attacker)
                    continue;
                if (gGameStatsSettings.PartyFilter && !IsPartyMember(Logs[i].Victim))
                    continue;
                if (gGameStatsSettings.HideOverhealAndDamage && ((Logs[i]).ExtraInfo & eExtraInfo.OverHealing) == eExtraInfo.OverHealing)
                    continue;

                TempIndex = GetItemIndex(Logs[i].Victim);
                if (TempIndex == -2)
                    continue;

                if (gGameStatsSettings.DoAbilityFilter && Logs[i].AbilityNameIndex != -1 && EntityLists.gAbilityList.GetAbilityType(Logs[i].AbilityNameIndex) == eAbilityType.Filtered)
                {
                    gStatsList[TempIndex].AbilityFilterValue += Logs[i].ActionValue;
                }
                else
                {
                    this.gTotalValue += Logs[i].ActionValue;
                    gStatsList[TempIndex].Value += Logs[i].ActionValue;
                }
                gStatsList[TempIndex].LastTimeInCombat = Logs[i].LogTime;
            }

            gStatsList.Sort(SortByHighestValue);
        }

        /// <summary>
        /// Both Damage and Debuff entries count, and zero-value entries are skipped. GetItemIndex
        /// runs before the self-inflicted and over-damage checks, so an entity that only has such
        /// entries still gets a row with a Value of zero.
        /// </summary>
        private void GenerateDmgDoneList(List<stLogItem> Logs)
        {
            for (int i = this.gStartParseIndex; i < this.gEndParseIndex; i++)
            {
                if (gGameStatsSettings.PartyFilter && !IsPartyMember(Logs[i].Attacker))
                    continue;

                if (Logs[i].ActionValue == 0)
                    continue;
                if (CanSkipLogLine(Logs[i].Attacker))
                    continue;
                if (Logs[i].ActionType != eActionType.Damage && Logs[i].ActionType != eActionType.Debuff)
                    continue;

                int TempIndex = GetItemIndex(Logs[i].Attacker);
                if (TempIndex == -2)
                    continue;

                if (gGameStatsSettings.HideSelfInflicted && Logs[i].Victim == Logs[i].Attacker)
                    continue;

                if (gGameStatsSettings.HideOverhealAndDamage && ((Logs[i]).ExtraInfo & eExtraInfo.OverDamage) == eExtraInfo.OverDamage)
                    continue;

                if (gGameStatsSettings.DoAbilityFilter && Logs[i].AbilityNameIndex != -1 && EntityLists.gAbilityList.GetAbilityType(Logs[i].AbilityNameIndex) == eAbilityType.Filtered)
                {
                    gStatsList[TempIndex].AbilityFilterValue += Logs[i].ActionValue;
                }
                else
                {
                    this.gTotalValue += Logs[i].ActionValue;
                    gStatsList[TempIndex].Value += Logs[i].ActionValue;
                }
                gStatsList[TempIndex].LastTimeInCombat = Logs[i].LogTime;
            }

            gStatsList.Sort(SortByHighestValue);
        }

        /// <summary>
        /// Mirrors damage done, but credits the victim; entries with a value of zero are not
        /// skipped here.
        /// </summary>
        private void GenerateDmgTakenList(List<stLogItem> Logs)
        {
            for (int i = this.gStartParseIndex; i < this.gEndParseIndex; i++)
            {
                if (gGameStatsSettings.PartyFilter && !IsPartyMember(Logs[i].Victim))
                    continue;

                if (CanSkipLogLine(Logs[i].Victim))
                    continue;
                if (Logs[i].ActionType != eActionType.Damage && Logs[i].ActionType != eActionType.Debuff)
                    continue;

                int TempIndex = GetItemIndex(Logs[i].Victim);
                if (TempIndex == -2)
                    continue;

                if (gGameStatsSettings.HideSelfInflicted && Logs[i].Victim == Logs[i].Attacker)
                    continue;

                if (gGameStatsSettings.HideOverhealAndDamage && ((Logs[i]).ExtraInfo & eExtraInfo.OverDamage) == eExtraInfo.OverDamage)
                    continue;

                if (gGameStatsSettings.DoAbilityFilter && Logs[i].AbilityNameIndex != -1 && EntityLists.gAbilityList.GetAbilityType(Logs[i].AbilityNameIndex) == eAbilityType.Filtered)
                {
                    gStatsList[TempIndex].AbilityFilterValue += Logs[i].ActionValue;
                }
                else
                {
                    this.gTotalValue += Logs[i].ActionValue;
                    gStatsList[TempIndex].Value += Logs[i].ActionValue;
                }
                gStatsList[TempIndex].LastTimeInCombat = Logs[i].LogTime;
            }

            gStatsList.Sort(SortByHighestValue);
        }

        /// <summary>
        /// Rebuilds the accumulator from scratch with one zero-value row per entity active near the
        /// end of the log, and does no sorting. Rows follow the order in which entities are first
        /// seen going backwards, so the most recent actor comes first; TotalValue is left
        /// untouched.
        /// </summary>
        private void RealTimeDoneList(List<stLogItem> Logs)
        {
            gStatsList.Clear();
            DateTime CurrentBaseValue = DateTime.MinValue;

            bool BaseValueEntered = false;
            TimeSpan TempTimeSpan;

            int i;
            int TempIndex;
            List<stEntityInfo> RealTimeList= new List<stEntityInfo>();

            for (i = this.gEndParseIndex - 1;i > 0;i--)
            {
                if (!BaseValueEntered)
                {
                    CurrentBaseValue = Logs[i].LogTime;
                    BaseValueEntered = true;
                }


                // The newest entry read becomes the reference time. Example: newest at 12:00:05.9,
                // an entry at 12:00:04.0 gives 1.9 s, which truncates to 1 and is kept; one at
                // 12:00:03.9 gives 2 and ends the scan.
                TempTimeSpan = CurrentBaseValue - Logs[i].LogTime;

                // The whole span in seconds is compared, so a gap of a minute or more also stops
                // the scan.
                if ((int)TempTimeSpan.TotalSeconds > 1)
                    break;

                if (Logs[i].ActionValue == 0) continue;

                if (Logs[i].ActionType != eActionType.Damage
                    && Logs[i].ActionType != eActionType.Heal) continue;

                if (gGameStatsSettings.HideSelfInflicted && Logs[i].Victim == Logs[i].Attacker) continue;
                if (gGameStatsSettings.DoAbilityFilter && 
                    Logs[i].AbilityNameIndex != -1 &&
                    EntityLists.gAbilityList.GetAbilityType(Logs[i].AbilityNameIndex) == eAbilityType.Filtered)
                    continue;

                // With the party filter on, a party-member attacker is listed, or else a
                // party-member victim (for example one struck by an NPC). With the filter off,
                // only attackers not classed as NPCs are listed, and victims never are.
                if ((gGameStatsSettings.PartyFilter && IsPartyMember(Logs[i].Attacker)) || (!gGameStatsSettings.PartyFilter && !AoCLogUtils.IsEntityNPC(Logs[i].Attacker.EntType, gGameStatsSettings.MergePetsWithOwners)))
                {
                    TempIndex = RealTimeList.IndexOf(Logs[i].Attacker);
                    if (TempIndex == -1)
                        RealTimeList.Add(Logs[i].Attacker);
                }
                else if (gGameStatsSettings.PartyFilter && IsPartyMember(Logs[i].Victim))
                {
                    TempIndex = RealTimeList.IndexOf(Logs[i].Victim);
                    if (TempIndex == -1)
                        RealTimeList.Add(Logs[i].Victim);
                }
            }

            stTopXStats TempItem;
            for (i = 0; i < RealTimeList.Count; i++)
            {
                TempItem = new stTopXStats();
                TempItem.EntInfo = RealTimeList[i];
                gStatsList.Add(TempItem);
            }
        }

        /// <summary>
        /// Humans must appear in PartyList, which must be set before a party-filtered pass reaches
        /// a human entry. Pets count only when they have an owner and that owner is found in the
        /// raid list.
        /// </summary>
        private bool IsPartyMember(stEntityInfo EntInfo)
        {
            if (EntInfo.EntType != eEntityType.Human)
            {
                if (EntInfo.EntType != eEntityType.Pet)
                    return false;

                stEntityInfo OwnerEntInfo = EntityLists.gNPCList.GetOwnerEntity(EntInfo);
                if (OwnerEntInfo.EntType == eEntityType.None)
                    return false;

                if (EntityLists.gRaidList.GetItemIndex(OwnerEntInfo) == -1)
                    return false;

                return true;
            }

            int i;
            for (i = 0; i < gPartyList.Length; i++)
                if (gPartyList[i] == EntInfo) return true;

            return false;
        }

        /// <summary>
        /// Returns the row for an entity and appends a new zeroed row at the end when none exists.
        /// The value -2 means the entry must be ignored: a merged pet whose owner fails the party
        /// filter.
        /// </summary>
        private int GetItemIndex(stEntityInfo EntInfo)
        {
            if (this.gGameStatsSettings.MergePetsWithOwners)
            {
                if (EntInfo.EntType == eEntityType.Pet)
                {
                    // When merging is on, a pet's values are credited to its owner's row.
                    EntInfo = EntityLists.gNPCList.GetOwnerEntity(EntInfo);

                    if (gGameStatsSettings.PartyFilter)
                    {
                        if (!IsPartyMember(EntInfo))
                            return -2;
                    }
                }
            }

            int i;
            stTopXStats TempItem;

            // The search is linear, so each counted entry costs time in proportion to the number
            // of rows.
            for (i = 0; i < gStatsList.Count; i++)
            {
                TempItem = gStatsList[i];
                if (TempItem.EntInfo == EntInfo)
                    return i;
            }

            TempItem = new stTopXStats();
            TempItem.EntInfo = EntInfo;
            TempItem.Value = 0;
            gStatsList.Add(TempItem);

            return this.gStatsList.Count - 1;
        }

        /// <summary>
        /// Returns true for entries that must not create or feed a row.
        /// </summary>
        private bool CanSkipLogLine(stEntityInfo EntInfo)
        {
            eEntityType EntType = EntInfo.EntType;
            switch (EntType)
            {
                // NPC kinds and None never get a row.
                case eEntityType.NPC:
                case eEntityType.None:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    return true;
                // A pet counts only when its owner is a human.
                case eEntityType.Pet:
                    {
                        stEntityInfo OwnerEnt = EntityLists.gNPCList.GetOwnerEntity(EntInfo);
                        if (OwnerEnt.EntType == eEntityType.Human)
                            return false;
                        return true;
                    }
                // Humans, unknowns and any other types are counted.
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Orders rows by Value in descending order; List.Sort is not stable, so tied rows may swap
        /// places between calls.
        /// </summary>
        private static int SortByHighestValue(stTopXStats x, stTopXStats y)
        {
            if (x.Value > y.Value)
                return -1;
            if (x.Value < y.Value)
                return 1;
            return 0;
        }
    }
}
