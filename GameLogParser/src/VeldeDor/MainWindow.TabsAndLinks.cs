/*
 * Handles the main window's tabs, links and menu items. Several tab pages get their content by
 * embedding a freshly built form as a non-top-level, borderless, fill-docked child, after
 * disposing whatever the page held before. The log-rename button stops real-time parsing and moves
 * the game's combat log to a file named by month and day. Other handlers read the shared
 * gLogStorage, gRealTimeParser and gCurrentEnt fields to decide whether to show failed lines,
 * charts or the encounter context menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

using GuildStats_Shared_All;

using GameLogParser;
using GameLogParser.Parser;


using SolreRen.UtilityClasses;

namespace VeldeDor
{
    public partial class MainWindow : Form
    {
        // if we are running a BetaRelease
        internal static bool gIsBetaRelease = false;

        internal delegate void ParmStr(string Text);

        /// <summary>
        /// Each call builds a new Reports form and replaces the tab's content with it. TopLevel
        /// must be false, or a Form cannot be added to a control collection. If the tab page was
        /// removed from tcMain it is added back first; otherwise its old children are disposed and
        /// cleared so only the new form remains.
        /// </summary>
        private void ShowReportsTab()
        {
            gTabFormReports = new Tabs.Reports();
            gTabFormReports.TopLevel = false;
            gTabFormReports.Visible = true;
            gTabFormReports.FormBorderStyle = FormBorderStyle.None;
            gTabFormReports.Dock = DockStyle.Fill;
            int IndexTab = tcMain.TabPages.IndexOf(tbReports);
            if (IndexTab == -1)
            {
                tcMain.TabPages.Add(tbReports);
                IndexTab = tcMain.TabPages.IndexOf(tbReports);
            }
            else
            {
                foreach (Control control in tcMain.TabPages[IndexTab].Controls)
                {
                    control.Dispose();
                }
                tcMain.TabPages[IndexTab].Controls.Clear();
            }
            tcMain.TabPages[IndexTab].Controls.Add(gTabFormReports);
        }
        /// <summary>
        /// Same embedding pattern as ShowReportsTab, applied to the overlay page of the settings
        /// tab control.
        /// </summary>
        private void ShowOverlayText()
        {
            gTabtabOverlay = new Tabs.tabOverlay();
            gTabtabOverlay.TopLevel = false;
            gTabtabOverlay.Visible = true;
            gTabtabOverlay.FormBorderStyle = FormBorderStyle.None;
            gTabtabOverlay.Dock = DockStyle.Fill;
            int IndexTab = tcSettings.TabPages.IndexOf(tabSettingsOverlay);
            if (IndexTab == -1)
            {
                tcSettings.TabPages.Add(tabSettingsOverlay);
                IndexTab = tcSettings.TabPages.IndexOf(tabSettingsOverlay);
            }
            else
            {
                foreach (Control control in tcSettings.TabPages[IndexTab].Controls)
                {
                    control.Dispose();
                }
                tcSettings.TabPages[IndexTab].Controls.Clear();
            }
            tcSettings.TabPages[IndexTab].Controls.Add(gTabtabOverlay);
        }
        
        /// <summary>
        /// We are going to rename combatlog.txt to a combatlog_M_D file
        /// (Month and Day)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bRenameOldLogFiles_Click(object sender, EventArgs e)
        {
            // The rename only runs for one game selection; for any other game the button does
            // nothing.
            if (LocalDB.Settings.SelectedGame != eGame.Rift)
                return;

            // Real-time parsing is stopped and the field cleared before the move. Other handlers
            // treat a non-null gRealTimeParser as real-time mode, and lbEncounters_MouseClick
            // returns early while it is set.
            if (gRealTimeParser != null)
            {
                LocalDB.AppStateTracking.AddLogLine("Real time - Real time stoppped, renaming log files");
                gRealTimeParser.Dispose();
                gRealTimeParser = null;
            }

            string fileName = LocalDB.GetGameFolder(eGame.Rift);

            // The game names its log CombatLog.txt; it is found whatever the letter case.
            string combatLog = Directory.Exists(fileName) ? Array.Find(Directory.GetFiles(fileName), x => Path.GetFileName(x).Equals("combatlog.txt", StringComparison.OrdinalIgnoreCase)) : null;
            // combatLog is null when the game folder does not exist or holds no matching file, and
            // then nothing is renamed. If several names differ only in case, Array.Find takes the
            // first.
            if (combatLog == null)
                return;

            // The file date string is dd.MM.yyyy, read as RiftParser reads it. For example, a log
            // dated the 5th of March becomes combatlog_3_5.txt. There is no padding and no year.
            DateTime FileDate = DateTime.Parse(ParserUtils.GetFileDate(combatLog), System.Globalization.CultureInfo.GetCultureInfo("nb-NO"));

            // The folder string is joined to the file name with no separator added, so it must
            // already end in a path separator for the file to stay in that folder.
            string fileDest = fileName + "combatlog_" + FileDate.Month + "_" + FileDate.Day + ".txt";

            // If the dated name is taken, a counter is appended and raised until a free name is
            // found. For example, if combatlog_3_5.txt exists, the loop tries combatlog_3_5_1.txt,
            // then combatlog_3_5_2.txt, and so on.
            if (File.Exists(fileDest))
            {
                int i = 0;
                do
                {
                    i++;
                    fileDest = fileName + "combatlog_" + FileDate.Month + "_" + FileDate.Day + "_" + i +".txt";
                }
                while (File.Exists(fileDest));
            }

            // An access error offers to change the folder's file settings but does not retry the
            // move, so the user must press the button again. An I/O error, such as the file being
            // open, only shows a message. Any other exception is reported with both paths.
            try
            {
                File.Move(combatLog, fileDest);
            }
            catch (UnauthorizedAccessException)
            {
                string TitleM = "Failed to rename log file: ";
                string Msg = "Do you want GuildStats.NET to try to change the file settings?";
                if (MessageBox.Show(Msg, TitleM, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Utils.SetNTFSSettings ntfs = new Utils.SetNTFSSettings();
                    ntfs.Change(fileName);                    
                }
            }
            catch (IOException)
            {
                string TitleM = "Failed to rename log file: In use?";
                string Msg = "Failed to rename the log file, it seems like its in use. Disable combat logging ingame and redo please";
                MessageBox.Show(Msg, TitleM);
            }
            catch (Exception er)
            {
                Program.SendErrorMessage(er, "Old file:" + combatLog + Environment.NewLine + "New file:" + fileDest);
            }
        }
        
        /// <summary>
        /// The link is shown only when log storage exists and either the parser's or the plugins'
        /// bad-line list is non-empty. It runs on every window activation, so the link state
        /// refreshes whenever the window regains focus.
        /// </summary>
        private void CheckToEnableFailedLogLinesView()
        {
            if (gLogStorage == null || (gLogStorage.BadLogStorage.List.Count == 0 && gLogStorage.BadLogStorage.PluginList.Count == 0))
            {
                llViewFailedLogLines.Visible = false;
                return;
            }
            llViewFailedLogLines.Visible = true;
        }

        /// <summary>
        /// Reads gLogStorage without a null check; the link is hidden unless storage exists. A
        /// header is written only for a non-empty list. The viewer opens modeless, so several can
        /// be open at once.
        /// </summary>
        private void llViewFailedLogLines_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            if (gLogStorage.BadLogStorage.List.Count > 0)
            {
                sb.AppendLine("GuildStats.NET parser:");
                foreach (string s in gLogStorage.BadLogStorage.List)
                    sb.AppendLine(s);
            }

            if (gLogStorage.BadLogStorage.PluginList.Count > 0)
            {
                sb.AppendLine("GuildStats.NET plugins:");
                foreach (string s in gLogStorage.BadLogStorage.PluginList)
                    sb.AppendLine(s);
            }

            Forms.ViewFailedLogLines uiFail = new Forms.ViewFailedLogLines();
            uiFail.StartPosition = FormStartPosition.CenterParent;
            uiFail.LogText = sb.ToString();
            uiFail.Show();
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            CheckToEnableFailedLogLinesView();
        }

        /// <summary>
        /// Switches to the Reports tab only if the tab page object exists; any exception from the
        /// selection is swallowed.
        /// </summary>
        private void llMoreReportOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (tbReports != null)
                    tcMain.SelectTab(tbReports);
            }
            catch { }
        }
        private void viewLogsInMemoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Forms.LogViewer frm = new Forms.LogViewer();
            frm.Show();
        }
        private void llSubmitBossNames_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.SendMissingBossFeedback();
        }
        
        /// <summary>
        /// Runs on the background worker's thread, so sending old reports does not block the UI.
        /// </summary>
        private void gBackgroundWorkerErrorReports_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Program.CheckAndSendOldReports();
        }

        /// <summary>
        /// Charts need loaded logs and a selected entity, meaning a type other than None; otherwise
        /// the click is ignored. Build is called before Show so the chart has its data when it
        /// appears.
        /// </summary>
        private void llEntityCharts_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (gLogStorage == null || gLogStorage.Logs.Count == 0 || gCurrentEnt.EntType == eEntityType.None)
                return;
            
            Forms.ChartEntity frm = new Forms.ChartEntity(this.gCurrentEnt);
            frm.Build();
            frm.Show();
        }

        private void llRaidCharts_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (gLogStorage == null || gLogStorage.Logs.Count == 0)
                return;
            
            Forms.ChartRaid frm = new Forms.ChartRaid();
            frm.Build();
            frm.Show();
        }

        /// <summary>
        /// The About page is rebuilt every time it is selected, matched by its exact,
        /// case-sensitive tab text.
        /// </summary>
        private void tcMain_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage.Text.Equals("About"))
            {
                ShowAboutDialog();
            }
        }
        private void ShowAboutDialog()
        {
            // The local form variable shares its name with the this.tabAbout field; the local is
            // the embedded form and the field is the tab page that receives it.
            Tabs.tabAbout tabAbout = new Tabs.tabAbout();
            tabAbout.TopLevel = false;
            tabAbout.Visible = true;
            tabAbout.FormBorderStyle = FormBorderStyle.None;
            tabAbout.Dock = DockStyle.Fill;
            int IndexTab = tcMain.TabPages.IndexOf(this.tabAbout);
            if (IndexTab == -1)
            {
                tcMain.TabPages.Add(this.tabAbout);
                IndexTab = tcMain.TabPages.IndexOf(this.tabAbout);
            }
            else
            {
                foreach (Control control in tcMain.TabPages[IndexTab].Controls)
                {
                    control.Dispose();
                }
                tcMain.TabPages[IndexTab].Controls.Clear();
            }
            tcMain.TabPages[IndexTab].Controls.Add(tabAbout);
        }

        /// <summary>
        /// The context menu opens only on a right click and not during real-time parsing. A click
        /// outside any item gives index -1 and does nothing.
        /// </summary>
        private void lbEncounters_MouseClick(object sender, MouseEventArgs e)
        {
            if (gRealTimeParser != null)
                return;

            if (e.Button == MouseButtons.Right)
            {
                int index = lbEncounters.IndexFromPoint(e.Location);
                if (index == -1)
                    return;

                string encName = (string)lbEncounters.Items[index];

                // get only the enc name, take away the date
                int StartIndex = encName.IndexOf(" - ");
                // Removes everything up to and including the first " - ", so "prefix - Name"
                // becomes "Name". If there is no separator, the whole text is used as the
                // encounter name.
                if (StartIndex != -1)
                {
                    StartIndex += " - ".Length;
                    encName = encName.Remove(0, StartIndex);
                }

                // If the name is not found, GetItemIndex's result is passed on as is;
                // BuildAndShowMenu returns an empty menu for -1.
                int IndexOf = EntityLists.gEncounterList.GetItemIndex(encName);
                ContextMenu Menu = this.gEncounterMenu.BuildAndShowMenu(IndexOf);
                Menu.Show(lbEncounters, e.Location);
            }
        }

        private void feedbackWeLoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string Url = GSSharedInfo.GetFeedbackLink(LocalDB.Settings.SelectedGame);

            UtilFunctions.StartWebPage(Url);
        }


        /// <summary>
        /// Turning on listen-only also turns on syncing. Turning syncing off later does not clear
        /// listen-only.
        /// </summary>
        private void cbLogSyncListenOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cbLogSyncListenOnly.Checked && !this.cbLogSyncing.Checked)
            {
                this.cbLogSyncing.Checked = true;
            }
        }
        
    }
}
