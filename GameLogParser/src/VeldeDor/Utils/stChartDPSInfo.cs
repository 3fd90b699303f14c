/*
 * One chart sample: raid rates done and taken, with the time it was taken.
 */
using System;

namespace VeldeDor.Utils
{
    struct stChartDPSInfo
    {
        public int RaidDPSDone;
        public int RaidHPSDone;
        public int RaidDPSTaken;
        public int RaidHPSTaken;
        public DateTime SampleTime;
    }
}
