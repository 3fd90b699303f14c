/*
 * Builds the right-click menu for one encounter and acts on the chosen item. BuildAndShowMenu
 * records the selected encounter and starts a 30-second timer. When the timer fires, it disposes
 * the menu and clears the open flag. Choosing Delete removes that encounter's logs from the main
 * window's storage and raises the callback with true. Every other item only clears the open flag.
 */
using System;
using System.Windows.Forms;

using GuildStats_Shared_All;

using GameLogParser;

namespace VeldeDor.Utils
{
    class MenuEncounters
    {
        public delegate void dMenuClicked(bool EntityListChanged);

        Timer gTimer;
        ContextMenu gMenu = null;

        bool gMenuIsOpen = false;

        stEncounter gSelectedEnc;

        public MenuEncounters()
        {
            gTimer = new Timer();
            gTimer.Tick += new EventHandler(gTimer_Tick);
            // The interval is in milliseconds, so 30000 is 30 seconds.
            gTimer.Interval = 30000;
            gTimer.Enabled = false;
        }

        /// <summary>
        /// Disposes the menu from the latest build and stops the timer. The empty menus returned
        /// for invalid input are never assigned to gMenu, so they are not disposed here.
        /// </summary>
        void gTimer_Tick(object sender, EventArgs e)
        {
            gMenuIsOpen = false;
            gMenu.Dispose();
            gTimer.Enabled = false;
        }

        private event dMenuClicked eMenuClicked;

        public bool MenuIsOpen
        {
            get { return gMenuIsOpen; }
            set { gMenuIsOpen = value; }
        }
        public dMenuClicked cbMenuClicked
        {
            get { return eMenuClicked; }
            set { eMenuClicked = value; }
        }

        public ContextMenu BuildAndShowMenu(int EncounterIndex)
        {
            // Both invalid cases return a new, empty, untracked menu without starting the timer.
            // For -1, gSelectedEnc keeps its previous value.
            if (EncounterIndex == -1)
                return new ContextMenu();

            gSelectedEnc = EntityLists.gEncounterList.GetItem(EncounterIndex);
            if (string.IsNullOrEmpty(gSelectedEnc.Name))
                return new ContextMenu();

            this.gMenu = new ContextMenu();
            gMenu.MenuItems.Clear();

            gTimer.Enabled = true;
            gTimer.Start();

            // All five items share one handler, which acts only on the item whose text is exactly
            // "Delete"; the blank items serve as spacers.
            gMenu.MenuItems.Add("Encounter: " + gSelectedEnc.Name, new EventHandler(RightClickMenu_Click));
            gMenu.MenuItems.Add(" ", new EventHandler(RightClickMenu_Click));
            gMenu.MenuItems.Add("Delete", new EventHandler(RightClickMenu_Click));
            gMenu.MenuItems.Add(" ", new EventHandler(RightClickMenu_Click));
            gMenu.MenuItems.Add("&Close", new EventHandler(RightClickMenu_Click));

            gMenuIsOpen = true;
            return gMenu;
        }

        /// <summary>
        /// Fired when the user clicks a item in the right click menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightClickMenu_Click(object sender, EventArgs e)
        {
            gMenuIsOpen = false;
            // Stops if no encounter with a name has been selected, which includes a click before
            // any valid build.
            if (string.IsNullOrEmpty(gSelectedEnc.Name))
            {
                return;
            }

            MenuItem selMenu = (MenuItem)sender;
            if (selMenu.Text.Equals("Delete"))
            {
                // Logs are deleted by encounter name. The callback receives true so the listener
                // knows the entity list changed.
                MainWindow.gLogStorage.DeleteLogsRange(gSelectedEnc.Name);
                if (eMenuClicked != null) { eMenuClicked(true); }
            }
        }
        
    }
}
