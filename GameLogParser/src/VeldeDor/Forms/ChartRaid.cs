/*
 * Draws the raid's summed damage and healing per second against time, with the numbers built off
 * the UI thread. Build picks the log list from the encounter selection, sets the title and starts
 * the worker. DoWork turns gLogList into gDPSInfo with ChartBuilder. The completion handler runs
 * back on the UI thread and rebuilds the four series from gDPSInfo. These two fields carry the
 * data between the steps, so Build must set gLogList before the worker starts, and nothing may
 * change it while the worker runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using VeldeDor.Utils;
using GameLogParser;
using GuildStats_Shared_All;

namespace VeldeDor.Forms
{
    /// <summary>
    /// DPS and HPS over time of all raid members together, built by ChartBuilder in raid mode on a
    /// background worker.
    /// </summary>
    public class ChartRaid : Form
    {
        private IContainer components;

        private Chart gChartOverView;

        private Label lCurrentName;

        private BackgroundWorker gWorkerBuild;

        /// <summary>
        /// Set by Build on the UI thread and read by the worker. It is passed by ref to
        /// BuildChartData, so the builder may replace it.
        /// </summary>
        private List<stLogItem> gLogList;

        /// <summary>
        /// Written by the worker and read by the completion handler. Each entry becomes one point
        /// in each of the four series.
        /// </summary>
        private stChartDPSInfo[] gDPSInfo;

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
            ChartArea chartArea = new ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.gChartOverView = new Chart();
            this.lCurrentName = new Label();
            this.gWorkerBuild = new BackgroundWorker();
            base.SuspendLayout();
            this.gChartOverView.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.gChartOverView.BackColor = SystemColors.Control;
            this.gChartOverView.BorderlineColor = SystemColors.Control;
            chartArea.AxisX.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            chartArea.AxisX.LabelStyle.Format = "HH:mm:ss";
            chartArea.AxisX.IsMarginVisible = true;
            chartArea.AxisX.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisX.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisY.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            chartArea.AxisY.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisY.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea.BackColor = Color.OldLace;
            chartArea.BackGradientStyle = GradientStyle.TopBottom;
            chartArea.BackSecondaryColor = Color.White;
            chartArea.BorderColor = Color.FromArgb(64, 64, 64, 64);
            chartArea.BorderDashStyle = ChartDashStyle.Solid;
            chartArea.Name = "Default";
            this.gChartOverView.ChartAreas.Add(chartArea);
            legend.BackColor = Color.Transparent;
            legend.Docking = Docking.Top;
            legend.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            legend.Name = "Default";
            this.gChartOverView.Legends.Add(legend);
            this.gChartOverView.Location = new Point(12, 40);
            this.gChartOverView.Name = "gChartOverView";
            this.gChartOverView.Size = new Size(660, 310);
            this.gChartOverView.TabIndex = 1;
            this.lCurrentName.AutoSize = true;
            this.lCurrentName.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lCurrentName.Location = new Point(12, 9);
            this.lCurrentName.Name = "lCurrentName";
            this.lCurrentName.Size = new Size(0, 24);
            this.lCurrentName.TabIndex = 0;
            this.gWorkerBuild.DoWork += new DoWorkEventHandler(this.gWorkerBuild_DoWork);
            this.gWorkerBuild.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.gWorkerBuild_RunWorkerCompleted);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(684, 362);
            base.Controls.Add(this.gChartOverView);
            base.Controls.Add(this.lCurrentName);
            base.Name = "ChartRaid";
            base.ShowIcon = false;
            this.Text = "Raid chart";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        public ChartRaid()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Selection -1 means all logs, otherwise just the selected encounter's list. A call while
        /// the previous build still runs is skipped.
        /// </summary>
        public void Build()
        {
            // RunWorkerAsync throws while the worker is busy, and a new list here would change
            // what the running build reads.
            if (this.gWorkerBuild.IsBusy)
                return;

            if (EntityLists.gEncounterList.SelectedEncounter == -1)
            {
                this.gLogList = MainWindow.gLogStorage.Logs;
                this.lCurrentName.Text = "Raid - Everything";
            }
            else
            {
                this.gLogList = MainWindow.gLogStorage.GetList(EntityLists.gEncounterList.SelectedEncounter);
                this.lCurrentName.Text = "Raid - " + EntityLists.gEncounterList.GetItem(EntityLists.gEncounterList.SelectedEncounter).Name;
            }
            this.gWorkerBuild.RunWorkerAsync();
        }

        private void gWorkerBuild_DoWork(object sender, DoWorkEventArgs e)
        {
            // ChartBuilder reads the first item, so an empty list gives an empty chart.
            if (this.gLogList.Count == 0)
            {
                this.gDPSInfo = new stChartDPSInfo[0];
                return;
            }
            using (ChartBuilder chartBuilder = new ChartBuilder())
            {
                chartBuilder.BuildChartData(ref this.gLogList);
                this.gDPSInfo = chartBuilder.DPSList;
            }
        }

        private void gWorkerBuild_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Returning before Series.Clear keeps the previous chart on screen when the build
            // failed.
            if (e.Error != null)
            {
                UIUtils.SendErrorReport(e.Error, "ChartRaid build");
                return;
            }
            this.gChartOverView.Series.Clear();
            // Each series' index ties it to its colour below and to its field in the point loop,
            // so the three lists must keep the same order.
            Series[] series = new Series[]
            {
                this.gChartOverView.Series.Add("DPS Done"),
                this.gChartOverView.Series.Add("DPS Taken"),
                this.gChartOverView.Series.Add("HPS Done"),
                this.gChartOverView.Series.Add("HPS Taken")
            };
            Color[] colors = new Color[] { Color.Blue, Color.Red, Color.Green, Color.Orange };
            for (int s = 0; s < series.Length; s++)
            {
                series[s].ChartType = SeriesChartType.FastLine;
                series[s].XValueType = ChartValueType.Time;
                series[s].YValueType = ChartValueType.Int32;
                series[s].Color = colors[s];
            }
            for (int i = 0; i < this.gDPSInfo.Length; i++)
            {
                // ToOADate gives days as a double, with the time of day in the fraction; for
                // example, 18:00 is .75. With XValueType Time, the axis shows it as HH:mm:ss.
                double sampleTime = this.gDPSInfo[i].SampleTime.ToOADate();
                series[0].Points.AddXY(sampleTime, (double)this.gDPSInfo[i].RaidDPSDone);
                series[1].Points.AddXY(sampleTime, (double)this.gDPSInfo[i].RaidDPSTaken);
                series[2].Points.AddXY(sampleTime, (double)this.gDPSInfo[i].RaidHPSDone);
                series[3].Points.AddXY(sampleTime, (double)this.gDPSInfo[i].RaidHPSTaken);
            }
        }
    }
}
