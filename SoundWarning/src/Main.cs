/*
 * Lets the user define sound warnings and view which ones have fired, working only on the shared
 * Plugin.gLogListener. The list box mirrors the listener's warning names through RebuildList,
 * which runs after each add, save and remove. Choosing a name loads that warning into the group
 * box, and Save builds a fresh warning from the fields and hands it to the listener, which
 * replaces any warning of the same name. The triggered history is rendered one line per entry by
 * GetLogLineText, both into the read-only text box and into the in-game report.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Media;
using PluginInterface;

namespace Sound_Warning
{
    public partial class Main : UserControl
    {
        /// <summary>
        /// File name passed to the in-game report builder when the report is shown.
        /// </summary>
        const string STR_Warningstxt = "Warnings.txt";

        public Main()
        {
            InitializeComponent();

            // Setup action types
            // Every member name but those of value 0, which is no action, and those beginning with
            // "Removed".
            foreach (string ActionName in Enum.GetNames(typeof(ePluginActionType)))
            {
                if ((int)Enum.Parse(typeof(ePluginActionType), ActionName) == 0 || ActionName.StartsWith("Removed"))
                {
                    continue;
                }

                cbActionType.Items.Add(ActionName);
            }

            // Setup damage types
            // Unlike action types this keeps value 0 (None), listed first, so it becomes the
            // default that ClearItems selects.
            foreach (string DmgName in Enum.GetNames(typeof(ePluginDamageType)))
            {
                cbDamageType.Items.Add(DmgName);
                
            }

            // Rebuild list
            RebuildList();
        }

        /// <summary>
        /// Compared with the listener's triggered count in PluginUIShowed, and the text box is
        /// rebuilt only when the two differ; while both are 0 the box stays empty.
        /// </summary>
        int gLastWarningCount = 0;
        public void PluginUIShowed()
        {
            // dont update if there is no change
            if (Plugin.gLogListener.TriggeredWarnings.Count == gLastWarningCount)
            {
                return;
            }
            // The whole history is rewritten rather than appended, so the box lists every
            // triggered warning in the order the listener recorded them.
            StringBuilder buffer = new StringBuilder(1024);
            for (int i = 0; i < Plugin.gLogListener.TriggeredWarnings.Count; i++)
            {
                stSoundTriggeredWarning Item = Plugin.gLogListener.TriggeredWarnings[i];
                buffer.AppendLine(GetLogLineText(Item));
            }
            this.tbWarningsTriggered.Text = buffer.ToString();
        }
        /// <summary>
        /// Damage and heal lines name both sides, and other actions name one entity. Example:
        /// warning "Big hit" on a Damage line from attacker "Orc" to victim "Me" with ability
        /// "Smash" and damage type X gives "&lt;time&gt; - Big hit was triggered by Orc on Me with
        /// Smash Damage type (X)"; a General damage type is left out.
        /// </summary>
        string GetLogLineText(stSoundTriggeredWarning Item)
        {
            StringBuilder SB = new StringBuilder();
            if (Item.LogItem.ActionType == ePluginActionType.Damage ||
                Item.LogItem.ActionType == ePluginActionType.Healed)
            {
                string StringtoPrint = Utils.GetShortDateTime(Item.LogItem.LogTime) + " - " + Item.NameOfWarning +
                    " was triggered by " + Item.LogItem.Attacker + " on " + Item.LogItem.Victim;
                if (string.IsNullOrEmpty(Item.LogItem.AbilityName) == false)
                {
                    StringtoPrint += " with " + Item.LogItem.AbilityName;
                }
                 if (Item.LogItem.DamageType != ePluginDamageType.General)
                {
                    StringtoPrint += " Damage type (" + Item.LogItem.DamageType.ToString() + ")";
                }
                 SB.Append(StringtoPrint);
            }
            else
            {
                // For other actions the attacker wins when both are set, because it is checked
                // last; with neither set the line ends after "triggered by ".
                string EntityStr = "";
                if (string.IsNullOrEmpty(Item.LogItem.Victim) == false)
                {
                    EntityStr = Item.LogItem.Victim;
                }
                if (string.IsNullOrEmpty(Item.LogItem.Attacker) == false)
                {
                    EntityStr = Item.LogItem.Attacker;
                }

                SB.Append(Utils.GetShortDateTime(Item.LogItem.LogTime) + " - " + Item.NameOfWarning +
                   " was triggered by " + EntityStr);
            }

            return SB.ToString();
        }
        /// <summary>
        /// Clearing resets the selection, so the selection handler sees index -1 and returns, and
        /// the fields keep whatever was last loaded; names are re-added in listener order.
        /// </summary>
        void RebuildList()
        {
            this.lbSoundWarnings.Items.Clear();
            for (int i = 0; i < Plugin.gLogListener.Count; i++)
            {
                stSoundWarning Item = Plugin.gLogListener.GetItem(i);
                this.lbSoundWarnings.Items.Add(Item.Name);
            }
        }
        private void bAdd_Click(object sender, EventArgs e)
        {

            // ClearItems disables the group box, so enabling it has to come after that call.
            ClearItems();
            this.gbSoundWarning.Enabled = true;
        }

        private void bRemove_Click(object sender, EventArgs e)
        {
            if (this.lbSoundWarnings.SelectedIndex == -1)
            {
                return;
            }
            // Clearing first means the fields no longer show the warning being removed; the list
            // box itself is untouched, so SelectedItem below is still valid.
            ClearItems();
            // Items are the warning names added by RebuildList, so the selected text is the
            // listener's lookup key.
            string Text = (string)this.lbSoundWarnings.SelectedItem;
            stSoundWarning Sel = Plugin.gLogListener.GetItem(Text);
            Plugin.gLogListener.RemoveItem(Text);
            RebuildList();
        }
        void ClearItems()
        {
            this.tbName.Text = "";
            this.tbAttackerName.Text = "";
            this.tbVictimName.Text = "";
            this.tbAbilityName.Text = "";
            this.tbSoundToPlay.Text = "";
            // Index 0 is the first listed action type (the value-0 member is excluded) and the
            // first damage type name; setting index 0 on an empty combo box would throw.
            this.cbActionType.SelectedIndex = 0;
            this.cbDamageType.SelectedIndex = 0;
            this.gbSoundWarning.Enabled = false;
        }
        private void bSave_Click(object sender, EventArgs e)
        {
            stSoundWarning SoundWarning = new stSoundWarning();
            SoundWarning.Name = this.tbName.Text.Trim();
            SoundWarning.Attacker = this.tbAttackerName.Text.Trim();
            SoundWarning.Victim = this.tbVictimName.Text.Trim();
            SoundWarning.AbilityName = this.tbAbilityName.Text.Trim();
            // Index -1 leaves the enum field at the struct's default value.
            if (this.cbActionType.SelectedIndex != -1)
            {
                SoundWarning.ActionType = SoundWarning.GetActionTypeFromString((string)this.cbActionType.Items[this.cbActionType.SelectedIndex]);
            }
            if (this.cbDamageType.SelectedIndex != -1)
            {
                SoundWarning.DmgType = SoundWarning.GetDmgTypeFromString((string)this.cbDamageType.Items[this.cbDamageType.SelectedIndex]);
            }
            // A path that is empty or names no existing file is dropped without notice, leaving
            // SoundToPlayer null, so the warning is saved without a sound.
            if (tbSoundToPlay.Text.Length != 0 &&
                System.IO.File.Exists(tbSoundToPlay.Text) == true)
            {
                SoundWarning.SoundToPlayer = tbSoundToPlay.Text;
            }
                
            // Checking validity here gives a rejected warning a message box, since AddItem's own
            // result is not read. Because the listener replaces a warning with the same name,
            // saving under an unchanged name edits that warning, while a changed name adds a
            // second one and keeps the old one.
            if (Plugin.gLogListener.IsValidItem(SoundWarning) == true)
            {
                Plugin.gLogListener.AddItem(SoundWarning);
            }
            else
            {
                string Caption = "Sound warning not added";
                string Text = "Your sound warning cannot be added, its missing something";
                MessageBox.Show(Text, Caption);
            }
            RebuildList();
        }

        private void lbSoundWarnings_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lbSoundWarnings.SelectedIndex == -1)
            {
                return;
            }
            this.gbSoundWarning.Enabled = true;
            string Text = (string)this.lbSoundWarnings.SelectedItem;
            // A name the listener does not hold returns its item named "ERROR", whose other fields
            // are empty.
            stSoundWarning Sel = Plugin.gLogListener.GetItem(Text);
            this.tbName.Text = Sel.Name;
            this.tbAttackerName.Text = Sel.Attacker;
            this.tbVictimName.Text = Sel.Victim;
            this.tbAbilityName.Text = Sel.AbilityName;
            this.tbSoundToPlay.Text = Sel.SoundToPlayer;

            // Combo items hold enum member names, so matching is by ToString. A value with no
            // listed name, such as an action type of value 0, leaves the previous selection in
            // place.
            string DmgType = Sel.DmgType.ToString();
            for (int i = 0; i < this.cbDamageType.Items.Count; i++)
            {
                if ((string)this.cbDamageType.Items[i] == DmgType)
                {
                    this.cbDamageType.SelectedIndex = i;
                    break;
                }
            }
            string ActionType = Sel.ActionType.ToString();
            for (int i = 0; i < this.cbActionType.Items.Count; i++)
            {
                if ((string)this.cbActionType.Items[i] == ActionType)
                {
                    this.cbActionType.SelectedIndex = i;
                    break;
                }
            }
        }

        private void bSelect_Click(object sender, EventArgs e)
        {
            // Multiselect is on, but FileName returns only the first selected file.
            OpenFileDialog OpenFile = new OpenFileDialog();
            OpenFile.CheckFileExists = true;
            OpenFile.Filter = "Wave file|*.wav|MP3|*.mp3";
            OpenFile.Multiselect = true;
            if ( OpenFile.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                this.tbSoundToPlay.Text = OpenFile.FileName;
            }
        }

        private void bReportIngame_Click(object sender, EventArgs e)
        {
            IngameReportBuilder RP = new IngameReportBuilder();
            RP.Title = "Warnings";
            RP.Footer = "Warnings plugin";
             // Just show 50 items
             int Total = 0;
            // Walks the history from the end so the newest warnings come first. The size check
            // runs after each line is added, and hitting the cap ends the loop with a note in
            // place of the older lines.
            for (int i = Plugin.gLogListener.TriggeredWarnings.Count-1; i >= 0; i--)
            {
                string StringItem = GetLogLineText(Plugin.gLogListener.TriggeredWarnings[i]);
                RP.AddContent(StringItem);
                if (Total > 50)
                {
                    RP.AddContent("Skipping remaining warnings because of size limits");
                    break;
                }
                Total++;
             }

            // The report is produced only here, after every line has been added, under the name in
            // STR_Warningstxt.
            RP.GenerateAndShow(STR_Warningstxt);
        }
    }
}
