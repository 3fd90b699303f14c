/*
 * Lets the user pick a .zULF path, then writes the main window's shared log storage there through
 * an ULF writer on a background worker. Select File stores the chosen path in gFileName and
 * enables Save. Save disables itself and starts the worker, whose DoWork passes gFileName and the
 * storage to the writer. Writer status messages are marshalled onto the status label. Completion
 * reports a thrown error or a false result, then closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using SolreRen.UtilityClasses;
using GuildStats_Shared_All;
using GameLogParser.Parser.UlfParser;
using GameLogParser;

namespace VeldeDor.Forms
{
    /// <summary>
    /// Writes the current log storage to a .zULF file on a background worker. Closes itself when
    /// writing ends.
    /// </summary>
    public class LogFileSaving : Form
    {
        private System.ComponentModel.IContainer components;
        private BackgroundWorker backgroundWorker1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lStatus;
        private Button bSelectFile;
        private Button bSave;
        private TextBox tbFileRead;
        private LinkLabel llLearnMore;
        /// <summary>
        /// Created once in the constructor and reused for every write from this form.
        /// </summary>
        private LogWriterUlf gULFWriter;
        private string gFileName;
        /// <summary>
        /// Set on the worker thread and read in RunWorkerCompleted, which runs after DoWork has
        /// finished. It stays false if WriteLogFile returned false or threw.
        /// </summary>
        private bool gFileWritten;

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
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.bSelectFile = new System.Windows.Forms.Button();
            this.bSave = new System.Windows.Forms.Button();
            this.tbFileRead = new System.Windows.Forms.TextBox();
            this.llLearnMore = new System.Windows.Forms.LinkLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 80);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(509, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lStatus
            // 
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(99, 17);
            this.lStatus.Text = "Select a file name";
            // 
            // bSelectFile
            // 
            this.bSelectFile.Location = new System.Drawing.Point(12, 38);
            this.bSelectFile.Name = "bSelectFile";
            this.bSelectFile.Size = new System.Drawing.Size(88, 32);
            this.bSelectFile.TabIndex = 1;
            this.bSelectFile.Text = "&Select File";
            this.bSelectFile.UseVisualStyleBackColor = true;
            this.bSelectFile.Click += new System.EventHandler(this.bSelectFile_Click);
            // 
            // bSave
            // 
            this.bSave.Enabled = false;
            this.bSave.Location = new System.Drawing.Point(106, 38);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(88, 32);
            this.bSave.TabIndex = 2;
            this.bSave.Text = "S&ave";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // tbFileRead
            // 
            this.tbFileRead.Location = new System.Drawing.Point(13, 12);
            this.tbFileRead.Name = "tbFileRead";
            this.tbFileRead.ReadOnly = true;
            this.tbFileRead.Size = new System.Drawing.Size(484, 20);
            this.tbFileRead.TabIndex = 3;
            // 
            // llLearnMore
            // 
            this.llLearnMore.AutoSize = true;
            this.llLearnMore.Location = new System.Drawing.Point(200, 48);
            this.llLearnMore.Name = "llLearnMore";
            this.llLearnMore.Size = new System.Drawing.Size(60, 13);
            this.llLearnMore.TabIndex = 4;
            this.llLearnMore.TabStop = true;
            this.llLearnMore.Text = "Learn more";
            this.llLearnMore.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llLearnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLearnMore_LinkClicked);
            // 
            // LogFileSaving
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(509, 102);
            this.Controls.Add(this.llLearnMore);
            this.Controls.Add(this.tbFileRead);
            this.Controls.Add(this.bSave);
            this.Controls.Add(this.bSelectFile);
            this.Controls.Add(this.statusStrip1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogFileSaving";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Log file saving";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public LogFileSaving()
        {
            InitializeComponent();
            // The handlers are attached after InitializeComponent because backgroundWorker1 is
            // created there.
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
            // The game and parser language are read once here, so later settings changes do not
            // reach this instance.
            gULFWriter = new LogWriterUlf(LocalDB.Settings.SelectedGame, LocalDB.Settings.ParserLanguage);
            // Subscribed before any write can start, so the writer's first status message reaches
            // the label.
            gULFWriter.cbStatus += new LogWriterUlf.LogWriterStatus(cbStatus);
        }

        /// <summary>
        /// Called by the writer, possibly from the worker thread. It re-enters through Invoke so
        /// that lStatus is only touched on the UI thread.
        /// </summary>
        private void cbStatus(string Text)
        {
            // This is true when the writer reports from the worker thread.
            if (this.InvokeRequired)
            {
                LogWriterUlf.LogWriterStatus LogUlfDel = new LogWriterUlf.LogWriterStatus(cbStatus);
                // Invoke blocks the worker until the label update has run on the UI thread.
                this.Invoke(LogUlfDel, new object[] { Text });
                return;
            }

            lStatus.Text = Text;
        }

        /// <summary>
        /// Runs whether WriteLogFile returned or threw, so the form closes in both cases.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A thrown exception arrives in e.Error, and its message is shown. If WriteLogFile
            // returned false without throwing, the text falls back to lStatus.Text, the writer's
            // last reported status.
            if (e.Error != null || !gFileWritten)
                MessageBox.Show(this, "The log file could not be written: " + (e.Error != null ? e.Error.Message : lStatus.Text), "Log file saving", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // MessageBox.Show is modal, so the form closes only after the error box is dismissed.
            this.Close();
        }

        /// <summary>
        /// Runs on the worker thread. It uses gFileName rather than reading the text box.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // A false return is kept here. An exception is not caught and ends up in e.Error in
            // RunWorkerCompleted.
            gFileWritten = gULFWriter.WriteLogFile(gFileName, MainWindow.gLogStorage);
        }

        private void bSelectFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.Filter = "Universal log format|*.zULF";
            // The default name uses the first log's date and is offered only when logs exist.
            if(MainWindow.gLogStorage.Logs.Count > 0)
                sf.FileName = "CombatLog - " + MainWindow.gLogStorage.Logs[0].LogTime.ToLongDateString();
            if (sf.ShowDialog() == DialogResult.OK)
            {
                tbFileRead.Text = sf.FileName;
                // Copied out of the text box so that DoWork never reads a control from the worker
                // thread.
                gFileName = tbFileRead.Text;
                bSave.Enabled = true;
            }
            else
            {
                // Cancelling disables Save. gFileName keeps any earlier choice but cannot be used.
                tbFileRead.Text = "";
                bSave.Enabled = false;
            }
        }

        private void bSave_Click(object sender, EventArgs e)
        {
            // Disabled first because calling RunWorkerAsync while the worker is busy throws
            // InvalidOperationException.
            bSave.Enabled = false;
            backgroundWorker1.RunWorkerAsync();
        }

        private void llLearnMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.statsportal.example/saving-logs.aspx");
        }
    }
}
