/*
 * Provides a borderless settings form that turns global hotkeys on or off and binds one key to
 * each of three in-game report targets: guild, raid or group, and self. The enable checkbox drives
 * the state. When it is on, its handler enables the controls and calls InitGlobalHotkeys, which
 * creates the registrar and registers all three keys. When it is off, the handler disables the
 * controls and disposes the registrar, and either way the choice is saved to LocalDB.Settings.
 * Picking a radio button loads that target's stored key into the selector, and changing the key or
 * pressing Save re-registers it. Each hotkey callback builds an AoCGenerateIngameReport for the
 * selected encounter and sends it to its channel.
 */
using System;
using System.Windows.Forms;

using VeldeDor;

namespace VeldeDor.Tabs
{
    public class tabGlobalHotKeys
        : System.Windows.Forms.Form
    {
        /// <summary>
        /// Hotkey registrar; it is null whenever hotkeys are off, and cbKeySelectorValueChanged
        /// checks that before using it.
        /// </summary>
        SolreRen.GlobalHotKeys.GlobalHotkeys gGlobalHotkeys;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button bGlobalHotkeysSave;
        private System.Windows.Forms.RadioButton rbGlobalsReportToSelf;
        private System.Windows.Forms.RadioButton rbGlobalReportToGuild;
        private System.Windows.Forms.RadioButton rbGlobalsReportToRaid;
        private System.Windows.Forms.CheckBox cbGlobalHotkeys;
        private SolreRen.GlobalHotKeys.ShortcutKeySelector ksSelectHotKey;
        private LinkLabel llLearnMoreOnline;
        private ToolTip gTooltip;

        public tabGlobalHotKeys()
        {
            InitializeComponent();

            // Checking the box runs the CheckedChanged handler, which sets the hotkeys up
            cbGlobalHotkeys.Checked = LocalDB.Settings.GlobalHotKeys;
            // A stored value of false leaves the checkbox at its default, so no CheckedChanged
            // event fires; calling InitGlobalHotkeys then routes to the handler's off branch so
            // the controls still get disabled.
            if (!cbGlobalHotkeys.Checked)
                InitGlobalHotkeys();

            gTooltip.SetToolTip(llLearnMoreOnline, 
                "Global hotkeys was a feature added to VeldeDor to allow players to control GuildStats.NET while playing in" + Environment.NewLine + 
                "will generate a ingame report full screen. It in short allows you to click on a predefined button on your keyboard" + Environment.NewLine + 
                "and then GuildStats.NET for you to view or share depending on what hotkey you pressed." + Environment.NewLine + Environment.NewLine + "Click to learn more!!");
        }

        ~tabGlobalHotKeys()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the hotkey registrar before the base form is disposed; because it is declared
        /// with new, it runs only when called through a tabGlobalHotKeys reference.
        /// </summary>
        public new void Dispose()
        {
            if (gGlobalHotkeys != null)
            {
                gGlobalHotkeys.Dispose();
                gGlobalHotkeys = null;
            }

            base.Dispose();
        }

        #region Global Hotkeys

        /// <summary>
        /// Does nothing in a second running instance or when the selected game is not AoC. With the
        /// box unchecked it calls the checkbox handler instead, which disables the controls and
        /// saves false.
        /// </summary>
        void InitGlobalHotkeys()
        {
            if (MainWindow.gMultipleInstanceRunning)
                return;

            if (LocalDB.Settings.SelectedGame != GuildStats_Shared_All.eGame.AoC)
                return;

            if (cbGlobalHotkeys.Checked == false)
            {
                cbGlobalHotkeys_CheckedChanged(new System.Object(), new System.EventArgs());
                return;
            }

            gGlobalHotkeys = new SolreRen.GlobalHotKeys.GlobalHotkeys();
            ksSelectHotKey.cbValueChanged += new SolreRen.GlobalHotKeys.ShortcutKeySelector.NoParms(this.cbKeySelectorValueChanged);

            var tempKey = LocalDB.Settings.HotKeyReportToGuild;
            tempKey = LocalDB.Settings.HotKeyReportToRaid;
            tempKey = LocalDB.Settings.HotKeyReportToSelf;

            // Each register call needs gGlobalHotkeys, created above; a key that fails to register
            // is reset to its default and registered again.
            RegisterGlobalHotKeyIngameRaid();
            RegisterGlobalHotKeyIngameGuild();
            RegisterGlobalHotKeyIngameSelf();

            // Checking the guild button raises rbGlobalsReport_CheckedChanged, which loads the
            // stored guild key into the selector; if the button is already checked, no event
            // fires.
            rbGlobalReportToGuild.Checked = true;
        }

        /// <summary>
        /// The checkbox state decides everything here: on enables the four controls plus Save and
        /// registers the keys, off disables them and drops the registrar.
        /// </summary>
        void cbGlobalHotkeys_CheckedChanged(object sender, System.EventArgs e)
        {
            if (MainWindow.gMultipleInstanceRunning)
                return;

            if (cbGlobalHotkeys.Checked)
            {
                rbGlobalReportToGuild.Enabled = true;
                rbGlobalsReportToRaid.Enabled = true;
                rbGlobalsReportToSelf.Enabled = true;
                ksSelectHotKey.Enabled = true;

                bGlobalHotkeysSave.Enabled = true;

                InitGlobalHotkeys();
            }
            else
            {
                rbGlobalReportToGuild.Enabled = false;
                rbGlobalsReportToRaid.Enabled = false;
                rbGlobalsReportToSelf.Enabled = false;
                ksSelectHotKey.Enabled = false;

                bGlobalHotkeysSave.Enabled = false;

                // Clearing the field makes cbKeySelectorValueChanged return early until hotkeys
                // are enabled again.
                if(gGlobalHotkeys != null)
                    gGlobalHotkeys.Dispose();
                gGlobalHotkeys = null;
            }

            LocalDB.Settings.GlobalHotKeys = cbGlobalHotkeys.Checked;
        }

        /// <summary>
        /// All three radio buttons share this handler, and it also fires for the button being
        /// unchecked; the if-chain reads whichever button is checked now.
        /// </summary>
        void rbGlobalsReport_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbGlobalReportToGuild.Checked)
                ksSelectHotKey.SelectedHotKey = LocalDB.Settings.HotKeyReportToGuild;
            else if (rbGlobalsReportToRaid.Checked)
                ksSelectHotKey.SelectedHotKey = LocalDB.Settings.HotKeyReportToRaid;
            else if (rbGlobalsReportToSelf.Checked)
                ksSelectHotKey.SelectedHotKey = LocalDB.Settings.HotKeyReportToSelf;
        }

        /// <summary>
        /// Applies the selector's key to the target whose radio button is checked. The old key is
        /// unregistered before the setting is overwritten, because after the assignment the old
        /// value is no longer available. For example, with raid checked, the old raid key is
        /// released, the new one is stored, and RegisterGlobalHotKeyIngameRaid registers it.
        /// </summary>
        void cbKeySelectorValueChanged()
        {
            if (gGlobalHotkeys == null)
                return;

            if (rbGlobalReportToGuild.Checked)
            {
                gGlobalHotkeys.UnregisterHotKey(LocalDB.Settings.HotKeyReportToGuild);
                LocalDB.Settings.HotKeyReportToGuild = ksSelectHotKey.SelectedHotKey;
                RegisterGlobalHotKeyIngameGuild();
            }
            else if (rbGlobalsReportToRaid.Checked)
            {
                gGlobalHotkeys.UnregisterHotKey(LocalDB.Settings.HotKeyReportToRaid);
                LocalDB.Settings.HotKeyReportToRaid = ksSelectHotKey.SelectedHotKey;
                RegisterGlobalHotKeyIngameRaid();
            }
            else if (rbGlobalsReportToSelf.Checked)
            {
                gGlobalHotkeys.UnregisterHotKey(LocalDB.Settings.HotKeyReportToSelf);
                LocalDB.Settings.HotKeyReportToSelf = ksSelectHotKey.SelectedHotKey;
                RegisterGlobalHotKeyIngameSelf();
            }
        }

        /// <summary>
        /// Runs when the self hotkey is pressed; it skips the report when
        /// UIUtils.CanDoIngameReports returns false.
        /// </summary>
        void cbGlobalHotKeyReportIngameSelf()
        {
            if (UIUtils.CanDoIngameReports() == false)
                return;

            var tempReport = new IngameReports.AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
            tempReport.CurrentEncounter = GameLogParser.EntityLists.gEncounterList.SelectedEncounter;
            // A self report is sent as a tell to the user's own character.
            tempReport.TargetPlayerName = LocalDB.Settings.ActivePlayer;
            tempReport.GenerateReport(GameLogParser.Stats.eStatsSortMethod.All, IngameReports.eReportChannel.Tell);
            tempReport = null;
        }

        /// <summary>
        /// Same flow as the self report, but with no target player, sent to the guild channel.
        /// </summary>
        void cbGlobalHotKeyReportIngameGuild()
        {
            if (UIUtils.CanDoIngameReports() == false)
                return;

            var tempReport = new IngameReports.AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
            tempReport.CurrentEncounter = GameLogParser.EntityLists.gEncounterList.SelectedEncounter;
            tempReport.GenerateReport(GameLogParser.Stats.eStatsSortMethod.All, IngameReports.eReportChannel.Guild);
            tempReport = null;
        }

        /// <summary>
        /// Same flow, sent to the group-or-raid channel.
        /// </summary>
        void cbGlobalHotKeyReportIngameRaid()
        {
            if (UIUtils.CanDoIngameReports() == false)
                return;

            var tempReport = new IngameReports.AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
            tempReport.CurrentEncounter = GameLogParser.EntityLists.gEncounterList.SelectedEncounter;
            tempReport.GenerateReport(GameLogParser.Stats.eStatsSortMethod.All, IngameReports.eReportChannel.GroupOrRaid);
            tempReport = null;
        }

        /// <summary>
        /// If registration returns false, for example because the raid key is already taken, the
        /// user is shown the default key, and the setting is reset to that default and registered
        /// again.
        /// </summary>
        void RegisterGlobalHotKeyIngameRaid()
        {
            var result = gGlobalHotkeys.RegisterHotKey(LocalDB.Settings.HotKeyReportToRaid, cbGlobalHotKeyReportIngameRaid);

            if (result == false)
            {
                var caption = "Failed to register global hot key";
                var message = "Failed to register global hot key for report to raid, returning to default hot key value: " + LocalDB.DefaultHotKeyReportToRaid.Key;

                MessageBox.Show(message, caption);

                LocalDB.Settings.HotKeyReportToRaid = LocalDB.DefaultHotKeyReportToRaid;
                gGlobalHotkeys.RegisterHotKey(LocalDB.Settings.HotKeyReportToRaid, cbGlobalHotKeyReportIngameRaid);
            }
        }

        /// <summary>
        /// Mirrors the raid version for the guild key and its default.
        /// </summary>
        void RegisterGlobalHotKeyIngameGuild()
        {
            var result = gGlobalHotkeys.RegisterHotKey(LocalDB.Settings.HotKeyReportToGuild, cbGlobalHotKeyReportIngameGuild);

            if (result == false)
            {
                var caption = "Failed to register global hot key";
                var message = "Failed to register global hot key for report to guild, returning to default hot key value: " + LocalDB.DefaultHotKeyReportToGuild.Key;

                MessageBox.Show(message, caption);

                LocalDB.Settings.HotKeyReportToGuild = LocalDB.DefaultHotKeyReportToGuild;
                gGlobalHotkeys.RegisterHotKey(LocalDB.DefaultHotKeyReportToGuild, cbGlobalHotKeyReportIngameGuild);
            }
        }

        /// <summary>
        /// Mirrors the raid version for the self key and its default.
        /// </summary>
        void RegisterGlobalHotKeyIngameSelf()
        {
            var result = gGlobalHotkeys.RegisterHotKey(LocalDB.Settings.HotKeyReportToSelf, cbGlobalHotKeyReportIngameSelf);

            if (result == false)
            {
                var caption = "Failed to register global hot key";
                var message = "Failed to register global hot key for report to self returning to default hot key value: " + LocalDB.DefaultHotKeyReportToSelf.Key;

                MessageBox.Show(message, caption);

                LocalDB.Settings.HotKeyReportToSelf = LocalDB.DefaultHotKeyReportToSelf;
                gGlobalHotkeys.RegisterHotKey(LocalDB.Settings.HotKeyReportToSelf, cbGlobalHotKeyReportIngameSelf);
            }
        }

        /// <summary>
        /// Save re-applies the selector's current key to the checked target through the same path
        /// as a selector change.
        /// </summary>
        private void bGlobalHotkeysSave_Click(object sender, EventArgs e)
        {
            cbKeySelectorValueChanged();
        }

        private void llLearnMoreOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.hotkeys-help.example/global-hotkeys.aspx");
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container owns gTooltip, so disposing it here also disposes the
            // tooltip.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bGlobalHotkeysSave = new System.Windows.Forms.Button();
            this.rbGlobalsReportToSelf = new System.Windows.Forms.RadioButton();
            this.rbGlobalReportToGuild = new System.Windows.Forms.RadioButton();
            this.rbGlobalsReportToRaid = new System.Windows.Forms.RadioButton();
            this.cbGlobalHotkeys = new System.Windows.Forms.CheckBox();
            this.ksSelectHotKey = new SolreRen.GlobalHotKeys.ShortcutKeySelector();
            this.llLearnMoreOnline = new System.Windows.Forms.LinkLabel();
            this.gTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // bGlobalHotkeysSave
            // 
            this.bGlobalHotkeysSave.Location = new System.Drawing.Point(244, 89);
            this.bGlobalHotkeysSave.Name = "bGlobalHotkeysSave";
            this.bGlobalHotkeysSave.Size = new System.Drawing.Size(64, 40);
            this.bGlobalHotkeysSave.TabIndex = 44;
            this.bGlobalHotkeysSave.Text = "Save";
            this.bGlobalHotkeysSave.UseVisualStyleBackColor = true;
            this.bGlobalHotkeysSave.Click += new System.EventHandler(this.bGlobalHotkeysSave_Click);
            // 
            // rbGlobalsReportToSelf
            // 
            this.rbGlobalsReportToSelf.AutoSize = true;
            this.rbGlobalsReportToSelf.Location = new System.Drawing.Point(12, 58);
            this.rbGlobalsReportToSelf.Name = "rbGlobalsReportToSelf";
            this.rbGlobalsReportToSelf.Size = new System.Drawing.Size(88, 17);
            this.rbGlobalsReportToSelf.TabIndex = 43;
            this.rbGlobalsReportToSelf.Text = "Report to self";
            this.rbGlobalsReportToSelf.UseVisualStyleBackColor = true;
            this.rbGlobalsReportToSelf.CheckedChanged += new System.EventHandler(this.rbGlobalsReport_CheckedChanged);
            // 
            // rbGlobalReportToGuild
            // 
            this.rbGlobalReportToGuild.AutoSize = true;
            this.rbGlobalReportToGuild.Location = new System.Drawing.Point(12, 28);
            this.rbGlobalReportToGuild.Name = "rbGlobalReportToGuild";
            this.rbGlobalReportToGuild.Size = new System.Drawing.Size(96, 17);
            this.rbGlobalReportToGuild.TabIndex = 42;
            this.rbGlobalReportToGuild.Text = "Report to Guild";
            this.rbGlobalReportToGuild.UseVisualStyleBackColor = true;
            this.rbGlobalReportToGuild.CheckedChanged += new System.EventHandler(this.rbGlobalsReport_CheckedChanged);
            // 
            // rbGlobalsReportToRaid
            // 
            this.rbGlobalsReportToRaid.AutoSize = true;
            this.rbGlobalsReportToRaid.Location = new System.Drawing.Point(12, 43);
            this.rbGlobalsReportToRaid.Name = "rbGlobalsReportToRaid";
            this.rbGlobalsReportToRaid.Size = new System.Drawing.Size(136, 17);
            this.rbGlobalsReportToRaid.TabIndex = 41;
            this.rbGlobalsReportToRaid.Text = "Report to Raid or group";
            this.rbGlobalsReportToRaid.UseVisualStyleBackColor = true;
            this.rbGlobalsReportToRaid.CheckedChanged += new System.EventHandler(this.rbGlobalsReport_CheckedChanged);
            // 
            // cbGlobalHotkeys
            // 
            this.cbGlobalHotkeys.AutoSize = true;
            this.cbGlobalHotkeys.Location = new System.Drawing.Point(12, 12);
            this.cbGlobalHotkeys.Name = "cbGlobalHotkeys";
            this.cbGlobalHotkeys.Size = new System.Drawing.Size(133, 17);
            this.cbGlobalHotkeys.TabIndex = 39;
            this.cbGlobalHotkeys.Text = "Enable global hot keys";
            this.cbGlobalHotkeys.UseVisualStyleBackColor = true;
            this.cbGlobalHotkeys.CheckedChanged += new System.EventHandler(this.cbGlobalHotkeys_CheckedChanged);
            // 
            // ksSelectHotKey
            // 
            this.ksSelectHotKey.cbValueChanged = null;
            this.ksSelectHotKey.Location = new System.Drawing.Point(12, 89);
            this.ksSelectHotKey.Name = "ksSelectHotKey";
            this.ksSelectHotKey.Size = new System.Drawing.Size(218, 46);
            this.ksSelectHotKey.TabIndex = 40;
            this.ksSelectHotKey.TabStop = false;
            // 
            // llLearnMoreOnline
            // 
            this.llLearnMoreOnline.ActiveLinkColor = System.Drawing.Color.Red;
            this.llLearnMoreOnline.AutoSize = true;
            this.llLearnMoreOnline.Location = new System.Drawing.Point(12, 150);
            this.llLearnMoreOnline.Name = "llLearnMoreOnline";
            this.llLearnMoreOnline.Size = new System.Drawing.Size(93, 13);
            this.llLearnMoreOnline.TabIndex = 45;
            this.llLearnMoreOnline.TabStop = true;
            this.llLearnMoreOnline.Text = "Read more online.";
            this.llLearnMoreOnline.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llLearnMoreOnline.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLearnMoreOnline_LinkClicked);
            // 
            // gTooltip
            // 
            this.gTooltip.AutoPopDelay = 5000;
            this.gTooltip.InitialDelay = 150;
            this.gTooltip.ReshowDelay = 100;
            this.gTooltip.ToolTipTitle = "Global hotkeys";
            // 
            // tabGlobalHotKeys
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(365, 172);
            this.Controls.Add(this.llLearnMoreOnline);
            this.Controls.Add(this.bGlobalHotkeysSave);
            this.Controls.Add(this.rbGlobalsReportToSelf);
            this.Controls.Add(this.rbGlobalReportToGuild);
            this.Controls.Add(this.rbGlobalsReportToRaid);
            this.Controls.Add(this.cbGlobalHotkeys);
            this.Controls.Add(this.ksSelectHotKey);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "tabGlobalHotKeys";
            this.Text = "GlobalHotKeys";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
