/*
 * Finds raid-wide record holders in a parsed log. Parse builds one StatsGenEntity for each entry
 * of the shared EntityLists.gRaidList and parses the log into it. It also computes each member's
 * combat time unless a caller has already supplied those durations. GetHighestHits,
 * GetFirstToSomeMagicNumber and GetTimeStuff then scan the members in index order and keep the
 * best value for each record. Holders are read back from gRaidList by position, so member index j
 * must stay aligned with raid list index j. Dispose expects Parse to have run first, because it
 * walks gPartyMembers.
 */
using System;
using System.Collections.Generic;
using GuildStats_Shared_All;

namespace GameLogParser.Stats
{
    public class StatsTrivial : IDisposable
    {
        /// <summary>
        /// Records who first reached a threshold and when.
        /// </summary>
        public struct stRecord
        {
            public stEntityInfo EntInfo;
            public DateTime RecordTime;
        }

        /// <summary>
        /// Holder and value of a maximum record. The default Value of 0 acts as "unset", because
        /// only a strictly greater value replaces it.
        /// </summary>
        public struct stRecordAbility
        {
            public stEntityInfo EntInfo;
            public int Value;
        }

        /// <summary>
        /// Like stRecordAbility, but also keeps the entity that dealt the hit.
        /// </summary>
        public struct stRecordAbilityWithAttacker
        {
            public stEntityInfo EntInfo;
            public stEntityInfo AttackerEntInfo;
            public int Value;
        }

        /// <summary>
        /// Holder and duration for the most and least time spent in combat.
        /// </summary>
        public struct stTimeInCombat
        {
            public stEntityInfo EntInfo;
            public TimeSpan RecordTime;
        }

        private stStatsSettings gGameStatsSettings;

        /// <summary>
        /// One entry for each raid list member, in the same order. Parse rebuilds it on every call.
        /// </summary>
        private StatsGenEntity[] gPartyMembers;

        // info it self
        private TimeSpan[] gTimeInCombat;

        //records
        private stRecord gOneMillionDmgTime;
        private stRecord gTwoMillionDmgTime;
        private stRecord gOneMillionHealTime;
        private stRecord gTwoMillionHealTime;

        private stTimeInCombat gMostInCombat;
        private stTimeInCombat gLeastInCombat;

        private stRecordAbility gHighestDPS;
        private stRecordAbility gHighestHPS;
        private stRecordAbility gHighestNormalHit;
        private stRecordAbility gHighestCritHit;
        private stRecordAbility gHighestSelfDamage;
        private stRecordAbility gHighestBurstDamageDone;
        private stRecordAbility gHighestBurstHealingDone;
        private stRecordAbilityWithAttacker gHighestDmgTaken;

        /// <summary>
        /// Sets sentinels so that the first real value always wins. Threshold times start at
        /// DateTime.MaxValue, so any reached time is earlier. Most in combat starts at
        /// TimeSpan.MinValue and least in combat at TimeSpan.MaxValue.
        /// </summary>
        public StatsTrivial()
        {
            gOneMillionDmgTime.RecordTime = DateTime.MaxValue;
            gTwoMillionDmgTime.RecordTime = DateTime.MaxValue;
            gOneMillionHealTime.RecordTime = DateTime.MaxValue;
            gTwoMillionHealTime.RecordTime = DateTime.MaxValue;

            gMostInCombat.RecordTime = TimeSpan.MinValue;
            gLeastInCombat.RecordTime = TimeSpan.MaxValue;
        }

        /// <summary>
        /// Disposes each member's stats and drops the combat durations. It relies on gPartyMembers
        /// having been created by Parse.
        /// </summary>
        public void Dispose()
        {
            for(int j = 0; j < this.gPartyMembers.Length; j++)
            {
                this.gPartyMembers[j].Dispose();
            }
            this.gTimeInCombat = null;
        }

        public stTimeInCombat MostInCombat { get { return this.gMostInCombat; } }
        public stTimeInCombat LeastInCombat { get { return this.gLeastInCombat; } }

        public stRecordAbility HighestDPS { get { return this.gHighestDPS; } }
        public stRecordAbility HighestHPS { get { return this.gHighestHPS; } }
        public stRecordAbilityWithAttacker HighestDmgTaken { get { return this.gHighestDmgTaken; } }

        public stRecordAbility HighestNormalHit { get { return this.gHighestNormalHit; } }
        public stRecordAbility HighestCritHit { get { return this.gHighestCritHit; } }

        public stRecordAbility HighestSelfDamge { get { return this.gHighestSelfDamage; } }
        public stRecordAbility HighestBurstDamageDone { get { return this.gHighestBurstDamageDone; } }
        public stRecordAbility HighestBurstHealingDone { get { return this.gHighestBurstHealingDone; } }

        public stRecord OneMillionDmgTime { get { return this.gOneMillionDmgTime; } }
        public stRecord TwoMillionDmgTime { get { return this.gTwoMillionDmgTime; } }
        public stRecord OneMillionHealTime { get { return this.gOneMillionHealTime; } }
        public stRecord TwoMillionHealTime { get { return this.gTwoMillionHealTime; } }

        /// <summary>
        /// A caller may supply combat durations here. Parse keeps a non-empty array as is, and it
        /// must line up index for index with the raid list.
        /// </summary>
        public TimeSpan[] TimeInCombat { get { return this.gTimeInCombat; } set { this.gTimeInCombat = value; } }

        /// <summary>
        /// Builds per-member stats from the log, then derives the records. The call order matters,
        /// because GetTimeStuff reads gTimeInCombat, which this method fills in first.
        /// </summary>
        public void Parse(List<stLogItem> LogList, stStatsSettings GameStatsSettings)
        {
            bool TimeInCombatNeedsProcessing = false;

            // Durations are computed only when none were supplied. A non-empty array from the
            // setter is reused without being checked against the raid list size.
            if(this.gTimeInCombat == null || this.gTimeInCombat.Length == 0)
            {
                TimeInCombatNeedsProcessing = true;
                this.gTimeInCombat = new TimeSpan[EntityLists.gRaidList.Count];
            }

            this.gPartyMembers = new StatsGenEntity[EntityLists.gRaidList.Count];

            for (int j = 0; j < EntityLists.gRaidList.Count; j++)
            {
                stEntityInfo EntInfo = EntityLists.gRaidList.GetItem(j);

                this.gPartyMembers[j] = new StatsGenEntity(EntityLists.gHumanList.GetName(EntInfo.EntIndex), EntInfo);
                // The self-inflicted setting must be set before the member's Parse call so that it
                // can affect the parse.
                this.gPartyMembers[j].HideSelfDmg = GameStatsSettings.HideSelfInflicted;
                this.gPartyMembers[j].Parse(ref LogList);

                if (TimeInCombatNeedsProcessing)
                {
                    this.gTimeInCombat[j] = AoC.AoCLogUtils.GetTimeInCombat(EntInfo, LogList, -1);
                }
            }

            this.GetHighestHits();
            this.GetFirstToSomeMagicNumber();
            this.GetTimeStuff();
        }

        /// <summary>
        /// Scans every attack entry of every member for the highest normal and crit hits, then
        /// checks each member's damage taken, self damage and burst values. A strict &gt;
        /// comparison means that on a tie the earlier member keeps the record.
        /// </summary>
        private void GetHighestHits()
        {
            for (int j = 0; j < this.gPartyMembers.Length; j++)
            {
                for (int i = 0; i < this.gPartyMembers[j].AttacksList.Count; i++)
                {
                    StatsGenEntity.stAttackInformation TempInfo = (StatsGenEntity.stAttackInformation)this.gPartyMembers[j].AttacksList[i];
                    if (TempInfo.HighestHit > this.gHighestNormalHit.Value)
                    {
                        // The holder comes from the raid list at index j, which relies on
                        // gPartyMembers keeping raid list order.
                        this.gHighestNormalHit.EntInfo = EntityLists.gRaidList.GetItem(j);
                        this.gHighestNormalHit.Value = TempInfo.HighestHit;
                    }

                    if (TempInfo.HighestCritHit > this.gHighestCritHit.Value)
                    {
                        this.gHighestCritHit.EntInfo = EntityLists.gRaidList.GetItem(j);
                        this.gHighestCritHit.Value = TempInfo.HighestCritHit;
                    }
                }

                 // Unlike the per-attack records above, these records take the holder from the
                 // member's own CurrentEntInfo.
                 if (this.gPartyMembers[j].BiggestHitTaken > this.gHighestDmgTaken.Value)
                 {
                     this.gHighestDmgTaken.Value = this.gPartyMembers[j].BiggestHitTaken;
                     this.gHighestDmgTaken.EntInfo = this.gPartyMembers[j].CurrentEntInfo;
                     // Also keeps who dealt that biggest hit, taken from the member's stats.
                     this.gHighestDmgTaken.AttackerEntInfo = this.gPartyMembers[j].BiggestHitTakenEntInfo;
                 }

                 if (this.gPartyMembers[j].SelfInflictedDamage > this.gHighestSelfDamage.Value)
                 {
                     this.gHighestSelfDamage.Value = this.gPartyMembers[j].SelfInflictedDamage;
                     this.gHighestSelfDamage.EntInfo = this.gPartyMembers[j].CurrentEntInfo;
                 }

                 if (this.gPartyMembers[j].HighestBurstDamageDone > this.gHighestBurstDamageDone.Value)
                 {
                     this.gHighestBurstDamageDone.Value = this.gPartyMembers[j].HighestBurstDamageDone;
                     this.gHighestBurstDamageDone.EntInfo = this.gPartyMembers[j].CurrentEntInfo;
                 }

                 if (this.gPartyMembers[j].HighestBurstHealDone > this.gHighestBurstHealingDone.Value)
                 {
                     this.gHighestBurstHealingDone.Value = this.gPartyMembers[j].HighestBurstHealDone;
                     this.gHighestBurstHealingDone.EntInfo = this.gPartyMembers[j].CurrentEntInfo;
                 }
            }
     
        }

        /// <summary>
        /// Picks the earliest time at which any member reached each damage or heal threshold. A
        /// member value of DateTime.MinValue means the member never reached it and is skipped. For
        /// example, a member who reached it at 10:03 beats one who reached it at 10:05.
        /// </summary>
        private void GetFirstToSomeMagicNumber()
        {
            for (int j = 0; j < this.gPartyMembers.Length; j++)
            {
                if (this.gPartyMembers[j].OneMillionDmgTime < this.gOneMillionDmgTime.RecordTime && this.gPartyMembers[j].OneMillionDmgTime != DateTime.MinValue)
                {
                    this.gOneMillionDmgTime.EntInfo = EntityLists.gRaidList.GetItem(j);
                    this.gOneMillionDmgTime.RecordTime = this.gPartyMembers[j].OneMillionDmgTime;
                }

                if (this.gPartyMembers[j].TwoMillionDmgTime < this.gTwoMillionDmgTime.RecordTime && this.gPartyMembers[j].TwoMillionDmgTime != DateTime.MinValue)
                {
                    this.gTwoMillionDmgTime.EntInfo = EntityLists.gRaidList.GetItem(j);
                    this.gTwoMillionDmgTime.RecordTime = this.gPartyMembers[j].TwoMillionDmgTime;
                }

                if (this.gPartyMembers[j].OneMillionHealTime < this.gOneMillionHealTime.RecordTime && this.gPartyMembers[j].OneMillionHealTime != DateTime.MinValue)
                {
                    this.gOneMillionHealTime.EntInfo = EntityLists.gRaidList.GetItem(j);
                    this.gOneMillionHealTime.RecordTime = this.gPartyMembers[j].OneMillionHealTime;
                }

                if (this.gPartyMembers[j].TwoMillionHealTime < this.gTwoMillionHealTime.RecordTime && this.gPartyMembers[j].TwoMillionHealTime != DateTime.MinValue)
                {
                    this.gTwoMillionHealTime.EntInfo = EntityLists.gRaidList.GetItem(j);
                    this.gTwoMillionHealTime.RecordTime = this.gPartyMembers[j].TwoMillionHealTime;
                }
            }

            // If nobody reached a threshold, the MaxValue sentinel is turned into MinValue. The
            // result then uses the same "not reached" marker as the member values.
            if (this.gOneMillionDmgTime.RecordTime == DateTime.MaxValue)
                this.gOneMillionDmgTime.RecordTime = DateTime.MinValue;

            if (this.gTwoMillionDmgTime.RecordTime == DateTime.MaxValue)
                this.gTwoMillionDmgTime.RecordTime = DateTime.MinValue;

            if (this.gOneMillionHealTime.RecordTime == DateTime.MaxValue)
                this.gOneMillionHealTime.RecordTime = DateTime.MinValue;

            if (this.gTwoMillionHealTime.RecordTime == DateTime.MaxValue)
                this.gTwoMillionHealTime.RecordTime = DateTime.MinValue;
        }

        /// <summary>
        /// Derives the most and least combat time, then each member's damage and heal rate, keeping
        /// the highest rate as a record.
        /// </summary>
        private void GetTimeStuff()
        {
            for (int i = 0; i < this.gPartyMembers.Length; i++)
            {
                // Any duration, including zero, beats the MinValue sentinel, so the first member
                // always sets this record.
                if (this.gTimeInCombat[i] > this.gMostInCombat.RecordTime)
                {
                    this.gMostInCombat.EntInfo = EntityLists.gRaidList.GetItem(i);
                    this.gMostInCombat.RecordTime = this.gTimeInCombat[i];
                }

                // Zero durations are excluded, so a member who was never in combat cannot hold
                // "least". If every duration is zero, the record stays at TimeSpan.MaxValue.
                if (this.gTimeInCombat[i].TotalSeconds != 0 && this.gTimeInCombat[i] < this.gLeastInCombat.RecordTime)
                {
                    this.gLeastInCombat.EntInfo = EntityLists.gRaidList.GetItem(i);
                    this.gLeastInCombat.RecordTime = this.gTimeInCombat[i];
                }

                // Rate per second over combat time, for example 600000 damage over 120 s gives
                // 5000. A zero duration gives a rate of zero.
                int DPS = this.gTimeInCombat[i].TotalSeconds != 0 ? (int)(this.gPartyMembers[i].TotalDmg / this.gTimeInCombat[i].TotalSeconds) : 0;
                // Uses the same rule for healing. The int cast truncates the quotient, so 1000
                // healing over 3 s gives 333.
                int HPS = this.gTimeInCombat[i].TotalSeconds != 0 ? (int)(this.gPartyMembers[i].TotalHeal / this.gTimeInCombat[i].TotalSeconds) : 0;

                // A rate of 0 never replaces the default, so with no damage the record keeps its
                // default holder.
                if (DPS > this.gHighestDPS.Value)
                {
                    this.gHighestDPS.EntInfo = EntityLists.gRaidList.GetItem(i);
                    this.gHighestDPS.Value = DPS;
                }

                if (HPS > this.gHighestHPS.Value)
                {
                    this.gHighestHPS.EntInfo = EntityLists.gRaidList.GetItem(i);
                    this.gHighestHPS.Value = HPS;
                }
            }
        }

    }
}
