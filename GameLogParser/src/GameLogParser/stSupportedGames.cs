/*
 * Stores one game's folder settings and round-trips them through pipe-delimited text. ToString
 * writes the Game number, GameFolder, Verified, ManualySet and LogsFolder, each followed by '|'.
 * FromString reads those fields back by position. Equality and the hash depend on Game alone.
 */
using System;
using System.Linq;
using System.Text;

namespace GameLogParser
{
    public struct stSupportedGames
    {
        public GuildStats_Shared_All.eGame Game;
        public string GameFolder;
        public string LogsFolder;
        public bool Verified;
        public bool ManualySet;

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The field order here must match the indices that FromString reads. The trailing '|'
            // gives Split an empty sixth element.
            sb.Append((int)this.Game + "|");
            sb.Append(this.GameFolder + "|");
            sb.Append(this.Verified + "|");
            sb.Append(this.ManualySet + "|");
            sb.Append(this.LogsFolder + "|");
            return sb.ToString();
        }

        /// <summary>
        /// Null or empty text, or fewer than four fields, leaves the struct unchanged. Malformed
        /// numbers or booleans throw from int.Parse or bool.Parse. For example, "2|X|True|False"
        /// has exactly four fields, so LogsFolder copies GameFolder as "X".
        /// </summary>
        public void FromString(string RawText)
        {
            if (string.IsNullOrEmpty(RawText))
                return;

            string[] aData = RawText.Split('|');
            if (aData.Length < 4)
                return;

            this.Game = (GuildStats_Shared_All.eGame)(int.Parse(aData[0]));
            this.GameFolder = aData[1];
            this.Verified = bool.Parse(aData[2]);
            this.ManualySet = bool.Parse(aData[3]);

            if (aData.Length == 4)
                this.LogsFolder = this.GameFolder;
            else
                this.LogsFolder = aData[4];
        }


        /// <summary>
        /// The hash covers only Game, matching Equals, so two values that are
        /// equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Game.GetHashCode();
        }


        /// <summary>
        /// Only Game is compared, so entries with different folders or flags are still equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if(((stSupportedGames)obj).Game == this.Game)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
