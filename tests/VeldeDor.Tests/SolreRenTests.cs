using System.IO;
using System.Net;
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
            Check.cbDoneWithCheck += (S, W) => { Status = S; Done.Set(); };
            Check.StartUpdateCheck();
            Assert.True(Done.WaitOne(20000));
            Server.Close();

            Assert.Equal(Expected, Status);
            Assert.Equal(Stable, Check.NewStableVersion.Version.ToString());
            Assert.Equal("1.4", Check.GetExtraItemString("BossList Version"));
        }

        [Fact]
        public void UserNameStoreReadsBackWithoutPlainPassword()
        {
            string FileName = Path.GetTempFileName();
            SimpleXML UserInfo = new SimpleXML();
            UserInfo.AddLine();
            UserInfo.SetItemString(0, "UserName", "Bob");
            UserInfo.SetItemString(0, "Password", "Secret-Pass-7");

            SecureUserNameStore Store = new SecureUserNameStore();
            Store.ApplicationDataFile = FileName;
            Store.Encrypt(UserInfo);
            Assert.DoesNotContain("Secret-Pass-7", File.ReadAllText(FileName));

            SimpleXML Read = new SecureUserNameStore { ApplicationDataFile = FileName }.Decrypt();
            Assert.Equal("Secret-Pass-7", Read.GetItemString(0, "Password"));
            Assert.Equal("Bob", Read.GetItemString(0, "UserName"));
            File.Delete(FileName);
        }
    }
}
