/*
 * Turns parsed combat-log events into on-screen statistics and handles the main window's settings,
 * character, plugin, game and language menus. GeneratePrEntityStats builds per-entity tabs and a
 * text summary from a StatsGenEntity over the selected encounter's log items, and
 * GenerateTopXStats fills a ranked grid from a StatsGenTopX and may grow the window to fit it.
 * Choosing a game goes through bGameSelected into DoGameSpesificChanges, which stops real-time
 * parsing and clears the stored logs and stats. It then runs per-game setup, sets the active game
 * on the log storage, and rebuilds the language menu and plugin tabs in that order. Character
 * names, plugins and debug actions are handled by small event handlers that write straight into
 * LocalDB.Settings or gLogStorage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
//
using TheIO = System.IO;
using SolreRen;
using SolreRen.UtilityClasses;
using GuildStats_Shared_All;
using GameLogParser.Stats;
using GameLogParser;
//

namespace VeldeDor
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds the detail view for one entity: it resolves the name to an entity, parses that
        /// entity's log items for the selected encounter, and writes one tab per damage type plus
        /// an overview text. An empty name changes nothing, and a name that resolves to no entity
        /// returns only after the old stats are disposed and the name label is updated.
        /// </summary>
        private void GeneratePrEntityStats(string EntityName)
        {
            if (string.IsNullOrEmpty(EntityName))
            {
                return;
            }
            // Only one StatsGenEntity is kept, so the previous one is disposed before any lookup,
            // even if this call later returns early.
            if (gPrEntityStats != null)
            {
                gPrEntityStats.Dispose();
                gPrEntityStats = null;
            }
            lStatsEntityName.Text = "Name: " + EntityName;
            // The hash and the name go to the lookup together, and ref lets the lookup replace
            // EntityName, so the value stored in gCurrentPlayerInfo is the one the lookup handed
            // back.
            int nameHash = EntityName.GetHashCode();
            GuildStats_Shared_All.stEntityInfo entInfo = GameLogParser.EntityLists.GetEntityInformation(ref EntityName, nameHash, false);

            if (entInfo.EntType == eEntityType.None)
            {
                return;
            }
            gCurrentPlayerInfo.Name = EntityName;
            gCurrentPlayerInfo.NameHash = nameHash;
            gCurrentPlayerInfo.EntityType = entInfo.EntType;
            gCurrentEnt = entInfo;

            //Get log items
            List<GuildStats_Shared_All.stLogItem> loglist;
            // The log items are limited to the selected encounter, and the merge-pets and
            // hide-overheal filter settings are applied here, before parsing.
            loglist = gLogStorage.GetList(entInfo, GameLogParser.EntityLists.gEncounterList.SelectedEncounter, LocalDB.Settings.FilterSettings.MergePetsWithOwners, LocalDB.Settings.FilterSettings.HideOverhealAndDamage);

            //Process player
            if (gCurrentPlayerInfo.EntityType == eEntityType.Human)
            {
                // When the human list has no class for this entity, the class is worked out from
                // the abilities seen in the log storage.
                GuildStats_Shared_All.eHumanClasses htype = GameLogParser.EntityLists.gHumanList.GetHumanClass(entInfo);
                if (htype == eHumanClasses.Unkown)
                {
                    htype = GameLogParser.LogUtilities.GetClassFromAbility.GetHumanClassFromAbility(gLogStorage, gCurrentEnt);
                }

                // The label text comes from a second class lookup by the entity's index in the
                // human list.
                lStatsClass.Text = "Class: " + GameLogParser.AoC.AoCStaticData.GetHumanClassName(GameLogParser.EntityLists.gHumanList.GetHumanClass(gCurrentEnt.EntIndex));
                lStatsClass.Visible = true;
            }
            else
            {
                lStatsClass.Visible = false;
            }
            //
            lStatsEntityName.Visible = true;
            //Check if "Damage" gets changed to "Damage Abilities" or Damage Taken to Damage Taken abilities
            if (rbDamageDone.Checked || rbDamageTaken.Checked)
            {
                // The per-entity view shows abilities, so a top-list radio choice for damage or
                // healing is moved to the matching ability choice before the ability list is shown
                // at the end.
                rbDamageAbilities.Checked = true;
            }
            if (rbHealingTaken.Checked || rbHealingDone.Checked)
            {
                rbHealingAbility.Checked = true;
            }
            //
            gPrEntityStats = new GameLogParser.Stats.StatsGenEntity(gCurrentPlayerInfo.Name, entInfo);
            // Filter flags are copied from the settings before Parse, because they are read while
            // the log list is processed.
            gPrEntityStats.HideSelfDmg = LocalDB.Settings.FilterSettings.HideSelfInflicted;
            gPrEntityStats.MergePetDamage = LocalDB.Settings.FilterSettings.MergePetsWithOwners;
            gPrEntityStats.FilterAbilities = LocalDB.Settings.FilterSettings.DoAbilityFilter;
            gPrEntityStats.Parse(ref loglist);
            //
            gCurrentPlayerCombatTime = GameLogParser.AoC.AoCLogUtils.GetTimeInCombat(entInfo, loglist, GameLogParser.EntityLists.gEncounterList.SelectedEncounter);
            double dCombatTime = gCurrentPlayerCombatTime.TotalSeconds;
            double dDamage = gPrEntityStats.TotalDmg;
            //
            loglist.Clear();
            loglist.TrimExcess();
            loglist = null;
            //
            tcDamgeInfo.TabPages.Clear();

            //
            StatsGenEntity.stDefensiveInformation stDeffInfo = gPrEntityStats.DefensiveInformation;
            // The Defensive tab appears only when HasData reports data, and within it only
            // counters above zero get a line.
            if (stDeffInfo.HasData())
            {
                TabTextExt tdefInfo = new TabTextExt("Defensive");
                if (gPrEntityStats.DefensiveInformation.Blocked > 0)
                {
                    tdefInfo.AddLine("Blocked attacks: " + gPrEntityStats.DefensiveInformation.Blocked);
                }
                if (gPrEntityStats.DefensiveInformation.Dodge > 0)
                {
                    tdefInfo.AddLine("Dodges attacks: " + gPrEntityStats.DefensiveInformation.Dodge);
                }
                if (gPrEntityStats.DefensiveInformation.Missed > 0)
                {
                    tdefInfo.AddLine("Misses attacks: " + gPrEntityStats.DefensiveInformation.Missed);
                }
                if (gPrEntityStats.DefensiveInformation.Parries > 0)
                {
                    tdefInfo.AddLine("Parries attacks: " + gPrEntityStats.DefensiveInformation.Parries);
                }
                if (gPrEntityStats.DefensiveInformation.Absorbed > 0)
                {
                    tdefInfo.AddLine("Absorbed attacks: " + gPrEntityStats.DefensiveInformation.Absorbed);
                }
                if (gPrEntityStats.DefensiveInformation.Evade > 0)
                {
                    tdefInfo.AddLine("Evade attacks: " + gPrEntityStats.DefensiveInformation.Evade);
                }
                if (gPrEntityStats.DefensiveInformation.Interrupted > 0)
                {
                    tdefInfo.AddLine("Interrupted attacks: " + gPrEntityStats.DefensiveInformation.Interrupted);
                }
                if (gPrEntityStats.DefensiveInformation.Immune > 0)
                {
                    tdefInfo.AddLine("Immune attacks: " + gPrEntityStats.DefensiveInformation.Immune);
                }
                tcDamgeInfo.TabPages.Add(tdefInfo);
                tdefInfo.MakeCloseButton();
            }

            // One closable tab per damage type, each cast to stAttackInformation from the
            // DamageTypes collection.
            for (int i = 0; i < gPrEntityStats.DamageTypes.Count; i++)
            {
                StatsGenEntity.stAttackInformation attinfo = (StatsGenEntity.stAttackInformation)gPrEntityStats.DamageTypes[i];

                TabTextExt t = new TabTextExt(attinfo.Name);
                // The share of total damage is truncated, not rounded: 2,500 of 7,400 is 33.78%,
                // shown as 33%.
                t.AddLine("Damage: " + UIUtils.GetDamageString(attinfo.TotalDmg) + " - " + (int)((attinfo.TotalDmg / dDamage) * 100) + "%");
                t.AddLine("Attack count: " + attinfo.AttackCount);
                // DPS for a damage type is shown only when combat time is above zero; with 2,500
                // damage over 50 seconds it reads 50.
                if (dCombatTime > 0)
                {
                    t.AddLine("DPS: " + UIUtils.GetDamageString(attinfo.TotalDmg / dCombatTime));
                }
                if (attinfo.Crits > 0)
                {
                    // The crit rate uses double division before truncation: 7 crits in 20 attacks
                    // gives 0.35, shown as 35%.
                    t.AddLine("Critical hits: " + attinfo.Crits + " - " + (int)(((double)attinfo.Crits / attinfo.AttackCount) * 100) + "%");
                }
                t.AddLine("Average hit: " + UIUtils.GetDoubleString(attinfo.TotalDmg / attinfo.AttackCount));
                if (attinfo.HighestCritHit > 0)
                {
                    t.AddLine("Highest critical hit: " + UIUtils.GetDoubleString(attinfo.HighestCritHit));
                }
                if (attinfo.HighestHit > 0)
                {
                    t.AddLine("Highest normal hit: " + UIUtils.GetDoubleString(attinfo.HighestHit));
                }
                tcDamgeInfo.TabPages.Add(t);
                t.MakeCloseButton();
            }

            //UI Stuff
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Time in combat: " + UIUtils.GetTimeSpanString(gCurrentPlayerCombatTime));
            double dDPS;
            // DPS and HPS drop to 0 when either the total or the combat time is zero, so no
            // division by zero time happens here; 12,000 damage over 240 seconds gives 50.
            if (gPrEntityStats.TotalDmg > 0 && gCurrentPlayerCombatTime.TotalSeconds > 0)
            {
                dDPS = (gPrEntityStats.TotalDmg / gCurrentPlayerCombatTime.TotalSeconds);
            }
            else
            {
                dDPS = 0;
            }
            double dHPS;
            if (gPrEntityStats.TotalHeal > 0 && gCurrentPlayerCombatTime.TotalSeconds > 0)
            {
                dHPS = (gPrEntityStats.TotalHeal / gCurrentPlayerCombatTime.TotalSeconds);
            }
            else
            {
                dHPS = 0;
            }
            sb.AppendLine("Overall DPS: " + UIUtils.GetDamageString(dDPS));
            sb.AppendLine("Overall HPS: " + UIUtils.GetDamageString(dHPS));
            sb.AppendLine("Damage done: " + UIUtils.GetDamageString(gPrEntityStats.TotalDmg));
            sb.AppendLine("Damage taken: " + UIUtils.GetDamageString(gPrEntityStats.TotalDmgTaken));
            // Overkill and filtered amounts appear only when above zero, while the damage and
            // healing totals are always listed.
            if (gPrEntityStats.TotalOverKill > 0)
            {
                sb.AppendLine("Overkill: " + UIUtils.GetDamageString(gPrEntityStats.TotalOverKill));
            }
            if (gPrEntityStats.TotalFilterAbilityDamage > 0)
            {
                sb.AppendLine("Damage filtered: " + UIUtils.GetDamageString(gPrEntityStats.TotalFilterAbilityDamage));
            }
            sb.AppendLine();
            sb.AppendLine("Healing done: " + UIUtils.GetDamageString(gPrEntityStats.TotalHeal));
            sb.AppendLine("Healing taken: " + UIUtils.GetDamageString(gPrEntityStats.TotalHealTaken));
            if (gPrEntityStats.TotalOverHeal > 0)
            {
                sb.AppendLine("Overhealing: " + UIUtils.GetDamageString(gPrEntityStats.TotalOverHeal));
            }
            if (gPrEntityStats.TotalFilterAbilityHealing > 0)
            {
                sb.AppendLine("Healing filtered: " + UIUtils.GetDamageString(gPrEntityStats.TotalFilterAbilityHealing));
            }
            sb.AppendLine();
            sb.AppendLine("Highest burst dmg: " + UIUtils.GetDamageString(gPrEntityStats.HighestBurstDamageDone));
            sb.AppendLine("Highest burst heal: " + UIUtils.GetDamageString(gPrEntityStats.HighestBurstHealDone));
            sb.AppendLine("Self inflicted dmg: " + UIUtils.GetDamageString(gPrEntityStats.SelfInflictedDamage));
            // The overview text is written before ShowAbilityList runs, which uses the
            // StatsGenEntity and radio choices set above.
            tbStatsOverview.Text = sb.ToString();
            ShowAbilityList();
        }

        /// <summary>
        /// Fills the ranked entity grid from the given events, using the checked radio button to
        /// pick what is summed. When none of the five top-list choices is checked the method throws
        /// before any parsing.
        /// </summary>
        private void GenerateTopXStats(List<GuildStats_Shared_All.stLogItem> EventList)
        {
            //Setting up
            GameLogParser.Stats.StatsGenTopX parser = new StatsGenTopX();
            if (rbDamageDone.Checked)
            {
                parser.StatsType = GameLogParser.Stats.eStatsSortMethod.DamageDone;
            }
            else if (rbDamageTaken.Checked)
            {
                parser.StatsType = GameLogParser.Stats.eStatsSortMethod.DamageTaken;
            }
            else if (rbHealingTaken.Checked)
            {
                parser.StatsType = GameLogParser.Stats.eStatsSortMethod.HealingTaken;
            }
            else if (rbHealingDone.Checked)
            {
                parser.StatsType = GameLogParser.Stats.eStatsSortMethod.HealingDone;
            }
            else if (rbDeaths.Checked)
            {
                parser.StatsType = GameLogParser.Stats.eStatsSortMethod.Deaths;
            }
            else
            {
                throw new Exception("Unsupported Stats being generated");
            }
            //
            parser.GameStatsSettings = LocalDB.Settings.FilterSettings.GetStatsSettings();
            parser.CurrentPlayer = gLogStorage.CurrentPlayer;
            parser.PartyList = GameLogParser.EntityLists.gRaidList.ToArray();

            //Time to do the parsin
            parser.ParseLogs(EventList);
            //Show results
            dgEntityLists.SuspendLayout();
            // num counts only rows actually added, so skipped items leave no gaps in the shown
            // rank numbers.
            int num = 1;
            dgEntityLists.Rows.Clear();
            for (int i = 0; i < parser.List.Count; i++)
            {
                var item = parser.List[i];
                // Items with no entity type are skipped and get neither a row nor a rank.
                if (item.EntInfo.EntType == GuildStats_Shared_All.eEntityType.None || item.EntInfo.EntType == eEntityType.None)
                { //skip
                    continue;
                }
                //
                string EntityName = num + ") " + GameLogParser.EntityLists.GetEntityName(item.EntInfo);
                // The share is against parser.TotalValue and keeps two decimals through
                // GetDoubleString: 1,500 of 6,000 gives 25.
                double dP = ((double)item.Value / (double)parser.TotalValue) * 100;
                //
                Bitmap b = UIUtils.GetClassIcon(item.EntInfo, LocalDB.Settings.SelectedGame);

                dgEntityLists.Rows.Add(b, EntityName, UIUtils.GetDamageString(item.Value), UIUtils.GetDoubleString(dP) + "%");
                //
                num++;
            }
            dgEntityLists.ResumeLayout();
            //
            //Check if we need to change sizes

            if (dgEntityLists.Rows.Count > 0)
            {
                // The wanted grid height is 16 pixels per list item with a floor of 320: 12 items
                // give 192, raised to 320, and 30 items give 480.
                int iGridMin = 320;
                int iGridActual = this.dgEntityLists.Height;

                int calcMin = (parser.List.Count * 16);
                if (calcMin < 320)
                {
                    calcMin = iGridMin;
                }

                // The form grows only by the shortfall between the wanted and current grid height;
                // a grid already tall enough changes nothing.
                int dif = (calcMin - iGridActual);

                //we need more room ?
                if (dif > 0)
                {
                    int newHeight = this.Height + dif;

                    double d = newHeight;
                    Rectangle monitorArea = Screen.PrimaryScreen.Bounds;
                    // The grown form is capped at 80% of the primary screen: on a 1080-pixel
                    // screen a new height of 900 is 83%, so the form is set to 864 and the grid
                    // gets a vertical scrollbar instead.
                    double dPerc = ((double)d / (double)monitorArea.Height) * 100;
                    if (dPerc > 80)
                    {
                        this.dgEntityLists.ScrollBars = ScrollBars.Vertical;
                        Rectangle monitorArea2 = Screen.PrimaryScreen.Bounds;
                        double D = ((double)monitorArea2.Height / 100) * 80;
                        //
                        this.Height = (int)D;
                    }
                    else
                    {
                        this.Height = newHeight;
                    }
                }
                this.Invalidate();
                this.Update();
            }
        }

        /// <summary>
        /// Sends a report of all stat kinds for the selected encounter to the in-game guild or
        /// group/raid channel. Nothing happens when CanDoIngameReports says no.
        /// </summary>
        private void bStatsReportAllIngame_Click(object sender, EventArgs e)
        {
            if (!UIUtils.CanDoIngameReports())
            {
                return;
            }
            //
            VeldeDor.IngameReports.eReportChannel SendToChannel;
            // Any state other than the guild option, including neither being checked, reports to
            // group or raid.
            if (rbReportToGuild.Checked)
            {
                SendToChannel = VeldeDor.IngameReports.eReportChannel.Guild;
            }
            else
            {
                SendToChannel = VeldeDor.IngameReports.eReportChannel.GroupOrRaid;
            }
            // The report generator is given the selected game's folder and the current filter
            // settings, so it follows the same filters as the on-screen stats.
            VeldeDor.IngameReports.AoCGenerateIngameReport irep = new VeldeDor.IngameReports.AoCGenerateIngameReport(LocalDB.GetGameFolder(LocalDB.Settings.SelectedGame), LocalDB.Settings.FilterSettings.GetStatsSettings());
            //Tell the class what encounter we got currently selected
            irep.CurrentEncounter = GameLogParser.EntityLists.gEncounterList.SelectedEncounter;
            irep.GenerateReport(GameLogParser.Stats.eStatsSortMethod.All, SendToChannel);
            irep = null;
        }

        private void llStatsReadMoreReports_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.parser-site.example/ingame-reports.aspx");
        }

        private void llRealTimeDocs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.parser-site.example/minimalui.aspx");
        }

        private void bDebugSyncLogsWithPlugins_Click(object sender, EventArgs e)
        {
            // PerformClick runs the parse button's handler before the plugin sync starts, so the
            // sync works on freshly parsed logs.
            bParseLogs.PerformClick();
            gLogStorage.DebugSyncLogsWithPlugin();
        }

        private void bDebugCreateFiledLines_Click(object sender, EventArgs e)
        {
            // Adds 100 numbered test lines to the failed-line storage, then sets the status line
            // with the text passed to SetStatusLineText.
            for (int i = 0; i < 100; i++)
            {
                gLogStorage.BadLogStorage.AddFailedLine("Failed line, because i said so: " + i);
            }
            //
            SetStatusLineText("SubmitFailedLogs");
        }

        private void bDebugShowFailed_Click(object sender, EventArgs e)
        {
            // Lists every stored failed line in the log-file stats box, one per line, replacing
            // earlier text.
            tbLogFileStats.Text = "";
            foreach (string var in gLogStorage.BadLogStorage.List)
            {
                tbLogFileStats.Text += var + Environment.NewLine;
            }
        }

        private void bDebugCrash_Click(object sender, EventArgs e)
        {
            // Reading index -1 of the array throws IndexOutOfRangeException, so each click raises
            // an exception from this handler.
            int[] ints = new int[50];
            int i = -1;
            i = ints[i];
        }
        //
        private void bDebugSyncLogs_Click(object sender, EventArgs e)
        {
        }

        private void bDebugSyncLogsListenOnly_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Empties the ability list and entity grid and resets gStatsReGen; DoGameSpesificChanges
        /// calls this on every game switch.
        /// </summary>
        private void UIClearStats()
        {
            //Clear what we can to save memory
            lbAbilities.Items.Clear();
            dgEntityLists.Rows.Clear();
            gStatsReGen = false; //Regen stats if UI gets changed
        }

        private void miViewEntityList_Click(object sender, EventArgs e)
        {
            ShowEntityList();
        }

        /// <summary>
        /// After a Yes answer, clears the in-memory entity lists, deletes the app data file, resets
        /// settings to defaults and restarts the application. Any other answer than No continues.
        /// </summary>
        private void miDeleteLocalDB_Click(object sender, EventArgs e)
        {
            string msgcapt = "Delete local database?";
            string msg = "Do you want to delete the local entity database?";
            if (MessageBox.Show(msg, msgcapt, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            //

            GameLogParser.EntityLists.ClearAllLists();
            SolreRen.UtilityClasses.UtilFunctions.DeleteFile(gAppDataFile, false);

            LocalDB.SetDefaultSettings();
            //Now restart

            try
            {
                // If Restart throws, the user is told to start it by hand and the process exits
                // with code 0, so it never keeps running with the cleared lists.
                System.Windows.Forms.Application.Restart();
            }
            catch
            {
                msgcapt = "Failed to restart app?";
                msg = "For some reason GuildStats.NET failed to restart, you need to start it manually";
                MessageBox.Show(msg, msgcapt);
                Environment.Exit(0);
            }
        }

        private void miRealTime_Click(object sender, EventArgs e)
        {
            RealTimeMinimalUI();
        }

        //
        private void llMultipleInstanceDetected_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.parser-site.example/faq.aspx");
        }

        private void cbPlayKoSSound_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.PlayKoSSound = cbPlayKoSSound.Checked;
        }

        /// <summary>
        /// Asks for a character name, rejects empty, whitespace-only or bad-character input, and
        /// adds it to the settings list if it is not there yet. It then rebuilds the combo box and
        /// selects its last item.
        /// </summary>
        private void bCharAdd_Click(object sender, EventArgs e)
        {
            var fdlg = new VeldeDor.Forms.DialogBoxTextBox();
            fdlg.StartPosition = FormStartPosition.CenterParent;
            fdlg.Text = "Character name";
            DialogResult dr = fdlg.ShowDialog();
            if (dr != DialogResult.OK)
            { return; }
            // The Trim check rejects names made only of spaces; the name stored is the trimmed
            // one.
            if (fdlg.InputText.Length == 0 || fdlg.InputText.Trim().Length == 0)
            { return; }
            string CharName = fdlg.InputText.Trim();
            //Check for illegal characters
            bool Check = GuildStats_Shared_All.GSUtilities.StringContainsBadChars(CharName);
            if (Check == true)
            {
                string capt = "Bad characters";
                string msg = "The character name you have entered contains bad characters";
                MessageBox.Show(msg, capt);
                return;
            }
            //
            if (LocalDB.Settings.CharNames.IndexOf(CharName) == -1)
            {
                LocalDB.Settings.CharNames.Add(CharName);
                //Check this char is likely a human if not add it to human list and change its entType
                stEntityInfo testEnt = GameLogParser.EntityLists.GetEntityInformation(ref CharName, CharName.GetHashCode(), true);
                if (testEnt.EntType != eEntityType.Human)
                {
                    // A known name that is not a human gets a human-list index, and
                    // ChangeEntityType moves the stored log data from the old entity info to the
                    // new human one.
                    int entid = GameLogParser.EntityLists.gHumanList.GetItemIndex(ref CharName, CharName.GetHashCode(), true);
                    stEntityInfo newE = new stEntityInfo(entid, eEntityType.Human);
                    gLogStorage.ChangeEntityType(testEnt, newE);
                }
                

            }
            //
            //reload
            cbCharName.Items.Clear();
            cbCharName.Items.AddRange(LocalDB.Settings.CharNames.ToArray());
            // Setting SelectedIndex raises cbCharName_SelectedIndexChanged, which makes the last
            // name in the list the active player.
            cbCharName.SelectedIndex = cbCharName.Items.Count - 1;
        }

        /// <summary>
        /// Removes the selected name from the settings list and rebuilds the combo box. With
        /// nothing selected it returns at once.
        /// </summary>
        private void bCharRemove_Click(object sender, EventArgs e)
        {
            if (cbCharName.SelectedIndex == -1)
            { return; }
            string c = (string)cbCharName.Items[cbCharName.SelectedIndex];
            int i = LocalDB.Settings.CharNames.IndexOf(c);
            LocalDB.Settings.CharNames.RemoveAt(i);
            cbCharName.Items.Clear();
            cbCharName.Items.AddRange(LocalDB.Settings.CharNames.ToArray());
            // As after Add, the last name left becomes the active player, so the removed one is
            // not put back by the closing handler.
            cbCharName.SelectedIndex = cbCharName.Items.Count - 1;
        }

        private void llLogSyncDocs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.parser-site.example/log-syncing.aspx");
        }

        private void llPlugins_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage("http://www.parser-site.example/plugins.aspx");
        }

        private void cbDebugPlugins_CheckedChanged(object sender, EventArgs e)
        {
            LocalDB.Settings.DebugPlugins = cbDebugPlugins.Checked;
        }

        /// <summary>
        /// Copies the chosen name into ActivePlayer and colours the box red while it is the
        /// placeholder name, green otherwise. Index -1, as after the list empties, leaves
        /// ActivePlayer unchanged.
        /// </summary>
        private void cbCharName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbCharName.SelectedIndex == -1) { return; }
            LocalDB.Settings.ActivePlayer = (string)cbCharName.Items[cbCharName.SelectedIndex];
            //Change the backcolor of the control to red if we got "YourNameHere" as the active player
            if (LocalDB.Settings.ActivePlayer == "YourNameHere")
            {
                cbCharName.BackColor = System.Drawing.Color.Red;
            }
            else
            {
                cbCharName.BackColor = System.Drawing.Color.Green;
            }
        }

        /// <summary>
        /// Shows name, version, author and description of the selected plugin. The home-page link
        /// is shown only for a website starting with "http", which also covers https.
        /// </summary>
        private void lbPlugins_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbPlugins.SelectedIndex == -1)
                return;
            //
            String pName = (String)lbPlugins.SelectedItem;
            VeldeDor.PluginInterface.Types.AvailablePlugin pl = gPluginsHost.GetPlugin(pName);
            if (pName == null || pl == null)
                return;
            //Get the info
            //
            tbPluginInfo.ForeColor = this.ForeColor;
            //
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Plugin name: " + pName);
            sb.AppendLine("Plugin version: " + pl.Instance.Version.ToString());
            sb.AppendLine("Plugin author: " + pl.Instance.Author);
            sb.AppendLine("Plugin description: " + pl.Instance.Description);
            //
            tbPluginInfo.Text = sb.ToString();
            //
            gPluginCurrentHomePage = pl.Instance.Website;
            if (string.IsNullOrEmpty(gPluginCurrentHomePage) || !gPluginCurrentHomePage.StartsWith("http"))
            {
                llPluginHomePage.Visible = false;
            }
            else
            {
                llPluginHomePage.Visible = true;
            }
        }

        private void llPluginHomePage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UtilFunctions.StartWebPage(gPluginCurrentHomePage);
        }

        private void miSaveULFLog_Click(object sender, EventArgs e)
        {
            // With no stored logs there is nothing to save, so the dialog is not opened.
            if (gLogStorage.Logs.Count == 0)
            { return; }
            //
            var fs = new VeldeDor.Forms.LogFileSaving();
            fs.ShowDialog();
            fs.Dispose();
        }

        //Games
        private void miSetGameFolders_Click(object sender, EventArgs e)
        {
            // The games menu is rebuilt after the dialog closes so it follows any folder changes
            // made there.
            var SG = new VeldeDor.Forms.SupportedGames();
            SG.ShowDialog();
            //
            RebuildGamesMenu();
        }
        /// <summary>
        /// Refills the game menu from the supported games list, first falling back to the first
        /// supported game when the selected one's folder is not verified. The selected game gets an
        /// item that stays hidden.
        /// </summary>
        private void RebuildGamesMenu()
        {
            miGame.DropDownItems.Clear();
            //
            if (LocalDB.GetGameFolderItem(LocalDB.Settings.SelectedGame).Verified == false)
            {
                //Fallback to the first supported game
                string attrib = "Failed to find game: " + LocalDB.Settings.SelectedGame;
                string msg = "If you still the game installed please go Options -> Set games folder and find the game folder";
                MessageBox.Show(msg, attrib);
                // With an empty supported-games list the selection is left as it is after the
                // warning.
                if (LocalDB.Settings.SupportedGames.List.Count > 0)
                {
                    LocalDB.Settings.SelectedGame = LocalDB.Settings.SupportedGames.List[0].Game;
                }
            }
            //
            for (int i = 0; i < LocalDB.Settings.SupportedGames.List.Count; i++)
            {
                var tmiA = new ToolStripMenuItem(LocalDB.Settings.SupportedGames.List[i].Game.ToString(), null, bGameSelected);
                if (LocalDB.Settings.SelectedGame == LocalDB.Settings.SupportedGames.List[i].Game)
                {
                    tmiA.Visible = false;
                }
                miGame.DropDownItems.Add(tmiA);
            }
            // A menu with a single entry offers nothing to switch to, so the whole game menu is
            // hidden.
            if (miGame.DropDownItems.Count == 1)
            {
                miGame.Visible = false;
            }
            else
            {
                miGame.Visible = true;
            }
        }

        /// <summary>
        /// Finds the game whose name matches the clicked item's text, makes it the selected game,
        /// hides its menu item and reruns the game-specific setup with GameChanged true.
        /// </summary>
        private void bGameSelected(object sender, EventArgs e)
        {
            ToolStripDropDownItem tmi = (sender as ToolStripDropDownItem);
            GuildStats_Shared_All.eGame description = GuildStats_Shared_All.eGame.AoC;
            //
            for (int x = 0, l = Enum.GetValues(typeof(eGame)).Length; x < l; x++)
            {
                // Each index from 0 to the number of eGame values is cast to eGame and its name
                // compared with the item text; with no match the last value tried is kept.
                description = (GuildStats_Shared_All.eGame)x;
                if (tmi.Text == description.ToString())
                {
                    break;
                }
            }

            //Set game
            LocalDB.Settings.SelectedGame = description;
            this.Text = "GuildStats.NET - " + LocalDB.Settings.SelectedGame;
            //Update UI
            for (int i = 0; i < miGame.DropDownItems.Count; i++)
            {
                if (miGame.DropDownItems[i].Text == description.ToString())
                {
                    miGame.DropDownItems[i].Visible = false;
                    continue;
                }
                miGame.DropDownItems[i].Visible = true;
            }
            //Do whatever game depencies we need to satisify
            DoGameSpesificChanges(true);
        }

        /// <summary>
        /// Resets all parsing state for a game switch or start-up and sets up the UI for the game
        /// in GameLogParser.DllSettings.Game. GameChanged decides only whether the entity lists are
        /// cleared.
        /// </summary>
        private void DoGameSpesificChanges(bool GameChanged)
        {
            lbLogFiles.Items.Clear();
            gLogFiles.Clear();
            //if we are running real-time parser then close it since this function can be called in game time
            if (gRealTimeParser != null)
            {
                // A running real-time parser is logged, disposed and dropped first, so it stops
                // before the log storage it reads from is cleared below.
                LocalDB.AppStateTracking.AddLogLine("Real time - Stopped");
                gRealTimeParser.Dispose();
                gRealTimeParser = null;
            }
            //
            UIClearStats();
            //Do this everytime we change a game/log format; at start the lists hold what LocalDB read
            if (GameChanged)
                GameLogParser.EntityLists.ClearAllLists();
            gLogStorage.Clear();
            gLogStorage.ClearStranger();
            gbLogSync.Visible = false;
            //Check hashed data
            switch (GameLogParser.DllSettings.Game)
            {
                // The first two games share setup: character names, quick lookup lists, global
                // hotkeys and the stats reports group; only their hashed static lists differ.
                case GuildStats_Shared_All.eGame.AoC:
                case GuildStats_Shared_All.eGame.SecretWorld:
                    //Check for Multiple instance running
                    //
                    if (gMultipleInstanceRunning == true)
                    {
                        // The multiple-instance note is appended to the current title, which
                        // bGameSelected sets again before calling this.
                        this.Text += " (Multiple instance detected)";
                        this.llMultipleInstanceDetected.Visible = true;
                    }
                    //
                    gbCharacterName.Visible = true;
                    this.bRenameOldLogFiles.Visible = false;
                    GameLogParser.EntityLists.gAbilityList.UseQuickList = true;
                    GameLogParser.EntityLists.gHumanList.UseQuickList = true;
                    //
                    switch (GameLogParser.DllSettings.Game)
                    {
                        case eGame.AoC:
                            GameLogParser.AoC.AoCStaticData.BuildHashedLists();
                            break;
                        case eGame.SecretWorld:
                            GameLogParser.Parser.SecretWorld.SWStaticData.BuildHashedLists();
                            break;
                        default:
                            break;
                    }
                    //
                    gPluginsHost.GetPluginStaticLists();
                    //Show Global hotkeys tabpage
                    ShowGlobalHotkeys();
                    //Show reports tab
                    if (tbReports != null)
                    {
                        ShowReportsTab();
                    }
                    gbStatsReports.Visible = true;
                    //
                    break;
                // The other three games hide character names and hotkeys and turn quick lists off;
                // Rift also shows the rename button and SWTOR the log-sync group.
                case eGame.Rift:
                case eGame.WoW:
                case eGame.SWTOR:
                    gbCharacterName.Visible = false;
                    GameLogParser.EntityLists.gAbilityList.UseQuickList = false;
                    GameLogParser.EntityLists.gHumanList.UseQuickList = false;
                    switch (GameLogParser.DllSettings.Game)
                    {
                        case eGame.Rift:
                            this.bRenameOldLogFiles.Visible = true;
                            GameLogParser.Parser.Rift.RiftStaticData.BuildHashedLists();
                            break;
                        case eGame.WoW:
                            GameLogParser.Parser.WoW.WoWStaticData.BuildHashedLists();
                            break;
                        case eGame.SWTOR:
                            gbLogSync.Visible = true;
                            GameLogParser.Parser.SWTor.SWTorStaticData.BuildHashedLists();
                            break;
                    }
                    //
                    //Hide Global hotkeys tabpage
                    HideGlobalHotkeys();
                    //
                    if (this.llMultipleInstanceDetected.Visible == true)
                    {
                        this.llMultipleInstanceDetected.Visible = false;
                    }
                    gbStatsReports.Visible = false;
                    if (tbReports != null)
                    {
                        ShowReportsTab();
                    }
                    break;
                // Any game not handled above throws, so nothing past this switch runs for it.
                default: //None or unkown (shouldnt happen)
                    throw new Exception("OMG unsupporte game.");
            }
            //
            gLogStorage.SetActiveGame(LocalDB.Settings.SelectedGame);
            //Parser locale list
            BuildLanguageMenu();
            CheckPluginUI();

        }

        /// <summary>
        /// Adds each plugin's name to the plugin list once, then shows or removes its tab for the
        /// selected game. A plugin tab is keyed by its plugin ID, so repeated calls never add a
        /// second tab.
        /// </summary>
        private void CheckPluginUI()
        {
            //Needs to be ran after LogStorage.SetActiveGame(LocalDB.Settings.SelectedGame);
            //New plugin system, just loop the plugins and check if UI is visible
            foreach (VeldeDor.PluginInterface.Types.AvailablePlugin item in gPluginsHost.AvailablePlugins)
            {
                string sPluginTabName = "PluginID" + item.Instance.PluginID.ToString();
                //Add to the listbox if its not there
                if (!this.lbPlugins.Items.Contains(item.Instance.Name))
                {
                    this.lbPlugins.Items.Add(item.Instance.Name);
                }
                //
                if (item.Instance.SupportedGames == global::PluginInterface.ePlugineGame.All || ((int)item.Instance.SupportedGames == (int)LocalDB.Settings.SelectedGame))
                {
                    if (item.Instance.MainInterface != null && tcMain.Controls.IndexOfKey(sPluginTabName) == -1)
                    {
                        TabPage t2 = new TabPage(item.Instance.Name);
                        //
                        Panel p = new Panel();
                        p.Dock = DockStyle.Fill;
                        item.Instance.MainInterface.Dock = DockStyle.Fill;
                        p.Controls.Add(item.Instance.MainInterface);
                        //
                        t2.Controls.Add(p);
                        //
                        t2.Text = item.Instance.Name;
                        //
                        t2.Name = sPluginTabName;
                        this.tcMain.Controls.Add(t2);
                        // The main tab control's SelectedIndexChanged handler is subscribed once
                        // more each time a plugin tab is added.
                        this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
                    }
                }
                else
                {
                    if (item.Instance.MainInterface != null)
                    {
                        int ib = tcMain.Controls.IndexOfKey(sPluginTabName);
                        if (ib != -1)
                        {
                            // The plugin control is taken out of its panel before the tab page is
                            // disposed, so disposing the page does not dispose the plugin's own
                            // control and it can be added again later.
                            item.Instance.MainInterface.Parent.Controls.Remove(item.Instance.MainInterface);
                            tcMain.Controls[ib].Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the language menu from the game's own languages followed by those added by
        /// plugins, and hides the entry for the current language.
        /// </summary>
        private void BuildLanguageMenu()
        {
            GuildStats_Shared_All.eLanguageList[] Langs = GSSharedInfo.GetSupportedLanguagesForGame(LocalDB.Settings.SelectedGame);
            GuildStats_Shared_All.eLanguageList[] PlugLangs = VeldeDor.PluginInterface.PluginUtilities.GetPluginSupportedLanguages(LocalDB.Settings.SelectedGame);
            miParserLanguage.DropDownItems.Clear();
            var list = new List<eLanguageList>();
            list.AddRange(Langs);
            list.AddRange(PlugLangs);
            // A language chosen for another game falls back to this game's first one.
            if (list.Count > 0 && !list.Contains(LocalDB.Settings.ParserLanguage))
                LocalDB.Settings.ParserLanguage = list[0];
            foreach (var item in list)
            {
                miParserLanguage.DropDownItems.Add(item.ToString(), null, bLanguageSelected);
                if (LocalDB.Settings.ParserLanguage == item)
                {
                    miParserLanguage.DropDownItems[miParserLanguage.DropDownItems.Count - 1].Visible = false;
                }
            }
        }
        //
        private void HideGlobalHotkeys()
        {
            // Takes the hotkeys tab out of the settings tabs and disposes the hosted hotkeys form;
            // a null tab page means nothing to do.
            if (this.tabGlobalHotkeys == null)
            { return; }
            //
            int i = this.tcSettings.TabPages.IndexOf(tabGlobalHotkeys);
            if (i != -1)
            {
                tcSettings.TabPages.RemoveAt(i);
            }
            //
            if (gTabFormGlobalHotkeys != null)
            {
                gTabFormGlobalHotkeys.Dispose();
                gTabFormGlobalHotkeys = null;
            }
        }
        //
        private void ShowGlobalHotkeys()
        {
            // A new hotkeys form is made on every call and hosted inside the tab page;
            // HideGlobalHotkeys disposes it again on games without hotkeys.
            gTabFormGlobalHotkeys = new VeldeDor.Tabs.tabGlobalHotKeys();

            // A Form must have TopLevel false before it can be added to another control's
            // Controls, otherwise WinForms throws.
            gTabFormGlobalHotkeys.TopLevel = false;
            gTabFormGlobalHotkeys.Visible = true;
            gTabFormGlobalHotkeys.FormBorderStyle = FormBorderStyle.None;
            gTabFormGlobalHotkeys.Dock = DockStyle.Fill;

            //Now add so we can hide it if we need
            int iIndex = this.tcSettings.TabPages.IndexOf(tabGlobalHotkeys);
            // The tab page is re-added when HideGlobalHotkeys removed it earlier; if it is still
            // there, its old contents are disposed and cleared first.
            if (iIndex == -1)
            {
                tcSettings.TabPages.Add(tabGlobalHotkeys);
                iIndex = this.tcSettings.TabPages.IndexOf(tabGlobalHotkeys);
            }
            else
            {
                foreach (Control c in tcSettings.TabPages[iIndex].Controls)
                {
                    c.Dispose();
                }
                tcSettings.TabPages[iIndex].Controls.Clear();
            }
            //
            tcSettings.TabPages[iIndex].Controls.Add(gTabFormGlobalHotkeys);
        }
    }
}
