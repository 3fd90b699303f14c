/*
 * Implements the host side of the plugin interface, which plugins call to report progress, submit
 * parsed log items, hand back lines they could not parse, and reclassify entities. A submitted
 * item must pass the plugin-level check and then, after conversion, the log storage's own
 * validation before it reaches the shared storage held by MainWindow. Entity reclassification
 * looks up the entity's current info and then asks the storage to move it to a new type and list
 * index.
 */
using GameLogParser;
using GuildStats_Shared_All;
using PluginInterface;
using System;

namespace VeldeDor.PluginInterface
{
    class PluginParserHost : IPluginParserHost
    {
        int gLastParserProgress = 0;
        public PluginParserHost()
        {
            
        }

        #region Properties
        public string CurrentPlayer
        {
            get
            {
                return LocalDB.Settings.ActivePlayer;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Repeated reports of the same value return early; a changed value is only recorded in
        /// gLastParserProgress.
        /// </summary>
        public void ParserProgressReport(IPlugin Plugin, int CurrentProgress)
        {
            if (gLastParserProgress == CurrentProgress)
                return;
            
            gLastParserProgress = CurrentProgress;
        }

        public void AddFailedLine(ref string LogLine, IPlugin Plugin)
        {
            MainWindow.gLogStorage.BadLogStorage.AddFailedLine(LogLine, Plugin);
        }

        /// <summary>
        /// Returns true only when both checks pass and the item was added; on either failure
        /// nothing is stored and false is returned.
        /// </summary>
        public bool AddLogLine(ref stPluginLogItem PluginLogLine, IPlugin Plugin)
        {
            if (this.IsValidLogLine(ref PluginLogLine, Plugin))
            {
                stLogItem tempLogItem = PluginConverters.ConvertFromPluginLogItem(ref PluginLogLine);
                string tempInvalidMsg = null;
                if (MainWindow.gLogStorage.IsValidLogEntry(ref tempLogItem, ref tempInvalidMsg))
                {
                    MainWindow.gLogStorage.AddLogItem(tempLogItem);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void SetEntityInfo(ref string EntityName, ePluginEntityType EntityType, IPlugin Plugin)
        {
            // The cast maps by underlying numeric value, so each plugin enum value turns into the
            // eEntityType with the same number.
            eEntityType tempEntityType = (eEntityType)EntityType;
            // The name's hash code is passed alongside the name as the lookup key into the entity
            // lists.
            int tempHash = EntityName.GetHashCode();
            stEntityInfo tempCurrentEntityInfo = GameLogParser.EntityLists.GetEntityInformation(ref EntityName, tempHash);
            // Nothing changes when the entity already has the requested type.
            if (tempEntityType == tempCurrentEntityInfo.EntType)
                return;

            stEntityInfo tempNewEntityInfo = new stEntityInfo();
            tempNewEntityInfo.EntType = tempEntityType;
            // Human goes to the human list; NPC, Pet, NPCBoss and NPCSubBoss share the NPC list.
            switch (tempEntityType)
            {
                case eEntityType.Human:
                    tempNewEntityInfo.EntIndex = GameLogParser.EntityLists.gHumanList.GetItemIndex(ref EntityName, tempHash, true);
                    break;
                case eEntityType.NPC:
                case eEntityType.Pet:
                case eEntityType.NPCBoss:
                case eEntityType.NPCSubBoss:
                    tempNewEntityInfo.EntIndex = GameLogParser.EntityLists.gNPCList.GetItemIndex(ref EntityName, tempHash, true);
                    break;
                default:
                    // Any other type throws only when plugin debugging is enabled in settings.
                    if (LocalDB.Settings.DebugPlugins)
                        throw new Exception("SetEntityInfo does not allow you to set entity type to: " + EntityType.ToString());
                    else
                        break;
            }

            MainWindow.gLogStorage.ChangeEntityType(tempCurrentEntityInfo, tempNewEntityInfo);
        }

        public bool IsValidLogLine(ref stPluginLogItem LogLine, IPlugin Plugin)
        {
            return PluginUtilities.IsValidLogLine(ref LogLine);
        }
        #endregion Methods
    }
}
