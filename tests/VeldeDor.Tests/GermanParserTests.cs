/*
 * Feeds German combat-log lines to GermanParserPlugin through an in-memory reader and a host that
 * records what the plugin hands back. Parse gives the plugin the host and the log's date before
 * ParseFile runs. The tests then compare the recorded items and failed lines with the expected
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PluginInterface;
using VeldeDor.GermanParser;
using Xunit;

namespace VeldeDor.Tests
{
    public class GermanParserTests
    {
        class RecordingHost : IPluginParserHost
        {
            /// <summary>
            /// Every item passed to AddLogLine is stored here, in order.
            /// </summary>
            public List<stPluginLogItem> Items = new List<stPluginLogItem>();
            public List<string> Failed = new List<string>();
            /// <summary>
            /// The plugin takes the player's name from the host, and lines with "Ihr", "Euer" or
            /// "Euch" are booked on it.
            /// </summary>
            public string CurrentPlayer => "Anna";
            public void ParserProgressReport(IPlugin Plugin, int CurrentProgress) { }
            public void AddFailedLine(ref string LogLine, IPlugin Plugin) => Failed.Add(LogLine);
            /// <summary>
            /// It returns true, so every item is accepted.
            /// </summary>
            public bool AddLogLine(ref stPluginLogItem PluginLogLine, IPlugin Plugin) { Items.Add(PluginLogLine); return true; }
            public void SetEntityInfo(ref string EntityName, ePluginEntityType EntityType, IPlugin Plugin) { }
            /// <summary>
            /// It returns true, so the host filters out no line.
            /// </summary>
            public bool IsValidLogLine(ref stPluginLogItem LogLine, IPlugin Plugin) => true;
        }

        static RecordingHost Parse(GermanParserPlugin Parser, params string[] Lines)
        {
            var Host = new RecordingHost();
            Parser.HostParser = Host;
            // The lines carry only a time, and this day-first date supplies the day, so
            // "[18:46:17]" becomes 15 March 2011 18:46:17.
            Parser.LogFileDate = "15/03/2011";
            // UTF-8 keeps umlauts such as the one in "Grükk" intact, and joining with "\n" makes
            // each string its own line.
            var Reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", Lines))));
            Assert.True(Parser.ParseFile(ref Reader));
            return Host;
        }

        [Fact]
        public void FileLinesGoToTheHostAsItemsOrFailedLines()
        {
            var Parser = new GermanParserPlugin();
            int Progress = 0;
            // This keeps the last value reported, which must reach 100 once the file is done.
            Parser.cbProgressFileParse += Value => Progress = Value;
            var Host = Parse(Parser,
                "[18:46:17] Ihr trefft Grükk und verursacht 27 kritischen Physischen Schaden.",
                "[18:46:18] Das ist keine Kampfzeile",
                "[18:52:19] Euer Zauber \"Heilung\" heilt 22 Eurer Trefferpunkte");

            // Three lines are read: the one with no combat pattern fails and the other two become
            // items.
            Assert.Equal(2, Host.Items.Count);
            stPluginLogItem Hit = Host.Items[0];
            Assert.Equal(new DateTime(2011, 3, 15, 18, 46, 17), Hit.LogTime);
            Assert.Equal(ePluginActionType.Damage, Hit.ActionType);
            // "kritischen" sets CriticalHit and "Physischen" sets the physical damage type.
            Assert.Equal(("Anna", "Grükk", 27, true, ePluginDamageType.Physical), (Hit.Attacker, Hit.Victim, Hit.ActionValue, Hit.CriticalHit, Hit.DamageType));
            stPluginLogItem Heal = Host.Items[1];
            Assert.Equal((ePluginActionType.Heal, "Anna", "Anna", "Heilung", 22), (Heal.ActionType, Heal.Attacker, Heal.Victim, Heal.AbilityName, Heal.ActionValue));
            Assert.Equal(new[] { "[18:46:18] Das ist keine Kampfzeile" }, Host.Failed);
            Assert.Equal((3, 1), (Parser.LogReadingStats.LinesRead, Parser.LogReadingStats.LinesFailed));
            Assert.Equal(100, Progress);
        }

        [Fact]
        public void PetsAreNamedAfterTheirOwner()
        {
            var Host = Parse(new GermanParserPlugin(),
                "[19:11:09] Euer Begleiter Feuriger Schatten 1 trifft NPCTest2 und verursacht 42 kritischen Schaden.",
                "[19:11:10] NPCTest2 trifft Lebensdieb und verursacht 9 Schaden.");

            // A pet's name gets its owner, the current player, appended in parentheses.
            Assert.Equal(("Feuriger Schatten 1(Anna)", ePluginEntityType.Pet), (Host.Items[0].Attacker, Host.Items[0].AttackerType));
            // "Lebensdieb" is taken as Anna's pet even as the victim of a line with no pronoun.
            Assert.Equal(("Lebensdieb(Anna)", ePluginEntityType.Pet), (Host.Items[1].Victim, Host.Items[1].VictimType));
        }

        [Fact]
        public void FallDamageIsBookedOnThePlayer()
        {
            var Host = Parse(new GermanParserPlugin(), "[11:35:42] Ihr erleidet 45 Punkte Schaden durch Fallen.");

            // The line names no attacker, so the player is booked on both sides and the ability is
            // named "Fallschaden".
            Assert.Equal(("Fallschaden", "Anna", "Anna", 45), (Host.Items[0].AbilityName, Host.Items[0].Attacker, Host.Items[0].Victim, Host.Items[0].ActionValue));
        }

        [Fact]
        public void PronounRulesTakeOnlyLinesWithAPronoun()
        {
            var Host = Parse(new GermanParserPlugin(),
                "[18:46:17] Grükk trifft Euch und verursacht 29 Physischen Schaden.",
                "[17:06:26] Nebenhand von NPCTest3 trifft NPCTest2 und verursacht 11 Schaden.");

            // "Euch" turns the victim into the current player, typed as a player.
            Assert.Equal(("Grükk", "Anna", ePluginEntityType.Player), (Host.Items[0].Attacker, Host.Items[0].Victim, Host.Items[0].VictimType));
            stPluginLogItem OffHand = Host.Items[1];
            // This line has no pronoun, so it is not parsed as the player's; "Nebenhand" before
            // "von" becomes the ability, and with no damage word the type is General.
            Assert.Equal(("NPCTest3", "NPCTest2", "Nebenhand", ePluginDamageType.General), (OffHand.Attacker, OffHand.Victim, OffHand.AbilityName, OffHand.DamageType));
        }
    }
}
