/*
 * Answers per-game questions about web addresses, display names, supported classes and supported
 * languages, each through a switch on eGame. The lookups that return text or classes throw a plain
 * Exception for any value outside their five cases, AnyGame included, while
 * IsSupportedLanguageForGame returns false and IsSupportedGame even accepts AnyGame.
 * GetFeedbackLink and IsSupportedClass are built on GetRootDomain and
 * GetSupportedHumanClassByGame, so they inherit those throws. GameSupports works differently: its
 * properties read the shared static GameSupports.Game on every access, so they reflect whatever
 * value was last assigned there.
 */
using System;
using System.Collections.Generic;

namespace GuildStats_Shared_All
{
    public static class GSSharedInfo
    {

        #region Constant and simular

        public const string GuildStatsWebPage = "http://www.raidmeter.example";
        public const string SolreRensWebPage = "http://www.softworks.example";

        #endregion

        #region Game dependant information

        /// <summary>
        /// Takes no game and returns the same address for every game, unlike the lookups below.
        /// </summary>
        public static string GetForumDomain()
        {
            return "http://forums.raidmeter.example/";
        }

        /// <summary>
        /// Maps each of the five listed games to a root address with no trailing slash; any other
        /// value, AnyGame included, throws a System.Exception whose message ends with the enum
        /// name.
        /// </summary>
        public static string GetRootDomain(eGame Game)
        {
            switch (Game)
            {
                case eGame.Rift:
                    return "http://rift.raidmeter.example";
                case eGame.WoW:
                    return "http://wow.raidmeter.example";
                case eGame.AoC:
                    return "http://www.swordmeter.example";
                case eGame.SWTOR:
                    return "http://swtor.raidmeter.example";
                case eGame.SecretWorld:
                    return "http://tsw.raidmeter.example";
                default:
                    throw new Exception("GetRootDomain does not support" + Game);

            }
        }
        /// <summary>
        /// Appends "/Contact.aspx" to the root address, which works because GetRootDomain returns
        /// no trailing slash, and throws for the same values GetRootDomain rejects.
        /// </summary>
        public static string GetFeedbackLink(eGame Game)
        {
            var temp = GetRootDomain(Game);
            return temp + "/Contact.aspx";
        }

        /// <summary>
        /// Tests each eLanguageList value in numeric order and keeps the ones
        /// IsSupportedLanguageForGame accepts, so an unlisted game yields an empty array rather
        /// than an exception.
        /// </summary>
        public static eLanguageList[] GetSupportedLanguagesForGame(eGame Game)
        {
            List<eLanguageList> SupportedLanguages = new List<eLanguageList>();

            // Num is the member count, and the loop casts 0 through Num-1; this matches the enum
            // only while its values run from 0 without gaps, otherwise some members are never
            // tested and numbers with no member are.
            int Num = Enum.GetValues(typeof(eLanguageList)).Length;
            for (int x = 0; x < Num; x++)
            {
                eLanguageList Language = (eLanguageList)x;
                if (IsSupportedLanguageForGame(Game, Language))
                {
                    SupportedLanguages.Add(Language);
                }
            }
            return SupportedLanguages.ToArray();
        }
        /// <summary>
        /// Builds a fresh class list on each call and scans it linearly, so it throws for any game
        /// GetSupportedHumanClassByGame rejects instead of returning false.
        /// </summary>
        public static bool IsSupportedClass(eGame Game, eHumanClasses Class)
        {
            return GetSupportedHumanClassByGame(Game).Contains(Class);
        }
        /// <summary>
        /// Returns a new list on every call, so a caller may change it without affecting later
        /// calls. Some classes, such as Mage, Rogue, Warrior and Assassin, appear under more than
        /// one game, so a class alone does not identify the game.
        /// </summary>
        public static List<eHumanClasses> GetSupportedHumanClassByGame(eGame Game)
        {
            List<eHumanClasses> SupportedClass = new List<eHumanClasses>();

            switch (Game)
            {
                case eGame.SWTOR:

                    SupportedClass.Add(eHumanClasses.JediGuardian);
                    SupportedClass.Add(eHumanClasses.JediSentinel);
                    SupportedClass.Add(eHumanClasses.Mercenary);
                    SupportedClass.Add(eHumanClasses.Powertech);
                    SupportedClass.Add(eHumanClasses.Sniper);
                    SupportedClass.Add(eHumanClasses.JediShadow);
                    SupportedClass.Add(eHumanClasses.JediSage);
                    SupportedClass.Add(eHumanClasses.Scoundrel);
                    SupportedClass.Add(eHumanClasses.Gunslinger);
                    SupportedClass.Add(eHumanClasses.Juggernaut);
                    SupportedClass.Add(eHumanClasses.Vanguard);
                    SupportedClass.Add(eHumanClasses.Marauder);
                    SupportedClass.Add(eHumanClasses.Sorcerer);
                    SupportedClass.Add(eHumanClasses.Assassin);
                    break;
                case eGame.Rift:

                    SupportedClass.Add(eHumanClasses.Cleric);
                    SupportedClass.Add(eHumanClasses.Warrior);
                    SupportedClass.Add(eHumanClasses.Rogue);
                    SupportedClass.Add(eHumanClasses.Mage);
                    break;
                case eGame.WoW:

                    SupportedClass.Add(eHumanClasses.Druid);
                    SupportedClass.Add(eHumanClasses.Hunter);
                    SupportedClass.Add(eHumanClasses.Mage);
                    SupportedClass.Add(eHumanClasses.Paladin);
                    SupportedClass.Add(eHumanClasses.Priest);
                    SupportedClass.Add(eHumanClasses.Rogue);
                    SupportedClass.Add(eHumanClasses.Shaman);
                    SupportedClass.Add(eHumanClasses.Warlock);
                    SupportedClass.Add(eHumanClasses.Warrior);
                    SupportedClass.Add(eHumanClasses.Monk);
                    SupportedClass.Add(eHumanClasses.DeathKnight);
                    break;
                case eGame.AoC:

                    SupportedClass.Add(eHumanClasses.TempestOfSet);
                    SupportedClass.Add(eHumanClasses.BearShaman);
                    SupportedClass.Add(eHumanClasses.PriestOfMitra);
                    SupportedClass.Add(eHumanClasses.Assassin);
                    SupportedClass.Add(eHumanClasses.Barbarian);
                    SupportedClass.Add(eHumanClasses.Ranger);
                    SupportedClass.Add(eHumanClasses.DarkTemplar);
                    SupportedClass.Add(eHumanClasses.Conqueror);
                    SupportedClass.Add(eHumanClasses.Guardian);
                    SupportedClass.Add(eHumanClasses.Demonologist);
                    SupportedClass.Add(eHumanClasses.HeraldOfXotli);
                    SupportedClass.Add(eHumanClasses.Necromancer);
                    break;
                case eGame.SecretWorld:

                    // This game has a single NoClass entry, so IsSupportedClass is true for it
                    // only with NoClass.
                    SupportedClass.Add(eHumanClasses.NoClass);
                    break;
                default:
                    throw new Exception("GetSupportedHumanClassByGame - Unsupported game");
            }
            return SupportedClass;
        }
        /// <summary>
        /// Returns the host name alone, with no scheme, and throws like GetRootDomain for unlisted
        /// values.
        /// </summary>
        public static string GetSiteName(eGame Game)
        {
            switch (Game)
            {
                case eGame.WoW:
                    return "wow.raidmeter.example";
                case eGame.Rift:
                    return "rift.raidmeter.example";
                case eGame.AoC:
                    return "swordmeter.example";
                case eGame.SWTOR:
                    return "swtor.raidmeter.example";
                case eGame.SecretWorld:
                    return "SecretWorld.raidmeter.example";
                default:
                    throw new Exception("GetSiteName does not support" + Game);


            }

        }

        /// <summary>
        /// Display name for the five listed games; every other value throws.
        /// </summary>
        public static string GetGameName(eGame Game)
        {
            switch (Game)
            {
                case eGame.WoW:
                    return "World of Worldcraft";
                case eGame.Rift:
                    return "Rift";
                case eGame.AoC:
                    return "Age of Conan";
                case eGame.SWTOR:
                    return "Star  Wars The Old Republic";
                case eGame.SecretWorld:
                    return "Secret World";
                default:
                    throw new Exception("GetGameName does not support" + Game);

            }

        }

        /// <summary>
        /// True for AoC, Rift, WoW, SWTOR, SecretWorld and AnyGame; every other value gives
        /// false. True here does not mean the lookups above accept the value, because they throw
        /// for AnyGame.
        /// </summary>
        public static bool IsSupportedGame(eGame Game)
        {
            switch (Game)
            {
                case eGame.AoC:
                case eGame.Rift:
                case eGame.AnyGame:
                case eGame.WoW:
                case eGame.SWTOR:
                case eGame.SecretWorld:
                    return true;

            }
            return false;
        }
        /// <summary>
        /// Each outer case returns true for its listed languages and otherwise breaks to the shared
        /// false at the end, so unlisted games, AnyGame included, never throw. All five games
        /// accept English, two accept German and one accepts French.
        /// </summary>
        public static bool IsSupportedLanguageForGame(eGame Game, eLanguageList Language)
        {
            switch (Game)
            {
                case eGame.SWTOR:
                    switch (Language)
                    {
                        case eLanguageList.English:
                        case eLanguageList.German:
                        case eLanguageList.French:

                            return true;

                    }
                    break;
                case eGame.WoW:
                    switch (Language)
                    {
                        case eLanguageList.English:
                            {
                                return true;
                            }
                    }
                    break;
                case eGame.Rift:
                    {
                        switch (Language)
                        {
                            case eLanguageList.English:
                            case eLanguageList.German:
                                {
                                    return true;
                                }

                        }
                        break;
                    }
                case eGame.SecretWorld:
                    {
                        switch (Language)
                        {
                            case eLanguageList.English:
                                {
                                    return true;
                                }

                        }
                        break;
                    }
                case eGame.AoC:
                    {
                        switch (Language)
                        {
                            case eLanguageList.English:
                                {
                                    return true;
                                }

                        }
                        break;
                    }
            }
            return false;

        }

        #endregion

        #region Game independant information

        /// <summary>
        /// Fixed text with no game parameter, so it is the same for every game.
        /// </summary>
        public static string GetSiteSlogan()
        {
            return "GuildStats.NET powers both a parser client and web sites, allowing guilds and players " +
                  "to make the most out of  their game by providing statistics for you MMO like DPS, HPS. Best of all its completely FREE " +
                  "The GuildStats.NET Client support both Age of Conan and Rift at once, so its only one download";
        }

        #endregion

    }

    /// <summary>
    /// Feature switches for the game held in the static Game field.
    /// </summary>
    public static class GameSupports
    {
        /// <summary>
        /// Shared by every caller and read on each property access, so reassigning it changes all
        /// four answers at once; nothing here synchronizes that.
        /// </summary>
        public static eGame Game;
        /// <summary>
        /// True only when Game matches the one case in the switch; every other value, AnyGame
        /// included, gives false.
        /// </summary>
        public static bool AbilityFilters
        {
            get
            {
                switch (GameSupports.Game)
                {
                    case eGame.Rift:
                        return true;

                }
                return false;
            }
        }
        /// <summary>
        /// Overdamage, Overheal and CriticalHits each return true for the same two cases, so adding
        /// a game to one without the others makes them disagree.
        /// </summary>
        public static bool Overdamage
        {
            get
            {
                switch (GameSupports.Game)
                {
                    case eGame.WoW:
                    case eGame.Rift:
                        return true;

                }
                return false;
            }
        }
        public static bool Overheal
        {
            get
            {
                switch (GameSupports.Game)
                {
                    case eGame.WoW:
                    case eGame.Rift:
                        return true;

                }
                return false;
            }
        }
        public static bool CriticalHits
        {
            get
            {
                switch (GameSupports.Game)
                {
                    case eGame.WoW:
                    case eGame.Rift:
                        return true;

                }
                return false;
            }
        }

    }

}
