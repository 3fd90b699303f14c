/*
 * Shows parsed logs as an HTML page in a WebBrowser, chosen by encounter and optionally narrowed
 * to one raid member. The constructor fills the Encounters drop-down from
 * EntityLists.gEncounterList and the Filter drop-down from EntityLists.gRaidList. A filter click
 * only stores its text. An encounter click rebuilds the browser and renders the matching logs
 * through LogsToHtmlClient, using whatever filter is stored at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using GuildStats_Shared_All;

using GameLogParser;
using VeldeDor.Utils;


namespace VeldeDor.Forms
{
    public partial class LogViewer : Form
    {
        /// <summary>
        /// Text of the last Filter item clicked. It is null until one is chosen, and null, empty or
        /// "all" all mean no entity filter in LoadLogs.
        /// </summary>
        private String gEntityFilter;
        public LogViewer()
        {
            this.InitializeComponent();

            this.FormClosing += new FormClosingEventHandler(this.LogViewer_FormClosing);

            //Load Encounters
            ToolStripItem tItem = toolStripDropDownButton1.DropDownItems.Add("everything");
            // Button_Click matches the "everything" entry by its text and maps it to encounter
            // index -1, meaning all logs.
            tItem.Click += new EventHandler(this.Button_Click);

            //Go trough each encounter and add a button
            int i;
            // Button_Click finds the encounter again by name through GetItemIndex, not by menu
            // position.
            for (i = 0; i < EntityLists.gEncounterList.Count; i++)
            {
                tItem = toolStripDropDownButton1.DropDownItems.Add(EntityLists.gEncounterList.GetItem(i).Name);
                tItem.Click += new EventHandler(this.Button_Click);
            }


            ToolStripItem RaidTItem = menuFilter.DropDownItems.Add("all");
            RaidTItem.Click += new EventHandler(this.FilterButton_Click);

            // The displayed name from GetEntityName is the same text that LoadLogs later passes
            // back to GetEntityInformation.
            for (i = 0; i < EntityLists.gRaidList.Count; i++)
            {
                stEntityInfo Ent = EntityLists.gRaidList.GetItem(i);
                string Name = EntityLists.GetEntityName(Ent);

                ToolStripItem Raid = this.menuFilter.DropDownItems.Add(Name);
                Raid.Click += new EventHandler(this.FilterButton_Click);
            }
        }

        /// <summary>
        /// Disposes the current browser and its document, then adds a new one with the designer's
        /// settings, so each load starts from an empty control.
        /// </summary>
        private void ReCreateBrowser()
        {
          if(gWebBrowser!=null)
              gWebBrowser.Dispose();

            gWebBrowser = new WebBrowser();
            this.gWebBrowser.AllowNavigation = false;
            this.gWebBrowser.AllowWebBrowserDrop = false;
            this.gWebBrowser.Dock = DockStyle.Fill;
            this.gWebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.gWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.gWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.gWebBrowser.Name = "gWebBrowser";
            this.gWebBrowser.ScriptErrorsSuppressed = true;
            this.gWebBrowser.Size = new System.Drawing.Size(803, 613);
            this.gWebBrowser.TabIndex = 0;

            this.Controls.Add(this.gWebBrowser);
        }

        /// <summary>
        /// Only records the choice; the page is not refreshed until an encounter is clicked again.
        /// </summary>
        private void FilterButton_Click(object sender, EventArgs e)
        {
            gEntityFilter = ((ToolStripItem)sender).Text;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            String str = ((ToolStripItem)sender).Text;
            int i=-1;
            
            // If a name is not found, the method returns before loading, so the page and the label
            // keep their previous state.
            if (str != "everything")
            {
                i = EntityLists.gEncounterList.GetItemIndex(str);

                if (i == -1)
                {
                    return;
                }
            }

            LoadLogs(i);

            this.lSelectedEncounter.Text = str;
        }

        private void LogViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Clear up log memory
            this.gWebBrowser.Dispose();
        }

        /// <summary>
        /// Takes an encounter index, or -1 for every stored log. The HTML client is disposed when
        /// the using block ends.
        /// </summary>
        private void LoadLogs(int EncounterIndex)
        {
            using (Utils.LogsToHtmlClient LogHTMLViewer = new LogsToHtmlClient())
            {
                List<stLogItem> FoundLogs;

                this.ReCreateBrowser();

                if (EncounterIndex != -1)
                {
                    FoundLogs = MainWindow.gLogStorage.GetList(EncounterIndex);

                }
                else //All
                {
                    FoundLogs = MainWindow.gLogStorage.Logs;
                }
                //Filter to the specifed entity name, this way of doing it will keep the directy from arguing between eachothers in the xml logs
                //And thus save "alot" of ram
                if (!String.IsNullOrEmpty(gEntityFilter) && gEntityFilter != "all")
                {
                    // Looks up the entity by name and the name's hash code; the result becomes the
                    // client's EntityFilter before GetDataFromLogs runs.
                    LogHTMLViewer.EntityFilter = EntityLists.GetEntityInformation(ref this.gEntityFilter, this.gEntityFilter.GetHashCode(),false);
                }

                //Create the HTML page
                LogHTMLViewer.GetDataFromLogs(ref FoundLogs);
                //Show page
                this.gWebBrowser.DocumentText = LogHTMLViewer.HTMLText;
                //Help garbage Collecting

                FoundLogs = null;

                return;
            }
        }
    }
}
