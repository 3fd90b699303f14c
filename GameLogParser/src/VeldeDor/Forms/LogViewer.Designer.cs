namespace VeldeDor.Forms
{
    partial class LogViewer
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogViewer));
            this.gWebBrowser = new System.Windows.Forms.WebBrowser();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.lSelectedEncounter = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuFilter = new System.Windows.Forms.ToolStripDropDownButton();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gWebBrowser
            // 
            this.gWebBrowser.AllowNavigation = false;
            this.gWebBrowser.AllowWebBrowserDrop = false;
            this.gWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gWebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.gWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.gWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.gWebBrowser.Name = "gWebBrowser";
            this.gWebBrowser.ScriptErrorsSuppressed = true;
            this.gWebBrowser.Size = new System.Drawing.Size(803, 613);
            this.gWebBrowser.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.lSelectedEncounter,
            this.toolStripStatusLabel2,
            this.menuFilter});
            this.statusStrip1.Location = new System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(803, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "No Entity filter";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(79, 20);
            this.toolStripDropDownButton1.Text = "Encounters";
            // 
            // lSelectedEncounter
            // 
            this.lSelectedEncounter.Name = "lSelectedEncounter";
            this.lSelectedEncounter.Size = new System.Drawing.Size(95, 17);
            this.lSelectedEncounter.Text = "Select encounter";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(313, 17);
            this.toolStripStatusLabel2.Text = "(Be aware using these features does use ALOT of memory.";
            // 
            // menuFilter
            // 
            this.menuFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuFilter.Image = ((System.Drawing.Image)(resources.GetObject("menuFilter.Image")));
            this.menuFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuFilter.Name = "menuFilter";
            this.menuFilter.Size = new System.Drawing.Size(46, 20);
            this.menuFilter.Text = "Filter";
            this.menuFilter.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            // 
            // LogViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(803, 613);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.gWebBrowser);
            this.Name = "LogViewer";
            this.Text = "LogViewer";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.WebBrowser gWebBrowser;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripStatusLabel lSelectedEncounter;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripDropDownButton menuFilter;
    }
}
