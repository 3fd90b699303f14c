/*
 * Delegate signatures for reporting a last combat time, parse progress as an int, and a sync
 * status with extra text.
 */
using System;
using GuildStats_Shared_All;
using GuildStats_Shared_All.Logs;

namespace GameLogParser
{
    namespace Parser
    {
        public delegate void LastRaidMemberTimeInCombat(DateTime DateTime);
        public delegate void ProgressFileParse(int CurrentProgress);

        public delegate void SyncStatusUpdate(eSyncerStatusUpdate SyncStatus, string ExtraInformation);
    }
}
