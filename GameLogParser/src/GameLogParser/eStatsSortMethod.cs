/*
 * Ways stats can be sorted, with All and RealTimeDone beside the per-metric choices.
 */
namespace GameLogParser
{

    namespace Stats
    {
        public enum eStatsSortMethod
        {
            DamageDone,
            DamageTaken,
            HealingDone,
            HealingTaken,
            Deaths,
            All,
            RealTimeDone,
        }
    }
}
