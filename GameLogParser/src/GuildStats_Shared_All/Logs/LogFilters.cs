/*
 * Filters parsed log items before they are stored. CheckItem drops items whose ability index is on
 * a caller-set block list. The two CheckItemWithDupeFilter overloads also drop an item that equals
 * another within 0.8 seconds of it, one by searching a SortedSet view and one by scanning a
 * time-ordered List around a given index. stLogItem.Equals ignores LogTime, so only this time
 * window keeps repeats far apart in time from counting, and LogFiltersCompare gives a time order
 * that puts deaths after other items at the same instant.
 */
using System;
using System.Collections.Generic;
namespace GuildStats_Shared_All.Logs
{

    /// <summary>
    /// Orders by LogTime. At equal times it returns -1 when only y is a death and 1 when only
    /// x is a death, placing the non-death first; all other equal-time pairs give 0.
    /// </summary>
    public class LogFiltersCompare : IComparer<stLogItem>
    {
        public int Compare(stLogItem x, stLogItem y)
        {
            if (x.LogTime < y.LogTime)
            {
                return -1;
            }
            else if (x.LogTime > y.LogTime)
            {
                return 1;
            }
            else
            {
                if (((y.LogTime == x.LogTime)) &&
                    (((y.ActionType == eActionType.Died)) && ((x.ActionType != eActionType.Died))))
                {
                    return -1;
                }
                else if ((x.ActionType == eActionType.Died) && (y.ActionType != eActionType.Died))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }

        }
    }
    /// <summary>
    /// Holds the block list and a running count of dropped duplicates that is never reset, so one
    /// instance counts across every item it checks.
    /// </summary>
    public class LogFilters
    {
        eGame gGame;
        List<int> gAbilityIndex;
        int gDuplicateRemoved;

        public LogFilters(eGame Game)
        {
            this.gAbilityIndex = new List<int>();
            this.gGame = Game;
            this.gDuplicateRemoved = 0;
        }
        /// <summary>
        /// Stores the given list itself, so later changes by the caller take effect; a null list
        /// makes CheckItem throw for any item whose index is not -1.
        /// </summary>
        public List<int> AbilityList
        {
            set { gAbilityIndex = value; }
        }
        public int DuplicateRemoved
        {
            get { return gDuplicateRemoved; }
        }
        /// <summary>
        /// An index of -1 always passes, even when -1 is on the list; any other item passes only if
        /// its index is absent.
        /// </summary>
        public bool CheckItem(stLogItem LogItem)
        {
            if (LogItem.AbilityNameIndex != -1)
            {
                if (gAbilityIndex.Contains(LogItem.AbilityNameIndex))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Expects LogItem not to be in CurLogList yet, because it would match itself and count as
        /// a duplicate.
        /// </summary>
        public bool CheckItemWithDupeFilter(stLogItem LogItem, ref SortedSet<stLogItem> CurLogList)
        {
            if (CheckItem(LogItem) == false)
            {
                return false;
            }
            // For the one game in this switch, an item with an NPC, boss, sub-boss, None or Unkown
            // type on either side skips the duplicate check and passes.
            switch (this.gGame)
            {
                case eGame.SWTOR:
                    switch (LogItem.Attacker.EntType)
                    {
                        case eEntityType.NPC:
                        case eEntityType.None:
                        case eEntityType.NPCBoss:
                        case eEntityType.Unkown:
                        case eEntityType.NPCSubBoss:
                            return true;

                    }
                    switch (LogItem.Victim.EntType)
                    {
                        case eEntityType.NPC:
                        case eEntityType.None:
                        case eEntityType.NPCBoss:
                        case eEntityType.Unkown:
                        case eEntityType.NPCSubBoss:
                            return true;

                    }
                    break;

            }
            var GrapLogItemStart = LogItem;
            var GrapLogItemStop = LogItem;
            // Copies of the item moved 0.8 seconds each way bound the search, so an item at 10.0 s
            // searches 9.2 s to 10.8 s.
            GrapLogItemStart.LogTime = LogItem.LogTime.AddSeconds(-0.8);
            GrapLogItemStop.LogTime = LogItem.LogTime.AddSeconds(0.8);

            // GetViewBetween includes both bounds and orders by the set's own comparer, so the
            // window follows time only when that comparer sorts by LogTime.
            var GrapLogItem = CurLogList.GetViewBetween(GrapLogItemStart, GrapLogItemStop);
            foreach (var Item in GrapLogItem)
            {
                if (Item.Equals(LogItem))
                {
                    gDuplicateRemoved++;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Expects CurLogList in time order with LogItem at CurrentLogIndex; -1 means the last
        /// entry.
        /// </summary>
        public bool CheckItemWithDupeFilter(stLogItem LogItem, ref List<stLogItem> CurLogList, int CurrentLogIndex)
        {
            if (CheckItem(LogItem) == false)
            {
                return false;
            }
            switch (this.gGame)
            {
                case eGame.SWTOR:
                    switch (LogItem.Attacker.EntType)
                    {
                        case eEntityType.NPC:
                        case eEntityType.None:
                        case eEntityType.NPCBoss:
                        case eEntityType.Unkown:
                        case eEntityType.NPCSubBoss:
                            return true;

                    }
                    switch (LogItem.Victim.EntType)
                    {
                        case eEntityType.NPC:
                        case eEntityType.None:
                        case eEntityType.NPCBoss:
                        case eEntityType.Unkown:
                        case eEntityType.NPCSubBoss:
                            return true;
                    }
                    break;

            }



            int SlowSearchBack = 0;
            int SlowSearchForward = -1;
            if (CurrentLogIndex == -1)
            {
                // With an empty list this gives -1, all the loops then run zero times, and the
                // item passes.
                CurrentLogIndex = CurLogList.Count - 1;
            }
            // The back bound is the first earlier entry at least 0.8 s older, and the forward
            // bound is the first later entry at least 0.8 s newer. With times 0, 5.0, 9.5, 10.0,
            // 10.3, 11.0 and the item at index 3, the bounds are 1 and 5, so indexes 1, 2 and 4
            // are compared. Index 0 is never picked as the bound, but the default of 0 still
            // includes it.
            for (int start = CurrentLogIndex - 1; start > 0; start--)
            {
                TimeSpan TS = CurLogList[start].LogTime - LogItem.LogTime;
                if ((TS.TotalSeconds <= -0.8) && (TS.TotalSeconds != 0))
                {
                    SlowSearchBack = start;
                    break;
                }
            }
            for (int start = CurrentLogIndex + 1; start < CurLogList.Count; start++)
            {
                TimeSpan TS = CurLogList[start].LogTime - LogItem.LogTime;
                if (((TS.TotalSeconds >= 0.8) && (TS.TotalSeconds != 0)))
                {
                    SlowSearchForward = start;
                    break;
                }
            }
            if (SlowSearchForward == -1)
            {
                // select all
                SlowSearchForward = CurLogList.Count;
            }

            for (int start = SlowSearchBack; start < SlowSearchForward; start++)
            {
                if (start != CurrentLogIndex)
                {
                    if (LogItem.Equals(CurLogList[start]) == true)
                    {
                        gDuplicateRemoved++;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
