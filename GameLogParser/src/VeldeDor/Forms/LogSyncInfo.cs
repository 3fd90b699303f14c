/*
 * Shows the real-time parser's log sync state in a label that a 1000 ms timer rewrites. Each tick
 * reads LogSyncStatus afresh, so a syncer that appears or goes away while the form is open shows
 * up on the next tick.
 */
using System;
using System.Windows.Forms;
using GameLogParser.Parser;

namespace VeldeDor.Forms
{
    /// <summary>
    /// Shows what the real-time parser's log syncer reports, refreshed once a second while open.
    /// </summary>
    public class LogSyncInfo : Form
    {
        /// <summary>
        /// Holds the refresh timer, so disposing the form also disposes the timer and stops the
        /// ticks.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label lInfo;
        private Button bClose;
        private Timer gTimerRefresh;
        private RealTimeParser gRealTimeParser;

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
            this.components = new System.ComponentModel.Container();
            this.lInfo = new System.Windows.Forms.Label();
            this.bClose = new System.Windows.Forms.Button();
            this.gTimerRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lInfo
            // 
            this.lInfo.Location = new System.Drawing.Point(12, 12);
            this.lInfo.Name = "lInfo";
            this.lInfo.Size = new System.Drawing.Size(300, 100);
            this.lInfo.TabIndex = 0;
            // 
            // bClose
            // 
            this.bClose.Location = new System.Drawing.Point(226, 118);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(86, 28);
            this.bClose.TabIndex = 1;
            this.bClose.Text = "&Close";
            this.bClose.UseVisualStyleBackColor = true;
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // gTimerRefresh
            // 
            this.gTimerRefresh.Enabled = true;
            this.gTimerRefresh.Interval = 1000;
            this.gTimerRefresh.Tick += new System.EventHandler(this.gTimerRefresh_Tick);
            // 
            // LogSyncInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 156);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.lInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "LogSyncInfo";
            this.ShowIcon = false;
            this.Text = "Log sync info";
            this.ResumeLayout(false);

        }

        #endregion
        public LogSyncInfo(RealTimeParser Parser)
        {
            InitializeComponent();
            gRealTimeParser = Parser;
            // Fills the label at once, since the timer's first tick comes only after a second.
            gTimerRefresh_Tick(this, EventArgs.Empty);
        }

        private void gTimerRefresh_Tick(object sender, EventArgs e)
        {
            // The syncer only exists once SetupLogSyncing has been called.
            LogSyncerClient Syncer = gRealTimeParser.LogSyncStatus;
            if (Syncer == null)
            {
                lInfo.Text = "Log syncing is not in use.";
                return;
            }

            // Status comes from the parser and the rest from the syncer. The last line stays empty
            // unless the client is out of date.
            lInfo.Text = "Status: " + gRealTimeParser.ClientSyncMode + Environment.NewLine
                + "Sync name: " + Syncer.SyncName + Environment.NewLine
                + "Sync mode: " + Syncer.ClientSyncMode + Environment.NewLine
                + "Connected: " + (Syncer.Connected ? "Yes" : "No") + Environment.NewLine
                + "Connected clients: " + Syncer.ClientCount + Environment.NewLine
                + (Syncer.ClientOutDated ? "Your client is outdated, log syncing is disabled until you update." : "");
        }

        private void bClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
