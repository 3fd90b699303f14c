/*
 * Holds seven display filter settings and notifies a listener when one changes. Each setting has a
 * backing field, a private event and a public property; the setter stores a new value and then
 * invokes the event with it, and does nothing when the value is unchanged. The matching cb
 * property lets a caller read or replace that event's delegate. GetStatsSettings copies the
 * current values into a GameLogParser.stStatsSettings, and Equals compares all seven values.
 */
namespace VeldeDor
{
    class stFilterSettings
    {
        #region Members

        /// <summary>
        /// Backing fields start at false and 0, so assigning those defaults first raises no event.
        /// </summary>
        private bool gPartyFilter;
        /// <summary>
        /// Callback signatures; each handler receives the setting's new value after the field has
        /// already been updated.
        /// </summary>
        public delegate void ParmBool(bool Value);
        public delegate void ParmInt(int Value);
        /// <summary>
        /// The events are private, so handlers can be attached only through the cb properties.
        /// </summary>
        private event ParmBool eventPartyFilter;

        private bool gMergePetsWithOwners;
        private event ParmBool eventMergePetsWithOwners;

        private bool gHideInactivePlayers;
        private event ParmBool eventHideInactivePlayers;

        private bool gHideSelfInflicted;
        private event ParmBool eventHideSelfInflicted;

        private bool gHideOverhealAndDamage;
        private event ParmBool eventHideOverhealAndDamage;

        private bool gDoAbilityFilter;
        private event ParmBool eventDoAbilityFilter;

        private int gTopXDisplayNum;
        private event ParmInt eventTopXDisplayNum;

        #endregion

        /// <summary>
        /// Every flag, including MergePetsWithOwners, is compared. A non-stFilterSettings argument
        /// throws on the cast, and null throws on the
        /// first property read.
        /// </summary>
        public override bool Equals(object obj)
        {


            stFilterSettings SettingRight = (stFilterSettings)obj; ;

            if (SettingRight.HideInactivePlayers != this.gHideInactivePlayers) { return false; }
            if (SettingRight.HideOverhealAndDamage != this.gHideOverhealAndDamage) { return false; }
            if (SettingRight.PartyFilter != this.gPartyFilter) { return false; }
            if (SettingRight.TopXDisplayNum != this.gTopXDisplayNum) { return false; }
            if (SettingRight.HideSelfInflicted != this.gHideSelfInflicted) { return false; }
            if (SettingRight.DoAbilityFilter != this.gDoAbilityFilter) { return false; }
            if (SettingRight.MergePetsWithOwners != this.gMergePetsWithOwners) { return false; }



            return true;
        }
        /// <summary>
        /// Builds a new stStatsSettings from the current field values on each call; later changes
        /// to these settings do not reach a result already returned.
        /// </summary>
        public GameLogParser.stStatsSettings GetStatsSettings()
        {
            GameLogParser.stStatsSettings RetVal = new GameLogParser.stStatsSettings();
            RetVal.HideInactivePlayers = this.gHideInactivePlayers;
            RetVal.HideOverhealAndDamage = this.gHideOverhealAndDamage;
            RetVal.HideSelfInflicted = this.gHideSelfInflicted;
            RetVal.TopXDisplayNum = this.gTopXDisplayNum;
            RetVal.MergePetsWithOwners = this.gMergePetsWithOwners;
            RetVal.PartyFilter = this.gPartyFilter;
            RetVal.DoAbilityFilter = this.gDoAbilityFilter;
            return RetVal;
        }


        public bool PartyFilter
        {
            get { return gPartyFilter; }
            set
            {
                // Returning early on an equal value keeps handlers from running for assignments
                // that change nothing; setting true twice fires the event once.
                if (value == gPartyFilter) { return; }

                gPartyFilter = value;
                // The field is updated before the handler runs, so a handler reading PartyFilter
                // already sees the new value. A handler that throws propagates out of the setter
                // after the field has changed.
                if (eventPartyFilter != null) { eventPartyFilter(value); }
            }
        }

        /// <summary>
        /// The setter assigns rather than adds, so setting any cb property replaces every earlier
        /// handler for that setting, and setting null removes them all.
        /// </summary>
        public ParmBool cbPartyFilter
        {
            get { return this.eventPartyFilter; }
            set { this.eventPartyFilter = value; }

        }

        public bool MergePetsWithOwners
        {
            get { return gMergePetsWithOwners; }
            set
            {
                if (value == gMergePetsWithOwners) { return; }

                gMergePetsWithOwners = value;
                if (eventMergePetsWithOwners != null) { eventMergePetsWithOwners(value); }
            }
        }

        public ParmBool cbDoAbilityFilter
        {
            get { return this.eventDoAbilityFilter; }
            set { this.eventDoAbilityFilter = value; }

        }

        public bool DoAbilityFilter
        {
            get { return gDoAbilityFilter; }
            set
            {
                if (value == gDoAbilityFilter) { return; }

                gDoAbilityFilter = value;
                if (eventDoAbilityFilter != null) { eventDoAbilityFilter(value); }
            }
        }

        /// <summary>
        /// Despite the missing trailing s, this reads and writes the same event that
        /// MergePetsWithOwners raises.
        /// </summary>
        public ParmBool cbMergePetsWithOwner
        {
            get { return this.eventMergePetsWithOwners; }
            set { this.eventMergePetsWithOwners = value; }

        }



        public bool HideInactivePlayers
        {
            get { return gHideInactivePlayers; }
            set
            {
                if (value == gHideInactivePlayers) { return; }

                gHideInactivePlayers = value;
                if (eventHideInactivePlayers != null) { eventHideInactivePlayers(value); }
            }
        }
        public ParmBool cbHideInactivePlayers
        {
            get { return this.eventHideInactivePlayers; }
            set { this.eventHideInactivePlayers = value; }

        }

        public bool HideSelfInflicted
        {
            get { return gHideSelfInflicted; }
            set
            {
                if (value == gHideSelfInflicted) { return; }

                gHideSelfInflicted = value;
                if (eventHideSelfInflicted != null) { eventHideSelfInflicted(value); }
            }
        }
        public ParmBool cbHideSelfInflicted
        {
            get { return this.eventHideSelfInflicted; }
            set { this.eventHideSelfInflicted = value; }

        }

        public bool HideOverhealAndDamage
        {
            get { return gHideOverhealAndDamage; }
            set
            {
                if (value == gHideOverhealAndDamage) { return; }

                gHideOverhealAndDamage = value;
                if (eventHideOverhealAndDamage != null) { eventHideOverhealAndDamage(value); }
            }
        }
        public ParmBool cbHideOverhealAndDamage
        {
            get { return this.eventHideOverhealAndDamage; }
            set { this.eventHideOverhealAndDamage = value; }

        }

        /// <summary>
        /// Any int is accepted, including zero and negatives; no range is applied here.
        /// </summary>
        public int TopXDisplayNum
        {
            get { return gTopXDisplayNum; }
            set
            {
                if (value == gTopXDisplayNum) { return; }

                gTopXDisplayNum = value;
                if (eventTopXDisplayNum != null) { eventTopXDisplayNum(value); }
            }
        }
        public ParmInt cbTopXDisplayNum
        {
            get { return this.eventTopXDisplayNum; }
            set { this.eventTopXDisplayNum = value; }

        }

    }
}
