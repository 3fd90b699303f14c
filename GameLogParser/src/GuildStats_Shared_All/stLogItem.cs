/*
 * One parsed log event, with comparison and a comma-separated text form. Equality, through ==, !=
 * and Equals alike, compares attacker, victim, action type, value, damage type, ability index and
 * ExtraInfo with the system flags removed; LogTime and EncounterID are ignored, which lets the
 * duplicate filters match repeats at different times. The system flags are also dropped from the
 * text form and when parsing, so they never survive a round trip. GetHashCode throws, so an item
 * cannot be put in a hash-based collection.
 */
using System;
using System.Text;

namespace GuildStats_Shared_All
{
    public struct stLogItem
    {
        public DateTime LogTime;
        public stEntityInfo Victim;
        public stEntityInfo Attacker;
        public eActionType ActionType;
        public int ActionValue; // negativ if its damage out, possive is damage in
        public int AbilityNameIndex; // -1 is missing, could be element.damage or such, look into this
        public eDamageType DamageType;
        public int EncounterID;
        public eExtraInfo ExtraInfo;
        /// <summary>
        /// The three comparison members repeat the same field checks and must be changed together,
        /// or ==, != and Equals will disagree.
        /// </summary>
        public static bool operator ==(stLogItem LogItem1, stLogItem LogItem2)
        {
            eExtraInfo ClientExtra1 = CleanExtraInfoSystemFlags(LogItem1.ExtraInfo);
            eExtraInfo ClientExtra2 = CleanExtraInfoSystemFlags(LogItem2.ExtraInfo);

            if ((LogItem1.Attacker != LogItem2.Attacker) ||
                (LogItem1.Victim != LogItem2.Victim))
            {
                return false;
            }
            if ((LogItem1.ActionType != LogItem2.ActionType) ||
                (LogItem1.ActionValue != LogItem2.ActionValue))
            {
                return false;
            }
            if ((LogItem1.DamageType != LogItem2.DamageType) ||
                (LogItem1.AbilityNameIndex != LogItem2.AbilityNameIndex))
            {
                return false;
            }
            if (ClientExtra1 != ClientExtra2)
            {
                return false;
            }
            
            
            return true;
        }
        /// <summary>
        /// Unboxes obj, so an argument of another type throws InvalidCastException and null throws
        /// NullReferenceException.
        /// </summary>
        public override bool Equals(object obj)
        {
            stLogItem OtherObj = (stLogItem)obj;
            eExtraInfo ClientExtra1 = CleanExtraInfoSystemFlags(this.ExtraInfo);
            eExtraInfo ClientExtra2 = CleanExtraInfoSystemFlags(OtherObj.ExtraInfo);

            if ((this.Attacker != OtherObj.Attacker) ||
                (this.Victim != OtherObj.Victim))
            {
                return false;
            }
            if ((this.ActionType != OtherObj.ActionType) ||
                (this.ActionValue != OtherObj.ActionValue))
            {
                return false;
            }
            if ((this.DamageType != OtherObj.DamageType) ||
                (this.AbilityNameIndex != OtherObj.AbilityNameIndex))
            {
                return false;
            }
            if (ClientExtra1 != ClientExtra2)
            {
                return false;
            }
            return true;
        }
        public static bool operator !=(stLogItem LogItem1, stLogItem LogItem2)
        {
            eExtraInfo ClientExtra1 = CleanExtraInfoSystemFlags(LogItem1.ExtraInfo);
            eExtraInfo ClientExtra2 = CleanExtraInfoSystemFlags(LogItem2.ExtraInfo);
            if ((LogItem1.Attacker != LogItem2.Attacker) ||
                (LogItem1.Victim != LogItem2.Victim))
            {
                return true;
            }
            if ((LogItem1.ActionType != LogItem2.ActionType) ||
                (LogItem1.ActionValue != LogItem2.ActionValue))
            {
                return true;
            }
            if ((LogItem1.DamageType != LogItem2.DamageType) ||
                (LogItem1.AbilityNameIndex != LogItem2.AbilityNameIndex))
            {
                return true;
            }
            if (ClientExtra1 != ClientExtra2)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes nine comma-terminated fields: file time, victim, attacker, action byte, value,
        /// ability index, damage type, cleaned ExtraInfo and encounter ID. The trailing comma makes
        /// Split yield ten parts, and FromString reads the first nine.
        /// </summary>
        public override string ToString()
        {
            eExtraInfo ClientExtra = CleanExtraInfoSystemFlags(this.ExtraInfo);
            var LogBuilder = new StringBuilder();
            // ToFileTime treats Local and Unspecified times as local and converts them to UTC; it
            // throws for times before 1601 in UTC, such as a default DateTime.
            LogBuilder.Append(LogTime.ToFileTime() + ",");
            LogBuilder.Append(Victim.ToString() + ",");
            LogBuilder.Append(Attacker.ToString() + ",");
            LogBuilder.Append((byte)ActionType + ",");
            LogBuilder.Append(ActionValue.ToString() + ",");
            LogBuilder.Append(AbilityNameIndex.ToString() + ",");
            LogBuilder.Append((uint)DamageType + ",");
            LogBuilder.Append(Convert.ToInt32(ClientExtra) + ",");
            LogBuilder.Append(this.EncounterID + ",");

            return LogBuilder.ToString();
        }

        /// <summary>
        /// Each field is parsed with Int32.Parse or long.Parse, so a missing field or a non-number
        /// throws.
        /// </summary>
        public static stLogItem FromString(string RawStr)
        {
            stLogItem ReturnInfo = new stLogItem();
            string[] SplitStr = RawStr.Split(',');
            // FromFileTime returns local time, so after a round trip the Kind is Local whatever it
            // was before.
            ReturnInfo.LogTime = DateTime.FromFileTime(long.Parse(SplitStr[0]));
            ReturnInfo.Victim = stEntityInfo.FromString(SplitStr[1]);
            ReturnInfo.Attacker = stEntityInfo.FromString(SplitStr[2]);
            // The action type goes through a byte cast, so only the low 8 bits survive and 300
            // would become 44.
            ReturnInfo.ActionType = (eActionType)(byte)Int32.Parse(SplitStr[3]);
            ReturnInfo.ActionValue = Int32.Parse(SplitStr[4]);
            ReturnInfo.AbilityNameIndex = Int32.Parse(SplitStr[5]);
            ReturnInfo.DamageType = (eDamageType)(uint)Int32.Parse(SplitStr[6]);
            eExtraInfo ExtraInfo = (eExtraInfo)Int32.Parse(SplitStr[7]);

            ReturnInfo.ExtraInfo = CleanExtraInfoSystemFlags(ExtraInfo);
            ReturnInfo.EncounterID = Int32.Parse(SplitStr[8]);

            return ReturnInfo;
        }
        
        /// <summary>
        /// Each flag is removed by subtraction only when all of its bits are set, so exactly those
        /// bits are cleared and nothing borrows from other bits; other flags pass through
        /// unchanged.
        /// </summary>
        private static eExtraInfo CleanExtraInfoSystemFlags(eExtraInfo ExtraInfo)
        {
            // we don't want these to show up
            if ((ExtraInfo & eExtraInfo.SyncedPlugins) == eExtraInfo.SyncedPlugins)
            {
                ExtraInfo = (eExtraInfo)(ExtraInfo - eExtraInfo.SyncedPlugins);
            }
            if ((ExtraInfo & eExtraInfo.DuplicateChecked) == eExtraInfo.DuplicateChecked)
            {
                ExtraInfo = (eExtraInfo)(ExtraInfo - eExtraInfo.DuplicateChecked);
            }
            if ((ExtraInfo & eExtraInfo.SyncedRemote) == eExtraInfo.SyncedRemote)
            {
                ExtraInfo = (eExtraInfo)(ExtraInfo - eExtraInfo.SyncedRemote);
            }
            return ExtraInfo;
        }

        public override int GetHashCode()
        {
            throw new Exception("GetHashCode() is not added");
        }

    }
}
