/*
 * Writes text to a log file per day, named from a base folder, a prefix and the current date, and
 * keeps lines in memory whenever the file can't be opened. Write and WriteLine call UpdateFileName
 * whenever the day of month changes or an earlier open failed. UpdateFileName reopens the stream
 * and replays the buffered lines through WriteOutLogBuffer. After an open failure, retries are
 * held off for three minutes and lines are buffered in the meantime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SolreRen.UtilityClasses
{
    public class LogFileWriter : IDisposable
    {
        private string  gBaseFolder;
        private string  gStartOfFileName;
        /// <summary>
        /// The day of month of the currently open file. Starting at -1 forces the file to be opened
        /// on the first write.
        /// </summary>
        private int     gLastDayOfFileLog;
        private bool    gWriteToConsole;
        private bool gAddTimeStamp;
        private StreamWriter gFileStream;
        private bool gAppendLogFile;
        /// <summary>
        /// True after a failed open or after Dispose. While it is set, lines go to gLogBuffer
        /// instead of the stream.
        /// </summary>
        private bool gFatalError;
        private List<string>    gLogBuffer;
        private DateTime gFatalErrorTime;

        public LogFileWriter(string BasePath, string StartOfFileName)
        {
            this.gAppendLogFile = true;

            gBaseFolder    = BasePath;
            gStartOfFileName = StartOfFileName;
            gLastDayOfFileLog = -1;

            if (!Directory.Exists(BasePath))
                Directory.CreateDirectory(BasePath);
        }

        public bool AppendLogFile
        {
            get { return gAppendLogFile; }
            set { gAppendLogFile = value; }
        }

        public bool WriteToConsole
        {
            get { return gWriteToConsole; }
            set { gWriteToConsole = value; }
        }

        public bool AddTimeStamp
        {
            get { return gAddTimeStamp; }
            set { gAddTimeStamp = value; }
        }

        public void Dispose()
        {
            // Buffered lines are flushed to the stream before it is closed, and the buffer itself
            // is dropped.
            gFatalError = true;

            if (gFileStream != null)
            {
                if (gFileStream.BaseStream.CanWrite)
                    this.WriteOutLogBuffer();

                gFileStream.Flush();
                gFileStream.Close();
                gFileStream = null;
            }

            if (gLogBuffer != null)
            {
                gLogBuffer.Clear();
                gLogBuffer = null;
            }
        }

        public void Write(string NewLine)
        {
            if (gLastDayOfFileLog != DateTime.Now.Day || gFatalError)
                this.UpdateFileName();

            // The timestamp uses DateTime's default string form for the current culture.
            if (gAddTimeStamp)
                NewLine = DateTime.Now + " - " + NewLine;

            if (gWriteToConsole)
                Console.WriteLine(NewLine);

            try
            {
                // Write adds no line break, unlike WriteLine.
                if (!gFatalError && gFileStream != null)
                    gFileStream.Write(NewLine);
                else
                {
                    if (gLogBuffer == null)
                        gLogBuffer = new List<string>();
                    gLogBuffer.Add(NewLine);
                }
            }
            catch
            {
                // If writing fails, the file is reopened and the line is retried once.
                this.UpdateFileName();

                if (!gFatalError && gFileStream != null)
                    gFileStream.WriteLine(NewLine);
            }
        }

        public void WriteLine(string NewLine)
        {
            if (gLastDayOfFileLog != DateTime.Now.Day || gFatalError)
                this.UpdateFileName();

            if (gAddTimeStamp)
                NewLine = DateTime.Now + " - " + NewLine;

            if (gWriteToConsole)
                Console.WriteLine(NewLine);

            try
            {
                if (!gFatalError && gFileStream != null)
                    gFileStream.WriteLine(NewLine);
                else
                {
                    if (gLogBuffer == null)
                        gLogBuffer = new List<string>();
                    gLogBuffer.Add(NewLine);
                }
            }
            catch
            {
                this.UpdateFileName();

                if (!gFatalError && gFileStream != null)
                    gFileStream.WriteLine(NewLine);
            }
        }

        /// <summary>
        /// Replays buffered lines through WriteLine and then drops the list. It is called from
        /// UpdateFileName after gFatalError has been cleared, so the lines reach the new stream.
        /// </summary>
        private void WriteOutLogBuffer()
        {
            if (gLogBuffer == null || gLogBuffer.Count == 0)
                return;

            for (int a = 0; a < gLogBuffer.Count; a++)
                WriteLine(gLogBuffer[a]);

            gLogBuffer = null;
        }

        private void UpdateFileName()
        {
            if (gFatalError)
            {
                // Example: if the open fails at 10:00, a write at 10:02 is only buffered and a
                // write at 10:04 tries again.
                TimeSpan tSpan = DateTime.Now - gFatalErrorTime;
                
                if (tSpan.TotalMinutes <= 3)
                    return;
            }

            // Month and day are not zero-padded. With prefix "Parser", a log written on the fifth
            // day of the third month of a year is named Parser followed by year-3-5.log.
            string NewFilePath = gBaseFolder + "\\" + gStartOfFileName + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + ".log";

            try
            {
                if (gFileStream != null)
                {
                    gFileStream.Flush();
                    gFileStream.Close();
                }

                gFileStream = new StreamWriter(NewFilePath, gAppendLogFile);
                // AutoFlush pushes every write to disk at once, so a crash loses no line that was
                // already written.
                gFileStream.AutoFlush = true;
                gLastDayOfFileLog = DateTime.Now.Day;
                gFatalError = false;
                this.WriteOutLogBuffer();
            }
            catch
            {
                gFileStream = null;
                gFatalError = true;
                gFatalErrorTime = DateTime.Now;
            }
        }
    }
}
