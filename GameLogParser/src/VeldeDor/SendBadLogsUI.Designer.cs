using System;
using System.Windows.Forms;

using SolreRen.UtilityClasses;
using VeldeDor.SendBadLogs;

namespace VeldeDor
{
    public class SendBadLogsUI : Form
    {
        private SendBadLogs.BadLogs gBadLogsSender = null;

        #region Properties

        /// <summary>
        /// A message box that gives more details about all failed log lines
        /// </summary>
        public string DetailedBadLogMsg
        {
            get { return this.tbLogDetails.Text; }
            set { this.tbLogDetails.Text = value; }
        }

        public string[] LogFiles
        {
            get { return this.gBadLogsSender.LogFiles; }
            set { this.gBadLogsSender.LogFiles = value; }
        }

        public bool VersionOutdated
        {
            get { return this.gBadLogsSender.VersionOutdated; }
        }
        
        #endregion

        private void SendBadLogs_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Not all logs have been parsed correctly, we allow the client to report details
        /// about the logs to the creator so he can improve the parser
        /// </summary>
        public SendBadLogsUI()
        {
            InitializeComponent();
            this.FormClosing += new FormClosingEventHandler(SendBadLogs_FormClosing);
            this.gBadLogsSender = new BadLogs();
            this.gBadLogsSender.StatusUpdate += new BadLogs.ParmStr(this.AddMessage);
        }

        private delegate void SetTextCallback(string NewMsg);
        
        private void AddMessage(string NewMsg)
        {
            if (this.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(this.AddMessage);
                this.Invoke(d, new object[] {NewMsg});
            }
            else
            {
                switch (NewMsg)
                {
                    case "Connected":
                        // we are now have a connection to the server
                        this.lCurrentStatus.Text = "Connected to remote server";
                        break;
                    case "ErrorSend":
                        string Title = "Error sending logs";
                        string Msg = "There was a error sending the logs, please try again later";
                        MessageBox.Show(Msg, Title);
                        break;
                    case "UnkownMsg":
                        Title = "Server sent a unkown string";
                        Msg = "The server sent a unkown string, there could be several reasons for this. Perhaps you client is outdated, but we are disconnecting";
                        MessageBox.Show(Msg, Title);                        
                        break;
                    case "SendBadLogs":
                        lCurrentStatus.Text = "Sending log lines";
                        break;
                    case "SendDetailedBadLogs":
                        lCurrentStatus.Text = "Sending log lines";
                        break;
                    case "VersionOutDated":
                        MessageBox.Show("GuildStats.NET Client is outdated, a automatic update will now be done" + "\r\n\r\n" +
                                          "If that fails, please go to www.combatstats.example and download the latest version",
                                          "GuildStats.NET outdated");
                        break;
                    case "BadLogsOk":
                        Title = "Thank you";
                        Msg = "Thank you for taking the time to send us the log files that failed to parse on your client";
                        MessageBox.Show(Msg, Title);
                        this.Close();
                        break;
                }
            }
        }

        private void bYesAlways_Click(object sender, EventArgs e)
        {
        }

        private void bYes_Click(object sender, EventArgs e)
        {
            this.SendLogs();
        }
        
        private void bNo_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void SendLogs()
        {
            this.gBadLogsSender.Connect();

            this.bYes.Enabled = false;
            this.bYesAlways.Enabled = false;
            this.bNo.Enabled = false;
        }

#region Designer

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lCurrentStatus;
        private System.Windows.Forms.TextBox tbInfo;
        private System.Windows.Forms.Button bYesAlways;
        private System.Windows.Forms.Button bYes;
        private System.Windows.Forms.Button bNo;
        private System.Windows.Forms.TextBox tbLogDetails;
        private System.Windows.Forms.Label lDetailsInfo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lCurrentStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tbInfo = new System.Windows.Forms.TextBox();
            this.bYesAlways = new System.Windows.Forms.Button();
            this.bYes = new System.Windows.Forms.Button();
            this.bNo = new System.Windows.Forms.Button();
            this.tbLogDetails = new System.Windows.Forms.TextBox();
            this.lDetailsInfo = new System.Windows.Forms.Label();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lCurrentStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 145);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(401, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lCurrentStatus
            // 
            this.lCurrentStatus.Name = "lCurrentStatus";
            this.lCurrentStatus.Size = new System.Drawing.Size(82, 17);
            this.lCurrentStatus.Text = "Current Status";
            // 
            // tbInfo
            // 
            this.tbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInfo.Location = new System.Drawing.Point(13, 12);
            this.tbInfo.Multiline = true;
            this.tbInfo.Name = "tbInfo";
            this.tbInfo.ReadOnly = true;
            this.tbInfo.Size = new System.Drawing.Size(376, 38);
            this.tbInfo.TabIndex = 1;
            this.tbInfo.Text = "Some of the log lines that you parsed failed to be correctly parsed, would you li" +
                "ke to submit them so the parser can be updated?";
            // 
            // bYesAlways
            // 
            this.bYesAlways.Location = new System.Drawing.Point(12, 106);
            this.bYesAlways.Name = "bYesAlways";
            this.bYesAlways.Size = new System.Drawing.Size(84, 30);
            this.bYesAlways.TabIndex = 2;
            this.bYesAlways.Text = "Yes always";
            this.bYesAlways.UseVisualStyleBackColor = true;
            this.bYesAlways.Click += new System.EventHandler(this.bYesAlways_Click);
            // 
            // bYes
            // 
            this.bYes.Location = new System.Drawing.Point(102, 106);
            this.bYes.Name = "bYes";
            this.bYes.Size = new System.Drawing.Size(83, 30);
            this.bYes.TabIndex = 3;
            this.bYes.Text = "Yes";
            this.bYes.UseVisualStyleBackColor = true;
            this.bYes.Click += new System.EventHandler(this.bYes_Click);
            // 
            // bNo
            // 
            this.bNo.Location = new System.Drawing.Point(191, 106);
            this.bNo.Name = "bNo";
            this.bNo.Size = new System.Drawing.Size(83, 30);
            this.bNo.TabIndex = 4;
            this.bNo.Text = "No";
            this.bNo.UseVisualStyleBackColor = true;
            this.bNo.Click += new System.EventHandler(this.bNo_Click);
            // 
            // tbLogDetails
            // 
            this.tbLogDetails.Location = new System.Drawing.Point(12, 80);
            this.tbLogDetails.Name = "tbLogDetails";
            this.tbLogDetails.Size = new System.Drawing.Size(377, 20);
            this.tbLogDetails.TabIndex = 5;
            // 
            // lDetailsInfo
            // 
            this.lDetailsInfo.AutoSize = true;
            this.lDetailsInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lDetailsInfo.Location = new System.Drawing.Point(12, 64);
            this.lDetailsInfo.Name = "lDetailsInfo";
            this.lDetailsInfo.Size = new System.Drawing.Size(296, 13);
            this.lDetailsInfo.TabIndex = 6;
            this.lDetailsInfo.Text = "If the log was parsed incorrectly parsed provide details please";
            // 
            // SendBadLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(401, 167);
            this.Controls.Add(this.lDetailsInfo);
            this.Controls.Add(this.tbLogDetails);
            this.Controls.Add(this.bNo);
            this.Controls.Add(this.bYes);
            this.Controls.Add(this.bYesAlways);
            this.Controls.Add(this.tbInfo);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SendBadLogs";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Send bad logs";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


    }
}
