/*
 * Keeps an application's main state, a closing flag and two timestamped text lists, one for log
 * lines and one for user messages. Writers append under a lock on the target list, and
 * GetDescriptionText reads both lists under the same locks to build a plain-text status report.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SolreRen.StateTracking 
{
    public class AppStateTracking
    {
        private eAppMainState gMainState;
        private bool gIsClosing;
        private List<string> gLogList;
        private List<string> gUserMessages;
        
        public AppStateTracking()
        {
            gLogList = new List<string>();
            gUserMessages = new List<string>();
        }
        public eAppMainState CurrentMainState
        { get { return gMainState; }
          set 
            { gMainState = value;
                // Only Closing and ClosingWithError affect the flag, and nothing in this class
                // sets it back to false once set.
                switch (value)
                {
                    case eAppMainState.Closing:
                    case eAppMainState.ClosingWithError:
                        gIsClosing = true;
                        break;
                }
            }
        }
        public List<string> UserMessages 
            {get{return gUserMessages;}}
        public bool IsClosing
        {get{return gIsClosing;}}
        public string GetDescriptionText()
        {
            StringBuilder strReturn = new StringBuilder();
            strReturn.AppendLine("MainState: " + gMainState);
            strReturn.AppendLine("Is Closing: " + gIsClosing);
            strReturn.AppendLine("Logg:");
            // Each list is locked on its own object while read, so AddLogLine or AddUseMessage on
            // that list waits until the loop finishes.
            System.Threading.Monitor.Enter(gLogList);
            for (int i = 0; i < gLogList.Count; i++)
            {
                strReturn.AppendLine(gLogList[i]);
            }
            System.Threading.Monitor.Exit(gLogList);
            System.Threading.Monitor.Enter(gUserMessages);
            // The header is written only when at least one user message exists.
            if (gUserMessages.Count > 0)
            {
                strReturn.AppendLine("User message:");
                for (int i = 0; i < gUserMessages.Count; i++)
                {
                    strReturn.AppendLine(gUserMessages[i]);
                }
            }
            System.Threading.Monitor.Exit(gUserMessages);
            return strReturn.ToString();
        }
        /// <summary>
        /// Empties the log list only; user messages and state stay as they are.
        /// </summary>
        public void Clear()
        {
            System.Threading.Monitor.Enter(gLogList);
            gLogList.Clear(); 
            System.Threading.Monitor.Exit(gLogList);
        }
        public void AddLogLine(string LogLine)
        {
            // Prefixes the line with the current local time from ToLongTimeString and a " - "
            // separator.
            LogLine = System.DateTime.Now.ToLongTimeString() + " - " + LogLine;
            System.Threading.Monitor.Enter(gLogList);
            gLogList.Add(LogLine);
            System.Threading.Monitor.Exit(gLogList);
        }
        public void AddUseMessage(string LogLine)
        {
            LogLine = System.DateTime.Now.ToLongTimeString() + " - " + LogLine;
            System.Threading.Monitor.Enter(gUserMessages);
            gUserMessages.Add(LogLine);
            System.Threading.Monitor.Exit(gUserMessages);
        }
    }
}
