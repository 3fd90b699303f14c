/*
 * A dialog where the user classifies one entity either as a human with a class or as an NPC. The
 * constructor reads the entity's name and fills the split container's left panel with a column of
 * class buttons, and the two radio buttons switch which panel is enabled. A class button first
 * turns a non-human entity into a human through the log storage, then sets its class in the human
 * list and closes. The NPC button registers the name in the NPC list, changes the entity's type
 * and closes. Callers set AllowChangeEntityType after construction to choose the explanation text
 * and whether the NPC option shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GuildStats_Shared_All;
using GameLogParser.AoC;
using VeldeDor;

namespace VeldeDor.Entity
{
    public partial class SetEntityInformation : Form
    {
        /// <summary>
        /// The entity being edited. It is replaced once the entity becomes a human, so
        /// SetHumanClass uses the human-list index.
        /// </summary>
        private stEntityInfo gCurrentEntityInfo;
        private string gCurrentEntName;

        public SetEntityInformation(stEntityInfo CurrentEntityInfo)
        {
            this.InitializeComponent();

            gCurrentEntityInfo = CurrentEntityInfo;
            // The name is shown in the form and is also the key used when registering the entity
            // in the human or NPC list.
            gCurrentEntName = GameLogParser.EntityLists.GetEntityName(gCurrentEntityInfo);
            tbEntityName.Text = gCurrentEntName;

            // For AoC, every class value from 2 upward is listed except Unkown. For other games,
            // only classes that IsSupportedClass accepts for the configured game are listed.
            if (LocalDB.Settings.SelectedGame == eGame.AoC)
            { // AoC hack ;-)
                int MaxIndex = Enum.GetValues(typeof(eHumanClasses)).Length;
                int y = 0;
                // The loop casts integers from 2 through the number of enum values, so which
                // classes appear depends on the numeric values of eHumanClasses.
                for (int i = 2; i <= MaxIndex; i++)
                {
                    eHumanClasses eCurrentClass = (eHumanClasses)i;
                    if (eCurrentClass != eHumanClasses.Unkown)
                    {
                        Button iCS = new Button();
                        iCS.Width = 100;
                        iCS.Click += new EventHandler(this.iCS_Click);
                        iCS.Text = GameLogParser.AoC.AoCStaticData.GetHumanClassName(eCurrentClass);
                        this.pMain.Panel1.Controls.Add(iCS);
                        // Buttons are stacked at x = 0, 25 pixels apart. The third listed button
                        // (y = 2) goes to (0, 50). The y == 0 case gives the same point as 25 * 0.
                        if (y == 0)
                        {
                            iCS.Location = new System.Drawing.Point(0, 0);
                        }
                        else
                        {
                            int Y = 25 * y;
                            int X = 0;
                            iCS.Location = new System.Drawing.Point(X, Y);
                        }
                        y = y + 1;
                    }
                }
            }
            else
            {
                int MaxIndex = Enum .GetValues (typeof (eHumanClasses )).Length;
                int y = 0;
                for (int i = 2; i <= MaxIndex; i++)
                {
                    eHumanClasses eCurrentClass = (eHumanClasses)i;
                    if (GSSharedInfo.IsSupportedClass(GameLogParser.DllSettings.Game, eCurrentClass))
                    {
                        Button iCS = new Button();
                        iCS.Width = 100;
                        iCS.Click += new EventHandler(this.iCS_Click);
                        iCS.Text = AoCStaticData .GetHumanClassName(eCurrentClass);
                        this.pMain.Panel1.Controls.Add(iCS);
                        if (y == 0)
                        {
                            iCS.Location = new System.Drawing.Point(0, 0);
                        }
                        else
                        {
                            int Y = 25 * y;
                            int X = 0;
                            iCS.Location = new System.Drawing.Point(X, Y);
                        }
                        y = y + 1;
                    }
                }
            }
            // Checking rbHuman raises CheckedChanged, which enables the class panel and disables
            // the NPC panel at start.
            rbHuman.Checked = true;
        }

        /// <summary>
        /// The property is write-only. True hides the NPC radio button, so the NPC panel can never
        /// be enabled and the text asks only for a class. False shows it and asks whether the
        /// entity is human or NPC.
        /// </summary>
        public bool AllowChangeEntityType
        {
            set
            {
                if (value)
                {
                    rbNPC.Visible = false;
                    tbDescription.Text = "GuildStats.NET was not able to automaticly determin what kind of Class " + gCurrentEntName + " has , since this information is required for publishing logs online please set it manualy";
                }
                else
                {
                    rbNPC.Visible = true;
                    tbDescription.Text = "GuildStats.NET was not able to automaticly determin if " + gCurrentEntName + " is human player or NPC, since this information is required for publishing logs online please set it manualy";
                }
            }
        }

        private void iCS_Click(object sender, EventArgs e)
        {
            Button iCS = (Button)sender;
            // The class is recovered from the button's caption, so GetHumanClassName and
            // GetHumanClassFromString must map each class to and from the same text.
            eHumanClasses eclass = AoCStaticData.GetHumanClassFromString(iCS.Text);
            if (gCurrentEntityInfo.EntType != eEntityType.Human)
            {
                stEntityInfo nEntityInfo = new stEntityInfo();
                // The human-list index is found from the name and its hash code, with the final
                // argument passed as true.
                nEntityInfo.EntIndex = GameLogParser.EntityLists.gHumanList.GetItemIndex(ref gCurrentEntName, gCurrentEntName.GetHashCode(), true);
                nEntityInfo.EntType = eEntityType.Human ;
                MainWindow.gLogStorage.ChangeEntityType(gCurrentEntityInfo, nEntityInfo);
                // Stored so that the SetHumanClass call below targets the new human-list index,
                // not the old one.
                gCurrentEntityInfo = nEntityInfo;
            }
            GameLogParser.EntityLists.gHumanList.SetHumanClass(gCurrentEntityInfo.EntIndex, eclass);
            this.Close();
        }

        private void CheckedChanged(object sender, EventArgs e)
        {
            // Exactly one panel is enabled at a time: class buttons for a human, the NPC button
            // otherwise.
            if (rbHuman.Checked)
            {
                pMain.Panel1.Enabled = true;
                pMain.Panel2.Enabled = false;
            }
            else
            {
                pMain.Panel1.Enabled = false;
                pMain.Panel2.Enabled = true;
            }
        }

        private void bNPC_Click(object sender, EventArgs e)
        {
            stEntityInfo nEntityInfo = new stEntityInfo();
            // This does the same name and hash lookup as the human path, but against the NPC list.
            nEntityInfo.EntIndex = GameLogParser.EntityLists.gNPCList.GetItemIndex(ref gCurrentEntName, gCurrentEntName.GetHashCode(), true);
            nEntityInfo.EntType = eEntityType.NPC;
            MainWindow.gLogStorage.ChangeEntityType(gCurrentEntityInfo, nEntityInfo);
            this.Close();
        }
    }
}
