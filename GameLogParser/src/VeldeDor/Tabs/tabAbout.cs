#region

using System;
using System.Drawing;
using System.Windows.Forms;
using static VeldeDor.LocalDB;

#endregion

namespace VeldeDor.Tabs
{
    #region Class definitions

    public class tabAbout : Form
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Label lBossListVersion;
        private Button bForcedUpdate;
        private Label lCopyright;
        private TextBox tbCopyrightDescription;
        private Label lVersion;
        private Label lProductName;
        private TextBox tbAppLog;
        private Label label1;

        #endregion

        #region Dispose

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // base.Dispose runs whether or not disposing is true, while the designer components
            // are released only on the disposing path.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lBossListVersion = new System.Windows.Forms.Label();
            this.bForcedUpdate = new System.Windows.Forms.Button();
            this.lCopyright = new System.Windows.Forms.Label();
            this.tbCopyrightDescription = new System.Windows.Forms.TextBox();
            this.lVersion = new System.Windows.Forms.Label();
            this.lProductName = new System.Windows.Forms.Label();
            this.tbAppLog = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lBossListVersion
            // 
            this.lBossListVersion.AutoSize = true;
            this.lBossListVersion.Location = new System.Drawing.Point(9, 34);
            this.lBossListVersion.Name = "lBossListVersion";
            this.lBossListVersion.Size = new System.Drawing.Size(70, 13);
            this.lBossListVersion.TabIndex = 18;
            this.lBossListVersion.Text = "Boss version:";
            // 
            // bForcedUpdate
            // 
            this.bForcedUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bForcedUpdate.Location = new System.Drawing.Point(473, 11);
            this.bForcedUpdate.Name = "bForcedUpdate";
            this.bForcedUpdate.Size = new System.Drawing.Size(95, 31);
            this.bForcedUpdate.TabIndex = 17;
            this.bForcedUpdate.Text = "Update check";
            this.bForcedUpdate.UseVisualStyleBackColor = true;
            this.bForcedUpdate.Click += new System.EventHandler(this.bForcedUpdate_Click);
            // 
            // lCopyright
            // 
            this.lCopyright.AutoSize = true;
            this.lCopyright.Location = new System.Drawing.Point(9, 47);
            this.lCopyright.Name = "lCopyright";
            this.lCopyright.Size = new System.Drawing.Size(54, 13);
            this.lCopyright.TabIndex = 16;
            this.lCopyright.Text = "Copyright:";
            // 
            // tbCopyrightDescription
            // 
            this.tbCopyrightDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCopyrightDescription.Location = new System.Drawing.Point(12, 63);
            this.tbCopyrightDescription.Multiline = true;
            this.tbCopyrightDescription.Name = "tbCopyrightDescription";
            this.tbCopyrightDescription.ReadOnly = true;
            this.tbCopyrightDescription.Size = new System.Drawing.Size(550, 207);
            this.tbCopyrightDescription.TabIndex = 15;
            // 
            // lVersion
            // 
            this.lVersion.AutoSize = true;
            this.lVersion.Location = new System.Drawing.Point(9, 21);
            this.lVersion.Name = "lVersion";
            this.lVersion.Size = new System.Drawing.Size(42, 13);
            this.lVersion.TabIndex = 14;
            this.lVersion.Text = "Version";
            // 
            // lProductName
            // 
            this.lProductName.AutoSize = true;
            this.lProductName.Location = new System.Drawing.Point(9, 8);
            this.lProductName.Name = "lProductName";
            this.lProductName.Size = new System.Drawing.Size(75, 13);
            this.lProductName.TabIndex = 13;
            this.lProductName.Text = "Product Name";
            // 
            // tbAppLog
            // 
            this.tbAppLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAppLog.Location = new System.Drawing.Point(12, 299);
            this.tbAppLog.Multiline = true;
            this.tbAppLog.Name = "tbAppLog";
            this.tbAppLog.ReadOnly = true;
            this.tbAppLog.Size = new System.Drawing.Size(550, 175);
            this.tbAppLog.TabIndex = 19;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 283);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Current application log";
            // 
            // tabAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(574, 486);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbAppLog);
            this.Controls.Add(this.lBossListVersion);
            this.Controls.Add(this.bForcedUpdate);
            this.Controls.Add(this.lCopyright);
            this.Controls.Add(this.tbCopyrightDescription);
            this.Controls.Add(this.lVersion);
            this.Controls.Add(this.lProductName);
            this.Name = "tabAbout";
            this.Text = "tabAbout";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public tabAbout()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This call must come after InitializeComponent, because it writes to the labels and
            // text boxes that method creates, and they are null until then.
            GenerateAboutDialog();
        }

        private void bForcedUpdate_Click(object sender, EventArgs e)
        {
            // Passing true asks for an update check started by the user rather than the automatic
            // one.
            MainWindow.Instance.DoBackGroundUpdate(true);
        }

        /// <summary>
        ///     Generates all the structure of the tab
        /// </summary>
        private void GenerateAboutDialog()
        {
            // AboutBox is created only to read its assembly attributes and is never shown.
            var aboutBox = new AboutBox();
            lProductName.Text = aboutBox.AssemblyProduct;
            // The BETA or Stable suffix follows the global release flag, not the assembly version.
            if (MainWindow.gIsBetaRelease)
            {
                // Both branches put the same assembly version into the text and differ only in the
                // suffix.
                lVersion.Text = $"Version {aboutBox.AssemblyVersion} BETA";
            }
            else
            {
                lVersion.Text = $"Version {aboutBox.AssemblyVersion} Stable";
            }
            lCopyright.Text = $"Copyright information: {aboutBox.AssemblyCopyright}";
            // The contact lines are appended after the assembly description, and CR LF pairs are
            // used so the multiline text box shows them on separate lines.
            tbCopyrightDescription.Text = aboutBox.AssemblyDescription +
                                          "\r\n\r\nIf you need any help or support:\r\nEmail address: helpdesk@logtool.example\r\nWebsite: http://www.logtool.example";
            lBossListVersion.Text = "Boss list: " + Settings.BossListVersion;
            //Puts the version text in focus
            lVersion.Select();
            aboutBox = null;
            // The application log text is read only once, when the tab is built; later log entries
            // show only in a newly created tab.
            tbAppLog.Text = AppStateTracking.GetDescriptionText();
        }
    }
}
