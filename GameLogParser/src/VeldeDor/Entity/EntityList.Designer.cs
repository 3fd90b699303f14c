namespace VeldeDor.Entity
{
    partial class EntityList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityList));
            this.gbSelectedEntity = new System.Windows.Forms.GroupBox();
            this.tbEntityClass = new System.Windows.Forms.TextBox();
            this.tbEntityName = new System.Windows.Forms.TextBox();
            this.tbReason = new System.Windows.Forms.TextBox();
            this.cbListType = new System.Windows.Forms.ComboBox();
            this.bSave = new System.Windows.Forms.Button();
            this.bAddKoS = new System.Windows.Forms.Button();
            this.dgList = new System.Windows.Forms.DataGridView();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbSelectedEntity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgList)).BeginInit();
            this.SuspendLayout();
            // 
            // gbSelectedEntity
            // 
            this.gbSelectedEntity.Controls.Add(this.tbEntityClass);
            this.gbSelectedEntity.Controls.Add(this.tbEntityName);
            this.gbSelectedEntity.Controls.Add(this.tbReason);
            this.gbSelectedEntity.Location = new System.Drawing.Point(12, 12);
            this.gbSelectedEntity.Name = "gbSelectedEntity";
            this.gbSelectedEntity.Size = new System.Drawing.Size(200, 100);
            this.gbSelectedEntity.TabIndex = 0;
            this.gbSelectedEntity.TabStop = false;
            this.gbSelectedEntity.Text = "Selected entity";
            // 
            // tbEntityClass
            // 
            this.tbEntityClass.Location = new System.Drawing.Point(6, 45);
            this.tbEntityClass.Name = "tbEntityClass";
            this.tbEntityClass.ReadOnly = true;
            this.tbEntityClass.Size = new System.Drawing.Size(188, 20);
            this.tbEntityClass.TabIndex = 6;
            // 
            // tbEntityName
            // 
            this.tbEntityName.Location = new System.Drawing.Point(6, 19);
            this.tbEntityName.Name = "tbEntityName";
            this.tbEntityName.ReadOnly = true;
            this.tbEntityName.Size = new System.Drawing.Size(188, 20);
            this.tbEntityName.TabIndex = 5;
            // 
            // tbReason
            // 
            this.tbReason.Location = new System.Drawing.Point(6, 71);
            this.tbReason.Name = "tbReason";
            this.tbReason.Size = new System.Drawing.Size(188, 20);
            this.tbReason.TabIndex = 4;
            // 
            // cbListType
            // 
            this.cbListType.FormattingEnabled = true;
            this.cbListType.Location = new System.Drawing.Point(218, 84);
            this.cbListType.Name = "cbListType";
            this.cbListType.Size = new System.Drawing.Size(82, 21);
            this.cbListType.TabIndex = 1;
            this.cbListType.SelectedIndexChanged += new System.EventHandler(this.cbListType_SelectedIndexChanged);
            // 
            // bSave
            // 
            this.bSave.Location = new System.Drawing.Point(218, 18);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(82, 27);
            this.bSave.TabIndex = 2;
            this.bSave.Text = "Save";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // bAddKoS
            // 
            this.bAddKoS.Location = new System.Drawing.Point(218, 50);
            this.bAddKoS.Name = "bAddKoS";
            this.bAddKoS.Size = new System.Drawing.Size(82, 27);
            this.bAddKoS.TabIndex = 13;
            this.bAddKoS.Text = "Add";
            this.bAddKoS.UseVisualStyleBackColor = true;
            this.bAddKoS.Click += new System.EventHandler(this.bAddKoS_Click);
            // 
            // dgList
            // 
            this.dgList.AllowUserToAddRows = false;
            this.dgList.AllowUserToDeleteRows = false;
            this.dgList.AllowUserToResizeColumns = false;
            this.dgList.AllowUserToResizeRows = false;
            this.dgList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgList.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgList.BackgroundColor = System.Drawing.Color.White;
            this.dgList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgList.ColumnHeadersVisible = false;
            this.dgList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewImageColumn1,
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            this.dgList.Location = new System.Drawing.Point(12, 115);
            this.dgList.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.dgList.MultiSelect = false;
            this.dgList.Name = "dgList";
            this.dgList.ReadOnly = true;
            this.dgList.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgList.RowHeadersVisible = false;
            this.dgList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgList.ShowCellErrors = false;
            this.dgList.ShowEditingIcon = false;
            this.dgList.Size = new System.Drawing.Size(285, 179);
            this.dgList.TabIndex = 45;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewImageColumn1.FillWeight = 20F;
            this.dataGridViewImageColumn1.HeaderText = "Ent icon";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewImageColumn1.Width = 5;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.FillWeight = 20F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Ent name";
            this.dataGridViewTextBoxColumn1.MaxInputLength = 128;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.Width = 5;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn2.FillWeight = 20F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Ent damage";
            this.dataGridViewTextBoxColumn2.MaxInputLength = 128;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.Width = 5;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn3.FillWeight = 20F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Ent damge pros";
            this.dataGridViewTextBoxColumn3.MaxInputLength = 128;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 5;
            // 
            // EntityList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(309, 303);
            this.Controls.Add(this.dgList);
            this.Controls.Add(this.bAddKoS);
            this.Controls.Add(this.bSave);
            this.Controls.Add(this.cbListType);
            this.Controls.Add(this.gbSelectedEntity);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EntityList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Entity List";
            this.gbSelectedEntity.ResumeLayout(false);
            this.gbSelectedEntity.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgList)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gbSelectedEntity;
        private System.Windows.Forms.ComboBox cbListType;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.TextBox tbEntityClass;
        private System.Windows.Forms.TextBox tbEntityName;
        private System.Windows.Forms.TextBox tbReason;
        private System.Windows.Forms.Button bAddKoS;
        private System.Windows.Forms.DataGridView dgList;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    }
}
