using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Linq;

using GuildStats_Shared_All;
using GameLogParser;
using GameLogParser.Stats;
using GameLogParser.Parser;
using GameLogParser.LogUtilities;
using VeldeDor.Utils;

using SolreRen.UtilityClasses;
using SolreRen.AutomaticUpdateSystems;

#if DEBUG
#endif

namespace VeldeDor
{
	public partial class MainWindow : Form
	{
		/// <summary>
		/// Parse text files in the minimal UI
		/// </summary>
		private void RealTimeMinimalUI()
		{
			if(gMultipleInstanceRunning == true && cbLogSyncListenOnly.Checked == false)
			{
				LocalDB.AppStateTracking.AddLogLine("Real time - Multiple Instances found");
				
				string caption = "Multiple Instances found";
				string tex = "Multiple instances of GuildStats.NET found, so Minimal UI can only be run in the orignal instance";

				MessageBox.Show(tex, caption);

				return;
			}


			if(LocalDB.Settings.SelectedGame == eGame.AoC)
			{
				if(LocalDB.GetGameFolderItem( eGame.AoC).Verified == false)
				{
					string caption = "No AoC folder set";
					string tex = "You have not set the folder AoC is in, until that is done real time parsing cannot happen.\r\n\r\n Restart GuildStats.NET to get a dialog to locate the AoC folder";

					MessageBox.Show(tex, caption);
					return;
				}

				string pName = LocalDB.Settings.ActivePlayer;
				if(pName.Length == 0 || pName == "YourNameHere")
				{
					cbCharName.BackColor = Color.Red;
					string caption = "No char name set";
					string tex = "You have not set the name of your character, this is required for correctly gathering log information.";

					MessageBox.Show(tex, caption);
					return;
				}
			}

			if(gRealTimeParser == null || gRealTimeParser.BaseParser == null || gRealTimeParser.BaseParser.ParserLanguage != LocalDB.Settings.ParserLanguage)
			{
				gLogStorage.Clear();
				GameLogParser.Parser.iBaseParser pBaseParser = UIParserUtil.GetCorrectParser(ref gLogStorage, null);
				if(pBaseParser == null)
				{
					string caption = "No parser available";
					string tex = "There is no parser for the selected game and parser language, please select another parser language.";
					MessageBox.Show(tex, caption);
					return;
				}
				EntityLists.gRaidList.RemovePlayersThatLeaveRaid = true;

				string pGameFolder = LocalDB.GetLogsFolder(LocalDB.Settings.SelectedGame);
				bool pIsValid = true;
				if(String.IsNullOrEmpty(pGameFolder) == false)
				{
					try
					{
						DirectoryInfo pDir = new DirectoryInfo(pGameFolder);
						pIsValid = pDir.Exists;
					}
					catch(Exception e)
					{
						Program.SendErrorMessage(e, "Path that failed was " + pGameFolder);
						pIsValid = false;
					}
				}
				else
				{
					pIsValid = false;
				}

				if(pIsValid == false)
				{
					string caption = "Game path not Valid";
					string tex = "The path to the game folder, is not valid please go to the Settings -> Game folder and verify path to the game.";
					MessageBox.Show(tex, caption);
					return;
				}
                

				if(dtEndTime.Checked == true || dtStartTime.Checked == true)
				{
					DateTime pStart = DateTime.MinValue;
					DateTime pEnd = DateTime.MinValue;

					if(dtEndTime.Checked == true)
						pEnd = dtEndTime.Value;

					if(dtStartTime.Checked == true)
						pStart = dtStartTime.Value;

					pBaseParser.SetLogFilterInformation(pStart, pEnd);
				}

				gRealTimeParser = new RealTimeParser(pBaseParser);
				gRealTimeParser.GameParser = LocalDB.Settings.SelectedGame;
				gRealTimeParser.LogFolderPath = pGameFolder;
			}



            if ((cbLogSyncing.Checked == true && (gRealTimeParser.LogSyncStatus == null || gRealTimeParser.LogSyncStatus.Connected == false))
                || (gRealTimeParser.LogSyncStatus != null && tbLogSyncName.Text != gRealTimeParser.LogSyncStatus.SyncName))
            {
                string pVersionNumber = gAppVersion.ToString();
                string pSyncText = tbLogSyncName.Text;
                gRealTimeParser.SetupLogSyncing(pSyncText, pVersionNumber, !cbLogSyncListenOnly.Checked);
            }

            ShowMiniWindow();
        }

		private void cbProgressFileParse(int CurrentProgress)
		{
		}

		private void dgEntityLists_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
			{
				DataGridView.HitTestInfo pHit = dgEntityLists.HitTest(e.X, e.Y);
				int rowIndex = pHit.RowIndex;

				if(rowIndex == -1)
					return;

				string pName = (string)dgEntityLists.Rows[rowIndex].Cells[1].Value;
				//Clean the name
				pName = pName.Remove(0, pName.IndexOf(')') + 2);
				if(e.Button == MouseButtons.Right)
				{
					gEntMenu.BuildAndShowMenu(pName).Show(dgEntityLists, e.Location);
					return;
				}
				GeneratePrEntityStats(pName);
			}
		}

		private void ShowEntityList()
		{
			VeldeDor.Entity.EntityList gEntityList = new VeldeDor.Entity.EntityList(VeldeDor.Entity.EntityList.eEntityList.Players);
			gEntityList.ShowDialog();
			gEntityList.Dispose();
		}

		private void MainWindow_DragEnter(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.Text) || e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void MainWindow_DragDrop(object sender, DragEventArgs e)
		{
			string s = "";


			if(e.Data.GetDataPresent(DataFormats.Text))
			{
				s = (string)e.Data.GetData(DataFormats.Text);
				AddLogFile(s);
			}
			else if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] pFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
				for(int i = 0; i < pFiles.Length; i++)
				{
					AddLogFile(pFiles[i]);
				}
			}
		}

		private void bPublishLogs_Click(object sender, EventArgs e)
		{
			if(gLogStorage.Logs.Count <= 500)
			{
				string caption = "You have not parsed any logs";
				string tex = "You do not have enough logs lines in memory to publish them";

				MessageBox.Show(tex, caption);

				return;
			}

			if(cbPartyMembersOnly.Checked == false)
			{
				string caption = "Party filter off";
				string tex = "You need to have the 'Hide players not in your party/raid' enabled to publish logs";

				MessageBox.Show(tex, caption);

				return;
			}

			if(LocalDB.Settings.RemoveNonePartyLogItem == false)
			{
				string caption = "Remove none party/raid members off";
				string tex = "You need to have the 'Remove players that are not in contact with party/raid' enabled to publish logs";

				MessageBox.Show(tex, caption);

				return;
			}

			if(gRealTimeParser != null)
			{
				string caption = "Please do not try to publish from real time parser";
				string tex = "You cannot publish directly real time parsing ( MinimalUI ) due to it not filtering out log entries, please parse the log file normaly.";

				MessageBox.Show(tex, caption);

				return;
			}

			if(EntityLists.gEncounterList.Count == 0)
			{
				string caption = "Please do not try to publish with no encounters";
				string tex = "The logs that are in memory now do not have any encounters (Fights are not split up), this means they cannot be published.";

				MessageBox.Show(tex, caption);

				return;
			}

			VeldeDor.Publish.PublishLogs pPublish = new VeldeDor.Publish.PublishLogs();
			pPublish.ShowDialog();

			if(pPublish.VersionOutdated == true)
			{
				DoBackGroundUpdate(true);
			}

			pPublish.Dispose();
			pPublish = null;
			GC.Collect();
			GC.WaitForPendingFinalizers();

		}


		private void bRealTimeStartAndRealTime_Click(object sender, EventArgs e)
		{
			RealTimeMinimalUI();
		}

		private void AddLogFile(string FileName)
		{
			stLogFiles pLog;
			pLog = new stLogFiles();

			int pPos = FileName.LastIndexOfAny(new char[] { '\\', '/' });
			pLog.FullName = FileName;

			if(pPos != -1)
			{
				pLog.ShortName = FileName.Substring(pPos + 1);
			}
			else
			{
				pLog.ShortName = FileName;
			}

			if(!pLog.ShortName.ToLower().EndsWith(".zulf"))
				if(LocalDB.Settings.SelectedGame == eGame.AoC)
					if(!pLog.ShortName.StartsWith("CombatLog-") || !pLog.ShortName.EndsWith(".txt") || GameLogParser.Parser.ParserUtils.GetFileDate(pLog.FullName) == null)
					{
						DialogResult rs = MessageBox.Show("The log file your adding is not a valid combat log file, do you want to see the online documentation so you can learn how to enable combat logging?", "Incorrect log file name", MessageBoxButtons.YesNo);
						if(rs == DialogResult.Yes)
						{
							UtilFunctions.StartWebPage("http://www.statsdocs.example/documentation.aspx");
						}

						return;
					}

			gLogFiles.Add(pLog);
			lbLogFiles.Items.Add(pLog.ShortName);
		}

		private void bParseLogs_Click(object sender, EventArgs e)
		{
			bParseLogs.Enabled = gLogStorage.MultiPlayerLogsFiles = false;

			if(gLogFiles.Count == 0)
			{
				string caption = "No log files";
				string tex = "You have not selected any log files to parse.";

				MessageBox.Show(tex, caption);

				bParseLogs.Enabled = true;
				return;
			}

			LocalDB.AppStateTracking.AddLogLine("Start parsing log file");

			UIClearStats();
			gRealTimeParser = null;

			tcMain.Enabled = false;

			EntityLists.gRaidList.RemovePlayersThatLeaveRaid = false;

			this.Update();
			LocalDB.AppStateTracking.AddLogLine("Start parsing log file");

			gLogStorage.Clear();
			this.Update();

			if(gLogFiles.Count > 1)
			{
				string caption = "Multiple player logs?";
				string tex = "Are the logs you have provided from multiple players?";

				if(MessageBox.Show(tex, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					gLogStorage.MultiPlayerLogsFiles = true;
				}
			}

			string[] pLogFiles = UIParserUtil.GetLogFilesArray(gLogFiles);


			DateTime pStart = DateTime.Now;
			UIParserUtil pParser = new UIParserUtil();
			pParser.StatusUpdate += new UIParserUtil.ParmString(SetStatusLineText);

			bool pOk = pParser.ParseFile(pLogFiles, dtStartTime.Checked, dtStartTime.Value
										, dtEndTime.Checked, dtEndTime.Value);

			tcMain.Enabled = true;
			CheckToEnableFailedLogLinesView();

			if(pOk == false)
			{
				LocalDB.AppStateTracking.AddLogLine("Parsing log files failed");
				SetStatusLineText("Parsing log files failed");
				bParseLogs.Enabled = true;
				return;
			}

			DateTime pEnd = DateTime.Now;
			TimeSpan pDiffTotal = pEnd - pStart;
			lbAbilities.Items.Clear();

			double pPercentageOfLinesFailed = ((double)pParser.LogReadingStats.LinesFailed / (double)pParser.LogReadingStats.LinesReadTotal) * 100.0d;
			double pTotalSizeMB = ((pParser.LogReadingStats.TotalSize / 1024) / 1024.0d);
			string pMBPrSec = " ( " + UIUtils.GetDoubleString(pTotalSizeMB / pDiffTotal.TotalSeconds) + " MB's pr sec )";

			tbLogFileStats.Text = "Log lines read: " + UIUtils.GetDamageString(pParser.LogReadingStats.LinesReadTotal) + Environment.NewLine;
			tbLogFileStats.Text += "Log lines in memory: " + UIUtils.GetDamageString(gLogStorage.Logs.Count) + Environment.NewLine;
			tbLogFileStats.Text += "Total size of files: " + UIUtils.GetDataSizeString(pParser.LogReadingStats.TotalSize) + Environment.NewLine;
			tbLogFileStats.Text += "Time used to Parse: " + UIUtils.GetDamageString(pDiffTotal.TotalSeconds) + " Seconds " + Environment.NewLine;
			tbLogFileStats.Text += "Parse speed: " + pMBPrSec + Environment.NewLine;

			if(gLogStorage.LogLinesDuplicateFiltered != 0)
				tbLogFileStats.Text += "Duplicate lines removed: " + UIUtils.GetDamageString(gLogStorage.LogLinesDuplicateFiltered) + Environment.NewLine;

			if(pParser.LogReadingStats.LinesSkippedDueToDate > 0)
				tbLogFileStats.Text += "Lines skipped due to date: " + UIUtils.GetDamageString(pParser.LogReadingStats.LinesSkippedDueToDate) + Environment.NewLine;

			if(pParser.LogReadingStats.LinesFilteredDueToPartyRule > 0)
				tbLogFileStats.Text += "Lines removed due to party only rule: " + UIUtils.GetDamageString(pParser.LogReadingStats.LinesFilteredDueToPartyRule) + Environment.NewLine;


			if(pParser.LogReadingStats.LinesFailed > 0)
				tbLogFileStats.Text += "Lines that failed to parse: " + pParser.LogReadingStats.LinesFailed + Environment.NewLine;

			if(gLogStorage.BadLogStorage.List.Count > 0)
			{
				SendBadLogs.BadLogs pSendBadLogs = new VeldeDor.SendBadLogs.BadLogs();
				pSendBadLogs.LogFiles = gLogStorage.BadLogStorage.List.ToArray();
				pSendBadLogs.StatusUpdate += BadLogsFoundOutdatedClient;
				pSendBadLogs.Connect();
			}


			//PlugIns
			if(gLogStorage.BadLogStorage.PluginList.Count > 0)
			{
				SendBadLogs.BadLogs pSendBadLogs = new VeldeDor.SendBadLogs.BadLogs();
				pSendBadLogs.LogDetails = gLogStorage.BadLogStorage.PluginInfo;
				pSendBadLogs.LogFiles = gLogStorage.BadLogStorage.PluginList.ToArray();
				pSendBadLogs.StatusUpdate += BadLogsFoundOutdatedClient;
				pSendBadLogs.Connect();
			}

			if(gLogStorage.Logs.Count != 0)
			{
				if(pPercentageOfLinesFailed <= 95.0)
				{
					EntityLists.gEncounterList.SelectedEncounter = -1;
					FullReshowStats(null);
					tcMain.SelectTab(tbStats);
				}
			}

			LocalDB.AppStateTracking.AddLogLine("Done parsing file");
			bParseLogs.Enabled = true;
		}

		private void SendMissingBossFeedback()
		{
			Forms.MissingBosses pMissingBosses = new Forms.MissingBosses();
			if(pMissingBosses.ShowDialog() != DialogResult.OK)
				return;

			SendMissingBosses pMBosses = new SendMissingBosses();
			pMBosses.BossNames = pMissingBosses.BossNames;
			pMBosses.StatusUpdate += BadLogsFoundOutdatedClient;
			pMBosses.Connect();
		}

		#region SetStatusLineText
		private void SetStatusLineText(string NewText)
		{
			if(this.InvokeRequired)
			{
				ParmStr pDel = new ParmStr(SetStatusLineText);
				this.Invoke(pDel, NewText);
			}
			else
			{
				lStatusBarText.Text = NewText;
				Application.DoEvents();
			}
		}


		#endregion 

		private void bAddLogFile_Click(object sender, EventArgs e)
		{
			OpenFileDialog pOpenFile = new OpenFileDialog();
			pOpenFile.CheckFileExists = true;
			pOpenFile.Filter = "Combat logs(*.txt;*.zulf)|*.txt;*.zulf;*.zULF" +
								"|Text file|*.txt" +
								"|Compressed Universal log format|*.zulf;*.zULF";
			pOpenFile.Multiselect = true;

			string pInitFolder = LocalDB.GetLogsFolder(LocalDB.Settings.SelectedGame);
			if(Directory.Exists(pInitFolder))
				pOpenFile.InitialDirectory = pInitFolder;

			if(pOpenFile.ShowDialog() == DialogResult.OK)
			{
				string[] pNames = pOpenFile.FileNames;
				for(int i = 0; i < pNames.Length; i++)
				{
					AddLogFile(pNames[i]);
				}
			}
		}

		private void bRemoveLogFile_Click(object sender, EventArgs e)
		{
			if(lbLogFiles.SelectedIndex == -1)
				return;

			gLogFiles.RemoveAt(lbLogFiles.SelectedIndex);
			lbLogFiles.Items.RemoveAt(lbLogFiles.SelectedIndex);
			lbLogFiles.SelectedIndex = -1;
		}

		private void lbLogFiles_KeyUp(object sender, KeyEventArgs e)
		{
			if(lbLogFiles.SelectedIndex == -1)
				return;

			if(e.KeyCode == Keys.Delete)
			{
				gLogFiles.RemoveAt(lbLogFiles.SelectedIndex);
				lbLogFiles.Items.RemoveAt(lbLogFiles.SelectedIndex);
				lbLogFiles.SelectedIndex = -1;
			}
		}

		private void rbAbilitiesList_CheckedChanged(object sender, EventArgs e)
		{
			if(((RadioButton)sender).Checked == false)
				return;

			List<stLogItem> pList = gLogStorage.GetList(gCurrentEnt, EntityLists.gEncounterList.SelectedEncounter, LocalDB.Settings.FilterSettings.MergePetsWithOwners, true);

			gPrEntityStats = new StatsGenEntity(gCurrentPlayerInfo.Name, gCurrentEnt);
			gPrEntityStats.MergePetDamage = LocalDB.Settings.FilterSettings.MergePetsWithOwners;
			gPrEntityStats.HideSelfDmg = LocalDB.Settings.FilterSettings.HideSelfInflicted;
			gPrEntityStats.FilterAbilities = LocalDB.Settings.FilterSettings.DoAbilityFilter;
			gPrEntityStats.Parse(ref pList);

			ShowAbilityList();
		}

		private void ShowAbilityList()
		{
			if(dgEntityLists.SelectedRows.Count == 0 || gPrEntityStats == null)
			{
				string caption = "Need to select a player";
				string tex = "You need to select a player, before selecting what way the abilities are going to be sorted";

				MessageBox.Show(tex, caption);

				return;
			}

			lbAbilities.SuspendLayout();
			lbAbilities.Items.Clear();


			if(rbDamageAbilities.Checked == true && gPrEntityStats.AttacksList.Count != 0)
			{
				StatsGenEntity.stAttackInformation pInfo;

				for(int i = 0; i < gPrEntityStats.AttacksList.Count; i++)
				{
					pInfo = (StatsGenEntity.stAttackInformation)gPrEntityStats.AttacksList[i];
					lbAbilities.Items.Add(pInfo.Name + " - " + UIUtils.GetDamageString(pInfo.TotalDmg));
				}
			}
			else if(rbHealingAbility.Checked == true && gPrEntityStats.HealList.Count != 0)
			{
				StatsGenEntity.stAttackInformation pInfo;
				for(int i = 0; i < gPrEntityStats.HealList.Count; i++)
				{
					pInfo = (StatsGenEntity.stAttackInformation)gPrEntityStats.HealList[i];
					lbAbilities.Items.Add(pInfo.Name + " - " + UIUtils.GetDamageString(pInfo.TotalDmg));
				}
			}

			lbAbilities.ResumeLayout();
		}

		private void lbEncounters_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(lbEncounters.SelectedIndex == -1 || EntityLists.gEncounterList.Count == 0 || gLogStorage.Logs.Count == 0 ||
				lbEncounters.SelectedIndex > EntityLists.gEncounterList.Count)
				return;

			EntityLists.gEncounterList.SelectedEncounter = lbEncounters.SelectedIndex - 1;

			GetEncounterStats(EntityLists.gEncounterList.SelectedEncounter);
		}

		private void GetEncounterStats(int EncounterID)
		{
			if(EncounterID == -1)
			{
				lbEventsHumans.Items.Clear();
				lbEventNPC.Items.Clear();
				lbEventDeath.Items.Clear();

				//Stats

				lStatsEncounter.Visible = true;
				lStatsEncounter.Text = "Encounter - Everything";
				lStatsEncounter.Visible = false;

				GenerateTopXStats(gLogStorage.Logs);
				return;
			}

			List<stLogItem> pList;
			try
			{
				lStatsEncounter.Text = "Encounter - " + EntityLists.gEncounterList.GetItem(EncounterID).Name;
				//Get Stats for Encounter
				pList = gLogStorage.GetList(EncounterID);
				lStatsEncounter.Visible = true;

			}
			catch(Exception exx)
			{
				Program.SendErrorMessage(exx, "Failed to get encounter info: " + Environment.NewLine
					+ "LastEncounterWasForced: " + gLogStorage.GenEncounterList.EncounterGenInfo.LastEncounterWasForced + Environment.NewLine
					+ "gEncounterList.Count: " + EntityLists.gEncounterList.Count + Environment.NewLine
					+ "IsRebuildingList: " + gLogStorage.GenEncounterList.EncounterGenInfo.IsRebuildingList + Environment.NewLine
					+ "gCurrentEncounter: " + EncounterID
				);

				return;
			}

			FullReshowStats(null);


			GenEncounterInfo pGenEncInfo = new GenEncounterInfo();
			pGenEncInfo.PartyList = EntityLists.gRaidList.ToArray();
			pGenEncInfo.Parse(pList);
			
			lbEventsHumans.SuspendLayout();
			lbEventNPC.SuspendLayout();
			lbEventDeath.SuspendLayout();

			lbEventsHumans.Items.Clear();
			lbEventNPC.Items.Clear();
			lbEventDeath.Items.Clear();

			foreach(string pName in pGenEncInfo.HumanList)
			{
				lbEventsHumans.Items.Add(pName);
			}

			lEventNames.Text = "Humans in event: (" + pGenEncInfo.HumanList.Count + ")";
			foreach(string pName in pGenEncInfo.NPCList)
			{
				lbEventNPC.Items.Add(pName);
			}

			lEventVictimNames.Text = "Victims in event: (" + pGenEncInfo.NPCList.Count + ")";
			foreach(string pName in pGenEncInfo.DeathList)
			{
				lbEventDeath.Items.Add(pName);
			}
			lEventDeathIn.Text = "Death in event: (" + pGenEncInfo.DeathList.Count + ")";

			lbEventsHumans.ResumeLayout();
			lbEventNPC.ResumeLayout();
			lbEventDeath.ResumeLayout();

			pGenEncInfo.Dispose();
		}

		private void llHowToPage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			UtilFunctions.StartWebPage("http://www.statsdocs.example/documentation.aspx");
		}

		private void TopXCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if(((RadioButton)sender).Checked == false)
				return;

			if(gLogStorage.Logs.Count == 0)
				return;

			if(EntityLists.gEncounterList.SelectedEncounter == -1)
			{
				GenerateTopXStats(gLogStorage.Logs);
				return;
			}

			try
			{
				List<stLogItem> pList = gLogStorage.GetList(EntityLists.gEncounterList.SelectedEncounter);
				GenerateTopXStats(pList);
				pList.Clear();
				pList = null;
			}
			catch(Exception ex)
			{
				AppErrorReport.SubmitError pErrReport = new AppErrorReport.SubmitError();
				pErrReport.HostApplicationDataFolder = Application.CommonAppDataPath;
				pErrReport.ApplicationName = Assembly.GetExecutingAssembly().GetName().Name;
				pErrReport.ApplicationVersion = gAppVersion.ToString();
				pErrReport.CloseApplicationWhenDone = false;

				pErrReport.AddExeception(ex, "Failed to get encounter info: " + Environment.NewLine
					+ "LastEncounterWasForced: " + gLogStorage.GenEncounterList.EncounterGenInfo.LastEncounterWasForced + Environment.NewLine
					+ "gEncounterList.Count: " + EntityLists.gEncounterList.Count + Environment.NewLine
					+ "IsRebuildingList: " + gLogStorage.GenEncounterList.EncounterGenInfo.IsRebuildingList + Environment.NewLine
					+ "gCurrentEncounter: " + EntityLists.gEncounterList.SelectedEncounter
				);
			}
		}

		private void lbAbilities_SelectedIndexChanged(object sender, EventArgs e)
		{
			if((gPrEntityStats.AttacksList.Count == 0 && gPrEntityStats.HealList.Count == 0) ||
				lbAbilities.SelectedIndex == -1)
				return;

			StatsGenEntity.stAttackInformation pAInfo;
			double pTotalDmg;
			string pStrDPS;
			string pStrDmg;
			String pOverHeal;

			if(rbDamageAbilities.Checked == true && gPrEntityStats.AttacksList.Count > 0)
			{
				pAInfo = (StatsGenEntity.stAttackInformation)gPrEntityStats.AttacksList[lbAbilities.SelectedIndex];
				pTotalDmg = gPrEntityStats.TotalDmg;
				pStrDmg = "Damage: ";
				pStrDPS = "DPS: ";
				pOverHeal = "Over damage: ";
				
			}
			else
			{
				pAInfo = (StatsGenEntity.stAttackInformation)gPrEntityStats.HealList[lbAbilities.SelectedIndex];
				pTotalDmg = gPrEntityStats.TotalHeal;
				pStrDmg = "Heals: ";
				pStrDPS = "HPS: ";
				pOverHeal = "Over heal: ";
			}


			int i = 0;
			for(i = 0; i < tcDamgeInfo.TabCount; i++)
			{
				if(tcDamgeInfo.TabPages[i].Text == pAInfo.Name)
				{
					tcDamgeInfo.SelectTab(i);
					return;
				}
			}


			double pDuration = gCurrentPlayerCombatTime.TotalSeconds;

			if(pAInfo.TotalDmg != 0 && pTotalDmg != 0)
			{
				double pCritPercent;
				double pOverValuePercent;

				TabTextExt pTab = new TabTextExt(pAInfo.Name);
				pTab.AddLine(pStrDmg + UIUtils.GetDamageString(pAInfo.TotalDmg) + " - " + (int)((pAInfo.TotalDmg / pTotalDmg) * 100.0d) + "%");
				pTab.AddLine("Attack count: " + pAInfo.AttackCount);

				if(pDuration > 0)
				{
					pTab.AddLine(pStrDPS + UIUtils.GetDamageString(pAInfo.TotalDmg / pDuration));
				}
				
				if(pAInfo.Crits > 0)
				{
					pCritPercent = ((double)pAInfo.Crits / (double)pAInfo.AttackCount) * 100.0d;
					pTab.AddLine("Critical hits: " + pAInfo.Crits + " - " + UIUtils.GetDamageString(pCritPercent) + "%");
				}

				if(pAInfo.OverValue > 0)
				{
					pOverValuePercent = ((double)pAInfo.OverValue / (double)pAInfo.TotalDmg) * 100.0d;
					pTab.AddLine(pOverHeal + UIUtils.GetDamageString(pAInfo.OverValue) + " - " + UIUtils.GetDamageString(pOverValuePercent) + "%");
				}

				pTab.AddLine("Average hit: " + UIUtils.GetDoubleString(pAInfo.TotalDmg / pAInfo.AttackCount));

				if(pAInfo.HighestCritHit > 0)
				{
					pTab.AddLine("Highest critical hit: " + UIUtils.GetDamageString(pAInfo.HighestCritHit));
				}

				if(pAInfo.HighestHit > 0)
				{
					pTab.AddLine("Highest normal hit: " + UIUtils.GetDamageString(pAInfo.HighestHit));
				}

				eDamageType dmgType = EntityLists.gAbilityList.GetAbilityDamageType(pAInfo.AbilityIndex);
				if(dmgType != eDamageType.None)
					pTab.AddLine("Damage type: " + dmgType);

				tcDamgeInfo.TabPages.Add(pTab);
				pTab.MakeCloseButton();
			}

			if(tcDamgeInfo.TabCount > 0)
				tcDamgeInfo.SelectTab(tcDamgeInfo.TabCount - 1);
		}


		#region FullReshowStats
		private void FullReshowStats(string EntityName)
		{
			if(gLogStorage.Logs.Count == 0)
				return;

			UIClearStats();

			if(EntityLists.gEncounterList.SelectedEncounter == -1)
			{
				GenerateTopXStats(gLogStorage.Logs);
			}
			else
			{
				List<stLogItem> pList = gLogStorage.GetList(EntityLists.gEncounterList.SelectedEncounter);
				GenerateTopXStats(pList);
				pList.Clear();
				pList = null;
			}

			if(dgEntityLists.Rows.Count > 0)
			{
				if(EntityName == null)
				{
					EntityName = (string)dgEntityLists.Rows[0].Cells[1].Value;
					EntityName = EntityName.Remove(0, EntityName.IndexOf(')') + 2);
				}

				//Lets find the row
				for(int i = 0; i < dgEntityLists.Rows.Count; i++)
				{
					string pName = (string)dgEntityLists.Rows[i].Cells[1].Value;
					pName = pName.Remove(0, pName.IndexOf(')') + 2);
					if(pName == EntityName)
					{
						dgEntityLists.Rows[i].Selected = true;
						GeneratePrEntityStats(EntityName);
						return;
					}
				}
			}
		}
		#endregion
	}
}
