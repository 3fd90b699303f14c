/*
 * Implements iEntAndAbilityLists by forwarding both name lookups to the static lists in
 * GameLogParser.EntityLists.
 */
#region "Imports"
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GameLogParser;
#endregion

namespace VeldeDor.Utils
{
    class LocalEntityList : GameLogParser.iEntAndAbilityLists
    {
        #region "Methods"
        public string GetEntityName(GuildStats_Shared_All.stEntityInfo EntInfo)
        {
            return GameLogParser.EntityLists.GetEntityName(EntInfo);
        }

        public string GetAbilityName(int AbilityIndex)
        {
            return GameLogParser.EntityLists.gAbilityList.GetAbilityName(AbilityIndex);
        }
        #endregion
    }
}
