/*
 * Drives the program's network clients against local servers started per test on fixed ports: log
 * publishing, the bad-line and missing-boss senders, crash reports, the boss list download and the
 * update check. Each server gets the test's temporary folder as its data folder, and assertions
 * read back what it stored there. Raid logs are produced by really parsing a generated AoC log and
 * packing it with LogTransferClient, the packing result feeding the publish exchange. The tests
 * share static state (app version, selected game, entity lists, the default web proxy), set in the
 * constructor and helpers before any client runs, and each server is closed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AppErrorReport;
using DataTransfer.Client;
using GameLogParser;
using GameLogParser.AoC;
using GameLogParser.Lists;
using GameLogParser.Lists.Autoupdate;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using GuildStats_Shared_All;
using GuildStats_Shared_All.Logs;
using SolreRen.AutomaticUpdateSystems;
using StubServers;
using VeldeDor.Publish;
using VeldeDor.SendBadLogs;
using VeldeDor.Utils;
using Xunit;

namespace VeldeDor.Tests
{
    /// <summary>
    /// The program's clients against the stand-ins on 127.0.0.1, reached by the host names that
    /// test.sh maps in /etc/hosts; the web stand-in is reached as the clients' proxy.
    /// </summary>
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, as xUnit builds one instance per test; the servers
        /// write what they receive into sub folders of it.
        /// </summary>
        readonly string gFolder = Path.Combine(Path.GetTempPath(), "vd_servers-" + Guid.NewGuid().ToString("N"));

        public ServerTests()
        {
            Directory.CreateDirectory(gFolder);
            MainWindow.gAppVersion = new ExVersion(new Version(1, 0, 0, 0), false);
            LocalDB.Settings.SelectedGame = eGame.AoC;
        }

        public void Dispose()
        {
            // Deletes the folder recursively after each test; the servers have been closed in the
            // tests' finally blocks by then.
            Directory.Delete(gFolder, true);
        }

        string Stored(string SubFolder)
        {
            // Reads the first item a server stored under SubFolder; throws if nothing arrived,
            // which fails the test.
            return File.ReadAllText(Path.Combine(gFolder, SubFolder, "1.txt"));
        }

        /// <summary>
        /// Speaks as PublishLogs does: its login line once connected, the package after
        /// "UserNameOk". Returns the server's replies.
        /// </summary>
        static List<string> Publish(DTClient Client, string Password, byte[] Package)
        {
            List<string> Replies = new List<string>();
            ManualResetEvent Done = new ManualResetEvent(false);
            // The login line joins the game, the command, the client version and the account
            // fields with '|', and is sent only once the connection is up.
            Client.cbOnConnect = () => Client.SendString(eGame.AoC + "|SendEventV2|version:" + MainWindow.gAppVersion + "|public_shared|" + Password + "|Raid night|True");
            Client.cbOnDisconnect = () => Done.Set();
            Client.cbOnError = Error => Done.Set();
            // UserNameOk triggers the package; LogsGottenOK is an intermediate reply that keeps
            // the wait going; any other reply, such as UserNameBad or DataProcessed, ends it.
            Client.cbDataRecived = Data =>
            {
                string Reply = Client.GetStringFromBytes(Data);
                Replies.Add(Reply);
                if (Reply == "UserNameOk")
                    Client.SendBytes(Package);
                else if (Reply != "LogsGottenOK")
                    Done.Set();
            };
            Assert.True(Client.Connect("publish.veldedor.com", 4801));
            // Up to 20 s for a final reply, a disconnect or an error; the retry test reuses the
            // same client after this close.
            Assert.True(Done.WaitOne(20000));
            Client.CloseConnection();
            return Replies;
        }

        /// <summary>
        /// A boss fight of 1200 lines parsed and split into encounters as UIParserUtil.ParseFile
        /// does, after a minute's PvP fight of Bob with the player Carl and a lone heal when asked
        /// </summary>
        static List<stLogItem> ParseRaid(bool EndsInTheFight = false, bool PvPBefore = false)
        {
            DllSettings.Game = eGame.AoC;
            EntityLists.ClearAllLists();
            AoCStaticData.BuildHashedLists();
            EntityStaticList.AddBoss("Stone Colossus", eGame.AoC);
            string Carl = "Carl";
            // Registering the opponent as a human before parsing is what makes the earlier fight
            // PvP.
            if (PvPBefore) EntityLists.GetEntityInformation(ref Carl, eEntityType.Human, true);
            // The boss fight cycles these four actions, four lines per second: line i is at minute
            // 15 + i / 240 and second i / 4 % 60, so i = 0 is 20:15:00 and i = 1199 is 20:19:59, a
            // heal; unless EndsInTheFight, one more heal at 20:20:20 closes the log.
            string[] Actions = { "Your Fireball hits Stone Colossus for 100 fire damage.", "Alice's Frost Bolt hits Stone Colossus for 80 cold damage.",
                "Stone Colossus hits Alice for 150.", "Your Heal heals Alice for 50." };
            // The file name carries the log's date and time, which GetFileDate reads for the
            // parser.
            string Log = Path.Combine(Path.GetTempPath(), "vd_raid-" + Guid.NewGuid().ToString("N"), "CombatLog-2011-03-15_2015.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(Log));
            // With PvPBefore, 120 lines at 20:10 alternate between the player hitting the opponent
            // and the opponent hitting back, two per second, i / 2 giving seconds 0 to 59; a lone
            // heal follows at 20:12:00.
            File.WriteAllLines(Log, Enumerable.Range(0, PvPBefore ? 120 : 0).Select(i => string.Format("[20:10:{0:00}] ", i / 2) + (i % 2 == 0 ? "Your Fireball hits Carl for 100 fire damage." : "Carl hits you for 50."))
                .Concat(PvPBefore ? new[] { "[20:12:00] Your Heal heals Alice for 50." } : new string[0])
                .Concat(Enumerable.Range(0, 1200).Select(i => string.Format("[20:{0:00}:{1:00}] ", 15 + i / 240, i / 4 % 60) + Actions[i % 4])
                .Concat(EndsInTheFight ? new string[0] : new[] { "[20:20:20] Your Heal heals Alice for 50." })));

            LogStorage Storage = new LogStorage();
            Storage.SetActiveGame(eGame.AoC);
            string Player = "Bob";
            Storage.CurrentPlayer = EntityLists.GetEntityInformation(ref Player, Player.GetHashCode(), true);
            ParserAoCEnglish Parser = new ParserAoCEnglish();
            Parser.LogStorage = Storage;
            Parser.LogFileDate = ParserUtils.GetFileDate(Log);
            Assert.True(Parser.ParseLog(Log));
            // The temporary log is deleted right after parsing; the returned items do not refer
            // back to the file.
            Directory.Delete(Path.GetDirectoryName(Log), true);
            // Entity and party checks run before sorting, and encounter generation runs last, over
            // the sorted list.
            Storage.DoComplexEntityChecks();
            Storage.PartyListGenerator.DoPartyMemberChecks();
            Storage.SortList();
            Storage.GenEncounterList.DoEncounterGeneration();
            return Storage.Logs;
        }

        /// <summary>
        /// The package that LogTransferClient makes of the logs, as PublishLogs has it made
        /// </summary>
        static byte[] Package(LogTransferClient Transfer, List<stLogItem> Logs)
        {
            ManualResetEvent Done = new ManualResetEvent(false);
            eLogParseUpdate Result = eLogParseUpdate.WorkProgress;
            Transfer.cbLogParseStatus = (Update, Info) =>
            {
                // Only the two final statuses end the wait; WorkProgress and other updates pass
                // by.
                if (Update == eLogParseUpdate.LogParseSucceess || Update == eLogParseUpdate.LogParseFailed)
                {
                    Result = Update;
                    Done.Set();
                }
            };
            Transfer.SetLogData(Logs);
            Assert.True(Done.WaitOne(30000));
            // The package is fetched only after a successful parse.
            Assert.Equal(eLogParseUpdate.LogParseSucceess, Result);
            return Transfer.GetTransferData();
        }

        [Fact]
        public void PublishedRaidIsStoredWithItsEncountersAtTheAnsweredAddress()
        {
            byte[] Raid = Package(new LogTransferClient(), ParseRaid());
            PublishServer Server = new PublishServer(gFolder, 4801);
            try
            {
                // The login is accepted, the package acknowledged, and the last reply carries
                // where the event was stored, event 1 as the first one in this folder.
                Assert.Equal(new[] { "UserNameOk", "LogsGottenOK", "DataProcessed|http://publish.veldedor.com/events/1" },
                    Publish(new DTClient(), "<public-shared-password>", Raid));
                Assert.Contains("[Encounters:]\nStone Colossus - ", Stored("publish"));
                // Bob and Alice fight from 20:15:00 to 20:19:59 in local encounter 0; so does the boss
                string Times = Stored("publish").Substring(Stored("publish").IndexOf("[TimeInCombat:]"));
                // In 0#2£0£299£ and its neighbours, 0 and 299 match the fight's first and last
                // second counted from 20:15:00, since 20:19:59 is 299 s later; the boss's index
                // before # is not fixed, hence the pattern.
                Assert.Contains("\n0#2£0£299£\n", Times);
                Assert.Contains("\n1#2£0£299£\n", Times);
                Assert.Matches("\n\\d+#6£0£299£\n", Times);
            }
            finally
            {
                Server.Close();
            }
        }

        /// <summary>
        /// A raid whose log ends in the boss fight: the fight's time in combat goes into the
        /// package too; the PvP fight before it is left out.
        /// </summary>
        [Fact]
        public void PackageCountsTheTimeInCombatOfTheFightTheLogEndsIn()
        {
            LogTransferClient Transfer = new LogTransferClient();
            List<stLogItem> Logs = ParseRaid(true, true);
            // The PvP fight must exist among the global encounters, so its absence from the
            // package below comes from the packing, not from the parse.
            Assert.Contains(eEncounterType.PVP, Enumerable.Range(0, EntityLists.gEncounterList.Count).Select(i => EntityLists.gEncounterList.GetItem(i).Type));
            Package(Transfer, Logs);
            // Reads the private encounter list by reflection; it must hold the boss encounter
            // alone.
            var Encounters = (List<stEncounter>)typeof(LogTransferClient).GetField("gEncounterList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Transfer);
            Assert.Equal(new[] { eEncounterType.Boss }, Encounters.Select(x => x.Type).ToArray());
            var Times = (System.Collections.IList)typeof(LogTransferClient).GetField("gTimeInCombat", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Transfer);
            // The 0 and 299 show the fight counted up to its last line at 20:19:59, with no later
            // line after it in the log.
            Assert.Contains("0#2£0£299£", Times.Cast<object>().Select(x => x.ToString()));

            // With trash included, the lone heal after the PvP fight goes into the Trash encounter,
            // as does the heal that ends the log after the boss's last hit
            Transfer = new LogTransferClient();
            Transfer.IncludeTrashEncounters = true;
            Package(Transfer, ParseRaid(true, true));
            var Lines = (List<stLogItem>)typeof(LogTransferClient).GetField("gLogList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Transfer);
            // Encounter 0 is the trash one here: exactly the 20:12:00 heal and the 20:19:59 heal
            // must land in it.
            Assert.Equal(2, Lines.Count(x => x.EncounterID == 0));
        }

        /// <summary>
        /// PublishLogs lets the user publish again with the same DTClient and LogTransferClient
        /// </summary>
        [Fact]
        public void WrongPasswordIsAnsweredUserNameBadAndTheRetryPublishesTheRaidOnce()
        {
            List<stLogItem> Logs = ParseRaid();
            LogTransferClient Transfer = new LogTransferClient();
            DTClient Client = new DTClient();
            PublishServer Server = new PublishServer(gFolder, 4801);
            try
            {
                // A wrong password ends the exchange at its first reply, so the package is never
                // sent.
                Assert.Equal(new[] { "UserNameBad" }, Publish(Client, "wrong", Package(Transfer, Logs)));
                // The same client and transfer are reused, and the package is rebuilt from the
                // same logs.
                Assert.Equal("DataProcessed|http://publish.veldedor.com/events/1", Publish(Client, "<public-shared-password>", Package(Transfer, Logs)).Last());
                // A single encounter line between the two headers shows the boss fight was stored
                // once, not once per package built.
                Assert.Matches("\\[Encounters:\\]\nStone Colossus - [^\n]*\n\\[TimeInCombat:\\]", Stored("publish"));
            }
            finally
            {
                Server.Close();
            }
        }

        /// <summary>
        /// Starts a client that reports through StatusUpdate and returns the first status that
        /// ends its work
        /// </summary>
        static string RunClient(Action<BadLogs.ParmStr> SetStatus, Action Connect)
        {
            string Ended = null;
            ManualResetEvent Done = new ManualResetEvent(false);
            SetStatus(Text =>
            {
                // Connected and any status starting with Send are progress; the first other status
                // is the outcome, and later ones are ignored.
                if (Ended == null && Text != "Connected" && !Text.StartsWith("Send"))
                {
                    Ended = Text;
                    Done.Set();
                }
            });
            Connect();
            Assert.True(Done.WaitOne(20000));
            return Ended;
        }

        [Fact]
        public void FailedLinesArrive()
        {
            PublishServer Server = new PublishServer(gFolder, 4801);
            try
            {
                BadLogs Sender = new BadLogs();
                Sender.LogFiles = new[] { "[20:15:00] Zebra bites Bob for lots." };
                Assert.Equal("BadLogsOk", RunClient(Cb => Sender.StatusUpdate = Cb, Sender.Connect));
                // The server stores the failed line as sent, under badlines.
                Assert.Contains("[20:15:00] Zebra bites Bob for lots.", Stored("badlines"));
            }
            finally
            {
                Server.Close();
            }
        }

        [Fact]
        public void OutdatedClientIsAnsweredVersionOutDated()
        {
            File.WriteAllText(Path.Combine(gFolder, "settings.txt"), "MinClientVersion=1.0.0.1\n");
            PublishServer Server = new PublishServer(gFolder, 4801);
            try
            {
                BadLogs Sender = new BadLogs();
                Sender.LogFiles = new[] { "[20:15:00] Zebra bites Bob for lots." };
                Assert.Equal("VersionOutDated", RunClient(Cb => Sender.StatusUpdate = Cb, Sender.Connect));
                Assert.True(Sender.VersionOutdated);
                // Nothing may be stored once the version is refused: the badlines folder is not
                // even created.
                Assert.False(Directory.Exists(Path.Combine(gFolder, "badlines")));
            }
            finally
            {
                Server.Close();
            }
        }

        [Fact]
        public void MissingBossNamesArrive()
        {
            PublishServer Server = new PublishServer(gFolder, 4801);
            try
            {
                SendMissingBosses Sender = new SendMissingBosses();
                // As the MissingBosses form hands them on, apostrophes replaced
                Sender.BossNames = "Goblin King, Bob#¤s Nemesis";
                Assert.Equal("MissingBossOk", RunClient(Cb => Sender.StatusUpdate = Text => Cb(Text), Sender.Connect));
                // The stored names show #¤ turned back into an apostrophe.
                Assert.Contains("Goblin King, Bob's Nemesis", Stored("missingbosses"));
            }
            finally
            {
                Server.Close();
            }
        }

        [Fact]
        public void CrashReportArrivesAndItsSavedCopyGoes()
        {
            ErrorReportServer Server = new ErrorReportServer(gFolder, 4501);
            try
            {
                SubmitError Report = new SubmitError();
                // Each report's saved copy lands in this folder's ErrorReports, which the test
                // watches.
                Report.HostApplicationDataFolder = Path.Combine(gFolder, "app");
                Report.ApplicationName = "VeldeDor";
                Report.ApplicationVersion = MainWindow.gAppVersion.ToString();
                Report.AddExeception(new IndexOutOfRangeException("Debug crash in \"Fight.txt\""), "UnhandledExceptionCatcher");
                ManualResetEvent Done = new ManualResetEvent(false);
                bool Submitted = false;
                Report.cbDoneWithSubmition = Ok => { Submitted = Ok; Done.Set(); };
                Report.SendErrorReport(false);
                Assert.True(Done.WaitOne(20000));
                Assert.True(Submitted);
                Assert.Contains("Execption: System.IndexOutOfRangeException: Debug crash in \"Fight.txt\"", Stored("errorreports"));
                // Deleted once the server has answered "allok" and the connection closed
                string Saved = Path.Combine(gFolder, "app", "ErrorReports");
                // Polls about ten seconds, 100 times 100 ms, before the final check that the
                // folder is empty.
                for (int i = 0; i < 100 && Directory.GetFiles(Saved).Length != 0; i++)
                    Thread.Sleep(100);
                Assert.Empty(Directory.GetFiles(Saved));
            }
            finally
            {
                Server.Close();
            }
        }

        [Fact]
        public void ACrashReportSavedAfterTheReportsWereLoadedIsKeptWhenALaterSubmitIsAnswered()
        {
            ErrorReportServer Server = new ErrorReportServer(gFolder, 4501);
            try
            {
                SubmitError Report = new SubmitError();
                Report.HostApplicationDataFolder = Path.Combine(gFolder, "app");
                Report.ApplicationName = "VeldeDor";
                Report.ApplicationVersion = MainWindow.gAppVersion.ToString();
                string Saved = Path.Combine(gFolder, "app", "ErrorReports");
                ManualResetEvent Done = new ManualResetEvent(false);
                // The result is ignored; this test only needs to know each submit was answered.
                Report.cbDoneWithSubmition = Ok => Done.Set();
                Report.AddExeception(new IndexOutOfRangeException("Debug crash"), "UnhandledExceptionCatcher");
                Report.SendErrorReport(false);
                Assert.True(Done.WaitOne(20000));
                // Waits for the first report's copy to go, so the folder holds only what the
                // second exception saves.
                for (int i = 0; i < 100 && Directory.GetFiles(Saved).Length != 0; i++)
                    Thread.Sleep(100);

                Report.AddExeception(new NullReferenceException("Second crash"), "UnhandledExceptionCatcher");
                // The second exception is saved after the first submit's reports were loaded;
                // Single asserts it is the one file there.
                string Second = Directory.GetFiles(Saved).Single();
                // Reset so the next wait sees the second submit's answer, not the first one's.
                Done.Reset();
                Report.SendErrorReport(false);
                Assert.True(Done.WaitOne(20000));
                // Two seconds give any deletion following the answer time to happen before the
                // copy must still be present.
                for (int i = 0; i < 20 && File.Exists(Second); i++)
                    Thread.Sleep(100);
                Assert.True(File.Exists(Second));
            }
            finally
            {
                Server.Close();
            }
        }

        /// <summary>
        /// Runs Job with the web stand-in as the proxy of every web request, so the clients' own
        /// addresses reach it
        /// </summary>
        void WithWebServer(string Settings, Action Job)
        {
            // A boss list of version 3.1 naming one boss, which the boss list tests expect; the
            // settings file varies per test.
            File.WriteAllText(Path.Combine(gFolder, "bosslist.txt"), "Version:3.1\nGame:AoC\nBoss\nTest Colossus\n");
            File.WriteAllText(Path.Combine(gFolder, "settings.txt"), Settings);
            WebServer Server = new WebServer(gFolder, 48081);
            IWebProxy Proxy = WebRequest.DefaultWebProxy;
            // Every web request of the process goes through the local server, whatever host it
            // names; the previous proxy is restored in finally so later tests reach the network as
            // before.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 48081);
            try
            {
                Job();
            }
            finally
            {
                WebRequest.DefaultWebProxy = Proxy;
                Server.Close();
            }
        }

        [Fact]
        public void FirstRunDownloadsCachesAndLoadsTheBossList()
        {
            // Deleting the cached list leaves the server as the only source for LoadList.
            string Cache = Path.Combine(Application.CommonAppDataPath, "BossUpdates", "BossList.dat");
            File.Delete(Cache);
            WithWebServer("", () =>
            {
                AutoUpdateBossList List = new AutoUpdateBossList();
                ManualResetEvent Loaded = new ManualResetEvent(false);
                List.cbListLoaded = () => Loaded.Set();
                List.LoadList(null);
                Assert.True(Loaded.WaitOne(20000));
                string Boss = "Test Colossus";
                // Test Colossus exists only in the served list, so its being a boss now proves the
                // download was loaded.
                Assert.True(EntityStaticList.IsBoss(ref Boss, eGame.AoC));
                Assert.Equal(new Version(3, 1), List.BossListVersion);
                Assert.True(File.Exists(Cache));
            });
        }

        [Fact]
        public void UpdateCheckFindsTheNewerVersionAndTheBossListVersion()
        {
            WithWebServer("Stable=1.2.0.0\n", () =>
            {
                WebUpdateCheck Check = new WebUpdateCheck();
                WebUpdateCheck.UpdateCheckDone Status = WebUpdateCheck.UpdateCheckDone.NotChecked;
                ManualResetEvent Done = new ManualResetEvent(false);
                Check.cbDoneWithCheck = (CheckStatus, Checker) => { Status = CheckStatus; Done.Set(); };
                // The request goes to the proxy set by WithWebServer, so the host named here needs
                // no server of its own.
                Check.UpdateURLs = new[] { "http://account.stats-app.example/autoupdate/checker.ashx" };
                Check.CurrentVersionNumber = MainWindow.gAppVersion;
                Check.StartUpdateCheck();
                Assert.True(Done.WaitOne(20000));
                Assert.Equal(WebUpdateCheck.UpdateCheckDone.NewExeUpdate, Status);
                Assert.Equal(new Version(1, 2, 0, 0), Check.NewStableVersion.Version);
                // Matches the 3.1 written into bosslist.txt by WithWebServer.
                Assert.Equal("3.1", Check.GetExtraItemString("BossList Version"));
            });
        }
    }
}
