namespace VeldeDor
{
    partial class NewUserInfo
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
            this.cbDontShowForThisVersion = new System.Windows.Forms.CheckBox();
            this.tbBasicInfo = new System.Windows.Forms.TextBox();
            this.llLearnAboutParsing = new System.Windows.Forms.LinkLabel();
            this.llLearnAboutPlugins = new System.Windows.Forms.LinkLabel();
            this.pbAoC = new System.Windows.Forms.PictureBox();
            this.pbRift = new System.Windows.Forms.PictureBox();
            this.lSelectGame = new System.Windows.Forms.Label();
            this.llPublishLogsOnline = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pbWoW = new System.Windows.Forms.PictureBox();
            this.llSaveLogs = new System.Windows.Forms.LinkLabel();
            this.pbSwtor = new System.Windows.Forms.PictureBox();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbAoC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRift)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbWoW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSwtor)).BeginInit();
            this.SuspendLayout();
            // 
            // cbDontShowForThisVersion
            // 
            this.cbDontShowForThisVersion.AutoSize = true;
            this.cbDontShowForThisVersion.Location = new System.Drawing.Point(17, 294);
            this.cbDontShowForThisVersion.Name = "cbDontShowForThisVersion";
            this.cbDontShowForThisVersion.Size = new System.Drawing.Size(241, 17);
            this.cbDontShowForThisVersion.TabIndex = 0;
            this.cbDontShowForThisVersion.Text = "Dont show this message again for this version";
            this.cbDontShowForThisVersion.UseVisualStyleBackColor = true;
            // 
            // tbBasicInfo
            // 
            this.tbBasicInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbBasicInfo.Location = new System.Drawing.Point(13, 13);
            this.tbBasicInfo.Multiline = true;
            this.tbBasicInfo.Name = "tbBasicInfo";
            this.tbBasicInfo.ReadOnly = true;
            this.tbBasicInfo.Size = new System.Drawing.Size(256, 52);
            this.tbBasicInfo.TabIndex = 1;
            this.tbBasicInfo.Text = "This appears to be the first time you run this version of GuildStats.NET, would y" +
    "ou like to learn more about the features?";
            // 
            // llLearnAboutParsing
            // 
            this.llLearnAboutParsing.AutoSize = true;
            this.llLearnAboutParsing.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llLearnAboutParsing.Location = new System.Drawing.Point(13, 61);
            this.llLearnAboutParsing.Name = "llLearnAboutParsing";
            this.llLearnAboutParsing.Size = new System.Drawing.Size(184, 20);
            this.llLearnAboutParsing.TabIndex = 2;
            this.llLearnAboutParsing.TabStop = true;
            this.llLearnAboutParsing.Text = "Learn about parsing logs";
            this.llLearnAboutParsing.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llLearnAboutParsing.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLearnAboutParsing_LinkClicked);
            // 
            // llLearnAboutPlugins
            // 
            this.llLearnAboutPlugins.AutoSize = true;
            this.llLearnAboutPlugins.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llLearnAboutPlugins.Location = new System.Drawing.Point(12, 81);
            this.llLearnAboutPlugins.Name = "llLearnAboutPlugins";
            this.llLearnAboutPlugins.Size = new System.Drawing.Size(287, 20);
            this.llLearnAboutPlugins.TabIndex = 5;
            this.llLearnAboutPlugins.TabStop = true;
            this.llLearnAboutPlugins.Text = "Learn about adding features via plugins";
            this.llLearnAboutPlugins.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llLearnAboutPlugins.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLearnAboutPlugins_LinkClicked);
            // 
            // pbAoC
            // 
            this.pbAoC.Image = global::VeldeDor.Properties.Resources.AoCIcon;
            this.pbAoC.Location = new System.Drawing.Point(16, 224);
            this.pbAoC.Name = "pbAoC";
            this.pbAoC.Size = new System.Drawing.Size(64, 64);
            this.pbAoC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbAoC.TabIndex = 8;
            this.pbAoC.TabStop = false;
            this.pbAoC.Click += new System.EventHandler(this.pbAoC_Click);
            // 
            // pbRift
            // 
            this.pbRift.Image = global::VeldeDor.Properties.Resources.RiftIcon;
            this.pbRift.Location = new System.Drawing.Point(87, 224);
            this.pbRift.Name = "pbRift";
            this.pbRift.Size = new System.Drawing.Size(64, 64);
            this.pbRift.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbRift.TabIndex = 9;
            this.pbRift.TabStop = false;
            this.pbRift.Click += new System.EventHandler(this.pbRift_Click);
            // 
            // lSelectGame
            // 
            this.lSelectGame.AutoSize = true;
            this.lSelectGame.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lSelectGame.Location = new System.Drawing.Point(14, 205);
            this.lSelectGame.Name = "lSelectGame";
            this.lSelectGame.Size = new System.Drawing.Size(146, 16);
            this.lSelectGame.TabIndex = 10;
            this.lSelectGame.Text = "Select default game";
            // 
            // llPublishLogsOnline
            // 
            this.llPublishLogsOnline.AutoSize = true;
            this.llPublishLogsOnline.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llPublishLogsOnline.Location = new System.Drawing.Point(13, 101);
            this.llPublishLogsOnline.Name = "llPublishLogsOnline";
            this.llPublishLogsOnline.Size = new System.Drawing.Size(253, 20);
            this.llPublishLogsOnline.TabIndex = 11;
            this.llPublishLogsOnline.TabStop = true;
            this.llPublishLogsOnline.Text = "Learn about publishing logs online!";
            this.llPublishLogsOnline.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llPublishLogsOnline.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llPublishLogsOnline_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(13, 121);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(98, 20);
            this.linkLabel1.TabIndex = 12;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Learn charts";
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // pbWoW
            // 
            this.pbWoW.Image = global::VeldeDor.Properties.Resources.WowIcon;
            this.pbWoW.Location = new System.Drawing.Point(227, 224);
            this.pbWoW.Name = "pbWoW";
            this.pbWoW.Size = new System.Drawing.Size(64, 64);
            this.pbWoW.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbWoW.TabIndex = 13;
            this.pbWoW.TabStop = false;
            this.pbWoW.Click += new System.EventHandler(this.pbWoW_Click);
            // 
            // llSaveLogs
            // 
            this.llSaveLogs.AutoSize = true;
            this.llSaveLogs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llSaveLogs.Location = new System.Drawing.Point(13, 141);
            this.llSaveLogs.Name = "llSaveLogs";
            this.llSaveLogs.Size = new System.Drawing.Size(177, 20);
            this.llSaveLogs.TabIndex = 14;
            this.llSaveLogs.TabStop = true;
            this.llSaveLogs.Text = "Learn about saving logs";
            this.llSaveLogs.VisitedLinkColor = System.Drawing.Color.Blue;
            this.llSaveLogs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSaveLogs_LinkClicked);
            // 
            // pbSwtor
            // 
            this.pbSwtor.Image = global::VeldeDor.Properties.Resources.SWTORIcon;
            this.pbSwtor.Location = new System.Drawing.Point(157, 224);
            this.pbSwtor.Name = "pbSwtor";
            this.pbSwtor.Size = new System.Drawing.Size(64, 64);
            this.pbSwtor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSwtor.TabIndex = 15;
            this.pbSwtor.TabStop = false;
            this.pbSwtor.Click += new System.EventHandler(this.pbSwtor_Click);
            // 
            // linkLabel2
            // 
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel2.Location = new System.Drawing.Point(13, 161);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(254, 20);
            this.linkLabel2.TabIndex = 16;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Learn syncing logs between clients";
            this.linkLabel2.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // NewUserInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 323);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.pbSwtor);
            this.Controls.Add(this.llSaveLogs);
            this.Controls.Add(this.pbWoW);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.llPublishLogsOnline);
            this.Controls.Add(this.lSelectGame);
            this.Controls.Add(this.pbRift);
            this.Controls.Add(this.pbAoC);
            this.Controls.Add(this.llLearnAboutPlugins);
            this.Controls.Add(this.llLearnAboutParsing);
            this.Controls.Add(this.tbBasicInfo);
            this.Controls.Add(this.cbDontShowForThisVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewUserInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NewUserInfo_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pbAoC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRift)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbWoW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSwtor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbDontShowForThisVersion;
        private System.Windows.Forms.TextBox tbBasicInfo;
        private System.Windows.Forms.LinkLabel llLearnAboutParsing;
        private System.Windows.Forms.LinkLabel llLearnAboutPlugins;
        private System.Windows.Forms.PictureBox pbAoC;
        private System.Windows.Forms.PictureBox pbRift;
        private System.Windows.Forms.Label lSelectGame;
        private System.Windows.Forms.LinkLabel llPublishLogsOnline;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.PictureBox pbWoW;
        private System.Windows.Forms.LinkLabel llSaveLogs;
        private System.Windows.Forms.PictureBox pbSwtor;
        private System.Windows.Forms.LinkLabel linkLabel2;
    }
}
