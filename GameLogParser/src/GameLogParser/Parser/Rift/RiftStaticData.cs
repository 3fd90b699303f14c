/*
 * Registers fixed game data, all tagged with eGame.Rift. Ability names from per-subclass arrays go
 * into EntityLists.gAbilityList under one of four broad class values, and boss names and ability
 * filters go into EntityStaticList. BuildHashedLists is the only public entry point and runs the
 * three steps in a fixed order. The boss step nulls its array after use, so a second call
 * registers no bosses, but abilities and filters are passed again. The arrays are static and
 * filled by their initializers, so no setup call is needed before BuildHashedLists.
 */
using GameLogParser.Lists;

namespace GameLogParser.Parser.Rift
{
    public static class RiftStaticData
    {
        #region Public Methods

        /// <summary>
        /// This order sets the order in which items reach the shared lists: class abilities first,
        /// then bosses, then filters.
        /// </summary>
        public static void BuildHashedLists()
        {
            BuildClassAbilityList();
            BuildBossList();
            BuildAbilityFilterList();
        }

        #endregion Public Methods

        #region Private Methods

        private static void BuildAbilityFilterList()
        {
            // The filter array is never set to null, so, unlike the boss step, this loop needs no
            // guard and runs again on every call.
            for (int Index = 0; Index < gAbilityFilter.Length; Index++)
            {
                EntityStaticList.AddAbilityFilter(gAbilityFilter[Index], GuildStats_Shared_All.eGame.Rift);
            }
        }

        private static void BuildBossList()
        {
            // The null check covers a repeat call: after the first run gBossList is null, so this
            // loop is skipped.
            if (gBossList != null)
            {
                for (int Index = 0; Index < gBossList.Length; Index++)
                {
                    EntityStaticList.AddBoss(gBossList[Index], GuildStats_Shared_All.eGame.Rift);
                }
            }
            // Clearing the reference after registering is what makes the boss step run only once,
            // which the null check above relies on.
            gBossList = null;
        }

        /// <summary>
        /// Registers every name in each subclass array under one broad class value: Rogue, Mage,
        /// Cleric or Warrior. This lets an ability found in the log point to a player's class. Only
        /// the ability name and the class value are passed on, so the subclass an ability came from
        /// is not recorded.
        /// </summary>
        private static void BuildClassAbilityList()
        {
            // Rogue group, first block: Bard, Marksman and Saboteur abilities, 5 + 6 + 4 = 15
            // names.
            foreach (string Ability in gHumanBard)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
            foreach (string Ability in gHumanMarksman)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
            foreach (string Ability in gHumanSaboteur)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
            // Mage group: the nine arrays from Archmage through Elementalist, 2 + 4 + 4 + 3 + 3 +
            // 5 + 4 + 4 + 4 = 33 names.
            foreach (string Ability in gHumanArchmage)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanDominator)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanArchon)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanNecromancer)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanChloromancer)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanStormcaller)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanPyromancer)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanWarlock)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            foreach (string Ability in gHumanElementalist)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Mage); }
            // Back to Rogue for Bladedancer and Assasin, 4 + 5 = 9 names. With the first block and
            // the final Ranger, NightBane and RiftStalker block, the Rogue total is 15 + 9 + 12 =
            // 36 names.
            foreach (string Ability in gHumanBladedancer)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
            foreach (string Ability in gHumanAssasin)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
            // Cleric group: the nine arrays from Templar through Purifier, 34 names. Templar's
            // "Break Free" is passed here as Cleric before the Vindicator loop passes it again as
            // Warrior. Which class the ability list keeps for it depends on gAbilityList.AddItem.
            foreach (string Ability in gHumanTemplar)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanShaman)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanCabalist)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanWarden)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanDruid)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanJusticar)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanSentinel)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanInquisitor)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            foreach (string Ability in gHumanPurifier)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Cleric); }
            // Warrior group: the nine arrays from Vindicator through Paragon, 4 + 5 + 5 + 5 + 5 +
            // 5 + 5 + 4 + 4 = 42 names.
            foreach (string Ability in gHumanVindicator)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanBeastmaster)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanChampion)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanReaver)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanPaladin)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanWarlord)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanVoidKnigt)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanRiftBlade)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            foreach (string Ability in gHumanParagon)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Warrior); }
            // Final Rogue block, 4 + 4 + 4 = 12 names, bringing one full run to 145 AddItem calls
            // across 35 arrays.
            foreach (string Ability in gHumanRanger)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
            foreach (string Ability in gHumanNightBane)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
            foreach (string Ability in gHumanRiftStalker)
            { EntityLists.gAbilityList.AddItem(Ability, GuildStats_Shared_All.eHumanClasses.Rogue); }
        }

        #endregion Private Methods

        #region Private Fields

        /// <summary>
        /// Static field initializers run in declaration order before any static method of this
        /// class executes, so every array below is already filled when BuildHashedLists reads it.
        /// Each subclass array is read only by BuildClassAbilityList, which fixes its broad class
        /// there, not here.
        /// </summary>
        private static string[] gHumanChampion = { "Power Strike", "Punishing Blow", "Bull Rush", "Mighty Blow", "Deathblow" };
        private static string[] gHumanReaver = { "Soul Sickness", "Dire Blow", "Ravaging Strike", "Blood Fever", "Necrotic Wounds" };
        private static string[] gHumanPaladin = { "Righteous Blow", "Reverent Protection", "Light's Hammer", "Sweeping Strike", "Disarming Counterblow" };
        private static string[] gHumanWarlord = { "Killing Field", "Weapon Blow", "Locked Down", "Leader's Mark", "Empowering Strike" };
        private static string[] gHumanSaboteur = { "Blast Charge", "Adhesive Bomb", "Shrapnel Charge", "Entangling Trap" };
        private static string[] gHumanMarksman = { "Swift Shot", "Static Shot", "Rapid Fire Shot", "Lightning Fury", "Hasted Shot", "Deadeye Shot" };
        /// <summary>
        /// Bard abilities are registered as Rogue, since there is no separate class value for them.
        /// </summary>
        private static string[] gHumanBard = { "Coda of Fury", "Cadence", "Coda of Wrath", "Motif of Regeneration", "Fanfare of Vigor" };
        private static string[] gHumanRanger = { "Rain of Arrows", "Crippling Shot", "Killing Focus", "Shadow Fire" };
        private static string[] gHumanVoidKnigt = { "Rift Tap", "Reckless Strike", "Furious Rage", "Soul Pillage", "Gift of the Void Knight" };
        private static string[] gHumanRiftBlade = { "Rift Surge", "Searing Strike", "Fiery Burst", "Thunder Strike" };
        private static string[] gHumanParagon = { "Path of the Tempest", "Dual Strike", "Rising Waterfall", "Turn the Blade" };
        private static string[] gHumanBeastmaster = { "Summon Greater Primal Companion", "Fierce Strike", "Primal Recovery", "Bond of Feline Grace", "Summon Lesser Primal Companion" };
        /// <summary>
        /// Shares "Break Free" with gHumanTemplar, so the same name is registered under two
        /// different classes in one run.
        /// </summary>
        private static string[] gHumanVindicator = { "Thunderous Leap", "Aura of Vengeful Wrath", "Second Wind", "Break Free" };
        private static string[] gHumanPurifier = { "Healing Flare", "Soul Lance", "Shield of the Ancestors", "Life of the Ages", "Restorative Flame" };
        private static string[] gHumanInquisitor = { "Bolt of Judgment", "Harsh Discipline", "Aggressive Renewal", "Soul Drain" };
        private static string[] gHumanSentinel = { "Shards of Light", "Light Bolt" };
        private static string[] gHumanJusticar = { "Doctrine of Valiancet", "Strike of Judgment", "Bolt of Radiance", "Even Justice" };
        private static string[] gHumanDruid = { "Trickster Spirit", "Crag Hammer" };
        private static string[] gHumanWarden = { "Dehydrate", "Drown", "Healing Invocation" };
        private static string[] gHumanCabalist = { "Shadow's Touch", "Curse of Solitude", "Distorted Shadows", "Sigil of Power", "Engulfing Shadows" };
        private static string[] gHumanShaman = { "Vengeance of the Frozen Earth", "Vengeance of the Winter Storm", "Lightning Hammer", "Massive Blow", "Fated Blow" };
        private static string[] gHumanTemplar = { "Break Free", "Bulwark of Will", "Barb of Shackles", "Echoes of Ascension" };
        private static string[] gHumanAssasin = { "Savage Strike", "Virulent Poison", "Assassinate", "Malicious Strike", "Baneful Touch" };
        private static string[] gHumanBladedancer = { "Keen Strike", "Compound Attack", "Deadly Strike", "Dauntless Strike" };
        private static string[] gHumanElementalist = { "Crystalline Missiles", "Lightning Strike", "Burning Ground", "Fiery Assault" };
        private static string[] gHumanWarlock = { "Draining Bolt", "Void Bolt", "Dark Touch", "Sacrifice Life: Damage" };
        private static string[] gHumanPyromancer = { "Fireball", "Backdraft", "Flame Bolt", "Cinder Burst" };
        private static string[] gHumanStormcaller = { "Electrocute", "Thunderbolt", "Cloudburst", "Lightning Storm", "Flash Freeze" };
        private static string[] gHumanChloromancer = { "Vile Spores", "Withering Vine", "Stream of Reclamation" };
        private static string[] gHumanNecromancer = { "Plague Bolt", "Blood Binding", "Necrosis" };
        private static string[] gHumanArchon = { "Searing Vitality", "Pillaging Stone", "Rock Slide", "Lava Field" };
        private static string[] gHumanDominator = { "Transference", "Thunder Blast", "Mana Wrench", "Storm Shackle" };
        private static string[] gHumanArchmage = { "Nyx's Manipulation", "Rift Tomb" };
        private static string[] gHumanNightBane = { "Fiery Spike", "Fiery Chains", "Weapon Flare", "Lost Hope" };
        private static string[] gHumanRiftStalker = { "Phantom Blow", "Annihilate", "Shadow Assault", "Luthas Darkblade" };
        /// <summary>
        /// Holds a single boss name and is set to null once BuildBossList has registered it.
        /// </summary>
        private static string[] gBossList = new string[] { "Ragnoth the Despoiler" };
        /// <summary>
        /// These names go to EntityStaticList.AddAbilityFilter rather than to the class ability
        /// list, so none of them is tied to a class.
        /// </summary>
        private static string[] gAbilityFilter = new string[] { "Deathly Flames", "Ricocheted Obliteration Beam", "Shocking Cipher", "Sourcestone Annihilation", "Alsbeth the Discordant" };

        #endregion Private Fields
    }
}
