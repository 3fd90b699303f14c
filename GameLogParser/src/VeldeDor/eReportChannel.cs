/*
 * Destinations for an in-game report, including a combined group-or-raid choice and the current
 * channel.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GameLogParser.Parser;

namespace VeldeDor
{
    namespace IngameReports
    {

        public enum eReportChannel
        {
            Group,
            Raid,
            GroupOrRaid,
            Guild,
            OOC,
            Say,
            Tell,
            IngameToFacebook,
            CurrentChannel
        }
       
    }
    
}
