using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GameLogParser;
using GameLogParser.AoC;
using GameLogParser.LogUtilities;
using GameLogParser.Stats;
using GuildStats_Shared_All;
using VeldeDor.Entity;
using VeldeDor.Forms;
using VeldeDor.IngameReports;
using VeldeDor.PluginInterface;
using Xunit;

namespace VeldeDor.Tests
{
    /// <summary>
    /// The main window's jobs after a parse: in-game reports, the entity list, logs in memory,
    /// .zULF saving, failed lines, Rift log renaming and the hotkey settings, each through the
    /// classes and handlers the window uses.
    /// </summary>
    public class MainJobsTests : IDisposable
    {
        readonly string Dir = Path.Combine(Path.GetTempPath(), "vd_mainjobs-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
        }

        void Setup(eGame Game)
        {
            LocalDB.SetDefaultSettings();
            LocalDB.Settings.SelectedGame = DllSettings.Game = Game;
            LocalDB.Settings.ActivePlayer = "Bob";
            LocalDB.Settings.SupportedGames.UpdateItem(new stSupportedGames { Game = Game, GameFolder = Dir, LogsFolder = Dir, Verified = true });
            EntityLists.ClearAllLists();
            EntityLists.gHumanList.UseQuickList = Game == eGame.AoC;   // as MainWindow.DoGameSpesificChanges sets it
            if (Game == eGame.AoC) AoCStaticData.BuildHashedLists(); else GameLogParser.Parser.Rift.RiftStaticData.BuildHashedLists();
            MainWindow.gAppVersion = new SolreRen.AutomaticUpdateSystems.ExVersion(new Version(1, 0, 0, 0), false);
            MainWindow.gPluginsHost = new PluginServices();
            MainWindow.gLogStorage = new LogStorage();
            MainWindow.gLogStorage.SetActiveGame(Game);
            Directory.CreateDirectory(Dir);
        }

        void Parse(string File)
        {
            Assert.True(new UIParserUtil().ParseFile(new[] { File }, false, DateTime.MinValue, false, DateTime.MinValue));
        }

        /// <summary>
        /// Parses, as the window's Parse button does, two 60 s AoC fights two minutes apart: Bob
        /// (the player) and Alice heal each other past 10000, so Alice joins the party; Alice dies
        /// in the first fight and two lines fail.
        /// </summary>
        void ParseAoC()
        {
            Setup(eGame.AoC);
            var Lines = new System.Collections.Generic.List<string>();
            foreach (int Start in new[] { 0, 180 })
                for (int i = 0; i < 60; i++)
                {
                    string Mob = Start == 0 ? "Goblin" : "Orc", T = "[" + new DateTime(2011, 3, 15, 20, 15, 0).AddSeconds(Start + i).ToString("HH:mm:ss") + "] ";
                    Lines.Add(T + "Your Fireball hits " + Mob + " for " + (100 + i) + " fire damage.");
                    if (i % 3 == 0) Lines.Add(T + Mob + " hits you for " + (30 + i) + " physical damage.");
                    if (i % 5 == 0) Lines.Add(T + "Your Heal heals Alice for 2000.");
                    if (i % 5 == 2) Lines.Add(T + "Alice heals you for 1500.");
                    if (i % 7 == 3) Lines.Add(T + Mob + " hits Alice for " + (40 + i) + " physical damage.");
                    if (Start == 0 && i == 40) Lines.Add(T + "Alice died.");
                    if (i == 59) Lines.Add(T + "This line is garbage " + Start);
                }
            File.WriteAllLines(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"), Lines);
            Parse(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"));
        }

        /// <summary>The same two fights in Rift's format: Bob (the player) and Alice (his group) fight.</summary>
        void ParseRift()
        {
            Setup(eGame.Rift);
            string File = Path.Combine(Dir, "CombatLog.txt"), Bob = "T=P#R=C#227009568756889439 , ", Alice = "T=P#R=G#227009568756889440 , ";
            System.IO.File.WriteAllLines(File, new[] { 0, 180 }.SelectMany(Start => Enumerable.Range(0, 60).SelectMany(i =>
            {
                string Mob = Start == 0 ? "Goblin" : "Orc", Id = "T=N#R=O#92233720413127578" + (Start == 0 ? "01" : "02") + " , ", Extra = "T=X#R=X#0 , T=X#R=X#0 , ";
                string T = new DateTime(2011, 3, 15, 20, 15, 0).AddSeconds(Start + i).ToString("HH:mm:ss") + ": ( 3 , ";
                return new[] { T + Bob + Id + Extra + "Bob , " + Mob + " , " + (100 + i) + " , 8888 , Fireball ) Bob's Fireball hits " + Mob + " for " + (100 + i) + " Fire damage.",
                    T + Alice + Id + Extra + "Alice , " + Mob + " , " + (80 + i) + " , 8889 , Frost Bolt ) Alice's Frost Bolt hits " + Mob + " for " + (80 + i) + " Water damage." };
            })));
            System.IO.File.SetLastAccessTime(File, new DateTime(2011, 3, 15, 12, 0, 0));
            Parse(File);
        }

        /// <summary>A handler of the main window on a window that was never built, for the handlers that use only the shared state.</summary>
        static MainWindow Window()
        {
            var Main = (MainWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(Main);
            return Main;
        }

        static object Call(object On, string Method, params object[] Args)
        {
            return On.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(On, Args);
        }

        static T Field<T>(object On, string Name)
        {
            return (T)On.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(On);
        }

        /// <summary>The entity list menu's items on the row that carries the name.</summary>
        static void Menu(EntityList List, string Name, string Item)
        {
            DataGridView Grid = Field<DataGridView>(List, "dgList");
            int Row = Grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == Name).Index;
            List.GetType().GetField("gSelectedIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(List, Row);
            Call(List, "RightClickMenu_Click", new MenuItem(Item), EventArgs.Empty);
        }

        static stEntityInfo Ent(string Name)
        {
            return EntityLists.GetEntityInformation(ref Name, Name.GetHashCode(), false);
        }

        static string[] TopX(eStatsSortMethod Method)
        {
            var Stats = new StatsGenTopX { StatsType = Method, PartyList = EntityLists.gRaidList.ToArray() };
            Stats.ParseLogs(MainWindow.gLogStorage.Logs);
            return Stats.List.Select(x => EntityLists.GetEntityName(x.EntInfo) + " " + x.Value).ToArray();
        }

        /// <summary>
        /// Encounters of two AoC fights a minute apart, with three lines a second, whose last line
        /// touches no group member (non-party lines kept): each fight is listed, "Trash 1" first,
        /// with its own lines' damage.
        /// </summary>
        [Fact]
        public void EachFightIsAnEncounterWithAllItsOwnLines()
        {
            Setup(eGame.AoC);
            LocalDB.Settings.RemoveNonePartyLogItem = false;
            var Lines = new System.Collections.Generic.List<string>();
            var Expected = new System.Collections.Generic.List<(int, int)>();
            foreach (int Start in new[] { 0, 60 })
            {
                string Mob = Start == 0 ? "Goblin" : "Orc";
                for (int i = 0; i < 35; i++)
                {
                    string T = "[" + new DateTime(2011, 3, 15, 20, 15, 0).AddSeconds(Start + i).ToString("HH:mm:ss") + "] ";
                    Lines.Add(T + "Your Fireball hits " + Mob + " for " + (100 + Start + i) + " fire damage.");
                    Lines.Add(T + Mob + " hits you for " + (10 + i) + " physical damage.");
                    Lines.Add(T + "Your Fireball hits " + Mob + " for 1 fire damage.");
                }
                Expected.Add((Enumerable.Range(0, 35).Sum(i => 101 + Start + i), Enumerable.Range(0, 35).Sum(i => 10 + i)));
                if (Start == 0) Lines.Add("[20:15:35] Goblin died.");
            }
            Lines.Add("[20:16:40] Orc died.");
            File.WriteAllLines(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"), Lines);
            Parse(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"));

            Assert.Equal(new[] { "Trash 1", "Trash 2" }, Enumerable.Range(0, EntityLists.gEncounterList.Count).Select(e => EntityLists.gEncounterList.GetItem(e).Name));
            for (int e = 0; e < 2; e++)
            {
                var Damage = MainWindow.gLogStorage.GetList(e).Where(x => x.ActionType == eActionType.Damage).ToList();
                Assert.Equal(Expected[e], (Damage.Where(x => x.Attacker == Ent("Bob")).Sum(x => x.ActionValue), Damage.Where(x => x.Victim == Ent("Bob")).Sum(x => x.ActionValue)));
            }
            Assert.Contains(MainWindow.gLogStorage.GetList(0), x => x.ActionType == eActionType.Died && x.Victim == Ent("Goblin"));

            MainWindow.gLogStorage.DeleteLogsRange("Trash 1");
            Assert.Equal(35 * 3 + 1, MainWindow.gLogStorage.Logs.Count);
            Assert.Equal(1, EntityLists.gEncounterList.Count);
            var Left = MainWindow.gLogStorage.GetList(0).Where(x => x.ActionType == eActionType.Damage).ToList();
            Assert.Equal(Expected[1], (Left.Where(x => x.Attacker == Ent("Bob")).Sum(x => x.ActionValue), Left.Where(x => x.Victim == Ent("Bob")).Sum(x => x.ActionValue)));
        }

        /// <summary>
        /// The encounter list cleared and built again, as the real-time parser does when the group
        /// changes: each cleared handler runs once, before the rebuild, which numbers from "Trash 1".
        /// </summary>
        [Fact]
        public void ClearedEncounterListRunsItsHandlersOnceBeforeTheRebuild()
        {
            ParseAoC();
            int Runs = 0;
            GameLogParser.Lists.EncounterList.NoParms Count = () => Runs++;
            EntityLists.gEncounterList.cbEncounterListCleared += Count;
            try
            {
                EntityLists.gEncounterList.Clear();
                MainWindow.gLogStorage.GenEncounterList.DoEncounterGeneration();
                System.Threading.Thread.Sleep(500);   // the event dispatcher's turn
                Assert.Equal(1, Runs);
                Assert.Equal("Trash 1", EntityLists.gEncounterList.GetItem(0).Name);
            }
            finally
            {
                EntityLists.gEncounterList.cbEncounterListCleared -= Count;
            }
        }

        /// <summary>Local Database > View entity list: an unknown entity removed from the list comes back under its name when seen again.</summary>
        [Fact]
        public void RemovedUnknownEntityComesBackUnderItsName()
        {
            Setup(eGame.AoC);
            string Zed = "Zed";
            EntityLists.GetEntityInformation(ref Zed, Zed.GetHashCode(), true);
            using (var List = new EntityList(EntityList.eEntityList.Unkowns))
                Menu(List, "Zed", "Remove Entity from list");
            Assert.Equal("Zed", EntityLists.GetEntityName(EntityLists.GetEntityInformation(ref Zed, Zed.GetHashCode(), true)));
        }

        /// <summary>
        /// A fight with a sub boss, then a trash fight later on: the trash fight is named and
        /// typed as trash, not after the sub boss.
        /// </summary>
        [Fact]
        public void AFightAfterASubBossFightIsNotNamedAfterTheSubBoss()
        {
            Setup(eGame.AoC);
            GameLogParser.Lists.EntityStaticList.AddSubBoss("Gate Warden", eGame.AoC);
            var Lines = new System.Collections.Generic.List<string>();
            foreach (int Start in new[] { 0, 120 })
                for (int i = 0; i < 35; i++)
                {
                    string Mob = Start == 0 ? "Gate Warden" : "Orc", T = "[" + new DateTime(2011, 3, 15, 20, 15, 0).AddSeconds(Start + i).ToString("HH:mm:ss") + "] ";
                    Lines.Add(T + "Your Fireball hits " + Mob + " for 100 fire damage.");
                    Lines.Add(T + Mob + " hits you for 10 physical damage.");
                    Lines.Add(T + "Your Fireball hits " + Mob + " for 1 fire damage.");
                }
            File.WriteAllLines(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"), Lines);
            Parse(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"));

            Assert.Equal(2, EntityLists.gEncounterList.Count);
            Assert.Equal(eEncounterType.Boss, EntityLists.gEncounterList.GetItem(0).Type);
            Assert.Equal((eEncounterType.Trash, "Trash 2"), (EntityLists.gEncounterList.GetItem(1).Type, EntityLists.gEncounterList.GetItem(1).Name));
        }

        /// <summary>
        /// The mini window's live figures, as MiniWindow asks for them: a line a minute after the
        /// fight counts alone, not with the fight's last lines.
        /// </summary>
        [Fact]
        public void LiveDamageLeavesOutLinesAMinuteOlderThanTheNewest()
        {
            Setup(eGame.AoC);
            var Lines = Enumerable.Range(0, 210).Select(i => "[" + new DateTime(2011, 3, 15, 20, 15, i / 6).ToString("HH:mm:ss") + "] Your Fireball hits Goblin for 100 fire damage.").ToList();
            Lines.Add("[20:16:34] Your Fireball hits Goblin for 7 fire damage.");
            File.WriteAllLines(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"), Lines);
            Parse(Path.Combine(Dir, "CombatLog-2011-03-15_2015.txt"));

            Assert.Equal(7, MainWindow.gLogStorage.RealTimeInfo.RealTimeGetDPSInfo(Ent("Bob")).DPS);
        }

        /// <summary>
        /// The raid chart's and a player chart's data, built as ChartRaid and ChartEntity build it:
        /// the buckets' damage and healing add up to the log's.
        /// </summary>
        [Fact]
        public void ChartBucketsAddUpToTheLog()
        {
            ParseAoC();
            var Logs = MainWindow.gLogStorage.Logs;
            Func<stLogItem, bool> InRaid(Func<stLogItem, stEntityInfo> Side) => x => EntityLists.gRaidList.GetItemIndex(Side(x)) != -1;
            int Sum(Func<stLogItem, bool> Where) => Logs.Where(Where).Sum(x => x.ActionValue);
            using (var Raid = new VeldeDor.Utils.ChartBuilder())
            {
                Raid.BuildChartData(ref Logs);
                Assert.Equal((Sum(x => AoCLogUtils.IsAttackEvent(x.ActionType) && InRaid(y => y.Attacker)(x)), Sum(x => x.ActionType == eActionType.Heal && InRaid(y => y.Victim)(x))),
                    (Raid.DPSList.Sum(x => x.RaidDPSDone), Raid.DPSList.Sum(x => x.RaidHPSTaken)));
            }
            var Bob = new VeldeDor.Utils.ChartBuilder(Ent("Bob"));
            Bob.BuildChartData(ref Logs);
            Assert.Equal((Sum(x => AoCLogUtils.IsAttackEvent(x.ActionType) && x.Attacker == Ent("Bob")), Sum(x => x.ActionType == eActionType.Heal && x.Attacker == Ent("Bob"))),
                (Bob.DPSList.Sum(x => x.RaidDPSDone), Bob.DPSList.Sum(x => x.RaidHPSDone)));
        }

        /// <summary>Stats tab "Report all ingame" with Guild: the script lands in the game's scripts folder and its command on the clipboard; a list of an earlier fight is named after that fight, and the report-to-self hotkey whispers the player.</summary>
        [Fact]
        public void AoCReportAllIngameWritesTheScriptAndCopiesItsCommand()
        {
            ParseAoC();
            var Report = new AoCGenerateIngameReport(LocalDB.GetGameFolder(eGame.AoC), LocalDB.Settings.FilterSettings.GetStatsSettings());
            Report.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
            Report.GenerateReport(eStatsSortMethod.All, eReportChannel.Guild);

            string Script = File.ReadAllText(Path.Combine(Dir, "scripts", "VeldeDorAll.txt"));
            Assert.StartsWith("/guild All Encounters - <a href=\"text://", Script);
            Assert.Contains("1) Bob - ", Script);
            Assert.Contains("1) Alice - last death: 20:15:40 (1)", Script);
            Assert.Equal("/VeldeDorAll.txt", Clipboard.GetText());

            Report.CurrentEncounter = 0;   // the first of the two fights picked
            Report.GenerateReport(eStatsSortMethod.DamageDone, eReportChannel.Guild);
            Assert.EndsWith("\">Damage done - " + EntityLists.gEncounterList.GetItem(0).Name + "</a>", File.ReadAllText(Path.Combine(Dir, "scripts", "DamageDone.txt")));

            using (var Hotkeys = new Tabs.tabGlobalHotKeys())   // the report-to-self hotkey
                Call(Hotkeys, "cbGlobalHotKeyReportIngameSelf");
            Assert.StartsWith("/whisper Bob All Encounters - ", File.ReadAllText(Path.Combine(Dir, "scripts", "VeldeDorAll.txt")));
            Assert.Equal("/VeldeDorAll.txt Bob", Clipboard.GetText());
        }

        /// <summary>"Report all ingame" names the biggest burst: Bob's last four hits, which end the log.</summary>
        [Fact]
        public void AoCReportAllNamesTheBurstThatEndsTheLog()
        {
            ParseAoC();
            var Report = new AoCGenerateIngameReport(LocalDB.GetGameFolder(eGame.AoC), LocalDB.Settings.FilterSettings.GetStatsSettings());
            Report.CurrentEncounter = EntityLists.gEncounterList.SelectedEncounter;
            Report.GenerateReport(eStatsSortMethod.All, eReportChannel.Guild);
            Assert.Contains("Highest burst damage done: Bob - " + (156 + 157 + 158 + 159), File.ReadAllText(Path.Combine(Dir, "scripts", "VeldeDorAll.txt")));
        }

        /// <summary>The Reports tab for a game other than AoC: the report text goes on the clipboard, for the whole log until an encounter is picked.</summary>
        [Fact]
        public void ReportsTabCopiesTheChosenReportToTheChannel()
        {
            using (var Tab = new Tabs.Reports())
            {
                IntPtr Handle = Tab.Handle;   // the encounter callbacks come through Invoke, as on the shown tab
                ParseRift();
                ListBox Encounters = Field<ListBox>(Tab, "lbReportsEncounters");
                for (int i = 0; i < 100 && Encounters.Items.Count < 3; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                Field<RadioButton>(Tab, "rbReportGuild").Checked = true;
                Call(Tab, "bReportIngameAllWisper_Click", null, EventArgs.Empty);
                Assert.Equal("/guild Dmg done: 1) Bob (54%-DPS:132) 2) Alice (45%-DPS:112)  (www.raidreport.example)", Clipboard.GetText());

                Encounters.SelectedIndex = 1;
                Field<RadioButton>(Tab, "rbHealingDone").Checked = true;
                Field<TextBox>(Tab, "tbReportsTargetPlayer").Text = "Carol";
                Call(Tab, "bReportIngameAllWisper_Click", null, EventArgs.Empty);
                Assert.StartsWith("/tell Carol " + EntityLists.gEncounterList.GetItem(0).Name + " - Heal done: ", Clipboard.GetText());
            }
        }

        /// <summary>
        /// Local Database > View entity list: a death report from the menu, a class change, KoS
        /// with a reason, an entity set as NPC and one removed.
        /// </summary>
        [Fact]
        public void EntityListMenuReportsAndChangesEntities()
        {
            ParseAoC();
            using (var List = new EntityList(EntityList.eEntityList.Players))
            {
                Assert.Contains(MainWindow.gLogStorage.Logs, x => x.ActionType == eActionType.Died && x.Victim == Ent("Alice"));
                Menu(List, "Alice", "Death report in tell");
                Assert.Contains("Death report for Alice", File.ReadAllText(Path.Combine(Dir, "scripts", "Alicetxt")));
                Assert.Equal("/Alicetxt Alice", Clipboard.GetText());

                Menu(List, "Bob", "NoClass");
                Assert.Equal(eHumanClasses.NoClass, EntityLists.gHumanList.GetHumanClass(Ent("Bob").EntIndex));

                Menu(List, "Bob", "Add to KoS");
                Field<DataGridView>(List, "dgList").Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == "Bob").Selected = true;
                Field<TextBox>(List, "tbReason").Text = "ganked me";
                Call(List, "bSave_Click", null, EventArgs.Empty);
                Assert.Equal("ganked me", EntityLists.gKoSList.GetKoSReason(Ent("Bob").EntIndex));

                Menu(List, "Alice", "Set as NPC");
                Assert.Equal(eEntityType.NPC, Ent("Alice").EntType);
                Assert.Contains(MainWindow.gLogStorage.Logs, x => x.ActionType == eActionType.Died && x.Victim == Ent("Alice"));

                EntityLists.gKoSList.AddKoSEntry("Mallory", "");
                Call(List, "GenerateList");
                Menu(List, "Mallory", "Remove Entity from list");
                Assert.Equal(eEntityType.None, Ent("Mallory").EntType);
            }
        }

        /// <summary>Local Database > View logs in memory: the window loads an encounter filtered to one player as HTML.</summary>
        [Fact]
        public void LogViewerBuildsTheEncounterAsHtml()
        {
            ParseAoC();
            using (var Viewer = new LogViewer())
            {
                Call(Viewer, "FilterButton_Click", new ToolStripMenuItem("Alice"), EventArgs.Empty);
                Call(Viewer, "LoadLogs", 0);
            }
            using (var Html = new Utils.LogsToHtmlClient())
            {
                var Logs = MainWindow.gLogStorage.GetList(0);
                Html.EntityFilter = Ent("Alice");
                Html.GetDataFromLogs(ref Logs);
                Assert.Contains("<FONT COLOR=\"#008000\">Alice</FONT> DIED<br/>", Html.HTMLText);
                Assert.Contains("<FONT COLOR=\"#008000\">Bob</FONT> healed <FONT COLOR=\"#008000\">Alice</FONT> with Heal for 2,000<br/>", Html.HTMLText);
                Assert.DoesNotContain("Fireball", Html.HTMLText);
            }
        }

        /// <summary>Secret World in German has no parser: the parse tells so (its box is closed) and fails, with no crash.</summary>
        [Fact]
        public void ParseWithNoParserForTheGameAndLanguageFails()
        {
            Setup(eGame.SecretWorld);
            LocalDB.Settings.ParserLanguage = eLanguageList.German;
            string File = Path.Combine(Dir, "CombatLog.txt");
            System.IO.File.WriteAllText(File, "");
            var Guard = new Timer { Interval = 500 };
            Guard.Tick += (s, e) => { foreach (Form F in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList()) F.Close(); };
            Guard.Start();
            try { Assert.False(new UIParserUtil().ParseFile(new[] { File }, false, DateTime.MinValue, false, DateTime.MinValue)); }
            finally { Guard.Dispose(); }
        }

        /// <summary>File > Save Combat Log writes a .zULF that the window's parse reads back into the same stats.</summary>
        [Fact]
        public void SavedCombatLogParsesBackIntoTheSameStats()
        {
            ParseAoC();
            var Stats = new[] { eStatsSortMethod.DamageDone, eStatsSortMethod.HealingDone, eStatsSortMethod.Deaths }.Select(TopX).ToArray();
            string File = Path.Combine(Dir, "saved.zULF");
            using (var Saving = new LogFileSaving())
            {
                Saving.GetType().GetField("gFileName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Saving, File);
                Call(Saving, "backgroundWorker1_DoWork", null, null);
            }

            Setup(eGame.AoC);
            Parse(File);
            Assert.Equal(Stats, new[] { eStatsSortMethod.DamageDone, eStatsSortMethod.HealingDone, eStatsSortMethod.Deaths }.Select(TopX).ToArray());
        }

        /// <summary>File > Save Combat Log onto a path that cannot be written (a folder) tells the user so.</summary>
        [Fact]
        public void SavingACombatLogThatCannotBeWrittenTellsTheUser()
        {
            ParseAoC();
            bool Told = false;
            var Guard = new Timer { Interval = 500 };
            Guard.Tick += (s, e) => { foreach (Form F in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList()) { Told = true; F.Close(); } };
            Guard.Start();
            using (var Saving = new LogFileSaving())
            {
                Saving.GetType().GetField("gFileName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Saving, Dir);
                Call(Saving, "backgroundWorker1_DoWork", null, null);
                Call(Saving, "backgroundWorker1_RunWorkerCompleted", null, new System.ComponentModel.RunWorkerCompletedEventArgs(null, null, false));
            }
            Guard.Dispose();
            Assert.True(Told);
        }

        /// <summary>"View failed log lines" lists the lines that failed in the last parse.</summary>
        [Fact]
        public void ViewFailedLogLinesShowsTheLinesThatFailed()
        {
            ParseAoC();
            Call(Window(), "llViewFailedLogLines_LinkClicked", null, null);
            ViewFailedLogLines View = Application.OpenForms.OfType<ViewFailedLogLines>().Last();
            Assert.Equal("GuildStats.NET parser:|[20:15:59] This line is garbage 0|[20:18:59] This line is garbage 180|", View.LogText.Replace(Environment.NewLine, "|"));
            View.Close();
        }

        /// <summary>Rift's "Rename old log files" moves the game folder's combatlog.txt to a name with the log's month and day.</summary>
        [Fact]
        public void RiftRenameOldLogFilesDatesTheCombatLog()
        {
            Setup(eGame.Rift);
            string Log = Path.Combine(Dir, "combatlog.txt");
            File.WriteAllText(Log, "");
            File.SetLastAccessTime(Log, new DateTime(2011, 3, 15, 12, 0, 0));
            Call(Window(), "bRenameOldLogFiles_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "combatlog_3_15.txt" }, Directory.GetFiles(Dir).Select(Path.GetFileName));
        }

        /// <summary>Settings > Global Hotkeys: the switch and the chosen keys go into the settings file and come back from it.</summary>
        [Fact]
        public void GlobalHotkeySettingsAreSavedAndLoaded()
        {
            Setup(eGame.AoC);
            LocalDB.Settings.GlobalHotKeys = false;
            LocalDB.Settings.HotKeyReportToGuild = new SolreRen.GlobalHotKeys.Constants.stHotKey(Keys.F5, SolreRen.GlobalHotKeys.Constants.eKeyModifiers.Control | SolreRen.GlobalHotKeys.Constants.eKeyModifiers.Shift);
            string File = Path.Combine(Dir, "AppData.xml");
            LocalDB.WriteFile(File);
            LocalDB.SetDefaultSettings();
            LocalDB.ReadFile(File);
            Assert.False(LocalDB.Settings.GlobalHotKeys);
            Assert.Equal("F5|6", LocalDB.Settings.HotKeyReportToGuild.ToString());
        }
    }
}
