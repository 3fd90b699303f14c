/*
 * Checks plugin-produced log items and looks up loaded parser plugins by game and language.
 * IsValidLogLine rejects items whose damage type is unknown, or whose action type lacks the names
 * that action needs. With LocalDB.Settings.DebugPlugins set, a missing damage type or name throws
 * an exception carrying the reason instead of returning false. The two lookup methods walk
 * MainWindow.gPluginsHost.AvailablePlugins and skip plugins with no ParserInstance. They convert
 * between the shared eGame/eLanguageList enums and the plugin enums by numeric cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginInterface;

namespace VeldeDor.PluginInterface
{
    static class PluginUtilities
    {

        /// <summary>
        /// Rules per action group: Normal, CrowdControl, Hitpoints and Power need Attacker, Victim
        /// and AbilityName. The group from CrowdControlBreak to Reflected needs Attacker and
        /// Victim. DeathMatch needs only Victim, and Resurrected needs Attacker and AbilityName.
        /// The item is passed by ref but is not changed here.
        /// </summary>
        public static bool IsValidLogLine(ref stPluginLogItem LogLine)
        {
            // Damage type is checked before action type, so an unknown damage type rejects the
            // line whatever its action.
            if (LogLine.DamageType == global::PluginInterface.ePluginDamageType.Unknown)
            {
                if (LocalDB.Settings.DebugPlugins)
                {
                    throw new Exception("Damage type cannot be Unkown");
                }
                return false;
            }

            switch (LogLine.ActionType)
            {

                case global::PluginInterface.ePluginActionType.Normal:
                case global::PluginInterface.ePluginActionType.CrowdControl:
                case global::PluginInterface.ePluginActionType.Hitpoints:
                case global::PluginInterface.ePluginActionType.Power:
                    {

                        if (String.IsNullOrEmpty(LogLine.Attacker) || String.IsNullOrEmpty(LogLine.Victim))
                        {
                            if (LocalDB.Settings.DebugPlugins)
                            {
                                throw new Exception("The log line did not have a valid attacker or victim both required for a " + LogLine.ActionType.ToString() + " log line");
                            }
                            return false;

                        }


                        if (String.IsNullOrEmpty(LogLine.AbilityName))
                        {
                            if (LocalDB.Settings.DebugPlugins)
                            {
                                throw new Exception("The log line did not have a valid ability required for a " + LogLine.ActionType.ToString() + " log line");
                            }

                            return false;
                        }
                        
                    }
                    break;

                case global::PluginInterface.ePluginActionType.CrowdControlBreak:
                case global::PluginInterface.ePluginActionType.Missed:
                case global::PluginInterface.ePluginActionType.Resisted:
                case global::PluginInterface.ePluginActionType.Academic:
                case global::PluginInterface.ePluginActionType.Blocked:
                case global::PluginInterface.ePluginActionType.Dead:
                case global::PluginInterface.ePluginActionType.Absorbed:
                case global::PluginInterface.ePluginActionType.Evaded:
                case global::PluginInterface.ePluginActionType.Ripostes:
                case global::PluginInterface.ePluginActionType.Reflected:
                    {
                        if (String.IsNullOrEmpty(LogLine.Attacker) || String.IsNullOrEmpty(LogLine.Victim))
                        {
                            if (LocalDB.Settings.DebugPlugins)
                            {
                                throw new Exception("The log line did not have a valid attacker or victim both required for a " + LogLine.ActionType.ToString() + " log line");
                            }
                            return false;

                        }

                    }
                    break;

                case global::PluginInterface.ePluginActionType.DeathMatch:
                    {
                        // Only the victim is required here; an empty Attacker is accepted.
                        if (String.IsNullOrEmpty(LogLine.Victim))
                        {
                            if (LocalDB.Settings.DebugPlugins)
                            {
                                throw new Exception("The log line did not have a valid attacker or victim both required for a " + LogLine.ActionType.ToString() + " log line");
                            }
                            return false;

                        }

                    }
                    break;
                case global::PluginInterface.ePluginActionType.Resurrected:
                    {
                        if (String.IsNullOrEmpty(LogLine.Attacker))
                        {
                            if (LocalDB.Settings.DebugPlugins)
                            {
                                throw new Exception("The log line did not have a valid attacker required for a " + LogLine.ActionType.ToString() + " log line");
                            }
                            return false;

                        }

                        if (String.IsNullOrEmpty(LogLine.AbilityName))
                        {
                            if (LocalDB.Settings.DebugPlugins)
                            {
                                throw new Exception("The log line did not have a valid ability required for a " + LogLine.ActionType.ToString() + " log line");
                            }

                            return false;
                        }
                    }
                    break;

                // These action types, and any value not listed in the switch, are rejected without
                // a throw even when DebugPlugins is on.
                case global::PluginInterface.ePluginActionType.Unkown:
                case global::PluginInterface.ePluginActionType.Unimplemented:
                case global::PluginInterface.ePluginActionType.UnknownAttacker:
                    {
                        return false;

                    }

                default:
                    return false;
            }





            return true;
        }


        /// <summary>
        /// Returns each parser language once, in the order the plugins are listed, or an empty
        /// array when none match. With AnyGame every plugin that has a parser counts; otherwise a
        /// plugin counts if its SupportedGames equals the cast filter or is All. For example,
        /// plugins for the filter game with language A, for All with language B, and for another
        /// game with language C give [A, B].
        /// </summary>
        public static GuildStats_Shared_All.eLanguageList[] GetPluginSupportedLanguages(GuildStats_Shared_All.eGame _GameFilter)
        {
            List<GuildStats_Shared_All.eLanguageList> TestList = new List<GuildStats_Shared_All.eLanguageList>() { };
            // The cast assumes eGame and ePlugineGame share numeric values; the short-circuit
            // below means the result is compared only when the filter is not AnyGame.
            ePlugineGame pluginGameType =(ePlugineGame)_GameFilter ;

            bool CheckGame = false;
            if (_GameFilter != GuildStats_Shared_All.eGame.AnyGame)
            {
                CheckGame = true;
            }

            foreach (Types.AvailablePlugin plugin in MainWindow.gPluginsHost.AvailablePlugins)
            {
                if (plugin.ParserInstance != null)
                {
                    if (CheckGame == false || plugin.Instance.SupportedGames == pluginGameType ||
                            (CheckGame == true && plugin.Instance.SupportedGames == global::PluginInterface.ePlugineGame.All))
                    {
                        // The parser's language is converted to the shared enum by numeric value.
                        GuildStats_Shared_All.eLanguageList NewParserLang = (GuildStats_Shared_All.eLanguageList)plugin.ParserInstance.ParserLanguage;
                        if (TestList.Contains(NewParserLang) == false) { TestList.Add(NewParserLang); }
                    }
                }

            }
            return TestList.ToArray();
        }

        /// <summary>
        /// Returns the first plugin whose parser language and SupportedGames both match exactly, or
        /// null. Unlike the filter in GetPluginSupportedLanguages, a plugin declared for All
        /// matches only when Game is All itself.
        /// </summary>
        public static Types.AvailablePlugin GetPluginParser(ePluginLanguageList Lang, global::PluginInterface.ePlugineGame Game)
        {
            List<GuildStats_Shared_All.eLanguageList> TestList = new List<GuildStats_Shared_All.eLanguageList>() { };

            foreach (Types.AvailablePlugin plugin in MainWindow.gPluginsHost.AvailablePlugins)
            {
                if (plugin.ParserInstance != null)
                {
                    if (plugin.ParserInstance.ParserLanguage == Lang && plugin.Instance.SupportedGames == Game) { return plugin; }

                }

            }
            return null;
        }


    }
}
