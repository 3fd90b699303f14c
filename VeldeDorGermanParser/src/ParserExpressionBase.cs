/*
 * Base for regex-driven log handlers: IsMatch runs the compiled pattern on the text, counts each
 * hit and passes the match to the subclass's OnMatchSuccess, whose returned item replaces the
 * caller's through the ref parameter.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using PluginInterface;

namespace VeldeDor.GermanParser
{
    public abstract class ParserExpressionBase
    {
        public int Priority { get; private set; }
        public Regex Expression { get; private set; }
        public uint MatchCount { get; private set; }

        public ParserExpressionBase(string expression, int priority)
        {
            this.Expression = new Regex(expression, RegexOptions.Compiled);
            this.Priority = priority;
        }

        public bool IsMatch(ref stPluginLogItem logItem, string playerName, string logtext)
        {
            var match = this.Expression.Match(logtext);
            if (match.Success)
            {
                // The count rises before OnMatchSuccess runs, so a match whose handler throws is
                // still counted even though IsMatch returns false.
                this.MatchCount++;
                try
                {
                    logItem = this.OnMatchSuccess(logItem, match, playerName, logtext);
                    return true;
                }
                catch (System.Exception e)
                {
                    // A handler exception is only written to debug output, and logItem keeps its
                    // earlier value because the assignment never finished.
                    Debug.WriteLine(e);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override string ToString()
        {
            return $"Priority: {this.Priority} | MatchCount: {this.MatchCount} | {this.Expression}";
        }

        protected abstract stPluginLogItem OnMatchSuccess(stPluginLogItem logItem, Match logTextMatch,
            string playerName, string logtext);
    }
}
