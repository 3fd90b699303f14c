/*
 * Placeholder for EVE static data; BuildHashedLists currently has an empty body.
 */
using GameLogParser.AoC;
using GameLogParser.Lists;
using GuildStats_Shared_All;

namespace GameLogParser.Parser.EVE
{
    public class EVEStaticData
    {
        public static void BuildHashedLists()
        {
            
        }
    }
}
