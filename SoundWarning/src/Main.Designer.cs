namespace Sound_Warning
{
    partial class Main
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSoundWarnings = new System.Windows.Forms.ListBox();
            this.bAdd = new System.Windows.Forms.Button();
            this.bRemove = new System.Windows.Forms.Button();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lName = new System.Windows.Forms.Label();
            this.lVictimName = new System.Windows.Forms.Label();
            this.tbVictimName = new System.Windows.Forms.TextBox();
            this.lAttackerName = new System.Windows.Forms.Label();
            this.tbAttackerName = new System.Windows.Forms.TextBox();
            this.lAbilityName = new System.Windows.Forms.Label();
            this.cbActionType = new System.Windows.Forms.ComboBox();
            this.lActionType = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbDamageType = new System.Windows.Forms.ComboBox();
            this.gbSoundWarning = new System.Windows.Forms.GroupBox();
            this.bSelect = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tbSoundToPlay = new System.Windows.Forms.TextBox();
            this.rbGoodWarning = new System.Windows.Forms.RadioButton();
            this.rbBadWarning = new System.Windows.Forms.RadioButton();
            this.bSave = new System.Windows.Forms.Button();
            this.tbAbilityName = new System.Windows.Forms.TextBox();
            this.tbWarningsTriggered = new System.Windows.Forms.TextBox();
            this.bReportIngame = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.gbSoundWarning.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbSoundWarnings
            // 
            this.lbSoundWarnings.FormattingEnabled = true;
            this.lbSoundWarnings.Location = new System.Drawing.Point(3, 3);
            this.lbSoundWarnings.Name = "lbSoundWarnings";
            this.lbSoundWarnings.Size = new System.Drawing.Size(156, 147);
            this.lbSoundWarnings.TabIndex = 0;
            this.lbSoundWarnings.SelectedIndexChanged += new System.EventHandler(this.lbSoundWarnings_SelectedIndexChanged);
            // 
            // bAdd
            // 
            this.bAdd.Location = new System.Drawing.Point(166, 4);
            this.bAdd.Name = "bAdd";
            this.bAdd.Size = new System.Drawing.Size(61, 23);
            this.bAdd.TabIndex = 1;
            this.bAdd.Text = "Add";
            this.bAdd.UseVisualStyleBackColor = true;
            this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
            // 
            // bRemove
            // 
            this.bRemove.Location = new System.Drawing.Point(165, 33);
            this.bRemove.Name = "bRemove";
            this.bRemove.Size = new System.Drawing.Size(65, 23);
            this.bRemove.TabIndex = 2;
            this.bRemove.Text = "Remove";
            this.bRemove.UseVisualStyleBackColor = true;
            this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(6, 19);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(190, 20);
            this.tbName.TabIndex = 3;
            // 
            // lName
            // 
            this.lName.AutoSize = true;
            this.lName.Location = new System.Drawing.Point(203, 22);
            this.lName.Name = "lName";
            this.lName.Size = new System.Drawing.Size(107, 13);
            this.lName.TabIndex = 4;
            this.lName.Text = "Sound warning name";
            // 
            // lVictimName
            // 
            this.lVictimName.AutoSize = true;
            this.lVictimName.Location = new System.Drawing.Point(202, 45);
            this.lVictimName.Name = "lVictimName";
            this.lVictimName.Size = new System.Drawing.Size(256, 13);
            this.lVictimName.TabIndex = 6;
            this.lVictimName.Text = "Victim name (leave empty if you dont want to specify)";
            // 
            // tbVictimName
            // 
            this.tbVictimName.Location = new System.Drawing.Point(6, 45);
            this.tbVictimName.Name = "tbVictimName";
            this.tbVictimName.Size = new System.Drawing.Size(190, 20);
            this.tbVictimName.TabIndex = 5;
            // 
            // lAttackerName
            // 
            this.lAttackerName.AutoSize = true;
            this.lAttackerName.Location = new System.Drawing.Point(202, 71);
            this.lAttackerName.Name = "lAttackerName";
            this.lAttackerName.Size = new System.Drawing.Size(268, 13);
            this.lAttackerName.TabIndex = 8;
            this.lAttackerName.Text = "Attacker name (leave empty if you dont want to specify)";
            // 
            // tbAttackerName
            // 
            this.tbAttackerName.Location = new System.Drawing.Point(6, 71);
            this.tbAttackerName.Name = "tbAttackerName";
            this.tbAttackerName.Size = new System.Drawing.Size(190, 20);
            this.tbAttackerName.TabIndex = 7;
            // 
            // lAbilityName
            // 
            this.lAbilityName.AutoSize = true;
            this.lAbilityName.Location = new System.Drawing.Point(202, 97);
            this.lAbilityName.Name = "lAbilityName";
            this.lAbilityName.Size = new System.Drawing.Size(255, 13);
            this.lAbilityName.TabIndex = 9;
            this.lAbilityName.Text = "Ability name (leave empty if you dont want to specify)";
            // 
            // cbActionType
            // 
            this.cbActionType.FormattingEnabled = true;
            this.cbActionType.Location = new System.Drawing.Point(6, 121);
            this.cbActionType.Name = "cbActionType";
            this.cbActionType.Size = new System.Drawing.Size(190, 21);
            this.cbActionType.TabIndex = 9;
            // 
            // lActionType
            // 
            this.lActionType.AutoSize = true;
            this.lActionType.Location = new System.Drawing.Point(203, 124);
            this.lActionType.Name = "lActionType";
            this.lActionType.Size = new System.Drawing.Size(223, 13);
            this.lActionType.TabIndex = 11;
            this.lActionType.Text = "Action type (None if you don\'t want to specify)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(203, 151);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(233, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Damage type (None if you don\'t want to specify)";
            // 
            // cbDamageType
            // 
            this.cbDamageType.FormattingEnabled = true;
            this.cbDamageType.Location = new System.Drawing.Point(6, 151);
            this.cbDamageType.Name = "cbDamageType";
            this.cbDamageType.Size = new System.Drawing.Size(190, 21);
            this.cbDamageType.TabIndex = 10;
            // 
            // gbSoundWarning
            // 
            this.gbSoundWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.gbSoundWarning.Controls.Add(this.bSelect);
            this.gbSoundWarning.Controls.Add(this.label2);
            this.gbSoundWarning.Controls.Add(this.tbSoundToPlay);
            this.gbSoundWarning.Controls.Add(this.rbGoodWarning);
            this.gbSoundWarning.Controls.Add(this.rbBadWarning);
            this.gbSoundWarning.Controls.Add(this.bSave);
            this.gbSoundWarning.Controls.Add(this.tbAbilityName);
            this.gbSoundWarning.Controls.Add(this.lName);
            this.gbSoundWarning.Controls.Add(this.label1);
            this.gbSoundWarning.Controls.Add(this.tbName);
            this.gbSoundWarning.Controls.Add(this.cbDamageType);
            this.gbSoundWarning.Controls.Add(this.tbVictimName);
            this.gbSoundWarning.Controls.Add(this.lActionType);
            this.gbSoundWarning.Controls.Add(this.lVictimName);
            this.gbSoundWarning.Controls.Add(this.cbActionType);
            this.gbSoundWarning.Controls.Add(this.tbAttackerName);
            this.gbSoundWarning.Controls.Add(this.lAbilityName);
            this.gbSoundWarning.Controls.Add(this.lAttackerName);
            this.gbSoundWarning.Enabled = false;
            this.gbSoundWarning.Location = new System.Drawing.Point(3, 156);
            this.gbSoundWarning.Name = "gbSoundWarning";
            this.gbSoundWarning.Size = new System.Drawing.Size(541, 228);
            this.gbSoundWarning.TabIndex = 14;
            this.gbSoundWarning.TabStop = false;
            // 
            // bSelect
            // 
            this.bSelect.Location = new System.Drawing.Point(150, 176);
            this.bSelect.Name = "bSelect";
            this.bSelect.Size = new System.Drawing.Size(47, 23);
            this.bSelect.TabIndex = 18;
            this.bSelect.Text = "Select";
            this.bSelect.UseVisualStyleBackColor = true;
            this.bSelect.Click += new System.EventHandler(this.bSelect_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(203, 181);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(257, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "If you want a sound to play when warning is triggered";
            // 
            // tbSoundToPlay
            // 
            this.tbSoundToPlay.Location = new System.Drawing.Point(6, 178);
            this.tbSoundToPlay.Name = "tbSoundToPlay";
            this.tbSoundToPlay.Size = new System.Drawing.Size(138, 20);
            this.tbSoundToPlay.TabIndex = 11;
            // 
            // rbGoodWarning
            // 
            this.rbGoodWarning.AutoSize = true;
            this.rbGoodWarning.Location = new System.Drawing.Point(167, 202);
            this.rbGoodWarning.Name = "rbGoodWarning";
            this.rbGoodWarning.Size = new System.Drawing.Size(91, 17);
            this.rbGoodWarning.TabIndex = 12;
            this.rbGoodWarning.Text = "Good warning";
            this.rbGoodWarning.UseVisualStyleBackColor = true;
            // 
            // rbBadWarning
            // 
            this.rbBadWarning.AutoSize = true;
            this.rbBadWarning.Checked = true;
            this.rbBadWarning.Location = new System.Drawing.Point(77, 202);
            this.rbBadWarning.Name = "rbBadWarning";
            this.rbBadWarning.Size = new System.Drawing.Size(84, 17);
            this.rbBadWarning.TabIndex = 13;
            this.rbBadWarning.TabStop = true;
            this.rbBadWarning.Text = "Bad warning";
            this.rbBadWarning.UseVisualStyleBackColor = true;
            // 
            // bSave
            // 
            this.bSave.Location = new System.Drawing.Point(6, 199);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(65, 23);
            this.bSave.TabIndex = 14;
            this.bSave.Text = "Save";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // tbAbilityName
            // 
            this.tbAbilityName.Location = new System.Drawing.Point(6, 94);
            this.tbAbilityName.Name = "tbAbilityName";
            this.tbAbilityName.Size = new System.Drawing.Size(190, 20);
            this.tbAbilityName.TabIndex = 8;
            // 
            // tbWarningsTriggered
            // 
            this.tbWarningsTriggered.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbWarningsTriggered.Location = new System.Drawing.Point(3, 390);
            this.tbWarningsTriggered.MaxLength = 128000;
            this.tbWarningsTriggered.Multiline = true;
            this.tbWarningsTriggered.Name = "tbWarningsTriggered";
            this.tbWarningsTriggered.ReadOnly = true;
            this.tbWarningsTriggered.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbWarningsTriggered.Size = new System.Drawing.Size(541, 117);
            this.tbWarningsTriggered.TabIndex = 15;
            // 
            // bReportIngame
            // 
            this.bReportIngame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bReportIngame.Location = new System.Drawing.Point(464, 3);
            this.bReportIngame.Name = "bReportIngame";
            this.bReportIngame.Size = new System.Drawing.Size(86, 36);
            this.bReportIngame.TabIndex = 16;
            this.bReportIngame.Text = "Report ingame";
            this.bReportIngame.UseVisualStyleBackColor = true;
            this.bReportIngame.Click += new System.EventHandler(this.bReportIngame_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(170, 98);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(374, 52);
            this.textBox1.TabIndex = 17;
            this.textBox1.Text = "This plugin was  intended sample for the API ( Current version is not good for us" +
    "e)";
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.bReportIngame);
            this.Controls.Add(this.tbWarningsTriggered);
            this.Controls.Add(this.gbSoundWarning);
            this.Controls.Add(this.bRemove);
            this.Controls.Add(this.bAdd);
            this.Controls.Add(this.lbSoundWarnings);
            this.Name = "Main";
            this.Size = new System.Drawing.Size(553, 510);
            this.gbSoundWarning.ResumeLayout(false);
            this.gbSoundWarning.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox lbSoundWarnings;
        private System.Windows.Forms.Button bAdd;
        private System.Windows.Forms.Button bRemove;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lName;
        private System.Windows.Forms.Label lVictimName;
        private System.Windows.Forms.TextBox tbVictimName;
        private System.Windows.Forms.Label lAttackerName;
        private System.Windows.Forms.TextBox tbAttackerName;
        private System.Windows.Forms.Label lAbilityName;
        private System.Windows.Forms.ComboBox cbActionType;
        private System.Windows.Forms.Label lActionType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbDamageType;
        private System.Windows.Forms.GroupBox gbSoundWarning;
        private System.Windows.Forms.TextBox tbAbilityName;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.RadioButton rbGoodWarning;
        private System.Windows.Forms.RadioButton rbBadWarning;
        private System.Windows.Forms.TextBox tbSoundToPlay;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button bSelect;
        private System.Windows.Forms.TextBox tbWarningsTriggered;
        private System.Windows.Forms.Button bReportIngame;
        private System.Windows.Forms.TextBox textBox1;

    }
}
