/*
 * Builds a report of what happened to one entity just before its death. Parse walks the log
 * backward from its last entry, skips entries until it finds the entity's death, then collects
 * entries up to 15 seconds before that death. Damage and heals taken by the entity are added to
 * the list and summed into the totals, and the entity's casts are added as well. Nothing is
 * cleared between calls, so a second Parse adds to the same list and totals.
 */
using System;
using System.Collections.Generic;
using GameLogParser.AoC;
using GuildStats_Shared_All;

namespace GameLogParser.Stats
{
    public class StatsGenDeathReport
    {
        /// <summary>
        /// The window is inclusive: with a death at 12:00:30, an entry at 12:00:15 (15 s) is kept
        /// and one at 12:00:14 (16 s) stops the scan.
        /// </summary>
        const int HowManySecondsBackInTime = 15;
        int gTotalDmgTaken;
        int gTotalHealingTaken;

        List<stLogItem> gLogList;

        public StatsGenDeathReport()
        {
            this.gTotalHealingTaken = 0;
            this.gTotalDmgTaken = 0;
            this.gLogList = new List<stLogItem>();
        }

        public List<stLogItem> LogList
        {
            get { return this.gLogList; }
        }

        public int TotalHealingTaken
        {
            get { return this.gTotalHealingTaken; }
        }

        public int TotalDmgTaken
        {
            get { return this.gTotalDmgTaken; }
        }

        /// <summary>
        /// Entries are collected newest first. The loop stops at index 1, so the first log entry is
        /// never examined, and an empty log makes DeathIndex -1 and skips the loop. An earlier
        /// death of the same entity found during the scan moves the window back to that death.
        /// </summary>
        public void Parse(stEntityInfo EntInfo, List<stLogItem> LogList)
        {
            int DeathIndex = LogList.Count - 1;
            DateTime LogTime = DateTime.MinValue;

            for (int i = DeathIndex; i > 0; i--)
            {
                stLogItem l = LogList[i];
                if (l.ActionType == eActionType.Died && l.Victim == EntInfo) // Found a players death
                {
                    // Store when this chracter died
                    LogTime = l.LogTime;
                }
                else if (LogTime == DateTime.MinValue) // Could not find a character's death
                    continue;

                // Stop parsing, if we have gone back too far in time
                if ((LogTime - l.LogTime).TotalSeconds > HowManySecondsBackInTime)
                    return;

                if (l.Victim == EntInfo)
                {
                    if (AoCLogUtils.IsCombatEvent(l.ActionType))
                    {
                        this.gLogList.Add(l);
                        this.gTotalDmgTaken += l.ActionValue;
                    }
                    else if (l.ActionType == eActionType.Heal)
                    {
                        this.gLogList.Add(l);
                        this.gTotalHealingTaken += l.ActionValue;
                    }
                }
                else if (l.Attacker == EntInfo)
                {
                    if (l.ActionType == eActionType.Cast)
                        this.gLogList.Add(l);
                }
            }
        }
    }
}
