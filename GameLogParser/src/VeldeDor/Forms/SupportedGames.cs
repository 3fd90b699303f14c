/*
 * Fills in one ControlSupportedGames panel per game from each game's stored folder entry in
 * LocalDB, and links to a documentation page. InitializeComponent first creates the panels, giving
 * the AoC, Rift, SWTOR and TSW panels an empty folder and the WindowText color. The constructor
 * then overwrites those defaults for each game whose entry is verified. The link click is the only
 * event handler.
 */
using System.Windows.Forms;
using System.Drawing;

using VeldeDor.Forms.Controls;
using GuildStats_Shared_All;
using GameLogParser;
using SolreRen.UtilityClasses;

namespace VeldeDor.Forms
{
    /// <summary>
    /// Shows, per game, the install folder stored in LocalDB. Green marks a verified folder and red
    /// an unverified one.
    /// </summary>
    public class SupportedGames : Form
    {
        private GameFolderFinder gGameFolderChecker;
        private FolderBrowserDialog gFolderBrowserDialog;
        private System.ComponentModel.IContainer components;
        private TextBox tbSettingGamesFolders;
        private LinkLabel linkLabel1;
        private ControlSupportedGames gGameRift;
        private ControlSupportedGames gGameAoC;
        private ControlSupportedGames gGameSWTOR;
        private ControlSupportedGames gGameTSW;
        private ControlSupportedGames gGameWoW;


        public SupportedGames()
        {
            // Must run first, because it creates the panels that every later line assigns to; run
            // after them, those lines would hit null fields.
            InitializeComponent();

            gGameFolderChecker = new GameFolderFinder();

            // AoC and Rift always get their game and stay visible. SWTOR and TSW get theirs only
            // when supported and are hidden otherwise.
            gGameAoC.Game = eGame.AoC;
            gGameRift.Game = eGame.Rift;

            // Batches the many control changes below into one layout pass at ResumeLayout.
            SuspendLayout();

            // An unsupported AoC or Rift is neither looked up nor hidden, so its panel keeps the
            // designer's empty folder and WindowText color.
            if (GSSharedInfo.IsSupportedGame(eGame.AoC))
            {
                stSupportedGames gameDBItem = LocalDB.GetGameFolderItem(eGame.AoC);
                // Only a verified entry fills in the folder and the manual flag and enables the
                // control. An unverified entry only turns red, and Enabled keeps its earlier
                // value.
                if (gameDBItem.Verified)
                {
                    gGameAoC.ManualySetFolder = gameDBItem.ManualySet;
                    gGameAoC.Folder = gameDBItem.GameFolder;
                    gGameAoC.FolderColor = Color.Green;
                    gGameAoC.Enabled = true;
                }
                else
                    gGameAoC.FolderColor = Color.Red;
            }

            if (GSSharedInfo.IsSupportedGame(eGame.Rift))
            {
                stSupportedGames gameDBItem = LocalDB.GetGameFolderItem(eGame.Rift);
                if (gameDBItem.Verified)
                {
                    gGameRift.ManualySetFolder = gameDBItem.ManualySet;
                    gGameRift.Folder = gameDBItem.GameFolder;
                    gGameRift.FolderColor = Color.Green;
                    gGameRift.Enabled = true;
                }
                else
                    gGameRift.FolderColor = Color.Red;
            }

            if (GSSharedInfo.IsSupportedGame(eGame.SWTOR))
            {
                gGameSWTOR.Game = eGame.SWTOR;
                // The lookup happens only after the support check, so an unsupported game never
                // reads LocalDB and its panel is hidden unfilled.
                stSupportedGames gameDBItem = LocalDB.GetGameFolderItem(eGame.SWTOR);
                if (gameDBItem.Verified)
                {
                    gGameSWTOR.ManualySetFolder = gameDBItem.ManualySet;
                    gGameSWTOR.Folder = gameDBItem.GameFolder;
                    gGameSWTOR.FolderColor = Color.Green;
                    gGameSWTOR.Enabled = true;
                }
                else
                    gGameSWTOR.FolderColor = Color.Red;
            }
            else
                gGameSWTOR.Visible = false;
            

            // Same pattern as SWTOR. Keep the Game assignment inside the supported branch together
            // with the lookup.
            if (GSSharedInfo.IsSupportedGame(eGame.SecretWorld))
            {
                gGameTSW.Game = eGame.SecretWorld;
                stSupportedGames gameDBItem = LocalDB.GetGameFolderItem(eGame.SecretWorld);
                if (gameDBItem.Verified)
                {
                    gGameTSW.ManualySetFolder = gameDBItem.ManualySet;
                    gGameTSW.Folder = gameDBItem.GameFolder;
                    gGameTSW.FolderColor = Color.Green;
                    gGameTSW.Enabled = true;
                }
                else
                    gGameTSW.FolderColor = Color.Red;
            }
            else
                gGameTSW.Visible = false;

            // WoW has no support check, so its panel is always assigned a game, looked up and left
            // visible. A verified entry here does not set Enabled, so the panel keeps its designer
            // value.
            gGameWoW.Game = eGame.WoW;
            stSupportedGames WoWItem = LocalDB.GetGameFolderItem(eGame.WoW);
            if (WoWItem.Verified)
            {
                gGameWoW.ManualySetFolder = WoWItem.ManualySet;
                gGameWoW.Folder = WoWItem.GameFolder;
                gGameWoW.FolderColor = Color.Green;
            }
            else
                gGameWoW.FolderColor = Color.Red;

            // Applies the single layout pass for every change made since SuspendLayout, including
            // the Visible changes that hide panels.
            ResumeLayout();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs from linkLabel1.LinkClicked, which InitializeComponent wires up; it only opens
            // the page and changes no form state.
            UtilFunctions.StartWebPage("http://www.statsportal.example/game-folders.aspx");
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent here never creates a components container, so this branch is
            // skipped. The child controls are still disposed through base.Dispose, because they
            // are members of Controls.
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
            this.gFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.tbSettingGamesFolders = new System.Windows.Forms.TextBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.gGameAoC = new VeldeDor.Forms.Controls.ControlSupportedGames();
            this.gGameRift = new VeldeDor.Forms.Controls.ControlSupportedGames();
            this.gGameSWTOR = new VeldeDor.Forms.Controls.ControlSupportedGames();
            this.gGameTSW = new VeldeDor.Forms.Controls.ControlSupportedGames();
            this.gGameWoW = new VeldeDor.Forms.Controls.ControlSupportedGames();
            this.SuspendLayout();
            // 
            // tbSettingGamesFolders
            // 
            this.tbSettingGamesFolders.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSettingGamesFolders.Location = new System.Drawing.Point(9, 502);
            this.tbSettingGamesFolders.Multiline = true;
            this.tbSettingGamesFolders.Name = "tbSettingGamesFolders";
            this.tbSettingGamesFolders.ReadOnly = true;
            this.tbSettingGamesFolders.Size = new System.Drawing.Size(493, 23);
            this.tbSettingGamesFolders.TabIndex = 12;
            this.tbSettingGamesFolders.Text = "If you select game folders manualy, find the location of the exe file, you can read more about it here";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(498, 502);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(79, 13);
            this.linkLabel1.TabIndex = 13;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Documentation";
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // gGameAoC
            // 
            this.gGameAoC.Folder = "";
            this.gGameAoC.FolderColor = System.Drawing.SystemColors.WindowText;
            this.gGameAoC.Location = new System.Drawing.Point(9, 110);
            this.gGameAoC.ManualySetFolder = false;
            this.gGameAoC.Name = "gGameAoC";
            this.gGameAoC.Size = new System.Drawing.Size(568, 92);
            this.gGameAoC.TabIndex = 15;
            // 
            // gGameRift
            // 
            this.gGameRift.Folder = "";
            this.gGameRift.FolderColor = System.Drawing.SystemColors.WindowText;
            this.gGameRift.Location = new System.Drawing.Point(9, 12);
            this.gGameRift.ManualySetFolder = false;
            this.gGameRift.Name = "gGameRift";
            this.gGameRift.Size = new System.Drawing.Size(568, 92);
            this.gGameRift.TabIndex = 14;
            // 
            // gGameSWTOR
            // 
            this.gGameSWTOR.Folder = "";
            this.gGameSWTOR.FolderColor = System.Drawing.SystemColors.WindowText;
            this.gGameSWTOR.Location = new System.Drawing.Point(9, 208);
            this.gGameSWTOR.ManualySetFolder = false;
            this.gGameSWTOR.Name = "gGameSWTOR";
            this.gGameSWTOR.Size = new System.Drawing.Size(568, 92);
            this.gGameSWTOR.TabIndex = 16;
            // 
            // gGameTSW
            // 
            this.gGameTSW.Folder = "";
            this.gGameTSW.FolderColor = System.Drawing.SystemColors.WindowText;
            this.gGameTSW.Location = new System.Drawing.Point(12, 296);
            this.gGameTSW.ManualySetFolder = false;
            this.gGameTSW.Name = "gGameTSW";
            this.gGameTSW.Size = new System.Drawing.Size(568, 92);
            this.gGameTSW.TabIndex = 17;
            // 
            // gGameWoW
            // 
            this.gGameWoW.Location = new System.Drawing.Point(12, 394);
            this.gGameWoW.Name = "gGameWoW";
            this.gGameWoW.Size = new System.Drawing.Size(568, 92);
            this.gGameWoW.TabIndex = 18;
            // 
            // SupportedGames
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(589, 537);
            this.Controls.Add(this.gGameWoW);
            this.Controls.Add(this.gGameTSW);
            this.Controls.Add(this.gGameSWTOR);
            this.Controls.Add(this.gGameAoC);
            this.Controls.Add(this.gGameRift);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.tbSettingGamesFolders);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SupportedGames";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Supported games";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
