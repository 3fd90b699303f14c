// Stands in for the maker's crash report server, errorreport.solreren.com:4501, that
// AppErrorReport/SubmitError.cs sends to: "NewCrash2:<name>:<version>:<reports>" or
// "NewCrash:<reports>", the reports as SimpleXML lines. Each valid report is stored as a file
// under errorreports/ in its data folder; the answer is "allok" when at least one was stored.
using System;
using System.Text;
using AppErrorReport;
using DataTransfer.Server;

namespace StubServers
{
    public class ErrorReportServer
    {
        DTServer gServer;
        string gFolder;

        public ErrorReportServer(string Folder, int Port)
        {
            gFolder = Folder;
            gServer = new DTServer(true);
            gServer.UseCompression = true;
            gServer.UseUTF8Strings = true;
            gServer.cbOnConnect = (ID, EndPoint) => { };
            gServer.cbOnDisconnect = (ID, EndPoint) => { };
            gServer.cbOnError = (ID, Error) => Console.WriteLine("errorreport: client " + ID + ": " + Error.Details + " " + Error.UserInformation);
            gServer.cbDataRecived = OnData;
            gServer.ListenForConnections("127.0.0.1", Port);
        }

        public void Close()
        {
            gServer.CloseConnection();
        }

        void OnData(int ClientID, byte[] Data)
        {
            string Text = gServer.GetStringFromBytes(Data);
            string[] Parts = Text.Split(new[] { ':' }, Text.StartsWith("NewCrash2:") ? 4 : 2);
            int Stored = 0;
            if ((Parts[0] == "NewCrash" || Parts[0] == "NewCrash2") && Parts.Length > 1)
            {
                SimpleXML Doc = new SimpleXML();
                Doc.FromString(Parts[Parts.Length - 1]);
                foreach (stErrorReport Report in AppErrorReportFile.GetErrorReportsFromSXML(ref Doc))
                {
                    // As the client's own check before it saves a report
                    if (string.IsNullOrEmpty(Report.ApplicationName) || string.IsNullOrEmpty(Report.ApplicationVersion) || string.IsNullOrEmpty(Report.Execption))
                        continue;
                    StringBuilder Sb = new StringBuilder();
                    Sb.Append("ApplicationName: " + Report.ApplicationName + "\nApplicationVersion: " + Report.ApplicationVersion
                        + "\nDateOfError: " + Report.DateOfError + "\nCultureOfMachine: " + Report.CultureOfMachine
                        + "\nExecption: " + Report.Execption + "\nExtraInformation: " + Report.ExtraInformation + "\n");
                    foreach (string Inner in Report.InnerExecption ?? new string[0])
                        Sb.Append("InnerExecption: " + Inner + "\n");
                    StubData.Store(gFolder, "errorreports", Sb.ToString());
                    Stored++;
                }
            }
            gServer.SendString(ClientID, Stored > 0 ? "allok" : "NoValidReport");
        }
    }
}
