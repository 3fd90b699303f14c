/*
 * Turns an entity info or an ability index into a display name.
 */
namespace GameLogParser
{
    public interface iEntAndAbilityLists
    {
        string GetEntityName(GuildStats_Shared_All.stEntityInfo EntInfo);
        string GetAbilityName(int AbilityIndex);
    }
}
