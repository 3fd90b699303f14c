/*
 * Sends the boss names in BossNames to an upload server over a DTClient and reports progress as
 * text through StatusUpdate. The constructor wires the four client callbacks, and Connect starts
 * the connection. OnConnect sends one pipe-separated request. A server reply of "MissingBossOk" or
 * "VersionOutDated" sets a flag and closes the connection. After success, gSendtLogs silences
 * later disconnect and error messages. BossNames must be set before Connect, since it is read only
 * when the connection opens.
 */
#region "Imports"
using System.Windows.Forms;
using System.Timers;
using DataTransfer;
using DataTransfer.Client;
using System.Net.Sockets;
#endregion

namespace VeldeDor.Utils
{
    class SendMissingBosses
    {
        #region "Properties"
        private DTClient gDTClient = null;
        private string gServerIP;
        private int gServerPort;
        public delegate void ParmStr(string Text);
        private bool gIsVersionOutDated;
        private event ParmStr eventUpdate;
        private string gBossNames;
        /// <summary>
        /// Set only by a "MissingBossOk" reply; once true, disconnect and error callbacks post
        /// nothing.
        /// </summary>
        private bool gSendtLogs;

        public ParmStr StatusUpdate
        {
            get { return this.eventUpdate; }
            set { this.eventUpdate = value; }
        }

        public string BossNames
        {
            get { return this.gBossNames; }
            set { this.gBossNames = value; }
        }

        public bool VersionOutdated
        {
            get { return this.gIsVersionOutDated; }
            set { this.gIsVersionOutDated = value; }
        }

        #endregion

        #region "Methods"
        /// <summary>
        /// Every callback is assigned here, before Connect can be called.
        /// </summary>
        public SendMissingBosses()
        {
            this.gServerIP = "upload.server.example";
            this.gServerPort = 4801;
            this.gSendtLogs = false;

            gDTClient = new DataTransfer.Client.DTClient();

            gDTClient.cbOnConnect = new DataTransfer.Client.DTClient.OnConnectDisconnect(OnConnect);
            gDTClient.cbDataRecived = new DataTransfer.Client.DTClient.DataRecived(OnRecievedData);
            gDTClient.cbOnError = new DataTransfer.Client.DTClient.OnError(OnTransferError);
            gDTClient.cbOnDisconnect = new DataTransfer.Client.DTClient.OnConnectDisconnect(OnDisconnect);
        }

        public void Connect()
        {
            gDTClient.Connect(this.gServerIP, this.gServerPort);
        }

        /// <summary>
        /// Does nothing when StatusUpdate has no subscriber.
        /// </summary>
        private void AddMessage(string Text)
        {
            if (StatusUpdate != null)
            {
                StatusUpdate.Invoke(Text);
            }
        }

        public void OnConnect()
        {
            string strVer = MainWindow.gAppVersion.ToString();

            // The fields are game, command, app version, boss list version and boss names, joined
            // by '|'.
            gDTClient.SendString(VeldeDor.LocalDB.Settings.SelectedGame + "|SendMissingBoss|" + strVer + "|" + VeldeDor.LocalDB.Settings.BossListVersion + "|" + this.gBossNames);
            AddMessage("Connected");
        }

        public void OnDisconnect()
        {
            if (this.gSendtLogs == true) return;
            // Any disconnect before a successful reply is reported with the short status
            // "ErrorSend".
            AddMessage("ErrorSend");
        }

        private void OnTransferError(DataTransfer.stTransferError TheError)
        {
            if (this.gSendtLogs == true) return;

            switch (TheError.Details)
            {
                // Closed, timed-out and refused connections share one message.
                case DataTransfer.eErrorType.ConnectionClosed:
                case DataTransfer.eErrorType.TimeOut:
                case DataTransfer.eErrorType.ConnectionRefused:
                    AddMessage("The connection to the server was closed unexpectedly, perhaps there are connection problems between you and the server. It could also be you have the wrong password setup");
                    return;
                case DataTransfer.eErrorType.MessageError:
                    AddMessage("There was a communication error with the server, most likely client and server are running different versions of the software");
                    return;
                case DataTransfer.eErrorType.NotAllCallbacksSetup:
                    AddMessage("Not all callbacks are setup, this basically means your application is broke. Update it");
                    return;
                // Unknown and unlisted error types both pass along the error's own user text.
                case DataTransfer.eErrorType.UnknownError:
                    AddMessage(TheError.UserInformation);
                    return;
                default:
                    AddMessage(TheError.UserInformation);
                    return;
            }
        }

        private void OnTransferDone()
        {
        }

        private void OnRecievedData(byte[] RecData)
        {
            int len = RecData.Length;
            // An empty reply is ignored.
            if (len == 0) return;
            
            string ServerStr = gDTClient.GetStringFromBytes(RecData);
            // Any other reply is ignored and the connection stays open.
            switch (ServerStr)
            {
                case "MissingBossOk":
                    // The flag is set before closing, so callbacks caused by the close stay
                    // silent.
                    this.gSendtLogs = true;
                    this.gDTClient.CloseConnection();
                    AddMessage("MissingBossOk");
                    break;
                case "VersionOutDated":
                    // gSendtLogs stays false here, so a disconnect or error callback that follows
                    // the close still posts its message.
                    this.gIsVersionOutDated = true;
                    AddMessage("VersionOutDated");
                    this.gDTClient.CloseConnection();
                    break;
            }
        }
        #endregion
    }
}
