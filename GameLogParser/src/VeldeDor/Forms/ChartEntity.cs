/*
 * Shows one entity's figures from parsed log items: a time chart of four rates, a
 * damage-versus-healing pie, and a bar list of single attacks or heals. Build picks the log list
 * (every log or the selected encounter) and starts a BackgroundWorker. DoWork runs ChartBuilder
 * and StatsGenEntity over that list and keeps their results in gDPSInfo and gStatsGenEntity. The
 * completion handler then rebuilds the line series and the pie from those fields. Pie clicks fill
 * the bar chart from the same stats object. Label clicks, X-range drags and Refresh act on what
 * the last load left, and the pie and Refresh handlers skip their work while the worker is busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using VeldeDor.Utils;
using GameLogParser;
using GameLogParser.Stats;
using GuildStats_Shared_All;
using GuildStats_Shared_All.Stats;

namespace VeldeDor.Forms
{
    /// <summary>
    /// Nothing is loaded by the constructor; the charts hold only their designer series until Build
    /// runs, either from its owner or from the Refresh button.
    /// </summary>
    public class ChartEntity : Form
    {
        /// <summary>
        /// These four are indexes into gChartOverView.Series and must match the order in which the
        /// completion handler adds the series; the label click handlers and the zoom handler use
        /// them.
        /// </summary>
        private const int DPSDone = 0;

        private const int DPSTaken = 1;

        private const int HPSDone = 2;

        private const int HPSTaken = 3;

        private IContainer components;

        private Chart gChartOverView;

        private Label lDmgDone;

        private Label lDmgTaken;

        private Label lHealingDone;

        private Label lHealingTaken;

        private Label lCurrentName;

        private SplitContainer splitContainer1;

        private Chart gPie;

        private Label lDmgVsHealing;

        private Chart gAbilityList;

        /// <summary>
        /// Set by Build and passed by ref to ChartBuilder.BuildChartData and StatsGenEntity.Parse,
        /// so those calls can replace the reference the form holds.
        /// </summary>
        private List<stLogItem> gLogList;

        /// <summary>
        /// One sample per time step, written by DoWork and read by the completion handler; it stays
        /// null until the first load finishes.
        /// </summary>
        private stChartDPSInfo[] gDPSInfo;

        /// <summary>
        /// Every load goes through this one worker, and its IsBusy flag is what the pie and Refresh
        /// handlers check before touching shared state.
        /// </summary>
        private BackgroundWorker gWorkerLoadFirstView;

        private Button bRefresh;

        /// <summary>
        /// Set once in the constructor and never changed, so every rebuild is for the same entity.
        /// </summary>
        private stEntityInfo gCurrentEntity;

        private GroupBox gbOverView;

        /// <summary>
        /// Owned by the form: BuildAbilityInfo disposes the old one before making a new one, and
        /// the pie and bar builders read its totals and lists.
        /// </summary>
        private StatsGenEntity gStatsGenEntity;

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose; the base call then disposes
        /// the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The series added here are replaced at run time, when the charts are rebuilt by name.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea chartArea = new ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend = new System.Windows.Forms.DataVisualization.Charting.Legend();
            Series series = new Series();
            Series series2 = new Series();
            ChartArea chartArea2 = new ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            Series series3 = new Series();
            Series series4 = new Series();
            ChartArea chartArea3 = new ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            Series series5 = new Series();
            DataPoint item = new DataPoint(12.0, 0.0);
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ChartEntity));
            this.gChartOverView = new Chart();
            this.lDmgDone = new Label();
            this.lDmgTaken = new Label();
            this.lHealingDone = new Label();
            this.lHealingTaken = new Label();
            this.lCurrentName = new Label();
            this.splitContainer1 = new SplitContainer();
            this.lDmgVsHealing = new Label();
            this.gPie = new Chart();
            this.gAbilityList = new Chart();
            this.gWorkerLoadFirstView = new BackgroundWorker();
            this.bRefresh = new Button();
            this.gbOverView = new GroupBox();
            ((ISupportInitialize)this.gChartOverView).BeginInit();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)this.gPie).BeginInit();
            ((ISupportInitialize)this.gAbilityList).BeginInit();
            this.gbOverView.SuspendLayout();
            base.SuspendLayout();
            this.gChartOverView.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.gChartOverView.BackColor = SystemColors.Control;
            this.gChartOverView.BorderlineColor = SystemColors.Control;
            chartArea.Area3DStyle.Inclination = 40;
            chartArea.Area3DStyle.IsClustered = true;
            chartArea.Area3DStyle.IsRightAngleAxes = false;
            chartArea.Area3DStyle.LightStyle = LightStyle.Realistic;
            chartArea.Area3DStyle.Perspective = 9;
            chartArea.Area3DStyle.Rotation = 25;
            chartArea.Area3DStyle.WallWidth = 3;
            chartArea.AxisX.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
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
            chartArea.ShadowColor = Color.Transparent;
            this.gChartOverView.ChartAreas.Add(chartArea);
            legend.BackColor = Color.Transparent;
            legend.Enabled = false;
            legend.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            legend.IsTextAutoFit = false;
            legend.Name = "Default";
            this.gChartOverView.Legends.Add(legend);
            this.gChartOverView.Location = new Point(9, 19);
            this.gChartOverView.Name = "gChartOverView";
            this.gChartOverView.Palette = ChartColorPalette.Pastel;
            series.BorderColor = Color.FromArgb(180, 26, 59, 105);
            series.BorderWidth = 3;
            series.ChartArea = "Default";
            series.ChartType = SeriesChartType.Line;
            series.Color = Color.FromArgb(220, 65, 140, 240);
            series.Legend = "Default";
            series.MarkerSize = 8;
            series.MarkerStyle = MarkerStyle.Circle;
            series.Name = "Series1";
            series.ShadowColor = Color.Black;
            series.ShadowOffset = 2;
            series.XValueType = ChartValueType.Double;
            series.YValueType = ChartValueType.Double;
            series2.BorderColor = Color.FromArgb(180, 26, 59, 105);
            series2.BorderWidth = 3;
            series2.ChartArea = "Default";
            series2.ChartType = SeriesChartType.Line;
            series2.Color = Color.FromArgb(220, 224, 64, 10);
            series2.Legend = "Default";
            series2.MarkerSize = 9;
            series2.MarkerStyle = MarkerStyle.Diamond;
            series2.Name = "Series2";
            series2.ShadowColor = Color.Black;
            series2.ShadowOffset = 2;
            series2.XValueType = ChartValueType.Double;
            series2.YValueType = ChartValueType.Double;
            this.gChartOverView.Series.Add(series);
            this.gChartOverView.Series.Add(series2);
            this.gChartOverView.Size = new Size(540, 178);
            this.gChartOverView.TabIndex = 2;
            this.lDmgDone.AutoSize = true;
            this.lDmgDone.Location = new Point(6, 200);
            this.lDmgDone.Name = "lDmgDone";
            this.lDmgDone.Size = new Size(74, 13);
            this.lDmgDone.TabIndex = 3;
            this.lDmgDone.Text = "Damage done";
            this.lDmgDone.Click += new EventHandler(this.lDamageDone_Click);
            this.lDmgTaken.AutoSize = true;
            this.lDmgTaken.Location = new Point(82, 200);
            this.lDmgTaken.Name = "lDmgTaken";
            this.lDmgTaken.Size = new Size(77, 13);
            this.lDmgTaken.TabIndex = 4;
            this.lDmgTaken.Text = "Damage taken";
            this.lDmgTaken.Click += new EventHandler(this.lDmgTaken_Click);
            this.lHealingDone.AutoSize = true;
            this.lHealingDone.Location = new Point(165, 200);
            this.lHealingDone.Name = "lHealingDone";
            this.lHealingDone.Size = new Size(70, 13);
            this.lHealingDone.TabIndex = 5;
            this.lHealingDone.Text = "Healing done";
            this.lHealingDone.Click += new EventHandler(this.lHealingDone_Click);
            this.lHealingTaken.AutoSize = true;
            this.lHealingTaken.Location = new Point(241, 200);
            this.lHealingTaken.Name = "lHealingTaken";
            this.lHealingTaken.Size = new Size(73, 13);
            this.lHealingTaken.TabIndex = 6;
            this.lHealingTaken.Text = "Healing taken";
            this.lHealingTaken.Click += new EventHandler(this.lHealingTaken_Click);
            this.lCurrentName.AutoSize = true;
            this.lCurrentName.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lCurrentName.Location = new Point(12, 9);
            this.lCurrentName.Name = "lCurrentName";
            this.lCurrentName.Size = new Size(127, 24);
            this.lCurrentName.TabIndex = 7;
            this.lCurrentName.Text = "lCurrentName";
            this.splitContainer1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(15, 267);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.lDmgVsHealing);
            this.splitContainer1.Panel1.Controls.Add(this.gPie);
            this.splitContainer1.Panel2.Controls.Add(this.gAbilityList);
            this.splitContainer1.Size = new Size(546, 302);
            this.splitContainer1.SplitterDistance = 279;
            this.splitContainer1.TabIndex = 9;
            this.lDmgVsHealing.AutoSize = true;
            this.lDmgVsHealing.Location = new Point(3, 16);
            this.lDmgVsHealing.Name = "lDmgVsHealing";
            this.lDmgVsHealing.Size = new Size(207, 13);
            this.lDmgVsHealing.TabIndex = 9;
            this.lDmgVsHealing.Text = "Damage vs healing ( Click for more details)";
            this.gPie.BackColor = SystemColors.Control;
            this.gPie.BorderlineColor = SystemColors.Control;
            chartArea2.Area3DStyle.Inclination = 40;
            chartArea2.Area3DStyle.IsClustered = true;
            chartArea2.Area3DStyle.IsRightAngleAxes = false;
            chartArea2.Area3DStyle.LightStyle = LightStyle.Realistic;
            chartArea2.Area3DStyle.Perspective = 9;
            chartArea2.Area3DStyle.Rotation = 25;
            chartArea2.Area3DStyle.WallWidth = 3;
            chartArea2.AxisX.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            chartArea2.AxisX.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea2.AxisX.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea2.AxisY.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            chartArea2.AxisY.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea2.AxisY.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea2.BackColor = Color.OldLace;
            chartArea2.BackGradientStyle = GradientStyle.TopBottom;
            chartArea2.BackSecondaryColor = Color.White;
            chartArea2.BorderColor = Color.FromArgb(64, 64, 64, 64);
            chartArea2.BorderDashStyle = ChartDashStyle.Solid;
            chartArea2.Name = "Default";
            chartArea2.ShadowColor = Color.Transparent;
            this.gPie.ChartAreas.Add(chartArea2);
            legend2.BackColor = Color.Transparent;
            legend2.Enabled = false;
            legend2.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            legend2.IsTextAutoFit = false;
            legend2.Name = "Default";
            this.gPie.Legends.Add(legend2);
            this.gPie.Location = new Point(3, 32);
            this.gPie.Name = "gPie";
            this.gPie.Palette = ChartColorPalette.Pastel;
            series3.BorderColor = Color.FromArgb(180, 26, 59, 105);
            series3.BorderWidth = 3;
            series3.ChartArea = "Default";
            series3.ChartType = SeriesChartType.Line;
            series3.Color = Color.FromArgb(220, 65, 140, 240);
            series3.Legend = "Default";
            series3.MarkerSize = 8;
            series3.MarkerStyle = MarkerStyle.Circle;
            series3.Name = "Series1";
            series3.ShadowColor = Color.Black;
            series3.ShadowOffset = 2;
            series3.XValueType = ChartValueType.Double;
            series3.YValueType = ChartValueType.Double;
            series4.BorderColor = Color.FromArgb(180, 26, 59, 105);
            series4.BorderWidth = 3;
            series4.ChartArea = "Default";
            series4.ChartType = SeriesChartType.Line;
            series4.Color = Color.FromArgb(220, 224, 64, 10);
            series4.Legend = "Default";
            series4.MarkerSize = 9;
            series4.MarkerStyle = MarkerStyle.Diamond;
            series4.Name = "Series2";
            series4.ShadowColor = Color.Black;
            series4.ShadowOffset = 2;
            series4.XValueType = ChartValueType.Double;
            series4.YValueType = ChartValueType.Double;
            this.gPie.Series.Add(series3);
            this.gPie.Series.Add(series4);
            this.gPie.Size = new Size(270, 229);
            this.gPie.TabIndex = 3;
            this.gPie.MouseDown += new MouseEventHandler(this.gPie_MouseDown);
            this.gPie.MouseMove += new MouseEventHandler(this.gPie_MouseMove);
            this.gAbilityList.BackColor = SystemColors.Control;
            this.gAbilityList.BackgroundImageLayout = ImageLayout.None;
            this.gAbilityList.BackImageAlignment = ChartImageAlignmentStyle.Center;
            this.gAbilityList.BorderlineColor = SystemColors.Control;
            this.gAbilityList.BorderlineWidth = 0;
            this.gAbilityList.BorderSkin.BackColor = SystemColors.GrayText;
            this.gAbilityList.BorderSkin.BorderColor = SystemColors.Control;
            this.gAbilityList.BorderSkin.BorderDashStyle = ChartDashStyle.Dash;
            this.gAbilityList.BorderSkin.BorderWidth = 0;
            this.gAbilityList.BorderSkin.PageColor = SystemColors.Control;
            chartArea3.Area3DStyle.Inclination = 40;
            chartArea3.Area3DStyle.IsClustered = true;
            chartArea3.Area3DStyle.IsRightAngleAxes = false;
            chartArea3.Area3DStyle.LightStyle = LightStyle.Realistic;
            chartArea3.Area3DStyle.Perspective = 9;
            chartArea3.Area3DStyle.Rotation = 25;
            chartArea3.Area3DStyle.WallWidth = 3;
            chartArea3.AxisX.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            chartArea3.AxisX.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea3.AxisX.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea3.AxisY.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            chartArea3.AxisY.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea3.AxisY.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea3.BackColor = Color.OldLace;
            chartArea3.BackGradientStyle = GradientStyle.TopBottom;
            chartArea3.BackSecondaryColor = Color.White;
            chartArea3.BorderColor = Color.FromArgb(64, 64, 64, 64);
            chartArea3.BorderDashStyle = ChartDashStyle.Solid;
            chartArea3.Name = "Default";
            chartArea3.ShadowColor = Color.Transparent;
            this.gAbilityList.ChartAreas.Add(chartArea3);
            this.gAbilityList.Dock = DockStyle.Fill;
            legend3.BackColor = Color.Transparent;
            legend3.Enabled = false;
            legend3.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            legend3.IsTextAutoFit = false;
            legend3.Name = "Default";
            this.gAbilityList.Legends.Add(legend3);
            this.gAbilityList.Location = new Point(0, 0);
            this.gAbilityList.Name = "gAbilityList";
            this.gAbilityList.Palette = ChartColorPalette.None;
            series5.BorderColor = Color.FromArgb(180, 26, 59, 105);
            series5.BorderWidth = 3;
            series5.ChartArea = "Default";
            series5.ChartType = SeriesChartType.Bar;
            series5.Color = Color.FromArgb(220, 65, 140, 240);
            series5.Legend = "Default";
            series5.MarkerSize = 8;
            series5.MarkerStyle = MarkerStyle.Circle;
            series5.Name = "Series1";
            series5.Points.Add(item);
            series5.ShadowColor = Color.Black;
            series5.ShadowOffset = 2;
            series5.XValueType = ChartValueType.Double;
            series5.YValueType = ChartValueType.Double;
            this.gAbilityList.Series.Add(series5);
            this.gAbilityList.Size = new Size(263, 302);
            this.gAbilityList.TabIndex = 4;
            this.gAbilityList.Visible = false;
            this.gWorkerLoadFirstView.DoWork += new DoWorkEventHandler(this.gWorkerLoadFirstView_DoWork);
            this.gWorkerLoadFirstView.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.gWorkerLoadFirstView_RunWorkerCompleted);
            this.bRefresh.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.bRefresh.Location = new Point(477, 12);
            this.bRefresh.Name = "bRefresh";
            this.bRefresh.Size = new Size(84, 31);
            this.bRefresh.TabIndex = 10;
            this.bRefresh.Text = "Refresh";
            this.bRefresh.UseVisualStyleBackColor = true;
            this.bRefresh.Click += new EventHandler(this.bRefresh_Click);
            this.gbOverView.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.gbOverView.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbOverView.Controls.Add(this.gChartOverView);
            this.gbOverView.Controls.Add(this.lDmgDone);
            this.gbOverView.Controls.Add(this.lDmgTaken);
            this.gbOverView.Controls.Add(this.lHealingDone);
            this.gbOverView.Controls.Add(this.lHealingTaken);
            this.gbOverView.Location = new Point(12, 49);
            this.gbOverView.Name = "gbOverView";
            this.gbOverView.Size = new Size(558, 231);
            this.gbOverView.TabIndex = 11;
            this.gbOverView.TabStop = false;
            this.gbOverView.Text = "Overview";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(573, 581);
            base.Controls.Add(this.gbOverView);
            base.Controls.Add(this.bRefresh);
            base.Controls.Add(this.splitContainer1);
            base.Controls.Add(this.lCurrentName);
            base.Icon = ((Icon)componentResourceManager.GetObject("$this.Icon"));
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ChartEntity";
            this.Text = "Chart entity";
            ((ISupportInitialize)this.gChartOverView).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)this.gPie).EndInit();
            ((ISupportInitialize)this.gAbilityList).EndInit();
            this.gbOverView.ResumeLayout(false);
            this.gbOverView.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// The number-format and selection handlers are attached only after InitializeComponent has
        /// created the chart.
        /// </summary>
        public ChartEntity(stEntityInfo EntInfo)
        {
            // Must run first, because the labels and charts used on the next lines are only
            // created here.
            this.InitializeComponent();
            this.gCurrentEntity = EntInfo;
            // Plain entity name for now; Build later adds " - Everything" or the encounter name.
            this.lCurrentName.Text = EntityLists.GetEntityName(EntInfo);
            this.gChartOverView.FormatNumber += new EventHandler<FormatNumberEventArgs>(this.gChartOverView_FormatNumber);
            // The completion handler turns on user selection for CursorX, so this event has
            // nothing to react to before the first load.
            this.gChartOverView.SelectionRangeChanged += new EventHandler<CursorEventArgs>(this.gChartOverView_SelectionRangeChanged);
        }

        /// <summary>
        /// Fits the Y axis to the X range just selected, using only series 0 ("DPS Done"), so the
        /// other three lines can be clipped when they rise above it.
        /// </summary>
        private void gChartOverView_SelectionRangeChanged(object sender, CursorEventArgs e)
        {
            Axis axisY = this.gChartOverView.ChartAreas[0].AxisY;
            // The view bounds rarely fall on a sample, so the line's height at each edge is
            // interpolated between the samples on either side. Without this, a steep edge segment
            // would run off the zoomed Y range.
            double xRangeStart = e.Axis.ScaleView.ViewMinimum;
            double xRangeEnd = e.Axis.ScaleView.ViewMaximum;
            double? startEdgeY = null;
            // These give the samples just before and just after the start bound only if the series
            // points rise in X, as they do when gDPSInfo is in time order. For samples at X 1.0
            // and 2.0 and a start of 1.4, beforeStart is the 1.0 point and afterStart the 2.0
            // point.
            DataPoint beforeStart = this.gChartOverView.Series[DPSDone].Points.LastOrDefault((DataPoint x) => x.XValue <= xRangeStart);
            DataPoint afterStart = this.gChartOverView.Series[DPSDone].Points.FirstOrDefault((DataPoint x) => x.XValue > xRangeStart);
            // At the first or last sample there is no neighbour on one side, so no edge value is
            // added.
            if (beforeStart != null && afterStart != null)
            {
                // A point lying exactly on xRangeStart counts as beforeStart, so afterStart is
                // always the next sample to the right.
                startEdgeY = new double?(ChartUtils.Interpolate2Points(beforeStart, afterStart, xRangeStart));
            }
            double? endEdgeY = null;
            DataPoint beforeEnd = this.gChartOverView.Series[DPSDone].Points.LastOrDefault((DataPoint x) => x.XValue <= xRangeEnd);
            DataPoint afterEnd = this.gChartOverView.Series[DPSDone].Points.FirstOrDefault((DataPoint x) => x.XValue > xRangeEnd);
            // This works the same way as the start edge: past the last sample afterEnd is null,
            // and the end edge then drops out.
            if (beforeEnd != null && afterEnd != null)
            {
                endEdgeY = new double?(ChartUtils.Interpolate2Points(beforeEnd, afterEnd, xRangeEnd));
            }
            // The edge values are wrapped so that missing ones drop out of the sequence below
            // rather than adding zero.
            var edges = new
            {
                FalseStart = startEdgeY,
                FalseEnd = endEdgeY
            };
            // Filtering a one-element array by HasValue yields either no value or the single edge
            // value.
            var startEdgeYs = new[]
            {
                edges
            }.Where(x => x.FalseStart.HasValue).Select(x => x.FalseStart.Value);
            var endEdgeYs = new[]
            {
                edges
            }.Where(x => x.FalseEnd.HasValue).Select(x => x.FalseEnd.Value);
            // Samples whose X lies inside the range, bounds included.
            IEnumerable<double> sampleYs = (from p in this.gChartOverView.Series[DPSDone].Points
                                            where (((p.XValue) >= xRangeStart) && ((p.XValue) <= xRangeEnd))
                                            select (p.YValues[0]));
            // The query is lazy, so Any, Min and Max each rerun it over the series points.
            IEnumerable<double> rangeYs = sampleYs.Concat(startEdgeYs).Concat(endEdgeYs);
            double yMin;
            double yMax;
            // When neither a sample nor an edge value falls in the range, the Y axis zooms to the
            // whole series instead.
            if (rangeYs.Any<double>())
            {
                // For samples 300 and 500 inside the range, a start edge of 250 and no end edge, Y
                // runs from 250 to 500.
                yMin = rangeYs.Min();
                yMax = rangeYs.Max();
            }
            else
            {
                // Min and Max throw InvalidOperationException on an empty sequence, so this branch
                // needs series 0 to have points.
                yMin = (from x in this.gChartOverView.Series[DPSDone].Points
                        select (x.YValues[0])).Min<double>();
                yMax = (from x in this.gChartOverView.Series[DPSDone].Points
                        select (x.YValues[0])).Max<double>();
            }
            // The band comes from series 0 even when its label click has hidden it, so a hidden
            // DPS Done line still sets the Y zoom.
            axisY.ScaleView.Zoom(yMin, yMax);
        }

        /// <summary>
        /// Time axes show clock time. Numeric values are formatted as damage amounts.
        /// </summary>
        private void gChartOverView_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            // Value types not listed here keep the chart's default text.
            switch (e.ValueType)
            {
                case ChartValueType.DateTime:
                case ChartValueType.Time:
                    // An OLE date's fraction is the time of day; a value of 0.5 becomes
                    // "12:00:00".
                    e.LocalizedValue = DateTime.FromOADate(e.Value).ToString("HH:mm:ss");
                    break;
                case ChartValueType.Double:
                case ChartValueType.Int32:
                case ChartValueType.Int64:
                    e.LocalizedValue = GSStringUtils.GetDamageString(e.Value);
                    break;
            }
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread and disposes the stats object this form
        /// holds, if a build made one.
        /// </summary>
        ~ChartEntity()
        {
            this.gDPSInfo = null;
            // The check is needed because no build may have run, and then no stats object was ever
            // made.
            if (this.gStatsGenEntity != null)
            {
                this.gStatsGenEntity.Dispose();
            }
        }

        /// <summary>
        /// The previous stats object is disposed before a new one replaces it, so each rebuild
        /// leaves only one alive. This is called from DoWork, off the UI thread.
        /// </summary>
        private void BuildAbilityInfo()
        {
            if (this.gStatsGenEntity != null)
            {
                this.gStatsGenEntity.Dispose();
                // The field is cleared right away, so if the StatsGenEntity constructor below
                // throws, it does not keep pointing at the disposed object.
                this.gStatsGenEntity = null;
            }
            // The name passed in is the title Build just set, with the scope suffix already added.
            this.gStatsGenEntity = new StatsGenEntity(this.lCurrentName.Text, this.gCurrentEntity);
            // Parse takes the list by ref and reads it after ChartBuilder has, so it sees any list
            // that call left in gLogList.
            this.gStatsGenEntity.Parse(ref this.gLogList);
        }

        /// <summary>
        /// The ability bars are hidden because the stats behind them are about to be rebuilt.
        /// Selection -1 means all logs, otherwise just the selected encounter's list.
        /// </summary>
        public void Build()
        {
            this.gAbilityList.Visible = false;
            if (EntityLists.gEncounterList.SelectedEncounter == -1)
            {
                this.gLogList = MainWindow.gLogStorage.Logs;
                // This gives a title like "Name - Everything".
                this.lCurrentName.Text = EntityLists.GetEntityName(this.gCurrentEntity) + " - Everything";
            }
            else
            {
                // The index is the one just compared with -1, so it names a real encounter in the
                // encounter list.
                this.gLogList = MainWindow.gLogStorage.GetList(EntityLists.gEncounterList.SelectedEncounter);
                // This gives a title like "Name - EncounterName".
                this.lCurrentName.Text = string.Concat(new string[]
                {
                    EntityLists.GetEntityName(this.gCurrentEntity),
                    " - ",
                    EntityLists.gEncounterList.GetItem(EntityLists.gEncounterList.SelectedEncounter).Name
                });
            }
            // RunWorkerAsync throws InvalidOperationException if the worker is still busy, so
            // Build must not be called again until the previous run completes.
            this.gWorkerLoadFirstView.RunWorkerAsync();
        }

        private void lDamageDone_Click(object sender, EventArgs e)
        {
            // Disabling only hides the line: its points stay, and a second click shows it again.
            this.gChartOverView.Series[DPSDone].Enabled = !this.gChartOverView.Series[DPSDone].Enabled;
        }

        private void lDmgTaken_Click(object sender, EventArgs e)
        {
            this.gChartOverView.Series[DPSTaken].Enabled = !this.gChartOverView.Series[DPSTaken].Enabled;
        }

        private void lHealingDone_Click(object sender, EventArgs e)
        {
            this.gChartOverView.Series[HPSDone].Enabled = !this.gChartOverView.Series[HPSDone].Enabled;
        }

        private void lHealingTaken_Click(object sender, EventArgs e)
        {
            this.gChartOverView.Series[HPSTaken].Enabled = !this.gChartOverView.Series[HPSTaken].Enabled;
        }

        /// <summary>
        /// One pie with two slices, labelled "Damage" and "Healing". gPie_MouseDown relies on the
        /// "Damage" label text to pick the list.
        /// </summary>
        private void BuildPieChart()
        {
            // The pie series is recreated on each build, so any exploded or highlighted slice from
            // before is lost.
            this.gPie.Series.Clear();
            this.gPie.Series.Add("Default");
            this.gPie.Series["Default"].ChartType = SeriesChartType.Pie;
            this.gPie.ChartAreas["Default"].Area3DStyle.Enable3D = true;
            // The pie gets two slices sized by these totals; for 7500 damage and 2500 healing they
            // take 75% and 25% of the pie.
            double[] yValues = new double[]
            {
                (double)this.gStatsGenEntity.TotalDmg,
                (double)this.gStatsGenEntity.TotalHeal
            };
            string[] xValues = new string[]
            {
                "Damage",
                "Healing"
            };
            // The X strings become each point's AxisLabel, so point 0 is "Damage" and point 1 is
            // "Healing".
            this.gPie.Series["Default"].Points.DataBindXY(xValues, new double[][]
            {
                yValues
            });
        }

        private void gPie_MouseDown(object sender, MouseEventArgs e)
        {
            // While the worker runs, DoWork may be disposing and replacing gStatsGenEntity, which
            // BuildListOfAbilities reads.
            if (this.gWorkerLoadFirstView.IsBusy)
            {
                return;
            }
            HitTestResult hitTestResult = this.gPie.HitTest(e.X, e.Y);
            // HitTest reports -1 when the click is not on a point, such as on the background, and
            // then nothing changes.
            if (hitTestResult.PointIndex != -1)
            {
                // True only when the clicked slice's CustomProperties is exactly "Exploded=true",
                // with no spaces. In that case the slice stays collapsed after the reset below.
                bool wasExploded = !(this.gPie.Series[0].Points[hitTestResult.PointIndex].CustomProperties != "Exploded=true");
                // Every slice is collapsed first, so at most one slice is exploded after a click.
                using (IEnumerator<DataPoint> enumerator = this.gPie.Series[0].Points.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        DataPoint pie = enumerator.Current;
                        pie.CustomProperties = "";
                    }
                }
                string axisLabel = this.gPie.Series[0].Points[hitTestResult.PointIndex].AxisLabel;
                // Only the "Damage" slice lists attacks. Any other slice lists heals.
                if (axisLabel == "Damage")
                {
                    // Passing true builds the bars from AttacksList against TotalDmg; false builds
                    // them from HealList against TotalHeal.
                    this.BuildListOfAbilities(true);
                }
                else
                {
                    this.BuildListOfAbilities(false);
                }
                // Both hit kinds explode the same point; only data points and legend items are
                // handled.
                if (!wasExploded)
                {
                    if (hitTestResult.ChartElementType == ChartElementType.DataPoint)
                    {
                        DataPoint dataPoint = this.gPie.Series[0].Points[hitTestResult.PointIndex];
                        dataPoint.CustomProperties = "Exploded = true";
                    }
                    if (hitTestResult.ChartElementType == ChartElementType.LegendItem)
                    {
                        DataPoint dataPoint = this.gPie.Series[0].Points[hitTestResult.PointIndex];
                        dataPoint.CustomProperties = "Exploded = true";
                    }
                }
            }
        }

        private void gPie_MouseMove(object sender, MouseEventArgs e)
        {
            // The hit test runs on every mouse move over the pie, whether or not a load has
            // finished.
            HitTestResult hitTestResult = this.gPie.HitTest(e.X, e.Y);
            // All slices go back to their plain look on every move, so only the slice under the
            // cursor stays highlighted.
            using (IEnumerator<DataPoint> enumerator = this.gPie.Series[0].Points.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DataPoint pie = enumerator.Current;
                    pie.BackSecondaryColor = Color.Black;
                    pie.BackHatchStyle = ChartHatchStyle.None;
                    pie.BorderWidth = 1;
                }
            }
            // PointIndex is only read for these two hit kinds, where it names a slice.
            if (hitTestResult.ChartElementType == ChartElementType.DataPoint || hitTestResult.ChartElementType == ChartElementType.LegendItem)
            {
                // The cursor is set on the whole form, so it stays a hand until a move lands off
                // the slices.
                this.Cursor = Cursors.Hand;
                DataPoint dataPoint = this.gPie.Series[0].Points[hitTestResult.PointIndex];
                dataPoint.BackSecondaryColor = Color.White;
                dataPoint.BackHatchStyle = ChartHatchStyle.Percent25;
                dataPoint.BorderWidth = 2;
                return;
            }
            // Any other element, or the background, brings back the default cursor.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Runs off the UI thread, so it touches no controls. It only fills gDPSInfo and
        /// gStatsGenEntity, which the completion handler then reads.
        /// </summary>
        private void gWorkerLoadFirstView_DoWork(object sender, DoWorkEventArgs e)
        {
            // A new ChartBuilder is made for each run, so no samples carry over from the previous
            // load.
            ChartBuilder chartBuilder = new ChartBuilder(this.gCurrentEntity);
            chartBuilder.BuildChartData(ref this.gLogList);
            // This only stores the reference; the completion handler reads the samples after
            // DoWork has returned.
            this.gDPSInfo = chartBuilder.DPSList;
            // The ability stats are a second pass over the same gLogList, run after the chart data
            // is built.
            this.BuildAbilityInfo();
        }

        /// <summary>
        /// Runs after DoWork has finished, on the thread that started the worker, so the charts can
        /// be rebuilt here. Reading e.Result or checking e.Error would surface an exception thrown
        /// in DoWork.
        /// </summary>
        private void gWorkerLoadFirstView_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The series are recreated in the order of the DPSDone..HPSTaken constants. The label
            // click handlers and the zoom handler address them by index 0 to 3, so this order must
            // stay.
            this.gChartOverView.Series.Clear();
            this.gChartOverView.Series.Add("DPS Done");
            this.gChartOverView.Series["DPS Done"].XValueType = ChartValueType.Time;
            this.gChartOverView.Series["DPS Done"].YValueType = ChartValueType.Int32;
            this.gChartOverView.Series.Add("DPS Taken");
            this.gChartOverView.Series["DPS Taken"].XValueType = ChartValueType.Time;
            this.gChartOverView.Series["DPS Taken"].YValueType = ChartValueType.Int32;
            this.gChartOverView.Series.Add("HPS Done");
            this.gChartOverView.Series["HPS Done"].XValueType = ChartValueType.Time;
            this.gChartOverView.Series["HPS Done"].YValueType = ChartValueType.Int32;
            this.gChartOverView.Series.Add("HPS Taken");
            this.gChartOverView.Series["HPS Taken"].XValueType = ChartValueType.Time;
            this.gChartOverView.Series["HPS Taken"].YValueType = ChartValueType.Int32;
            // The four series get the same X for each sample, so the lines stay aligned in time.
            for (int i = 0; i < this.gDPSInfo.Length; i++)
            {
                // X is the sample time as an OLE Automation date, a double in days. FormatNumber
                // turns it back into HH:mm:ss for the axis labels.
                this.gChartOverView.Series[DPSDone].Points.AddXY(this.gDPSInfo[i].SampleTime.ToOADate(), (double)this.gDPSInfo[i].RaidDPSDone);
                this.gChartOverView.Series[DPSTaken].Points.AddXY(this.gDPSInfo[i].SampleTime.ToOADate(), (double)this.gDPSInfo[i].RaidDPSTaken);
                this.gChartOverView.Series[HPSDone].Points.AddXY(this.gDPSInfo[i].SampleTime.ToOADate(), (double)this.gDPSInfo[i].RaidHPSDone);
                this.gChartOverView.Series[HPSTaken].Points.AddXY(this.gDPSInfo[i].SampleTime.ToOADate(), (double)this.gDPSInfo[i].RaidHPSTaken);
            }
            this.gChartOverView.BackgroundImageLayout = ImageLayout.None;
            // FastLine draws without markers, which suits series with many samples.
            this.gChartOverView.Series[DPSDone].ChartType = SeriesChartType.FastLine;
            this.gChartOverView.Series[DPSDone].Color = Color.Blue;
            this.gChartOverView.Series[DPSTaken].ChartType = SeriesChartType.FastLine;
            this.gChartOverView.Series[DPSTaken].Color = Color.Red;
            this.gChartOverView.Series[HPSDone].ChartType = SeriesChartType.FastLine;
            this.gChartOverView.Series[HPSDone].Color = Color.Green;
            this.gChartOverView.Series[HPSTaken].ChartType = SeriesChartType.FastLine;
            this.gChartOverView.Series[HPSTaken].Color = Color.Yellow;
            // The label colours serve as a key for the lines, because the designer disables the
            // legend.
            this.lDmgDone.ForeColor = Color.Blue;
            this.lHealingDone.ForeColor = Color.Green;
            this.lDmgTaken.ForeColor = Color.Red;
            this.lHealingTaken.ForeColor = Color.Orange;
            // A margin is left at each end of the X axis, so the first and last samples are not
            // drawn on the axis edge.
            this.gChartOverView.ChartAreas["Default"].AxisX.IsMarginVisible = true;
            // Lets the user drag a range on the X axis. The resulting SelectionRangeChanged event
            // rescales Y.
            this.gChartOverView.ChartAreas["Default"].CursorX.IsUserEnabled = true;
            this.gChartOverView.ChartAreas["Default"].CursorX.IsUserSelectionEnabled = true;
            // Zoomable lets a finished X selection become the visible X range, and the selection
            // handler then fits Y to it.
            this.gChartOverView.ChartAreas["Default"].AxisX.ScaleView.Zoomable = true;
            // An interval of 0 lets the cursor and selection land on any X value instead of
            // snapping to a grid.
            this.gChartOverView.ChartAreas["Default"].CursorX.Interval = 0.0;
            // Built last because it reads gStatsGenEntity, which DoWork has just replaced.
            this.BuildPieChart();
        }

        /// <summary>
        /// Builds one bar per attack or heal. Each bar shows its share of the matching total,
        /// truncated to a whole percent; for example 1270 of 10000 gives 12.
        /// </summary>
        private void BuildListOfAbilities(bool SortbyDmg)
        {
            // The old bars are cleared each time, so a click on the other slice fully replaces the
            // list.
            this.gAbilityList.Series.Clear();
            this.gAbilityList.Series.Add("Default");
            this.gAbilityList.Series["Default"].ChartType = SeriesChartType.Bar;
            this.gAbilityList.Series["Default"].IsValueShownAsLabel = true;
            this.gAbilityList.ChartAreas["Default"].Area3DStyle.Enable3D = false;
            this.gAbilityList.ChartAreas["Default"].AlignmentOrientation = AreaAlignmentOrientations.Horizontal;
            // The list is shown here because Build hid it while the stats were being rebuilt.
            this.gAbilityList.Visible = true;
            // Random.Next's upper bound is exclusive, so each channel falls between 50 and 254 and
            // bars are never near black. A fresh Random is made per call, so colours change on
            // every click.
            Random random = new Random();
            if (SortbyDmg)
            {
                // Every share is measured against the entity's own damage total, not against the
                // selected attack.
                double totalDmg = (double)this.gStatsGenEntity.TotalDmg;
                for (int i = 0; i < this.gStatsGenEntity.AttacksList.Count; i++)
                {
                    StatsGenEntity.stAttackInformation attack = (StatsGenEntity.stAttackInformation)this.gStatsGenEntity.AttacksList[i];
                    int percent = (int)GSStatsUtils.GetPercentageOfTotal((double)attack.TotalDmg, totalDmg);
                    // AddXY returns the new point's index, and that index is used to style the
                    // same bar.
                    int pointIndex = this.gAbilityList.Series["Default"].Points.AddXY(attack.Name, new object[]
                    {
                        percent
                    });
                    this.gAbilityList.Series["Default"].Points[pointIndex].LegendToolTip = attack.Name;
                    this.gAbilityList.Series["Default"].Points[pointIndex].LegendText = attack.Name;
                    // The label format is set to the ability name, so the bar label shows the
                    // name.
                    this.gAbilityList.Series["Default"].Points[pointIndex].LabelFormat = attack.Name;
                    // Each channel is drawn separately, so colours are random and may repeat
                    // across bars.
                    this.gAbilityList.Series["Default"].Points[pointIndex].Color = Color.FromArgb(random.Next(50, 255), random.Next(50, 255), random.Next(50, 255));
                }
            }
            else
            {
                // Every heal share is measured against TotalHeal, the same total the pie's
                // "Healing" slice uses.
                double totalHeal = (double)this.gStatsGenEntity.TotalHeal;
                for (int j = 0; j < this.gStatsGenEntity.HealList.Count; j++)
                {
                    StatsGenEntity.stAttackInformation heal = (StatsGenEntity.stAttackInformation)this.gStatsGenEntity.HealList[j];
                    // A heal's amount is stored in the TotalDmg field of the same record type.
                    int percent = (int)GSStatsUtils.GetPercentageOfTotal((double)heal.TotalDmg, totalHeal);
                    int pointIndex = this.gAbilityList.Series["Default"].Points.AddXY(heal.Name, new object[]
                    {
                        percent
                    });
                    this.gAbilityList.Series["Default"].Points[pointIndex].LegendToolTip = heal.Name;
                    this.gAbilityList.Series["Default"].Points[pointIndex].LegendText = heal.Name;
                    this.gAbilityList.Series["Default"].Points[pointIndex].LabelFormat = heal.Name;
                    // The heal bars take the same random colour range as the attack bars.
                    this.gAbilityList.Series["Default"].Points[pointIndex].Color = Color.FromArgb(random.Next(50, 255), random.Next(50, 255), random.Next(50, 255));
                }
            }
        }

        private void bRefresh_Click(object sender, EventArgs e)
        {
            // RunWorkerAsync returns at once, so the button is enabled again before the load has
            // finished.
            if (this.gWorkerLoadFirstView.IsBusy)
            {
                // Calling Build while the worker is busy would make RunWorkerAsync throw, so the
                // click is ignored.
                return;
            }
            // The button is disabled only while Build queues the work; it stays on the UI thread
            // and does not wait for the load.
            this.bRefresh.Enabled = false;
            this.Build();
            this.bRefresh.Enabled = true;
        }
    }
}
