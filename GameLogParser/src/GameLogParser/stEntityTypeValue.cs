/*
 * Pairs one entity's info with a single int value.
 */
namespace GameLogParser
{
    public struct stEntityTypeValue
    {
        public GuildStats_Shared_All.stEntityInfo Ent;
        public int Value;
    }
}
