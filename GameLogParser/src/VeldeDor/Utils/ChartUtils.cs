/*
 * Turns a list of log items into time buckets of damage and healing done and taken, either for one
 * entity or for members of the raid list, and adds a linear interpolation helper for chart points.
 * BuildChartData walks the log and starts a new bucket once two seconds or more have passed since
 * the current one began. It inserts zero samples one second apart across longer gaps, then sorts
 * everything by time. DPSList exposes the result until Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

using GuildStats_Shared_All;

namespace VeldeDor.Utils
{
    class ChartUtils
    {
        /// <summary>
        /// Linear interpolation on the first Y value: y = y1 + (x − x1)(y2 − y1)/(x2 − x1). For p1
        /// (0, 10), p2 (4, 30) and x = 1, this gives 10 + (30 − 10)/4 = 15. When both points share
        /// an X value, the double division gives infinity or NaN instead of throwing.
        /// </summary>
        public static double Interpolate2Points(DataPoint p1, DataPoint p2, double x)
        {
            double y;

            double x1 = p1.XValue;
            double y1 = p1.YValues[0];

            double x2 = p2.XValue;
            double y2 = p2.YValues[0];

            y = y1 + (((x - x1) * y2) - ((x - x1) * y1)) / (x2 - x1);

            return y;
        }
    }

    class ChartBuilder : IDisposable
    {
        private stChartDPSInfo[] gDPSInfo;
        private stEntityInfo gCurrentEntity;
        private Boolean gFilterByEntity;

        /// <summary>
        /// Entity mode counts only items where this entity is the attacker or the victim.
        /// </summary>
        public ChartBuilder(stEntityInfo EntInfo)
        {
            gFilterByEntity = true;
            gCurrentEntity = EntInfo;
        }

        /// <summary>
        /// Raid mode counts items where either side is in gRaidList.
        /// </summary>
        public ChartBuilder()
        {
            gFilterByEntity = false;
        }

        public stChartDPSInfo[] DPSList
        {
            get
            {
                return gDPSInfo;
            }
        }

        public void Dispose()
        {
            gDPSInfo = null;
        }

        public void BuildChartData(ref List<stLogItem> LogList)
        {
            stChartDPSInfo NewItem;
            NewItem = new stChartDPSInfo();

            List<stChartDPSInfo> tmpList = new List<stChartDPSInfo>();
            // The list must not be empty, because index 0 throws otherwise, and it is expected in
            // time order. An earlier timestamp gives a negative span, so that item falls into the
            // current bucket.
            DateTime LastTimeStamep = LogList[0].LogTime;
            Int32 Filled = 0;

            for (int i = 0; i < LogList.Count; i++)
            {
                stLogItem SelectedItem = LogList[i];
                // When the ability filter is on, items whose ability is marked Filtered are
                // skipped. Items with ability index -1 are never filtered.
                if ((LocalDB.Settings.FilterSettings.DoAbilityFilter) && (SelectedItem.AbilityNameIndex != -1) && (GameLogParser.EntityLists.gAbilityList.GetAbilityType(SelectedItem.AbilityNameIndex) == eAbilityType.Filtered))
                {
                    continue;
                }

                //only do entity check if gFilterByEntity is true, otherwise we will do raid as filter
                if ((gFilterByEntity) && ((SelectedItem.Attacker != gCurrentEntity) && (SelectedItem.Victim != gCurrentEntity)))
                {
                    continue;
                }

                Int32 RaidSlotIndexAttacker = -1;
                Int32 RaidSlotIndexVictim = -1;

                //only check again raidlist and exit if this is not single entity check
                if (!gFilterByEntity)
                {
                    // Both raid indexes are kept, because the sums below use them to decide which
                    // side counts.
                    RaidSlotIndexAttacker = GameLogParser.EntityLists.gRaidList.GetItemIndex(SelectedItem.Attacker);
                    RaidSlotIndexVictim = GameLogParser.EntityLists.gRaidList.GetItemIndex(SelectedItem.Victim);

                    if ((RaidSlotIndexAttacker == -1) && (RaidSlotIndexVictim == -1))
                    {
                        continue;
                    }
                }

                //we need to normalize
                TimeSpan TS = SelectedItem.LogTime - LastTimeStamep;

                // Items less than two seconds after the bucket start stay in it. For example, with
                // a bucket started at :00 and an item at :05, TS is 5, so four zero samples go in
                // at :01 to :04. The bucket is then stored stamped :00, and a new one starts at
                // :05. The cast truncates, so a gap of 3.5 s gives two fillers.
                if (TS.TotalSeconds >= 2)
                {
                    //we need to fill it with missing data
                    if (TS.TotalSeconds > 2)
                    {
                        stChartDPSInfo LastStruct;
                        LastStruct = new stChartDPSInfo();
                        Int32 Filler = ((int)TS.TotalSeconds) - 1; ;
                        Int32 Nmb = 0;
                        while (Filler > 0)
                        {
                            Nmb++;
                            LastStruct.SampleTime = LastTimeStamep.AddSeconds(Nmb);
                            tmpList.Add(LastStruct);

                            Filler--;
                        }
                    }

                    NewItem.SampleTime = LastTimeStamep;
                    tmpList.Add(NewItem);
                    Filled++;

                    // The item that closed the bucket starts the new one, so its own values land
                    // in the new bucket below.
                    LastTimeStamep = SelectedItem.LogTime;
                    NewItem = new stChartDPSInfo();
                } 
                

                // Check if the sample we are trying to parse is a Damage sample
                if (GameLogParser.AoC.AoCLogUtils.IsAttackEvent(SelectedItem.ActionType))
                {
                    // Both sums can grow from one item, for example when one raid member damages
                    // another.
                    if((gFilterByEntity && (SelectedItem.Attacker == gCurrentEntity)) || (!gFilterByEntity && (RaidSlotIndexAttacker != -1)))
                    {
                        NewItem.RaidDPSDone += SelectedItem.ActionValue;
                    }
                    if ((gFilterByEntity && (SelectedItem.Victim == gCurrentEntity)) || (!gFilterByEntity && (RaidSlotIndexVictim != -1)))
                    {
                        NewItem.RaidDPSTaken += SelectedItem.ActionValue;
                    }
                }

                // Check if the sample  we are trying to parse is a Heal sample
                if (SelectedItem.ActionType == eActionType.Heal)
                {
                   if ((gFilterByEntity && (SelectedItem.Attacker == gCurrentEntity)) || (!gFilterByEntity && (RaidSlotIndexAttacker != -1)))
                   {
                        NewItem.RaidHPSDone += SelectedItem.ActionValue;
                    }
                    if ((gFilterByEntity && (SelectedItem.Victim == gCurrentEntity)) || (!gFilterByEntity && (RaidSlotIndexVictim != -1)))
                    {
                       NewItem.RaidHPSTaken += SelectedItem.ActionValue;
                    }
                }
            }
            // The last bucket is still open; it goes into the list stamped with its start time.
            NewItem.SampleTime = LastTimeStamep;
            // Even when every item was filtered out, this still leaves one zero sample at the
            // first item's time.
            tmpList.Add(NewItem);

            //sort the samples by time
            tmpList.Sort(SortBasedOnTime);
            gDPSInfo = tmpList.ToArray();

        }

        /// <summary>
        /// Orders samples by ascending SampleTime. List.Sort is not stable, so samples with equal
        /// times may come out in any order.
        /// </summary>
        private static Int32 SortBasedOnTime(stChartDPSInfo x, stChartDPSInfo y)
        {
            if (x.SampleTime < y.SampleTime)
            {
                return -1;
            }
            else if (x.SampleTime > y.SampleTime)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
