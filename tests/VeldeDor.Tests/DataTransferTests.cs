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
            Server.cbDataRecived = (ID, Data) => { ClientID = ID; ServerGot = Server.GetStringFromBytes(Data); ServerDone.Set(); };
            Server.ListenForConnections("127.0.0.1", 47811);
            try
            {
                DTClient Client = new DTClient();
                Client.cbOnConnect = () => Connected.Set();
                Client.cbOnDisconnect = () => { };
                Client.cbOnError = Error => { };
                Client.cbDataRecived = Data => { ClientGot = Client.GetStringFromBytes(Data); ClientDone.Set(); };
                Assert.True(Client.Connect("127.0.0.1", 47811));
                Assert.True(Connected.WaitOne(20000));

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
    }
}
