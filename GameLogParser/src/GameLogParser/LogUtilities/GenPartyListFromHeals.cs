/*
 * Reclassifies entities of unknown type as humans by examining heal entries in a shared log store:
 * when a heal passes between two non-NPC entities and one side is unknown, that side is treated as
 * a player. DoHealCheck walks every stored entry and passes each Heal to DoHealCheckLogItem, which
 * applies the filters and then asks the store to change the entity's type. Entities added through
 * AddBlockedItem are never reclassified, so they must be blocked before DoHealCheck runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GuildStats_Shared_All;

namespace GameLogParser.LogUtilities
{
    class GenPartyListFromHeals
    {
        /// <summary>
        /// Entities excluded from reclassification; any heal that names one of them on either side
        /// is ignored.
        /// </summary>
        List<stEntityInfo> gBlockList;
        LogStorage gLogStorage;

        public GenPartyListFromHeals(LogStorage iLogStorage)
        {
            gLogStorage = iLogStorage;

            gBlockList = new List<stEntityInfo>();
        }

        /// <summary>
        /// An entity that is already in the list is not added again.
        /// </summary>
        public void AddBlockedItem(stEntityInfo TempHuman)
        {
            if (gBlockList.Contains(TempHuman))
                return;

            lock (gBlockList)
            {
                gBlockList.Add(TempHuman);
            }
        }

        public void DoHealCheck()
        {
            int i;
            stLogItem TempLogItem;
            for (i = 0; i < gLogStorage.Logs.Count; i++)
            {
                TempLogItem = gLogStorage.Logs[i];
                if (TempLogItem.ActionType != eActionType.Heal)
                    continue;

                DoHealCheckLogItem(ref TempLogItem);
            }
        }

        private void DoHealCheckLogItem(ref stLogItem TempLogItem)
        {
            if (AoC.AoCLogUtils.IsEntityNPC(TempLogItem.Attacker.EntType, false))
                return;
            if (AoC.AoCLogUtils.IsEntityNPC(TempLogItem.Victim.EntType, false))
                return;

            // With both sides unknown there is no known side to rely on, so the entry is skipped;
            // past this check at most one side is unknown.
            if (TempLogItem.Victim.EntType == eEntityType.Unkown && TempLogItem.Attacker.EntType == eEntityType.Unkown)
                return;

            if (gBlockList.Contains(TempLogItem.Attacker) || gBlockList.Contains(TempLogItem.Victim))
                return;

            if (TempLogItem.Attacker == TempLogItem.Victim)
                return;

            string EntityName;
            stEntityInfo NewEntityChange;
            // The victim is checked first, so each entry reclassifies at most one entity. The
            // unknown entity's name is found or registered in the human list together with its
            // hash, and the store replaces the old entity info with the new human one.
            if (TempLogItem.Victim.EntType == eEntityType.Unkown)
            {
                EntityName = EntityLists.GetEntityName(TempLogItem.Victim.EntIndex, TempLogItem.Victim.EntType);
                 NewEntityChange= new stEntityInfo();
                NewEntityChange.EntIndex = EntityLists.gHumanList.GetItemIndex(ref EntityName, EntityName.GetHashCode(), true);
                NewEntityChange.EntType = eEntityType.Human;
                gLogStorage.ChangeEntityType(TempLogItem.Victim, NewEntityChange);
            }
            else if (TempLogItem.Attacker.EntType == eEntityType.Unkown)
            {
                EntityName = EntityLists.gUnkownList.GetName(TempLogItem.Attacker.EntIndex);
                NewEntityChange = new stEntityInfo();
                NewEntityChange.EntIndex = EntityLists.gHumanList.GetItemIndex(ref EntityName, EntityName.GetHashCode(), true);
                NewEntityChange.EntType = eEntityType.Human;
                gLogStorage.ChangeEntityType(TempLogItem.Attacker, NewEntityChange);
            }
        }
    }
}
