/*
 * Gives the shared HTML log writer its name lookups from the client's global EntityLists: entity
 * names from entity info and ability names by index.
 */
using System;

using GuildStats_Shared_All.Logs;

using GuildStats_Shared_All;

using GameLogParser;

namespace VeldeDor.Utils
{
    class LogsToHtmlClient : LogsToHtml
    {
        public override string GetEntityName(GuildStats_Shared_All.stEntityInfo EntInfo)
        {
            return EntityLists.GetEntityName(EntInfo);
        }
        public override string GetAbilityName(int Index)
        {
            return EntityLists.gAbilityList.GetAbilityName(Index);
        }
    }
}
