/*
 * Guesses which game produced a combat log, and in what language, by looking for fixed text
 * fragments. ParseLog reads up to MaxLinesToRead lines into memory, testing each against the game
 * checks in order WoW, SWTOR, Rift, SecretWorld until one matches. It then walks the stored lines
 * again with the language check for that game, stopping at the first line that gives a language.
 * When no game marker matched, the AoC text tests are used instead, and a hit there sets both the
 * language and the game to AoC. Results are read from LogLanguage, GameType and CriticalError
 * afterwards.
 */
using System;
using GameLogParser.Parser;
using System.IO;
using GuildStats_Shared_All;
using System.Collections.Generic;

namespace VeldeDor
{
    public class LogTypeDetector
    {
        /// <summary>
        /// Both the game and the language must be found within this many lines.
        /// </summary>
        private const int MaxLinesToRead = 5000;

        private eLanguageList gLanguageList;
        private eGame gGameType;

        /// <summary>
        /// Set only when the log file stream cannot be obtained; read errors are reported but do
        /// not set it.
        /// </summary>
        private bool gCriticalError;

        public LogTypeDetector()
        {
            gLanguageList = eLanguageList.Unkown;
            gGameType = eGame.Error;
        }

        public eLanguageList LogLanguage
        {
            get { return gLanguageList; }
        }

        public eGame GameType
        {
            get { return gGameType; }
        }

        public bool CriticalError
        {
            get { return gCriticalError; }
        }

        /// <summary>
        /// Fields are not reset here, so results from an earlier call on the same instance carry
        /// into the next one.
        /// </summary>
        public void ParseLog(string LogFile)
        {
            StreamReader sr = ParserUtils.GetLogFileStream(LogFile);

            if (sr == null)
            {
                gCriticalError = true;
                return;
            }

            string line = null;
            int LineReadCount = 0;

            List<string> LinesRead = new List<string>();

            try
            {
                bool foundtype = false;

                // Reading continues after the game is found because the stored lines feed the
                // language pass.
                while ((line = ParserUtils.GetNextLine(ref sr)) != null)
                {
                    LineReadCount++;
                    LinesRead.Add(line);

                    // The limit is checked after the line is stored, so the 5000th line is not
                    // tested for a game but is still used for the language.
                    if (LineReadCount >= MaxLinesToRead)
                        break;

                    // The first matching check wins, so a line matching several markers is classed
                    // by the earliest test in this chain.
                    if (!foundtype)
                    {
                        if (IsWowCombatLog(ref line))
                        {
                            gGameType = eGame.WoW;
                            foundtype = true;
                        }
                        else if (IsSWTORCombatLog(ref line))
                        {
                            gGameType = eGame.SWTOR;
                            foundtype = true;
                        }
                        else if (IsRiftCombatLog(ref line))
                        {
                            gGameType = eGame.Rift;
                            foundtype = true;
                        }
                        else if (IsSecretWorldCombatLog(ref line))
                        {
                            gGameType = eGame.SecretWorld;
                            foundtype = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is reported with the file and current line, and the lines gathered
                // so far still go through the language pass; finally closes the reader either way.
                if (line == null)
                    line = "(null)";

                Program.SendErrorMessage(ex, "LogFile:" + LogFile + "LogLine" + line);
            }
            finally
            {
                sr.Close();
            }

            bool gFoundText = false;

            // Stops at the first stored line that gives a result; with no stored lines the
            // language stays Unkown.
            foreach (var item in LinesRead)
            {
                if (gFoundText)
                    break;

                line = item;

                switch (gGameType)
                {
                    case eGame.Rift:
                        // For Rift and SWTOR each line overwrites the language, so only a line
                        // matching one of the known fragments ends the search.
                        gLanguageList = GetRiftCombatLogLanguage(ref line);
                        gGameType = eGame.Rift;

                        if (gLanguageList != eLanguageList.Unkown)
                            gFoundText = true;

                        break;
                    case eGame.SWTOR:
                        gLanguageList = GetSWTORCombatLogLanguage(ref line);
                        gGameType = eGame.SWTOR;

                        if (gLanguageList != eLanguageList.Unkown)
                            gFoundText = true;

                        break;
                    case eGame.WoW:
                        // WoW and SecretWorld are always English, settled on the first stored
                        // line.
                        gLanguageList = eLanguageList.English;
                        gGameType = eGame.WoW;
                        gFoundText = true;
                        break;
                    case eGame.SecretWorld:
                        gLanguageList = eLanguageList.English;
                        gGameType = eGame.SecretWorld;
                        gFoundText = true;
                        break;
                    case eGame.AoC:
                    default:

                        // The default branch also takes Error, the value when no game marker
                        // matched. Tests run in a fixed order and a later match overwrites an
                        // earlier one, so a line matching both the English and the not-English
                        // tests reports NotEnglish.
                        if (AoCLineHasEnglishText(ref line))
                            gLanguageList = eLanguageList.English;

                        if (AoCLineHasFrenchText(ref line))
                            gLanguageList = eLanguageList.French;

                        if (AoCLineHasGermanText(ref line))
                            gLanguageList = eLanguageList.German;

                        if (AoCLineHasSpanishText(ref line))
                            gLanguageList = eLanguageList.Spanish;

                        if (AoCLineHasPolishText(ref line))
                            gLanguageList = eLanguageList.Polish;

                        if (AoCLineHasRussianText(ref line))
                            gLanguageList = eLanguageList.Russian;

                        if (AoCNotEnglishAtLeast(ref line))
                            gLanguageList = eLanguageList.NotEnglish;

                        // A hit here is what turns an unrecognised log into AoC; if no stored line
                        // matches, the game and language stay as they were.
                        if (gLanguageList != eLanguageList.Unkown)
                        {
                            gGameType = eGame.AoC;
                            gFoundText = true;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Lines matching none of these fragments return Unkown, so the caller moves on to the next
        /// line.
        /// </summary>
        private eLanguageList GetSWTORCombatLogLanguage(ref string Line)
        {
            if (Line.Contains(": Damage {") || (Line.EndsWith("] [ApplyEffect {")))
                return eLanguageList.English;


            if (Line.Contains("sactivation pouvoir {") || Line.Contains("Activation pouvoir {") || Line.Contains("[Application effet {"))
                return eLanguageList.French;


            if (Line.Contains("}] [Schnellschüsse")
                || Line.Contains("}] [Entladen {") || Line.Contains("}] [Effekt "))
                return eLanguageList.German;

            return eLanguageList.Unkown;
        }

        /// <summary>
        /// Matches on line endings only, so trailing characters matter: the first three English
        /// endings include a final space.
        /// </summary>
        private eLanguageList GetRiftCombatLogLanguage(ref string Line)
        {
            if (Line.EndsWith("Death damage. ") || 
                Line.EndsWith("Physical damage. ") || 
                Line.EndsWith("Fire damage. ") || 
                Line.EndsWith("overkill)"))
                return eLanguageList.English;

            if (Line.EndsWith("geblockt)") || 
                Line.EndsWith("Guten)")
                || Line.EndsWith("absorbiert)"))
                return eLanguageList.German;

            return eLanguageList.Unkown;
        }

        /// <summary>
        /// Any one of four fixed fragments marks the line as Rift.
        /// </summary>
        private bool IsRiftCombatLog(ref string Line)
        {
            if (Line.Contains("T=N#R=O#"))
                return true;

            if (Line.Contains("T=P#R=O#"))
                return true;

            if (Line.Contains("T=P#R=G#"))
                return true;

            if (Line.Contains("T=X#R=X#0"))
                return true;

            return false;
        }

        /// <summary>
        /// The last test needs both the fragment and a closing parenthesis at the very end of the
        /// line.
        /// </summary>
        private bool IsSWTORCombatLog(ref string Line)
        {

            if (Line.Contains("] [ApplyEffect"))
                return true;

            if (Line.Contains("}: AbilityActivate {"))
                return true;

            if (Line.Contains("[Application effet"))
                return true;

            if (Line.Contains("[Retrait effet "))
                return true;

            if (Line.Contains("}] [@") && Line.EndsWith(")"))
                return true;

            return false;
        }

        /// <summary>
        /// Any of four event-name fragments followed by fixed prefixes decides the game from a
        /// single line.
        /// </summary>
        private bool IsWowCombatLog(ref string Line)
        {
            if (Line.Contains("SPELL_AURA_APPLIED,0x048000000"))
                return true;

            if (Line.Contains("SPELL_CAST_SUCCESS,0x040000000"))
                return true;

            if (Line.Contains("UNIT_DIED,0x000000"))
                return true;

            if (Line.Contains("SPELL_DAMAGE,0x0"))
                return true;

            return false;
        }

        #region AoC Text Detece
        /// <summary>
        /// " (Rank 5)" counts only at the end of the line, while "You affect" counts only at its
        /// start.
        /// </summary>
        private bool AoCLineHasEnglishText(ref string Line)
        {
            if (Line.StartsWith("You affect"))
                return true;

            if (Line.EndsWith(" (Rank 5)"))
                return true;

            if (Line.EndsWith(" piercing damage."))
                return true;

            return false;
        }

        private bool AoCLineHasPolishText(ref string Line)
        {
            if (Line.EndsWith(" cięte."))
                return true;

            if (Line.Contains("punktów obrażeń"))
                return true;

            if (Line.Contains("działać na ciebie efekt"))
                return true;

            return false;
        }

        /// <summary>
        /// Checked after Polish in ParseLog, so a line matching both reports Russian unless the
        /// not-English test also matches.
        /// </summary>
        private bool AoCLineHasRussianText(ref string Line)
        {
            if (Line.EndsWith("нечестивый)."))
                return true;

            if (Line.Contains("капитан"))
                return true;

            if (Line.Contains("атаки."))
                return true;

            // This suffix also ends a Polish check, so a line that the Polish check matches is
            // not counted as Russian here.
            if (Line.EndsWith("cięte.") && !AoCLineHasPolishText(ref Line))
                return true;

            return false;
        }

        private bool AoCLineHasSpanishText(ref string Line)
        {
            if (Line.EndsWith(" daño."))
                return true;

            if (Line.EndsWith("daño Corte."))
                return true;

            if (Line.Contains("Protección de Set"))
                return true;

            if (Line.Contains("de daño Aplastamiento."))
                return true;

            if (Line.Contains("golpea a Aberración impía y le hace"))
                return true;

            if (Line.Contains("de daño Corte"))
                return true;

            return false;
        }

        /// <summary>
        /// Checked after French and before Spanish in ParseLog, so a line that also matches
        /// Spanish, Polish, Russian or the not-English list is reported as one of those.
        /// </summary>
        private bool AoCLineHasGermanText(ref string Line)
        {
            if (Line.Contains("Schild der"))
                return true;

            if (Line.EndsWith("durch Schlitz."))
                return true;

            if (Line.EndsWith(" Schlitz Schaden."))
                return true;

            if (Line.EndsWith(" Durchbohrungs-Schaden zu."))
                return true;

            if (Line.EndsWith("Schaden."))
                return true;

            if (Line.EndsWith(" gewirkt."))
                return true;

            if (Line.Contains("wirkt auf Verstümmler"))
                return true;

            if (Line.EndsWith("Schaden zu."))
                return true;

            if (Line.EndsWith(" Schaden durch Heilig."))
                return true;

            if (Line.Contains("Punkte Schaden"))
                return true;

            return false;
        }

        private bool AoCLineHasFrenchText(ref string Line)
        {
            if (Line.Contains("lui inflige"))
                return true;

            if (Line.Contains("points de dégâts de type de feu."))
                return true;

            if (Line.Contains("Potion de santé"))
                return true;

            if (Line.Contains("Votre attaque Respiration"))
                return true;

            if (Line.EndsWith(" points de dégâts."))
                return true;

            return false;
        }

        /// <summary>
        /// Fragments from several non-English languages; checked last in ParseLog, so a match here
        /// reports NotEnglish even when a specific language matched earlier on the same line.
        /// </summary>
        private bool AoCNotEnglishAtLeast(ref string Line)
        {

            if (Line.Contains("od elektryczności."))
                return true;

            if (Line.Contains("ciało trafia cel"))
                return true;

            if (Line.EndsWith("obuchowe."))
                return true;

            if (Line.Contains("points de dégâts"))
                return true;

            if (Line.Contains("Perforación alcanza"))
                return true;

            if (Line.Contains("punktów obrażeń"))
                return true;

            return false;
        }
        #endregion

        /// <summary>
        /// Tested last among the game checks, so a line that also matches a WoW, SWTOR or Rift
        /// marker is classed as that game.
        /// </summary>
        private bool IsSecretWorldCombatLog(ref string Line)
        {
            if (Line.Contains("physical damage. (Penetrated)"))
                return true;

            if (Line.Contains("physical damage. (Blocked)"))
                return true;

            if (Line.Contains(" magical damage. (Normal)"))
                return true;

            return false;
        }

    }
}
