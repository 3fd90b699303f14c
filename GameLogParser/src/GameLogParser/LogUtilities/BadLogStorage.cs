/*
 * Collects raw log lines that failed to parse, keeping core failures and plugin failures in
 * separate lists. Within each list, a line whose string hash is already recorded is skipped. Each
 * hash list also serves as the Monitor lock for its pair of lists. The first plugin to report a
 * line sets the plugin label.
 */
namespace GameLogParser.LogUtilities
{
    using PluginInterface;
    using System.Collections.Generic;
    using System.Threading;

    public class BadLogStorage
    {
        #region Public Constructors

        public BadLogStorage()
        {
            gFailedLogLines = new List<string>();
            gFailedLogLinesHashes = new List<int>();
            gFailedPluginLogLinesHashes = new List<int>();
            gFailedPluginLogLines = new List<string>();
        }

        #endregion Public Constructors

        #region Public Properties

        public string PluginInfo
        {
            get {
                return gPluginInfo;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so a holder sees later additions and clears.
        /// </summary>
        public List<string> List
        {
            get { return gFailedLogLines; }
        }

        public List<string> PluginList
        {
            get { return gFailedPluginLogLines; }
        }

        #endregion Public Properties

        #region Public Methods

        public void AddFailedLine(string RawLine)
        {
            if (string.IsNullOrEmpty(RawLine))
            {
                return;
            }
            // Only hashes are compared, so a line whose hash matches an earlier entry is dropped
            // even if its text differs. Each return path calls Monitor.Exit itself.
            Monitor.Enter(gFailedLogLinesHashes);
            var failedHash = RawLine.GetHashCode();
            if (gFailedLogLinesHashes.Contains(failedHash))
            {
                Monitor.Exit(gFailedLogLinesHashes);
                return;
            }
            gFailedLogLinesHashes.Add(failedHash);
            gFailedLogLines.Add(RawLine);

            Monitor.Exit(gFailedLogLinesHashes);
        }

        public void AddFailedLine(string RawLine, IPlugin Plugin)
        {
            if (string.IsNullOrEmpty(RawLine))
            {
                return;
            }
            // The label is set once, from the first plugin seen, as its name, an underscore and
            // its version. Later plugins leave it unchanged. A null Plugin throws here while the
            // label is still empty.
            if(string.IsNullOrEmpty(gPluginInfo))
            {
                gPluginInfo = Plugin.Name + "_" + Plugin.Version;
            }
            Monitor.Enter(gFailedPluginLogLinesHashes);
            var failedHash = RawLine.GetHashCode();
            if (gFailedPluginLogLinesHashes.Contains(failedHash))
            {
                Monitor.Exit(gFailedPluginLogLinesHashes);
                return;
            }
            gFailedPluginLogLinesHashes.Add(failedHash);
            gFailedPluginLogLines.Add(RawLine);

            Monitor.Exit(gFailedPluginLogLinesHashes);
        }

        /// <summary>
        /// The core and plugin lines are cleared; the plugin info is kept.
        /// </summary>
        public void Clear()
        {
            // Each line list is cleared together with its hash list under the same lock, core
            // first and then plugin, so no stale hash is left to block a line from being re-added.
            Monitor.Enter(gFailedLogLinesHashes);
            gFailedLogLines.Clear();
            gFailedLogLinesHashes.Clear();
            Monitor.Exit(gFailedLogLinesHashes);
            Monitor.Enter(gFailedPluginLogLinesHashes);
            gFailedPluginLogLines.Clear();
            gFailedPluginLogLinesHashes.Clear();
            Monitor.Exit(gFailedPluginLogLinesHashes);
        }

        #endregion Public Methods

        #region Private Fields

        private List<int> gFailedLogLinesHashes;

        private List<string> gFailedLogLines;

        private List<int> gFailedPluginLogLinesHashes;

        private List<string> gFailedPluginLogLines;

        private string gPluginInfo;

        #endregion Private Fields
    }
}
