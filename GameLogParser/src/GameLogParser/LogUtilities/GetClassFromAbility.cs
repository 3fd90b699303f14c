/*
 * Guesses a player's class by scanning a log list in order and returning the owner class of the
 * first damage or heal ability that the entity used as attacker and whose class is known. Entries
 * without an ability and plain white damage are skipped, and each ability is mapped to its base
 * function entry before its class is read. The result is Unkown when no entry qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using GuildStats_Shared_All;

namespace GameLogParser.LogUtilities
{
    public static class GetClassFromAbility
    {
        public static eHumanClasses GetHumanClassFromAbility(LogStorage iLogStorage, stEntityInfo EntInfo)
        {
            return GetHumanClassFromAbility(iLogStorage.Logs, EntInfo);
        }

        public static eHumanClasses GetHumanClassFromAbility(List<stLogItem> LogList, stEntityInfo EntInfo)
        {
            // Secret World logs always yield NoClass, and no scanning is done.
            if (DllSettings.Game == eGame.SecretWorld)
                return eHumanClasses.NoClass;

            // Index of the plain white-damage ability, found by its name so that those entries can
            // be skipped.
            string Name = "White damage";
            int WhiteDamageIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Name, true);

            int i;
            int AbilityIndex;
            eHumanClasses AbilityClassType;

            eActionType ActType;

            for (i = 0; i < LogList.Count; i++)
            {
                if (LogList[i].AbilityNameIndex == -1 || LogList[i].AbilityNameIndex == WhiteDamageIndex)
                    continue;
                if (LogList[i].Attacker != EntInfo)
                    continue;

                // Only pull from the 'Damage' and 'Healing' types of events
                ActType = LogList[i].ActionType;
                if (ActType != eActionType.Damage && ActType != eActionType.Heal)
                    continue;


                // Get the base function has the checks for this is an unknown and gets the non eltied base funciton if we have one
                AbilityIndex = EntityLists.gAbilityList.GetAbilityBaseFunction(LogList[i].AbilityNameIndex);
                if (AbilityIndex == -1)
                    continue;

                AbilityClassType = EntityLists.gAbilityList.GetAbilityOwnerClass(AbilityIndex);

                if (AbilityClassType == eHumanClasses.Unkown)
                    continue;

                // The first match wins, so an entity whose earliest qualifying ability belongs to
                // one class is reported as that class even if later entries point to another.
                return AbilityClassType;
            }

            return eHumanClasses.Unkown;
        }
    }
}
