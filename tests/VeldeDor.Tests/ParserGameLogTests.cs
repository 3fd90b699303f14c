/*
 * Runs each game's parser on a few hand-written log lines and checks the items it stores in a
 * LogStorage: their times, actions, entities, abilities, values and flags, and the top damage and
 * healing totals built from them. Every test goes through Parse, which resets the static entity
 * lists and the game's hashed lists, writes the lines to a temporary file with fixed file times,
 * runs the parser and returns the filled storage. Entity and ability names are read back through
 * the static EntityLists, so they only mean anything until the next Parse or ClearAllLists. Check
 * compares a storage against the shared expectations; the other tests assert their own items.
 */
using System;
using System.IO;
using System.Linq;
using GameLogParser;
using GameLogParser.AoC;
using GameLogParser.LogUtilities;
using GameLogParser.Parser;
using GameLogParser.Parser.Rift;
using GameLogParser.Parser.SecretWorld;
using GameLogParser.Parser.SWTOR;
using GameLogParser.Parser.UlfParser;
using GameLogParser.Parser.WoW;
using GameLogParser.Stats;
using GuildStats_Shared_All;
using Xunit;

namespace VeldeDor.Tests
{
    /// <summary>
    /// Each game's parser fed a few lines from a file named as the game names it, in a folder
    /// with '_' and '-' in its path, set up as MainWindow.SetActiveGame and
    /// UIParserUtil.GetCorrectParser do it.
    /// </summary>
    public class ParserGameLogTests
    {
        /// <summary>
        /// Player, when not null, is registered as an entity and becomes CurrentPlayer. The AoC and
        /// Secret World tests pass "Bob" because their lines say "Your" and "you"; the other games
        /// name every actor in the line and pass null.
        /// </summary>
        static LogStorage Parse(eGame Game, Func<iBaseParser> NewParser, string FileName, string Player, params string[] Lines)
        {
            // This static game setting stays set after Parse returns, so each test sets it again
            // through this call.
            DllSettings.Game = Game;
            // Clears every static list so entity indexes, abilities and the raid list hold only
            // what this parse adds; without it, names and stats from an earlier test would leak
            // into the checks.
            EntityLists.ClearAllLists();
            // Secret World has no case here, so no hashed lists are built for it.
            switch (Game)
            {
                case eGame.AoC: AoCStaticData.BuildHashedLists(); break;
                case eGame.Rift: RiftStaticData.BuildHashedLists(); break;
                case eGame.WoW: WoWStaticData.BuildHashedLists(); break;
                case eGame.SWTOR: GameLogParser.Parser.SWTor.SWTorStaticData.BuildHashedLists(); break;
            }
            LogStorage Storage = new LogStorage();
            Storage.SetActiveGame(Game);
            if (Player != null)
                Storage.CurrentPlayer = EntityLists.GetEntityInformation(ref Player, Player.GetHashCode(), true);

            // A new folder for each call, so no two parses share a file.
            string Dir = Path.Combine(Path.GetTempPath(), "vd_logs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            string File = Path.Combine(Dir, FileName);
            // A trailing newline ends the last line like the others; an empty entry in Lines
            // becomes a blank line in the file.
            System.IO.File.WriteAllText(File, string.Join("\n", Lines) + "\n");
            // Rift and WoW take the date from the file's times
            System.IO.File.SetLastWriteTime(File, new DateTime(2011, 3, 15, 12, 0, 0));
            // Both times are set to the same fixed day, so either one a parser reads gives that
            // day, while the time of day comes from each line.
            System.IO.File.SetLastAccessTime(File, new DateTime(2011, 3, 15, 12, 0, 0));

            // The factory gives each call a fresh parser. Its storage and file date have to be set
            // before ParseLog runs.
            iBaseParser Parser = NewParser();
            Parser.LogStorage = Storage;
            Parser.LogFileDate = ParserUtils.GetFileDate(File);
            // A failed parse stops the test here, before any items are checked.
            Assert.True(Parser.ParseLog(File));
            // The storage already holds the parsed items, so the file can be deleted before
            // returning.
            Directory.Delete(Dir, true);
            return Storage;
        }

        /// <summary>
        /// The first line's time, the damage and heal items as "Action Attacker>Victim Ability Value",
        /// and "Name value/total" of the top entity as MainWindow.GenerateTopXStats lists it.
        /// </summary>
        static void Check(LogStorage Storage, params string[] Expected)
        {
            // Every fixture that reaches Check starts at 20:15:01, so the first stored item must
            // carry both the file's day and that time.
            Assert.Equal(new DateTime(2011, 3, 15, 20, 15, 1), Storage.Logs[0].LogTime);
            // Only Damage and Heal items are compared, in order. Any other items a parser adds,
            // such as threat, do not affect this check.
            Assert.Equal(Expected, Storage.Logs.Where(x => x.ActionType == eActionType.Damage || x.ActionType == eActionType.Heal)
                .Select(x => x.ActionType + " " + EntityLists.GetEntityName(x.Attacker) + ">" + EntityLists.GetEntityName(x.Victim) + " " +
                    EntityLists.gAbilityList.GetAbilityName(x.AbilityNameIndex) + " " + x.ActionValue));
            foreach (eStatsSortMethod Method in new[] { eStatsSortMethod.DamageDone, eStatsSortMethod.HealingDone })
            {
                StatsGenTopX Stats = new StatsGenTopX();
                Stats.StatsType = Method;
                Stats.CurrentPlayer = Storage.CurrentPlayer;
                // Uses the raid list exactly as this parse built it.
                Stats.PartyList = EntityLists.gRaidList.ToArray();
                Stats.ParseLogs(Storage.Logs);
                // Bob is the only attacker and healer in these fixtures, so his value equals the
                // total: 100 + 150 = 250 for damage and 50 for healing.
                Assert.Equal(Method == eStatsSortMethod.DamageDone ? "Bob 250/250" : "Bob 50/50",
                    EntityLists.GetEntityName(Stats.List[0].EntInfo) + " " + Stats.List[0].Value + "/" + Stats.TotalValue);
            }
        }

        /// <summary>
        /// Shared by the AoC, Rift, SWTOR, WoW and multithreaded WoW tests, whose fixtures all
        /// describe two Fireball hits on Goblin and one Heal on Alice.
        /// </summary>
        static readonly string[] Fireball = { "Damage Bob>Goblin Fireball 100", "Damage Bob>Goblin Fireball 150", "Heal Bob>Alice Heal 50" };

        /// <summary>
        /// The second line carries both a critical hit and the "(Overwhelming)" note; AoCEnglish
        /// and UlfRoundTrip check those flags.
        /// </summary>
        static readonly string[] AoCLines = {
            "[20:15:01] Your Fireball hits Goblin for 100 fire damage.",
            "[20:15:02] Your Fireball critically hits Goblin for 150 fire damage. (Overwhelming)",
            "[20:15:03] Your Heal heals Alice for 50." };

        [Fact]
        public void AoCEnglish()
        {
            LogStorage Storage = Parse(eGame.AoC, () => new ParserAoCEnglish(), "CombatLog-2011-03-15_2015.txt", "Bob", AoCLines);
            Check(Storage, Fireball);
            // The mask keeps only the two flags under test, so other bits on the item, such as
            // DuplicateChecked, are ignored.
            Assert.Equal(eExtraInfo.CriticalHit | eExtraInfo.Overwhelming, Storage.Logs[1].ExtraInfo & (eExtraInfo.CriticalHit | eExtraInfo.Overwhelming));
        }

        [Fact]
        public void AoCPetLostManaOrStamina()
        {
            LogStorage Storage = Parse(eGame.AoC, () => new ParserAoCEnglish(), "CombatLog-2011-03-15_2015.txt", "Bob",
                "[20:15:01] Your Mutilator lost 50 mana.",
                "[20:15:02] Your Mutilator lost 60 stamina.",
                "[20:15:03] Alice's Mutilator lost 409 stamina.");
            Assert.Empty(Storage.BadLogStorage.List);
            // The ability names are compared as the parser stores them; the entities are not
            // compared.
            Assert.Equal(new[] { "LostMana Unkown mana loss 50", "LostStamina Unkown staimina 60", "LostStamina Unkown staimina 409" }, Storage.Logs
                .Select(x => x.ActionType + " " + EntityLists.gAbilityList.GetAbilityName(x.AbilityNameIndex) + " " + x.ActionValue));
        }

        /// <summary>"Your ... lost" where the name after "Your" is not a listed pet.</summary>
        [Fact]
        public void AoCNonPetLostStamina()
        {
            LogStorage Storage = Parse(eGame.AoC, () => new ParserAoCEnglish(), "CombatLog-2011-03-15_2015.txt", "Bob",
                "[20:15:01] Your Wolf lost 60 stamina.",
                "[20:15:02] Your Wolf lost 50 mana.");
            // A name after "Your" that is not a pet gives the same item shapes as the listed pet
            // above.
            Assert.Equal(new[] { "LostStamina Unkown staimina 60", "LostMana Unkown mana loss 50" }, Storage.Logs
                .Select(x => x.ActionType + " " + EntityLists.gAbilityList.GetAbilityName(x.AbilityNameIndex) + " " + x.ActionValue));
        }

        /// <summary>A parried move, an absorbed attack, a "healed" heal and a pet's heal of another player.</summary>
        [Fact]
        public void AoCParryAbsorbAndHeals()
        {
            LogStorage Storage = Parse(eGame.AoC, () => new ParserAoCEnglish(), "CombatLog-2011-03-15_2015.txt", "Bob",
                "[20:15:01] Your Fireball hits Goblin for 100 fire damage.",
                "[20:15:02] Goblin parried your attack move.",
                "[20:15:03] You absorbed 50 points from Goblin attack.",
                "[20:15:04] Your Heal healed Alice for 120.",
                "[20:15:05] Your Mutilator's Mend heals Alice for 30.");
            Assert.Empty(Storage.BadLogStorage.List);
            // A parry is stored with value 0 and the Goblin as attacker. The absorb puts Bob
            // first. The pet's heal is credited to "Mutilator (Bob)".
            Assert.Equal(new[] { "Damage Bob>Goblin 100", "Parried Goblin>Bob 0", "Absorbed Bob>Goblin 50", "Heal Bob>Alice 120", "Heal Mutilator (Bob)>Alice 30" },
                Storage.Logs.Select(x => x.ActionType + " " + EntityLists.GetEntityName(x.Attacker) + ">" + EntityLists.GetEntityName(x.Victim) + " " + x.ActionValue));
        }

        /// <summary>Saved as LogFileSaving does, loaded as GetCorrectParser loads a .zulf after a game change.</summary>
        [Fact]
        public void UlfRoundTrip()
        {
            // The round-trip "o" format keeps the full time. Names are resolved through the static
            // lists when Dump runs, so Saved has to be taken before ClearAllLists.
            Func<LogStorage, string[]> Dump = S => S.Logs.Select(x => string.Join(" ", x.LogTime.ToString("o"), x.ActionType, EntityLists.GetEntityName(x.Attacker),
                EntityLists.GetEntityName(x.Victim), EntityLists.gAbilityList.GetAbilityName(x.AbilityNameIndex), x.ActionValue, x.DamageType, x.ExtraInfo)).ToArray();
            LogStorage Parsed = Parse(eGame.AoC, () => new ParserAoCEnglish(), "CombatLog-2011-03-15_2015.txt", "Bob", AoCLines);
            string[] Saved = Dump(Parsed);
            string File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zulf");
            // Writes the storage as AoC English to a .zulf file, as File > Save Combat Log does.
            Assert.True(new LogWriterUlf(eGame.AoC, eLanguageList.English).WriteLogFile(File, Parsed));

            // With the lists empty, the loaded file has to bring its own entity and ability names;
            // the name checks below rely on that.
            EntityLists.ClearAllLists();
            LogStorage Loaded = new LogStorage();
            Loaded.SetActiveGame(eGame.AoC);
            // This parser is given no game or language; it reports the game it read through
            // GameParsed.
            CompressedULFParser Ulf = new CompressedULFParser();
            Ulf.LogStorage = Loaded;
            Assert.True(Ulf.ParseLog(File));
            System.IO.File.Delete(File);

            Assert.Equal(Saved, Dump(Loaded));
            // Saved[1] is the critical Overwhelming hit. The DuplicateChecked flag set during the
            // AoC parse is also written out and read back.
            Assert.EndsWith(" Fire CriticalHit, Overwhelming, DuplicateChecked", Saved[1]);
            // Loaded was never given a player, so Bob here must come from the file.
            Assert.Equal("Bob", EntityLists.GetEntityName(Loaded.CurrentPlayer));
            Assert.Equal(eGame.AoC, Ulf.GameParsed);
        }

        [Fact]
        public void Rift()
        {
            // Each line's bracketed fields carry the actor, the target, the amount and the
            // ability, and the text after the bracket repeats them.
            LogStorage Storage = Parse(eGame.Rift, () => new RiftParser(), "CombatLog.txt", null,
                "20:15:01: ( 3 , T=P#R=C#227009568756889439 , T=N#R=O#9223372041312757802 , T=X#R=X#0 , T=X#R=X#0 , Bob , Goblin , 100 , 8888 , Fireball ) Bob's Fireball hits Goblin for 100 Fire damage.",
                "20:15:02: ( 3 , T=P#R=C#227009568756889439 , T=N#R=O#9223372041312757802 , T=X#R=X#0 , T=X#R=X#0 , Bob , Goblin , 150 , 8888 , Fireball ) Bob's Fireball hits Goblin for 150 Fire damage.",
                "20:15:03: ( 5 , T=P#R=C#227009568756889439 , T=P#R=G#227009568756889440 , T=X#R=X#0 , T=X#R=X#0 , Bob , Alice , 50 , 9999 , Heal ) Bob's Heal heals Alice for 50.");
            Check(Storage, Fireball);
        }

        [Fact]
        public void SWTor()
        {
            // The heal line has 50 in parentheses and 25 in angle brackets; Check expects 50, so
            // the parenthesised amount is the one stored.
            LogStorage Storage = Parse(eGame.SWTOR, () => new SWTorParser(), "combat_2011-03-15_20_15_00_123456.txt", null,
                "[20:15:01.000] [@Bob] [Goblin {2816265890562048}] [Fireball {800000000000001}] [ApplyEffect {836045448945477}: Damage {836045448945501}] (100 energy {836045448940874}) <100>",
                "[20:15:02.000] [@Bob] [Goblin {2816265890562048}] [Fireball {800000000000001}] [ApplyEffect {836045448945477}: Damage {836045448945501}] (150* energy {836045448940874}) <150>",
                "[20:15:03.000] [@Bob] [@Alice] [Heal {800000000000002}] [ApplyEffect {836045448945477}: Heal {836045448945500}] (50) <25>");
            Check(Storage, Fireball);
        }

        /// <summary>An outcome or a critical star after the damage type id, as in the parser's sample lines.</summary>
        [Fact]
        public void SWTorOutcomeAndCriticalAfterTheDamageTypeId()
        {
            LogStorage Storage = Parse(eGame.SWTOR, () => new SWTorParser(), "combat_2011-03-15_20_15_00_123456.txt", null,
                "[20:15:01.000] [@Bob] [Goblin {2816265890562048}] [Fireball {800000000000001}] [ApplyEffect {836045448945477}: Damage {836045448945501}] (2722 elemental {836045448940875} -resist ~0) <0>",
                "[20:15:02.000] [@Bob] [Goblin {2816265890562048}] [Fireball {800000000000001}] [ApplyEffect {836045448945477}: Damage {836045448945501}] (150 energy {836045448940874}* ~150) <150>");
            // Threat items are left out. The "-resist" outcome becomes a Resist item without a
            // critical flag, and the star after the damage type id marks the second line as a
            // critical hit.
            Assert.Equal(new[] { "Resist None", "Damage CriticalHit" }, Storage.Logs.Where(x => x.ActionType != eActionType.Threat)
                .Select(x => x.ActionType + " " + (x.ExtraInfo & eExtraInfo.CriticalHit)));
        }

        [Fact]
        public void SecretWorld()
        {
            LogStorage Storage = Parse(eGame.SecretWorld, () => new SWLogParser(), "CombatLog-2011-03-15_2015.txt", "Bob",
                "[20:15:01] Your shotgun hits Goblin for 100 physical damage.",
                "[20:15:02] Your Piezon Bullets crits Goblin for 150 physical damage.",
                "[20:15:03] Your Blood Bait heals Alice for 50 points.");
            // The named "shotgun" hit is stored as "White damage". The "crits" line keeps its
            // ability name. "Blood Bait ... for 50 points" is stored under "Unkown heal".
            Check(Storage, "Damage Bob>Goblin White damage 100", "Damage Bob>Goblin Piezon Bullets 150", "Heal Bob>Alice Unkown heal 50");
        }

        /// <summary>
        /// Amounts followed by more words: a damage type, "damage", "points" or a note; a health
        /// tap heal, which keeps the parser's Unkown damage type, counts in the player's stats as
        /// healing only.
        /// </summary>
        [Fact]
        public void SecretWorldVerbHitWithDamageType()
        {
            LogStorage Storage = Parse(eGame.SecretWorld, () => new SWLogParser(), "CombatLog-2011-03-15_2015.txt", "Bob",
                "[20:15:01] Bob slashes Goblin for 853 slashing damage.",
                "[20:15:02] Your Violent Slashes hits you for 117 damage.",
                "[20:15:03] Your Viral Rounds pierces Goblin for 528 damage.",
                "[20:15:04] Your Blood Transfusion critically heals Alice for 959 (health tap).",
                "[20:15:05] Alice critically heals Bob for 959 (health tap).",
                "[20:15:06] Alice's Psychic Siphon heals Bob for 350 (gift).",
                "[20:15:07] Alice critically healed Bob for 2444 points.",
                "[20:15:08] Bob critically crushes Goblin for 3330 crushing damage.",
                "[20:15:09] You are healed for 239 (health tap).");
            Assert.Empty(Storage.BadLogStorage.List);
            // "You are healed" becomes a Bob>Bob heal with the ability "health tap" and damage
            // type Unkown. "Violent Slashes hits you" becomes a Bob>Bob hit with damage type None.
            Assert.Equal(new[] { "Damage Slashing Bob>Goblin White damage 853", "Damage None Bob>Bob Violent Slashes 117",
                "Damage Piercing Bob>Goblin Viral Rounds 528", "Heal None Bob>Alice Unkown heal 959", "Heal None Alice>Bob Unkown heal 959", "Heal None Bob>Bob Psychic Siphon 350",
                "Heal None Alice>Bob Unkown heal 2444", "Damage Crushing Bob>Goblin White damage 3330", "Heal Unkown Bob>Bob health tap 239" },
                Storage.Logs.Select(x => x.ActionType + " " + x.DamageType + " " + EntityLists.GetEntityName(x.Attacker) + ">" +
                EntityLists.GetEntityName(x.Victim) + " " + EntityLists.gAbilityList.GetAbilityName(x.AbilityNameIndex) + " " + x.ActionValue));
            var Logs = Storage.Logs;
            // Logs[0].Attacker is Bob, from the first line.
            StatsGenEntity Bob = new StatsGenEntity("Bob", Logs[0].Attacker);
            Bob.Parse(ref Logs);
            // TotalDmg is 4828 and includes the 117 self-hit. That hit has damage type None and
            // gets no DamageTypes entry, and neither does the health tap heal. TotalHeal is 959 +
            // 350 + 239 = 1548.
            Assert.Equal((853 + 117 + 528 + 3330, 959 + 350 + 239, "Slashing 853, Piercing 528, Crushing 3330"), (Bob.TotalDmg, Bob.TotalHeal,
                string.Join(", ", Bob.DamageTypes.Cast<StatsGenEntity.stAttackInformation>().Select(x => x.Name + " " + x.TotalDmg))));
        }

        /// <summary>Buffs that raise a target to a strength, given by another player or by the player.</summary>
        [Fact]
        public void SecretWorldStrengthBuffs()
        {
            LogStorage Storage = Parse(eGame.SecretWorld, () => new SWLogParser(), "CombatLog-2011-03-15_2015.txt", "Bob",
                "[20:15:01] Alice's Nanotech Boost increased Bob to strength 286.",
                "[20:15:02] Your Blood Transfusion increased your to strength 56.",
                "[20:15:03] Alice's Nanotech Boost added 25% with strength 10 to Bob.");
            Assert.Empty(Storage.BadLogStorage.List);
            // Only Buff items are compared. Each item's value is the strength number, so the
            // "added 25% with strength 10" line stores 10. "your" resolves to Bob.
            Assert.Equal(new[] { "Alice>Bob Nanotech Boost 286", "Bob>Bob Blood Transfusion 56", "Alice>Bob Nanotech Boost 10" },
                Storage.Logs.Where(x => x.ActionType == eActionType.Buff).Select(x => EntityLists.GetEntityName(x.Attacker) + ">" +
                EntityLists.GetEntityName(x.Victim) + " " + EntityLists.gAbilityList.GetAbilityName(x.AbilityNameIndex) + " " + x.ActionValue));
        }

        /// <summary>
        /// The lines carry month and day but no year, so the year comes from the file times set in
        /// Parse.
        /// </summary>
        static readonly string[] WoWLines = {
            "3/15 20:15:01.000  SPELL_DAMAGE,0x0100000000000001,\"Bob\",0x511,0x0,0xF130001234000001,\"Goblin\",0xa48,0x0,133,\"Fireball\",0x4,100,0,4,0,0,0,nil,nil,nil",
            "3/15 20:15:02.000  SPELL_DAMAGE,0x0100000000000001,\"Bob\",0x511,0x0,0xF130001234000001,\"Goblin\",0xa48,0x0,133,\"Fireball\",0x4,150,0,4,0,0,0,nil,nil,nil",
            "3/15 20:15:03.000  SPELL_HEAL,0x0100000000000001,\"Bob\",0x511,0x0,0x0100000000000002,\"Alice\",0x514,0x0,2061,\"Heal\",0x2,50,0,0,nil" };

        [Fact]
        public void WoW()
        {
            // An extra SWING_MISSED line with ABSORB. Check ignores the resulting Absorbed item,
            // so the assertion below looks at it separately.
            LogStorage Storage = Parse(eGame.WoW, () => new WoWLogParser(), "WoWCombatLog.txt", null,
                WoWLines.Concat(new[] { "3/15 20:15:04.000  SWING_MISSED,0xF130001234000001,\"Goblin\",0xa48,0x0100000000000001,\"Bob\",0x511,ABSORB,120" }).ToArray());
            Check(Storage, Fireball);
            // A nine-field miss: the eight-field layout plus the absorbed amount.
            Assert.Equal("Absorbed Goblin>Bob 120", Storage.Logs.Where(x => x.ActionType == eActionType.Absorbed).Select(x =>
                x.ActionType + " " + EntityLists.GetEntityName(x.Attacker) + ">" + EntityLists.GetEntityName(x.Victim) + " " + x.ActionValue).Single());
        }

        /// <summary>The window parses WoW through MultiThreadedParser, as FormMain.ParseFile does; a blank line does not end the file.</summary>
        [Fact]
        public void WoWMultiThreadedReadsPastABlankLine()
        {
            // MultiThreadedParser wraps the plain WoW parser. The empty entry puts a blank line
            // between the first Fireball and the second.
            LogStorage Storage = Parse(eGame.WoW, () => new MultiThreadedParser(new WoWLogParser()), "WoWCombatLog.txt", null,
                WoWLines[0], "", WoWLines[1], WoWLines[2]);
            Check(Storage, Fireball);
        }

        [Fact]
        public void WoWSwingDamageIsWhiteDamage()
        {
            // SWING_DAMAGE has no spell fields, so the item gets the generic white damage ability.
            LogStorage Storage = Parse(eGame.WoW, () => new WoWLogParser(), "WoWCombatLog.txt", null,
                "3/15 20:15:01.000  SWING_DAMAGE,0x0100000000000001,\"Bob\",0x511,0x0,0xF130001234000001,\"Goblin\",0xa48,0x0,100,0,1,0,0,0,nil,nil,nil");
            Assert.Equal("White damage", EntityLists.gAbilityList.GetAbilityName(Storage.Logs[0].AbilityNameIndex));
        }

        /// <summary>A first file with over 2000 unreadable lines among many good ones is read to its end.</summary>
        [Fact]
        public void WoWFirstFileWithManyFailedLinesIsReadToTheEnd()
        {
            // 300 good hits with values 1 to 300, then 2001 lines cut off after the source, then
            // the heal as the last line.
            string[] Lines = Enumerable.Range(1, 300).Select(i => WoWLines[0].Replace(",100,", "," + i + ","))
                .Concat(Enumerable.Repeat("3/15 20:15:02.000  SPELL_DAMAGE,0x0100000000000001", 2001)).Concat(new[] { WoWLines[2] }).ToArray();
            LogStorage Storage = Parse(eGame.WoW, () => new WoWLogParser(), "WoWCombatLog.txt", null, Lines);
            // The heal is the last line of the file, so finding it as the last stored item shows
            // reading went on past every failed line.
            Assert.Equal(eActionType.Heal, Storage.Logs.Last().ActionType);
        }
    }
}
