/*
 * Follows a game's combat log while it grows and feeds each new line into the shared log storage.
 * The constructor starts a background thread that wakes every second. While no log is being
 * followed, that thread scans the watched folder for the game's log file pattern and parses any
 * file whose length changed since the previous scan. Once a log is being followed, it checks only
 * that file's length. A FileSystemWatcher on the same folder calls StartRealParseFile directly, so
 * reads come from two threads, and the ParsingLog status flag under gParseStatusLock lets one read
 * run at a time. Each read resumes at a saved byte offset and ends in encounter, party and class
 * updates. When log syncing is set up, parsed items are buffered and flushed in time order, and
 * items received from the syncer trigger the same updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using GuildStats_Shared_All;
using System.Threading;
using GameLogParser.Lists;
using GameLogParser.LogUtilities;
using GameLogParser.AoC;



namespace GameLogParser.Parser
{
    /// <summary>
    /// Records a log file path with the length it had when last polled. Equals compares only
    /// FileName, so List.IndexOf in the worker finds a file's entry by path whatever length it
    /// holds. Equals casts its argument directly, so anything other than an stShortFileInfo throws,
    /// and null throws on the FileName read.
    /// </summary>
    class stShortFileInfo
    {
        public string FileName;
        public long FileSize;
        public override bool Equals(object obj)
        {
            stShortFileInfo Compar = (stShortFileInfo)obj;
            if (this.FileName == Compar.FileName)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // The hash is taken over the size followed by the name, e.g. size 120 and path "a.txt"
            // hash the string "120a.txt".
            return (this.FileSize.ToString() + this.FileName).GetHashCode();
        }

        public override string ToString()
        {
            return FileName;
        }
    }

    /// <summary>
    /// Owns the worker thread, the folder watcher and an optional LogSyncerClient. Dispose and
    /// StopRealTimeParseLogs release the watcher and the syncer, and only Dispose sets the flag the
    /// worker loop checks at the top of each pass.
    /// </summary>
    public class RealTimeParser : IDisposable
    {

        /// <summary>
        /// The handler receives the whole combined flag value, not only the flag that changed.
        /// </summary>
        public delegate void dParserStatus(eRealTimeParserStatus ParserStatus);

        /// <summary>
        /// The worker rescans the folder once gRealTimeFailedPokeTimes exceeds this, i.e. at 6 or
        /// more. Each completed StartRealParseFile resets the count to zero.
        /// </summary>
        private const int RealTimeMaxFailedPokeTimes = 5;


        private iBaseParser gBaseParse;
        private string gLogFolderPath;

        private FileSystemWatcher gWatcher;
        private LogSyncerClient gLogSyncer;
        private DateTime gLastUpdateTime;
        private DateTime gLastEventUpdateTime;
        private DateTime gLastHumanClassCheck;
        private DateTime gLastRaidMemberCombat;
        private DateTime gLastEncounterRebuild;
        private eGame gGameParser;
        /// <summary>
        /// Byte offset in gRealTimeLogFile where the next read starts. It is set to zero when the
        /// folder changes or a different file is taken up.
        /// </summary>
        private long gLastRealTimeFileNamePos;
        private bool gRealTimeLogSyncing;
        private string gRealTimeLogFile;
        private int gRealTimeFailedPokeTimes;
        /// <summary>
        /// Holds one entry per file path seen, with its last recorded length. A later length that
        /// differs from the recorded one causes a parse.
        /// </summary>
        private List<stShortFileInfo> gOldFileInfo;
        private eRealTimeParserStatus gParseStatus;
        private object gParseStatusLock = new object();
        private eSyncerStatusUpdate gLogSyncStatus;

        /// <summary>
        /// Items parsed while syncing wait here instead of going straight to storage, and are
        /// flushed sorted by time.
        /// </summary>
        private List<stLogItem> gLogListBuffer;

        /// <summary>
        /// MinValue means nothing has been buffered yet. The first buffered item sets it, so the
        /// first flush comes at least 100 ms after that item.
        /// </summary>
        private DateTime gLastLogBufferClear;

        Thread gWorker;

        private bool gIsDisposing = false;

        private event dParserStatus eventParserStatusChanged;

        /// <summary>
        /// Marks the encounter generator as driven in real time, then starts the worker. The thread
        /// is a background thread, so it does not keep the process alive, and it sleeps one second
        /// before its first pass.
        /// </summary>
        public RealTimeParser(iBaseParser BaseParse)
        {
            this.gBaseParse = BaseParse;
            this.gBaseParse.LogStorage.GenEncounterList.RealTimeParserActive = true;

            gLastEventUpdateTime = DateTime.MinValue;
            gLastRealTimeFileNamePos = 0;

            this.gOldFileInfo = new List<stShortFileInfo>();
            
            this.gWorker = new Thread(this.RealTimePokeLog);
            this.gWorker.Name = "Real time parser";
            this.gWorker.IsBackground = true;
            this.gWorker.Priority = ThreadPriority.BelowNormal;

            this.gWorker.Start();

            gLastLogBufferClear = DateTime.MinValue;
            gLogListBuffer = new List<stLogItem>();
        }

        public eGame GameParser
        {
            get
            {
                return this.gGameParser;
            }
            set
            {
                this.gGameParser = value;
            }

        }

        public DateTime LastUpdateTime
        {
            get
            {
                return this.gLastUpdateTime;
            }
        }

        public DateTime LastRaidMemberCombat
        {
            get
            {
                return gLastRaidMemberCombat;
            }
        }

        public iBaseParser BaseParser
        {
            get
            {
                return gBaseParse;
            }
        }

        public eRealTimeParserStatus CurrentParserStatus
        {
            get
            {
                return this.gParseStatus;
            }
        }

        /// <summary>
        /// Assigning replaces every handler already attached instead of adding one.
        /// </summary>
        public dParserStatus cbParserStatus
        {
            get
            {
                return this.eventParserStatusChanged;
            }
            set
            {
                this.eventParserStatusChanged = value;
            }
        }

        /// <summary>
        /// Treats eRealTimeParserStatus as bit flags through plain addition and subtraction. A flag
        /// is added only when its bits are not all set, and removed only when they all are, so
        /// repeating a call leaves the value unchanged. For example, adding ParsingLog twice adds
        /// its value once. This method takes no lock itself.
        /// </summary>
        private void SetParserStatus(eRealTimeParserStatus ParserStatus, bool AddEffect)
        {
            if (AddEffect)
            {
                if ((gParseStatus & ParserStatus) != ParserStatus)
                {
                    gParseStatus += (int)ParserStatus;
                }
            }
            else
            {
                if ((gParseStatus & ParserStatus) == ParserStatus)
                {
                    gParseStatus -= ParserStatus;
                }
            }
        }

        /// <summary>
        /// Runs the handler on whichever thread changed the status: the worker, the watcher's event
        /// thread, or the caller of LogFolderPath.
        /// </summary>
        private void TriggerParserStatus()
        {
            if (eventParserStatusChanged != null)
            {
                eventParserStatusChanged(gParseStatus);
            }
        }


        public string LogFolderPath
        {
            get
            {
                return this.gLogFolderPath;
            }
            set
            {
                // Setting a folder clears FoundLogFile, sets SearchingForFile and raises the
                // status event, so listeners see a search start.
                this.gLogFolderPath = value;
                gLastRealTimeFileNamePos = 0;

                // Only the first assignment creates the watcher; each one points it at the new
                // folder, and the log to follow is searched for there again.
                if (this.gWatcher == null)
                {
                    this.gWatcher = new FileSystemWatcher();

                    // Only last-write changes to files matching "*.txt" raise Changed. OnChanged
                    // narrows these further to paths containing "combat".
                    this.gWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    this.gWatcher.Filter = "*.txt";
                    this.gWatcher.Changed += new FileSystemEventHandler(OnChanged);
                }
                this.gWatcher.Path = this.gLogFolderPath;
                this.gWatcher.EnableRaisingEvents = true;
                gRealTimeLogFile = null;

                SetParserStatus(eRealTimeParserStatus.FoundLogFile, false);
                SetParserStatus(eRealTimeParserStatus.SearchingForFile, true);

                TriggerParserStatus();
            }
        }

        /// <summary>
        /// Does not wait for the worker thread. The thread ends on its next pass once it sees
        /// gIsDisposing.
        /// </summary>
        public void Dispose()
        {
            gIsDisposing = true;

            if (this.gWatcher != null)
            {
                this.gWatcher.Dispose();
            }

            if (gLogSyncer != null)
            {
                this.gLogSyncer.Dispose();
                this.gLogSyncer = null;
            }


        }


        /// <summary>
        /// After this call gRealTimeLogSyncing stays true, so RealTimeReadLogFileName buffers items
        /// instead of storing them. Any existing syncer is disposed before the new one connects.
        /// </summary>
        public void SetupLogSyncing(string LogSyncName, string ClientVersion, bool SendAndRecive)
        {
            gRealTimeLogSyncing = true;

            if (gLogSyncer != null)
            {
                this.gLogSyncer.Dispose();
                this.gLogSyncer = null;
            }

            gLogSyncer = new LogSyncerClient(this.gBaseParse.LogStorage);

            gLogSyncer.cbStatusChange += new SyncStatusUpdate(cbSyncerStatusUpdate);

            gLogSyncer.Connect(LogSyncName, ClientVersion, SendAndRecive);

            gLogSyncer.cbLastRaidMemberTimeInCombat += new LastRaidMemberTimeInCombat(cbLastRaidMemberTimeInCombat);

        }

        public eSyncerStatusUpdate ClientSyncMode
        {
            get
            {
                return gLogSyncStatus;
            }
        }

        public LogSyncerClient LogSyncStatus
        {
            get
            {
                return gLogSyncer;
            }
        }

        /// <summary>
        /// Every status is recorded for ClientSyncMode, but only ReciveComplete starts a stats
        /// update.
        /// </summary>
        private void cbSyncerStatusUpdate(eSyncerStatusUpdate SyncStatus, string ExtraInformation)
        {
            gLogSyncStatus = SyncStatus;

            switch (SyncStatus)
            {
                case eSyncerStatusUpdate.ReciveComplete:
                    DoRealTimeStatsUpdate();
                    break;

            }
        }

        /// <summary>
        /// Empties the log storage and the global encounter list. The worker keeps its file offset,
        /// so only lines written later are read.
        /// </summary>
        public void ClearLogItems()
        {
            gLastEventUpdateTime = DateTime.Now;

            this.gBaseParse.LogStorage.Clear();
            EntityLists.gEncounterList.Clear();
        }

        /// <summary>
        /// Worker loop body; the thread ends when gIsDisposing is set or when a folder scan finds
        /// no usable watcher.
        /// </summary>
        private void RealTimePokeLog(object o)
        {
            while (!gIsDisposing)
            {
                Thread.Sleep(1000); // 1 second

                // A folder scan runs while no log is followed or after too many failed polls;
                // otherwise only the followed file is checked.
                if (gRealTimeLogFile == null || gRealTimeFailedPokeTimes > RealTimeMaxFailedPokeTimes)
                {
                    // lets see if we can find what we need

                    if (this.gWatcher == null)
                    {
                        break;
                    }
                    if (string.IsNullOrEmpty(this.gWatcher.Path))
                    {
                        return;
                    }

                    try
                    {
                        string[] fileArray;
                        // The game decides the file name pattern. For any other game no array is
                        // produced, and the pass scans nothing.
                        switch (this.GameParser)
                        {
                            case eGame.AoC:
                            case eGame.SecretWorld:
                                fileArray = Directory.GetFiles(this.gWatcher.Path, "CombatLog-*.txt");
                                break;

                            case eGame.Rift:
                                fileArray = Directory.GetFiles(this.gWatcher.Path, "CombatLog.txt");
                                break;

                            case eGame.SWTOR:
                                fileArray = Directory.GetFiles(this.gWatcher.Path, "combat_*.txt");
                                break;
                            default:
                                fileArray = null;
                                break;
                        }

                        int index = 0;
                        foreach (string file in fileArray)
                        {
                            try
                            {
                                stShortFileInfo ShortFileInfo = new stShortFileInfo();

                                ShortFileInfo.FileName = file;


                                // Opening with FileShare.ReadWrite lets the length be read while
                                // the game holds the file open for writing.
                                FileStream x_file = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                                long fileSize = x_file.Length;
                                x_file.Close();

                                // A file seen for the first time only records its current length
                                // and is not parsed on this pass. For example, a log found at 5000
                                // bytes is parsed once a later pass measures 5200.
                                index = gOldFileInfo.IndexOf(ShortFileInfo);

                                if (index == -1)
                                {
                                    gOldFileInfo.Add(ShortFileInfo);
                                    index = gOldFileInfo.Count - 1;
                                    ShortFileInfo.FileSize = fileSize;
                                }
                                else
                                {
                                    ShortFileInfo = gOldFileInfo[index];
                                }


                                if (fileSize != ShortFileInfo.FileSize)
                                {
                                    StartRealParseFile(file);
                                    ShortFileInfo.FileSize = fileSize;
                                }

                                gOldFileInfo[index] = ShortFileInfo;
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {

                    stShortFileInfo ShortFileInfo = new stShortFileInfo();
                    ShortFileInfo.FileName = gRealTimeLogFile;

                    // When the followed file disappears, its entry is dropped and the next pass
                    // scans the folder again.
                    if (!File.Exists(gRealTimeLogFile))
                    {
                        int gOldIndex = gOldFileInfo.IndexOf(ShortFileInfo);

                        if (gOldIndex != -1)
                            gOldFileInfo.RemoveAt(gOldIndex);

                        gRealTimeLogFile = null;
                        continue;
                    }

                    int index = gOldFileInfo.IndexOf(ShortFileInfo);

                    // As in the scan, the first sighting of the file only records its length.
                    if (index == -1)
                    {
                        gOldFileInfo.Add(ShortFileInfo);
                        index = gOldFileInfo.Count - 1;

                        FileInfo x_file = new FileInfo(ShortFileInfo.FileName);
                        ShortFileInfo.FileSize = x_file.Length;
                    }
                    else
                    {

                        ShortFileInfo = gOldFileInfo[index];
                    }


                    FileInfo fileI = new FileInfo(ShortFileInfo.FileName);

                    // Any length change, growth or shrinkage, records the new length and reads
                    // from the saved offset.
                    if (fileI.Length != ShortFileInfo.FileSize)
                    {
                        ShortFileInfo.FileSize = fileI.Length;
                        StartRealParseFile(ShortFileInfo.FileName);
                    }

                    gOldFileInfo[index] = ShortFileInfo;
                }


                // The syncer is polled on every pass whether or not a file was read. A true result
                // starts a stats update.
                bool newLogItems = PokeRealTimeLogSync();

                if (newLogItems)
                {
                    DoRealTimeStatsUpdate();
                }
            }
        }

        /// <summary>
        /// Nulls the watcher but leaves gIsDisposing unset. The worker keeps polling a file it
        /// already follows and ends at the next pass that needs a folder scan.
        /// </summary>
        public void StopRealTimeParseLogs()
        {
            if (this.gWatcher != null)
                this.gWatcher.Dispose();

            if (this.gLogSyncer != null)
                this.gLogSyncer.Dispose();

            this.gWatcher = null;
            this.gLogSyncer = null;
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // The match is case-insensitive and covers the whole path, folders included.
            if (e.FullPath.ToLower().Contains("combat"))
            {
                this.StartRealParseFile(e.FullPath);
            }
        }

        private void StartRealParseFile(string FileName)
        {
            // Both the watcher event and the worker loop call this method. While ParsingLog is
            // set, a second call returns at once instead of reading the file alongside the first;
            // the check and the setting of ParsingLog are one step under gParseStatusLock.
            lock (gParseStatusLock)
            {
                if ((gParseStatus & eRealTimeParserStatus.ParsingLog) == eRealTimeParserStatus.ParsingLog)
                {
                    return; // busy
                }

                // In ReceiveOnly sync mode local files are not read at all; the log comes only
                // from the syncer.
                if (gLogSyncer != null && gLogSyncer.ClientSyncMode == eClientSyncMode.ReceiveOnly)
                {
                    return;
                }


                SetParserStatus(eRealTimeParserStatus.SearchingForFile, false);
                SetParserStatus(eRealTimeParserStatus.FoundLogFile, true);
                SetParserStatus(eRealTimeParserStatus.ParsingLog, true);
            }
            TriggerParserStatus();

            // Switching to another file restarts reading at byte 0 of that file.
            if (this.gRealTimeLogFile == null || this.gRealTimeLogFile != FileName)
            {
                this.gRealTimeLogFile = FileName;
                this.gLastRealTimeFileNamePos = 0;
            }

            try
            {
                // A failure is reported together with the file name, and the sync poll, stats
                // update and status reset below still run.
                RealTimeReadLogFileName(FileName);
            }
            catch (Exception e)
            {
                ErrorLoggerRedirector.AddReport(e, " Filename: " + FileName);
            }

            PokeRealTimeLogSync();

            this.DoRealTimeStatsUpdate();
            this.gLastUpdateTime = DateTime.Now;
            gRealTimeFailedPokeTimes = 0;

            // The flag is cleared outside the lock, and only after the stats update, so a parse
            // request arriving during the update is dropped.
            SetParserStatus(eRealTimeParserStatus.ParsingLog, false);
            TriggerParserStatus();
        }

        /// <summary>
        /// Returns false when syncing was never set up or the syncer was released.
        /// </summary>
        private bool PokeRealTimeLogSync()
        {
            if (!gRealTimeLogSyncing)
                return false;

            return gRealTimeLogSyncing && gLogSyncer != null && gLogSyncer.SyncLogs();
        }

        /// <summary>
        /// Regenerates encounters from the stored logs, then runs party, entity and class checks.
        /// </summary>
        private void DoRealTimeStatsUpdate()
        {
            uint oldRaidListrevision = EntityLists.gRaidList.ListRevision;

            if (gBaseParse.LogStorage.Logs.Count > 0)
            {
                // check for time out
                TimeSpan timeSpan = DateTime.Now - gLastEncounterRebuild;
                // Measures how long the newest log line lies after the last combat involving a
                // raid member.
                TimeSpan lastCombatTime = this.gBaseParse.LogStorage.Logs[this.gBaseParse.LogStorage.Logs.Count - 1].LogTime - gLastRaidMemberCombat;

                if ((gLastEncounterRebuild != DateTime.MinValue && 
                    lastCombatTime.TotalSeconds > 15 && timeSpan.TotalMinutes > 10) ||
                    oldRaidListrevision != EntityLists.gRaidList.ListRevision)
                {
                    EntityLists.gEncounterList.Clear();
                    gBaseParse.LogStorage.GenEncounterList.DoEncounterGeneration();
                    gLastEncounterRebuild = DateTime.Now;
                }
                else
                {
                    gBaseParse.LogStorage.GenEncounterList.DoEncounterGeneration();
                }
            }
                

            // Do Quick Party checks
            if (!gBaseParse.LogStorage.GenEncounterList.EncounterGenInfo.LastEncounterWasForced && gBaseParse.LogStorage.Logs.Count > 100)
            {
                switch (this.GameParser)
                {
                    case eGame.AoC:
                    case eGame.SecretWorld:
                        this.gBaseParse.LogStorage.PartyListGenerator.DoPartyMemberChecks();
                        break;

                    case eGame.Rift:
                        EntityLists.gRaidList.RemoveInactiveMembers(gBaseParse.LogStorage.LastLogDatetime);
                        break;
                }
                gBaseParse.LogStorage.DoQuickEntityChecks();
            }

            // The interval is measured in update times, not wall time. On the first call both
            // values are MinValue, the delta is 0 and no check runs. A negative delta, meaning
            // gLastUpdateTime went back, also starts a check.
            TimeSpan delta = this.gLastUpdateTime - this.gLastHumanClassCheck;

            if (EntityLists.gHumanList.UnkownClassCount != 0)
            {
                if (delta.TotalSeconds > 30 || delta.TotalSeconds < 0)
                {
                    // fast class update 

                    for (int i = 0; i < EntityLists.gHumanList.Count; i++)
                    {
                        stEntityInfo ent = EntityLists.gHumanList.GetEntInfoItem(i);

                        eHumanClasses tempClass = EntityLists.gHumanList.GetHumanClass(ent.EntIndex);
                        if (tempClass == eHumanClasses.Unkown)
                        {
                            tempClass = GetClassFromAbility.GetHumanClassFromAbility(this.gBaseParse.LogStorage, ent);
                            if (tempClass != eHumanClasses.Unkown)
                            {
                                EntityLists.gHumanList.SetHumanClass(ent.EntIndex, tempClass);
                            }
                        }
                    }
                    this.gLastHumanClassCheck = gLastUpdateTime;
                }
            }
        }

        private void RealTimeReadLogFileName(string FileName)
        {
            FileStream f;
            StreamReader FileReader;

            try
            {
                // If the file cannot be opened, nothing is read and the saved offset stays as it
                // was.
                f = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                FileReader = new StreamReader(f, System.Text.Encoding.UTF8);
            }
            catch
            {
                return;
            }

            gBaseParse.LogFileDate = ParserUtils.GetFileDate(FileName);

            // Reading resumes from the byte offset saved after the previous read. The offset goes
            // back to zero when LogFolderPath is set or another file is taken up.
            FileReader.BaseStream.Position = this.gLastRealTimeFileNamePos;

            // One item is reused for every line and refilled by ParseLogLine through ref, so it is
            // added to storage or the buffer as it stands after each line.
            stLogItem logItem = new stLogItem();
            string iLine;

            while (true)
            {
                long LineStart = FileReader.BaseStream.Position;
                iLine = ParserUtils.GetNextLine(ref FileReader, null, true);
                if (iLine == null || iLine.Length == 0)
                {
                    // A last line that the game has not finished writing is read again from its
                    // start on the next call.
                    if (iLine == null)
                        FileReader.BaseStream.Position = LineStart;
                    break;
                }

                bool ok;

                // [17:16:25.796] 25294:2629::2183:-1::3:-1:CombatLogVerbose: (Player) 

                try
                {
                    // A line whose parsing throws is kept in BadLogStorage. A line that parses to
                    // false without throwing is only skipped.
                    ok = gBaseParse.ParseLogLine(iLine, ref logItem);
                }
                catch
                {
                    ok = false;
                    gBaseParse.LogStorage.BadLogStorage.AddFailedLine(iLine);
                }

                if (ok && gBaseParse.LogStorage.IsValidLogEntry(ref logItem, ref iLine))
                {
                    // A new line is handed on to the plugins when it reaches the log storage.
                    logItem.ExtraInfo |= eExtraInfo.SyncedPlugins;
                    if (gRealTimeLogSyncing)
                    {
                        if (gLastLogBufferClear == DateTime.MinValue)
                            gLastLogBufferClear = DateTime.Now;

                        gLogListBuffer.Add(logItem);
                    }
                    else
                    {
                        gBaseParse.LogStorage.AddLogItem(logItem);
                    }
                }
                else
                {
                    logItem.ActionType = eActionType.RemoveLogItem; // just in case
                }

                if (gBaseParse.LogReadingStats != null)
                {
                    gBaseParse.LogReadingStats.LinesRead++;
                }


                // Only combat lines involving a raid-list member move gLastRaidMemberCombat, which
                // the encounter timeout compares against. The SWTOR parser stores a line's damage
                // itself and hands back the line's threat item.
                if (AoCLogUtils.IsCombatEvent(logItem.ActionType) || logItem.ActionType == eActionType.Threat)
                {
                    if (EntityLists.gRaidList.GetItemIndex(logItem.Attacker) != -1 ||
                        EntityLists.gRaidList.GetItemIndex(logItem.Victim) != -1)
                    {
                        gLastRaidMemberCombat = logItem.LogTime;
                    }
                }
            }

            // Saving the position lets the next call continue after the last line consumed here.
            gLastRealTimeFileNamePos = FileReader.BaseStream.Position;
            FileReader.Close();
            f.Close();

            if (gRealTimeLogSyncing && gLogListBuffer.Count > 0)
            {

                // Items flush at most once per 100 ms; below that they stay buffered until a later
                // read. Sorting first lets storage take them in time order.
                if ((DateTime.Now - gLastLogBufferClear).TotalMilliseconds >= 100)
                {
                    this.gLogListBuffer.Sort(LogStorage.SortLogListBasedOnTime);

                    // Up to 10 items are added one by one, and 11 or more in a single range call.
                    if (this.gLogListBuffer.Count <= 10)
                    {
                        for (int i = 0; i < this.gLogListBuffer.Count; i++)
                        {
                            gBaseParse.LogStorage.AddLogItemWithTimeCheck(gLogListBuffer[i]);
                        }
                    }
                    else
                    {
                        gBaseParse.LogStorage.AddRangeLogItemWithTimeCheck(gLogListBuffer.ToArray());
                    }

                    gLogListBuffer.Clear();
                    gLastLogBufferClear = DateTime.Now;

                    // A buffer that grew beyond 500 slots is shrunk after being emptied, so one
                    // large burst does not hold memory.
                    if (gLogListBuffer.Capacity > 500)
                    {
                        gLogListBuffer.TrimExcess();
                    }
                }
                
            }

        }

        /// <summary>
        /// The syncer can only move the last raid-member combat time forward, never back.
        /// </summary>
        private void cbLastRaidMemberTimeInCombat(DateTime Date)
        {
            if (Date > this.gLastRaidMemberCombat)
            {
                this.gLastRaidMemberCombat = Date;
            }
        }


    }


}
