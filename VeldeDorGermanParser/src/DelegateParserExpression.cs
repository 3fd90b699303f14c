using System.Text.RegularExpressions;
using PluginInterface;

namespace VeldeDor.GermanParser
{
    /// <summary>
    /// Fills the item from a match; returns the item, which may be a replaced copy.
    /// </summary>
    public delegate stPluginLogItem MatchSuccessHandler(stPluginLogItem logItem, Match logTextMatch,
        string playerName, string logtext);

    /// <summary>
    /// A rule whose match is handled by a method of ParserExpressions.
    /// </summary>
    public class DelegateParserExpression : ParserExpressionBase
    {
        private MatchSuccessHandler gHandler;

        public DelegateParserExpression(string expression, int priority, MatchSuccessHandler handler)
            : base(expression, priority)
        {
            this.gHandler = handler;
        }

        protected override stPluginLogItem OnMatchSuccess(stPluginLogItem logItem, Match logTextMatch,
            string playerName, string logtext)
        {
            return this.gHandler(logItem, logTextMatch, playerName, logtext);
        }
    }
}
