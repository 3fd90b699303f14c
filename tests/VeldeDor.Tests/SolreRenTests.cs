/*
 * xUnit tests for single-instance detection, the web update check, the HTTP downloader and the
 * encrypted user-name store. Each network test starts a listener on a fixed loopback port, with a
 * background thread that answers exactly one request. The test then starts the component, waits up
 * to 20 seconds on a ManualResetEvent that the component's callback sets, and asserts on the
 * resulting status. Because the ports are fixed, these tests need those ports to be free.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SolreRen.AutomaticUpdateSystems;
using SolreRen.ChangeLogger;
using SolreRen.UtilityClasses;
using Xunit;

namespace VeldeDor.Tests
{
    public class SolreRenTests
    {
        [Fact]
        public void SecondInstanceOfTheSameNameIsNotTheOnlyOne()
        {
            // The same name is claimed twice in one process, so the first answer must be true and
            // the second false. No other test may claim this name earlier.
            Assert.True(SingleAppInstance.IsOnlyApplicationInstance("SolreRenTests"));
            Assert.False(SingleAppInstance.IsOnlyApplicationInstance("SolreRenTests"));
        }

        [Theory]
        [InlineData("1.3.0.0", WebUpdateCheck.UpdateCheckDone.NewExeUpdate)]
        [InlineData("1.2.0.0", WebUpdateCheck.UpdateCheckDone.NoUpdates)]
        public void UpdateCheckComparesTheServedStableVersion(string Stable, WebUpdateCheck.UpdateCheckDone Expected)
        {
            HttpListener Server = new HttpListener();
            Server.Prefixes.Add("http://127.0.0.1:47831/autoupdate/");
            Server.Start();
            new Thread(() =>
            {
                HttpListenerContext Request = Server.GetContext();
                byte[] Answer = Encoding.UTF8.GetBytes("Stable=\"" + Stable + "\"ReleaseUpdateURL=\"http://example.org/get\"BossList Version=\"1.4\"\r\n");
                Request.Response.OutputStream.Write(Answer, 0, Answer.Length);
                Request.Response.Close();
            }).Start();

            var Done = new ManualResetEvent(false);
            WebUpdateCheck.UpdateCheckDone Status = WebUpdateCheck.UpdateCheckDone.NotChecked;
            WebUpdateCheck Check = new WebUpdateCheck();
            Check.UpdateURLs = new string[] { "http://127.0.0.1:47831/autoupdate/checker.ashx" };
            Check.CurrentVersionNumber = new ExVersion("1.2.0.0", false);
            // The callback may run on another thread. Status is written before Done.Set, so it is
            // only read after WaitOne returns true.
            Check.cbDoneWithCheck += (S, W) => { Status = S; Done.Set(); };
            Check.StartUpdateCheck();
            Assert.True(Done.WaitOne(20000));
            Server.Close();

            Assert.Equal(Expected, Status);
            // The served stable version is stored whether or not it counts as an update.
            Assert.Equal(Stable, Check.NewStableVersion.Version.ToString());
            Assert.Equal("1.4", Check.GetExtraItemString("BossList Version"));
        }

        /// <summary>An AutoUpdate made with its form checks as one made with its file does.</summary>
        [Fact]
        public void UpdateCheckOfAnAutoUpdateMadeWithItsForm()
        {
            using (System.Windows.Forms.Form Owner = new System.Windows.Forms.Form())
            {
                SolreRen.AutomaticUpdateSystem.AutoUpdate Update = new SolreRen.AutomaticUpdateSystem.AutoUpdate(Owner);
                // Port 1 on loopback is expected to have no listener, so the check can only end
                // with ErrorCheckForUpdate.
                Update.UpdateURL.Add("http://127.0.0.1:1/autoupdate/checker.ashx");
                Update.CurrentVersion = new ExVersion("1.2.0.0", false);
                var Done = new ManualResetEvent(false);
                Update.cbStatusChange += (S, W) => Done.Set();
                Update.DoBackGroundUpdateCheck(true);
                Assert.True(Done.WaitOne(20000));
                Assert.Equal(WebUpdateCheck.UpdateCheckDone.ErrorCheckForUpdate, Update.UpdateStatus);
            }
        }

        [Fact]
        public void UpdateDownloadWithoutALengthIsWrittenToTheFile()
        {
            HttpListener Server = new HttpListener();
            Server.Prefixes.Add("http://127.0.0.1:47832/update/");
            Server.Start();
            new Thread(() =>
            {
                HttpListenerContext Request = Server.GetContext();
                // A chunked response carries no Content-Length, so the downloader must write the
                // file without knowing the length in advance.
                Request.Response.SendChunked = true;
                byte[] Answer = Encoding.UTF8.GetBytes("installer");
                Request.Response.OutputStream.Write(Answer, 0, Answer.Length);
                Request.Response.Close();
            }).Start();

            // GetTempFileName creates an empty file, which the download then fills.
            string FileName = Path.GetTempFileName();
            var Done = new ManualResetEvent(false);
            HttpDownloader Downloader = new HttpDownloader();
            // Both the success and error callbacks release the wait. The status assertion then
            // tells the two outcomes apart instead of the test timing out.
            Downloader.cbOnDoneWorking = ClientID => Done.Set();
            Downloader.cbOnError = (ClientID, Error) => Done.Set();
            Downloader.DownloadFile("http://127.0.0.1:47832/update/setup.exe", FileName);
            Assert.True(Done.WaitOne(20000));
            Server.Close();

            Assert.Equal(HttpDownloader.eDownloadStatus.SuccesfullDownloaded, Downloader.DownloadStatus);
            Assert.Equal("installer", File.ReadAllText(FileName));
            File.Delete(FileName);
        }

        [Fact]
        public void AnswerCutShortOfItsLengthIsAnError()
        {
            TcpListener Server = new TcpListener(IPAddress.Loopback, 47833);
            Server.Start();
            new Thread(() =>
            {
                using (TcpClient Client = Server.AcceptTcpClient())
                {
                    NetworkStream Stream = Client.GetStream();
                    // Consumes the request before replying. One read is enough because the request
                    // body is not inspected.
                    Stream.Read(new byte[4096], 0, 4096);
                    byte[] Answer = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 100\r\nConnection: close\r\n\r\nStable=\"1.3.0.0\"");
                    Stream.Write(Answer, 0, Answer.Length);
                }
            }).Start();

            var Done = new ManualResetEvent(false);
            HttpDownloader Downloader = new HttpDownloader();
            Downloader.cbOnDoneWorking = ClientID => Done.Set();
            Downloader.cbOnError = (ClientID, Error) => Done.Set();
            Downloader.Download("http://127.0.0.1:47833/autoupdate/checker.ashx");
            Assert.True(Done.WaitOne(20000));
            Server.Stop();

            Assert.Equal(HttpDownloader.eDownloadStatus.FailedToReadFromRemoteSite, Downloader.DownloadStatus);
        }

        [Fact]
        public void UserNameStoreReadsBackWithoutPlainPassword()
        {
            string FileName = Path.GetTempFileName();
            SimpleXML UserInfo = new SimpleXML();
            // AddLine creates row 0, which the following SetItemString calls write into.
            UserInfo.AddLine();
            UserInfo.SetItemString(0, "UserName", "Bob");
            // The embedded quotes check that escaping survives encryption and reading back.
            UserInfo.SetItemString(0, "Password", "Secret-\"Pass\"-7");

            SecureUserNameStore Store = new SecureUserNameStore();
            Store.ApplicationDataFile = FileName;
            Store.Encrypt(UserInfo);
            Assert.DoesNotContain("Secret-\"Pass\"-7", File.ReadAllText(FileName));

            // A fresh store instance reads the file, so decryption cannot depend on state kept by
            // the instance that encrypted it.
            SimpleXML Read = new SecureUserNameStore { ApplicationDataFile = FileName }.Decrypt();
            Assert.Equal("Secret-\"Pass\"-7", Read.GetItemString(0, "Password"));
            Assert.Equal("Bob", Read.GetItemString(0, "UserName"));
            File.Delete(FileName);
        }
    }
}
