namespace SolreRen.AutomaticUpdateSystems
{
    partial class UpdateFrom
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

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.bSkipUpdate = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.bGetUpdate = new System.Windows.Forms.Button();
            this.lNewVersion = new System.Windows.Forms.Label();
            this.lCurrentVersion = new System.Windows.Forms.Label();
            this.llReadAboutUpdate = new System.Windows.Forms.LinkLabel();
            this.tbUpdateText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // bSkipUpdate
            // 
            this.bSkipUpdate.Location = new System.Drawing.Point(114, 70);
            this.bSkipUpdate.Name = "bSkipUpdate";
            this.bSkipUpdate.Size = new System.Drawing.Size(93, 32);
            this.bSkipUpdate.TabIndex = 3;
            this.bSkipUpdate.Text = "&Skip this version";
            this.bSkipUpdate.UseVisualStyleBackColor = true;
            this.bSkipUpdate.Click += new System.EventHandler(this.bSkipUpdate_Click);
            // 
            // bCancel
            // 
            this.bCancel.Location = new System.Drawing.Point(15, 70);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(93, 32);
            this.bCancel.TabIndex = 1;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // bGetUpdate
            // 
            this.bGetUpdate.Location = new System.Drawing.Point(212, 70);
            this.bGetUpdate.Name = "bGetUpdate";
            this.bGetUpdate.Size = new System.Drawing.Size(93, 32);
            this.bGetUpdate.TabIndex = 0;
            this.bGetUpdate.Text = "&Get update";
            this.bGetUpdate.UseVisualStyleBackColor = true;
            this.bGetUpdate.Click += new System.EventHandler(this.bGetUpdate_Click);
            // 
            // lNewVersion
            // 
            this.lNewVersion.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lNewVersion.AutoSize = true;
            this.lNewVersion.Location = new System.Drawing.Point(12, 52);
            this.lNewVersion.Name = "lNewVersion";
            this.lNewVersion.Size = new System.Drawing.Size(105, 13);
            this.lNewVersion.TabIndex = 4;
            this.lNewVersion.Text = "New version: 1.1.0.0";
            // 
            // lCurrentVersion
            // 
            this.lCurrentVersion.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lCurrentVersion.AutoSize = true;
            this.lCurrentVersion.Location = new System.Drawing.Point(12, 37);
            this.lCurrentVersion.Name = "lCurrentVersion";
            this.lCurrentVersion.Size = new System.Drawing.Size(117, 13);
            this.lCurrentVersion.TabIndex = 5;
            this.lCurrentVersion.Text = "Current version: 1.0.0.0";
            // 
            // llReadAboutUpdate
            // 
            this.llReadAboutUpdate.AutoSize = true;
            this.llReadAboutUpdate.Location = new System.Drawing.Point(12, 105);
            this.llReadAboutUpdate.Name = "llReadAboutUpdate";
            this.llReadAboutUpdate.Size = new System.Drawing.Size(154, 13);
            this.llReadAboutUpdate.TabIndex = 7;
            this.llReadAboutUpdate.TabStop = true;
            this.llReadAboutUpdate.Text = "Learn whats new in this update";
            this.llReadAboutUpdate.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llReadAboutUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llReadAboutUpdate_LinkClicked);
            // 
            // tbUpdateText
            // 
            this.tbUpdateText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbUpdateText.Location = new System.Drawing.Point(15, 2);
            this.tbUpdateText.Multiline = true;
            this.tbUpdateText.Name = "tbUpdateText";
            this.tbUpdateText.ReadOnly = true;
            this.tbUpdateText.Size = new System.Drawing.Size(291, 34);
            this.tbUpdateText.TabIndex = 6;
            this.tbUpdateText.Text = "update text comes here";
            // 
            // UpdateFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(317, 127);
            this.Controls.Add(this.llReadAboutUpdate);
            this.Controls.Add(this.tbUpdateText);
            this.Controls.Add(this.lCurrentVersion);
            this.Controls.Add(this.lNewVersion);
            this.Controls.Add(this.bGetUpdate);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bSkipUpdate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimizeBox = false;
            this.Name = "UpdateFrom";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update found";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button bSkipUpdate;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bGetUpdate;
        private System.Windows.Forms.Label lNewVersion;
        private System.Windows.Forms.Label lCurrentVersion;
        private System.Windows.Forms.LinkLabel llReadAboutUpdate;
        private System.Windows.Forms.TextBox tbUpdateText;
    }
}
