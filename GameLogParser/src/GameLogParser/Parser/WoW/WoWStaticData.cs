/*
 * Loads WoW reference data into shared lookup lists. BuildHashedLists first hands every name in
 * the per-class ability arrays to the global ability list, each paired with its class. It then
 * hands every boss name to EntityStaticList.AddBoss tagged with eGame.WoW. The boss array is set
 * to null after use, so a later call registers no bosses, while the ability arrays are kept and
 * are added again on every call.
 */
using System;
using System.Text;
using GuildStats_Shared_All;
using GameLogParser.Lists;

namespace GameLogParser.Parser.WoW
{
    /// <summary>
    /// A class for storing and mainting static data related to WoW, such
    /// as lists of bosses and abilites.
    /// </summary>
    public static class WoWStaticData
    {
        /// <summary>
        /// Abilities are added before bosses. Calling this twice repeats every AddItem call but
        /// only the first round of AddBoss calls.
        /// </summary>
        public static void BuildHashedLists()
        {
            BuildClassAbilityList();
            BuildBossList();
        }

        /// <summary>
        /// The null check makes every call after the first do nothing. Setting gBossList to null
        /// releases the list once its names have been handed on.
        /// </summary>
        static void BuildBossList()
        {
            if (gBossList != null)
                for (int i = 0; i < gBossList.Length; i++)
                    EntityStaticList.AddBoss(gBossList[i], eGame.WoW);

            gBossList = null;
        }

        /// <summary>
        /// Maps each of the ten arrays to one eHumanClasses value; gHumanRouge supplies Rogue. The
        /// arrays stay filled after use, so a repeated call hands every name to AddItem again.
        /// </summary>
        static void BuildClassAbilityList()
        {
            foreach (string ability in gHumanMage)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Mage);

            foreach (string ability in gHumanPaladin)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Paladin);

            foreach (string ability in gHumanWarrior)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Warrior);

            foreach (string ability in gHumanDruid)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Druid);

            foreach (string ability in gHumanDeathKnight)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.DeathKnight);

            foreach (string ability in gHumanShaman)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Shaman);

            foreach (string ability in gHumanHunter)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Hunter);

            foreach (string ability in gHumanPriest)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Priest);

            foreach (string ability in gHumanRouge)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Rogue);

            foreach (string ability in gHumanWarlock)
                EntityLists.gAbilityList.AddItem(ability, eHumanClasses.Warlock);
        }

        /// <summary>
        /// Every string is handed to AddItem unchanged, so spelling, spacing and case stay exactly
        /// as written here.
        /// </summary>
        static string[] gHumanMage= {"Fireball",
"Frostbolt",
"Blink",
"Polymorph: Pig",
"Polymorph: Rabbit",
"Polymorph: Turtle",
"Polymorph: Black Cat",
"Dalaran Brilliance",
"Arcane Blast"};

        
        /// <summary>
        /// Each of these goes to the ability list under eHumanClasses.Paladin.
        /// </summary>
        static string[] gHumanPaladin = {"Exorcism",
"Holy Light",
"Flash of Light",
"Hammer of Justice",
"Judgement"};


        static string[] gHumanWarrior = {"Rend",
"Deep Wounds",
"Overpower",
"Heroic Strike",
"Execute"};


        /// <summary>
        /// Names such as "Skull bash" keep their own case, because nothing here changes case before
        /// AddItem.
        /// </summary>
        static string[]  gHumanDruid = {"Mangle",
"Rake",
"Ravage",
"Wrath",
"Moonfire",
"Starfire",
"Innervate",
"Prowl",
"Growl",
"Maul",
"Skull bash",
"Rejuvenation",
"Lifebloom",
"Healing Touch" };


        /// <summary>
        /// "Heart Strike" occurs twice, so AddItem is called with it twice under DeathKnight; what
        /// that does depends on AddItem.
        /// </summary>
        static string[]  gHumanDeathKnight = {"Heart Strike",
"Death Strike",
"Heart Strike",
"Blood Boil",
"Rune Strike",
"Blood Strike",
"Icy Touch",
"Chains of Ice",
"Runeforging",
"Death Coil",
"Plaue Strike",
"Frost Strike",
"Obliterate" };

        /// <summary>
        /// "Flame Shock" occurs twice here as well and is handed to AddItem once per occurrence.
        /// </summary>
        static string[]  gHumanShaman = {"Flame Shock",
"Flame Shock",
"Healing Surge",
"Chain Lightning",
"Lava Burst"};

        static string[]  gHumanHunter = {"Auto Shot",
"Raptor Strike",
"Steady Shot",
"Mend Pet",
"Wing Clip",
"Serpent Sting",
"Misdirection" };

        static string[]  gHumanPriest = {"Dispel Magic",
"Mana Burn",
"Smite",
"Greater Heal",
"Holy Fire",
"Mind Blast",
"Fade",
"Shadow Word: Death",
"Mind Spike" };


        /// <summary>
        /// This array's names are registered under eHumanClasses.Rogue by BuildClassAbilityList.
        /// </summary>
        static string[]  gHumanRouge = {"Ambush",
"Cheap Shot",
"Garrote",
"Kick",
"Gouge",
"Feint",
"Sap",
"Vanish",
"Smoke Bomb",
"Instant Poison" };

        static string[]  gHumanWarlock = {"Life Tap",
"Corruption",
"Seed of Corruption",
"Soulburn",
"Soul Harvest",
"Soul Fire",
"Hellfire",
"Fel Flame"};
        /// <summary>
        /// Only BuildBossList reads this array, and it replaces the array with null afterwards, so
        /// it holds names only until the first BuildHashedLists call. Strings keep their
        /// apostrophes, commas and the escaped quote marks in the "Captain" entry as part of the
        /// name. A few names, such as Azuregos, Balnazzar and Dreadscale, occur more than once and
        /// reach AddBoss once per occurrence.
        /// </summary>
        static string[] gBossList = {
            "Peroth'arn",
            "Queen Azshara",
            "Mannoroth",
            "Varo'then",
            "Commander Uthok",
            "Erunak Stonespeaker",
            "Mindbender Ghur'sha",
            "Lady Naz'jar",
            "Thorim",
            "Acidmaw",
            "Dreadscale",
            "Aeonus",
            "Ahune",
            "Shade of Akama",
            "Akil'zon",
            "Aku'mai",
            "Al'Akir",
            "Jacob Alerius",
            "Memory of Algalon",
            "Algalon the Observer",
            "Altairus",
            "Grand Warlock Alythess",
            "Alzzin the Wildshaper",
            "Amanitar",
            "Ammunae",
            "Amnennar the Coldbringer",
            "Anachronos",
            "Lady Anacondra",
            "Anetheron",
            "General Angerforge",
            "Temple Guardian Anhuur",
            "Anomalus",
            "Anraphet",
            "Antu'sul",
            "Anub'Rekhan",
            "Anub'arak",
            "Anzu",
            "Shade of Aran",
            "Archaedas",
            "Archavon the Stone Watcher",
            "Memory of Archimonde",
            "Archimonde",
            "Arcurion",
            "Pit Lord Argaloth",
            "Golem Lord Argelmach",
            "High Priestess Arlokk",
            "Archmage Arugal",
            "Asaad",
            "Baron Ashbury",
            "Assembly of Iron",
            "Attumen the Huntsman",
            "Augh",
            "Auriaya",
            "Avatar of Hakkar",
            "Ayamiss the Hunter",
            "Azgalor",
            "High Priestess Azil",
            "Azuregos",
            "Azuregos",
            "Bael ' Gar",
            "Balnazzar",
            "Balnazzar",
            "Baltharus the Warborn",
            "High Prophet Barim",
            "Alexei Barov",
            "Jandice Barov",
            "Bazzalan",
            "The Beast",
            "Beasts of Northrend",
            "Beauty",
            "The Big Bad Wolf",
            "General Bjarngrim",
            "The Black Knight",
            "The Black Stalker",
            "Rend Blackhand",
            "Blackheart the Inciter",
            "Warmaster Blackhorn",
            "Kargath Bladefist",
            "Lady Blaumeux",
            "Ginselle Blightslinger",
            "Blindeye the Seer",
            "Blood Prince Council",
            "Gurtogg Bloodboil",
            "Tae'thelan Bloodwatcher",
            "Ambrose Boltspark",
            "Rom'ogg Bonecrusher",
            "Malithas Brightblade",
            "Elder Brightleaf",
            "Broggok",
            "Bronjahm",
            "Stormcaller Brundir",
            "Brutallus",
            "Buru the Gorger",
            "C'Thun",
            "Mechano-Lord Capacitus",
            "Chromaggus",
            "Memory of Chromaggus",
            "Celebras",
            "Varos Cloudstrider",
            "Lord Cobrahn",
            "Colosos",
            "Colossus of Ashi",
            "Colossus of Regal",
            "Colossus of Zora",
            "\"Captain\" Cookie",
            "Corborus",
            "Corla, Herald of Twilight",
            "The Crone",
            "The Curator",
            "Cyanigosa",
            "Memory of Cyanigosa",
            "Dalliah the Doomsayer",
            "Dalronn the Controller",
            "Dalvengyr",
            "Eydis Darkbane",
            "Death Knight Darkreaver",
            "Veras Darkshadow",
            "Fineous Darkvire",
            "Saidan Dathrohan",
            "Eressea Dawnsinger",
            "Asira Dawnslay",
            "Lady Deathwhisper",
            "Deathwing",
            "Kam Deepfury",
            "Chrono Lord Deja",
            "Memory of Delrissa",
            "Priestess Delrissa",
            "Devourer of Souls",
            "Coren Direbrew",
            "Arcanist Doan",
            "Doomwalker",
            "Dorothee",
            "Dragons of Nightmare",
            "Lieutenant Drake",
            "Drakkari Colossus",
            "General Drakkisath",
            "Drakos the Interrogator",
            "Dreadscale",
            "Dreamscythe",
            "Valithria Dreamwalker",
            "King Dred",
            "Tyrius Duskblade",
            "Eadric the Pure",
            "Ebonroc",
            "Memory of Eck",
            "Eck the Ferocious",
            "Electrocutioner 6000",
            "Emalon the Storm Watcher",
            "Pyroguard Emberseer",
            "Emeriss",
            "Engorged Blight Worm",
            "Entropius",
            "Memory of Entropius",
            "Epoch Hunter",
            "Chrono-Lord Epoch",
            "Shade of Eranikus",
            "Eranikus, Tyrant of the Dream",
            "Eredar Twins",
            "Ley-Guardian Eregos",
            "Erekem",
            "Grand Vizier Ertan",
            "Erudax",
            "Jaelyne Evensong",
            "Majordomo Executus",
            "Faction Champions",
            "Grand Widow Faerlina",
            "Falric",
            "Fankriss the Unyielding",
            "Felmyst",
            "Fenrus the Devourer",
            "Festergut",
            "Galgann Firehammer",
            "Krosh Firehand",
            "Firemaw",
            "Flame Leviathan",
            "Flamegor",
            "Ambassador Flamelash",
            "Solakar Flamewreath",
            "Foe Reaper 5000",
            "Four Horsemen",
            "Freya",
            "High Botanist Freywinn",
            "Ras Frostwhisper",
            "Gahz'ranka",
            "Gahz'rilla",
            "Gal'darah",
            "Archivist Galford",
            "Darkmaster Gandling",
            "Forgemaster Garfrost",
            "Watchkeeper Gargolmar",
            "Garithos",
            "Garr",
            "Gathios the Shatterer",
            "Helix Gearbreaker"};
    }
}
