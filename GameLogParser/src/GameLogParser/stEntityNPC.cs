/*
 * Describes an NPC entry whose identity is its name. Equality and the hash use only NameHash and
 * Name. EntityType, OwnerEntity and the EntityID list are ignored, so two entries with the same
 * name are equal whatever their IDs or owner. NameHash is stored rather than computed here, so it
 * must be kept consistent with Name for lookups to match.
 */
using System;
using System.Collections.Generic;

namespace GameLogParser
{
    public struct stEntityNPC
    {
        public string Name;
        public int NameHash;

        public GuildStats_Shared_All.eEntityType EntityType;
        public GuildStats_Shared_All.stEntityInfo OwnerEntity;

        public List<UInt64> EntityID;

        /// <summary>
        /// Returns the stored NameHash, so equal entries hash alike only if NameHash was filled
        /// from Name the same way for both.
        /// </summary>
        public override int GetHashCode()
        {
            return NameHash;
        }

        public override bool Equals(Object obj)
        {
            stEntityNPC thisInfo = this;
            stEntityNPC Info = (stEntityNPC)obj;

            // Checks the cheap integer hash first and falls back to the string comparison only
            // when the hashes match.
            if (Info.NameHash == thisInfo.NameHash && Info.Name == thisInfo.Name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator ==(stEntityNPC Ent1, stEntityNPC Ent2)
        {
            if (Ent2.NameHash == Ent1.NameHash && Ent2.Name == Ent1.Name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool operator !=(stEntityNPC Ent1, stEntityNPC Ent2)
        {
            if (Ent2.NameHash == Ent1.NameHash && Ent2.Name == Ent1.Name)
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
