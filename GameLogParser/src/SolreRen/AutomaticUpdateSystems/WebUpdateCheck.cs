using System;
using System.Text;

using SolreRen.UtilityClasses;

namespace SolreRen.AutomaticUpdateSystems
{
    /// <summary>
    /// Asks the update URLs in turn for the newest versions and reports the outcome through
    /// cbDoneWithCheck, on the download thread. The answer is one SimpleXML line, e.g.
    /// Stable="1.2.0.0"Beta="1.3.0.0"ReleaseUpdateURL="..."BetaUpdateURL="..."ReleaseDownloadURL="..."BetaDownloadURL="..."BossList Version="1.4"
    /// where only Stable is required and every other item can be read with GetExtraItemString.
    /// </summary>
    public class WebUpdateCheck : IDisposable
    {
        public enum UpdateCheckDone
        {
            NotChecked,
            CheckingForUpdate,
            NoUpdates,
            ErrorCheckForUpdate,
            NewExeUpdate,
            NewBetaExeUpdate,
            NoUpdateingDone,
        }

        public delegate void DoneWithCheck(UpdateCheckDone Status, WebUpdateCheck iWebUpdateCheck);

        private event DoneWithCheck eDoneWithCheck;

        private HttpDownloader  gDownloader;
        private SimpleXML       gAnswer;
        private string[]        gUpdateURLs;
        private int             gURLIndex;
        private ExVersion       gCurrentVersion;
        private ExVersion       gNewStableVersion;
        private ExVersion       gNewBetaVersion;
        private bool            gIsForcedUpdateCheck;

        public DoneWithCheck cbDoneWithCheck
        {
            get { return eDoneWithCheck; }
            set { eDoneWithCheck = value; }
        }

        public string[] UpdateURLs
        {
            get { return gUpdateURLs; }
            set { gUpdateURLs = value; }
        }

        public ExVersion CurrentVersionNumber
        {
            get { return gCurrentVersion; }
            set { gCurrentVersion = value; }
        }

        /// <summary>
        /// Sent to the server with the current version, so it can tell a manual check from a timed one.
        /// </summary>
        public bool IsForcedUpdateCheck
        {
            get { return gIsForcedUpdateCheck; }
            set { gIsForcedUpdateCheck = value; }
        }

        public ExVersion NewStableVersion
        {
            get { return gNewStableVersion; }
        }

        public ExVersion NewBetaVersion
        {
            get { return gNewBetaVersion; }
        }

        public string ReleaseUpdateURL
        {
            get { return GetExtraItemString("ReleaseUpdateURL"); }
        }

        public string BetaUpdateURL
        {
            get { return GetExtraItemString("BetaUpdateURL"); }
        }

        public string ReleaseDownloadURL
        {
            get { return GetExtraItemString("ReleaseDownloadURL"); }
        }

        public string BetaDownloadURL
        {
            get { return GetExtraItemString("BetaDownloadURL"); }
        }

        /// <summary>
        /// Null before an answer has arrived or when the answer lacks the item.
        /// </summary>
        public string GetExtraItemString(string ItemName)
        {
            if (gAnswer == null)
                return null;

            return gAnswer.GetItemString(0, ItemName);
        }

        public void StartUpdateCheck()
        {
            gAnswer = null;
            gNewStableVersion = null;
            gNewBetaVersion = null;
            gURLIndex = 0;

            DownloadNextURL();
        }

        /// <summary>
        /// Only the download is stopped; the answer stays readable, since the status callbacks
        /// after AutoUpdate's, which disposes this object, still read it.
        /// </summary>
        public void Dispose()
        {
            if (gDownloader != null)
            {
                gDownloader.Dispose();
                gDownloader = null;
            }
        }

        private void DownloadNextURL()
        {
            if (gUpdateURLs == null || gURLIndex >= gUpdateURLs.Length)
            {
                FireDoneWithCheck(UpdateCheckDone.ErrorCheckForUpdate);
                return;
            }

            gDownloader = new HttpDownloader();
            gDownloader.cbOnDoneWorking = new HttpDownloader.dOnDoneWorking(cbOnDownloadDone);
            gDownloader.cbOnError = new HttpDownloader.dOnError(cbOnDownloadError);
            gDownloader.Download(gUpdateURLs[gURLIndex] + "?Version=" + gCurrentVersion.Version + "&Beta=" + gCurrentVersion.IsBeta + "&Forced=" + gIsForcedUpdateCheck);
        }

        private void cbOnDownloadError(int ClientID, HttpDownloader.eDownloadStatus ErrorType)
        {
            gURLIndex++;
            DownloadNextURL();
        }

        private void cbOnDownloadDone(int ClientID)
        {
            UpdateCheckDone Status;
            try
            {
                byte[] RawContent = gDownloader.DownloadedContent;
                SimpleXML Answer = new SimpleXML();
                Answer.FromString(Encoding.UTF8.GetString(RawContent, 0, RawContent.Length));

                gNewStableVersion = new ExVersion(Answer.GetItemString(0, "Stable"), false);
                string Beta = Answer.GetItemString(0, "Beta");
                if (Beta != "")
                    gNewBetaVersion = new ExVersion(Beta, true);
                gAnswer = Answer;

                if (gNewStableVersion > gCurrentVersion)
                    Status = UpdateCheckDone.NewExeUpdate;
                // ExVersion's != reads .Version of both sides, so the null test goes through object.
                else if ((object)gNewBetaVersion != null && gNewBetaVersion > gCurrentVersion)
                    Status = UpdateCheckDone.NewBetaExeUpdate;
                else
                    Status = UpdateCheckDone.NoUpdates;
            }
            catch
            {
                // An answer without a readable stable version counts as a failed URL.
                gURLIndex++;
                DownloadNextURL();
                return;
            }

            FireDoneWithCheck(Status);
        }

        private void FireDoneWithCheck(UpdateCheckDone Status)
        {
            if (eDoneWithCheck != null)
                eDoneWithCheck(Status, this);
        }
    }
}
