/*
 * Shows one of the entity collections held in the static EntityLists (NPCs, players, KoS entries,
 * stored reports or unknowns) in a grid and lets the user act on a chosen row. GenerateList
 * rebuilds the rows from whichever list gListType selects, and the list-type combo box changes
 * gListType and rebuilds. Mouse-up on the grid stores the hit row in gSelectedIndex: a left click
 * fills the detail text boxes, and a right click builds a context menu that depends on the
 * selected game and the entity's type. Menu clicks go to RightClickMenu_Click, which dispatches on
 * the item's text and usually rebuilds the grid afterwards. Because the grid is sorted, every
 * handler finds the entity again by the name in column 1, not by row position.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;

using GameLogParser;
using GameLogParser.Stats;
using GuildStats_Shared_All;
using VeldeDor;
using VeldeDor.IngameReports;
using VeldeDor.Forms;

namespace VeldeDor.Entity
{
    public partial class EntityList : Form
    {
        /// <summary>
        /// Lists the grid can show. Values run 0 to 4 with no gaps, because the constructor fills
        /// the combo box by casting each index from 0 to the member count. The member names,
        /// including the spelling "Unkowns", also appear as literal strings in
        /// cbListType_SelectedIndexChanged, so a renamed member must be renamed there too.
        /// </summary>
        public enum eEntityList
        {
            NPCs = 0,
            Players = 1,
            KoS = 2,
            Reports = 3,
            Unkowns = 4,
        }

        private eEntityList gListType;
        /// <summary>
        /// Index of the grid row last hit by the mouse, or -1 when there is none. It is a row
        /// position in the sorted grid, not an index into any EntityLists collection. It is reset
        /// by GenerateList and by a list-type change.
        /// </summary>
        private int gSelectedIndex = -1;

        /// <summary>
        /// Opens the form on the given list type. InitializeComponent must run first, because the
        /// controls it creates are used below and it wires the combo box handler that the
        /// SelectedItem assignment triggers.
        /// </summary>
        public EntityList(eEntityList ListType)
        {
            InitializeComponent();

            gListType = ListType;
            
            // Only the KoS list allows names to be added by hand.
            if (ListType == eEntityList.KoS) {
                bAddKoS.Enabled = true;
            }
            else
            {
                bAddKoS.Enabled = false;
            }

            // Adds one combo item per enum member, named by ToString. Example: index 2 casts to
            // KoS and adds "KoS". The names must match the case labels in
            // cbListType_SelectedIndexChanged.
            for (int EnumIndex = 0, EnumTotal = Enum.GetValues(typeof(eEntityList)).Length; EnumIndex != EnumTotal; EnumIndex++)
            {
                eEntityList Use = (eEntityList)EnumIndex;
                cbListType.Items.Add( Use.ToString() );
            }
            // Selecting the item raises SelectedIndexChanged, because the handler is already
            // attached. The handler sets gListType and enables or disables tbReason and bAddKoS
            // for this list type.
            cbListType.SelectedItem = ListType.ToString();

            // Populate the list
            GenerateList();

            // Right click menu for entity list
            dgList.ContextMenu = new ContextMenu();
            // The empty ContextMenu attached above is a holder. BuildAndShowMenu clears and
            // refills its items on every right click.
            dgList.MouseUp += new MouseEventHandler(dgList_MouseUp);
        }

        /// <summary>
        /// Records which row is under the pointer on every mouse-up, whatever the button, then
        /// routes right clicks to the menu and left clicks on a row to the detail boxes.
        /// </summary>
        private void dgList_MouseUp(object sender, MouseEventArgs e)
        {
            // Get the row index of the item the mouse is below.
            DataGridView.HitTestInfo HitInfo = dgList.HitTest(e.X, e.Y);
            // HitTest gives -1 when the point is not over a data row, for example below the last
            // row. That clears the stored selection.
            gSelectedIndex = HitInfo.RowIndex;

            // if mouse button is right
            if (e.Button == MouseButtons.Right)
            {
                // BuildAndShowMenu shows nothing when gSelectedIndex is -1, so a right click on
                // empty space opens no menu.
                BuildAndShowMenu(new Point(e.X, e.Y));
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                if (gSelectedIndex != -1)
                {
                    ShowSelectEntityInfo();
                }
                return;
            }
        }

        /// <summary>
        /// Rebuilds the context menu for the stored row and shows it at pPosition, given in grid
        /// coordinates. The items depend on LocalDB.Settings.SelectedGame and, for AoC, on the
        /// entity type. Every item, including headers and parents, is routed to
        /// RightClickMenu_Click, which tells them apart only by their Text.
        /// </summary>
        private void BuildAndShowMenu(Point pPosition)
        {
            if (gSelectedIndex == -1)
            {
                return;
            }
            DataGridViewRow Row = dgList.Rows[gSelectedIndex];
            // Column 1 holds the entity name. The entity is looked up again by name and the name's
            // hash code because the sorted row order does not follow any list index.
            string szEntityName = (string)Row.Cells[1].Value;
            stEntityInfo Info = EntityLists.GetEntityInformation(ref szEntityName, szEntityName.GetHashCode(), false);
            ContextMenu ContextMenu = dgList.ContextMenu;
            ContextMenu.MenuItems.Clear();

            // The name item and the blank item that follows it match no command in
            // RightClickMenu_Click. Clicking either one only rebuilds the grid.
            ContextMenu.MenuItems.Add(szEntityName, new EventHandler(RightClickMenu_Click));
            ContextMenu.MenuItems.Add(" ", new EventHandler(RightClickMenu_Click));
            // Only AoC and Rift add entity actions. For any other game the menu holds just the
            // name, the blank line and Close.
            switch( LocalDB.Settings.SelectedGame )
            {
                case eGame.AoC:
                    {
                        // An unknown entity can be made either an NPC or a human. A human can be
                        // made an NPC and an NPC can be made a human. Only humans get the KoS and
                        // class options.
                        if (Info.EntType == eEntityType.Unkown)
                        {
                            ContextMenu.MenuItems.Add(new MenuItem("Set as NPC", new EventHandler(RightClickMenu_Click)));
                            ContextMenu.MenuItems.Add(new MenuItem("Set as human", new EventHandler(RightClickMenu_Click)));
                        }
                        if( Info.EntType == eEntityType.Human )
                        {
                            ContextMenu.MenuItems.Add(new MenuItem("Set as NPC", new EventHandler(RightClickMenu_Click)));
                            // KoS membership is checked by the human list index, so exactly one of
                            // "Add to KoS" or "Remove from KoS" is offered.
                            if (EntityLists.gKoSList.IsKoSEntry(Info.EntIndex))
                            {
                                ContextMenu.MenuItems.Add(new MenuItem("Remove from KoS", new EventHandler(RightClickMenu_Click)));
                            }
                            else
                            {
                                ContextMenu.MenuItems.Add(new MenuItem("Add to KoS", new EventHandler(RightClickMenu_Click)));
                            }
                            MenuItem AddClassMI = new MenuItem("Change class");
                            // Adds one item per eHumanClasses value from 1 up to the member count,
                            // inclusive. This assumes the enum's values are 1 to N.
                            // RightClickMenu_Click converts a clicked item back into a class by
                            // comparing its text with the same ToString names.
                            for (int EnumIndex = 1, EnumTotal = Enum.GetValues(typeof(eHumanClasses)).Length; EnumIndex <= EnumTotal; EnumIndex++)
                            {
                                eHumanClasses Use = (eHumanClasses)EnumIndex;
                                AddClassMI.MenuItems.Add(Use.ToString(), new EventHandler(RightClickMenu_Click));
                            }
                            ContextMenu.MenuItems.Add(AddClassMI);
                        }
                        if (Info.EntType == eEntityType.NPC)
                        {
                            ContextMenu.MenuItems.Add(new MenuItem("Set as human", new EventHandler(RightClickMenu_Click)));
                        }
                        ContextMenu.MenuItems.Add(new MenuItem("Remove Entity from list", new EventHandler(RightClickMenu_Click)));
                        // The parent "Death report" item is also wired to the click handler, but
                        // its text matches no command, so clicking it directly only rebuilds the
                        // list. The channel choice is in its sub-items.
                        MenuItem DeathMI = ContextMenu.MenuItems.Add("Death report", new EventHandler(RightClickMenu_Click));
                        DeathMI.MenuItems.Add(new MenuItem("Death report in Raid or group channel", new EventHandler(RightClickMenu_Click)));
                        DeathMI.MenuItems.Add(new MenuItem("Death report in Guild channel", new EventHandler(RightClickMenu_Click)));
                        DeathMI.MenuItems.Add(new MenuItem("Death report in tell", new EventHandler(RightClickMenu_Click)));

                        MenuItem IngameReportMI = ContextMenu.MenuItems.Add("Ingame entity report", new EventHandler(RightClickMenu_Click));
                        IngameReportMI.MenuItems.Add(new MenuItem("Only generate ingame entity report", new EventHandler(RightClickMenu_Click)));
                        IngameReportMI.MenuItems.Add(new MenuItem("Show report in Raid or Group channel", new EventHandler(RightClickMenu_Click)));
                        IngameReportMI.MenuItems.Add(new MenuItem("Show report in Guild channel", new EventHandler(RightClickMenu_Click)));
                        IngameReportMI.MenuItems.Add(new MenuItem("Show report in tell", new EventHandler(RightClickMenu_Click)));
                    }
                    break;
                // Rift gets only the report sub-menus. The tell and death commands they lead to
                // act only when the game is AoC or SecretWorld, so for Rift those commands do
                // nothing.
                case eGame.Rift:
                    {
                        MenuItem DeathMI = ContextMenu.MenuItems.Add("Death report", new EventHandler(RightClickMenu_Click));
                        DeathMI.MenuItems.Add(new MenuItem("Death report in Raid or group channel", new EventHandler(RightClickMenu_Click)));
                        DeathMI.MenuItems.Add(new MenuItem("Death report in Guild channel", new EventHandler(RightClickMenu_Click)));
                        DeathMI.MenuItems.Add(new MenuItem("Death report in tell", new EventHandler(RightClickMenu_Click)));

                        MenuItem IngameReportMI = ContextMenu.MenuItems.Add("Ingame entity report", new EventHandler(RightClickMenu_Click));
                        IngameReportMI.MenuItems.Add(new MenuItem("Only generate ingame entity report", new EventHandler(RightClickMenu_Click)));
                        IngameReportMI.MenuItems.Add(new MenuItem("Show report in Raid or Group channel", new EventHandler(RightClickMenu_Click)));
                        IngameReportMI.MenuItems.Add(new MenuItem("Show report in Guild channel", new EventHandler(RightClickMenu_Click)));
                        IngameReportMI.MenuItems.Add(new MenuItem("Show report in tell", new EventHandler(RightClickMenu_Click)));
                    }
                    break;
            }
            // "&Close" matches no command, so closing through it just rebuilds the list.
            ContextMenu.MenuItems.Add(new MenuItem("&Close", new EventHandler(RightClickMenu_Click)) );
            ContextMenu.Show( dgList, pPosition );
            dgList.ContextMenu = ContextMenu;
        }

        /// <summary>
        /// Carries out a context-menu command on the entity in the stored row. Commands that change
        /// entity data leave fGenerateList true, so the grid is rebuilt to show the change. Report
        /// commands clear it, so the current rows and selection are kept. Early returns skip the
        /// rebuild.
        /// </summary>
        private void RightClickMenu_Click(object sender, EventArgs e)
        {
            if (gSelectedIndex == -1)
            {
                return;
            }
            MenuItem Use = (MenuItem)sender;
            DataGridViewRow Row = dgList.Rows[gSelectedIndex];
            // The entity is looked up again by name at click time, using the same row index the
            // menu was built for.
            string szEntityName = (string)Row.Cells[1].Value;

            stEntityInfo Info = EntityLists.GetEntityInformation(ref szEntityName, szEntityName.GetHashCode(), false);
            // A name that no longer resolves to an entity stops here without a rebuild.
            if (Info.EntType == eEntityType.None)
            {
                return;
            }

            bool fGenerateList = true;
            string szCommand = Use.Text;
            // Matches on the exact menu text, so any change to a label in BuildAndShowMenu must be
            // made here too.
            switch (szCommand)
            {
                case "Set as NPC":
                    {
                        // Looks up the name's index in the NPC list, then asks the log storage to
                        // re-tag entries from the old type and index to the NPC one.
                        int NPCIndex = EntityLists.gNPCList.GetItemIndex(ref szEntityName, szEntityName.GetHashCode(), true);
                        MainWindow.gLogStorage.ChangeEntityType(Info, new stEntityInfo(NPCIndex, eEntityType.NPC));
                    }
                    break;
                case "Set as human":
                    {
                        int HumanIndex = EntityLists.gHumanList.GetItemIndex(ref szEntityName, szEntityName.GetHashCode(), true);
                        MainWindow.gLogStorage.ChangeEntityType(Info, new stEntityInfo(HumanIndex, eEntityType.Human));
                    }
                    break;
                case "Remove from KoS":
                    // Guards the KoS commands: KoS entries are keyed by the human list index,
                    // which has no meaning for other types. The return also skips the grid
                    // rebuild.
                    if (Info.EntType != eEntityType.Human) {
                        return;
                    }
                    {
                        if (EntityLists.gKoSList.IsKoSEntry(Info.EntIndex))
                        {
                            EntityLists.gKoSList.RemoveKoSEntry(Info.EntIndex);
                        }
                    }
                    break;
                case "Add to KoS":
                    if (Info.EntType != eEntityType.Human)
                    {
                        return;
                    }
                    {
                        if (!EntityLists.gKoSList.IsKoSEntry(Info.EntIndex))
                        {
                            // New KoS entries are stored by name with an empty reason. The reason
                            // can be set later with the Save button.
                            EntityLists.gKoSList.AddKoSEntry(szEntityName, "");
                        }
                    }
                    break;
                case "Remove Entity from list":
                    {
                        // Any log entry still tied to the entity blocks removal. In that case a
                        // message is shown, and the break still lets the grid rebuild.
                        List<stLogItem> Items = MainWindow.gLogStorage.GetList(Info, -1, true, true);
                        if (Items.Count > 0)
                        {
                            string szCaption = "Failed to remove " + szEntityName;
                            string szMessage = "You cannot remove entity s that are currently in use";
                            MessageBox.Show(szMessage, szCaption);
                            break;
                        }
                        // Clears the KoS and report references before removing the entity itself,
                        // so that neither list keeps pointing at it.
                        if (EntityLists.gKoSList.IsKoSEntry(Info))
                        {
                            EntityLists.gKoSList.RemoveKoSEntry(Info);
                        }
                        if (EntityLists.gReportList.GetReportIndex(Info) != -1)
                        {
                            EntityLists.gReportList.RemoveEntityReport(Info);
                        }
                        EntityLists.Remove(Info);
                    }
                    break;
                case "Only generate ingame entity report":
                    {
                        // Creates a stored report and leaves the grid unchanged. The report shows
                        // up later under the Reports list.
                        fGenerateList = false;
                        List<stLogItem> Items = MainWindow.gLogStorage.GetList(Info, -1, LocalDB.Settings.FilterSettings.MergePetsWithOwners, true);
                        // With no log entries in memory for the entity, no report is stored and
                        // the method returns without rebuilding.
                        if (Items.Count == 0)
                        {
                            string szCaption = "Failed to generate report for " + szEntityName;
                            string szMessage = "There was not sufficient log entries in memory";
                            MessageBox.Show(szMessage, szCaption);
                            return;
                        }
                        // Copies the current filter settings onto the stats generator before
                        // parsing, so the report follows the same self-damage, pet-merge and
                        // ability filters as the rest of the program.
                        StatsGenEntity AoCInfo = new StatsGenEntity(szEntityName, Info);
                        AoCInfo.HideSelfDmg = LocalDB.Settings.FilterSettings.HideSelfInflicted;
                        AoCInfo.MergePetDamage = LocalDB.Settings.FilterSettings.MergePetsWithOwners;
                        AoCInfo.FilterAbilities = LocalDB.Settings.FilterSettings.DoAbilityFilter;

                        AoCInfo.Parse(ref Items);
                        // The log items are cleared and trimmed once they are parsed, which
                        // releases the list's backing array.
                        Items.Clear();
                        Items.TrimExcess();
                        // The string from GetStatsStringDetails is stored as the short form and
                        // GetStatsString as the long form, in that argument order.
                        string szReportShort = AoCInfo.GetStatsStringDetails();
                        string szReportLong = AoCInfo.GetStatsString();
                        EntityLists.gReportList.AddItem(Info, szReportShort, szReportLong);
                    }
                    break;
                case "Show report in Guild channel":
                    {
                        fGenerateList = false;
                        // AoC and SecretWorld share the AoC report generator, which is given the
                        // game folder and this entity. Every other game falls to the Rift
                        // generator, which is not passed the entity. It reports with the stats
                        // settings, sorted by damage done.
                        switch( LocalDB.Settings.SelectedGame)
                        {
                            case eGame.AoC:
                            case eGame.SecretWorld:
                                {
                                    AoCGenerateIngameReport IngameReport = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                                    // CurrentEncounter is set to -1 before each report, in every
                                    // branch that generates one.
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.GenerateReport(Info, eReportChannel.Guild);
                                }
                                break;
                            default:
                                {
                                    RiftGenerateIngameReport IngameReport = new RiftGenerateIngameReport();
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), eReportChannel.Guild, eStatsSortMethod.DamageDone);
                                }
                                break;
                        }   
                    }
                    break;
                case "Show report in Raid or Group channel":
                    {
                        fGenerateList = false;
                        switch (LocalDB.Settings.SelectedGame)
                        {
                            case eGame.AoC:
                            case eGame.SecretWorld:
                                {
                                    AoCGenerateIngameReport IngameReport = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.GenerateReport(Info, eReportChannel.GroupOrRaid);
                                }
                                break;
                            default:
                                {
                                    RiftGenerateIngameReport IngameReport = new RiftGenerateIngameReport();
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.GenerateReport(LocalDB.Settings.FilterSettings.GetStatsSettings(), eReportChannel.GroupOrRaid, eStatsSortMethod.DamageDone);
                                }
                                break;
                        }
                    }
                    break;
                // Reports by tell exist only for AoC and SecretWorld, with the entity's name as
                // the recipient. For other games this command does nothing.
                case "Show report in tell":
                    {
                        fGenerateList = false;
                        switch (LocalDB.Settings.SelectedGame)
                        {
                            case eGame.AoC:
                            case eGame.SecretWorld:
                                {
                                    AoCGenerateIngameReport IngameReport = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.TargetPlayerName = szEntityName;
                                    IngameReport.GenerateReport(Info, eReportChannel.Tell);
                                }
                                break;
                        }
                    }
                    break;
                // Death reports, in every channel, are generated only for AoC and SecretWorld.
                case "Death report in Raid or group channel":
                    {
                        fGenerateList = false;
                        switch (LocalDB.Settings.SelectedGame)
                        {
                            case eGame.AoC:
                            case eGame.SecretWorld:
                                {
                                    AoCGenerateIngameReport IngameReport = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.GenerateDeathReport(Info, eReportChannel.GroupOrRaid);
                                }
                                break;
                        }
                    }
                    break;
                case "Death report in Guild channel":
                    {
                        fGenerateList = false;
                        switch (LocalDB.Settings.SelectedGame)
                        {
                            case eGame.AoC:
                            case eGame.SecretWorld:
                                {
                                    AoCGenerateIngameReport IngameReport = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.GenerateDeathReport(Info, eReportChannel.Guild);
                                }
                                break;
                        }
                    }
                    break;
                case "Death report in tell":
                    {
                        fGenerateList = false;
                        switch (LocalDB.Settings.SelectedGame)
                        {
                            case eGame.AoC:
                            case eGame.SecretWorld:
                                {
                                    AoCGenerateIngameReport IngameReport = new AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
                                    IngameReport.CurrentEncounter = -1;
                                    IngameReport.TargetPlayerName = szEntityName;
                                    IngameReport.GenerateDeathReport(Info, eReportChannel.Tell);
                                }
                                break;
                        }
                    }
                    break;
            }
            // Runs after every command. Class sub-items fall through the switch above, and a text
            // equal to a class name is applied here with the human list index and forces a
            // rebuild. Example: clicking the item made from (eHumanClasses)3 sets class 3 on that
            // human.
            int EntTotal = Enum.GetValues(typeof(eHumanClasses)).Length;
            for (int EntIndex = 1; EntIndex <= EntTotal; EntIndex++)
            {
                eHumanClasses HumanClass = (eHumanClasses)EntIndex;
                if (Use.Text == HumanClass.ToString())
                {
                    fGenerateList = true;
                    EntityLists.gHumanList.SetHumanClass(Info.EntIndex, HumanClass);
                    break;
                }
            }
            if (fGenerateList)
            {
                GenerateList();
            }
        }

        /// <summary>
        /// Switches the shown list when the combo selection changes. It clears the stored row
        /// first, because row indexes from the old list are meaningless in the new one.
        /// </summary>
        private void cbListType_SelectedIndexChanged(object sender, EventArgs e)
        {
            gSelectedIndex = -1;
            string szListType = (string)cbListType.SelectedItem;
            // Compares with the ToString names the constructor put in the combo box. Text that
            // matches no case keeps the previous gListType but still rebuilds.
            switch (szListType)
            {
                case "NPCs":
                    gListType = eEntityList.NPCs;
                    bAddKoS.Enabled = false;
                    tbReason.Enabled = false;
                    break;
                case "Players":
                    gListType = eEntityList.Players;
                    bAddKoS.Enabled = false;
                    tbReason.Enabled = false;
                    break;
                case "KoS":
                    gListType = eEntityList.KoS;
                    bAddKoS.Enabled = true;
                    tbReason.Enabled = true;
                    break;
                case "Reports":
                    gListType = eEntityList.Reports;
                    bAddKoS.Enabled = false;
                    tbReason.Enabled = false;
                    break;
                case "Unkowns":
                    gListType = eEntityList.Unkowns;
                    bAddKoS.Enabled = false;
                    tbReason.Enabled = false;
                    break;
            }
            GenerateList();
        }

        /// <summary>
        /// Refills the grid from the list that gListType selects. Each row is the class icon, the
        /// name and, for KoS, the reason. Rows are sorted at the end, so row positions and list
        /// indexes differ from then on. The selection and the detail boxes are cleared first.
        /// </summary>
        private void GenerateList() 
        {
            RemoveListBoxSelection();

            dgList.SuspendLayout();
            // The rows are rebuilt from scratch each time, inside a layout suspension, instead of
            // being updated in place.
            dgList.Rows.Clear();

            stEntityInfo Info = new stEntityInfo();
            switch (gListType)
            {
                case eEntityList.Players:
                    {
                        // The loop index is used as the entity index for the icon lookup. Slots
                        // with an empty name are skipped and get no row.
                        for (int EntIndex = 0; EntIndex < EntityLists.gHumanList.Count; EntIndex++)
                        {
                            string szEntName = EntityLists.gHumanList.GetName(EntIndex);
                            if (szEntName.Length != 0)
                            {
                                Bitmap ClassIcon = UIUtils.GetClassIcon(new stEntityInfo(EntIndex, eEntityType.Human), LocalDB.Settings.SelectedGame);
                                object[] Row = new object[] { ClassIcon, szEntName, "" };
                                dgList.Rows.Add(Row);
                            }
                        }
                    }
                    break;
                case eEntityList.NPCs:
                    {
                        for (int EntIndex = 0; EntIndex < EntityLists.gNPCList.Count; EntIndex++)
                        {
                            string szEntName = EntityLists.gNPCList.GetName(EntIndex);
                            // Leaves out NPC names that are on the human list's block list,
                            // besides empty slots. Each NPC's own type picks its icon.
                            if (szEntName.Length != 0 && !EntityLists.gHumanList.IsInBlockList(szEntName,0) )
                            {
                                Info = new stEntityInfo(EntIndex, EntityLists.gNPCList.GetNPCType(EntIndex));
                                Bitmap ClassIcon = UIUtils.GetClassIcon(Info, LocalDB.Settings.SelectedGame);
                                object[] Row = new object[] { ClassIcon, szEntName, "" };
                                dgList.Rows.Add(Row);
                            }
                        }
                    }
                    break;
                case eEntityList.Unkowns:
                    {
                        for (int EntIndex = 0; EntIndex < EntityLists.gUnkownList.Count; EntIndex++)
                        {
                            string szEntName = EntityLists.gUnkownList.GetName(EntIndex);
                            if (szEntName.Length != 0)
                            {
                                Info = new stEntityInfo(EntIndex, eEntityType.Unkown);
                                Bitmap ClassIcon = UIUtils.GetClassIcon(Info, LocalDB.Settings.SelectedGame);
                                object[] Row = new object[] { ClassIcon, szEntName, "" };
                                dgList.Rows.Add(Row);
                            }
                        }
                    }
                    break;
                case eEntityList.KoS:
                    {
                        for (int KoSIndex = 0; KoSIndex < EntityLists.gKoSList.Count; KoSIndex++)
                        {
                            // KoS rows are not filtered for empty names. Each entity is resolved
                            // by name for its icon, and its reason goes into the third cell.
                            string szEntName = EntityLists.gKoSList.GetKoSItem(KoSIndex).PlayerName;
                            string szKoSReason = EntityLists.gKoSList.GetKoSItem(KoSIndex).Reason;
                            Info = EntityLists.GetEntityInformation(ref szEntName, szEntName.GetHashCode(), false);
                            Bitmap ClassIcon = UIUtils.GetClassIcon(Info, LocalDB.Settings.SelectedGame);

                            object[] Row = new object[] { ClassIcon, szEntName, szKoSReason };
                            dgList.Rows.Add(Row);
                        }
                    }
                    break;
                case eEntityList.Reports:
                    {
                        // Report rows carry only an icon and a name, taken from the report's
                        // stored entity info.
                        for (int ReportIndex = 0; ReportIndex < EntityLists.gReportList.Count; ReportIndex++)
                        {
                            Bitmap ClassIcon = UIUtils.GetClassIcon(EntityLists.gReportList.GetItem(ReportIndex).EntInfo, LocalDB.Settings.SelectedGame);
                            string szEntitiyname = EntityLists.GetEntityName( EntityLists.gReportList.GetItem(ReportIndex).EntInfo);
                            object[] Row = new object[] { ClassIcon, szEntitiyname };
                            dgList.Rows.Add(Row);
                        }
                    }
                    break;
            }
            // Sorting happens after every rebuild, using DataGridEntityListSorter in ascending
            // order.
            dgList.Sort(new DataGridEntityListSorter(SortOrder.Ascending));

            dgList.ResumeLayout();
        }

        /// <summary>
        /// Saves tbReason as the KoS reason of the highlighted row's entity. It takes the grid's
        /// own selected row rather than the last clicked one, and ignores anything that is not a
        /// human.
        /// </summary>
        private void bSave_Click(object sender, EventArgs e)
        {
            // Nothing is highlighted, so there is nothing to save.
            if (dgList.SelectedRows.Count == 0)
            {
                return;
            }
            gSelectedIndex = dgList.SelectedRows[0].Index;
            DataGridViewRow Row = dgList.SelectedRows[0];
            string szCharName = (string)Row.Cells[1].Value;
            stEntityInfo Info = EntityLists.GetEntityInformation(ref szCharName, szCharName.GetHashCode(), false);
            if (Info.EntType != eEntityType.Human)
            {
                return;
            }
            // The rebuild that follows clears the selection and all three detail boxes.
            EntityLists.gKoSList.SetKoSReason(Info.EntIndex, tbReason.Text);
            GenerateList();
        }

        /// <summary>
        /// Forgets the stored row and blanks the detail boxes. It does not change their Enabled
        /// state or the grid's own highlight.
        /// </summary>
        private void RemoveListBoxSelection()
        {
            gSelectedIndex = -1;

            tbEntityClass.Text = "";
            tbEntityName.Text = "";
            tbReason.Text = "";
        }

        /// <summary>
        /// Asks for a player name and adds it to KoS with an empty reason. The grid is rebuilt
        /// whenever the dialog was not cancelled, including after an invalid name.
        /// </summary>
        private void bAddKoS_Click(object sender, EventArgs e)
        {
            using (DialogBoxTextBox DialogBox = new DialogBoxTextBox())
            {
                DialogBox.Text = "Input player name";
                // Cancel returns before the rebuild, so the grid is left as it was.
                if (DialogBox.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                string szPlayerName = DialogBox.InputText;
                // ValidPlayerNick runs first and trims the name through ref, so the length check
                // and the stored entry both use the trimmed text. Example: "  Bob " is stored as
                // "Bob", "Bob Smith" is rejected, and "   " trims to empty and is rejected by the
                // length check.
                if (ValidPlayerNick(ref szPlayerName) && szPlayerName.Length != 0)
                {
                    EntityLists.gKoSList.AddKoSEntry(szPlayerName, "");
                }
                else
                {
                    MessageBox.Show("Invalid name", "The name you entered is invalid");
                }
            }
            GenerateList();
        }

        /// <summary>
        /// Trims PlayerName in place and rejects it only if a space character remains inside it. An
        /// empty result still passes, so callers check the length themselves.
        /// </summary>
        private bool ValidPlayerNick(ref string PlayerName)
        {
            PlayerName = PlayerName.Trim();
            if (PlayerName.IndexOf(' ') != -1) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the detail boxes for the stored row, resolving the entity by name. The class and
        /// KoS reason are shown only for humans, and a pet shows its owner's name in tbReason.
        /// </summary>
        private void ShowSelectEntityInfo()
        {
            if (gSelectedIndex == -1)
            {
                return;
            }
            DataGridViewRow Row = dgList.Rows[gSelectedIndex];
            string szEntityName = (string)Row.Cells[1].Value;
            stEntityInfo Info = EntityLists.GetEntityInformation(ref szEntityName, szEntityName.GetHashCode(), false);
            tbEntityName.Text = szEntityName;
            if (Info.EntType == eEntityType.Human)
            {
                // The class name comes from the AoC static data whatever game is selected.
                tbEntityClass.Text = GameLogParser.AoC.AoCStaticData.GetHumanClassName(EntityLists.gHumanList.GetHumanClass(Info.EntIndex));
                if (EntityLists.gKoSList.IsKoSEntry(Info.EntIndex))
                {
                    tbReason.Enabled = true;
                    // tbReason is enabled only for a human on the KoS list, so only that reason
                    // can be edited and saved with the Save button.
                    tbReason.Text = EntityLists.gKoSList.GetKoSReason(Info.EntIndex);
                }
                else
                {
                    tbReason.Enabled = false;
                }
            }
            else if (Info.EntType == eEntityType.Pet)
            {
                // A pet's owner is looked up through the NPC list. If there is no owner, tbReason
                // keeps its previous text.
                stEntityInfo Owner = EntityLists.gNPCList.GetOwnerEntity(Info);
                if (Owner.EntType != eEntityType.None)
                {
                    tbReason.Text = "Owner ent: " + EntityLists.GetEntityName(Owner);
                }
                tbEntityClass.Enabled = false;
                tbReason.Enabled = false;
            }
            else
            {
                tbEntityClass.Enabled = false;
                tbReason.Enabled = false;
            }
        }
    }
}
