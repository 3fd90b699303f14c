/*
 * Loads plugin assemblies from a folder, creates instances of the types that implement the parser
 * and plugin interfaces, and acts as the host that those plugins call back into. FindPlugins scans
 * the folder and hands each DLL to AddPlugin, which gives every plugin instance the next
 * sequential ID and initializes it. GetPluginStaticLists then pulls pets, class abilities and aura
 * names from parser plugins for the selected game into the shared entity lists. Plugins read and
 * change entity types and classes, write files in their own folder, and subscribe to log lines,
 * which cbOnNewLogLine converts and forwards. When the debug-plugins setting is on, the
 * application's thread-exception handler is removed while plugin code runs and added back
 * afterwards; otherwise plugin exceptions are caught and dropped.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using System.Runtime.CompilerServices;

using GuildStats_Shared_All;
using PluginInterface;
using VeldeDor.PluginInterface.Types;
using GameLogParser.Lists;

namespace VeldeDor.PluginInterface
{
    /// <summary>
    /// One instance holds the loaded plugin collection, the ID counter and the single log-line
    /// event that every subscribing plugin shares.
    /// </summary>
    public class PluginServices : global::PluginInterface.IPluginHost
    {
        
        /// <summary>
        /// The next ID to hand out. It goes up by one only when AddPlugin adds a plugin, so IDs run
        /// 0, 1, 2 in load order across all assemblies.
        /// </summary>
        private int gLastPluginID = 0;
        // -1 is no plugin, since 0 is the first plugin's ID.
        private int gActiveUIPluginID = -1;

        /// <summary>
        /// A single parser host, given to every parser instance that AddPlugin creates.
        /// </summary>
        private PluginParserHost gPluginParserHost;

        private AvailablePlugins colAvailablePlugins = new AvailablePlugins();

        public PluginServices()
        {
            
            gLastPluginID = 0;

            gPluginParserHost = new PluginParserHost();
        }
        
        /// <summary>
        /// Searches the collection in load order and returns the first plugin whose Instance.Name
        /// equals the name exactly, so a duplicate name only ever finds the earlier plugin. Returns
        /// null when nothing matches.
        /// </summary>
        public AvailablePlugin GetPlugin(string PluginName)
        {
            foreach (AvailablePlugin Plugin in colAvailablePlugins)
            {
                if (Plugin.Instance.Name == PluginName)
                {
                    return Plugin;
                }
            }
            return null;
        }

        /// <summary>
        /// The setter swaps in a whole new collection but leaves gLastPluginID and
        /// gActiveUIPluginID as they were.
        /// </summary>
        public AvailablePlugins AvailablePlugins
        {
            get
            {
                return colAvailablePlugins;
            }
            set
            {
                colAvailablePlugins = value;
            }
        }

        /// <summary>
        /// Deactivates the plugin that currently owns the UI and activates the one asked for. If
        /// the ID matches no plugin, the active ID becomes -1.
        /// </summary>
        public void SetActivePluginUI(int PluginID)
        {
            //Check if this is the active UI
            if (gActiveUIPluginID == PluginID)
            {
                // Asking for the plugin that is already active changes nothing.
                return;
            }

            //if not we need to switch it

            int HasFound = -1;
            // One pass both clears the old owner and sets the new one. For example, with plugin 1
            // active and a request for 2, plugin 1 gets false, plugin 2 gets true and the active
            // ID becomes 2. When the active ID is -1, no plugin is cleared.
            foreach (AvailablePlugin Plugin in colAvailablePlugins)
            {
                if (gActiveUIPluginID == Plugin.Instance.PluginID)
                {
                    Plugin.Instance.PluginUIActive = false;
                }
                else if (PluginID == Plugin.Instance.PluginID)
                {
                    Plugin.Instance.PluginUIActive = true;
                    HasFound = Plugin.Instance.PluginID;
                }
            }

            gActiveUIPluginID = HasFound;
        }

        public void FindPlugins()
        {
            // Looks in the Plugins folder under the application's base directory.
            FindPlugins(AppDomain.CurrentDomain.BaseDirectory + "\\Plugins");
        }

        public void FindPlugins(string Path)
        {
            // A missing folder is created and the scan ends there, so nothing loads on that call.
            // Errors while creating the folder are ignored.
            if (!Directory.Exists(Path))
            {
                try
                {
                    Directory.CreateDirectory(Path);
                }
                catch
                {

                }
                return;
            }

            // Only the top level of the folder is searched, and only for .dll files.
            string[] FilesFound = Directory.GetFiles(Path, "*.dll");

            foreach (string Afile in FilesFound)
            {
                FileInfo TestFileInfo = new FileInfo(Afile);

                //we will not allow to load the interface
                if (TestFileInfo.Name.ToUpper() == "PluginInterface.dll".ToUpper())
                {
                    continue;
                }

                AddPlugin(Afile);
            }
        }

        /// <summary>
        /// Calls Dispose on every plugin instance and clears its reference, then empties the
        /// collection. Every entry has an Instance, because AddPlugin only adds an entry once it
        /// has created one.
        /// </summary>
        public void ClosePlugins()
        {
            foreach (AvailablePlugin Plugin in colAvailablePlugins)
            {
                Plugin.Instance.Dispose();
                Plugin.Instance = null;
            }

            colAvailablePlugins.Clear();            
        }

        /// <summary>
        /// For each plugin that has a parser instance and whose SupportedGames equals the selected
        /// game, this first registers the plugin's StrangerName as a blocked item in log storage.
        /// It then fetches the plugin's pets, class abilities and aura names and merges them into
        /// the shared entity lists.
        /// </summary>
        public void GetPluginStaticLists()
        {
            // The selected-game setting is cast by its number to the plugin enum, so the two enums
            // must share their numeric values.
            ePlugineGame LoadedGame = (ePlugineGame)LocalDB.Settings.SelectedGame;
            string[] tmpItems;
            stPluginClassAbility[] ClassAbilities;
            string[] AuraAbilities;

            foreach (AvailablePlugin Plugin in colAvailablePlugins)
            {
                //only get the lists if this is a parser plugin
                if ((Plugin.Instance.SupportedGames == LoadedGame) && (Plugin.ParserInstance != null))
                {
                   //we need to see if the plugin properly configured stranger name or not
                   //some plugins does not need this, but a proper plugin does
                    if (LocalDB.Settings.DebugPlugins)
                    {
                        // In debug mode an empty StrangerName throws out of this method, which
                        // stops the remaining plugins from being processed.
                        Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
                        if (Plugin.ParserInstance != null)
                        {
                            if (string.IsNullOrEmpty(Plugin.ParserInstance.StrangerName))
                            {
                                throw new Exception("Plugin failed to set StrangerName, this is required");
                            }
                            MainWindow.gLogStorage.AddBlockedItems(Plugin.ParserInstance.StrangerName);
                        }
                        Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
                    }
                    else
                    {
                        try
                        {
                            // Outside debug mode this exception is caught at once, so the only
                            // effect of an empty StrangerName is that no name is blocked, and the
                            // lists are still fetched.
                            if (string.IsNullOrEmpty(Plugin.ParserInstance.StrangerName))
                            {
                                throw new Exception("Plugin failed to set StrangerName, this is required");
                            }
                            MainWindow.gLogStorage.AddBlockedItems(Plugin.ParserInstance.StrangerName);
                        }
                        catch
                        {

                        }
                    }
                    

                    if (LocalDB.Settings.DebugPlugins)
                    {
                        Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
                        tmpItems = Plugin.ParserInstance.GetHumanPets();
                        ClassAbilities = Plugin.ParserInstance.GetHumanClassAbilities();
                        AuraAbilities = Plugin.ParserInstance.GetHumanAuraAbilities();
                        Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
                    }
                    else
                    {
                        try
                        {
                            tmpItems = Plugin.ParserInstance.GetHumanPets();
                            ClassAbilities = Plugin.ParserInstance.GetHumanClassAbilities();
                            AuraAbilities = Plugin.ParserInstance.GetHumanAuraAbilities();
                        }
                        catch
                        {
                            // If any of the three calls fails, the plugin is skipped. The continue
                            // is also needed because the three arrays would otherwise not be
                            // definitely assigned below.
                            continue;
                        }
                    }

                    
                    //convert the abilities to real abilities
                    foreach (stPluginClassAbility PlugClass in ClassAbilities)
                    {
                        // The plugin's class value is cast by its number to the host enum.
                        eHumanClasses Class = (eHumanClasses)PlugClass.Class;
                        for (int i = 0; i < PlugClass.Abilities.Length; i++)
                        {
                            // Each ability name is registered against its class. The array element
                            // is passed by ref, not a copy of the string reference.
                            GameLogParser.EntityLists.gAbilityList.GetAbilityIndex(ref PlugClass.Abilities[i], Class, true);
                        }
                    }

                    //get the friendly aura names
                    for(int i = 0; i < AuraAbilities.Length; i++)
                    {
                        GameLogParser.EntityLists.gFriendlyAuraList.Add(ref AuraAbilities[i]);
                    }

                    //add the pets
                    for (int i = 0; i < tmpItems.Length; i++)
                    {
                        // A pet name is added, under the game in DllSettings, only when IsPet
                        // returns false for it.
                        if (!GameLogParser.Lists.EntityStaticList.IsPet(ref tmpItems[i], eGame.Error))
                        {
                            GameLogParser.Lists.EntityStaticList.AddPet(tmpItems[i], GameLogParser.DllSettings.Game);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the name through GetEntityInformation, keyed by the string's hash code. A class
        /// is read only for Human entities, and the host class value is cast by its number to the
        /// plugin enum. Any other entity type gives Unkown.
        /// </summary>
        public ePluginHumanClasses GetPlayerClass(string PlayerName, IPlugin Plugin)
        {
            //we first need to convert the name to a entity and get the class from this
            stEntityInfo HumanEntity = GameLogParser.EntityLists.GetEntityInformation(ref PlayerName, PlayerName.GetHashCode(), false);

            if (HumanEntity.EntType == eEntityType.Human)
            {
                return (ePluginHumanClasses)GameLogParser.EntityLists.gHumanList.GetHumanClass(HumanEntity);
            }

            return ePluginHumanClasses.Unkown;
        }

        /// <summary>
        /// The plugin class is cast by its number to the host enum. A name that does not resolve to
        /// a Human entity is ignored with no error.
        /// </summary>
        public void SetPlayerClass(string PlayerName, ePluginHumanClasses Class, IPlugin Plugin)
        {
            eHumanClasses InClass = (eHumanClasses)Class;
            //first we need to convert the name to a entity and then set the class
            stEntityInfo HumanEntity = GameLogParser.EntityLists.GetEntityInformation(ref PlayerName, PlayerName.GetHashCode(), false);

            if (HumanEntity.EntType == eEntityType.Human)
            {
                GameLogParser.EntityLists.gHumanList.SetHumanClass(HumanEntity.EntIndex, InClass);
            }
        }

        public ePluginEntityType GetEntityType(string EntityName, IPlugin Plugin)
        {
            //first we need to convert this to a entity
            stEntityInfo TestEntity = GameLogParser.EntityLists.GetEntityInformation(ref EntityName, EntityName.GetHashCode(), false);

            // The host type is narrowed to a byte and then read as the plugin enum, so both enums
            // must keep the same numeric values below 256.
            ePluginEntityType Type = (ePluginEntityType)(byte)TestEntity.EntType; 

            return Type;
        }

        /// <summary>
        /// Resolves the entity as it is now, builds the target entity by getting the name's index
        /// in the list for the new type, and asks log storage to move entries from the old entity
        /// to the new one.
        /// </summary>
        public void SetEntityType(string EntityName, ePluginEntityType EntType, IPlugin Plugin)
        {
            //first we need to convert this to a entity
            stEntityInfo TestEntity = GameLogParser.EntityLists.GetEntityInformation(ref EntityName, EntityName.GetHashCode(), false);

            stEntityInfo Target;
            Target = new stEntityInfo();

            Target.EntType = (eEntityType)(byte)EntType;

            switch(Target.EntType)
            {
                case eEntityType.Human:
                    // Humans live in gHumanList. Pet, NPC and both boss types share gNPCList, and
                    // Unkown uses gUnkownList. For example, turning an NPC into a Human gets its
                    // index from gHumanList.
                    Target.EntIndex = GameLogParser.EntityLists.gHumanList.GetItemIndex(ref EntityName, EntityName.GetHashCode(), true);
                    break;
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    Target.EntIndex = GameLogParser.EntityLists.gNPCList.GetItemIndex(ref EntityName, EntityName.GetHashCode(), true);
                    break;
                case eEntityType.Unkown:
                    Target.EntIndex = GameLogParser.EntityLists.gUnkownList.GetItemIndex(ref EntityName, EntityName.GetHashCode(), true);
                    break;
                default:
                    // Any other type throws here, before log storage is touched.
                    throw new Exception("SetEntityType does not support entity type: " + Target.EntType);
            }

            MainWindow.gLogStorage.ChangeEntityType(TestEntity, Target);
        }

        public void LoggError(Exception Ex, string TextInformation, IPlugin Plugin)
        {
            try
            {
                // Adds the plugin's name and version to the caller's text. If the text is empty,
                // the plugin data alone is sent.
                string PluginData = "PluginName" + Plugin.Name + Environment.NewLine + "PluginVersion: " + Plugin.Version;

                if (string.IsNullOrEmpty(TextInformation))
                {
                    TextInformation = PluginData;
                }
                else
                {
                    TextInformation = TextInformation + Environment.NewLine + PluginData;
                }

                // Any failure, including a null Plugin, is caught and dropped, so logging never
                // throws back into the plugin.
                Program.SendErrorMessage(Ex, TextInformation);
            }
            catch
            {

            }
        }

        /// <summary>
        /// If the assembly cannot be loaded or its types cannot be listed, this returns with no
        /// message. One AvailablePlugin object collects the instances from every type in the
        /// assembly, so a parser type and a plugin type in the same DLL end up in the same entry.
        /// </summary>
        private void AddPlugin(string FileName)
        {
            //load the assembly
            Assembly Asm;
            Type[] AsmTypes;
            try
            {
                Asm = Assembly.LoadFrom(FileName);
                AsmTypes = Asm.GetTypes();
            }
            catch
            {
                return;
            }

            Boolean gOKupdate = false;
            //go through this assembly and get all the types it has
            AvailablePlugin gpvAvailablePlugin = new AvailablePlugin();
            foreach (Type Type in AsmTypes)
            {
                //only use types that can be created, abstract types are skipped
                if (!Type.IsAbstract)
                {
                    //always get the parser interface first, since if we are not able to use this plugin for parsing
                    //concat log files we cannot use it in the plugin interface
                    Type TInterface = Type.GetInterface("PluginInterface.IPluginParser", true);

                    if (TInterface != null)
                    {
                        //atleast we could load the plugin 
                        gpvAvailablePlugin.ParserInstance = (IPluginParser)Activator.CreateInstance(Asm.GetType(Type.ToString()));
                        gpvAvailablePlugin.ParserInstance.HostParser = gPluginParserHost;
                    }

                    //Get the interface
                    TInterface = Type.GetInterface("PluginInterface.IPlugin", true);
                    //If the interface is not null this type supports IPlugin
                    if ((TInterface != null))
                    {
                        gpvAvailablePlugin.AssemblyPath = FileName;

                        gpvAvailablePlugin.Instance = (IPlugin)Activator.CreateInstance(Asm.GetType(Type.ToString()));
                        // Host and PluginID are set before Initialize runs, so both are available
                        // inside it.
                        gpvAvailablePlugin.Instance.Host = this;
                        gpvAvailablePlugin.Instance.PluginID = gLastPluginID;

                        if (LocalDB.Settings.DebugPlugins)
                        {
                            Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
                            gpvAvailablePlugin.Instance.Initialize();
                            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
                        }
                        else
                        {
                            try
                            {
                                // If Initialize fails outside debug mode, the error is ignored and
                                // the plugin is still added.
                                gpvAvailablePlugin.Instance.Initialize();
                            }
                            catch
                            {

                            }
                        }

                        colAvailablePlugins.Add(gpvAvailablePlugin);
                        gOKupdate = true;
                        gLastPluginID++;
                    }
                }
            }
            
            // The message box appears only when the assembly loaded but had no type implementing
            // IPlugin. A load failure returned earlier with no message.
            if(! gOKupdate)
            {
                FileInfo gFileInfo = new FileInfo(FileName);
                string Caption = "Failed to load plugin";
                string Error = "Failed to load plugin " + gFileInfo.Name + " it did not have a valid VeldeDor interface";
                MessageBox.Show(Error, Caption);
            }
            else
            {
                Asm = null;
            }
        }

        #region Event Handling Listen

        /// <summary>
        /// One multicast delegate is shared by all plugins, so every subscriber receives every log
        /// line.
        /// </summary>
        private event dNewLogLine eventLogLinesSync;

        public void SetLogEventListen(ePluginEventListen EventTypes, dNewLogLine CallBackFunction, IPlugin Plugin)
        {
            // Subscribing the same callback twice makes it run twice per line. Each removal takes
            // away one of those subscriptions.
            eventLogLinesSync += CallBackFunction;
        }

        public void RemoveLogEventListen(dNewLogLine CallBackFunction, IPlugin Plugin)
        {
            try
            {
                eventLogLinesSync-= CallBackFunction;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rejects any name that contains a backslash and returns false. Otherwise the file goes in
        /// the plugin's own folder, so "a.txt" from plugin Foo goes to
        /// UserAppDataPath\Plugins\Foo\a.txt. An existing file is deleted first, and a failed
        /// delete or write returns false.
        /// </summary>
        public bool WriteToFile(string FileName, string FileContent, IPlugin Plugin)
        { 
            if(FileName.Contains("\\"))
            {
                return false;
            }

            //first we need to find the base directory for the current running plugin
            string BaseDir = GetBaseFolderForWriting(ref Plugin);
            //combine with the filename
            string FullFileName = BaseDir + FileName;

            //remove the file if it already exists
            if (File.Exists(FullFileName))
            {
                try
                {
                    File.Delete(FullFileName);
                }
                catch
                {
                    return false;
                }
            }

            try
            {
                File.WriteAllText(FullFileName, FileContent, Encoding.UTF8);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads from the same per-plugin folder that WriteToFile uses, with the same UTF-8
        /// encoding. A name with a backslash, a missing file and a read error all return null, so
        /// the caller cannot tell them apart.
        /// </summary>
        public string ReadFromFile(string FileName, IPlugin Plugin)
        {
            if (FileName.Contains("\\"))
            {
                return null;
            }

            //first we need to find the base directory for the current running plugin
            string BaseDir = GetBaseFolderForWriting(ref Plugin);
            //combine with the filename
            string FullFileName = BaseDir + FileName;

            try
            {
                string Read = File.ReadAllText(FullFileName, Encoding.UTF8);
                return Read;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same name rule and the same delete-then-write steps as WriteToFile, but the
        /// target is the scripts folder of the AoC game folder, whatever game is selected.
        /// </summary>
        public bool WriteIngameReport(string FileName, string FileContent, IPlugin Plugin)
        {
            if (FileName.Contains("\\"))
            {
                return false;
            }

            //get the correct path to the game folder
            string FullDir = LocalDB.GetGameFolder(eGame.AoC) + "\\scripts\\";
            string FullFileName = FullDir + FileName;

            //remove the file if it already exists
            if (File.Exists(FullFileName))
            {
                try
                {
                    File.Delete(FullFileName);
                }
                catch
                {
                    return false;
                }
            }

            try
            {
                File.WriteAllText(FullFileName, FileContent, Encoding.UTF8);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public void cbOnNewLogLine(stLogItem LogItem)
        {
            //dont do anything if there is no plugins loaded
            if (colAvailablePlugins.Count == 0)
            {
                // With no plugins loaded, the item is not converted at all.
                return;
            }

            //we need to intercept and convert to PluginInterface types
            stPluginLogItem ConvertedItem = PluginConverters.ConvertFromLogItem(ref LogItem);

            if (!LocalDB.Settings.DebugPlugins)
            {
                try
                {
                    // When nobody has subscribed, the event field is null and invoking it throws,
                    // which this catch absorbs. A subscriber that throws also stops later
                    // subscribers from getting this line.
                    eventLogLinesSync(ConvertedItem);
                }
                catch
                {
                }
            }
            else
            {
                Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
                
                // The debug branch checks for null explicitly, because nothing here catches an
                // exception.
                if (eventLogLinesSync != null)
                {
                    eventLogLinesSync(ConvertedItem);
                }
                
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Program.UnhandledExceptionCatcher);
            }
        }

        /// <summary>
        /// The folder is named after Plugin.Name and is created on first use. Errors while creating
        /// it are not caught here, so they reach the plugin's call.
        /// </summary>
        string GetBaseFolderForWriting(ref IPlugin Plugin)
        {
            string BaseDir = Application.UserAppDataPath + "\\Plugins\\" + Plugin.Name + "\\";
            if (!Directory.Exists(BaseDir))
            {
                Directory.CreateDirectory(BaseDir);
            }

            return BaseDir;
        }

        #endregion
    }
}
