/*
 * Uploads problem logs to a remote server over a DTClient connection and reports progress through
 * a string callback. Connect starts a background worker that opens the connection, and from then
 * on DTClient drives the exchange through its callbacks. OnConnect sends a pipe-separated header
 * with the game and the app version, plus LogDetails when it is set. The server answers with a
 * single text command, and OnRecievedData either replies with the log data or records success or
 * an outdated version and then closes. gSendtLogs is set only on the success reply, and it
 * silences the disconnect and error handlers so that closing a finished upload is not reported as
 * a failure.
 */
using System;
using System.IO;
using System.Text;
using DataTransfer;
using DataTransfer.Client;
using System.ComponentModel;

namespace VeldeDor.SendBadLogs
{
    class BadLogs
    {
        /// <summary>
        /// Receives status text: either short tokens such as Connected, ErrorSend, BadLogsOk or
        /// VersionOutDated, or a full sentence describing a transfer error.
        /// </summary>
        public delegate void ParmStr(string Text);

        DTClient gDTClient;
        String gServerIP;
        string  gLogDetails;
        Int32 gServerPort;
        Boolean gSendtLogs;
        Boolean gIsVersionOutDated;
        String[]  gLogFiles;
        private event ParmStr eventUpdate;
        private BackgroundWorker gBGWorker;

        public BadLogs()
        {
            this.gServerIP = "publish.fightlog.example";
            this.gServerPort = 4801;
            this.gSendtLogs = false;

            this.gBGWorker = new BackgroundWorker();
            this.gBGWorker.DoWork += gBGWorker_DoWork;

            this.gDTClient = new DTClient();
            this.gDTClient.cbOnConnect = OnConnect;
            this.gDTClient.cbDataRecived = OnRecievedData; 
            this.gDTClient.cbOnError = OnTransferError;
            this.gDTClient.cbOnDisconnect = OnDisconnect;
        }

        public ParmStr StatusUpdate { get { return (eventUpdate); } set { eventUpdate = value; } }
        public string LogDetails { get { return (gLogDetails); } set { gLogDetails = value; } }
        public Boolean VersionOutdated { get { return (gIsVersionOutDated); } set { gIsVersionOutDated = value; } }

        /// <summary>
        /// Holds either paths of files to upload or lines of text to send as they are. DataToSend
        /// decides which by testing only the first entry, and both Connect and DataToSend expect at
        /// least one entry.
        /// </summary>
        public String[] LogFiles
        {
            get { return (gLogFiles); }
            set { this.gLogFiles = value; }
        }

        /// <summary>
        /// The StatusUpdate handler and LogFiles should be set before this call. DTClient.Connect
        /// runs on the background worker, so the caller does not wait for it.
        /// </summary>
        public void Connect()
        {
            LocalDB.AppStateTracking.AddLogLine("Sending bad logs " + this.gLogFiles.Length);

            this.gBGWorker.RunWorkerAsync();
        }

        private void gBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.gDTClient.Connect(this.gServerIP, this.gServerPort);
        }

        private void AddMessage(String Text)
        {
            if (StatusUpdate != null)
                this.StatusUpdate(Text);
        }

        private void OnConnect()
        {
            // Without details the header is game|BadLogs|version, for example G|BadLogs|3.1. With
            // details the command becomes BadLogsDetailed and the details follow as a fourth
            // field.
            if (string.IsNullOrEmpty(this.gLogDetails) == true)
            {
                string appVersion = VeldeDor.MainWindow.gAppVersion.ToString();

                this.gDTClient.SendString(LocalDB.Settings.SelectedGame + "|BadLogs|" + appVersion);
            }
            else
            {
                string appVersion = VeldeDor.MainWindow.gAppVersion.ToString();
                this.gDTClient.SendString(LocalDB.Settings.SelectedGame + "|BadLogsDetailed|" + appVersion + "|" + gLogDetails );
            }

            AddMessage("Connected");
        }

        /// <summary>
        /// A session that closes before BadLogsOk arrives is reported as ErrorSend.
        /// </summary>
        public void OnDisconnect()
        {
            if (gSendtLogs == true)
                return;

            AddMessage("ErrorSend");
        }


        private void OnTransferError(DataTransfer.stTransferError TheError)
        {
            if (gSendtLogs == true)
                return;

            // Closed, timed-out and refused connections share one message; unknown and unlisted
            // errors pass the library's own user text through.
            switch (TheError.Details)
            {
                case eErrorType.ConnectionClosed:
                case eErrorType.TimeOut:
                case eErrorType.ConnectionRefused:
                    AddMessage("The connection to the server was closed unexpectedly, perhaps there are connection problems between you and the server. It could also be you have the wrong password setup");
                    break;

                case eErrorType.MessageError:
                    AddMessage("There was a communication error with the server, most likely client and server are running different versions of the software");
                    break;

                case eErrorType.NotAllCallbacksSetup:
                    AddMessage("Not all callbacks are setup, this basically means your application is broke. Update it");
                    break;

                case eErrorType.UnknownError:
                    AddMessage(TheError.UserInformation);
                    break;

                default:
                    AddMessage(TheError.UserInformation);
                    break;
            }
        }

        private void OnTransferDone()
        {
        }

        private void OnRecievedData(byte[] RecData)
        {
            Int32 dataRecv = RecData.Length;

            // Each reply is read as a whole string and matched exactly. Any text other than the
            // four known commands ends the session with UnkownMsg.
            if (dataRecv > 0)
            {
                String theString = this.gDTClient.GetStringFromBytes(RecData);
                MemoryStream dataToSend;

                switch (theString)
                {
                    case "SendBadLogs":
                        AddMessage("SendBadLogs");
                        dataToSend = DataToSend();
                        this.gDTClient.SendBytes(dataToSend.ToArray());
                        break;

                    case "SendDetailedBadLogs":
                        AddMessage("SendDetailedBadLogs");
                        dataToSend = DataToSend();
                        this.gDTClient.SendBytes(dataToSend.ToArray());
                        break;

                    case "BadLogsOk":
                        this.gSendtLogs = true;
                        this.gDTClient.CloseConnection();
                        AddMessage("BadLogsOk");
                        break;

                    case "VersionOutDated":
                        // The flag stays readable through VersionOutdated after the connection
                        // closes, so the caller can tell this outcome apart from a failed send.
                        this.gIsVersionOutDated = true;
                        AddMessage("VersionOutDated");
                        this.gDTClient.CloseConnection();
                        break;

                    default:
                        AddMessage("UnkownMsg");
                        this.gDTClient.CloseConnection();
                        break;
                }

            }

        }

        private MemoryStream DataToSend()
        {
            MemoryStream ms = new MemoryStream();

            // When the first entry is not an existing file, every entry is written as a UTF-8 line
            // ending in the platform newline. Otherwise every entry is read as a file and the raw
            // bytes are joined with no separator. For two text entries a and b, the stream holds
            // a, newline, b, newline.
            if (File.Exists(gLogFiles[0]) == false)
            {
                for (int a = 0; a < gLogFiles.Length; a++)
                {
                    string lineToAdd = gLogFiles[a] + Environment.NewLine;
                    Byte[] data = Encoding.UTF8.GetBytes(lineToAdd);
                    ms.Write(data, 0, data.Length);
                }
            }
            else
            {
                ms = new MemoryStream();

                for (int a = 0; a < gLogFiles.Length; a++)
                {
                    string fileToRead = gLogFiles[a];
                    Byte[] data = File.ReadAllBytes(fileToRead);
                    ms.Write(data, 0, data.Length);
                }
            }

            return ms;
        }

    }
}
