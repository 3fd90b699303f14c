using System;
using System.Collections.Generic;
using System.Linq;
using GuildStats_Shared_All;
using GameLogParser.AoC;

namespace GameLogParser.LogUtilities
{
    public class GenPartyList
    {
        private stEntityInfo gCurrentPlayerInfo;
        private LogStorage gLogStorge;
        private volatile List<stEntityTypeValue> gMTHealingDoneByNonePartyHumans;

        private int gRealTimeLastPartyLogIndex;
        private int gRealTimeLastAbilityLogIndex;

        private List<stEntityInfo> gBlockList;

        public GenPartyList(LogStorage iLogStorage)
        {
            this.gLogStorge = iLogStorage;
            this.gCurrentPlayerInfo = this.gLogStorge.CurrentPlayer;

            this.gBlockList = new List<stEntityInfo>();
        }

        public void AddBlockedItem(stEntityInfo EntInfo)
        {
            lock(this.gBlockList)
            {
                if (this.gBlockList.Contains(EntInfo))
                    return;

                this.gBlockList.Add(EntInfo);
            }
        }

        public void DoPartyMemberChecks()
        {
            if (EntityLists.gRaidList.GetItemIndex(this.gCurrentPlayerInfo) == -1)
                this.AddPartyMember(this.gCurrentPlayerInfo);

            
            int GenPartyRunCount = EntityLists.gRaidList.Count;
            int LogIndex = 0; ;

            do
            {
                GenPartyRunCount = EntityLists.gRaidList.Count;
                this.gMTHealingDoneByNonePartyHumans = new List<stEntityTypeValue>();

                for (int j = LogIndex; j < this.gLogStorge.Logs.Count; j++)
                {
                    // check heals first since it happens faster in the logs
                    if (this.gLogStorge.Logs[j].AbilityNameIndex != -1)
                    {
                        this.DoPartyAbilityCheck(this.gLogStorge.Logs[j]);
                    }
                    if (this.gLogStorge.Logs[j].ActionType == eActionType.Heal)
                    {
                        this.DoPartyHealCheck(this.gLogStorge.Logs[j]);
                    }
                }

            } while (GenPartyRunCount != EntityLists.gRaidList.Count);

#if DEBUG
            if(this.gLogStorge.Logs.Count != 0)
            {
                System.Diagnostics.Debug.WriteLine("STAT: DoPartyMemberChecks - LogCount(" +  (this.gLogStorge.Logs.Count - LogIndex) + "/" + this.gLogStorge.Logs.Count + ") GenPartyRunCount(" + GenPartyRunCount + ")" );
            }
#endif

            this.gRealTimeLastPartyLogIndex = this.gLogStorge.Logs.Count;

            if(this.gMTHealingDoneByNonePartyHumans != null && this.gMTHealingDoneByNonePartyHumans.Capacity != 0)
            {
                this.gMTHealingDoneByNonePartyHumans.Clear();
                this.gMTHealingDoneByNonePartyHumans.TrimExcess();
                this.gMTHealingDoneByNonePartyHumans = null;
            }

            // check humans
            for (int j = 0; j < EntityLists.gRaidList.Count; j++)
            {
                stEntityInfo EntInfo = EntityLists.gRaidList.GetItem(j);
                if (EntInfo.EntType == eEntityType.Human)
                {
                    eHumanClasses HumanClass = EntityLists.gHumanList.GetHumanClass(EntInfo.EntIndex);
                    if (HumanClass == eHumanClasses.Unkown)
                    {
                        HumanClass = GetClassFromAbility.GetHumanClassFromAbility(this.gLogStorge, EntInfo);

                        if (HumanClass != eHumanClasses.Unkown)
                            EntityLists.gHumanList.SetHumanClass(EntInfo.EntIndex, HumanClass);
                    }
                }
            }
        }


        private void DoPartyAbilityCheck(stLogItem TempLogItem)
        {
            if (AoCLogUtils.IsAttackEvent(TempLogItem.ActionType))
                return;

            if (AoCLogUtils.IsEntityNPC(TempLogItem.Attacker.EntType) || AoCLogUtils.IsEntityNPC(TempLogItem.Victim.EntType) || TempLogItem.Victim.EntType == eEntityType.None || TempLogItem.Attacker.EntType == eEntityType.None)
                return;

            if (gBlockList.Contains(TempLogItem.Attacker) || gBlockList.Contains(TempLogItem.Victim))
                return;

            int AttackerRaidIndex = EntityLists.gRaidList.GetItemIndex(TempLogItem.Attacker);
            int VictimRaidIndex = EntityLists.gRaidList.GetItemIndex(TempLogItem.Victim);

            if (AttackerRaidIndex == -1 && VictimRaidIndex == -1)
                return;

            if (AttackerRaidIndex != -1 && VictimRaidIndex != -1)
                return;

            if (!EntityLists.gFriendlyAuraList.IsFriendlyPartyOrRaidAura(TempLogItem.AbilityNameIndex))
                return;

            if (VictimRaidIndex != -1 && AttackerRaidIndex == -1)
               this.AddPartyMember(TempLogItem.Attacker);
            else if (AttackerRaidIndex != -1 && VictimRaidIndex == -1)
               this.AddPartyMember(TempLogItem.Victim);

        }


        private void DoPartyHealCheck(stLogItem TempLogItem)
        {
            // skip NPC stuff for the most part
            if (AoCLogUtils.IsEntityNPC(TempLogItem.Attacker.EntType) || AoCLogUtils.IsEntityNPC(TempLogItem.Victim.EntType) || TempLogItem.Victim.EntType == eEntityType.None ||
               (TempLogItem.Attacker.EntType == eEntityType.Unkown && TempLogItem.Victim.EntType == eEntityType.Unkown))
                return;

            if (gBlockList.Contains(TempLogItem.Attacker) || gBlockList.Contains(TempLogItem.Victim))
                return;


            int AttackerRaidIndex = EntityLists.gRaidList.GetItemIndex(TempLogItem.Attacker);
            int VictimRaidIndex = EntityLists.gRaidList.GetItemIndex(TempLogItem.Victim);

            if (VictimRaidIndex == -1 && AttackerRaidIndex == -1)
                return;

            // both are in party/raid, no need to process them
            if (VictimRaidIndex != -1 && AttackerRaidIndex != -1)
                return;


            int HealDoneIndex = -1;
            // look for the friendly in non party list
            lock (this.gMTHealingDoneByNonePartyHumans)
            {
                for (int j = 0; j < this.gMTHealingDoneByNonePartyHumans.Count; j++)
                {
                    if (AttackerRaidIndex == -1 &&  this.gMTHealingDoneByNonePartyHumans[j].Ent == TempLogItem.Attacker)
                    {
                        HealDoneIndex = j;
                        break;
                    }
                    else if (VictimRaidIndex == -1 && this.gMTHealingDoneByNonePartyHumans[j].Ent == TempLogItem.Victim)
                    {
                        HealDoneIndex = j;
                        break;
                    }
                }

                stEntityTypeValue HealDoneEntityType;

                if(HealDoneIndex == -1)
                {
                    // create new
                    HealDoneEntityType = new stEntityTypeValue();
                    HealDoneEntityType.Value = 0;

                    if (AttackerRaidIndex == -1)
                    {
                        HealDoneEntityType.Ent.EntIndex = TempLogItem.Attacker.EntIndex;
                        HealDoneEntityType.Ent.EntType = TempLogItem.Attacker.EntType;
                    }
                    else
                    {
                        HealDoneEntityType.Ent.EntIndex = TempLogItem.Victim.EntIndex;
                        HealDoneEntityType.Ent.EntType = TempLogItem.Victim.EntType;
                    }

                    this.gMTHealingDoneByNonePartyHumans.Add(HealDoneEntityType);
                    HealDoneIndex = this.gMTHealingDoneByNonePartyHumans.Count - 1;
                }
                else
                {
                    HealDoneEntityType = this.gMTHealingDoneByNonePartyHumans[HealDoneIndex];
                }

                HealDoneEntityType.Value += TempLogItem.ActionValue;

                if (HealDoneEntityType.Value >= 10000)
                {
                    this.AddPartyMember(HealDoneEntityType.Ent);
                }
                else
                    this.gMTHealingDoneByNonePartyHumans[HealDoneIndex] = HealDoneEntityType;
            }
        }


        public void ReDoPartyMemberChecks()
        {
            stEntityInfo[] Blocked = EntityLists.gRaidList.BlockListToArray();
            EntityLists.gRaidList.Clear();

            for (int j = 0; j < Blocked.Length; j++)
                EntityLists.gRaidList.AddBlockedItem(Blocked[j]);
            
            EntityLists.gRaidList.AddItem(this.gCurrentPlayerInfo);
            this.gRealTimeLastPartyLogIndex = 0;
            this.DoPartyMemberChecks();

        }
        public void AddPartyMember(stEntityInfo EntInfo)
        {
            if (EntInfo.EntType == eEntityType.Unkown)
            {
                // bring into back into human line
                string EntityName = EntityLists.gUnkownList.GetName(EntInfo.EntIndex);
                int EntityNameHash = EntityName.GetHashCode();

                stEntityInfo NewEntInfo = new stEntityInfo();
                NewEntInfo.EntIndex = EntityLists.gHumanList.GetItemIndex(ref EntityName, EntityNameHash, true);
                NewEntInfo.EntType = eEntityType.Human;

                this.gLogStorge.ChangeEntityType(EntInfo, NewEntInfo);

                EntInfo = NewEntInfo;
                if (EntityLists.gRaidList.GetItemIndex(EntInfo) != -1)
                    return;             //already in party
            }

            if (EntInfo.EntType != eEntityType.Human)
                return;

            // add
            eHumanClasses FromClass = EntityLists.gHumanList.GetHumanClass(EntInfo.EntIndex);
            if (FromClass == eHumanClasses.Unkown)
            {
                FromClass = GetClassFromAbility.GetHumanClassFromAbility(this.gLogStorge, EntInfo);

                if (FromClass != eHumanClasses.Unkown)
                    EntityLists.gHumanList.SetHumanClass(EntInfo.EntIndex, FromClass);
            }


            EntityLists.gRaidList.AddItem(EntInfo);
        }

        public void DoAbilityChecks()
        {
            int LogIndex = 0;
            for (int j = LogIndex; j < this.gLogStorge.Logs.Count; j++)
            {
                stLogItem TempLogItem = this.gLogStorge.Logs[j];
                if (TempLogItem.AbilityNameIndex != -1)
                {
                    this.DoAbilityChecksLogItem(ref TempLogItem);
                }
            }

            this.gRealTimeLastAbilityLogIndex = this.gLogStorge.Logs.Count;
        }

        private void DoAbilityChecksLogItem(ref stLogItem TempLogItem)
        {
            if (TempLogItem.Victim.EntType == eEntityType.None || TempLogItem.AbilityNameIndex == -1)
                return;

            // ability damage types comes across ways to late
            if (EntityLists.gAbilityList.GetAbilityDamageType(TempLogItem.AbilityNameIndex) == eDamageType.Unkown && TempLogItem.Victim.EntType != TempLogItem.Attacker.EntType)
            {
                if (TempLogItem.AbilityNameIndex != -1 && TempLogItem.DamageType != eDamageType.None)
                    EntityLists.gAbilityList.SetAbilityDamageType(TempLogItem.AbilityNameIndex, TempLogItem.DamageType);
            }
        }



        private void MTDoAbilityAndEntChecks()
        {

        }


        private void MTWorkerAbilityAndEntChecks(object oWorkerID)
        {
        }

        private void MTWorkerPartyMemberChecks(object oWorkerID)
        {
        }
    }
}
