using GuildStats_Shared_All;
using GameLogParser.Parser.SWTOR;

namespace GameLogParser.Parser.EVE
{
    /// <summary>
    /// Utility functions for EVE logs. Eg. is TempLogItem a combat event?
    /// </summary>
    public static class EVELogUtils
    {
        /// <summary>
        /// Check if a log item is a combat event
        /// </summary>
        /// <param name="TempLogItem">Log item to check</param>
        /// <returns>True if actiontype is a combat event, false otherwise</returns>
        public static bool IsCombatEvent(stLogItem TempLogItem)
        {
            // Avoided hits always count. Value-carrying actions count only when the value is not
            // zero, so a 0 damage tick does not start combat.
            switch (TempLogItem.ActionType)
            {
                case eActionType.Missed:
                case eActionType.Dodged:
                case eActionType.Parried:
                case eActionType.Blocked:
                case eActionType.Died:
                    return true;
                case eActionType.Damage:
                case eActionType.Debuff:
                case eActionType.Absorbed:
                case eActionType.LostMana:
                case eActionType.LostStamina:
                    if (TempLogItem.ActionValue != 0) return true;
                    return false;
                default:
                    return false;
            }
        }
    }
}
