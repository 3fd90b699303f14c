/*
 * Runs a real DTServer and DTClient over loopback TCP and checks that strings cross in both
 * directions, once with the server's constructor flag and compression on and once with both off.
 * Each test waits on ManualResetEvents that the connect and receive callbacks set, and it reads
 * the captured values only after that wait returns. The last test puts plain sockets between the
 * two ends so it controls how each length prefix is written. Every server is closed in a finally
 * block, so its port is freed even when an assert fails.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DataTransfer;
using DataTransfer.Client;
using DataTransfer.Server;
using Xunit;

namespace VeldeDor.Tests
{
    public class DataTransferTests
    {
        [Fact]
        public void EncryptedCompressedMessagesCrossBothWays()
        {
            // These are filled inside the callbacks, which run apart from the test thread, and are
            // read only after the matching event is set.
            string ServerGot = null, ClientGot = null;
            int ClientID = -1;
            var ServerDone = new ManualResetEvent(false);
            var ClientDone = new ManualResetEvent(false);
            var Connected = new ManualResetEvent(false);

            DTServer Server = new DTServer(true);
            Server.UseCompression = true;
            Server.cbOnConnect = (ID, EndPoint) => { };
            Server.cbOnDisconnect = (ID, EndPoint) => { };
            Server.cbOnError = (ID, Error) => { };
            // The server passes its connection ID with each message, and it is kept so the reply
            // below can be addressed to this client.
            Server.cbDataRecived = (ID, Data) => { ClientID = ID; ServerGot = Server.GetStringFromBytes(Data); ServerDone.Set(); };
            // Each test listens on its own port, so no two tests bind the same one.
            Server.ListenForConnections("127.0.0.1", 47811);
            try
            {
                DTClient Client = new DTClient();
                Client.cbOnConnect = () => Connected.Set();
                Client.cbOnDisconnect = () => { };
                Client.cbOnError = Error => { };
                Client.cbDataRecived = Data => { ClientGot = Client.GetStringFromBytes(Data); ClientDone.Set(); };
                Assert.True(Client.Connect("127.0.0.1", 47811));
                // A true result from Connect alone is not enough, because cbOnConnect fires only
                // once the handshake is done (the split-prefix test shows this), so sending waits
                // for it.
                Assert.True(Connected.WaitOne(20000));

                // 200 copies of a 32-character sentence make 6400 characters, so the size prefix
                // runs to four digits and the repeated text gives the compression something to
                // shrink.
                string Long = new StringBuilder().Insert(0, "Zebra bites Bob for 123 damage. ", 200).ToString();
                Client.SendString(Long);
                Assert.True(ServerDone.WaitOne(20000));
                Assert.Equal(Long, ServerGot);

                Server.SendString(ClientID, "DataProcessed|event-17");
                Assert.True(ClientDone.WaitOne(20000));
                Assert.Equal("DataProcessed|event-17", ClientGot);
                Client.CloseConnection();
            }
            finally
            {
                Server.CloseConnection();
            }
        }

        [Fact]
        public void TwoByteMessagesCrossBothWaysUnencrypted()
        {
            string ServerGot = null, ClientGot = null;
            int ClientID = -1;
            var ServerDone = new ManualResetEvent(false);
            var ClientDone = new ManualResetEvent(false);
            var Connected = new ManualResetEvent(false);

            // The flag is false here, unlike the encrypted test above.
            DTServer Server = new DTServer(false);
            Server.cbOnConnect = (ID, EndPoint) => { };
            Server.cbOnDisconnect = (ID, EndPoint) => { };
            Server.cbOnError = (ID, Error) => { };
            Server.cbDataRecived = (ID, Data) => { ClientID = ID; ServerGot = Server.GetStringFromBytes(Data); ServerDone.Set(); };
            Server.ListenForConnections("127.0.0.1", 47812);
            try
            {
                DTClient Client = new DTClient();
                Client.cbOnConnect = () => Connected.Set();
                Client.cbOnDisconnect = () => { };
                Client.cbOnError = Error => { };
                Client.cbDataRecived = Data => { ClientGot = Client.GetStringFromBytes(Data); ClientDone.Set(); };
                Assert.True(Client.Connect("127.0.0.1", 47812));
                Assert.True(Connected.WaitOne(20000));

                // Each size prefix, "2!", is as long as its message
                Client.SendString("hi");
                Assert.True(ServerDone.WaitOne(20000));
                Assert.Equal("hi", ServerGot);

                Server.SendString(ClientID, "ok");
                Assert.True(ClientDone.WaitOne(20000));
                Assert.Equal("ok", ClientGot);
                Client.CloseConnection();
            }
            finally
            {
                Server.CloseConnection();
            }
        }

        /// <summary>
        /// A size prefix whose first byte arrives alone, as a network read may give it
        /// </summary>
        [Fact]
        public void ASizePrefixSplitAcrossTwoReadsIsReadWholeAtBothEnds()
        {
            // The connect callbacks set these, and the error callbacks set the same events, so a
            // failed handshake ends the wait at once and the flag asserts fail instead of timing
            // out.
            bool ClientConnected = false, ServerConnected = false;
            var ClientDone = new ManualResetEvent(false);
            var ServerDone = new ManualResetEvent(false);

            // A plain TcpListener takes the server's side towards DTClient, and a plain TcpClient
            // takes the client's side towards DTServer, so the test decides how the bytes are
            // split.
            TcpListener Peer = new TcpListener(IPAddress.Loopback, 47813);
            Peer.Start();
            DTServer Server = new DTServer(false);
            Server.cbOnConnect = (ID, EndPoint) => { ServerConnected = true; ServerDone.Set(); };
            Server.cbOnDisconnect = (ID, EndPoint) => { };
            Server.cbOnError = (ID, Error) => ServerDone.Set();
            Server.cbDataRecived = (ID, Data) => { };
            Server.ListenForConnections("127.0.0.1", 47814);
            try
            {
                DTClient Client = new DTClient();
                Client.cbOnConnect = () => { ClientConnected = true; ClientDone.Set(); };
                Client.cbOnDisconnect = () => { };
                Client.cbOnError = Error => ClientDone.Set();
                Client.cbDataRecived = Data => { };
                Assert.True(Client.Connect("127.0.0.1", 47813));
                // AcceptTcpClient blocks until a connection arrives, and the client has already
                // connected above, so it returns.
                using (TcpClient ToClient = Peer.AcceptTcpClient())
                using (TcpClient ToServer = new TcpClient("127.0.0.1", 47814))
                {
                    // The server's greeting to the client and the client's answer to the server
                    byte[] Greeting = Encoding.ASCII.GetBytes("43!<UTF8>False<Compression>False<NoEncryption>");
                    byte[] Answer = Encoding.ASCII.GetBytes("11!NoEncryptOk");
                    // The prefix is the body's length in characters followed by '!': the greeting
                    // body has 43 characters and "NoEncryptOk" has 11. Only the first byte, "4" or
                    // "1", is sent now, and read on its own it would look like a whole prefix of
                    // size 4 or 1.
                    ToClient.GetStream().Write(Greeting, 0, 1);
                    ToServer.GetStream().Write(Answer, 0, 1);
                    // The pause lets each lone byte arrive as its own read before the rest
                    // follows.
                    Thread.Sleep(200);
                    ToClient.GetStream().Write(Greeting, 1, Greeting.Length - 1);
                    ToServer.GetStream().Write(Answer, 1, Answer.Length - 1);
                    // Both ends must reach cbOnConnect rather than cbOnError, and the client's end
                    // is checked first.
                    Assert.True(ClientDone.WaitOne(20000));
                    Assert.True(ClientConnected);
                    Assert.True(ServerDone.WaitOne(20000));
                    Assert.True(ServerConnected);
                }
                Client.CloseConnection();
            }
            finally
            {
                Server.CloseConnection();
                // The plain listener is stopped too, which frees its port.
                Peer.Stop();
            }
        }
    }
}
