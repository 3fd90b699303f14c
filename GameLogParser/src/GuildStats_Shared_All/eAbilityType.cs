/*
 * Ability categories numbered from 1, so 0 names no member.
 */
namespace GuildStats_Shared_All
{
    public enum eAbilityType
    {
        Unkown = 1,
        Friendly,
        Hostile,
        Filtered
    }
}
