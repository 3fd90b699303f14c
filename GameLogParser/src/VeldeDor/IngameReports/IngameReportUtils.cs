/*
 * Helpers for in-game reports: a clipboard write that retries, and a check that logs and
 * encounters exist before a report is built. When the check fails, the reason goes to the
 * clipboard, to a message box and to ErrorText. Dispose does nothing.
 */
using System;
using System.Windows.Forms;

namespace VeldeDor.IngameReports
{
    class IngameReportUtils:IDisposable
    {
        private string gErrorText;
        public string ErrorText { get { return gErrorText; } }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Insert a string in people's clipboard
        /// </summary>
        /// <param name="NewInfo">The string we want to insert</param>
        /// <returns>If sucesfull</returns>
        #region SetClipboardInfo(string NewInfo)
        internal bool SetClipboardInfo(string NewInfo)
        {
            bool result = false;

            // Makes up to five attempts and stops at the first success. It returns false only if
            // all five throw. Each successful set is followed by a 25 ms pause.
            for (int repeat = 0; repeat < 5; repeat++)
            {
                try
                {
                    Clipboard.SetText(NewInfo);
                    System.Threading.Thread.Sleep(25);
                    result = true;
                }
                catch
                {
                    result = false; // With Adobe Acrobat Reader as active window (one of them at least) gives an exception when accessed
                }
                if (result) { break; }
            }
            return result;
        }
        #endregion


        

        internal bool DoBasicChecks()
        {
            // Logs are checked before encounters, so ErrorText holds only the first failing
            // condition's message.
            if (MainWindow.gLogStorage.Logs.Count == 0)
            {
                gErrorText = "GuildStats.NET has not begun parsing a log file yet or no logs lines have been written to the file so its not possible to generate reports yet";
                // The clipboard result is ignored, and the message box appears whether or not the
                // copy succeeded.
                this.SetClipboardInfo(gErrorText);
                String Caption = "No logs in memory";
                string Message = gErrorText;
                MessageBox.Show(Message, Caption);
                return false;
            }

            if (GameLogParser.EntityLists.gEncounterList.Count == 0)
            {
                gErrorText = "GuildStats.NET has generated any encounters yet, this is most likely due to the fact your still in your first 'fight', wait until its over before generating reports";
                this.SetClipboardInfo(gErrorText);
                String CaptionEnc = "No encounters in memory";
                string MessageEnc = gErrorText;
                MessageBox.Show(MessageEnc, CaptionEnc);
                return false;
            }

            return true;
        }
    }
}
