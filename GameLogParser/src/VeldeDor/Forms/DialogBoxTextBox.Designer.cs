using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VeldeDor.Forms
{
    public class DialogBoxTextBox : Form
    {
        #region Design

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button bOk;
        private System.Windows.Forms.TextBox tbInputbox;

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
            this.bOk = new System.Windows.Forms.Button();
            this.tbInputbox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // bOk
            // 
            this.bOk.Location = new System.Drawing.Point(247, 12);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(34, 23);
            this.bOk.TabIndex = 0;
            this.bOk.Text = "&OK";
            this.bOk.UseVisualStyleBackColor = true;
            this.bOk.Click += new System.EventHandler(this.bOk_Click);
            // 
            // tbInputbox
            // 
            this.tbInputbox.Location = new System.Drawing.Point(12, 14);
            this.tbInputbox.Name = "textBox1";
            this.tbInputbox.Size = new System.Drawing.Size(229, 20);
            this.tbInputbox.TabIndex = 1;
            // 
            // DialogBoxTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(293, 47);
            this.Controls.Add(this.tbInputbox);
            this.Controls.Add(this.bOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogBoxTextBox";
            this.Text = "DialogBoxTextBox";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        public DialogBoxTextBox()
        {
            InitializeComponent();
        }

        public string InputText
        {
            get { return this.tbInputbox.Text; }
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

    }
}
