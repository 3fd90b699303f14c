/*
 * Collects the distinct names of humans, NPCs and dead humans that appear in a list of parsed log
 * items, counting only items that involve the party. Parse walks the items, keeps those where the
 * victim or attacker is a party member or the victim type is None, and resolves each entity index
 * to a name through the global EntityLists lookups. PartyList must be set before Parse, because
 * IsPartyMember reads it for every human. Results build up across Parse calls until Dispose clears
 * them.
 */
using System;
using System.Collections.Generic;

using GuildStats_Shared_All;

using GameLogParser;



namespace VeldeDor
{
    class GenEncounterInfo : IDisposable
    {
        /// <summary>
        /// Each of the three lists holds names with no duplicates: every add is guarded by an
        /// IndexOf check, which is a linear search, so the cost of a scan grows with the list size.
        /// </summary>
        List<string> gNPCList;
        List<string> gHumanList;
        List<string> gDeathList;

        bool gPartyFilter;
        stEntityInfo[] gPartyList;

        #region Properties

        public GenEncounterInfo()
        {
            gNPCList = new List<string>();
            gHumanList = new List<string>();
            gDeathList = new List<string>();
        }

        /// <summary>
        /// The finalizer calls the same Dispose, so Dispose may run twice; clearing lists that are
        /// already empty has no further effect.
        /// </summary>
        ~GenEncounterInfo()
        {
            this.Dispose();
        }

        public bool PartyFilter
        {
            get { return gPartyFilter; }
            set { gPartyFilter = value; }
        }
        public stEntityInfo[] PartyList
        {
            get { return gPartyList; }
            set { gPartyList = value; }
        }
        public List<string> NPCList
        {
            get { return gNPCList; }
        }
        public List<string> HumanList
        {
            get { return gHumanList; }
        }
        public List<string> DeathList
        {
            get { return gDeathList; }
        }

        #endregion


        /// <summary>
        /// Empties and shrinks the lists but keeps the list objects, so the properties still return
        /// usable, empty lists after a call.
        /// </summary>
        public void Dispose()
        {
            this.gNPCList.Clear();
            this.gHumanList.Clear();
            this.gDeathList.Clear();

            this.gNPCList.TrimExcess();
            this.gHumanList.TrimExcess();
            this.gDeathList.TrimExcess();
        }

        /// <summary>
        /// Parse never clears the lists, so each call merges its names into what earlier calls
        /// found.
        /// </summary>
        public void Parse(List<stLogItem> LogList)
        {
            string Data;
            stLogItem LogItem;
            for (int i = 0; i < LogList.Count; i++)
            {
                LogItem = LogList[i];

                // Keeps an item if a party member is on either side, or if the victim type is
                // None. An NPC hitting a party human is kept. A fight between two NPCs is skipped
                // unless the victim type is None.
                if (this.IsPartyMember(LogItem.Victim) || LogItem.Victim.EntType == eEntityType.None || this.IsPartyMember(LogItem.Attacker))
                {
                    // Human names
                    if (LogItem.Victim.EntType == eEntityType.Human)
                    {
                        Data = EntityLists.gHumanList.GetName(LogItem.Victim.EntIndex);
                        if (gHumanList.IndexOf(Data) == -1)
                            gHumanList.Add(Data);
                    }
                    if (LogItem.Attacker.EntType == eEntityType.Human)
                    {
                        Data = EntityLists.gHumanList.GetName(LogItem.Attacker.EntIndex);
                        if (gHumanList.IndexOf(Data) == -1)
                            gHumanList.Add(Data);
                    }

                    // NPC names
                    if (GameLogParser.AoC.AoCLogUtils.IsEntityNPC(LogItem.Victim.EntType, true))
                    {
                        Data = EntityLists.gNPCList.GetName(LogItem.Victim.EntIndex);
                        if (gNPCList.IndexOf(Data) == -1)
                            gNPCList.Add(Data);
                    }
                    if (GameLogParser.AoC.AoCLogUtils.IsEntityNPC(LogItem.Attacker.EntType, true))
                    {
                        Data = EntityLists.gNPCList.GetName(LogItem.Attacker.EntIndex);
                        if (gNPCList.IndexOf(Data) == -1)
                            gNPCList.Add(Data);
                    }
                    // Entities of type Unkown are named from the unknown lookup but stored in the
                    // NPC list, so NPCList mixes both kinds.
                    if (LogItem.Attacker.EntType == eEntityType.Unkown)
                    {
                        Data = EntityLists.gUnkownList.GetName(LogItem.Attacker.EntIndex);
                        if (gNPCList.IndexOf(Data) == -1)
                            gNPCList.Add(Data);
                    }
                    if (LogItem.Victim.EntType == eEntityType.Unkown)
                    {
                        Data = EntityLists.gUnkownList.GetName(LogItem.Victim.EntIndex);
                        if (gNPCList.IndexOf(Data) == -1)
                            gNPCList.Add(Data);
                    }

                    // A death is recorded only when the action is Died and the victim is human.
                    // The name comes from the human lookup, the same source as HumanList.
                    if (LogItem.ActionType == eActionType.Died && LogItem.Victim.EntType == eEntityType.Human)
                    {
                        Data = EntityLists.gHumanList.GetName(LogItem.Victim.EntIndex);
                        if (this.gDeathList.IndexOf(Data) == -1)
                            gDeathList.Add(Data);
                    }
                }
            }
        }

        /// <summary>
        /// Is the entity we are looking at a memeber of the party?
        /// </summary>
        /// <param name="EntInfo"></param>
        /// <returns></returns>
        private bool IsPartyMember(stEntityInfo EntInfo)
        {
            // A pet counts as a party member without a party-list check. Any type other than Pet
            // or Human is never a member, and a human is a member only if it compares equal, with
            // ==, to an entry of gPartyList.
            if (EntInfo.EntType == eEntityType.Pet)
                return true;

            if (EntInfo.EntType != eEntityType.Human)
                return false;

            for (int i = 0; i < this.gPartyList.Length; i++)
                if (gPartyList[i] == EntInfo)
                    return true;

            return false;
        }



    }
}
