/*
 * Holds the user's sound warnings and matches each incoming log item against them. stSoundWarning
 * is one warning together with its pipe-separated text form. LogListener keeps the warning list
 * and saves and loads it through the plugin host as one line per warning. In cbNewLogLine it
 * compares each log item with every warning, and for each match it records a triggered entry and
 * plays the warning's sound. Methods that touch the warning list lock on the list itself, and Main
 * reads and edits it through the Get, Add and Remove methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PluginInterface;
using System.Media;

namespace Sound_Warning
{
    /// <summary>
    /// One warning definition. When matching, empty strings and the None damage type mean "any";
    /// Name is the key used for lookup, replacement and removal.
    /// </summary>
    struct stSoundWarning
    {
        public string Name;
        public string Victim;
        public ePluginEntityType VictimType;
        public string Attacker;
        public ePluginEntityType AttackerType;
        public string AbilityName;
        public string SoundToPlayer;
        public eWarningType Type;
        public ePluginDamageType DmgType;
        public ePluginActionType ActionType;

        /// <summary>
        /// Writes eight fields in the fixed order FromString expects; for example Name "Heal",
        /// Victim "Me", damage None, action Healed, Type 0 and no sound give
        /// "Heal||Me||None|Healed|0|". Null strings print as empty, and VictimType and AttackerType
        /// are not written, so they come back at their defaults.
        /// </summary>
        public override string ToString()
        {
            return Name + "|" + Attacker + "|" + Victim + "|" + AbilityName + "|"
                + DmgType.ToString() + "|" + ActionType.ToString() + "|" + (int)Type + "|" + SoundToPlayer;
        }
        public void FromString( string SoundWarning )
        {
            string[] Parts = SoundWarning.Split('|');
            // A line whose field count is not 8, as happens when any field contains '|', leaves
            // the struct untouched.
            if (Parts.Length != 8)
            {
                return;
            }
            this.Name = Parts[0];
            this.Attacker = Parts[1];
            this.Victim = Parts[2];
            this.AbilityName = Parts[3];
            this.DmgType = GetDmgTypeFromString(Parts[4]);
            this.ActionType = GetActionTypeFromString(Parts[5]);
            // int.Parse throws on a non-numeric field, and the exception propagates out of
            // ReadFile.
            this.Type = (eWarningType)int.Parse(Parts[6]);
            this.SoundToPlayer = Parts[7];
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive and also accepts a numeric string such as "3". The
        /// General fallback is not among the action types IsValidItem accepts, so a warning built
        /// from unmatched text is refused when saved.
        /// </summary>
        public ePluginActionType GetActionTypeFromString( string Text )
        {
            // Maps a member name back to its value. Unmatched text yields General.
            ePluginActionType ActionType;
            if (Enum.TryParse(Text, out ActionType))
            {
                return ActionType;
            }
            return ePluginActionType.General;
        }

        /// <summary>
        /// Unmatched text falls back to None, which cbNewLogLine treats as matching any damage
        /// type.
        /// </summary>
        public ePluginDamageType GetDmgTypeFromString(string Text)
        {
            ePluginDamageType DmgType;
            if (Enum.TryParse(Text, out DmgType))
            {
                return DmgType;
            }
            return ePluginDamageType.None;
        }
    }
    class LogListener
    {
        List<stSoundWarning> gWarningList;
        /// <summary>
        /// History of every match, appended in order and never trimmed; Main renders it.
        /// </summary>
        List<stSoundTriggeredWarning> gTriggeredWarnings;
        /// <summary>
        /// Returned by lookups that find nothing; callers recognise a miss by its Name "ERROR".
        /// </summary>
        stSoundWarning gErrorItem;

        const string FileName = "SoundWarnings.xml";
        SoundPlayer gPlayer;
        public LogListener()
        {
            this.gWarningList = new List<stSoundWarning>();
            this.gTriggeredWarnings = new List<stSoundTriggeredWarning>();
            this.gErrorItem = new stSoundWarning();
            this.gErrorItem.Name = "ERROR";
            this.gPlayer = new SoundPlayer();
        }
        public List<stSoundTriggeredWarning> TriggeredWarnings
        {
            get
            {
                return this.gTriggeredWarnings; 
            }
        }
        public int Count
        {
            get
            {
                return this.gWarningList.Count;
            }
        }
        /// <summary>
        /// Writes each warning as one ToString line through the host under FileName, so the file
        /// holds the list in its current order.
        /// </summary>
        public void WriteFile()
        {
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i < this.gWarningList.Count; i++)
            {
                stSoundWarning SoundWarning = this.gWarningList[i];
                SB.AppendLine(SoundWarning.ToString());
            }

            Plugin.myHost.WriteToFile(FileName, SB.ToString(), Plugin.PluginInstance);

        }
        public void ReadFile()
        {
            string Data = Plugin.myHost.ReadFromFile(FileName, Plugin.PluginInstance);
            if (Data == null)
            {
                return;
            }
            // Splitting on '\n' and then stripping '\r' handles both line endings. The length test
            // runs before the strip, so lines of five characters or fewer, such as the empty piece
            // after the final newline, are skipped. Entries are appended with no name check, so
            // calling ReadFile twice loads duplicates.
            string[] Items = Data.Split('\n');
            int i = 0;
            for (i = 0; i < Items.Length; i++)
            {
                if (Items[i].Length <= 5)
                {
                    continue;
                }
                stSoundWarning SoundWarning = new stSoundWarning();
                Items[i] = Items[i].Replace("\r", "");
                SoundWarning.FromString(Items[i]);
                lock (this.gWarningList)
                {
                    this.gWarningList.Add(SoundWarning);
                }
            }
        }
        public bool AddItem(stSoundWarning Item)
        {
            if (IsValidItem(Item) == false)
            {
                return false;
            }

            // The lock is reentrant on the same thread, so GetItem and RemoveItem can take it
            // again inside. Holding it across find, remove and add keeps the replacement in one
            // step for other callers that lock.
            lock (this.gWarningList)
            {
                // remove if already exist
                stSoundWarning Existing = GetItem(Item.Name);
                if (Existing.Name != this.gErrorItem.Name)
                {
                    this.RemoveItem(Existing.Name);
                }
                this.gWarningList.Add(Item);
            }
            return true;
        }
        public stSoundWarning GetItem(int Index)
        {
            lock (this.gWarningList)
            {
                if (Index < 0 || Index > this.gWarningList.Count)
                {
                    return this.gErrorItem;
                }
                return this.gWarningList[Index];
            }
        }
        public stSoundWarning GetItem(string ItemName)
        {
            lock (this.gWarningList)
            {
                for (int i = 0; i < this.gWarningList.Count; i++)
                {
                    stSoundWarning Item = this.gWarningList[i];
                    if (Item.Name == ItemName)
                    {
                        return Item;
                    }
                }
            }
            return this.gErrorItem;
        }

        /// <summary>
        /// Removes only the first warning with that name; a name that is not found changes nothing.
        /// </summary>
        public void RemoveItem(string ItemName)
        {
            lock (this.gWarningList)
            {
                for (int i = 0; i < this.gWarningList.Count; i++)
                {
                    stSoundWarning Item = this.gWarningList[i];
                    if (Item.Name == ItemName)
                    {
                        this.gWarningList.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// An item is valid only with a non-empty name and one of the action types listed below;
        /// any other action type is rejected.
        /// </summary>
        public bool IsValidItem(stSoundWarning Item)
        {
            if (string.IsNullOrEmpty(Item.Name) == true)
            {
                return false;
            }
            switch (Item.ActionType)
            {
                case ePluginActionType.Damage:
                case ePluginActionType.Missed:
                case ePluginActionType.Killed:
                case ePluginActionType.Healed:
                case ePluginActionType.ThreatModifier:
                case ePluginActionType.RemoveSensingTarget:
                case ePluginActionType.UpdateKillingStreak:
                case ePluginActionType.SiegeDamage:
                case ePluginActionType.VPUnlock:
                case ePluginActionType.PaidEnergy:
                case ePluginActionType.TemporarilyDisabled:
                case ePluginActionType.Disabled:
                case ePluginActionType.Shields:
                case ePluginActionType.Blocked:
                case ePluginActionType.Regeneration:
                case (ePluginActionType)31:
                    return true;
            }

            return false;
        }
        /// <summary>
        /// A warning fires only when every filter it sets matches, with case-sensitive string
        /// comparison. For example, a Damage warning with victim "Me" and all other fields empty
        /// fires on any Damage line whose victim is exactly "Me". One line can fire several
        /// warnings, and each is recorded separately.
        /// </summary>
        public void cbNewLogLine(stPluginLogItem LogItem)
        {
            lock (this.gWarningList)
            {
                for (int i = 0; i < this.gWarningList.Count; i++)
                {
                    stSoundWarning Item = this.gWarningList[i];
                    // A warning fires only on lines of the very action type it names.
                    if (LogItem.ActionType == Item.ActionType)
                    {
                        if (Item.DmgType != ePluginDamageType.None &&
                            Item.DmgType != LogItem.DamageType)
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty( Item.Victim ) == false &&
                            Item.Victim != LogItem.Victim)
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty(Item.Attacker) == false &&
                            Item.Attacker != LogItem.Attacker)
                        {
                            continue;
                        }

                        if (string.IsNullOrEmpty(Item.AbilityName) == false &&
                            Item.AbilityName != LogItem.AbilityName)
                        {
                            continue;
                        }
                          // TriggerWarning runs while the warning-list lock is still held.
                          TriggerWarning(LogItem, Item);
                    }
                }
            }

        }

        /// <summary>
        /// The match is recorded before the sound is tried, so the history keeps the entry even
        /// when playing fails. Exceptions from the player are swallowed, so the matching loop in
        /// cbNewLogLine goes on to the remaining warnings.
        /// </summary>
        void TriggerWarning(stPluginLogItem LogItem, stSoundWarning WarningItem)
        {
            stSoundTriggeredWarning STW = new stSoundTriggeredWarning();
            STW.LogItem = LogItem;
            STW.NameOfWarning = WarningItem.Name;
            this.gTriggeredWarnings.Add(STW);

            if (string.IsNullOrEmpty(WarningItem.SoundToPlayer) == false)
            {
                try
                {
                    this.gPlayer.SoundLocation = WarningItem.SoundToPlayer;
                    this.gPlayer.Play();
                }
                catch (Exception)
                {
                    // sound file is probably invalid or something
                }
            }
        }


    }
}
