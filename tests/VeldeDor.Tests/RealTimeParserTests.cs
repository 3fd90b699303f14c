/*
 * Checks live log reading and log ordering for two games. The SWTOR tests write combat lines into
 * temporary folders watched by a RealTimeParser wired to a SWTorParser and a fresh LogStorage,
 * then poll the storage's damage values until the expected count shows up. The EVE test does the
 * same through EVELogParser's own folder watch and its FullLogList. Setup writes global state
 * (DllSettings.Game, the entity lists), so each test sets it before building its parser. Fixed
 * sleeps give the watcher time to take up a folder or file before lines are appended, and finally
 * blocks stop the watchers before their folders are deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GameLogParser;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using GameLogParser.Parser.EVE;
using GameLogParser.Parser.SWTOR;
using GuildStats_Shared_All;
using Xunit;

namespace VeldeDor.Tests
{
    public class RealTimeParserTests
    {
        /// <summary>
        /// Builds one complete SWTOR damage line with the value in both the bracketed and the angle
        /// field; the timestamp's seconds digit is Damage % 10, so 1001 gives 20:00:01 and 1003
        /// gives 20:00:03, which keeps successive test values in time order.
        /// </summary>
        static string SWTorLine(int Damage)
        {
            return "[20:00:0" + (Damage % 10) + ".000] [@Rena] [Dummy {2857785339412480}] [Rifle Shot {801950222302048}] " +
                "[ApplyEffect {836045448945477}: Damage {836045448945501}] (" + Damage + " energy {836045448940874}) <" + Damage + ">\r\n";
        }

        /// <summary>
        /// Copies the stored items with ToArray before filtering, because the parser's thread may
        /// still be appending, and keeps only the damage values in stored order.
        /// </summary>
        static int[] DamageDone(LogStorage Storage)
        {
            return Storage.Logs.ToArray().Where(Item => Item.ActionType == eActionType.Damage).Select(Item => Item.ActionValue).ToArray();
        }

        /// <summary>
        /// Polls Done up to 100 times 100 ms apart, about ten seconds, then checks once more and
        /// returns that result, so a test fails by assertion instead of hanging.
        /// </summary>
        static bool WaitFor(Func<bool> Done)
        {
            for (int i = 0; i < 100 && !Done(); i++)
                Thread.Sleep(100);
            return Done();
        }

        static string NewLog(string Content)
        {
            // A GUID-named folder per call keeps tests from seeing each other's logs; the file
            // name follows the game's combat log naming.
            string Folder = Path.Combine(Path.GetTempPath(), "rtlogs" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            string Log = Path.Combine(Folder, "combat_2024-05-01_20_00_00_000000.txt");
            File.WriteAllText(Log, Content);
            return Log;
        }

        static RealTimeParser NewRealTimeParser(LogStorage Storage)
        {
            // The game is set globally and on the storage before the parser is made, so both agree
            // on SWTOR before any line is parsed.
            DllSettings.Game = eGame.SWTOR;
            Storage.SetActiveGame(eGame.SWTOR);
            SWTorParser Parser = new SWTorParser();
            Parser.LogStorage = Storage;
            return new RealTimeParser(Parser) { GameParser = eGame.SWTOR };
        }

        /// <summary>Mini window, Settings, Change logs folder: the new folder's log is read from its start, the old one no more.</summary>
        [Fact]
        public void AfterAFolderChangeTheNewFoldersLogIsReadAndTheOldOneNoMore()
        {
            // The old log starts empty and the other already holds 1002, so seeing 1002 later
            // proves the new folder's log is read from its start.
            string OldLog = NewLog(""), NewFolderLog = NewLog(SWTorLine(1002));
            LogStorage Storage = new LogStorage();
            RealTimeParser RealTime = NewRealTimeParser(Storage);
            RealTime.LogFolderPath = Path.GetDirectoryName(OldLog);
            try
            {
                // Gives the watcher time to take up the folder before the first line is appended.
                Thread.Sleep(1500);
                File.AppendAllText(OldLog, SWTorLine(1001));
                Assert.True(WaitFor(() => DamageDone(Storage).Length == 1));

                RealTime.LogFolderPath = Path.GetDirectoryName(NewFolderLog);
                Thread.Sleep(1500);
                File.AppendAllText(NewFolderLog, SWTorLine(1003));
                Assert.True(WaitFor(() => DamageDone(Storage).Length == 3));
                // Written after the switch; the 2.5 s wait and the exact list below show that 1004
                // from the old folder is never read.
                File.AppendAllText(OldLog, SWTorLine(1004));
                Thread.Sleep(2500);
                Assert.Equal(new[] { 1001, 1002, 1003 }, DamageDone(Storage));
            }
            finally
            {
                RealTime.Dispose();
                Directory.Delete(Path.GetDirectoryName(OldLog), true);
                Directory.Delete(Path.GetDirectoryName(NewFolderLog), true);
            }
        }

        /// <summary>A death sorts after the hit of the same second that came in after it, as from a second player's log.</summary>
        [Fact]
        public void ADeathSortsAfterAHitOfTheSameSecond()
        {
            LogStorage Storage = new LogStorage();
            Storage.SetActiveGame(eGame.SWTOR);
            DateTime Time = new DateTime(2024, 5, 1, 20, 0, 5);
            // Died is added first with the same second as the Damage item, so the order after
            // SortList comes from the sort, not from insertion.
            Storage.AddLogItem(new stLogItem { LogTime = Time, ActionType = eActionType.Died, EncounterID = -1 });
            Storage.AddLogItem(new stLogItem { LogTime = Time, ActionType = eActionType.Damage, ActionValue = 1001, EncounterID = -1 });
            Storage.SortList();
            Assert.Equal(new[] { eActionType.Damage, eActionType.Died }, Storage.Logs.Select(Item => Item.ActionType).ToArray());
        }

        /// <summary>EVE: a plain hit read in the same batch as a miss before it is booked as white damage, not as another miss.</summary>
        [Fact]
        public void EVEAPlainHitReadAfterAMissIsBookedAsWhiteDamage()
        {
            string Folder = Path.Combine(Path.GetTempPath(), "evelogs" + Guid.NewGuid().ToString("N")), WhiteDamage = "White damage";
            Directory.CreateDirectory(Folder);
            DllSettings.Game = eGame.SWTOR;   // EVE has no game of its own; the ability filter reads this one's list
            EntityLists.gAbilityList.UseQuickList = EntityLists.gHumanList.UseQuickList = false;   // as in a new process
            // Cleared so the ability index looked up below comes from the lists this parser fills.
            EntityLists.ClearAllLists();
            EVELogParser Parser = new EVELogParser();
            // Watching starts while the folder is still empty; every log below is created
            // afterwards.
            Parser.RealTimeParseLogs(Folder);
            try
            {
                File.WriteAllText(Path.Combine(Folder, "20110315_201452.txt"), "------------------------------------------------------------\r\n" +
                    "  Gamelog\r\n  Listener: Rena\r\n  Session Started: 2011.03.15 20:14:52\r\n------------------------------------------------------------\r\n" +
                    "[ 2011.03.15 20:15:01 ] (combat) Guristas Pirate misses you completely.\r\n" +
                    "[ 2011.03.15 20:15:02 ] (combat) Guristas Pirate hits you, doing 120 damage.\r\n");
                // Both lines are written in one call, so they reach the parser as one batch: a
                // miss, then a plain hit.
                Assert.True(WaitFor(() => Parser.FullLogList.Count == 2));
                Assert.Equal(eActionType.Missed, Parser.FullLogList[0].ActionType);
                Assert.Equal(eActionType.Damage, Parser.FullLogList[1].ActionType);
                Assert.Equal(120, Parser.FullLogList[1].ActionValue);
                // The hit must carry the index the ability list gives the white-damage name.
                Assert.Equal(EntityLists.gAbilityList.GetAbilityIndex(ref WhiteDamage, true), Parser.FullLogList[1].AbilityNameIndex);

                // A new, shorter log is read from its start.
                File.WriteAllText(Path.Combine(Folder, "20110315_203000.txt"), "[ 2011.03.15 20:30:01 ] (combat) Guristas Pirate hits you, doing 80 damage.\r\n");
                Assert.True(WaitFor(() => Parser.FullLogList.Count == 3));
                Assert.Equal(80, Parser.FullLogList[2].ActionValue);

                // A change made while the game holds its log shut is read with the next change.
                string Held = Path.Combine(Folder, "20110315_210000.txt"), Hit = "[ 2011.03.15 21:00:01 ] (combat) Guristas Pirate hits you, doing 60 damage.\r\n";
                // FileShare.None keeps the file shut to any reader for 1.5 s after the 60 damage
                // line is flushed; the append after release is a second change, which must bring
                // both lines in, hence five items.
                using (FileStream Game = new FileStream(Held, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    Game.Write(System.Text.Encoding.ASCII.GetBytes(Hit), 0, Hit.Length);
                    Game.Flush();
                    Thread.Sleep(1500);
                }
                File.AppendAllText(Held, Hit.Replace("60", "40"));
                Assert.True(WaitFor(() => Parser.FullLogList.Count == 5));
            }
            finally
            {
                Parser.StopRealTimeParseLogs();
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void LinesAppendedToTheNewestLogReachLogStorageAndAHalfWrittenLineWaitsForItsEnd()
        {
            string Log = NewLog(""), Folder = Path.GetDirectoryName(Log);

            LogStorage Storage = new LogStorage();
            RealTimeParser RealTime = NewRealTimeParser(Storage);
            RealTime.LogFolderPath = Folder;
            try
            {
                Thread.Sleep(1500);
                string Half = SWTorLine(1002);
                // A resource spend line, not damage, so it must not show up among the damage
                // values.
                string Spend = "[20:00:00.500] [@Rena] [@Rena] [Rifle Shot {801950222302048}] [Spend {836045448945473}: energy {836045448938503}] (5)\r\n";
                // Cuts the 1002 line after its first 40 characters; only 1001 may be stored until
                // the rest arrives.
                File.AppendAllText(Log, Spend + SWTorLine(1001) + Half.Substring(0, 40));
                Assert.True(WaitFor(() => DamageDone(Storage).Length == 1));

                // Completes the half line, so 1002 must now be stored once and whole, ahead of
                // 1003.
                File.AppendAllText(Log, Half.Substring(40) + SWTorLine(1003));
                Assert.True(WaitFor(() => DamageDone(Storage).Length == 3));
                Assert.Equal(new[] { 1001, 1002, 1003 }, DamageDone(Storage));
                // The mini window refreshes only when the group's last combat moves on.
                Assert.Equal(new TimeSpan(20, 0, 3), RealTime.LastRaidMemberCombat.TimeOfDay);

                // The game starts a new, shorter log beside it: the new log is read from its start.
                File.WriteAllText(Path.Combine(Folder, "combat_2024-05-01_21_00_00_000000.txt"), SWTorLine(1004));
                // The new log's name holds a later time and it is shorter than the old log's read
                // position, so 1004 only arrives if the new file is read from offset zero.
                Assert.True(WaitFor(() => DamageDone(Storage).Length == 4));
                Assert.Equal(new[] { 1001, 1002, 1003, 1004 }, DamageDone(Storage));
            }
            finally
            {
                RealTime.Dispose();
                Directory.Delete(Folder, true);
            }
        }
    }
}
