using System;
using GuildStats_Shared_All;

namespace GameLogParser.LogUtilities
{
    /// <summary>
    /// Functions for analyzing logs to determine what players kill with check for xp einfo
    /// </summary>
    class GenEntTypeFromXP
    {
        LogStorage gLogStorage;

        public GenEntTypeFromXP(LogStorage iLogStorage)
        {
            gLogStorage = iLogStorage;
        }

        /// <summary>
        /// Look att xp info to find killing spree of unkown entities
        /// </summary>
        public void DoXpCheck(stEntityInfo OldEnt)
        {
            int KillCounter = 0;

            // Starts at 1 because each death is checked against the item just before it.
            for (int Index = 1; Index < gLogStorage.Logs.Count; Index++)
            {
                stLogItem TempLogItem = gLogStorage.Logs[Index];
                if (TempLogItem.ActionType != eActionType.Died)
                    continue;
                if (TempLogItem.Victim != OldEnt)
                    continue;

                stLogItem TempXPItem = gLogStorage.Logs[Index - 1];
                // A death is skipped when the item before it is not XP, or is XP marked PVPXP.
                // Either one alone is enough to skip it.
                if (TempXPItem.ActionType != eActionType.XPOrSkillPoints || (TempXPItem.ExtraInfo & eExtraInfo.PVPXP) == eExtraInfo.PVPXP) //From file test it is always first in the list
                    continue;

                if (TempXPItem.LogTime != TempLogItem.LogTime)
                    continue;

                KillCounter++;

                // The count stops at 5, since that is all the decision needs.
                if (KillCounter >= 5)
                {
                    break;
                }
            }

            if (KillCounter >= 5)
            {
                String Name = EntityLists.gUnkownList.GetName(OldEnt.EntIndex);
                // The name comes from the unknown list, and an NPC entry under that name is looked
                // up or created.
                int NPCIndex = EntityLists.gNPCList.GetItemIndex(ref Name, Name.GetHashCode(), true);
                stEntityInfo XPEntity = new stEntityInfo() { EntIndex = NPCIndex, EntType = eEntityType.NPC };
                gLogStorage.ChangeEntityType(OldEnt, XPEntity);
            }
        }
    }
}
