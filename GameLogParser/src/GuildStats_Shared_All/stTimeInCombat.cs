/*
 * One entity's combat time for an encounter, with a text form split by '£'. ToString writes
 * EntInfo, SqlEncounterIndex and TimeInCombat, each followed by the separator, so 12#3, 7 and 95
 * give "12#3£7£95£". FromString splits on the separator's first character and reads the first
 * three parts.
 */
using System;

namespace GuildStats_Shared_All
{
    public class stTimeInCombat
    {
        private const string Spliter = "£";
        public stEntityInfo EntInfo;
        public int TimeInCombat;
        public int SqlEncounterIndex;

        public override string ToString()
        {
            var RetuntBlder = new System.Text.StringBuilder();
            RetuntBlder.Append(this.EntInfo.ToString() + Spliter);
            RetuntBlder.Append(this.SqlEncounterIndex + Spliter);
            RetuntBlder.Append(this.TimeInCombat + Spliter);
            return RetuntBlder.ToString();
        }
        public static stTimeInCombat FromString(string RawText)
        {
            string[] Split = RawText.Split(Spliter[0]);
            return new stTimeInCombat
                {
                    EntInfo = stEntityInfo.FromString(Split[0]),
                    SqlEncounterIndex = int.Parse(Split[1]),
                    TimeInCombat = int.Parse(Split[2]),
                };
        }

    }
}
