/*
 * Publishes the parsed logs held by the main window to a remote server as a named event.
 * bPublish_Click checks the input, copies the credentials and event options into fields, and hands
 * the logs to gLogTransfer for preparation. Preparation reports back through cbLogStorage, and on
 * success StartSendingOfLogdata connects gDTClient. OnConnect then sends a pipe-delimited request,
 * and OnRecievedData acts on each server reply, sending the prepared bytes after "UserNameOk".
 * Network and preparation callbacks may arrive off the UI thread, so each handler that touches
 * controls re-invokes itself on the UI thread first. Stored credentials are loaded just after the
 * form is shown, and on closing they are either encrypted again or deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolreRen.Controls;

using DataTransfer;
using GuildStats_Shared_All;
using DataTransfer.Client;

using QuickStarterShared;

using SolreRen.UtilityClasses;
using SolreRen.ChangeLogger;
using VeldeDor.Entity;
using GameLogParser;

namespace VeldeDor.Publish
{
    public partial class PublishLogs : Form
    {
        /// <summary>
        /// Carries the whole exchange with the server; its callbacks are wired in the constructor
        /// and its connection is closed by RestUI and by PublishLogs_FormClosing.
        /// </summary>
        private DTClient    gDTClient;
        private string      gServerIP;
        private int         gServerPort;
        /// <summary>
        /// Read only by OnDisconnect, to choose between showing "Done" and showing the
        /// "Disconnected" status with Publish enabled again; set on parse success and on several
        /// server replies.
        /// </summary>
        private bool        gDoneWorking;
        /// <summary>
        /// Copied from the controls when Publish is clicked, so OnConnect and the "DataProcessed"
        /// reply use the values from that moment even if the controls are edited later.
        /// </summary>
        private string      gEventName;
        /// <summary>
        /// Set in PublishLogs_FormClosing before the connection is closed, so OnTransferError
        /// ignores any error raised by that closing.
        /// </summary>
        private bool        gIsClosing;
        /// <summary>
        /// Set when log preparation fails, so StartSendingOfLogdata will not connect.
        /// </summary>
        private bool        gHasCriticalError;
        private bool        gEventGuildOnly;
        /// <summary>
        /// Exposed through VersionOutdated so the caller can check it after the dialog closes.
        /// </summary>
        private bool        gIsVersionOutDated;

        /// <summary>
        /// Filled in bPublish_Click, either with the shared anonymous account or from the text
        /// boxes, and sent in the OnConnect request.
        /// </summary>
        private string          gUserName;
        private string          gPassword;
        /// <summary>
        /// Path of the encrypted credential file for the selected game; beta builds use a file of
        /// their own.
        /// </summary>
        private string          gAppUserFile;
        /// <summary>
        /// Holds the decrypted credentials while they are loaded; PublishLogs_FormClosing compares
        /// the text boxes with it to decide whether to encrypt again.
        /// </summary>
        private SimpleXML       gStoredUserName;
        /// <summary>
        /// Prepares the log data; reports progress, warnings and the result through cbLogStorage,
        /// and returns the bytes to send from GetTransferData.
        /// </summary>
        private LogTransferClient  gLogTransfer;

        //Fake Form loaded
        private Timer           gFakeTimerM;

        public PublishLogs()
        {
            InitializeComponent();
            gLogTransfer = new LogTransferClient();
            gStoredUserName = new SimpleXML();
            // Subscribed here, before any SetLogData call, so that no preparation update is
            // missed.
            gLogTransfer.cbLogParseStatus += new LogTransferClient.LogParsingUpdate(cbLogStorage);
            // The link text and the checkbox text take the site domain and name of the selected
            // game in place of the designer placeholders.
            llVeldeDor.Text = GSSharedInfo.GetRootDomain(LocalDB.Settings.SelectedGame);
            cbGuildDontListEvent.Text = cbGuildDontListEvent.Text.Replace("<sitename>", GSSharedInfo.GetSiteName(LocalDB.Settings.SelectedGame));

            if (MainWindow.gIsBetaRelease)
            {
                gAppUserFile = Application.UserAppDataPath + "\\User_" + LocalDB.Settings.SelectedGame + "_Beta.dat";
            }
            else
            {
                gAppUserFile = Application.UserAppDataPath + "\\User_" + LocalDB.Settings.SelectedGame + ".dat";
            }

            gServerIP = "publish.veldedor.com";
            gServerPort = 4801;
            gIsClosing = false;
            gDoneWorking = false;
            gIsVersionOutDated = false;

            // Every DTClient callback is set before Connect is ever called.
            gDTClient = new DTClient();
            gDTClient.cbOnProgressChange    = new DTClient.OnProgressChange(ClientProgressUpdate);
            gDTClient.cbOnConnect           = new DTClient.OnConnectDisconnect(OnConnect);
            gDTClient.cbDataRecived         = new DTClient.DataRecived(OnRecievedData);
            gDTClient.cbOnError             = new DTClient.OnError(OnTransferError);
            gDTClient.cbOnDisconnect        = new DTClient.OnConnectDisconnect(OnDisconnect);

            // Credential loading hangs off Shown rather than the constructor, so it runs only
            // after the form is visible.
            FormClosing += new FormClosingEventHandler(PublishLogs_FormClosing);
            Shown += new EventHandler(PublishLogs_Shown);

            // Restores the last choices; the guild-only box may be overridden again in
            // FakeTimer_Tick.
            cbGuildDontListEvent.Checked = LocalDB.Settings.PublishGuildOnlyEvent;
            cbRemoveLowActivityPlayers.Checked = LocalDB.Settings.PublishRemoveLowActivityPlayers;
        }
        public bool VersionOutdated
        {
            get { return gIsVersionOutDated; }
        }
        /// <summary>
        /// Reads and writes the text box directly, so a caller can prefill the event name before
        /// showing the form.
        /// </summary>
        public string EventName
        {
            get { return tbGuildEventName.Text; }
            set { tbGuildEventName.Text = value; }
        }

        /// <summary>
        /// The timer is started here and its first tick does the loading, which lets the form paint
        /// before the credential file is decrypted.
        /// </summary>
        private void PublishLogs_Shown(object sender, EventArgs e)
        {
            //Give the UI time to update, showing the form first
            gFakeTimerM = new Timer();
            gFakeTimerM.Tick += new EventHandler(FakeTimer_Tick);
            gFakeTimerM.Start();
        }
        private void FakeTimer_Tick(object sender, EventArgs e)
        {
            // Disposing the timer on its first tick stops it, so the loading runs once.
            gFakeTimerM.Dispose();

            cbSaveUsernameAndPassword.Checked   = LocalDB.Settings.SaveUserNameAndPassword;
            cbIncludeTrashEncounters.Checked    = LocalDB.Settings.PublishIncludeTrash;

            // Both the saved setting and the file must be present to use logged-in mode; otherwise
            // anonymous mode is selected, with the guild-only box checked and locked.
            if (LocalDB.Settings.SaveUserNameAndPassword == true && File.Exists(gAppUserFile) == true)
            {
                cbGuildDontListEvent.Enabled = true;
                // Checking this radio button raises rbLoggedIn_CheckedChanged, which enables the
                // credential group.
                rbLoggedIn.Checked = true;
                SetStatus("Decrypting old Password & Username");

                //Load Password
                SecureUserNameStore TheFile = new SecureUserNameStore();
                TheFile.ApplicationDataFile = gAppUserFile;

                gStoredUserName = TheFile.Decrypt();
                if (TheFile.HasError == true)
                {
                    // Passing true re-enables Publish; the text boxes are left empty.
                    SetStatus("Failed to decrypt password:" + TheFile.ErrorText, true);
                }
                else
                {
                    tbUserName.Text = gStoredUserName.GetItemString(0, "UserName");
                    mtbPassword.Text = gStoredUserName.GetItemString(0, "Password");
                    SetStatus("Ready");

                    // From here on the loaded values live only in the text boxes.
                    gStoredUserName = new SimpleXML();
                }
                TheFile.Dispose();
            }
            else
            {
                cbGuildDontListEvent.Checked = true;
                cbGuildDontListEvent.Enabled = false;
                rbAnonymous.Checked = true;
            }
            Enabled = true;
        }

        /// <summary>
        /// Saves the three checkbox settings, then encrypts or deletes the credentials, and only
        /// then marks the form as closing and closes the connection.
        /// </summary>
        private void PublishLogs_FormClosing(object sender, FormClosingEventArgs e)
        {
            LocalDB.Settings.PublishGuildOnlyEvent  = cbGuildDontListEvent.Checked;
            LocalDB.Settings.PublishIncludeTrash    = cbIncludeTrashEncounters.Checked;
            LocalDB.Settings.PublishRemoveLowActivityPlayers = cbRemoveLowActivityPlayers.Checked;

            SecureUserNameStore TheFile = new SecureUserNameStore();
            TheFile.ApplicationDataFile = gAppUserFile;

            if (cbSaveUsernameAndPassword.Checked == true)
            {
                //Save data if it has changed
                if ((gStoredUserName.GetItemString(0, "UserName") != tbUserName.Text) ||
                    (gStoredUserName.GetItemString(0, "Password") != mtbPassword.Text))
                {
                    LocalDB.Settings.SaveUserNameAndPassword = true;
                    SetStatus("Encrypting Password & Username");

                    // A single row (row 0) holding the two values is built and encrypted to
                    // gAppUserFile.
                    SimpleXML UserInfo = new SimpleXML();

                    UserInfo.AddLine();
                    UserInfo.SetItemString(0, "UserName", tbUserName.Text);
                    UserInfo.SetItemString(0, "Password", mtbPassword.Text);

                    TheFile.Encrypt(UserInfo);

                    SetStatus("");
                }
            }
            else
            {
                //Should we delete user data.
                LocalDB.Settings.SaveUserNameAndPassword = false;
                SetStatus("Deleting old password file");
                TheFile.DeleteDataFile();
            }
            TheFile.Dispose();

            gIsClosing = true;
            gDTClient.CloseConnection();
        }
        /// <summary>
        /// Sets Maximum before Value so that Value stays in range; ProgressBar throws when Value
        /// exceeds Maximum. With TotalSize 5000 and CurPos 1200, the bar ends up 24 percent full.
        /// </summary>
        private void ClientProgressUpdate(int CurPos, int TotalSize)
        {
            if (InvokeRequired)
            {
                DTClient.OnProgressChange d = new DTClient.OnProgressChange(ClientProgressUpdate);
                Invoke(d, new object[] { CurPos, TotalSize });
            }
            else
            {
                pbSendEvent.Maximum = TotalSize;
                pbSendEvent.Value = CurPos;
            }
        }
        /// <summary>
        /// Sends the request once the connection is up, in the form
        /// game|SendEventV2|version:V|user|password|event|guildOnly. For example, version 1.2, user
        /// "bob" and event "Raid night" with guild only checked give
        /// "...|SendEventV2|version:1.2|bob|pw|Raid night|True". bPublish_Click rejects event names
        /// containing '|', because a pipe would shift the fields.
        /// </summary>
        private void OnConnect()
        {
            if (InvokeRequired == false)
            {
                SetStatus("Verifying username and password");
                string AppVersion = MainWindow.gAppVersion.ToString();
                gDTClient.SendString(LocalDB.Settings.SelectedGame + "|SendEventV2|" +
                                    "version:" + AppVersion + "|" + 
                                    gUserName + "|" + 
                                    gPassword + "|" + 
                                    gEventName + "|" + 
                                    gEventGuildOnly.ToString());
            }
            else
            {
                NoParms d = new NoParms(OnConnect);
                Invoke(d);
            }
        }
        /// <summary>
        /// Shows "Done" after an expected end; otherwise it reports "Disconnected" and re-enables
        /// Publish.
        /// </summary>
        private void OnDisconnect()
        {
            if (InvokeRequired == false)
            {
                if (gDoneWorking == true)
                {
                    SetStatus("Done");
                }
                else
                {
                    SetStatus("Disconnected", true);
                }
            }
            else
            {
                NoParms d = new NoParms(OnDisconnect);
                Invoke(d);
            }
        }
        /// <summary>
        /// Does not marshal to the UI thread itself, because ShowErrorMsgBox does. Every branch
        /// passes true, so the UI is reset and Publish can be retried after any error.
        /// </summary>
        private void OnTransferError(stTransferError TheError)
        {
            if (gIsClosing == true)
            {
                return;
            }

            switch (TheError.Details)
            {
                case eErrorType.ConnectionClosed:
                case eErrorType.TimeOut:
                case eErrorType.ConnectionRefused:
                    ShowErrorMsgBox("The connection to the server was closed unexpectedly, perhaps there are connection problems between you and the server.", true);
                break;
                case eErrorType.MessageError:
                    ShowErrorMsgBox("There was a communication error with the server, most likely client and server are running different versions of the software", true);
                break;
                case eErrorType.NotAllCallbacksSetup:
                    ShowErrorMsgBox("Not all call backs are setup, this basically means your application is broke. Update it", true);
                break;
                case eErrorType.UnknownError:
                    ShowErrorMsgBox(TheError.UserInformation, true);
                break;
                default:
                    ShowErrorMsgBox(TheError.UserInformation, true);
                break;
            }
        }
        /// <summary>
        /// The command is the text before the first '|', or the whole text when there is no pipe.
        /// "DataProcessed|page" gives the command "DataProcessed" and the page text after the pipe.
        /// Normal order: "UserNameOk" (send the data), "LogsGottenOK", then "DataProcessed".
        /// </summary>
        private void OnRecievedData(byte[] RecData)
        {
            if (InvokeRequired == true)
            {
                DataRecoived d = new DataRecoived(OnRecievedData);
                Invoke(d, new object[] { RecData});
            }
            else
            {
                // Empty replies are ignored.
                int TheLenght = RecData.Length;
                if (TheLenght > 0)
                {
                    string RecString = gDTClient.GetStringFromBytes(RecData);

                    int SlitPos = RecString.IndexOf('|');
                    string Command;
                    if (SlitPos != -1)
                    {
                        Command = RecString.Substring(0, SlitPos);
                    }
                    else
                    {
                        Command = RecString;
                    }

                    switch(Command)
                    {
                        case "Maintenance":
                            // The page is opened only if IsWebAddress accepts it.
                            string WebPage = RecString.Substring(SlitPos + 1);
                            if (IsWebAddress(WebPage) == true)
                            {
                                UtilFunctions.StartWebPage(WebPage);
                            }
                            break;

                        case "VersionOutDated":
                            // Marks the exchange as finished, so the disconnect that follows shows
                            // "Done".
                            gDoneWorking = true;
                            MessageBox.Show("DorbeRia.NET Client is outdated, a automatic update will now be done\r\n\r\nIf that fails, please go to www.DorbeRia.NET and download the latest version", "DorbeRia.NET outdated");

                            Close();
                            // The caller reads this through VersionOutdated.
                            gIsVersionOutDated = true;
                            break;

                        case "DataProcessed":
                            gDoneWorking = true;
                            SetStatus("Event successfully published");

                            // The client is disposed before the message box is shown.
                            gDTClient.Dispose();
                            // Start web browser saying that it was done && Restart with a clean window.
                            WebPage = RecString.Substring(SlitPos + 1);

                            string TheMsg = "Your event named " + gEventName + " has been published, do you want to open a web browser and view it?";
                            // The page opens only when the user answers Yes and the reply holds an
                            // http or https address.
                            if (MessageBox.Show(TheMsg, "Event published", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes && IsWebAddress(WebPage) == true)
                            {
                                UtilFunctions.StartWebPage(WebPage);
                            }

                            Close();
                            RestUI();
                        break;

                        case "LogsGottenOK":
                            SetStatus("Server is processing logs");
                            // Forces a repaint of the status text while the server works.
                            Update();
                            Application.DoEvents();
                        break;

                        case "UserNameOk":
                            // A null result means there is nothing to send: only a status is
                            // shown, and nothing goes to the server.
                            byte[] SendThis = gLogTransfer.GetTransferData();
                            if (SendThis == null)
                            {
                                SetStatus("Critical error sending data, this error has been reported (You can try again later)");
                            }
                            else
                            {
                                SetStatus("Sending log data - " + UIUtils.GetDataSizeString(SendThis.Length));
                                Application.DoEvents();

                                // The bar is filled by ClientProgressUpdate while SendBytes runs.
                                pbSendEvent.Visible = true;
                                gDTClient.SendBytes(SendThis);
                            }
                        break;

                        case "UserNameBad":
                            // Resets the UI, closing the connection and re-enabling Publish, so
                            // the user can correct the credentials and retry.
                            RestUI();
                            string TheCaption   = "Bad username or password";
                            TheMsg              = "You entered a bad username or password";
                            MessageBox.Show(TheMsg, TheCaption);
                            RestUI();
                            break;

                        case "DataProcessingFailed":
                            TheCaption      = "Data processing failed";
                            TheMsg          = "The server failed to process the logs, please try again at a later point.";
                            MessageBox.Show(TheMsg, TheCaption);
                            RestUI();
                        break;
                        // The credentials were accepted but the account has no guild; the user is
                        // offered a help page and the UI is reset.
                        case "UserNameOkNoDataBase":
                            gDoneWorking = true;
                            TheCaption = "No guild database";
                            TheMsg = "Your account is not attached to a guild, so you cannot upload logs. Would you like to learn about setting up a guild?";
                            if (MessageBox.Show(TheMsg, TheCaption, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                UtilFunctions.StartWebPage("http://www.dorberia.net/publish-logs.aspx");
                            }
                            RestUI();
                        break;
                        // Any unrecognised command is shown to the user and ends the exchange.
                        default:
                            gDoneWorking = true;
                            TheCaption = "Server sent a unknown string";
                            TheMsg = "The server sent a unknown string, there could be several reasons for this. Perhaps you client is outdated, but we are disconnecting";
                            MessageBox.Show(TheMsg, TheCaption);
                            RestUI();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Accepts only absolute URIs with the http or https scheme; a relative "page.aspx" or a
        /// URI with the ftp scheme returns false.
        /// </summary>
        private static bool IsWebAddress(string Address)
        {
            Uri TheUri;
            return Uri.TryCreate(Address, UriKind.Absolute, out TheUri) &&
                   (TheUri.Scheme == Uri.UriSchemeHttp || TheUri.Scheme == Uri.UriSchemeHttps);
        }
        /// <summary>
        /// Returns the form to the ready state: clears the status, enables Publish, hides the
        /// progress bar and closes the connection. Callers run it on the UI thread or marshal there
        /// first.
        /// </summary>
        private void RestUI()
        {
            lToolTipStatus.Text         = "";
            bPublish.Enabled            = true;
            pbSendEvent.Visible         = false;
            gDTClient.CloseConnection();
        }
        /// <summary>
        /// Marshals to the UI thread when needed; the optional flag re-enables Publish on error
        /// paths.
        /// </summary>
        private void SetStatus(string NewMsg, bool EnableRepublish = false)
        {
            if (this.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetStatus);
                Invoke(d, new object[] { NewMsg, EnableRepublish });
            }
            else
            {
                if (EnableRepublish == true)
                {
                    bPublish.Enabled = true;
                }
                lToolTipStatus.Text = NewMsg;
            }
        }
        /// <summary>
        /// Marshals to the UI thread, resets the UI when asked, and then shows a modal error box.
        /// </summary>
        private void ShowErrorMsgBox(string NewMsg, bool EnableRepublish)
        {
            if (this.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(ShowErrorMsgBox);
                Invoke(d, new object[] { NewMsg, EnableRepublish });
            }
            else
            {
                if (EnableRepublish == true)
                {
                    RestUI();
                }

                MessageBox.Show(NewMsg, "Error connecting");
            }
        }
        /// <summary>
        /// Checks run in order: credentials with bad characters or empty, then an empty event name,
        /// a name of 45 characters or more, and a name containing '|'. For example, a 45-character
        /// name is rejected and a 44-character one passes. Only when every check passes does log
        /// preparation start; connecting happens later, from cbLogStorage.
        /// </summary>
        private void bPublish_Click(object sender, EventArgs e)
        {
            if (rbAnonymous.Checked == true)
            {
                // Anonymous publishing uses one shared account instead of the text boxes.
                gUserName = "public_shared";
                gPassword = "<public-shared-password>";
            }
            else
            {
                gUserName = tbUserName.Text;
                gPassword = mtbPassword.Text;
            }
            gEventName      = tbGuildEventName.Text;
            gEventGuildOnly = cbGuildDontListEvent.Checked;
            gLogTransfer.IncludeTrashEncounters = cbIncludeTrashEncounters.Checked;

            if (GSUtilities.StringContainsBadChars(ref gUserName) == true || GSUtilities.StringContainsBadChars(ref gPassword) == true || gUserName.Length == 0 || gPassword.Length == 0)
            {
                string TheCaption = "Username or password contains bad characters";
                string TheMsg = "You entered a username or password that contains blocked characters." +
                                Environment.NewLine +
                                Environment.NewLine +
                                "If you have verified that this is your correct password and username, please click yes and you will be taken to FAQ that explains how to fix this";

                if (MessageBox.Show(TheMsg, TheCaption, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    string TheLink = "http://www.dorberia.net/site-faq.aspx";
                    UtilFunctions.StartWebPage(TheLink);
                }
            }
            else if (gEventName.Length == 0)
            {
                string TheCaption   = "No event name";
                string TheMsg       = "You need to enter a event name before you can publish";
                MessageBox.Show(TheMsg, TheCaption);
            }
            else if (gEventName.Length >= 45)
            {
                string TheCaption   = "To long event name";
                string TheMsg       = "The event name you have entered is to long, please keep it bellow 45 chars";
                MessageBox.Show(TheMsg, TheCaption);
            }
            else if (gEventName.Contains("|") == true)
            {
                string TheCaption   = "Bad event name";
                string TheMsg       = "The event name should not contain |";
                MessageBox.Show(TheMsg, TheCaption);
            }
            else
            {
                // Publish stays disabled until RestUI or a SetStatus call with true enables it
                // again.
                bPublish.Enabled = false;
                //Make log data ready for storage
                SetStatus("Making log data ready for transfer");
                // Repaints so the status appears before preparation starts.
                Update();
                Application.DoEvents();
                CircularIndicator.Visible = true;

                // Preparation results arrive later through cbLogStorage.
                gLogTransfer.SetLogData(MainWindow.gLogStorage.Logs);
                return;
            }
        }
        /// <summary>
        /// Does nothing after a preparation failure; otherwise Connect leads to the OnConnect
        /// callback, which sends the request.
        /// </summary>
        private void StartSendingOfLogdata()
        {
            if(gHasCriticalError == true)
            {
                return;
            }

            SetStatus("Connecting");
            Update();
            Application.DoEvents();

            gDTClient.Connect(gServerIP, gServerPort);
        }
        /// <summary>
        /// Marshals to the UI thread, then acts on each preparation update. Inside this method,
        /// Update names the parameter, not the Form method.
        /// </summary>
        private void cbLogStorage(GuildStats_Shared_All.Logs.eLogParseUpdate Update, object UpdateInfo)
        {
            if (InvokeRequired)
            {
                LogTransferClient.LogParsingUpdate d = new LogTransferClient.LogParsingUpdate(cbLogStorage);
                Invoke(d, new object[] { Update, UpdateInfo });
            }
            else
            {
                switch (Update)
                {
                    case GuildStats_Shared_All.Logs.eLogParseUpdate.LogParseFailed:
                        string TheCaption = "Preparing the logs failed";
                        string TheMsg = "They failed with the reason: " + (string)UpdateInfo;
                        // Set before Close so that StartSendingOfLogdata will not connect.
                        gHasCriticalError = true;
                        MessageBox.Show(TheMsg, TheCaption);
                        Close();
                        break;

                    // A player of unknown class: a modal dialog asks for its details with the
                    // entity type locked, and preparation waits until the dialog closes.
                    case GuildStats_Shared_All.Logs.eLogParseUpdate.LogParseWarningHumanUnkownClass:
                        string EntityName            = (string)UpdateInfo;
                        // Looks up the entity by its name and the name's hash code.
                        GuildStats_Shared_All.stEntityInfo TheInfo = GameLogParser.EntityLists.GetEntityInformation(ref EntityName, EntityName.GetHashCode(), false);
                        SetEntityInformation TheMsgBox = new SetEntityInformation(TheInfo);
                        TheMsgBox.StartPosition = FormStartPosition.CenterParent;
                        TheMsgBox.AllowChangeEntityType = false;
                        TheMsgBox.ShowDialog();
                        TheMsgBox.Dispose();
                        break;

                    // An unknown entity: the same dialog, but here the entity type may be changed.
                    case GuildStats_Shared_All.Logs.eLogParseUpdate.LogParseWarningEntityUnkown:
                        EntityName = (string)UpdateInfo;
                        TheInfo         = GameLogParser.EntityLists.GetEntityInformation(ref EntityName, EntityName.GetHashCode(), false);
                        TheMsgBox       = new SetEntityInformation(TheInfo);
                        TheMsgBox.AllowChangeEntityType = true;
                        TheMsgBox.StartPosition = FormStartPosition.CenterParent;
                        TheMsgBox.ShowDialog();
                        TheMsgBox.Dispose();
                        break;

                    // Preparation is complete: the spinner is hidden and the connection to the
                    // server starts.
                    case GuildStats_Shared_All.Logs.eLogParseUpdate.LogParseSucceess:
                        gDoneWorking = true;
                        CircularIndicator.Visible = false;
                        StartSendingOfLogdata();
                        break;

                    // Every progress update advances the spinner; the status text changes only
                    // when text is supplied.
                    case GuildStats_Shared_All.Logs.eLogParseUpdate.WorkProgress:
                        CircularIndicator.ManualTick();
                        if (UpdateInfo != null)
                        {
                            string TheText = (string)UpdateInfo;
                            SetStatus(TheText);
                        }
                        break;
                }
            }
        }
        private void llVeldeDor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the same domain that the constructor put in the link text.
            UtilFunctions.StartWebPage(GSSharedInfo.GetRootDomain(LocalDB.Settings.SelectedGame));
        }
        private void llGettingStarted_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.dorberia.net/publish-logs.aspx");
        }
        private void llReadAboutPublish_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.dorberia.net/publish.aspx");
        }
        /// <summary>
        /// Disables the credential fields; anonymous publishing takes its account from
        /// bPublish_Click.
        /// </summary>
        private void rbAnonymous_CheckedChanged(object sender, EventArgs e)
        {
            gbLoggedIn.Enabled = false;
        }
        /// <summary>
        /// Enables the credential fields for the logged-in mode.
        /// </summary>
        private void rbLoggedIn_CheckedChanged(object sender, EventArgs e)
        {
            gbLoggedIn.Enabled = true;
        }
    }
}
