/*
 * A user control for one supported game that shows its name and icon and lets the user type or
 * browse for its install folder. Browsing hands the chosen path to the Save handler. Save
 * normalizes the path, checks it with GameFolderFinder and colors the text box green or red. On
 * success it records the folder as verified and manually set in LocalDB settings. Game must be
 * assigned before Save is used, because both validation and the stored entry read the game from
 * the field it sets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GuildStats_Shared_All;

namespace VeldeDor.Forms.Controls
{
    public partial class ControlSupportedGames : UserControl
    {
        /// <summary>
        /// The game last assigned through Game; it keeps the enum's default value until then.
        /// </summary>
        eGame gGame;
        public ControlSupportedGames()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: sets the label from GSSharedInfo.GetGameName and then picks the matching
        /// icon. The label is updated before the switch, so an unlisted game throws after the label
        /// has already changed.
        /// </summary>
        public eGame Game
        {
            set 
            { 
                gGame = value;
                lGame.Text = GSSharedInfo.GetGameName(gGame);

                switch (gGame)
                {
                    case eGame.AoC:
                        pbIcon.Image = Properties.Resources.AoCIcon;
                        break;
                    case eGame.Rift:
                        pbIcon.Image = Properties.Resources.RiftIcon;
                        break;
                    case eGame.WoW:
                        pbIcon.Image = Properties.Resources.WowIcon;
                        break;
                    case eGame.SWTOR:
                        pbIcon.Image = Properties.Resources.SWTORIcon;
                        break;
                    case eGame.SecretWorld:
                        pbIcon.Image = Properties.Resources.Icon_tsw;
                        break;
                    default:
                        throw new Exception("Unsupported game");
                }
            }
        }

        /// <summary>
        /// Mirrors the checkbox; Save also sets it to true after a successful validation.
        /// </summary>
        public Boolean ManualySetFolder
        {
            get 
            {
                return cbManualySetFolder.Checked;
            }
            set 
            {
                cbManualySetFolder.Checked = value;
            }
        }

        public String Folder
        {
            get
            {
                return tbFolder.Text;
            }
            set
            {
                tbFolder.Text = value;
            }
        }

        /// <summary>
        /// Exposes the folder text colour so callers can show the same green or red validation
        /// state that Save uses.
        /// </summary>
        public Color FolderColor
        {
            get
            {
                return tbFolder.ForeColor;
            }
            set
            {
                tbFolder.ForeColor = value;
            }
        }
        private void bSave_Click(object sender, EventArgs e)
        {
            string TempName = tbFolder.Text;
            // Adds a trailing backslash before validation and storage, so "C:\Games\Rift" becomes
            // "C:\Games\Rift\". An empty box becomes "\".
            if (!TempName.EndsWith("\\"))
                tbFolder.Text = TempName + "\\";

            Boolean Res = GameFolderFinder.IsValidGameFolder(new GameLogParser.stSupportedGames() { GameFolder = tbFolder.Text, Game = gGame });

            if (Res == true)
            {
                // The checkbox is set before UpdateLocalDB because that method copies its state
                // into ManualySet.
                cbManualySetFolder.Checked = true;
                UpdateLocalDB();
                tbFolder.ForeColor = Color.Green;
            }
            else
            {
                tbFolder.ForeColor =Color.Red;
            }

        }

        private void bSelectFolder_Click(object sender, EventArgs e)
        {
            // The path is used only when the dialog returns OK and the path is non-empty. The
            // programmatic Save click sends it through the same normalization and validation as a
            // typed path.
            DialogResult Res = gFolderBrowserDialog.ShowDialog();
            string SelPath = gFolderBrowserDialog.SelectedPath;
            if (!string.IsNullOrEmpty(SelPath) && Res == DialogResult.OK)
            {
                tbFolder.Text = SelPath;
                bSave.PerformClick();
            }
        }

        /// <summary>
        /// Builds a settings entry for this game with Verified set to true and hands it to
        /// UpdateItem. It is only reached after GameFolderFinder has accepted the folder.
        /// </summary>
        void UpdateLocalDB()
        {
            GameLogParser.stSupportedGames NewValue = new GameLogParser.stSupportedGames();
            NewValue.Game = gGame;
            NewValue.GameFolder = tbFolder.Text;
            NewValue.Verified = true;
            NewValue.ManualySet = cbManualySetFolder.Checked;
            LocalDB.Settings.SupportedGames.UpdateItem(NewValue);
        }
    }
}
