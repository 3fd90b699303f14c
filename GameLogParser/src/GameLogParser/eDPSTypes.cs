/*
 * Declares value types that hold per-second damage and healing figures, each with hand-written
 * equality. Equals, == and != compare only the integer rate fields and never Time, so two samples
 * with equal rates but different times count as equal. GetHashCode throws in all three types, so
 * none of them can serve as a key in a hash-based collection such as Dictionary or HashSet. Equals
 * unboxes its argument with a direct cast, so it expects an instance of the same struct.
 */
using System;

namespace GameLogParser
{
    /// <summary>
    /// One entity's damage and healing rates, dealt and taken, at the moment given by Time.
    /// </summary>
    public struct stDPSInfoEntity
    {
        public int DPS;
        public int HPS;
        public int DPSTaken;
        public int HPSTaken;
        public DateTime Time;

        /// <summary>
        /// Throws on every call, so any hashing of this struct fails at run time.
        /// </summary>
        public override int GetHashCode()
        {
            throw new Exception("GetHashCode() is not added");
        }

        /// <summary>
        /// Returns true only when all four rates are zero. Time is not checked, so a zeroed sample
        /// counts as empty whatever its time.
        /// </summary>
        public bool IsEmty()
        {
            if (this.DPS == 0 && this.HPS == 0 && this.DPSTaken == 0 && this.HPSTaken == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the four rates, so two samples that differ only in Time are equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            stDPSInfoEntity thisInfo = this;
            stDPSInfoEntity Info = (stDPSInfoEntity)obj;

            if (Info.DPS == thisInfo.DPS && Info.HPS == thisInfo.HPS && Info.DPSTaken == thisInfo.DPSTaken && Info.HPSTaken == thisInfo.HPSTaken)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the same four-field test as Equals.
        /// </summary>
        public static bool operator ==(stDPSInfoEntity DPSInfo1, stDPSInfoEntity DPSInfo2)
        {
            if (DPSInfo2.DPS == DPSInfo1.DPS && DPSInfo2.HPS == DPSInfo1.HPS && DPSInfo2.DPSTaken == DPSInfo1.DPSTaken && DPSInfo2.HPSTaken == DPSInfo1.HPSTaken)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Is the exact negation of ==, field for field.
        /// </summary>
        public static bool operator !=(stDPSInfoEntity DPSInfo1, stDPSInfoEntity DPSInfo2)
        {
            if (DPSInfo2.DPS == DPSInfo1.DPS && DPSInfo2.HPS == DPSInfo1.HPS && DPSInfo2.DPSTaken == DPSInfo1.DPSTaken && DPSInfo2.HPSTaken == DPSInfo1.HPSTaken)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    /// <summary>
    /// Raid-wide rates alongside the Self rates at Time. Self has a heal-taken field that the raid
    /// set lacks.
    /// </summary>
    public struct stDPSInfoRaid
    {
        public int RaidDPS;
        public int RaidHPS;
        public int RaidDPSTaken;
        public int SelfDPS;
        public int SelfHPS;
        public int SelfDPSTaken;
        public int SelfHPSTaken;
        public DateTime Time;

        public override int GetHashCode()
        {
            throw new Exception("GetHashCode() is not added");
        }

        /// <summary>
        /// Compares all seven rate fields and ignores Time.
        /// </summary>
        public override bool Equals(Object obj)
        {
            stDPSInfoRaid thisInfo = this;
            stDPSInfoRaid Info = (stDPSInfoRaid)obj;

            if ( Info.RaidDPS == thisInfo.RaidDPS && Info.RaidDPSTaken == thisInfo.RaidDPSTaken && Info.RaidHPS == thisInfo.RaidHPS && Info.SelfDPS == thisInfo.SelfDPS &&  Info.SelfHPS == thisInfo.SelfHPS && Info.SelfDPSTaken == thisInfo.SelfDPSTaken && Info.SelfHPSTaken == thisInfo.SelfHPSTaken)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator ==(stDPSInfoRaid DPSInfo1, stDPSInfoRaid DPSInfo2)
        {
            if (DPSInfo2.RaidDPS == DPSInfo1.RaidDPS && DPSInfo2.RaidDPSTaken == DPSInfo1.RaidDPSTaken && DPSInfo2.RaidHPS == DPSInfo1.RaidHPS && DPSInfo2.SelfDPS == DPSInfo1.SelfDPS && DPSInfo2.SelfHPS == DPSInfo1.SelfHPS && DPSInfo2.SelfDPSTaken == DPSInfo1.SelfDPSTaken && DPSInfo2.SelfHPSTaken == DPSInfo1.SelfHPSTaken)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Is the exact negation of == over the same seven fields.
        /// </summary>
        public static bool operator !=(stDPSInfoRaid DPSInfo1, stDPSInfoRaid DPSInfo2)
        {
            if (DPSInfo2.RaidDPS == DPSInfo1.RaidDPS && DPSInfo2.RaidDPSTaken == DPSInfo1.RaidDPSTaken && DPSInfo2.RaidHPS == DPSInfo1.RaidHPS && DPSInfo2.SelfDPS == DPSInfo1.SelfDPS && DPSInfo2.SelfHPS == DPSInfo1.SelfHPS && DPSInfo2.SelfDPSTaken == DPSInfo1.SelfDPSTaken && DPSInfo2.SelfHPSTaken == DPSInfo1.SelfHPSTaken)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

    }
    /// <summary>
    /// The same four rates as stDPSInfoEntity but without Time, so its equality covers every field.
    /// </summary>
    public struct stDPSInfo
    {
        public int DPS;
        public int HPS;
        public int DPSTaken;
        public int HPSTaken;

        public override int GetHashCode()
        {
            throw new Exception("GetHashCode() is not added");
        }

        public override bool Equals(Object obj)
        {
            stDPSInfo thisInfo = this;
            stDPSInfo Info = (stDPSInfo)obj;

            if (Info.DPS == thisInfo.DPS && Info.HPS == thisInfo.HPS && Info.DPSTaken == thisInfo.DPSTaken && Info.HPSTaken == thisInfo.HPSTaken)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator ==(stDPSInfo DPSInfo1, stDPSInfo DPSInfo2)
        {
            if (DPSInfo2.DPS == DPSInfo1.DPS && DPSInfo2.HPS == DPSInfo1.HPS && DPSInfo2.DPSTaken == DPSInfo1.DPSTaken && DPSInfo2.HPSTaken == DPSInfo1.HPSTaken)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(stDPSInfo DPSInfo1, stDPSInfo DPSInfo2)
        {
            if (DPSInfo2.DPS == DPSInfo1.DPS && DPSInfo2.HPS == DPSInfo1.HPS && DPSInfo2.DPSTaken == DPSInfo1.DPSTaken && DPSInfo2.HPSTaken == DPSInfo1.HPSTaken)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
