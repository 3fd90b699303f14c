/*
 * Holds fixed text tables from the game's combat log and feeds them into the shared registries in
 * EntityLists and GameLogParser.Lists.EntityStaticList. The tables cover messages to ignore,
 * friendly auras grouped by class, pet names, boss names and hostile abilities per class.
 * BuildHashedLists is the single entry point and must run before SkipLogLine, because the hash
 * array SkipLogLine scans is only created there. The boss and pet builders clear a field when
 * done, so a later call skips them, while the aura, ability and skip-line builders redo their work
 * on each call. The two class-name helpers convert between log text and the class enum and touch
 * none of this state.
 */
using System;
using System.Text;

namespace GameLogParser.AoC
{
    /// <summary>
    /// All members are static, so the tables, the hash array and the converter are shared by every
    /// caller in the process and live until it ends.
    /// </summary>
    public static class AoCStaticData
    {
        /// <summary>
        /// Exact log messages that SkipLogLine discards. Each entry's position must match its hash
        /// in gSkipLinesHashes, so an edit here only takes effect after BuildSkipLineList runs
        /// again. Matching is whole-line and case-sensitive, which is why "Interrupted" and
        /// "Interrupted!" need separate entries.
        /// </summary>
        internal static string[] gSkipLines = {"You do not have enough mana to cast this spell.",
                                                "The target resisted the effect of your spell.",
                                                "There are no valid targets in range.",
                                                "The target is out of range",
                                                "You have no line of sight to your target!",
                                                "Logging finished",
                                                "You can not cast hostile spells on yourself.",
                                                "You can not cast spells while falling.",
                                                "You are silenced",
                                                "Can not cast the spell, a better one is already running on the target.",
                                                "This spell is currently recharging.",
                                                "Your target is evading!",
                                                "Logging started",
                                                "Target must be in front of you.",
                                                "Effect Storm Crown terminated.",
                                                "Interrupted!",
                                                "This spell can not be cast while mounted",
                                                "Target resisted your spell!",
                                                "Spell interrupted!",
                                                "You can not cast hostile spells on yourself.",
                                                "The target is currently immune to the effect of this spell.",
                                                "Interrupted"};

        /// <summary>
        /// Parallel to gSkipLines: element i holds gSkipLines[i].GetHashCode(). It stays null until
        /// BuildSkipLineList runs, and SkipLogLine indexes it directly.
        /// </summary>
        private static int[] gSkipLinesHashes;

        /// <summary>
        /// Holds auras not tied to one class. BuildFriendlyAuraList copies this array and the
        /// twelve per-class arrays below into EntityLists.gFriendlyAuraList. Only the name string
        /// is handed to Add, so the per-class grouping does not reach the shared list.
        /// </summary>
        internal static string[] gFriendlyAuraList =          {"Vindicator", "Damnation of Set"};
        internal static string[] gFriendlyAuraListDarkTemplar = { "Aura of Infusion", "Aura of Dread", "Sadism" };
        internal static string[] gFriendlyAuraListGuardian =  {"Battle Cry", "Stand Your Ground", "Hoarfrost", "Barrage Command", "Furious Inspiration" };
        internal static string[] gFriendlyAuraListConq =      { "Incite the Ranks", "Inspire the Ranks", "Rally", "Furious Inspiration", "Formation of Steel", "War Lord", "Fire Weave" };
        internal static string[] gFriendlyAuraListHerald =  {"Arcane Abatement", "Contract of Protection" };
        internal static string[] gFriendlyAuraListNecro = { "Quell the Ether", "Runed Flesh" };
        internal static string[] gFriendlyAuraListDemo =  {"Mystic Suppression", "Protection of Set", "Demonic War"};
        internal static string[] gFriendlyAuraListAssassin ={"Necrotic leech", "Distraction" };
        internal static string[] gFriendlyAuraListBarb = {"Thirst for Blood"};
        internal static string[] gFriendlyAuraListRanger = { "Absolute Precision" };
        internal static string[] gFriendlyAuraListToS = {"Regalia of the Storm", "Coalesce Ether",  "Mark of Set", "Storm Nimbus", "Divison of Chaos", "Divison of Law", "Vengeful Idol of Set"};
        internal static string[] gFriendlyAuraListPoM = {"Divine Vigor", "Devotional Prayer", "Emanation of Life", "Guardian Spirit"};
        internal static string[] gFriendlyAuraListBear = {"Rune of Aggression", "Rune of Resistance", "Balance of Nature", "Battle Roar", "Blood Warrior", "Manifestation: Regrowth", "Blood Warrior", "Renewal", "Adrenaline Surge"};

        // entire pet list is sorted by classes so we only can differentiate pets if we know the owner through aura magestry
        // has to be managed here again, a pet addition from forum post won't match the class header (will end up in misc pets, but that's ok)
        internal static string[] gHumanPetListDT = {"Dread Shadow" };
        internal static string[] gHumanPetListGuardian = { "Skirmish Banner"};
        internal static string[] gHumanPetListConQ = { "Heroic Banner"};
        internal static string[] gHumanPetListHoX = { "Volcano", "Blood Pit", "Hellscape", "Fire Pit"};
        internal static string[] gHumanPetListNecro = {"Mutilator", "Corruptor", "Blighted One", "Arcanist", "Harvester", "Reaper", "Archmagus", "Blood Arcanist", "Life-stealer", "Frozen Hatred", "Necrotic Bomb", "Magus", "Parasitic Soul", "Deathlord", "Unearthly Apprentice", "Frozen Hatred"};
        internal static string[] gHumanPetListDemo = {"Living Firestorm", "Chained Demon", "Stormblast", "Fettered Demon", "Spellbound Demon", "Demon Slave", "Demon Warlord", "Demon Avenger", "Demon Guardian", "Cacodemon"};
        internal static string[] gHumanPetListToS = { "Cyclone", "Idol of Set", "Vengeful Idol of Set"};
        internal static string[] gHumanPetListPoM = { "Manifestation of Mitra"};
        internal static string[] gHumanPetListBear = {"Shrewd Blow", "Claws of Life"};
        /// <summary>
        /// Siege engines and the spirit go through the same AddPet call as the class pets, with no
        /// class attached.
        /// </summary>
        internal static string[] gHumanPetListSiege= { "Trebuchet", "Catapult", "Protective Spirit"};
        // list of npc's pets (they're not owned by one character)
        internal static string[] gNPCPets = { "Minion", "Spirit", "Cabalist" , "Cannibal Fleshripper", "Off with the head!", "Chest", "Cacodemon"};
        internal static string[] gPotsHealing = { "Health Potion Effect 10" };

        /// <summary>
        /// BuildBossList passes every name to EntityStaticList.AddBoss tagged with the AoC game. It
        /// then sets this field to null, so any code reading it after BuildHashedLists gets null.
        /// </summary>
        internal static string[] gBossNamesList = { "Vengeful Drowned One", "Ancient Dark Beast", "Ancient Blood Defiler", "Princess Akivasha", 
                                                    "Acheronian Warlord",  "Kyllikki", "Champion of the Honorguard","Vistrix",  "Yakhmar",  "Sabazios the Insane",  "Excorant the Golem Master",  
                                                    "Excorant the Gargoyle Master",  "Ahazu-Zagam",  "Yaremka the Soul Eater",  "Seruah",  "Succubus",  "Incubus",  "Cambion",  "Chatha Commander of Demons",  
                                                    "Satorus",  "Chatha the Demon Lord", "Athyr-Bast","Leviatan",  "Athyr-Bast the Shadow Master", "Leviathus","Thoth-Amon", "Daimone","Kharon","Ixion", "Treasure Chest",
                                                    "Hathor-Ka",  "Harbinger of Death",  "Arbanus",  "Master Gyas",  "Favored of Louhi",  "Keeper of Artifacts",  "Hollow Knight",  "Singing Sword", "Xibaluku", "Warlord Repadis", 
                                                    "Master Gaoler Norach", "Balko", "Martyr of Votantha", "Tia Shar", "The Red One", "Meskit the Fated", "Excoriator of the Crocodile", "Acheronian Reaper", "Champion of Acheron", "Protector of Acheron", "Tharn'kur",
                                                    "Agitated Wooly Mammoth", "Atzel General", "Amunhoten", "Awar", "Brokk the Smith", "King Atzel the Nithing", "Lieutenant Ulf", "Lord Suth", "Menhotep", "Nithin Advisor", "Osithmes",
                                                    "Rorik the Ghost", "Tainmic", "Talon the Spymaster", "The Widow", "Acolyte of Remuses", "Fenyang", "Harbinger of Havoc", "Malefic Mutation", "Ravenous Defiler", "Black Ring Arch Mage",
                                                    "Blood Defiler Guardian", "General Zarathus", "Greven", "Histacus", "Nemedian Adventurer", "Menkafri", "Shepses", "Jathred the Life Drinker", "Medjian the Unholy", "Prince Abaddon",
                                                    "Sethick Bloodblade", "Varl the Wrathful", "Ghast of Strom", "Marlia the Cimmerian", "Paulson the Aquilonian", "Acheronian Ancestor", "Un Nefer", "Un Nefer's Spirit", "Blade Champion Krol",
                                                    "Akhita the Reveler", "Atum-Teti the Storm", "Black Ring Bane Master", "Issa the Heartless", "Jaleel the Scirocco", "Nefru's Guard Imp", "Neftummon", "Neifer-Tali the Terror", "Phartaris the Wrath",
                                                    "Kesh", "Blackroar", "Cannibal Bonegrinder", "Crushgore", "Farseer", "Grudgemaul", "Harrowmane", "Kyrostias the Tormentor", "Razorgrin", "Redtooth", "Ripjaw", "Skullsplitter", "Tramplerage",
                                                    "Wrathclaw", "Wreckbone", "Akhitut the Immolated", "Kamu-Hoten the Stoned", "Mekhtep the Scourged", "Nur-Hotep the Slaughtered", "Saadeth the Sacrificed", "Sadiq the Ancient", "Seti-Anok the Flayed",
                                                    "Suthoton the Strangled", "Talimes the Rotten", "Undying Scion", "Vahaben the Disemboweled", "Wenric Gorm", "Arctic Crawler", "Komodo Broodmother", "Xanarus Darkhand", "Anamen-Thak", "Cult Spellmaster",
                                                    "Cult Swordmaster", "Emerald Guardian", "Master Torturer", "Oracle Manifestation", "Oracle of Derketo", "Lord Atum-Keket", "Ghost Boss","Nemedian Mercenary Leader", "Commander Zoria", "Jan Vermis", 
                                                    "Karel Vernas", "Putharjath", "Oak", "Renato Savill", "Shaddrizzar", "Delia", "Red Hand Priest", "Alcippe", "Alpha Wolf", "Dila", "Dusk Wolf Alpha", "Ka-Pusemet", "Lich Lord Hek'lar", "Marcelin", "Old Emerald",
                                                    "Teremsefi", "The Sewer King", "Titus Sempronius", "Vicious Alpha Male", "Zukas", "Ancient Pond Demon", "Maratus Demon Queen", "Nemedian Sergeant", "Mercenary Chapmans", "Spectral Slayer", "Toirdealbach", 
                                                    "Toirdealbach's Savant", "Ape King", "Ehtuu-Agh", "Fha'quth Guardian", "Askia", "Ceremonial Master", "Proto-Ocha", "Archaic Queen Statue", "Amiel Guard Captain", "Lord Camillus", "Gurges the Nimble", "Lord Paetus", 
                                                    "Arkensis the Slaver", "Kephalos the Cruel", "Old Craggy", "Dominant Dark Beast", "Nemedian Bannerman"};

        /// <summary>
        /// These are private because only BuildHostileAbilityList reads them. It hands each name to
        /// EntityLists.gAbilityList together with the class the array belongs to.
        /// </summary>
        private static string[] gHostileAbilityListAssassin = {"Dread Venom", "Swift Strikes",  "Grim Curruption", "Dark Weapons", "Swift Ending", "Grim Corruption"};
        private static string[] gHostileAbilityListRanger = {"Fire Stance", "Piercing Shot",  "Armor Ripper", "Bleeding Puncture", "Heartseeker", "Salvo"};
        private static string[] gHostileAbilityListBarbar = {"Gushing Wounds", "Sever", "Cyclone of Steel", "Staggering Blow", "Butcher", "Deep Wounds", "Armageddon falls"};
        private static string[] gHostileAbilityListDemo = {"Incinerate", "Hellfire Stream", "Shock", "Chained Shockstrine", "Shockingblast", "Fires of Gehenna", "Hellfire Stream", "Cursed by the Heavens", "Infernal Blast", "Inferno of Amher", "Chained Shockstrike"};
        private static string[] gHostileAbilityListHerald = {"Hellfire Breath", "Flame Lash", "Hell Strikes", "Hell on Earth", "Desecrating Essence"};
        private static string[] gHostileAbilityListNecro = {"Flesh to Worms", "Lifestrike", "Mark of the Devourer", "Chill", "Grip of Death", "Gelid Bones", "Deathly Blizzard"};
        private static string[] gHostileAbilityListToS = {"Lightning Arc", "Column Lightning", "Storm Throne", "Storm Crown", "Lightning Strike"};
        private static string[] gHostileAbilityListPoM = {"Rebuke", "Smite", "Lance of Mitra"};
        private static string[] gHostileAbilityListBear = {"Ursine Brawl", "Shrewd Blow"};
        private static string[] gHostileAbilityListGuardian = {"Counterstrike", "Bleeding Counterstrike", "Dulling Blow", "Guard Destroyer", "Skewer", "Flashing Arc", "Storm Blade", "Strike and Guard", "Overreach" };
        private static string[] gHostileAbilityListDarkTemplar = {"Leech Life", "Enraging Strike", "A Soul for our Feast", "Mystical Bane", "Blood for Aid" };
        private static string[] gHostileAbilityListConq = {"Dancing Steel", "Bloodbath", "Feint Attack", "Improved Feint Attack", "Hail of Furious Strikes", "Batter Aside", "Bloody Hack"};

        /// <summary>
        /// BuildFriendlyAuraList allocates this with one slot per aura name across the thirteen
        /// aura arrays, which is 48 slots with the current contents.
        /// </summary>
        private static int[] gFriendAuraList;

        private static RomanConverter gRomanConverter = new RomanConverter();

        /// <summary>
        /// Runs the five builders in order: friendly auras, pets, bosses, hostile abilities, skip
        /// lines. It must be called before the first SkipLogLine, which would otherwise index a
        /// null gSkipLinesHashes. A second call skips bosses and pets but repeats the other three,
        /// so the same aura and ability names reach the shared lists again.
        /// </summary>
        public static void BuildHashedLists()
        {
            BuildFriendlyAuraList();
            BuildHumanPetList();
            BuildBossList();
            BuildHostileAbilityList();
            BuildSkipLineList();
        }

        /// <summary>
        /// Rebuilds the hash array from scratch on every call, so rerunning it after gSkipLines
        /// changes brings the two arrays back in line.
        /// </summary>
        private static void BuildSkipLineList()
        {
            gSkipLinesHashes = new int[gSkipLines.Length];
            for (int i = 0; i < gSkipLines.Length; ++i)
            {
                // string.GetHashCode can differ between processes (it does on .NET Core). These
                // values and the caller's LineHash are therefore only comparable within one run
                // and must both come from this same method; persisting them would break matching.
                gSkipLinesHashes[i] = gSkipLines[i].GetHashCode();
            }
        }

        private static void BuildBossList()
        {
            // This null check is the run-once guard. The list is cleared at the end, so later
            // calls do nothing and no boss is added twice.
            if (gBossNamesList != null)
            {
                for (int i = 0; i < gBossNamesList.Length; ++i)
                {
                    // adds boss to entities' name to game id list
                    // boss list is generalized across all games though
                    GameLogParser.Lists.EntityStaticList.AddBoss(gBossNamesList[i], GuildStats_Shared_All.eGame.AoC);
                }
                gBossNamesList = null;
            }
        }

        private static void BuildHumanPetList()
        {
            // Only gHumanPetListGuardian serves as the run-once flag, yet all ten human pet arrays
            // and gNPCPets are registered inside this block. The other arrays keep their contents
            // after the first run.
            if (gHumanPetListGuardian != null)
            {
                // adds pets to entities' name to game id list
                for (int i = 0; i < gHumanPetListGuardian.Length; ++i)
                {
                    // Pets are registered by name and game only; no owner class goes with them, so
                    // the per-class arrays exist only as grouping in this source.
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListGuardian[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListDT.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListDT[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListConQ.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListConQ[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListHoX.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListHoX[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListNecro.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListNecro[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListDemo.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListDemo[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListToS.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListToS[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListPoM.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListPoM[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListSiege.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListSiege[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gHumanPetListBear.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gHumanPetListBear[i], GuildStats_Shared_All.eGame.AoC);
                }
                for (int i = 0; i < gNPCPets.Length; ++i)
                {
                    GameLogParser.Lists.EntityStaticList.AddPet(gNPCPets[i], GuildStats_Shared_All.eGame.AoC);
                }

                // Clearing the flag array makes a second BuildHashedLists skip every pet list,
                // since all of them sit behind the one check above.
                gHumanPetListGuardian = null;
            }
        }

        /// <summary>
        /// Collects friendly aura names from the thirteen arrays into
        /// EntityLists.gFriendlyAuraList. There is no run-once guard, so each call hands every name
        /// to Add again; how a repeat is treated depends on that Add.
        /// </summary>
        private static void BuildFriendlyAuraList()
        {
            // Worked total with the current arrays: 2 + 3 + 5 + 7 + 2 + 1 + 1 + 7 + 4 + 9 + 3 + 2
            // + 2 = 48. The terms are listed in a different order from the loops below, which does
            // not change the sum. A new aura array needs both a term here and its own loop.
            int len =  gFriendlyAuraList.Length 
                            + gFriendlyAuraListDarkTemplar.Length
                            + gFriendlyAuraListGuardian.Length
                            + gFriendlyAuraListConq.Length
                            + gFriendlyAuraListAssassin.Length
                            + gFriendlyAuraListBarb.Length
                            + gFriendlyAuraListRanger.Length
                            + gFriendlyAuraListToS.Length
                            + gFriendlyAuraListPoM.Length
                            + gFriendlyAuraListBear.Length
                            + gFriendlyAuraListDemo.Length
                            + gFriendlyAuraListHerald.Length
                            + gFriendlyAuraListNecro.Length;

            gFriendAuraList = new int[len];

            // Each name is passed by ref, so Add is able to replace the array element itself; the
            // arrays hold whatever Add leaves in them.
            for(int i = 0; i < gFriendlyAuraList.Length;++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraList[i]);
            for (int i = 0; i < gFriendlyAuraListDarkTemplar.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListDarkTemplar[i]);
            for (int i = 0; i < gFriendlyAuraListGuardian.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListGuardian[i]);
            for (int i = 0; i < gFriendlyAuraListConq.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListConq[i]);
            for (int i = 0; i < gFriendlyAuraListDemo.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListDemo[i]);
            for (int i = 0; i < gFriendlyAuraListHerald.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListHerald[i]);
            for (int i = 0; i < gFriendlyAuraListNecro.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListNecro[i]);
            for (int i = 0; i < gFriendlyAuraListAssassin.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListAssassin[i]);
            for (int i = 0; i < gFriendlyAuraListBarb.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListBarb[i]);
            for (int i = 0; i < gFriendlyAuraListRanger.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListRanger[i]);
            for (int i = 0; i < gFriendlyAuraListToS.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListToS[i]);
            for (int i = 0; i < gFriendlyAuraListPoM.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListPoM[i]);
            for (int i = 0; i < gFriendlyAuraListBear.Length; ++i)
                EntityLists.gFriendlyAuraList.Add(ref gFriendlyAuraListBear[i]);
        }

        /// <summary>
        /// Each hostile ability goes to EntityLists.gAbilityList.GetAbilityIndex with its class and
        /// a true flag. The returned index is discarded, so only the call's effect on the ability
        /// list counts. As with the aura builder, nothing stops a second call from passing every
        /// name again.
        /// </summary>
        private static void BuildHostileAbilityList()
        {
            for (int i = 0; i < gHostileAbilityListRanger.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListRanger[i], GuildStats_Shared_All.eHumanClasses.Ranger, true);
            }
            for (int i = 0; i < gHostileAbilityListAssassin.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListAssassin[i], GuildStats_Shared_All.eHumanClasses.Assassin, true);
            }
            for (int i = 0; i < gHostileAbilityListBarbar.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListBarbar[i], GuildStats_Shared_All.eHumanClasses.Barbarian, true);
            }
            for (int i = 0; i < gHostileAbilityListDemo.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListDemo[i], GuildStats_Shared_All.eHumanClasses.Demonologist, true);
            }
            for (int i = 0; i < gHostileAbilityListHerald.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListHerald[i], GuildStats_Shared_All.eHumanClasses.HeraldOfXotli, true);
            }
            for (int i = 0; i < gHostileAbilityListNecro.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListNecro[i], GuildStats_Shared_All.eHumanClasses.Necromancer, true);
            }
            for (int i = 0; i < gHostileAbilityListToS.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListToS[i], GuildStats_Shared_All.eHumanClasses.TempestOfSet, true);
            }
            for (int i = 0; i < gHostileAbilityListPoM.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListPoM[i], GuildStats_Shared_All.eHumanClasses.PriestOfMitra, true);
            }
            for (int i = 0; i < gHostileAbilityListBear.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListBear[i], GuildStats_Shared_All.eHumanClasses.BearShaman, true);
            }
            for (int i = 0; i < gHostileAbilityListGuardian.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListGuardian[i], GuildStats_Shared_All.eHumanClasses.Guardian, true);
            }
            for (int i = 0; i < gHostileAbilityListDarkTemplar.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListDarkTemplar[i], GuildStats_Shared_All.eHumanClasses.DarkTemplar, true);
            }
            for (int i = 0; i < gHostileAbilityListConq.Length; ++i)
            {
                EntityLists.gAbilityList.GetAbilityIndex(ref gHostileAbilityListConq[i], GuildStats_Shared_All.eHumanClasses.Conqueror, true);
            }
        }

        /// <summary>
        /// Maps log class text to the enum with exact, case-sensitive matching; the five multi-word
        /// classes accept both the spaced form and the joined form. Anything else, such as "Tempest
        /// of Set" with a lowercase "of", returns Unkown. A null argument matches no case and also
        /// returns Unkown rather than throwing.
        /// </summary>
        public static GuildStats_Shared_All.eHumanClasses GetHumanClassFromString(string ClassText)
        {
            switch(ClassText)
            {
                case "TempestOfSet":
                // Both spellings map to one value, and GetHumanClassName produces the spaced form.
                case "Tempest Of Set": return GuildStats_Shared_All.eHumanClasses.TempestOfSet;
                case "Bear Shaman":
                case "BearShaman": return GuildStats_Shared_All.eHumanClasses.BearShaman;
                case "Priest Of Mitra":
                case "PriestOfMitra": return GuildStats_Shared_All.eHumanClasses.PriestOfMitra;
                case "Assassin": return GuildStats_Shared_All.eHumanClasses.Assassin;
                case "Barbarian": return GuildStats_Shared_All.eHumanClasses.Barbarian;
                case "Ranger": return GuildStats_Shared_All.eHumanClasses.Ranger;
                case "Dark Templar":
                case "DarkTemplar": return GuildStats_Shared_All.eHumanClasses.DarkTemplar;
                case "Conqueror": return GuildStats_Shared_All.eHumanClasses.Conqueror;
                case "Guardian": return GuildStats_Shared_All.eHumanClasses.Guardian;
                case "Demonologist": return GuildStats_Shared_All.eHumanClasses.Demonologist;
                case "Herald Of Xotli":
                case "HeraldOfXotli": return GuildStats_Shared_All.eHumanClasses.HeraldOfXotli;
                case "Necromancer": return GuildStats_Shared_All.eHumanClasses.Necromancer;
                // Rogue, Mage and Cleric have no aura, pet or ability arrays in this class; this
                // mapping is the only place here that produces them.
                case "Rogue": return GuildStats_Shared_All.eHumanClasses.Rogue;
                case "Mage": return GuildStats_Shared_All.eHumanClasses.Mage;
                case "Cleric": return GuildStats_Shared_All.eHumanClasses.Cleric;
                default: return GuildStats_Shared_All.eHumanClasses.Unkown;
            }
        }

        /// <summary>
        /// Inverse of GetHumanClassFromString for display: the five multi-word classes get spaced
        /// names, and every other value uses its enum name. Worked: TempestOfSet gives "Tempest Of
        /// Set", which maps back to TempestOfSet; Conqueror gives "Conqueror" and back. Unkown
        /// gives "Unkown", which reaches the default branch there and again yields Unkown.
        /// </summary>
        public static string GetHumanClassName(GuildStats_Shared_All.eHumanClasses Class)
        {
            switch(Class)
            {
                case GuildStats_Shared_All.eHumanClasses.TempestOfSet: return "Tempest Of Set";
                case GuildStats_Shared_All.eHumanClasses.BearShaman: return "Bear Shaman";
                case GuildStats_Shared_All.eHumanClasses.PriestOfMitra: return "Priest Of Mitra";
                case GuildStats_Shared_All.eHumanClasses.DarkTemplar: return "Dark Templar";
                case GuildStats_Shared_All.eHumanClasses.HeraldOfXotli: return "Herald Of Xotli";
                // Enum ToString returns the member name, and a numeric value with no defined
                // member formats as its digits.
                default: return Class.ToString();
            }
        }

        /// <summary>
        /// Check if certain line from combat reports should be skipped for entity processing
        /// </summary>
        public static bool SkipLogLine(ref string Line, int LineHash)
        {
            // Line must be non-null, since EndsWith is called on it directly. LineHash must equal
            // Line.GetHashCode() from the same process, or the exact-message table below never
            // matches. Lines ending in a closing font tag, with or without a trailing period, are
            // discarded first, before any table lookup.
            if(Line.EndsWith("</font>.") || Line.EndsWith("</font>"))
            {
                return true;
            }
            // because IndexOf etc are slower
            if (Line.EndsWith(" Mastery Advancement.") || Line.EndsWith("Prowess Advancement."))
            {
                return true;
            }

            // Scans every table entry. The int comparison is cheap, and only on a hash match is
            // the full string compared. That second check stops a different line that happens to
            // share a hash from being skipped; on a mismatch the scan simply continues.
            for(int i = 0; i < gSkipLines.Length;++i)
            {
                if (gSkipLinesHashes[i] == LineHash)
                {
                    if (gSkipLines[i] == Line)
                        return true;
                }
            }

            // Reached when no suffix rule and no table entry matched, so the caller keeps the
            // line.
            return false;
        }
    }
}
