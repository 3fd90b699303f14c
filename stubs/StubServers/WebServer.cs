// Stands in for the maker's web servers on port 80:
// - the update check http://account.stats-app.example/autoupdate/checker.ashx that WebUpdateCheck
//   asks: one SimpleXML line with Stable, Beta and ReleaseUpdateURL from settings.txt and the
//   "BossList Version" of bosslist.txt;
// - the boss list http://account.updates.example/autoupdate/AutoUpdateBossesV2.ashx that
//   AutoUpdateBossList downloads: bosslist.txt encrypted with GSUtilities.EncryptString, the
//   counterpart of the DecryptString that the client reads it with;
// - the address of a published raid, http://publish.veldedor.com/events/<n>: publish/<n>.txt.
// Every request is logged to requests.log in its data folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GuildStats_Shared_All;
using SolreRen.UtilityClasses;

namespace StubServers
{
    public class WebServer
    {
        TcpListener gListener;
        string gFolder;

        public WebServer(string Folder, int Port)
        {
            gFolder = Folder;
            StubData.WriteIfMissing(Folder, "bosslist.txt", "Version:1.0.0.1\nGame:AoC\nBoss\nStone Colossus\nSubBoss\nColossus Guard\n");
            gListener = new TcpListener(IPAddress.Loopback, Port);
            gListener.Start();
            Thread Listen = new Thread(ListenForClients);
            Listen.IsBackground = true;
            Listen.Start();
        }

        public void Close()
        {
            gListener.Stop();
        }

        void ListenForClients()
        {
            while (true)
            {
                TcpClient Client;
                try
                {
                    Client = gListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(State => Answer(Client));
            }
        }

        void Answer(TcpClient Client)
        {
            using (Client)
            using (NetworkStream Stream = Client.GetStream())
            {
                StreamReader Reader = new StreamReader(Stream, Encoding.ASCII);
                string[] Request = (Reader.ReadLine() ?? "").Split(' ');
                string Host = "localhost", Header;
                while (!string.IsNullOrEmpty(Header = Reader.ReadLine()))
                {
                    if (Header.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                        Host = Header.Substring(5).Trim();
                }
                // Asked through a proxy the target is the whole address
                Uri Url = new Uri(new Uri("http://" + Host), Request.Length > 1 ? Request[1] : "/");
                lock (this)
                    File.AppendAllText(Path.Combine(gFolder, "requests.log"), DateTime.Now + " " + Request[0] + " " + Url + "\n");

                string Body = GetAnswer(Url.AbsolutePath.ToLowerInvariant());
                byte[] Content = Encoding.UTF8.GetBytes(Body ?? "Not found");
                byte[] Head = Encoding.ASCII.GetBytes("HTTP/1.0 " + (Body == null ? "404 Not Found" : "200 OK") + "\r\nContent-Type: text/plain; charset=utf-8\r\n"
                    + "Content-Length: " + Content.Length + "\r\nConnection: close\r\n\r\n");
                Stream.Write(Head, 0, Head.Length);
                Stream.Write(Content, 0, Content.Length);
            }
        }

        string GetAnswer(string UrlPath)
        {
            string BossList = File.ReadAllText(Path.Combine(gFolder, "bosslist.txt"));
            int Id;
            if (UrlPath == "/autoupdate/checker.ashx")
            {
                SimpleXML Answer = new SimpleXML();
                Answer.AddLine();
                Answer.SetItemString(0, "Stable", StubData.Setting(gFolder, "Stable", "1.0.0.0"));
                Answer.SetItemString(0, "Beta", StubData.Setting(gFolder, "Beta", ""));
                Answer.SetItemString(0, "ReleaseUpdateURL", StubData.Setting(gFolder, "ReleaseUpdateURL", ""));
                Answer.SetItemString(0, "BossList Version", Regex.Match(BossList, @"^Version:(.*?)\r?$", RegexOptions.Multiline).Groups[1].Value.Trim());
                return Answer.ToString();
            }
            if (UrlPath == "/autoupdate/autoupdatebossesv2.ashx")
                return GSUtilities.EncryptString(BossList, "BOSS_LIST_KEY_1", "BOSS_LIST_KEY_2");
            if (UrlPath.StartsWith("/events/") && int.TryParse(UrlPath.Substring(8), out Id) && File.Exists(Path.Combine(gFolder, "publish", Id + ".txt")))
                return File.ReadAllText(Path.Combine(gFolder, "publish", Id + ".txt"));
            return null;
        }
    }
}
