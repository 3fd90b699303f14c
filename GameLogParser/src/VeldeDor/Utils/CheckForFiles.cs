/*
 * Checks that PluginInterface.dll sits in the application's startup folder; if it is absent the
 * user sees a message box and the method returns false, otherwise it returns true.
 */
using System.Windows.Forms;
using System.IO;

namespace VeldeDor.Utils
{
    public static class CheckForFiles
    {
        public static bool IsAllFilesThere()
        {
            string sStartupPath = System.Windows.Forms.Application.StartupPath;

            if (!File.Exists(sStartupPath + "\\PluginInterface.dll"))
            {
                string msg = "Missing PluginInterface.dll in application folder, please reinstall from www.raidmeter.example";
                string title = "Missing files";
                MessageBox.Show(msg, title);
                return false;
            }

            return true;
        }

    }
}
