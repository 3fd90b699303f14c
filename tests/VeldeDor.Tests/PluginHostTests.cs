/*
 * Loads the built plug-in DLLs through PluginServices and checks their loading, the German AoC
 * parser, and the Warnings plug-in's tab, triggers and saved list. Start resets the static
 * settings to AoC in German with the player Anna and gives MainWindow a new LogStorage and plug-in
 * host. It subscribes the host to the storage's new-line event and writes or removes the warnings
 * file before FindPlugins loads the Plugins folder under Bin. The real-time tests append lines to
 * a temporary log and poll up to ten seconds for them to reach gLogStorage before reading the
 * Warnings tab. The warnings file lives in the per-user app data folder and is shared by all
 * tests, so several delete it at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GameLogParser;
using GameLogParser.AoC;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using GuildStats_Shared_All;
using VeldeDor.PluginInterface;
using Xunit;

namespace VeldeDor.Tests
{
    /// <summary>
    /// The plug-ins as the program runs them: the host loads the built DLLs from the Plugins folder
    /// beside VeldeDor.exe, for AoC in German with the player Anna.
    /// </summary>
    public class PluginHostTests
    {
        /// <summary>
        /// Walks five folders up from the test output to GameLogParser's Debug net48 output, so it
        /// depends on the build folder layout.
        /// </summary>
        static readonly string Bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../GameLogParser/bin/Debug/net48"));
        /// <summary>
        /// The warnings file sits under the per-user app data path of the running process, so the
        /// tests and the Warnings plug-in use the same file.
        /// </summary>
        static readonly string WarningsFile = Application.UserAppDataPath + "/Plugins/Warnings/SoundWarnings.xml";

        /// <summary>
        /// Joins the log storage and the plug-in host as MainWindow's start does; a warnings file
        /// given is the one 003 finds.
        /// </summary>
        static PluginServices Start(string SavedWarnings)
        {
            LocalDB.SetDefaultSettings();
            LocalDB.Settings.SelectedGame = DllSettings.Game = eGame.AoC;
            LocalDB.Settings.ParserLanguage = eLanguageList.German;
            LocalDB.Settings.ActivePlayer = "Anna";
            EntityLists.ClearAllLists();
            AoCStaticData.BuildHashedLists();
            MainWindow.gLogStorage = new LogStorage();
            MainWindow.gLogStorage.SetActiveGame(eGame.AoC);
            MainWindow.gPluginsHost = new PluginServices();
            // Without this subscription, lines added to storage would never reach the plug-ins,
            // and no warning would fire in the real-time tests.
            MainWindow.gLogStorage.cbOnNewLogLine += new LogStorage.dNewLogLine(MainWindow.gPluginsHost.cbOnNewLogLine);
            Directory.CreateDirectory(Path.GetDirectoryName(WarningsFile));
            // File.Delete does not throw when the file is missing. With a null argument no file is
            // left, the new-user case the default-warnings test relies on.
            File.Delete(WarningsFile);
            if (SavedWarnings != null)
                File.WriteAllText(WarningsFile, SavedWarnings);
            MainWindow.gPluginsHost.FindPlugins(Bin + "\\Plugins");
            return MainWindow.gPluginsHost;
        }

        static string NewLog(string Folder, params string[] Lines)
        {
            Directory.CreateDirectory(Folder);
            // The log gets an AoC combat log style name, so GetCorrectParser can treat it as an
            // AoC log.
            string Log = Path.Combine(Folder, "CombatLog-2011-03-15_1846.txt");
            File.WriteAllLines(Log, Lines);
            return Log;
        }

        static string TempFolder() => Path.Combine(Path.GetTempPath(), "vd_plugins-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Searches every nested control and takes the first match. An unknown name gives an empty
        /// array and an IndexOutOfRangeException.
        /// </summary>
        static Control Find(Control Tab, string Name) => Tab.Controls.Find(Name, true)[0];

        [Fact]
        public void BothPluginsLoadWithTheirDetailsAndGermanIsOfferedForAoC()
        {
            PluginServices Host = Start(null);

            var German = Host.GetPlugin("German parser");
            var Warnings = Host.GetPlugin("Warnings");
            // The German plug-in supplies a parser and no tab, while Warnings supplies a tab and
            // no parser.
            Assert.Equal((true, false), (German.ParserInstance != null, German.Instance.MainInterface != null));
            Assert.Equal((false, true), (Warnings.ParserInstance != null, Warnings.Instance.MainInterface != null));
            Assert.Equal(("1.1.0", "Sam Writer"), (Warnings.Instance.Version, Warnings.Instance.Author));
            // German is the one language listed for AoC from the loaded plug-ins.
            Assert.Equal(new[] { eLanguageList.German }, PluginUtilities.GetPluginSupportedLanguages(eGame.AoC));
            // Showing the tab of the plugin with ID 0 activates its UI.
            Host.SetActivePluginUI(0);
            Assert.True(Host.AvailablePlugins.Cast<VeldeDor.PluginInterface.Types.AvailablePlugin>().Single(P => P.Instance.PluginID == 0).Instance.PluginUIActive);
        }

        /// <summary>A file in the Plugins folder that is no .NET library is passed over, and the plug-ins beside it load.</summary>
        [Fact]
        public void PluginsLoadBesideAFileThatIsNoLibrary()
        {
            // Start is run for its static setup only, and its host's plug-ins are closed at once
            // because a second host loads copies below.
            Start(null).ClosePlugins();
            string Folder = TempFolder();
            Directory.CreateDirectory(Folder);
            // A text file given a .dll name sits among the real plug-in DLLs copied next.
            File.WriteAllText(Path.Combine(Folder, "Broken.dll"), "not a library");
            foreach (string Dll in Directory.GetFiles(Bin + "/Plugins", "*.dll"))
                File.Copy(Dll, Path.Combine(Folder, Path.GetFileName(Dll)));

            PluginServices Host = new PluginServices();
            Host.FindPlugins(Folder);
            Assert.NotNull(Host.GetPlugin("German parser"));
            Assert.NotNull(Host.GetPlugin("Warnings"));
            Host.ClosePlugins();
            Directory.Delete(Folder, true);
            File.Delete(WarningsFile);
        }

        /// <summary>Add after choosing a warning with a sound: the new warning is saved without that sound.</summary>
        [Fact]
        public void WarningAddedAfterChoosingOneWithASoundHasNoSound()
        {
            // The .wav is empty, because only its path is compared below.
            string Sound = Path.Combine(Path.GetTempPath(), "vd_sound-" + Guid.NewGuid().ToString("N") + ".wav");
            File.WriteAllText(Sound, "");
            // One saved warning whose last field is the sound file's path.
            PluginServices Host = Start("Grükk hits|Grükk|||None|Damage|1|" + Sound + "\r\n");
            Control Tab = Host.GetPlugin("Warnings").Instance.MainInterface;
            Form Window = new Form();
            Window.Controls.Add(Tab);
            // The tab is shown in a form so its controls have handles, as when the user sees it.
            Window.Show();
            ListBox List = (ListBox)Find(Tab, "lbSoundWarnings");
            List.SelectedItem = "Grükk hits";
            // Selecting the saved warning loads its sound path into the tab's fields.
            Assert.Equal(Sound, Find(Tab, "tbSoundToPlay").Text);
            ((Button)Find(Tab, "bAdd")).PerformClick();
            Find(Tab, "tbName").Text = "Bob hits";
            Find(Tab, "tbAttackerName").Text = "Bob";
            ((ComboBox)Find(Tab, "cbActionType")).SelectedItem = "Damage";
            ((Button)Find(Tab, "bSave")).PerformClick();
            List.SelectedItem = "Bob hits";
            Assert.Equal("", Find(Tab, "tbSoundToPlay").Text);
            Window.Close();
            Host.ClosePlugins();
            File.Delete(WarningsFile);
            File.Delete(Sound);
        }

        [Fact]
        public void GermanAoCLogParsesThroughThePluginIntoTheLogStorage()
        {
            Start(null);
            string Folder = TempFolder();
            string Log = NewLog(Folder,
                "[18:46:17] Ihr trefft Grükk und verursacht 27 kritischen Physischen Schaden.",
                "[18:52:19] Euer Zauber \"Heilung\" heilt 22 Eurer Trefferpunkte");

            // With German as the parser language for AoC, the host hands back a PluginToBaseParser
            // around the German plug-in's parser.
            iBaseParser Parser = UIParserUtil.GetCorrectParser(ref MainWindow.gLogStorage, Log);
            Assert.IsType<PluginToBaseParser>(Parser);
            Assert.True(Parser.ParseLog(Log));
            Directory.Delete(Folder, true);

            var Logs = MainWindow.gLogStorage.Logs;
            Assert.Equal(2, Logs.Count);
            // "Ihr" is attributed to the active player Anna. The value is 27, the type Physical,
            // and the critical flag is masked out of ExtraInfo.
            Assert.Equal((eActionType.Damage, "Anna", "Grükk", 27, eDamageType.Physical, eExtraInfo.CriticalHit),
                (Logs[0].ActionType, EntityLists.GetEntityName(Logs[0].Attacker), EntityLists.GetEntityName(Logs[0].Victim), Logs[0].ActionValue, Logs[0].DamageType, Logs[0].ExtraInfo & eExtraInfo.CriticalHit));
            // A heal has no damage type, which is the host's None.
            Assert.Equal((eActionType.Heal, eDamageType.None), (Logs[1].ActionType, Logs[1].DamageType));
        }

        [Fact]
        public void RealTimeLineFiresTheWarningAndTheReportGoesToTheGameScripts()
        {
            // One saved warning for damage done by Grükk, with no sound.
            PluginServices Host = Start("Grükk hits|Grükk|||None|Damage|1|\r\n");
            string Folder = TempFolder();
            string Log = NewLog(Folder);
            // Grükk's lines go into this temporary folder's log. The scripts folder made here is
            // where the in-game report is written.
            LocalDB.Settings.SupportedGames.UpdateItem(new stSupportedGames { Game = eGame.AoC, GameFolder = Folder, Verified = true });
            Directory.CreateDirectory(Folder + "/scripts");

            // The parser watches Folder. The 1.5 second pause lets it start watching before lines
            // are appended, so they arrive as new lines.
            var RealTime = new RealTimeParser(UIParserUtil.GetCorrectParser(ref MainWindow.gLogStorage, Log)) { GameParser = eGame.AoC, LogFolderPath = Folder };
            Thread.Sleep(1500);
            File.AppendAllLines(Log, new[] {
                "[18:46:17] Grükk trifft Euch und verursacht 29 Physischen Schaden.",
                "[18:46:18] Grükk heilt mit dem Zauber Heilung\" 120 Eurer Trefferpunkte." });
            // Polls in 100 ms steps, at most 100 times or about ten seconds, until both lines are
            // in storage.
            for (int i = 0; i < 100 && MainWindow.gLogStorage.Logs.Count < 2; i++)
                Thread.Sleep(100);
            // Watching stops before the assertions, so no later line changes storage while it is
            // checked.
            RealTime.Dispose();
            // Handed on once, and still to go to the log sync server.
            Assert.All(MainWindow.gLogStorage.Logs, Line => Assert.Equal(eExtraInfo.None, Line.ExtraInfo & (eExtraInfo.SyncedPlugins | eExtraInfo.SyncedRemote)));

            var Warnings = Host.GetPlugin("Warnings").Instance;
            Warnings.PluginUIActive = true;
            Form Window = new Form();
            Window.Controls.Add(Warnings.MainInterface);
            Window.Show();
            // Splitting on CR and LF and dropping empties gives one entry per triggered warning.
            string[] Triggered = Find(Warnings.MainInterface, "tbWarningsTriggered").Text.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.NotEmpty(Triggered);
            Assert.All(Triggered, Line => Assert.Contains("Grükk hits was triggered by Grükk on Anna with White Hit", Line));

            ((Button)Find(Warnings.MainInterface, "bReportIngame")).PerformClick();
            Window.Close();
            Assert.Contains("Grükk hits was triggered by Grükk on Anna", File.ReadAllText(Folder + "/scripts/Warnings.txt"));
            Directory.Delete(Folder, true);
            File.Delete(WarningsFile);
        }

        /// <summary>A new user's default warnings: a player's death fires "Human died".</summary>
        [Fact]
        public void DefaultHumanDiedWarningFiresOnADeath()
        {
            // No warnings file is written, so the Warnings plug-in starts with its new-user
            // defaults.
            PluginServices Host = Start(null);
            string Folder = TempFolder();
            string Log = NewLog(Folder);
            var RealTime = new RealTimeParser(UIParserUtil.GetCorrectParser(ref MainWindow.gLogStorage, Log)) { GameParser = eGame.AoC, LogFolderPath = Folder };
            Thread.Sleep(1500);
            File.AppendAllLines(Log, new[] { "[18:46:17] Bob ist gestorben." });
            // Polls up to about ten seconds for the single death line to reach storage.
            for (int i = 0; i < 100 && MainWindow.gLogStorage.Logs.Count < 1; i++)
                Thread.Sleep(100);
            RealTime.Dispose();
            Directory.Delete(Folder, true);

            var Warnings = Host.GetPlugin("Warnings").Instance;
            Warnings.PluginUIActive = true;
            Assert.Contains("Human died was triggered", Find(Warnings.MainInterface, "tbWarningsTriggered").Text);
            Host.ClosePlugins();
            File.Delete(WarningsFile);
        }

        [Fact]
        public void WarningAddedInTheTabIsKeptAfterARestart()
        {
            // Starts with no warnings file, so "Grükk hits" exists only once this tab saves it.
            PluginServices Host = Start(null);
            Control Tab = Host.GetPlugin("Warnings").Instance.MainInterface;
            Form Window = new Form();
            Window.Controls.Add(Tab);
            Window.Show();
            ((Button)Find(Tab, "bAdd")).PerformClick();
            Find(Tab, "tbName").Text = "Grükk hits";
            Find(Tab, "tbAttackerName").Text = "Grükk";
            ((ComboBox)Find(Tab, "cbActionType")).SelectedItem = "Damage";
            ((Button)Find(Tab, "bSave")).PerformClick();
            Window.Close();
            // Closing and loading the plug-ins again on the same host restarts the Warnings
            // plug-in, so the list can only hold "Grükk hits" if it was saved to the file.
            Host.ClosePlugins();

            Host.FindPlugins(Bin + "\\Plugins");
            Assert.Contains("Grükk hits", ((ListBox)Find(Host.GetPlugin("Warnings").Instance.MainInterface, "lbSoundWarnings")).Items.Cast<string>());
            File.Delete(WarningsFile);
        }
    }
}
