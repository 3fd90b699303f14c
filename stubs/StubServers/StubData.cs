// The data folder that the stand-ins for the maker's servers store in and answer from:
// settings.txt (Name=Value lines: MinClientVersion, Stable, Beta, ReleaseUpdateURL), accounts.txt
// ("user password" lines), bosslist.txt (the boss list in plain text) and one numbered file per
// item received under publish/, badlines/, missingbosses/ and errorreports/.
using System;
using System.IO;

namespace StubServers
{
    public static class StubData
    {
        public static string Setting(string Folder, string Name, string Default)
        {
            string FileName = Path.Combine(Folder, "settings.txt");
            if (File.Exists(FileName))
            {
                foreach (string Line in File.ReadAllLines(FileName))
                {
                    if (Line.StartsWith(Name + "="))
                        return Line.Substring(Name.Length + 1).Trim();
                }
            }
            return Default;
        }

        /// <summary>
        /// A version as the clients send it ("1.0.0.0 Stable") that is older than MinClientVersion,
        /// or that does not read as a version
        /// </summary>
        public static bool IsOutDated(string Folder, string ClientVersion)
        {
            Version Ver;
            if (!Version.TryParse(ClientVersion.Split(' ')[0], out Ver))
                return true;
            return Ver < new Version(Setting(Folder, "MinClientVersion", "1.0"));
        }

        /// <summary>
        /// Writes Text as the next numbered file of SubFolder and returns its number
        /// </summary>
        public static int Store(string Folder, string SubFolder, string Text)
        {
            string Dir = Path.Combine(Folder, SubFolder);
            lock (typeof(StubData))
            {
                Directory.CreateDirectory(Dir);
                int Id = 1;
                while (File.Exists(Path.Combine(Dir, Id + ".txt")))
                    Id++;
                File.WriteAllText(Path.Combine(Dir, Id + ".txt"), Text);
                return Id;
            }
        }

        public static void WriteIfMissing(string Folder, string FileName, string Text)
        {
            Directory.CreateDirectory(Folder);
            if (!File.Exists(Path.Combine(Folder, FileName)))
                File.WriteAllText(Path.Combine(Folder, FileName), Text);
        }
    }
}
