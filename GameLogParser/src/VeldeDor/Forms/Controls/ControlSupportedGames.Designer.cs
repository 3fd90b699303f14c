namespace VeldeDor.Forms.Controls
{
    partial class ControlSupportedGames
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.CheckBox cbManualySetFolder;
        private System.Windows.Forms.Label lGame;
        private System.Windows.Forms.Button bSelectFolder;
        private System.Windows.Forms.TextBox tbFolder;
        private System.Windows.Forms.PictureBox pbIcon;
        private System.Windows.Forms.FolderBrowserDialog gFolderBrowserDialog;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bSave = new System.Windows.Forms.Button();
            this.cbManualySetFolder = new System.Windows.Forms.CheckBox();
            this.lGame = new System.Windows.Forms.Label();
            this.bSelectFolder = new System.Windows.Forms.Button();
            this.tbFolder = new System.Windows.Forms.TextBox();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.gFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // bSave
            // 
            this.bSave.Location = new System.Drawing.Point(485, 56);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(59, 23);
            this.bSave.TabIndex = 17;
            this.bSave.Text = "Save";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // cbManualySetFolder
            // 
            this.cbManualySetFolder.AutoSize = true;
            this.cbManualySetFolder.Location = new System.Drawing.Point(89, 35);
            this.cbManualySetFolder.Name = "cbManualySetFolder";
            this.cbManualySetFolder.Size = new System.Drawing.Size(195, 17);
            this.cbManualySetFolder.TabIndex = 16;
            this.cbManualySetFolder.Text = "Do not automaticly  find game folder";
            this.cbManualySetFolder.UseVisualStyleBackColor = true;
            // 
            // lGame
            // 
            this.lGame.AutoSize = true;
            this.lGame.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lGame.Location = new System.Drawing.Point(84, 7);
            this.lGame.Name = "lGame";
            this.lGame.Size = new System.Drawing.Size(48, 25);
            this.lGame.TabIndex = 15;
            this.lGame.Text = "Rift";
            // 
            // bSelectFolder
            // 
            this.bSelectFolder.Location = new System.Drawing.Point(404, 56);
            this.bSelectFolder.Name = "bSelectFolder";
            this.bSelectFolder.Size = new System.Drawing.Size(75, 23);
            this.bSelectFolder.TabIndex = 14;
            this.bSelectFolder.Text = "Select folder";
            this.bSelectFolder.UseVisualStyleBackColor = true;
            this.bSelectFolder.Click += new System.EventHandler(this.bSelectFolder_Click);
            // 
            // tbFolder
            // 
            this.tbFolder.Location = new System.Drawing.Point(84, 56);
            this.tbFolder.Name = "tbFolder";
            this.tbFolder.Size = new System.Drawing.Size(314, 20);
            this.tbFolder.TabIndex = 13;
            // 
            // pbIcon
            // 
            this.pbIcon.ErrorImage = null;
            this.pbIcon.Image = global::VeldeDor.Properties.Resources.RiftIcon;
            this.pbIcon.ImageLocation = "";
            this.pbIcon.InitialImage = null;
            this.pbIcon.Location = new System.Drawing.Point(14, 12);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(64, 64);
            this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbIcon.TabIndex = 12;
            this.pbIcon.TabStop = false;
            // 
            // ControlSupportedGames
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bSave);
            this.Controls.Add(this.cbManualySetFolder);
            this.Controls.Add(this.lGame);
            this.Controls.Add(this.bSelectFolder);
            this.Controls.Add(this.tbFolder);
            this.Controls.Add(this.pbIcon);
            this.Name = "ControlSupportedGames";
            this.Size = new System.Drawing.Size(553, 98);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
