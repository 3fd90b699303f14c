/*
 * Declares one portion of the partial MainWindow form. It holds two combat-timeout constants in
 * seconds and the control fields for the window's tabs, menus, grid and status bar. Static fields
 * can be reached through the class name without a form reference, while the instance fields hold
 * per-window state. The Dispose override releases the components container before handing off to
 * the base Form disposal.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace VeldeDor
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Declared as a double, so it can be compared directly with fractional second counts such
        /// as TimeSpan.TotalSeconds without a cast.
        /// </summary>
        internal const double MaxTimeAwayFromCombat = 5;//seconds, after this time the player is not considered "in combat"
        /// <summary>
        /// With the values 2 and 5, this limit runs out three seconds before MaxTimeAwayFromCombat
        /// does.
        /// </summary>
        internal const double MaxTimeAwayFromCombatBeforeHideInRealTimeList = 2;//seconds, after this time the player is not considered "in combat" when leaving real time combat

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// None of these controls has an initializer. Each is null until it is assigned, and none
        /// is assigned here.
        /// </summary>
        private System.Windows.Forms.StatusStrip StatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel lStatusBarText;
        private System.Windows.Forms.TabPage tabAbout;
        private System.Windows.Forms.TabPage tbStats;
        private System.Windows.Forms.SplitContainer pStatsLeftSide;
        private System.Windows.Forms.RadioButton rbDamageDone;
        private System.Windows.Forms.RadioButton rbHealingDone;
        private System.Windows.Forms.RadioButton rbDeaths;
        private System.Windows.Forms.RadioButton rbHealingTaken;
        private System.Windows.Forms.RadioButton rbDamageTaken;
        private System.Windows.Forms.Panel pStatsRightSide;
        private System.Windows.Forms.Panel pAbilityRadioButtons;
        private System.Windows.Forms.RadioButton rbHealingAbility;
        private System.Windows.Forms.RadioButton rbDamageAbilities;
        private System.Windows.Forms.Label lStatsEntityName;
        private System.Windows.Forms.Button bStatsReportAllIngame;
        private System.Windows.Forms.ListBox lbAbilities;
        private System.Windows.Forms.Label lStatsClass;
        private System.Windows.Forms.Label lStatsEncounter;
        private System.Windows.Forms.RadioButton rbReportToRaidorGroup;
        private System.Windows.Forms.RadioButton rbReportToGuild;
        private System.Windows.Forms.TabControl tcDamgeInfo;
        private System.Windows.Forms.TabPage tbSettings;
        private System.Windows.Forms.Button bRealTimeStartAndRealTime;
        private System.Windows.Forms.CheckBox cbPlayKoSSound;
        private System.Windows.Forms.CheckBox cbHideInactivePlayers;
        private System.Windows.Forms.Button bDebugShowFailed;
        private System.Windows.Forms.CheckBox cbMergePetsWithOwners;
        private System.Windows.Forms.CheckBox cbRemoveNonePartyPlayers;
        private System.Windows.Forms.CheckBox cbPartyMembersOnly;
        private System.Windows.Forms.TextBox tbLogFileStats;
        private System.Windows.Forms.ListBox lbLogFiles;
        private System.Windows.Forms.Label lCharName;
        private System.Windows.Forms.Button bPublishLogs;
        private System.Windows.Forms.DateTimePicker dtStartTime;
        private System.Windows.Forms.Label lFilterCombatLogs;
        private System.Windows.Forms.Label lStartTime;
        private System.Windows.Forms.Button bRemoveLogFile;
        private System.Windows.Forms.DateTimePicker dtEndTime;
        private System.Windows.Forms.Button bAddLogFile;
        private System.Windows.Forms.Label lEndTime;
        private System.Windows.Forms.Button bParseLogs;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.DataGridView dgEntityLists;
        /// <summary>
        /// One image column followed by three text columns. Any code that reads cells by position
        /// depends on this order.
        /// </summary>
        private System.Windows.Forms.DataGridViewImageColumn EntIcon;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntName;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntDmg;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntDmgPros;
        private System.Windows.Forms.Label lHowManyPlayersToDisplayInTopX;
        private System.Windows.Forms.NumericUpDown nsTopXDisplayNum;
        private System.Windows.Forms.Button bDebugCrash;
        private System.Windows.Forms.MenuStrip msMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miAddLogFile;
        private System.Windows.Forms.ToolStripMenuItem miParseLogs;
        private System.Windows.Forms.ToolStripMenuItem miRealTime;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem localDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miViewEntityList;
        private System.Windows.Forms.ToolStripMenuItem miDeleteLocalDB;
        private System.Windows.Forms.ToolStripMenuItem miRemoveLogFile;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Button bDebugSyncLogs;
        private System.Windows.Forms.Button bDebugSyncLogsListenOnly;
        private System.Windows.Forms.ToolStripMenuItem miPublish;
        private System.Windows.Forms.LinkLabel llMultipleInstanceDetected;
        private System.Windows.Forms.Button bDebugCreateFiledLines;
        private System.Windows.Forms.Label lDateFilter;
        private System.Windows.Forms.TabControl tcSettings;
        private System.Windows.Forms.TabPage tabStatsSettings;
        private System.Windows.Forms.TabPage tabGlobalHotkeys;
        private System.Windows.Forms.TabPage tabDebug;
        private System.Windows.Forms.CheckBox cbHideSelfInflicted;
        private System.Windows.Forms.CheckBox cbLogSyncing;
        private System.Windows.Forms.CheckBox cbLogSyncListenOnly;
        private System.Windows.Forms.GroupBox gbLogSync;
        private System.Windows.Forms.Button bDebugSyncLogsWithPlugins;
        private System.Windows.Forms.ComboBox cbCharName;
        private System.Windows.Forms.Button bCharAdd;
        private System.Windows.Forms.Button bCharRemove;
        private System.Windows.Forms.TabPage tabPlugins;
        private System.Windows.Forms.ListBox lbPlugins;
        private System.Windows.Forms.LinkLabel llLogSyncDocs;
        private System.Windows.Forms.TabPage tbEvents;
        private System.Windows.Forms.ListBox lbEventDeath;
        private System.Windows.Forms.ListBox lbEventsHumans;
        private System.Windows.Forms.ListBox lbEventNPC;
        private System.Windows.Forms.Label lEventNames;
        private System.Windows.Forms.LinkLabel llHowToPage;
        private System.Windows.Forms.Label lEventVictimNames;
        private System.Windows.Forms.Label lEventDeathIn;
        private System.Windows.Forms.TextBox tbEncounterEventInfo;
        private System.Windows.Forms.TextBox tbEncounterLogSync;
        private System.Windows.Forms.LinkLabel llLogSyncing;
        private System.Windows.Forms.LinkLabel llPlugins;
        private System.Windows.Forms.CheckBox cbDebugPlugins;
        private System.Windows.Forms.LinkLabel llPublishLog;
        private System.Windows.Forms.TextBox tbPluginInfo;
        private System.Windows.Forms.LinkLabel llPluginHomePage;
        private System.Windows.Forms.ToolStripMenuItem miSaveULFLog;
        private System.Windows.Forms.ToolStripMenuItem miParserLanguage;
        private System.Windows.Forms.ToolStripMenuItem miGame;
        private System.Windows.Forms.ToolStripMenuItem miSetGameFolders;
        private System.Windows.Forms.GroupBox gbCharacterName;
        private System.Windows.Forms.GroupBox gbStatsReports;
        private System.Windows.Forms.Button bRenameOldLogFiles;
        private System.Windows.Forms.LinkLabel llViewFailedLogLines;
        private System.Windows.Forms.LinkLabel llMoreReportOptions;
        private System.Windows.Forms.TextBox tbStatsOverview;
        private System.Windows.Forms.CheckBox cbHideOverHealAndOverDamage;
        private System.Windows.Forms.TabPage tbReports;
        private System.Windows.Forms.ToolStripMenuItem viewLogsInMemoryToolStripMenuItem;
        private System.Windows.Forms.TabPage tabSettingsOverlay;
        private System.Windows.Forms.ListBox lbEncounters;
        private System.Windows.Forms.ToolStripStatusLabel llAppUpdate;
        private System.Windows.Forms.TextBox tbMissingBosses;
        private System.Windows.Forms.LinkLabel llSubmitBossNames;
        /// <summary>
        /// A BackgroundWorker raises DoWork on a thread-pool thread, so handlers attached to it
        /// must not touch the controls above directly. ProgressChanged and RunWorkerCompleted are
        /// the usual way back to the UI thread.
        /// </summary>
        private System.ComponentModel.BackgroundWorker gBackgroundWorkerErrorReports;
        private System.Windows.Forms.LinkLabel llEntityCharts;
        private System.Windows.Forms.LinkLabel llStatsReadMoreReports;
        private System.Windows.Forms.LinkLabel llRaidCharts;
        private System.Windows.Forms.CheckBox cbUseAbiliyFilter;
        private System.Windows.Forms.ToolStripMenuItem feedbackWeLoveToolStripMenuItem;
        private System.Windows.Forms.TextBox tbLogSyncName;

        /// <summary>
        /// These static fields are shared by every MainWindow instance and stay null until
        /// assigned.
        /// </summary>
        internal static VeldeDor.PluginInterface.PluginServices gPluginsHost;
        internal static GameLogParser.Parser.RealTimeParser gRealTimeParser;
        internal static GameLogParser.LogUtilities.LogStorage gLogStorage;
        /// <summary>
        /// A single static slot, so if more than one MainWindow were created, the last assignment
        /// replaces the earlier one.
        /// </summary>
        internal static MainWindow Instance;

        /// <summary>
        /// These fields have no access modifier, so they are private to the class. Until assigned
        /// they hold defaults: reference types are null and gStatsReGen is false.
        /// </summary>
        List<stLogFiles> gLogFiles;
        GameLogParser.Stats.StatsGenEntity gPrEntityStats;
        bool gStatsReGen;
        string gAppDataFile;
        string gAppDataFileStable;
        string gAppDataFileBeta;
        /// <summary>
        /// Until set, this holds default(DateTime), which equals DateTime.MinValue. Any
        /// elapsed-time check against it will therefore report a very large gap.
        /// </summary>
        DateTime gLastRealTimeUpdate;

        /// <summary>
        /// Static and internal, so a single value is visible across the assembly through the class
        /// name.
        /// </summary>
        internal static SolreRen.AutomaticUpdateSystems.ExVersion gAppVersion;
        /// <summary>
        /// Static bool defaulting to false, so nothing counts as a second running instance until
        /// code sets it.
        /// </summary>
        internal static bool gMultipleInstanceRunning;

        string gPluginCurrentHomePage;
        bool gMinimalUIOpen;
        GameLogParser.stEntityNPC gCurrentPlayerInfo;
        GuildStats_Shared_All.stEntityInfo gCurrentEnt;
        /// <summary>
        /// Defaults to TimeSpan.Zero until assigned.
        /// </summary>
        TimeSpan gCurrentPlayerCombatTime;
        global::UIUtils.MenuEntity gEntMenu;
        VeldeDor.Utils.MenuEncounters gEncounterMenu;
        GameLogParser.Lists.Autoupdate.AutoUpdateBossList gAutoUpdateBossList;
        SolreRen.AutomaticUpdateSystem.AutoUpdate gAppAutoUpdate;
        /// <summary>
        /// Defaults to FormWindowState.Normal, because that enum member has the value 0.
        /// </summary>
        FormWindowState gLastWindowState;
        VeldeDor.Tabs.tabOverlay gTabtabOverlay;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The disposing flag is true on the explicit Dispose path and false on the finalizer
            // path. Managed objects such as the container are released only on the explicit path,
            // because during finalization they may already have been collected.
            if (disposing && (components != null))
            {
                // The container disposes each component that was added to it, so those components
                // need no separate cleanup here.
                components.Dispose();
            }
            // This runs whatever the flag or the null check gave, so the Form's own window handle
            // and child controls are released in every case.
            base.Dispose(disposing);
        }
    }
}
