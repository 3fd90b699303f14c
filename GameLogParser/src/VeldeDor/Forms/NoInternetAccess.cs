/*
 * A fixed dialog with a message and an OK button, and no logic of its own. bOk's DialogResult
 * closes a modal showing with OK, and AcceptButton lets Enter do the same.
 */
using System;
using System.Windows.Forms;

namespace VeldeDor.Forms
{
    /// <summary>
    /// Shown when the update check could not reach the server.
    /// </summary>
    public class NoInternetAccess : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lMessage;
        private Button bOk;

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
            this.lMessage = new System.Windows.Forms.Label();
            this.bOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lMessage
            // 
            this.lMessage.Location = new System.Drawing.Point(12, 12);
            this.lMessage.Name = "lMessage";
            this.lMessage.Size = new System.Drawing.Size(360, 60);
            this.lMessage.TabIndex = 0;
            this.lMessage.Text = "The program could not reach its server to check for updates. " +
                "Please check that you are connected to the internet and that no firewall or proxy blocks the program, then try again.";
            // 
            // bOk
            // 
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOk.Location = new System.Drawing.Point(286, 78);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(86, 28);
            this.bOk.TabIndex = 1;
            this.bOk.Text = "&OK";
            this.bOk.UseVisualStyleBackColor = true;
            // 
            // NoInternetAccess
            // 
            this.AcceptButton = this.bOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 116);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.lMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NoInternetAccess";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "No internet access";
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Only builds the controls; the message text is fixed.
        /// </summary>
        public NoInternetAccess()
        {
            InitializeComponent();
        }
    }
}
