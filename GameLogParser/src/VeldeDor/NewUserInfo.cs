/*
 * Runs a first-run dialog that offers help pages and lets the user pick a default game from the
 * supported ones. The constructor reads LocalDB.Settings to preselect a game, and each picture
 * click writes the new choice back to the same settings at once. Every game picture starts out
 * stretched in the designer. SetAllPicturesToDefault centers the supported pictures and hides the
 * rest, so the one picture left stretched marks the current choice. When the form closes, a
 * checked box stores the running application version in the settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GuildStats_Shared_All;

namespace VeldeDor
{
    public partial class NewUserInfo : Form
    {
        public NewUserInfo()
        {
            InitializeComponent();

            // With exactly one supported game there is nothing to choose, so that game becomes the
            // selection before the switch reads it. With zero or several supported games, the
            // stored choice is left as it was.
            if (LocalDB.Settings.SupportedGames.List.Count == 1) LocalDB.Settings.SelectedGame = LocalDB.Settings.SupportedGames.List[0].Game;

            // This must run before the switch, which stretches only the selected picture. Without
            // it, every picture would keep the stretched mode set in the designer and none would
            // stand out.
            SetAllPicturesToDefault();

            switch (LocalDB.Settings.SelectedGame)
            {                
                case eGame.AoC:
                    pbAoC.SizeMode = PictureBoxSizeMode.StretchImage;
                    lSelectGame.Text = "Selected " + GSSharedInfo.GetGameName(eGame.AoC);
                    break;
                case eGame.Rift:
                    pbRift.SizeMode = PictureBoxSizeMode.StretchImage;
                    lSelectGame.Text = "Selected " + GSSharedInfo.GetGameName(eGame.Rift);
                    break;
                case eGame.WoW:
                    // The WoW picture is highlighted only when that game is supported. If it is
                    // not, SetAllPicturesToDefault has already hidden the picture, and the label
                    // asks for a choice instead.
                    if (GSSharedInfo.IsSupportedGame(eGame.WoW))
                    {
                        pbWoW.SizeMode = PictureBoxSizeMode.StretchImage;
                        lSelectGame.Text = "Selected " + GSSharedInfo.GetGameName(eGame.WoW);
                    }
                    else
                    {
                        lSelectGame.Text = "Select default game";
                    }
                    break;
                // Any other stored value leaves every visible picture centered and the label
                // prompting for a choice.
                default:
                    lSelectGame.Text = "Select default game";
                    break;
            }
        }

        /// <summary>
        /// Each link handler passes a fixed page address to StartWebPage and does nothing else.
        /// </summary>
        private void llLearnAboutParsing_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/documentation.aspx");
        }

        private void llLearnAboutPublish_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/publish.aspx");
        }

        private void llPublishLogsIngame_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/ingame-reports.aspx");
        }

        private void llLearnAboutPlugins_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/plugins.aspx");
        }

        private void llGlobalHotkeys_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/global-hotkeys.aspx");
        }

        /// <summary>
        /// This runs after the form has closed. Only a checked box records anything: it stores the
        /// application's current version in HowToShowVersion.
        /// </summary>
        private void NewUserInfo_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (cbDontShowForThisVersion.Checked)
            {
                Version vCurrVersion = MainWindow.gAppVersion.Version;
                LocalDB.Settings.HowToShowVersion = vCurrVersion;
            }

            this.Close();
        }

        /// <summary>
        /// All four picture handlers follow one pattern. Each resets every picture, stretches the
        /// clicked one, and writes the game into LocalDB.Settings right away rather than on close,
        /// so the choice is held whether or not the checkbox is ticked.
        /// </summary>
        private void pbAoC_Click(object sender, EventArgs e)
        {
            SetAllPicturesToDefault();
            pbAoC.SizeMode = PictureBoxSizeMode.StretchImage;
            LocalDB.Settings.SelectedGame = eGame.AoC;
            lSelectGame.Text = "Selected Age of Conan";
        }

        private void pbRift_Click(object sender, EventArgs e)
        {
            SetAllPicturesToDefault();
            pbRift.SizeMode = PictureBoxSizeMode.StretchImage;
            LocalDB.Settings.SelectedGame = eGame.Rift;
            lSelectGame.Text = "Selected Rift";
        }

        private void pbSwtor_Click(object sender, EventArgs e)
        {
            SetAllPicturesToDefault();
            pbSwtor.SizeMode = PictureBoxSizeMode.StretchImage;
            LocalDB.Settings.SelectedGame = eGame.SWTOR;
            lSelectGame.Text = "Selected " + GSSharedInfo.GetGameName(eGame.SWTOR);
        }
        
        private void pbWoW_Click(object sender, EventArgs e)
        {
            SetAllPicturesToDefault();
            pbWoW.SizeMode = PictureBoxSizeMode.StretchImage;
            LocalDB.Settings.SelectedGame = eGame.WoW;
            lSelectGame.Text = "Selected World of Worldcraft";
        }
        
        private void llPublishLogsOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/publish-logs.aspx");
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/player-charts.aspx");
        }

        /// <summary>
        /// Each of the four games gets the same check. Visible is only ever set to false here, so a
        /// hidden picture stays hidden for the life of the form. For example, with Rift
        /// unsupported, pbRift disappears and the other three pictures switch to centered.
        /// </summary>
        private void SetAllPicturesToDefault()
        {
            if (GSSharedInfo.IsSupportedGame(eGame.Rift))
            {
                pbRift.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            else
            {
                pbRift.Visible = false;
            }

            if (GSSharedInfo.IsSupportedGame(eGame.AoC))
            {
                pbAoC.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            else
            {
                pbAoC.Visible = false;
            }

            if (GSSharedInfo.IsSupportedGame(eGame.SWTOR))
            {
                pbSwtor.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            else
            {
                pbSwtor.Visible = false;
            }

            if (GSSharedInfo.IsSupportedGame(eGame.WoW))
            {
                pbWoW.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            else
            {
                pbWoW.Visible = false;
            }
        }

        private void llSaveLogs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/saving-logs.aspx");
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SolreRen.UtilityClasses.UtilFunctions.StartWebPage("http://www.logstatsportal.example/log-syncing.aspx");
        }
    }
}
