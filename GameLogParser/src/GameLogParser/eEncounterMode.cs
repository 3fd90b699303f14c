/*
 * Two negative values, -2 and -1, that choose the last encounter or all encounters.
 */
namespace GameLogParser
{
    public enum eEncounterMode
    {
        LastEncounter = -2,
        All = -1
    }
}
