/*
 * Static settings shared across the process: the selected game and an IsLoadedViaServer flag.
 */
namespace GameLogParser
{
    public static class DllSettings
    {
        public static GuildStats_Shared_All.eGame Game;
        public static bool IsLoadedViaServer;
    }
}
