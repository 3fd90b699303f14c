/*
 * Lists, for each given log file, the game and language a LogTypeDetector finds in it. A label
 * above names the game and language selected in the settings. All the work happens in the
 * constructor: each file is read with its own detector before the form can be shown, giving one
 * row per file in the order given.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GuildStats_Shared_All;

namespace VeldeDor.Forms
{
    /// <summary>
    /// Shown when almost nothing in the given logs could be parsed: lists which game and language
    /// each file looks like, next to the game and language that are selected.
    /// </summary>
    public class ViewLogType : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lSelected;
        private ListView lvLogTypes;
        private ColumnHeader chFile;
        private ColumnHeader chGame;
        private ColumnHeader chLanguage;
        private Button bClose;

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
            this.lSelected = new System.Windows.Forms.Label();
            this.lvLogTypes = new System.Windows.Forms.ListView();
            this.chFile = new System.Windows.Forms.ColumnHeader();
            this.chGame = new System.Windows.Forms.ColumnHeader();
            this.chLanguage = new System.Windows.Forms.ColumnHeader();
            this.bClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lSelected
            // 
            this.lSelected.Location = new System.Drawing.Point(12, 9);
            this.lSelected.Name = "lSelected";
            this.lSelected.Size = new System.Drawing.Size(460, 42);
            this.lSelected.TabIndex = 0;
            // 
            // lvLogTypes
            // 
            this.lvLogTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFile,
            this.chGame,
            this.chLanguage});
            this.lvLogTypes.FullRowSelect = true;
            this.lvLogTypes.Location = new System.Drawing.Point(12, 54);
            this.lvLogTypes.Name = "lvLogTypes";
            this.lvLogTypes.Size = new System.Drawing.Size(460, 150);
            this.lvLogTypes.TabIndex = 1;
            this.lvLogTypes.UseCompatibleStateImageBehavior = false;
            this.lvLogTypes.View = System.Windows.Forms.View.Details;
            // 
            // chFile
            // 
            this.chFile.Text = "Log file";
            this.chFile.Width = 260;
            // 
            // chGame
            // 
            this.chGame.Text = "Game";
            this.chGame.Width = 90;
            // 
            // chLanguage
            // 
            this.chLanguage.Text = "Language";
            this.chLanguage.Width = 90;
            // 
            // bClose
            // 
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bClose.Location = new System.Drawing.Point(386, 212);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(86, 28);
            this.bClose.TabIndex = 2;
            this.bClose.Text = "&Close";
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // ViewLogType
            // 
            this.AcceptButton = this.bClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 250);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.lvLogTypes);
            this.Controls.Add(this.lSelected);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewLogType";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Unknown log type";
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// An empty array leaves the list empty; a null one throws at Length.
        /// </summary>
        public ViewLogType(string[] LogFiles)
        {
            InitializeComponent();

            lSelected.Text = "The log could not be read as " + LocalDB.Settings.SelectedGame + " (" + LocalDB.Settings.ParserLanguage + "). "
                + "This is what the log files look like; select that game and language and parse again.";

            for (int i = 0; i < LogFiles.Length; i++)
            {
                LogTypeDetector Detector = new LogTypeDetector();
                Detector.ParseLog(LogFiles[i]);

                // The row's first cell is the bare file name, so the path is not shown.
                ListViewItem Item = new ListViewItem(Path.GetFileName(LogFiles[i]));
                // eGame.Error and eLanguageList.Unkown are what the detector keeps when no line
                // matched.
                if (Detector.CriticalError)
                {
                    // The empty cell keeps the row at three cells, one per column.
                    Item.SubItems.Add("Could not open file");
                    Item.SubItems.Add("");
                }
                else
                {
                    // ToString shows the enum member's name; the detector's no-match values are
                    // shown as Unknown instead.
                    Item.SubItems.Add(Detector.GameType == eGame.Error ? "Unknown" : Detector.GameType.ToString());
                    Item.SubItems.Add(Detector.LogLanguage == eLanguageList.Unkown ? "Unknown" : Detector.LogLanguage.ToString());
                }
                lvLogTypes.Items.Add(Item);
            }
        }
    }
}
