// Starts stand-ins for the maker's servers on 127.0.0.1, each under the name given on the command
// line; the program reaches them through its own host names mapped to 127.0.0.1 in /etc/hosts.
using System;
using System.IO;
using System.Threading;

namespace StubServers
{
    static class Program
    {
        static int Main(string[] Args)
        {
            if (Args.Length == 0)
            {
                Console.WriteLine("usage: StubServers.exe [--data <folder>] <server> [<server> ...], servers: publish errorreport logsync web");
                return 1;
            }
            // Where the stand-ins store what they get: "--data <folder>" ahead of the names, else stub-data
            string Folder = Path.GetFullPath("stub-data");
            for (int i = 0; i < Args.Length; i++)
            {
                string Name = Args[i];
                switch (Name)
                {
                    case "--data":
                        Folder = Path.GetFullPath(Args[++i]);
                        break;
                    case "publish":
                    case "errorreport":
                    case "logsync":
                        StartInOwnDomain(Name, Folder);
                        break;
                    case "web":
                        new WebServer(Folder, 80);
                        break;
                    default:
                        Console.WriteLine("unknown server: " + Name);
                        return 1;
                }
                Console.WriteLine(Name == "--data" ? "data folder: " + Folder : "started: " + Name);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// DTServer keeps its instance in a static field, so each stand-in built on it gets an
        /// AppDomain of its own
        /// </summary>
        static void StartInOwnDomain(string Name, string Folder)
        {
            AppDomain Domain = AppDomain.CreateDomain(Name);
            Domain.SetData("Name", Name);
            Domain.SetData("Folder", Folder);
            Domain.DoCallBack(StartDTServerStandIn);
        }

        static void StartDTServerStandIn()
        {
            string Folder = (string)AppDomain.CurrentDomain.GetData("Folder");
            switch ((string)AppDomain.CurrentDomain.GetData("Name"))
            {
                case "publish":
                    new PublishServer(Folder, 4801);
                    break;
                case "errorreport":
                    new ErrorReportServer(Folder, 4501);
                    break;
                case "logsync":
                    new LogSyncServer().Start("127.0.0.1", 4806);
                    break;
            }
        }
    }
}
