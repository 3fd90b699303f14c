/*
 * Translates log records between the parser's internal stLogItem and the plugin-facing
 * stPluginLogItem. Internal records hold abilities as indexes and entities as stEntityInfo, while
 * plugin records carry plain strings, so each direction resolves them through
 * GameLogParser.EntityLists. Enum fields are cast across by numeric value, so each plugin enum
 * must keep the same numbers as its internal counterpart. Both directions throw when the action
 * type is Error.
 */
using System;
using System.Linq;
using PluginInterface;
using GuildStats_Shared_All;

namespace VeldeDor.PluginInterface
{
    public static class PluginConverters
    {
        public static stPluginLogItem ConvertFromLogItem(ref stLogItem LogItem)
        {
            stPluginLogItem ret = new stPluginLogItem();
            ret.LogTime = LogItem.LogTime;
            ret.EncounterID = LogItem.EncounterID;

            ret.ActionValue = LogItem.ActionValue;
            ret.DamageType = (ePluginDamageType)LogItem.DamageType;
            // An index of -1 means the record has no ability, and it becomes an empty name instead
            // of a lookup.
            if (LogItem.AbilityNameIndex != -1)
                ret.AbilityName = GameLogParser.EntityLists.gAbilityList.GetAbilityName(LogItem.AbilityNameIndex);
            else
                ret.AbilityName = "";

            ret.VictimType = (ePluginEntityType)LogItem.Victim.EntType;
            ret.AttackerType = (ePluginEntityType)LogItem.Attacker.EntType;

            // Entities of type None get an empty string instead of a name lookup.
            if (ret.VictimType != ePluginEntityType.None)
                ret.Victim = GameLogParser.EntityLists.GetEntityName(LogItem.Victim);
            else
                ret.Victim = "";

            if (ret.AttackerType != ePluginEntityType.None)
                ret.Attacker = GameLogParser.EntityLists.GetEntityName(LogItem.Attacker);
            else
                ret.Attacker = "";

            ret.ActionType = (ePluginActionType)LogItem.ActionType;

            // Only the CriticalHit flag of ExtraInfo is carried over, and any other flags have no
            // field in the plugin item.
            if ((LogItem.ExtraInfo & eExtraInfo.CriticalHit) == eExtraInfo.CriticalHit)
                ret.CriticalHit = true;

            // The check comes after all fields are set, and the message reports the source
            // record's text.
            if (ret.ActionType == ePluginActionType.Error)
                throw new Exception("Plugin log item had action type error, was taken from " + LogItem.ToString());

            return ret;
        }

        public static stLogItem ConvertFromPluginLogItem(ref stPluginLogItem PluginLogItem)
        {
            stLogItem ret = new stLogItem();
            ret.LogTime = PluginLogItem.LogTime;
            ret.EncounterID = PluginLogItem.EncounterID;

            ret.ActionValue = PluginLogItem.ActionValue;
            ret.DamageType = (eDamageType)PluginLogItem.DamageType;
            // A plugin line of no damage type (0) is the host's None, as on the host's own heals.
            if (PluginLogItem.DamageType == ePluginDamageType.None) ret.DamageType = eDamageType.None;
            // A null or empty ability name maps to -1, the same no-ability marker the outgoing
            // conversion reads.
            if (!String.IsNullOrEmpty(PluginLogItem.AbilityName))
                ret.AbilityNameIndex = GameLogParser.EntityLists.gAbilityList.GetAbilityIndex(ref PluginLogItem.AbilityName, true);
            else
                ret.AbilityNameIndex = -1;

            ret.Victim = GetEntInfoFromPluginStringEnt(PluginLogItem.Victim, PluginLogItem.VictimType);
            ret.Attacker = GetEntInfoFromPluginStringEnt(PluginLogItem.Attacker, PluginLogItem.AttackerType);

            // ExtraInfo is assigned rather than OR-ed, so a critical item ends with CriticalHit as
            // its only flag and a non-critical one keeps the default.
            if (PluginLogItem.CriticalHit)
                ret.ExtraInfo = eExtraInfo.CriticalHit;

            // The plugin action type is narrowed to byte before it is cast to eActionType.
            ret.ActionType = (eActionType)(byte)PluginLogItem.ActionType;
            if (PluginLogItem.ActionType == ePluginActionType.Error)
                throw new Exception("Plugin log item had action type error, was taken from " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Turns a plugin entity string and its type into an stEntityInfo. Pet and child NPC
        /// strings may carry their owner in parentheses, and that owner is resolved as well.
        /// </summary>
        private static stEntityInfo GetEntInfoFromPluginStringEnt(string EntyInfo, ePluginEntityType PluginEntinfo)
        {
            stEntityInfo ret = new stEntityInfo();

            switch (PluginEntinfo)
            {
                case ePluginEntityType.DoNotUseThis: throw new Exception("Passed unsupported ePluginEntityType.DoNotUseThis is not supported");
                case ePluginEntityType.Player:
                case ePluginEntityType.NPC:
                case ePluginEntityType.NamedPet:
                    ret = GameLogParser.EntityLists.GetEntityInformation(ref EntyInfo, EntyInfo.GetHashCode(), true);
                    break;
                case ePluginEntityType.Pet:
                case ePluginEntityType.ChildNPC:
                    {
                        // Owner-qualified strings look like "Wolf(Owner)", where '(' sits at 4 and
                        // ')' at 10, which gives the name "Wolf" and the owner "Owner". Any space
                        // before '(' stays part of the name.
                        int iStartOfParent = EntyInfo.IndexOf('(');
                        int iEndOfParent = EntyInfo.IndexOf(')', iStartOfParent + 1);
                        
                        if( iStartOfParent != -1 && iEndOfParent != -1 )
                        {
                            string npcName = EntyInfo.Substring(0, iStartOfParent);
                            iStartOfParent++; // skip the (
                            // The owner length runs up to the string's last character rather than
                            // to iEndOfParent, so this step expects ')' to end the string.
                            string npcOwner  = EntyInfo.Substring(iStartOfParent, EntyInfo.Length - 1 - iStartOfParent ); // -1 to remove the )
                            // The owner is resolved first, and then the NPC is fetched from
                            // gNPCList using its name together with that owner entity.
                            stEntityInfo ownerEnt = GameLogParser.EntityLists.GetEntityInformation(ref npcOwner, npcOwner.GetHashCode(), true);
                            ret = GameLogParser.EntityLists.gNPCList.GetItem(ref npcName, ownerEnt);
                        }
                        else
                        {
                            // A string without a parenthesised owner is looked up as a plain
                            // entity name.
                            ret = GameLogParser.EntityLists.GetEntityInformation(ref EntyInfo, EntyInfo.GetHashCode(), true);
                        }
                    }
                    break;
                // None returns a default stEntityInfo with only EntType set.
                case ePluginEntityType.None: 
                    ret.EntType = GuildStats_Shared_All.eEntityType.None;
                    break;
                default: throw new Exception("Passed unsupported PluginEntinfo type" + PluginEntinfo.ToString()); 
            }

            return ret;
        }
    }
}
