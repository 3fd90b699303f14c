namespace GuildStats_Shared_All.Logs
{
    /// <summary>
    /// Progress codes sent during a parse; values from 2 upward signal warnings or a failure.
    /// </summary>
    public enum eLogParseUpdate
    {
        WorkProgress = 0,

        LogParseSucceess = 1,

        LogParseWarningEntityUnkown = 2, // you neet to apply a filter on every other parse.

        LogParseWarningHumanUnkownClass = 3, // try older versions, the tab before if you still get this message then there is a new class

        LogParseFailed = 4
    }

    /// <summary>
    /// Chooses which data set gets loaded. Error, at 0, is the default value and loads nothing.
    /// </summary>
    public enum eLogLineDataType
    {
        Error = 0,  // do not load DataGridView

        Humans,

        NPC,

        Abilitys,

        Logs, // only load when filter is wanted

        Encounter, // to save preformace, this way it is only loaded when necessery

        TimeInCombat,
    }
}
