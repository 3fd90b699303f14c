/*
 * Serves one connected TCP client on the server side. The constructor starts a listener thread
 * that reads messages framed by an ASCII size header, undoes encryption and compression, and
 * passes each payload to DTServer.RecivedData. SendBytes does the reverse: it compresses, then
 * encrypts, then writes the header and body while holding a lock on the stream. Both directions
 * read the shared gUseCompression, gUseEncryption and gClientIsSetup flags, so these must match
 * the peer's settings. When a read fails, the loop calls DTServer.DisconnectClient, and Dispose
 * closes the socket and aborts the thread.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using DataTransfer.Cryptography;
using DataTransfer.Compressor;

namespace DataTransfer.Server
{
    /// <summary>
    /// Internal class that describes a client connected to the server
    /// </summary>
    class SrvClient : IDisposable
    {
        #region "Variabler"

        TcpClient gClient;
        NetworkStream gNetworkStream;
        Thread gListenForData;
        SymCryptoEngine gSymCrypt;
        DateTime gLastWorkTime;
        MiniLZO gCompressor;

        /// <summary>
        /// These flags are read on the listener thread while the public properties can change them
        /// from other threads.
        /// </summary>
        volatile bool gClientIsSetup;
        volatile bool gUseCompression;
        volatile bool gUseEncryption;
        int gClientID;
        String gRemoteEndpoint;

        private event DTServer.OnInternalSpeedUpdate eventSpeedUpdate;
        
        //Constbuffert
        byte[] gConstBuffer;
        /// <summary>
        /// Holds how many bytes the latest GetDataFromBuffer call stored at the start of
        /// gConstBuffer; WaitForData reads it right after each call.
        /// </summary>
        int gBytesRec;

        /// <summary>
        /// Set once by Dispose; it ends the read loop and makes SendBytes return without writing.
        /// </summary>
        bool gDisposing;

        // The uncompressed size comes from the client's header and sizes the buffer that is
        // decompressed into, so a larger one is refused as a broken message.
        const int MaxUncompressedSize = 256 * 1024 * 1024;

        #endregion        

        #region Contruct Destroy
        public SrvClient(TcpClient pClient, NetworkStream pStream, int ClientID)
        {
            // The socket's receive buffer size caps every read in WaitForData and also sets the
            // starting size of each message buffer.
            gConstBuffer = new byte[pClient.ReceiveBufferSize];
            gClient = pClient;
            gNetworkStream = pStream;

            gClientIsSetup = false;
            gClientID = ClientID;
            gRemoteEndpoint = (gClient.Client.RemoteEndPoint.ToString());

            // Reading begins here, inside the constructor, on a separate thread.
            gListenForData = new Thread(new ThreadStart(WaitForData));
            gListenForData.Name = "DTServer - Wait for data: " + (gClient.Client.RemoteEndPoint.ToString());
            gListenForData.Start();

            gSymCrypt = new SymCryptoEngine();
            gLastWorkTime = DateTime.Now;
            gCompressor = new MiniLZO();
        }

        public void Dispose()
        {
            // A second call, or a call after gClient was cleared, returns at once.
            if (gClient == null || gDisposing)
            {
                return;
            }
            gDisposing = true;


            if (gClient.Client.Connected)
            {
                gNetworkStream.Close();
                if (gClient != null)
                {
                    gClient.Close();
                }
            }

            if (gListenForData != null)
            {
                if (gListenForData.IsAlive)
                {
                    // GetDataFromBuffer catches the ThreadAbortException this raises on the
                    // listener thread and returns false.
                    gListenForData.Abort();
                }
            }


            gClientIsSetup = false;
            gNetworkStream.Close();
            gClient = null;

            gSymCrypt.Dispose();
            gCompressor.Dispose();
        }
        #endregion

        #region Public functions
        public byte[] CompressData(ref byte[] Raw) //client got the same named func
        {
            byte[] Raw2;
            gCompressor.Compress(ref Raw, out Raw2);
            return Raw2;
        }

        public byte[] DecompressData(ref byte[] Raw, int UncompressedSize)
        {
            // The destination length comes from the peer's header, and GetIntFromString keeps it
            // within 0 to MaxUncompressedSize.
            byte[] Decompressed = new byte[UncompressedSize];
            gCompressor.Decompress(ref Raw, ref Decompressed);
            return Decompressed;
        }

        public SymCryptoEngine Crypt
        {
            get { return gSymCrypt; }
            // Assigning a non-null engine turns encryption on; assigning null leaves
            // gUseEncryption as it was.
            set
            {
                gSymCrypt = value;
                if (gSymCrypt != null)
                {
                    gUseEncryption = true;
                }
            }
        }

        public int ClientID
        {
            get { return gClientID; }
        }

        public bool UseCompression
        {
            get { return gUseCompression; }
            set
            {
                gUseCompression = value;
                // Each time compression is switched on, a fresh MiniLZO instance replaces the
                // current one.
                if (value) //next packet will be compressed
                {
                    gCompressor = new MiniLZO();
                }
            }
        }

        public DateTime LastWorkTime
        {
            get { return gLastWorkTime; }
            set { gLastWorkTime = value; }
        }
        public bool IsConnected
        {
            get
            {
                // Dispose sets gClient to null, so a disposed client always reports false.
                if (gClient == null)
                {
                    return false;
                }
                return gClient.Client.Connected;
                
            }
        }

        public String RemoteEndPoint
        {
            get{return gRemoteEndpoint;}
        }

        public bool ClientIsSetup
        {
            get{return gClientIsSetup;}
            set {gClientIsSetup = value;}
        }

        public DTServer.OnInternalSpeedUpdate cbOnSpeedUpdate
        {
            get { return eventSpeedUpdate; }
            set { this.eventSpeedUpdate = value; }
        }

        public void SendBytes(byte[] pData)
        {
            if (gDisposing)
            {
                return;
            }

            gLastWorkTime = DateTime.Now;
            // The size is captured before compression because the receiver needs the original
            // length to allocate the decompression buffer.
            int UncompressedSize = pData.Length;

            if (gUseCompression && gClientIsSetup)
            {
                pData = CompressData(ref pData);
            } //next we encrypt


            // Encryption runs after compression, and WaitForData undoes the steps in reverse
            // order: decrypt first, then decompress.
            if (gClientIsSetup && gUseEncryption)
            {
                pData = gSymCrypt.Encrypt(ref pData);
            }

            byte[] NewMessageSize;
            
            // For example, a 5000-byte payload that becomes 1200 bytes after compression and
            // encryption gets the header "1200.5000!", while an uncompressed 1200-byte payload
            // gets "1200!".
            if (gUseCompression && gClientIsSetup)
            {
                //if obfu is on we got to send something like "17!" because it breaks otherwise (OBFU only change the first char)
                //so we are sending a extra character just to make sure we dont break when OBFU is on. It's aslo helps i case we need to send the compression size
                NewMessageSize = Encoding.ASCII.GetBytes(pData.Length.ToString() + "." + UncompressedSize + "!");
            }
            else
            {
                NewMessageSize = Encoding.ASCII.GetBytes(pData.Length.ToString() + "!"); //1234!  
            }         


            try
            {
                // Locking the stream keeps the header and body of concurrent sends from
                // interleaving on the wire.
                Monitor.Enter(gNetworkStream);
                gNetworkStream.Write(NewMessageSize, 0, NewMessageSize.Length);
                gNetworkStream.Write(pData, 0, pData.Length);

                if (eventSpeedUpdate != null)
                {
                    // Reports the sent byte count including the header, with zero received.
                    eventSpeedUpdate(gClientID, pData.Length + NewMessageSize.Length, 0);
                }
            }
            catch (Exception err)
            {
                DTServer.FireOnError(gClientID, eErrorType.SendingDataFailed, "Failed to send data, critical error closing connection", err);
            }
            finally
            {
                Monitor.Exit(gNetworkStream);
            }
        }

        #endregion
       

        #region Private func 

        void WaitForData()
        {
            // Each pass reads one header, then its body, and hands on one complete message.
            while (!gDisposing)
            {
                // Asks for up to 2 bytes. Read can return just 1, which is why gBytesRec is
                // checked next.
                if (GetDataFromBuffer(2) == false)
                {
                    DTServer.DisconnectClient(this);
                    return;
                }
                Byte[] NewMsgSizeBuffer = new Byte[20];
                NewMsgSizeBuffer[0] = gConstBuffer[0];
                if (gBytesRec < 2 && GetDataFromBuffer(1) == false)
                {
                    DTServer.DisconnectClient(this);
                    return;
                }
                // Takes the last byte received. That is the second byte of a 2-byte read, or the
                // single byte of the extra read above.
                NewMsgSizeBuffer[1] = gConstBuffer[gBytesRec - 1];
                int Count = 2;

                bool Found;
                int i;
                // Scans the collected bytes for the '!' terminator and otherwise appends one more
                // byte per read, so the header is never read past its terminator.
                do
                {
                    Found = false;
                    for (i = 0; i < Count; i++)
                    {
                        if (NewMsgSizeBuffer[i] == '!')
                        {
                            Found = true;
                            break;
                        }
                    }
                    if (Found)
                    {
                        break;
                    }

                    if (GetDataFromBuffer(1) == false) //wierd shit, update 1 bytes and try to parse it agien
                    {
                        DTServer.DisconnectClient(this);
                        return;
                    }
                    NewMsgSizeBuffer[Count] = gConstBuffer[0];
                    Count++;
                } while (Count != NewMsgSizeBuffer.Length);  
                


                // Finding no '!' within 20 bytes is reported as a message error, and the listener
                // thread ends.
                if (Count == NewMsgSizeBuffer.Length)
                {
                    DTServer.FireOnError(gClientID, eErrorType.MessageError, "", null);
                    return;
                }


                int MsgSize = 0;
                byte[] AllData;

                int ByteSent = 0; //How many bytes we have recived

                // Sets how many 10 ms polls the body loop makes before it returns to a blocking
                // Read.
                int MaxCount = DTServer.gDTServerInstance.MaxWaitTime / 10; //1sec / 10 ms = how many times to check if the socket is still connected to the server

                int UncompressedSize;
                // Count - 1 is the index of '!', so only the digits (and the '.') before it are
                // parsed.
                MsgSize = GetIntFromString(ref NewMsgSizeBuffer, Count - 1, out UncompressedSize);
                if (MsgSize == -1)
                {
                    DTServer.DisconnectClient(this);
                    return;
                }

                // For example, with an 8192-byte receive buffer and a 20000-byte message, AllData
                // starts at 8192 and grows to 16384, then to 20000 (the doubled 32768 is capped at
                // MsgSize).
                AllData = new Byte[Math.Min(MsgSize, gConstBuffer.Length)]; //grows as the data arrives



                //our buffer is to small to recive all the data in one call, use a new loop
                while (gClient != null && gClient.Client.Connected)
                {
                    if (ByteSent == MsgSize)
                    {
                        break;
                    }
                    // Reads never ask for more than what remains of this message, so bytes of the
                    // next header are not consumed here.
                    int toCopy = MsgSize - ByteSent;
                    if (toCopy >= gConstBuffer.Length)
                    {
                        toCopy = gConstBuffer.Length;
                    }

                    if (GetDataFromBuffer(toCopy) == false) //no data (bytes < 0)
                    {
                        DTServer.DisconnectClient(this);
                        return;
                    }
                    
                    if (ByteSent + gBytesRec > AllData.Length)
                    {
                        long NewLength = Math.Max((long)AllData.Length * 2, (long)ByteSent + gBytesRec);
                        Array.Resize(ref AllData, (int)Math.Min((long)MsgSize, NewLength));
                    }

                    Array.Copy(gConstBuffer, 0, AllData, ByteSent, gBytesRec);

                    ByteSent += gBytesRec;

                    if (eventSpeedUpdate != null)
                    {
                        eventSpeedUpdate(gClientID, 0, gBytesRec);                            
                    }
                    if (ByteSent == MsgSize)
                    {
                        break;
                    }
                    int j = 0;
                    // Waits only until data arrives or the connection drops; after MaxCount polls
                    // the loop reads anyway.
                    for (j = 0; j <= MaxCount; j++)
                    {
                        //check i the client is still connected and has not closed the connection
                        if (gClient == null || !gClient.Client.Connected || gNetworkStream.DataAvailable)
                        {
                            break;
                        }   
                        Thread.Sleep(10);
                    }
                }
                // The loop ends early only when the socket disconnects, which leaves ByteSent
                // short; the error is reported and the thread ends.
                if (ByteSent != MsgSize)
                {
                    DTServer.FireOnError(gClientID, eErrorType.ProtocolError, "Sent " + ByteSent + " of " + MsgSize, null);
                    return;
                }

                if (gUseEncryption)
                {
                    AllData = gSymCrypt.Decrypt(ref AllData);
                }

                // Before setup finishes, the server-wide crypt service also decrypts, after the
                // per-client engine if that is on.
                if (gClientIsSetup == false && DTServer.gDTServerInstance.gUseEncryption)
                {
                    AllData = DTServer.gDTServerInstance.gCryptService.Decrypt(ref AllData);
                }

                // Decompression needs both flags, which matches when SendBytes adds the
                // uncompressed size to the header.
                if (gUseCompression && gClientIsSetup) //used on complex messages
                {
                    AllData = DecompressData(ref AllData, UncompressedSize);
                }

                DTServer.RecivedData(this, ref AllData);
            }
        }

        /// <summary>
        /// Parses the header bytes before '!' and returns -1, with UncompressedSize also -1, on any
        /// bad input, which the caller treats as a reason to disconnect.
        /// </summary>
        int GetIntFromString(ref byte[] NewMsgSizeBuffer, int Length, out int UncompressedSize)
        {
            try
            {
                // This path expects the "compressed.uncompressed" form whenever compression is on,
                // whether or not setup has finished.
                if (gUseCompression)
                {
                    int PosOfPoint = -1;
                    int PosOfExc = Length;
                    int i;
                    for (i = 0; i < Length; i++)
                    {
                        // For example, "1200.5000!" with Length 9 gives PosOfPoint 4 and PosOfExc
                        // 9, which parse as 1200 and 5000.
                        if (NewMsgSizeBuffer[i] == '.')
                        {
                            PosOfPoint = i;
                        }
                        if (NewMsgSizeBuffer[i] == '!')
                        {
                            PosOfExc = i;
                            break;
                        }
                    }

                    // If no '.' was found, PosOfPoint stays -1 and this call throws on the
                    // negative count; the catch below turns that into -1.
                    int CompressedSize = Convert.ToInt32(Encoding.ASCII.GetString(NewMsgSizeBuffer, 0, PosOfPoint));
                    UncompressedSize = Convert.ToInt32(Encoding.ASCII.GetString(NewMsgSizeBuffer, PosOfPoint + 1, PosOfExc - (PosOfPoint + 1)));
                    if (CompressedSize < 0 || UncompressedSize < 0 || UncompressedSize > MaxUncompressedSize)
                    {
                        DTServer.FireOnError(gClientID, eErrorType.MessageError, "Client did not send a proper message size - ", null);
                        UncompressedSize = -1;
                        return -1;
                    }
                    return CompressedSize;
                }
                else
                {
                    UncompressedSize = -1;
                    int Size = Convert.ToInt32(Encoding.ASCII.GetString(NewMsgSizeBuffer, 0, Length));
                    if (Size < 0)
                    {
                        DTServer.FireOnError(gClientID, eErrorType.MessageError, "Client did not send a proper message size - ", null);
                        return -1;
                    }
                    return Size;
                }
            }
            catch (Exception err)
            {
                DTServer.FireOnError(gClientID, eErrorType.MessageError, "Client did not send a proper message size - ", err);
                UncompressedSize = -1;
                return -1;
            }
        }

        /// <summary>
        /// Fills gConstBuffer from index 0 with up to MaxSize bytes. It returns false when the
        /// stream cannot be read, when the read throws, when the thread is aborted, or when zero
        /// bytes arrive because the peer closed the connection.
        /// </summary>
        bool GetDataFromBuffer(int MaxSize)
        {
            try
            {
                if (gNetworkStream == null || gNetworkStream.CanRead == false ) //!CanRead = disposing
                {
                    return false;
                }

                NetworkStream CopyOfStream = gNetworkStream;

                try
                {
                    // Read blocks until at least one byte is available and may return fewer than
                    // MaxSize, so callers go by gBytesRec.
                    gBytesRec = CopyOfStream.Read(gConstBuffer, 0, MaxSize);  //Read a part of the data!, this call will wait untill we got max size data
                }
                catch //socket error, likly that the client has disconnectd (0x80072746)
                {
                    return false;
                }

                // Updated on every read that returns, including a zero-byte one.
                gLastWorkTime = DateTime.Now;

                if (gBytesRec != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }                
            }
            catch (ThreadAbortException)
            {
                gBytesRec = 0;
                return false;
            }
            catch (SocketException err)
            {
                DTServer.FireOnError(gClientID, eErrorType.UnknownError, err.Message, err);
                return false;
            }
        }
        #endregion
    }
}
