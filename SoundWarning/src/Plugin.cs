/*
 * Connects the warnings feature to the plugin host. The constructor stores the instance in a
 * static field. Initialize loads saved warnings through a shared LogListener and adds two default
 * warnings if none were loaded. It then subscribes the listener's callback to realtime log lines
 * and creates the Main control. Dispose unsubscribes and writes the warnings back. The host must
 * assign Host before Initialize or Dispose runs, since both call it without a null check.
 */
using System;
using System.Windows.Forms;
using PluginInterface;

namespace Sound_Warning
{
    /// <summary>
    /// Normal API: We will have to add IPlugin to get the rest of something we can't do without it.
    /// </summary>
    public class Plugin : PluginInterface.IPlugin
    {
        /// <summary>
        /// The host assigns this ID through PluginID; the plugin only stores it and returns it.
        /// </summary>
        int myPluginID;
        bool myPluginUIActive;
        Main iForm;
        private string myName = "Warnings";
        /// <summary>
        /// This one listener, created in Initialize, is used both to subscribe and to unsubscribe,
        /// and its warning list is saved in Dispose.
        /// </summary>
        internal static LogListener gLogListener;
        /// <summary>
        /// This is static and set through the Host property, so its value is shared by all
        /// instances of the class.
        /// </summary>
        internal static PluginInterface.IPluginHost myHost = null;

        /// <summary>
        /// Each construction overwrites this, so it points to the most recently created instance.
        /// </summary>
        internal static Plugin PluginInstance;

        private string myDescription = "Gives your several options to setup warring to specific events in game, and have log them. You can also setup sound warnings or even report ingame";
        private string myAuthor = "Sam Writer";
        private string myVersion = "1.1.0";

        public Plugin()
        {
            // This is for the best way to access myself... its a dummy way but works...
            PluginInstance = this;
        }


        #region ##### IPlugin Properties #####
        public string Description
        {
            get { return myDescription; }
        }

        public string Author
        {
            get { return myAuthor; }
        }

        public PluginInterface.ePlugineGame SupportedGames
        {
            get { return ePlugineGame.enGInfiniteWarfare; }
        }

        public string Website
        {
            get { return "http://www.guild-site.example/plugin-warnings.aspx"; }
        }

        public PluginInterface.IPluginHost Host
        {
            get { return myHost; }
            set { myHost = value; }
        }

        public string Name
        {
            get { return myName; }
        }

        public System.Windows.Forms.UserControl MainInterface
        {
            // This returns null until Initialize has created the form.
            get { return iForm; }
        }

        public string Version
        {
            get { return myVersion; }
        }

        public bool PluginUIActive
        {
            get { return myPluginUIActive; }
            set
            {
                myPluginUIActive = value;
                // Only setting this to true notifies the form. If that happens before Initialize,
                // iForm is still null.
                if (myPluginUIActive)
                {
                    iForm.PluginUIShowed();
                }
            }
        }

        public int PluginID
        {
            get { return myPluginID; }
            set { myPluginID = value; }
        }

        
        #endregion

        #region ##### IPlugin Public Methods #####
        


        public void Initialize()
        {
            gLogListener = new LogListener();
            gLogListener.ReadFile();

            // Defaults are added only when ReadFile loaded nothing. A saved list that has been
            // emptied gets both defaults back on the next Initialize.
            if (gLogListener.Count == 0)
            {
                /*
                 * Set defauly warning.
                 */
                stSoundWarning defaultWarning = new stSoundWarning(); ;

                defaultWarning.DmgType = ePluginDamageType.enNatureFire;
                defaultWarning.ActionType = ePluginActionType.enDamage;
                defaultWarning.VictimType = ePluginEntityType.enNPC;
                defaultWarning.Victim = "Yakhmar";
                defaultWarning.Attacker = "";
                defaultWarning.AttackerType = ePluginEntityType.enAny;
                defaultWarning.Type = eWarningType.Bad;
                defaultWarning.Name = "Yakhmar fire warning";

                gLogListener.AddItem(defaultWarning);

                // A new object is created here so the second warning starts from default field
                // values instead of the first warning's settings.
                defaultWarning = new stSoundWarning(); ;

                defaultWarning.DmgType = ePluginDamageType.None;
                defaultWarning.ActionType = ePluginActionType.enDeath;
                defaultWarning.VictimType = ePluginEntityType.enPlayer;
                defaultWarning.Victim = "";
                defaultWarning.Attacker = "";
                defaultWarning.AttackerType = ePluginEntityType.enAny;
                defaultWarning.Type = eWarningType.Bad;
                defaultWarning.Name = "Human died";

                gLogListener.AddItem(defaultWarning);

                
            }

            // The callback gets realtime log lines, with this plugin passed as the owner of the
            // subscription.
            myHost.SetLogEventListen(PluginInterface.ePluginEventListen.enRealtime, new PluginInterface.dNewLogLine(gLogListener.cbNewLogLine), this);

            iForm = new Main();
        }

        public void Dispose()
        {
            // This matches the registration in Initialize: a delegate over the same listener
            // method and the same owner.
            myHost.RemoveLogEventListen(new PluginInterface.dNewLogLine(gLogListener.cbNewLogLine), this);

            // The warnings are saved after unsubscribing, and any defaults added in Initialize are
            // saved with them.
            gLogListener.WriteFile();
        }

        #endregion
    }
}
