/*
 * An entity reference made of an eSqlEntityType and an index, equal when both fields match under
 * Equals, == and !=. It has no text form, and GetHashCode throws, so it cannot be used as a key in
 * a hash-based collection.
 */
using System;

namespace GuildStats_Shared_All
{
    public struct stSqlEntityInfo
    {
        public eSqlEntityType EntType;
        public int EntIndex;
        /// <summary>
        /// Casts the byte without a range check, so any byte value is accepted even when no
        /// eSqlEntityType member has it.
        /// </summary>
        public stSqlEntityInfo(int EntID, byte iEntType)
        {
            EntIndex = EntID;
            EntType = (eSqlEntityType)iEntType;
        }
        public stSqlEntityInfo(int EntID, eSqlEntityType _EntType)
        {
            EntIndex = EntID;
            EntType = _EntType;
        }

        public override bool Equals(object obj)
        {
            stSqlEntityInfo OtherObj = (stSqlEntityInfo)obj;
            if ((this.EntIndex == OtherObj.EntIndex) && (this.EntType == OtherObj.EntType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool operator ==(stSqlEntityInfo EntInfo1, stSqlEntityInfo EntInfo2)
        {
            if ((EntInfo1.EntIndex == EntInfo2.EntIndex) && (EntInfo1.EntType == EntInfo2.EntType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Written as the OR of the two differences, which makes it the exact negation of ==.
        /// </summary>
        public static bool operator !=(stSqlEntityInfo EntInfo1, stSqlEntityInfo EntInfo2)
        {
            if ((EntInfo1.EntIndex != EntInfo2.EntIndex) || (EntInfo1.EntType != EntInfo2.EntType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            throw new Exception("GetHashCode() is not added");
        }

    }
}
