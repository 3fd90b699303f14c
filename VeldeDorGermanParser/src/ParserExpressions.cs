/*
 * Turns German combat-log message text into filled-in stPluginLogItem records. Each public static
 * DelegateParserExpression bundles a regular expression, a priority from the PRIO_ constants and a
 * private handler. When a pattern matches, its handler copies the named groups (attacker, target,
 * pet, cast, actionValue, damageType and so on) into the item, classifies names through
 * GermanParserPlugin.GetEntityType and GetDamageType, and returns the item. Wherever handlePet or
 * handlePetVictim is called, the handler hands over the item and carries on with the item it gets
 * back. Many messages fit several patterns, such as a generic 'X trifft Y' and a specific 'X
 * trifft Euch', and those expressions differ in their priority numbers. Outside state is read only
 * for one heal case, from an application setting and GermanParserPlugin.Instance.StrangerName.
 */
using System;
using System.Text.RegularExpressions;
using PluginInterface;
using VeldeDor.GermanParser.Properties;

namespace VeldeDor.GermanParser
{
	/// <summary>
	/// Holds only static members: the priority constants, two helper regexes, and for each message
	/// form one public expression field plus one private handler. A handler is reachable only
	/// through the MatchSuccessHandler delegate wrapped in its field, and every handler has the
	/// same four-parameter signature that delegate requires.
	/// </summary>
	public class ParserExpressions
	{
		/// <summary>
		/// Priority values handed to each DelegateParserExpression below. They fall into a low band
		/// (0 and 1), used mostly for patterns containing Ihr, Euch or Euer, and a high band (999
		/// to 1001) used for third-person patterns, so the two bands stay far apart.
		/// </summary>
		public const Int32 PRIO_EXPR_WITH_PRONOUN				= 0;
		/// <summary>
		/// 1 goes to player-addressed status texts (no mana, muted, no line of sight, target must
		/// be in front) and a few combat texts. The handlers for these mostly return the item
		/// unchanged; TargetImmuneYourSpell is the one that still sets ActionType Immune.
		/// </summary>
		public const Int32 PRIO_NONRELEVANT_WITH_PRONOUN_EXPR	= 1;
		/// <summary>
		/// 999 goes to the broad third-person patterns for buffs, debuffs, melee hits and spell
		/// damage or heals. 1000 covers the remaining third-person forms: combos, deaths, absorbs,
		/// heals in parentheses, misses, expired effects and mana or stamina changes.
		/// </summary>
		public const Int32 PRIO_HIGHRANKED_OTHER_EXPR			= 999;
		public const Int32 PRIO_OTHER_EXPR						= 1000;
		/// <summary>
		/// 1001 goes to status texts without a pronoun, such as out of range, cooldown and
		/// interruptions; every handler given this value returns the item unchanged.
		/// </summary>
		public const Int32 PRIO_NONRELEVANT_EXPR				= 1001;

		/// <summary>
		/// Matches the bracketed clock prefix at the very start of a raw line plus the space after
		/// it, and captures the time as 'timestamp'. Each part allows one or two digits, so
		/// '[11:35:42] ' gives '11:35:42' and '[9:5:3] ' fits too. No expression below includes
		/// this prefix, and the ones anchored with ^ only match text that begins with the message
		/// itself.
		/// </summary>
		public static Regex LogLine = new Regex(@"^\[(?<timestamp>(\d{1,2}:\d{1,2}:\d{1,2}))\] ");
		/// <summary>
		/// Finds second-person words anywhere in a string. There are no word boundaries and the
		/// match is case-sensitive, so 'Euren' is found through its 'Eure' prefix and 'Ihren'
		/// through 'Ihr', while a lower-case 'ihr' is not found.
		/// </summary>
		public static Regex ContainsPronouns = new Regex("Ihr|Euch|Euer|Eure|Eurer|Eurem|Eures");

		#region YouGetHealedByOvercomeTheOdds
		/// <summary>
		/// Matches a heal on the player by the spell named in the pattern. The spell name appears
		/// with no opening quote and with a double quote right after it (written as two quotes in
		/// the verbatim string), e.g. 'NPCTest1 heilt mit dem Zauber Überwindung der Hindernisse"
		/// 40 Eurer Trefferpunkte.' A text of that shape also fits YouGetHealedByOther, which has
		/// the same priority.
		/// </summary>
		public static DelegateParserExpression YouGetHealedByOvercomeTheOdds = new DelegateParserExpression(@"^(?<attacker>.+) heilt mit dem Zauber Überwindung der Hindernisse"" (?<actionValue>\d+) Eurer Trefferpunkte.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetHealedByOvercomeTheOddsHandler));
		/// <summary>
		/// Books the heal as the player healing themself: Attacker and Victim are both playerName,
		/// whatever name comes before 'heilt'. OtherCastsHealOnOtherHandler credits this spell to
		/// the one healed in the same way. If the digits exceed Int32.MaxValue, Int32.Parse throws
		/// OverflowException, which propagates out of the handler; the same holds for every handler
		/// that parses actionValue.
		/// </summary>
		private static stPluginLogItem YouGetHealedByOvercomeTheOddsHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Überwindung der Hindernisse";
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			// handlePet receives the item after Attacker and AttackerType are set, and its return
			// value replaces logItem. The CriticalHit and Victim assignments below are therefore
			// written onto whatever it returned.
			logItem = GermanParserPlugin.handlePet(logItem);

			// Critical detection scans the whole matched text rather than a group. Any 'kritisch'
			// in it, even inside the captured healer name, sets CriticalHit, and the fixed wording
			// of this pattern contains no such word.
			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGetDamage
		// Ihr erleidet 12 Punkte Schaden durch einen NPCTest2-Angriff
		public static DelegateParserExpression YouGetDamage = new DelegateParserExpression(@"Ihr erleidet (?<actionValue>\d+) Punkte Schaden durch einen (?<attacker>.+)-Angriff", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetDamageHandler));
		/// <summary>
		/// Books damage the player takes from a named attacker: 'Ihr erleidet 12 Punkte Schaden
		/// durch einen NPCTest2-Angriff' gives ActionValue 12, Attacker 'NPCTest2' and Victim
		/// playerName. The pattern has no ^, so anything may come before 'Ihr erleidet'. The
		/// attacker group is greedy and ends at the last '-Angriff'. CriticalHit and DamageType are
		/// not assigned here.
		/// </summary>
		private static stPluginLogItem YouGetDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String attacker = logTextMatch.Groups["attacker"].Value;

			logItem.AbilityName = "Damage";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			// GetEntityType classifies the captured name before handlePet sees the item. Victim
			// and VictimType are written after handlePet, so they replace any values it returned.
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}		
		#endregion

		#region YouGetFallDamage
		// [11:35:42] Ihr erleidet 45 Punkte Schaden durch Fallen.
		// [10:52:39] Ihr erleidet Sturzschaden (kritisch)
		public static DelegateParserExpression YouGetFallDamage = new DelegateParserExpression(@"^Ihr erleidet (?<actionValue>\d+) Punkte (?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden durch Fallen\.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetFallDamageHandler));
		/// <summary>
		/// The pattern requires a number before "Punkte" and the words "Schaden durch Fallen" with a
		/// period. The second sample line, which has no number, does not match.
		/// </summary>
		private static stPluginLogItem YouGetFallDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String krit = logTextMatch.Groups["krit"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			// Falling is booked as self-inflicted: Attacker and Victim are both playerName under
			// the fixed ability name 'Fallschaden', and handlePet is not called.
			logItem.AbilityName = "Fallschaden";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			// damageType is the optional single word between the number (or 'kritischen ') and
			// 'Schaden'. For '45 Punkte Schaden durch Fallen.' no such word exists, so the empty
			// string is passed to GetDamageType.
			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourPetCastDamage
		// [10:52:35] Der Zauber "Feuer schleudern" von Euer NPCTest1 fügt NPCTest2 38 Punkte Schaden zu.
		// [19:11:32] Der Zauber "Feuer schleudern" von Euer Feuriger Schatten 1 fügt NPCTest2 36 Punkte (kritischen) Schaden zu.
		public static DelegateParserExpression YourPetCastDamage = new DelegateParserExpression("^Der Zauber \"(?<cast>[^\"]+)\" von Euer Begleiter \"(?<pet>[^\"]+)\" fügt (?<target>.+) (?<actionValue>\\d+) Punkte (kritischen )?(?<damageType>[^ -]+)?[ -]?Schaden zu.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourPetCastDamageHandler));
		/// <summary>
		/// Books spell damage dealt by the player's pet. The spell comes from the first quoted
		/// string and the pet from the quoted name after 'Euer Begleiter'. The target group is
		/// greedy and ends at the last space before the amount, so a target name that ends in a
		/// number keeps that number. ActionValue is the number before 'Punkte'.
		/// </summary>
		private static stPluginLogItem YourPetCastDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String pet = logTextMatch.Groups["pet"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			// A pet is recorded as its name followed by the owner's name in parentheses, with no
			// space: pet 'Pet1' of player 'Spieler' becomes 'Pet1(Spieler)'. The other pet
			// handlers in this class build the same form, so a pet appears under one name whether
			// it acts or is acted on.
			logItem.Attacker = pet + "(" + playerName + ")";
			logItem.AttackerType = ePluginEntityType.Pet;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;

			// VictimType is set by GetEntityType before handlePetVictim runs, and the item that
			// handlePetVictim returns is the one handed back.
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherHitYourPet
		// [17:57:15] NPCTest1 trifft Euer Feuriger Schatten 3 und verursacht 26 Physischen Schaden.
		// [14:16:14] NPCTest2 trifft Euer Begleiter "Pet1" mit seiner Nebenhand und verursacht 44 Schaden.
		// [13:14:21] Nebenhandangriff von NPCTest2 trifft Euer Begleiter "Pet1" mit seiner Nebenhand und verursacht 22 Schaden.
		public static DelegateParserExpression OtherHitYourPet = new DelegateParserExpression("((Nebenhand von )|(Nebenhandangriff von ))?(?<attacker>.+) trifft Euer Begleiter \"(?<pet>[^\"]+)\"( mit seiner Nebenhand)? und verursacht (?<actionValue>\\d+) (kritischen )?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherHitYourPetHandler));
		/// <summary>
		/// Books a melee hit on the player's pet. The optional leading 'Nebenhand von ' or
		/// 'Nebenhandangriff von ' is consumed before the attacker group, so 'Nebenhandangriff von
		/// NPCTest2 trifft Euer Begleiter "Pet1" mit seiner Nebenhand und verursacht 22 Schaden'
		/// gives attacker 'NPCTest2' and ActionValue 22. The pattern is not anchored with ^.
		/// </summary>
		private static stPluginLogItem OtherHitYourPetHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String pet = logTextMatch.Groups["pet"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			// The ability is chosen by searching the whole matched text for 'Nebenhand', which
			// covers both the prefix and ' mit seiner Nebenhand'; a hit without either becomes
			// 'White Hit'. An attacker or pet name that contains 'Nebenhand' also selects
			// 'Nebenhand'.
			if (logTextMatch.Value.IndexOf("Nebenhand") > -1)
			{
				logItem.AbilityName = "Nebenhand";
			}
			else
			{
				logItem.AbilityName = "White Hit";
			}

			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			// The victim uses the pet(owner) form with the fixed type Pet; GetEntityType and
			// handlePetVictim are not consulted for it.
			logItem.Victim = pet + "(" + playerName + ")";
			logItem.VictimType = ePluginEntityType.Pet;

			return logItem;
		}
		#endregion

		#region YourPetGetHeal
		// [19:14:53] Der Zauber "Überwindung der Hindernisse" von Feuriger Schatten 3 heilt 12 Punkte Schaden von Euer Feuriger Schatten 1.
		// [11:25:04] Der Zauber "Heilung" von Zielübungspuppe heilt 24 Punkte Schaden von Eurer Nummer 1 Begleiter "SpielerzaunPet1".
		public static DelegateParserExpression YourPetGetHeal = new DelegateParserExpression("^Der Zauber \"(?<cast>[^\"]+)\" von (?<attacker>.+) heilt (?<actionValue>\\d+) Punkte Schaden von Euer Begleiter \"(?<pet>[^\"]+)\".", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourPetGetHealHandler));
		/// <summary>
		/// Books a spell heal that lands on the player's pet. The healer is whatever stands between
		/// 'von ' and ' heilt': a heal of 24 from 'Zielübungspuppe' gives Attacker
		/// 'Zielübungspuppe', ActionValue 24 and Victim pet(playerName). The pattern ends in an
		/// unescaped '.', which requires one more character of any kind after the closing quote of
		/// the pet name.
		/// </summary>
		private static stPluginLogItem YourPetGetHealHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String pet = logTextMatch.Groups["pet"].Value;
			String attacker = logTextMatch.Groups["attacker"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			// In this handler handlePet runs before AttackerType is assigned, so it sees the
			// AttackerType the item arrived with. Any AttackerType it returns is then replaced by
			// the GetEntityType result on the next line.
			logItem = GermanParserPlugin.handlePet(logItem);
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			// This pattern contains no critical wording, so CriticalHit becomes true only when
			// 'kritisch' occurs inside the captured spell or healer name.
			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.Victim = pet + "(" + playerName + ")";
			logItem.VictimType = ePluginEntityType.Pet;

			return logItem;
		}
		#endregion

		#region YourPetHealsOther
		// [19:13:33] Euer Begleiter Feuriger Schatten 1 heilt Ihr (31).
		// [19:18:00] Euer Begleiter "Feuriger Schatten 2" heilt Zielübungspuppe (31).
		public static DelegateParserExpression YourPetHealsOther = new DelegateParserExpression("^Euer Begleiter \"(?<pet>[^\"]+)\" heilt (?<target>.+) \\((?<actionValue>\\d+)\\).", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourPetHealsOtherHandler));
		/// <summary>
		/// Books a heal by the player's pet in the form 'Euer Begleiter "name" heilt target
		/// (amount).'. The amount must be in parentheses, and the greedy target ends at the last '
		/// (' that is followed by digits and ')'. AbilityName is the fixed 'Heal' because this form
		/// names no spell.
		/// </summary>
		private static stPluginLogItem YourPetHealsOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String pet = logTextMatch.Groups["pet"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Heal";
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = pet + "(" + playerName + ")";
			logItem.AttackerType = ePluginEntityType.Pet;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YourPetCastsHealOnOther
		// [19:14:53] Der Zauber "Überwindung der Hindernisse" von Feuriger Schatten 3 heilt 12 Punkte Schaden von Euer Feuriger Schatten 1.
		// [12:17:17] Der Zauber "SpielerzaunPet1Heil" von Euer SpielerzaunPet1 heilt 120 Punkte Schaden von NPCTest2.
		public static DelegateParserExpression YourPetCastsHealOnOther = new DelegateParserExpression("^Der Zauber \"(?<cast>[^\"]+)\" von Euer Begleiter \"(?<pet>[^\"]+)\" heilt (?<actionValue>\\d+) Punkte Schaden von (?<target>.+)\\.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourPetCastsHealOnOtherHandler));
		/// <summary>
		/// Books a named heal spell cast by the player's pet on any target. The target runs to the
		/// last literal period, which this pattern escapes: '... von Euer Begleiter "P" heilt 120
		/// Punkte Schaden von NPCTest2.' gives target 'NPCTest2' and ActionValue 120. Such a text
		/// also fits OtherCastsHealOnOther with attacker 'Euer Begleiter "P"', which has
		/// PRIO_HIGHRANKED_OTHER_EXPR instead of 0.
		/// </summary>
		private static stPluginLogItem YourPetCastsHealOnOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String pet = logTextMatch.Groups["pet"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = pet + "(" + playerName + ")";
			logItem.AttackerType = ePluginEntityType.Pet;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YouGetHealedByOther
		// [13:37:48] NPCTest1 heilt mit dem Zauber "Heilung" 120 Eurer Trefferpunkte
		public static DelegateParserExpression YouGetHealedByOther = new DelegateParserExpression("^(?<attacker>.+) heilt mit dem Zauber (?<cast>[^\"]+)\" (?<actionValue>\\d+) Eurer Trefferpunkte.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetHealedByOtherHandler));
		/// <summary>
		/// Books a named heal the player receives. The healer is the text before ' heilt mit dem
		/// Zauber ', the spell is the run of non-quote characters that ends at the double quote
		/// before the amount, and Victim is playerName. The healer is classified with GetEntityType
		/// before handlePet, and the fixed player victim is written afterwards.
		/// </summary>
		private static stPluginLogItem YouGetHealedByOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String cast = logTextMatch.Groups["cast"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);
			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourShieldHitsOther
		// [18:46:17] Euer Schild trifft NPCTest1 und verursacht 15 Physischen Schaden.
		// [18:46:17] Euer Schild trifft NPCTest2 und verursacht 19 Physischen Schaden.
		public static DelegateParserExpression YourShieldHitsOther = new DelegateParserExpression("^Euer Schild trifft (?<target>.+) und verursacht (?<actionValue>\\d+) (?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourShieldHitsOtherHandler));
		/// <summary>
		/// Books shield damage by the player under 'Schild', with the damage type taken from the
		/// optional word before 'Schaden': '... und verursacht 15 Physischen Schaden.' gives
		/// ActionValue 15 and damageType 'Physischen'. The pattern does not require a period, so
		/// 'Euer Schild trifft Eisendolch und verursacht 23 Schaden.' fits both here and
		/// YouMakeShieldDamage, both at priority 0. The two handlers book it differently: 'Schild'
		/// with GetDamageType here, 'White Hit' with ePluginDamageType.Shield there.
		/// </summary>
		private static stPluginLogItem YourShieldHitsOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String krit = logTextMatch.Groups["krit"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;

			logItem.AbilityName = "Schild";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);

			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YourComboHitOther
		// [11:14:40] Eure Kombination "DoubleDamageTrigger" trifft NPCTest1 und verursacht 6 Physischen Schaden.
		// [12:19:19] Eure Kombination "SpielerzaunPet1Proc" trifft Zielübungspuppe und verursacht 11 Schaden.
		public static DelegateParserExpression YourComboHitOther = new DelegateParserExpression("^Eure Kombination \"(?<combo>[^\"]+)\" trifft (?<target>.+) und verursacht (?<actionValue>\\d+) (?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourComboHitOtherHandler));
		/// <summary>
		/// Books damage from one of the player's combinations, using the quoted combo name as
		/// AbilityName, the player as Attacker and the target as Victim. '... trifft
		/// Zielübungspuppe und verursacht 11 Schaden.' leaves damageType empty, while '... 6
		/// Physischen Schaden.' gives 'Physischen'. handlePet is not called because the attacker is
		/// fixed.
		/// </summary>
		private static stPluginLogItem YourComboHitOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String combo = logTextMatch.Groups["combo"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String krit = logTextMatch.Groups["krit"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;

			logItem.AbilityName = combo;
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);

			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YouAttackedByCombo
		// [11:12:06] Die Kombination "DoubleDamageProc" von NPCTest1 fügt Euch 12 Physischen Schaden zu.
		public static DelegateParserExpression YouAttackedByCombo = new DelegateParserExpression("^Die Kombination \"(?<combo>[^\"]+)\" von (?<attacker>.+) fügt Euch (?<actionValue>\\d+) (Punkte )?(?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden zu", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouAttackedByComboHandler));
		/// <summary>
		/// Books combo damage against the player. 'Punkte ' and 'kritischen ' are both optional, so
		/// '... fügt Euch 12 Physischen Schaden zu' and '... fügt Euch 12 Punkte kritischen Schaden
		/// zu' both fit, each giving ActionValue 12, and the second sets CriticalHit. The same
		/// texts fit ComboAttack with target 'Euch'; this expression has priority 0 against
		/// PRIO_OTHER_EXPR there.
		/// </summary>
		private static stPluginLogItem YouAttackedByComboHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String combo = logTextMatch.Groups["combo"].Value;
			String attacker = logTextMatch.Groups["attacker"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			logItem.AbilityName = combo;
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region OtherHitYou
		// [18:46:17] Grükk trifft Euch und verursacht 29 Physischen Schaden.
		// [18:47:33] Nebenhand von NPCTest2 trifft Euch mit seiner Nebenhand und verursacht 11 Schaden
		// [17:37:10] Nebenhandangriff von Eisendolch trifft Euch mit seiner Nebenhand und verursacht 18 Schaden
		public static DelegateParserExpression OtherHitYou = new DelegateParserExpression("((Nebenhand von )|(Nebenhandangriff von ))?(?<attacker>.+) trifft Euch( mit seiner Nebenhand)? und verursacht (?<actionValue>\\d+) (kritischen )?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherHitYouHandler));
		/// <summary>
		/// Books a melee hit on the player, with the same optional Nebenhand prefix and ' mit
		/// seiner Nebenhand' suffix as OtherHitYourPet. 'Grükk trifft Euch und verursacht 29
		/// Physischen Schaden.' gives Attacker 'Grükk', ActionValue 29, damageType 'Physischen' and
		/// AbilityName 'White Hit'. OtherHitOther fits the same text with target 'Euch', at
		/// PRIO_HIGHRANKED_OTHER_EXPR.
		/// </summary>
		private static stPluginLogItem OtherHitYouHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			if (logTextMatch.Value.IndexOf("Nebenhand") > -1)
			{
				logItem.AbilityName = "Nebenhand";
			}
			else
			{
				logItem.AbilityName = "White Hit";
			}

			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourOffHandHitsOther
		/// <summary>
		/// Matches the player's off-hand hit. It has no ^ and no damage-type or critical wording,
		/// only 'N Schaden' followed by any one character.
		/// </summary>
		public static DelegateParserExpression YourOffHandHitsOther = new DelegateParserExpression("Eure Nebenhand trifft (?<target>.+) und verursacht (?<actionValue>\\d+) Schaden.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourOffHandHitsOtherHandler));
		private static stPluginLogItem YourOffHandHitsOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			// Every text this pattern matches contains 'Eure Nebenhand', so the search succeeds
			// and AbilityName becomes 'Nebenhand'.
			if (logTextMatch.Value.IndexOf("Nebenhand") > -1)
			{
				logItem.AbilityName = "Nebenhand";
			}
			else
			{
				logItem.AbilityName = "White Hit";
			}

			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherBuffsYou
		/// <summary>
		/// Matches 'X wirkt B auf Euch'. Both groups are greedy, so the attacker runs to the last '
		/// wirkt ' that still leaves a buff before ' auf Euch'. 'NPCTest1 wirkt Kraft auf Euch'
		/// gives attacker 'NPCTest1' and buff 'Kraft'.
		/// </summary>
		public static DelegateParserExpression OtherBuffsYou = new DelegateParserExpression("^(?<attacker>.+) wirkt (?<buff>.+) auf Euch", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherBuffsYouHandler));
		/// <summary>
		/// Books a buff from someone else on the player as Enchant, with no ActionValue.
		/// OtherBuffsSelf also fits such a text, with buff 'Kraft auf Euch', because its lookahead
		/// only rules out 'auf' directly after 'wirkt'; this expression has priority 0 against its
		/// 999.
		/// </summary>
		private static stPluginLogItem OtherBuffsYouHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String buff = logTextMatch.Groups["buff"].Value;

			logItem.AbilityName = buff;
			logItem.ActionType = ePluginActionType.Enchant;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGetDebuffed
		// [02:05:02] NPCTest1 belegt Euch mit Sarech-Doppelseherlied.
		public static DelegateParserExpression YouGetDebuffed = new DelegateParserExpression("^(?<attacker>.+) belegt Euch mit (?<debuff>.+)", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetDebuffedHandler));
		/// <summary>
		/// Books a debuff placed on the player as Debuff. The debuff group runs to the end of the
		/// line, so a trailing period stays in AbilityName ('Sarech-Doppelseherlied.').
		/// OtherDebuffOther also fits such a text with target 'Euch', at priority 999.
		/// </summary>
		private static stPluginLogItem YouGetDebuffedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String debuff = logTextMatch.Groups["debuff"].Value;

			logItem.AbilityName = debuff;
			logItem.ActionType = ePluginActionType.Debuff;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourCastHealsYou
		// [16:36:49] Euer Zauber "Konservieren" heilt Euch für 47 Eurer Trefferpunkte
		public static DelegateParserExpression YourCastHealsYou = new DelegateParserExpression("^Euer Zauber \"(?<cast>[^\"]+)\" heilt Euch für (?<actionValue>\\d+) Eurer Trefferpunkte", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourCastHealsYouHandler));
		/// <summary>
		/// Books a self-heal from one of the player's spells in the form 'Euer Zauber "X" heilt
		/// Euch für N Eurer Trefferpunkte'. Attacker and Victim are both playerName, and there is
		/// no pet handling or critical check.
		/// </summary>
		private static stPluginLogItem YourCastHealsYouHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourCastHealsYou2
		// [18:52:19] Euer Zauber "Heilung" heilt 22 Eurer Trefferpunkte
		public static DelegateParserExpression YourCastHealsYou2 = new DelegateParserExpression("^Euer Zauber \"(?<cast>[^\"]+)\" heilt (?<actionValue>\\d+) Eurer Trefferpunkte", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourCastHealsYou2Handler));
		/// <summary>
		/// Books the same way as YourCastHealsYou, for the form without 'Euch für': 'Euer Zauber
		/// "Heilung" heilt 22 Eurer Trefferpunkte' gives cast 'Heilung' and ActionValue 22. Because
		/// the digits must follow 'heilt ' directly, the 'Euch für' form cannot fit here.
		/// </summary>
		private static stPluginLogItem YourCastHealsYou2Handler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourCastHealsTarget
		// [18:56:54] Euer Zauber "Heilung des schwachen Sarech" heilt 12 Punkte von #2s.
		public static DelegateParserExpression YourCastHealsTarget = new DelegateParserExpression("^Euer Zauber \"(?<cast>[^\"]+)\" heilt (?<actionValue>\\d+) Punkte von #%1s.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourCastHealsTargetHandler));
		/// <summary>
		/// Books a heal from the player's spell whose text has the literal characters '#%1s' after
		/// 'von '; the pattern has no target group. The same text also fits YourCastHealsUnknown
		/// with target '#%1s', and both are at priority 0.
		/// </summary>
		private static stPluginLogItem YourCastHealsTargetHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			//The player name here is a stranger name stripped
			if (Settings.Default.HealingDoneFix)
			{
				// When the application setting checked just above is true, the receiver is booked
				// under the fixed name 'Unknown'.
				logItem.Victim = "Unknown";
			}
			else
			{
				// Otherwise the receiver is whatever GermanParserPlugin.Instance.StrangerName
				// holds when the line is parsed; the victim type is Player in both branches.
				logItem.Victim = GermanParserPlugin.Instance.StrangerName;
			}
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourCastHealsUnknown
		// [17:25:46] Euer Zauber "Halt den Tribut" heilt 176 Punkte von NPCTest2.
		public static DelegateParserExpression YourCastHealsUnknown = new DelegateParserExpression("^Euer Zauber \"(?<cast>[^\"]+)\" heilt (?<actionValue>\\d+) Punkte von (?<target>.+)\\.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourCastHealsUnknownHandler));
		/// <summary>
		/// Books a heal from the player's spell on a named target: '... heilt 176 Punkte von
		/// NPCTest2.' gives target 'NPCTest2' and ActionValue 176. The target is greedy up to the
		/// last literal period. handlePetVictim is not called here, so the victim keeps the
		/// GetEntityType classification.
		/// </summary>
		private static stPluginLogItem YourCastHealsUnknownHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String target = logTextMatch.Groups["target"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);

			return logItem;
		}
		#endregion

		#region YourCastDamageOther
		// [13:49:23] Euer Zauber "Auslöser" trifft Novakid-Hermit und verursacht 18 Schaden durch Nova.
		public static DelegateParserExpression YourCastDamageOther = new DelegateParserExpression("^Euer Zauber \"(?<cast>[^\"]+)\" trifft (?<target>.+) und verursacht (?<actionValue>\\d+) (?<krit>(kritischen ))?Schaden durch (?<damageType>.+).", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourCastDamageOtherHandler));
		/// <summary>
		/// Books damage from the player's spell, with the damage type taken from the words after
		/// 'Schaden durch'. damageType is greedy, and the final pattern '.' needs one character of
		/// any kind, so '... 18 Schaden durch Nova.' gives 'Nova'. If nothing followed 'Nova', the
		/// 'a' would be taken by that dot and damageType would be 'Nov'.
		/// </summary>
		private static stPluginLogItem YourCastDamageOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;

			// A target of exactly 'Ihr' marks the item IdioticLine and returns at once, before
			// Int32.Parse runs. AbilityName, ActionValue, Attacker and Victim stay as they came
			// in. IdioticLine1 matches the non-critical form of such texts at priority 1.
			if (target == "Ihr")
			{
				logItem.ActionType = ePluginActionType.IdioticLine;
				return logItem;
			}

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;
			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.Victim = target;

			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YouGetBuff
		// [02:04:59] Ihr bekommt Kraft des Mächtigen.
		public static DelegateParserExpression YouGetBuff = new DelegateParserExpression("^Ihr bekommt(?! \\d+) (?<enchant>.+)", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetBuffHandler));
		/// <summary>
		/// Books a buff the player receives, with the player on both sides. The lookahead after
		/// 'bekommt' rejects a space followed by digits, so 'Ihr bekommt 1 Ausdauer.' is left to
		/// YouGainedStamina. 'Ihr bekommt Kraft des Mächtigen.' gives AbilityName 'Kraft des
		/// Mächtigen.', period included, because the group runs to the end of the line.
		/// </summary>
		private static stPluginLogItem YouGetBuffHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String enchant = logTextMatch.Groups["enchant"].Value;

			logItem.AbilityName = enchant;
			logItem.ActionType = ePluginActionType.Enchant;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouDebuffOther
		// [18:46:17] Ihr belegt Grükk mit Grükks wilder Zorn.
		public static DelegateParserExpression YouDebuffOther = new DelegateParserExpression("^Ihr belegt (?<target>.+) mit (?<debuff>.+)", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouDebuffOtherHandler));
		/// <summary>
		/// Books a debuff that the player places on a target, with ActionType Enchant. The target
		/// is greedy up to the last ' mit ', so 'Ihr belegt Grükk mit Grükks wilder Zorn.' gives
		/// target 'Grükk' and debuff 'Grükks wilder Zorn.'. The same text fits OtherDebuffOther
		/// with attacker 'Ihr', at priority 999.
		/// </summary>
		private static stPluginLogItem YouDebuffOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String debuff = logTextMatch.Groups["debuff"].Value;

			logItem.AbilityName = debuff;
			logItem.ActionType = ePluginActionType.Enchant;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YouHitOther
		public static DelegateParserExpression YouHitOther = new DelegateParserExpression("^Ihr trefft (?<target>.+) und verursacht (?<actionValue>\\d+) (?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouHitOtherHandler));
		/// <summary>
		/// Books the player's melee hit as 'White Hit'. 'Ihr trefft NPCTest1 und verursacht 30
		/// kritischen Physischen Schaden' gives krit 'kritischen ', damageType 'Physischen',
		/// ActionValue 30 and CriticalHit true. The verb form 'trefft' keeps these texts out of the
		/// 'trifft' patterns.
		/// </summary>
		private static stPluginLogItem YouHitOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String krit = logTextMatch.Groups["krit"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;

			logItem.AbilityName = "White Hit";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YouMakeShieldDamage
		// [16:40:49] Euer Schild trifft Eisendolch und verursacht 23 Schaden.
		public static DelegateParserExpression YouMakeShieldDamage = new DelegateParserExpression("^Euer Schild trifft (?<target>.+) und verursacht (?<actionValue>\\d+) Schaden.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouMakeShieldDamageHandler));
		/// <summary>
		/// Books plain shield damage by the player as 'White Hit', with DamageType fixed to
		/// ePluginDamageType.Shield. The pattern allows only 'N Schaden' plus one character, so
		/// shield lines that name a damage type fit only YourShieldHitsOther.
		/// </summary>
		private static stPluginLogItem YouMakeShieldDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "White Hit";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = ePluginDamageType.Shield;

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YouGetShieldDamage
		// [16:40:49] NPCTest1 fügt Euch mit seinem Schild 3 Schaden zu
		public static DelegateParserExpression YouGetShieldDamage = new DelegateParserExpression("^(?<attacker>.+) fügt Euch mit seinem Schild (?<actionValue>\\d+) Schaden zu", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetShieldDamageHandler));
		/// <summary>
		/// Books shield damage the player receives: 'NPCTest1 fügt Euch mit seinem Schild 3 Schaden
		/// zu' gives Attacker 'NPCTest1', ActionValue 3, AbilityName 'Schild' and DamageType
		/// Shield. handlePet is not called, so the attacker keeps its GetEntityType classification.
		/// </summary>
		private static stPluginLogItem YouGetShieldDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Schild";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = ePluginDamageType.Shield;

			//The players name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGainXP
		//Ihr habt 3491 EP erhalten!
		public static DelegateParserExpression YouGainXP = new DelegateParserExpression("^Ihr habt (?<actionValue>\\d+) EP erhalten!", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainXPHandler));
		/// <summary>
		/// Sets only ActionType and ActionValue; Attacker, Victim and AbilityName keep their
		/// incoming values. 'Ihr habt 3491 EP erhalten!' gives 3491. The pattern needs 'EP
		/// erhalten!' right after the number, so the 'EP für Euren ...' forms go to the ability and
		/// mastership expressions.
		/// </summary>
		private static stPluginLogItem YouGainXPHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.ActionType = ePluginActionType.XPGained;
			logItem.ActionValue = Int32.Parse(actionValue);

			return logItem;
		}		
		#endregion

		#region YouGainPvpXP
		//[14:20:18] Ihr habt 0 PvP-EP gewonnen.
		public static DelegateParserExpression YouGainPvpXP = new DelegateParserExpression("^Ihr habt (?<actionValue>\\d+) PvP-EP gewonnen.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainPvpXPHandler));
		/// <summary>
		/// Books PvP experience as XPGained under 'PvP XP', with the player on both sides. '0
		/// PvP-EP' still produces an item, with ActionValue 0.
		/// </summary>
		private static stPluginLogItem YouGainPvpXPHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "PvP XP";
			logItem.ActionType = ePluginActionType.XPGained;
			logItem.ActionValue = Int32.Parse(actionValue);

			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouStartCast
		/// <summary>
		/// Matches the start of a cast, with the spell name in single quotes. The effect group is
		/// greedy and ends at the last quote that comes before ' zu wirken'.
		/// </summary>
		public static DelegateParserExpression YouStartCast = new DelegateParserExpression("^Ihr beginnt, '(?<effect>.+)' zu wirken.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouStartCastHandler));
		/// <summary>
		/// Books the cast start as StartCast on the player. YouStartCastSuccessfulHandler fills the
		/// same fields the same way, so the two message forms produce identical items for the same
		/// spell.
		/// </summary>
		private static stPluginLogItem YouStartCastHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String effect = logTextMatch.Groups["effect"].Value;

			logItem.AbilityName = effect;
			logItem.ActionType = ePluginActionType.StartCast;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouStartCastSuccessful
		//Ihr habt erfolgreich den Zauber 'Fliegen' gewirkt.
		public static DelegateParserExpression YouStartCastSuccessful = new DelegateParserExpression("^Ihr habt erfolgreich den Zauber '(?<effect>.+)' gewirkt.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouStartCastSuccessfulHandler));
		private static stPluginLogItem YouStartCastSuccessfulHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String effect = logTextMatch.Groups["effect"].Value;

			logItem.AbilityName = effect;
			logItem.ActionType = ePluginActionType.StartCast;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGetHeal
		// [17:57:12] Ihr werdet geheilt (31).
		public static DelegateParserExpression YouGetHeal = new DelegateParserExpression("^Ihr werdet geheilt \\((?<actionValue>\\d+)\\).", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGetHealHandler));
		/// <summary>
		/// Books an unnamed heal on the player: 'Ihr werdet geheilt (31).' gives ActionValue 31
		/// under 'Heal'. The text names no healer, and playerName fills both sides.
		/// </summary>
		private static stPluginLogItem YouGetHealHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Heal";
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouLostMana
		// [04:33:10] Ihr verliert 185 Mana.
		public static DelegateParserExpression YouLostMana = new DelegateParserExpression("^Ihr verliert [-]?(?<actionValue>\\d+) Mana.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouLostManaHandler));
		/// <summary>
		/// The optional minus sign lies outside the actionValue group, so 'Ihr verliert -185 Mana.'
		/// and 'Ihr verliert 185 Mana.' both give 185, and the sign never reaches Int32.Parse.
		/// OtherLostMana fits the unsigned form with target 'Ihr', at PRIO_OTHER_EXPR.
		/// </summary>
		private static stPluginLogItem YouLostManaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "LostMana";
			logItem.ActionType = ePluginActionType.LostMana;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGainedMana
		// [14:58:58] Ihr bekommt -2 Mana.
		public static DelegateParserExpression YouGainedMana = new DelegateParserExpression("^Ihr bekommt [-]?(?<actionValue>\\d+) Mana.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainedManaHandler));
		/// <summary>
		/// As with lost mana, the sign is dropped: 'Ihr bekommt -2 Mana.' gives ActionValue 2, with
		/// ActionType GainedMana.
		/// </summary>
		private static stPluginLogItem YouGainedManaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "GainedMana";
			logItem.ActionType = ePluginActionType.GainedMana;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouLostStamina
		// [10:54:52] Ihr verliert 116 Ausdauer.
		public static DelegateParserExpression YouLostStamina = new DelegateParserExpression("^Ihr verliert (?<actionValue>\\d+) Ausdauer.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouLostStaminaHandler));
		/// <summary>
		/// Books stamina the player loses. No minus sign is accepted here. OtherLostStamina fits
		/// the same text with target 'Ihr', at PRIO_OTHER_EXPR.
		/// </summary>
		private static stPluginLogItem YouLostStaminaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "LostStamina";
			logItem.ActionType = ePluginActionType.LostStamina;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGainedStamina
		// [21:04:22] Ihr bekommt 1 Ausdauer.
		public static DelegateParserExpression YouGainedStamina = new DelegateParserExpression("^Ihr bekommt (?<actionValue>\\d+) Ausdauer.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainedStaminaHandler));
		/// <summary>
		/// 'Ihr bekommt 1 Ausdauer.' gives ActionValue 1. The digit after 'bekommt ' is what
		/// YouGetBuff's lookahead rejects, so that expression does not take this text.
		/// </summary>
		private static stPluginLogItem YouGainedStaminaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "GainedStamina";
			logItem.ActionType = ePluginActionType.GainedStamina;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouParried
		// [18:46:16] Ihr habt den Angriff von Grükk pariert.
		public static DelegateParserExpression YouParried = new DelegateParserExpression("^Ihr habt den Angriff von (?<attacker>.+) pariert.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouParriedHandler));
		/// <summary>
		/// Books a parry by the player, with the captured name as Attacker and no ActionValue. The
		/// final '.' is an unescaped regex dot: it accepts any one character but requires one, so
		/// text ending right after 'pariert' does not fit. The other patterns that end in an
		/// unescaped dot behave the same way.
		/// </summary>
		private static stPluginLogItem YouParriedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;

			logItem.AbilityName = "Parried";
			logItem.ActionType = ePluginActionType.AttackParried;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouEvade
		// [13:20:20] Ihr seid dem Angriff von NPCTest1 ausgewichen.
		public static DelegateParserExpression YouEvade = new DelegateParserExpression("^Ihr seid dem Angriff von (?<attacker>.+) ausgewichen.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouEvadeHandler));
		/// <summary>
		/// Books an evasion by the player. The captured attacker is classified with GetEntityType
		/// but, unlike in the damage handlers, is not passed through handlePet.
		/// </summary>
		private static stPluginLogItem YouEvadeHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;

			logItem.AbilityName = "Evade";
			logItem.ActionType = ePluginActionType.AttackEvade;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouBlocked
		// [18:54:20] Ihr habt den Angriff von Ergnog-Wache abgeblockt.
		public static DelegateParserExpression YouBlocked = new DelegateParserExpression("^Ihr habt den Angriff von (?<attacker>.+) abgeblockt.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouBlockedHandler));
		/// <summary>
		/// Books a block by the player. YouHasBeenBlocked uses the same ActionType AttackBlocked
		/// with the roles swapped, so the direction shows only in Attacker and Victim.
		/// </summary>
		private static stPluginLogItem YouBlockedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;

			logItem.AbilityName = "Blocked";
			logItem.ActionType = ePluginActionType.AttackBlocked;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouResist
		// [19:12:00] Ihr seid gegen einen Zauber von NPCTest1 resistent.
		// [19:12:14] Ihr seid gegen Feuer-Angriffe von Euer Feuriger Schatten 1 resistent.
		public static DelegateParserExpression YouResist = new DelegateParserExpression("^Ihr seid gegen einen Zauber von (?<attacker>.+) resistent.", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(YouResistHandler));
		/// <summary>
		/// Returns the item unchanged. Only the 'gegen einen Zauber von' wording fits; a resist
		/// worded 'gegen Feuer-Angriffe von ...' is not matched here.
		/// </summary>
		private static stPluginLogItem YouResistHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;

			return logItem;
		}
		#endregion

		#region YouHasBeenBlocked
		// [18:46:20] NPCTest1 hat Euren Angriff abgeblockt.
		public static DelegateParserExpression YouHasBeenBlocked = new DelegateParserExpression("^(?<target>.+) hat Euren Angriff abgeblockt.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouHasBeenBlockedHandler));
		/// <summary>
		/// Books the player's attack being blocked: 'NPCTest1 hat Euren Angriff abgeblockt.' gives
		/// Attacker playerName and Victim 'NPCTest1', passed through GetEntityType and
		/// handlePetVictim.
		/// </summary>
		private static stPluginLogItem YouHasBeenBlockedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;

			logItem.AbilityName = "Blocked";
			logItem.ActionType = ePluginActionType.AttackBlocked;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YouAllayDamage
		// [18:46:17] Ihr mildert 4 Punkte Schaden
		public static DelegateParserExpression YouAllayDamage = new DelegateParserExpression("^Ihr mildert (?<actionValue>\\d+) Punkte Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouAllayDamageHandler));
		/// <summary>
		/// Books damage the player mitigates: 'Ihr mildert 4 Punkte Schaden' gives ActionValue 4,
		/// and AbilityName is not set. OtherAllayDamage fits the same text with target 'Ihr', at
		/// PRIO_OTHER_EXPR.
		/// </summary>
		private static stPluginLogItem YouAllayDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.ActionType = ePluginActionType.AllayDamage;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			//The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}		
		#endregion

		#region YouGainGlory
		// [18:04:13] Ihr habt 91 Ruhm erhalten.
		public static DelegateParserExpression YouGainGlory = new DelegateParserExpression("^Ihr habt (?<actionValue>\\d+) <font color=\"renown_glory\">Ruhm</font> erhalten.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainGloryHandler));
		/// <summary>
		/// The pattern contains the font markup around 'Ruhm' exactly as written, so 'Ihr habt 91
		/// Ruhm erhalten.' without the markup does not fit. A matching text is booked as XPGained
		/// under 'Glory'.
		/// </summary>
		private static stPluginLogItem YouGainGloryHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Glory";
			logItem.ActionType = ePluginActionType.XPGained;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGainValor
		// [14:10:03] Ihr habt 64 <font color="renown_valor">Heldenmut</font> erhalten.
		public static DelegateParserExpression YouGainValor = new DelegateParserExpression("^Ihr habt (?<actionValue>\\d+) <font color=\"renown_valor\">Heldenmut</font> erhalten.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainValorHandler));
		/// <summary>
		/// Same as glory, with the 'renown_valor' markup and 'Heldenmut', booked as XPGained under
		/// 'Valor'. The sample gives 64.
		/// </summary>
		private static stPluginLogItem YouGainValorHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Valor";
			logItem.ActionType = ePluginActionType.XPGained;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}		
		#endregion

		#region YouLostPrestige
		// [16:06:55] Ihr habt 17 Ansehenspunkte bei folgender Gruppierung verloren: the Skelos.</font>
		public static DelegateParserExpression YouLostPrestige = new DelegateParserExpression(@"Ihr habt (?<actionValue>\d+) Ansehenspunkte bei folgender Gruppierung verloren: die (?<target>.+).</font>", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouLostPrestigeHandler));
		/// <summary>
		/// Returns the item unchanged. The pattern has no ^ and requires 'die ' before the faction
		/// name and a closing font tag after it.
		/// </summary>
		private static stPluginLogItem YouLostPrestigeHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String target = logTextMatch.Groups["target"].Value;

			return logItem;
		}
		#endregion

		#region YouGainPrestige
		// [16:06:58] Ihr habt 14 Prestigepunkte bei folgender Gruppierung erhalten: the ThermiteBandits.</font>
		public static DelegateParserExpression YouGainPrestige = new DelegateParserExpression(@"Ihr habt (?<actionValue>\d+) Ansehenspunkte bei folgender Gruppierung erhalten: die (?<target>.+).</font>", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainPrestigeHandler));
		/// <summary>
		/// Returns the item unchanged. As in the lost-prestige pattern, 'die ' and a closing font
		/// tag must surround the faction name.
		/// </summary>
		private static stPluginLogItem YouGainPrestigeHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String target = logTextMatch.Groups["target"].Value;

			return logItem;
		}
		#endregion

		#region YouGainAbilityXP
		// [16:07:01] Ihr habt 1 EP für Euren Begabungsaufstieg erhalten.
		public static DelegateParserExpression YouGainAbilityXP = new DelegateParserExpression("^Ihr habt (?<actionValue>\\d+) EP für Euren Begabungsaufstieg erhalten.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainAbilityXPHandler));
		/// <summary>
		/// Books ability experience as XPGained under 'AbilityXP', with the player on both sides.
		/// The words after 'EP' keep it apart from YouGainXP.
		/// </summary>
		private static stPluginLogItem YouGainAbilityXPHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "AbilityXP";
			logItem.ActionType = ePluginActionType.XPGained;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YouGainMastershipXP
		// [09:24:14] Ihr habt 2 EP für Euren Meisterschaftsaufstieg erhalten.
		public static DelegateParserExpression YouGainMastershipXP = new DelegateParserExpression("^Ihr habt (?<actionValue>\\d+) EP für Euren Meisterschaftsaufstieg erhalten.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YouGainMastershipXPHandler));
		/// <summary>
		/// Books the 'Meisterschaftsaufstieg' wording in the same way, under 'MastershipXP': 'Ihr
		/// habt 2 EP für Euren Meisterschaftsaufstieg erhalten.' gives 2.
		/// </summary>
		private static stPluginLogItem YouGainMastershipXPHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "MastershipXP";
			logItem.ActionType = ePluginActionType.XPGained;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region OtherParriedYourAttack
		// [18:46:18] NPCTest1 hat Euren Angriff pariert.
		public static DelegateParserExpression OtherParriedYourAttack = new DelegateParserExpression("^(?<target>.+) hat Euren Angriff pariert.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherParriedYourAttackHandler));
		/// <summary>
		/// Books the player's attack being parried, with Attacker playerName and the captured name
		/// as Victim via GetEntityType and handlePetVictim. YouParried books the opposite direction
		/// with the same ActionType.
		/// </summary>
		private static stPluginLogItem OtherParriedYourAttackHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;

			logItem.AbilityName = "Parried";
			logItem.ActionType = ePluginActionType.AttackParried;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}		
		#endregion

		#region OtherEvadeYourAttack
		// [14:06:15] NPCTest1 ist Eurem Angriff ausgewichen.
		public static DelegateParserExpression OtherEvadeYourAttack = new DelegateParserExpression("^(?<target>.+) ist Eurem Angriff ausgewichen.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherEvadeYourAttackHandler));
		/// <summary>
		/// Mirror of YouEvade: the player is the attacker, and the captured name is the one who
		/// evaded.
		/// </summary>
		private static stPluginLogItem OtherEvadeYourAttackHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;

			logItem.AbilityName = "Evade";
			logItem.ActionType = ePluginActionType.AttackEvade;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}		
		#endregion

		#region TargetImmuneYourSpell (1)
		// [18:18:31] Das Ziel war gegen Euren Zauber immun!
		// [18:19:11] Das Ziel war gegen Euren Zauber immun.
		public static DelegateParserExpression TargetImmuneYourSpell = new DelegateParserExpression("^Das Ziel war gegen Euren Zauber immun[!.]", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(TargetImmuneYourSpellHandler));
		/// <summary>
		/// '[!.]' accepts either ending. Only ActionType and the attacker side are set. The text
		/// names no target, so Victim keeps its incoming value.
		/// </summary>
		private static stPluginLogItem TargetImmuneYourSpellHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			logItem.ActionType = ePluginActionType.Immune;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;
			return logItem;
		}		
		#endregion

		#region TargetImmuneYourSpell (2)
		// [18:18:31] Das Ziel ist derzeit immun gegen diesen Zauber.
		public static DelegateParserExpression TargetImmuneYourSpell2 = new DelegateParserExpression("^Das Ziel ist derzeit immun gegen diesen Zauber.", PRIO_NONRELEVANT_EXPR, new MatchSuccessHandler(TargetImmuneYourSpell2Handler));
		/// <summary>
		/// Returns the item unchanged for the 'derzeit immun' wording, at PRIO_NONRELEVANT_EXPR.
		/// </summary>
		private static stPluginLogItem TargetImmuneYourSpell2Handler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region OtherBuffsSelf
		// [13:49:24] TargetExcellent4 wirkt Umut.
		public static DelegateParserExpression OtherBuffsSelf = new DelegateParserExpression("^(?<attacker>.+) wirkt(?! auf) (?<buff>.+)", PRIO_HIGHRANKED_OTHER_EXPR, new MatchSuccessHandler(OtherBuffsSelfHandler));
		/// <summary>
		/// Books a buff a creature casts on itself: the captured name fills both Attacker and
		/// Victim, each classified separately by GetEntityType. 'TargetExcellent4 wirkt Umut.'
		/// gives AbilityName 'Umut.'. The lookahead '(?! auf)' rejects only 'auf' right after
		/// 'wirkt', so 'X wirkt auf Y mit Z' is left to OtherBuffsOther. No handlePet or
		/// handlePetVictim call is made.
		/// </summary>
		private static stPluginLogItem OtherBuffsSelfHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String buff = logTextMatch.Groups["buff"].Value;

			logItem.AbilityName = buff;
			logItem.ActionType = ePluginActionType.Enchant;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem.Victim = attacker;
			logItem.VictimType = GermanParserPlugin.GetEntityType(attacker);

			return logItem;
		}
		#endregion

		#region OtherBuffsOther
		// [18:46:17] NPCTest1 wirkt Grükks wahnsinnige Härte auf Grükk.
		public static DelegateParserExpression OtherBuffsOther = new DelegateParserExpression("^(?<attacker>.+) wirkt auf (?<target>.+) mit (?<buff>.+)", PRIO_HIGHRANKED_OTHER_EXPR, new MatchSuccessHandler(OtherBuffsOtherHandler));
		/// <summary>
		/// Books a buff one creature puts on another, in the order 'X wirkt auf Y mit Z'. The
		/// target is greedy up to the last ' mit ', so a buff name that contains ' mit ' is split
		/// there. The attacker goes through handlePet and the target through handlePetVictim.
		/// </summary>
		private static stPluginLogItem OtherBuffsOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String buff = logTextMatch.Groups["buff"].Value;

			logItem.AbilityName = buff;
			logItem.ActionType = ePluginActionType.Enchant;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherHitOther
		// [18:46:17] NPCTest1 trifft Grükk und verursacht 27 Physischen Schaden.
		// [17:09:17] Nebenhand von NPCTest3 trifft NPCTest2 mit seiner Nebenhand und verursacht 13 Schaden.
		// [17:06:26] Nebenhand von NPCTest3 trifft NPCTest2 und verursacht 11 Schaden.
		public static DelegateParserExpression OtherHitOther = new DelegateParserExpression("((Nebenhand von )|(Nebenhandangriff von ))?(?<attacker>.+) trifft (?<target>.+?)( mit seiner Nebenhand)? und verursacht (?<actionValue>\\d+) (kritischen )?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_HIGHRANKED_OTHER_EXPR, new MatchSuccessHandler(OtherHitOtherHandler));
		/// <summary>
		/// Generic melee hit between two named creatures. The target group is lazy, so it stops
		/// before the optional ' mit seiner Nebenhand'. 'Nebenhand von NPCTest3 trifft NPCTest2 mit
		/// seiner Nebenhand und verursacht 13 Schaden.' gives attacker 'NPCTest3', target
		/// 'NPCTest2', ActionValue 13 and an empty damageType. The pronoun hit patterns also fit
		/// here with target 'Euch' or 'Euer Begleiter ...'; they have priority 0 against this one's
		/// 999.
		/// </summary>
		private static stPluginLogItem OtherHitOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			if (logTextMatch.Value.IndexOf("Nebenhand") > -1)
			{
				logItem.AbilityName = "Nebenhand";
			}
			else
			{
				logItem.AbilityName = "White Hit";
			}
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherDebuffOther
		// [02:05:01] NPCTest1 belegt NPCTest2 mit Giftschlangenbiss.
		public static DelegateParserExpression OtherDebuffOther = new DelegateParserExpression("^(?<attacker>.+) belegt (?<target>.+) mit (?<debuff>.+)", PRIO_HIGHRANKED_OTHER_EXPR, new MatchSuccessHandler(OtherDebuffOtherHandler));
		/// <summary>
		/// Books a debuff between two creatures as Debuff. The attacker is greedy up to the last '
		/// belegt ' and the target up to the last ' mit ', so 'NPCTest1 belegt NPCTest2 mit
		/// Giftschlangenbiss.' gives attacker 'NPCTest1', target 'NPCTest2' and AbilityName
		/// 'Giftschlangenbiss.'.
		/// </summary>
		private static stPluginLogItem OtherDebuffOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String debuff = logTextMatch.Groups["debuff"].Value;

			logItem.AbilityName = debuff;
			logItem.ActionType = ePluginActionType.Debuff;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherCastsOnOther
		// [02:05:06] Der Zauber "Giftschlange" von NPCTest1 fügt NPCTest2 33 Punkte Schaden zu.
		public static DelegateParserExpression OtherCastsOnOther = new DelegateParserExpression("^Der Zauber \"(?<cast>[^\"]+)\" von (?<attacker>.+) fügt (?<target>.+) (?<actionValue>\\d+) Punkte (kritischen )?(?<damageType>[^ -]+)?[ -]?Schaden zu", PRIO_HIGHRANKED_OTHER_EXPR, new MatchSuccessHandler(OtherCastsOnOtherHandler));
		/// <summary>
		/// Books spell damage between creatures. The target is greedy and ends at the last space
		/// before the digits that precede ' Punkte', so in '... von NPCTest1 fügt Euer Feuriger
		/// Schatten 1 30 Punkte Schaden zu' the target is 'Euer Feuriger Schatten 1' and
		/// ActionValue is 30. Damage on a quoted pet also fits OtherCastsOnYourPet, at priority 0.
		/// </summary>
		private static stPluginLogItem OtherCastsOnOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;

			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherCastsOnYourPet
		// [17:32:03] Der Zauber "Ritual der Schwachen" von NPCTest1 fügt Euer Feuriger Schatten 1 30 Punkte Schaden zu.
		public static DelegateParserExpression OtherCastsOnYourPet = new DelegateParserExpression("^Der Zauber \"(?<cast>[^\"]+)\" von (?<attacker>.+) fügt Euer Begleiter \"(?<pet>[^\"]+)\" (?<actionValue>\\d+) Punkte (kritischen )?(?<damageType>[^ -]+)?[ -]?Schaden zu\\.", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherCastsOnYourPetHandler));
		/// <summary>
		/// Books spell damage on the player's pet, named in quotes after 'Euer Begleiter'. The
		/// victim is built in the pet(owner) form with type Pet, and the text must end in a literal
		/// period after 'Schaden zu'.
		/// </summary>
		private static stPluginLogItem OtherCastsOnYourPetHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String attacker = logTextMatch.Groups["attacker"].Value;
			String pet = logTextMatch.Groups["pet"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = pet + "(" + playerName + ")";
			logItem.VictimType = ePluginEntityType.Pet;

			return logItem;
		}
		#endregion

		#region OtherCastsHealOnOther
		// [11:26:33] Der Zauber "Proc-Heilung" von Zielübungspuppe heilt 20 Punkte Schaden von Unknown.
		public static DelegateParserExpression OtherCastsHealOnOther = new DelegateParserExpression("^Der Zauber \"(?<cast>[^\"]+)\" von (?<attacker>.+) heilt (?<actionValue>\\d+) Punkte Schaden von (?<target>.+)\\.", PRIO_HIGHRANKED_OTHER_EXPR, new MatchSuccessHandler(OtherCastsHealOnOtherHandler));
		/// <summary>
		/// Books a named heal between creatures; the target runs to the last literal period. '...
		/// "Proc-Heilung" von Zielübungspuppe heilt 20 Punkte Schaden von Unknown.' gives Attacker
		/// 'Zielübungspuppe', target 'Unknown' and ActionValue 20.
		/// </summary>
		private static stPluginLogItem OtherCastsHealOnOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String cast = logTextMatch.Groups["cast"].Value;
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = cast;
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);

			// For this one spell the healed target is also booked as the healer, so its healing
			// counts toward the one it lands on; YouGetHealedByOvercomeTheOddsHandler books the
			// player's own case the same way. Every other spell keeps the captured caster.
			if (cast.Equals("Überwindung der Hindernisse")) //Hack for fix of wrong attack in overcome the odds
			{
				logItem.Attacker = target;
				logItem.AttackerType = GermanParserPlugin.GetEntityType(target);
			}
			else
			{
				logItem.Attacker = attacker;
				logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);
			}

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;

			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region ComboAttack
		// [18:47:33] Die Kombination "SneakAttack_3" von NPCTest2 fügt Eisendolch 15 Physischen Schaden zu.
		// [17:09:05] Die Kombination "Buff_05_1000ap" von NPCTest3 fügt NPCTest2 17 Physischen Schaden zu.
		public static DelegateParserExpression ComboAttack = new DelegateParserExpression("^Die Kombination \"(?<combo>[^\"]+)\" von (?<attacker>.+) fügt (?<target>.+) (?<actionValue>\\d+) (Punkte )?(?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden zu", PRIO_OTHER_EXPR, new MatchSuccessHandler(ComboAttackHandler));
		/// <summary>
		/// Books combo damage between creatures at PRIO_OTHER_EXPR. Here CriticalHit comes from the
		/// krit group: 'kritischen ' directly before the damage word sets it, while 'kritisch'
		/// elsewhere in a name does not. '... "SneakAttack_3" von NPCTest2 fügt Eisendolch 15
		/// Physischen Schaden zu.' gives attacker 'NPCTest2', target 'Eisendolch' and ActionValue
		/// 15.
		/// </summary>
		private static stPluginLogItem ComboAttackHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String combo = logTextMatch.Groups["combo"].Value;
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;
			String krit = logTextMatch.Groups["krit"].Value;

			logItem.AbilityName = combo;
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (String.IsNullOrEmpty(krit))
			{
				logItem.CriticalHit = false;
			}
			else
			{
				logItem.CriticalHit = true;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;

			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherDied
		// [11:29:17] Zielübungspuppe ist gestorben.
		public static DelegateParserExpression OtherDied = new DelegateParserExpression("^(?<target>.+) ist gestorben", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherDiedHandler));
		/// <summary>
		/// Books a death, with the dead creature as both Attacker and Victim and no ability or
		/// amount. The pattern has no end anchor, so 'ist gestorben' may be followed by anything,
		/// and the name runs to the last ' ist gestorben'.
		/// </summary>
		private static stPluginLogItem OtherDiedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;

			logItem.ActionType = ePluginActionType.OtherDied;
			logItem.Attacker = target;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(target);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region EffectEnds
		// [23:59:28] Effekt 'Nachhaltige Resilizien' beendet.
		public static DelegateParserExpression EffectEnds = new DelegateParserExpression("^Effekt '(?<effect>[^']+)' beendet.", PRIO_OTHER_EXPR, new MatchSuccessHandler(EffectEndsHandler));
		/// <summary>
		/// Books an expired effect as ExpiredBuff. The text names no owner, so the handler puts
		/// playerName on both sides. The effect name cannot contain a single quote, because the
		/// group excludes it.
		/// </summary>
		private static stPluginLogItem EffectEndsHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String effect = logTextMatch.Groups["effect"].Value;

			logItem.AbilityName = effect;
			logItem.ActionType = ePluginActionType.ExpiredBuff;
			logItem.Attacker = playerName;
			logItem.AttackerType = ePluginEntityType.Player;

			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region OtherAbsorbsDamage
		// [11:26:33] Feindlicher Held NPCTest1 absorbiert 3 Punkte Schaden.
		public static DelegateParserExpression OtherAbsorbsDamage = new DelegateParserExpression("^(?<target>.+) absorbiert (?<actionValue>\\d+) Punkte Schaden", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherAbsorbsDamageHandler));
		/// <summary>
		/// Books absorbed damage as AllayDamage, with the absorbing name as both Attacker and
		/// Victim. Everything before ' absorbiert ' is the name, so 'Feindlicher Held NPCTest1
		/// absorbiert 3 Punkte Schaden.' gives 'Feindlicher Held NPCTest1' and ActionValue 3.
		/// </summary>
		private static stPluginLogItem OtherAbsorbsDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.ActionType = ePluginActionType.AllayDamage;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = target;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(target);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}		
		#endregion

		#region OtherAllayDamage
		// [13:44:45] Feinde mildern festgenagelt 2 Punkte Schaden.
		public static DelegateParserExpression OtherAllayDamage = new DelegateParserExpression("^(?<target>.+) mildert (?<actionValue>\\d+) Punkte Schaden", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherAllayDamageHandler));
		/// <summary>
		/// Books 'name mildert N Punkte Schaden' the same way as OtherAbsorbsDamage. 'Ihr mildert
		/// ...' also fits here with target 'Ihr', at PRIO_OTHER_EXPR against YouAllayDamage's 0.
		/// </summary>
		private static stPluginLogItem OtherAllayDamageHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.ActionType = ePluginActionType.AllayDamage;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = target;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(target);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}		
		#endregion

		#region OtherHealsOther
		// [11:26:33] Zielübungspuppe heilt Zielübungspuppe (45).
		public static DelegateParserExpression OtherHealsOther = new DelegateParserExpression("^(?<attacker>.+) heilt (?<target>.+) \\((?<actionValue>\\d+)\\).", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherHealsOtherHandler));
		/// <summary>
		/// Books a heal written as 'healer heilt target (amount).'. The attacker is greedy up to
		/// the last ' heilt ', and the target up to the last ' (' before the digits.
		/// 'Zielübungspuppe heilt Zielübungspuppe (45).' gives the same name on both sides and
		/// ActionValue 45. Texts with 'Euer Begleiter' on either side also fit here; the pet heal
		/// expressions for them have priority 0.
		/// </summary>
		private static stPluginLogItem OtherHealsOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Heal";
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherHealsYourPet
		// [17:52:54] NPCTest1 heilt Euer Feuriger Schatten 1 (42).
		public static DelegateParserExpression OtherHealsYourPet = new DelegateParserExpression("^(?<attacker>.+) heilt Euer Begleiter \"(?<pet>[^\"]+)\" \\((?<actionValue>\\d+)\\).", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherHealsYourPetHandler));
		/// <summary>
		/// Books a heal on the player's pet, named in quotes. The healer passes through
		/// GetEntityType and handlePet, and the pet is fixed in the pet(owner) form with type Pet.
		/// </summary>
		private static stPluginLogItem OtherHealsYourPetHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String pet = logTextMatch.Groups["pet"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "Heal";
			logItem.ActionType = ePluginActionType.Heal;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = pet + "(" + playerName + ")";
			logItem.VictimType = ePluginEntityType.Pet;

			return logItem;
		}
		#endregion

		#region OtherMiss
		// [14:24:46] NPCTest1 verfehlt.
		public static DelegateParserExpression OtherMiss = new DelegateParserExpression("^(?<attacker>.+) verfehlt.", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherMissHandler));
		/// <summary>
		/// Books a miss as AttackMissed, with the captured name as attacker. The text names no
		/// victim, and the handler writes playerName as Victim every time. The pattern is 'name
		/// verfehlt' followed by any one character.
		/// </summary>
		private static stPluginLogItem OtherMissHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;

			logItem.AbilityName = "Missed";
			logItem.ActionType = ePluginActionType.AttackMissed;
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			// The player name is stripped
			logItem.Victim = playerName;
			logItem.VictimType = ePluginEntityType.Player;

			return logItem;
		}
		#endregion

		#region YourPetHitsOther
		// [19:11:09] Euer Begleiter Feuriger Schatten 1 trifft NPCTest2 und verursacht 42 kritischen Schaden.
		// [11:27:08] Euer Begleiter SpielerzaunPet1 trifft NPCTest1 und verursacht 20 Schaden.
		public static DelegateParserExpression YourPetHitsOther = new DelegateParserExpression("^Euer Begleiter (?<petName>.+) trifft (?<target>.+) und verursacht (?<actionValue>\\d+) (?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(YourPetHitsOtherHandler));
		/// <summary>
		/// Books a melee hit by the player's pet when the name has no quotes. petName is greedy up
		/// to the last ' trifft ', so 'Euer Begleiter Feuriger Schatten 1 trifft NPCTest2 und
		/// verursacht 42 kritischen Schaden.' gives pet 'Feuriger Schatten 1', target 'NPCTest2'
		/// and ActionValue 42. The same text fits OtherPetHitsOther with attacker 'Euer Begleiter
		/// Feuriger Schatten 1', and both are at priority 0.
		/// </summary>
		private static stPluginLogItem YourPetHitsOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String petName = logTextMatch.Groups["petName"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String krit = logTextMatch.Groups["krit"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;

			logItem.AbilityName = "White hit";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = petName + "(" + playerName + ")";
			logItem.AttackerType = ePluginEntityType.Pet;

			// CriticalHit is true exactly when the krit group captured 'kritischen '. In the
			// example above it does, so CriticalHit is true and damageType is empty.
			logItem.CriticalHit = String.IsNullOrEmpty(krit) == false;
			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region IdioticLine
		/// <summary>
		/// Matches a player spell whose target is the bare word 'Ihr' and whose text has no
		/// 'kritischen'. The handler returns the item unchanged, at priority 1.
		/// </summary>
		public static DelegateParserExpression IdioticLine1 = new DelegateParserExpression("^Euer Zauber \"(?<cast>[^\"]+)\" trifft Ihr und verursacht (?<actionValue>\\d+) Schaden durch .", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(IdioticLine1Handler));
		private static stPluginLogItem IdioticLine1Handler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region OtherPetHitsOther
		// [19:11:09] Euer Begleiter Feuriger Schatten 1 trifft NPCTest2 und verursacht 42 kritischen Schaden.
		public static DelegateParserExpression OtherPetHitsOther = new DelegateParserExpression("^(?<attacker>.+) trifft (?<target>.+) und verursacht (?<actionValue>\\d+) (?<krit>(kritischen ))?(?<damageType>[^ -]+)?[ -]?Schaden", PRIO_EXPR_WITH_PRONOUN, new MatchSuccessHandler(OtherPetHitsOtherHandler));
		/// <summary>
		/// Generic 'X trifft Y und verursacht N ... Schaden' hit at priority 0, although the
		/// pattern contains no pronoun. Both groups are greedy, so in 'A trifft B trifft C und
		/// verursacht 5 Schaden' the attacker is 'A trifft B'. OtherHitOther's lazy target and
		/// Nebenhand handling do not apply here, and AbilityName is the literal 'White hit'.
		/// </summary>
		private static stPluginLogItem OtherPetHitsOtherHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;
			String krit = logTextMatch.Groups["krit"].Value;
			String damageType = logTextMatch.Groups["damageType"].Value;

			logItem.AbilityName = "White hit";
			logItem.ActionType = ePluginActionType.DamageDone;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			if (logTextMatch.Value.IndexOf("kritisch") > -1)
			{
				logItem.CriticalHit = true;
			}
			else
			{
				logItem.CriticalHit = false;
			}

			logItem.DamageType = GermanParserPlugin.GetDamageType(damageType);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}		
		#endregion

		#region OtherGainedMana
		// [16:34:59] NPCTest1 hat 97 Mana erhalten.
		public static DelegateParserExpression OtherGainedMana = new DelegateParserExpression("^(?<attacker>.+) hat (?<actionValue>\\d+) Mana erhalten.", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherGainedManaHandler));
		/// <summary>
		/// Books mana a creature gains as GainedMana, with the same name on both sides. The name
		/// runs to the last ' hat ' before the amount: 'NPCTest1 hat 97 Mana erhalten.' gives
		/// 'NPCTest1' and 97.
		/// </summary>
		private static stPluginLogItem OtherGainedManaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "GainedMana";
			logItem.ActionType = ePluginActionType.GainedMana;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = attacker;
			logItem.VictimType = GermanParserPlugin.GetEntityType(attacker);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherGainedStamina
		// [13:57:26] TargetExcellent5 hat 115 Ausdauer erhalten.
		// [21:04:22] MotionTest hat 1 Ausdauer erhalten.
		public static DelegateParserExpression OtherGainedStamina = new DelegateParserExpression("^(?<attacker>.+) hat (?<actionValue>\\d+) Ausdauer erhalten.", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherGainedStaminaHandler));
		/// <summary>
		/// Books stamina a creature gains as GainedStamina with the same name on both sides:
		/// 'TargetExcellent5 hat 115 Ausdauer erhalten.' gives ActionValue 115.
		/// </summary>
		private static stPluginLogItem OtherGainedStaminaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String attacker = logTextMatch.Groups["attacker"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "GainedStamina";
			logItem.ActionType = ePluginActionType.GainedStamina;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = attacker;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(attacker);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = attacker;
			logItem.VictimType = GermanParserPlugin.GetEntityType(attacker);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherLostMana
		// [16:35:40] NPCTest1 verliert 108 Mana.
		public static DelegateParserExpression OtherLostMana = new DelegateParserExpression("^(?<target>.+) verliert (?<actionValue>\\d+) Mana.", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherLostManaHandler));
		/// <summary>
		/// Books mana a creature loses, with the same name on both sides. Unlike YouLostMana, no
		/// minus sign is accepted before the digits.
		/// </summary>
		private static stPluginLogItem OtherLostManaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "LostMana";
			logItem.ActionType = ePluginActionType.LostMana;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = target;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(target);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region OtherLostStamina
		// [13:57:31] TargetExcellent5 verliert 114 Ausdauer.
		public static DelegateParserExpression OtherLostStamina = new DelegateParserExpression("^(?<target>.+) verliert (?<actionValue>\\d+) Ausdauer.", PRIO_OTHER_EXPR, new MatchSuccessHandler(OtherLostStaminaHandler));
		/// <summary>
		/// 'TargetExcellent5 verliert 114 Ausdauer.' gives 'TargetExcellent5' on both sides and
		/// ActionValue 114, booked as LostStamina.
		/// </summary>
		private static stPluginLogItem OtherLostStaminaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			String target = logTextMatch.Groups["target"].Value;
			String actionValue = logTextMatch.Groups["actionValue"].Value;

			logItem.AbilityName = "LostStamina";
			logItem.ActionType = ePluginActionType.LostStamina;
			logItem.ActionValue = Int32.Parse(actionValue);
			logItem.Attacker = target;
			logItem.AttackerType = GermanParserPlugin.GetEntityType(target);

			logItem = GermanParserPlugin.handlePet(logItem);

			logItem.Victim = target;
			logItem.VictimType = GermanParserPlugin.GetEntityType(target);
			logItem = GermanParserPlugin.handlePetVictim(logItem);

			return logItem;
		}
		#endregion

		#region YourTargetEvade
		// [02:05:22] Euer Ziel weicht aus!
		public static DelegateParserExpression YourTargetEvade = new DelegateParserExpression("^Euer Ziel weicht aus!", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(YourTargetEvadeHandler));
		/// <summary>
		/// Returns the item unchanged; the text names neither side.
		/// </summary>
		private static stPluginLogItem YourTargetEvadeHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region Interrupted
		/// <summary>
		/// The '(!)?' is optional and the pattern has no end anchor, so any text that starts with
		/// 'Unterbrochen' fits; the handler returns the item unchanged.
		/// </summary>
		public static DelegateParserExpression Interrupted = new DelegateParserExpression("^Unterbrochen(!)?", PRIO_NONRELEVANT_EXPR, new MatchSuccessHandler(InterruptedHandler));
		private static stPluginLogItem InterruptedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region YouHaveNotEnoughMana
		// [02:05:22] Ihr habt nicht genug Mana, um diesen Zauber zu wirken.
		public static DelegateParserExpression YouHaveNotEnoughMana = new DelegateParserExpression("^Ihr habt nicht genug Mana, um diesen Zauber zu wirken.", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(YouHaveNotEnoughManaHandler));
		/// <summary>
		/// Returns the item unchanged. The final unescaped dot means some character must follow
		/// 'wirken'.
		/// </summary>
		private static stPluginLogItem YouHaveNotEnoughManaHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region YouAreMuted
		// [02:05:22] Ihr seid stummgeschaltet.
		public static DelegateParserExpression YouAreMuted = new DelegateParserExpression("^Ihr seid stummgeschaltet.", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(YouAreMutedHandler));
		/// <summary>
		/// Returns the item unchanged for the muted notice.
		/// </summary>
		private static stPluginLogItem YouAreMutedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region CastHasCooldown
		// [10:11:18] Dieser Zauber wird derzeit aufgeladen.
		public static DelegateParserExpression CastHasCooldown = new DelegateParserExpression(@"^Dieser Zauber wird derzeit aufgeladen.", PRIO_NONRELEVANT_EXPR, new MatchSuccessHandler(CastHasCooldownHandler));
		/// <summary>
		/// Returns the item unchanged for the cooldown notice, at PRIO_NONRELEVANT_EXPR.
		/// </summary>
		private static stPluginLogItem CastHasCooldownHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region YouCantUseThisCastFromYourMount
		// [10:46:30] Diesen Zauber könnt Ihr auf dem Rücken Eures Reittieres nicht einsetzen.
		public static DelegateParserExpression YouCantUseThisCastFromYourMount = new DelegateParserExpression(@"^Diesen Zauber könnt Ihr auf dem Rücken Eures Reittieres nicht einsetzen.", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(YouCantUseThisCastFromYourMountHandler));
		/// <summary>
		/// Returns the item unchanged. The pattern contains 'Ihr' and 'Eures' and therefore has
		/// priority 1.
		/// </summary>
		private static stPluginLogItem YouCantUseThisCastFromYourMountHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region YouCantCastWhenYouFall
		// [20:18:00] Ihr könnt im Fallen keine Zauber wirken.
		public static DelegateParserExpression YouCantCastWhenYouFall = new DelegateParserExpression("^Ihr könnt im Fallen keine Zauber wirken.", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(YouCantCastWhenYouFallHandler));
		/// <summary>
		/// Returns the item unchanged for the notice that no spell can be cast while falling.
		/// </summary>
		private static stPluginLogItem YouCantCastWhenYouFallHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region YouCantSeeTheTarget
		// [20:18:00] Ihr habt keine Sicht auf das Ziel!
		public static DelegateParserExpression YouCantSeeTheTarget = new DelegateParserExpression("^Ihr habt keine Sicht auf das Ziel!", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(YouCantSeeTheTargetHandler));
		/// <summary>
		/// Returns the item unchanged for the line-of-sight notice; the '!' must be present.
		/// </summary>
		private static stPluginLogItem YouCantSeeTheTargetHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region NoTargetInRange
		// Keine gültigen Ziele in Reichweite.
		public static DelegateParserExpression NoTargetInRange = new DelegateParserExpression("^Keine gültigen Ziele in Reichweite.", PRIO_NONRELEVANT_EXPR, new MatchSuccessHandler(NoTargetInRangeHandler));
		/// <summary>
		/// Returns the item unchanged for the no-valid-target notice, at PRIO_NONRELEVANT_EXPR.
		/// </summary>
		private static stPluginLogItem NoTargetInRangeHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region TargetNotInRange
		// "[22:15:42] Ziel ist außer Reichweite.
		public static DelegateParserExpression TargetNotInRange = new DelegateParserExpression("^Ziel ist außer Reichweite.", PRIO_NONRELEVANT_EXPR, new MatchSuccessHandler(TargetNotInRangeHandler));
		/// <summary>
		/// Returns the item unchanged for the out-of-range notice.
		/// </summary>
		private static stPluginLogItem TargetNotInRangeHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region TargetHasToBeInFront
		// [02:23:06] Ziel muss sich vor Euch befinden.
		public static DelegateParserExpression TargetHasToBeInFront = new DelegateParserExpression("^Ziel muss sich vor Euch befinden.", PRIO_NONRELEVANT_WITH_PRONOUN_EXPR, new MatchSuccessHandler(TargetHasToBeInFrontHandler));
		/// <summary>
		/// Returns the item unchanged; the 'Euch' in the text gives it priority 1.
		/// </summary>
		private static stPluginLogItem TargetHasToBeInFrontHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion

		#region CastInterrupted
		// [21:56:52] Zauber unterbrochen!
		public static DelegateParserExpression CastInterrupted = new DelegateParserExpression("^Zauber unterbrochen!", PRIO_NONRELEVANT_EXPR, new MatchSuccessHandler(CastInterruptedHandler));
		/// <summary>
		/// Returns the item unchanged for the interrupted-spell notice; the '!' must be present.
		/// </summary>
		private static stPluginLogItem CastInterruptedHandler(stPluginLogItem logItem, Match logTextMatch, String playerName, String logtext)
		{
			return logItem;
		}
		#endregion
	}
}
