/*
 * Drives the main window's start-up, shutdown, automatic update checks and the two-way binding
 * between the filter checkboxes and the stored settings. The constructor wires event handlers and
 * picks the stable or beta settings file. MainWindow_Shown then loads that file, creates the
 * plugin host and log storage, fills the controls from LocalDB.Settings and starts the boss-list
 * loader. When a boss-list load finishes, BossListLoaded runs an update check, and
 * cbUpdateCheckStatus may start another boss-list load if the server reports a newer version. The
 * change* callbacks run when a filter setting changes: each copies the value into its checkbox and
 * sets gStatsReGen, so the stats are rebuilt the next time the stats tab is entered.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using System.IO;

using SolreRen.UtilityClasses;

using AppErrorReport;

using GameLogParser;
using GameLogParser.Lists;
using GameLogParser.LogUtilities;

using VeldeDor.Utils;
using VeldeDor.PluginInterface;

using SolreRen.AutomaticUpdateSystem;
using SolreRen.AutomaticUpdateSystems;
using GameLogParser.Lists.Autoupdate;
using System.Reflection;
using VeldeDor.Tabs;
using SolreRen.StateTracking;
using GuildStats_Shared_All;

namespace VeldeDor
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Tab form instances created along with the window.
        /// </summary>
        private VeldeDor.Tabs.Reports       gTabFormReports = new VeldeDor.Tabs.Reports();
        private VeldeDor.Tabs.tabGlobalHotKeys gTabFormGlobalHotkeys = new VeldeDor.Tabs.tabGlobalHotKeys();

        public MainWindow()
        {
            // The running assembly version, tagged with the beta flag, is kept for error reports
            // that are sent while reading settings.
            gAppVersion = new ExVersion(Assembly.GetExecutingAssembly().GetName().Version, gIsBetaRelease);
            Instance = this;
            InitializeComponent();
            SetupDatePickers();

            // If the file check fails, the process ends here, before any handler is wired or any
            // settings file is chosen.
            if (Utils.CheckForFiles.IsAllFilesThere() == false)
            {
                Environment.Exit(0);
                return;
            }

            gEncounterMenu = new Utils.MenuEncounters();
            gEncounterMenu.cbMenuClicked += new MenuEncounters.dMenuClicked(this.cbEntityMenuClicked);

            // Starts the error-report background worker early, before the rest of start-up.
            gBackgroundWorkerErrorReports.RunWorkerAsync();

            // Both paths are stored, not just the active one, because MainWindow_Shown copies one
            // file to the other when only one of them exists.
            gAppDataFileStable = Application.UserAppDataPath + "\\AppData.xml";
            gAppDataFileBeta = Application.UserAppDataPath + "\\AppData_Beta.xml";
            if (gIsBetaRelease == true)
            {
                this.Text += " - BETA";
                gAppDataFile = gAppDataFileBeta;
            }
            else
            {
                gAppDataFile = gAppDataFileStable;
            }

            // Both menus report clicks to cbEntityMenuClicked, which redraws stats only when
            // entity info actually changed.
            gEntMenu = new global::UIUtils.MenuEntity();
            gEntMenu.cbMenuClicked += new global::UIUtils.MenuEntity.dMenuClicked(this.cbEntityMenuClicked);

            lStatusBarText.Text = "";
            gLogFiles = new List<stLogFiles>();

            // Leaving both pickers unchecked keeps the start and end time filters off at start-up.
            dtStartTime.Checked = false;
            dtEndTime.Checked = false;

            tbLogFileStats.BackColor = lbLogFiles.BackColor;
            gLastRealTimeUpdate = DateTime.Now;

            FormClosing += new FormClosingEventHandler(MainWindow_FormClosing);
            Shown += new EventHandler(MainWindow_Shown);
            Resize += new EventHandler(MainWindow_Resize);

            lbLogFiles.DragDrop += new DragEventHandler(MainWindow_DragDrop);
            lbLogFiles.DragEnter += new DragEventHandler(MainWindow_DragEnter);
            lbLogFiles.KeyUp += new KeyEventHandler(lbLogFiles_KeyUp);

            tbStats.Enter += new EventHandler(tbStats_Enter);
            dgEntityLists.MouseUp += new MouseEventHandler(dgEntityLists_MouseUp);

            this.Disposed += new EventHandler(MainWindow_Disposed);

            // The overlay settings tab is taken out of the tab control here, and MainWindow_Shown
            // removes it again if it is present.
            tcSettings.TabPages.Remove(tabSettingsOverlay);

            // Encounter list events may arrive off the UI thread; each handler below marshals
            // itself back through Invoke.
            EntityLists.gEncounterList.cbEncounterAdded += new EncounterList.dEncounterAdded(this.EncounterAdded);
            EntityLists.gEncounterList.cbEncounterListCleared += new EncounterList.NoParms(this.EncounterListCleared);
            EntityLists.gEncounterList.cbSelectedEncounterChanged += new EncounterList.dSelectEncounterChanged(this.SelectedEncounterChanged);

            // State messages from the error logger are appended to the app-state log.
            ErrorLoggerRedirector.cbStateMessage += new ErrorLoggerRedirector.dStateMessage(LocalDB.AppStateTracking.AddLogLine);
        }

        private void SelectedEncounterChanged(int NewSelc)
        { }

        /// <summary>
        /// Only the "VersionOutDated" status triggers a check, and that check is forced.
        /// </summary>
        private void BadLogsFoundOutdatedClient(string Status)
        {
            if (Status == "VersionOutDated")
            {
                DoBackGroundUpdate(true);
            }
        }

        /// <summary>
        /// The updater is created on the first call only; later calls reuse it and just start
        /// another background check, with ForcedUpdate passed through.
        /// </summary>
        public void DoBackGroundUpdate(bool ForcedUpdate)
        {
            if (gAppAutoUpdate == null)
            {
                string LastUpdateFileName = Application.CommonAppDataPath + "\\LastAutoUpdate.dat";
                gAppAutoUpdate = new AutoUpdate(LastUpdateFileName);
                gAppAutoUpdate.AddControl(this);   //This makes the korrect invoke works
                gAppAutoUpdate.ProgramTitle = "GuildStats.NET Client";
                gAppAutoUpdate.ProgramWebSite = "www.stats-app.example";
                gAppAutoUpdate.UpdateURL.Add("http://account.stats-app.example/autoupdate/checker.ashx");
                gAppAutoUpdate.IsCurrentBetaRelease = gIsBetaRelease;
                gAppAutoUpdate.AllowDirectDownload = false;
                gAppAutoUpdate.SuppressUIOnBetaUpdates = true;
                gAppAutoUpdate.CurrentVersion = new ExVersion(Assembly.GetExecutingAssembly().GetName().Version, gIsBetaRelease);
                gAppAutoUpdate.cbStatusChange += new WebUpdateCheck.DoneWithCheck(this.cbUpdateCheckStatus);
            }
            LocalDB.AppStateTracking.AddLogLine("Checking for updates with Force update setting to: " + ForcedUpdate);
            gAppAutoUpdate.DoBackGroundUpdateCheck(ForcedUpdate);
        }

        /// <summary>
        /// Runs when a background update check completes. It updates the update link, then compares
        /// the server's boss-list version with the stored one.
        /// </summary>
        private void cbUpdateCheckStatus(WebUpdateCheck.UpdateCheckDone CurStatus, WebUpdateCheck iWebUpdateCheck)
        {
            // Once the app is closing, no control is touched; MainWindow_FormClosing sets this
            // state before disposing anything.
            if (LocalDB.AppStateTracking.IsClosing == true)
            {
                return;
            }

            // When called from a worker thread, the method calls itself again through Invoke on
            // the UI thread. On that second pass InvokeRequired is false, so the outer call
            // returns after it.
            if (this.InvokeRequired == true)
            {
                try
                {
                    WebUpdateCheck.DoneWithCheck MethodDoUpdate = cbUpdateCheckStatus;
                    this.Invoke(MethodDoUpdate, new object[] { CurStatus, iWebUpdateCheck });
                }
                catch (Exception e)
                {
                    // A failed Invoke is reported along with whether the check object was present
                    // and the status value.
                    string Extral = "";
                    if (iWebUpdateCheck == null)
                    {
                        Extral = "iWebUpdateCheck: null";
                    }
                    else
                    {
                        Extral = "iWebUpdateCheck: OK?";
                    }
                    Extral += Environment.NewLine + CurStatus;

                    Program.SendErrorMessage(e, "cbUpdateCheckStatus - " + Extral);
                }
                return;
            }

            LocalDB.AppStateTracking.AddLogLine("Update check found" + CurStatus);
            SetStatusLineText("Automatic update found " + CurStatus);
            // Each status has its own link text and colour, and llAppUpdate_Click uses the same
            // status to decide what a click does; any other status hides the link.
            switch (CurStatus)
            {
                case WebUpdateCheck.UpdateCheckDone.NewExeUpdate:
                    {
                        llAppUpdate.Visible = true;
                        llAppUpdate.Text = "Client update ready:";
                        llAppUpdate.ForeColor = Color.Red;
                    } break;

                case WebUpdateCheck.UpdateCheckDone.NewBetaExeUpdate:
                    {
                        llAppUpdate.Visible = true;
                        llAppUpdate.Text = "BETA Client update ready:";
                        llAppUpdate.ForeColor = Color.Green;
                    } break;

                case WebUpdateCheck.UpdateCheckDone.ErrorCheckForUpdate:
                    {
                        LocalDB.AppStateTracking.AddUseMessage("NoNewVersion");
                        llAppUpdate.Visible = true;
                        llAppUpdate.Text = "Failed auto update check";
                        llAppUpdate.ForeColor = Color.Orange;
                    } break;

                default:
                    {
                        llAppUpdate.Visible = false;
                    }break;
            }

            // For example, a stored version of 1.2 and a server value of "1.3" start a load. A
            // server value of "1.2" starts nothing, because 1.2 > 1.2 is false.
            string VerStr = iWebUpdateCheck.GetExtraItemString("BossList Version");
            if (string.IsNullOrEmpty(VerStr) == false)
            {
                Version Ver = Version.Parse(VerStr);
                if ((LocalDB.Settings.BossListVersion == null) || (Ver > LocalDB.Settings.BossListVersion))
                {
                    LocalDB.AppStateTracking.AddLogLine("Doing internet boss list update to " + VerStr);
                    gAutoUpdateBossList.LoadList(VerStr);
                }
                // The stored version changes only when a load finishes, in BossListLoaded.
            }
        }

        /// <summary>
        /// Uses the updater's stored status, not the link text: it opens the release or beta page,
        /// shows the no-internet dialog on a failed check, or hides the link in any other case.
        /// </summary>
        private void llAppUpdate_Click(object sender, EventArgs e)
        {
            if (gAppAutoUpdate == null)
            {
                return;
            }
            switch (gAppAutoUpdate.UpdateStatus)
            {
                case WebUpdateCheck.UpdateCheckDone.NewExeUpdate:
                    {
                        SolreRen.UtilityClasses.UtilFunctions.StartWebPage(gAppAutoUpdate.ReleaseUpdateURL);
                    }break;
                case WebUpdateCheck.UpdateCheckDone.NewBetaExeUpdate:
                    {
                        SolreRen.UtilityClasses.UtilFunctions.StartWebPage(gAppAutoUpdate.BetaUpdateURL);
                    } break;
                case WebUpdateCheck.UpdateCheckDone.ErrorCheckForUpdate:
                    {
                        VeldeDor.Forms.NoInternetAccess iForm = new VeldeDor.Forms.NoInternetAccess();
                        iForm.ShowDialog();
                    } break;
                default:
                    {
                        llAppUpdate.Visible = false;
                    } break;
            }
        }

        /// <summary>
        /// Clearing resets the selection to -1 so no stale index points into the emptied list box.
        /// </summary>
        private void EncounterListCleared()
        {
            if (InvokeRequired == true)
            {
                EncounterList.NoParms MethodEcnounterCleared = EncounterListCleared;
                Invoke(MethodEcnounterCleared);
                return;
            }
            EntityLists.gEncounterList.SelectedEncounter = -1;
            lbEncounters.Items.Clear();
        }

        /// <summary>
        /// Builds an entry of start time and encounter name, such as "20:15 - Boss", from the
        /// stored encounter looked up by ID.
        /// </summary>
        private void EncounterAdded(string EncounterName, int EncounterID)
        {
            if (InvokeRequired == true)
            {
                EncounterList.dEncounterAdded MethodAdd = EncounterAdded;
                object[] ARGS = { EncounterName, EncounterID};
                Invoke(MethodAdd, ARGS);
                return;
            }

            stEncounter Enc = EntityLists.gEncounterList.GetItem(EncounterID);

            TimeSpan Time = Enc.EndTime - Enc.StartTime;
            string   Txt = Enc.StartTime.ToShortTimeString() + " - " + Enc.Name;


            // "Everything" is added only before the first encounter, so it always sits at index 0
            // and each encounter is shown one row below its position in the list.
            if (lbEncounters.Items.Count == 0)
            {
                lbEncounters.Items.Add("Everything");
            }
            lbEncounters.Items.Add(Txt);
        }

        /// <summary>
        /// Being disposed while the minimal window is open is reported as an error, and the app
        /// state is set to ClosingWithError.
        /// </summary>
        private void MainWindow_Disposed(object sender, EventArgs e)
        {
            if (gMinimalUIOpen == true)
            {
                Exception LastEx = new Exception("Main UI is disposed when the Minimal UI is running");
                Program.SendErrorMessage(LastEx, "Main UI is disposed when the Minimal UI is running");

                LocalDB.AppStateTracking.CurrentMainState = eAppMainState.ClosingWithError;
            }
        }

        /// <summary>
        /// Stats are rebuilt on entering the tab only if a setting change has marked them stale
        /// through gStatsReGen.
        /// </summary>
        private void tbStats_Enter(object sender, EventArgs e)
        {
            if (gStatsReGen == true)
            {
                FullReshowStats(null);
            }
        }

        private void MainWindow_Resize(object sender, EventArgs e)
        {
            // The mini window opens on minimise only when a real-time parser exists and its status
            // bit flags include FoundLogFile.
            if ((WindowState == FormWindowState.Minimized) && (gRealTimeParser != null) && ((gRealTimeParser.CurrentParserStatus & GameLogParser.Parser.eRealTimeParserStatus.FoundLogFile) == GameLogParser.Parser.eRealTimeParserStatus.FoundLogFile))
            {
                ShowMiniWindow();
            }

            // On returning from minimised to normal, the checkboxes are reloaded from the stored
            // settings, the same values MainWindow_Shown set at start-up.
            if ((gLastWindowState == FormWindowState.Minimized) && (WindowState == FormWindowState.Normal))
            {
                cbHideSelfInflicted.Checked = LocalDB.Settings.FilterSettings.HideSelfInflicted;
                cbMergePetsWithOwners.Checked = LocalDB.Settings.FilterSettings.MergePetsWithOwners;
                cbPartyMembersOnly.Checked = LocalDB.Settings.FilterSettings.PartyFilter;
                cbRemoveNonePartyPlayers.Checked = LocalDB.Settings.RemoveNonePartyLogItem;
                cbHideInactivePlayers.Checked = LocalDB.Settings.FilterSettings.HideInactivePlayers;
                cbPlayKoSSound.Checked = LocalDB.Settings.PlayKoSSound;
                nsTopXDisplayNum.Value = LocalDB.Settings.FilterSettings.TopXDisplayNum;
                cbDebugPlugins.Checked = LocalDB.Settings.DebugPlugins;

                cbHideOverHealAndOverDamage.Checked = LocalDB.Settings.FilterSettings.HideOverhealAndDamage;
            }
            // Remembers the state so the next resize can detect the change from minimised to
            // normal.
            gLastWindowState = WindowState;
        }

        /// <summary>
        /// Both pickers cap their date at the moment the window was built and show a checkbox, so
        /// each time filter can be switched off.
        /// </summary>
        private void SetupDatePickers()
        {
            dtStartTime.MaxDate = DateTime.Now;
            dtStartTime.ShowUpDown = false;
            dtStartTime.ShowCheckBox = true;
            dtStartTime.Format = DateTimePickerFormat.Custom;
            dtStartTime.CustomFormat = "MMMM dd -  H:mm";

            dtEndTime.MaxDate = DateTime.Now;
            dtEndTime.ShowUpDown = false;
            dtEndTime.ShowCheckBox = true;
            dtEndTime.Format = DateTimePickerFormat.Custom;
            dtEndTime.CustomFormat = "MMMM dd -  H:mm";
        }

        /// <summary>
        /// Order matters: the Closing state is set first so update callbacks that arrive later
        /// return early. Then the parser and dispatcher are disposed, settings are saved, plugins
        /// are closed and the log storage is cleared.
        /// </summary>
        private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (LocalDB.AppStateTracking.IsClosing == false)
            {
                LocalDB.AppStateTracking.CurrentMainState = eAppMainState.Closing;
            }

            if (gRealTimeParser != null)
            {
                gRealTimeParser.Dispose();
            }

            EventDispatcher.Dispose();

            // The updater is disposed only when its status is NoUpdateingDone; with any other
            // status it is left alone.
            if ((gAppAutoUpdate != null) && (gAppAutoUpdate.UpdateStatus == WebUpdateCheck.UpdateCheckDone.NoUpdateingDone))
            {
                gAppAutoUpdate.Dispose();
            }

            // Moves the active player to the front of CharNames. For example, [A, B, C] with
            // active C becomes [C, A, B], and because MainWindow_Shown selects index 0, that name
            // is preselected next start.
            if (string.IsNullOrEmpty(LocalDB.Settings.ActivePlayer) == false)
            {
                string MostRecentActiveLocalPlayerName = LocalDB.Settings.ActivePlayer;
                if (string.IsNullOrEmpty(MostRecentActiveLocalPlayerName) == false)
                {
                    //Hard to find any interest is such a function, so we place this here.
                    LocalDB.Settings.CharNames.Remove(MostRecentActiveLocalPlayerName);
                    LocalDB.Settings.CharNames.Insert(0, MostRecentActiveLocalPlayerName);
                }
            }

            try
            {
                LocalDB.WriteFile(gAppDataFile);
            }
            catch (Exception ee)
            {
                // If saving fails, the settings are reset to defaults, the old file is deleted and
                // the defaults are written. A second write failure is ignored so closing can go
                // on.
                LocalDB.SetDefaultSettings();

                Program.SendErrorMessage(ee, "LocalDB.WriteFile - Crashed");

                string Caption = "Error writing settings";
                string Text    = "There was a critical error trying to write the settings file, GuildStats.NET will now attempt to set default settings and write those to disk.";

                MessageBox.Show(Text, Caption);

                if (File.Exists(gAppDataFile) == true)
                {
                    UtilFunctions.DeleteFile(gAppDataFile, false);
                }

                try
                {
                    LocalDB.WriteFile(gAppDataFile);
                } 
                catch
                {

                }
            }

            SetStatusLineText("Unloading plugins");
            gPluginsHost.ClosePlugins();

            SetStatusLineText("");
            gLogStorage.Clear();
        }

        /// <summary>
        /// Runs start-up work that needs the window to be visible. Exceptions in the main block are
        /// reported as start-up failures, and the auto-parse timer is still set up afterwards.
        /// </summary>
        void MainWindow_Shown(object sender, EventArgs e)
        {
            try
            {
                // Fills in whichever settings file is missing for this build. For example, a beta
                // build with only AppData.xml copies it to AppData_Beta.xml before reading. Copy
                // errors are ignored.
                if (gIsBetaRelease == true)
                {
                    if ((File.Exists(gAppDataFileBeta) == false) && (File.Exists(gAppDataFileStable) == true))
                    {
                        //We have the sable but not the beta, just copy the stable to beta
                        try
                        {
                            File.Copy(gAppDataFileStable, gAppDataFileBeta);
                        }
                        catch
                        {

                        }
                    }
                }
                else if (File.Exists(gAppDataFileStable) == false)
                {
                    if (File.Exists(gAppDataFileBeta) == true)
                    {
                        //We have the beta but not the stable, just copy the beta to stable
                        try
                        {
                            File.Copy(gAppDataFileBeta, gAppDataFileStable);
                        }
                        catch
                        {

                        }
                    }
                }

                try
                {

                    // The file is read only if it has not already been loaded.
                    if (LocalDB.DataFileRead == false)
                    {
                        LocalDB.ReadFile(gAppDataFile);
                    }
                }
                catch (Exception ee)
                {
                    // On a read failure the defaults are loaded and an error report is sent, with
                    // a different SendErrorReport flag for beta and stable builds. The bad file is
                    // then deleted and replaced with the defaults.
                    LocalDB.SetDefaultSettings();

                    AppErrorReport.SubmitError ErrorReport = new AppErrorReport.SubmitError();
                    ErrorReport.HostApplicationDataFolder = Application.CommonAppDataPath;
                    ErrorReport.ApplicationName = Assembly.GetExecutingAssembly().GetName().Name;
                    ErrorReport.ApplicationVersion = gAppVersion.ToString();
                    ErrorReport.CloseApplicationWhenDone = false;
                    ErrorReport.AddExeception(ee, "Handled exception in reading local data - gAppDataFile - " + gAppDataFile);
                    if (gIsBetaRelease == true)
                    {
                        ErrorReport.SendErrorReport(false);
                    }
                    else
                    {
                        ErrorReport.SendErrorReport(true);
                    }

                    string Caption = "Error reading old settings";
                    string Text    = "There was a critical error trying to read the old settings file, GuildStats.NET will now attempt to set default settings and write those to disk.";

                    MessageBox.Show(Text, Caption);

                    if (File.Exists(gAppDataFile) == true)
                    {
                        UtilFunctions.DeleteFile(gAppDataFile, false);
                    }

                    LocalDB.WriteFile(gAppDataFile);
                }

                GameFolderFinder  GameFolder = new GameFolderFinder();
                GameFolder.GetGamesFolders();

                // The plugin host must exist before the log storage so every new log line can be
                // forwarded to it through cbOnNewLogLine.
                gPluginsHost      = new PluginServices();
                gLogStorage = new LogStorage();
                gLogStorage.cbOnNewLogLine += new LogStorage.dNewLogLine(gPluginsHost.cbOnNewLogLine);

                // Index 0 is the most recently active character, because MainWindow_FormClosing
                // moves that name to the front.
                cbCharName.Items.AddRange(LocalDB.Settings.CharNames.ToArray());
                cbCharName.SelectedIndex = 0;

                cbHideSelfInflicted.Checked = LocalDB.Settings.FilterSettings.HideSelfInflicted;
                cbMergePetsWithOwners.Checked = LocalDB.Settings.FilterSettings.MergePetsWithOwners;
                cbPartyMembersOnly.Checked = LocalDB.Settings.FilterSettings.PartyFilter;
                cbRemoveNonePartyPlayers.Checked = LocalDB.Settings.RemoveNonePartyLogItem;
                cbHideInactivePlayers.Checked = LocalDB.Settings.FilterSettings.HideInactivePlayers;
                cbPlayKoSSound.Checked = LocalDB.Settings.PlayKoSSound;
                nsTopXDisplayNum.Value = LocalDB.Settings.FilterSettings.TopXDisplayNum;
                cbDebugPlugins.Checked = LocalDB.Settings.DebugPlugins;

                cbHideOverHealAndOverDamage.Checked = LocalDB.Settings.FilterSettings.HideOverhealAndDamage;

                gCurrentPlayerInfo = new stEntityNPC();
                // With the party filter on, the inactive-player option is disabled, matching the
                // rule kept in changeHideInactivePlayers.
                if (cbPartyMembersOnly.Checked == true)
                {
                    cbHideInactivePlayers.Enabled = false;
                }

                SetStatusLineText("Loading plugins");
                gPluginsHost.FindPlugins();

                SetStatusLineText("Loading plugin UIs");
                BuildLanguageMenu();

                if (lbPlugins.Items.Count > 0)
                {
                    lbPlugins.SelectedIndex = 0;
                }
                SetStatusLineText("");

                // The overlay tab is removed again if it has come back after the plugin UIs were
                // built.
                int tbIntgration = tcSettings.TabPages.IndexOf(tabSettingsOverlay);

                if (tbIntgration != -1)
                {
                    tcSettings.TabPages.Remove(tabSettingsOverlay);
                }

                Version MyVer = Assembly.GetExecutingAssembly().GetName().Version;
                // Local checks run when the running version is newer than the stored one, or in
                // the other two cases tested here. The info dialog shows only if the major or
                // minor part differs: stored 2.3.1 with running 2.3.5 runs the checks without the
                // dialog, and running 2.4.0 shows it.
                if ((MyVer > LocalDB.Settings.HowToShowVersion) || (LocalDB.Settings.HowToShowVersion.ToString() == "0.0.0.1") || (LocalDB.Settings.SelectedGame== eGame.Error))
                {
                    LocalDB.DoLocalDBChecks();
                    if ((MyVer.Major != LocalDB.Settings.HowToShowVersion.Major) || (MyVer.Minor != LocalDB.Settings.HowToShowVersion.Minor))
                    {
                        NewUserInfo UserInfo = new NewUserInfo();
                        UserInfo.StartPosition = FormStartPosition.CenterParent;
                        UserInfo.TopMost = true;

                        UserInfo.ShowDialog();
                    }
                }

                // With no supported games stored, the user is asked to pick them before the games
                // menu is built.
                if (LocalDB.Settings.SupportedGames.List.Count == 0)
                {
                    Forms.SupportedGames iSupportedGames = new Forms.SupportedGames();
                    iSupportedGames.TopMost = true;
                    iSupportedGames.ShowDialog();
                }

                RebuildGamesMenu();
                DoGameSpesificChanges(false);

                if (LocalDB.Settings.SelectedGame != eGame.Error)
                {
                    this.Text = "GuildStats - " + LocalDB.Settings.SelectedGame;
                }

                //Settings up events
                LocalDB.Settings.FilterSettings.cbPartyFilter         += new stFilterSettings.ParmBool(changeHideInactivePlayers);
                LocalDB.Settings.FilterSettings.cbMergePetsWithOwner  += new stFilterSettings.ParmBool(changeMergePetsWithOwners);
                LocalDB.Settings.FilterSettings.cbHideSelfInflicted   += new stFilterSettings.ParmBool(changebHideSelfInflictedDmg);
                LocalDB.Settings.FilterSettings.cbHideOverhealAndDamage += new stFilterSettings.ParmBool(changeHideOverHealAndOverDamage);
                LocalDB.Settings.FilterSettings.cbDoAbilityFilter      += new stFilterSettings.ParmBool(changedUseAbiliyFilter);

                gAutoUpdateBossList = new AutoUpdateBossList();
                gAutoUpdateBossList.cbStatusUpdate += new AutoUpdateBossList.ParmStr(SetStatusLineText);
                gAutoUpdateBossList.cbListLoaded += new AutoUpdateBossList.ParmVoid(BossListLoaded);
                // A null version makes the loader run its check without a target version. When a
                // load finishes, BossListLoaded stores the version and starts an update check.
                gAutoUpdateBossList.LoadList(null); //Since we have no version, we only to the update test, no actual update
                // The state log is cleared and the app is marked Started only when every earlier
                // start-up step succeeded.
                LocalDB.AppStateTracking.Clear();
                LocalDB.AppStateTracking.CurrentMainState = eAppMainState.Started;
            }
            catch (Exception ee)
            {
                Program.SendErrorMessage(ee, "Failed during startup", true);
            }


            // Parsing the file from Program.gFileName is delayed by a 250 ms timer so it starts
            // after Shown has returned.
            if (File.Exists(Program.gFileName) == true)
            {
                SetStatusLineText("Starting to parse: " + Program.gFileName);
                Timer StartParse = new Timer();
                StartParse.Tick += new EventHandler(this.StartAutoParse_Tick);
                StartParse.Interval = 250;
                StartParse.Start();
            }
        }

        /// <summary>
        /// Stores the loaded version, then runs a normal update check. If the server still reports
        /// a newer boss list, cbUpdateCheckStatus starts another load; once the stored version is
        /// no longer older, it stops.
        /// </summary>
        private void BossListLoaded()
        {
            LocalDB.Settings.BossListVersion = gAutoUpdateBossList.BossListVersion;
            DoBackGroundUpdate(false);
        }

        private void StartAutoParse_Tick(object sender, EventArgs e)
        {
            // The timer is disposed on its first tick, so the auto-parse runs once. The file is
            // checked again because it may have gone since the timer was started.
            Timer StartParse = (Timer)sender;

            StartParse.Dispose();

            if (File.Exists(Program.gFileName) == true)
            {
                AddLogFile(Program.gFileName);
                bParseLogs.PerformClick();
            }
        }

        /// <summary>
        /// Each change* handler syncs its checkbox from the setting and marks stats stale. The
        /// matching _CheckedChanged handler writes the checkbox back to the setting.
        /// </summary>
        private void changeHideOverHealAndOverDamage(bool Value)
        {
            cbHideOverHealAndOverDamage.Checked = Value;
            gStatsReGen = true;
        }

        private void cbHideOverHealAndOverDamage_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.FilterSettings.HideOverhealAndDamage = cbHideOverHealAndOverDamage.Checked;
        }

        private void changedUseAbiliyFilter(bool Value)
        {
            cbUseAbiliyFilter.Checked = Value;
            gStatsReGen = true;
        }

        private void cbUseAbiliyFilter_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.FilterSettings.DoAbilityFilter = cbUseAbiliyFilter.Checked;
        }

        private void changebHideSelfInflictedDmg(bool Value)
        {
            cbHideSelfInflicted.Checked = Value;
            gStatsReGen = true;
        }

        private void cbHideSelfInflictedDmg_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.FilterSettings.HideSelfInflicted = cbHideSelfInflicted.Checked;
        }

        private void changeMergePetsWithOwners(bool Value)
        {
            cbMergePetsWithOwners.Checked = Value;
            gStatsReGen = true;
        }

        private void cbMergePetsWithOwners_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.FilterSettings.MergePetsWithOwners = cbMergePetsWithOwners.Checked;
        }

        private void cbHideInactivePlayers_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.FilterSettings.HideInactivePlayers = cbHideInactivePlayers.Checked;
        }

        private void nsTopXDisplayNum_ValueChanged(object sender, EventArgs e)
        {
            // The spinner value is a decimal and is cast to int for storage; any change marks
            // stats stale.
            LocalDB.Settings.FilterSettings.TopXDisplayNum = (int)nsTopXDisplayNum.Value;
            gStatsReGen = true;
        }

        private void changeRemoveNonePartyPlayers(bool Value)
        {
            cbRemoveNonePartyPlayers.Checked = Value;

            if (LocalDB.Settings.RemoveNonePartyLogItem == true)
            {
                //we should always call here, but only if we let the change get to the Checked part
                gLogStorage.DoCleanUp(true, false);
            }
        }

        private void cbRemoveNonePartyPlayers_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.RemoveNonePartyLogItem = cbRemoveNonePartyPlayers.Checked;
        }

        /// <summary>
        /// Runs when the party filter setting changes. With at most one raid member known and logs
        /// loaded, party members are worked out again from the logs.
        /// </summary>
        private void changeHideInactivePlayers(bool Value)
        {
            cbPartyMembersOnly.Checked = Value;

            if (EntityLists.gRaidList.Count <= 1)
            {
                if (gLogStorage.Logs.Count > 0)
                {
                    gLogStorage.PartyListGenerator.DoPartyMemberChecks();
                }
            }

            // Keeps the two options mutually exclusive: with the party filter on, only non-party
            // removal can be changed; with it off, only hiding inactive players can.
            if (cbPartyMembersOnly.Checked == true)
            {
                cbRemoveNonePartyPlayers.Enabled = true;
                cbHideInactivePlayers.Enabled = false;
            }
            else
            {
                cbRemoveNonePartyPlayers.Enabled = false;
                cbHideInactivePlayers.Enabled = true;
            }

            gStatsReGen = true;
        }

        private void cbPartyMembersOnly_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.FilterSettings.PartyFilter = cbPartyMembersOnly.Checked;
        }

        /// <summary>
        /// Finds the language whose name matches the clicked item's text. It tries integer values 0
        /// to count-1 cast to the enum; if none matches, the last value tried is kept.
        /// </summary>
        private void bLanguageSelected(object sender, EventArgs e)
        {
            ToolStripDropDownItem DropDownClicked = sender as ToolStripDropDownItem;

            eLanguageList NewLanguage = eLanguageList.English;
            int LanguageCount = Enum.GetValues(typeof(eLanguageList)).Length;
            for (int i = 0; i < LanguageCount; i++)
            {
                NewLanguage = (eLanguageList) i;

                if (DropDownClicked.Text == NewLanguage.ToString())
                {
                    break;
                }
            }
            LocalDB.Settings.ParserLanguage = NewLanguage;

            // The selected language is hidden from the dropdown and all others are shown, so the
            // current choice cannot be picked again.
            for (int i = 0; i < miParserLanguage.DropDownItems.Count; i++)
            {
                if (miParserLanguage.DropDownItems[i].Text == NewLanguage.ToString())
                {
                    miParserLanguage.DropDownItems[i].Visible = false;
                }
                else
                {
                    miParserLanguage.DropDownItems[i].Visible = true;
                }
            }
        }

        /// <summary>
        /// Plugin tabs are named "PluginID" followed by an index. For example, "PluginID3" becomes
        /// 3 and activates plugin UI 3, while any other tab passes -1.
        /// </summary>
        private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            string iName = tcMain.SelectedTab.Name;
            
            if (iName.StartsWith("PluginID") == false)
            {
                gPluginsHost.SetActivePluginUI(-1);
                return;
            }

            iName = iName.Remove(0, "PluginID".Length);
            int iIndex = int.Parse(iName);
            gPluginsHost.SetActivePluginUI((int)iIndex);
        }

        private void cbEntityMenuClicked(bool EntityInfoChanged)
        {
            if (EntityInfoChanged == true)
            {
                FullReshowStats(null);
            }
        }

        /// <summary>
        /// Hides the main window and shows the real-time window modally; code after ShowDialog runs
        /// only once that window closes.
        /// </summary>
        private void ShowMiniWindow()
        {
            LocalDB.AppStateTracking.AddLogLine("Real time - Start");

            GC.SuppressFinalize(this);
            // The flag stays true while the modal window is open so MainWindow_Disposed can tell
            // that the main window was disposed in that period.
            gMinimalUIOpen = true;
            Visible = false;
            MiniWindow RtWindow = new MiniWindow();

            RtWindow.ShowDialog();

            gMinimalUIOpen = false;
            GC.ReRegisterForFinalize(this);
            // The mini window's last location is saved to the settings.
            LocalDB.Settings.MiniWindowLoc = RtWindow.Location;

            if (gRealTimeParser.LogSyncStatus != null)
            {
                tbLogSyncName.Text = gRealTimeParser.LogSyncStatus.SyncName;
            }
            // If showing the window again throws, the error is reported and the application
            // restarts.
            try
            {
                Visible = true;
                WindowState = FormWindowState.Normal;
            }
            catch (Exception e)
            {
                Program.SendErrorMessage(e, "ShowMiniWindow - out of ram");

                string Caption = "Sadly you ran out of RAM";
                string Text = "This made GuildStats.NET crash, GuilStats will now attemt to automaticly restart";

                MessageBox.Show(Text, Caption);
                Application.Restart();
                return;
            }

            lStatsEncounter.Visible = false;
            // If the user picked a player in the mini window, that player's stats are shown on the
            // stats tab; otherwise all stats are redrawn.
            if (RtWindow.ShowPlayerStats == true)
            {
                string PlayerName = EntityLists.GetEntityName(RtWindow.SelectedIndex.EntIndex, RtWindow.SelectedIndex.EntType);

                FullReshowStats(PlayerName);

                tcMain.SelectTab(tbStats);
            }
            else
            {
                FullReshowStats(null);
            }

            RtWindow.Dispose();
        }
    }
}
