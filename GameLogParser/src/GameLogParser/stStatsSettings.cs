/*
 * Stats display options: party filter, pet merging, several hide switches, the ability filter and
 * a top-X count.
 */
namespace GameLogParser
{
    public struct stStatsSettings
    {
        public bool PartyFilter;
        public bool MergePetsWithOwners;
        public bool HideInactivePlayers;
        public bool HideSelfInflicted;
        public bool HideOverhealAndDamage;
        public bool DoAbilityFilter;
        public int TopXDisplayNum;

    }
}
