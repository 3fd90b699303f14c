/*
 * Loads a list of boss and sub-boss names, from a cached file in the common application data
 * folder or by download, and registers each name with EntityStaticList per game. LoadList first
 * moves a pending ".new" file over the cache, then reads the cache, or downloads when the cache is
 * empty or missing or a version is requested. Both paths end in MergeList, which stores the text
 * in shared fields and starts a BackgroundWorker that decrypts and parses it line by line. The
 * completion handler then raises the status callback for downloaded lists and the loaded callback.
 * Downloaded text is saved before parsing, so a later LoadList without a version reads it from the
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using SolreRen.AutomaticUpdateSystems;
using GuildStats_Shared_All;
using System.IO;

namespace GameLogParser.Lists.Autoupdate
{
    public class AutoUpdateBossList
    {
        #region Events and delegates
        public delegate void ParmVoid();
        private event ParmVoid eventLoaded;

        public delegate void ParmStr(string NewStatus);
        private event ParmStr eventStatus;
        #endregion

        #region Variables
        HttpDownloader gWebDownloader;
        BackgroundWorker gWorker;
        /// <summary>
        /// Set by MergeList just before RunWorkerAsync and read by the worker; RunWorkerAsync
        /// throws while the worker is still busy, so only one merge runs at a time.
        /// </summary>
        string gRawContent;
        bool gCheckLocalList = false;

        /// <summary>
        /// Stays null until a parsed list contains a "Version:" line.
        /// </summary>
        System.Version gBossListVersion;
        #endregion

        #region Constructors and Properties
        public AutoUpdateBossList()
        {
            // Setup communication worker
            gWorker = new BackgroundWorker();
            gWorker.DoWork += new DoWorkEventHandler(gWorker_DoWork);
            gWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(gWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Exposes the delegate itself, so assigning replaces any earlier handler instead of adding
        /// one.
        /// </summary>
        public ParmVoid cbListLoaded
        {
            get { return this.eventLoaded; }
            set { this.eventLoaded = value; }
        }

        public ParmStr cbStatusUpdate
        {
            get { return this.eventStatus; }
            set { this.eventStatus = value; }
        }

        public System.Version BossListVersion
        {
            get { return gBossListVersion; }
        }
        #endregion

        #region Event Callers
        /// <summary>
        /// Runs after parsing. A list that came from the Internet also reports status; a cached
        /// or a downloaded list raises the loaded callback.
        /// </summary>
        void gWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // True only for downloaded text, so a cached load raises the loaded callback without a
            // status message.
            if (gCheckLocalList)
            {
                if (this.eventStatus != null)
                    this.eventStatus("Done updating boss list from Internet");
            }
            if (this.eventLoaded != null)
                this.eventLoaded();
        }
        #endregion

        #region Methods
        void gWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string rawstring;
            try
            {
                // The cache holds the encrypted text, so every load decrypts again. On failure the
                // cached file is deleted so the next LoadList downloads, and the completion
                // handler still raises the loaded callback with nothing added.
                rawstring = GSUtilities.DecryptString(gRawContent, "BOSS_LIST_KEY_1", "BOSS_LIST_KEY_2");
            }
            catch(Exception ex)
            {
                ErrorLoggerRedirector.AddReport(ex, "gWorker_DoWork");
                this.DeleteFile();
                return;
            }

            // Each line is trimmed below, which also strips a trailing '\r' from CRLF text.
            string[] lines = rawstring.Split('\n');

            // List var
            eGame CurrentGame = eGame.Error;
            // While true, every line up to the next "Game:" line is skipped, headings included, so
            // the category from the earlier block carries over.
            bool InUnsupportedGame = false;
            eEntityType CurrentEntType = eEntityType.None;

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                // Lines shorter than 3 characters after trimming, blank ones included, are
                // ignored.
                if (line.Length < 3)
                    continue;

                if (line.StartsWith("Game:"))
                {
                    // For "Game:Foo" Substring(5) gives "Foo", the text after the prefix.
                    string sgame = line.Substring(5);
                    CurrentGame = GSUtilities.GetGameTypeFromString(sgame);
                    if (GSSharedInfo.IsSupportedGame(CurrentGame))
                        InUnsupportedGame = false;
                    else
                        InUnsupportedGame = true;
                }
                else if (line.StartsWith("Version:"))
                {
                    string sver = line.Substring(8);
                    // Version.Parse throws on malformed text; BackgroundWorker passes that to the
                    // completion handler in e.Error, which is not checked there, and the remaining
                    // lines are not parsed.
                    gBossListVersion = System.Version.Parse(sver);
                }
                else
                {
                    if (!InUnsupportedGame) // No sense parsing a block if its unsupported
                    {
                        // "Boss" and "SubBoss" set the category; any other line is a name added
                        // under the current category and game. Names before the first heading are
                        // ignored, since the category starts as None and is not reset by a new
                        // "Game:" line.
                        switch (line)
                        {
                            case "Boss": CurrentEntType = eEntityType.NPCBoss; break;
                            case "SubBoss": CurrentEntType = eEntityType.NPCSubBoss; break;
                            default:
                                switch (CurrentEntType)
                                {
                                    case eEntityType.NPCBoss: EntityStaticList.AddBoss(line, CurrentGame); break;
                                    case eEntityType.NPCSubBoss: EntityStaticList.AddSubBoss(line, CurrentGame); break;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty NewVersion means use the cache if it has content; any other value forces
        /// a download with that value.
        /// </summary>
        public void LoadList(string NewVersion = null)
        {
            string fn = GetFileName();
            string fnnew = fn + ".new";
            string Content = null;

            // Fix any new files
            if (File.Exists(fnnew))
            {
                try
                {
                    // The old cache is deleted first because File.Move fails when the target
                    // already exists.
                    DeleteFile();
                    File.Move(fnnew, fn);
                }
                catch (Exception ex)
                {
                    ErrorLoggerRedirector.AddReport(ex, fn);
                }
            }
            
            // See if the file exists
            if (File.Exists(fn) && string.IsNullOrEmpty(NewVersion)) // Only use if we never requested an update
            {
                try
                {
                    Content = File.ReadAllText(fn);
                }
                catch (Exception ex)
                {
                    ErrorLoggerRedirector.AddReport(ex, fn);
                }
            }

            // Check if we should update (always update if the user requests it)
            if (string.IsNullOrEmpty(Content) || !string.IsNullOrEmpty(NewVersion))
            {
                // Internet update
                if (this.eventStatus != null)
                    this.eventStatus("Updating boss list from the internet");

                if (string.IsNullOrEmpty(NewVersion))
                {
                    // With no version given, a random number from 2048 to int.MaxValue - 1 (the
                    // upper bound of Next is exclusive) becomes the query string of the download
                    // request.
                    var r = new Random();
                    NewVersion = r.Next(2048, int.MaxValue).ToString();
                }

                GetNewList(NewVersion);
                // Returns without merging; the merge runs later from the download callback.
                return;
            }

            // Cached update
            MergeList(Content);
        }

        void GetNewList(string Version)
        {
            // Download the new list.
            gWebDownloader = new HttpDownloader();
            gWebDownloader.cbOnDoneWorking = new HttpDownloader.dOnDoneWorking(cbOnDownloadCompelete);
            gWebDownloader.cbOnError = new HttpDownloader.dOnError(cbOnTransferError);
            // The result arrives through cbOnDownloadCompelete or cbOnTransferError.
            gWebDownloader.Download("http://account.updates.example/autoupdate/AutoUpdateBossesV2.ashx?" + Version);
        }

        void cbOnDownloadCompelete(int ClientID)
        {
            byte[] rawcontent = gWebDownloader.DownloadedContent;
            string newcontent = System.Text.Encoding.UTF8.GetString(rawcontent, 0, rawcontent.Length);
            // Saved before parsing, so the cache holds the text exactly as downloaded.
            SaveFile(newcontent);

            // Splits the content up into an array
            MergeList(newcontent, true);

            gWebDownloader.Dispose();
        }

        /// <summary>
        /// A failed download raises neither the status nor the loaded callback.
        /// </summary>
        void cbOnTransferError(int ClientID, HttpDownloader.eDownloadStatus ErrorType)
        {
        }

        void MergeList(string RawContent, bool CheckLocalList = false)
        {
            // This calls a background worker to process the passed string.
            gRawContent = RawContent;
            gCheckLocalList = CheckLocalList;
            gWorker.RunWorkerAsync();
        }

        string GetFileName()
        {
            string AppPath = Application.CommonAppDataPath + "\\BossUpdates\\";
            try
            {
                if (!Directory.Exists(AppPath))
                    Directory.CreateDirectory(AppPath);

                return AppPath + "BossList.dat";
            }
            catch (System.IO.IOException)
            {
                // A null name is passed on by callers: File.Exists(null) returns false, and
                // File.WriteAllText(null) throws an exception that SaveFile catches and logs.
                return null;
            }
            catch (Exception ex)
            {
                ErrorLoggerRedirector.AddReport(ex, AppPath);
                return null;
            }
        }

        void DeleteFile()
        {
            string fn = GetFileName();
            try
            {
                if (File.Exists(fn))
                    File.Delete(fn);
            }
            catch (System.IO.IOException)
            {
                // IO errors, such as the file being in use, leave the file in place without a log
                // entry.
                return;
            }
            catch (Exception ex)
            {
                ErrorLoggerRedirector.AddReport(ex, fn);
            }
        }

        void SaveFile(string Content)
        {
            string fn = GetFileName();
            try
            {
                // If the main file cannot be written for lack of rights, the text goes to a ".new"
                // file, which the next LoadList moves into place.
                File.WriteAllText(fn, Content);
            }
            catch (UnauthorizedAccessException)
            {
                // If we have to write to the program folder, fallback to saving the .new version and have a few users login as admin
                fn += ".new";
                try
                {
                    File.WriteAllText(fn, Content);
                }
                catch (Exception ex)
                {
                    ErrorLoggerRedirector.AddReport(ex, fn);
                }
            }
            catch (Exception ex)
            {
                ErrorLoggerRedirector.AddReport(ex, fn);
            }
        }
        #endregion
    }
}
