namespace VeldeDor.Entity
{
    partial class SetEntityInformation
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
            this.tbEntityName = new System.Windows.Forms.TextBox();
            this.rbHuman = new System.Windows.Forms.RadioButton();
            this.rbNPC = new System.Windows.Forms.RadioButton();
            this.pMain = new System.Windows.Forms.SplitContainer();
            this.bNPC = new System.Windows.Forms.Button();
            this.tbDescription = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pMain)).BeginInit();
            this.pMain.Panel2.SuspendLayout();
            this.pMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbEntityName
            // 
            this.tbEntityName.Location = new System.Drawing.Point(13, 13);
            this.tbEntityName.MaxLength = 200;
            this.tbEntityName.Name = "tbEntityName";
            this.tbEntityName.ReadOnly = true;
            this.tbEntityName.Size = new System.Drawing.Size(234, 20);
            this.tbEntityName.TabIndex = 0;
            // 
            // rbHuman
            // 
            this.rbHuman.AutoSize = true;
            this.rbHuman.Location = new System.Drawing.Point(12, 113);
            this.rbHuman.Name = "rbHuman";
            this.rbHuman.Size = new System.Drawing.Size(59, 17);
            this.rbHuman.TabIndex = 1;
            this.rbHuman.Text = "Human";
            this.rbHuman.UseVisualStyleBackColor = true;
            this.rbHuman.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // rbNPC
            // 
            this.rbNPC.AutoSize = true;
            this.rbNPC.Location = new System.Drawing.Point(77, 113);
            this.rbNPC.Name = "rbNPC";
            this.rbNPC.Size = new System.Drawing.Size(47, 17);
            this.rbNPC.TabIndex = 2;
            this.rbNPC.Text = "NPC";
            this.rbNPC.UseVisualStyleBackColor = true;
            this.rbNPC.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // pMain
            // 
            this.pMain.Location = new System.Drawing.Point(11, 136);
            this.pMain.Name = "pMain";
            // 
            // pMain.Panel2
            // 
            this.pMain.Panel2.Controls.Add(this.bNPC);
            this.pMain.Size = new System.Drawing.Size(235, 436);
            this.pMain.SplitterDistance = 114;
            this.pMain.TabIndex = 3;
            // 
            // bNPC
            // 
            this.bNPC.Location = new System.Drawing.Point(4, 0);
            this.bNPC.Name = "bNPC";
            this.bNPC.Size = new System.Drawing.Size(110, 20);
            this.bNPC.TabIndex = 0;
            this.bNPC.Text = "NPC";
            this.bNPC.UseVisualStyleBackColor = true;
            this.bNPC.Click += new System.EventHandler(this.bNPC_Click);
            // 
            // tbDescription
            // 
            this.tbDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbDescription.Location = new System.Drawing.Point(13, 40);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.ReadOnly = true;
            this.tbDescription.Size = new System.Drawing.Size(234, 67);
            this.tbDescription.TabIndex = 4;
            // 
            // SetEntityInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(259, 573);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.pMain);
            this.Controls.Add(this.rbNPC);
            this.Controls.Add(this.rbHuman);
            this.Controls.Add(this.tbEntityName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetEntityInformation";
            this.ShowIcon = false;
            this.Text = "SetEntityInformation";
            this.TopMost = true;
            this.pMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pMain)).EndInit();
            this.pMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbEntityName;
        private System.Windows.Forms.RadioButton rbHuman;
        private System.Windows.Forms.RadioButton rbNPC;
        private System.Windows.Forms.SplitContainer pMain;
        private System.Windows.Forms.Button bNPC;
        private System.Windows.Forms.TextBox tbDescription;
    }
}
