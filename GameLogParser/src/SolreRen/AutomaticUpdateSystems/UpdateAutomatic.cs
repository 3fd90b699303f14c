/*
 * A Windows Forms dialog that offers a new version: the caller fills in the version labels, text
 * and URLs through properties, shows the form, and afterwards reads SkipUpdate. Pressing Install
 * picks a unique temp .exe name and hands DownloadURL to an HttpDownloader. The downloader's three
 * callbacks then drive the dialog: progress moves the bar, an error shows UpdateURL for a manual
 * download, and completion launches the file elevated and exits the application. NewVersion must
 * be set before Install is pressed, because the temp file name is built from gVersion.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace SolreRen.AutomaticUpdateSystems
{
    public class UpdateAutomatic : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar pbDownload;
        private System.Windows.Forms.LinkLabel llReadAboutUpdate;
        private System.Windows.Forms.TextBox tbUpdateText;
        private System.Windows.Forms.Label lCurrentVersion;
        private System.Windows.Forms.Label lNewVersion;
        private System.Windows.Forms.Button bGetUpdate;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bSkipUpdate;
        private System.Diagnostics.EventLog eventLog1;
        private System.Windows.Forms.Panel pDwn;

        private bool     gSkipUpdate      = false;
        private string   gUpdateURL       = null;
        private string   gDownloadURL     = null;
        private HttpDownloader   gDownloader    = null;
        private ExVersion        gVersion       = null;
        private string           gDownloadedFileName = null;
        /// <summary>
        /// Last total size seen from the downloader, so the bar's Maximum is reset only when that
        /// total changes.
        /// </summary>
        private long             gTotalBytes = 0;

        /// <summary>
        /// Same signature as DownProgress, so a progress report can be re-invoked on the UI thread.
        /// </summary>
        private delegate void UpdateProgress(int ClientID, long BytesRead,long TotalBytes);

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
            this.pbDownload = new System.Windows.Forms.ProgressBar();
            this.llReadAboutUpdate = new System.Windows.Forms.LinkLabel();
            this.tbUpdateText = new System.Windows.Forms.TextBox();
            this.lCurrentVersion = new System.Windows.Forms.Label();
            this.lNewVersion = new System.Windows.Forms.Label();
            this.bGetUpdate = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.bSkipUpdate = new System.Windows.Forms.Button();
            this.eventLog1 = new System.Diagnostics.EventLog();
            this.pDwn = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
            this.pDwn.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbDownload
            // 
            this.pbDownload.Location = new System.Drawing.Point(13, 8);
            this.pbDownload.Name = "pbDownload";
            this.pbDownload.Size = new System.Drawing.Size(290, 20);
            this.pbDownload.TabIndex = 0;
            this.pbDownload.Visible = false;
            // 
            // llReadAboutUpdate
            // 
            this.llReadAboutUpdate.AutoSize = true;
            this.llReadAboutUpdate.Location = new System.Drawing.Point(9, 121);
            this.llReadAboutUpdate.Name = "llReadAboutUpdate";
            this.llReadAboutUpdate.Size = new System.Drawing.Size(154, 13);
            this.llReadAboutUpdate.TabIndex = 14;
            this.llReadAboutUpdate.TabStop = true;
            this.llReadAboutUpdate.Text = "Learn whats new in this update";
            this.llReadAboutUpdate.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llReadAboutUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llReadAboutUpdate_LinkClicked);
            // 
            // tbUpdateText
            // 
            this.tbUpdateText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbUpdateText.Location = new System.Drawing.Point(12, 12);
            this.tbUpdateText.Multiline = true;
            this.tbUpdateText.Name = "tbUpdateText";
            this.tbUpdateText.ReadOnly = true;
            this.tbUpdateText.Size = new System.Drawing.Size(290, 34);
            this.tbUpdateText.TabIndex = 13;
            this.tbUpdateText.Text = "update text comes here";
            // 
            // lCurrentVersion
            // 
            this.lCurrentVersion.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lCurrentVersion.AutoSize = true;
            this.lCurrentVersion.Location = new System.Drawing.Point(9, 46);
            this.lCurrentVersion.Name = "lCurrentVersion";
            this.lCurrentVersion.Size = new System.Drawing.Size(117, 13);
            this.lCurrentVersion.TabIndex = 12;
            this.lCurrentVersion.Text = "Current version: 1.0.0.0";
            // 
            // lNewVersion
            // 
            this.lNewVersion.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lNewVersion.AutoSize = true;
            this.lNewVersion.Location = new System.Drawing.Point(9, 60);
            this.lNewVersion.Name = "lNewVersion";
            this.lNewVersion.Size = new System.Drawing.Size(105, 13);
            this.lNewVersion.TabIndex = 11;
            this.lNewVersion.Text = "New version: 1.1.0.0";
            // 
            // bGetUpdate
            // 
            this.bGetUpdate.Location = new System.Drawing.Point(209, 80);
            this.bGetUpdate.Name = "bGetUpdate";
            this.bGetUpdate.Size = new System.Drawing.Size(93, 32);
            this.bGetUpdate.TabIndex = 8;
            this.bGetUpdate.Text = "&Install Update";
            this.bGetUpdate.UseVisualStyleBackColor = true;
            this.bGetUpdate.Click += new System.EventHandler(this.bGetUpdate_Click);
            // 
            // bCancel
            // 
            this.bCancel.Location = new System.Drawing.Point(12, 80);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(93, 32);
            this.bCancel.TabIndex = 9;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // bSkipUpdate
            // 
            this.bSkipUpdate.Location = new System.Drawing.Point(111, 80);
            this.bSkipUpdate.Name = "bSkipUpdate";
            this.bSkipUpdate.Size = new System.Drawing.Size(93, 32);
            this.bSkipUpdate.TabIndex = 10;
            this.bSkipUpdate.Text = "&Skip this version";
            this.bSkipUpdate.UseVisualStyleBackColor = true;
            this.bSkipUpdate.Click += new System.EventHandler(this.bSkipUpdate_Click);
            // 
            // eventLog1
            // 
            this.eventLog1.SynchronizingObject = this;
            // 
            // pDwn
            // 
            this.pDwn.Controls.Add(this.pbDownload);
            this.pDwn.Location = new System.Drawing.Point(-1, 137);
            this.pDwn.Name = "pDwn";
            this.pDwn.Size = new System.Drawing.Size(313, 36);
            this.pDwn.TabIndex = 15;
            this.pDwn.Visible = false;
            // 
            // UpdateAutomatic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 179);
            this.Controls.Add(this.pDwn);
            this.Controls.Add(this.llReadAboutUpdate);
            this.Controls.Add(this.tbUpdateText);
            this.Controls.Add(this.lCurrentVersion);
            this.Controls.Add(this.lNewVersion);
            this.Controls.Add(this.bGetUpdate);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bSkipUpdate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "UpdateAutomatic";
            this.Text = "Automatic update";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();
            this.pDwn.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public UpdateAutomatic()
        {
            InitializeComponent();
        }

        public override string Text
        {
            // Every assignment is prefixed, so setting "App" makes the title "Update found for -
            // App". GetTempFileName reads this prefixed Text.
            set { base.Text = "Update found for - " + value; }
        }

        public string UpdateText
        {
            get { return tbUpdateText.Text; }
            set { tbUpdateText.Text = value; }
        }

        public ExVersion NewVersion
        {
            set
            {
                lNewVersion.Text = "New version: " + value;
                gVersion = value;
                // For a non-beta version the Cancel button is disabled.
                if (gVersion.IsBeta == false)
                    bCancel.Enabled = false;
            }
        }

        public ExVersion CurrentVersion
        {
            set { lCurrentVersion.Text = "Current version: " + value; }
        }

        /// <summary>
        /// Gets or Sets if to show the skip this version button or not
        /// </summary>
        public bool SkipUpdatePosible
        {
            get { return bSkipUpdate.Visible; }
            set { bSkipUpdate.Visible = value; }
        }

        /// <summary>
        /// If user has chosen SKIP THIS VERSION, if TRUE its set to skip it.
        /// </summary>
        public bool SkipUpdate
        {
            get { return gSkipUpdate; }
            set { gSkipUpdate = value; }
        }

        /// <summary>
        /// Sets the download URL for this version
        /// </summary>
        public string UpdateURL
        {
            set { gUpdateURL = value; }
            get { return gUpdateURL; }
        }

        /// <summary>
        /// DEPRECATED , use UpdateURL
        /// Sets the download URL for this version
        /// </summary>
        public string DownloadURL
        {
            set { gDownloadURL = value; }
            get { return gDownloadURL; }
        }

        private void bGetUpdate_Click(object sender, EventArgs e)
        {
            pDwn.Visible = true;
            bGetUpdate.Enabled = false;
            // Must run before DownloadFile because it fills gDownloadedFileName. With NewVersion
            // unset, gVersion is null and the call throws.
            GetTempFileName();
            gDownloader = new HttpDownloader();
            // Handlers are attached before DownloadFile starts, so no callback from the download
            // is missed.
            gDownloader.cbOnDoneWorking += new HttpDownloader.dOnDoneWorking(this.DwnDoneWorking);
            gDownloader.cbOnError += new HttpDownloader.dOnError(this.DownError);
            gDownloader.cbProgressReports += new HttpDownloader.dOnProgressReports(this.DownProgress);
            gDownloader.DownloadFile(gDownloadURL, gDownloadedFileName);
        }

        private void bSkipUpdate_Click(object sender, EventArgs e)
        {
            gSkipUpdate = true;
            Close();
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            // gDownloader stays null unless Install was pressed.
            if (gDownloader != null)
                gDownloader.Dispose();
            Close();
        }

        /// <summary>
        /// Opens UpdateURL, not DownloadURL, through the shell.
        /// </summary>
        private void llReadAboutUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(gUpdateURL);
        }

        private void GetTempFileName()
        {
            string TempPath = System.IO.Path.GetTempPath();
            Random RndGen = new Random();
            // Builds the name as temp path + Text + "-" + version + "_" + random number + ".exe",
            // for example "<temp>Update found for - App-<version>_12345.exe".
            string Path = string.Format("{0}{1}-{2}_{3}.exe", TempPath, this.Text, gVersion.ToString(), RndGen.Next());
            // Draws new random suffixes until the name does not match an existing file.
            while (File.Exists(Path) == true)
            {
                Path = string.Format("{0}{1}-{2}_{3}.exe", TempPath, this.Text, gVersion.ToString(), RndGen.Next());
            }
            gDownloadedFileName = Path;
        }

        private void DwnDoneWorking(int ClientID)
        {
            const string caption = "Download complete";
            const string text = "The installation will start automaticly after this, when its done you can start the program again";
            MessageBox.Show(text, caption);

            ProcessStartInfo Pr = new ProcessStartInfo();
            // With UseShellExecute, the "runas" verb asks Windows to start the downloaded
            // installer elevated.
            Pr.Verb = "runas";
            Pr.UseShellExecute = true;
            Pr.FileName = gDownloadedFileName;
            Pr.WindowStyle = ProcessWindowStyle.Normal;
            Process.Start(Pr);

            // Exits the whole application right after launching the installer, not just this
            // dialog.
            Application.Exit();
        }

        private void DownError(int ClientID, HttpDownloader.eDownloadStatus ErrorType)
        {
            const string caption = "Error Getting update";
            // Names UpdateURL for the manual download and appends the enum name of the failure
            // status.
            string text = "Sadly there was a error getting the update, you can go on "+gUpdateURL+" to be get it manualy" + Environment.NewLine 
                + Environment.NewLine + "Error message returned is: "+ErrorType.ToString();
            MessageBox.Show(text, caption);
        }

        private void DownProgress(int ClientID, long BytesRead, long TotalBytes)
        {
            // The downloader may report from another thread, so the call is re-run on the UI
            // thread with a synchronous Invoke and this invocation returns.
            if (this.InvokeRequired == true)
            {
                UpdateProgress cbProgressReports = new UpdateProgress(DownProgress);
                this.Invoke(cbProgressReports, new object[] { (int)ClientID, (long)BytesRead, (long)TotalBytes });
                return;
            }

            // While the reported total stays 0, it equals the initial gTotalBytes, so the bar
            // remains hidden.
            if (TotalBytes != gTotalBytes)
            {
                gTotalBytes = TotalBytes;
                // The long total is cast to int, and BytesRead is cast the same way below, so both
                // share one scale.
                pbDownload.Maximum = (int)gTotalBytes;
                pbDownload.Visible = true;
            }
            pbDownload.Value = (int)BytesRead;
        }
    }
}
