using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using GameLogParser.Parser;

namespace VeldeDor
{
    /// <summary>
    /// Modal dialog that parses one log file on a background worker and shows the parser's
    /// progress. It closes itself when the parse ends; the parser's LogReadingStats tell how it
    /// went.
    /// </summary>
    public class FileParseProgress : Form
    {
        private System.ComponentModel.IContainer components;
        private BackgroundWorker gWorkerParse;
        private ProgressBar pbProgress;
        private Label lFileName;
        private Button bCancel;
        private iBaseParser gParser;
        private string gLogFile;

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
            this.gWorkerParse = new System.ComponentModel.BackgroundWorker();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lFileName = new System.Windows.Forms.Label();
            this.bCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // gWorkerParse
            // 
            this.gWorkerParse.DoWork += new System.ComponentModel.DoWorkEventHandler(this.gWorkerParse_DoWork);
            this.gWorkerParse.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.gWorkerParse_RunWorkerCompleted);
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(12, 32);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(400, 23);
            this.pbProgress.TabIndex = 0;
            // 
            // lFileName
            // 
            this.lFileName.AutoSize = true;
            this.lFileName.Location = new System.Drawing.Point(12, 12);
            this.lFileName.Name = "lFileName";
            this.lFileName.Size = new System.Drawing.Size(0, 13);
            this.lFileName.TabIndex = 1;
            // 
            // bCancel
            // 
            this.bCancel.Location = new System.Drawing.Point(326, 64);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(86, 28);
            this.bCancel.TabIndex = 2;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // FileParseProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 102);
            this.ControlBox = false;
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.lFileName);
            this.Controls.Add(this.pbProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileParseProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parsing log file";
            this.Shown += new System.EventHandler(this.FileParseProgress_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public FileParseProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before ShowDialog; the parse starts when the dialog is shown.
        /// </summary>
        public void SetLogFile(ref iBaseParser Parser, string LogFile)
        {
            gParser = Parser;
            gLogFile = LogFile;
            lFileName.Text = "Parsing: " + Path.GetFileName(LogFile);
            gParser.cbProgressFileParse += new ProgressFileParse(cbProgressFileParse);
        }

        private void FileParseProgress_Shown(object sender, EventArgs e)
        {
            gWorkerParse.RunWorkerAsync();
        }

        /// <summary>
        /// Called by the parser on the worker thread; re-enters through Invoke so the bar is only
        /// touched on the UI thread.
        /// </summary>
        private void cbProgressFileParse(int CurrentProgress)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ProgressFileParse(cbProgressFileParse), new object[] { CurrentProgress });
                return;
            }

            pbProgress.Value = Math.Min(Math.Max(CurrentProgress, pbProgress.Minimum), pbProgress.Maximum);
        }

        private void gWorkerParse_DoWork(object sender, DoWorkEventArgs e)
        {
            gParser.LogReadingStats.ParseSuccessful = gParser.ParseLog(gLogFile);
        }

        private void gWorkerParse_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            gParser.cbProgressFileParse -= new ProgressFileParse(cbProgressFileParse);
            if (e.Error != null)
            {
                gParser.LogReadingStats.ParseSuccessful = false;
                UIUtils.SendErrorReport(e.Error, "Parsing log file: " + gLogFile);
            }
            this.Close();
        }

        /// <summary>
        /// The parsers do not stop in the middle of a file, so the flag only keeps the caller from
        /// starting on the next file; the dialog still closes when this file is done.
        /// </summary>
        private void bCancel_Click(object sender, EventArgs e)
        {
            gParser.LogReadingStats.ParseUserAborted = true;
            bCancel.Enabled = false;
            lFileName.Text = "Stopping after " + Path.GetFileName(gLogFile);
        }
    }
}
