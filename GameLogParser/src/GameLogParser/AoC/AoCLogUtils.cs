using System;
using System.Collections.Generic;
using System.Linq;
using GuildStats_Shared_All;

namespace GameLogParser.AoC
{
    /// <summary>
    /// Utility functions for AoC logs. Eg. is TempLogItem a combat event?
    /// </summary>
    public static class AoCLogUtils
    {
        /// <summary>
        /// Check if a NPCName contains NPC specific symbols
        /// All NPCs have this properties:
        /// Apostrophe: Lady ' S korans pupil
        /// Draconic Number or Upper Case after posessive s: Warder of Lugransash Gate Tower
        /// 
        /// None of the above so need to check for spaces
        /// </summary>
        /// <param name="Name">Name to check</param>
        /// <returns>True if Name have an NPC specific symbol</returns>
        public static bool NameContainsNPCSpesficSymbols(ref String Name)
        {
            // The code returns true when the name has any space in it. The apostrophe and case
            // rules above are not checked.
            for (int Index = 0; Index < Name.Length; Index++)
            {
                char FirstChar = Name[Index];

                if (FirstChar == ' ')
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Adds up the seconds EntInfo spends in combat, optionally limited to one encounter. An
        /// EncounterID of -1 means all logs. The list must be in time order.
        /// </summary>
        public static TimeSpan GetTimeInCombat(stEntityInfo EntInfo, List<stLogItem> LogList, int EncounterID)
        {
            DateTime StartTime = DateTime.MinValue;
            DateTime LastTime = DateTime.MinValue;
            bool AreInCombat = false;

            double TimeInCombat = 0f;

            bool OnlyCalcWithinEncounter;
            if (EncounterID != -1)
            {
                OnlyCalcWithinEncounter = true;
            }
            else
            {
                OnlyCalcWithinEncounter = false;
            }

            for (int Index = 0; Index < LogList.Count; Index++)
            {
                if (OnlyCalcWithinEncounter && LogList[Index].EncounterID != EncounterID) continue;

                // Only items where the entity is the attacker or the victim are used. Any action
                // type, not just combat ones, keeps an active stretch going.
                if (EntInfo != LogList[Index].Attacker && EntInfo != LogList[Index].Victim) continue;

                if (!AreInCombat)
                {
                    if (IsCombatEvent(LogList[Index].ActionType))
                    {
                        AreInCombat = true;
                        LastTime = LogList[Index].LogTime;
                        StartTime = LogList[Index].LogTime;
                    }
                }
                else
                {
                    TimeSpan TimeSinceLastAttack = LogList[Index].LogTime - LastTime;

                    // A gap of more than 7 seconds ends the stretch. Example: a start at 0s,
                    // events up to 20s, then the next at 30s. The span is measured to the last
                    // event at 20s, adding 20 seconds.
                    if (TimeSinceLastAttack.TotalSeconds > 7)//Longest gap between attack with combat acitve, is a real 6 second mob
                    {
                        AreInCombat = false;

                        TimeSpan tTimeInCombat = LastTime - StartTime;
                        LastTime = LogList[Index].LogTime;

                        double RemainTime = tTimeInCombat.TotalSeconds;
                        TimeInCombat += RemainTime;
                    }
                    else
                       LastTime = LogList[Index].LogTime;
                }
            }

            if (AreInCombat)
            {
                TimeSpan tTimeInCombat = LogList[LogList.Count - 1].LogTime - LastTime;
                // A stretch still open at the end is measured from start to last event with no 7
                // second deduction.
                TimeInCombat += (LastTime - StartTime).TotalSeconds;
                AreInCombat = false;
            }

            // Fractions of a second are cut off when casting to int.
            int Seconds = (int)TimeInCombat;

            return new TimeSpan(0, 0, Seconds);
        }


        /// <summary>
        /// Check if it is a NPC
        /// </summary>
        /// <param name="EntType">Entity type</param>
        /// <param name="CountHumanPets">False to count pets as NPC's</param>
        /// <returns></returns>
        public static bool IsEntityNPC(eEntityType EntType, bool CountHumanPets = false)
        {
            // CountHumanPets false makes pets count as NPCs. True means pets are not NPCs.
            switch (EntType)
            {
                case eEntityType.NPC:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    return true;
                default:
                    if (CountHumanPets == false && EntType == eEntityType.Pet)
                        return true;
                    return false;
            }
        }

        /// <summary>
        /// Check if ActionType is a combat event
        /// </summary>
        /// <param name="ActionType">Actiontype to check</param>
        /// <returns>True if actiontype is a combat event, false otherwise</returns>
        public static bool IsCombatEvent(eActionType ActionType)
        {
            switch (ActionType)
            {
                case eActionType.Damage:
                case eActionType.Missed:
                case eActionType.Dodged:
                case eActionType.Resist:
                case eActionType.Debuff:
                case eActionType.Parried:
                case eActionType.Blocked:
                case eActionType.Absorbed:
                case eActionType.Interrupted:
                case eActionType.Died:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if ActionType is a attack event
        /// </summary>
        /// <param name="ActionType">Actiontype to check</param>
        /// <returns>True if actiontype is a attack event, false otherwise</returns>
        public static bool IsAttackEvent(eActionType ActionType)
        {
            switch (ActionType)
            {
                case eActionType.Damage:
                case eActionType.Debuff:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Create a list of pets based on a list of human players
        /// </summary>
        /// <param name="PartyList">List of players to generate pets for</param>
        /// <returns>List of pets</returns>
        public static stEntityInfo[] GetPartyPetsList(stEntityInfo[] PartyList)
        {
            List<eHumanClasses> tHumanClasses = new List<eHumanClasses>();

            for (int Index = 0; Index < PartyList.Length; Index++)
            {
                eHumanClasses EntClass = EntityLists.gHumanList.GetHumanClass(PartyList[Index]);

                // Each class is counted once, so the pet list has no duplicates from several
                // players of the same class. Unknown classes add no pets.
                if(EntClass != eHumanClasses.Unkown && (tHumanClasses.IndexOf(EntClass) == -1))
                {
                    tHumanClasses.Add(EntClass);
                }
            }

            List<stEntityInfo> PartyPetList = new List<stEntityInfo>();

            for (int Index = 0; Index < tHumanClasses.Count; Index++)
            {
                eHumanClasses tEntClass = tHumanClasses[Index];

                switch (tEntClass)
                { 
                    case eHumanClasses.TempestOfSet:
                        for (int HTOSI = 0; HTOSI < AoCStaticData.gHumanPetListToS.Length; HTOSI++)
                        {
                            // The name's hash code is passed along with the name. This assumes the
                            // callee uses it as the lookup key.
                            stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref AoCStaticData.gHumanPetListToS[HTOSI], AoCStaticData.gHumanPetListToS[HTOSI].GetHashCode(), false);
                            PartyPetList.Add(EntInfo);
                        }
                        break;
                    case eHumanClasses.DarkTemplar:
                        for (int HTOSI = 0; HTOSI < AoCStaticData.gHumanPetListDT.Length; HTOSI++)
                        {
                            stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref AoCStaticData.gHumanPetListDT[HTOSI], AoCStaticData.gHumanPetListDT[HTOSI].GetHashCode(), false);
                            PartyPetList.Add(EntInfo);
                        }
                        break;
                    case eHumanClasses.PriestOfMitra:
                        for (int HTOSI = 0; HTOSI < AoCStaticData.gHumanPetListPoM.Length; HTOSI++)
                        {
                            stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref AoCStaticData.gHumanPetListPoM[HTOSI], AoCStaticData.gHumanPetListPoM[HTOSI].GetHashCode(), false);
                            PartyPetList.Add(EntInfo);
                        }
                        break;
                    case eHumanClasses.Demonologist:
                        for (int HTOSI = 0; HTOSI < AoCStaticData.gHumanPetListDemo.Length; HTOSI++)
                        {
                            stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref AoCStaticData.gHumanPetListDemo[HTOSI], AoCStaticData.gHumanPetListDemo[HTOSI].GetHashCode(), false);
                            PartyPetList.Add(EntInfo);
                        }
                        break;
                    case eHumanClasses.HeraldOfXotli:
                        for (int HTOSI = 0; HTOSI < AoCStaticData.gHumanPetListHoX.Length; HTOSI++)
                        {
                            stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref AoCStaticData.gHumanPetListHoX[HTOSI], AoCStaticData.gHumanPetListHoX[HTOSI].GetHashCode(), false);
                            PartyPetList.Add(EntInfo);
                        }
                        break;
                    case eHumanClasses.Necromancer:
                        for (int HTOSI = 0; HTOSI < AoCStaticData.gHumanPetListNecro.Length; HTOSI++)
                        {
                            stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref AoCStaticData.gHumanPetListNecro[HTOSI], AoCStaticData.gHumanPetListNecro[HTOSI].GetHashCode(), false);
                            PartyPetList.Add(EntInfo);
                        }
                        break;
                }
            }
            
            return PartyPetList.ToArray();
        }

        /// <summary>
        /// Check if owner of a pet is in the raid
        /// </summary>
        /// <param name="PetInfo">Pet entity information</param>
        /// <returns></returns>
        public static bool IsPetInRaid(stEntityInfo PetInfo)
        {
            // Assumes PetInfo.EntIndex is an index into the NPC list.
            stEntityInfo OwnerInfo = EntityLists.gNPCList.GetItem(PetInfo.EntIndex).OwnerEntity;
            if (OwnerInfo.EntType == eEntityType.None) //Could not find a owner, so assume it is not in the raid
                return false;

            if(OwnerInfo.EntType == eEntityType.Human)
            {
                int OIndex = EntityLists.gRaidList.GetItemIndex(OwnerInfo);

                if (OIndex != -1)
                    return true;
                return false;
            }
            else //Assume that npcs own their entities for now
                return true;
        }
    }
}
