using System;
using System.IO;
using System.Windows.Forms;

namespace PluginInterface
{
    /// <summary>
    /// A log line as a plugin sees it: entities and abilities by name.
    /// </summary>
    public delegate void dNewLogLine(stPluginLogItem LogItem);

    public delegate void dPluginProgressFileParse(int Progress);

    /// <summary>
    /// Every plugin; the host hands itself in through Host and then calls Initialize.
    /// </summary>
    public interface IPlugin : IDisposable
    {
        string Name { get; }
        string Version { get; }
        string Author { get; }
        string Description { get; }
        string Website { get; }
        IPluginHost Host { get; set; }
        int PluginID { get; set; }
        bool PluginUIActive { get; set; }
        ePlugineGame SupportedGames { get; }
        /// <summary>
        /// Null for a plugin without a tab of its own.
        /// </summary>
        UserControl MainInterface { get; }
        void Initialize();
    }

    /// <summary>
    /// A plugin that parses a game's log in a language the host has no parser for.
    /// </summary>
    public interface IPluginParser
    {
        /// <summary>
        /// The name the game's log uses for an unknown entity.
        /// </summary>
        string StrangerName { get; }
        IPluginParserHost HostParser { set; }
        string LogFileDate { get; set; }
        stPluginLogReadingStats LogReadingStats { get; set; }
        bool MultiThreadedParsing { get; }
        ePluginLanguageList ParserLanguage { get; }
        event dPluginProgressFileParse cbProgressFileParse;

        string[] GetHumanPets();
        stPluginClassAbility[] GetHumanClassAbilities();
        string[] GetHumanAuraAbilities();
        bool ParseFile(ref StreamReader LogFile);
        bool ParseLogLine(string Line, ref stPluginLogItem LogItem);
    }

    /// <summary>
    /// What the host offers every plugin.
    /// </summary>
    public interface IPluginHost
    {
        ePluginHumanClasses GetPlayerClass(string PlayerName, IPlugin Plugin);
        void SetPlayerClass(string PlayerName, ePluginHumanClasses Class, IPlugin Plugin);
        ePluginEntityType GetEntityType(string EntityName, IPlugin Plugin);
        void SetEntityType(string EntityName, ePluginEntityType EntType, IPlugin Plugin);
        void LoggError(Exception Ex, string TextInformation, IPlugin Plugin);
        void SetLogEventListen(ePluginEventListen EventTypes, dNewLogLine CallBackFunction, IPlugin Plugin);
        void RemoveLogEventListen(dNewLogLine CallBackFunction, IPlugin Plugin);
        bool WriteToFile(string FileName, string FileContent, IPlugin Plugin);
        string ReadFromFile(string FileName, IPlugin Plugin);
        bool WriteIngameReport(string FileName, string FileContent, IPlugin Plugin);
    }

    /// <summary>
    /// What the host offers a parser plugin while it parses a file.
    /// </summary>
    public interface IPluginParserHost
    {
        string CurrentPlayer { get; }
        void ParserProgressReport(IPlugin Plugin, int CurrentProgress);
        void AddFailedLine(ref string LogLine, IPlugin Plugin);
        bool AddLogLine(ref stPluginLogItem PluginLogLine, IPlugin Plugin);
        void SetEntityInfo(ref string EntityName, ePluginEntityType EntityType, IPlugin Plugin);
        bool IsValidLogLine(ref stPluginLogItem LogLine, IPlugin Plugin);
    }
}
