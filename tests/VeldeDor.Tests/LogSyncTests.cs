/*
 * Runs LogSyncServer in-process on port 4806 and connects two LogSyncerClient instances under the
 * sync name "raid-night". Each client has its own LogStorage, and both share the game SWTOR.
 * Damage lines added to one storage must show up in the other after both clients call SyncLogs in
 * rounds. The helpers register players in the shared human list and add hits on a single NPC. They
 * compare the hits as sorted "name damage" strings, so arrival order doesn't matter.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using GameLogParser;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using GuildStats_Shared_All;
using StubServers;
using Xunit;

namespace VeldeDor.Tests
{
    public class LogSyncTests
    {
        static stEntityInfo Player(string Name)
        {
            // The human-list index of the name, from GetItemIndex with its add flag set, is
            // wrapped as a Human entity; HitsBy turns it back into the name through GetEntityName.
            return new stEntityInfo(EntityLists.gHumanList.GetItemIndex(ref Name, Name.GetHashCode(), true), eEntityType.Human);
        }

        static void AddHit(LogStorage Storage, string Attacker, int Damage, string Ability = "Rifle Shot")
        {
            string Target = "Sync Dummy";
            stLogItem Item = new stLogItem();
            Item.LogTime = DateTime.Now;
            Item.Attacker = Player(Attacker);
            Item.Victim = new stEntityInfo(EntityLists.gNPCList.GetItemIndex(ref Target, Target.GetHashCode(), true), eEntityType.NPC);
            Item.ActionType = eActionType.Damage;
            Item.ActionValue = Damage;
            Item.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Ability, true);
            Item.EncounterID = -1;
            Storage.AddLogItem(Item);
        }

        static LogSyncerClient Connect(LogStorage Storage, string Name)
        {
            Storage.SetActiveGame(eGame.SWTOR);
            Storage.CurrentPlayer = Player(Name);
            LogSyncerClient Client = new LogSyncerClient(Storage);
            Client.cbStatusChange = (Status, Info) => { };
            Client.cbLastRaidMemberTimeInCombat = Time => { };
            // Both clients pass the same name, and the server groups clients by game and sync
            // name, so they land in one group.
            Client.Connect("raid-night", "1.0.0.0", true);
            return Client;
        }

        static void SyncUntil(LogSyncerClient A, LogSyncerClient B, Func<bool> Done)
        {
            // At most 100 rounds of 100 ms, about ten seconds, with both clients syncing each
            // round. It ends early once Done holds and never fails by itself; a timeout shows up
            // in the assertions that follow.
            for (int i = 0; i < 100 && !Done(); i++)
            {
                Thread.Sleep(100);
                A.SyncLogs();
                B.SyncLogs();
            }
        }

        static string[] HitsBy(LogStorage Storage)
        {
            // Logs is copied with ToArray before filtering, and the strings are sorted, e.g.
            // "Alice 111" before "Bob 222".
            return Storage.Logs.ToArray().Where(Item => Item.ActionType == eActionType.Damage)
                .Select(Item => EntityLists.GetEntityName(Item.Attacker) + " " + Item.ActionValue).OrderBy(Hit => Hit).ToArray();
        }

        [Fact]
        public void TwoClientsWithTheSameSyncNameGetEachOthersLinesThroughTheServer()
        {
            // The client reaches the server by this host name, so the test stops here unless it
            // resolves to loopback.
            Assert.Contains(IPAddress.Loopback, Dns.GetHostAddresses("logserver.example"));
            DllSettings.Game = eGame.SWTOR;
            ErrorLoggerRedirector.cbStateMessage += Message => { };
            LogSyncServer Server = new LogSyncServer();
            Server.Start("127.0.0.1", 4806);
            LogStorage StorageA = new LogStorage(), StorageB = new LogStorage();
            LogSyncerClient A = Connect(StorageA, "Alice"), B = Connect(StorageB, "Bob");
            try
            {
                AddHit(StorageA, "Alice", 111);
                AddHit(StorageB, "Bob", 222);
                SyncUntil(A, B, () => HitsBy(StorageA).Length == 2 && HitsBy(StorageB).Length == 2);
                Assert.Equal(new[] { "Alice 111", "Bob 222" }, HitsBy(StorageA));
                Assert.Equal(new[] { "Alice 111", "Bob 222" }, HitsBy(StorageB));
                // The server sends the group's client count to every member whenever a client
                // joins, so B sees both.
                Assert.Equal(2, B.ClientCount);

                // A group member found later is announced through the raid list, with every
                // other name already numbered.
                EntityLists.gRaidList.AddItem(Player("Carol"));
                // Carol's hit comes from B's storage, so it only reaches A through the server.
                AddHit(StorageB, "Carol", 333);
                SyncUntil(A, B, () => HitsBy(StorageA).Length == 3);
                Assert.Contains("Carol 333", HitsBy(StorageA));

                // A line whose ability still waits for the server's number, in a second pass
                // before the answer, holds back the lines after it and goes out later.
                AddHit(StorageA, "Alice", 444, "Grenade");
                AddHit(StorageA, "Alice", 555);
                A.SyncLogs();
                A.SyncLogs();
                SyncUntil(A, B, () => HitsBy(StorageB).Length == 5);
                // Sorted, so Alice's three hits come first whatever order they arrived in.
                Assert.Equal(new[] { "Alice 111", "Alice 444", "Alice 555", "Bob 222", "Carol 333" }, HitsBy(StorageB));

                // A reconnect leaves one party-member handler, which Dispose takes off.
                A.Connect("raid-night", "1.0.0.0", true);
                // Dave is added after Dispose, so a handler left behind by the reconnect would
                // still see him. The finally block disposes A a second time, which must not throw.
                A.Dispose();
                EntityLists.gRaidList.AddItem(Player("Dave"));
            }
            finally
            {
                A.Dispose();
                B.Dispose();
                Server.Stop();
            }
        }
    }
}
