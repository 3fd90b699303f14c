using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace SolreRen.UtilityClasses
{
    /// <summary>
    /// Tells whether another running program of the same user already claimed a name. The claim
    /// is a listening loopback port made from the name and the user's application data folder,
    /// held until the process ends; a named Mutex or a file opened without sharing is only seen
    /// inside its own process under Mono.
    /// </summary>
    public static class SingleAppInstance
    {
        private static List<TcpListener> gClaimedNames = new List<TcpListener>();

        public static bool IsOnlyApplicationInstance(string AppName)
        {
            // A hash of our own, as String.GetHashCode may differ between runtimes.
            int Hash = 0;
            foreach (char Letter in AppName + Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
                Hash = (Hash * 31 + Letter) % 10000;

            TcpListener Listener = new TcpListener(IPAddress.Loopback, 39000 + Hash);
            try
            {
                Listener.Start();
            }
            catch (SocketException)
            {
                return false;
            }

            gClaimedNames.Add(Listener);
            return true;
        }
    }
}
