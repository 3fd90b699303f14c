/*
 * Keeps process-wide static lists of the entities, abilities, reports, raids and encounters met
 * while parsing, and sends each lookup to the right list by entity type. Name lookups turn a name
 * into an stEntityInfo (list index plus entity type), adding the name to a list on request. ID
 * lookups try the human list before the NPC list. The name, ID and removal calls take an
 * stEntityInfo back and switch on its type to reach the same list. Every caller shares these
 * static lists until ClearAllLists empties them.
 */
using System;
using GuildStats_Shared_All;
using GameLogParser.AoC;
using GameLogParser.Lists;

namespace GameLogParser
{
    public class EntityLists
    {
        /// <summary>
        /// Encounter indexes with a meaning of their own; EncounterList.GetItem reads -2 as the last one.
        /// </summary>
        public enum eEncounterListIndexes
        {
            LastItem = -2
        }

        /// <summary>
        /// Public static fields, so all code shares one instance of each list; an index stored in
        /// an stEntityInfo only has meaning against the list its type selects.
        /// </summary>
        static public NPCList gNPCList = new NPCList();
        static public HumanList gHumanList = new HumanList();
        static public UnkownList gUnkownList = new UnkownList();
        static public KoSList gKoSList = new KoSList();
        static public AbilityList gAbilityList = new AbilityList();
        static public ReportList gReportList = new ReportList();
        static public RaidList gRaidList = new RaidList();
        static public EncounterList gEncounterList = new EncounterList();
        static public FriendlyAuraList gFriendlyAuraList = new FriendlyAuraList();

        /// <summary>
        /// Empties eight lists; gFriendlyAuraList is not cleared here and keeps its entries.
        /// </summary>
        static public void ClearAllLists()
        {
            gNPCList.Clear();
            gAbilityList.Clear();
            gHumanList.Clear();
            gUnkownList.Clear();
            gKoSList.Clear();
            gReportList.Clear();
            gRaidList.Clear();
            gEncounterList.Clear();
        }

        /// <summary>
        /// Looks up by numeric ID in humans first; if that result has type Error, whatever the NPC
        /// list returns is the answer. sName only fills the ref parameter and is not read
        /// afterward.
        /// </summary>
        static public stEntityInfo GetEntityInformation(UInt64 EntityID)
        {
            string sName = "Unkown";
            stEntityInfo EntInfo = gHumanList.GetIndexFromID(EntityID,ref sName, false);

            if (EntInfo.EntType != eEntityType.Error)
                return EntInfo;

            return gNPCList.GetIndexFromID(EntityID, ref sName, false);
        }

        /// <summary>
        /// The caller picks the list through EntType, and the hash passed to the list comes from
        /// string.GetHashCode of the name.
        /// </summary>
        static public stEntityInfo GetEntityInformation(ref string EntName, eEntityType EntType, bool AutoAddIfMissing=false)
        {
            int iHash = EntName.GetHashCode();
            int iEntityIndex;

            switch (EntType)
            {
                case eEntityType.Human:
                    iEntityIndex = gHumanList.GetItemIndex(ref EntName, iHash, AutoAddIfMissing);
                    return new stEntityInfo(iEntityIndex, eEntityType.Human);
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    iEntityIndex = gNPCList.GetItemIndex(ref EntName, iHash, AutoAddIfMissing);

                    // Only a requested NPC or Pet type overwrites the stored type. For example, a
                    // stored Pet asked for as NPC becomes NPC, while a request as NPCBoss never
                    // changes the stored entry. The returned info always carries the requested
                    // type, even when it differs from what is stored.
                    if (gNPCList.GetNPCType(iEntityIndex) != EntType &&
                        EntType != eEntityType.NPCBoss &&
                        EntType != eEntityType.NPCSubBoss)
                    {
                        gNPCList.SetEntityType(iEntityIndex,EntType);
                    }
                    return new stEntityInfo(iEntityIndex, EntType);

                case eEntityType.Unkown:
                    iEntityIndex = gUnkownList.GetItemIndex(ref EntName, iHash, AutoAddIfMissing);
                    return new stEntityInfo(iEntityIndex, eEntityType.Unkown);
                default:
                    // Self, None, Error and any other type not listed above throw.
                    throw new Exception("GetEntityIndex unhanded ePersonType");
            }
        }

        // this function will look up an entities type and index,
        static public stEntityInfo GetEntityInformation(ref string EntName, int EntNameHash, bool AutoAddIfMissing = false)
        {
            // Checks run in a fixed order: literal "None", self pronouns, an early NPC check,
            // humans, NPCs, then unknowns. The first match wins. If nothing matches, EntType stays
            // None.
            int iEntityIndex;
            stEntityInfo Info = new stEntityInfo();

            Info.EntType = eEntityType.None;

            // Exact, case-sensitive match; "none" goes on to the lookups below.
            if (EntName == "None")
            {
                Info.EntType = eEntityType.None;
                Info.EntIndex = 0;
                return Info;
            }

            // Only these three spellings count as the player; "YOU" or "your" fall through to the
            // list lookups. Self always gets index 0.
            if (EntName == "You" || EntName == "you" || EntName == "Your")
            {
                Info.EntIndex = 0;
                Info.EntType = eEntityType.Self;
                return Info;
            }
            
            // Names that look like NPCs (by the AoC symbol check or the NPC static lists) are
            // tried in the NPC list first and may be added there. If that lookup returns -1, for
            // example an unseen name with AutoAddIfMissing false, control falls through to the
            // human lookup.
            if ((DllSettings.Game == eGame.AoC && AoCLogUtils.NameContainsNPCSpesficSymbols(ref EntName)) ||
                    gNPCList.GetEntityTypeFromStaticLists(EntName) != eEntityType.Unkown)
            {
                iEntityIndex = gNPCList.GetItemIndex(ref EntName, EntNameHash, AutoAddIfMissing);

                if (iEntityIndex != -1)
                {
                    Info.EntType = gNPCList.GetNPCType(iEntityIndex);
                    Info.EntIndex = iEntityIndex;
                    return Info;
                }
            }

            // Humans are never added here, whatever AutoAddIfMissing says.
            iEntityIndex = gHumanList.GetItemIndex(ref EntName, EntNameHash, false);

            if (iEntityIndex != -1)
            {
                Info.EntType = eEntityType.Human;
                Info.EntIndex = iEntityIndex;
                return Info;
            }

            // Still needed when the early NPC branch was skipped, since a name already in the NPC
            // list may carry no NPC symbols. Never adds.
            iEntityIndex = gNPCList.GetItemIndex(ref EntName, EntNameHash, false);

            if (iEntityIndex != -1)
            {
                Info.EntType = gNPCList.GetNPCType(iEntityIndex);
                Info.EntIndex = iEntityIndex;
                return Info;
            }

            // The only other place a name can be added, so unknown names land in the unknown list
            // rather than in humans or NPCs.
            iEntityIndex = gUnkownList.GetItemIndex(ref EntName, EntNameHash, AutoAddIfMissing);
            if (iEntityIndex != -1)
            {
                Info.EntType = eEntityType.Unkown;
                Info.EntIndex = iEntityIndex;
            }
            return Info;
        }

        /// <summary>
        /// Unlike the overload above, this always adds. Any name containing a space, such as
        /// "Goblin Scout", goes into the NPC list before the self and human checks run. Other
        /// unmatched names go into the unknown list.
        /// </summary>
        static public eEntityType GetEntityType(ref string EntName, int EntNameHash)
        {
            int iEntityIndex;

            if (EntName.IndexOf(' ') != -1)
            {
                iEntityIndex = gNPCList.GetItemIndex(ref EntName, EntNameHash, true);
                if (iEntityIndex != -1)
                {
                    return gNPCList.GetNPCType(iEntityIndex);
                }
            }


            if (EntName == "You" || EntName == "you" || EntName == "Your")
                return eEntityType.Self;

            iEntityIndex = gHumanList.GetItemIndex(ref EntName, EntNameHash, false);

            if (iEntityIndex != -1)
                return eEntityType.Human;

            iEntityIndex = gNPCList.GetItemIndex(ref EntName, EntNameHash, false);
            if (iEntityIndex != -1)
            {
                return gNPCList.GetNPCType(iEntityIndex);
            }

            // The returned index is ignored; the result is Unkown whether or not the add
            // succeeded.
            iEntityIndex = gUnkownList.GetItemIndex(ref EntName, EntNameHash, true);
            return eEntityType.Unkown;
        }

        /// <summary>
        /// Because GetEntityType has already added the name to the NPC or unknown list, the second
        /// lookup here can find it without adding. A self pronoun comes back as Self and hits the
        /// default case, so it throws.
        /// </summary>
        static public int GetEntityIndex(ref string EntName, int EntNameHash)
        {
            eEntityType ent = GetEntityType(ref EntName, EntNameHash);

            switch (ent)
            {
                case eEntityType.Human:
                    {
                        return gHumanList.GetItemIndex(ref EntName, EntNameHash, false);
                    }
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    {
                        return gNPCList.GetItemIndex(ref EntName, EntNameHash, false);
                    }
                case eEntityType.Unkown:
                    {
                        return gUnkownList.GetItemIndex(ref EntName, EntNameHash, false);
                    }
                default:
                    throw new Exception("GetEntityIndex unhanded ePersonType");
            }
        }

        /// <summary>
        /// Trusts the given type and never adds; the list's own result for a missing name is passed
        /// straight back.
        /// </summary>
        static public int GetEntityIndex(ref string EntName, int EntNameHash, eEntityType EntType)
        {
            switch (EntType)
            {
                case eEntityType.Human:
                    {
                        return gHumanList.GetItemIndex(ref EntName, EntNameHash, false);
                    }
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    {
                        return gNPCList.GetItemIndex(ref EntName, EntNameHash, false);
                    }
                case eEntityType.Unkown:
                    {
                        return gUnkownList.GetItemIndex(ref EntName, EntNameHash, false);
                    }
                default:
                    throw new Exception("GetEntityIndex unhanded ePersonType");
            }
        }


        /// <summary>
        /// Self is read from the human list at EntIndex. Since self lookups set index 0, "You"
        /// resolves to human entry 0.
        /// </summary>
        static public string GetEntityName(int EntIndex, eEntityType EntType)
        {
            switch (EntType)
            {
                case eEntityType.Self:
                case eEntityType.Human:
                    {
                        return gHumanList.GetName(EntIndex);
                    }
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    {
                        return gNPCList.GetName(EntIndex);
                    }
                case eEntityType.Unkown:
                    {
                        return gUnkownList.GetName(EntIndex);
                    }
                default:
                    throw new Exception("GetEntityName unhanded ePersonType: "+EntType);
            }
        }

        /// <summary>
        /// Has no Self case, so an stEntityInfo of type Self throws here, although the overload
        /// above accepts it.
        /// </summary>
        static public string GetEntityName(stEntityInfo EntInfo)
        {
            switch (EntInfo.EntType)
            {
                case eEntityType.Human:
                    {
                        return gHumanList.GetName(EntInfo.EntIndex);
                    }
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    {
                        return gNPCList.GetName(EntInfo.EntIndex);
                    }
                case eEntityType.Unkown:
                    {
                        return gUnkownList.GetName(EntInfo.EntIndex);
                    }
                default:
                    throw new Exception("GetEntityName unhanded ePersonType " + EntInfo.EntType);
            }
        }

        /// <summary>
        /// Humans use the list's stored ID. NPCs return their first recorded numeric ID as a
        /// decimal string, or "0" when none is recorded. Unknowns return their name instead of an
        /// ID.
        /// </summary>
        static public string GetEntityUniqeID(stEntityInfo EntInfo)
        {
            switch (EntInfo.EntType)
            {
                case eEntityType.Human:
                    {
                        return gHumanList.GetUniqeID(EntInfo.EntIndex);
                    }
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    {
                        System.Collections.Generic.List<UInt64> EntIDs = gNPCList.GetItem(EntInfo.EntIndex).EntityID;
                        if (EntIDs.Count == 0)
                            return "0";

                        return EntIDs[0].ToString();
                    }
                case eEntityType.Unkown:
                    {
                        return gUnkownList.GetName(EntInfo.EntIndex);
                    }
                default:
                    throw new Exception("GetEntityName unhanded ePersonType " + EntInfo.EntType);
            }
        }

        static public void Remove(int Index, eEntityType EntType)
        {
            Remove(new stEntityInfo(Index, EntType));
        }

        /// <summary>
        /// Types with no list of their own (Self, None, Error and so on) are ignored silently
        /// instead of throwing.
        /// </summary>
        static public void Remove(stEntityInfo EntInfo)
        {
            switch (EntInfo.EntType)
            {
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    gNPCList.Remove(EntInfo.EntIndex);
                    break;
                case eEntityType.Unkown:
                    gUnkownList.Remove(EntInfo.EntIndex);
                    break;
                case eEntityType.Human:
                    gHumanList.Remove(EntInfo.EntIndex);
                    break;
                default:
                    break;
            }
        }

    }
}
