/*
 * Implements a TCP client that frames each outgoing payload with an ASCII length header ending in
 * '!', optionally compresses it with MiniLZO and encrypts it, and reads framed messages back on a
 * dedicated background thread. Connect opens the socket and starts WaitForData. The first message
 * received is the server's greeting, which HandleGreetingMsg parses to choose UTF-8 or ASCII
 * strings, compression, and encryption (asymmetric, then symmetric) or none. Once the greeting is
 * answered, gFullyConnected is set, and later messages are decrypted, decompressed and passed to
 * the data callback. SendBytes and CloseConnection lock gNetworkStream so writes and closing don't
 * interleave, and gStats separates payload bytes from bytes on the wire.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Text;

namespace DataTransfer.Client {
	/// <summary>
	/// Callers must assign the data, connect, disconnect and error callbacks through the cb setters
	/// before calling Connect.
	/// </summary>
	public class DTClient : IDisposable {

		public delegate void DataRecived(byte[] RecData);

		public delegate void OnConnectDisconnect();

		public delegate void OnError(stTransferError Error);

		public delegate void OnProgressChange(int CurPos, int TotalSize);

		public delegate void OnConStateChange(eConnectionState ConState);

		TcpClient gTcpClient;
		NetworkStream gNetworkStream;
		Thread gWaitForDataThread;
		/// <summary>
		/// Used only during the greeting, to encrypt the symmetric key reply with the server's
		/// public key; it is disposed once that reply is sent.
		/// </summary>
		Cryptography.AsyncCryptoEngine gCryptService;
		Cryptography.SymCryptoEngine gSymCrypt;

		/// <summary>
		/// Chooses how SendBytes encrypts, and whether WaitForData treats a message as the greeting
		/// (NotSetup) or as data.
		/// </summary>
		eEncryptionStatus gEncryptionStatus = eEncryptionStatus.NotSetup;
		Compressor.MiniLZO gCompressor;

		stTrafficStats gStats = new stTrafficStats();

		event DataRecived eventDataRecivedCallback;

		event OnConnectDisconnect eventOnConnectCallback;

		event OnConnectDisconnect eventOnDisconnectCallback;

		event OnError eventOnErrorCallback;

		event OnProgressChange eventOnProgressChange;

		event OnConStateChange eventOnConnectionStateCallBack;

		/// <summary>
		/// Milliseconds the reader waits for more bytes of a partial message, split into 10 ms
		/// sleeps, so 500 gives up to 51 polls (j from 0 to 50).
		/// </summary>
		int gMaxWaitTime = 500;

		/// <summary>
		/// Byte count of the most recent read into gConstBuffer, set by GetDataFromBuffer.
		/// </summary>
		int gBytesRec;

		bool gUseUTF8Strings;
		bool gUseCompression;
		/// <summary>
		/// Set only after the greeting is answered; it gates compression in SendBytes and the
		/// Connected property.
		/// </summary>
		bool gFullyConnected;
		/// <summary>
		/// Shared receive buffer sized to the socket's receive buffer; every read in
		/// GetDataFromBuffer overwrites it from index 0.
		/// </summary>
		byte[] gConstBuffer;

		/// <summary>
		/// Polled by the WaitForData loop; CloseConnection sets it so the reader stops after its
		/// current message.
		/// </summary>
		bool gKillListenthread = false;

		public DTClient() {
			SetConnectionState(eConnectionState.NotConnected);
		}

		/// <summary>
		/// Returns true once the socket is open and the reader thread has started; the handshake
		/// finishes later on that thread. If a required callback is missing, it throws when there
		/// is no error callback, and otherwise reports NotAllCallbacksSetup and returns false.
		/// </summary>
		public bool Connect(string ServerName, int Port) {
			if (eventDataRecivedCallback == null || eventOnConnectCallback == null || eventOnDisconnectCallback == null || eventOnErrorCallback == null) {
				if (eventOnErrorCallback == null) {
					throw new System.Exception("Setup all the callback before calling Connect");
				} else {
					CallConnectionError(eErrorType.NotAllCallbacksSetup, "Setup all the callback before calling Connect");
					return false;
				}
			}
			gTcpClient = new TcpClient();
			// Reset for each connection so the next received message is parsed as the greeting.
			gEncryptionStatus = eEncryptionStatus.NotSetup;
			gUseCompression = false;
			try {
				gKillListenthread = false;
				gTcpClient.Connect(ServerName, Port);
				gNetworkStream = gTcpClient.GetStream();
				gConstBuffer = new byte[gTcpClient.ReceiveBufferSize];
				gWaitForDataThread = new Thread(new ThreadStart(WaitForData));
				gWaitForDataThread.Name = "DTClient - Wait for Data";
				gWaitForDataThread.Start();
				SetConnectionState(eConnectionState.TryingToConnect);
				return true;
			} catch (SocketException e) {
				gKillListenthread = true;
				CallConnectionError(eErrorType.ConnectionRefused, e.Message);
				return false;
			}
		}

		/// <summary>
		/// Aborts the reader abruptly; GetDataFromBuffer catches ThreadAbortException and returns
		/// false.
		/// </summary>
		public void KillThreads() {
			if (gWaitForDataThread != null) {
				gWaitForDataThread.Abort();
				gWaitForDataThread = null;
			}
		}

		/// <summary>
		/// Closes the connection, then holds the stream lock while it drops references and disposes
		/// the stream, crypto engines and compressor.
		/// </summary>
		public void Dispose() {
			CloseConnection();
			if (gNetworkStream != null) {
				Monitor.Enter(gNetworkStream);
			}
			gFullyConnected = false;
			gWaitForDataThread = null;
			gTcpClient = null;
			if (gNetworkStream != null) {
				gNetworkStream.Close();
			}
			if (gWaitForDataThread != null) {
				gWaitForDataThread.Abort();
				gWaitForDataThread = null;
			}
			if (gCryptService != null) {
				gCryptService.Dispose();
			}
			if (gSymCrypt != null) {
				gSymCrypt.Dispose();
			}
			if (gCompressor != null) {
				gCompressor.Dispose();
			}
			if (gNetworkStream != null) {
				Monitor.Exit(gNetworkStream);
			}
		}

		#region Public Exposed
		/// <summary>
		/// True only after the greeting handshake has completed and the underlying socket still
		/// reports connected.
		/// </summary>
		public bool Connected {
			get {
				if (gTcpClient == null) {
					return false;
				} else if (!gFullyConnected) {
					return false;
				}
				return gTcpClient.Client.Connected;
			}
		}

		/// <summary>
		/// Decodes with the encoding the server chose in its greeting; this is ASCII until a
		/// &lt;UTF8&gt;true tag arrives.
		/// </summary>
		public string GetStringFromBytes(byte[] RawData) {
			if (gUseUTF8Strings) {
				return Encoding.UTF8.GetString(RawData, 0, RawData.Length);
			} else {
				return Encoding.ASCII.GetString(RawData, 0, RawData.Length);
			}
		}

		/// <summary>
		/// May run on any thread, including the reader itself. The disconnect callback fires only
		/// when the socket was still connected, while the Disconnected state is reported every
		/// time.
		/// </summary>
		public void CloseConnection() {
			gFullyConnected = false;
			gKillListenthread = true;
			if (gTcpClient != null && gTcpClient.Client.Connected) {
				Monitor.Enter(gTcpClient);
				Monitor.Enter(gNetworkStream);
				gNetworkStream.Close();
				gTcpClient.Close();
				Monitor.Exit(gTcpClient);
				Monitor.Exit(gNetworkStream);
				eventOnDisconnectCallback();
			}
			SetConnectionState(eConnectionState.Disconnected);
		}

		public DataRecived cbDataRecived {
			set {
				eventDataRecivedCallback = value;
			}
		}

		public OnConnectDisconnect cbOnConnect {
			set {
				eventOnConnectCallback = value;
			}
		}

		public OnConnectDisconnect cbOnDisconnect {
			set {
				eventOnDisconnectCallback = value;
			}
		}

		public OnError cbOnError {
			set {
				eventOnErrorCallback = value;
			}
		}

		public OnConStateChange cbOnConnectionState {
			set {
				eventOnConnectionStateCallBack = value;
			}
		}

		public OnProgressChange cbOnProgressChange {
			get {
				return eventOnProgressChange;
			}
			set {
				eventOnProgressChange = value;
			}
		}

		/// <summary>
		/// Compression applies only after the handshake, then encryption by the current status. The
		/// header is the body length, plus '.' and the original length when compression is on, then
		/// '!'; for example, 1200 bytes compressing to 400 without encryption gives "400.1200!".
		/// </summary>
		public void SendBytes(byte[] pData) {
			int OrgSize = pData.Length;
			// DataSent counts the caller's payload, while RealDataSent below counts header plus
			// body as written.
			gStats.DataSent += pData.Length;
			if (gFullyConnected) {
				if (gUseCompression) {
					byte[] CompData;
					gCompressor.Compress(ref pData, out CompData);
					pData = CompData;
				}
			}
			if (gEncryptionStatus == eEncryptionStatus.UsingAsync) {
				pData = gCryptService.Encrypt(ref pData);
			} else if (gEncryptionStatus == eEncryptionStatus.UsingSymmetric) {
				pData = gSymCrypt.Encrypt(ref pData);
			}
			byte[] NewMsgSize;
			if (gUseCompression) {
				NewMsgSize = Encoding.ASCII.GetBytes(pData.Length.ToString() + "." + OrgSize + "!");
			} else {
				NewMsgSize = Encoding.ASCII.GetBytes(pData.Length.ToString() + "!");
			}
			bool LockTaken = false;
			try {
				// The lock keeps the header and body of one frame contiguous when several threads
				// send.
				Monitor.Enter(gNetworkStream, ref LockTaken);
				gStats.RealDataSent += (pData.Length + NewMsgSize.Length);
				gNetworkStream.Write(NewMsgSize, 0, NewMsgSize.Length);
				// Payloads of 500000 bytes or more go out in send-buffer-sized chunks so progress
				// can be reported, at most once a second.
				if (pData.Length < 500000) {
					gNetworkStream.Write(pData, 0, pData.Length);
				} else {
					int ClientSndSize = gTcpClient.SendBufferSize;
					int TotalSend = 0;
					int SendSize;
					DateTime LastReportTime = DateTime.Now;
					do {
						SendSize = ClientSndSize;
						// The last chunk is trimmed to the remainder, and the loop ends on the
						// following pass, which writes zero bytes.
						if (TotalSend + SendSize >= pData.Length) {
							SendSize = pData.Length - TotalSend;
						}
						gNetworkStream.Write(pData, TotalSend, SendSize);
						TotalSend += SendSize;
						if ((DateTime.Now - LastReportTime).TotalSeconds >= 1) {
							if (eventOnProgressChange != null) {
								LastReportTime = DateTime.Now;
								try {
									// Exceptions from the progress callback are swallowed so they
									// can't abort the send.
									eventOnProgressChange(TotalSend, pData.Length);
								} catch (Exception) {
								}
							}
						}
					} while (SendSize != 0);
				}
				Monitor.Exit(gNetworkStream);
				LockTaken = false;
			} catch (System.Exception e) {
				if (LockTaken) {
					Monitor.Exit(gNetworkStream);
					LockTaken = false;
				}
				CallConnectionError(eErrorType.FailedToSendData, e.Message);
			}
		}

		/// <summary>
		/// Encodes with the greeting-selected encoding before framing.
		/// </summary>
		public void SendString(string TheString) {
			byte[] ToSend;
			if (gUseUTF8Strings) {
				ToSend = Encoding.UTF8.GetBytes(TheString);
			} else {
				ToSend = Encoding.ASCII.GetBytes(TheString);
			}
			SendBytes(ToSend);
		}

		public stTrafficStats TrafficStats {
			get {
				return gStats;
			}
		}

		#endregion Public Exposed

		byte[] CompressData(ref byte[] Raw) {
			byte[] Compressed;
			gCompressor.Compress(ref Raw, out Compressed);
			return Compressed;
		}

		/// <summary>
		/// The caller supplies the uncompressed length from the frame header, which sizes the
		/// output array.
		/// </summary>
		byte[] DecompressData(ref byte[] Raw, int DecompressSize) {
			byte[] PlainData = new byte[DecompressSize];
			gCompressor.Decompress(ref Raw, ref PlainData);
			return PlainData;
		}

		/// <summary>
		/// Observing state changes is optional; nothing happens if no callback is set.
		/// </summary>
		void SetConnectionState(eConnectionState ConState) {
			if (eventOnConnectionStateCallBack != null) {
				eventOnConnectionStateCallBack(ConState);
			}
		}

		/// <summary>
		/// Runs on the reader thread. Each pass reads one frame: first the ASCII header up to '!',
		/// then MsgSize body bytes, which it then dispatches. A failed read closes the connection
		/// and ends the thread.
		/// </summary>
		void WaitForData() {
			while (!gKillListenthread) {

				//First get the message size
				if (!GetDataFromBuffer(2)) {
					CloseConnection();
					return;
				}

				// A 20-byte header buffer; a header that fills it without a '!' is reported as a
				// ProtocolError.
				byte[] NewMsgSizeBuffer = new byte[20];
				NewMsgSizeBuffer[0] = gConstBuffer[0];
				if (gBytesRec < 2 && !GetDataFromBuffer(1)) {
					CloseConnection();
					return;
				}
				NewMsgSizeBuffer[1] = gConstBuffer[gBytesRec - 1];
				int CurIndex = 2;
				bool FoundEnd;
				int i;
				// Reads the header one byte at a time and scans the collected bytes for '!' after
				// each byte, so no body bytes are consumed into the header.
				do {
					FoundEnd = false;
					//search for the end of the size
					for (i = 0; i < CurIndex; i++) {
						if (NewMsgSizeBuffer[i] == '!') {
							FoundEnd = true;
							break;
						}
					}
					if (FoundEnd) {
						break;
					}
					if (!GetDataFromBuffer(1)) {
						CloseConnection();
						return;
					}
					NewMsgSizeBuffer[CurIndex] = gConstBuffer[0];
					CurIndex++;
					if (CurIndex == NewMsgSizeBuffer.Length) {
						CallConnectionError(eErrorType.ProtocolError, "Client did not send a proper message size");
						return;
					}
				} while (true);

				//next get the remaining bytes
				int MsgSize = 0;
				//client didnot send the whole message ?
				int MaxTimeOut = (int)(gMaxWaitTime / 10f);
				int BytesReceived = 0;
				gStats.DataReceived += CurIndex;
				gStats.RealDataReceived += CurIndex;
				int UncompressSize;
				// CurIndex - 1 excludes the terminator; for "416!", CurIndex is 4 and the first 3
				// characters are parsed.
				MsgSize = GetIntFromString(ref NewMsgSizeBuffer, CurIndex - 1, out UncompressSize);
				if (MsgSize == -1) {
					CloseConnection();
					return;
				}
				byte[] TotalBytes = new byte[MsgSize];
				// With gBytesRec reset to zero, the branch below is taken only for a zero-length
				// body; other sizes go to the read loop.
				gBytesRec = 0;
				//we are lucky to have the same amount bytes ! Wow
				if (gBytesRec == MsgSize) {
					if (BytesReceived == 0) {
						TotalBytes = new byte[gBytesRec];
						Array.Copy(gConstBuffer, TotalBytes, gBytesRec);
					}
					gStats.RealDataReceived += TotalBytes.Length;
					if (gEncryptionStatus == eEncryptionStatus.UsingSymmetric) {
						TotalBytes = gSymCrypt.Decrypt(ref TotalBytes);
					}
					if (gUseCompression) {
						TotalBytes = DecompressData(ref TotalBytes, UncompressSize);
					}
					if (TotalBytes == null) {
						return;
					}
					//if we are encrypted send the string singoing on the port
					if (gEncryptionStatus != eEncryptionStatus.NotSetup) {
						gStats.DataReceived += TotalBytes.Length;
						eventDataRecivedCallback(TotalBytes);
					} else {
						HandleGreetingMsg(Encoding.UTF8.GetString(TotalBytes, 0, gBytesRec));
					}
				} else {
					// Each read is capped by both gConstBuffer's length and the bytes still
					// missing, so bytes of the next frame aren't pulled into this one.
					while (gNetworkStream.DataAvailable || BytesReceived != MsgSize) {
						if (MsgSize - BytesReceived < gConstBuffer.Length) {
							if (!GetDataFromBuffer(MsgSize - BytesReceived)) {
								CloseConnection();
								return;
							}
						} else {
							if (!GetDataFromBuffer(gConstBuffer.Length)) {
								CloseConnection();
								return;
							}
						}
						if (gNetworkStream == null) {
							//we are exiting
							return;
						}
						Array.Copy(gConstBuffer, 0, TotalBytes, BytesReceived, gBytesRec);
						BytesReceived += gBytesRec;

						if (BytesReceived == MsgSize) {
							break;
						}
						//give it a chance to send the remaining 
						for (int j = 0; j <= MaxTimeOut; j++) {
							if (gNetworkStream.DataAvailable) {
								break;
							}
							Thread.Sleep(10);
						}
					}
					// Reported as UnknownError, which closes the connection and ends the reader.
					if (BytesReceived != MsgSize) {
						CallConnectionError(eErrorType.UnknownError, "Client did not finish sending all the data, got " + BytesReceived + " of " + MsgSize);
						return;
					} else {
						// After the handshake the body is decrypted and then decompressed to the
						// header's original size; DecryptData returns null on failure, which ends
						// the reader.
						if (gEncryptionStatus != eEncryptionStatus.NotSetup) {
							gStats.RealDataReceived += TotalBytes.Length;
							TotalBytes = DecryptData(ref TotalBytes);
							if (TotalBytes == null) {
								return;
							}
							if (gUseCompression && gFullyConnected) {
								TotalBytes = DecompressData(ref TotalBytes, UncompressSize);
							}
							gStats.DataReceived += TotalBytes.Length;
							eventDataRecivedCallback(TotalBytes);
						} else {
							// Before the handshake the body is the server's greeting, decoded as
							// UTF-8 regardless of the string setting.
							HandleGreetingMsg(Encoding.UTF8.GetString(TotalBytes, 0, MsgSize));
							continue;
						}
					}
				}
			}
		}

		/// <summary>
		/// Parses optional &lt;UTF8&gt;bool and &lt;Compression&gt;bool tags in that order, then
		/// requires either &lt;Encrypted&gt; followed by the server's public key, or
		/// &lt;NoEncryption&gt;. For example,
		/// "&lt;UTF8&gt;true&lt;Compression&gt;false&lt;NoEncryption&gt;" selects UTF-8 with no
		/// compression and replies NoEncryptOk.
		/// </summary>
		void HandleGreetingMsg(string RawMsg) {
			SetConnectionState(eConnectionState.SettingUpEncryption);
			if (RawMsg.StartsWith("<UTF8>")) {
				RawMsg = RawMsg.Remove(0, "<UTF8>".Length);
				int End = RawMsg.IndexOf("<");
				gUseUTF8Strings = bool.Parse(RawMsg.Substring(0, End));
				RawMsg = RawMsg.Remove(0, End);
			}
			if (RawMsg.StartsWith("<Compression>")) {
				RawMsg = RawMsg.Remove(0, "<Compression>".Length);
				int End = RawMsg.IndexOf("<");
				gUseCompression = bool.Parse(RawMsg.Substring(0, End));
				if (gUseCompression) {
					gCompressor = new Compressor.MiniLZO();
				}
				RawMsg = RawMsg.Remove(0, End);
			}

			if (RawMsg.StartsWith("<Encrypted>")) {
				RawMsg = RawMsg.Remove(0, "<Encrypted>".Length);
				// The symmetric key reply is sent while the status is UsingAsync, so SendBytes
				// encrypts it with the server's public key. The status switches to UsingSymmetric
				// for all later traffic only after sending.
				gCryptService = new Cryptography.AsyncCryptoEngine();
				gCryptService.SetRemotePublicKey(RawMsg);
				gEncryptionStatus = eEncryptionStatus.UsingAsync;
				gSymCrypt = new Cryptography.SymCryptoEngine();
				gSymCrypt.GenerateKeys();
				SendString("ok:" + gSymCrypt.EncryptionKeys);
				gEncryptionStatus = eEncryptionStatus.UsingSymmetric;
				gCryptService.Dispose();
			} else if (RawMsg.StartsWith("<NoEncryption>")) {
				gEncryptionStatus = eEncryptionStatus.NoEncryption;
				SendString("NoEncryptOk");
			} else {
				CallConnectionError(eErrorType.ProtocolError, "There is a protocol difference between server and client, update the software");
				return;
			}
			Thread.Sleep(50);
			gFullyConnected = true;
			eventOnConnectCallback();
			SetConnectionState(eConnectionState.FullyConnected);
		}

		/// <summary>
		/// The Error state is reported and the connection closed before the error callback runs.
		/// </summary>
		void CallConnectionError(eErrorType ED, string ExtraInformation) {
			stTransferError TErr = new stTransferError();
			TErr.Details = ED;
			TErr.UserInformation = ExtraInformation;
			SetConnectionState(eConnectionState.Error);
			CloseConnection();
			eventOnErrorCallback(TErr);
		}

		/// <summary>
		/// Reads up to MaxSize bytes into gConstBuffer from index 0 and stores the count in
		/// gBytesRec. False means the stream is closed, the peer closed it (a zero-byte read), or
		/// an exception occurred.
		/// </summary>
		bool GetDataFromBuffer(int MaxSize) {
			try {
				if (gNetworkStream == null || !gNetworkStream.CanRead) {
					return false;
				}
				gBytesRec = gNetworkStream.Read(gConstBuffer, 0, MaxSize);
				if (gBytesRec == 0) //The remote party closed the connection !!!
				{
					return false;
				}
				return true;
			} catch (ThreadAbortException) {
				gBytesRec = 0;
				return false;
			} catch (SocketException e) {
				CallConnectionError(eErrorType.ConnectionClosed, e.Message);
				return false;
			} catch (Exception e) {
				//just in-case
				gBytesRec = 0;
				stTransferError TErr = new stTransferError();
				TErr.UserInformation = e.Message;
				TErr.Details = eErrorType.UnknownError;
				SetConnectionState(eConnectionState.Error);
				eventOnErrorCallback(TErr);
				CloseConnection();
				return false;
			}
		}

		/// <summary>
		/// Parses the header text before '!'. With compression it splits at the last '.' into body
		/// size and original size, so "400.1200" gives 400 and an UncompressedSize of 1200.
		/// Unparseable or negative values report a ProtocolError and return -1.
		/// </summary>
		int GetIntFromString(ref byte[] NewMsgSizeBuffer, int Length, out int UncompressedSize) {
			try {
				if (gUseCompression) {
					int SignPos = -1;
					int Count = Length;
					for (int i = 0; i < Length; i++) {
						if (NewMsgSizeBuffer[i] == '.') {
							SignPos = i;
						}
					}

					Int32 Sizer = Convert.ToInt32(Encoding.ASCII.GetString(NewMsgSizeBuffer, 0, SignPos));
					UncompressedSize = Convert.ToInt32(Encoding.ASCII.GetString(NewMsgSizeBuffer, SignPos + 1, Count - (SignPos + 1)));
					if (Sizer < 0 || UncompressedSize < 0) {
						throw new FormatException("Invalid message size");
					}
					return Sizer;
				} else {
					UncompressedSize = -1;
					Int32 Sizer = Convert.ToInt32(Encoding.ASCII.GetString(NewMsgSizeBuffer, 0, Length));
					if (Sizer < 0) {
						throw new FormatException("Invalid message size");
					}
					return Sizer;
				}
			} catch (Exception e) {
				stTransferError TErr = new stTransferError();
				TErr.UserInformation = e.Message;
				UncompressedSize = -1;
				TErr.Details = eErrorType.ProtocolError;
				SetConnectionState(eConnectionState.Error);
				eventOnErrorCallback(TErr);
				CloseConnection();

				return -1;
			}
		}

		/// <summary>
		/// Returns the data unchanged unless symmetric encryption is active. On failure it reports
		/// MessageError, which closes the connection, and returns null.
		/// </summary>
		byte[] DecryptData(ref byte[] OrgData) {
			try {
				if (gEncryptionStatus == eEncryptionStatus.UsingSymmetric) {
					return gSymCrypt.Decrypt(ref OrgData);
				} else {
					return OrgData;
				}
			} catch (Exception e) {
				CallConnectionError(eErrorType.MessageError, "Error decrypting message: " + e.Message);
				return null;
			}
		}
	}
}
