/*
 * Builds a right-click context menu for a named entity and carries out the chosen command.
 * BuildAndShowMenu looks the name up, stores it and the menu, picks items by entity type, selected
 * game, KoS entry and raid list size, then starts a timer. RightClickMenu_Click looks the stored
 * name up again, changes type, KoS or group lists, raises cbMenuClicked and runs death reports.
 * The timer marks the menu closed and disposes it 30 seconds after it was shown. Only the most
 * recent menu and name are kept, so building a new menu redirects clicks on an older one to the
 * new name.
 */
#region "Imports"
using System;
using System.Collections.Generic;
using System.Windows.Forms;
#endregion

namespace UIUtils
{
    class MenuEntity
    {
        #region "Properties"
        /// <summary>
        /// EntityListChanged is the flag a subscriber receives. Every click raises the event.
        /// </summary>
        public delegate void dMenuClicked(bool EntityListChanged);
        /// <summary>
        /// Backing delegate for cbMenuClicked; it is null until a subscriber is assigned, and the
        /// click handler checks for that.
        /// </summary>
        private event dMenuClicked eMenuClicked;
        /// <summary>
        /// Name from the last BuildAndShowMenu call; the click handler reads this, not the clicked
        /// item, to know which entity to act on.
        /// </summary>
        private string gEntInfo;
        private System.Windows.Forms.Timer gTimer;
        /// <summary>
        /// Last menu built; the timer tick disposes it.
        /// </summary>
        private ContextMenu gMenu;
        private bool gMenuIsOpen;

        public bool MenuIsOpen
        {
            get { return (this.gMenuIsOpen); }
            set { this.gMenuIsOpen = value; }
        }

        /// <summary>
        /// Assigning replaces the whole invocation list rather than adding a subscriber.
        /// </summary>
        public dMenuClicked cbMenuClicked
        {
            get { return (eMenuClicked); }
            set { eMenuClicked = value; }
        }
        #endregion

        public MenuEntity()
        {
            gTimer = new System.Windows.Forms.Timer();
            gTimer.Tick += new EventHandler(this.gTimer_Tick);
            gTimer.Interval = 30000; //30 seconds
            gTimer.Enabled = false;
        }

        private void gTimer_Tick(object sender, EventArgs e)
        {
            gMenuIsOpen = false;
            gMenu.Dispose();
            gTimer.Enabled = false;
        }

        public ContextMenu BuildAndShowMenu(string EntName)
        {
            ContextMenu RightClickMenu;

            this.gEntInfo = EntName;
            GuildStats_Shared_All.stEntityInfo EntInfo;

            // The entity is resolved from its name and that name's hash code; a None type means
            // the name is not in any entity list.
            EntInfo = GameLogParser.EntityLists.GetEntityInformation(ref EntName, EntName.GetHashCode(), false);
            if (EntInfo.EntType == GuildStats_Shared_All.eEntityType.None)
            {
                // This early return skips the timer, gMenu and the open flag, but gEntInfo has
                // already been overwritten with this name.
                return (new ContextMenu());
            }

            RightClickMenu = new ContextMenu();
            gMenu = RightClickMenu;
            RightClickMenu.MenuItems.Clear();
            
            // After 30000 ms the tick clears the open flag and disposes this menu, even if the
            // user is still looking at it.
            gTimer.Enabled = true;
            gTimer.Start();

            // The first item shows the name and the second is blank. Both go to the same handler,
            // which matches no command for them, so only the event fires.
            RightClickMenu.MenuItems.Add(EntName, new EventHandler(RightClickMenu_Click));
            RightClickMenu.MenuItems.Add(" ", new EventHandler(RightClickMenu_Click));
            // Report items appear only for AoC and SecretWorld.
            if (VeldeDor.LocalDB.Settings.SelectedGame == GuildStats_Shared_All.eGame.AoC || VeldeDor.LocalDB.Settings.SelectedGame == GuildStats_Shared_All.eGame.SecretWorld)
            {
                RightClickMenu.MenuItems.Add("Generate report for last death", new EventHandler(RightClickMenu_Click));
            }

            // Type-setting items are offered only while the entity is still Unkown.
            if (EntInfo.EntType == GuildStats_Shared_All.eEntityType.Unkown)
            {
                RightClickMenu.MenuItems.Add("Set as NPC", new EventHandler(RightClickMenu_Click));
                RightClickMenu.MenuItems.Add("Set as human", new EventHandler(RightClickMenu_Click));
            }

            if (EntInfo.EntType == GuildStats_Shared_All.eEntityType.Human)
            {
                if (GameLogParser.EntityLists.gKoSList.IsKoSEntry(EntInfo.EntIndex))
                {
                    RightClickMenu.MenuItems.Add("Remove from KoS", new EventHandler(RightClickMenu_Click));
                }
                else
                {
                    RightClickMenu.MenuItems.Add("Add to KoS", new EventHandler(RightClickMenu_Click));
                }

                if (GameLogParser.EntityLists.gRaidList.GetItemIndex(EntInfo) != -1)
                {
                    // The label depends on list size: 7 members gives "Remove raid member", 6 or
                    // fewer gives "Remove group member". Both take the same action.
                    if (GameLogParser.EntityLists.gRaidList.Count > 6)
                        RightClickMenu.MenuItems.Add("Remove raid member", new EventHandler(RightClickMenu_Click));
                    else
                        RightClickMenu.MenuItems.Add("Remove group member", new EventHandler(RightClickMenu_Click));
                }
            }

            if (VeldeDor.LocalDB.Settings.SelectedGame == GuildStats_Shared_All.eGame.AoC || VeldeDor.LocalDB.Settings.SelectedGame == GuildStats_Shared_All.eGame.SecretWorld)
            {
                // Parent item for three channel choices. Each sub-item has its own handler.
                MenuItem DeathReport = RightClickMenu.MenuItems.Add("Death report", new EventHandler(RightClickMenu_Click));
                DeathReport.MenuItems.Add("Death report in Raid or group channel", new EventHandler(RightClickMenu_Click));
                DeathReport.MenuItems.Add("Death report in Guild channel", new EventHandler(RightClickMenu_Click));
                DeathReport.MenuItems.Add("Death report in tell", new EventHandler(RightClickMenu_Click));
            }
            RightClickMenu.MenuItems.Add("&Close", new EventHandler(RightClickMenu_Click));

            gMenuIsOpen = true;
            return (RightClickMenu);
        }

        private void RightClickMenu_Click(object sender, EventArgs e)
        {
            string ResultString;

            // Cleared before any check, so every click marks the menu closed, even when no entity
            // name was stored.
            this.gMenuIsOpen = false;
            // Without a stored name there is nothing to look up, so the click does nothing else.
            if (string.IsNullOrEmpty(this.gEntInfo)) return;

            System.Windows.Forms.MenuItem Item = (System.Windows.Forms.MenuItem)sender;
            // The stored text is the bare entity name that BuildAndShowMenu looked up.
            ResultString = this.gEntInfo;

            // The type is read again at click time, so a type that changed after the menu opened
            // decides which actions apply.
            GuildStats_Shared_All.stEntityInfo EntInfo = GameLogParser.EntityLists.GetEntityInformation(ref ResultString, ResultString.GetHashCode(), false);

            if (EntInfo.EntType == GuildStats_Shared_All.eEntityType.Unkown)
            {
                // The entity gets an index in the NPC list, and log storage swaps the old entity
                // info for the new one.
                if (Item.Text == "Set as NPC")
                {
                    GuildStats_Shared_All.stEntityInfo NewEntInfo = new GuildStats_Shared_All.stEntityInfo();
                    NewEntInfo.EntIndex = GameLogParser.EntityLists.gNPCList.GetItemIndex(ref ResultString, ResultString.GetHashCode(), true);
                    NewEntInfo.EntType = GuildStats_Shared_All.eEntityType.NPC;

                    VeldeDor.MainWindow.gLogStorage.ChangeEntityType(EntInfo, NewEntInfo);
                }

                if (Item.Text == "Set as human")
                {
                    GuildStats_Shared_All.stEntityInfo NewEntInfo = new GuildStats_Shared_All.stEntityInfo();
                    NewEntInfo.EntIndex = GameLogParser.EntityLists.gHumanList.GetItemIndex(ref ResultString, ResultString.GetHashCode(), true);
                    NewEntInfo.EntType = GuildStats_Shared_All.eEntityType.Human;

                    VeldeDor.MainWindow.gLogStorage.ChangeEntityType(EntInfo, NewEntInfo);
                    
                    // Only the human path reruns the quick entity checks after the swap.
                    VeldeDor.MainWindow.gLogStorage.DoQuickEntityChecks();
                }
            }

            // This top-level item sends the report to the Guild channel, the same as "Death report
            // in Guild channel".
            if (Item.Text == "Generate report for last death")
            {
                VeldeDor.IngameReports.AoCGenerateIngameReport AoCGenerateIngameReport = new VeldeDor.IngameReports.AoCGenerateIngameReport(VeldeDor.LocalDB.GetGameFolder(VeldeDor.LocalDB.Settings.SelectedGame), VeldeDor.LocalDB.Settings.FilterSettings.GetStatsSettings());

                AoCGenerateIngameReport.CurrentEncounter = -1;
                AoCGenerateIngameReport.GenerateDeathReport(EntInfo, VeldeDor.IngameReports.eReportChannel.Guild);
            }

            if (EntInfo.EntType == GuildStats_Shared_All.eEntityType.Human)
            {
                if (Item.Text == "Remove from KoS")
                {
                    GameLogParser.EntityLists.gKoSList.RemoveKoSEntry(EntInfo.EntIndex);
                }
                else if (Item.Text == "Add to KoS")
                {
                    // KoS removal works by list index, but adding works by name with an empty
                    // second argument.
                    GameLogParser.EntityLists.gKoSList.AddKoSEntry(ResultString, "");
                }

                if (Item.Text == "Remove group member" || Item.Text == "Remove raid member")
                {
                    // The member is removed and then blocked, and party checks are rerun after
                    // both list changes.
                    GameLogParser.EntityLists.gRaidList.Remove(EntInfo);
                    GameLogParser.EntityLists.gRaidList.AddBlockedItem(EntInfo);
                    VeldeDor.MainWindow.gLogStorage.PartyListGenerator.ReDoPartyMemberChecks();
                }
            }

            // Type, KoS and group changes alter the entity lists that the windows show.
            if (eMenuClicked != null)
                eMenuClicked(Item.Text.StartsWith("Set as") || Item.Text.EndsWith("KoS") || Item.Text.EndsWith(" member"));

            // Report commands run after the event has fired. Their returns only skip the remaining
            // comparisons.
            string cmd = Item.Text;
            if (cmd == "Death report in Raid or group channel")
            {
                VeldeDor.IngameReports.AoCGenerateIngameReport AoCGenerateIngameReport = new VeldeDor.IngameReports.AoCGenerateIngameReport(VeldeDor.LocalDB.GetGameFolder(VeldeDor.LocalDB.Settings.SelectedGame), VeldeDor.LocalDB.Settings.FilterSettings.GetStatsSettings());

                AoCGenerateIngameReport.CurrentEncounter = -1;
                AoCGenerateIngameReport.GenerateDeathReport(EntInfo, VeldeDor.IngameReports.eReportChannel.GroupOrRaid);
                return;
            }
            else if (cmd == "Death report in Guild channel")
            {
                VeldeDor.IngameReports.AoCGenerateIngameReport AoCGenerateIngameReport = new VeldeDor.IngameReports.AoCGenerateIngameReport(VeldeDor.LocalDB.GetGameFolder(VeldeDor.LocalDB.Settings.SelectedGame), VeldeDor.LocalDB.Settings.FilterSettings.GetStatsSettings());

                AoCGenerateIngameReport.CurrentEncounter = -1;
                AoCGenerateIngameReport.GenerateDeathReport(EntInfo, VeldeDor.IngameReports.eReportChannel.Guild);
                return;
            }
            else if (cmd == "Death report in tell")
            {
                VeldeDor.IngameReports.AoCGenerateIngameReport AoCGenerateIngameReport = new VeldeDor.IngameReports.AoCGenerateIngameReport(VeldeDor.LocalDB.GetGameFolder(VeldeDor.LocalDB.Settings.SelectedGame), VeldeDor.LocalDB.Settings.FilterSettings.GetStatsSettings());

                AoCGenerateIngameReport.CurrentEncounter = -1;
                // A tell goes to the entity the menu was opened for.
                AoCGenerateIngameReport.TargetPlayerName = ResultString;
                AoCGenerateIngameReport.GenerateDeathReport(EntInfo, VeldeDor.IngameReports.eReportChannel.Tell);
            }
        }
    }
}
