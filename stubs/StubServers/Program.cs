// Starts stand-ins for the maker's servers on 127.0.0.1, each under the name given on the command
// line; the program reaches them through its own host names mapped to 127.0.0.1 in /etc/hosts.
using System;
using System.Threading;

namespace StubServers
{
    static class Program
    {
        static int Main(string[] Args)
        {
            if (Args.Length == 0)
            {
                Console.WriteLine("usage: StubServers.exe <server> [<server> ...]");
                return 1;
            }
            foreach (string Name in Args)
            {
                switch (Name)
                {
                    case "logsync":
                        new LogSyncServer().Start("127.0.0.1", 4806);
                        break;
                    default:
                        Console.WriteLine("unknown server: " + Name);
                        return 1;
                }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
