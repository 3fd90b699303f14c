/*
 * Modal dialog that collects one or more comma-separated boss names and hands them to the caller
 * through BossNames. Send checks the text and closes with OK only when it passes, while Cancel
 * closes without any check. BossNames is filled on every Send click, even when the check fails, so
 * it should only be read after an OK result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using GuildStats_Shared_All;

namespace VeldeDor.Forms
{
    public class MissingBosses : Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox tbBosses;
        private Button bSend;
        private TextBox tbDescription;
        private Button bCancel;
        private Label lStatus;
        /// <summary>
        /// Text from the last Send click with its apostrophes replaced; it stays null until Send is
        /// first clicked.
        /// </summary>
        private string gBossNames;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MissingBosses));
            this.tbBosses = new System.Windows.Forms.TextBox();
            this.bSend = new System.Windows.Forms.Button();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.bCancel = new System.Windows.Forms.Button();
            this.lStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbBosses
            // 
            this.tbBosses.Location = new System.Drawing.Point(6, 12);
            this.tbBosses.Name = "tbBosses";
            this.tbBosses.Size = new System.Drawing.Size(426, 20);
            this.tbBosses.TabIndex = 0;
            // 
            // bSend
            // 
            this.bSend.Location = new System.Drawing.Point(13, 38);
            this.bSend.Name = "bSend";
            this.bSend.Size = new System.Drawing.Size(86, 33);
            this.bSend.TabIndex = 1;
            this.bSend.Text = "&Send";
            this.bSend.UseVisualStyleBackColor = true;
            this.bSend.Click += new System.EventHandler(this.bSend_Click);
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(6, 77);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.ReadOnly = true;
            this.tbDescription.Size = new System.Drawing.Size(426, 49);
            this.tbDescription.TabIndex = 2;
            this.tbDescription.Text = "Thank you for telling us about missing bosses, all you have to do is write the na" +
                "me of the Boss and Click send ( For multiple bosses seperate with a comma)";
            // 
            // bCancel
            // 
            this.bCancel.Location = new System.Drawing.Point(105, 38);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(86, 33);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // lStatus
            // 
            this.lStatus.AutoSize = true;
            this.lStatus.Location = new System.Drawing.Point(12, 129);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(0, 13);
            this.lStatus.TabIndex = 4;
            // 
            // MissingBosses
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 153);
            this.Controls.Add(this.lStatus);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.bSend);
            this.Controls.Add(this.tbBosses);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MissingBosses";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MissingBosses";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public MissingBosses()
        {
            InitializeComponent();
        }

        public string BossNames
        {
            get { return gBossNames; }
        }

        private void bSend_Click(object sender, EventArgs e)
        {
            // Apostrophes become the two characters #¤ before the checks run, so both the
            // bad-character test and the caller see the replaced text.
            gBossNames = tbBosses.Text.Replace("'", "#¤");

            if (GSUtilities.StringContainsBadChars(gBossNames))
            {
                lStatus.Text = "Text cannot contain: " + GSUtilities.GetBadCharsList();
                lStatus.ForeColor = Color.Red;
                return;
            }

            // This check runs after the bad-character test, and an entry of only spaces has a
            // nonzero length and passes.
            if (gBossNames.Length == 0)
            {
                lStatus.Text = "You did not write in any boss names";
                lStatus.ForeColor = Color.Red;
                return;
            }

            lStatus.Text = "";
            // Setting DialogResult closes a form shown modally and returns OK from ShowDialog.
            DialogResult = DialogResult.OK;
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }


    }
}
