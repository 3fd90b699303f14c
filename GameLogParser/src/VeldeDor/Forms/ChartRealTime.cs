/*
 * Rebuilds the raid chart on the form's Load and then every 2000 ms, but only when the storage's
 * log count has changed since the last check. Build still skips a call made while a build runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VeldeDor.Forms
{
    /// <summary>
    /// The raid chart while real-time parsing runs: rebuilt every few seconds when new log lines
    /// have arrived.
    /// </summary>
    public class ChartRealTime : ChartRaid
    {
        private IContainer components;

        private Timer gTimerRefresh;

        private int gLastLogCount;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.gTimerRefresh = new Timer(this.components);
            base.SuspendLayout();
            this.gTimerRefresh.Enabled = true;
            this.gTimerRefresh.Interval = 2000;
            this.gTimerRefresh.Tick += new EventHandler(this.gTimerRefresh_Tick);
            base.Name = "ChartRealTime";
            this.Text = "Real time chart";
            this.Load += new EventHandler(this.gTimerRefresh_Tick);
            base.ResumeLayout(false);
        }

        public ChartRealTime()
        {
            this.InitializeComponent();
            // No count is -1, so the first tick always builds.
            this.gLastLogCount = -1;
        }

        private void gTimerRefresh_Tick(object sender, EventArgs e)
        {
            int LogCount = MainWindow.gLogStorage.Logs.Count;
            if (LogCount == this.gLastLogCount)
                return;

            this.gLastLogCount = LogCount;
            this.Build();
        }
    }
}
