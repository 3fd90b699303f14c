/*
 * Parses one log file in parallel. The calling thread reads lines into a shared queue, while one
 * background worker per processor claims queued lines, runs them through the wrapped single-line
 * parser and adds valid items to its LogStorage. gMTLogText and gMTLogTextStatus are parallel
 * lists indexed alike: a line's status goes from Raw to Parsing when claimed, then to ParsedOk or
 * ParsedBad. After reading ends, ParseLog waits in MTHoldWhileWaitingForWorkerThreads, which
 * reports percent progress and abandons the run if many lines fail and none succeed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using GuildStats_Shared_All;
using System.Windows.Forms;
using System.Media;
using GameLogParser.LogUtilities;
using System.Threading;
using GameLogParser.AoC;

namespace GameLogParser.Parser
{
    public class MultiThreadedParser : iBaseParser
    {
        enum eLogLineStatus
        {
            Raw,
            Parsing,
            ParsedOk,
            ParsedBad
        }
        Thread[] gMTWorkerThreads;
        private ProgressFileParse cb;
        private string gErrorMsg;
        eGame gGameParser = eGame.AoC;
        /// <summary>
        /// These counters are updated by the workers and read by the waiting thread for progress
        /// and the abort check.
        /// </summary>
        volatile int gMTLogLinesSuccessfullyParsed = 0;
        volatile int gMTCurrentLogParseProgress = 0;
        volatile int gMTWorkerThreadsCount = 0;
        volatile int gMTParsedLinesNeedingRemoving = 0;
        /// <summary>
        /// Set once the reader has queued every line; a worker that finds no Raw line exits only if
        /// this was already true.
        /// </summary>
        volatile bool gMTDoneReadingFiles = false;
        volatile bool gMTAbortParsing = false;
        /// <summary>
        /// Both lists are locked with Monitor on themselves, text first and then status, whenever
        /// both are needed.
        /// </summary>
        private volatile List<string> gMTLogText;
        private volatile List<eLogLineStatus> gMTLogTextStatus;
        iBaseParser gBaseParser;
        bool gHasLogFilter = false;
        DateTime gFilterStart;
        DateTime gFilterEnd;
        bool gMultiFileParse = false;

        public MultiThreadedParser(iBaseParser BaseParser)
        {
            gBaseParser = BaseParser;
            gGameParser = eGame.AoC;
        }
        public bool MultiThreadedParsing
        {
            get { return true; }
        }

        public bool MultiFileParse
        {
            get { return gMultiFileParse; }
            set { gMultiFileParse = value; }
        }
        /// <summary>
        /// Storage, stats and date are forwarded to the wrapped parser, which also does the
        /// per-line work.
        /// </summary>
        public string LogFileDate { get { return gBaseParser.LogFileDate; } set { gBaseParser.LogFileDate = value; } }
        public eLanguageList ParserLanguage
        {
            get { return eLanguageList.English; }
        }

        public ProgressFileParse cbProgressFileParse
        {
            get { return cb; }
            set { cb = value; }
        }
        private event ProgressFileParse eventParseProgress { add { cb += value; } remove { cb -= value; } }
        public LogStorage LogStorage { get { return gBaseParser.LogStorage; } set { gBaseParser.LogStorage = value; } }
        public stLogReadingStats LogReadingStats { get { return gBaseParser.LogReadingStats; } set { gBaseParser.LogReadingStats = value; } }
        public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {
            throw new NotImplementedException("ParseLogLine no added for MultiThreadedParser");
        }

        public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
        {
            gHasLogFilter = true;
            gFilterEnd = EndTime;
            gFilterStart = StarTime;
            // The filter is passed on to the wrapped parser as well.
            gBaseParser.SetLogFilterInformation(StarTime, EndTime);
        }

        public bool ParseLog(string FileName)
        {
            // Each call resets all shared state, so two ParseLog calls must not overlap on the
            // same instance.
            gMTLogText = new List<string>();
            gMTLogTextStatus = new List<eLogLineStatus>();
            List<string> LocalLogText = new List<string>();
            gMTCurrentLogParseProgress = 0;
            gMTLogLinesSuccessfullyParsed = 0;
            gMTAbortParsing = false;
            gMTWorkerThreadsCount = Environment.ProcessorCount;
            gMTWorkerThreads = new Thread[gMTWorkerThreadsCount];
            gMTParsedLinesNeedingRemoving = 0;
            gMTDoneReadingFiles = false;
            FileStream fs;
            StreamReader sr;
            try
            {
            	// FileShare.ReadWrite lets the file be opened while another process still holds it
            	// open for writing.
            	fs = new FileStream( FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
            	sr = new StreamReader(fs, Encoding.UTF8);
            }
            catch
            {
                gErrorMsg = "Failed to get a open the file " + FileName;
                return false;
            }

            // Workers start before reading, so parsing overlaps file I/O. Each worker gets its
            // index and is marked background, so it does not keep the process alive.
            for (int i = 0; i < gMTWorkerThreadsCount; i++)
            {
                gMTWorkerThreads[i] = new Thread(MTWorkerParserThread);
                gMTWorkerThreads[i].Name = "GuildStats.NET Worker thread " + i;
                gMTWorkerThreads[i].Priority = ThreadPriority.BelowNormal;
                gMTWorkerThreads[i].IsBackground = true;
                gMTWorkerThreads[i].Start(i);
            }

            stLogReadingStats ReadingStats = gBaseParser.LogReadingStats;
            gBaseParser.LogReadingStats = ReadingStats;
            // The queue is pre-sized at 18000 lines per whole megabyte: a TotalSize of 50,000,000
            // gives 50, so capacity grows by 900,000.
            int FileSize = (int)gBaseParser.LogReadingStats.TotalSize / 1000000;
            int ExpectedLogEntires = FileSize * 18000;
            gMTLogText.Capacity += ExpectedLogEntires;
            gMTLogTextStatus.Capacity += ExpectedLogEntires;

            string nLine;
            do
            {
                nLine = sr.ReadLine();
                // Empty lines and lines of five characters or fewer are dropped before queueing.
                if (!string.IsNullOrEmpty(nLine) && nLine.Length > 5)
                    LocalLogText.Add(nLine);

                // Lines are handed over in batches of 501 to cut lock traffic; the null line at
                // end of file flushes the remainder.
                if (LocalLogText.Count > 500 || nLine == null)
                {
                    Monitor.Enter(gMTLogText);
                    Monitor.Enter(gMTLogTextStatus);

                    for (int i = 0; i < LocalLogText.Count; i++)
                    {
                        gMTLogText.Add(LocalLogText[i]);
                        gMTLogTextStatus.Add(eLogLineStatus.Raw);
                    }
                    LocalLogText.Clear();

                    Monitor.Exit(gMTLogText);
                    Monitor.Exit(gMTLogTextStatus);
                }

            }
            while (nLine != null);
            sr.Close();

            // Must be set only after the last batch is queued, because workers rely on it to know
            // that no more lines will arrive.
            gMTDoneReadingFiles = true;
            MTHoldWhileWaitingForWorkerThreads();
            // The lists are released once every worker has finished.
            gMTLogTextStatus = null;
            gMTLogText = null;

            if (gMTAbortParsing)
            {
                return false;
            }

            // Sorting is skipped for a multi-file parse.
            if (!gMultiFileParse)
                gBaseParser.LogStorage.SortList();

            return true;
        }
        delegate void WorkerThread(int WorkerID);
        void MTWorkerParserThread(object oWorkerID)
        {
            int WorkerID = (int)oWorkerID;
            iBaseParser BaseParser = gBaseParser;
            // StartRow remembers where this worker last claimed a line, so the next scan starts
            // there instead of at row 0.
            int LogItemIndex = 0;
            string CurrLine = "";
            int StartRow = 0;
            // One item is reused for every line this worker parses.
            stLogItem CurrLogItem = new stLogItem();
            while (true)
            {
                if (gMTAbortParsing) return;

                // Read before the scan so that a batch queued during the scan is never missed; the
                // worker exits only when reading had already finished as the scan began.
                bool DoneReading = gMTDoneReadingFiles;
                Monitor.Enter(gMTLogText);
                Monitor.Enter(gMTLogTextStatus);
                LogItemIndex = -1;
                for (int i = StartRow; i < gMTLogTextStatus.Count; i++)
                {
                    if (gMTLogTextStatus[i] == eLogLineStatus.Raw)
                    {
                        LogItemIndex = i;
                        StartRow = i;
                        CurrLine = gMTLogText[i];
                        // Marking the line as Parsing under both locks keeps two workers from
                        // parsing the same line.
                        gMTLogTextStatus[i] = eLogLineStatus.Parsing;
                        break;
                    }
                }
                Monitor.Exit(gMTLogText);
                Monitor.Exit(gMTLogTextStatus);

                if (LogItemIndex == -1)
                {
                    //Reached the end
                    if (DoneReading)
                    {
                        return;
                    }
                    //Go back to the start of the list
                    StartRow = 0;
                }
                else
                {
                    bool LineParsed;
                    try
                    {
                        // A parser that throws is treated like a failed line, and the raw text is
                        // kept in BadLogStorage.
                        LineParsed = BaseParser.ParseLogLine(CurrLine, ref CurrLogItem);
                    }
                    catch
                    {
                        LineParsed = false;
                        gBaseParser.LogStorage.BadLogStorage.AddFailedLine(CurrLine);
                    }

                    // Every processed line counts toward progress, good or bad.
                    gMTCurrentLogParseProgress++;

                    //Check that the log item is valid
                    if (LineParsed && BaseParser.LogStorage.IsValidLogEntry(ref CurrLogItem, ref CurrLine))
                    {
                        //Entry is ok
                        Monitor.Enter(gMTLogTextStatus);
                        gMTLogTextStatus[LogItemIndex] = eLogLineStatus.ParsedOk;
                        gMTLogLinesSuccessfullyParsed++;
                        // AddLogItem runs while the status lock is held, which also serializes
                        // additions to LogStorage across workers.
                        gBaseParser.LogStorage.AddLogItem(CurrLogItem);
                        Monitor.Exit(gMTLogTextStatus);
                    }
                    else
                    {
                        Monitor.Enter(gMTLogTextStatus);
                        gMTLogTextStatus[LogItemIndex] = eLogLineStatus.ParsedBad;
                        // Feeds the abort check in MTHoldWhileWaitingForWorkerThreads.
                        gMTParsedLinesNeedingRemoving++;
                        Monitor.Exit(gMTLogTextStatus);
                        // Lines whose item is already marked RemoveLogItem are not counted in
                        // LinesFailed.
                        if (CurrLogItem.ActionType != eActionType.RemoveLogItem)
                            gBaseParser.LogReadingStats.LinesFailed++;

                        // Marks the reused item as one to drop before the next line is parsed into
                        // it.
                        CurrLogItem.ActionType = eActionType.RemoveLogItem;
                    }


                }

            }
        }
        /// <summary>
        /// Sets the abort flag, which workers check at the top of each loop, then polls every
        /// millisecond until no worker thread is alive.
        /// </summary>
        void MTAbortParsing()
        {
            gMTAbortParsing = true;
            bool WorkerThreadActive;
            do
            {
                WorkerThreadActive = false;
                for (int i = 0; i < gMTWorkerThreadsCount; i++)
                {
                    if (gMTWorkerThreads[i] != null && gMTWorkerThreads[i].IsAlive)
                    {
                        WorkerThreadActive = true;
                        Thread.Sleep(1);
                        break;
                    }
                }

            }
            while (WorkerThreadActive);
        }
        void MTHoldWhileWaitingForWorkerThreads()
        {
            int CurrPercentDone = 0;
            int ActualLogCount;
            // Taken once at the start; ParseLog calls this only after all lines are queued, so the
            // queue count is the final total.
            if (gMTLogText != null)
                ActualLogCount = gMTLogText.Count;
            else
                ActualLogCount = gBaseParser.LogStorage.Logs.Count;

            while (true)
            {
                bool WorkerThreadActive = false;
                for (int i = 0; i < gMTWorkerThreadsCount; i++)
                {
                    if (gMTWorkerThreads[i].IsAlive)
                    {
                        WorkerThreadActive = true;
                        break;
                    }
                }

                if (cb != null)
                {
                    // Example: 2,500 of 10,000 lines processed gives 25; the callback fires only
                    // when the whole percentage changes and is above zero.
                    double Compute = (double)gMTCurrentLogParseProgress;
                    Compute /= ActualLogCount;
                    Compute *= 100;
                    int PercentDone = (int)Compute;
                    if (CurrPercentDone != PercentDone && PercentDone > 0)
                    {
                        cb(PercentDone);
                        CurrPercentDone = PercentDone;
                    }
                }

                // If at least 500 lines have failed and none has succeeded, the run is abandoned,
                // and ParseLog returns false.
                if (gMTParsedLinesNeedingRemoving >= 500 && gMTLogLinesSuccessfullyParsed == 0)
                {
                    MTAbortParsing();
                    return;
                }

                // The loop exits only after a pass that finds no live worker, and it sleeps 5 ms
                // between checks.
                if (!WorkerThreadActive)
                    break;
                Thread.Sleep(5);
            }

        }
    }

}
