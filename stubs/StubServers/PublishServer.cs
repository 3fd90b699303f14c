// Stands in for the maker's server on port 4801, which the program reaches under three names:
// publish.veldedor.com (Publish/PublishLogs-GuildEvents.cs, the raid from LogTransferClient),
// publish.fightlog.example (SendBadLogs/BadLogs.cs, failed log lines) and upload.server.example
// (Utils/SendMissingBosses.cs, names of unknown bosses). It tells the three apart by the command
// in the client's first message, checks the client version against MinClientVersion and the user
// against accounts.txt, stores what each sends in its data folder and answers from that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DataTransfer.Server;

namespace StubServers
{
    public class PublishServer
    {
        DTServer gServer;
        string gFolder;
        // The first message of a client that is to send its data next
        Dictionary<int, string[]> gAwaitingData = new Dictionary<int, string[]>();

        public PublishServer(string Folder, int Port)
        {
            gFolder = Folder;
            // The shared account that the program publishes with when "Anonymous" is chosen
            StubData.WriteIfMissing(Folder, "accounts.txt", "public_shared <public-shared-password>\n");
            gServer = new DTServer(true);
            gServer.UseCompression = true;
            gServer.UseUTF8Strings = true;
            gServer.cbOnConnect = (ID, EndPoint) => { };
            gServer.cbOnDisconnect = (ID, EndPoint) => { lock (gAwaitingData) gAwaitingData.Remove(ID); };
            gServer.cbOnError = (ID, Error) => Console.WriteLine("publish: client " + ID + ": " + Error.Details + " " + Error.UserInformation);
            gServer.cbDataRecived = OnData;
            gServer.ListenForConnections("127.0.0.1", Port);
        }

        public void Close()
        {
            gServer.CloseConnection();
        }

        void OnData(int ClientID, byte[] Data)
        {
            string[] First;
            lock (gAwaitingData)
            {
                if (gAwaitingData.TryGetValue(ClientID, out First))
                    gAwaitingData.Remove(ClientID);
            }
            if (First != null)
            {
                StoreData(ClientID, First, Encoding.UTF8.GetString(Data));
                return;
            }

            // <game>|SendEventV2|version:<ver>|<user>|<password>|<event>|<guild only>
            // <game>|BadLogs|<ver>, <game>|BadLogsDetailed|<ver>|<details>
            // <game>|SendMissingBoss|<ver>|<boss list version>|<names>
            string[] Parts = gServer.GetStringFromBytes(Data).Split('|');
            string Command = Parts.Length >= 3 ? Parts[1] : "";
            if (Command != "SendEventV2" && Command != "BadLogs" && Command != "BadLogsDetailed" && Command != "SendMissingBoss")
            {
                gServer.SendString(ClientID, "UnknownCommand");
                return;
            }
            Parts[2] = Parts[2].Replace("version:", "");
            if (StubData.IsOutDated(gFolder, Parts[2]))
            {
                gServer.SendString(ClientID, "VersionOutDated");
                return;
            }

            switch (Command)
            {
                case "SendEventV2":
                    if (Parts.Length < 7 || !IsAccount(Parts[3], Parts[4]))
                    {
                        gServer.SendString(ClientID, "UserNameBad");
                        return;
                    }
                    lock (gAwaitingData) gAwaitingData[ClientID] = Parts;
                    gServer.SendString(ClientID, "UserNameOk");
                    break;
                case "SendMissingBoss":
                    // The client sends apostrophes as "#¤"
                    StubData.Store(gFolder, "missingbosses", "Game: " + Parts[0] + "\nClient: " + Parts[2] + "\nBoss list: " + Parts[3] + "\n"
                        + string.Join("|", Parts, 4, Parts.Length - 4).Replace("#¤", "'") + "\n");
                    gServer.SendString(ClientID, "MissingBossOk");
                    break;
                default:
                    lock (gAwaitingData) gAwaitingData[ClientID] = Parts;
                    gServer.SendString(ClientID, Command == "BadLogs" ? "SendBadLogs" : "SendDetailedBadLogs");
                    break;
            }
        }

        void StoreData(int ClientID, string[] First, string Text)
        {
            if (First[1] != "SendEventV2")
            {
                StubData.Store(gFolder, "badlines", "Game: " + First[0] + "\nClient: " + First[2] + "\nDetails: " + string.Join("|", First, 3, First.Length - 3) + "\n" + Text);
                gServer.SendString(ClientID, "BadLogsOk");
                return;
            }

            gServer.SendString(ClientID, "LogsGottenOK");
            // A raid is published when its package holds at least one encounter
            int Start = Text.IndexOf("[Encounters:]\n");
            int End = Text.IndexOf("[TimeInCombat:]");
            if (Start == -1 || End == -1 || End <= Start + "[Encounters:]\n".Length)
            {
                gServer.SendString(ClientID, "DataProcessingFailed");
                return;
            }
            int Id = StubData.Store(gFolder, "publish", "Game: " + First[0] + "\nClient: " + First[2] + "\nUser: " + First[3] + "\nEvent: " + First[5]
                + "\nGuild only: " + First[6] + "\n" + Text);
            gServer.SendString(ClientID, "DataProcessed|http://publish.veldedor.com/events/" + Id);
        }

        bool IsAccount(string User, string Password)
        {
            foreach (string Line in File.ReadAllLines(Path.Combine(gFolder, "accounts.txt")))
            {
                string[] Account = Line.Trim().Split(new[] { ' ', '\t' }, 2);
                if (Account.Length == 2 && Account[0] == User && Account[1].Trim() == Password)
                    return true;
            }
            return false;
        }
    }
}
