namespace PluginInterface
{
    // The host casts each of these enums to and from its own (eActionType, eEntityType,
    // eDamageType, eGame, eLanguageList, eHumanClasses) by number, so every member stands on the
    // number of the host value it means. Names that the host, the plugins and older plugins use
    // for one value are aliases of each other.

    /// <summary>
    /// The numbers of eActionType; 0 is no action. Members from 38 up have no host action.
    /// </summary>
    public enum ePluginActionType
    {
        None = 0,
        Unkown = None,
        General = None,

        Error = 1,

        Damage = 2,
        Normal = Damage,
        DamageDone = Damage,
        enDamage = Damage,

        Missed = 3,
        AttackMissed = Missed,

        Dodged = 4,

        Resist = 5,
        Resisted = Resist,

        Resurrect = 6,
        Resurrected = Resurrect,

        Heal = 7,
        Hitpoints = Heal,
        Healed = Heal,

        XPOrSkillPoints = 8,
        XPGained = XPOrSkillPoints,
        Academic = XPOrSkillPoints,

        SpellStolen = 9,

        Buff = 10,
        Enchant = Buff,

        Debuff = 11,

        Parried = 12,
        Ripostes = Parried,
        AttackParried = Parried,

        Blocked = 13,
        AttackBlocked = Blocked,

        Absorbed = 14,
        AllayDamage = Absorbed,

        Interrupted = 15,
        CrowdControlBreak = Interrupted,

        Intercepted = 16,

        Died = 17,
        Dead = Died,
        Killed = Died,
        OtherDied = Died,
        enDeath = Died,

        Cast = 18,

        LostMana = 19,
        PaidEnergy = LostMana,

        LostStamina = 20,

        GainedMana = 21,
        Power = GainedMana,
        Regeneration = GainedMana,

        GainedStamina = 22,
        EncounterStart = 23,
        EncounterEnd = 24,
        Dispel = 25,
        Summon = 26,

        BuffRemoved = 27,
        ExpiredBuff = BuffRemoved,

        CastStart = 28,
        StartCast = CastStart,

        Shield = 29,
        Shields = Shield,

        Immune = 30,

        Evade = 31,
        Evaded = Evade,
        AttackEvade = Evade,

        DebuffRemoved = 32,
        RemoveLogItem = 33,

        Deflect = 34,
        Reflected = Deflect,

        DamageTransfer = 35,

        Threat = 36,
        ThreatModifier = Threat,

        Stunned = 37,
        CrowdControl = Stunned,
        TemporarilyDisabled = Stunned,

        DeathMatch = 38,
        Unimplemented = 39,
        IdioticLine = Unimplemented,
        UnknownAttacker = 40,
        Disabled = 41,
        RemoveSensingTarget = 42,
        UpdateKillingStreak = 43,
        SiegeDamage = 44,
        VPUnlock = 45,
    }

    /// <summary>
    /// The numbers of eEntityType; NamedPet has no host type.
    /// </summary>
    public enum ePluginEntityType : byte
    {
        DoNotUseThis = 0,
        enAny = DoNotUseThis,

        Player = 2,
        enPlayer = Player,

        NPC = 3,
        enNPC = NPC,

        None = 4,
        Pet = 5,

        /// <summary>"Name(Owner)", an NPC that belongs to another entity</summary>
        ChildNPC = 8,

        NamedPet = 9,
    }

    /// <summary>
    /// The bits of eDamageType; None (0) is no type at all.
    /// </summary>
    [System.Flags]
    public enum ePluginDamageType : uint
    {
        None = 0,
        Unknown = 0x00000001,
        General = 0x00000002,
        Unholy = 0x00000020,
        Poison = 0x00000040,
        Holy = 0x00000080,
        Fire = 0x00000100,
        enNatureFire = Fire,
        Frost = 0x00000400,
        Electrical = 0x00000800,
        Shield = 0x00001000,
        Physical = 0x00008000,
    }

    /// <summary>
    /// The numbers of eGame.
    /// </summary>
    public enum ePlugineGame
    {
        AoC = 1,
        All = 3,
        enGInfiniteWarfare = All,
    }

    /// <summary>
    /// The numbers of eLanguageList.
    /// </summary>
    public enum ePluginLanguageList
    {
        German = 2,
    }

    /// <summary>
    /// The numbers of eHumanClasses.
    /// </summary>
    public enum ePluginHumanClasses
    {
        Unkown = 1,
    }

    public enum ePluginEventListen
    {
        enRealtime,
    }
}
