using System;
using System.Collections.Generic;
using GuildStats_Shared_All;
using System.IO;
using System.Threading;

namespace GameLogParser.Lists
{
    public class SupportedGames
    {
        List<stSupportedGames> gList;

        public SupportedGames()
        {
            gList = new List<stSupportedGames>();
        }

        /// <summary>
        /// Update items in the list
        /// </summary>
        /// <param name="GameItem">New item</param>
        public void UpdateItem(stSupportedGames GameItem)
        {
            // Folders always end with a backslash, so a file name can be added to them directly.
            if (!GameItem.GameFolder.EndsWith("\\"))
                GameItem.GameFolder += "\\";
            if (GameItem.Game == eGame.SWTOR)
            {
                // For SWTOR, an empty log folder or one equal to the game folder is replaced by
                // the CombatLogs folder under Documents, if that folder exists.
                if (String.IsNullOrEmpty(GameItem.LogsFolder) || GameItem.GameFolder == GameItem.LogsFolder)
                {
                    GameItem.LogsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    if (!GameItem.LogsFolder.EndsWith("\\"))
                        GameItem.LogsFolder += "\\";
                    GameItem.LogsFolder += @"Star Wars - The Old Republic\CombatLogs\";
                    if (!Directory.Exists(GameItem.LogsFolder))
                        GameItem.LogsFolder = GameItem.GameFolder;

                }
            }
            // For other games, or if the SWTOR folder is missing, logs are read from the game
            // folder.
            if (String.IsNullOrEmpty(GameItem.LogsFolder))
                GameItem.LogsFolder = GameItem.GameFolder;

            // The lock is taken with Enter and Exit, not lock. An exception between them leaves
            // the list locked.
            Monitor.Enter(gList);
            // IndexOf uses the struct's Equals, which compares only the game, so an existing entry
            // for the same game is replaced; otherwise the item is added as a new entry.
            int Index = gList.IndexOf(GameItem);
            if (Index != -1)
            {
                gList[Index] = GameItem;
            }
            else
            {
                gList.Add(GameItem);
            }
            Monitor.Exit(gList);
        }

        /// <summary>
        /// Get the list of items
        /// </summary>
        public List<stSupportedGames> List
        {
            get
            {
                // This returns the live list without locking it, so callers reading it go around
                // the Monitor.
                return gList;
            }
        }

        /// <summary>
        /// Get the installation folder of a game
        /// </summary>
        /// <param name="Game">Enum game value of the game you want to find</param>
        /// <returns>Instalation folder</returns>
        public String GetGameFolder(eGame Game)
        {
            Monitor.Enter(gList);
            foreach (stSupportedGames TempItem in gList)
            {
                if (TempItem.Game == Game)
                {
                    Monitor.Exit(gList);
                    return TempItem.GameFolder;
                }
            }
            Monitor.Exit(gList);
            return null;
        }


        /// <summary>
        /// Get configuration item object
        /// </summary>
        /// <param name="Game">Enum game value of the game you want to find</param>
        /// <returns>Instalation information</returns>
        public stSupportedGames GetItem(eGame Game)
        {
            Monitor.Enter(gList);
            foreach (stSupportedGames TempItem in gList)
            {
                if (TempItem.Game == Game)
                {
                    Monitor.Exit(gList);
                    return TempItem;
                }
            }
            Monitor.Exit(gList);
            // A game that is not found gives a default struct, not null.
            return new stSupportedGames();
        }
    }
}
