using System;
using GuildStats_Shared_All;

namespace GameLogParser.Lists
{
    /// <summary>
    /// Static lists of bosses, sub bosses, pets and always filtered abilities for each game.
    /// </summary>
    public static class EntityStaticList
    {
        /// <summary>
        /// Each array is indexed by (int)eGame and created on first use by its Setup method. Slots
        /// for AnyGame and Error stay null, so adding or looking up under those games throws.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, bool>[] gAbilityFilterList;

        private static System.Collections.Generic.Dictionary<string, bool>[] gBossList;
        private static System.Collections.Generic.Dictionary<string, bool>[] gSubBossList;
        private static System.Collections.Generic.Dictionary<string, bool>[] gPetList;


        private static void SetupBossList()
        {
            // The array length is the number of enum values, so this indexing assumes eGame values
            // run from 0 with no gaps.
            int GameCount = Enum.GetValues(typeof(eGame)).Length;
            gBossList = new System.Collections.Generic.Dictionary<string, bool>[GameCount];
            for (int Index = 0; Index < GameCount; Index++)
            {
                eGame Game = (eGame)Index;
                // AnyGame and Error get no dictionary, so they can never hold entries.
                if (Game == eGame.AnyGame || Game == eGame.Error)
                {
                    continue;
                }

                gBossList[Index] = new System.Collections.Generic.Dictionary<string, bool>();
            }
        }

        private static void SetupSubBossList()
        {
            int GameCount = Enum.GetValues(typeof(eGame)).Length;
            gSubBossList = new System.Collections.Generic.Dictionary<string, bool>[GameCount];
            for (int Index = 0; Index < GameCount; Index++)
            {
                eGame Game = (eGame)Index;
                if (Game == eGame.AnyGame || Game == eGame.Error)
                {
                    continue;
                }

                gSubBossList[Index] = new System.Collections.Generic.Dictionary<string, bool>();
            }
        }

        private static void SetupPetList()
        {
            int GameCount = Enum.GetValues(typeof(eGame)).Length;
            gPetList = new System.Collections.Generic.Dictionary<string, bool>[GameCount];
            for (int Index = 0; Index < GameCount; Index++)
            {
                eGame Game = (eGame)Index;
                if (Game == eGame.AnyGame || Game == eGame.Error)
                {
                    continue;
                }

                gPetList[Index] = new System.Collections.Generic.Dictionary<string, bool>();
            }
        }

        private static void SetupAbilityFilter()
        {
            int GameCount = Enum.GetValues(typeof(eGame)).Length;
            gAbilityFilterList = new System.Collections.Generic.Dictionary<string, bool>[GameCount];
            for (int Index = 0; Index < GameCount; Index++)
            {
                eGame Game = (eGame)Index;
                if (Game == eGame.AnyGame || Game == eGame.Error)
                {
                    continue;
                }

                gAbilityFilterList[Index] = new System.Collections.Generic.Dictionary<string, bool>();
            }
        }

        /// <summary>
        /// Adds to the list of abilities that is always filtered, even if ability filter is disabled
        /// </summary>
        /// <param name="AbilityName">Name of ability you want to filter</param>
        /// <param name="Game">Name of the game this ability is from</param>
        public static void AddAbilityFilter(string AbilityName, eGame Game)
        {
            // The cast value is used straight as an array index. A value outside the enum throws
            // IndexOutOfRangeException.
            int GameID = (int)Game;
            // The list is built lazily on the first add or lookup. Nothing here locks, so the
            // first call from two threads at once can build it twice.
            if (gAbilityFilterList == null) SetupAbilityFilter();
            // Duplicates are skipped instead of letting Dictionary.Add throw, so registering a
            // name twice is harmless.
            if (!gAbilityFilterList[GameID].ContainsKey(AbilityName))
            {
                gAbilityFilterList[GameID].Add(AbilityName, true);
            }
        }

        /// <summary>
        /// Adds a name to the list of bosses. If the name already exist nothing will happen
        /// </summary>
        /// <param name="BossName">Name of boss you want to add</param>
        /// <param name="Game">Name of the game this boss is from</param>
        public static void AddBoss(string BossName, eGame Game)
        {
            int GameID = (int)Game;
            if (gBossList == null) SetupBossList();
            // Keys use the default string comparer, so matching is exact and case sensitive.
            // "Boss" and "boss" count as different names.
            if (!gBossList[GameID].ContainsKey(BossName))
            {
                gBossList[GameID].Add(BossName, true);
            }
        }

        /// <summary>
        /// Adds a name to the list of sub bosses. If the name already exist nothing will happen
        /// </summary>
        /// <param name="BossName">Name of boss you want to add</param>
        /// <param name="Game">Name of the game this boss is from</param>
        public static void AddSubBoss(string BossName, eGame Game)
        {
            int GameID = (int)Game;
            if (gSubBossList == null) SetupSubBossList();
            if (!gSubBossList[GameID].ContainsKey(BossName))
            {
                gSubBossList[GameID].Add(BossName, true);
            }
        }
        

        /// <summary>
        /// Adds a name to the list of pets. If the name already exist nothing will happen
        /// These names are case sensitive
        /// </summary>
        /// <param name="BossName">Name of pet you want to add</param>
        /// <param name="Game">Name of the game this pet is from</param>
        public static void AddPet(string BossName, eGame Game)
        {
            int GameID = (int)Game;
            if (gPetList == null) SetupPetList();
            if (!gPetList[GameID].ContainsKey(BossName))
            {
                gPetList[GameID].Add(BossName, true);
            }
        }

        /// <summary>
        /// Check if PetName is in the pet list
        /// </summary>
        /// <param name="PetName">Name of pet</param>
        /// <param name="Game">Game, if not set it uses DllSettings.Game</param>
        /// <returns>True if an entity with the name is in the pet list</returns>
        public static bool IsPet(ref string PetName, eGame Game = eGame.Error)
        {
            // Lookups start the list too, so calling IsPet before any AddPet returns false instead
            // of throwing.
            if (gPetList == null) SetupPetList();
            // Game 0 means "not given". The comparison is numeric and does not name an enum
            // member, so whichever member has value 0 is swapped for DllSettings.Game.
            if ((int)Game == 0) Game = DllSettings.Game;
            int GameID = (int)Game;
            //Try to find exact match
            return gPetList[GameID].ContainsKey(PetName); 
        }

        /// <summary>
        /// Check if BossName is in the boss list
        /// </summary>
        /// <param name="BossName">Name of boss</param>
        /// <param name="Game">Game, if not set it uses DllSettings.Game</param>
        /// <returns>True if it is in the list</returns>
        public static bool IsBoss(ref string BossName, eGame Game = eGame.Error)
        {
            if (gBossList == null) SetupBossList();
            // Same default as IsPet: a Game of value 0 falls back to DllSettings.Game.
            if ((int)Game == 0) Game = DllSettings.Game;
            int GameID = (int)Game;
            return gBossList[GameID].ContainsKey(BossName); 
        }

        /// <summary>
        /// Check if BossName is in the sub boss list
        /// </summary>
        /// <param name="BossName">Name of boss</param>
        /// <param name="Game">Game, if not set it uses DllSettings.Game</param>
        /// <returns>True if it is in the list</returns>
        public static bool IsSubBoss(ref string BossName, eGame Game = eGame.Error)
        {
            if (gSubBossList == null) SetupSubBossList();
            if ((int)Game == 0) Game = DllSettings.Game;
            int GameID = (int)Game;
            return gSubBossList[GameID].ContainsKey(BossName); 
        }


        /// <summary>
        /// Check if a ability is in the filter ability list (Abilities always filtered)
        /// </summary>
        /// <param name="AbilityName">Name of Ability</param>
        /// <param name="Game">Game, if not set it uses DllSettings.Game</param>
        /// <returns>True if it is in the list</returns>
        public static bool IsFilteredAbility(ref string AbilityName, eGame Game = eGame.Error)
        {
            if (gAbilityFilterList == null) SetupAbilityFilter();
            // A Game of value 0 falls back to DllSettings.Game, as in the other lookups.
            if ((int)Game == 0) Game = DllSettings.Game;
            int GameID = (int)Game;
            return gAbilityFilterList[GameID].ContainsKey(AbilityName);
        }

    }
}
