/*
 * Defines constants for EVE log parsing; the nested enum classifies the outcome of a hit.
 */
namespace GameLogParser.EVE
{
    public class EVEConstants
    {

        public enum eEvEHitType
        {
            Damage,
            Missed,
            HitNoDamage
        }
    }
}
