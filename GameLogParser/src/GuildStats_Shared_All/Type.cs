using System;
using GuildStats_Shared_All.Logs;

namespace GuildStats_Shared_All
{
    /// <summary>
    /// Per-run state for encounter detection, held as a value type, so a copy passed by value will
    /// not see changes made to the original.
    /// </summary>
    public struct stEncounterGenerationInfo
    {
        public Boolean LastEncounterWasForced;  // some checks are different if the last encounter was forced, if true it will be set back to false after the next encounter detection check has been run, a never forced encounter will end before a forced one is requested
        public bool IsRebuildingList; // when the cahe is being rebuilt encounters should not be added to the lists and consiquently not flush into the database either
    }

    /// <summary>
    /// Ability row as stored in SQL; SqlIndex is Int16, so there is room for at most 32767 positive
    /// indexes.
    /// </summary>
    public struct stSqlAbility
    {
        public string Name;
        public int NameHash;
        public eAbilityType AbilityType;
        public Int16 SqlIndex;
    }

    /// <summary>
    /// Human entity row; ServerID is Int16 while SqlIndex is int, so the two ranges differ.
    /// </summary>
    public struct stSqlEntityHuman
    {
        public string Name;
        public String UniqueID;
        public int NameHash;
        public Int16 ServerID;
        public int SqlIndex;
        public eHumanClasses Class;
    }

    /// <summary>
    /// One combat log row. Victim and Attacker are embedded structs, so assigning an item copies
    /// both of them.
    /// </summary>
    public struct stSqlLogItem
    {
        public DateTime LogTime;
        public stSqlEntityInfo Victim;
        public stSqlEntityInfo Attacker;
        /// <summary>
        /// The enum's default underlying type is int, which gives the 4 bytes noted here.
        /// </summary>
        public eActionType ActionType;  // Int 4
        public Int32 AbilityIndex;
        public Int32 ActionValue;
        /// <summary>
        /// eDamageType is declared as uint, so it is 4 bytes but unsigned; a value above 0x7FFFFFFF
        /// does not fit a signed column.
        /// </summary>
        public eDamageType DamageType; // Int 4
        public eExtraInfo ExtraInfo; // Int 4
        public Int32 EncounterID;
    }

    public enum eMsgTarget
    {
        Everyone,
        EveryoneBut,
        OnePerson
    }

    /// <summary>
    /// Chat message to clients. ClientID is read against MsgTarget, for example the one person
    /// meant by OnePerson or the one left out by EveryoneBut.
    /// </summary>
    public struct stMsgTxt
    {
        public string Msg;
        public eMsgTarget MsgTarget;
        public int ClientID;
    }

    public enum eLanguageList
    {
        Unkown,
        English,
        German,
        French,
        Spanish,
        Polish,
        Russian,
        NotEnglish,
    }

    /// <summary>
    /// Backed by a byte, so every member must stay in the range 0 to 255. New kinds go at the end
    /// so the existing numbers stay the same.
    /// </summary>
    public enum eEntityType : byte
    {
        Error = 0,          

        /// <summary>Self</summary>
        Self,   

        /// <summary> PC, Human that is not self or pet</summary>
        Human,  

        /// <summary> Mob that is not a boss </summary>
        NPC,    

        /// <summary> Things that are not a known humen , monster or environment </summary>
        None,   

        /// <summary> Pet of a human , if the human is the self it will show as a Human </summary>
        Pet,

        /// <summary> Boss Mob </summary>
        NPCBoss,

        /// <summary> Unkown Entity , insert something in Filter_Unkown to correct it</summary>
        Unkown,

        /// <summary> a boss that is part of another boss encounter. I call them sub-bosses</summary>
        NPCSubBoss
    }

    /// <summary>
    /// Entity kinds as stored in SQL. Only three values exist here, so the finer eEntityType kinds
    /// have to be folded into these.
    /// </summary>
    public enum eSqlEntityType
    {
        /// <summary>Damage done by damage done from Fall , complete environment</summary>
        None = 0,  

        /// <summary>PC that is not Self or Pet</summary>
        Human,     

        /// <summary>Mob that is not a boss</summary>
        NPC,   

    }

    /// <summary>
    /// Creature kinds as stored in SQL. Members get implicit numbers, so inserting one would shift
    /// every later stored value.
    /// </summary>
    public enum eSqlCreatureType
    {
        Unkown = 0,

        /// <summary>Mob that is not a boss</summary>
        NPC,     
        
       /// <summary>Boss Mob</summary>
        BossNPC,  

        /// <summary>Pet of a PC</summary>
        HumanPet,

        /// <summary>a boss that is part of another boss encounter, I call them sub-bosses</summary>
        SubBossNPC     
    }

    /// <summary>
    /// Numbering starts at 1 and each later member counts up implicitly. Games are grouped in
    /// blocks, and new classes go before NoClass or at the end, so stored numbers do not shift.
    /// </summary>
    public enum eHumanClasses
    {
        Unkown = 1 ,

        PriestOfMitra ,// AoC Human Classes start
        TempestOfSet,
        BearShaman,
        Guardian,
        Conqueror,
        DarkTemplar,
        Barbarian,
        Ranger,
        Assassin,
        Demonologist,
        Necromancer,
        HeraldOfXotli,

        Cleric,// Start Rift Humans + Monk + Warlock
        Warrior,
        Mage,
        Rogue,
        Druid,
        Hunter,
        Paladin,
        Priest,
        Shaman,
        Warlock,
        Monk,
        DeathKnight, // end

        JediGuardian, // SWTOR vanilla Jedi realize + Powertech (1)
        JediSentinel,
        Mercenary,
        Powertech,
        Sniper,
        JediShadow,
        JediSage, // end

        Scoundrel, // new ones unkown if the really only have 2(1) end
        Gunslinger,

        Vanguard, // SWTOR Outrage Expanison start
        Juggernaut,
        Marauder,
        Sorcerer, // SWTOR Outrage Expanison end

        NoClass,
    }

    /// <summary>
    /// Starts at 0 with implicit numbering. Subclass names can match eHumanClasses names, but the
    /// numeric values are unrelated.
    /// </summary>
    public enum eHumanSubClasses
    {
        // thats for Rift
        Beastmaster,
        Champion,
        Paladin,
        Paragon,
        Reaver,
        Riftblade,
        Vindicator,
        VoidKnight,
        Warlord,
        Purifier,
        Inquisitor,
        Sentinel,
        Justicar,
        Druid,
        Warden,
        Cabalist,
        Shaman,
        Templar,
        NightBlade,
        BladeDancer,
        RiftStalker,
        Bard,
        Marksman,
        Saboteur,
        Infiltrator,
        Elementalist,
        Warlock,
        Pyromancer,
        Stormcaller,
        Chloromancer,
        Archon,
        Dominator,
        Archmage
    }

    /// <summary>
    /// the things the plugin needs to talk about to the other clients
    /// </summary>
    public enum eMsgType
    {
        AddAbility,
        AddEntity,
        AddLogLine,
        AddEntityWithOwner,
        AddRaidMember,
        LogSyncClients,
        LogSyncName,
        IgnoreFillerMsg,
    }


    /// <summary>
    /// when this log line is replaced with Missed, Parried, Evaded or Failed
    /// the main thing is to not have them connected
    /// empty , critHit, lucky(50%dmg, -N/A), Glancing(-50%), Deflected, Absorbed, Crushing, Block(-25).
    /// parry , evade , missed , failed
    ///             
    ///          [Damage by Fall Unholy (16) [1] [OverDamage {OD}] ]
    ///         [ XX/XX CT is stunned for 1 Second. XX/XX Xxx/Xx falls down. XX/XX Xxx/Xx takes 1 Unholy damage by falling. ]
    /// </summary>
    [Flags]
    public enum eExtraInfo : int
    {
        None = 0,

        SyncedPlugins = 0x0002,  // create new log , if exists append plug-ins that are synced , if nesesary

        SyncedRemote = 0x0004,  

        /// <summary>
        /// This is the highest bit in use. Any new flag must take a bit that no other member uses,
        /// whether above this one or in one of the gaps.
        /// </summary>
        DuplicateChecked = 0x800000,  

        /// <summary> dealt damage Critical Hit: </summary> 
        CriticalHit = 0x0008,  

        /// <summary> 199% Damage deald form backstab</summary> 
        Overwhelming = 0x0010,

        /// <summary> -50% dmg</summary> 
        Glancing = 0x0020,    

        /// <summary> taken damage</summary> 
        OverDamage = 0x0080,

        /// <summary> Ignored, flag to help you remove known filler logs</summary> 
        Ignored = 0x0100,  

        /// <summary> -25% dmg</summary> 
        Deflected = 0x200,

        /// <summary> taken damage</summary> 
        Absorbed = 0x0400,

        /// <summary> taken damage</summary> 
        Crushing = 0x0800,

        /// <summary> taken damage</summary> 
        Leech = 0x1000,

        /// <summary> taken damage</summary> 
        Drain = 0x2000,

        /// <summary> healing gone to waste</summary> 
        OverHealing = 0x0040, 

        /// <summary> points gained</summary> 
        Skillpoints = 0x4000, 

        /// <summary> points gained</summary> 
        PVPXP = 0x8000,  // wont be used for anything

        /// <summary> points gained</summary> 
        XP = 0x10000, 

        /// <summary> points gained</summary> 
        FocusGainPoints = 0x20000, // only AoC

        /// <summary> points gained</summary> 
        FocusUsedPoints = 0x40000, // only AoC

        /// <summary> points gained</summary>
        RageGainPoints = 0x80000, 

        /// <summary> points gained</summary> 
        RageUsedPoints = 0x100000, // also used to log used force points and used dark side pts

        /// <summary> points gained</summary> 
        ForceGainPoints = 0x200000, // also used to log gained dark side pts

        /// <summary> points gained</summary>
        ForceUsedPoints = 0x400000,
    }

    /// <summary>
    /// Each member is a single bit, so a hit can carry several types at once, for example Frost |
    /// Magical = 0x10000400. Unkown and None are bits as well, not zero, so a value of 0 means no
    /// type at all.
    /// </summary>
    [Flags]
    public enum eDamageType : uint
    {
        Unkown     = 0x00000001,
        None       = 0x00000002,

        Slashing   = 0x00000004,// Physical // sharp, pointy (Weapon)
        Crushing   = 0x00000008,// Physical // fast, blunt  (Weapon)
        Piercing   = 0x00000010,// Physical // a hit with a projectile --- slow, pointy (Weapon) when Hunter or Runger     

        Unholy     = 0x00000020,// irreducible damge ---- Not a magical element
        Poison     = 0x00000040,// damage based on weapon

        Holy       = 0x00000080,// Magical          Life      orange     
        Fire       = 0x00000100,// Magical  Arcane  Energy    red          
        Drowning   = 0x00000200,// Magical          Water     yellow
        Frost      = 0x00000400,// Magical  Arcane  Kinetic   light blue     
        
        Electrical = 0x00000800,// Magical  Arcane  Kinetic   cyan/light deep blue green   

        Shield     = 0x00001000,// normal 3 dmg, no magic graph line

        Siege      = 0x00002000,// Siege

        FallDamage = 0x00004000,// Fall Damage

        // Magical damage pool
        Physical   = 0x00008000,// unkown weapon-damge environment
        Air        = 0x00010000,// Magical  Air      white
        Life       = 0x00020000,// Magical  Life     greed
        Water      = 0x00040000,// Magical  Water    blue
        Death      = 0x00080000,// Magical  Death    purple

        Earth      = 0x00100000,// Magical  Earth    blown
        
        Arcane      =0x00200000,// Magical           pink
        Nature      =0x00400000,// Magical  Life     deep green
        Shadow      =0x00800000,// Magical  Death    black
        Energy     = 0x01000000,// Magical  Arcane   purple

        Internal   = 0x02000000,// bleeding damage or internal damage
        Kinetic    = 0x04000000,// Magical           star
        Elemental  = 0x08000000,// Magical           shape
        Magical    = 0x10000000,// magical           circle
        Filth      = 0x20000000//  poison, bleeding, internal, toxic, diesease, unholy
    }

    /// <summary>
    /// basic only diffrent than Encountertype.Pve if it is a boss encounter
    /// </summary>
    public enum eEncounterType
    {
        Unkown = 0,
        Trash = 1,
        Boss = 2,
        BossKilled = 3,
        PVP = 4,
        NoneCombat = 5
    }

    /// <summary>
    /// The values are explicit and not ordered by game; WoW is 4 even though it comes after AnyGame
    /// at 3.
    /// </summary>
    public enum eGame
    {
        Error = 0,
        AoC = 1,
        Rift = 2,
        AnyGame = 3,
        WoW = 4,
        SWTOR = 5,
        SecretWorld = 6
    }
}
