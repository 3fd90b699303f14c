/*
 * Runs a throttled background web check for newer program versions and shows the matching update
 * dialog on a Windows Forms window. A caller supplies the owner form through AddControl, then the
 * update URL list and the current version, and then calls DoBackGroundUpdateCheck. That method
 * either returns early because the last check time stored in a local file is too recent, or hands
 * the URLs and version to a WebUpdateCheck and starts it. The result comes back through
 * cbNewUpdateReady, which moves onto the form's UI thread, shows a stable or beta dialog and
 * writes the check time back to the file. The gIsDoingUpdateCheck flag is shared by both paths so
 * that only one check runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using SolreRen.UtilityClasses;
using SolreRen.AutomaticUpdateSystems;

namespace SolreRen.AutomaticUpdateSystem
{
    /// <summary>
    /// This class provides automatic updating for your program
    /// </summary>
    public class AutoUpdate : IDisposable
    {
        // Stuff that runs this download:
        Form gControl = null;

        bool gIsBetaRelease = false;
        bool gAllowDirectDownload = false;
        /// <summary>
        /// Set when a check starts and cleared when it is skipped or its result arrives; while set,
        /// further DoBackGroundUpdateCheck calls return at once.
        /// </summary>
        bool gIsDoingUpdateCheck = false;

        /// <summary>
        /// Minimum gap between automatic checks; the constructor sets 22, and 0 turns the time gate
        /// off so every call checks.
        /// </summary>
        int gTotalHoursBetweenUpdates = 0;

        SolreRen.AutomaticUpdateSystems.WebUpdateCheck gWebUpdateCheck = null;

        string gMsgTitle = null;
        string gProgramWebSite = null;
        List<string> gUpdateURLs = null;

        /// <summary>
        /// Starts as NotChecked, becomes CheckingForUpdate when a check starts, then takes the
        /// status reported by WebUpdateCheck.
        /// </summary>
        SolreRen.AutomaticUpdateSystems.WebUpdateCheck.UpdateCheckDone gStatus = WebUpdateCheck.UpdateCheckDone.NotChecked;

        /// <summary>
        /// Filled only when the user ticks skip on a beta dialog, with the version of that beta.
        /// </summary>
        System.Version  gSkipBetaBellow      = null;

        SolreRen.AutomaticUpdateSystems.ExVersion gCurrentVersion = null;
        string gReleaseUpdateURL = null;
        string gBetaUpdateURL = null;

        /// <summary>
        /// Path of a text file holding the time of the last finished check, written by
        /// cbNewUpdateReady and read by DoBackGroundUpdateCheck.
        /// </summary>
        string gLastAutoupdateFile = null;

        bool   gSuppressUIOnBetaUpdates      = false;

        public AutoUpdate(string LastAutoupdateFile)
        {
            gWebUpdateCheck = new SolreRen.AutomaticUpdateSystems.WebUpdateCheck();
            // Wires the checker's completion callback to this object so every result passes
            // through cbNewUpdateReady.
            gWebUpdateCheck.cbDoneWithCheck += new SolreRen.AutomaticUpdateSystems.WebUpdateCheck.DoneWithCheck(cbNewUpdateReady);
            gTotalHoursBetweenUpdates = 22;
            gLastAutoupdateFile = LastAutoupdateFile;
        }

        /// <summary>
        /// Passes a null timestamp path, so File.Exists is false and the time gate never applies,
        /// and the timestamp write in cbNewUpdateReady throws and is caught.
        /// </summary>
        public AutoUpdate(Form Control)
            : this((string)null)
        {
            this.AddControl(Control);
        }

        public void Dispose()
        {
            if (gWebUpdateCheck != null)
            {
                gWebUpdateCheck.Dispose();
                gWebUpdateCheck = null;
            }
        }

        public string AutoUpdateLocalFile
        {
            get { return gLastAutoupdateFile; }
        }

        public void AddControl(Form Control)
        {
            gControl     = Control;
            // Replaces the URL list with an empty one, so any URLs assigned through UpdateURL
            // before this call are lost; cbNewUpdateReady also needs gControl set here.
            gUpdateURLs  = new List<string>();
        }

        public SolreRen.AutomaticUpdateSystems.WebUpdateCheck.UpdateCheckDone UpdateStatus
        {
            get { return gStatus; }
            set { gStatus = value; }
        }

        public bool SuppressUIOnBetaUpdates
        {
            get { return gSuppressUIOnBetaUpdates; }
            set { gSuppressUIOnBetaUpdates = value; }
        }

        public SolreRen.AutomaticUpdateSystems.ExVersion CurrentVersion
        {
            set { gCurrentVersion = value; }
            get { return gCurrentVersion; }
        }

        public int TotalHoursBetweenUpdates
        {
            set { gTotalHoursBetweenUpdates = value; }
            get { return gTotalHoursBetweenUpdates; }
        }

        public string ProgramTitle
        {
            set { gMsgTitle = value; }
            get { return gMsgTitle; }
        }

        /// <summary>
        /// Direct download URL for the latest Beta version from web
        /// </summary>
        public string BetaUpdateURL
        {
            set { gBetaUpdateURL = value; }
            get { return gBetaUpdateURL; }
        }

        /// <summary>
        /// Direct download URL for the latest release version from web
        /// </summary>
        public string ReleaseUpdateURL
        {
            set { gReleaseUpdateURL = value; }
            get { return gReleaseUpdateURL; }
        }

        /// <summary>
        /// The website for your program, default website for downloads
        /// </summary>
        public string ProgramWebSite
        {
            set { gProgramWebSite = value; }
            get { return gProgramWebSite; }
        }

        /// <summary>
        /// Download the new version and runs it automaticly
        /// </summary>
        public bool AllowDirectDownload
        {
            set { gAllowDirectDownload = value; }
            get { return gAllowDirectDownload; }
        }

        public bool IsCurrentBetaRelease
        {
            set { gIsBetaRelease = value; }
            get { return gIsBetaRelease; }
        }

        public List<string> UpdateURL
        {
            set { gUpdateURLs = value; }
            get { return gUpdateURLs; }
        }

        public bool HasUpdate
        {
            get
            {
                // Only these three statuses mean no update; every other status reads as an update
                // being available.
                if (gStatus == SolreRen.AutomaticUpdateSystems.WebUpdateCheck.UpdateCheckDone.NotChecked || gStatus == SolreRen.AutomaticUpdateSystems.WebUpdateCheck.UpdateCheckDone.NoUpdates || gStatus == SolreRen.AutomaticUpdateSystems.WebUpdateCheck.UpdateCheckDone.ErrorCheckForUpdate)
                    return false;
                return true;
            }
        }

        public System.Version SkipBetaBellow
        {
            get {
                return gSkipBetaBellow;
            }
        }

        private void DeleteLastAutoUpateFile()
        {
            // The delete happens only when the timestamp file exists.
            if (File.Exists(gLastAutoupdateFile) == true)
                UtilFunctions.DeleteFile(gLastAutoupdateFile, true);
        }

        /// <summary>
        /// The delegate that is called when the status is changed
        /// </summary>
        public SolreRen.AutomaticUpdateSystems.WebUpdateCheck.DoneWithCheck cbStatusChange
        {
            get
            {
                return gWebUpdateCheck.cbDoneWithCheck;
            }
            set
            {
                gWebUpdateCheck.cbDoneWithCheck = value;
            }
        }

        /// <summary>
        /// Do a automatic update check in the background
        /// </summary>
        /// <param name="IsManualCheck">if true TotalHoursBetweenUpdates will be overruled</param>
        public void DoBackGroundUpdateCheck(bool IsManualCheck)
        {
            // Guards against a second check starting while one is still waiting for its callback.
            if (gIsDoingUpdateCheck == true)
                return;
            gIsDoingUpdateCheck = true;

            // The time gate applies only to automatic checks, with a nonzero interval and an
            // existing timestamp file; a manual check always goes ahead.
            if (gTotalHoursBetweenUpdates != 0 && File.Exists(gLastAutoupdateFile) == true && IsManualCheck == false)
            {
                try
                {
                    string LastUpdate = File.ReadAllText(gLastAutoupdateFile);
                    // Parses with the current culture, matching how DateTime.Now is written back;
                    // an unreadable file lands in the empty catch and the check proceeds.
                    DateTime Lt = DateTime.Parse(LastUpdate.Trim());
                    double TotalHours = (DateTime.Now - Lt).TotalHours;
                    // With the default of 22 hours, a last check 10 hours ago gives 10 <= 22 and
                    // returns, while one 23 hours ago goes on to check.
                    if (TotalHours <= gTotalHoursBetweenUpdates)
                    {
                        gIsDoingUpdateCheck = false;
                        return;
                    }
                }
                catch { }
            }

            gStatus = SolreRen.AutomaticUpdateSystems.WebUpdateCheck.UpdateCheckDone.CheckingForUpdate;

            // gUpdateURLs must be non-null here, so AddControl or the UpdateURL setter has to run
            // first; the checker receives an array copy of the list.
            gWebUpdateCheck.UpdateURLs = gUpdateURLs.ToArray();
            gWebUpdateCheck.CurrentVersionNumber = gCurrentVersion;
            // Tells the checker this check was requested by hand rather than by the timer.
            gWebUpdateCheck.IsForcedUpdateCheck = IsManualCheck;
            gWebUpdateCheck.StartUpdateCheck();
        }


        void cbNewUpdateReady(SolreRen.AutomaticUpdateSystems.WebUpdateCheck.UpdateCheckDone uStatus, SolreRen.AutomaticUpdateSystems.WebUpdateCheck iWebUpdateCheck)
        {
            // Cleared before any early return so a later DoBackGroundUpdateCheck can start again.
            if (gIsDoingUpdateCheck == true)
                gIsDoingUpdateCheck = false;

            // Once the owner form is gone there is nowhere to show a dialog, so the result is
            // dropped.
            if (gControl.IsDisposed == true)
                return;

            gStatus = uStatus;

            // The callback may arrive off the UI thread; Invoke re-enters this method on the
            // form's thread with the same arguments, where InvokeRequired is false and the dialog
            // code runs, and any Invoke failure is swallowed.
            if (gControl.InvokeRequired == true)
            {
                if (gControl.IsDisposed == true)
                    return;
                try
                {
                    WebUpdateCheck.DoneWithCheck BB = new WebUpdateCheck.DoneWithCheck(cbNewUpdateReady);
                    gControl.Invoke(BB, new object[] { uStatus, iWebUpdateCheck });
                }
                catch { }
                return;
            }

            // Keeps the public URL properties in step with what the latest check returned.
            gReleaseUpdateURL = iWebUpdateCheck.ReleaseUpdateURL;
            gBetaUpdateURL = iWebUpdateCheck.BetaUpdateURL;


            // NEW STABLE VERSION:
            if (uStatus == WebUpdateCheck.UpdateCheckDone.NewExeUpdate)
            {
                // Without direct download the stable dialog only points to a web page, uses
                // ReleaseUpdateURL or falls back to ProgramWebSite, and cannot be skipped.
                if (gAllowDirectDownload == false)
                {
                    AutomaticUpdateSystems.UpdateFrom UU = new AutomaticUpdateSystems.UpdateFrom();
                    UU.Icon = gControl.Icon;
                    UU.SkipUpdatePosible = false;
                    UU.Text = gMsgTitle;
                    UU.UpdateText = "There is a new stable version ready for download, do you want to go to the website and download it?";
                    UU.NewVersion = iWebUpdateCheck.NewStableVersion;
                    UU.CurrentVersion = gCurrentVersion;
                    UU.UpdateURL = (iWebUpdateCheck.ReleaseUpdateURL == null) ? gProgramWebSite : iWebUpdateCheck.ReleaseUpdateURL;

                    UU.ShowDialog(gControl);
                    UU.Dispose();
                }
                else
                {
                    // With direct download the automatic dialog also gets the release download
                    // URL.
                    AutomaticUpdateSystems.UpdateAutomatic UU = new AutomaticUpdateSystems.UpdateAutomatic();
                    UU.Icon = gControl.Icon;
                    UU.SkipUpdatePosible = false;
                    UU.Text = gMsgTitle;
                    UU.UpdateText = "There is a new stable version ready for download, do you want to automaticly download and install it?";
                    UU.NewVersion = iWebUpdateCheck.NewStableVersion;
                    UU.CurrentVersion = gCurrentVersion;
                    UU.DownloadURL = iWebUpdateCheck.ReleaseDownloadURL;
                    UU.UpdateURL = (iWebUpdateCheck.ReleaseUpdateURL == null) ? gProgramWebSite : iWebUpdateCheck.ReleaseUpdateURL;

                    UU.ShowDialog(gControl);
                    UU.Dispose();
                }
            }

            // NEW BETA VERSION
            else if (uStatus == WebUpdateCheck.UpdateCheckDone.NewBetaExeUpdate)
            {
                if (gAllowDirectDownload == false)
                {
                    AutomaticUpdateSystems.UpdateFrom UU = new AutomaticUpdateSystems.UpdateFrom();
                    UU.Icon = gControl.Icon;
                    UU.SkipUpdatePosible = true;
                    UU.Text = gMsgTitle;
                    UU.UpdateText = "There is a new BETA version ready for download, do you want to go to the website and download it?";
                    UU.NewVersion = iWebUpdateCheck.NewBetaVersion;
                    UU.CurrentVersion = gCurrentVersion;
                    UU.UpdateURL = (iWebUpdateCheck.BetaUpdateURL == null) ? gProgramWebSite : iWebUpdateCheck.BetaUpdateURL;

                    // With suppression on, a beta dialog appears only when the running version is
                    // itself a beta; with it off it always appears.
                    if (gSuppressUIOnBetaUpdates == false || gCurrentVersion.IsBeta == true)
                        UU.ShowDialog(gControl);

                    // Records the offered beta version once the user chooses to skip it, exposed
                    // through SkipBetaBellow.
                    if (UU.SkipUpdate == true)
                        gSkipBetaBellow = iWebUpdateCheck.NewBetaVersion.Version;
                    UU.Dispose();
                }
                else
                {
                    // Even with direct download a beta is offered through the web-page dialog,
                    // pointed at BetaDownloadURL or ProgramWebSite, and shown whatever
                    // SuppressUIOnBetaUpdates says.
                    AutomaticUpdateSystems.UpdateFrom UU = new AutomaticUpdateSystems.UpdateFrom();
                    UU.Icon = gControl.Icon;
                    UU.SkipUpdatePosible = true;
                    UU.Text = gMsgTitle;
                    UU.UpdateText = "There is a new BETA version ready for download, do you want to go to the website and download it?";
                    UU.NewVersion = iWebUpdateCheck.NewBetaVersion;
                    UU.CurrentVersion = gCurrentVersion;
                    UU.UpdateURL = (iWebUpdateCheck.BetaDownloadURL == null) ? gProgramWebSite : iWebUpdateCheck.BetaDownloadURL;

                    UU.ShowDialog(gControl);
                    if (UU.SkipUpdate == true)
                        gSkipBetaBellow = iWebUpdateCheck.NewBetaVersion.Version;
                    UU.Dispose();
                }
            }

            // A failed check leaves the timestamp untouched, so the next automatic call tries
            // again without waiting out the interval.
            if (uStatus != WebUpdateCheck.UpdateCheckDone.ErrorCheckForUpdate)
            {
                try
                {
                    if (File.Exists(gLastAutoupdateFile) == true)
                    {
                        FileInfo FF = new FileInfo(gLastAutoupdateFile);
                        // Resetting the attributes lets a read-only timestamp file be overwritten.
                        FF.Attributes = System.IO.FileAttributes.Normal;
                    }
                    // Overwrites the file rather than appending, so it holds only the newest time;
                    // any write error is caught and ignored.
                    StreamWriter SW = new StreamWriter(gLastAutoupdateFile, false);
                    SW.Write(DateTime.Now);
                    SW.Close();
                }
                catch { }
                finally
                {
                    gIsDoingUpdateCheck = false;
                    iWebUpdateCheck.Dispose();
                }
            }

            // Reached for every status, including errors, so the checker passed in is released and
            // the busy flag is clear on every path.
            iWebUpdateCheck.Dispose();
            gIsDoingUpdateCheck = false;
            iWebUpdateCheck = null;
        }

    }
}
