/*
 * Read-only window that shows the log lines the parser could not handle, with the text pushed in
 * by the caller through LogText.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VeldeDor.Forms
{
    public class ViewFailedLogLines : Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox tbFailedLines;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;

        public ViewFailedLogLines()
        {
            InitializeComponent();
        }

        public string LogText
        {
            get { return tbFailedLines.Text; }
            set
            {
                string txt = value;
                // Text longer than MaxLength loses its first MaxLength - 10 characters so the tail
                // is kept. For example, with MaxLength 132767 a 140000-character string drops
                // 132757 characters and shows the last 7243.
                if (txt.Length > tbFailedLines.MaxLength)
                    txt = txt.Remove(0, tbFailedLines.MaxLength - 10);
                tbFailedLines.Text = txt;
            }
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewFailedLogLines));
            this.tbFailedLines = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbFailedLines
            // 
            this.tbFailedLines.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbFailedLines.Location = new System.Drawing.Point(0, 0);
            this.tbFailedLines.MaxLength = 132767;
            this.tbFailedLines.Multiline = true;
            this.tbFailedLines.Name = "tbFailedLines";
            this.tbFailedLines.ReadOnly = true;
            this.tbFailedLines.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbFailedLines.Size = new System.Drawing.Size(1075, 336);
            this.tbFailedLines.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 314);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1075, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(537, 17);
            this.toolStripStatusLabel1.Text = "Failed log lines are automaticly submited for review ( Submited as viewed here, no" +
                " extra information)";
            // 
            // ViewFailedLogLines
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1075, 336);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tbFailedLines);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewFailedLogLines";
            this.ShowIcon = false;
            this.Text = "View failed log lines";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
