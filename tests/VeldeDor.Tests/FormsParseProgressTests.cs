/*
 * Parses a generated Age of Conan combat log through the main window's file-parse path and checks
 * what lands in the shared log storage. The static settings, entity lists, lookup tables and
 * MainWindow's static plugin host and storage are all set up first, because the parse reads from
 * them and fills the storage.
 */
using System;
using System.IO;
using System.Linq;
using GameLogParser;
using GameLogParser.AoC;
using GameLogParser.LogUtilities;
using GuildStats_Shared_All;
using VeldeDor.PluginInterface;
using Xunit;

namespace VeldeDor.Tests
{
    public class FormsParseProgressTests
    {
        /// <summary>
        /// The main window's file parse: UIParserUtil.ParseFile runs each file through the
        /// FileParseProgress dialog, which parses it on its worker into MainWindow.gLogStorage.
        /// 400 lines, so the "small log" message box stays shut.
        /// </summary>
        [Fact]
        public void ParseFileThroughProgressDialogFillsTheStorage()
        {
            LocalDB.SetDefaultSettings();
            LocalDB.Settings.SelectedGame = eGame.AoC;
            // Lines starting with "Your" are booked on this player, which the last assert checks.
            LocalDB.Settings.ActivePlayer = "Bob";
            EntityLists.ClearAllLists();
            AoCStaticData.BuildHashedLists();
            MainWindow.gPluginsHost = new PluginServices();
            MainWindow.gLogStorage = new LogStorage();
            MainWindow.gLogStorage.SetActiveGame(eGame.AoC);

            // A fresh folder is made for each run, so runs cannot see each other's files.
            string Dir = Path.Combine(Path.GetTempPath(), "vd_forms-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            string File = Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt");
            DateTime Start = new DateTime(2011, 3, 15, 20, 15, 0);
            // An even i gives a Fireball hit of 100 + i and an odd i gives a heal, so there are
            // 200 lines of each, one second apart.
            System.IO.File.WriteAllLines(File, Enumerable.Range(0, 400).Select(i => "[" + Start.AddSeconds(i).ToString("HH:mm:ss") + "] " +
                (i % 2 == 0 ? "Your Fireball hits Goblin for " + (100 + i) + " fire damage." : "Your Heal heals Alice for 50.")));

            UIParserUtil Util = new UIParserUtil();
            bool Parsed = Util.ParseFile(new[] { File }, false, DateTime.MinValue, false, DateTime.MinValue);
            // The folder is removed before the asserts, so a failing assert leaves no folder
            // behind.
            Directory.Delete(Dir, true);

            Assert.True(Parsed);
            Assert.True(Util.LogReadingStats.ParseSuccessful);
            var Damage = MainWindow.gLogStorage.Logs.Where(x => x.ActionType == eActionType.Damage).ToList();
            Assert.Equal(200, Damage.Count);
            Assert.Equal(200, MainWindow.gLogStorage.Logs.Count(x => x.ActionType == eActionType.Heal));
            // An even i = 2k gives 100 + 2k for k from 0 to 199, so the sum is 20000 + 39800 =
            // 59800.
            Assert.Equal(Enumerable.Range(0, 200).Sum(i => 100 + 2 * i), Damage.Sum(x => x.ActionValue));
            Assert.Equal("Bob", EntityLists.GetEntityName(Damage[0].Attacker));
        }
    }
}
