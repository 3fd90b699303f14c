/*
 * A KoS list entry: player name and index, reason, and time added.
 */
using System;
namespace GameLogParser
{
    public struct stKoSEntry
    {
        public string PlayerName;
        public int PlayerIndex;
        public string Reason;
        public DateTime AddedTime;

    }
}
