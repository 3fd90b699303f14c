namespace VeldeDor
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.StatusStrip = new System.Windows.Forms.StatusStrip();
            this.lStatusBarText = new System.Windows.Forms.ToolStripStatusLabel();
            this.llAppUpdate = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabAbout = new System.Windows.Forms.TabPage();
            this.tbStats = new System.Windows.Forms.TabPage();
            this.pStatsLeftSide = new System.Windows.Forms.SplitContainer();
            this.rbDamageDone = new System.Windows.Forms.RadioButton();
            this.rbHealingDone = new System.Windows.Forms.RadioButton();
            this.rbDeaths = new System.Windows.Forms.RadioButton();
            this.rbHealingTaken = new System.Windows.Forms.RadioButton();
            this.rbDamageTaken = new System.Windows.Forms.RadioButton();
            this.dgEntityLists = new System.Windows.Forms.DataGridView();
            this.EntIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.EntName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EntDmg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EntDmgPros = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pStatsRightSide = new System.Windows.Forms.Panel();
            this.llRaidCharts = new System.Windows.Forms.LinkLabel();
            this.llEntityCharts = new System.Windows.Forms.LinkLabel();
            this.tbStatsOverview = new System.Windows.Forms.TextBox();
            this.gbStatsReports = new System.Windows.Forms.GroupBox();
            this.llMoreReportOptions = new System.Windows.Forms.LinkLabel();
            this.bStatsReportAllIngame = new System.Windows.Forms.Button();
            this.rbReportToGuild = new System.Windows.Forms.RadioButton();
            this.rbReportToRaidorGroup = new System.Windows.Forms.RadioButton();
            this.llStatsReadMoreReports = new System.Windows.Forms.LinkLabel();
            this.llPublishLog = new System.Windows.Forms.LinkLabel();
            this.pAbilityRadioButtons = new System.Windows.Forms.Panel();
            this.rbHealingAbility = new System.Windows.Forms.RadioButton();
            this.rbDamageAbilities = new System.Windows.Forms.RadioButton();
            this.lStatsEntityName = new System.Windows.Forms.Label();
            this.lbAbilities = new System.Windows.Forms.ListBox();
            this.lStatsClass = new System.Windows.Forms.Label();
            this.lStatsEncounter = new System.Windows.Forms.Label();
            this.tcDamgeInfo = new System.Windows.Forms.TabControl();
            this.tbSettings = new System.Windows.Forms.TabPage();
            this.llViewFailedLogLines = new System.Windows.Forms.LinkLabel();
            this.bRenameOldLogFiles = new System.Windows.Forms.Button();
            this.gbCharacterName = new System.Windows.Forms.GroupBox();
            this.lCharName = new System.Windows.Forms.Label();
            this.bCharRemove = new System.Windows.Forms.Button();
            this.cbCharName = new System.Windows.Forms.ComboBox();
            this.bCharAdd = new System.Windows.Forms.Button();
            this.gbLogSync = new System.Windows.Forms.GroupBox();
            this.tbLogSyncName = new System.Windows.Forms.TextBox();
            this.llLogSyncDocs = new System.Windows.Forms.LinkLabel();
            this.cbLogSyncing = new System.Windows.Forms.CheckBox();
            this.cbLogSyncListenOnly = new System.Windows.Forms.CheckBox();
            this.llMultipleInstanceDetected = new System.Windows.Forms.LinkLabel();
            this.tcSettings = new System.Windows.Forms.TabControl();
            this.tabStatsSettings = new System.Windows.Forms.TabPage();
            this.cbUseAbiliyFilter = new System.Windows.Forms.CheckBox();
            this.cbHideOverHealAndOverDamage = new System.Windows.Forms.CheckBox();
            this.cbHideSelfInflicted = new System.Windows.Forms.CheckBox();
            this.cbMergePetsWithOwners = new System.Windows.Forms.CheckBox();
            this.cbPartyMembersOnly = new System.Windows.Forms.CheckBox();
            this.lHowManyPlayersToDisplayInTopX = new System.Windows.Forms.Label();
            this.cbPlayKoSSound = new System.Windows.Forms.CheckBox();
            this.cbHideInactivePlayers = new System.Windows.Forms.CheckBox();
            this.nsTopXDisplayNum = new System.Windows.Forms.NumericUpDown();
            this.cbRemoveNonePartyPlayers = new System.Windows.Forms.CheckBox();
            this.tabGlobalHotkeys = new System.Windows.Forms.TabPage();
            this.tabDebug = new System.Windows.Forms.TabPage();
            this.cbDebugPlugins = new System.Windows.Forms.CheckBox();
            this.bDebugSyncLogsWithPlugins = new System.Windows.Forms.Button();
            this.bDebugCreateFiledLines = new System.Windows.Forms.Button();
            this.bDebugShowFailed = new System.Windows.Forms.Button();
            this.bDebugCrash = new System.Windows.Forms.Button();
            this.bDebugSyncLogs = new System.Windows.Forms.Button();
            this.bDebugSyncLogsListenOnly = new System.Windows.Forms.Button();
            this.tabPlugins = new System.Windows.Forms.TabPage();
            this.llPluginHomePage = new System.Windows.Forms.LinkLabel();
            this.tbPluginInfo = new System.Windows.Forms.TextBox();
            this.llPlugins = new System.Windows.Forms.LinkLabel();
            this.lbPlugins = new System.Windows.Forms.ListBox();
            this.tabSettingsOverlay = new System.Windows.Forms.TabPage();
            this.lDateFilter = new System.Windows.Forms.Label();
            this.tbLogFileStats = new System.Windows.Forms.TextBox();
            this.bRealTimeStartAndRealTime = new System.Windows.Forms.Button();
            this.lbLogFiles = new System.Windows.Forms.ListBox();
            this.bPublishLogs = new System.Windows.Forms.Button();
            this.dtStartTime = new System.Windows.Forms.DateTimePicker();
            this.lFilterCombatLogs = new System.Windows.Forms.Label();
            this.lStartTime = new System.Windows.Forms.Label();
            this.bRemoveLogFile = new System.Windows.Forms.Button();
            this.dtEndTime = new System.Windows.Forms.DateTimePicker();
            this.bAddLogFile = new System.Windows.Forms.Button();
            this.lEndTime = new System.Windows.Forms.Label();
            this.bParseLogs = new System.Windows.Forms.Button();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tbEvents = new System.Windows.Forms.TabPage();
            this.llSubmitBossNames = new System.Windows.Forms.LinkLabel();
            this.tbMissingBosses = new System.Windows.Forms.TextBox();
            this.tbEncounterLogSync = new System.Windows.Forms.TextBox();
            this.llLogSyncing = new System.Windows.Forms.LinkLabel();
            this.tbEncounterEventInfo = new System.Windows.Forms.TextBox();
            this.lbEventDeath = new System.Windows.Forms.ListBox();
            this.lbEventsHumans = new System.Windows.Forms.ListBox();
            this.lbEventNPC = new System.Windows.Forms.ListBox();
            this.lbEncounters = new System.Windows.Forms.ListBox();
            this.lEventNames = new System.Windows.Forms.Label();
            this.llHowToPage = new System.Windows.Forms.LinkLabel();
            this.lEventVictimNames = new System.Windows.Forms.Label();
            this.lEventDeathIn = new System.Windows.Forms.Label();
            this.msMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miParseLogs = new System.Windows.Forms.ToolStripMenuItem();
            this.miRealTime = new System.Windows.Forms.ToolStripMenuItem();
            this.miPublish = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miAddLogFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miRemoveLogFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miSaveULFLog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miSetGameFolders = new System.Windows.Forms.ToolStripMenuItem();
            this.localDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miViewEntityList = new System.Windows.Forms.ToolStripMenuItem();
            this.miDeleteLocalDB = new System.Windows.Forms.ToolStripMenuItem();
            this.viewLogsInMemoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miParserLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.miGame = new System.Windows.Forms.ToolStripMenuItem();
            this.feedbackWeLoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tbReports = new System.Windows.Forms.TabPage();
            this.gBackgroundWorkerErrorReports = new System.ComponentModel.BackgroundWorker();
            this.StatusStrip.SuspendLayout();
            this.tbStats.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pStatsLeftSide)).BeginInit();
            this.pStatsLeftSide.Panel1.SuspendLayout();
            this.pStatsLeftSide.Panel2.SuspendLayout();
            this.pStatsLeftSide.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgEntityLists)).BeginInit();
            this.pStatsRightSide.SuspendLayout();
            this.gbStatsReports.SuspendLayout();
            this.pAbilityRadioButtons.SuspendLayout();
            this.tbSettings.SuspendLayout();
            this.gbCharacterName.SuspendLayout();
            this.gbLogSync.SuspendLayout();
            this.tcSettings.SuspendLayout();
            this.tabStatsSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nsTopXDisplayNum)).BeginInit();
            this.tabDebug.SuspendLayout();
            this.tabPlugins.SuspendLayout();
            this.tcMain.SuspendLayout();
            this.tbEvents.SuspendLayout();
            this.msMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusStrip
            // 
            this.StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lStatusBarText,
            this.llAppUpdate});
            this.StatusStrip.Location = new System.Drawing.Point(0, 565);
            this.StatusStrip.Name = "StatusStrip";
            this.StatusStrip.Size = new System.Drawing.Size(659, 22);
            this.StatusStrip.TabIndex = 9;
            this.StatusStrip.Text = "StatusStrip";
            // 
            // lStatusBarText
            // 
            this.lStatusBarText.Name = "lStatusBarText";
            this.lStatusBarText.Size = new System.Drawing.Size(118, 17);
            this.lStatusBarText.Text = "Parsing: FileName.txt";
            // 
            // llAppUpdate
            // 
            this.llAppUpdate.IsLink = true;
            this.llAppUpdate.LinkColor = System.Drawing.Color.Red;
            this.llAppUpdate.Name = "llAppUpdate";
            this.llAppUpdate.Size = new System.Drawing.Size(113, 17);
            this.llAppUpdate.Text = "Client update ready:";
            this.llAppUpdate.Visible = false;
            this.llAppUpdate.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llAppUpdate.Click += new System.EventHandler(this.llAppUpdate_Click);
            // 
            // tabAbout
            // 
            this.tabAbout.Location = new System.Drawing.Point(4, 22);
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Padding = new System.Windows.Forms.Padding(3);
            this.tabAbout.Size = new System.Drawing.Size(651, 515);
            this.tabAbout.TabIndex = 4;
            this.tabAbout.Text = "About";
            this.tabAbout.UseVisualStyleBackColor = true;
            // 
            // tbStats
            // 
            this.tbStats.Controls.Add(this.pStatsLeftSide);
            this.tbStats.Controls.Add(this.pStatsRightSide);
            this.tbStats.Controls.Add(this.tcDamgeInfo);
            this.tbStats.Location = new System.Drawing.Point(4, 22);
            this.tbStats.Name = "tbStats";
            this.tbStats.Padding = new System.Windows.Forms.Padding(3);
            this.tbStats.Size = new System.Drawing.Size(651, 515);
            this.tbStats.TabIndex = 1;
            this.tbStats.Text = "Stats";
            this.tbStats.UseVisualStyleBackColor = true;
            // 
            // pStatsLeftSide
            // 
            this.pStatsLeftSide.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.pStatsLeftSide.BackColor = System.Drawing.Color.Transparent;
            this.pStatsLeftSide.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.pStatsLeftSide.IsSplitterFixed = true;
            this.pStatsLeftSide.Location = new System.Drawing.Point(3, 3);
            this.pStatsLeftSide.Name = "pStatsLeftSide";
            this.pStatsLeftSide.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // pStatsLeftSide.Panel1
            // 
            this.pStatsLeftSide.Panel1.Controls.Add(this.rbDamageDone);
            this.pStatsLeftSide.Panel1.Controls.Add(this.rbHealingDone);
            this.pStatsLeftSide.Panel1.Controls.Add(this.rbDeaths);
            this.pStatsLeftSide.Panel1.Controls.Add(this.rbHealingTaken);
            this.pStatsLeftSide.Panel1.Controls.Add(this.rbDamageTaken);
            // 
            // pStatsLeftSide.Panel2
            // 
            this.pStatsLeftSide.Panel2.Controls.Add(this.dgEntityLists);
            this.pStatsLeftSide.Size = new System.Drawing.Size(296, 369);
            this.pStatsLeftSide.SplitterWidth = 1;
            this.pStatsLeftSide.TabIndex = 37;
            // 
            // rbDamageDone
            // 
            this.rbDamageDone.AutoSize = true;
            this.rbDamageDone.Checked = true;
            this.rbDamageDone.Location = new System.Drawing.Point(5, 9);
            this.rbDamageDone.Name = "rbDamageDone";
            this.rbDamageDone.Size = new System.Drawing.Size(92, 17);
            this.rbDamageDone.TabIndex = 11;
            this.rbDamageDone.TabStop = true;
            this.rbDamageDone.Text = "Damage done";
            this.rbDamageDone.UseVisualStyleBackColor = true;
            this.rbDamageDone.CheckedChanged += new System.EventHandler(this.TopXCheckBox_CheckedChanged);
            // 
            // rbHealingDone
            // 
            this.rbHealingDone.AutoSize = true;
            this.rbHealingDone.Location = new System.Drawing.Point(103, 9);
            this.rbHealingDone.Name = "rbHealingDone";
            this.rbHealingDone.Size = new System.Drawing.Size(88, 17);
            this.rbHealingDone.TabIndex = 12;
            this.rbHealingDone.Text = "Healing done";
            this.rbHealingDone.UseVisualStyleBackColor = true;
            this.rbHealingDone.CheckedChanged += new System.EventHandler(this.TopXCheckBox_CheckedChanged);
            // 
            // rbDeaths
            // 
            this.rbDeaths.AutoSize = true;
            this.rbDeaths.Location = new System.Drawing.Point(197, 9);
            this.rbDeaths.Name = "rbDeaths";
            this.rbDeaths.Size = new System.Drawing.Size(59, 17);
            this.rbDeaths.TabIndex = 18;
            this.rbDeaths.Text = "Deaths";
            this.rbDeaths.UseVisualStyleBackColor = true;
            this.rbDeaths.CheckedChanged += new System.EventHandler(this.TopXCheckBox_CheckedChanged);
            // 
            // rbHealingTaken
            // 
            this.rbHealingTaken.AutoSize = true;
            this.rbHealingTaken.Location = new System.Drawing.Point(103, 32);
            this.rbHealingTaken.Name = "rbHealingTaken";
            this.rbHealingTaken.Size = new System.Drawing.Size(91, 17);
            this.rbHealingTaken.TabIndex = 15;
            this.rbHealingTaken.Text = "Healing taken";
            this.rbHealingTaken.UseVisualStyleBackColor = true;
            this.rbHealingTaken.CheckedChanged += new System.EventHandler(this.TopXCheckBox_CheckedChanged);
            // 
            // rbDamageTaken
            // 
            this.rbDamageTaken.AutoSize = true;
            this.rbDamageTaken.Location = new System.Drawing.Point(5, 32);
            this.rbDamageTaken.Name = "rbDamageTaken";
            this.rbDamageTaken.Size = new System.Drawing.Size(95, 17);
            this.rbDamageTaken.TabIndex = 17;
            this.rbDamageTaken.Text = "Damage taken";
            this.rbDamageTaken.UseVisualStyleBackColor = true;
            this.rbDamageTaken.CheckedChanged += new System.EventHandler(this.TopXCheckBox_CheckedChanged);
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
            this.EntDmgPros});
            this.dgEntityLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgEntityLists.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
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
            this.dgEntityLists.Size = new System.Drawing.Size(296, 318);
            this.dgEntityLists.TabIndex = 2;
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
            // pStatsRightSide
            // 
            this.pStatsRightSide.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.pStatsRightSide.Controls.Add(this.llRaidCharts);
            this.pStatsRightSide.Controls.Add(this.llEntityCharts);
            this.pStatsRightSide.Controls.Add(this.tbStatsOverview);
            this.pStatsRightSide.Controls.Add(this.gbStatsReports);
            this.pStatsRightSide.Controls.Add(this.llPublishLog);
            this.pStatsRightSide.Controls.Add(this.pAbilityRadioButtons);
            this.pStatsRightSide.Controls.Add(this.lStatsEntityName);
            this.pStatsRightSide.Controls.Add(this.lbAbilities);
            this.pStatsRightSide.Controls.Add(this.lStatsClass);
            this.pStatsRightSide.Controls.Add(this.lStatsEncounter);
            this.pStatsRightSide.Location = new System.Drawing.Point(305, 12);
            this.pStatsRightSide.Name = "pStatsRightSide";
            this.pStatsRightSide.Size = new System.Drawing.Size(338, 363);
            this.pStatsRightSide.TabIndex = 36;
            // 
            // llRaidCharts
            // 
            this.llRaidCharts.ActiveLinkColor = System.Drawing.Color.Blue;
            this.llRaidCharts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llRaidCharts.AutoSize = true;
            this.llRaidCharts.Location = new System.Drawing.Point(257, 31);
            this.llRaidCharts.Name = "llRaidCharts";
            this.llRaidCharts.Size = new System.Drawing.Size(74, 13);
            this.llRaidCharts.TabIndex = 44;
            this.llRaidCharts.TabStop = true;
            this.llRaidCharts.Text = "Raid Charts ->";
            this.llRaidCharts.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llRaidCharts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llRaidCharts_LinkClicked);
            // 
            // llEntityCharts
            // 
            this.llEntityCharts.ActiveLinkColor = System.Drawing.Color.Blue;
            this.llEntityCharts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llEntityCharts.AutoSize = true;
            this.llEntityCharts.Location = new System.Drawing.Point(257, 18);
            this.llEntityCharts.Name = "llEntityCharts";
            this.llEntityCharts.Size = new System.Drawing.Size(81, 13);
            this.llEntityCharts.TabIndex = 43;
            this.llEntityCharts.TabStop = true;
            this.llEntityCharts.Text = "Player Charts ->";
            this.llEntityCharts.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llEntityCharts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llEntityCharts_LinkClicked);
            // 
            // tbStatsOverview
            // 
            this.tbStatsOverview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbStatsOverview.BackColor = System.Drawing.SystemColors.Window;
            this.tbStatsOverview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbStatsOverview.Location = new System.Drawing.Point(196, 76);
            this.tbStatsOverview.Multiline = true;
            this.tbStatsOverview.Name = "tbStatsOverview";
            this.tbStatsOverview.ReadOnly = true;
            this.tbStatsOverview.Size = new System.Drawing.Size(134, 179);
            this.tbStatsOverview.TabIndex = 41;
            // 
            // gbStatsReports
            // 
            this.gbStatsReports.Controls.Add(this.llMoreReportOptions);
            this.gbStatsReports.Controls.Add(this.bStatsReportAllIngame);
            this.gbStatsReports.Controls.Add(this.rbReportToGuild);
            this.gbStatsReports.Controls.Add(this.rbReportToRaidorGroup);
            this.gbStatsReports.Controls.Add(this.llStatsReadMoreReports);
            this.gbStatsReports.Location = new System.Drawing.Point(193, 250);
            this.gbStatsReports.Name = "gbStatsReports";
            this.gbStatsReports.Size = new System.Drawing.Size(137, 102);
            this.gbStatsReports.TabIndex = 40;
            this.gbStatsReports.TabStop = false;
            // 
            // llMoreReportOptions
            // 
            this.llMoreReportOptions.AutoSize = true;
            this.llMoreReportOptions.Location = new System.Drawing.Point(8, 70);
            this.llMoreReportOptions.Name = "llMoreReportOptions";
            this.llMoreReportOptions.Size = new System.Drawing.Size(98, 13);
            this.llMoreReportOptions.TabIndex = 34;
            this.llMoreReportOptions.TabStop = true;
            this.llMoreReportOptions.Text = "More report options";
            this.llMoreReportOptions.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llMoreReportOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llMoreReportOptions_LinkClicked);
            // 
            // bStatsReportAllIngame
            // 
            this.bStatsReportAllIngame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bStatsReportAllIngame.Location = new System.Drawing.Point(10, 11);
            this.bStatsReportAllIngame.Name = "bStatsReportAllIngame";
            this.bStatsReportAllIngame.Size = new System.Drawing.Size(112, 24);
            this.bStatsReportAllIngame.TabIndex = 4;
            this.bStatsReportAllIngame.Text = "Report all ingame";
            this.bStatsReportAllIngame.UseVisualStyleBackColor = true;
            this.bStatsReportAllIngame.Click += new System.EventHandler(this.bStatsReportAllIngame_Click);
            // 
            // rbReportToGuild
            // 
            this.rbReportToGuild.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbReportToGuild.AutoSize = true;
            this.rbReportToGuild.Location = new System.Drawing.Point(13, 36);
            this.rbReportToGuild.Name = "rbReportToGuild";
            this.rbReportToGuild.Size = new System.Drawing.Size(49, 17);
            this.rbReportToGuild.TabIndex = 29;
            this.rbReportToGuild.Text = "Guild";
            this.rbReportToGuild.UseVisualStyleBackColor = true;
            // 
            // rbReportToRaidorGroup
            // 
            this.rbReportToRaidorGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbReportToRaidorGroup.AutoSize = true;
            this.rbReportToRaidorGroup.Checked = true;
            this.rbReportToRaidorGroup.Location = new System.Drawing.Point(13, 53);
            this.rbReportToRaidorGroup.Name = "rbReportToRaidorGroup";
            this.rbReportToRaidorGroup.Size = new System.Drawing.Size(91, 17);
            this.rbReportToRaidorGroup.TabIndex = 30;
            this.rbReportToRaidorGroup.TabStop = true;
            this.rbReportToRaidorGroup.Text = "Raid or Group";
            this.rbReportToRaidorGroup.UseVisualStyleBackColor = true;
            // 
            // llStatsReadMoreReports
            // 
            this.llStatsReadMoreReports.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llStatsReadMoreReports.AutoSize = true;
            this.llStatsReadMoreReports.Location = new System.Drawing.Point(8, 83);
            this.llStatsReadMoreReports.Name = "llStatsReadMoreReports";
            this.llStatsReadMoreReports.Size = new System.Drawing.Size(94, 13);
            this.llStatsReadMoreReports.TabIndex = 33;
            this.llStatsReadMoreReports.TabStop = true;
            this.llStatsReadMoreReports.Text = "Read about online";
            this.llStatsReadMoreReports.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llStatsReadMoreReports.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llStatsReadMoreReports_LinkClicked);
            // 
            // llPublishLog
            // 
            this.llPublishLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llPublishLog.AutoSize = true;
            this.llPublishLog.Location = new System.Drawing.Point(6, 0);
            this.llPublishLog.Name = "llPublishLog";
            this.llPublishLog.Size = new System.Drawing.Size(311, 13);
            this.llPublishLog.TabIndex = 39;
            this.llPublishLog.TabStop = true;
            this.llPublishLog.Text = "Publish - To share with your guild, in even greater detail (Its Free)";
            this.llPublishLog.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llPublishLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.bPublishLogs_Click);
            // 
            // pAbilityRadioButtons
            // 
            this.pAbilityRadioButtons.Controls.Add(this.rbHealingAbility);
            this.pAbilityRadioButtons.Controls.Add(this.rbDamageAbilities);
            this.pAbilityRadioButtons.Location = new System.Drawing.Point(6, 76);
            this.pAbilityRadioButtons.Name = "pAbilityRadioButtons";
            this.pAbilityRadioButtons.Size = new System.Drawing.Size(183, 20);
            this.pAbilityRadioButtons.TabIndex = 19;
            // 
            // rbHealingAbility
            // 
            this.rbHealingAbility.AutoSize = true;
            this.rbHealingAbility.Location = new System.Drawing.Point(74, 2);
            this.rbHealingAbility.Name = "rbHealingAbility";
            this.rbHealingAbility.Size = new System.Drawing.Size(61, 17);
            this.rbHealingAbility.TabIndex = 11;
            this.rbHealingAbility.Text = "Healing";
            this.rbHealingAbility.UseVisualStyleBackColor = true;
            this.rbHealingAbility.CheckedChanged += new System.EventHandler(this.rbAbilitiesList_CheckedChanged);
            // 
            // rbDamageAbilities
            // 
            this.rbDamageAbilities.AutoSize = true;
            this.rbDamageAbilities.Checked = true;
            this.rbDamageAbilities.Location = new System.Drawing.Point(3, 2);
            this.rbDamageAbilities.Name = "rbDamageAbilities";
            this.rbDamageAbilities.Size = new System.Drawing.Size(65, 17);
            this.rbDamageAbilities.TabIndex = 10;
            this.rbDamageAbilities.TabStop = true;
            this.rbDamageAbilities.Text = "Damage";
            this.rbDamageAbilities.UseVisualStyleBackColor = true;
            this.rbDamageAbilities.CheckedChanged += new System.EventHandler(this.rbAbilitiesList_CheckedChanged);
            // 
            // lStatsEntityName
            // 
            this.lStatsEntityName.AutoSize = true;
            this.lStatsEntityName.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lStatsEntityName.Location = new System.Drawing.Point(2, 10);
            this.lStatsEntityName.Name = "lStatsEntityName";
            this.lStatsEntityName.Size = new System.Drawing.Size(94, 24);
            this.lStatsEntityName.TabIndex = 14;
            this.lStatsEntityName.Text = "SomeGuy";
            this.lStatsEntityName.Visible = false;
            // 
            // lbAbilities
            // 
            this.lbAbilities.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbAbilities.FormattingEnabled = true;
            this.lbAbilities.Location = new System.Drawing.Point(6, 102);
            this.lbAbilities.Name = "lbAbilities";
            this.lbAbilities.Size = new System.Drawing.Size(183, 251);
            this.lbAbilities.TabIndex = 2;
            this.lbAbilities.SelectedIndexChanged += new System.EventHandler(this.lbAbilities_SelectedIndexChanged);
            // 
            // lStatsClass
            // 
            this.lStatsClass.AutoSize = true;
            this.lStatsClass.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lStatsClass.Location = new System.Drawing.Point(2, 30);
            this.lStatsClass.Name = "lStatsClass";
            this.lStatsClass.Size = new System.Drawing.Size(65, 24);
            this.lStatsClass.TabIndex = 32;
            this.lStatsClass.Text = "Class: ";
            this.lStatsClass.Visible = false;
            // 
            // lStatsEncounter
            // 
            this.lStatsEncounter.AutoSize = true;
            this.lStatsEncounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lStatsEncounter.Location = new System.Drawing.Point(2, 50);
            this.lStatsEncounter.Name = "lStatsEncounter";
            this.lStatsEncounter.Size = new System.Drawing.Size(109, 24);
            this.lStatsEncounter.TabIndex = 22;
            this.lStatsEncounter.Text = "Encounter -";
            this.lStatsEncounter.Visible = false;
            // 
            // tcDamgeInfo
            // 
            this.tcDamgeInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tcDamgeInfo.Location = new System.Drawing.Point(3, 373);
            this.tcDamgeInfo.Name = "tcDamgeInfo";
            this.tcDamgeInfo.SelectedIndex = 0;
            this.tcDamgeInfo.Size = new System.Drawing.Size(648, 139);
            this.tcDamgeInfo.TabIndex = 16;
            // 
            // tbSettings
            // 
            this.tbSettings.Controls.Add(this.llViewFailedLogLines);
            this.tbSettings.Controls.Add(this.bRenameOldLogFiles);
            this.tbSettings.Controls.Add(this.gbCharacterName);
            this.tbSettings.Controls.Add(this.gbLogSync);
            this.tbSettings.Controls.Add(this.llMultipleInstanceDetected);
            this.tbSettings.Controls.Add(this.tcSettings);
            this.tbSettings.Controls.Add(this.lDateFilter);
            this.tbSettings.Controls.Add(this.tbLogFileStats);
            this.tbSettings.Controls.Add(this.bRealTimeStartAndRealTime);
            this.tbSettings.Controls.Add(this.lbLogFiles);
            this.tbSettings.Controls.Add(this.bPublishLogs);
            this.tbSettings.Controls.Add(this.dtStartTime);
            this.tbSettings.Controls.Add(this.lFilterCombatLogs);
            this.tbSettings.Controls.Add(this.lStartTime);
            this.tbSettings.Controls.Add(this.bRemoveLogFile);
            this.tbSettings.Controls.Add(this.dtEndTime);
            this.tbSettings.Controls.Add(this.bAddLogFile);
            this.tbSettings.Controls.Add(this.lEndTime);
            this.tbSettings.Controls.Add(this.bParseLogs);
            this.tbSettings.Location = new System.Drawing.Point(4, 22);
            this.tbSettings.Name = "tbSettings";
            this.tbSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tbSettings.Size = new System.Drawing.Size(651, 515);
            this.tbSettings.TabIndex = 0;
            this.tbSettings.Text = "Settings";
            this.tbSettings.UseVisualStyleBackColor = true;
            // 
            // llViewFailedLogLines
            // 
            this.llViewFailedLogLines.AutoSize = true;
            this.llViewFailedLogLines.Location = new System.Drawing.Point(24, 227);
            this.llViewFailedLogLines.Name = "llViewFailedLogLines";
            this.llViewFailedLogLines.Size = new System.Drawing.Size(99, 13);
            this.llViewFailedLogLines.TabIndex = 44;
            this.llViewFailedLogLines.TabStop = true;
            this.llViewFailedLogLines.Text = "View failed log lines";
            this.llViewFailedLogLines.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llViewFailedLogLines.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llViewFailedLogLines_LinkClicked);
            // 
            // bRenameOldLogFiles
            // 
            this.bRenameOldLogFiles.Location = new System.Drawing.Point(476, 44);
            this.bRenameOldLogFiles.Name = "bRenameOldLogFiles";
            this.bRenameOldLogFiles.Size = new System.Drawing.Size(81, 49);
            this.bRenameOldLogFiles.TabIndex = 45;
            this.bRenameOldLogFiles.Text = "Rename old log files";
            this.bRenameOldLogFiles.UseVisualStyleBackColor = true;
            this.bRenameOldLogFiles.Click += new System.EventHandler(this.bRenameOldLogFiles_Click);
            // 
            // gbCharacterName
            // 
            this.gbCharacterName.Controls.Add(this.lCharName);
            this.gbCharacterName.Controls.Add(this.bCharRemove);
            this.gbCharacterName.Controls.Add(this.cbCharName);
            this.gbCharacterName.Controls.Add(this.bCharAdd);
            this.gbCharacterName.Location = new System.Drawing.Point(273, 192);
            this.gbCharacterName.Name = "gbCharacterName";
            this.gbCharacterName.Size = new System.Drawing.Size(298, 55);
            this.gbCharacterName.TabIndex = 44;
            this.gbCharacterName.TabStop = false;
            // 
            // lCharName
            // 
            this.lCharName.AutoSize = true;
            this.lCharName.Location = new System.Drawing.Point(6, 12);
            this.lCharName.Name = "lCharName";
            this.lCharName.Size = new System.Drawing.Size(118, 13);
            this.lCharName.TabIndex = 14;
            this.lCharName.Text = "Your charatecter name:";
            // 
            // bCharRemove
            // 
            this.bCharRemove.Location = new System.Drawing.Point(203, 27);
            this.bCharRemove.Name = "bCharRemove";
            this.bCharRemove.Size = new System.Drawing.Size(60, 20);
            this.bCharRemove.TabIndex = 43;
            this.bCharRemove.Text = "Remove";
            this.bCharRemove.UseVisualStyleBackColor = true;
            this.bCharRemove.Click += new System.EventHandler(this.bCharRemove_Click);
            // 
            // cbCharName
            // 
            this.cbCharName.FormattingEnabled = true;
            this.cbCharName.Location = new System.Drawing.Point(9, 27);
            this.cbCharName.Name = "cbCharName";
            this.cbCharName.Size = new System.Drawing.Size(131, 21);
            this.cbCharName.TabIndex = 41;
            this.cbCharName.SelectedIndexChanged += new System.EventHandler(this.cbCharName_SelectedIndexChanged);
            // 
            // bCharAdd
            // 
            this.bCharAdd.Location = new System.Drawing.Point(146, 27);
            this.bCharAdd.Name = "bCharAdd";
            this.bCharAdd.Size = new System.Drawing.Size(51, 20);
            this.bCharAdd.TabIndex = 42;
            this.bCharAdd.Text = "Add";
            this.bCharAdd.UseVisualStyleBackColor = true;
            this.bCharAdd.Click += new System.EventHandler(this.bCharAdd_Click);
            // 
            // gbLogSync
            // 
            this.gbLogSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLogSync.Controls.Add(this.tbLogSyncName);
            this.gbLogSync.Controls.Add(this.llLogSyncDocs);
            this.gbLogSync.Controls.Add(this.cbLogSyncing);
            this.gbLogSync.Controls.Add(this.cbLogSyncListenOnly);
            this.gbLogSync.Location = new System.Drawing.Point(497, 112);
            this.gbLogSync.Name = "gbLogSync";
            this.gbLogSync.Size = new System.Drawing.Size(146, 80);
            this.gbLogSync.TabIndex = 40;
            this.gbLogSync.TabStop = false;
            this.gbLogSync.Text = "Log syncing";
            // 
            // tbLogSyncName
            // 
            this.tbLogSyncName.Location = new System.Drawing.Point(6, 53);
            this.tbLogSyncName.Name = "tbLogSyncName";
            this.tbLogSyncName.Size = new System.Drawing.Size(134, 20);
            this.tbLogSyncName.TabIndex = 41;
            // 
            // llLogSyncDocs
            // 
            this.llLogSyncDocs.AutoSize = true;
            this.llLogSyncDocs.Location = new System.Drawing.Point(108, 12);
            this.llLogSyncDocs.Name = "llLogSyncDocs";
            this.llLogSyncDocs.Size = new System.Drawing.Size(32, 13);
            this.llLogSyncDocs.TabIndex = 40;
            this.llLogSyncDocs.TabStop = true;
            this.llLogSyncDocs.Text = "Docs";
            this.llLogSyncDocs.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llLogSyncDocs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLogSyncDocs_LinkClicked);
            // 
            // cbLogSyncing
            // 
            this.cbLogSyncing.AutoSize = true;
            this.cbLogSyncing.Location = new System.Drawing.Point(6, 15);
            this.cbLogSyncing.Name = "cbLogSyncing";
            this.cbLogSyncing.Size = new System.Drawing.Size(83, 17);
            this.cbLogSyncing.TabIndex = 38;
            this.cbLogSyncing.Text = "Log syncing";
            this.cbLogSyncing.UseVisualStyleBackColor = true;
            // 
            // cbLogSyncListenOnly
            // 
            this.cbLogSyncListenOnly.AutoSize = true;
            this.cbLogSyncListenOnly.Location = new System.Drawing.Point(6, 34);
            this.cbLogSyncListenOnly.Name = "cbLogSyncListenOnly";
            this.cbLogSyncListenOnly.Size = new System.Drawing.Size(76, 17);
            this.cbLogSyncListenOnly.TabIndex = 39;
            this.cbLogSyncListenOnly.Text = "Listen only";
            this.cbLogSyncListenOnly.UseVisualStyleBackColor = true;
            this.cbLogSyncListenOnly.CheckedChanged += new System.EventHandler(this.cbLogSyncListenOnly_CheckedChanged);
            // 
            // llMultipleInstanceDetected
            // 
            this.llMultipleInstanceDetected.AutoSize = true;
            this.llMultipleInstanceDetected.LinkColor = System.Drawing.Color.Red;
            this.llMultipleInstanceDetected.Location = new System.Drawing.Point(511, 96);
            this.llMultipleInstanceDetected.Name = "llMultipleInstanceDetected";
            this.llMultipleInstanceDetected.Size = new System.Drawing.Size(133, 13);
            this.llMultipleInstanceDetected.TabIndex = 35;
            this.llMultipleInstanceDetected.TabStop = true;
            this.llMultipleInstanceDetected.Text = "Multiple instance Detected";
            this.llMultipleInstanceDetected.Visible = false;
            this.llMultipleInstanceDetected.VisitedLinkColor = System.Drawing.Color.Red;
            this.llMultipleInstanceDetected.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llMultipleInstanceDetected_LinkClicked);
            // 
            // tcSettings
            // 
            this.tcSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tcSettings.Controls.Add(this.tabStatsSettings);
            this.tcSettings.Controls.Add(this.tabGlobalHotkeys);
            this.tcSettings.Controls.Add(this.tabDebug);
            this.tcSettings.Controls.Add(this.tabPlugins);
            this.tcSettings.Controls.Add(this.tabSettingsOverlay);
            this.tcSettings.Location = new System.Drawing.Point(6, 253);
            this.tcSettings.Name = "tcSettings";
            this.tcSettings.SelectedIndex = 0;
            this.tcSettings.Size = new System.Drawing.Size(642, 259);
            this.tcSettings.TabIndex = 37;
            // 
            // tabStatsSettings
            // 
            this.tabStatsSettings.Controls.Add(this.cbUseAbiliyFilter);
            this.tabStatsSettings.Controls.Add(this.cbHideOverHealAndOverDamage);
            this.tabStatsSettings.Controls.Add(this.cbHideSelfInflicted);
            this.tabStatsSettings.Controls.Add(this.cbMergePetsWithOwners);
            this.tabStatsSettings.Controls.Add(this.cbPartyMembersOnly);
            this.tabStatsSettings.Controls.Add(this.lHowManyPlayersToDisplayInTopX);
            this.tabStatsSettings.Controls.Add(this.cbPlayKoSSound);
            this.tabStatsSettings.Controls.Add(this.cbHideInactivePlayers);
            this.tabStatsSettings.Controls.Add(this.nsTopXDisplayNum);
            this.tabStatsSettings.Controls.Add(this.cbRemoveNonePartyPlayers);
            this.tabStatsSettings.Location = new System.Drawing.Point(4, 22);
            this.tabStatsSettings.Name = "tabStatsSettings";
            this.tabStatsSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabStatsSettings.Size = new System.Drawing.Size(634, 233);
            this.tabStatsSettings.TabIndex = 0;
            this.tabStatsSettings.Text = "Stats";
            this.tabStatsSettings.UseVisualStyleBackColor = true;
            // 
            // cbUseAbiliyFilter
            // 
            this.cbUseAbiliyFilter.AutoSize = true;
            this.cbUseAbiliyFilter.Checked = true;
            this.cbUseAbiliyFilter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseAbiliyFilter.Location = new System.Drawing.Point(6, 119);
            this.cbUseAbiliyFilter.Name = "cbUseAbiliyFilter";
            this.cbUseAbiliyFilter.Size = new System.Drawing.Size(99, 17);
            this.cbUseAbiliyFilter.TabIndex = 30;
            this.cbUseAbiliyFilter.Text = "Use ability filter ";
            this.cbUseAbiliyFilter.UseVisualStyleBackColor = true;
            this.cbUseAbiliyFilter.CheckedChanged += new System.EventHandler(this.cbUseAbiliyFilter_CheckedChanged);
            // 
            // cbHideOverHealAndOverDamage
            // 
            this.cbHideOverHealAndOverDamage.AutoSize = true;
            this.cbHideOverHealAndOverDamage.Checked = true;
            this.cbHideOverHealAndOverDamage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHideOverHealAndOverDamage.Location = new System.Drawing.Point(6, 102);
            this.cbHideOverHealAndOverDamage.Name = "cbHideOverHealAndOverDamage";
            this.cbHideOverHealAndOverDamage.Size = new System.Drawing.Size(175, 17);
            this.cbHideOverHealAndOverDamage.TabIndex = 29;
            this.cbHideOverHealAndOverDamage.Text = "Hide overheal and overdamage";
            this.cbHideOverHealAndOverDamage.UseVisualStyleBackColor = true;
            this.cbHideOverHealAndOverDamage.CheckedChanged += new System.EventHandler(this.cbHideOverHealAndOverDamage_CheckedChanged);
            // 
            // cbHideSelfInflicted
            // 
            this.cbHideSelfInflicted.AutoSize = true;
            this.cbHideSelfInflicted.Checked = true;
            this.cbHideSelfInflicted.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHideSelfInflicted.Location = new System.Drawing.Point(6, 85);
            this.cbHideSelfInflicted.Name = "cbHideSelfInflicted";
            this.cbHideSelfInflicted.Size = new System.Drawing.Size(196, 17);
            this.cbHideSelfInflicted.TabIndex = 28;
            this.cbHideSelfInflicted.Text = "Hide self inflicted damage and heals";
            this.cbHideSelfInflicted.UseVisualStyleBackColor = true;
            this.cbHideSelfInflicted.CheckedChanged += new System.EventHandler(this.cbHideSelfInflictedDmg_CheckedChanged);
            // 
            // cbMergePetsWithOwners
            // 
            this.cbMergePetsWithOwners.AutoSize = true;
            this.cbMergePetsWithOwners.Location = new System.Drawing.Point(6, 38);
            this.cbMergePetsWithOwners.Name = "cbMergePetsWithOwners";
            this.cbMergePetsWithOwners.Size = new System.Drawing.Size(174, 17);
            this.cbMergePetsWithOwners.TabIndex = 18;
            this.cbMergePetsWithOwners.Text = "Merge pet damage with owners";
            this.cbMergePetsWithOwners.UseVisualStyleBackColor = true;
            this.cbMergePetsWithOwners.CheckedChanged += new System.EventHandler(this.cbMergePetsWithOwners_CheckedChanged);
            // 
            // cbPartyMembersOnly
            // 
            this.cbPartyMembersOnly.AutoSize = true;
            this.cbPartyMembersOnly.Checked = true;
            this.cbPartyMembersOnly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPartyMembersOnly.Location = new System.Drawing.Point(6, 6);
            this.cbPartyMembersOnly.Name = "cbPartyMembersOnly";
            this.cbPartyMembersOnly.Size = new System.Drawing.Size(184, 17);
            this.cbPartyMembersOnly.TabIndex = 16;
            this.cbPartyMembersOnly.Text = "Hide players not in your party/raid";
            this.cbPartyMembersOnly.UseVisualStyleBackColor = true;
            this.cbPartyMembersOnly.CheckedChanged += new System.EventHandler(this.cbPartyMembersOnly_CheckedChanged);
            // 
            // lHowManyPlayersToDisplayInTopX
            // 
            this.lHowManyPlayersToDisplayInTopX.AutoSize = true;
            this.lHowManyPlayersToDisplayInTopX.Location = new System.Drawing.Point(3, 144);
            this.lHowManyPlayersToDisplayInTopX.Name = "lHowManyPlayersToDisplayInTopX";
            this.lHowManyPlayersToDisplayInTopX.Size = new System.Drawing.Size(212, 13);
            this.lHowManyPlayersToDisplayInTopX.TabIndex = 27;
            this.lHowManyPlayersToDisplayInTopX.Text = "How many players to display in TopX mode:";
            // 
            // cbPlayKoSSound
            // 
            this.cbPlayKoSSound.AutoSize = true;
            this.cbPlayKoSSound.Checked = true;
            this.cbPlayKoSSound.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPlayKoSSound.Location = new System.Drawing.Point(6, 70);
            this.cbPlayKoSSound.Name = "cbPlayKoSSound";
            this.cbPlayKoSSound.Size = new System.Drawing.Size(234, 17);
            this.cbPlayKoSSound.TabIndex = 22;
            this.cbPlayKoSSound.Text = "Play warning when first spotting KoS Players";
            this.cbPlayKoSSound.UseVisualStyleBackColor = true;
            this.cbPlayKoSSound.CheckedChanged += new System.EventHandler(this.cbPlayKoSSound_CheckedChanged);
            // 
            // cbHideInactivePlayers
            // 
            this.cbHideInactivePlayers.AutoSize = true;
            this.cbHideInactivePlayers.Checked = true;
            this.cbHideInactivePlayers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHideInactivePlayers.Location = new System.Drawing.Point(6, 54);
            this.cbHideInactivePlayers.Name = "cbHideInactivePlayers";
            this.cbHideInactivePlayers.Size = new System.Drawing.Size(124, 17);
            this.cbHideInactivePlayers.TabIndex = 21;
            this.cbHideInactivePlayers.Text = "Hide inactive players";
            this.cbHideInactivePlayers.UseVisualStyleBackColor = true;
            this.cbHideInactivePlayers.CheckedChanged += new System.EventHandler(this.cbHideInactivePlayers_CheckedChanged);
            // 
            // nsTopXDisplayNum
            // 
            this.nsTopXDisplayNum.Location = new System.Drawing.Point(221, 135);
            this.nsTopXDisplayNum.Name = "nsTopXDisplayNum";
            this.nsTopXDisplayNum.Size = new System.Drawing.Size(36, 20);
            this.nsTopXDisplayNum.TabIndex = 26;
            this.nsTopXDisplayNum.ValueChanged += new System.EventHandler(this.nsTopXDisplayNum_ValueChanged);
            // 
            // cbRemoveNonePartyPlayers
            // 
            this.cbRemoveNonePartyPlayers.AutoSize = true;
            this.cbRemoveNonePartyPlayers.Checked = true;
            this.cbRemoveNonePartyPlayers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRemoveNonePartyPlayers.Location = new System.Drawing.Point(6, 22);
            this.cbRemoveNonePartyPlayers.Name = "cbRemoveNonePartyPlayers";
            this.cbRemoveNonePartyPlayers.Size = new System.Drawing.Size(279, 17);
            this.cbRemoveNonePartyPlayers.TabIndex = 17;
            this.cbRemoveNonePartyPlayers.Text = "Remove players that are not in contact with party/raid";
            this.cbRemoveNonePartyPlayers.UseVisualStyleBackColor = true;
            this.cbRemoveNonePartyPlayers.CheckedChanged += new System.EventHandler(this.cbRemoveNonePartyPlayers_CheckedChanged);
            // 
            // tabGlobalHotkeys
            // 
            this.tabGlobalHotkeys.Location = new System.Drawing.Point(4, 22);
            this.tabGlobalHotkeys.Name = "tabGlobalHotkeys";
            this.tabGlobalHotkeys.Padding = new System.Windows.Forms.Padding(3);
            this.tabGlobalHotkeys.Size = new System.Drawing.Size(634, 233);
            this.tabGlobalHotkeys.TabIndex = 1;
            this.tabGlobalHotkeys.Text = "Global Hotkeys";
            this.tabGlobalHotkeys.UseVisualStyleBackColor = true;
            // 
            // tabDebug
            // 
            this.tabDebug.Controls.Add(this.cbDebugPlugins);
            this.tabDebug.Controls.Add(this.bDebugSyncLogsWithPlugins);
            this.tabDebug.Controls.Add(this.bDebugCreateFiledLines);
            this.tabDebug.Controls.Add(this.bDebugShowFailed);
            this.tabDebug.Controls.Add(this.bDebugCrash);
            this.tabDebug.Controls.Add(this.bDebugSyncLogs);
            this.tabDebug.Controls.Add(this.bDebugSyncLogsListenOnly);
            this.tabDebug.Location = new System.Drawing.Point(4, 22);
            this.tabDebug.Name = "tabDebug";
            this.tabDebug.Padding = new System.Windows.Forms.Padding(3);
            this.tabDebug.Size = new System.Drawing.Size(634, 233);
            this.tabDebug.TabIndex = 2;
            this.tabDebug.Text = "Debug";
            this.tabDebug.UseVisualStyleBackColor = true;
            // 
            // cbDebugPlugins
            // 
            this.cbDebugPlugins.AutoSize = true;
            this.cbDebugPlugins.Location = new System.Drawing.Point(151, 6);
            this.cbDebugPlugins.Name = "cbDebugPlugins";
            this.cbDebugPlugins.Size = new System.Drawing.Size(94, 17);
            this.cbDebugPlugins.TabIndex = 37;
            this.cbDebugPlugins.Text = "Debug plugins";
            this.cbDebugPlugins.UseVisualStyleBackColor = true;
            this.cbDebugPlugins.CheckedChanged += new System.EventHandler(this.cbDebugPlugins_CheckedChanged);
            // 
            // bDebugSyncLogsWithPlugins
            // 
            this.bDebugSyncLogsWithPlugins.Location = new System.Drawing.Point(6, 6);
            this.bDebugSyncLogsWithPlugins.Name = "bDebugSyncLogsWithPlugins";
            this.bDebugSyncLogsWithPlugins.Size = new System.Drawing.Size(139, 35);
            this.bDebugSyncLogsWithPlugins.TabIndex = 36;
            this.bDebugSyncLogsWithPlugins.Text = "Parse log && sync with plugins";
            this.bDebugSyncLogsWithPlugins.UseVisualStyleBackColor = true;
            this.bDebugSyncLogsWithPlugins.Click += new System.EventHandler(this.bDebugSyncLogsWithPlugins_Click);
            // 
            // bDebugCreateFiledLines
            // 
            this.bDebugCreateFiledLines.Location = new System.Drawing.Point(450, 6);
            this.bDebugCreateFiledLines.Name = "bDebugCreateFiledLines";
            this.bDebugCreateFiledLines.Size = new System.Drawing.Size(139, 35);
            this.bDebugCreateFiledLines.TabIndex = 35;
            this.bDebugCreateFiledLines.Text = "Debug create failed lines";
            this.bDebugCreateFiledLines.UseVisualStyleBackColor = true;
            this.bDebugCreateFiledLines.Visible = false;
            this.bDebugCreateFiledLines.Click += new System.EventHandler(this.bDebugCreateFiledLines_Click);
            // 
            // bDebugShowFailed
            // 
            this.bDebugShowFailed.Location = new System.Drawing.Point(450, 47);
            this.bDebugShowFailed.Name = "bDebugShowFailed";
            this.bDebugShowFailed.Size = new System.Drawing.Size(139, 35);
            this.bDebugShowFailed.TabIndex = 19;
            this.bDebugShowFailed.Text = "Debug Showfailed";
            this.bDebugShowFailed.UseVisualStyleBackColor = true;
            this.bDebugShowFailed.Visible = false;
            this.bDebugShowFailed.Click += new System.EventHandler(this.bDebugShowFailed_Click);
            // 
            // bDebugCrash
            // 
            this.bDebugCrash.Location = new System.Drawing.Point(450, 88);
            this.bDebugCrash.Name = "bDebugCrash";
            this.bDebugCrash.Size = new System.Drawing.Size(139, 35);
            this.bDebugCrash.TabIndex = 31;
            this.bDebugCrash.Text = "Debug crash";
            this.bDebugCrash.UseVisualStyleBackColor = true;
            this.bDebugCrash.Visible = false;
            this.bDebugCrash.Click += new System.EventHandler(this.bDebugCrash_Click);
            // 
            // bDebugSyncLogs
            // 
            this.bDebugSyncLogs.Location = new System.Drawing.Point(438, 170);
            this.bDebugSyncLogs.Name = "bDebugSyncLogs";
            this.bDebugSyncLogs.Size = new System.Drawing.Size(151, 35);
            this.bDebugSyncLogs.TabIndex = 32;
            this.bDebugSyncLogs.Text = "Debug sync logs && parse";
            this.bDebugSyncLogs.UseVisualStyleBackColor = true;
            this.bDebugSyncLogs.Click += new System.EventHandler(this.bDebugSyncLogs_Click);
            // 
            // bDebugSyncLogsListenOnly
            // 
            this.bDebugSyncLogsListenOnly.Location = new System.Drawing.Point(438, 129);
            this.bDebugSyncLogsListenOnly.Name = "bDebugSyncLogsListenOnly";
            this.bDebugSyncLogsListenOnly.Size = new System.Drawing.Size(151, 35);
            this.bDebugSyncLogsListenOnly.TabIndex = 33;
            this.bDebugSyncLogsListenOnly.Text = "Debug sync logs (listen only)";
            this.bDebugSyncLogsListenOnly.UseVisualStyleBackColor = true;
            this.bDebugSyncLogsListenOnly.Click += new System.EventHandler(this.bDebugSyncLogsListenOnly_Click);
            // 
            // tabPlugins
            // 
            this.tabPlugins.Controls.Add(this.llPluginHomePage);
            this.tabPlugins.Controls.Add(this.tbPluginInfo);
            this.tabPlugins.Controls.Add(this.llPlugins);
            this.tabPlugins.Controls.Add(this.lbPlugins);
            this.tabPlugins.Location = new System.Drawing.Point(4, 22);
            this.tabPlugins.Name = "tabPlugins";
            this.tabPlugins.Padding = new System.Windows.Forms.Padding(3);
            this.tabPlugins.Size = new System.Drawing.Size(634, 233);
            this.tabPlugins.TabIndex = 4;
            this.tabPlugins.Text = "Plugins";
            this.tabPlugins.UseVisualStyleBackColor = true;
            // 
            // llPluginHomePage
            // 
            this.llPluginHomePage.AutoSize = true;
            this.llPluginHomePage.Location = new System.Drawing.Point(186, 117);
            this.llPluginHomePage.Name = "llPluginHomePage";
            this.llPluginHomePage.Size = new System.Drawing.Size(89, 13);
            this.llPluginHomePage.TabIndex = 3;
            this.llPluginHomePage.TabStop = true;
            this.llPluginHomePage.Text = "Plugin homepage";
            this.llPluginHomePage.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llPluginHomePage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llPluginHomePage_LinkClicked);
            // 
            // tbPluginInfo
            // 
            this.tbPluginInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbPluginInfo.Location = new System.Drawing.Point(189, 6);
            this.tbPluginInfo.Multiline = true;
            this.tbPluginInfo.Name = "tbPluginInfo";
            this.tbPluginInfo.ReadOnly = true;
            this.tbPluginInfo.Size = new System.Drawing.Size(268, 108);
            this.tbPluginInfo.TabIndex = 2;
            // 
            // llPlugins
            // 
            this.llPlugins.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llPlugins.AutoSize = true;
            this.llPlugins.Location = new System.Drawing.Point(463, 6);
            this.llPlugins.Name = "llPlugins";
            this.llPlugins.Size = new System.Drawing.Size(126, 13);
            this.llPlugins.TabIndex = 1;
            this.llPlugins.TabStop = true;
            this.llPlugins.Text = "Learn more about plugins";
            this.llPlugins.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.llPlugins.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llPlugins_LinkClicked);
            // 
            // lbPlugins
            // 
            this.lbPlugins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbPlugins.FormattingEnabled = true;
            this.lbPlugins.Location = new System.Drawing.Point(7, 6);
            this.lbPlugins.Name = "lbPlugins";
            this.lbPlugins.Size = new System.Drawing.Size(176, 212);
            this.lbPlugins.TabIndex = 0;
            this.lbPlugins.SelectedIndexChanged += new System.EventHandler(this.lbPlugins_SelectedIndexChanged);
            // 
            // tabSettingsOverlay
            // 
            this.tabSettingsOverlay.Location = new System.Drawing.Point(4, 22);
            this.tabSettingsOverlay.Name = "tabSettingsOverlay";
            this.tabSettingsOverlay.Padding = new System.Windows.Forms.Padding(3);
            this.tabSettingsOverlay.Size = new System.Drawing.Size(634, 233);
            this.tabSettingsOverlay.TabIndex = 5;
            this.tabSettingsOverlay.Text = "Ingame overlay";
            this.tabSettingsOverlay.UseVisualStyleBackColor = true;
            // 
            // lDateFilter
            // 
            this.lDateFilter.AutoSize = true;
            this.lDateFilter.Location = new System.Drawing.Point(270, 173);
            this.lDateFilter.Name = "lDateFilter";
            this.lDateFilter.Size = new System.Drawing.Size(219, 13);
            this.lDateFilter.TabIndex = 36;
            this.lDateFilter.Text = "Changes here require the logs to be reparsed";
            // 
            // tbLogFileStats
            // 
            this.tbLogFileStats.Location = new System.Drawing.Point(15, 108);
            this.tbLogFileStats.Multiline = true;
            this.tbLogFileStats.Name = "tbLogFileStats";
            this.tbLogFileStats.ReadOnly = true;
            this.tbLogFileStats.Size = new System.Drawing.Size(252, 139);
            this.tbLogFileStats.TabIndex = 15;
            this.tbLogFileStats.WordWrap = false;
            // 
            // bRealTimeStartAndRealTime
            // 
            this.bRealTimeStartAndRealTime.Location = new System.Drawing.Point(563, 43);
            this.bRealTimeStartAndRealTime.Name = "bRealTimeStartAndRealTime";
            this.bRealTimeStartAndRealTime.Size = new System.Drawing.Size(81, 50);
            this.bRealTimeStartAndRealTime.TabIndex = 23;
            this.bRealTimeStartAndRealTime.Text = "&Realtime && Minimal UI";
            this.bRealTimeStartAndRealTime.UseVisualStyleBackColor = true;
            this.bRealTimeStartAndRealTime.Click += new System.EventHandler(this.bRealTimeStartAndRealTime_Click);
            // 
            // lbLogFiles
            // 
            this.lbLogFiles.AllowDrop = true;
            this.lbLogFiles.FormattingEnabled = true;
            this.lbLogFiles.Location = new System.Drawing.Point(15, 6);
            this.lbLogFiles.Name = "lbLogFiles";
            this.lbLogFiles.Size = new System.Drawing.Size(252, 95);
            this.lbLogFiles.TabIndex = 0;
            // 
            // bPublishLogs
            // 
            this.bPublishLogs.Location = new System.Drawing.Point(476, 6);
            this.bPublishLogs.Name = "bPublishLogs";
            this.bPublishLogs.Size = new System.Drawing.Size(81, 31);
            this.bPublishLogs.TabIndex = 3;
            this.bPublishLogs.Text = "P&ublish logs";
            this.bPublishLogs.UseVisualStyleBackColor = true;
            this.bPublishLogs.Click += new System.EventHandler(this.bPublishLogs_Click);
            // 
            // dtStartTime
            // 
            this.dtStartTime.Location = new System.Drawing.Point(330, 124);
            this.dtStartTime.Name = "dtStartTime";
            this.dtStartTime.Size = new System.Drawing.Size(161, 20);
            this.dtStartTime.TabIndex = 5;
            // 
            // lFilterCombatLogs
            // 
            this.lFilterCombatLogs.AutoSize = true;
            this.lFilterCombatLogs.Location = new System.Drawing.Point(270, 108);
            this.lFilterCombatLogs.Name = "lFilterCombatLogs";
            this.lFilterCombatLogs.Size = new System.Drawing.Size(158, 13);
            this.lFilterCombatLogs.TabIndex = 12;
            this.lFilterCombatLogs.Text = "Filter combat logs based on time";
            // 
            // lStartTime
            // 
            this.lStartTime.AutoSize = true;
            this.lStartTime.Location = new System.Drawing.Point(270, 130);
            this.lStartTime.Name = "lStartTime";
            this.lStartTime.Size = new System.Drawing.Size(54, 13);
            this.lStartTime.TabIndex = 2;
            this.lStartTime.Text = "Start time:";
            // 
            // bRemoveLogFile
            // 
            this.bRemoveLogFile.Location = new System.Drawing.Point(273, 43);
            this.bRemoveLogFile.Name = "bRemoveLogFile";
            this.bRemoveLogFile.Size = new System.Drawing.Size(81, 50);
            this.bRemoveLogFile.TabIndex = 11;
            this.bRemoveLogFile.Text = "Re&move File";
            this.bRemoveLogFile.UseVisualStyleBackColor = true;
            this.bRemoveLogFile.Click += new System.EventHandler(this.bRemoveLogFile_Click);
            // 
            // dtEndTime
            // 
            this.dtEndTime.Location = new System.Drawing.Point(330, 150);
            this.dtEndTime.Name = "dtEndTime";
            this.dtEndTime.Size = new System.Drawing.Size(161, 20);
            this.dtEndTime.TabIndex = 7;
            // 
            // bAddLogFile
            // 
            this.bAddLogFile.Location = new System.Drawing.Point(273, 6);
            this.bAddLogFile.Name = "bAddLogFile";
            this.bAddLogFile.Size = new System.Drawing.Size(81, 31);
            this.bAddLogFile.TabIndex = 10;
            this.bAddLogFile.Text = "&Add File";
            this.bAddLogFile.UseVisualStyleBackColor = true;
            this.bAddLogFile.Click += new System.EventHandler(this.bAddLogFile_Click);
            // 
            // lEndTime
            // 
            this.lEndTime.AutoSize = true;
            this.lEndTime.Location = new System.Drawing.Point(270, 150);
            this.lEndTime.Name = "lEndTime";
            this.lEndTime.Size = new System.Drawing.Size(51, 13);
            this.lEndTime.TabIndex = 6;
            this.lEndTime.Text = "End time:";
            // 
            // bParseLogs
            // 
            this.bParseLogs.Location = new System.Drawing.Point(563, 6);
            this.bParseLogs.Name = "bParseLogs";
            this.bParseLogs.Size = new System.Drawing.Size(81, 31);
            this.bParseLogs.TabIndex = 8;
            this.bParseLogs.Text = "&Parse Logs";
            this.bParseLogs.UseVisualStyleBackColor = true;
            this.bParseLogs.Click += new System.EventHandler(this.bParseLogs_Click);
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tbSettings);
            this.tcMain.Controls.Add(this.tbStats);
            this.tcMain.Controls.Add(this.tbEvents);
            this.tcMain.Controls.Add(this.tabAbout);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Location = new System.Drawing.Point(0, 24);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(659, 541);
            this.tcMain.TabIndex = 15;
            this.tcMain.Selected += new System.Windows.Forms.TabControlEventHandler(this.tcMain_Selected);
            // 
            // tbEvents
            // 
            this.tbEvents.Controls.Add(this.llSubmitBossNames);
            this.tbEvents.Controls.Add(this.tbMissingBosses);
            this.tbEvents.Controls.Add(this.tbEncounterLogSync);
            this.tbEvents.Controls.Add(this.llLogSyncing);
            this.tbEvents.Controls.Add(this.tbEncounterEventInfo);
            this.tbEvents.Controls.Add(this.lbEventDeath);
            this.tbEvents.Controls.Add(this.lbEventsHumans);
            this.tbEvents.Controls.Add(this.lbEventNPC);
            this.tbEvents.Controls.Add(this.lbEncounters);
            this.tbEvents.Controls.Add(this.lEventNames);
            this.tbEvents.Controls.Add(this.llHowToPage);
            this.tbEvents.Controls.Add(this.lEventVictimNames);
            this.tbEvents.Controls.Add(this.lEventDeathIn);
            this.tbEvents.Location = new System.Drawing.Point(4, 22);
            this.tbEvents.Margin = new System.Windows.Forms.Padding(1);
            this.tbEvents.Name = "tbEvents";
            this.tbEvents.Padding = new System.Windows.Forms.Padding(3);
            this.tbEvents.Size = new System.Drawing.Size(651, 515);
            this.tbEvents.TabIndex = 2;
            this.tbEvents.Text = "Encounters";
            this.tbEvents.UseVisualStyleBackColor = true;
            // 
            // llSubmitBossNames
            // 
            this.llSubmitBossNames.AutoSize = true;
            this.llSubmitBossNames.Location = new System.Drawing.Point(430, 147);
            this.llSubmitBossNames.Name = "llSubmitBossNames";
            this.llSubmitBossNames.Size = new System.Drawing.Size(99, 13);
            this.llSubmitBossNames.TabIndex = 20;
            this.llSubmitBossNames.TabStop = true;
            this.llSubmitBossNames.Text = "Submit Boss names";
            this.llSubmitBossNames.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llSubmitBossNames.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSubmitBossNames_LinkClicked);
            // 
            // tbMissingBosses
            // 
            this.tbMissingBosses.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMissingBosses.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbMissingBosses.Location = new System.Drawing.Point(433, 100);
            this.tbMissingBosses.Multiline = true;
            this.tbMissingBosses.Name = "tbMissingBosses";
            this.tbMissingBosses.ReadOnly = true;
            this.tbMissingBosses.Size = new System.Drawing.Size(212, 44);
            this.tbMissingBosses.TabIndex = 19;
            this.tbMissingBosses.Text = "Encounters with bosses should have the bosses name, if they dont please Submit t" +
    "he name of the boss.";
            // 
            // tbEncounterLogSync
            // 
            this.tbEncounterLogSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEncounterLogSync.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbEncounterLogSync.Location = new System.Drawing.Point(433, 204);
            this.tbEncounterLogSync.Multiline = true;
            this.tbEncounterLogSync.Name = "tbEncounterLogSync";
            this.tbEncounterLogSync.ReadOnly = true;
            this.tbEncounterLogSync.Size = new System.Drawing.Size(212, 50);
            this.tbEncounterLogSync.TabIndex = 18;
            this.tbEncounterLogSync.Text = "You can right click on encounters, to delete them if you wish. ( Not supported i" +
    "n real time parsing).";
            // 
            // llLogSyncing
            // 
            this.llLogSyncing.AutoSize = true;
            this.llLogSyncing.Location = new System.Drawing.Point(430, 257);
            this.llLogSyncing.Name = "llLogSyncing";
            this.llLogSyncing.Size = new System.Drawing.Size(64, 13);
            this.llLogSyncing.TabIndex = 17;
            this.llLogSyncing.TabStop = true;
            this.llLogSyncing.Text = "Log syncing";
            this.llLogSyncing.Visible = false;
            this.llLogSyncing.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llLogSyncing.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLogSyncDocs_LinkClicked);
            // 
            // tbEncounterEventInfo
            // 
            this.tbEncounterEventInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEncounterEventInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbEncounterEventInfo.Location = new System.Drawing.Point(433, 6);
            this.tbEncounterEventInfo.Multiline = true;
            this.tbEncounterEventInfo.Name = "tbEncounterEventInfo";
            this.tbEncounterEventInfo.ReadOnly = true;
            this.tbEncounterEventInfo.Size = new System.Drawing.Size(212, 62);
            this.tbEncounterEventInfo.TabIndex = 16;
            this.tbEncounterEventInfo.Text = "If your wondering about the basics of events and encounters and want to learn mo" +
    "re about this click on the Documentation link bellow.";
            // 
            // lbEventDeath
            // 
            this.lbEventDeath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbEventDeath.FormattingEnabled = true;
            this.lbEventDeath.Location = new System.Drawing.Point(392, 310);
            this.lbEventDeath.Name = "lbEventDeath";
            this.lbEventDeath.Size = new System.Drawing.Size(253, 199);
            this.lbEventDeath.TabIndex = 15;
            // 
            // lbEventsHumans
            // 
            this.lbEventsHumans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbEventsHumans.FormattingEnabled = true;
            this.lbEventsHumans.Location = new System.Drawing.Point(11, 310);
            this.lbEventsHumans.Name = "lbEventsHumans";
            this.lbEventsHumans.Size = new System.Drawing.Size(184, 199);
            this.lbEventsHumans.TabIndex = 14;
            // 
            // lbEventNPC
            // 
            this.lbEventNPC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbEventNPC.FormattingEnabled = true;
            this.lbEventNPC.Location = new System.Drawing.Point(201, 310);
            this.lbEventNPC.Name = "lbEventNPC";
            this.lbEventNPC.Size = new System.Drawing.Size(224, 199);
            this.lbEventNPC.TabIndex = 13;
            // 
            // lbEncounters
            // 
            this.lbEncounters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbEncounters.FormattingEnabled = true;
            this.lbEncounters.Location = new System.Drawing.Point(8, 6);
            this.lbEncounters.Name = "lbEncounters";
            this.lbEncounters.Size = new System.Drawing.Size(377, 264);
            this.lbEncounters.TabIndex = 12;
            this.lbEncounters.SelectedIndexChanged += new System.EventHandler(this.lbEncounters_SelectedIndexChanged);
            this.lbEncounters.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbEncounters_MouseClick);
            // 
            // lEventNames
            // 
            this.lEventNames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lEventNames.AutoSize = true;
            this.lEventNames.Location = new System.Drawing.Point(8, 294);
            this.lEventNames.Name = "lEventNames";
            this.lEventNames.Size = new System.Drawing.Size(90, 13);
            this.lEventNames.TabIndex = 7;
            this.lEventNames.Text = "Humans in event:";
            // 
            // llHowToPage
            // 
            this.llHowToPage.AutoSize = true;
            this.llHowToPage.Location = new System.Drawing.Point(430, 71);
            this.llHowToPage.Name = "llHowToPage";
            this.llHowToPage.Size = new System.Drawing.Size(79, 13);
            this.llHowToPage.TabIndex = 2;
            this.llHowToPage.TabStop = true;
            this.llHowToPage.Text = "Documentation";
            this.llHowToPage.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llHowToPage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llHowToPage_LinkClicked);
            // 
            // lEventVictimNames
            // 
            this.lEventVictimNames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lEventVictimNames.AutoSize = true;
            this.lEventVictimNames.Location = new System.Drawing.Point(198, 294);
            this.lEventVictimNames.Name = "lEventVictimNames";
            this.lEventVictimNames.Size = new System.Drawing.Size(84, 13);
            this.lEventVictimNames.TabIndex = 5;
            this.lEventVictimNames.Text = "Victims in event:";
            // 
            // lEventDeathIn
            // 
            this.lEventDeathIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lEventDeathIn.AutoSize = true;
            this.lEventDeathIn.Location = new System.Drawing.Point(391, 294);
            this.lEventDeathIn.Name = "lEventDeathIn";
            this.lEventDeathIn.Size = new System.Drawing.Size(80, 13);
            this.lEventDeathIn.TabIndex = 9;
            this.lEventDeathIn.Text = "Death in event:";
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.localDatabaseToolStripMenuItem,
            this.miParserLanguage,
            this.miGame,
            this.feedbackWeLoveToolStripMenuItem});
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new System.Drawing.Size(659, 24);
            this.msMain.TabIndex = 16;
            this.msMain.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miParseLogs,
            this.miRealTime,
            this.miPublish,
            this.toolStripSeparator1,
            this.miAddLogFile,
            this.miRemoveLogFile,
            this.miSaveULFLog,
            this.toolStripSeparator2,
            this.miSetGameFolders});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // miParseLogs
            // 
            this.miParseLogs.Name = "miParseLogs";
            this.miParseLogs.Size = new System.Drawing.Size(194, 22);
            this.miParseLogs.Text = "&Parse logs";
            this.miParseLogs.Click += new System.EventHandler(this.bParseLogs_Click);
            // 
            // miRealTime
            // 
            this.miRealTime.Name = "miRealTime";
            this.miRealTime.Size = new System.Drawing.Size(194, 22);
            this.miRealTime.Text = "&Realtime && Minimal UI";
            this.miRealTime.Click += new System.EventHandler(this.miRealTime_Click);
            // 
            // miPublish
            // 
            this.miPublish.Name = "miPublish";
            this.miPublish.Size = new System.Drawing.Size(194, 22);
            this.miPublish.Text = "Publish";
            this.miPublish.Click += new System.EventHandler(this.bPublishLogs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(191, 6);
            // 
            // miAddLogFile
            // 
            this.miAddLogFile.Name = "miAddLogFile";
            this.miAddLogFile.Size = new System.Drawing.Size(194, 22);
            this.miAddLogFile.Text = "&Add log file";
            this.miAddLogFile.Click += new System.EventHandler(this.bAddLogFile_Click);
            // 
            // miRemoveLogFile
            // 
            this.miRemoveLogFile.Name = "miRemoveLogFile";
            this.miRemoveLogFile.Size = new System.Drawing.Size(194, 22);
            this.miRemoveLogFile.Text = "Re&move log file";
            this.miRemoveLogFile.Click += new System.EventHandler(this.bRemoveLogFile_Click);
            // 
            // miSaveULFLog
            // 
            this.miSaveULFLog.Name = "miSaveULFLog";
            this.miSaveULFLog.Size = new System.Drawing.Size(194, 22);
            this.miSaveULFLog.Text = "Save Combat Log";
            this.miSaveULFLog.Click += new System.EventHandler(this.miSaveULFLog_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(191, 6);
            // 
            // miSetGameFolders
            // 
            this.miSetGameFolders.Name = "miSetGameFolders";
            this.miSetGameFolders.Size = new System.Drawing.Size(194, 22);
            this.miSetGameFolders.Text = "Set game folders";
            this.miSetGameFolders.Click += new System.EventHandler(this.miSetGameFolders_Click);
            // 
            // localDatabaseToolStripMenuItem
            // 
            this.localDatabaseToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miViewEntityList,
            this.miDeleteLocalDB,
            this.viewLogsInMemoryToolStripMenuItem});
            this.localDatabaseToolStripMenuItem.Name = "localDatabaseToolStripMenuItem";
            this.localDatabaseToolStripMenuItem.Size = new System.Drawing.Size(98, 20);
            this.localDatabaseToolStripMenuItem.Text = "Local Database";
            // 
            // miViewEntityList
            // 
            this.miViewEntityList.Name = "miViewEntityList";
            this.miViewEntityList.Size = new System.Drawing.Size(185, 22);
            this.miViewEntityList.Text = "View entity list";
            this.miViewEntityList.Click += new System.EventHandler(this.miViewEntityList_Click);
            // 
            // miDeleteLocalDB
            // 
            this.miDeleteLocalDB.Name = "miDeleteLocalDB";
            this.miDeleteLocalDB.Size = new System.Drawing.Size(185, 22);
            this.miDeleteLocalDB.Text = "Delete local DB";
            this.miDeleteLocalDB.Click += new System.EventHandler(this.miDeleteLocalDB_Click);
            // 
            // viewLogsInMemoryToolStripMenuItem
            // 
            this.viewLogsInMemoryToolStripMenuItem.Name = "viewLogsInMemoryToolStripMenuItem";
            this.viewLogsInMemoryToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.viewLogsInMemoryToolStripMenuItem.Text = "View logs in memory";
            this.viewLogsInMemoryToolStripMenuItem.Click += new System.EventHandler(this.viewLogsInMemoryToolStripMenuItem_Click);
            // 
            // miParserLanguage
            // 
            this.miParserLanguage.Name = "miParserLanguage";
            this.miParserLanguage.Size = new System.Drawing.Size(103, 20);
            this.miParserLanguage.Text = "Parser language";
            // 
            // miGame
            // 
            this.miGame.Name = "miGame";
            this.miGame.Size = new System.Drawing.Size(50, 20);
            this.miGame.Text = "Game";
            // 
            // feedbackWeLoveToolStripMenuItem
            // 
            this.feedbackWeLoveToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.feedbackWeLoveToolStripMenuItem.ForeColor = System.Drawing.Color.Blue;
            this.feedbackWeLoveToolStripMenuItem.Name = "feedbackWeLoveToolStripMenuItem";
            this.feedbackWeLoveToolStripMenuItem.Size = new System.Drawing.Size(135, 20);
            this.feedbackWeLoveToolStripMenuItem.Text = "Feedback ( We love it)";
            this.feedbackWeLoveToolStripMenuItem.Click += new System.EventHandler(this.feedbackWeLoveToolStripMenuItem_Click);
            // 
            // tbReports
            // 
            this.tbReports.Location = new System.Drawing.Point(4, 22);
            this.tbReports.Name = "tbReports";
            this.tbReports.Padding = new System.Windows.Forms.Padding(3);
            this.tbReports.Size = new System.Drawing.Size(612, 507);
            this.tbReports.TabIndex = 5;
            this.tbReports.Text = "Reports";
            this.tbReports.UseVisualStyleBackColor = true;
            // 
            // gBackgroundWorkerErrorReports
            // 
            this.gBackgroundWorkerErrorReports.DoWork += new System.ComponentModel.DoWorkEventHandler(this.gBackgroundWorkerErrorReports_DoWork);
            // 
            // MainWindow
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(659, 587);
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.StatusStrip);
            this.Controls.Add(this.msMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msMain;
            this.MaximizeBox = false;
            this.Name = "MainWindow";
            this.Text = "GuildStats.NET";
            this.Activated += new System.EventHandler(this.MainWindow_Activated);
            this.StatusStrip.ResumeLayout(false);
            this.StatusStrip.PerformLayout();
            this.tbStats.ResumeLayout(false);
            this.pStatsLeftSide.Panel1.ResumeLayout(false);
            this.pStatsLeftSide.Panel1.PerformLayout();
            this.pStatsLeftSide.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pStatsLeftSide)).EndInit();
            this.pStatsLeftSide.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgEntityLists)).EndInit();
            this.pStatsRightSide.ResumeLayout(false);
            this.pStatsRightSide.PerformLayout();
            this.gbStatsReports.ResumeLayout(false);
            this.gbStatsReports.PerformLayout();
            this.pAbilityRadioButtons.ResumeLayout(false);
            this.pAbilityRadioButtons.PerformLayout();
            this.tbSettings.ResumeLayout(false);
            this.tbSettings.PerformLayout();
            this.gbCharacterName.ResumeLayout(false);
            this.gbCharacterName.PerformLayout();
            this.gbLogSync.ResumeLayout(false);
            this.gbLogSync.PerformLayout();
            this.tcSettings.ResumeLayout(false);
            this.tabStatsSettings.ResumeLayout(false);
            this.tabStatsSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nsTopXDisplayNum)).EndInit();
            this.tabDebug.ResumeLayout(false);
            this.tabDebug.PerformLayout();
            this.tabPlugins.ResumeLayout(false);
            this.tabPlugins.PerformLayout();
            this.tcMain.ResumeLayout(false);
            this.tbEvents.ResumeLayout(false);
            this.tbEvents.PerformLayout();
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
