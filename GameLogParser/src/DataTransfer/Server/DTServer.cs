using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Text;
using DataTransfer.Cryptography;
using System.Security.Cryptography;

namespace DataTransfer.Server
{
    /// <summary>
    /// The main DTServer class, create an instance of this class and listen for connections
    /// </summary>
    public class DTServer
    {
        /// <summary>
        /// Raised when data is transfered from the client to the server
        /// </summary>
        /// <param name="ClientID">The ID of the client that sent the data</param>
        /// <param name="RecData">The binary data recived</param>
        public delegate void DataRecived(int ClientID, byte[] RecData);

        /// <summary>
        /// Raised when a client connects of disconnects from the server
        /// </summary>
        /// <param name="ClientID">The ID of the client</param>
        /// <param name="EndPoint">The endpoint of the client</param>
        public delegate void OnConnectDisconnect(int ClientID, String EndPoint);

        /// <summary>
        /// Raised when an error has ocured in the DTServer
        /// </summary>
        /// <param name="ClientID">The ID of the client that caused the error, if -1 the error happend in the mebhod for a client(ie connected to wrong server)</param>
        /// <param name="TheError">The error</param>
        public delegate void OnError(int ClientID,stTransferError TheError);
        
        /// <summary>
        /// Raised when the speed update event happends (see DoSpeedCallbacks option)
        /// </summary>
        /// <param name="BytesSent">In this time frame how many bytes where sent</param>
        /// <param name="BytesRecived">In this time frame how many bytes where revived</param>
        public delegate void OnSpeedUpdate(int BytesSent,int BytesRecived);
        /// <summary>
        /// SrvClient reports its own byte counts through this; DTServer adds them to the totals
        /// that the speed timer reads.
        /// </summary>
        internal delegate void OnInternalSpeedUpdate(int ClientID, int BytesSent, int BytesRecived);

        TcpListener gTcpListener;
        List<SrvClient> gClientList;
        Thread gListenThread;
        Thread gCleanIdleThread;
        System.Timers.Timer gSpeedCallbacks;

        /// <summary>
        /// One engine for the whole server. Its public key goes into the greeting, and it decrypts
        /// only the handshake reply of a client that is not yet set up.
        /// </summary>
        internal AsyncCryptoEngine gCryptService;
        internal bool gUseEncryption;
        internal bool gUseCompression;


        /// <summary>
        /// These are written from client send and receive threads and read and reset on the timer
        /// thread.
        /// </summary>
        volatile bool gDoSpeedCallbacks;
        volatile int gBytesRecivedSinceLastUpdate;
        volatile int gBytesSentSinceLastUpdate;

        bool gUseUTF8Strings;
        /// <summary>
        /// This is the next ID to hand out. Only the listen thread raises it, so IDs start at 0 and
        /// grow by one per accepted connection, and -1 never matches a client.
        /// </summary>
        int gLastClientId;
        /// <summary>
        /// The value is in seconds. It is both the idle limit and the sleep period of the clean
        /// thread, so 15 means a 15000 ms sleep.
        /// </summary>
        int gIdleCleanWaitTime;

        /// <summary>
        /// The value is in milliseconds. SrvClient turns it into 10 ms polls, so 500 gives 50.
        /// </summary>
        int gMaxWaitTime;
        
            
        /// <summary>
        /// Each constructor overwrites this, so the static helpers below always act on the most
        /// recently constructed server.
        /// </summary>
        internal static DTServer gDTServerInstance;

        internal event DataRecived eventDataRecivedCallback;
        private event OnConnectDisconnect eventOnConnectCallback;
        private event OnConnectDisconnect eventOnDisconnectCallback;
        private event OnError eventOnErrorCallback;
        private event OnSpeedUpdate eventOnSpeedUpdateCallback;


        /// <summary>
        /// Default constructor
        /// </summary>
        public DTServer()
        {
            // The default constructor turns encryption on.
            SharedConstructor(true);
        }

        /// <summary>
        /// Create a DTServer without encryption, this is faster then using encryption, but is in no way secure
        /// </summary>
        /// <param name="UseEncryption">True to use encryption, else false</param>
        public DTServer(bool UseEncryption)
        {
            SharedConstructor(UseEncryption);
        }

        private void SharedConstructor(bool UseEncryption)
        {
            gClientList = new List<SrvClient>();
            gDTServerInstance = this;
            gCryptService = new AsyncCryptoEngine();
            gUseEncryption = UseEncryption;

            // Defaults are a 500 ms wait, a 15 s idle limit and ASCII strings.
            gMaxWaitTime = 500;
            gIdleCleanWaitTime = 15;
            gUseUTF8Strings = false;

            // The timer is only created here. DoSpeedCallbacks starts and stops it. Each tick
            // reports the bytes counted over roughly one second.
            gSpeedCallbacks = new System.Timers.Timer();
            gSpeedCallbacks.AutoReset = true;
            gSpeedCallbacks.Interval = 1000;
            gSpeedCallbacks.Elapsed += new System.Timers.ElapsedEventHandler(gSpeedCallbacks_Elapsed);            
            
        }

        /// <summary>
        /// Check if a client is connected and completly setup to the server
        /// </summary>
        /// <param name="ClientID">The ID of the client</param>
        /// <returns>True if connected, else false</returns>
        public bool IsClientConnected(int ClientID)
        {
            // Every read or change of the client list takes this lock. Each return path exits it
            // by hand.
            Monitor.Enter(gClientList);
            for (int i = 0; i < gClientList.Count; i++)
            {
                if (gClientList[i].ClientID == ClientID)
                {
                    bool IsConnected = gClientList[i].IsConnected;
                    Monitor.Exit(gClientList);
                    return IsConnected;
                }
            }
            Monitor.Exit(gClientList);
            return false;
        }

        /// <summary>
        /// Listen for connections on the specified IP and Port
        /// </summary>
        /// <param name="IP">The IP adress in text reprensentation</param>
        /// <param name="Port">The port to listen on</param>
        public void ListenForConnections(String IP, int Port)
        {
            // The data, connect, disconnect and error callbacks are required; the speed callback
            // is not. Without an error callback there is no other way to report, so this throws.
            // Otherwise it reports the error and returns without listening.
            if (eventDataRecivedCallback == null || eventOnConnectCallback == null || eventOnDisconnectCallback == null || eventOnErrorCallback == null)
            {
                if (eventOnErrorCallback == null)
                {
                    throw new Exception("Setup all the callback before calling Connect");
                }
                else
                {
                    FireOnError(-1, eErrorType.NotAllCallbacksSetup, "", null);
                    return;
                }
            }

            try
            {
                IPAddress IPAdd;
                // Only a SocketException becomes an error callback. A malformed IP string makes
                // Parse throw a FormatException to the caller.
                IPAdd = IPAddress.Parse(IP);
                gTcpListener = new TcpListener(IPAdd, Port);
                gTcpListener.Start();
            }
            catch (SocketException err)
            {
                FireOnError(-1, eErrorType.FailedToStartListen, err.Message, err);
                return;
            }

            // Threads from an earlier call are aborted first, so only one listen thread and one
            // clean thread run afterwards.
            if (gListenThread != null)
            {
                gListenThread.Abort();
            }

            if (gCleanIdleThread != null)
            {
                gCleanIdleThread.Abort();
            }


            gListenThread = new Thread(new ThreadStart(ListenForNewClients));
            gListenThread.Name = "DTServer - Listen for new Clients";
            gListenThread.Start();

            gCleanIdleThread = new Thread(new ThreadStart(CleanIdleConnections));
            gCleanIdleThread.Name = "DTServer - Clean idle connections";
            gCleanIdleThread.Start();
        }

        /// <summary>
        /// Listen for connections with a specific network card interface and port        
        /// </summary>
        /// <param name="NicIndex">The index of the network interface, starts at 0</param>
        /// <param name="Port">The port to listen for connection</param>
        public void ListenForConnections(int NicIndex, int Port)
        {
            // An empty host name resolves the local machine. NicIndex picks an entry in that
            // address list.
            System.Net.IPHostEntry ihe = Dns.GetHostEntry("");
            if (NicIndex >= ihe.AddressList.Length || NicIndex < 0)
            {
                FireOnError(-1, eErrorType.NicIndexNotValid, "", null);
                return;
            }
            ListenForConnections(ihe.AddressList[NicIndex].ToString(), Port);
        }

        /// <summary>
        /// Close the connection and all client connections
        /// </summary>
        public void CloseConnection()
        {
            // The accept and idle threads are stopped before the listener and the clients are torn
            // down.
            if (gListenThread != null)
            {
                gListenThread.Abort();
            }

            if (gCleanIdleThread != null)
            {
                gCleanIdleThread.Abort();
            }

            if (gTcpListener != null)
            {
                gTcpListener.Server.Close();
                gTcpListener.Stop();
            }

            for (int i = 0; i < gClientList.Count; i++)
            {
                gClientList[i].Dispose();
            }
            gClientList.Clear();

            // Clearing these makes IsListening false and lets ListenForConnections start over.
            gTcpListener = null;
            gCleanIdleThread = null;
            gListenThread = null;
        }

        /// <summary>
        /// Disconnect a client from the server
        /// </summary>
        /// <param name="ClientID">The clients ID</param>
        public void DisconnectClient(int ClientID)
        {
            SrvClient TempClient = null;
            bool FoundClient = false;
            Monitor.Enter(gClientList);
            for (int i = 0; i < gClientList.Count; i++)
            {
                TempClient = gClientList[i];
                if (TempClient.ClientID == ClientID)
                {
                    FoundClient = true;
                    break;
                }
            }

            if (!FoundClient)
            {
                Monitor.Exit(gClientList);
                return;
            }

            // The client is removed before the callback, so a second call for the same ID finds
            // nothing. The disconnect callback therefore fires at most once per client.
            gClientList.Remove(TempClient);
            // The callback and the socket shutdown run after the lock is released, so other
            // threads using the list are not held up.
            Monitor.Exit(gClientList);

            // Only clients that finished the handshake got a connect callback, so only they get a
            // disconnect callback.
            if (TempClient.ClientIsSetup)
            {
                eventOnDisconnectCallback(TempClient.ClientID, TempClient.RemoteEndPoint);
            }

            TempClient.Dispose();
        }

        /// <summary>
        /// Send bytes to a client
        /// </summary>
        /// <param name="ClientID">The client ID to send to</param>
        /// <param name="pData">The bytes to send</param>
        public void SendBytes(int ClientID, byte[] pData)
        {
            SrvClient TempClient = GetSrvClient(ClientID);

            if (TempClient == null)
            {
                // An unknown ID is reported with client -1. FireOnError does not disconnect anyone
                // for -1.
                FireOnError(-1, eErrorType.NotValidClientID, "ClientID " + ClientID + " is not valid", null);
                return;
            }

            SendBytes(TempClient, pData);
        }

        void SendBytes(SrvClient TempClient, byte[] pData)
        {
            TempClient.SendBytes(pData);
        }

        /// <summary>
        /// /// Send a string to a client
        /// </summary>
        /// <param name="ClientID">The client ID to send to</param>
        /// <param name="TheString">The string to send</param>
        public void SendString(int ClientID, String TheString)
        {
            SrvClient TempClient = GetSrvClient(ClientID);

            if (TempClient == null)
            {
                FireOnError(-1, eErrorType.NotValidClientID, "ClientID " + ClientID + " is not valid", null);
                return;
            }

            byte[] TempData;
            // The encoding must match the peer's setting. Encoding.ASCII turns non-ASCII
            // characters into '?'.
            if (gUseUTF8Strings)
            {
                TempData = Encoding.UTF8.GetBytes(TheString);
            }
            else
            {
                TempData = Encoding.ASCII.GetBytes(TheString);
            }

            SendBytes(TempClient, TempData);
        }

        /// <summary>
        /// Running this check if the Transfer server is listening for clients
        /// </summary>
        public bool IsListening
        {
            get
            {
                if (gListenThread != null && gTcpListener != null && gTcpListener.Server.Handle != IntPtr.Zero)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// True if the server encrypts data
        /// </summary>
        public bool UseEncryption
        {
            get { return gUseEncryption; }
        }

        /// <summary>
        /// True if the server compress data
        /// </summary>
        public bool UseCompression
        {
            get { return gUseCompression; }
            // This is read only when a client is accepted, so a change affects later connections
            // only.
            set { gUseCompression = value; }
        }

        /// <summary>
        /// If the server should send and recive string in UTF-8 format, this must be the same as on the host
        /// </summary>
        public bool UseUTF8Strings
        {
            get { return gUseUTF8Strings; }
            set { gUseUTF8Strings = value; }
        }

        /// <summary>
        /// If you whan to track the amount of data send/recived set this to true
        /// and add a callback on the speed update event
        /// </summary>
        public bool DoSpeedCallbacks
        {
            get { return gDoSpeedCallbacks; }
            set 
            { 
                // The elapsed handler calls the speed callback directly, so set cbOnSpeedUpdate
                // before turning this on.
                gDoSpeedCallbacks = value;
                if (value)
                {
                    gSpeedCallbacks.Start();
                }
                else
                {
                    gSpeedCallbacks.Stop();
                }                
            }
        }

        /// <summary>
        /// How long before the server should consider a client "idle"
        /// </summary>
        public int MaxIdleTime
        {
            get{return gIdleCleanWaitTime;}
            set{gIdleCleanWaitTime = value;}
        }

        /// <summary>
        /// How long array should it take before we consider the connection timed out
        /// </summary>
        public int MaxWaitTime
        {
            get { return gMaxWaitTime; }
            set { gMaxWaitTime = value; }
        }

        /// <summary>
        /// Recived when data is sent to the server
        /// </summary>
        public DataRecived cbDataRecived
        {
            // Assigning replaces the previous callback; it does not add to it.
            set { eventDataRecivedCallback = value; }
        }

        /// <summary>
        /// Recived when a client connects to the server
        /// </summary>
        public OnConnectDisconnect cbOnConnect
        {
            set { eventOnConnectCallback = value; }
        }

        /// <summary>
        /// Recived when a client disconnects
        /// </summary>
        public OnConnectDisconnect cbOnDisconnect
        {
            set { eventOnDisconnectCallback = value; }
        }

        /// <summary>
        /// Event recived when a error occours in the server
        /// </summary>
        public OnError cbOnError
        {
            set { eventOnErrorCallback = value; }
        }

        /// <summary>
        /// Event recived when a speed update is avaliable
        /// </summary>
        public OnSpeedUpdate cbOnSpeedUpdate
        {
            set { eventOnSpeedUpdateCallback = value; }
        }

        /// <summary>
        /// Thread func, every X seconds clean up idle connections
        /// </summary>
        void CleanIdleConnections()
        {
            List<int> IdleClientList = new List<int>();
            while (true)
            {
                if (gClientList.Count == 0) //if we got no clients connected we can skip this very ineffectvie loop and lowwer server load
                {
                    Thread.Sleep(gIdleCleanWaitTime * 1000);
                }
                else
                {
                    Monitor.Enter(gClientList);                

                    if (IdleClientList.Count != 0)
                    {
                        IdleClientList.Clear();
                    }

                    for (int i = 0; i < gClientList.Count; i++)
                    {
                        SrvClient TempClient = gClientList[i];
                        TimeSpan IdleFor = DateTime.Now - TempClient.LastWorkTime;
                        // Disconnected sockets and clients with no read, send or message for
                        // gIdleCleanWaitTime seconds are both collected.
                        if (TempClient.IsConnected == false || IdleFor.TotalSeconds >= gIdleCleanWaitTime)
                        {
                            IdleClientList.Add(TempClient.ClientID);
                        }
                    }


                    // Errors are fired after the lock is released, so the error and disconnect
                    // callbacks run without the list lock held.
                    Monitor.Exit(gClientList);
                }


                for (int i = 0; i < IdleClientList.Count; i++)
                {
                    // The client is looked up again because it may already be gone. FireOnError
                    // with a live ID disconnects it, so an idle client gets the error callback and
                    // then the disconnect callback.
                    SrvClient TempClient = GetSrvClient(IdleClientList[i]);

                    if (TempClient != null)
                    {
                        TimeSpan IdleFor = DateTime.Now - TempClient.LastWorkTime;
                        FireOnError(TempClient.ClientID, eErrorType.ClientIdleToLong, "Client was idle to long " + IdleFor.TotalSeconds + " seconds", null);
                    }
                }
                Thread.Sleep(gIdleCleanWaitTime * 1000);
            }
        }

        void ListenForNewClients()
        {
            while (true)
            {
                // This blocks until a connection arrives. Each SrvClient starts its own receive
                // thread in its constructor.
                TcpClient NewClient = gTcpListener.AcceptTcpClient();
                NetworkStream NetStream = NewClient.GetStream();
                SrvClient SetupClient = new SrvClient(NewClient, NetStream, gLastClientId);
                SetupClient.cbOnSpeedUpdate = new OnInternalSpeedUpdate(InternalSpeedUpdate);

                // The ID is raised after use, so the first client is 0.
                gLastClientId++;
                Monitor.Enter(gClientList);
                gClientList.Add(SetupClient);
                Monitor.Exit(gClientList);

                // This is set before the greeting so the flag sent matches. No compression is
                // applied until the client is set up.
                SetupClient.UseCompression = gUseCompression; //compression is a non key setting

                // The greeting reads like "<UTF8>False<Compression>True<Encrypted>key". It goes
                // out uncompressed and unencrypted because ClientIsSetup is still false.
                if (gUseEncryption)
                {
                    SendString(SetupClient.ClientID, "<UTF8>" + gUseUTF8Strings + "<Compression>" + gUseCompression + "<Encrypted>" + gCryptService.GetLocalPublicKey());
                }
                else
                {
                    SendString(SetupClient.ClientID, "<UTF8>" + gUseUTF8Strings + "<Compression>" + gUseCompression + "<NoEncryption>");
                }

            }

        }

        /// <summary>
        /// This returns null for an unknown ID, which includes -1.
        /// </summary>
        SrvClient GetSrvClient(int ClientID)
        {
            Monitor.Enter(gClientList);
            for (int i = 0; i < gClientList.Count; i++)
            {
                SrvClient TempClient = gClientList[i];
                if (TempClient.ClientID == ClientID)
                {
                    Monitor.Exit(gClientList);
                    return TempClient;
                }
            }
            Monitor.Exit(gClientList);
            return null;
        }

        void InternalSpeedUpdate(int ClientID, int BytesSent, int BytesRecived)
        {
            if (BytesRecived != 0)
            {
                gBytesRecivedSinceLastUpdate += BytesRecived;
            }
            if (BytesSent != 0)
            {
                gBytesSentSinceLastUpdate += BytesSent;
            }
        }

        /// <summary>
        /// Each tick reports the totals counted since the previous tick and then starts again from
        /// zero.
        /// </summary>
        void gSpeedCallbacks_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            int OldSend = gBytesSentSinceLastUpdate;
            gBytesSentSinceLastUpdate = 0;

            int OldRecv = gBytesRecivedSinceLastUpdate;
            gBytesRecivedSinceLastUpdate = 0;

            eventOnSpeedUpdateCallback(OldSend, OldRecv);
        }

        /// <summary>
        /// Helper func that converts a byte array to a string, depending on UTF-8 or ASCII 
        /// </summary>
        /// <param name="RawData">The byte array to parse</param>
        /// <returns>Returns the byte array as a string</returns>
        public String GetStringFromBytes(byte[] RawData) //this must be non static for this to work proply
        {
            //get the correct string encoding type to send the messagesize
            if (gUseUTF8Strings)
            {
                return Encoding.UTF8.GetString(RawData, 0, RawData.Length);

            }
            else
            {
                return Encoding.ASCII.GetString(RawData, 0, RawData.Length);
            }
        }

        internal static void FireOnError(int ClientID, eErrorType ErrorType, String ExtraInformation, Exception Ex)
        {
            // The call is dropped when the ID belongs to no current client, as after a disconnect,
            // unless it is -1 with an error callback set.
            SrvClient pClient = DTServer.gDTServerInstance.GetSrvClient(ClientID);
            if (pClient == null && (ClientID != -1 || DTServer.gDTServerInstance.eventOnErrorCallback == null))
            {
                return;
            }
            stTransferError Err = new stTransferError();
            Err.Details = ErrorType;
            Err.UserInformation = ExtraInformation;

            if (Ex != null)
            {
                Err.ErrorDetails = Ex;
            }

            DTServer.gDTServerInstance.eventOnErrorCallback(ClientID, Err);
            // Any error tied to a live client ends with that client being disconnected.
            if (pClient != null)
            {
                DTServer.DisconnectClient(pClient);
            }
        }

        internal static void RecivedData(SrvClient pClient, ref byte[] DataBuff)
        {
            // Every complete message resets the idle clock.
            pClient.LastWorkTime = DateTime.Now;
            if (pClient.ClientIsSetup == false)
            {
                // The handshake reply is always decoded as UTF-8, whatever UseUTF8Strings says.
                String DataStr = Encoding.UTF8.GetString(DataBuff, 0, DataBuff.Length);
                // The first message is the handshake reply. "ok:" is followed by the symmetric key
                // text. "NoEncryptOk" is accepted only when the server does not encrypt. Anything
                // else is a MessageError and disconnects the client.
                if (DataStr.StartsWith("ok:"))
                {
                    DataStr = DataStr.Remove(0, 3);
                    // Assigning Crypt turns on this client's encryption, so later messages in both
                    // directions use this key.
                    pClient.Crypt = new SymCryptoEngine();
                    pClient.Crypt.EncryptionKeys = DataStr;


                    pClient.ClientIsSetup = true;

                    DTServer.gDTServerInstance.eventOnConnectCallback(pClient.ClientID, pClient.RemoteEndPoint);
                }
                else if (DataStr.Equals("NoEncryptOk") && !DTServer.gDTServerInstance.gUseEncryption)
                {
                    pClient.ClientIsSetup = true;
                    DTServer.gDTServerInstance.eventOnConnectCallback(pClient.ClientID, pClient.RemoteEndPoint);
                }
                else
                {
                    FireOnError(pClient.ClientID, eErrorType.MessageError, "", null);
                    return;
                }
            }
            else
            {
                // After setup, every message goes to the data callback unchanged.
                DTServer.gDTServerInstance.eventDataRecivedCallback(pClient.ClientID, DataBuff);
            }
        }
         
        /// <summary>
        /// SrvClient reaches the server only through the static instance, so this forwards to the
        /// instance method.
        /// </summary>
        internal static void DisconnectClient(SrvClient pClient)
        {
            DTServer.gDTServerInstance.DisconnectClient(pClient.ClientID);
        }


    }
}
