/*
 * An entity reference made of a type and an index; two references are equal when both fields
 * match, through Equals and through both operators. The text form is the index, '#', then the type
 * as a byte, so index 12 with type 3 gives "12#3", and FromString reverses it. GetHashCode throws,
 * so a value cannot serve as a key in a Dictionary or HashSet.
 */
using System;
namespace GuildStats_Shared_All
{
    public struct stEntityInfo
    {
        public eEntityType EntType;
        public int EntIndex;
        public stEntityInfo(int _EntIndex, eEntityType _EntType)
        {
            this.EntType = _EntType;
            this.EntIndex = _EntIndex;
        }
        public bool Equals(stEntityInfo obj)
        {
            stEntityInfo OtherObj = (stEntityInfo)obj;
            if ((this.EntIndex == OtherObj.EntIndex) &&
                (this.EntType == OtherObj.EntType))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unboxes obj, so any other type throws InvalidCastException and null throws
        /// NullReferenceException.
        /// </summary>
        public override bool Equals(object obj)
        {
            stEntityInfo OtherObj = (stEntityInfo)obj;
            if ((this.EntIndex == OtherObj.EntIndex) &&
                (this.EntType == OtherObj.EntType))
            {
                return true;
            }
            return false;
        }
        public static bool operator ==(stEntityInfo EntInfo1, stEntityInfo EntInfo2)
        {
            if ((EntInfo1.EntIndex == EntInfo2.EntIndex) &&
                (EntInfo1.EntType == EntInfo2.EntType))
            {
                return true;
            }
            return false;
        }
        public static bool operator !=(stEntityInfo EntInfo1, stEntityInfo EntInfo2)
        {
            if ((EntInfo1.EntIndex == EntInfo2.EntIndex) &&
                (EntInfo1.EntType == EntInfo2.EntType))
            {
                return false;
            }
            return true;
        }
        public override string ToString()
        {
            return this.EntIndex.ToString() + "#" + (byte)this.EntType;
        }
        public static stEntityInfo FromString(string RawStr)
        {
            stEntityInfo GotEntInfo = new stEntityInfo();
            string[] RIt = RawStr.Split('#');
            GotEntInfo.EntIndex = Int32.Parse(RIt[0]);
            // The cast through byte keeps only the low 8 bits, so "5#260" gives type 4.
            GotEntInfo.EntType = (eEntityType)(byte)Int32.Parse(RIt[1]);
            return GotEntInfo;
        }

        public override int GetHashCode()
        {
            throw new Exception("GetHashCode() is not added");
        }
    }
}
