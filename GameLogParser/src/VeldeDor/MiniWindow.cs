/*
 * Shows a compact, live view of combat statistics built from the log storage and real-time parser
 * that MainWindow holds in static fields. A WinForms timer calls DoRealTimeUpdate once a second.
 * That method decides whether new combat has arrived, then calls FullReshowStats. FullReshowStats
 * picks either the whole log or one encounter's slice and passes it to GenerateTopXStats or
 * GenerateRealTimeStats. Both of those reuse or rebuild the cached StatsGenTopX in gStatsGenTopX
 * and fill the ranked grid. Menu handlers change the sort mode, filters or selected encounter,
 * mark the cached generator for clearing and refresh directly. Parser, syncer and encounter-list
 * callbacks are marshalled onto the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Media;
using GameLogParser.Stats;
using GameLogParser;
using GameLogParser.Lists;
using GameLogParser.Parser;
using GuildStats_Shared_All;
using VeldeDor.Entity;
using VeldeDor.IngameReports;
using VeldeDor.Forms;
using VeldeDor.Properties;
using SolreRen.UtilityClasses;
using UIUtils;

namespace VeldeDor
{
    /// <summary>
    /// The constructor reads saved choices from LocalDB.Settings, and each toggle handler writes
    /// its choice back as it changes. A double-click stores an entity and closes the form, so the
    /// code that opened it can read SelectedIndex and ShowPlayerStats afterwards.
    /// </summary>
    public class MiniWindow : Form
    {
        /// <summary>
        /// Every caller passes wFlags 0, so none of the SWP_NO* flags are set: position, size and
        /// z-order are all applied in one call. The int return value is ignored everywhere in this
        /// class.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowPos")]
        public static extern int SetWindowPos(int hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
        

        #region Variables
        /// <summary>
        /// The sort mode handed to the generator as StatsType. If it differs from the cached
        /// generator's StatsType, the next generation pass builds a new generator.
        /// </summary>
        private eStatsSortMethod gCurrentDmgMode;
        /// <summary>
        /// The time of the last refresh that passed the throttle. DoRealTimeUpdate skips any call
        /// less than one second after it.
        /// </summary>
        private DateTime gLastRealTimeUpdate;
        /// <summary>
        /// The log count seen on the last full refresh. A later count higher than this is how
        /// DoRealTimeUpdate spots new lines. Resetting it to 0 makes any stored logs count as new.
        /// </summary>
        private int gLastLogCount;
        /// <summary>
        /// Created in the constructor with all four stick options turned on.
        /// </summary>
        private SolreRen.Controls.StickyWindow gStickyWindow;
        /// <summary>
        /// The grid row under the last right-click, or -1 when the hit test found no row.
        /// </summary>
        private int gSelectedIndex;
        /// <summary>
        /// Plays the "Buzzer" resource when a KoS player is first spotted.
        /// </summary>
        private SoundPlayer gSoundPlayer;
        /// <summary>
        /// Updated by every Move event and read back by SetWindowLastPos. Both stay 0 until the
        /// window first moves.
        /// </summary>
        private int gLastPositionY, gLastPositionX;
        /// <summary>
        /// The last raid snapshot shown in the top box. UpdateRaidInfoBox compares the new snapshot
        /// against it to detect "nothing new", and BuildOverlayText reads its values.
        /// </summary>
        private stDPSInfoRaid gLastDPSInfo;
        /// <summary>
        /// Revision of EntityLists.gHumanList at the last full grid rebuild. A different current
        /// revision forces another rebuild, so changed names appear.
        /// </summary>
        private uint gLastHumanListRevision;
        /// <summary>
        /// Revision of the KoS list at the last full grid rebuild. A change forces a rebuild so the
        /// KoS icons are redrawn.
        /// </summary>
        private uint gLastKoSListRevision;
        /// <summary>
        /// The encounter count at the moment "Current Encounter" was chosen. FullReshowStats
        /// compares against it to drop the generator once a newer encounter exists.
        /// </summary>
        private int gLastEncounterCount;
        /// <summary>
        /// Set when OutOfCombatView moved the selection to the last combat encounter by itself. It
        /// tells DoRealTimeUpdate to restore "all encounters" when combat resumes.
        /// </summary>
        private bool gTempSwitchToCurrentCounter;
        /// <summary>
        /// The filtered entity list from the last GenerateTopXStats pass. The next pass compares
        /// its order entry by entry to decide between an in-place update and a rebuild.
        /// </summary>
        private List<stTopXStats> gOldPlayerList;
        /// <summary>
        /// Humans active within two minutes of the latest activity on the last pass. An entity
        /// missing from this list is "newly spotted" and can trigger the buzzer.
        /// </summary>
        private List<stEntityInfo> gLastSpottedPlayers;
        /// <summary>
        /// The entity resolved from the double-clicked row. It keeps the struct default until a
        /// double-click happens.
        /// </summary>
        private stEntityInfo gShowSelectedIndex;
        /// <summary>
        /// The cached statistics generator, null until the first generation pass. It is disposed
        /// and replaced whenever its settings stop matching, and it also serves as the Monitor lock
        /// object during generation.
        /// </summary>
        private StatsGenTopX gStatsGenTopX;
        /// <summary>
        /// Becomes true only in the double-click handler, just before the window closes.
        /// </summary>
        private bool gShowPlayerStats;
        /// <summary>
        /// True while "Real time" is the sort choice. RemoveOldSortMenuSelection clears it for
        /// every other choice, and FullReshowStats uses it to pick GenerateRealTimeStats.
        /// </summary>
        private bool gStatsRealTime;
        /// <summary>
        /// True while the raid box shows the last encounter's length instead of live values.
        /// UpdateRaidInfoBox switches between the two states and resets the caption when leaving
        /// this one.
        /// </summary>
        private bool gIsShowingLastEncounter;
        /// <summary>
        /// Builds the right-click entity menu. Its MenuIsOpen flag makes DoRealTimeUpdate skip
        /// refreshes while a menu or the entity list dialog is open.
        /// </summary>
        private MenuEntity gEntMenu;
        /// <summary>
        /// True while the window shows the last-encounter overview. OutOfCombatView sets it once,
        /// and the first in-combat refresh clears it and restores the captions.
        /// </summary>
        private bool gOutOfCombatView;
        /// <summary>
        /// LastRaidMemberCombat as recorded after the last full refresh. A refresh happens only
        /// when the parser reports a later value.
        /// </summary>
        private DateTime gLastPartyCombat;
        /// <summary>
        /// Set at FormClosing. The parser and syncer callbacks check it before marshalling, so late
        /// reports are dropped instead of touching a closing form.
        /// </summary>
        private bool gUIClosing;
        /// <summary>
        /// A re-entry guard for DoRealTimeUpdate. MessageBox.Show inside that method runs a message
        /// loop, so timer ticks can fire before it returns; this flag makes those ticks return
        /// early.
        /// </summary>
        private bool gDoingUIUpdate;
        /// <summary>
        /// Makes the inconsistent-logs question appear at most once for the lifetime of this
        /// window, whatever the user answers.
        /// </summary>
        private bool gHasWarnedAbourInconsitentLogs;
        

        #endregion

        /// <summary>
        /// Owns gTimer, which is created with this container. Disposing the container in Dispose
        /// therefore also disposes the timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip msTop;
        private System.Windows.Forms.ToolStripMenuItem miSortMethod;
        private System.Windows.Forms.ToolStripMenuItem miDamageTaken;
        private System.Windows.Forms.ToolStripMenuItem miDamageDone;
        private System.Windows.Forms.ToolStripMenuItem miHealingDone;
        private System.Windows.Forms.ToolStripMenuItem miHealingTaken;
        private System.Windows.Forms.ToolStripMenuItem miDeath;
        private System.Windows.Forms.ToolStripMenuItem miOptions;
        private System.Windows.Forms.ToolStripMenuItem miHideNonePartyraidMembers;
        private System.Windows.Forms.ToolStripMenuItem miMergePets;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem miClose;
        private System.Windows.Forms.ToolStripMenuItem miHideInactivePlayers;
        private System.Windows.Forms.StatusStrip StatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel lStatusStrip;
        private System.Windows.Forms.ToolStripMenuItem miEntityList;
        private System.Windows.Forms.ToolStripMenuItem miPlayWarningWhenFirstSpottingKoSPlayers;
        private System.Windows.Forms.ToolStripMenuItem miReport;
        private System.Windows.Forms.ToolStripMenuItem miReportToGuild;
        private System.Windows.Forms.ToolStripMenuItem miReportToRaid;
        private System.Windows.Forms.ToolStripMenuItem miSettings;
        private System.Windows.Forms.ToolStripMenuItem miStayOnTop;
        private System.Windows.Forms.ToolStripMenuItem miClearLogsFromMemory;
        private System.Windows.Forms.ToolStripMenuItem miEncounters;
        private System.Windows.Forms.ToolStripMenuItem miAllEncounters;
        private System.Windows.Forms.ToolStripMenuItem miEncounter1;
        private System.Windows.Forms.ToolStripMenuItem miEncounter2;
        private System.Windows.Forms.ToolStripMenuItem miEncounter3;
        private System.Windows.Forms.ToolStripMenuItem miEncounter4;
        private System.Windows.Forms.ToolStripMenuItem miCurrentEncounter;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label lYourDPSDone;
        private System.Windows.Forms.Label lRaid;
        private System.Windows.Forms.Label lYour;
        private System.Windows.Forms.Label lRaidHPSTaken;
        private System.Windows.Forms.Label lYourHPSDone;
        private System.Windows.Forms.Label lRaidHPS;
        private System.Windows.Forms.Label lYourHPS;
        private System.Windows.Forms.Label lRaidDPSDone;
        private System.Windows.Forms.Label lRaidDPSTaken;
        private System.Windows.Forms.Label lYourDPSTaken;
        private System.Windows.Forms.Label lYourHPSTaken;
        /// <summary>
        /// No column headers and no scroll bars. The form height is grown by GenerateTopXStats so
        /// that every row stays visible. The handlers address cells by index, so the column order
        /// EntIcon, EntName, EntDmg, EntDmgPros, xPS must not change.
        /// </summary>
        private System.Windows.Forms.DataGridView dgEntityLists;
        /// <summary>
        /// AutoSize is on, and the caption next to it changes text. Code therefore moves this value
        /// label to the caption's right edge each time the caption changes.
        /// </summary>
        private System.Windows.Forms.Label lTimeInCombatValue;
        private System.Windows.Forms.Label lTimeInCombat;
        private System.Windows.Forms.ToolStripMenuItem miRealTime;
        private System.Windows.Forms.ToolStripMenuItem miEncounterDeathReportsToolStrip;
        /// <summary>
        /// Hidden by default. It is shown on SendingData and hidden again on SendingComplete from
        /// the syncer.
        /// </summary>
        private System.Windows.Forms.Label lSyncSending;
        /// <summary>
        /// Hidden by default. It is shown on ReciveData and hidden on ReciveComplete.
        /// </summary>
        private System.Windows.Forms.Label lSyncReciving;
        /// <summary>
        /// A read-only box in the menu strip that shows the syncer status text. It is hidden when
        /// the parser reports that sync is not in use.
        /// </summary>
        private System.Windows.Forms.ToolStripTextBox tbLogSyncStatus;
        private System.Windows.Forms.ToolStripMenuItem hideOverhealAndOverdamageToolStripMenuItem;
        private System.Windows.Forms.DataGridViewImageColumn EntIcon;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntName;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntDmg;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntDmgPros;
        private System.Windows.Forms.DataGridViewTextBoxColumn xPS;
        private System.Windows.Forms.ToolStripMenuItem miReportToCurrentChannel;
        private System.Windows.Forms.LinkLabel llRealTimeChart;
        /// <summary>
        /// Enabled from construction with a 1000 ms interval. Ticks start as soon as the form's
        /// message loop runs.
        /// </summary>
        private System.Windows.Forms.Timer gTimer;
        private System.Windows.Forms.ToolStripMenuItem menuChangeLogsFolder;
        private System.Windows.Forms.LinkLabel llLogSyncingInfo;

        /// <summary>
        /// Follows the standard designer pattern. Only the components container is disposed here,
        /// and through it the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, the status strip, and the split container: the summary labels go in
        /// the fixed top panel and the entity grid in the bottom one. It also wires the designer's
        /// Click handlers. This must run before anything touches the controls, which is why the
        /// constructor calls it first.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiniWindow));
            this.msTop = new System.Windows.Forms.MenuStrip();
            this.miSortMethod = new System.Windows.Forms.ToolStripMenuItem();
            this.miDamageDone = new System.Windows.Forms.ToolStripMenuItem();
            this.miDamageTaken = new System.Windows.Forms.ToolStripMenuItem();
            this.miHealingDone = new System.Windows.Forms.ToolStripMenuItem();
            this.miHealingTaken = new System.Windows.Forms.ToolStripMenuItem();
            this.miDeath = new System.Windows.Forms.ToolStripMenuItem();
            this.miRealTime = new System.Windows.Forms.ToolStripMenuItem();
            this.miOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.miReport = new System.Windows.Forms.ToolStripMenuItem();
            this.miReportToGuild = new System.Windows.Forms.ToolStripMenuItem();
            this.miReportToRaid = new System.Windows.Forms.ToolStripMenuItem();
            this.miEncounterDeathReportsToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.miReportToCurrentChannel = new System.Windows.Forms.ToolStripMenuItem();
            this.miEncounters = new System.Windows.Forms.ToolStripMenuItem();
            this.miAllEncounters = new System.Windows.Forms.ToolStripMenuItem();
            this.miCurrentEncounter = new System.Windows.Forms.ToolStripMenuItem();
            this.miEncounter1 = new System.Windows.Forms.ToolStripMenuItem();
            this.miEncounter2 = new System.Windows.Forms.ToolStripMenuItem();
            this.miEncounter3 = new System.Windows.Forms.ToolStripMenuItem();
            this.miEncounter4 = new System.Windows.Forms.ToolStripMenuItem();
            this.miSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.miHideNonePartyraidMembers = new System.Windows.Forms.ToolStripMenuItem();
            this.miHideInactivePlayers = new System.Windows.Forms.ToolStripMenuItem();
            this.miMergePets = new System.Windows.Forms.ToolStripMenuItem();
            this.miPlayWarningWhenFirstSpottingKoSPlayers = new System.Windows.Forms.ToolStripMenuItem();
            this.miStayOnTop = new System.Windows.Forms.ToolStripMenuItem();
            this.miClearLogsFromMemory = new System.Windows.Forms.ToolStripMenuItem();
            this.hideOverhealAndOverdamageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuChangeLogsFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.miEntityList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miClose = new System.Windows.Forms.ToolStripMenuItem();
            this.tbLogSyncStatus = new System.Windows.Forms.ToolStripTextBox();
            this.StatusStrip = new System.Windows.Forms.StatusStrip();
            this.lStatusStrip = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lSyncSending = new System.Windows.Forms.Label();
            this.lSyncReciving = new System.Windows.Forms.Label();
            this.lTimeInCombatValue = new System.Windows.Forms.Label();
            this.lTimeInCombat = new System.Windows.Forms.Label();
            this.lYourHPSTaken = new System.Windows.Forms.Label();
            this.lYourDPSTaken = new System.Windows.Forms.Label();
            this.lRaidDPSTaken = new System.Windows.Forms.Label();
            this.lRaidHPSTaken = new System.Windows.Forms.Label();
            this.lYourHPSDone = new System.Windows.Forms.Label();
            this.lRaidHPS = new System.Windows.Forms.Label();
            this.lYourHPS = new System.Windows.Forms.Label();
            this.lRaidDPSDone = new System.Windows.Forms.Label();
            this.lYourDPSDone = new System.Windows.Forms.Label();
            this.lRaid = new System.Windows.Forms.Label();
            this.lYour = new System.Windows.Forms.Label();
            this.dgEntityLists = new System.Windows.Forms.DataGridView();
            this.EntIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.EntName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EntDmg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EntDmgPros = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.xPS = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.llRealTimeChart = new System.Windows.Forms.LinkLabel();
            this.gTimer = new System.Windows.Forms.Timer(this.components);
            this.llLogSyncingInfo = new System.Windows.Forms.LinkLabel();
            this.msTop.SuspendLayout();
            this.StatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgEntityLists)).BeginInit();
            this.SuspendLayout();
            // 
            // msTop
            // 
            this.msTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.msTop.GripMargin = new System.Windows.Forms.Padding(2, 2, 2, 0);
            this.msTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSortMethod,
            this.miOptions,
            this.tbLogSyncStatus});
            this.msTop.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.msTop.Location = new System.Drawing.Point(0, 0);
            this.msTop.Name = "msTop";
            this.msTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.msTop.Size = new System.Drawing.Size(287, 23);
            this.msTop.TabIndex = 0;
            this.msTop.Text = "menuStrip1";
            // 
            // miSortMethod
            // 
            this.miSortMethod.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDamageDone,
            this.miDamageTaken,
            this.miHealingDone,
            this.miHealingTaken,
            this.miDeath,
            this.miRealTime});
            this.miSortMethod.Name = "miSortMethod";
            this.miSortMethod.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S)));
            this.miSortMethod.Size = new System.Drawing.Size(85, 19);
            this.miSortMethod.Text = "&Sort method";
            // 
            // miDamageDone
            // 
            this.miDamageDone.Name = "miDamageDone";
            this.miDamageDone.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.LButton)));
            this.miDamageDone.Size = new System.Drawing.Size(190, 22);
            this.miDamageDone.Text = "Damage done";
            this.miDamageDone.Click += new System.EventHandler(this.miDamageDone_Click);
            // 
            // miDamageTaken
            // 
            this.miDamageTaken.Name = "miDamageTaken";
            this.miDamageTaken.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.RButton)));
            this.miDamageTaken.Size = new System.Drawing.Size(190, 22);
            this.miDamageTaken.Text = "Damage taken";
            this.miDamageTaken.Click += new System.EventHandler(this.miDamageTaken_Click);
            // 
            // miHealingDone
            // 
            this.miHealingDone.Name = "miHealingDone";
            this.miHealingDone.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.LButton 
            | System.Windows.Forms.Keys.RButton)));
            this.miHealingDone.Size = new System.Drawing.Size(190, 22);
            this.miHealingDone.Text = "Healing done";
            this.miHealingDone.Click += new System.EventHandler(this.miHealingDone_Click);
            // 
            // miHealingTaken
            // 
            this.miHealingTaken.Name = "miHealingTaken";
            this.miHealingTaken.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.MButton)));
            this.miHealingTaken.Size = new System.Drawing.Size(190, 22);
            this.miHealingTaken.Text = "Healing taken";
            this.miHealingTaken.Click += new System.EventHandler(this.miHealingTaken_Click);
            // 
            // miDeath
            // 
            this.miDeath.Name = "miDeath";
            this.miDeath.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.LButton 
            | System.Windows.Forms.Keys.MButton)));
            this.miDeath.Size = new System.Drawing.Size(190, 22);
            this.miDeath.Text = "Death";
            this.miDeath.Click += new System.EventHandler(this.miDeath_Click);
            // 
            // miRealTime
            // 
            this.miRealTime.Name = "miRealTime";
            this.miRealTime.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.RButton 
            | System.Windows.Forms.Keys.MButton)));
            this.miRealTime.Size = new System.Drawing.Size(190, 22);
            this.miRealTime.Text = "Real time";
            this.miRealTime.Click += new System.EventHandler(this.miRealTime_Click);
            // 
            // miOptions
            // 
            this.miOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miReport,
            this.miEncounters,
            this.miSettings,
            this.miEntityList,
            this.toolStripSeparator1,
            this.miClose});
            this.miOptions.Name = "miOptions";
            this.miOptions.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.O)));
            this.miOptions.Size = new System.Drawing.Size(61, 19);
            this.miOptions.Text = "Options";
            // 
            // miReport
            // 
            this.miReport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miReportToGuild,
            this.miReportToRaid,
            this.miEncounterDeathReportsToolStrip,
            this.miReportToCurrentChannel});
            this.miReport.Name = "miReport";
            this.miReport.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.miReport.Size = new System.Drawing.Size(150, 22);
            this.miReport.Text = "&Report";
            // 
            // miReportToGuild
            // 
            this.miReportToGuild.Name = "miReportToGuild";
            this.miReportToGuild.Size = new System.Drawing.Size(201, 22);
            this.miReportToGuild.Text = "&Guild";
            this.miReportToGuild.Click += new System.EventHandler(this.miReportToGuild_Click);
            // 
            // miReportToRaid
            // 
            this.miReportToRaid.Name = "miReportToRaid";
            this.miReportToRaid.Size = new System.Drawing.Size(201, 22);
            this.miReportToRaid.Text = "&Raid or group";
            this.miReportToRaid.Click += new System.EventHandler(this.miReportToRaid_Click);
            // 
            // miEncounterDeathReportsToolStrip
            // 
            this.miEncounterDeathReportsToolStrip.Name = "miEncounterDeathReportsToolStrip";
            this.miEncounterDeathReportsToolStrip.Size = new System.Drawing.Size(201, 22);
            this.miEncounterDeathReportsToolStrip.Text = "&Encounter death reports";
            this.miEncounterDeathReportsToolStrip.Visible = false;
            this.miEncounterDeathReportsToolStrip.Click += new System.EventHandler(this.miEncounterDeathReportsToolStrip_Click);
            // 
            // miReportToCurrentChannel
            // 
            this.miReportToCurrentChannel.Name = "miReportToCurrentChannel";
            this.miReportToCurrentChannel.Size = new System.Drawing.Size(201, 22);
            this.miReportToCurrentChannel.Text = "Current channel";
            this.miReportToCurrentChannel.Click += new System.EventHandler(this.miReportToCurrentChannel_Click);
            // 
            // miEncounters
            // 
            this.miEncounters.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAllEncounters,
            this.miCurrentEncounter,
            this.miEncounter1,
            this.miEncounter2,
            this.miEncounter3,
            this.miEncounter4});
            this.miEncounters.Name = "miEncounters";
            this.miEncounters.Size = new System.Drawing.Size(150, 22);
            this.miEncounters.Text = "Encounters";
            // 
            // miAllEncounters
            // 
            this.miAllEncounters.Name = "miAllEncounters";
            this.miAllEncounters.Size = new System.Drawing.Size(171, 22);
            this.miAllEncounters.Text = "All encounters";
            this.miAllEncounters.Click += new System.EventHandler(this.miAllEncounters_Click);
            // 
            // miCurrentEncounter
            // 
            this.miCurrentEncounter.Name = "miCurrentEncounter";
            this.miCurrentEncounter.Size = new System.Drawing.Size(171, 22);
            this.miCurrentEncounter.Text = "Current Encounter";
            this.miCurrentEncounter.Click += new System.EventHandler(this.miCurrentEncounter_Click);
            // 
            // miEncounter1
            // 
            this.miEncounter1.Name = "miEncounter1";
            this.miEncounter1.Size = new System.Drawing.Size(171, 22);
            this.miEncounter1.Text = "Encounter1";
            this.miEncounter1.Click += new System.EventHandler(this.miEncounter1_Click);
            // 
            // miEncounter2
            // 
            this.miEncounter2.Name = "miEncounter2";
            this.miEncounter2.Size = new System.Drawing.Size(171, 22);
            this.miEncounter2.Text = "Encounter2";
            this.miEncounter2.Click += new System.EventHandler(this.miEncounter2_Click);
            // 
            // miEncounter3
            // 
            this.miEncounter3.Name = "miEncounter3";
            this.miEncounter3.Size = new System.Drawing.Size(171, 22);
            this.miEncounter3.Text = "Encounter3";
            this.miEncounter3.Click += new System.EventHandler(this.miEncounter3_Click);
            // 
            // miEncounter4
            // 
            this.miEncounter4.Name = "miEncounter4";
            this.miEncounter4.Size = new System.Drawing.Size(171, 22);
            this.miEncounter4.Text = "Encounter4";
            this.miEncounter4.Click += new System.EventHandler(this.miEncounter4_Click);
            // 
            // miSettings
            // 
            this.miSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHideNonePartyraidMembers,
            this.miHideInactivePlayers,
            this.miMergePets,
            this.miPlayWarningWhenFirstSpottingKoSPlayers,
            this.miStayOnTop,
            this.miClearLogsFromMemory,
            this.hideOverhealAndOverdamageToolStripMenuItem,
            this.menuChangeLogsFolder});
            this.miSettings.Name = "miSettings";
            this.miSettings.Size = new System.Drawing.Size(150, 22);
            this.miSettings.Text = "&Settings";
            // 
            // miHideNonePartyraidMembers
            // 
            this.miHideNonePartyraidMembers.Name = "miHideNonePartyraidMembers";
            this.miHideNonePartyraidMembers.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.miHideNonePartyraidMembers.Size = new System.Drawing.Size(344, 22);
            this.miHideNonePartyraidMembers.Text = "Hide players not in your group/raid";
            this.miHideNonePartyraidMembers.Click += new System.EventHandler(this.miHideNonePartyraidMembers_Click);
            // 
            // miHideInactivePlayers
            // 
            this.miHideInactivePlayers.Name = "miHideInactivePlayers";
            this.miHideInactivePlayers.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.P)));
            this.miHideInactivePlayers.Size = new System.Drawing.Size(344, 22);
            this.miHideInactivePlayers.Text = "Hide inactive players";
            this.miHideInactivePlayers.Click += new System.EventHandler(this.miHideInactivePlayers_Click);
            // 
            // miMergePets
            // 
            this.miMergePets.Name = "miMergePets";
            this.miMergePets.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.miMergePets.Size = new System.Drawing.Size(344, 22);
            this.miMergePets.Text = "Merge pet damage with owners";
            this.miMergePets.Click += new System.EventHandler(this.miHidePets_Click);
            // 
            // miPlayWarningWhenFirstSpottingKoSPlayers
            // 
            this.miPlayWarningWhenFirstSpottingKoSPlayers.Name = "miPlayWarningWhenFirstSpottingKoSPlayers";
            this.miPlayWarningWhenFirstSpottingKoSPlayers.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.K)));
            this.miPlayWarningWhenFirstSpottingKoSPlayers.Size = new System.Drawing.Size(344, 22);
            this.miPlayWarningWhenFirstSpottingKoSPlayers.Text = "Play warning when first spotting KoS Players";
            this.miPlayWarningWhenFirstSpottingKoSPlayers.Click += new System.EventHandler(this.miPlayWarningWhenFirstSpottingKoSPlayers_Click);
            // 
            // miStayOnTop
            // 
            this.miStayOnTop.Name = "miStayOnTop";
            this.miStayOnTop.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.miStayOnTop.Size = new System.Drawing.Size(344, 22);
            this.miStayOnTop.Text = "Stay on top";
            this.miStayOnTop.Click += new System.EventHandler(this.miStayOnTop_Click);
            // 
            // miClearLogsFromMemory
            // 
            this.miClearLogsFromMemory.Name = "miClearLogsFromMemory";
            this.miClearLogsFromMemory.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.miClearLogsFromMemory.Size = new System.Drawing.Size(344, 22);
            this.miClearLogsFromMemory.Text = "Clear logs from memory";
            this.miClearLogsFromMemory.Click += new System.EventHandler(this.miClearLogsFromMemory_Click);
            // 
            // hideOverhealAndOverdamageToolStripMenuItem
            // 
            this.hideOverhealAndOverdamageToolStripMenuItem.Name = "hideOverhealAndOverdamageToolStripMenuItem";
            this.hideOverhealAndOverdamageToolStripMenuItem.Size = new System.Drawing.Size(344, 22);
            this.hideOverhealAndOverdamageToolStripMenuItem.Text = "Hide overheal and overdamage";
            this.hideOverhealAndOverdamageToolStripMenuItem.Click += new System.EventHandler(this.hideOverhealAndOverdamageToolStripMenuItem_Click);
            // 
            // menuChangeLogsFolder
            // 
            this.menuChangeLogsFolder.Name = "menuChangeLogsFolder";
            this.menuChangeLogsFolder.Size = new System.Drawing.Size(344, 22);
            this.menuChangeLogsFolder.Text = "Change logs folder";
            this.menuChangeLogsFolder.Click += new System.EventHandler(this.menuChangeLogsFolder_Click);
            // 
            // miEntityList
            // 
            this.miEntityList.Name = "miEntityList";
            this.miEntityList.Size = new System.Drawing.Size(150, 22);
            this.miEntityList.Text = "&Entity List";
            this.miEntityList.Click += new System.EventHandler(this.miEntityListToolStrip_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(147, 6);
            // 
            // miClose
            // 
            this.miClose.Name = "miClose";
            this.miClose.Size = new System.Drawing.Size(150, 22);
            this.miClose.Text = "&Close";
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // tbLogSyncStatus
            // 
            this.tbLogSyncStatus.AcceptsReturn = true;
            this.tbLogSyncStatus.AcceptsTab = true;
            this.tbLogSyncStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbLogSyncStatus.MaxLength = 256;
            this.tbLogSyncStatus.Name = "tbLogSyncStatus";
            this.tbLogSyncStatus.ReadOnly = true;
            this.tbLogSyncStatus.Size = new System.Drawing.Size(100, 16);
            // 
            // StatusStrip
            // 
            this.StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lStatusStrip});
            this.StatusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.StatusStrip.Location = new System.Drawing.Point(0, 364);
            this.StatusStrip.Name = "StatusStrip";
            this.StatusStrip.Size = new System.Drawing.Size(287, 20);
            this.StatusStrip.SizingGrip = false;
            this.StatusStrip.TabIndex = 14;
            this.StatusStrip.Text = "statusStrip1";
            // 
            // lStatusStrip
            // 
            this.lStatusStrip.Name = "lStatusStrip";
            this.lStatusStrip.Size = new System.Drawing.Size(66, 15);
            this.lStatusStrip.Text = "lStatusStrip";
            this.lStatusStrip.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lStatusStrip.Click += new System.EventHandler(this.lStatusStrip_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 26);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lSyncSending);
            this.splitContainer1.Panel1.Controls.Add(this.lSyncReciving);
            this.splitContainer1.Panel1.Controls.Add(this.lTimeInCombatValue);
            this.splitContainer1.Panel1.Controls.Add(this.lTimeInCombat);
            this.splitContainer1.Panel1.Controls.Add(this.lYourHPSTaken);
            this.splitContainer1.Panel1.Controls.Add(this.lYourDPSTaken);
            this.splitContainer1.Panel1.Controls.Add(this.lRaidDPSTaken);
            this.splitContainer1.Panel1.Controls.Add(this.lRaidHPSTaken);
            this.splitContainer1.Panel1.Controls.Add(this.lYourHPSDone);
            this.splitContainer1.Panel1.Controls.Add(this.lRaidHPS);
            this.splitContainer1.Panel1.Controls.Add(this.lYourHPS);
            this.splitContainer1.Panel1.Controls.Add(this.lRaidDPSDone);
            this.splitContainer1.Panel1.Controls.Add(this.lYourDPSDone);
            this.splitContainer1.Panel1.Controls.Add(this.lRaid);
            this.splitContainer1.Panel1.Controls.Add(this.lYour);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgEntityLists);
            this.splitContainer1.Size = new System.Drawing.Size(287, 340);
            this.splitContainer1.SplitterDistance = 48;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 16;
            // 
            // lSyncSending
            // 
            this.lSyncSending.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lSyncSending.AutoSize = true;
            this.lSyncSending.ForeColor = System.Drawing.Color.Coral;
            this.lSyncSending.Location = new System.Drawing.Point(270, 32);
            this.lSyncSending.Name = "lSyncSending";
            this.lSyncSending.Size = new System.Drawing.Size(14, 13);
            this.lSyncSending.TabIndex = 14;
            this.lSyncSending.Text = "S";
            this.lSyncSending.Visible = false;
            // 
            // lSyncReciving
            // 
            this.lSyncReciving.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lSyncReciving.AutoSize = true;
            this.lSyncReciving.ForeColor = System.Drawing.Color.Green;
            this.lSyncReciving.Location = new System.Drawing.Point(255, 32);
            this.lSyncReciving.Name = "lSyncReciving";
            this.lSyncReciving.Size = new System.Drawing.Size(15, 13);
            this.lSyncReciving.TabIndex = 13;
            this.lSyncReciving.Text = "R";
            this.lSyncReciving.Visible = false;
            // 
            // lTimeInCombatValue
            // 
            this.lTimeInCombatValue.AutoSize = true;
            this.lTimeInCombatValue.Location = new System.Drawing.Point(93, 32);
            this.lTimeInCombatValue.Name = "lTimeInCombatValue";
            this.lTimeInCombatValue.Size = new System.Drawing.Size(13, 13);
            this.lTimeInCombatValue.TabIndex = 12;
            this.lTimeInCombatValue.Text = "0";
            // 
            // lTimeInCombat
            // 
            this.lTimeInCombat.AutoSize = true;
            this.lTimeInCombat.Location = new System.Drawing.Point(12, 32);
            this.lTimeInCombat.Name = "lTimeInCombat";
            this.lTimeInCombat.Size = new System.Drawing.Size(82, 13);
            this.lTimeInCombat.TabIndex = 11;
            this.lTimeInCombat.Text = "Time in combat:";
            // 
            // lYourHPSTaken
            // 
            this.lYourHPSTaken.AutoSize = true;
            this.lYourHPSTaken.ForeColor = System.Drawing.Color.Green;
            this.lYourHPSTaken.Location = new System.Drawing.Point(219, 0);
            this.lYourHPSTaken.Name = "lYourHPSTaken";
            this.lYourHPSTaken.Size = new System.Drawing.Size(40, 13);
            this.lYourHPSTaken.TabIndex = 10;
            this.lYourHPSTaken.Text = "10,000";
            // 
            // lYourDPSTaken
            // 
            this.lYourDPSTaken.AutoSize = true;
            this.lYourDPSTaken.ForeColor = System.Drawing.Color.Red;
            this.lYourDPSTaken.Location = new System.Drawing.Point(109, 0);
            this.lYourDPSTaken.Name = "lYourDPSTaken";
            this.lYourDPSTaken.Size = new System.Drawing.Size(40, 13);
            this.lYourDPSTaken.TabIndex = 9;
            this.lYourDPSTaken.Text = "10,000";
            // 
            // lRaidDPSTaken
            // 
            this.lRaidDPSTaken.AutoSize = true;
            this.lRaidDPSTaken.ForeColor = System.Drawing.Color.Red;
            this.lRaidDPSTaken.Location = new System.Drawing.Point(109, 19);
            this.lRaidDPSTaken.Name = "lRaidDPSTaken";
            this.lRaidDPSTaken.Size = new System.Drawing.Size(40, 13);
            this.lRaidDPSTaken.TabIndex = 8;
            this.lRaidDPSTaken.Text = "10,000";
            // 
            // lRaidHPSTaken
            // 
            this.lRaidHPSTaken.AutoSize = true;
            this.lRaidHPSTaken.ForeColor = System.Drawing.Color.Green;
            this.lRaidHPSTaken.Location = new System.Drawing.Point(181, 19);
            this.lRaidHPSTaken.Name = "lRaidHPSTaken";
            this.lRaidHPSTaken.Size = new System.Drawing.Size(40, 13);
            this.lRaidHPSTaken.TabIndex = 7;
            this.lRaidHPSTaken.Text = "10,000";
            // 
            // lYourHPSDone
            // 
            this.lYourHPSDone.AutoSize = true;
            this.lYourHPSDone.ForeColor = System.Drawing.Color.Green;
            this.lYourHPSDone.Location = new System.Drawing.Point(181, 0);
            this.lYourHPSDone.Name = "lYourHPSDone";
            this.lYourHPSDone.Size = new System.Drawing.Size(40, 13);
            this.lYourHPSDone.TabIndex = 6;
            this.lYourHPSDone.Text = "10,000";
            // 
            // lRaidHPS
            // 
            this.lRaidHPS.AutoSize = true;
            this.lRaidHPS.Location = new System.Drawing.Point(153, 19);
            this.lRaidHPS.Name = "lRaidHPS";
            this.lRaidHPS.Size = new System.Drawing.Size(32, 13);
            this.lRaidHPS.TabIndex = 5;
            this.lRaidHPS.Text = "HPS:";
            // 
            // lYourHPS
            // 
            this.lYourHPS.AutoSize = true;
            this.lYourHPS.Location = new System.Drawing.Point(153, 0);
            this.lYourHPS.Name = "lYourHPS";
            this.lYourHPS.Size = new System.Drawing.Size(35, 13);
            this.lYourHPS.TabIndex = 4;
            this.lYourHPS.Text = "HPS: ";
            // 
            // lRaidDPSDone
            // 
            this.lRaidDPSDone.AutoSize = true;
            this.lRaidDPSDone.ForeColor = System.Drawing.Color.Green;
            this.lRaidDPSDone.Location = new System.Drawing.Point(72, 19);
            this.lRaidDPSDone.Name = "lRaidDPSDone";
            this.lRaidDPSDone.Size = new System.Drawing.Size(40, 13);
            this.lRaidDPSDone.TabIndex = 3;
            this.lRaidDPSDone.Text = "10,000";
            // 
            // lYourDPSDone
            // 
            this.lYourDPSDone.AutoSize = true;
            this.lYourDPSDone.ForeColor = System.Drawing.Color.Green;
            this.lYourDPSDone.Location = new System.Drawing.Point(71, 0);
            this.lYourDPSDone.Name = "lYourDPSDone";
            this.lYourDPSDone.Size = new System.Drawing.Size(40, 13);
            this.lYourDPSDone.TabIndex = 2;
            this.lYourDPSDone.Text = "10,000";
            // 
            // lRaid
            // 
            this.lRaid.AutoSize = true;
            this.lRaid.Location = new System.Drawing.Point(12, 19);
            this.lRaid.Name = "lRaid";
            this.lRaid.Size = new System.Drawing.Size(63, 13);
            this.lRaid.TabIndex = 1;
            this.lRaid.Text = "Raid - DPS:";
            // 
            // lYour
            // 
            this.lYour.AutoSize = true;
            this.lYour.Location = new System.Drawing.Point(12, 0);
            this.lYour.Name = "lYour";
            this.lYour.Size = new System.Drawing.Size(66, 13);
            this.lYour.TabIndex = 0;
            this.lYour.Text = "Your - DPS: ";
            // 
            // dgEntityLists
            // 
            this.dgEntityLists.AllowUserToAddRows = false;
            this.dgEntityLists.AllowUserToDeleteRows = false;
            this.dgEntityLists.AllowUserToResizeColumns = false;
            this.dgEntityLists.AllowUserToResizeRows = false;
            this.dgEntityLists.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgEntityLists.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgEntityLists.BackgroundColor = System.Drawing.Color.White;
            this.dgEntityLists.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgEntityLists.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgEntityLists.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgEntityLists.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgEntityLists.ColumnHeadersVisible = false;
            this.dgEntityLists.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.EntIcon,
            this.EntName,
            this.EntDmg,
            this.EntDmgPros,
            this.xPS});
            this.dgEntityLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgEntityLists.Location = new System.Drawing.Point(0, 0);
            this.dgEntityLists.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.dgEntityLists.MultiSelect = false;
            this.dgEntityLists.Name = "dgEntityLists";
            this.dgEntityLists.ReadOnly = true;
            this.dgEntityLists.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgEntityLists.RowHeadersVisible = false;
            this.dgEntityLists.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgEntityLists.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgEntityLists.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgEntityLists.ShowCellErrors = false;
            this.dgEntityLists.ShowEditingIcon = false;
            this.dgEntityLists.Size = new System.Drawing.Size(287, 291);
            this.dgEntityLists.TabIndex = 1;
            // 
            // EntIcon
            // 
            this.EntIcon.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EntIcon.FillWeight = 20F;
            this.EntIcon.HeaderText = "Ent icon";
            this.EntIcon.Name = "EntIcon";
            this.EntIcon.ReadOnly = true;
            this.EntIcon.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.EntIcon.Width = 5;
            // 
            // EntName
            // 
            this.EntName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EntName.FillWeight = 20F;
            this.EntName.HeaderText = "Ent name";
            this.EntName.MaxInputLength = 128;
            this.EntName.Name = "EntName";
            this.EntName.ReadOnly = true;
            this.EntName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.EntName.Width = 5;
            // 
            // EntDmg
            // 
            this.EntDmg.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EntDmg.FillWeight = 20F;
            this.EntDmg.HeaderText = "Ent damage";
            this.EntDmg.MaxInputLength = 128;
            this.EntDmg.Name = "EntDmg";
            this.EntDmg.ReadOnly = true;
            this.EntDmg.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.EntDmg.Width = 5;
            // 
            // EntDmgPros
            // 
            this.EntDmgPros.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EntDmgPros.FillWeight = 20F;
            this.EntDmgPros.HeaderText = "Ent damge pros";
            this.EntDmgPros.MaxInputLength = 128;
            this.EntDmgPros.Name = "EntDmgPros";
            this.EntDmgPros.ReadOnly = true;
            this.EntDmgPros.Width = 5;
            // 
            // xPS
            // 
            this.xPS.HeaderText = "DPS";
            this.xPS.Name = "xPS";
            this.xPS.ReadOnly = true;
            this.xPS.Width = 5;
            // 
            // llRealTimeChart
            // 
            this.llRealTimeChart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llRealTimeChart.AutoSize = true;
            this.llRealTimeChart.Location = new System.Drawing.Point(209, 0);
            this.llRealTimeChart.Name = "llRealTimeChart";
            this.llRealTimeChart.Size = new System.Drawing.Size(78, 13);
            this.llRealTimeChart.TabIndex = 17;
            this.llRealTimeChart.TabStop = true;
            this.llRealTimeChart.Text = "Real time chart";
            this.llRealTimeChart.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llRealTimeChart.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llRealTimeChart_LinkClicked);
            // 
            // gTimer
            // 
            this.gTimer.Enabled = true;
            this.gTimer.Interval = 1000;
            this.gTimer.Tick += new System.EventHandler(this.gTimer_Tick);
            // 
            // llLogSyncingInfo
            // 
            this.llLogSyncingInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llLogSyncingInfo.AutoSize = true;
            this.llLogSyncingInfo.Location = new System.Drawing.Point(209, 13);
            this.llLogSyncingInfo.Name = "llLogSyncingInfo";
            this.llLogSyncingInfo.Size = new System.Drawing.Size(64, 13);
            this.llLogSyncingInfo.TabIndex = 18;
            this.llLogSyncingInfo.TabStop = true;
            this.llLogSyncingInfo.Text = "Log syncing";
            this.llLogSyncingInfo.Visible = false;
            this.llLogSyncingInfo.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llLogSyncingInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLogSyncingInfo_LinkClicked);
            // 
            // MiniWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(287, 384);
            this.Controls.Add(this.llLogSyncingInfo);
            this.Controls.Add(this.llRealTimeChart);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.StatusStrip);
            this.Controls.Add(this.msTop);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msTop;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MiniWindow";
            this.Text = "GuildStats.NET";
            this.msTop.ResumeLayout(false);
            this.msTop.PerformLayout();
            this.StatusStrip.ResumeLayout(false);
            this.StatusStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgEntityLists)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Requires MainWindow.gRealTimeParser and MainWindow.gLogStorage to exist already, because
        /// the constructor dereferences both. It loads the saved settings into the menu checks,
        /// sets the defaults to damage done over all encounters, and subscribes to the
        /// encounter-list, parser and syncer callbacks.
        /// </summary>
        public MiniWindow()
        {
            // All control fields are null until this runs, and every line below uses them.
            InitializeComponent();

            // -1 makes the first real snapshot differ from the cached one, so the raid box fills
            // on the first update.
            gLastDPSInfo.RaidDPS = -1;

            // Fills the summary labels before the first tick. If the live query throws, the cached
            // snapshot with RaidDPS -1 is shown instead.
            UpdateRaidInfoBox();

            // The entity menu reports back through this callback after an action, telling the
            // window whether entity data changed.
            gEntMenu = new MenuEntity();
            gEntMenu.cbMenuClicked += new MenuEntity.dMenuClicked(cbEntityMenuClicked);

            // The sound is read from the embedded "Buzzer" resource stream and kept for the
            // window's lifetime.
            Stream soundStream = Properties.Resources.ResourceManager.GetStream("Buzzer");
            gSoundPlayer = new SoundPlayer(soundStream);

            // Both lists start empty, so on the first pass every recently active KoS player counts
            // as newly spotted. MiniWindow_Shown mutes the warning for that pass.
            gOldPlayerList = new List<stTopXStats>();
            gLastSpottedPlayers = new List<stEntityInfo>();

            // These events are wired here instead of in InitializeComponent. The remaining menu
            // and link handlers are wired by the designer code.
            this.Shown += new EventHandler(MiniWindow_Shown);
            this.FormClosing += new FormClosingEventHandler(MiniWindow_FormClosing);
            this.Move += new EventHandler(MiniWindow_Move);
            this.dgEntityLists.DoubleClick += new EventHandler(dgEntityLists_DoubleClick);
            this.dgEntityLists.MouseUp += new MouseEventHandler(dgEntityLists_MouseUp);
            this.miEncounters.DropDownOpening += new EventHandler(miEncounters_DropDownOpening);

            gStickyWindow = new SolreRen.Controls.StickyWindow(this);

            gStickyWindow.StickOnMove = true;
            gStickyWindow.StickOnResize = true;
            gStickyWindow.StickToOther = true;
            gStickyWindow.StickToScreen = true;

            // These defaults must match each other: DamageDone mode, the "Damage done" title and
            // check, and "All encounters" checked. EntityLists.gEncounterList.SelectedEncounter is
            // not set here, so the list's own value applies.
            gShowPlayerStats = false;
            gCurrentDmgMode = eStatsSortMethod.DamageDone;
            this.Text = "GuildStats.NET - Damage done";
            this.miDamageDone.Checked = true;
            this.miAllEncounters.Checked = true;

            // Stamping Now means the first tick that arrives less than a second after construction
            // is throttled.
            gLastRealTimeUpdate = DateTime.Now;

            // The menu checks mirror the saved filter settings. The toggle handlers later write
            // them back, so the menus and settings stay in step.
            this.miHideNonePartyraidMembers.Checked = LocalDB.Settings.FilterSettings.PartyFilter;
            this.miMergePets.Checked = LocalDB.Settings.FilterSettings.MergePetsWithOwners;
            this.miHideInactivePlayers.Checked = LocalDB.Settings.FilterSettings.HideInactivePlayers;
            this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked = LocalDB.Settings.PlayKoSSound;
            this.miStayOnTop.Checked = LocalDB.Settings.StayOnTop;

            // The party filter and the inactive-player filter are exclusive. The inactivity option
            // is disabled while the party filter is on.
            if(this.miHideNonePartyraidMembers.Checked)
                this.miHideInactivePlayers.Enabled = false;

            // With 0, the first tick treats every stored log line as new and does a full refresh.
            this.gLastLogCount = 0;

            // The status starts as "no file" until the parser reports FoundLogFile.
            cbRealTimeParserStatus(eRealTimeParserStatus.SearchingForFile);

            // The cases only adjust the report menus per game. A game without a case keeps the
            // designer defaults, in which the encounter death report item is already hidden.
            switch (LocalDB.Settings.SelectedGame)
            {
                case eGame.Rift:
                case eGame.WoW:
                case eGame.SWTOR:
                    this.miEncounterDeathReportsToolStrip.Visible = false;
                    break;
                case eGame.AoC:
                    this.miReport.Visible = true;
                    this.miReport.Enabled = true;
                    break;
            }

            // The encounter list raises these events, and the handlers below only marshal them to
            // the UI thread.
            GameLogParser.EntityLists.gEncounterList.cbEncounterAdded += new EncounterList.dEncounterAdded(EncounterAdded);
            GameLogParser.EntityLists.gEncounterList.cbEncounterListCleared += new EncounterList.NoParms(EncounterListCleared);

            // This subscription is removed again in MiniWindow_FormClosing.
            MainWindow.gRealTimeParser.cbParserStatus += new GameLogParser.Parser.RealTimeParser.dParserStatus(cbRealTimeParserStatus);
            // The sync status may be absent. In that case no sync updates are subscribed.
            if (MainWindow.gRealTimeParser.LogSyncStatus != null)
                MainWindow.gRealTimeParser.LogSyncStatus.cbStatusChange += new SyncStatusUpdate(cbSyncerStatusUpdate);
        }

        void EncounterListCleared()
        {
            // This callback only marshals to the UI thread. It takes no action of its own on that
            // thread.
            if (this.InvokeRequired)
            {
                // Control.Invoke is synchronous. The calling thread waits until the UI thread has
                // run the delegate.
                EncounterList.NoParms method = new EncounterList.NoParms(EncounterListCleared);
                this.Invoke(method);
            }
        }

        /// <summary>
        /// The arguments are packed in the delegate's parameter order, name then ID, so that Invoke
        /// can call back into this same method on the UI thread.
        /// </summary>
        void EncounterAdded(string EncounterName, int EncounterID)
        {
            if (this.InvokeRequired)
            {
                EncounterList.dEncounterAdded a = new EncounterList.dEncounterAdded(EncounterAdded);
                object[] args = { EncounterName, EncounterID };
                this.Invoke(a, args);
            }
        }

        /// <summary>
        /// The entity stored by the last double-click. Meaningful only when ShowPlayerStats is
        /// true.
        /// </summary>
        public stEntityInfo SelectedIndex
        {
            get { return gShowSelectedIndex; }
        }

        /// <summary>
        /// Read after the window closes, to tell a row double-click apart from any other way of
        /// closing.
        /// </summary>
        public bool ShowPlayerStats
        {
            get { return gShowPlayerStats; }
        }

        /// <summary>
        /// Called by gEntMenu after one of its menu actions. It only marks the cached generator, so
        /// the effect shows on the next generation pass.
        /// </summary>
        private void cbEntityMenuClicked(bool EntityInfoChanged)
        {
            // Changed entity data, such as names or KoS marks, forces a rebuild of the generator
            // on the next pass.
            if (EntityInfoChanged)
                gStatsGenTopX.RequiresClearing = true;
        }

        /// <summary>
        /// Reports the parser's state in the status strip as flags. The FoundLogFile bit decides
        /// between the "no log file" link and the "Parsing log file" text.
        /// </summary>
        private void cbRealTimeParserStatus(eRealTimeParserStatus ParserStatus)
        {
            // This is checked before marshalling, so callbacks that arrive after the window starts
            // closing are dropped.
            if (gUIClosing)
                return;

            if (this.InvokeRequired)
            {
                RealTimeParser.dParserStatus Method = new RealTimeParser.dParserStatus(cbRealTimeParserStatus);
                // The status is boxed into an object array so that Invoke can re-enter this method
                // on the UI thread, where InvokeRequired is false.
                this.Invoke(Method, new object[] { ParserStatus });
            }
            else
            {
                // An outdated client overrides every other status message.
                if (MainWindow.gRealTimeParser.LogSyncStatus != null && MainWindow.gRealTimeParser.LogSyncStatus.ClientOutDated)
                {
                    this.lStatusStrip.Text = "Client outdated!!! Log sync disabled";
                    this.lStatusStrip.IsLink = false;
                    return;
                }

                if ((ParserStatus & eRealTimeParserStatus.FoundLogFile) == eRealTimeParserStatus.FoundLogFile)
                {
                    // The "parsing" text replaces only the exact no-file link text. Other status
                    // text stays.
                    if (this.lStatusStrip.IsLink && this.lStatusStrip.Text == "No log file found(Click for more info)")
                    {
                        this.lStatusStrip.Text = "Parsing log file";
                        this.lStatusStrip.IsLink = false;
                    }
                }

                // This test is the exact opposite of the one above, so only one of the two
                // branches runs per call. For example, the constructor's SearchingForFile status
                // lacks the FoundLogFile bit, so the strip starts as the clickable no-file link.
                if ((ParserStatus & eRealTimeParserStatus.FoundLogFile) != eRealTimeParserStatus.FoundLogFile)
                {
                    this.lStatusStrip.Text = "No log file found(Click for more info)";
                    this.lStatusStrip.IsLink = true;
                    this.lStatusStrip.Visible = true;
                }
            }
        }

        /// <summary>
        /// Handles syncer events by mapping each one to a status text or the R and S activity
        /// indicators. Only the ReciveComplete case triggers a refresh.
        /// </summary>
        private void cbSyncerStatusUpdate(eSyncerStatusUpdate SyncStatus, string ExtraInformation)
        {
            // Checked before marshalling: the syncer keeps reporting after this window has closed.
            if (this.gUIClosing)
                return;

            if (this.InvokeRequired)
            {
                SyncStatusUpdate Method = new SyncStatusUpdate(cbSyncerStatusUpdate);
                this.Invoke(Method, new object[] { SyncStatus, ExtraInformation });
            }
            else
            {
                // Hiding the box does not stop the text updates below.
                if (MainWindow.gRealTimeParser.ClientSyncMode == eSyncerStatusUpdate.NotUsing)
                    this.tbLogSyncStatus.Visible = false;

                // Statuses without a case, including NotUsing, change nothing in the switch.
                switch (SyncStatus)
                {
                    // Shows the log syncing link so the user can open the sync info window about
                    // the outdated client.
                    case eSyncerStatusUpdate.ClientOutDated:
                        this.llLogSyncingInfo.Visible = true;
                        this.tbLogSyncStatus.Text = "Sync Error: Client outdated";
                        break;
                    case eSyncerStatusUpdate.Error:
                        this.tbLogSyncStatus.Text = "Sync Error: unkown error";
                        break;
                    case eSyncerStatusUpdate.Connecting:
                        this.tbLogSyncStatus.Text = "Sync: Connected";
                        break;
                    case eSyncerStatusUpdate.ReciveData:
                        // The R indicator stays visible until a ReciveComplete status hides it
                        // again.
                        this.lSyncReciving.Visible = true;
                        break;
                    case eSyncerStatusUpdate.SendingData:
                        this.lSyncSending.Visible = true;
                        break;
                    case eSyncerStatusUpdate.ReciveComplete:
                        this.lSyncReciving.Visible = false;
                        this.llLogSyncingInfo.Visible = true;
                        // Received data may change the totals, so a refresh is attempted. It is
                        // still subject to the one-second throttle.
                        this.DoRealTimeUpdate();
                        break;
                    case eSyncerStatusUpdate.SendingComplete:
                        this.lSyncSending.Visible = false;
                        break;

                }
            }
        }

        private void dgEntityLists_DoubleClick(object sender, EventArgs e)
        {
            // Nothing happens without a selection. Otherwise the chosen entity is stored for the
            // caller, and the window closes with ShowPlayerStats set.
            if (this.dgEntityLists.SelectedRows.Count == 0)
                return;
   
            // Cell 1 is the EntName column, which holds the ranked display name.
            string Name = (string)this.dgEntityLists.SelectedRows[0].Cells[1].Value;
            // The name cell holds "N) Name", so everything up to and including ") " is cut off.
            // For "3) Bob", IndexOf(')') is 1, and removing 1 + 2 = 3 characters leaves "Bob". A
            // name without ')' loses only its first character, because IndexOf returns -1.
            Name = Name.Remove(0, Name.IndexOf(')') + 2);
            // The lookup key is the string hash of the trimmed name.
            gShowSelectedIndex = EntityLists.GetEntityInformation(ref Name, Name.GetHashCode(), false);

            this.gShowPlayerStats = true;

            // Closing fires FormClosing, which sets gUIClosing and unsubscribes from parser
            // status.
            this.Close();
        }

        /// <summary>
        /// Stores the new location so SetWindowLastPos can put the window back after a height
        /// change or a z-order update.
        /// </summary>
        private void MiniWindow_Move(object sender, EventArgs e)
        {
            gLastPositionY = this.Location.Y;
            gLastPositionX = this.Location.X;
        }

        /// <summary>
        /// Runs once when the form first appears. It fills the grid silently and then places the
        /// window.
        /// </summary>
        private void MiniWindow_Shown(object sender, EventArgs e)
        {
            bool HasWarningEnabled = this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked;
            // The KoS warning is turned off during the first fill, so players already present do
            // not set off the buzzer. The setting is restored afterwards.
            this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked = false;
            FullReshowStats();
            // A saved location wins. An empty one places the window at the bottom right of the
            // primary work area.
            if (!LocalDB.Settings.MiniWindowLoc.IsEmpty)
                this.Location = LocalDB.Settings.MiniWindowLoc;
            else
                this.SetWindowBottomRight();
            this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked = HasWarningEnabled;
        }

        /// <summary>
        /// Runs before the window is destroyed. Every later parser and syncer callback sees
        /// gUIClosing set and returns without touching the UI.
        /// </summary>
        private void MiniWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            gUIClosing = true;
            // Only the parser-status callback is unsubscribed. The sync and encounter callbacks
            // stay attached, and gUIClosing guards the handlers that check it.
            MainWindow.gRealTimeParser.cbParserStatus -= new RealTimeParser.dParserStatus(cbRealTimeParserStatus);
        }

        /// <summary>
        /// Only a right-click opens the entity menu, and only over a row.
        /// </summary>
        private void dgEntityLists_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // HitTest reports RowIndex -1 for points not over a row, such as the empty area
                // below the last row.
                DataGridView.HitTestInfo hit = dgEntityLists.HitTest(e.X, e.Y);
                gSelectedIndex = hit.RowIndex;

                if (gSelectedIndex == -1)
                    return;

                string tmp = (string)dgEntityLists.Rows[gSelectedIndex].Cells[1].Value;
                // This strips the "N) " rank prefix in the same way as the double-click handler,
                // so the entity menu gets the bare name. For "12) Bob", IndexOf is 2 and 4
                // characters are removed.
                tmp = tmp.Remove(0, tmp.IndexOf(')') + 2);
                // The menu is built for the bare entity name and shown at the click point,
                // relative to the grid.
                ContextMenu ContextMenu = gEntMenu.BuildAndShowMenu(tmp);
                ContextMenu.Show(this.dgEntityLists, e.Location);
            }
        }

        #region Real-Time updates

        /// <summary>
        /// Switches the window once into a "last encounter" summary. It is called from
        /// DoRealTimeUpdate when a refresh finds no new combat and a generator already exists.
        /// </summary>
        private void OutOfCombatView()
        {
            // Nothing runs until a real-time update has stamped gLastRealTimeUpdate. The
            // constructor sets it to Now, so this normally passes.
            if (this.gLastRealTimeUpdate == DateTime.MinValue)
                return;


            // The switch happens only once, while the window is not yet in the out-of-combat
            // view, and only when there are logs or the grid is empty.
            if (!gOutOfCombatView && (MainWindow.gLogStorage.Logs.Count > 0 || dgEntityLists.Rows.Count == 0))
            {
                gOutOfCombatView = true;
                this.lStatusStrip.Text = "Viewing overview of last encounter";
                this.lStatusStrip.ForeColor = Color.Green;
                this.lTimeInCombat.Text = "Last encounter length: ";
                // The caption text just changed width, so the auto-sized value label is moved to
                // sit right after it.
                this.lTimeInCombatValue.Location = new Point(lTimeInCombat.Location.X + lTimeInCombat.Width, lTimeInCombat.Location.Y);
                this.UpdateRaidInfoBox();

                // -2 selects the current encounter and -1 selects all encounters, as set by the
                // encounter menu handlers. Here the view switches to the last combat encounter and
                // sets gTempSwitchToCurrentCounter. The next in-combat update uses that flag to
                // return to -1.
                if (EntityLists.gEncounterList.SelectedEncounter != -2 || dgEntityLists.Rows.Count == 0)
                {
                    // Selects the most recent combat encounter. Marking the generator makes the
                    // following FullReshowStats rebuild it for that slice.
                    EntityLists.gEncounterList.SelectedEncounter = EntityLists.gEncounterList.GetLastCombabatEncounterIndex();
                    gTempSwitchToCurrentCounter = true;
                    if(gStatsGenTopX != null)
                        gStatsGenTopX.RequiresClearing = true;
                    FullReshowStats();
                }
            }
        }

        /// <summary>
        /// The per-tick refresh driver. It throttles and guards against re-entry, closes the window
        /// if the parser is gone, skips work when nothing new has happened, and otherwise updates
        /// the status strip, rebuilds the statistics and runs the one-time log consistency check.
        /// </summary>
        private void DoRealTimeUpdate()
        {
            // Measured before the guard, so the elapsed time covers the gap since the last
            // accepted refresh, not since the last tick.
            TimeSpan Time = DateTime.Now - gLastRealTimeUpdate;

            // This throttles refreshes to at most one per second. It also skips the refresh while
            // the entity menu or dialog is open, and while another update is still running.
            if (gEntMenu.MenuIsOpen || Time.TotalSeconds < 1.0 || gDoingUIUpdate)
                return;

            gDoingUIUpdate = true;

            if (MainWindow.gRealTimeParser == null || MainWindow.gRealTimeParser.BaseParser == null)
            {
                string caption = "Real time parser has died ";
                string text = "Most likely because you have deleted the log file it was reading, " +
                              "closing the minimal UI.";
                // The parser is gone, so the window closes. gDoingUIUpdate stays true, which
                // blocks any further updates.
                MessageBox.Show(text, caption);
                Close();
                return;
            }

            // Control.Update repaints any invalidated areas now, before the slower work below.
            this.Update();

            // The stamp is set even when the refresh is then skipped, so the throttle counts from
            // this pass either way.
            gLastRealTimeUpdate = DateTime.Now;

            // There are three ways to skip the refresh: there are no logs, no new lines have
            // arrived since the last pass, or no raid member has fought since the last recorded
            // combat. In each case the window may switch to the last-encounter overview.
            if (MainWindow.gLogStorage.Logs.Count == 0 || !(gLastLogCount < MainWindow.gLogStorage.Logs.Count) 
                || MainWindow.gRealTimeParser.LastRaidMemberCombat <= gLastPartyCombat)
            {
                // Time has passed the one-second guard, so this requires strictly more than one
                // second. Without a generator there is nothing to summarise, so the overview
                // switch is skipped.
                if (Time.TotalSeconds > 1 && gStatsGenTopX != null)
                {
                    OutOfCombatView();
                }
                gDoingUIUpdate = false;
                return;
            }

            // Remember the log count so that the next tick can detect new lines.
            gLastLogCount = MainWindow.gLogStorage.Logs.Count;
            // Coming back into combat. If OutOfCombatView switched the encounter temporarily, it
            // is restored to "all" (-1) and the statistics are rebuilt.
            if (gOutOfCombatView)
            {
                // The flag exists only if OutOfCombatView changed the selection itself. An
                // encounter the user chose stays selected.
                if (gTempSwitchToCurrentCounter)
                {
                    EntityLists.gEncounterList.SelectedEncounter = -1;
                    gTempSwitchToCurrentCounter = false;
                    if (gStatsGenTopX != null)
                        gStatsGenTopX.RequiresClearing = true;
                }
                // Restores the live caption and moves the value label back to the caption's new
                // right edge.
                this.lTimeInCombat.Text = "Time in combat:";
                this.lTimeInCombatValue.Location = new Point(lTimeInCombat.Location.X + lTimeInCombat.Width, lTimeInCombat.Location.Y);
                this.gOutOfCombatView = false;
                FullReshowStats();
            }

            // Removes the no-file link state once logs are being shown.
            if (this.lStatusStrip.IsLink)
            {
                this.lStatusStrip.IsLink = false;
            }

            if (!gOutOfCombatView)
            {
                this.lStatusStrip.ForeColor = Color.Black;
                // The seconds are padded by hand to two digits, so 7 seconds shows as ":07".
                // ToShortTimeString has no seconds field.
                if (MainWindow.gRealTimeParser.LastUpdateTime.Second < 10)
                    this.lStatusStrip.Text = "Update time: " + MainWindow.gRealTimeParser.LastUpdateTime.ToShortTimeString() + ":0" + MainWindow.gRealTimeParser.LastUpdateTime.Second;
                else
                    this.lStatusStrip.Text = "Update time: " + MainWindow.gRealTimeParser.LastUpdateTime.ToShortTimeString() + ":" + MainWindow.gRealTimeParser.LastUpdateTime.Second;
                // The line count prefers the parser's LinesRead. When that is 0 but logs are
                // stored, the stored log count is shown instead.
                if (MainWindow.gRealTimeParser != null && MainWindow.gRealTimeParser.BaseParser != null && MainWindow.gRealTimeParser.BaseParser.LogReadingStats != null)
                {
                    if (MainWindow.gRealTimeParser.BaseParser.LogReadingStats.LinesRead == 0 && MainWindow.gLogStorage.Logs.Count != 0)
                        this.lStatusStrip.Text += " | " + UIUtils.GetDamageString(MainWindow.gLogStorage.Logs.Count) + " Lines";
                    else
                        this.lStatusStrip.Text += " | " + UIUtils.GetDamageString(MainWindow.gRealTimeParser.BaseParser.LogReadingStats.LinesRead) + " Lines";
                }
                // An outdated client replaces the update-time text written just above.
                if (MainWindow.gRealTimeParser.LogSyncStatus != null && MainWindow.gRealTimeParser.LogSyncStatus.ClientOutDated)
                {
                    this.lStatusStrip.Text = "Client outdated!!! Log sync disabled";
                    this.lStatusStrip.IsLink = false;
                }
            }

            // The full rebuild runs on every in-combat pass, including after the rebuild done for
            // the out-of-combat return above.
            FullReshowStats();

            // The inconsistency prompt is shown at most once per window. It triggers when the raid
            // list flags an inconsistency, or when the first and last logs are more than two days
            // apart.
            if (!this.gHasWarnedAbourInconsitentLogs && MainWindow.gLogStorage.Logs.Count > 0)
            {
                TimeSpan Diff = MainWindow.gLogStorage.LastLogDatetime - MainWindow.gLogStorage.Logs[0].LogTime;
                if(GameLogParser.EntityLists.gRaidList.DetectedLogInconsitensy 
                    || Diff.TotalDays > 2)
                {
                    string caption = "Inconsistent logs";
                    string text = "The logs that are currently being parsed seem to contain combat " + 
                        "for over 12 hours, this normaly happens when the log file from previus days " + 
                        "where not renamed. Do you want to clear all logs from memory to create a fresh start?";
                    // The flag is set before the modal box opens, so ticks that arrive during the
                    // dialog cannot ask again.
                    this.gHasWarnedAbourInconsitentLogs = true;
                    if(MessageBox.Show(text, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        ClearLogsFromMemory();
                }
            }

            // This is stored only after a full refresh. The "no new combat" test above compares
            // against it.
            this.gLastPartyCombat = MainWindow.gRealTimeParser.LastRaidMemberCombat;

            // Cleared only on the normal path. The early return after the parser-gone message
            // keeps it set.
            gDoingUIUpdate = false;
        }

        /// <summary>
        /// Chooses the data and generator for the current view, then refreshes the summary box and
        /// grid and restores the window position. With no logs at all, it only moves the window to
        /// the bottom right and leaves the grid untouched.
        /// </summary>
        private void FullReshowStats()
        {
            if (MainWindow.gLogStorage.Logs.Count == 0)
            {
                SetWindowBottomRight();
                return;
            }

            // In current-encounter mode (-2), a new encounter makes the cached generator stale, so
            // it is discarded. gLastEncounterCount is set only when that menu item is clicked.
            if (EntityLists.gEncounterList.SelectedEncounter == -2 &&
                gLastEncounterCount != EntityLists.gEncounterList.Count &&
                gStatsGenTopX != null)
            {
                // Once disposed and nulled, the next generation pass must create a new generator
                // from the current settings.
                gStatsGenTopX.Dispose();
                gStatsGenTopX = null;
            }

            // The summary box is refreshed on every pass, before the grid.
            UpdateRaidInfoBox();

            if (!gStatsRealTime)
            {
                // All encounters (-1), or no encounters at all, parse the whole log. Otherwise
                // only the selected encounter's slice is parsed.
                if (EntityLists.gEncounterList.SelectedEncounter == -1 || EntityLists.gEncounterList.Count == 0)
                {
                    try
                    {
                        // Passes the live log list itself, not a copy.
                        GenerateTopXStats(MainWindow.gLogStorage.Logs);
                    }
                    catch (Exception e1)
                    {
                        // This branch reports through Program.SendErrorMessage, while the
                        // encounter branch below uses ErrorLoggerRedirector.AddReport. Both attach
                        // the same encounter diagnostics.
                        Program.SendErrorMessage(e1, "Failed to get encounter info: " + Environment.NewLine +
                                                           "LastEncounterWasForced: " + MainWindow.gLogStorage.GenEncounterList.EncounterGenInfo.LastEncounterWasForced + Environment.NewLine +
                                                           "gEncounterList.Count: " + EntityLists.gEncounterList.Count + Environment.NewLine +
                                                           "IsRebuildingList: " + MainWindow.gLogStorage.GenEncounterList.EncounterGenInfo.IsRebuildingList + Environment.NewLine +
                                                           "gCurrentEncounter: " + EntityLists.gEncounterList.SelectedEncounter + Environment.NewLine +
                                                           "MainWindow.gLogStorage.Logs.Count" + MainWindow.gLogStorage.Logs.Count);
                        // After a failure, the cached generator is marked so that the next pass
                        // rebuilds it from scratch.
                        if(gStatsGenTopX != null)
                            gStatsGenTopX.RequiresClearing = true;
                        return;
                    }
                }
                else
                {
                    try
                    {
                        // Returns the log items of the selected encounter index as a separate
                        // list.
                        List<stLogItem> tmpLogStored = MainWindow.gLogStorage.GetList(EntityLists.gEncounterList.SelectedEncounter);

                        GenerateTopXStats(tmpLogStored);

                        // The temporary slice is emptied once the statistics have been generated.
                        tmpLogStored.Clear();
                        tmpLogStored = null;
                    }
                    catch (Exception e1)
                    {
                        ErrorLoggerRedirector.AddReport(e1, "Failed to get encounter info: " + Environment.NewLine +
                                                           "LastEncounterWasForced: " + MainWindow.gLogStorage.GenEncounterList.EncounterGenInfo.LastEncounterWasForced + Environment.NewLine +
                                                           "gEncounterList.Count: " + EntityLists.gEncounterList.Count + Environment.NewLine +
                                                           "IsRebuildingList: " + MainWindow.gLogStorage.GenEncounterList.EncounterGenInfo.IsRebuildingList + Environment.NewLine +
                                                           "gCurrentEncounter: " + EntityLists.gEncounterList.SelectedEncounter + Environment.NewLine +
                                                           "MainWindow.gLogStorage.Logs.Count" + MainWindow.gLogStorage.Logs.Count);
                        if(gStatsGenTopX != null)
                            gStatsGenTopX.RequiresClearing = true;
                        return;
                    }
                }
            }
            else
                GenerateRealTimeStats();

            // Skipped by the early returns on failure. After a successful pass it moves the window
            // back to its last recorded position and reapplies the topmost choice, since a rebuild
            // may have changed the height.
            this.SetWindowLastPos();
        }

        /// <summary>
        /// Real-time mode fills the grid from per-entity live rates instead of totals. Column 2
        /// gets "DPS HPS", column 3 gets "DPSTaken HPSTaken", and column 4 is left empty. The grid
        /// is rebuilt on every call.
        /// </summary>
        private void GenerateRealTimeStats()
        {
            // The lock is taken on the current generator before any check. If that generator is
            // replaced below, the old object's lock is never released, and the new one is locked
            // again. Only the object in gStatsGenTopX at the end is passed to Monitor.Exit.
            if (gStatsGenTopX != null)
                Monitor.Enter(gStatsGenTopX);
            // The generator is rebuilt when the mode, the filter settings, the party size or the pet
            // merge setting differs from what it was built with.
            if (gStatsGenTopX == null || gStatsGenTopX.StatsType != gCurrentDmgMode || 
                !gStatsGenTopX.GameStatsSettings.Equals(LocalDB.Settings.FilterSettings.GetStatsSettings()) || 
                gStatsGenTopX.PartyList.Length != GameLogParser.EntityLists.gRaidList.Count ||
                gStatsGenTopX.GameStatsSettings.MergePetsWithOwners != this.miMergePets.Checked)
            {
                if(gStatsGenTopX != null)
                    gStatsGenTopX.Dispose();

                gStatsGenTopX = new StatsGenTopX();
                Monitor.Enter(gStatsGenTopX);
                gStatsGenTopX.StatsType = gCurrentDmgMode;
                gStatsGenTopX.CurrentPlayer = MainWindow.gLogStorage.CurrentPlayer;
                gStatsGenTopX.GameStatsSettings = LocalDB.Settings.FilterSettings.GetStatsSettings();
                gStatsGenTopX.PartyList = GameLogParser.EntityLists.gRaidList.ToArray();
            }
            // Real-time mode always parses the full log and ignores the selected encounter.
            gStatsGenTopX.ParseLogs(MainWindow.gLogStorage.Logs);

            // The rank number starts at 1 and grows only for rows actually added, so hidden
            // entities leave no gaps.
            int Index = 1;
            this.dgEntityLists.Rows.Clear();

            bool HasKoSPLayerInRaid = false;
            bool DoTimeCheck = false;
            List<stEntityInfo> TmpSpottedPlayers = new List<stEntityInfo>();

            // True whenever the KoS list has any entries, whether or not a KoS player is in the
            // raid.
            if (EntityLists.gKoSList.Count > 0)
                HasKoSPLayerInRaid = true;

            // The inactivity check applies only when the party filter is off and "hide inactive"
            // is on. The party filter disables that menu item.
            if(!this.miHideNonePartyraidMembers.Checked && this.miHideInactivePlayers.Checked)
                DoTimeCheck = true;

            for (int i = 0; i < gStatsGenTopX.List.Count; i++)
            {
                stTopXStats DmgItem = gStatsGenTopX.List[i];
                // The "N) " prefix written here is what the double-click and right-click handlers
                // strip off.
                string DmgEntity = Index + ") " + EntityLists.GetEntityName(DmgItem.EntInfo);

                // A player counts as spotted if they were active within 2 minutes of the latest
                // activity. The buzzer plays only for KoS entries that were not in last pass's
                // spotted list, so each appearance alerts once.
                if(HasKoSPLayerInRaid && DmgItem.EntInfo.EntType == eEntityType.Human)
                {
                    // The gap between the newest activity the generator saw and this entity's last
                    // combat. For example, a gap of 90 seconds is 1.5 minutes, which counts as
                    // spotted.
                    TimeSpan Value = gStatsGenTopX.LastPlayerActivity - DmgItem.LastTimeInCombat;
                    if(Value.TotalMinutes < 2)
                    {
                        TmpSpottedPlayers.Add(DmgItem.EntInfo);
                        if(this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked && 
                            gLastSpottedPlayers.IndexOf(DmgItem.EntInfo) == -1 && 
                            EntityLists.gKoSList.IsKoSEntry(DmgItem.EntInfo.EntIndex))
                        {
                            gSoundPlayer.Play();
                        }
                    }
                    else if(DoTimeCheck)
                        continue;
                }
                
                if(DoTimeCheck)
                {
                    TimeSpan Value = gStatsGenTopX.LastPlayerActivity - DmgItem.LastTimeInCombat;
                    // Entities whose last combat was more than 2 minutes before the latest
                    // activity are hidden.
                    if(Value.TotalMinutes > 2)
                        continue;
                }

                // Humans on the KoS list get the "KoS" resource icon, and every other entity gets
                // its class icon for the selected game.
                Bitmap EntIcon;
                if (DmgItem.EntInfo.EntType == eEntityType.Human)
                {
                    if (EntityLists.gKoSList.IsKoSEntry(DmgItem.EntInfo.EntIndex))
                        EntIcon = (Bitmap)Properties.Resources.ResourceManager.GetObject("KoS");
                    else
                        EntIcon = UIUtils.GetClassIcon(DmgItem.EntInfo, LocalDB.Settings.SelectedGame);
                }
                else
                    EntIcon = UIUtils.GetClassIcon(DmgItem.EntInfo, LocalDB.Settings.SelectedGame);

                stDPSInfoEntity DpsInfo = new stDPSInfoEntity();
                try
                {
                    // If this lookup fails, the row still shows the default, empty rate values.
                    DpsInfo = MainWindow.gLogStorage.RealTimeInfo.RealTimeGetDPSInfo(DmgItem.EntInfo);
                }
                catch (Exception e1)
                {
                    UIUtils.SendErrorReport(e1, "RealTimeGetDPSInfo() - MainWindow.gLogStorage.Count: " + MainWindow.gLogStorage.Logs.Count);
                }
                // Any rate the lookup left unset shows as the type's default value in the row.
                object[] args = { EntIcon, DmgEntity, DpsInfo.DPS + " " + DpsInfo.HPS, DpsInfo.DPSTaken + " " + DpsInfo.HPSTaken };
                this.dgEntityLists.Rows.Add(args);
                Index++;
            }

            // The spotted list is replaced, not merged. A player who drops out and returns later
            // triggers the alert again.
            this.gLastSpottedPlayers.Clear();
            this.gLastSpottedPlayers = TmpSpottedPlayers;

            // Releases the lock on whichever generator is cached after the rebuild check above.
            Monitor.Exit(gStatsGenTopX);
        }

        /// <summary>
        /// Builds ranked totals from the given log items. It filters entity types and inactive
        /// players, tracks KoS sightings, then updates the grid rows in place or rebuilds the grid
        /// and resizes the form. It finishes by refreshing the overlay text.
        /// </summary>
        private void GenerateTopXStats(List<stLogItem> EventList)
        {
            if (gStatsGenTopX != null)
                Monitor.Enter(gStatsGenTopX);
            // The cached generator is reused only if it is not marked for clearing and its mode
            // and filter settings still match. Otherwise it is rebuilt below.
            if (gStatsGenTopX != null && !gStatsGenTopX.RequiresClearing && gStatsGenTopX.StatsType == gCurrentDmgMode &&
                gStatsGenTopX.GameStatsSettings.Equals(LocalDB.Settings.FilterSettings.GetStatsSettings()))
            {

            }
            else
            {
                // Rebuild path: a missing generator, a pending RequiresClearing, a different sort
                // mode or changed filter settings all lead here.
                if(gStatsGenTopX != null)
                    gStatsGenTopX.Dispose();

                gStatsGenTopX = new StatsGenTopX();
                Monitor.Enter(gStatsGenTopX);
                gStatsGenTopX.StatsType = gCurrentDmgMode;
                gStatsGenTopX.CurrentPlayer = MainWindow.gLogStorage.CurrentPlayer;
                gStatsGenTopX.GameStatsSettings = LocalDB.Settings.FilterSettings.GetStatsSettings();
                gStatsGenTopX.PartyList = GameLogParser.EntityLists.gRaidList.ToArray();
            }
            // The generator parses the list it is given, which is either the full log or one
            // encounter's slice.
            gStatsGenTopX.ParseLogs(EventList);

            List<stTopXStats> DmgList = new List<stTopXStats>();
            List<stEntityInfo> TmpSpottedPlayers = new List<stEntityInfo>();

            bool HasKoSPLayerInRaid = false;
            bool DoTimeCheck = false;

            // As in real-time mode, any KoS entry at all turns on the sighting checks.
            if(EntityLists.gKoSList.Count > 0)
                HasKoSPLayerInRaid = true;

            // This matches the exclusion the menus keep: the inactivity filter applies only while
            // the party filter is off.
            if(!this.miHideNonePartyraidMembers.Checked && this.miHideInactivePlayers.Checked)
                DoTimeCheck = true;

            for (int i = 0; i < gStatsGenTopX.List.Count; i++)
            {
                stTopXStats DmgItem = gStatsGenTopX.List[i];
                // Entries of type None or Unknown are never listed.
                if(DmgItem.EntInfo.EntType == eEntityType.None || DmgItem.EntInfo.EntType == eEntityType.Unkown)
                    continue;

                // Humans are judged strictly: a gap of exactly 2 minutes is not "under 2", so it
                // counts as stale and is hidden when DoTimeCheck is on. Other entities, in the
                // branch below, are hidden only when the gap is over 2, so exactly 2 minutes keeps
                // them.
                if(HasKoSPLayerInRaid && DmgItem.EntInfo.EntType == eEntityType.Human)
                {
                    TimeSpan Value = gStatsGenTopX.LastPlayerActivity - DmgItem.LastTimeInCombat;
                    if(Value.TotalMinutes < 2)
                    {
                        TmpSpottedPlayers.Add(DmgItem.EntInfo);
                        if(this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked && 
                            gLastSpottedPlayers.IndexOf(DmgItem.EntInfo) == -1 && 
                            EntityLists.gKoSList.IsKoSEntry(DmgItem.EntInfo.EntIndex))
                        {
                            gSoundPlayer.Play();
                        }
                    }
                    else if(DoTimeCheck)
                        continue;
                }
                else
                {
                    if(DoTimeCheck)
                    {
                        TimeSpan Value = gStatsGenTopX.LastPlayerActivity - DmgItem.LastTimeInCombat;
                        if(Value.TotalMinutes > 2)
                            continue;
                    }
                }

                // DmgList keeps the generator's order, which sets the ranks.
                DmgList.Add(DmgItem);
            }

            // The spotted list is replaced on every pass, as in GenerateRealTimeStats.
            this.gLastSpottedPlayers.Clear();
            this.gLastSpottedPlayers = TmpSpottedPlayers;

            // Layout is suspended so the many cell writes below cause a single layout pass at
            // ResumeLayout.
            this.dgEntityLists.SuspendLayout();

            bool IsTheSamePlayerList = false;
            // The rows are updated in place only when the row count, the KoS and human list
            // revisions, and the entity order all match the last pass. Anything else rebuilds the
            // grid and resizes the window.
            if (this.dgEntityLists.RowCount != 0 && gOldPlayerList.Count == DmgList.Count)
            {

                // A changed name or KoS list can alter names and icons even when the order is the
                // same, so either revision change forces a rebuild.
                if (gLastKoSListRevision != EntityLists.gKoSList.ListRevision ||
                    gLastHumanListRevision != EntityLists.gHumanList.ListRevision)
                {
                    IsTheSamePlayerList = false;
                }
                else
                {
                    IsTheSamePlayerList = true;
                    for (int i = 0; i < gOldPlayerList.Count; i++)
                    {
                        // Positions are compared pairwise. One swapped pair, for example after two
                        // players trade places in the ranking, forces a full rebuild.
                        if (gOldPlayerList[i].EntInfo != DmgList[i].EntInfo)
                        {
                            IsTheSamePlayerList = false;
                            break;
                        }
                    }
                }
            }

            if (IsTheSamePlayerList)
            {
                // The in-place path rewrites only the value, percent and rate cells. Icons and
                // ranked names stay as they are.
                for (int i = 0; i < DmgList.Count; i++)
                {
                    stTopXStats DmgItem = DmgList[i];
                    // This is each entity's share of the total, as a percentage. For example, a
                    // value of 250 out of a total of 1000 gives 25. A TotalValue of zero gives
                    // Infinity or NaN, because this is a double division and does not throw.
                    double DmgPros = ((double)DmgItem.Value / (double)gStatsGenTopX.TotalValue) * 100;

                    dgEntityLists.Rows[i].Cells[2].Value = UIUtils.GetDamageString(DmgItem.Value);
                    dgEntityLists.Rows[i].Cells[3].Value = UIUtils.GetDoubleString(DmgPros) + "%";

                    // Both branches set the grid cells by index: 2 is the total, 3 is the percent
                    // and 4 is the rate. This follows the column order EntIcon, EntName, EntDmg,
                    // EntDmgPros, xPS.
                    dgEntityLists.Rows[i].Cells[4].Value = GetxPSValueForPlayer(DmgItem.EntInfo, DmgItem.Value, ref EventList);
                }
            }
            else
            {
                // The rank starts again at 1 for the rebuilt rows.
                int Index = 1;
                this.dgEntityLists.Rows.Clear();

                for (int i = 0; i < DmgList.Count; i++)
                {
                    stTopXStats DmgItem = DmgList[i];
                    if (DmgItem.EntInfo.EntType == eEntityType.None || DmgItem.EntInfo.EntType == eEntityType.Unkown)
                        continue;

                    string DmgEntity = Index + ") " + EntityLists.GetEntityName(DmgItem.EntInfo); 
                    double DmgPros = ((double)DmgItem.Value / (double)gStatsGenTopX.TotalValue)*100;

                    Bitmap EntIcon;
                    if (DmgItem.EntInfo.EntType == eEntityType.Human)
                    {
                        if (EntityLists.gKoSList.IsKoSEntry(DmgItem.EntInfo.EntIndex))
                            EntIcon = (Bitmap)Properties.Resources.ResourceManager.GetObject("KoS");
                        else
                        {
                            EntIcon = UIUtils.GetClassIcon(DmgItem.EntInfo, LocalDB.Settings.SelectedGame);
                        }
                    }
                    else
                    {
                        EntIcon = UIUtils.GetClassIcon(DmgItem.EntInfo, LocalDB.Settings.SelectedGame);
                    }

                    // Looked up per row. It may scan the log for combat time when the live rates
                    // are empty.
                    string DPS = GetxPSValueForPlayer(DmgItem.EntInfo, DmgItem.Value, ref EventList);
                    object[] args = { EntIcon, DmgEntity, UIUtils.GetDamageString(DmgItem.Value), UIUtils.GetDoubleString(DmgPros) + "%", DPS };
                    this.dgEntityLists.Rows.Add(args);

                    Index++;
                }

                // Each row is given 16 pixels, and the height never drops below 300. For example,
                // 10 rows give 160, which is raised to 300, while 25 rows give 400.
                int NewHeight = DmgList.Count * 16;

                if (NewHeight < 300)
                    NewHeight = 300;

                // The extra 47 pixels match the splitter distance set next, which is the height of
                // the top summary panel.
                this.splitContainer1.Height = (NewHeight + 47);
                this.splitContainer1.SplitterDistance = 47;
                this.dgEntityLists.Height = NewHeight + 47;

                // The form height is the sum of the menu, the split container and the status
                // strip, plus 25 pixels. msTop is also MainMenuStrip, so the menu height is
                // counted twice.
                this.Height = MainMenuStrip.Height + splitContainer1.Height + lStatusStrip.Height + msTop.Height + 25;

                // The revisions are saved only after a full rebuild, so a changed KoS or name list
                // forces exactly one rebuild.
                gLastHumanListRevision = EntityLists.gHumanList.ListRevision;
                gLastKoSListRevision = EntityLists.gKoSList.ListRevision;
            }
            // Paired with the SuspendLayout above. Both the in-place path and the rebuild path
            // reach it.
            this.dgEntityLists.ResumeLayout();

            gOldPlayerList.Clear();
            // This list becomes the reference for the same-order check on the next pass.
            gOldPlayerList = DmgList;
            // Releases the lock on whichever generator is cached after the rebuild check at the
            // top of this method.
            Monitor.Exit(gStatsGenTopX);
            // Runs after the lock is released. It reads only gLastDPSInfo, not the generator.
            this.BuildOverlayText();
        }

        /// <summary>
        /// Returns the text for the rate column. It first tries the live per-entity rates and, when
        /// they are empty, derives one rate from the row's total. It then picks the rate that fits
        /// the sort mode, falling back to another rate when that one is zero.
        /// </summary>
        private string GetxPSValueForPlayer(stEntityInfo EntInfo, int Value, ref List<stLogItem> LogList)
        {
            // Live per-entity rates are preferred. When they are empty, the rate is derived from
            // the total value and the entity's time in combat in the last encounter.
            stDPSInfoEntity EntDpsInfo = MainWindow.gLogStorage.RealTimeInfo.RealTimeGetDPSInfo(EntInfo);

            if (EntDpsInfo.IsEmty())
            {
                // The fallback always measures time in the last encounter, whatever encounter is
                // currently selected.
                int Encounter = EntityLists.gEncounterList.GetLastEncounterIndex();
                TimeSpan TimeMatched = GameLogParser.Parser.ParserUtils.GetTimeInCombat(EntInfo, ref LogList, Encounter);
                
                // A fresh, empty info replaces the one from the lookup, so only the single derived
                // rate below is set.
                EntDpsInfo = new stDPSInfoEntity();
                // Less than one whole second of combat time gives an empty cell instead of a
                // division by zero.
                if ((int)TimeMatched.TotalSeconds == 0)
                    return "";

                // This is an integer division by whole seconds. For example, 1000 over 2.9 seconds
                // becomes 1000 / 2 = 500.
                Value = Value / (int)TimeMatched.TotalSeconds;

                // Deaths has no case here, so nothing is set and the final switch returns an empty
                // string.
                switch (gStatsGenTopX.StatsType)
                {
                    case eStatsSortMethod.DamageDone:
                        EntDpsInfo.DPS = Value;
                        break;
                    case eStatsSortMethod.DamageTaken:
                        EntDpsInfo.DPSTaken = Value;
                        break;
                    case eStatsSortMethod.HealingDone:
                        EntDpsInfo.HPS = Value;
                        break;
                    case eStatsSortMethod.HealingTaken:
                        EntDpsInfo.HPSTaken = Value;
                        break;
                }
            }

            // Each mode falls back to the other rate when its own rate is zero. For example, a
            // pure healer in damage-done mode shows HPS. Death mode always yields an empty string.
            switch (gStatsGenTopX.StatsType)
            {
                case eStatsSortMethod.DamageDone:
                    if (EntDpsInfo.DPS != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.DPS) + " DPS";
                    else if (EntDpsInfo.HPS != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.HPS) + " HPS";
                    else
                        return "";
                // For example, with DPSTaken 0 and HPS 120 this returns "120 HPS". The fallback is
                // healing done, not healing taken.
                case eStatsSortMethod.DamageTaken:
                    if (EntDpsInfo.DPSTaken != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.DPSTaken) + " DPS taken";
                    else if (EntDpsInfo.HPS != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.HPS) + " HPS";
                    else
                        return "";
                // Healing taken falls back to damage done, not to healing done.
                case eStatsSortMethod.HealingTaken:
                    if (EntDpsInfo.HPSTaken != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.HPSTaken) + " HPS Taken";
                    else if (EntDpsInfo.DPS != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.DPS) + " DPS";
                    else
                        return "";
                case eStatsSortMethod.HealingDone:
                    if (EntDpsInfo.HPS != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.HPS) + " HPS";
                    else if (EntDpsInfo.DPS != 0)
                        return UIUtils.GetDoubleString(EntDpsInfo.DPS) + " DPS";
                    else
                        return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Writes the length of encounter -2, the same index the menu uses for the current
        /// encounter, into the value label. Does nothing while the encounter list is empty.
        /// </summary>
        private void UpdateLastEncounterValue()
        {
            if (EntityLists.gEncounterList.Count > 0)
            {
                stEncounter Encounter = EntityLists.gEncounterList.GetItem(-2);
                // The length is EndTime minus StartTime. For example, a start at 20:00:00 and an
                // end at 20:03:30 give 3 minutes 30 seconds.
                TimeSpan EncounterTimeSpan = Encounter.EndTime - Encounter.StartTime;
                this.lTimeInCombatValue.Text = UIUtils.GetTimeSpanString(EncounterTimeSpan);
            }
        }

        /// <summary>
        /// Refreshes the "Your" and "Raid" rate labels from a raid snapshot. When the snapshot has
        /// not changed, it shows the last encounter's length instead. Called from the constructor
        /// and at the start of every FullReshowStats pass.
        /// </summary>
        private void UpdateRaidInfoBox()
        {
            // The previous snapshot is used as the fallback if the live query throws.
            stDPSInfoRaid DPSInfo = gLastDPSInfo;

            try
            {
                DPSInfo = MainWindow.gLogStorage.RealTimeInfo.RealTimeGetDPSInfoRaid();
            }
            catch (Exception e1)
            {
                UIUtils.SendErrorReport(e1, "RealTimeGetDPSInfoRaid() - MainWindow.gLogStorage.Count: " + MainWindow.gLogStorage.Logs.Count);
            }

            // An unchanged snapshot means nothing new was fought. The box then switches once to
            // the length of the last encounter, unless that encounter was forced.
            if (DPSInfo == gLastDPSInfo)
            {
                // A forced last encounter keeps the live display even though nothing changed.
                if (!gIsShowingLastEncounter && !MainWindow.gLogStorage.GenEncounterList.EncounterGenInfo.LastEncounterWasForced)
                {
                    this.lTimeInCombatValue.Location = new Point(this.lTimeInCombat.Location.X + this.lTimeInCombat.Width, this.lTimeInCombat.Location.Y);
                    this.gIsShowingLastEncounter = true;
                    this.UpdateLastEncounterValue();
                }
                return;
            }
            else if (this.gIsShowingLastEncounter)
            {
                // Leaving the last-encounter state resets the caption and moves the value label
                // after it.
                this.gIsShowingLastEncounter = false;
                this.lTimeInCombat.Text = "Time in combat: ";
                this.lTimeInCombatValue.Location = new Point(this.lTimeInCombat.Location.X + this.lTimeInCombat.Width, this.lTimeInCombat.Location.Y);
            }

            this.UpdateLastEncounterValue();

            // The new snapshot becomes the baseline for the next "unchanged" comparison and for
            // the overlay text.
            gLastDPSInfo = DPSInfo;
            lYourDPSDone.Text = UIUtils.GetDamageString(DPSInfo.SelfDPS);
            lYourDPSTaken.Text = UIUtils.GetDamageString(DPSInfo.SelfDPSTaken);

            lYourHPSDone.Text = UIUtils.GetDamageString(DPSInfo.SelfHPS);
            lYourHPSTaken.Text = UIUtils.GetDamageString(DPSInfo.SelfHPSTaken);

            lRaidDPSDone.Text = UIUtils.GetDamageString(DPSInfo.RaidDPS);
            lRaidDPSTaken.Text = UIUtils.GetDamageString(DPSInfo.RaidDPSTaken);

            // The raid HPS value goes into the label named lRaidHPSTaken, which sits beside the
            // raid "HPS:" caption.
            lRaidHPSTaken.Text = UIUtils.GetDamageString(DPSInfo.RaidHPS);

            // The "taken" labels are moved to just after their "done" labels, because auto-size
            // changes the widths with each new value.
            lYourDPSTaken.Location = new Point(lYourDPSDone.Location.X + lYourDPSDone.Width, lYourDPSTaken.Location.Y);
            lYourHPSTaken.Location = new Point(lYourHPSDone.Location.X + lYourHPSDone.Width, lYourHPSTaken.Location.Y);
            lRaidDPSTaken.Location = new Point(lRaidDPSDone.Location.X + lRaidDPSDone.Width, lRaidDPSTaken.Location.Y);
        }

        /// <summary>
        /// Replaces the shared LocalDB.OverlayText with two lines built from the last raid
        /// snapshot. Called after every GenerateTopXStats pass.
        /// </summary>
        private void BuildOverlayText()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("You done: DPS " + gLastDPSInfo.SelfDPS + " DPS taken " + gLastDPSInfo.SelfDPSTaken);
            // The first line's labels say "done" but also include DPS taken. The values come from
            // the last raid snapshot and not from the grid.
            sb.AppendLine("You taken: DPS " + gLastDPSInfo.SelfDPSTaken + " HPS " + gLastDPSInfo.SelfHPSTaken);

            LocalDB.OverlayText = sb.ToString();
        }

        #endregion

        #region UI related code
        /// <summary>
        /// Places the window flush with the right and bottom edges of the primary screen's working
        /// area, which excludes the taskbar. For example, a 1920 by 1040 working area and a 287 by
        /// 384 window give the position (1633, 656).
        /// </summary>
        private void SetWindowBottomRight()
        {
            Rectangle ScreenSize = Screen.PrimaryScreen.WorkingArea;
            int PosX = ScreenSize.Width - this.Width;
            // The working area is read a second time. It is the same value as above.
            ScreenSize = Screen.PrimaryScreen.WorkingArea;
            int PosY = ScreenSize.Height - this.Height;

            if (miStayOnTop.Checked)
            {
                // In user32, -1 is HWND_TOPMOST and -2 is HWND_NOTOPMOST. The branches pass the
                // opposite handle to the one they choose, and then TopMost sets the final state.
                SetWindowPos(this.Handle.ToInt32(), -2, PosX, PosY, this.Width, this.Height, 0);
                this.TopMost = true;
            }
            else
            {
                SetWindowPos(this.Handle.ToInt32(), -1, PosX, PosY, this.Width, this.Height, 0);
                this.TopMost = false;
            }
        }

        /// <summary>
        /// Moves the window to the position recorded by the last Move event, keeping its size, and
        /// reapplies the stay-on-top choice.
        /// </summary>
        private void SetWindowLastPos()
        {
            // The position comes from the last Move event. It is (0,0) if the window has never
            // moved.
            int PosY = gLastPositionY;
            int PosX = gLastPositionX;

            if (miStayOnTop.Checked)
            {
                // This uses the same inverted insert-after handles as SetWindowBottomRight. The
                // TopMost assignment decides the result.
                SetWindowPos(this.Handle.ToInt32(), -2, PosX, PosY, this.Width, this.Height, 0);
                this.TopMost = true;
            }
            else
            {
                SetWindowPos(this.Handle.ToInt32(), -1, PosX, PosY, this.Width, this.Height, 0);
                this.TopMost = false;
            }
        }

        /// <summary>
        /// RemoveOldSortMenuSelection clears gStatsRealTime, so it must run before the flag is set
        /// true. gCurrentDmgMode is left alone, so the real-time generator keeps the previous sort
        /// mode as its StatsType.
        /// </summary>
        private void miRealTime_Click(object sender, EventArgs e)
        {
            RemoveOldSortMenuSelection();
            this.miRealTime.Checked = true;
            this.Text = "GuildStats.NET - Real time";
            this.gStatsRealTime = true;
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            FullReshowStats();
        }

        /// <summary>
        /// The mode is set before the refresh so the generator is built with it. The check mark and
        /// title follow once the refresh has finished.
        /// </summary>
        private void miDamageDone_Click(object sender, EventArgs e)
        {
            gCurrentDmgMode = eStatsSortMethod.DamageDone;
            RemoveOldSortMenuSelection();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            FullReshowStats();
            this.miDamageDone.Checked = true;

            this.Text = "GuildStats.NET - Damage done";
        }

        /// <summary>
        /// Same sequence as damage done: set the mode, clear the sort checks and real-time mode,
        /// mark the generator, refresh, then check the item.
        /// </summary>
        private void miDamageTaken_Click(object sender, EventArgs e)
        {
            gCurrentDmgMode = eStatsSortMethod.DamageTaken;
            RemoveOldSortMenuSelection();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            FullReshowStats();
            this.miDamageTaken.Checked = true;
            this.Text = "GuildStats.NET - Damage taken";
        }

        /// <summary>
        /// Same sequence as the other sort handlers, with the healing-done mode.
        /// </summary>
        private void miHealingDone_Click(object sender, EventArgs e)
        {
            gCurrentDmgMode = eStatsSortMethod.HealingDone;
            RemoveOldSortMenuSelection();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            FullReshowStats();
            this.miHealingDone.Checked = true;
            this.Text = "GuildStats.NET - Healing done";
        }

        /// <summary>
        /// Same sequence as the other sort handlers, with the healing-taken mode.
        /// </summary>
        private void miHealingTaken_Click(object sender, EventArgs e)
        {
            gCurrentDmgMode = eStatsSortMethod.HealingTaken;
            RemoveOldSortMenuSelection();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            FullReshowStats();
            this.miHealingTaken.Checked = true;
            this.Text = "GuildStats.NET - Healing taken";
        }

        /// <summary>
        /// In Deaths mode the rate column is always empty, because GetxPSValueForPlayer has no case
        /// for it.
        /// </summary>
        private void miDeath_Click(object sender, EventArgs e)
        {
            gCurrentDmgMode = eStatsSortMethod.Deaths;
            RemoveOldSortMenuSelection();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            FullReshowStats();
            this.miDeath.Checked = true;
            this.Text = "GuildStats.NET - Death";
        }

        /// <summary>
        /// Any sort choice leaves real-time mode. miRealTime_Click calls this first and then turns
        /// real-time mode back on.
        /// </summary>
        private void RemoveOldSortMenuSelection()
        {
            // Clearing this is how every sort choice except "Real time" leaves real-time mode.
            this.gStatsRealTime = false;
            // Every drop-down item is cast to ToolStripMenuItem, so adding a separator here would
            // throw.
            foreach (ToolStripMenuItem tmp in this.miSortMethod.DropDownItems)
            {
                tmp.Checked = false;
            }
        }

        /// <summary>
        /// Closing this way leaves ShowPlayerStats false.
        /// </summary>
        private void miClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The item does not toggle itself, so its check is flipped by hand.
        /// </summary>
        private void miHidePets_Click(object sender, EventArgs e)
        {
            if (this.miMergePets.Checked)
                this.miMergePets.Checked = false;
            else
                this.miMergePets.Checked = true;

            // The setting is saved before the refresh, so the new value is part of
            // GetStatsSettings and the settings comparison in the generator methods triggers a
            // rebuild.
            LocalDB.Settings.FilterSettings.MergePetsWithOwners = this.miMergePets.Checked;
            FullReshowStats();
        }

        /// <summary>
        /// Turning the party filter on disables the inactivity option and, for eGame.AoC, refreshes
        /// party membership first. Turning it off enables the option again. The result is saved and
        /// the view refreshed.
        /// </summary>
        private void miHideNonePartyraidMembers_Click(object sender, EventArgs e)
        {
            if (this.miHideNonePartyraidMembers.Checked)
            {
                this.miHideNonePartyraidMembers.Checked = false;
                this.miHideInactivePlayers.Enabled = true;
            }
            else
            {
                this.miHideInactivePlayers.Enabled = false;
                this.miHideNonePartyraidMembers.Checked = true;
                // For AoC only, turning on the party filter first refreshes party membership.
                if (LocalDB.Settings.SelectedGame == eGame.AoC)
                    MainWindow.gLogStorage.PartyListGenerator.DoPartyMemberChecks();
            }

            // Written before the refresh so the new filter reaches the generator's settings.
            LocalDB.Settings.FilterSettings.PartyFilter = this.miHideNonePartyraidMembers.Checked;
            FullReshowStats();
        }

        /// <summary>
        /// Flips the check, saves it, and refreshes. Its effect applies only while the party filter
        /// is off.
        /// </summary>
        private void miHideInactivePlayers_Click(object sender, EventArgs e)
        {
            if (this.miHideInactivePlayers.Checked)
            {
                this.miHideInactivePlayers.Checked = false;
            }
            else
            {
                this.miHideInactivePlayers.Checked = true;
            }

            LocalDB.Settings.FilterSettings.HideInactivePlayers = this.miHideInactivePlayers.Checked;
            FullReshowStats();
        }

        /// <summary>
        /// Saves the new choice without refreshing. The next generation pass reads the menu check
        /// directly.
        /// </summary>
        private void miPlayWarningWhenFirstSpottingKoSPlayers_Click(object sender, EventArgs e)
        {
            if (this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked)
                this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked = false;
            else
                this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked = true;

            LocalDB.Settings.PlayKoSSound = this.miPlayWarningWhenFirstSpottingKoSPlayers.Checked;
        }

        /// <summary>
        /// Opens the player entity list as a modal dialog. Refreshes are paused and the topmost
        /// state is lifted around it.
        /// </summary>
        private void miEntityListToolStrip_Click(object sender, EventArgs e)
        {
            // The menu-open flag pauses the timer refreshes while the modal list is shown.
            // Always-on-top is dropped so the dialog is not hidden behind this window.
            gEntMenu.MenuIsOpen = true;
            bool GuildStatsAlwaysOnTop = this.TopMost;

            this.TopMost = false;

            EntityList form = new EntityList(EntityList.eEntityList.Players);
            // ShowDialog blocks until the dialog closes. Timer ticks can still run meanwhile, and
            // MenuIsOpen makes them return at once.
            form.ShowDialog();
            form.Dispose();

            // The previous topmost state is restored, and the generator is marked for rebuild in
            // case entity data was edited.
            this.TopMost = GuildStatsAlwaysOnTop;
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            gEntMenu.MenuIsOpen = false;
        }

        /// <summary>
        /// Saves the choice. SetWindowLastPos then reapplies the z-order at the window's last
        /// position.
        /// </summary>
        private void miStayOnTop_Click(object sender, EventArgs e)
        {
            if(miStayOnTop.Checked)
                miStayOnTop.Checked = false;
            else
                miStayOnTop.Checked = true;

            LocalDB.Settings.StayOnTop = this.miStayOnTop.Checked;

            this.SetWindowLastPos();
        }

        /// <summary>
        /// Acts only while the status text is a link. An outdated sync client opens one web page,
        /// and any other link state opens the other.
        /// </summary>
        private void lStatusStrip_Click(object sender, EventArgs e)
        {
            if (!this.lStatusStrip.IsLink)
                return;

            if (MainWindow.gRealTimeParser.LogSyncStatus != null && MainWindow.gRealTimeParser.LogSyncStatus.ClientOutDated)
                SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.statsapp.example/");
            else
                SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.statsapp.example/getting-started.aspx");
        }

        /// <summary>
        /// Guild reports for eGame.AoC and eGame.SecretWorld use the AoC report generator. For
        /// eGame.Rift and eGame.AnyGame they use the Rift generator with the current sort mode.
        /// Both carry the selected encounter index.
        /// </summary>
        private void miReportToGuild_Click(object sender, EventArgs e)
        {
            // Guild reports are written only for the listed games. Any other game does nothing,
            // unlike the raid and channel reports, which fall back to the generic report.
            switch (LocalDB.Settings.SelectedGame)
            {
                case eGame.AoC:
                case eGame.SecretWorld:
                    AoCGenerateIngameReport AoCInfo = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                    AoCInfo.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
                    // These reports always cover all statistics and ignore the current sort mode.
                    AoCInfo.GenerateReport(eStatsSortMethod.All, eReportChannel.Guild);
                    break;
                case eGame.Rift:
                case eGame.AnyGame:
                    RiftGenerateIngameReport RiftInfo = new RiftGenerateIngameReport();
                    RiftInfo.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
                    RiftInfo.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), eReportChannel.Guild, gCurrentDmgMode);
                    break;
            }
        }

        /// <summary>
        /// Unlike the guild report, any game without an AoC-style report uses the Rift generator
        /// through the default case.
        /// </summary>
        private void miReportToRaid_Click(object sender, EventArgs e)
        {
            switch (LocalDB.Settings.SelectedGame)
            {
                case eGame.AoC:
                case eGame.SecretWorld:
                    AoCGenerateIngameReport AoCInfo = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                    AoCInfo.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
                    AoCInfo.GenerateReport(eStatsSortMethod.All, eReportChannel.GroupOrRaid);
                    break;
                default:
                    RiftGenerateIngameReport RiftInfo = new RiftGenerateIngameReport();
                    RiftInfo.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
                    RiftInfo.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), eReportChannel.GroupOrRaid, gCurrentDmgMode);
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as the raid report, sent to the current channel instead.
        /// </summary>
        private void miReportToCurrentChannel_Click(object sender, EventArgs e)
        {
            switch (LocalDB.Settings.SelectedGame)
            {
                case eGame.AoC:
                case eGame.SecretWorld:
                    AoCGenerateIngameReport AoCInfo = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                    AoCInfo.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
                    AoCInfo.GenerateReport(eStatsSortMethod.All, eReportChannel.CurrentChannel);
                    break;
                default:
                    RiftGenerateIngameReport RiftInfo = new RiftGenerateIngameReport();
                    RiftInfo.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
                    RiftInfo.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), eReportChannel.CurrentChannel, gCurrentDmgMode);
                    break;
            }
        }

        /// <summary>
        /// Asks before clearing. The log count is reset whether or not the user agrees, so the next
        /// tick treats all stored logs as new.
        /// </summary>
        private void miClearLogsFromMemory_Click(object sender, EventArgs e)
        {
            this.gLastLogCount = 0;
            string caption = "Do you want to remove old log items from memory?";
            string text = "This will in effect clear all Damage/healing done and taken, but it will not delete these log items from the log file";

            if (MessageBox.Show(text, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The log lines are cleared here. ClearLogsFromMemory clears them again and also
                // clears the encounters, but only once a generator exists.
                MainWindow.gLogStorage.ClearLogLines();
                if (gStatsGenTopX != null)
                    ClearLogsFromMemory();
            }
        }

        /// <summary>
        /// Clears the stored log lines and the encounter list. When a generator exists, it also
        /// marks that generator, empties the grid and resets the log count. It is also used by the
        /// inconsistent-logs prompt in DoRealTimeUpdate.
        /// </summary>
        private void ClearLogsFromMemory()
        {
            // The group stays: the parsers and log sync name its members only once.
            MainWindow.gLogStorage.ClearLogLines();
            EntityLists.gEncounterList.Clear();
            if (gStatsGenTopX != null)
            {
                this.gLastLogCount = 0;
                gStatsGenTopX.RequiresClearing = true;
                this.dgEntityLists.Rows.Clear();
            }
        }

        /// <summary>
        /// Refreshes the four encounter item captions each time the menu opens, so they always
        /// reflect the current encounter list.
        /// </summary>
        private void miEncounters_DropDownOpening(object sender, EventArgs e)
        {
            int EncounterCount = EntityLists.gEncounterList.Count;
            miEncounter1.Visible = true;
            miEncounter2.Visible = true;
            miEncounter3.Visible = true;
            miEncounter4.Visible = true;

            // With more than 4 encounters, the four newest are shown, newest first. Items hidden
            // on an earlier opening are made visible again above.
            if (EncounterCount > 4)
            {
                // The item captions are encounter names. The click handlers find the encounter
                // again from these captions.
                miEncounter1.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 1).Name;
                miEncounter2.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 2).Name;
                miEncounter3.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 3).Name;
                miEncounter4.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 4).Name;
                return;
            }

            // With N encounters, item k shows encounter N-k only when N >= k, so the oldest
            // encounter (index 0) is listed too. For N = 3, items 1 to 3 are shown.
            if (EncounterCount > 0)
                miEncounter1.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 1).Name;
            else
                miEncounter1.Visible = false;

            if (EncounterCount > 1)
                miEncounter2.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 2).Name;
            else
                miEncounter2.Visible = false;

            if (EncounterCount > 2)
                miEncounter3.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 3).Name;
            else
                miEncounter3.Visible = false;

            if (EncounterCount > 3)
                miEncounter4.Text = EntityLists.gEncounterList.GetItem(EncounterCount - 4).Name;
            else
                miEncounter4.Visible = false;
        }

        /// <summary>
        /// Switches the view to the current encounter and refreshes.
        /// </summary>
        private void miCurrentEncounter_Click(object sender, EventArgs e)
        {
            ResetEncounterSelectionMenu();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            this.miCurrentEncounter.Checked = true;
            // -2 means the current encounter. The count is saved so that FullReshowStats can
            // discard the generator when a new encounter starts.
            EntityLists.gEncounterList.SelectedEncounter = -2;
            this.gLastEncounterCount = EntityLists.gEncounterList.Count;

            FullReshowStats();
        }

        /// <summary>
        /// -1 makes FullReshowStats parse the whole log instead of one encounter's slice.
        /// </summary>
        private void miAllEncounters_Click(object sender, EventArgs e)
        {
            ResetEncounterSelectionMenu();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            this.miAllEncounters.Checked = true;
            EntityLists.gEncounterList.SelectedEncounter = -1;

            FullReshowStats();
        }

        /// <summary>
        /// The caption of the clicked item decides the encounter, so the item must have been filled
        /// by the drop-down handler first.
        /// </summary>
        private void miEncounter1_Click(object sender, EventArgs e)
        {
            ResetEncounterSelectionMenu();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            // The encounter is found again by its display name, so duplicate names resolve to
            // whichever one GetItemIndex matches.
            EntityLists.gEncounterList.SelectedEncounter = EntityLists.gEncounterList.GetItemIndex(((ToolStripMenuItem)sender).Text);
            this.miEncounter1.Checked = true;

            FullReshowStats();
        }

        /// <summary>
        /// Same as the first encounter item, for the second caption.
        /// </summary>
        private void miEncounter2_Click(object sender, EventArgs e)
        {
            ResetEncounterSelectionMenu();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            EntityLists.gEncounterList.SelectedEncounter = EntityLists.gEncounterList.GetItemIndex(((ToolStripMenuItem)sender).Text);
            this.miEncounter2.Checked = true;

            FullReshowStats();
        }

        /// <summary>
        /// Same as the first encounter item, for the third caption.
        /// </summary>
        private void miEncounter3_Click(object sender, EventArgs e)
        {
            ResetEncounterSelectionMenu();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            EntityLists.gEncounterList.SelectedEncounter = EntityLists.gEncounterList.GetItemIndex(((ToolStripMenuItem)sender).Text);
            this.miEncounter3.Checked = true;

            FullReshowStats();
        }

        /// <summary>
        /// Same as the first encounter item, for the fourth caption.
        /// </summary>
        private void miEncounter4_Click(object sender, EventArgs e)
        {
            ResetEncounterSelectionMenu();
            if (gStatsGenTopX != null)
                gStatsGenTopX.RequiresClearing = true;
            EntityLists.gEncounterList.SelectedEncounter = EntityLists.gEncounterList.GetItemIndex(((ToolStripMenuItem)sender).Text);
            this.miEncounter4.Checked = true;

            FullReshowStats();
        }

        /// <summary>
        /// Clears every check under the Encounters menu before a handler checks its own item.
        /// </summary>
        private void ResetEncounterSelectionMenu()
        {
            // This cast requires every item under Encounters to be a ToolStripMenuItem.
            foreach (ToolStripMenuItem tmp in this.miEncounters.DropDownItems)
            {
                tmp.Checked = false;
            }
        }

        /// <summary>
        /// Always uses the AoC report generator and sends the death report for the selected
        /// encounter to the group or raid channel.
        /// </summary>
        private void miEncounterDeathReportsToolStrip_Click(object sender, EventArgs e)
        {
            AoCGenerateIngameReport AoCInfo = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
            AoCInfo.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
            AoCInfo.GenerateEncounterDeathsReport(eReportChannel.GroupOrRaid);
        }

        /// <summary>
        /// Negates the check, saves it to the filter settings, and refreshes. The changed settings
        /// then force a rebuild of the generator.
        /// </summary>
        private void hideOverhealAndOverdamageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            hideOverhealAndOverdamageToolStripMenuItem.Checked = !hideOverhealAndOverdamageToolStripMenuItem.Checked;

            LocalDB.Settings.FilterSettings.HideOverhealAndDamage = hideOverhealAndOverdamageToolStripMenuItem.Checked;

            FullReshowStats();
        }

        /// <summary>
        /// Opens a new, modeless chart window on every click.
        /// </summary>
        private void llRealTimeChart_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ChartRealTime form = new ChartRealTime();
            form.Show();
        }

        /// <summary>
        /// A tick can arrive during a modal message box inside DoRealTimeUpdate, and the
        /// gDoingUIUpdate guard makes such ticks return early.
        /// </summary>
        private void gTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires every second, and DoRealTimeUpdate applies its own one-second
            // throttle as well.
            DoRealTimeUpdate();
        }

        /// <summary>
        /// The dialog opens at the selected game's current logs folder. Cancelling leaves the
        /// parser's folder unchanged.
        /// </summary>
        private void menuChangeLogsFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog Folder = new FolderBrowserDialog();
            Folder.SelectedPath = LocalDB.GetLogsFolder(LocalDB.Settings.SelectedGame);
            if (Folder.ShowDialog() == DialogResult.OK)
            {
                string NewFolderPath = Folder.SelectedPath;
                // The parser picks up the new folder. Nothing is stored in the settings here.
                MainWindow.gRealTimeParser.LogFolderPath = NewFolderPath;
            }
        }

        /// <summary>
        /// Opens a new, modeless sync info window for the current parser on each click.
        /// </summary>
        private void llLogSyncingInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LogSyncInfo LogSyncingInfo = new LogSyncInfo(MainWindow.gRealTimeParser);
            LogSyncingInfo.Show();
        }
        #endregion
    }
}
