/*
 * Kinds of log action, stored as a byte with explicit values 1 to 37. No member has 0, so a
 * default stLogItem holds an unnamed action. stLogItem writes and reads this value as a byte, so
 * the numbers must stay fixed for saved text to parse the same way.
 */
namespace GuildStats_Shared_All
{
    public enum eActionType : byte
    {
        Error = 1,
        Damage = 2,
        Missed = 3,
        Dodged = 4,
        Resist = 5,
        Resurrect = 6,
        Heal = 7,
        XPOrSkillPoints = 8,
        SpellStolen = 9,
        Buff = 10,
        Debuff = 11,
        Parried = 12,
        Blocked = 13,
        Absorbed = 14,
        Interrupted = 15,
        Intercepted = 16,
        Died = 17,
        Cast = 18,
        LostMana = 19,
        LostStamina = 20,
        GainedMana = 21,
        GainedStamina = 22,
        EncounterStart = 23,
        EncounterEnd = 24,
        Dispel = 25,
        Summon = 26,
        BuffRemoved = 27,
        CastStart = 28,
        Shield = 29,
        Immune = 30,
        Evade = 31,
        DebuffRemoved = 32,
        RemoveLogItem = 33,
        Deflect = 34,
        DamageTransfer = 35,
        Threat = 36,
        Stunned = 37,
    }
}
