/*
 * States a client can report, from unknown or outdated through sending or syncing logs.
 */
namespace GuildStats_Shared_All
{
    public enum eClientStatus
    {
        UnkownClient,
        Disconnecting,
        NewClient,
        VersionOutDated,
        VersionOk,
        SendEvent,
        SendEventV2,
        SendingBadLogs,
        SendingBadDetailedLogs,
        SyncingLogs,
    }
}
