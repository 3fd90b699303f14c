/*
 * Drives the main window's private handlers through reflection to check parsing, the stats grid,
 * encounter deletion, saved settings, filters, parser language and the log file list. NewWindow
 * resets the static settings, entity lists, plug-in host and log storage. It then builds the form
 * without running MainWindow's constructor and calls InitializeComponent. Call runs a non-public
 * method and fails the test if a modal form turns up while it runs. Get reads a non-public field.
 * The handlers work on static state (LocalDB, EntityLists, MainWindow.gLogStorage), so every test
 * first rebuilds it through NewWindow, ParseWoWLog or EntityLists.ClearAllLists, and the order of
 * steps within a test matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GameLogParser;
using GameLogParser.LogUtilities;
using GameLogParser.Parser.WoW;
using GuildStats_Shared_All;
using VeldeDor.PluginInterface;
using Xunit;

namespace VeldeDor.Tests
{
    /// <summary>
    /// The main window's jobs, through its own handlers. The window is built from InitializeComponent
    /// alone: its constructor exits when PluginInterface.dll is not beside the running exe, and under
    /// the test runner that is the runner's folder.
    /// </summary>
    public class MainWindowJobsTests
    {
        /// <summary>Runs a handler; a dialog it opens (a message box) is closed and fails the test.</summary>
        static object Call(object Obj, string Name, params object[] Args)
        {
            // The tick lambda captures this flag, so the finally block can still assert on it
            // after the timer is disposed.
            bool Dialog = false;
            // A Windows Forms timer ticks only while a message loop runs, and a modal dialog runs
            // its own loop. A handler that shows a message box is therefore interrupted about two
            // seconds later instead of blocking the test.
            var Guard = new Timer { Interval = 2000 };
            // ToList copies the open modal forms first, because closing a form changes
            // Application.OpenForms during the loop.
            Guard.Tick += (s, e) => { foreach (Form F in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList()) { Dialog = true; F.Close(); } };
            Guard.Start();
            // Only non-public instance methods are looked up, so a public or misspelled name gives
            // null and Invoke throws NullReferenceException. An exception inside the handler
            // arrives wrapped in a TargetInvocationException.
            try { return Obj.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Obj, Args); }
            finally { Guard.Dispose(); Assert.False(Dialog, Name + " opened a dialog"); }
        }

        /// <summary>
        /// Reads a non-public instance field by name and casts it to T. A wrong T throws
        /// InvalidCastException, and a wrong name gives null from GetField.
        /// </summary>
        static T Get<T>(object Obj, string Name)
        {
            return (T)Obj.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Obj);
        }

        /// <summary>
        /// Builds a MainWindow on fresh static state for the given game, with its designer controls
        /// in place and an empty log file list.
        /// </summary>
        static MainWindow NewWindow(eGame Game)
        {
            // The settings and entity lists are static, so they are reset here; otherwise an
            // earlier test's game, filters or entities would carry over.
            LocalDB.SetDefaultSettings();
            LocalDB.Settings.SelectedGame = Game;
            EntityLists.ClearAllLists();
            MainWindow.gPluginsHost = new PluginServices();
            MainWindow.gLogStorage = new LogStorage();
            MainWindow.gLogStorage.SetActiveGame(Game);
            // GetUninitializedObject zeroes every field and runs no constructor, so MainWindow's
            // constructor never runs.
            MainWindow Window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            // Form's parameterless constructor is run on the same object so the base form state
            // exists before InitializeComponent adds controls to it.
            typeof(Form).GetConstructor(Type.EmptyTypes).Invoke(Window, null);
            Call(Window, "InitializeComponent");
            // gLogFiles is still null from GetUninitializedObject. AddLogFile and the
            // drag-and-drop and Delete-key handlers use it.
            typeof(MainWindow).GetField("gLogFiles", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Window, new List<stLogFiles>());
            return Window;
        }

        static string TempDir()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets its own folder
            // name.
            string Dir = Path.Combine(Path.GetTempPath(), "vd_mw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            return Dir;
        }

        /// <summary>
        /// Bob's Fireball hits the Goblin for 100 and 150, Alice's Smite hits it for 60, and a last
        /// line records Bob's death. The damage totals are therefore Bob 250 and Alice 60, as the
        /// grid tests expect.
        /// </summary>
        static readonly string[] WoWLines = {
            "3/15 20:15:01.000  SPELL_DAMAGE,0x0100000000000001,\"Bob\",0x511,0x0,0xF130001234000001,\"Goblin\",0xa48,0x0,133,\"Fireball\",0x4,100,0,4,0,0,0,nil,nil,nil",
            "3/15 20:15:02.000  SPELL_DAMAGE,0x0100000000000002,\"Alice\",0x512,0x0,0xF130001234000001,\"Goblin\",0xa48,0x0,585,\"Smite\",0x2,60,0,2,0,0,0,nil,nil,nil",
            "3/15 20:15:03.000  SPELL_DAMAGE,0x0100000000000001,\"Bob\",0x511,0x0,0xF130001234000001,\"Goblin\",0xa48,0x0,133,\"Fireball\",0x4,150,0,4,0,0,0,nil,nil,nil",
            "3/15 20:15:04.000  UNIT_DIED,0x0000000000000000,nil,0x80000000,0x80000000,0x0100000000000001,\"Bob\",0x511,0x0" };

        /// <summary>
        /// A new WoW user: picks WoW in the first-run dialog, sets its folder in Supported games, and
        /// the main window starts on WoW (as MainWindow_Shown does) and parses a log the way its
        /// parse job picks the parser.
        /// </summary>
        static MainWindow ParseWoWLog(params string[] Lines)
        {
            // The window starts on AoC, so WoW can only become the game through the first-run
            // dialog and the Supported games save that follow.
            MainWindow Window = NewWindow(eGame.AoC);
            using (var Info = new NewUserInfo())
                Call(Info, "pbWoW_Click", null, EventArgs.Empty);
            string Dir = TempDir();
            File.WriteAllText(Path.Combine(Dir, "Wow.exe"), "");
            using (var Games = new VeldeDor.Forms.SupportedGames())
            {
                // Controls["gGameWoW"] finds the row among the form's direct children, and
                // tbFolder is then found among the row's own controls.
                Control Row = Games.Controls["gGameWoW"];
                Row.Controls["tbFolder"].Text = Dir;
                Call(Row, "bSave_Click", null, EventArgs.Empty);
            }
            Call(Window, "RebuildGamesMenu");
            Call(Window, "DoGameSpesificChanges", false);

            string Log = Path.Combine(Dir, "WoWCombatLog.txt");
            // ParseWoWLog() with no arguments has Lines.Length 0 and writes the four default
            // WoWLines.
            File.WriteAllLines(Log, Lines.Length > 0 ? Lines : WoWLines);
            // The window started on AoC, so the WoWLogParser check shows that the dialog and
            // Supported games steps above switched the selection to WoW.
            GameLogParser.Parser.iBaseParser Parser = UIParserUtil.GetCorrectParser(ref MainWindow.gLogStorage, Log);
            Assert.IsType<WoWLogParser>(Parser);
            Parser.LogReadingStats = new stLogReadingStats();
            Assert.True(Parser.ParseLog(Log));
            // The temporary folder goes, but the parsed lines stay in MainWindow.gLogStorage.Logs,
            // which the returned window's handlers read.
            Directory.Delete(Dir, true);
            return Window;
        }

        /// <summary>
        /// Joins cells 1 and 2 of each row with a space. With the default log the first row reads
        /// "1) Bob 250"; cell 0 is not read.
        /// </summary>
        static string[] Grid(MainWindow Window)
        {
            return Get<DataGridView>(Window, "dgEntityLists").Rows.Cast<DataGridViewRow>()
                .Select(x => x.Cells[1].Value + " " + x.Cells[2].Value).ToArray();
        }

        [Fact]
        public void WoWLogParsedFromTheMainWindowFillsTheGridAndThePlayersAbilities()
        {
            MainWindow Window = ParseWoWLog();
            Call(Window, "GenerateTopXStats", MainWindow.gLogStorage.Logs);
            // Bob's 100 + 150 = 250 ranks above Alice's 60.
            Assert.Equal(new[] { "1) Bob 250", "2) Alice 60" }, Grid(Window));

            // Row 0 is Bob's, and it is selected before his entity stats are generated.
            Get<DataGridView>(Window, "dgEntityLists").Rows[0].Selected = true;
            Call(Window, "GeneratePrEntityStats", "Bob");
            // Fireball is Bob's only ability, so one entry shows, with 100 + 150 = 250.
            Assert.Equal(new object[] { "Fireball - 250" }, Get<ListBox>(Window, "lbAbilities").Items.Cast<object>());

            // No GenerateTopXStats call follows: checking rbDeaths rebuilds the grid through its
            // own handler. Bob's one UNIT_DIED line gives him 1 death.
            Get<RadioButton>(Window, "rbDeaths").Checked = true;
            Assert.Equal(new[] { "1) Bob 1" }, Grid(Window));
            Window.Dispose();
        }

        /// <summary>The Stats tab writes a DPS of four digits and one decimal with its thousands comma in place.</summary>
        [Fact]
        public void PlayerStatsGroupTheThousandsOfADpsWithOneDecimal()
        {
            // Bob's two hits become 1234 and 1235, 2469 in all. Over the two seconds from 20:15:01
            // to 20:15:03 that is 1234.5, written with a thousands comma and one decimal.
            MainWindow Window = ParseWoWLog(WoWLines[0].Replace(",100,", ",1234,"), WoWLines[2].Replace(",150,", ",1235,"));
            Call(Window, "GenerateTopXStats", MainWindow.gLogStorage.Logs);
            Get<DataGridView>(Window, "dgEntityLists").Rows[0].Selected = true;
            Call(Window, "GeneratePrEntityStats", "Bob");
            Assert.Contains("Overall DPS: 1,234.5" + Environment.NewLine, Get<TextBox>(Window, "tbStatsOverview").Text);
            Window.Dispose();
        }

        /// <summary>
        /// A top 1 refreshed as lines come in, as the mini window refreshes it: Alice, cut off behind
        /// Bob at first, leads with all her damage once her next hit is in.
        /// </summary>
        [Fact]
        public void TopOneRefreshedAsLinesComeInKeepsTheDamageOfAPlayerCutOff()
        {
            // The three lines are Bob 100 at 20:15:01, Alice 60 at 20:15:02 and Alice 150 at
            // 20:15:03.
            MainWindow Window = ParseWoWLog(WoWLines[0], WoWLines[1], WoWLines[1].Replace("20:15:02", "20:15:03").Replace(",60,", ",150,"));
            stStatsSettings Settings = LocalDB.Settings.FilterSettings.GetStatsSettings();
            Settings.TopXDisplayNum = 1;
            var Stats = new GameLogParser.Stats.StatsGenTopX { StatsType = GameLogParser.Stats.eStatsSortMethod.DamageDone, GameStatsSettings = Settings, PartyList = EntityLists.gRaidList.ToArray() };
            // On the first two lines Bob's 100 leads Alice's 60, so a top 1 shows only Bob. After
            // all three lines, the expected 210 is 60 + 150, so her cut-off 60 was kept between
            // the two passes.
            Stats.ParseLogs(MainWindow.gLogStorage.Logs.GetRange(0, 2));
            Stats.ParseLogs(MainWindow.gLogStorage.Logs);
            Assert.Equal(new[] { "Alice 210" }, Stats.List.Select(x => EntityLists.GetEntityName(x.EntInfo) + " " + x.Value));
            Window.Dispose();
        }

        /// <summary>Bob's Fireball hitting once a second for Damage, from second Start on.</summary>
        static IEnumerable<string> Fight(int Start, int Damage)
        {
            // Twelve Fireball lines one second apart, for seconds Start to Start + 11 after
            // 20:15:00. Only the HH:mm:ss part of the built DateTime goes into the line. Fight(60,
            // x) therefore covers 20:16:00 to 20:16:11.
            return Enumerable.Range(Start, 12).Select(i => WoWLines[0].Replace("20:15:01", new DateTime(2011, 3, 15, 20, 15, 0).AddSeconds(i).ToString("HH:mm:ss")).Replace(",100,", "," + Damage + ","));
        }

        /// <summary>Right-click Delete on an encounter drops its lines, and the window shows the stats again.</summary>
        [Fact]
        public void DeletingAnEncounterShowsTheStatsWithoutIt()
        {
            // The fights come to 12 × 100 = 1200 and 12 × 1000 = 12000, 13200 in all. A gap of 49
            // seconds between 20:15:11 and 20:16:00 separates them, and the count check below
            // expects them as two encounters.
            MainWindow Window = ParseWoWLog(Fight(0, 100).Concat(Fight(60, 1000)).ToArray());
            // Encounters are generated before the stats so gEncounterList holds both fights when
            // the menu is built.
            MainWindow.gLogStorage.GenEncounterList.DoEncounterGeneration();
            Call(Window, "GenerateTopXStats", MainWindow.gLogStorage.Logs);
            Assert.Equal(new[] { "1) Bob " + UIUtils.GetDamageString(13200) }, Grid(Window));
            Assert.Equal(2, EntityLists.gEncounterList.Count);

            var Menu = new VeldeDor.Utils.MenuEncounters();
            Menu.cbMenuClicked += x => Call(Window, "cbEntityMenuClicked", x);
            // BuildAndShowMenu(0) builds the menu for encounter index 0. Clicking its Delete item
            // raises cbMenuClicked, which the handler above hands on to the window's
            // cbEntityMenuClicked.
            Menu.BuildAndShowMenu(0).MenuItems.Cast<MenuItem>().Single(x => x.Text == "Delete").PerformClick();
            Assert.Equal(1, EntityLists.gEncounterList.Count);
            // The damage still in storage is summed. Anything below 13200 shows that lines were
            // dropped; which fight went is not asserted.
            int Left = MainWindow.gLogStorage.Logs.Where(x => x.ActionType == eActionType.Damage).Sum(x => x.ActionValue);
            Assert.True(Left < 13200);
            Assert.Equal(new[] { "1) Bob " + UIUtils.GetDamageString(Left) }, Grid(Window));
            Window.Dispose();
        }

        /// <summary>The mini window's Encounters menu lists every encounter up to four, newest first, each time it opens.</summary>
        [Fact]
        public void MiniWindowEncountersMenuListsTheOnlyEncounterAndLaterTheFourNewest()
        {
            // The encounter list is static, so it is emptied before the mini window is built the
            // same way NewWindow builds the main one.
            EntityLists.ClearAllLists();
            MiniWindow Mini = (MiniWindow)FormatterServices.GetUninitializedObject(typeof(MiniWindow));
            typeof(Form).GetConstructor(Type.EmptyTypes).Invoke(Mini, null);
            Call(Mini, "InitializeComponent");
            // Available reflects each item's own shown state, whereas Visible would also be false
            // while the drop-down itself is closed.
            Func<string[]> Shown = () => new[] { "miEncounter1", "miEncounter2", "miEncounter3", "miEncounter4" }
                .Select(x => Get<ToolStripMenuItem>(Mini, x)).Where(x => x.Available).Select(x => x.Text).ToArray();

            EntityLists.gEncounterList.AddItem(new stEncounter { Name = "Trash 1", LogIndexes = new List<int>() });
            Call(Mini, "miEncounters_DropDownOpening", null, EventArgs.Empty);
            Assert.Equal(new[] { "Trash 1" }, Shown());

            // Adds Trash 2 to Trash 5, five encounters in all, so Trash 1 is the one left out of
            // the four newest.
            for (int i = 2; i <= 5; i++)
                EntityLists.gEncounterList.AddItem(new stEncounter { Name = "Trash " + i, LogIndexes = new List<int>() });
            Call(Mini, "miEncounters_DropDownOpening", null, EventArgs.Empty);
            Assert.Equal(new[] { "Trash 5", "Trash 4", "Trash 3", "Trash 2" }, Shown());
            Mini.Dispose();
        }

        /// <summary>SWTOR heals and threat carry no damage type, so the Stats tab shows one damage type tab.</summary>
        [Fact]
        public void SWTorPlayerStatsShowOnlyRealDamageTypes()
        {
            MainWindow Window = NewWindow(eGame.SWTOR);
            // The SWTOR static lookup lists are built before any SWTOR line is parsed.
            GameLogParser.Parser.SWTor.SWTorStaticData.BuildHashedLists();
            string Dir = TempDir(), Log = Path.Combine(Dir, "combat_2011-03-15_20_15_00_123456.txt");
            // The lines are a Spend, a damage effect of 100 carrying a damage type, and a heal of
            // 50 on Alice. Only the middle line has a damage type, so one tab and "Damage done:
            // 100" are expected.
            File.WriteAllLines(Log, new[] {
                "[20:15:00.000] [@Bob] [@Bob] [Fireball {800000000000001}] [Spend {836045448945473}: focus point {836045448940891}] (2)",
                "[20:15:01.000] [@Bob] [Goblin {2816265890562048}] [Fireball {800000000000001}] [ApplyEffect {836045448945477}: Damage {836045448945501}] (100 energy {836045448940874}) <100>",
                "[20:15:02.000] [@Bob] [@Alice] [Heal {800000000000002}] [ApplyEffect {836045448945477}: Heal {836045448945500}] (50) <25>" });
            GameLogParser.Parser.iBaseParser Parser = UIParserUtil.GetCorrectParser(ref MainWindow.gLogStorage, Log);
            Parser.LogReadingStats = new stLogReadingStats();
            Assert.True(Parser.ParseLog(Log));
            Directory.Delete(Dir, true);

            Call(Window, "GenerateTopXStats", MainWindow.gLogStorage.Logs);
            Get<DataGridView>(Window, "dgEntityLists").Rows[0].Selected = true;
            Call(Window, "GeneratePrEntityStats", "Bob");
            Assert.Equal(new[] { "Energy" }, Get<TabControl>(Window, "tcDamgeInfo").TabPages.Cast<TabPage>().Select(x => x.Text));
            Assert.Contains("Damage done: 100" + Environment.NewLine, Get<TextBox>(Window, "tbStatsOverview").Text);
            Window.Dispose();
        }

        /// <summary>
        /// A human's class, an NPC and a KoS entry are written on close and, after a restart, are
        /// still there once the main window has started.
        /// </summary>
        [Fact]
        public void LocalEntitySettingsSurviveARestart()
        {
            // First run: Bob is made a Necromancer human, Goblin an NPC, and Alice gets a KoS
            // reason, all in the static lists that LocalDB.WriteFile saves.
            MainWindow Window = NewWindow(eGame.AoC);
            string Bob = "Bob", Goblin = "Goblin", Alice = "Alice";
            EntityLists.gHumanList.SetHumanClass(EntityLists.GetEntityInformation(ref Bob, eEntityType.Human, true).EntIndex, eHumanClasses.Necromancer);
            EntityLists.GetEntityInformation(ref Goblin, eEntityType.NPC, true);
            EntityLists.gKoSList.AddKoSEntry(Alice, "ganked me");
            // The version setting matches the running assembly before the file is written.
            // MainWindow_Shown later runs under Call, which fails the test if it opens a dialog.
            LocalDB.Settings.HowToShowVersion = typeof(MainWindow).Assembly.GetName().Version;
            string Dir = TempDir();
            File.WriteAllText(Path.Combine(Dir, "AgeOfConan.exe"), "");
            LocalDB.Settings.SupportedGames.UpdateItem(new stSupportedGames { Game = eGame.AoC, GameFolder = Dir, Verified = true });
            string FileName = Path.Combine(Dir, "AppData.xml");
            // The settings file is written inside Dir, so deleting Dir at the end removes it too.
            LocalDB.WriteFile(FileName);
            Window.Dispose();

            // The second window starts on eGame.Error, so the AoC asserted below can only have
            // come from the file.
            Window = NewWindow(eGame.Error);
            EntityLists.gAbilityList.UseQuickList = EntityLists.gHumanList.UseQuickList = false;   // as in a new process
            // All three app data file fields point to the written file, whichever one
            // MainWindow_Shown reads.
            foreach (string Field in new[] { "gAppDataFile", "gAppDataFileStable", "gAppDataFileBeta" })
                typeof(MainWindow).GetField(Field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Window, FileName);
            // With DataFileRead false, MainWindow_Shown reads the file instead of keeping the
            // settings already in memory.
            LocalDB.DataFileRead = false;
            Call(Window, "MainWindow_Shown", null, EventArgs.Empty);
            Assert.Equal(eGame.AoC, LocalDB.Settings.SelectedGame);
            // Each lookup is by name after the restart, so the class, NPC type and KoS reason must
            // have been read back from the file.
            Assert.Equal(eHumanClasses.Necromancer, EntityLists.gHumanList.GetHumanClass(EntityLists.GetEntityInformation(ref Bob, eEntityType.Human).EntIndex));
            Assert.Equal(eEntityType.NPC, EntityLists.GetEntityInformation(ref Goblin, Goblin.GetHashCode()).EntType);
            Assert.Equal("ganked me", EntityLists.gKoSList.GetKoSReason(EntityLists.gHumanList.GetItemIndex(ref Alice, Alice.GetHashCode())));
            Window.Dispose();
            Directory.Delete(Dir, true);
        }

        /// <summary>After the window's start, turning "party members only" on leaves "remove non-party players" off.</summary>
        [Fact]
        public void ThePartyFilterLeavesRemoveNonPartyPlayersAsItWas()
        {
            MainWindow Window = NewWindow(eGame.AoC);
            LocalDB.Settings.HowToShowVersion = typeof(MainWindow).Assembly.GetName().Version;
            string Dir = TempDir();
            File.WriteAllText(Path.Combine(Dir, "AgeOfConan.exe"), "");
            LocalDB.Settings.SupportedGames.UpdateItem(new stSupportedGames { Game = eGame.AoC, GameFolder = Dir, Verified = true });
            EntityLists.gAbilityList.UseQuickList = EntityLists.gHumanList.UseQuickList = false;   // as in a new process
            // With DataFileRead true, MainWindow_Shown keeps the default settings set up above.
            // The flag is cleared right after, so a later test's settings file is read again.
            LocalDB.DataFileRead = true;   // settings already read
            Call(Window, "MainWindow_Shown", null, EventArgs.Empty);
            LocalDB.DataFileRead = false;
            // All three boxes are set off first. Turning party members only on afterwards should
            // then change PartyFilter alone.
            Get<CheckBox>(Window, "cbHideInactivePlayers").Checked = false;
            Get<CheckBox>(Window, "cbPartyMembersOnly").Checked = false;
            Get<CheckBox>(Window, "cbRemoveNonePartyPlayers").Checked = false;
            Get<CheckBox>(Window, "cbPartyMembersOnly").Checked = true;
            Assert.True(LocalDB.Settings.FilterSettings.PartyFilter);
            Assert.False(LocalDB.Settings.RemoveNonePartyLogItem);
            Window.Dispose();
            Directory.Delete(Dir, true);
        }

        /// <summary>The Parse button on an AoC log with two bad lines, then on a clean log: the second parse has no failed lines.</summary>
        [Fact]
        public void ASecondParseOfACleanLogHasNoFailedLines()
        {
            MainWindow Window = NewWindow(eGame.AoC);
            Get<DateTimePicker>(Window, "dtStartTime").Checked = Get<DateTimePicker>(Window, "dtEndTime").Checked = false;   // no date limits, as the shown window starts
            // The AoC lines are written in the first person ("Your Fireball"), and an active
            // player name is set before they are parsed.
            LocalDB.Settings.ActivePlayer = "Bob";
            GameLogParser.AoC.AoCStaticData.BuildHashedLists();
            string Dir = TempDir(), Log = Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt");
            // The first pass writes 200 good lines plus garbage lines for i = 0 and 1. The second
            // pass writes the same 200 good lines and no garbage.
            foreach (int Bad in new[] { 2, 0 })
            {
                File.WriteAllLines(Log, Enumerable.Range(0, 200).SelectMany(i =>
                {
                    string T = "[" + new DateTime(2011, 3, 15, 20, 15, 0).AddSeconds(i).ToString("HH:mm:ss") + "] ";
                    return i < Bad ? new[] { T + "Your Fireball hits Goblin for 100 fire damage.", T + "This line is garbage " + i } : new[] { T + "Your Fireball hits Goblin for 100 fire damage." };
                }));
                // The list is cleared so each pass parses the rewritten file once, not the same
                // path twice.
                Get<List<stLogFiles>>(Window, "gLogFiles").Clear();
                Call(Window, "AddLogFile", Log);
                Call(Window, "bParseLogs_Click", null, EventArgs.Empty);
                // 200 each time means the second parse refills storage rather than adding to it,
                // and Bad = 0 means the failed-line list was emptied too.
                Assert.Equal(200, MainWindow.gLogStorage.Logs.Count);
                Assert.Equal(Bad, MainWindow.gLogStorage.BadLogStorage.List.Count);
            }
            Window.Dispose();
            Directory.Delete(Dir, true);
        }

        /// <summary>MainWindow.Designer.cs wired both to the pet-merge handler, so neither was kept.</summary>
        [Fact]
        public void TopXAndHideInactivePlayersAreKeptAndTopXCutsTheGrid()
        {
            MainWindow Window = ParseWoWLog();
            // These two controls write FilterSettings through their change handlers, which the
            // next two assertions check.
            Get<NumericUpDown>(Window, "nsTopXDisplayNum").Value = 1;
            Get<CheckBox>(Window, "cbHideInactivePlayers").Checked = false;
            Assert.Equal(1, LocalDB.Settings.FilterSettings.TopXDisplayNum);
            Assert.False(LocalDB.Settings.FilterSettings.HideInactivePlayers);

            Call(Window, "GenerateTopXStats", MainWindow.gLogStorage.Logs);
            // With TopXDisplayNum at 1 the grid stops after Bob's 250, so Alice's 60 is cut.
            Assert.Equal(new[] { "1) Bob 250" }, Grid(Window));
            Window.Dispose();
        }

        /// <summary>A language chosen for one game (SWTOR's French) is not carried to a game without it.</summary>
        [Fact]
        public void ChoosingAGameDropsAParserLanguageItHasNot()
        {
            MainWindow Window = NewWindow(eGame.SWTOR);
            // The handler reads the chosen language from the menu item passed as sender, here one
            // whose text is "French".
            Call(Window, "bLanguageSelected", new ToolStripMenuItem("French"), EventArgs.Empty);
            Assert.IsType<GameLogParser.Parser.SWTOR.SWTorParserFrench>(UIParserUtil.GetCorrectParser(ref MainWindow.gLogStorage, null));
            Call(Window, "bGameSelected", new ToolStripMenuItem("AoC"), EventArgs.Empty);
            // AoC has no French here, so once AoC is chosen the parser comes back as AoC's English
            // one.
            Assert.IsType<GameLogParser.AoC.ParserAoCEnglish>(UIParserUtil.GetCorrectParser(ref MainWindow.gLogStorage, null));
            Window.Dispose();
        }

        /// <summary>Removing the active character makes another one active, so closing does not put it back.</summary>
        [Fact]
        public void RemovingTheActiveCharacterNameActivatesAnother()
        {
            MainWindow Window = NewWindow(eGame.AoC);
            LocalDB.Settings.CharNames = new List<string> { "Bob", "Carl" };
            ComboBox Names = Get<ComboBox>(Window, "cbCharName");
            Names.Items.AddRange(LocalDB.Settings.CharNames.ToArray());
            // Bob, at index 0, is the selected name when Remove is clicked.
            Names.SelectedIndex = 0;
            Call(Window, "bCharRemove_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "Carl" }, LocalDB.Settings.CharNames);
            Assert.Equal("Carl", LocalDB.Settings.ActivePlayer);
            Window.Dispose();
        }

        /// <summary>Files dropped on the list (Linux paths, a saved .zulf), then one removed with Delete.</summary>
        [Fact]
        public void DroppedLogFilesAreListedByNameAndDeleteRemovesTheSelectedOne()
        {
            MainWindow Window = NewWindow(eGame.AoC);
            // The paths need not exist. The list shows each name after its last '/', and gLogFiles
            // keeps the full paths.
            var Data = new DataObject(DataFormats.FileDrop, new[] { "/home/bob/AoC/CombatLog-2011-03-15_2015.txt", "/home/bob/Saved.zulf" });
            Call(Window, "MainWindow_DragDrop", null, new DragEventArgs(Data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            ListBox Files = Get<ListBox>(Window, "lbLogFiles");
            Assert.Equal(new object[] { "CombatLog-2011-03-15_2015.txt", "Saved.zulf" }, Files.Items.Cast<object>());

            Files.SelectedIndex = 0;
            // The Delete key on the list removes the selected entry, Bob's log, leaving only the
            // .zulf path.
            Call(Window, "lbLogFiles_KeyUp", null, new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { "/home/bob/Saved.zulf" }, UIParserUtil.GetLogFilesArray(Get<List<stLogFiles>>(Window, "gLogFiles")));
            Window.Dispose();
        }
    }
}
