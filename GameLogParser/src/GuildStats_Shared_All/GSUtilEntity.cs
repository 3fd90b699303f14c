/*
 * Classifies entity kinds: NPC, Pet and NPCBoss count as NPC while NPCSubBoss does not, and both
 * boss kinds count as bosses.
 */
namespace GuildStats_Shared_All
{
  public static class GSUtilEntity
  {
    public static bool IsEntityNPC(eEntityType EntityNPC)
    {
      switch (EntityNPC)
      {
        case eEntityType.NPC:
        case eEntityType.Pet:
        case eEntityType.NPCBoss:
          return true;
      }
      return false;
    }

    public static bool IsBossEntity(this eEntityType EntityNPC)
    {
      return EntityNPC == eEntityType.NPCBoss || EntityNPC == eEntityType.NPCSubBoss;
    }
  }
}
