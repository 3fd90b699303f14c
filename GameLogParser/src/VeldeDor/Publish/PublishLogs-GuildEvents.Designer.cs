namespace VeldeDor.Publish
{
    partial class PublishLogs
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bPublish = new System.Windows.Forms.Button();
            this.mtbPassword = new System.Windows.Forms.MaskedTextBox();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lToolTipStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.cbGuildDontListEvent = new System.Windows.Forms.CheckBox();
            this.tbGuildEventName = new System.Windows.Forms.TextBox();
            this.llVeldeDor = new System.Windows.Forms.LinkLabel();
            this.llGettingStarted = new System.Windows.Forms.LinkLabel();
            this.lUserName = new System.Windows.Forms.Label();
            this.lPassword = new System.Windows.Forms.Label();
            this.lEventDescription = new System.Windows.Forms.Label();
            this.cbSaveUsernameAndPassword = new System.Windows.Forms.CheckBox();
            this.llReadAboutPublish = new System.Windows.Forms.LinkLabel();
            this.pbSendEvent = new System.Windows.Forms.ProgressBar();
            this.CircularIndicator = new SolreRen.Controls.CircularProgressIndicator();
            this.cbIncludeTrashEncounters = new System.Windows.Forms.CheckBox();
            this.rbAnonymous = new System.Windows.Forms.RadioButton();
            this.gbLoggedIn = new System.Windows.Forms.GroupBox();
            this.rbLoggedIn = new System.Windows.Forms.RadioButton();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.cbRemoveLowActivityPlayers = new System.Windows.Forms.CheckBox();
            this.statusStrip1.SuspendLayout();
            this.gbLoggedIn.SuspendLayout();
            this.SuspendLayout();
            // 
            // bPublish
            // 
            this.bPublish.Location = new System.Drawing.Point(12, 138);
            this.bPublish.Name = "bPublish";
            this.bPublish.Size = new System.Drawing.Size(80, 29);
            this.bPublish.TabIndex = 4;
            this.bPublish.Text = "Publish";
            this.bPublish.UseVisualStyleBackColor = true;
            this.bPublish.Click += new System.EventHandler(this.bPublish_Click);
            // 
            // mtbPassword
            // 
            this.mtbPassword.Location = new System.Drawing.Point(67, 53);
            this.mtbPassword.Name = "mtbPassword";
            this.mtbPassword.PasswordChar = '*';
            this.mtbPassword.Size = new System.Drawing.Size(143, 20);
            this.mtbPassword.TabIndex = 1;
            // 
            // tbUserName
            // 
            this.tbUserName.Location = new System.Drawing.Point(67, 27);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(143, 20);
            this.tbUserName.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lToolTipStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 311);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(393, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lToolTipStatus
            // 
            this.lToolTipStatus.Name = "lToolTipStatus";
            this.lToolTipStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // cbGuildDontListEvent
            // 
            this.cbGuildDontListEvent.AutoSize = true;
            this.cbGuildDontListEvent.Location = new System.Drawing.Point(12, 255);
            this.cbGuildDontListEvent.Name = "cbGuildDontListEvent";
            this.cbGuildDontListEvent.Size = new System.Drawing.Size(219, 17);
            this.cbGuildDontListEvent.TabIndex = 3;
            this.cbGuildDontListEvent.Text = "Don\'t list event on <sitename> front page";
            this.cbGuildDontListEvent.UseVisualStyleBackColor = true;
            // 
            // tbGuildEventName
            // 
            this.tbGuildEventName.Location = new System.Drawing.Point(12, 199);
            this.tbGuildEventName.Name = "tbGuildEventName";
            this.tbGuildEventName.Size = new System.Drawing.Size(369, 20);
            this.tbGuildEventName.TabIndex = 2;
            // 
            // llVeldeDor
            // 
            this.llVeldeDor.ActiveLinkColor = System.Drawing.Color.Blue;
            this.llVeldeDor.AutoSize = true;
            this.llVeldeDor.Location = new System.Drawing.Point(9, 272);
            this.llVeldeDor.Name = "llVeldeDor";
            this.llVeldeDor.Size = new System.Drawing.Size(85, 13);
            this.llVeldeDor.TabIndex = 17;
            this.llVeldeDor.TabStop = true;
            this.llVeldeDor.Text = "VeldeDor.com";
            this.llVeldeDor.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llVeldeDor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llVeldeDor_LinkClicked);
            // 
            // llGettingStarted
            // 
            this.llGettingStarted.ActiveLinkColor = System.Drawing.Color.Blue;
            this.llGettingStarted.AutoSize = true;
            this.llGettingStarted.Location = new System.Drawing.Point(183, 272);
            this.llGettingStarted.Name = "llGettingStarted";
            this.llGettingStarted.Size = new System.Drawing.Size(154, 13);
            this.llGettingStarted.TabIndex = 18;
            this.llGettingStarted.TabStop = true;
            this.llGettingStarted.Text = "Get started publishing your logs";
            this.llGettingStarted.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llGettingStarted.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llGettingStarted_LinkClicked);
            // 
            // lUserName
            // 
            this.lUserName.AutoSize = true;
            this.lUserName.Location = new System.Drawing.Point(6, 30);
            this.lUserName.Name = "lUserName";
            this.lUserName.Size = new System.Drawing.Size(55, 13);
            this.lUserName.TabIndex = 19;
            this.lUserName.Text = "Username";
            // 
            // lPassword
            // 
            this.lPassword.AutoSize = true;
            this.lPassword.Location = new System.Drawing.Point(6, 56);
            this.lPassword.Name = "lPassword";
            this.lPassword.Size = new System.Drawing.Size(53, 13);
            this.lPassword.TabIndex = 20;
            this.lPassword.Text = "Password";
            // 
            // lEventDescription
            // 
            this.lEventDescription.AutoSize = true;
            this.lEventDescription.Location = new System.Drawing.Point(9, 186);
            this.lEventDescription.Name = "lEventDescription";
            this.lEventDescription.Size = new System.Drawing.Size(89, 13);
            this.lEventDescription.TabIndex = 21;
            this.lEventDescription.Text = "Event description";
            // 
            // cbSaveUsernameAndPassword
            // 
            this.cbSaveUsernameAndPassword.AutoSize = true;
            this.cbSaveUsernameAndPassword.Location = new System.Drawing.Point(9, 79);
            this.cbSaveUsernameAndPassword.Name = "cbSaveUsernameAndPassword";
            this.cbSaveUsernameAndPassword.Size = new System.Drawing.Size(169, 17);
            this.cbSaveUsernameAndPassword.TabIndex = 22;
            this.cbSaveUsernameAndPassword.Text = "Save username and password";
            this.cbSaveUsernameAndPassword.UseVisualStyleBackColor = true;
            // 
            // llReadAboutPublish
            // 
            this.llReadAboutPublish.ActiveLinkColor = System.Drawing.Color.Blue;
            this.llReadAboutPublish.AutoSize = true;
            this.llReadAboutPublish.Location = new System.Drawing.Point(98, 146);
            this.llReadAboutPublish.Name = "llReadAboutPublish";
            this.llReadAboutPublish.Size = new System.Drawing.Size(113, 13);
            this.llReadAboutPublish.TabIndex = 23;
            this.llReadAboutPublish.TabStop = true;
            this.llReadAboutPublish.Text = "Read about publishing";
            this.llReadAboutPublish.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llReadAboutPublish.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llReadAboutPublish_LinkClicked);
            // 
            // pbSendEvent
            // 
            this.pbSendEvent.Location = new System.Drawing.Point(12, 290);
            this.pbSendEvent.Name = "pbSendEvent";
            this.pbSendEvent.Size = new System.Drawing.Size(325, 10);
            this.pbSendEvent.TabIndex = 24;
            this.pbSendEvent.Visible = false;
            // 
            // CircularIndicator
            // 
            this.CircularIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CircularIndicator.CircleColor = System.Drawing.Color.DarkGreen;
            this.CircularIndicator.Location = new System.Drawing.Point(343, 257);
            this.CircularIndicator.Name = "CircularIndicator";
            this.CircularIndicator.Size = new System.Drawing.Size(39, 39);
            this.CircularIndicator.TabIndex = 16;
            this.CircularIndicator.Visible = false;
            // 
            // cbIncludeTrashEncounters
            // 
            this.cbIncludeTrashEncounters.AutoSize = true;
            this.cbIncludeTrashEncounters.Location = new System.Drawing.Point(12, 222);
            this.cbIncludeTrashEncounters.Name = "cbIncludeTrashEncounters";
            this.cbIncludeTrashEncounters.Size = new System.Drawing.Size(143, 17);
            this.cbIncludeTrashEncounters.TabIndex = 25;
            this.cbIncludeTrashEncounters.Text = "Include trash encounters";
            this.cbIncludeTrashEncounters.UseVisualStyleBackColor = true;
            // 
            // rbAnonymous
            // 
            this.rbAnonymous.AutoSize = true;
            this.rbAnonymous.Location = new System.Drawing.Point(12, 12);
            this.rbAnonymous.Name = "rbAnonymous";
            this.rbAnonymous.Size = new System.Drawing.Size(137, 17);
            this.rbAnonymous.TabIndex = 26;
            this.rbAnonymous.TabStop = true;
            this.rbAnonymous.Text = "Public post(anonymous)";
            this.rbAnonymous.UseVisualStyleBackColor = true;
            this.rbAnonymous.CheckedChanged += new System.EventHandler(this.rbAnonymous_CheckedChanged);
            // 
            // gbLoggedIn
            // 
            this.gbLoggedIn.Controls.Add(this.lUserName);
            this.gbLoggedIn.Controls.Add(this.mtbPassword);
            this.gbLoggedIn.Controls.Add(this.tbUserName);
            this.gbLoggedIn.Controls.Add(this.lPassword);
            this.gbLoggedIn.Controls.Add(this.cbSaveUsernameAndPassword);
            this.gbLoggedIn.Enabled = false;
            this.gbLoggedIn.Location = new System.Drawing.Point(12, 35);
            this.gbLoggedIn.Name = "gbLoggedIn";
            this.gbLoggedIn.Size = new System.Drawing.Size(219, 97);
            this.gbLoggedIn.TabIndex = 27;
            this.gbLoggedIn.TabStop = false;
            // 
            // rbLoggedIn
            // 
            this.rbLoggedIn.AutoSize = true;
            this.rbLoggedIn.Location = new System.Drawing.Point(155, 12);
            this.rbLoggedIn.Name = "rbLoggedIn";
            this.rbLoggedIn.Size = new System.Drawing.Size(72, 17);
            this.rbLoggedIn.TabIndex = 28;
            this.rbLoggedIn.TabStop = true;
            this.rbLoggedIn.Text = "Logged in";
            this.rbLoggedIn.UseVisualStyleBackColor = true;
            this.rbLoggedIn.CheckedChanged += new System.EventHandler(this.rbLoggedIn_CheckedChanged);
            // 
            // richTextBox1
            // 
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Location = new System.Drawing.Point(238, 35);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(143, 158);
            this.richTextBox1.TabIndex = 29;
            this.richTextBox1.Text = "Public Post are published without the need of any username, but they automaticly" +
    " deleted after 60 days. This makes public event perfect for either testing out" +
    " publishing or pug runs.";
            // 
            // cbRemoveLowActivityPlayers
            // 
            this.cbRemoveLowActivityPlayers.AutoSize = true;
            this.cbRemoveLowActivityPlayers.Location = new System.Drawing.Point(12, 238);
            this.cbRemoveLowActivityPlayers.Name = "cbRemoveLowActivityPlayers";
            this.cbRemoveLowActivityPlayers.Size = new System.Drawing.Size(202, 17);
            this.cbRemoveLowActivityPlayers.TabIndex = 30;
            this.cbRemoveLowActivityPlayers.Text = "Remove players with very low activity";
            this.cbRemoveLowActivityPlayers.UseVisualStyleBackColor = true;
            // 
            // PublishLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 333);
            this.Controls.Add(this.cbRemoveLowActivityPlayers);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.rbLoggedIn);
            this.Controls.Add(this.gbLoggedIn);
            this.Controls.Add(this.rbAnonymous);
            this.Controls.Add(this.cbIncludeTrashEncounters);
            this.Controls.Add(this.llReadAboutPublish);
            this.Controls.Add(this.pbSendEvent);
            this.Controls.Add(this.lEventDescription);
            this.Controls.Add(this.llGettingStarted);
            this.Controls.Add(this.llVeldeDor);
            this.Controls.Add(this.CircularIndicator);
            this.Controls.Add(this.tbGuildEventName);
            this.Controls.Add(this.cbGuildDontListEvent);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.bPublish);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PublishLogs";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Publish logs";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.gbLoggedIn.ResumeLayout(false);
            this.gbLoggedIn.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private delegate void NoParms();
        private delegate void SetTextCallback(string NewMsg, bool Omg);
        private delegate void DataRecoived(byte[] DataRec);
        private delegate void SetRetryButtonCallback(bool Visible);
        private delegate void ParmStr(string NewMsg);
        private System.Windows.Forms.Button bPublish;
        private System.Windows.Forms.MaskedTextBox mtbPassword;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lToolTipStatus;
        private System.Windows.Forms.CheckBox cbGuildDontListEvent;
        private System.Windows.Forms.TextBox tbGuildEventName;
        private SolreRen.Controls.CircularProgressIndicator CircularIndicator;
        private System.Windows.Forms.LinkLabel llVeldeDor;
        private System.Windows.Forms.LinkLabel llGettingStarted;
        private System.Windows.Forms.Label lUserName;
        private System.Windows.Forms.Label lPassword;
        private System.Windows.Forms.Label lEventDescription;
        private System.Windows.Forms.CheckBox cbSaveUsernameAndPassword;
        private System.Windows.Forms.LinkLabel llReadAboutPublish;
        private System.Windows.Forms.ProgressBar pbSendEvent;
        private System.Windows.Forms.CheckBox cbIncludeTrashEncounters;
        private System.Windows.Forms.RadioButton rbAnonymous;
        private System.Windows.Forms.GroupBox gbLoggedIn;
        private System.Windows.Forms.RadioButton rbLoggedIn;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.CheckBox cbRemoveLowActivityPlayers;

    }
}
