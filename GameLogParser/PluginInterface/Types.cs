using System;

namespace PluginInterface
{
    /// <summary>
    /// A struct: each assignment or call copies it, so setting a field on a copy leaves the
    /// caller's item unchanged.
    /// </summary>
    public struct stPluginLogItem
    {
        public DateTime LogTime;
        public int EncounterID;
        public int ActionValue;
        public ePluginDamageType DamageType;
        public string AbilityName;
        public string Victim;
        public ePluginEntityType VictimType;
        public string Attacker;
        public ePluginEntityType AttackerType;
        public ePluginActionType ActionType;
        public bool CriticalHit;
    }

    public struct stPluginClassAbility
    {
        public ePluginHumanClasses Class;
        /// <summary>
        /// An array is a reference, so every copy of this struct shares the same array.
        /// </summary>
        public string[] Abilities;
    }

    /// <summary>
    /// A class, so the host and the plugin share one set of counters.
    /// </summary>
    public class stPluginLogReadingStats
    {
        public int LinesRead;
        public int LinesFailed;
        public int LinesSkippedDueToDate;
        public int LinesSkipped;
        public bool ParseSuccessful;
        public bool ParseUserAborted;
    }
}
