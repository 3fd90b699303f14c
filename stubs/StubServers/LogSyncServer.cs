// Stands in for the maker's log sync server (logserver.example:4806, LogSyncerClient.cs), which
// can't be had, on the tree's own DTServer. A client opens with "Game|LogSync|Version|SyncName|Mode"
// and is answered "Connected". Per game and sync name the server then numbers the abilities,
// entities, pets and group members that the clients announce, tells every client of that name the
// numbers (a client that joins later gets all of them), forwards the log lines to the other clients
// of that name and tells them all how many are connected.
using System;
using System.Collections.Generic;
using DataTransfer.Server;
using GuildStats_Shared_All;

namespace StubServers
{
    public class LogSyncServer
    {
        class SyncGroup
        {
            public List<int> Clients = new List<int>();
            public Dictionary<string, int> Abilities = new Dictionary<string, int>();
            public Dictionary<string, int> Entities = new Dictionary<string, int>();
            public List<string> Numbers = new List<string>();
        }

        DTServer gServer;
        Dictionary<string, SyncGroup> gGroups = new Dictionary<string, SyncGroup>();
        Dictionary<int, SyncGroup> gClientGroup = new Dictionary<int, SyncGroup>();

        public void Start(string IP, int Port)
        {
            gServer = new DTServer(true);
            gServer.UseCompression = true;
            // The names are sent with '¤' between them.
            gServer.UseUTF8Strings = true;
            // Clients send only while their log grows, so a quiet raid is not cut off.
            gServer.MaxIdleTime = 3600;
            gServer.cbOnConnect = (ClientID, EndPoint) => { };
            gServer.cbOnDisconnect = (ClientID, EndPoint) => Leave(ClientID);
            gServer.cbOnError = (ClientID, Error) => { };
            gServer.cbDataRecived = Received;
            gServer.ListenForConnections(IP, Port);
        }

        public void Stop()
        {
            gServer.CloseConnection();
        }

        void Received(int ClientID, byte[] Data)
        {
            string Message = gServer.GetStringFromBytes(Data);
            lock (this)
            {
                SyncGroup Group;
                if (!gClientGroup.TryGetValue(ClientID, out Group))
                {
                    Join(ClientID, Message.Split('|'));
                    return;
                }

                List<string> ToAll = new List<string>();
                List<string> ToSender = new List<string>();
                List<string> ToOthers = new List<string>();
                foreach (string Item in Message.Split('|'))
                {
                    if (Item.Length == 0)
                        continue;
                    string Text = Item.Substring(1);
                    string Number = null;
                    switch ((eMsgType)(Item[0] - '0'))
                    {
                        case eMsgType.AddAbility:
                            Number = "0" + GetNumber(Group.Abilities, Text) + "¤" + Text;
                            break;
                        case eMsgType.AddEntity: // Name[Type]
                            Number = "1" + GetNumber(Group.Entities, Text.Substring(0, Text.LastIndexOf('['))) + "¤" + Text;
                            break;
                        case eMsgType.AddEntityWithOwner: // Pet¤Owner, the owner announced before
                            string[] PetAndOwner = Text.Split('¤');
                            int Owner;
                            if (PetAndOwner.Length == 2 && Group.Entities.TryGetValue(PetAndOwner[1], out Owner))
                                Number = "3" + GetNumber(Group.Entities, PetAndOwner[0] + " (" + PetAndOwner[1] + ")") + "¤" + PetAndOwner[0] + "¤" + Owner;
                            break;
                        case eMsgType.AddRaidMember:
                            Number = "4" + GetNumber(Group.Entities, Text) + "¤" + Text;
                            // The announcer is told the group's members again, as its parser
                            // empties the raid list when it finds its own player.
                            ToSender.AddRange(Group.Numbers.FindAll(Known => Known[0] == '4'));
                            break;
                        case eMsgType.AddLogLine:
                            ToOthers.Add(Item);
                            break;
                    }
                    if (Number == null)
                        continue;
                    if (Group.Numbers.Contains(Number))
                    {
                        ToSender.Add(Number);
                    }
                    else
                    {
                        Group.Numbers.Add(Number);
                        ToAll.Add(Number);
                    }
                }

                // The numbers go first, so every client knows them before a line that uses them.
                foreach (int ID in Group.Clients.ToArray())
                {
                    List<string> Out = new List<string>(ToAll);
                    Out.AddRange(ID == ClientID ? ToSender : ToOthers);
                    if (Out.Count > 0)
                        gServer.SendString(ID, string.Join("|", Out));
                }
            }
        }

        static int GetNumber(Dictionary<string, int> List, string Name)
        {
            int Number;
            if (!List.TryGetValue(Name, out Number))
            {
                Number = List.Count;
                List.Add(Name, Number);
            }
            return Number;
        }

        void Join(int ClientID, string[] Hello)
        {
            if (Hello.Length < 5 || Hello[1] != "LogSync")
                return;

            // A client without a sync name gets a new one.
            string SyncName = Hello[3];
            string Reply = "Connected";
            if (SyncName == "NewRandomID")
            {
                SyncName = Guid.NewGuid().ToString("N").Substring(0, 8);
                Reply += "|" + SyncName;
            }

            SyncGroup Group;
            if (!gGroups.TryGetValue(Hello[0] + "|" + SyncName, out Group))
            {
                Group = new SyncGroup();
                gGroups.Add(Hello[0] + "|" + SyncName, Group);
            }
            Group.Clients.Add(ClientID);
            gClientGroup.Add(ClientID, Group);

            gServer.SendString(ClientID, Reply);
            if (Group.Numbers.Count > 0)
                gServer.SendString(ClientID, string.Join("|", Group.Numbers));
            SendClientCount(Group);
        }

        void Leave(int ClientID)
        {
            lock (this)
            {
                SyncGroup Group;
                if (!gClientGroup.TryGetValue(ClientID, out Group))
                    return;
                gClientGroup.Remove(ClientID);
                Group.Clients.Remove(ClientID);
                SendClientCount(Group);
            }
        }

        void SendClientCount(SyncGroup Group)
        {
            foreach (int ID in Group.Clients.ToArray())
                gServer.SendString(ID, (int)eMsgType.LogSyncClients + Group.Clients.Count.ToString());
        }
    }
}
