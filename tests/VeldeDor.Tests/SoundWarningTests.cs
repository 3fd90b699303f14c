/*
 * Drives the sound-warning plugin through a stub host to check that one saved damage warning fires
 * only on matching log lines. The stub returns a single saved warning from ReadFromFile and keeps
 * the callback the plugin passes to SetLogEventListen. The test feeds three log lines through that
 * callback, shows the plugin UI, and reads the triggered-warnings text box. It also checks that
 * every combo box entry is a defined enum name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PluginInterface;
using Sound_Warning;
using Xunit;

namespace VeldeDor.Tests
{
    public class SoundWarningTests
    {
        class WarningHost : IPluginHost
        {
            /// <summary>
            /// Set only through SetLogEventListen; the test invokes it directly to stand in for
            /// incoming log lines.
            /// </summary>
            public dNewLogLine Listener;
            public ePluginHumanClasses GetPlayerClass(string PlayerName, IPlugin Plugin) => ePluginHumanClasses.Unkown;
            public void SetPlayerClass(string PlayerName, ePluginHumanClasses Class, IPlugin Plugin) { }
            public ePluginEntityType GetEntityType(string EntityName, IPlugin Plugin) => ePluginEntityType.None;
            public void SetEntityType(string EntityName, ePluginEntityType EntType, IPlugin Plugin) { }
            public void LoggError(Exception Ex, string TextInformation, IPlugin Plugin) { }
            public void SetLogEventListen(ePluginEventListen EventTypes, dNewLogLine CallBackFunction, IPlugin Plugin) => Listener = CallBackFunction;
            public void RemoveLogEventListen(dNewLogLine CallBackFunction, IPlugin Plugin) { }
            public bool WriteToFile(string FileName, string FileContent, IPlugin Plugin) => true;
            // One saved warning: damage done by Grükk, any victim, ability and damage type.
            public string ReadFromFile(string FileName, IPlugin Plugin) => "Grükk hits|Grükk|||None|Damage|1|\r\n";
            public bool WriteIngameReport(string FileName, string FileContent, IPlugin Plugin) => true;
        }

        /// <summary>
        /// Victim, ability and damage type stay fixed, so each line differs only in the action and
        /// attacker the warning filters on.
        /// </summary>
        static stPluginLogItem Line(ePluginActionType Action, string Attacker) =>
            new stPluginLogItem { ActionType = Action, Attacker = Attacker, Victim = "Anna", AbilityName = "White Hit", DamageType = ePluginDamageType.Physical };

        [Fact]
        public void DamageWarningFiresOnlyOnDamageByItsAttacker()
        {
            var Host = new WarningHost();
            var Warnings = new Plugin { Host = Host };
            Warnings.Initialize();

            // Only this line matches both the Damage action and attacker Grükk; the heal and the
            // other attacker must not trigger.
            Host.Listener(Line(ePluginActionType.Damage, "Grükk"));
            Host.Listener(Line(ePluginActionType.Heal, "Grükk"));
            Host.Listener(Line(ePluginActionType.Damage, "NPCTest1"));
            Warnings.PluginUIActive = true;

            Control Tab = Warnings.MainInterface;
            // Splitting on both "\r" and "\n" with RemoveEmptyEntries counts text lines whatever
            // the line endings.
            string[] Triggered = Tab.Controls.Find("tbWarningsTriggered", true)[0].Text.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Single(Triggered);
            Assert.Contains("Grükk hits was triggered by Grükk on Anna", Triggered[0]);
            // Each item's text must be a name defined by the matching enumeration.
            foreach (var (List, Enumeration) in new[] { ("cbActionType", typeof(ePluginActionType)), ("cbDamageType", typeof(ePluginDamageType)) })
                Assert.All(((ComboBox)Tab.Controls.Find(List, true)[0]).Items.Cast<string>(), Name => Assert.True(Enum.IsDefined(Enumeration, Name), Name));
        }
    }
}
