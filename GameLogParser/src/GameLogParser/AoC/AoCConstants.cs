using System.Windows.Forms;
using GuildStats_Shared_All;
using System.Media;
using GameLogParser.LogUtilities;

namespace GameLogParser.AoC
{
    public class AoCConstants
    {
        public AoCConstants()
        { }
       
        /// <summary>
        /// A player. Identity is the name hash plus the name, and HumanID and Class are ignored in
        /// comparisons.
        /// </summary>
        public struct stEntityHuman
        {
            public string Name;
            public int NameHash;
            public eHumanClasses Class;
            public ulong HumanID;
            /// <summary>
            /// Only the name, hash and type Human are carried over.
            /// </summary>
            public stEntityNPC GetEntityFullName()
            {
                stEntityNPC TempEntityInfo = new stEntityNPC();
                TempEntityInfo.Name = this.Name;
                TempEntityInfo.NameHash = this.NameHash;
                TempEntityInfo.EntityType = eEntityType.Human;
                return TempEntityInfo;
            }
            //Equals, GetHashCode, operators for the == and !=
            public override int GetHashCode()
            {
                // Matches Equals, which always requires equal NameHash, so equal values share a
                // hash code.
                return NameHash;
            }
            public override bool Equals(object obj)
            {
                stEntityHuman tempEntityInfo1 = this;
                // Throws if obj is not an stEntityHuman, including when it is null.
                stEntityHuman tempEntityInfo2 = (stEntityHuman)obj;

                //For a player we don't neet to check server since there is no server name in the log.
                if (tempEntityInfo2.NameHash == tempEntityInfo1.NameHash && tempEntityInfo2.Name == tempEntityInfo1.Name)
                    return true;

                return false;
            }
            public static bool operator ==(stEntityHuman Ent1, stEntityHuman Ent2)
            {
                //For a player we don't neet to check server since there is no server name in the log.
                if (Ent2.NameHash == Ent1.NameHash && Ent2.Name == Ent1.Name)
                    return true;
                return false;
            }
            public static bool operator !=(stEntityHuman Ent1, stEntityHuman Ent2)
            {
                //For a player we don't neet to check server since there is no server name in the log.
                if (Ent2.NameHash == Ent1.NameHash && Ent2.Name == Ent1.Name)
                    return false;
                return true;
            }

        }
        internal struct stHostileAbility
        {
            internal int AbilityIndex;
            internal eHumanClasses Class;
        }
    }
}
