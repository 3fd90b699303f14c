/*
 * Keeps three lists that the parser shares across threads. ReportList holds text reports per
 * entity, RaidList tracks which humans are in the local player's raid and when each last acted,
 * and FriendlyAuraList stores ability indices of auras treated as friendly. List changes are made
 * under a lock on the underlying List object. The report and raid lists raise a revision counter
 * so a reader can tell when contents changed. RaidList members are matched by stEntityInfo
 * equality through the private stRaidMemeber wrapper, which also carries the last activity time
 * used to drop members who went quiet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GuildStats_Shared_All;

namespace GameLogParser.Lists
{
    public class ReportList
    {
        /// <summary>
        /// Public, so callers can read entries directly; entries are matched by their EntInfo with
        /// the stEntityInfo == operator.
        /// </summary>
        public List<stEntityReport> gReportList;
        /// <summary>
        /// Raised by each AddItem call; Clear and RemoveEntityReport leave it unchanged.
        /// </summary>
        uint gListRevision = 0;

        public ReportList()
        {
            gReportList = new List<stEntityReport>();
        }
        public uint ListRevision { get { return gListRevision; } }
        public int Count
        {
            get { return gReportList.Count; }
        }

        public void Clear()
        {
            lock (gReportList)
            {
                gReportList.Clear();
            }
        }

        public void AddItem(stEntityInfo EntInfo, string Report, string ReportStats)
        {
            // Any earlier report for the same entity is dropped first, so a new report replaces
            // the old one instead of piling up beside it.
            RemoveEntityReport(EntInfo);
            stEntityReport TempReport = new stEntityReport();
            TempReport.EntInfo = EntInfo;
            TempReport.Report = Report;
            TempReport.ReportStats = ReportStats;
            // The creation time is stored as text, formatted with the parser's gCultureInfoNO
            // culture.
            TempReport.CreatedTime = System.DateTime.Now.ToString(AoC.ParserAoCEnglish.gCultureInfoNO);

            lock (gReportList)
            {
                gReportList.Add( TempReport);
                gListRevision++;
            }
        }
        public void AddItem(stEntityReport EntReport)
        {
            RemoveEntityReport(EntReport.EntInfo);
            lock (gReportList)
            {
                gReportList.Add(EntReport);
                gListRevision++;
            }
        }
        public stEntityReport GetItem(int ReportIndex)
        {
            return gReportList[ReportIndex];
        }
        /// <summary>
        /// Linear search that returns the first matching index, or -1 when the entity has no
        /// report.
        /// </summary>
        public int GetReportIndex(stEntityInfo EntInfo)
        {
            for (int i = 0; i < gReportList.Count;i++)
            {
                if (gReportList[i].EntInfo == EntInfo)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// This method will remove a report from the report list
        /// </summary>
        /// <param name="EntInfo">Only the name of the entitiy is used to find the correct report</param>
        public void RemoveEntityReport(stEntityInfo EntInfo)
        {
            lock (gReportList)
            {
                // Only the first match is removed; adding through AddItem keeps at most one report
                // per entity.
                for (int i = 0; i < gReportList.Count; i++)
                {
                    if (gReportList[i].EntInfo == EntInfo)
                    {
                        gReportList.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs a raid member with the time of its last seen action; equality looks only at EntInfo,
    /// so List.IndexOf finds a member whatever its time.
    /// </summary>
    class stRaidMemeber
    {
        public stEntityInfo EntInfo;
        public DateTime LastActivityTime;

        public stRaidMemeber(stEntityInfo _EntInfo, DateTime ActiveTime)
        {
            EntInfo = _EntInfo;
            LastActivityTime = ActiveTime;
        }
        public override bool Equals(object obj)
        {
            stEntityInfo TempItem;
            TempItem = ((stRaidMemeber)obj).EntInfo;

            if (TempItem == EntInfo)
                return true;
            else
                return false;
        }
    }
    /// <summary>
    /// Tracks raid members and a block list of entities that must never be added. It also holds the
    /// local player, who is added on assignment and is exempt from inactivity removal.
    /// </summary>
    public class RaidList
    {
        public delegate void dPartyMemberAdded(stEntityInfo EventInfo);
        List<stRaidMemeber> gList;
        List<stEntityInfo> gBlockList;
        uint gListRevision = 0;
        bool gRemovePlayersThatLeaveParty =false;
        stEntityInfo gCurrentPlayer;
        /// <summary>
        /// Set by RemoveInactiveMembers when a member's last activity is 12 hours or more behind
        /// the given time; reset by Clear.
        /// </summary>
        bool gDetectedLogInconsitensy = false;
        /// <summary>
        /// Holds the subscribers; cbPartyMemberAdded exposes it for direct assignment, so setting
        /// that property replaces any handlers added through the private event.
        /// </summary>
        private dPartyMemberAdded cc;
        private event dPartyMemberAdded eventPartyMemberAdded { add { cc += value; } remove { cc -= value; } }
        public RaidList()
        {
            gList = new List<stRaidMemeber>();
            gBlockList = new List<stEntityInfo>();
            gDetectedLogInconsitensy = false;
        }

        public dPartyMemberAdded cbPartyMemberAdded
        {
            get { return cc; }
            set { cc = value; }
        }
        public stEntityInfo CurrentPlayer
        {
            get { return gCurrentPlayer; }
            set
            {
                lock (gList)
                {
                    gCurrentPlayer = value;
                    // The player is appended only when GetItemIndex does not already find it in
                    // the list.
                    if (GetItemIndex(gCurrentPlayer) == -1)
                        AddItem(gCurrentPlayer);
                }
            }
        }
        public bool RemovePlayersThatLeaveRaid
        {
            get { return gRemovePlayersThatLeaveParty; }
            set { gRemovePlayersThatLeaveParty = value; }
        }
        public bool DetectedLogInconsitensy { get { return gDetectedLogInconsitensy; } set { gDetectedLogInconsitensy = value; } }
        /// <summary>
        /// A revision can be used to detect list changes
        /// </summary>
        public uint ListRevision { get { return gListRevision; } }
        public int Count
        {
            get { return gList.Count; }
        }

        /// <summary>
        /// gListRevision needs to be incremented as needed
        /// </summary>
        public void Clear()
        {
            gDetectedLogInconsitensy = false;
            lock (gList)
            {
                gList.Clear();
            }
            lock (gBlockList)
            {
                gBlockList.Clear();
            }
        }
        /// <summary>
        /// This method will add a new player to the list
        /// gListRevision needs to be incremented as needed
        /// </summary>
        /// <param name="EntInfo"></param>
        /// <returns></returns>
        public int AddItem(stEntityInfo EntInfo)
        {
            lock (gBlockList)
            {
                // The revision rises even when the entity turns out to be blocked and nothing is
                // added.
                gListRevision++;

                // Blocked entities are refused with -1, so callers must check the result before
                // using it as an index.
                if (gBlockList.IndexOf(EntInfo) != -1 )
                    return -1;
            }

            int NewIndex;
            lock (gList)
            {
                // New members start at DateTime.MinValue. Unless UpdateMemberActivity later sets a
                // time, RemoveInactiveMembers sees them as more than 12 hours inactive, which
                // raises DetectedLogInconsitensy and removes them.
                stRaidMemeber TempRaidMemberInfo = new stRaidMemeber(EntInfo, System.DateTime.MinValue);
                gList.Add(TempRaidMemberInfo);

                NewIndex = gList.Count - 1;
            }

            // The callback runs after the gList lock is released, so a handler can call back into
            // this list; no duplicate check is made before adding.
            if (cc != null)
                cc(EntInfo);

            return NewIndex;
        }
        public void UpdateMemberActivity(stEntityInfo EntInfo, DateTime ActivityTime)
        {
            gListRevision++;

            lock (gBlockList)
            {
                if (gBlockList.IndexOf(EntInfo) != -1)
                    return;
            }

            stRaidMemeber TempMemberInfo = new stRaidMemeber(EntInfo, ActivityTime);

            lock (gList)
            {
                // Works because stRaidMemeber.Equals compares only EntInfo; the activity time in
                // this probe is ignored.
                int FoundIndex = gList.IndexOf(TempMemberInfo);
                if (FoundIndex == -1)
                    FoundIndex = AddItem(EntInfo);

                gList[FoundIndex].LastActivityTime = ActivityTime;
            }
        }

        /// <summary>
        /// A blocked player will never be added to the list
        /// </summary>
        /// <param name="EntInfo"></param>
        public void AddBlockedItem(stEntityInfo EntInfo)
        {
            lock (gBlockList)
            {
                gListRevision++;
                // Duplicates are ignored, though the revision has already risen.
                if (gBlockList.Contains(EntInfo) == true)
                    return;

                gBlockList.Add(EntInfo);
            }
        }
        /// <summary>
        /// This method is to be used when enumerating the complete list.
        /// gListRevision needs to be incremented as needed
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public stEntityInfo GetItem(int Index)
        {
            lock (gList)
            {
                return gList[Index].EntInfo;
            }
        }
        /// <summary>
        /// This method will remove a player from the raid list
        /// gListRevision needs to be incremented as needed
        /// </summary>
        /// <param name="EntInfo"></param>
        public void Remove(stEntityInfo EntInfo)
        {
            lock (gList)
            {
                gListRevision++;
                for (int i = 0; i < gList.Count; i++)
                {
                    if (gList[i].EntInfo == EntInfo)
                    {
                        gList.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        public void Remove(int Index)
        {
            lock (gList)
            {
                gListRevision++;
                gList.RemoveAt(Index);
            }
        }
        /// <summary>
        /// This method will return all the players in the raid list
        /// gListRevision needs to be incremented as needed
        /// </summary>
        /// <returns></returns>
        public stEntityInfo[] ToArray()
        {
            // The capacity is only a sizing hint; the copy itself is made under the lock.
            List<stEntityInfo> RaidList = new List<stEntityInfo>( gList.Count);

            lock (gList)
            {
                for (int i = 0; i < gList.Count; i++)
                    RaidList.Add( gList[i].EntInfo);

                return RaidList.ToArray();
            }

        }
        public stEntityInfo[] BlockListToArray()
        {
            return gBlockList.ToArray();
        }

        /// <summary>
        /// This method will remove all players that has left the raid
        /// gListRevision needs to be incremented as needed
        /// </summary>
        /// <param name="CurrentActivity"></param>
        public void RemoveInactiveMembers(DateTime CurrentActivity)
        {
            List<stEntityInfo> PlayersToRemoved = new List<stEntityInfo>( gList.Count);

            lock (gList)
            {
                for (int i = 0; i < gList.Count; i++)
                {
                    TimeSpan InActive;

                    InActive = CurrentActivity - gList[i].LastActivityTime;
                    // Members whose last activity is at or after CurrentActivity are skipped.
                    if (InActive.TotalSeconds <= 0) continue;

                    //The local player should not be removed from the list
                    if (gList[i].EntInfo == gCurrentPlayer) continue;

                    if (InActive.TotalHours >= 12)
                    {
                        gDetectedLogInconsitensy = true;
                    }

                    // Example: a CurrentActivity of 20:10 and a last activity of 20:04 give 6
                    // minutes, so the member is removed; a last activity of 20:06 gives 4 minutes,
                    // and the member stays.
                    if (InActive.TotalMinutes > 5)
                    {
                        PlayersToRemoved.Add(gList[i].EntInfo);
                    }
                }

                // Removal happens in a second pass so that the index loop above is not disturbed;
                // Remove re-enters the gList lock that is already held.
                if (PlayersToRemoved.Count > 0)
                {
                    foreach (stEntityInfo EntInfo in PlayersToRemoved)
                    {
                        Remove(EntInfo);
                    }
                }
            }
        }
        public int GetItemIndex(stEntityInfo EntInfo)
        {
            // Only Human entities can be found; any other type gives -1 without a search.
            if (EntInfo.EntType != eEntityType.Human)
                return -1;
                
            for (int i = 0; i < gList.Count; i++)
            {
                if (gList[i].EntInfo == EntInfo)
                    return i;
            }

            return -1;
        }

    }
    /// <summary>
    /// Holds the ability indices of auras registered as friendly party or raid auras, looked up
    /// through the shared EntityLists.gAbilityList.
    /// </summary>
    public class FriendlyAuraList
    {
        List<int> gList;
        public FriendlyAuraList()
        {
            gList = new List<int>();
        }
        public void Add(ref string AbilityName)
        {

            lock (gList)
            {
                // The name is turned into an index with the same call that
                // IsFriendlyPartyOrRaidAura uses, so stored and queried indices are comparable;
                // duplicates are not checked.
                int FoundIndex = EntityLists.gAbilityList.GetAbilityIndex( ref AbilityName, true );
                gList.Add(FoundIndex);
            }
        }
        public bool IsFriendlyPartyOrRaidAura(int AuraIndex)
        {
            //Remove trailing level string
            string Ability = EntityLists.gAbilityList.GetAbilityName(AuraIndex);

            // Example: "Aura (2)" has '(' at 5, so Remove(4) drops the space and the suffix, and
            // "Aura" is looked up again. A '(' at position 0 or 1 leaves the name unchanged.
            int Pos = Ability.IndexOf('(');
            if (Pos > 1)
            {
                Ability = Ability.Remove(Pos - 1);
                AuraIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Ability, true);
            }

            for (int i = 0; i < gList.Count; i++)
            {
                if (gList[i] == AuraIndex)
                    return true;
            }
            return false;
        }
    }


}
