/*
 * Translates between the in-memory entity kind and the two kinds used for SQL storage. One is a
 * coarse entity type that folds every NPC-like kind into one value. The other is a finer creature
 * type that keeps boss, sub-boss, pet and plain NPC apart. Each method switches over the values it
 * accepts and throws for the rest, so a new enum member needs a case here or the conversion fails
 * at run time.
 */
using System;

namespace GuildStats_Shared_All
{
  public static class GSConverter
  {
    /// <summary>
    /// NPC, Pet, NPCBoss and NPCSubBoss all become NPC, so the boss and pet distinction survives
    /// only in the creature type.
    /// </summary>
    public static eSqlEntityType ConvertToSqlType(eEntityType Norm)
    {
      switch (Norm)
      {
        case eEntityType.NPC:
        case eEntityType.Pet:
        case eEntityType.NPCBoss:
        case eEntityType.NPCSubBoss:
          return eSqlEntityType.NPC;
        case eEntityType.None:
          return eSqlEntityType.None;
        case eEntityType.Human:
          return eSqlEntityType.Human;
        default:
          throw new Exception("ConvertToSqlType was called on a unknown eSqlEntityType" + Norm.ToString());
      }
    }

    public static eEntityType EntTypeFromSqlCreatureType(eSqlCreatureType cType)
    {
      switch (cType)
      {
        case eSqlCreatureType.SubBossNPC:
          return eEntityType.NPCSubBoss;
        case eSqlCreatureType.BossNPC:
          return eEntityType.NPCBoss;
        case eSqlCreatureType.HumanPet:
          return eEntityType.Pet;
        case eSqlCreatureType.NPC:
          return eEntityType.NPC;
        case eSqlCreatureType.Unkown:
          return eEntityType.Unkown;
        default:
          throw new Exception("EntTypeFromSqlCreatureType was called on a unknown eSqlEntityType" + cType.ToString());
      }
    }

    /// <summary>
    /// Only the four NPC-like kinds have a creature type; None, Human and anything else throw here.
    /// </summary>
    public static eSqlCreatureType CreatureTypeFromSqlEntType(eEntityType cType)
    {
      switch (cType)
      {
        case eEntityType.NPC:
          return eSqlCreatureType.NPC;
        case eEntityType.NPCBoss:
          return eSqlCreatureType.BossNPC;
        case eEntityType.NPCSubBoss:
          return eSqlCreatureType.SubBossNPC;
        case eEntityType.Pet:
          return eSqlCreatureType.HumanPet;
        default:
          throw new Exception("CreatureTypeFromSqlEntType was called on a unknown eEntityType" + cType.ToString());
      }
    }
  }
}
