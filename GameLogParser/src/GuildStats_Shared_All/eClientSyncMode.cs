/*
 * Sync roles: none, send and receive, receive only, or master.
 */
namespace GuildStats_Shared_All
{
    public enum eClientSyncMode
    {
        None,
        SendAndReceive,
        ReceiveOnly,
        Master,
    }
}
