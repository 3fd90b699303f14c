/*
 * Keeps the program's settings and a local database of humans, NPCs, abilities, KoS entries,
 * entity reports, character names and game folders in one XML file. ReadFile first resets Settings
 * through SetDefaultSettings, then streams the file element by element into Settings and the
 * shared EntityLists. WriteFile rebuilds the file from those same stores. DoLocalDBChecks prunes
 * the human, NPC and ability lists of repeated names, and of humans and NPCs whose stored type
 * disagrees with EntityStaticList. LocalDB's members are static, so every caller shares one
 * Settings object and one set of entity lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SolreRen.UtilityClasses;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using GameLogParser;
using GameLogParser.Lists;
using GameLogParser.AoC;

using GuildStats_Shared_All;

using static SolreRen.GlobalHotKeys.Constants;
using SolreRen.StateTracking;

namespace VeldeDor
{
    public class LocalDB
    {
        /// <summary>
        /// Used only as the lock object for OverlayText. Its value matters only in that string
        /// literals are interned, so every lock on it refers to the same instance.
        /// </summary>
        internal const string gRandomGuysNick = "Csbot";

        /// <summary>
        /// ReadFile's finally block sets this once a file that exists has been processed, whether
        /// parsing succeeded or fell back to defaults. A missing file returns before that block, so
        /// the flag keeps its previous value.
        /// </summary>
        public static bool DataFileRead
        {
            get { return gDataFileRead; }
            set { gDataFileRead = value; }
        }
        /// <summary>
        /// Backing field for DataFileRead; it starts false until ReadFile has processed an existing
        /// file.
        /// </summary>
        private static bool gDataFileRead = false;

        /// <summary>
        /// These hotkey values are used both by SetDefaultSettings and by ReadFile when a hotkey
        /// attribute is missing or empty. Keys.Prior is the Page Up key.
        /// </summary>
        public static SolreRen.GlobalHotKeys.Constants.stHotKey DefaultHotKeyReportToGuild
                           = new SolreRen.GlobalHotKeys.Constants.stHotKey(Keys.Insert,
                                                                           eKeyModifiers.None);
        public static SolreRen.GlobalHotKeys.Constants.stHotKey DefaultHotKeyReportToRaid
                           = new SolreRen.GlobalHotKeys.Constants.stHotKey(Keys.Home,
                                                                           eKeyModifiers.None);
        public static SolreRen.GlobalHotKeys.Constants.stHotKey DefaultHotKeyReportToSelf
                           = new SolreRen.GlobalHotKeys.Constants.stHotKey(Keys.Prior,
                                                                           eKeyModifiers.None);

        /// <summary>
        /// The one settings object shared by the program. SetDefaultSettings replaces its lists,
        /// ReadFile overwrites its fields from the file, and WriteFile serializes it.
        /// </summary>
        internal static stSettings Settings = new stSettings();

        /// <summary>
        /// Assigns defaults to the shared Settings and allocates new CharNames, FilterSettings and
        /// SupportedGames objects, so references taken earlier no longer point at the live ones.
        /// SelectedGame and PublishRemoveLowActivityPlayers are not assigned here, so they keep
        /// whatever value they held before.
        /// </summary>
        public static void SetDefaultSettings()
        {
            Settings.CharNames = new List<string>();
            // This placeholder name is never written by WriteFile. ReadFile removes it once a
            // stored character name has been added.
            Settings.CharNames.Add("YourNameHere");
            // The filter flags set at the end of this method apply to this new object, so they
            // must come after this line.
            Settings.FilterSettings = new stFilterSettings();
            Settings.ParserLanguage = eLanguageList.English;
            Settings.DebugPlugins = false;
            Settings.PlayKoSSound = true;
            Settings.StayOnTop = true;
            Settings.SupportedGames = new SupportedGames();
            Settings.ActivePlayer = "YourNameHere";
            Settings.SkipBetaBellow = new Version(0,0,0,1);
            Settings.HowToShowVersion = new Version(0,0,0,1);
            Settings.GlobalHotKeys = false;
            Settings.SaveUserNameAndPassword = false;
            Settings.PublishGuildOnlyEvent = false;
            Settings.PublishIncludeTrash = false;
            Settings.HotKeyReportToGuild = DefaultHotKeyReportToGuild;
            Settings.HotKeyReportToRaid = DefaultHotKeyReportToRaid;
            Settings.HotKeyReportToSelf = DefaultHotKeyReportToSelf;
            Settings.RemoveNonePartyLogItem = true;
            Settings.FilterSettings.DoAbilityFilter = true;
            Settings.FilterSettings.MergePetsWithOwners = true;
            Settings.FilterSettings.PartyFilter = true;
            Settings.FilterSettings.HideInactivePlayers = true;
            Settings.FilterSettings.TopXDisplayNum = 0;
            Settings.FilterSettings.HideOverhealAndDamage = true;
        }

        /// <summary>
        /// These three lookups read Settings.SupportedGames, which SetDefaultSettings recreates and
        /// ReadFile fills from SupportedGames elements. They return stored folders only after
        /// ReadFile has run.
        /// </summary>
        public static string GetGameFolder(eGame Game)
        {
            return Settings.SupportedGames.GetGameFolder(Game);
        }

        public static string GetLogsFolder(eGame Game)
        {
            return Settings.SupportedGames.GetItem(Game).LogsFolder;
        }

        public static stSupportedGames GetGameFolderItem(eGame Game)
        {
            return Settings.SupportedGames.GetItem(Game);
        }

        /// <summary>
        /// The getter and setter both lock on gRandomGuysNick, so reads and writes of gOverlayText
        /// from different threads are serialized.
        /// </summary>
        public static string OverlayText
        {
            get
            {
                lock (LocalDB.gRandomGuysNick)
                {
                    return gOverlayText;
                }
            }
            set
            {
                lock (LocalDB.gRandomGuysNick)
                {
                    gOverlayText = value;
                }
            }
        }
        private static string gOverlayText;

        /// <summary>
        /// WriteFile and ReadFile each write a start line and a done line to this tracker.
        /// </summary>
        public static SolreRen.StateTracking.AppStateTracking AppStateTracking = new AppStateTracking();

        /// <summary>
        /// Scans gHumanList, then gNPCList, then gAbilityList, recording each name seen in
        /// LocalString. When a name shows up a second time, every entry with that name is removed,
        /// including the first copy. Removal shifts later indexes, so X is reset and LocalString
        /// cleared. Humans and NPCs are also removed when IsOldEntityInfomationWrong flags them.
        /// For example, a human list [A, B, A] reaches A again at index 2; both A entries are
        /// removed, leaving [B].
        /// </summary>
        public static void DoLocalDBChecks()
        {
            List<string> LocalString = new List<string>();
            int find_index = -1;

            LocalString.Clear();
            
            for (int X = 0; X < EntityLists.gHumanList.Count; X++)
            {
                string name = EntityLists.gHumanList.GetName(X);
                // Empty names are neither checked nor recorded, so they never count as duplicates.
                if (name.Length == 0)
                {
                    continue;
                }
                
                find_index   = LocalString.IndexOf(name);
                // The hash is passed with the name to the list lookup below.
                int name_hash = name.GetHashCode();

                if ( find_index != -1  )
                {
                    while (true)
                    {
                        // GetItemIndex searches the whole list rather than starting at X. This
                        // loop therefore removes entries until no match remains, which takes out
                        // every copy of the name.
                        find_index = EntityLists.gHumanList.GetItemIndex(ref name, name_hash, false);
                        if (find_index == -1)
                        {
                            break;
                        }
                        EntityLists.gHumanList.Remove(find_index);
                    }
                    X = 0;
                    LocalString.Clear();                    
                    continue;
                }
                else if (IsOldEntityInfomationWrong(EntityLists.gHumanList.GetEntInfoItem(X), ref name, name_hash))
                {
                    // Removing entry X shifts every later entry down by one, so the index and the
                    // seen-names list are reset.
                    EntityLists.gHumanList.Remove(X);
                    X = 0;
                    LocalString.Clear();
                    continue;
                }
                else
                {
                    LocalString.Add(name);
                }
            }

            LocalString.Clear();
            for (int X = 0; X < EntityLists.gNPCList.Count; X++)
            {
                string name = EntityLists.gNPCList.GetName(X);
                if (name.Length == 0)
                {
                    continue;
                }

                find_index = LocalString.IndexOf(name);
                int name_hash = name.GetHashCode();

                // As in the human loop, the scan restarts after removing duplicates.
                if (find_index != -1)
                {
                    while (true)
                    {
                        // Same whole-list removal as for humans: every NPC with this name goes,
                        // not only the later copy.
                        find_index = EntityLists.gNPCList.GetItemIndex(ref name, name_hash, false);
                        if (find_index == -1)
                        {
                            break;
                        }
                        EntityLists.gNPCList.Remove(find_index);
                    }
                    X = 0;
                    LocalString.Clear();
                    continue;
                }

                if (IsOldEntityInfomationWrong(EntityLists.gNPCList.GetEntInfoItem(X), ref name, name_hash))
                {
                    // The NPC is removed because its stored type contradicts EntityStaticList, for
                    // example a name that is listed as a boss but stored as a plain NPC.
                    EntityLists.gNPCList.Remove(X);
                    X = 0;
                    LocalString.Clear();
                    continue;
                }
                LocalString.Add(name);
            }
            
            // Abilities get only the duplicate check. They have no type validation like humans and
            // NPCs.
            for (int X = 0; X < EntityLists.gAbilityList.Count; X++)
            {
                string entry = (string)EntityLists.gAbilityList.GetAbilityName(X);
                if (entry.Length == 0)
                {
                    continue;
                }
                find_index = LocalString.IndexOf(entry);
                if (find_index != -1)
                {
                    while (true)
                    {
                        // Removal runs until GetAbilityIndex finds no more entries with this name.
                        find_index = EntityLists.gAbilityList.GetAbilityIndex(ref entry, false);
                        if (find_index == -1)
                        {
                            break;
                        }
                        EntityLists.gAbilityList.Remove(find_index);
                    }
                    X = 0;
                    LocalString.Clear();
                }
                LocalString.Add(entry);
            }
        }

        /// <summary>
        /// Detect if the current settings of an entity is wrong,
        /// so that we can remove the invalid item
        /// </summary>
        private static bool IsOldEntityInfomationWrong(stEntityInfo EntInfo, 
                                                       ref string EntName,
                                                       int EntNameHash)
        {
            // Returns true for an empty name. It also returns true when EntityStaticList
            // classifies the name as a pet, boss or sub-boss but the stored EntType is a different
            // type. eGame.Error is passed as the game to each classification lookup. For example,
            // a name on the boss list stored as Pet returns true.
            if (EntName == null || EntName.Length == 0)
            {
                return true;
            }

            if (EntityStaticList.IsPet(ref EntName, eGame.Error) && EntInfo.EntType != eEntityType.Pet)
            {
                return true;
            }

            if (EntityStaticList.IsBoss(ref EntName, eGame.Error) && EntInfo.EntType != eEntityType.NPCBoss)
            {
                return true;
            }

            if (EntityStaticList.IsSubBoss(ref EntName, eGame.Error) && EntInfo.EntType != eEntityType.NPCSubBoss)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces FileName with a new XML file; if an existing file cannot be deleted, nothing is
        /// written. A skeleton with the declaration and an empty Root is written and closed, then
        /// loaded into an XmlDocument. Every entry is appended under Root, and the document is
        /// saved. Elements are written in this order: Settings, Humans, then NPC and Ability (AoC
        /// only), KoS, EntityReport, Characters, SupportedGames. ReadFile looks up KoS player names
        /// in gHumanList as loaded so far, so Humans must stay ahead of KoS.
        /// </summary>
        public static void WriteFile(string FileName)
        {
            // With a null name, the method returns before deleting or logging anything.
            if (FileName == null)
            {
                return;
            }
            if (File.Exists(FileName))
            {
                if (!UtilFunctions.DeleteFile(FileName, false))
                {
                    return;
                }
            }
            AppStateTracking.AddLogLine("Write local settings");

            XmlDocument xmldoc = new XmlDocument();
            XmlTextWriter tw = new XmlTextWriter(FileName, Encoding.UTF8);

            tw.Formatting = Formatting.Indented;
            tw.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
            tw.WriteStartElement("Root");
            // Closing the writer flushes the skeleton to disk, so xmldoc.Load below can read it
            // back.
            tw.Close();

            xmldoc.Load(FileName);
            XmlNode LocalNode = xmldoc.DocumentElement;
            XmlElement FuncEl = xmldoc.CreateElement("Settings");
            LocalNode.AppendChild(FuncEl);
            // Version and bool values are written with ToString; bools come out as "True" or
            // "False" and are parsed back by UtilsString.GetBoolFromString in ReadFile.
            FuncEl.SetAttribute("HowToShowVersion", Settings.HowToShowVersion.ToString());
            FuncEl.SetAttribute("SkipBetaBellow", Settings.SkipBetaBellow.ToString());
            // The attribute named HidePlayerPets holds MergePetsWithOwners. ReadFile reads the
            // same name back into the same field, so any rename must change both places.
            FuncEl.SetAttribute("HidePlayerPets", Settings.FilterSettings.MergePetsWithOwners.ToString());
            FuncEl.SetAttribute("PartyFilter", Settings.FilterSettings.PartyFilter.ToString());
            FuncEl.SetAttribute("RemoveNonePartyLogItem", Settings.RemoveNonePartyLogItem.ToString());
            FuncEl.SetAttribute("HideInactivePlayers", Settings.FilterSettings.HideInactivePlayers.ToString());
            FuncEl.SetAttribute("PlayKoSSound", Settings.PlayKoSSound.ToString());
            FuncEl.SetAttribute("StayOnTop", Settings.StayOnTop.ToString());
            FuncEl.SetAttribute("TopXDisplayNum", Settings.FilterSettings.TopXDisplayNum.ToString());
            FuncEl.SetAttribute("HideSelfInflicted", Settings.FilterSettings.HideSelfInflicted.ToString());
            FuncEl.SetAttribute("GlobalHotKeys", Settings.GlobalHotKeys.ToString());
            FuncEl.SetAttribute("HotKeyReportToRaid", Settings.HotKeyReportToRaid.ToString());
            FuncEl.SetAttribute("HotKeyReportToGuild", Settings.HotKeyReportToGuild.ToString());
            FuncEl.SetAttribute("HotKeyReportToSelf", Settings.HotKeyReportToSelf.ToString());
            FuncEl.SetAttribute("SaveUserNameAndPassword", Settings.SaveUserNameAndPassword.ToString());
            FuncEl.SetAttribute("PublishGuildOnlyEvent", Settings.PublishGuildOnlyEvent.ToString());
            FuncEl.SetAttribute("PublishIncludeTrash", Settings.PublishIncludeTrash.ToString());
            FuncEl.SetAttribute("PublishRemoveLowActivityPlayers", Settings.PublishRemoveLowActivityPlayers.ToString());
            FuncEl.SetAttribute("DebugPlugins", Settings.DebugPlugins.ToString());
            FuncEl.SetAttribute("ActivePlayer", Settings.ActivePlayer);
            // Enums are stored as their integer values, so the numbers in saved files depend on
            // the enum declarations.
            FuncEl.SetAttribute("ParserLanguage", ((int)Settings.ParserLanguage).ToString());
            FuncEl.SetAttribute("SelectedGame", ((int)Settings.SelectedGame).ToString());
            FuncEl.SetAttribute("HideOverhealAndDamage", Settings.FilterSettings.HideOverhealAndDamage.ToString());
            FuncEl.SetAttribute("DoAbilityFilter", Settings.FilterSettings.DoAbilityFilter.ToString());

            // Each human with a non-empty name becomes its own Humans element directly under Root.
            for (int B = 0; B < EntityLists.gHumanList.Count; B++)
            {
                string name = EntityLists.gHumanList.GetName(B);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }
                eHumanClasses hclass = EntityLists.gHumanList.GetHumanClass(B);
                XmlElement Items = xmldoc.CreateElement("Humans");
                LocalNode.AppendChild(Items);
                Items.SetAttribute("Name", name);
                Items.SetAttribute("HumanClass", ((int)hclass).ToString());
            }

            #region !!SaveLocalDB - NPC/Ability
            // NPCs and abilities are saved only when AoC is the selected game. ReadFile sets
            // DllSettings.Game to AoC whenever it meets an NPC element.
            if (Settings.SelectedGame == eGame.AoC)
	        {
                for (int X = 0; X < EntityLists.gNPCList.Count; X++)
                {
                    string name = EntityLists.gNPCList.GetName(X);
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }
                    stEntityInfo entinfo = EntityLists.gNPCList.GetEntInfoItem(X);

                    if (MainWindow.gLogStorage.StrangerList.Contains(entinfo))
                    {
                        continue;   //never save a person who has never done damage
                    }

                    // GetNPCType is called up to three times for the same index; npccat below
                    // holds the type actually written.
                    if (EntityLists.gNPCList.GetNPCType(X) == eEntityType.Pet ||
                        EntityLists.gNPCList.GetNPCType(X) == eEntityType.NPCBoss ||
                        EntityLists.gNPCList.GetNPCType(X) == eEntityType.NPCSubBoss)
                    {
                        continue; //pets and bosses are hard coded
                    }
                    eEntityType npccat = EntityLists.gNPCList.GetNPCType(X);
                    XmlElement Items = xmldoc.CreateElement("NPC");
                    LocalNode.AppendChild(Items);
                    Items.SetAttribute("Name", name);
                    // The type is stored as a byte value; ReadFile parses an int and narrows it
                    // back through byte.
                    Items.SetAttribute("Type", ((byte)npccat).ToString());
                }

                for (int X = 0; X < EntityLists.gAbilityList.Count; X++)
                {
                    stAbility currAbility = EntityLists.gAbilityList.GetAbilityItem(X);
                    if (string.IsNullOrEmpty(currAbility.Name))
                    {
                        continue;
                    }
                    XmlElement Items = xmldoc.CreateElement("Ability");
                    LocalNode.AppendChild(Items);
                    Items.SetAttribute("Name", currAbility.Name);
                    Items.SetAttribute("Type", ((int)currAbility.AbilityType).ToString());
                    Items.SetAttribute("DmgType", ((int)currAbility.DamageType).ToString());
                    Items.SetAttribute("ClassOfUser", ((int)currAbility.ClassOfUser).ToString());
                }
	        }
            #endregion
            // Only KoS entries with a player name are saved. The player index is not saved;
            // ReadFile looks it up again from the name.
            for (int X = 0; X < EntityLists.gKoSList.Count; X++)
            {
                stKoSEntry entry = EntityLists.gKoSList.GetKoSItem(X);

                if (string.IsNullOrEmpty(entry.PlayerName))
                {
                    continue;
                }

                XmlElement Items = xmldoc.CreateElement("KoS");
                LocalNode.AppendChild(Items);
                Items.SetAttribute("PlayerName", entry.PlayerName);
                Items.SetAttribute("Reason", entry.Reason);
                // AddedTime is written with DateTime.ToString and read back with DateTime.Parse,
                // both in the current culture's format. A parse failure sends ReadFile into its
                // catch block.
                Items.SetAttribute("AddedTime", entry.AddedTime.ToString());
            }
            for (int X = 0; X < EntityLists.gReportList.Count; X++)
            {
                stEntityReport entry = EntityLists.gReportList.GetItem(X);

                // Reports are stored by entity name and not by EntInfo. ReadFile turns the name
                // back into EntInfo by looking it up in the entity lists.
                String entName = EntityLists.GetEntityName(entry.EntInfo);

                // A report is saved only when its name, report text and stats text are all
                // non-empty.
                if (string.IsNullOrEmpty(entName) ||
                    string.IsNullOrEmpty(entry.Report) ||
                    string.IsNullOrEmpty(entry.ReportStats))
                {
                    continue;
                }
                XmlElement Items = xmldoc.CreateElement("EntityReport");
                LocalNode.AppendChild(Items);
                Items.SetAttribute("PlayerName", entName);
                Items.SetAttribute("Report", entry.Report);
                Items.SetAttribute("ReportStats", entry.ReportStats);
                Items.SetAttribute("CreatedTime", entry.CreatedTime);
            }

            for (int X = 0; X < Settings.CharNames.Count; X++)
            {
                // The placeholder name is skipped so it never reaches the file.
                if (Settings.CharNames[X] == "YourNameHere")
                {
                    continue;
                }
                XmlElement Items = xmldoc.CreateElement("Characters");
                LocalNode.AppendChild(Items);
                Items.SetAttribute("Name", Settings.CharNames[X]);
            }

            // Every SupportedGames entry is written, with no filter. On reading, entries that are
            // unknown or unsupported are dropped.
            for (int X = 0; X < Settings.SupportedGames.List.Count; X++)
            {
                XmlElement Items = xmldoc.CreateElement("SupportedGames");
                LocalNode.AppendChild(Items);
                // Each entry is serialized by its own ToString; ReadFile restores it with
                // FromString.
                Items.SetAttribute("GameInfo", Settings.SupportedGames.List[X].ToString());
            }

            // Saving overwrites the skeleton file with the full document.
            xmldoc.Save(FileName);
            tw.Close();
            AppStateTracking.AddLogLine("Done Write local settings");
        }

        /// <summary>
        /// Loads FileName into Settings and the entity lists. Defaults are applied first, so a
        /// missing file leaves the defaults in place and returns without setting DataFileRead.
        /// Elements are handled in file order as the reader reaches them, and list entries are
        /// appended to whatever EntityLists already hold. Any exception, such as malformed XML or
        /// an unparsable number, version or date, clears all entity lists and restores defaults, so
        /// everything read up to that point is discarded.
        /// </summary>
        public static void ReadFile(string FileName)
        {
	        SetDefaultSettings();
	        if (!File.Exists(FileName))
	        {
		        return;
	        }

            AppStateTracking.AddLogLine("Reading local settings");
            XmlTextReader textReader = null;
	        try
	        {
		        textReader = new XmlTextReader(FileName);
		        // With a null resolver, the reader does not fetch external resources such as DTDs
		        // that the file refers to.
		        textReader.XmlResolver = null;
		        while (textReader.Read())
		        {
			        XmlNodeType nType = textReader.NodeType;
			        if (nType == System.Xml.XmlNodeType.Element)
			        {
				        // A continue inside a case continues the while loop and skips the rest of
				        // that element; break only leaves the switch.
				        switch (textReader.Name)
				        {
					        case "Humans":
						        {
							        AoCConstants.stEntityHuman currItem = new AoCConstants.stEntityHuman();
							        currItem.Name = textReader.GetAttribute("Name");
							        currItem.NameHash = currItem.Name.GetHashCode();

							        string htype = textReader.GetAttribute("HumanClass");
							        if (htype == null)
							        {
								        continue;
							        }
							        // A non-numeric HumanClass makes int.Parse throw, which ends
							        // reading in the catch block with cleared lists and default
							        // settings.
							        currItem.Class = (eHumanClasses)int.Parse(htype);
							        EntityLists.gHumanList.AddItem(currItem);
							        break;
						        }

					        case "NPC":
						        {
                                    // NPC elements are written only for AoC, so meeting one sets
                                    // the game to AoC.
                                    DllSettings.Game = eGame.AoC;
							        stEntityNPC currItem = new stEntityNPC();
							        currItem.OwnerEntity.EntType = eEntityType.None;
							        currItem.Name = textReader.GetAttribute("Name");
							        string type = textReader.GetAttribute("Type");
							        if (type == null)
							        {
								        continue;
							        }
							        else if (string.IsNullOrEmpty(currItem.Name))
							        {
								        continue;
							        }
							        // The value is parsed as an int and then narrowed to byte
							        // without an overflow check. For example, "300" becomes 44,
							        // because 300 − 256 = 44.
							        currItem.EntityType = (eEntityType)(byte)int.Parse(type);
							        currItem.NameHash = currItem.Name.GetHashCode();
							        EntityLists.gNPCList.AddItem(currItem, -1);
							        break;
						        }
					        case "Ability":
						        {
							        stAbility currItem = new stAbility();

							        currItem.Name = textReader.GetAttribute("Name");
							        string tempstring = (string)textReader.GetAttribute("Type");
							        string tempstring2 = (string)textReader.GetAttribute("DmgType");
							        string tempstring4 = (string)textReader.GetAttribute("ClassOfUser");
							        if (string.IsNullOrEmpty(currItem.Name) ||
								        tempstring == null || tempstring2 == null || tempstring4 == null)
							        {
								        continue;
							        }

							        currItem.AbilityType = (eAbilityType)int.Parse(tempstring);
							        currItem.DamageType = (eDamageType)int.Parse(tempstring2);
							        currItem.ClassOfUser = (eHumanClasses)int.Parse(tempstring4);
							        EntityLists.gAbilityList.AddItem(currItem, -1);	  
							        break;
						        }
					        case "KoS":
						        {
							        string tempPlayer = (string)textReader.GetAttribute("PlayerName");
							        string tempReason = (string)textReader.GetAttribute("Reason");
							        string tempTime = (string)textReader.GetAttribute("AddedTime");

							        if (tempPlayer == null || tempReason == null || tempTime == null)
							        {
								        continue;
							        }

							        stKoSEntry currKosEntry = new stKoSEntry();
							        currKosEntry.PlayerName = tempPlayer;
							        // The player index is looked up in gHumanList as loaded so
							        // far, so it depends on the Humans elements coming earlier in
							        // the file, which WriteFile's order ensures.
							        currKosEntry.PlayerIndex = EntityLists.gHumanList.GetItemIndex(ref tempPlayer, tempPlayer.GetHashCode(), true);
							        currKosEntry.Reason = tempReason;
							        currKosEntry.AddedTime = DateTime.Parse(tempTime);
							        EntityLists.gKoSList.AddItem(currKosEntry);
							        break;
						        }
					        case "EntityReport":
						        {
							        string entityName = (string)textReader.GetAttribute("PlayerName");
							        string ReportString = (string)textReader.GetAttribute("Report");
							        string ReportStatsString = (string)textReader.GetAttribute("ReportStats");
							        string ReportCreatedTime = (string)textReader.GetAttribute("CreatedTime");

							        if (entityName == null || ReportString == null || ReportStatsString == null || ReportCreatedTime == null)
							        {
								        continue;
							        }

							        stEntityReport currReportEntry = new stEntityReport();
							        // EntInfo comes from looking up the stored name in the entity
							        // lists already filled by earlier elements.
							        currReportEntry.EntInfo = EntityLists.GetEntityInformation(ref entityName,
                                                                                                entityName.GetHashCode(),
                                                                                                false);
                                    currReportEntry.CreatedTime = ReportCreatedTime;
							        currReportEntry.Report = ReportString;
							        currReportEntry.ReportStats = ReportStatsString;
							        EntityLists.gReportList.AddItem(currReportEntry);
							        break;
						        }
					        case "Characters":
						        {
							        string tempName = (string)textReader.GetAttribute("Name");
							        if (string.IsNullOrEmpty(tempName))
							        {
								        continue;
							        }

							        Settings.CharNames.Add(tempName);
							        break;
						        }
					        case "SupportedGames":
						        {
							        string folder = (string)textReader.GetAttribute("GameInfo");
							        stSupportedGames newItem = new stSupportedGames();
							        newItem.FromString(folder);
							        // Every loaded entry is marked as not verified, whatever the
							        // file held.
							        newItem.Verified = false;

							        // Entries whose string parses to eGame.Error, or to a game
							        // that GSSharedInfo does not support, are dropped. Other
							        // entries are passed to UpdateItem on the default list.
							        if (newItem.Game == eGame.Error)
							        {
								        continue;
							        }
							        else if (!GSSharedInfo.IsSupportedGame(newItem.Game))
							        {
								        continue;
							        }
							        Settings.SupportedGames.UpdateItem(newItem);
							

							        break;
						        }
					        case "Settings":
						        {
							        // SkipBetaBellow is parsed without validation, so a malformed
							        // string throws into the catch. HowToShowVersion is checked
							        // with IsValidVersionNumber first and falls back to 0.0.0.1.
							        string tempstring = (string)textReader.GetAttribute("SkipBetaBellow");
							        if (!string.IsNullOrEmpty(tempstring))
							        {
								        Settings.SkipBetaBellow = new Version(tempstring);
							        }

							        tempstring = (string)textReader.GetAttribute("HowToShowVersion");
							        if (!UtilFunctions.IsValidVersionNumber(tempstring))
							        {
								        Settings.HowToShowVersion = new Version("0.0.0.1");
							        }
							        else
							        {
								        Settings.HowToShowVersion = new Version(tempstring);
							        }

							        // Every field below is reassigned from its attribute with the
							        // second argument as GetBoolFromString's or GetIntFromString's
							        // other input. Those arguments differ in places from
							        // SetDefaultSettings: HidePlayerPets passes false, while
							        // MergePetsWithOwners defaults to true, and GlobalHotKeys
							        // passes true, while its default is false.
							        Settings.FilterSettings.MergePetsWithOwners = UtilsString.GetBoolFromString(textReader.GetAttribute("HidePlayerPets"), false);
							        Settings.FilterSettings.PartyFilter = UtilsString.GetBoolFromString(textReader.GetAttribute("PartyFilter"), true);
							        Settings.RemoveNonePartyLogItem = UtilsString.GetBoolFromString(textReader.GetAttribute("RemoveNonePartyLogItem"), false);
							        Settings.FilterSettings.HideInactivePlayers = UtilsString.GetBoolFromString(textReader.GetAttribute("HideInactivePlayers"), true);
							        Settings.FilterSettings.HideSelfInflicted = UtilsString.GetBoolFromString(textReader.GetAttribute("HideSelfInflicted"), true);
							        Settings.PlayKoSSound = UtilsString.GetBoolFromString(textReader.GetAttribute("PlayKoSSound"), true);
							        Settings.StayOnTop = UtilsString.GetBoolFromString(textReader.GetAttribute("StayOnTop"), true);
							        Settings.FilterSettings.TopXDisplayNum = UtilsString.GetIntFromString(textReader.GetAttribute("TopXDisplayNum"), 0);
							        Settings.SaveUserNameAndPassword = UtilsString.GetBoolFromString(textReader.GetAttribute("SaveUserNameAndPassword"), false);

							        Settings.GlobalHotKeys = UtilsString.GetBoolFromString(textReader.GetAttribute("GlobalHotKeys"), true);
							        Settings.PublishGuildOnlyEvent = UtilsString.GetBoolFromString(textReader.GetAttribute("PublishGuildOnlyEvent"), true);
							        Settings.PublishIncludeTrash = UtilsString.GetBoolFromString(textReader.GetAttribute("PublishIncludeTrash"), true);
							        Settings.PublishRemoveLowActivityPlayers = UtilsString.GetBoolFromString(textReader.GetAttribute("PublishRemoveLowActivityPlayers"), true);
							        Settings.DebugPlugins = UtilsString.GetBoolFromString(textReader.GetAttribute("DebugPlugins"), true);
							        // The int is cast straight to the enum; an Unkown result is
							        // replaced with English after the try block.
							        Settings.ParserLanguage = (eLanguageList)UtilsString.GetIntFromString(textReader.GetAttribute("ParserLanguage"), 1);
							        // Assigning through the SelectedGame property also updates
							        // DllSettings.Game.
							        Settings.SelectedGame = (eGame)UtilsString.GetIntFromString(textReader.GetAttribute("SelectedGame"), 1);
							        Settings.FilterSettings.HideOverhealAndDamage = UtilsString.GetBoolFromString(textReader.GetAttribute("HideOverhealAndDamage"), false);

							        Settings.FilterSettings.DoAbilityFilter = UtilsString.GetBoolFromString(textReader.GetAttribute("DoAbilityFilter"), true);
							        // A missing or empty ActivePlayer falls back to the same
							        // placeholder that SetDefaultSettings uses.
							        tempstring = (string)textReader.GetAttribute("ActivePlayer");
							        if (string.IsNullOrEmpty(tempstring))
							        {
								        Settings.ActivePlayer = "YourNameHere";
							        }
							        else
							        {
								        Settings.ActivePlayer = tempstring;
							        }

							        // A missing or empty hotkey falls back to the matching Default
							        // field. Any other value is parsed by stHotKey's string
							        // constructor, the counterpart of the ToString that WriteFile
							        // uses.
							        tempstring = (string)textReader.GetAttribute("HotKeyReportToGuild");
							        if (string.IsNullOrEmpty(tempstring))
							        {
								        Settings.HotKeyReportToGuild = DefaultHotKeyReportToGuild;
							        }
							        else
							        {
								        Settings.HotKeyReportToGuild = new stHotKey(tempstring);
							        }

							        tempstring = (string)textReader.GetAttribute("HotKeyReportToRaid");
							        if (string.IsNullOrEmpty(tempstring))
							        {
								        Settings.HotKeyReportToRaid = DefaultHotKeyReportToRaid;
							        }
							        else
							        {
								        Settings.HotKeyReportToRaid = new stHotKey(tempstring);
							        }

							        tempstring = (string)textReader.GetAttribute("HotKeyReportToSelf");
							        if (string.IsNullOrEmpty(tempstring))
							        {
								        Settings.HotKeyReportToSelf = DefaultHotKeyReportToSelf;
							        }
							        else
							        {
								        Settings.HotKeyReportToSelf = new stHotKey(tempstring);
							        }
							        break;
						        }

				        }
			        }
		        }
	        }
	        catch
	        {
		        // Entries already added before the failure are discarded along with any partly
		        // applied settings.
		        EntityLists.ClearAllLists();
		        LocalDB.SetDefaultSettings();
	        }
	        finally
	        {		
		        // This runs on success and on failure, so callers see DataFileRead set to true
		        // even when the catch block restored defaults.
		        LocalDB.DataFileRead = true;
		        if (textReader != null)
		        {
			        textReader.Close();
		        }

	        }

	        // This runs after the try block, so the check applies both to loaded values and to
	        // defaults restored by the catch.
	        if (Settings.ParserLanguage == eLanguageList.Unkown)
	        {
		        Settings.ParserLanguage = eLanguageList.English;
	        }
	        // CharNames starts with the placeholder from SetDefaultSettings. Once at least one
	        // stored name has been added, the count is 2 or more and the placeholder is dropped.
	        // With no stored names, it stays as the only entry. List.Remove takes out only the
	        // first match.
	        if (Settings.CharNames.Count >= 2)
	        {
		        Settings.CharNames.Remove("YourNameHere");
	        }
            AppStateTracking.AddLogLine("Done Reading local settings");
        }

    } // public class LocalDB

    /// <summary>
    /// A mutable holder for all settings as public fields. LocalDB keeps one instance in
    /// LocalDB.Settings, which ReadFile fills and WriteFile serializes.
    /// </summary>
    internal class stSettings
    {
        public bool PlayKoSSound;
        public bool StayOnTop;
        public bool SaveUserNameAndPassword;
        public bool PublishGuildOnlyEvent;
        public bool PublishIncludeTrash;
        public bool PublishRemoveLowActivityPlayers;
        public bool RemoveNonePartyLogItem;

        public bool DebugPlugins;
        public eLanguageList ParserLanguage;

        public Version SkipBetaBellow;
        public Version HowToShowVersion;
        public Version BossListVersion;

        public List<string> CharNames;
        public string ActivePlayer;
        public SupportedGames SupportedGames;
        public stFilterSettings FilterSettings;
        public Point MiniWindowLoc;
        /// <summary>
        /// Backing field for SelectedGame. It is written only through the property, so
        /// DllSettings.Game stays in step.
        /// </summary>
        private eGame gSelectedGam;

        public bool IngameOverlay;

        /// <summary>
        /// The setter copies each new value into DllSettings.Game, so the setting and that field
        /// always hold the same game after an assignment.
        /// </summary>
        public eGame SelectedGame
        {
            get
            {
                return gSelectedGam;
            }
            set
            {
                gSelectedGam = value;
                DllSettings.Game = value;
            }
        }

        public bool GlobalHotKeys;
        public SolreRen.GlobalHotKeys.Constants.stHotKey HotKeyReportToRaid;
        public SolreRen.GlobalHotKeys.Constants.stHotKey HotKeyReportToGuild;
        public SolreRen.GlobalHotKeys.Constants.stHotKey HotKeyReportToSelf;
    }

} //namespace VeldeDor
