/*
 * Keeps the local combat log in step with a remote log server over a DTClient connection, both
 * sending local lines and taking in lines from other clients. Connect resets all sync state and
 * opens the connection, OnConnect sends the handshake, and the first reply decides whether the
 * version is accepted. The caller then calls SyncLogs repeatedly: it walks stored lines from
 * gLastSyncedIndex, turns local ability and entity indices into the server's indices held in
 * gEntityList and gAbilityList, asks for any missing ones, and holds lines back until the answers
 * arrive. Outgoing items are strings with a one-digit type prefix, each ended by '|'.
 * OnRecievedData splits the server's replies, ParseRecivedLine fills the server-index lists, and
 * received lines are mapped back to local indices, sorted by time and added to LogStorage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameLogParser.LogUtilities;
using GameLogParser.AoC;
using GuildStats_Shared_All;
using GameLogParser.Lists;
using GameLogParser.Parser.WoW;
using DataTransfer.Client;
using DataTransfer;


namespace GameLogParser.Parser
{
    public class LogSyncerClient : IDisposable
    {
        /// <summary>
        /// Created in Connect, so Connected and SyncLogs need Connect to have been called first.
        /// </summary>
        DTClient gDTClient;
        string gServerIP;
        int gServerPort;
        string gLogSyncName;
        /// <summary>
        /// Set from the server's LogSyncClients message; stays 0 until one arrives.
        /// </summary>
        int gClientCount;
        string gClientVersion;
        /// <summary>
        /// Set when the server answers VersionOutDated; while set, Connect returns at once, which
        /// also stops the auto-reconnect in SyncLogs.
        /// </summary>
        bool gBlockReconnect;

        /// <summary>
        /// Index of the last line sent; each SyncLogs pass starts scanning from here, and the line
        /// at this index is skipped again because it already carries SyncedRemote.
        /// </summary>
        int gLastSyncedIndex;
        /// <summary>
        /// False until the server accepts the handshake; while false, every incoming message is
        /// read as a handshake reply and not as sync data.
        /// </summary>
        bool gConnectionSetupCorrectly;
        bool gDataWaitingToBeSynced;
        /// <summary>
        /// Counts lines this client has sent since construction; it is not reset by Connect.
        /// </summary>
        int  gLogLinesSent;

        LogStorage gLogStorage;

        /// <summary>
        /// Local ability indices whose names were already sent to the server and are waiting for
        /// the server's index, so each is requested once.
        /// </summary>
        List<int> gAbilitiesBeingSynced;
        /// <summary>
        /// Entities already requested from the server; SyncEntityInformation uses it to avoid
        /// sending the same request twice.
        /// </summary>
        List<stEntityInfo> gEntityBeingSynced;
        /// <summary>
        /// Group members already sent to or received from the server, so neither side gets the same
        /// member twice.
        /// </summary>
        List<stEntityInfo> gRaidListSynced;
        /// <summary>
        /// Lines from one received batch, collected so they can be sorted by time before being
        /// added to gLogStorage.
        /// </summary>
        List<stLogItem> gLogListBuffer;

        /// <summary>
        /// Mirror of the server's entity list: items are stored at the index the server gave them,
        /// so a position here is the index used on the wire.
        /// </summary>
        NPCList gEntityList;
        /// <summary>
        /// Mirror of the server's ability list, filled the same way from AddAbility replies.
        /// </summary>
        AbilityList gAbilityList;

        /// <summary>
        /// Collects all outgoing items of one SyncLogs pass so they go out in a single SendString.
        /// </summary>
        StringBuilder gMsgSendBuffer;

        eClientSyncMode gClientSyncMode;

        DateTime gLastRaidMemberTimeInCombat;
        /// <summary>
        /// Latest combat time with a group member seen while processing received lines; it is only
        /// published through the event when it is later than gLastRaidMemberTimeInCombat.
        /// </summary>
        DateTime gLastRaidMemberTimeInCombatTemp;

        /// <summary>
        /// Stays DateTime.MinValue until the first send or receive; SyncLogs only tries to
        /// reconnect after this has been set.
        /// </summary>
        DateTime gLastSuccessFullDataTransfer;

        private event SyncStatusUpdate eventSyncStatus;

        private event LastRaidMemberTimeInCombat eventLastRaidMemberTimeInCombat;

        bool gClientOutdated;


        #region Init
        /// <summary>
        /// Only creates the tracking lists; the mirror lists, send buffer and DTClient are created
        /// by Connect.
        /// </summary>
        public LogSyncerClient(LogStorage iLogStorage)
        {
            gEntityBeingSynced = new List<stEntityInfo>();
            gAbilitiesBeingSynced = new List<int>();
            gRaidListSynced = new List<stEntityInfo>();
            gLogListBuffer = new List<stLogItem>();
            gLogStorage = iLogStorage;
        }
        #endregion Init

        #region External Prop

        public bool ClientOutDated
        {
            get { return gClientOutdated; }
        }

        #endregion External Prop

        #region External Methods

        public void Connect(string LogSyncName, string ClientVersion, bool SendAndRecive)
        {
            // A server that reported this version as outdated blocks any later connect attempt.
            if (gBlockReconnect == true)
            {
                return;
            }
            //Set Sync Type to Send           
            if (SendAndRecive == true)
            {
                gClientSyncMode = eClientSyncMode.SendAndReceive;
            }
            else
            {
                gClientSyncMode = eClientSyncMode.ReceiveOnly;
            }

            // Must be preceded by assigning cbStatusChange: the event is invoked without a null
            // check here and in every callback.
            ErrorLoggerRedirector.cbStateMessage("Connecting Log sync");
            //Reset values
            gConnectionSetupCorrectly = false;
            // Scanning restarts from the first stored line because the new server session has
            // empty mirror lists and needs all names requested again.
            gLastSyncedIndex = 0;
            gEntityBeingSynced.Clear();
            gAbilitiesBeingSynced.Clear();
            gRaidListSynced.Clear();
            gLogListBuffer.Clear();

            gLogStorage.ResetLogSyncFilters();

            eventSyncStatus(eSyncerStatusUpdate.Connecting, "");
            //Setup server information
            gServerIP = "logserver.example";
            gServerPort = 4806;
            gLogSyncName = LogSyncName;
            gClientVersion = ClientVersion;



            //Create a empty list used to create our remote list that we figgure out from since we send only index over the wire
            gEntityList = new NPCList();
            // The mirror list must match the server's list index for index, so names are kept
            // plain and no static entries are mixed in.
            gEntityList.ShowOwnerEntityInPetName = false;
            gEntityList.AllowUseOfStaticLists = false;

            gAbilityList = new AbilityList();    
            gMsgSendBuffer = new StringBuilder();

            // The handler of an earlier Connect is taken off first, so a reconnect leaves one.
            EntityLists.gRaidList.cbPartyMemberAdded -= new RaidList.dPartyMemberAdded(cbPartyMemberAdded);
            EntityLists.gRaidList.cbPartyMemberAdded += new RaidList.dPartyMemberAdded(cbPartyMemberAdded);

            if (gDTClient != null)
            {
                gDTClient = null;
            }
            // Callbacks are wired before Connect so OnConnect can send the handshake as soon as
            // the link is up.
            gDTClient = new DTClient();
            gDTClient.cbOnConnect = new DTClient.OnConnectDisconnect(OnConnect);
            gDTClient.cbDataRecived = new DTClient.DataRecived(OnRecievedData);
            gDTClient.cbOnError = new DTClient.OnError(OnTransferError);
            gDTClient.cbOnDisconnect = new DTClient.OnConnectDisconnect(OnDisconnect);
            gDTClient.Connect(gServerIP, gServerPort);
        }

        /// <summary>
        /// Raised by the shared group list when a member joins; the member is queued and goes out
        /// with the next SyncLogs send.
        /// </summary>
        void cbPartyMemberAdded(stEntityInfo EventInfo)
        {
            string EntName = EntityLists.GetEntityName(EventInfo);
            SyncRaidMember(EventInfo, ref EntName);     
        }


        public eClientSyncMode ClientSyncMode
        {
            get { return gClientSyncMode; }
        }

        /// <summary>
        /// The getter and setter replace the whole delegate, so assigning it drops any earlier
        /// handler.
        /// </summary>
        public SyncStatusUpdate cbStatusChange
        {
            get { return eventSyncStatus; }
            set { eventSyncStatus = value; }
        }

        public LastRaidMemberTimeInCombat cbLastRaidMemberTimeInCombat
        {
            get { return eventLastRaidMemberTimeInCombat; }
            set { eventLastRaidMemberTimeInCombat = value; }
        }
        /// <summary>
        /// The rate logs are send too to the Log server is limited to a set amount of lines per transfer 
        /// this property returns true if there is more avail to send.
        /// </summary>
        public bool DataWaitingToBeSent
        {
            get { return gDataWaitingToBeSynced; }
        }

        public bool Connected
        {
            get { return gDTClient.Connected; }
        }

        public int ClientCount
        {
            get { return gClientCount; }
        }

        public string SyncName
        {
            get { return gLogSyncName; }
        }

        /// <summary>
        /// Sends at most one batch per call and returns true when that batch carried new lines or
        /// name requests; the caller is expected to call again while DataWaitingToBeSent is true.
        /// When the link is down it may reconnect instead and returns false.
        /// </summary>
        public bool SyncLogs()
        {
            if (gDTClient.Connected == false)
            {
                //If occured to atleast recived or send data once to the remote log sync we should try to auto reconnect since
                //connections tend to get disconnected often from time to time
                //Max time to reconnect is 5 minutes and min is 2 minuttes;
                if (gLastSuccessFullDataTransfer == DateTime.MinValue)
                {
                    return false;
                }

                Random rnd = new Random();
                // Next(2, 6) returns 2 to 5, and a new value is drawn on each call; for example,
                // 3.5 minutes after the last transfer, a draw of 2 or 3 triggers a reconnect and a
                // draw of 4 or 5 waits.
                int MinutesToReconnect = rnd.Next(2, 6);

                TimeSpan ts = DateTime.Now - gLastSuccessFullDataTransfer;

                // The reconnect keeps the current sync mode and name, so a server-given name from
                // the last handshake is reused.
                if (ts.TotalMinutes > MinutesToReconnect)
                {
                    if (gClientSyncMode == eClientSyncMode.ReceiveOnly)
                    {
                        Connect(this.gLogSyncName, gClientVersion, false);
                    }
                    else
                    {
                        Connect(this.gLogSyncName, gClientVersion, true);
                    }
                }

                return false; 
            }
            int LogCount = gLogStorage.Logs.Count;
            bool DataBeingSentOut = false;
            // Nothing new since the last sent line, so no send happens even if group members are
            // queued.
            if (gLastSyncedIndex >= LogCount)
            {
                return DataBeingSentOut;
            }
            bool MiscDataToBeSent = false;
            gDataWaitingToBeSynced = false;
            // The local player is sent first as a group member once per connection, since
            // gRaidListSynced is cleared by Connect.
            if (gRaidListSynced.Count == 0)
            {
                stEntityInfo RaidMem = gLogStorage.CurrentPlayer;
                string RaidMemName = EntityLists.GetEntityName(RaidMem);
                SyncRaidMember(RaidMem, ref RaidMemName);
            }

            for (int Index = gLastSyncedIndex; Index < LogCount; Index++)
            {
                // Checked before each line, limiting a batch to about 253 × 1024 = 259,072
                // characters; the items of one line can push it slightly past that, and the rest
                // waits for the next call.
                if (gMsgSendBuffer.Length > (253 * 1024))
                {                   
                    gDataWaitingToBeSynced = true;
                    break;
                }
                stLogItem LogItem = gLogStorage.Logs[Index];

                // Lines received from the server carry SyncedRemote too, so they are never echoed
                // back.
                if (LogItem.ExtraInfo.HasFlag(eExtraInfo.SyncedRemote) == false)
                {
                    if (LogItem.AbilityNameIndex != -1)
                    {
                        string AbilityName = EntityLists.gAbilityList.GetAbilityName(LogItem.AbilityNameIndex);
                        // Looks the name up in the server mirror with no add, so -1 means the
                        // server has not yet given this ability an index.
                        int AbilityNameIndex = gAbilityList.GetAbilityIndex(ref AbilityName, false);
                        if (AbilityNameIndex == -1)
                        {
                            //EntityType 0 is ability
                            // Still waiting for the server's index: this and all later lines are
                            // held back until it comes.
                            if (gAbilitiesBeingSynced.IndexOf(LogItem.AbilityNameIndex) != -1)
                            {
                                MiscDataToBeSent = true;
                                continue;
                            }
                            gAbilitiesBeingSynced.Add(LogItem.AbilityNameIndex);
                            MiscDataToBeSent = true;
                            DataBeingSentOut = true;
                            int EntityType = 0;
                            // Ability request: type digit 0 followed by the name; the server
                            // answers with an AddAbility reply holding its index.
                            string MessageBuffer = EntityType.ToString() + AbilityName;
                            AddMessageToSendBuffer(ref MessageBuffer);
                        }
                        else
                        {
                                                      
                            // The line to be sent now carries the server's ability index instead
                            // of the local one.
                            LogItem.AbilityNameIndex = AbilityNameIndex;
                        }
                    }

                    if (LogItem.Attacker.EntType != eEntityType.None)
                    {
                        string EntityName = EntityLists.GetEntityName(LogItem.Attacker);

                        // Looks the name up in the server mirror, so a hit gives the index the
                        // server knows this entity by.
                        int EntityNameIndex = GetIndexInLocalList(EntityName);
                        if (EntityNameIndex == -1)
                        {                         
                            // A true result means a request was queued now; a false one means it
                            // is already pending, yet the line is still held back by
                            // MiscDataToBeSent.
                            if (SyncEntityInformation(LogItem.Attacker, ref EntityName) == true)
                            {
                                DataBeingSentOut = true;
                                gDataWaitingToBeSynced = true;
                            }
                            MiscDataToBeSent = true;
                        }
                        else
                        {
                            // The entity is now sent as a bare server index with type Unkown; the
                            // receiving side resolves it through its own mirror by index.
                            LogItem.Attacker.EntIndex = EntityNameIndex;
                            LogItem.Attacker.EntType = eEntityType.Unkown;
                        }
                    }

                    
                    if (LogItem.Victim.EntType != eEntityType.None)
                    {
                        string EntityName = EntityLists.GetEntityName(LogItem.Victim);

                        int EntityNameIndex = GetIndexInLocalList(EntityName);
                        if (EntityNameIndex == -1)
                        {                         
                            if (SyncEntityInformation(LogItem.Victim, ref EntityName) == true)
                            {
                                DataBeingSentOut = true;
                                gDataWaitingToBeSynced = true;
                            }
                            MiscDataToBeSent = true;
                        }
                        else
                        {
                            LogItem.Victim.EntIndex = EntityNameIndex;
                            LogItem.Victim.EntType = eEntityType.Unkown;
                        }                       
                    }

                    // Once any earlier line in this pass is waiting for a name, MiscDataToBeSent
                    // stays true, so line order on the server follows local order.
                    if (LogItem.ExtraInfo.HasFlag(eExtraInfo.SyncedRemote) == false && MiscDataToBeSent == false)
                    {
                        gLogLinesSent++;
                        DataBeingSentOut = true;                      
                        LogItem.ExtraInfo += 4; //SyncedRemote
                        
                        int Type = 2;
                        // Log line item: type digit 2 followed by the line's own string form, with
                        // server indices already filled in.
                        string Line = Type.ToString() + LogItem.ToString();
                        AddMessageToSendBuffer(ref Line);
                        gLastSyncedIndex = Index;

                        //List is only used as a temp buffer
                        LogItem = gLogStorage.Logs[Index];
                        LogItem.ExtraInfo += 4; //SyncedRemote
                        gLogStorage.Logs[Index] = LogItem;
                    }
                }
            }
            // Even a pass with no buffer overflow reports more data while fewer lines have been
            // sent than the store holds, so the caller keeps calling.
            if (gDataWaitingToBeSynced == false && gLogLinesSent < gLogStorage.Logs.Count)
            {
                gDataWaitingToBeSynced = true;
            }            
            // A group member queued by cbPartyMemberAdded goes out even when no line or new name
            // needs sending.
            if (DataBeingSentOut == true || gMsgSendBuffer.Length > 0)
            {             
                eventSyncStatus(eSyncerStatusUpdate.SendingData, "");
                gLastSuccessFullDataTransfer = DateTime.Now;
                // The whole batch goes out in one string, and gLastSuccessFullDataTransfer is set
                // at send time, which keeps the reconnect timer from firing right after a send.
                gDTClient.SendString(gMsgSendBuffer.ToString());
                gMsgSendBuffer.Remove(0, gMsgSendBuffer.Length);
                if (gDataWaitingToBeSynced == false && MiscDataToBeSent == false)
                {
                    eventSyncStatus(eSyncerStatusUpdate.SendingComplete, "");
                }
                else
                {
                    // Name requests are out but their lines are still held, so the caller is told
                    // to call again after the replies arrive.
                    gDataWaitingToBeSynced = true;
                }
            }
       
            return DataBeingSentOut;
        }

        /// <summary>
        /// Finds an entity's server index by name. Names of the form "Pet (Owner)" are split: "Wolf
        /// (Bob)" gives "Wolf" and, from index 6 for 10 - 1 - 6 = 3 characters, "Bob"; the owner is
        /// found first, then the pet is found by a linear scan for an item with that owner index
        /// and pet name.
        /// </summary>
        private int GetIndexInLocalList(string EntityName)
        {
            int PetSpliIndex = EntityName.IndexOf(" (");
            if (PetSpliIndex != -1)
            {
                string PetName = EntityName.Substring(0, PetSpliIndex);
                PetSpliIndex += " (".Length; //Lend length of split code
                string OwnerName = EntityName.Substring(PetSpliIndex, EntityName.Length - 1 - PetSpliIndex);

                int OwnerIndex = gEntityList.GetItemIndex(ref OwnerName, OwnerName.GetHashCode(), false);

                if (OwnerIndex == -1)
                {
                    // With no known owner the pet can't be matched, so the caller will request the
                    // owner and the pet.
                    return -1;
                }

                for (int i = 0; i < gEntityList.Count; i++)
			    {
                    stEntityNPC EntNPC = gEntityList.GetItem(i);
                    if (EntNPC.OwnerEntity.EntIndex == OwnerIndex && EntNPC.Name == PetName)
                    {
                        return i;
                    }
			    }

                return -1;
            }
            // Names without " (" are looked up directly by name and hash, without adding.
            int RemIndex = gEntityList.GetItemIndex(ref EntityName, EntityName.GetHashCode(), false);
            return RemIndex;
        }
        /// <summary>
        /// SyncEntityInformation retuns false if the process has been completed
        /// </summary>
        bool SyncEntityInformation(stEntityInfo EntInfo, ref string EntName)
        {
            // Already requested, so nothing is queued and false is returned; otherwise a request
            // is queued and true is returned.
            if (gEntityBeingSynced.IndexOf(EntInfo) != -1)
            {
                return false;
            }
            
            bool RequestLarger = false;
            // Pets with a known owner are sent with the owner's name so the server can link them;
            // pets without a known owner fall through and are sent as plain entities.
            if (EntInfo.EntType == eEntityType.Pet)
            {
                stEntityInfo EntInfoOwner = EntityLists.gNPCList.GetOwnerEntity(EntInfo);
                if (EntInfoOwner.EntType != eEntityType.None)
                {
                    string OwnerEntitiyName = EntityLists.GetEntityName(EntInfoOwner);
                    //ownerdbindex can be changed by get sync info
                    if (gEntityBeingSynced.IndexOf(EntInfoOwner) == -1)
                    {
                        // The owner's request is queued before the pet's, so the server can
                        // resolve the owner name when it handles the pet item.
                        SyncEntityInformation(EntInfoOwner, ref OwnerEntitiyName);
                        RequestLarger = true;
                    }

                    int Split = EntName.IndexOf(" (");
                    if (Split != -1)
                    {
                        // EntName is passed by reference, so the caller's copy also loses the "
                        // (Owner)" suffix.
                        EntName = EntName.Remove(Split);
                    }

                    gEntityBeingSynced.Add(EntInfo);
                    int EntityType = 3;
                    // Pet item: type digit 3, pet name, the '¤' separator, then the owner's name.
                    string MessageBuffer = EntityType.ToString() + EntName + "¤" + OwnerEntitiyName; 
                    AddMessageToSendBuffer(ref MessageBuffer);
                    RequestLarger = true;
                    return RequestLarger;
                }
            }
            gEntityBeingSynced.Add(EntInfo);
            // Entity item: type digit 1, the name, then the entity type's enum name in square
            // brackets, which the server echoes back in AddEntity replies.
            string Message = 1.ToString() + EntName + "[" + EntInfo.EntType + "]";
            AddMessageToSendBuffer(ref Message);
            RequestLarger = true;
            return RequestLarger;
        }


        /// <summary>
        /// Queues a group member once per connection: type digit 4 followed by the name; entries in
        /// gRaidListSynced, including those received from the server, are skipped.
        /// </summary>
        private void SyncRaidMember(stEntityInfo EntInfo, ref string EntName)
        {
            if (gRaidListSynced.Contains(EntInfo))
            {
                return;
            }
            gEntityBeingSynced.Add(EntInfo);
            int EntityType = 4;
            string MessageBuffer = EntityType.ToString() + EntName;
            AddMessageToSendBuffer(ref MessageBuffer);
            gRaidListSynced.Add(EntInfo);
        }
        /// <summary>
        /// Need to check for null value since its not suppose to be there
        /// so while DLL tries to add logitams object might be set to null
        /// externaly but parser are still referencing them (shouldent really
        /// be possible but due to 1 minutte check loop running same time as log syncer
        /// it might be possible
        /// </summary>
        public void Dispose()
        {
            // After this call every list field is null, so the object can't be connected or synced
            // again; a new instance is needed.
            EntityLists.gRaidList.cbPartyMemberAdded -= new RaidList.dPartyMemberAdded(cbPartyMemberAdded);
            if (gDTClient != null && gDTClient.Connected == true)
            {
                gDTClient.CloseConnection();
            }
            if (gAbilitiesBeingSynced != null)
            {
                gAbilitiesBeingSynced.Clear();
            }
            if (gEntityBeingSynced != null)
            {
                gEntityBeingSynced.Clear();
            }
            if (gRaidListSynced != null)
            {
                gRaidListSynced.Clear();
            }
            if (gEntityList != null)
            {
                gEntityList.Clear();
            }
            if (gAbilityList != null)
            {
                gAbilityList.Clear();
            }
            if (gLogListBuffer != null)
            {
                gLogListBuffer.Clear();
            }

            gLogListBuffer = null;
            gRaidListSynced = null;
            gEntityBeingSynced = null;
            gAbilitiesBeingSynced = null;
            gEntityList = null;
            gAbilityList = null;           
        }

        #endregion External Methods

        #region Helpers

        /// <summary>
        /// Every outgoing item is ended by '|', which is also the separator OnRecievedData splits
        /// incoming messages on.
        /// </summary>
        private void AddMessageToSendBuffer(ref string buffer)
        {
            gMsgSendBuffer.Append(buffer);
            gMsgSendBuffer.Append("|");
        }

        #endregion Helpers

        #region Callbacks

        /// <summary>
        /// Handshake sent as soon as the link is up: game, the LogSync keyword, client version,
        /// sync name and the numeric sync mode, all separated by '|'.
        /// </summary>
        void OnConnect()
        {
            eventSyncStatus(eSyncerStatusUpdate.Connected, "");
            if (String.IsNullOrEmpty(gLogSyncName))
            {
                // A fixed name is sent when none is set; the server can reply with
                // "Connected|name" to assign another one.
                gLogSyncName = "NewRandomID";
            }

            gDTClient.SendString(DllSettings.Game + "|LogSync|" + gClientVersion + "|" + gLogSyncName + "|" + (int)gClientSyncMode);
        }
        void OnDisconnect()
        {
            // A dropped link is reported as an error; SyncLogs reconnects later once a transfer
            // has happened.
            eventSyncStatus(eSyncerStatusUpdate.Error, "");
        }
        void OnTransferError(stTransferError TheError)
        {
            eventSyncStatus(eSyncerStatusUpdate.Error, TheError.UserInformation);
            switch (TheError.Details)
            {
                case eErrorType.UnknownError:
                    break;
                case eErrorType.MessageError:
                    break;
                case eErrorType.ConnectionClosed:
                    break;
                case eErrorType.NotAllCallbacksSetup:
                    break;
                case eErrorType.TimeOut:
                    break;
                case eErrorType.ClientToSlow:
                    break;
                case eErrorType.PortAlreadyInUse:
                    break;
                case eErrorType.NicIndexNotValid:
                    break;
                case eErrorType.NotValidClientID:
                    break;
                case eErrorType.ClientIdleToLong:
                    break;
                case eErrorType.ConnectionRefused:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs in two phases: until gConnectionSetupCorrectly is set, a message is only read as a
        /// handshake reply; after that, each '|'-separated item is parsed as sync data, and the
        /// batch's log lines are added to storage at the end.
        /// </summary>
        void OnRecievedData(byte[] RecData)
        {
            // Any reply, even an empty one, counts as a transfer for the reconnect timer in
            // SyncLogs.
            gLastSuccessFullDataTransfer = DateTime.Now;
            eventSyncStatus(eSyncerStatusUpdate.ReciveData, "");
            int RecLength = RecData.Length;
            if (RecLength == 0)
            {
                return;
            }

            string Message = gDTClient.GetStringFromBytes(RecData);
            if (gConnectionSetupCorrectly == false)
            {
                //When correct version the log syncer reply with a connected meesage so we check if it starts with the connected
                //meesage so we can not ignore the case if other messages are append then allow it
                switch (Message)
                {
                    case "Connected":
                        //if version message are reply late after connect for some reason we wan't to 
                        //The block reconnect is there just to prevent old client that gets corrupted to enumerate the version
                        //check causing server to block the client
                        gClientOutdated = false;
                        gBlockReconnect = false;
                        gConnectionSetupCorrectly = true;
                        eventSyncStatus(eSyncerStatusUpdate.Connected, "");
                        break;
                    case "VersionOutDated":
                        gClientOutdated = true;
                        // An outdated client is cut off below and Connect will refuse to run again
                        // for this instance.
                        gBlockReconnect = true;
                        eventSyncStatus(eSyncerStatusUpdate.ClientOutDated, "");
                        break;
                    default:
                        break;
                }

                // A reply of "Connected|name" both accepts the connection and hands out the sync
                // name to use from now on.
                if (Message.StartsWith("Connected|"))
                {
                    Message = Message.Remove(0, "Connected|".Length);
                    gLogSyncName = Message;
                    gConnectionSetupCorrectly = true;
                    eventSyncStatus(eSyncerStatusUpdate.Connected, "");
                }

                if (gBlockReconnect == true)
                {
                    try
                    {
                        gDTClient.CloseConnection();
                    }
                    catch
                    {                        
                    }
                }
                // Any other content in a handshake-phase message is not parsed as data.
                return;
            }
            string[] LogItems = Message.Split('|');
            string LogSyncInfo = null;
            bool ErrorOccured = false;
            for (int LogItemsIndex = 0; LogItemsIndex < LogItems.Length; LogItemsIndex++)
            {
                //Parse each line send
                eMsgType MessageType;

                try
                {
                    // The type is the first character only, so type values must stay single
                    // digits; an item that is empty or has a non-digit first character is reported
                    // and skipped while the rest of the message is still parsed.
                    string MessageTypeStr = LogItems[LogItemsIndex].Substring(0, 1);
                    MessageType = (eMsgType)Int32.Parse(MessageTypeStr);
                    LogSyncInfo = LogItems[LogItemsIndex].Remove(0, 1);
                }
                catch(System.Exception e)
                {
                    ErrorLoggerRedirector.AddReport(e, LogItems[LogItemsIndex]);
                    continue;
                }

                try
                {
                    ParseRecivedLine(MessageType, LogSyncInfo);
                }
                catch(System.Exception e)
                {
                    ErrorLoggerRedirector.AddReport(e, LogSyncInfo);
                    ErrorOccured = true;
                    // A failure while applying an item stops the whole message, and the connection
                    // is closed below.
                    break;
                }
            }

            if (ErrorOccured)
            {
                ErrorLoggerRedirector.cbStateMessage("Closing Logsync because of error");
                try
                {
                    gDTClient.CloseConnection();
                }
                catch 
                {                  
                }
              
                return;
            }

            // Group-member combat time from this batch is published only when it moves forward.
            if (gLastRaidMemberTimeInCombatTemp > gLastRaidMemberTimeInCombat)
            {
                gLastRaidMemberTimeInCombat = gLastRaidMemberTimeInCombatTemp;
                eventLastRaidMemberTimeInCombat(gLastRaidMemberTimeInCombat);
            }
            // Lines from other clients can arrive out of time order, so they are sorted before
            // being added.
            gLogListBuffer.Sort(LogStorage.SortLogListBasedOnTime);

            // Small batches are added one by one; more than 10 lines use the range add.
            if (gLogListBuffer.Count <= 10)
            {
                for (int i = 0; i < gLogListBuffer.Count; i++)
                {
                    gLogStorage.AddLogItemWithTimeCheck(gLogListBuffer[i]);
                }
            }
            else
            {
                gLogStorage.AddRangeLogItemWithTimeCheck(gLogListBuffer.ToArray());
            }           

            gLogListBuffer.Clear();
            // The buffer is emptied for the next message, and its memory is released once it has
            // grown past 500 entries.
            if (gLogListBuffer.Capacity > 500)
            {
                gLogListBuffer.TrimExcess();
            }

            eventSyncStatus(eSyncerStatusUpdate.ReciveComplete, "");
        }

        /// <summary>
        /// Applies one server item of the form type digit plus payload. Index-bearing payloads
        /// start with the server index, then '¤'. Mirror lists are filled at those indices so later
        /// log lines can be mapped back, and the matching local lists are updated too. An unknown
        /// type throws, which closes the connection in OnRecievedData.
        /// </summary>
        void ParseRecivedLine(eMsgType MsgType, string Line)
        {           
            switch (MsgType)
            {
                case eMsgType.AddAbility:
                    {
                        int SplitPoint = Line.IndexOf('¤');
                        if (SplitPoint == -1)
                        {
                            return;
                        }
                        string AbilityName = Line.Substring(SplitPoint + 1);
                        // An ability already in the mirror is not added again.
                        int RemoteIndex = gAbilityList.GetAbilityIndex(ref AbilityName, false);
                        if (RemoteIndex != -1)
                        {
                            return;
                        }
                        
                        string IndexStr = Line.Substring(0, SplitPoint);
                        int ReletiveIndex = Int32.Parse(IndexStr);

                        stAbility TheAbility = new stAbility();
                        TheAbility.AbilityType = eAbilityType.Unkown;
                        TheAbility.DamageType = eDamageType.Unkown;
                        TheAbility.Name = AbilityName;

                        gAbilityList.AddItem(TheAbility, ReletiveIndex);
                        // Called with true on the global list so the name exists there when
                        // GetLocalAbilityIndex later maps a received line's ability.
                        EntityLists.gAbilityList.GetAbilityIndex(ref TheAbility.Name, true);
                    }
                    break;
                case eMsgType.AddRaidMember:
                    {
                         //AddEntity with type 0 is owner entity to remap we need to check the entity type
                        //because sometimes the sync can be a bit out of sync that if team members are added while. 
                        //joining a coalition etc, then that can cause that the remote team sync server are given the partymember before it knows everything 
                        //about the add entity
                        //The solutions that remote sync server work with should usully be that
                        //On logsync start you get all players + raidmembers for current on going battle due to log rollover
                        int SplitPoint = Line.IndexOf('¤');
                        if (SplitPoint == -1)
                        {
                            return;
                        }
                        string IndexStr = Line.Substring(0, SplitPoint);
                        int ReletiveIndex = Int32.Parse(IndexStr);

                        string OwnerName = Line.Substring(SplitPoint + 1);
                        int OwnerNameHashCode = OwnerName.GetHashCode();

                        stEntityNPC Ent = new stEntityNPC();
                        Ent.EntityType = eEntityType.Unkown;
                        Ent.Name = OwnerName;
                        Ent.NameHash = OwnerNameHashCode;
                        Ent.OwnerEntity.EntType = eEntityType.None;

                        // The member is stored in the mirror at the server's index with no owner,
                        // so log lines that refer to it by index resolve.
                        gEntityList.AddItem(Ent, ReletiveIndex);

                        stEntityInfo GSEntSelf = EntityLists.GetEntityInformation(ref OwnerName, OwnerNameHashCode, false);

                        //What can happen it that the entity is knwon to be a human
                        //So my thinking was that raid members are only humans so they can be matched correctly
                        //but thats not the case since parsers do build a human list on the fly and then that gets
                        //remaped to a NPC list.. 
                        if (GSEntSelf.EntType != eEntityType.Human && GSEntSelf.EntType != eEntityType.None)
                        {
                            // A member known locally under another type is moved to the human
                            // list, and ChangeEntityType updates stored lines that refer to the
                            // old entry.
                            int ItemIndex = EntityLists.gHumanList.GetItemIndex(ref OwnerName, OwnerNameHashCode, true);
                            stEntityInfo EntNew = new stEntityInfo(ItemIndex, eEntityType.Human);
                            gLogStorage.ChangeEntityType(GSEntSelf, EntNew);
                            GSEntSelf = EntNew;
                        }
                        else if (GSEntSelf.EntType == eEntityType.Human || GSEntSelf.EntType == eEntityType.None)
                        {
                            int ItemIndex = EntityLists.gHumanList.GetItemIndex(ref OwnerName, OwnerNameHashCode, true);
                            stEntityInfo EntNew = new stEntityInfo(ItemIndex, eEntityType.Human);
                            GSEntSelf = EntNew;
                        }

                        //We use it after the ROMADD and stuff so the list is update
                        if (EntityLists.gRaidList.GetItemIndex(GSEntSelf) == -1)
                        {
                            EntityLists.gRaidList.AddItem(GSEntSelf);
                        }

                        //Enables us to find raid members in combat
                        if (gRaidListSynced.Contains(GSEntSelf))
                        {
                            return;
                        }
                        // Recorded so SyncRaidMember will not send this member back to the server.
                        gRaidListSynced.Add(GSEntSelf);
                    }
                    break;
                case eMsgType.AddEntity:
                    {
                        int SplitPoint = Line.IndexOf('¤');
                        if (SplitPoint == -1)
                        {
                            return;
                        }
                        string IndexStr = Line.Substring(0, SplitPoint);
                        int ReletiveIndex = Int32.Parse(IndexStr);
                        // Example "12¤Goblin[NPC]": index 12, '[' found at 6, so the type runs
                        // from 7 up to the ']' at 10, giving "NPC", and the name is the first 6
                        // characters, "Goblin".
                        string NameWithType = Line.Substring(SplitPoint + 1);
                        SplitPoint = NameWithType.IndexOf('[');
                        SplitPoint++;
                        int SplitEndPoint = NameWithType.IndexOf(']', SplitPoint + 1);
                        string EntityType = NameWithType.Substring(SplitPoint, SplitEndPoint - SplitPoint);
                        NameWithType = NameWithType.Substring(0, SplitPoint - 1);

                        int EntityNameHashCode = NameWithType.GetHashCode();
                        //Need to make sure entity is added since AddEntity is used for NPC and players
                        stEntityNPC Ent = new stEntityNPC();
                        Ent.EntityType = GSUtilities.GetEntityTypeFromString(EntityType);
                        Ent.Name = NameWithType;
                        Ent.NameHash = EntityNameHashCode;
                        Ent.OwnerEntity.EntType = eEntityType.None;
                        gEntityList.AddItem(Ent, ReletiveIndex);
                        // Called with true so the entity also exists in the local lists under its
                        // name and type, since GetLocalDBEntityInfo later looks it up there by
                        // name.
                        EntityLists.GetEntityInformation(ref NameWithType, Ent.EntityType, true);
                    }
                    break;
                case eMsgType.AddEntityWithOwner:
                    {
                        //AddEntity with type 0 is owner entity to remap we need to check the entity type
                        //because sometimes the sync can be a bit out of sync that if team members are added while. 
                        //joining a coalition etc, then that can cause that the remote team sync server are given the partymember before it knows everything 
                        //about the add entity
                        //The solutions that remote sync server work with should usully be that
                        //On logsync start you get all players + raidmembers for current on going battle due to log rollover
                        string[] Items = Line.Split('¤');
                        if (Items == null || Items.Length < 3)
                        {
                            return;
                        }
                        int ItemIndex = Int32.Parse(Items[0]);
                        string ItemName = Items[1];
                        int ItemNameHashCode = ItemName.GetHashCode();
                        int ItemOwnerIndex = Int32.Parse(Items[2]);

                        stEntityNPC EntNPC = new stEntityNPC();
                        EntNPC.EntityType = eEntityType.Pet;
                        EntNPC.Name = ItemName;
                        EntNPC.NameHash = ItemNameHashCode;
                        // The owner must already be in the mirror, since its entry is read by its
                        // server index here.
                        EntNPC.OwnerEntity = gEntityList.GetEntInfoItem(ItemOwnerIndex);
                        gEntityList.AddItem(EntNPC, ItemIndex);

                        string ItemOwnerName = gEntityList.GetName(ItemOwnerIndex);
                        //Need to make sure we have the owner up2date with all information
                        stEntityInfo EntOwner = EntityLists.GetEntityInformation(ref ItemOwnerName, ItemOwnerName.GetHashCode(), false);
                        
                        //It actually creates the link..
                        EntityLists.gNPCList.GetItemIndex(ref ItemName, ItemNameHashCode, EntOwner);
                    }
                    break;
                case eMsgType.AddLogLine:                    
                    // The line's entity and ability values are still server indices at this point;
                    // AddLogItem maps them back.
                    GuildStats_Shared_All.stLogItem LogItem = GuildStats_Shared_All.stLogItem.FromString(Line);                
                    AddLogItem(LogItem);
                    break;
                case eMsgType.LogSyncClients:
                    gClientCount = Int32.Parse(Line);
                    break;
                case eMsgType.LogSyncName:
                    // The server can rename the sync session; the name is reused on the next
                    // Connect.
                    gLogSyncName = Line;
                    break;

                default:
                    throw new System.Exception("ParseRecivedLine - " + MsgType + " is not supported");
                case eMsgType.IgnoreFillerMsg:
                    break;
            }
        }

        /// <summary>
        /// Maps a server entity index back to the local entity: the mirror gives the name, and the
        /// local lists are searched by name and hash without adding.
        /// </summary>
        private stEntityInfo GetLocalDBEntityInfo(stEntityInfo SyncEntInfo)
        {
            if (SyncEntInfo.EntType == eEntityType.None)
            {
                return SyncEntInfo;
            }
            string EntName = gEntityList.GetName(SyncEntInfo.EntIndex);

            stEntityInfo EntInfo = EntityLists.GetEntityInformation(ref EntName, EntName.GetHashCode(), false);

            return EntInfo;
        }

        /// <summary>
        /// Checks if number is the same or
        /// creates a new index
        /// </summary>    
        private int GetLocalAbilityIndex(int RemoteAbilityIndex)
        {
            // -1 means the line has no ability and passes through unchanged.
            if (RemoteAbilityIndex == -1)
            {
                return -1;
            }

            string AbilityName = gAbilityList.GetAbilityName(RemoteAbilityIndex);
            int Index = EntityLists.gAbilityList.GetAbilityIndex(ref AbilityName, false);
            if (Index == -1 && RemoteAbilityIndex != -1)
            {
                // Throwing here ends the whole received message and closes the connection.
                throw new System.Exception("Failed to get remote ability index with GetLocalAbilityIndex");
            }
            return Index;
        }

        /// <summary>
        /// Maps a received line to local indices and buffers it for OnRecievedData to sort and
        /// store; every index must fall within the mirror lists or an exception ends the batch. It
        /// returns false in every case.
        /// </summary>
        private bool AddLogItem(stLogItem LogItem)
        {
            // Replacing all flags with SyncedRemote stops SyncLogs from sending the line back, and
            // EncounterID -1 leaves the line not assigned to an encounter.
            LogItem.ExtraInfo = eExtraInfo.SyncedRemote;
            LogItem.EncounterID = -1;

            //Test to fix Log Syyn crash issue with filters not getting remaped and leading to crash (tho it should not be possible...)
            if (LogItem.Attacker.EntIndex >= gEntityList.Count)
            {
                throw new System.Exception("AddLogItem - Got passed item where LogItem.Attacker.EntIndex then Sync server provided list(" + "AIndex: " + LogItem.Attacker.EntIndex + " remote list + " + gEntityList.Count + ")");
            }
            if (LogItem.Victim.EntIndex >= gEntityList.Count)
            {
                throw new System.Exception("AddLogItem - Got passed item where LogItem.Victim.EntIndex then Sync server provided list(" + "VIndex: " + LogItem.Victim.EntIndex + " remote list + " + gEntityList.Count + ")");
            }
            if (LogItem.AbilityNameIndex >= gAbilityList.Count)
            {
                throw new System.Exception("AddLogItem - Got passed item where LogItem.AbilityNameIndex then Sync server provided list(" + "AbilityNameIndex: " + LogItem.AbilityNameIndex + " remote list + " + gAbilityList.Count + ")");
            }

            //Things are remapped in hope that db index are the same
            LogItem.Attacker = GetLocalDBEntityInfo(LogItem.Attacker);
            LogItem.Victim = GetLocalDBEntityInfo(LogItem.Victim);
            LogItem.AbilityNameIndex = GetLocalAbilityIndex(LogItem.AbilityNameIndex);

            // Only combat events involving a group member on either side move the combat-time
            // marker.
            if (AoCLogUtils.IsCombatEvent(LogItem.ActionType))
            {
                if (EntityLists.gRaidList.GetItemIndex(LogItem.Attacker) != -1 ||
                    EntityLists.gRaidList.GetItemIndex(LogItem.Victim) != -1)
                {
                    if (LogItem.LogTime > gLastRaidMemberTimeInCombatTemp)
                    {
                        gLastRaidMemberTimeInCombatTemp = LogItem.LogTime;
                    }
                }
            }
            gLogListBuffer.Add(LogItem);       
            
            return false;
        }

        #endregion Callbacks
    }
}
