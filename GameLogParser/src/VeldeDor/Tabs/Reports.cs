/*
 * Builds chat reports from parsed combat logs: the user picks an encounter, a target and, for
 * Rift, a report type, and the report goes to the clipboard. Encounter entries arrive through
 * callbacks on the shared encounter list, which the constructor subscribes and Reports_Disposed
 * unsubscribes. UpdateContent runs on mouse enter and on focus, and refreshes the game-specific
 * options and the grid of raid members. Clicking a row in that grid copies the player's name into
 * the target box. The Report button combines the encounter ID, the target name and the channel
 * buttons, then passes them to the AoC or Rift report generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GameLogParser;
using SolreRen.UtilityClasses;
using GuildStats_Shared_All;

namespace VeldeDor.Tabs
{
    /// <summary>
    /// Designer-built form whose encounter list is filled through callbacks that move to the UI
    /// thread before they touch any control.
    /// </summary>
    public class Reports : Form
    {
        /// <summary>
        /// InitializeComponent never assigns this, so Dispose finds it null and only the base
        /// disposal runs.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label lReportsWhatEncounter;
        /// <summary>
        /// Holds the Everything entry followed by one line per encounter, and selecting a line sets
        /// gReportsEncounterID.
        /// </summary>
        private ListBox lbReportsEncounters;
        /// <summary>
        /// Rows of class icon and name for raid members, and clicking a row copies its name into
        /// the target box.
        /// </summary>
        private DataGridView dgReportsRaid;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private Button bReportIngameAllWisper;
        private RadioButton rbReportRaidorGroup;
        private RadioButton rbReportGuild;
        private Label lReportsReportInWisper;
        /// <summary>
        /// Any non-empty text here makes the report a whisper (Tell), whatever the channel buttons
        /// say.
        /// </summary>
        private TextBox tbReportsTargetPlayer;
        private Label lReportsOrSelectInParty;
        private SplitContainer splitContainer1;
        private LinkLabel llReportsReadOnline;
        private RadioButton rbIngameToFacebook;
        private GroupBox gbReportType;
        private RadioButton rbDmgDone;
        private RadioButton rbDmgTaken;
        private RadioButton rbHealingDone;
        private RadioButton rbHealingTaken;
        private RadioButton rbCurrentChannel;

        /// <summary>
        /// Time of the last rebuild pass in UpdateContent, used for its one-second throttle;
        /// seeding it at construction makes calls in the form's first second return early.
        /// </summary>
        DateTime gLastReportsTime;
        /// <summary>
        /// Raid size at the last grid rebuild. Because it starts at 0, an empty raid list never
        /// triggers a rebuild, while a raid of five does on the first pass.
        /// </summary>
        int gLastPartySize;
        /// <summary>
        /// Encounter ID handed to the generators; -1 stands for the Everything entry and stays in
        /// place until the user selects a line.
        /// </summary>
        int gReportsEncounterID = -1;
        /// <summary>
        /// Tooltip used to show warnings and results next to the Report button.
        /// </summary>
        Utils.ExtendedToolTip gToolTip;
        /// <summary>
        /// Log count seen on the last rebuild pass; UpdateContent skips its work while the count is
        /// unchanged.
        /// </summary>
        int gLastLogCount;
        /// <summary>
        /// True from the start of a rebuild pass in UpdateContent until its end.
        /// </summary>
        bool IsBuildingList = false;

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base form release its
        /// controls.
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
        /// Lays out the left panel with the target box, channel buttons, report type group and raid
        /// grid, and the right panel with the encounter list and help link. The four channel radio
        /// buttons sit directly in the left panel, so Windows Forms lets only one of them be
        /// checked at a time. The report type buttons form a separate group inside gbReportType.
        /// Current channel and Damage done start out checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.lReportsWhatEncounter = new Label();
            this.lbReportsEncounters = new ListBox();
            this.dgReportsRaid = new DataGridView();
            this.dataGridViewImageColumn1 = new DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.bReportIngameAllWisper = new Button();
            this.rbReportRaidorGroup = new RadioButton();
            this.rbReportGuild = new RadioButton();
            this.lReportsReportInWisper = new Label();
            this.tbReportsTargetPlayer = new TextBox();
            this.lReportsOrSelectInParty = new Label();
            this.splitContainer1 = new SplitContainer();
            this.gbReportType = new GroupBox();
            this.rbHealingTaken = new RadioButton();
            this.rbHealingDone = new RadioButton();
            this.rbDmgTaken = new RadioButton();
            this.rbDmgDone = new RadioButton();
            this.rbIngameToFacebook = new RadioButton();
            this.llReportsReadOnline = new LinkLabel();
            this.rbCurrentChannel = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgReportsRaid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbReportType.SuspendLayout();
            this.SuspendLayout();
            // 
            // lReportsWhatEncounter
            // 
            this.lReportsWhatEncounter.AutoSize = true;
            this.lReportsWhatEncounter.Location = new System.Drawing.Point(3, 28);
            this.lReportsWhatEncounter.Name = "lReportsWhatEncounter";
            this.lReportsWhatEncounter.Size = new System.Drawing.Size(207, 13);
            this.lReportsWhatEncounter.TabIndex = 40;
            this.lReportsWhatEncounter.Text = "What encounter do you want a report from";
            // 
            // lbReportsEncounters
            // 
            this.lbReportsEncounters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbReportsEncounters.FormattingEnabled = true;
            this.lbReportsEncounters.Location = new System.Drawing.Point(3, 43);
            this.lbReportsEncounters.Name = "lbReportsEncounters";
            this.lbReportsEncounters.Size = new System.Drawing.Size(294, 420);
            this.lbReportsEncounters.TabIndex = 39;
            this.lbReportsEncounters.SelectedIndexChanged += new EventHandler(this.lbReportsEncounters_SelectedIndexChanged);
            // 
            // dgReportsRaid
            // 
            this.dgReportsRaid.AllowUserToAddRows = false;
            this.dgReportsRaid.AllowUserToDeleteRows = false;
            this.dgReportsRaid.AllowUserToResizeColumns = false;
            this.dgReportsRaid.AllowUserToResizeRows = false;
            this.dgReportsRaid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.dgReportsRaid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgReportsRaid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dgReportsRaid.BackgroundColor = System.Drawing.Color.White;
            this.dgReportsRaid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dgReportsRaid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dgReportsRaid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgReportsRaid.ColumnHeadersVisible = false;
            this.dgReportsRaid.Columns.AddRange(new DataGridViewColumn[] {
                this.dataGridViewImageColumn1,
                this.dataGridViewTextBoxColumn1,
                this.dataGridViewTextBoxColumn2,
                this.dataGridViewTextBoxColumn3});
            this.dgReportsRaid.Location = new System.Drawing.Point(0, 149);
            this.dgReportsRaid.Margin = new Padding(3, 0, 3, 0);
            this.dgReportsRaid.MultiSelect = false;
            this.dgReportsRaid.Name = "dgReportsRaid";
            this.dgReportsRaid.ReadOnly = true;
            this.dgReportsRaid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dgReportsRaid.RowHeadersVisible = false;
            this.dgReportsRaid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgReportsRaid.ScrollBars = ScrollBars.Vertical;
            this.dgReportsRaid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgReportsRaid.ShowCellErrors = false;
            this.dgReportsRaid.ShowEditingIcon = false;
            this.dgReportsRaid.Size = new System.Drawing.Size(289, 314);
            this.dgReportsRaid.TabIndex = 52;
            this.dgReportsRaid.CellContentClick += new DataGridViewCellEventHandler(this.dgReportsRaid_CellContentClick);
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewImageColumn1.FillWeight = 20F;
            this.dataGridViewImageColumn1.HeaderText = "Ent icon";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            this.dataGridViewImageColumn1.Resizable = DataGridViewTriState.False;
            this.dataGridViewImageColumn1.Width = 5;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.FillWeight = 20F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Ent name";
            this.dataGridViewTextBoxColumn1.MaxInputLength = 128;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.Width = 5;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn2.FillWeight = 20F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Ent damage";
            this.dataGridViewTextBoxColumn2.MaxInputLength = 128;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.Width = 5;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn3.FillWeight = 20F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Ent damge pros";
            this.dataGridViewTextBoxColumn3.MaxInputLength = 128;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 5;
            // 
            // bReportIngameAllWisper
            // 
            this.bReportIngameAllWisper.Location = new System.Drawing.Point(128, 12);
            this.bReportIngameAllWisper.Name = "bReportIngameAllWisper";
            this.bReportIngameAllWisper.Size = new System.Drawing.Size(71, 33);
            this.bReportIngameAllWisper.TabIndex = 50;
            this.bReportIngameAllWisper.Text = "Report";
            this.bReportIngameAllWisper.UseVisualStyleBackColor = true;
            this.bReportIngameAllWisper.Click += new EventHandler(this.bReportIngameAllWisper_Click);
            // 
            // rbReportRaidorGroup
            // 
            this.rbReportRaidorGroup.AutoSize = true;
            this.rbReportRaidorGroup.Location = new System.Drawing.Point(6, 83);
            this.rbReportRaidorGroup.Name = "rbReportRaidorGroup";
            this.rbReportRaidorGroup.Size = new System.Drawing.Size(89, 17);
            this.rbReportRaidorGroup.TabIndex = 49;
            this.rbReportRaidorGroup.Text = "Raid or group";
            this.rbReportRaidorGroup.UseVisualStyleBackColor = true;
            this.rbReportRaidorGroup.CheckedChanged += new EventHandler(this.rbReportRaidorGroup_CheckedChanged);
            // 
            // rbReportGuild
            // 
            this.rbReportGuild.AutoSize = true;
            this.rbReportGuild.Location = new System.Drawing.Point(6, 67);
            this.rbReportGuild.Name = "rbReportGuild";
            this.rbReportGuild.Size = new System.Drawing.Size(49, 17);
            this.rbReportGuild.TabIndex = 48;
            this.rbReportGuild.Text = "Guild";
            this.rbReportGuild.UseVisualStyleBackColor = true;
            this.rbReportGuild.CheckedChanged += new EventHandler(this.rbReportGuild_CheckedChanged);
            // 
            // lReportsReportInWisper
            // 
            this.lReportsReportInWisper.AutoSize = true;
            this.lReportsReportInWisper.Location = new System.Drawing.Point(3, 9);
            this.lReportsReportInWisper.Name = "lReportsReportInWisper";
            this.lReportsReportInWisper.Size = new System.Drawing.Size(121, 13);
            this.lReportsReportInWisper.TabIndex = 47;
            this.lReportsReportInWisper.Text = "Report to another player";
            // 
            // tbReportsTargetPlayer
            // 
            this.tbReportsTargetPlayer.Location = new System.Drawing.Point(6, 25);
            this.tbReportsTargetPlayer.Name = "tbReportsTargetPlayer";
            this.tbReportsTargetPlayer.Size = new System.Drawing.Size(116, 20);
            this.tbReportsTargetPlayer.TabIndex = 46;
            this.tbReportsTargetPlayer.TextChanged += new EventHandler(this.tbReportsTargetPlayer_TextChanged);
            // 
            // lReportsOrSelectInParty
            // 
            this.lReportsOrSelectInParty.AutoSize = true;
            this.lReportsOrSelectInParty.Location = new System.Drawing.Point(3, 136);
            this.lReportsOrSelectInParty.Name = "lReportsOrSelectInParty";
            this.lReportsOrSelectInParty.Size = new System.Drawing.Size(183, 13);
            this.lReportsOrSelectInParty.TabIndex = 45;
            this.lReportsOrSelectInParty.Text = "Or select a player from your party/raid";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.rbCurrentChannel);
            this.splitContainer1.Panel1.Controls.Add(this.gbReportType);
            this.splitContainer1.Panel1.Controls.Add(this.rbIngameToFacebook);
            this.splitContainer1.Panel1.Controls.Add(this.dgReportsRaid);
            this.splitContainer1.Panel1.Controls.Add(this.bReportIngameAllWisper);
            this.splitContainer1.Panel1.Controls.Add(this.lReportsOrSelectInParty);
            this.splitContainer1.Panel1.Controls.Add(this.rbReportGuild);
            this.splitContainer1.Panel1.Controls.Add(this.rbReportRaidorGroup);
            this.splitContainer1.Panel1.Controls.Add(this.tbReportsTargetPlayer);
            this.splitContainer1.Panel1.Controls.Add(this.lReportsReportInWisper);
            this.splitContainer1.Panel2.Controls.Add(this.llReportsReadOnline);
            this.splitContainer1.Panel2.Controls.Add(this.lReportsWhatEncounter);
            this.splitContainer1.Panel2.Controls.Add(this.lbReportsEncounters);
            this.splitContainer1.Size = new System.Drawing.Size(596, 469);
            this.splitContainer1.SplitterDistance = 292;
            this.splitContainer1.TabIndex = 53;
            // 
            // gbReportType
            // 
            this.gbReportType.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.gbReportType.Controls.Add(this.rbHealingTaken);
            this.gbReportType.Controls.Add(this.rbHealingDone);
            this.gbReportType.Controls.Add(this.rbDmgTaken);
            this.gbReportType.Controls.Add(this.rbDmgDone);
            this.gbReportType.Location = new System.Drawing.Point(128, 51);
            this.gbReportType.Name = "gbReportType";
            this.gbReportType.Size = new System.Drawing.Size(161, 82);
            this.gbReportType.TabIndex = 41;
            this.gbReportType.TabStop = false;
            this.gbReportType.Text = "Report type";
            // 
            // rbHealingTaken
            // 
            this.rbHealingTaken.AutoSize = true;
            this.rbHealingTaken.Location = new System.Drawing.Point(7, 62);
            this.rbHealingTaken.Name = "rbHealingTaken";
            this.rbHealingTaken.Size = new System.Drawing.Size(91, 17);
            this.rbHealingTaken.TabIndex = 3;
            this.rbHealingTaken.TabStop = true;
            this.rbHealingTaken.Text = "Healing taken";
            this.rbHealingTaken.UseVisualStyleBackColor = true;
            // 
            // rbHealingDone
            // 
            this.rbHealingDone.AutoSize = true;
            this.rbHealingDone.Location = new System.Drawing.Point(7, 47);
            this.rbHealingDone.Name = "rbHealingDone";
            this.rbHealingDone.Size = new System.Drawing.Size(88, 17);
            this.rbHealingDone.TabIndex = 2;
            this.rbHealingDone.TabStop = true;
            this.rbHealingDone.Text = "Healing done";
            this.rbHealingDone.UseVisualStyleBackColor = true;
            // 
            // rbDmgTaken
            // 
            this.rbDmgTaken.AutoSize = true;
            this.rbDmgTaken.Location = new System.Drawing.Point(7, 32);
            this.rbDmgTaken.Name = "rbDmgTaken";
            this.rbDmgTaken.Size = new System.Drawing.Size(95, 17);
            this.rbDmgTaken.TabIndex = 1;
            this.rbDmgTaken.TabStop = true;
            this.rbDmgTaken.Text = "Damage taken";
            this.rbDmgTaken.UseVisualStyleBackColor = true;
            // 
            // rbDmgDone
            // 
            this.rbDmgDone.AutoSize = true;
            this.rbDmgDone.Checked = true;
            this.rbDmgDone.Location = new System.Drawing.Point(7, 16);
            this.rbDmgDone.Name = "rbDmgDone";
            this.rbDmgDone.Size = new System.Drawing.Size(92, 17);
            this.rbDmgDone.TabIndex = 0;
            this.rbDmgDone.TabStop = true;
            this.rbDmgDone.Text = "Damage done";
            this.rbDmgDone.UseVisualStyleBackColor = true;
            // 
            // rbIngameToFacebook
            // 
            this.rbIngameToFacebook.AutoSize = true;
            this.rbIngameToFacebook.Location = new System.Drawing.Point(6, 99);
            this.rbIngameToFacebook.Name = "rbIngameToFacebook";
            this.rbIngameToFacebook.Size = new System.Drawing.Size(123, 17);
            this.rbIngameToFacebook.TabIndex = 54;
            this.rbIngameToFacebook.Text = "Ingame to Facebook";
            this.rbIngameToFacebook.UseVisualStyleBackColor = true;
            // 
            // llReportsReadOnline
            // 
            this.llReportsReadOnline.AutoSize = true;
            this.llReportsReadOnline.Location = new System.Drawing.Point(203, 9);
            this.llReportsReadOnline.Name = "llReportsReadOnline";
            this.llReportsReadOnline.Size = new System.Drawing.Size(94, 13);
            this.llReportsReadOnline.TabIndex = 38;
            this.llReportsReadOnline.TabStop = true;
            this.llReportsReadOnline.Text = "Read about online";
            this.llReportsReadOnline.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llReportsReadOnline.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llReportsReadOnline_LinkClicked);
            // 
            // rbCurrentChannel
            // 
            this.rbCurrentChannel.AutoSize = true;
            this.rbCurrentChannel.Checked = true;
            this.rbCurrentChannel.Location = new System.Drawing.Point(6, 53);
            this.rbCurrentChannel.Name = "rbCurrentChannel";
            this.rbCurrentChannel.Size = new System.Drawing.Size(100, 17);
            this.rbCurrentChannel.TabIndex = 55;
            this.rbCurrentChannel.TabStop = true;
            this.rbCurrentChannel.Text = "Current channel";
            this.rbCurrentChannel.UseVisualStyleBackColor = true;
            // 
            // Reports
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 469);
            this.Controls.Add(this.splitContainer1);
            this.Name = "Reports";
            this.Text = "Form1";
            this.MouseEnter += new EventHandler(this.Reports_MouseEnter);
            ((System.ComponentModel.ISupportInitialize)(this.dgReportsRaid)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gbReportType.ResumeLayout(false);
            this.gbReportType.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent must run first so the controls exist before any encounter callback
        /// tries to fill the list.
        /// </summary>
        public Reports()
        {
            this.InitializeComponent();
            gLastReportsTime = DateTime.Now;
            gToolTip = new VeldeDor.Utils.ExtendedToolTip();
            // Enter is wired here, not in InitializeComponent, and both Enter and MouseEnter lead
            // to UpdateContent.
            this.Enter += new EventHandler(this.Reports_Enter);
            // The form subscribes to the shared encounter list's callbacks with Delegate.Combine
            // so other subscribers stay attached. They must be removed again in Reports_Disposed,
            // or the list keeps calling into a disposed form.
            EntityLists.gEncounterList.cbEncounterAdded = (GameLogParser.Lists.EncounterList.dEncounterAdded)System.Delegate.Combine(EntityLists.gEncounterList.cbEncounterAdded, new GameLogParser.Lists.EncounterList.dEncounterAdded(EncounterAdded));
            EntityLists.gEncounterList.cbEncounterListCleared = (GameLogParser.Lists.EncounterList.NoParms)System.Delegate.Combine(EntityLists.gEncounterList.cbEncounterListCleared, new GameLogParser.Lists.EncounterList.NoParms(EncounterListCleared));
            this.Disposed += new EventHandler(Reports_Disposed);
        }

        /// <summary>
        /// Runs when the form is disposed and undoes the two subscriptions made in the constructor.
        /// </summary>
        private void Reports_Disposed(object sender, EventArgs e)
        {
            // Delegate.Remove matches on target and method, so a new delegate over the same method
            // removes the one added in the constructor.
            EntityLists.gEncounterList.cbEncounterAdded = (GameLogParser.Lists.EncounterList.dEncounterAdded)System.Delegate.Remove(EntityLists.gEncounterList.cbEncounterAdded, new GameLogParser.Lists.EncounterList.dEncounterAdded(EncounterAdded));
            EntityLists.gEncounterList.cbEncounterListCleared = (GameLogParser.Lists.EncounterList.NoParms)System.Delegate.Remove(EntityLists.gEncounterList.cbEncounterListCleared, new GameLogParser.Lists.EncounterList.NoParms(EncounterListCleared));
        }

        /// <summary>
        /// Empties the encounter list box when the shared list is cleared. gReportsEncounterID is
        /// not touched, so it keeps the last selected value until another line is picked.
        /// </summary>
        void EncounterListCleared()
        {
            // Callbacks can arrive from the parser thread. Invoke marshals them to the UI thread
            // and blocks the caller until the list box is updated.
            if (InvokeRequired)
            {
                // Calls this same method again through Invoke, so the else branch runs on the UI
                // thread.
                GameLogParser.Lists.EncounterList.NoParms rd = new GameLogParser.Lists.EncounterList.NoParms(EncounterListCleared);
                Invoke(rd);
            }
            else
            {
                // A callback can still be delivered while the form is being torn down, and
                // touching the controls then would throw.
                if (!this.IsDisposed)
                {
                    if (lbReportsEncounters == null || lbReportsEncounters.Items == null)
                    {
                        return;
                    }
                    lbReportsEncounters.Items.Clear();
                }
            }
        }

        /// <summary>
        /// Appends one line per new encounter. The text is built from the record looked up by
        /// EncounterID, and EncounterName is only passed along when the call is marshalled.
        /// </summary>
        void EncounterAdded(string EncounterName, int EncounterID)
        {
            if (InvokeRequired)
            {
                GameLogParser.Lists.EncounterList.dEncounterAdded rd = new GameLogParser.Lists.EncounterList.dEncounterAdded(EncounterAdded);
                // Arguments follow the delegate's parameter order: name first, then ID.
                object[] objs = { EncounterName, EncounterID };
                Invoke(rd, objs);
            }
            else
            {
                // The "Everything" entry is added before the first encounter whenever the list is
                // empty, including after a clear, so it always sits at index 0.
                if (lbReportsEncounters.Items.Count == 0)
                {
                    lbReportsEncounters.Items.Add("Everything");
                }
                stEncounter enc = EntityLists.gEncounterList.GetItem(EncounterID);
                // Duration is end minus start. For example, an encounter from 20:10:00 to 20:14:30
                // gives 4 minutes 30 seconds, which GetTimeSpanString formats for the end of the
                // line.
                TimeSpan ts = enc.EndTime - enc.StartTime;
                string str = enc.StartTime.ToShortTimeString() + " - " + enc.Name + " - " + UIUtils.GetTimeSpanString(ts);
                lbReportsEncounters.Items.Add(str);
            }
        }

        /// <summary>
        /// Refreshes the game-specific controls and, when the party filter is on, the raid grid. It
        /// returns early unless a second has passed since the last pass, at least one log is loaded
        /// and the log count has changed. Most mouse movements therefore cost only these checks.
        /// </summary>
        public void UpdateContent()
        {
            // IsBuildingList stops re-entry, since this.Update() below pumps paint messages while
            // the list is being rebuilt.
            if (!IsBuildingList)
            {
                TimeSpan ts = DateTime.Now - gLastReportsTime;
                // Mouse enter and focus both call this method, so rebuilds are throttled to at
                // most one per second.
                if (ts.TotalSeconds < 1) return;
                if (MainWindow.gLogStorage.Logs.Count == 0) return; //Wait with this stuff until we display it
                // The rebuild is skipped unless the log count changed since the last pass.
                if (gLastLogCount == MainWindow.gLogStorage.Logs.Count) return; //No need to redo this if we dont have new content
            }
            else
            {
                return;
            }
            IsBuildingList = true;

            switch (LocalDB.Settings.SelectedGame)
            {
                // The report type group and the Facebook option only apply to Rift. For other
                // games they are hidden, and the AoC generator always reports all stats.
                case eGame.AoC:
                case eGame.SecretWorld:
                    rbIngameToFacebook.Visible = false;
                    gbReportType.Visible = false;
                    break;

                case eGame.Rift:
                    rbIngameToFacebook.Visible = true;
                    gbReportType.Visible = true;
                    break;
            }

            // The log count is recorded before the grid is rebuilt, so later calls with no new
            // logs return early.
            gLastLogCount = MainWindow.gLogStorage.Logs.Count;

            this.Update();
            // The throttle clock restarts only on a pass that got this far, and the early returns
            // above leave it unchanged.
            gLastReportsTime = DateTime.Now;

            // The grid is only rebuilt when the raid size changes and the party filter is on. A
            // roster swap that keeps the same size leaves the old names in place.
            if (gLastPartySize != EntityLists.gRaidList.Count && LocalDB.Settings.FilterSettings.PartyFilter)
            {
                // For example, a raid growing from 5 to 6 members with the filter on is rebuilt
                // here, and the next call sees 6 and skips this block.
                gLastPartySize = EntityLists.gRaidList.Count;
                // Layout is suspended while rows are cleared and added again, and resumed after
                // the loop.
                dgReportsRaid.SuspendLayout();
                dgReportsRaid.Rows.Clear();
                // Names are gathered into a temporary list first so they can be sorted before any
                // row is added.
                System.Collections.ArrayList al = new System.Collections.ArrayList();
                for (int i = 0; i < EntityLists.gRaidList.Count; i++)
                {
                    string str = EntityLists.GetEntityName(EntityLists.gRaidList.GetItem(i));
                    al.Add(str);
                }
                // Names are sorted case-insensitively, so "alice" and "Bob" list in that order.
                al.Sort(new System.Collections.CaseInsensitiveComparer());
                for (int i = 0; i < al.Count; i++)
                {
                    string str = (string)al[i];
                    // Empty names are skipped after the sort, so the grid can have fewer rows than
                    // the raid list.
                    if (!string.IsNullOrEmpty(str))
                    {
                        // The lookup key is the name's hash code, so identical names resolve to
                        // the same entity.
                        stEntityInfo ei = EntityLists.GetEntityInformation(ref str, str.GetHashCode(), false);
                        // The icon depends on the entity's class and the selected game, and fills
                        // the image column.
                        System.Drawing.Bitmap bmp = UIUtils.GetClassIcon(ei, LocalDB.Settings.SelectedGame);
                        // Only the icon and name columns receive values, so the two remaining
                        // columns stay empty.
                        object[] values = { bmp, str };
                        dgReportsRaid.Rows.Add(values);
                    }
                }
                dgReportsRaid.ResumeLayout();
                // The temporary list is emptied and shrunk once every name has been added as a
                // row.
                al.Clear();
                al.TrimToSize();
            }
            IsBuildingList = false;
        }

        /// <summary>
        /// Hovering over the form triggers the throttled refresh.
        /// </summary>
        private void Reports_MouseEnter(object sender, System.EventArgs e)
        {
            UpdateContent();
        }

        /// <summary>
        /// Focus entering the form triggers the same throttled refresh.
        /// </summary>
        private void Reports_Enter(object sender, System.EventArgs e)
        {
            UpdateContent();
        }

        /// <summary>
        /// Generates a report for the selected encounter and target, puts it on the clipboard and
        /// shows the outcome in a tooltip on the button.
        /// </summary>
        private void bReportIngameAllWisper_Click(object sender, EventArgs e)
        {
            if (LocalDB.Settings.SelectedGame == eGame.AoC ||
                LocalDB.Settings.SelectedGame == eGame.SecretWorld)
            {
                // For AoC and Secret World the report is dropped when UIUtils.CanDoIngameReports
                // returns false.
                if (VeldeDor.UIUtils.CanDoIngameReports() == false)
                    return;
            }

            // The current channel option starts checked, so this warning shows only after every
            // option has been cleared by typing a name or by the handlers below.
            if (tbReportsTargetPlayer.Text.Length == 0 &&
                !rbReportGuild.Checked &&
                !rbReportRaidorGroup.Checked &&
                !rbIngameToFacebook.Checked &&
                !rbCurrentChannel.Checked)
            {
                gToolTip.Show("You need to either select a player or channel to report to", bReportIngameAllWisper);
                return;
            }
            // The button is disabled during generation so a second click cannot start another
            // report. It is only re-enabled if generation returns normally.
            bReportIngameAllWisper.Enabled = false;

            // Tell is the fallback. A typed player name always wins over any checked radio button.
            IngameReports.eReportChannel rChannel = IngameReports.eReportChannel.Tell;
            // With no name typed, the checked channel button decides. Because these buttons share
            // one container, at most one can be checked, and GroupOrRaid covers the case where the
            // raid button or none is checked.
            if (!string.IsNullOrEmpty(tbReportsTargetPlayer.Text))
            {
                //This field takes precedence over other settings
                rChannel = IngameReports.eReportChannel.Tell;
            }
            else if (rbCurrentChannel.Checked)
            {
                rChannel = IngameReports.eReportChannel.CurrentChannel;
            }
            else if (rbReportGuild.Checked)
            {
                rChannel = IngameReports.eReportChannel.Guild;
            }
            else if (rbIngameToFacebook.Checked)
            {
                rChannel = IngameReports.eReportChannel.IngameToFacebook;
            }
            else
            {
                rChannel = IngameReports.eReportChannel.GroupOrRaid;
            }

            switch (LocalDB.Settings.SelectedGame)
            {
                case eGame.AoC:
                case eGame.SecretWorld:
                    // AoC and Secret World share one generator, built from the selected game's
                    // folder and the current stats filter settings.
                    IngameReports.AoCGenerateIngameReport aoc = new IngameReports.AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                    // -1 is passed when the Everything line was chosen or nothing has been
                    // selected yet.
                    aoc.CurrentEncounter = gReportsEncounterID;

                    // A target name is only passed for whispers, so a stale name in the box cannot
                    // leak into a channel report.
                    if (rChannel == IngameReports.eReportChannel.Tell)
                    {
                        aoc.TargetPlayerName = tbReportsTargetPlayer.Text;
                    }

                    // No result is read from this call, so the success tooltip below is shown
                    // after any normal return.
                    aoc.GenerateReport(GameLogParser.Stats.eStatsSortMethod.All, rChannel);
                    aoc = null;

                    gToolTip.Show("The report is in your clipboard, paste it ingame in the chat channel", bReportIngameAllWisper);
                    break;

                default:
                    // Every game other than AoC and Secret World uses the Rift generator, which
                    // reports one stat chosen by the report type buttons.
                    IngameReports.RiftGenerateIngameReport rift = new IngameReports.RiftGenerateIngameReport();
                    rift.CurrentEncounter = gReportsEncounterID;

                    if (rChannel == IngameReports.eReportChannel.Tell)
                    {
                        rift.TargetPlayerName = tbReportsTargetPlayer.Text;
                    }

                    // The report type buttons share a group box, so at most one of these branches
                    // runs. If none is checked, worked stays false and ErrorText is shown.
                    bool worked = false;
                    if (rbDmgDone.Checked)
                    {
                        worked = rift.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), rChannel, GameLogParser.Stats.eStatsSortMethod.DamageDone);
                    }
                    if (rbDmgTaken.Checked)
                    {
                        worked = rift.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), rChannel, GameLogParser.Stats.eStatsSortMethod.DamageTaken);
                    }
                    if (rbHealingDone.Checked)
                    {
                        worked = rift.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), rChannel, GameLogParser.Stats.eStatsSortMethod.HealingDone);
                    }
                    if (rbHealingTaken.Checked)
                    {
                        worked = rift.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), rChannel, GameLogParser.Stats.eStatsSortMethod.HealingTaken);
                    }

                    if (worked)
                    {
                        gToolTip.Show("The report is in your clipboard, paste it ingame in the chat channel", bReportIngameAllWisper);
                    }
                    else
                    {
                        gToolTip.Show(rift.ErrorText, bReportIngameAllWisper);
                    }
                    break;
            }

            bReportIngameAllWisper.Enabled = true;
        }

        private void dgReportsRaid_MouseUp(object sender, MouseEventArgs e)
        {
            var hittest = dgReportsRaid.HitTest(e.X, e.Y);
            var rowIdx = hittest.RowIndex;
            if (e.Button == System.Windows.Forms.MouseButtons.Left && rowIdx != -1)
            {
                DataGridViewRow drv = dgReportsRaid.Rows[rowIdx];
                // Cell 1 holds the name, and cell 0 holds the class icon.
                string playerName = (string)drv.Cells[1].Value;
                tbReportsTargetPlayer.Text = playerName;
            }
        }

        /// <summary>
        /// For example, selecting the third line (index 2) gives ID 1, and the Everything line
        /// gives -1.
        /// </summary>
        private void lbReportsEncounters_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbReportsEncounters.SelectedIndex == -1) return; //nothing selected

            // Index 0 of the list is the "Everything" entry, so it maps to ID -1 and encounter
            // rows map to their position minus one. This holds only while encounters are added in
            // ID order with none skipped.
            gReportsEncounterID = lbReportsEncounters.SelectedIndex - 1;
        }

        /// <summary>
        /// Opens the online help page about in-game reports.
        /// </summary>
        private void llReportsReadOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.reportsite.example/ingame-reports.aspx");
        }

        /// <summary>
        /// Copies the name in cell 1 of the selected row into the target box. The text change then
        /// unchecks the raid and guild buttons through tbReportsTargetPlayer_TextChanged.
        /// </summary>
        private void dgReportsRaid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click can land while no row is selected, and then there is no name to copy.
            if (dgReportsRaid.SelectedRows.Count == 0)
            {
                return;
            }
            string playerName = (string)dgReportsRaid.SelectedRows[0].Cells[1].Value;
            tbReportsTargetPlayer.Text = playerName;
        }

        /// <summary>
        /// Raised both when this button becomes checked and when it loses its check, and only the
        /// checked case does anything.
        /// </summary>
        private void rbReportRaidorGroup_CheckedChanged(object sender, EventArgs e)
        {
            if (rbReportRaidorGroup.Checked)
            {
                // Picking a channel clears the player name, because a non-empty name would
                // otherwise force a whisper.
                tbReportsTargetPlayer.Text = "";
            }
        }

        /// <summary>
        /// Works like the raid handler, for the guild button.
        /// </summary>
        private void rbReportGuild_CheckedChanged(object sender, EventArgs e)
        {
            if (rbReportGuild.Checked)
            {
                tbReportsTargetPlayer.Text = "";
            }
        }

        private void tbReportsTargetPlayer_TextChanged(object sender, EventArgs e)
        {
            // Clearing the box leaves the radio buttons alone. This handler runs again when the
            // channel handlers above empty the text.
            if (string.IsNullOrEmpty(tbReportsTargetPlayer.Text))
            {
                return;
            }

            // Typing a name unchecks raid and guild, but the current channel and Facebook options
            // stay checked. The name still takes precedence over them.
            rbReportRaidorGroup.Checked = false;
            rbReportGuild.Checked = false;
        }
    }
}
