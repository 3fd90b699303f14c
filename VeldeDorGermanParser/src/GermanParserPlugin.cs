using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PluginInterface;

namespace VeldeDor.GermanParser
{
	/// <summary>
	/// The plugin the host loads to parse German Age of Conan logs. Each line is tried against the
	/// rules of ParserExpressions, lowest priority number first, and the parsed items go to the
	/// host.
	/// </summary>
	public class GermanParserPlugin : IPlugin, IPluginParser
	{
		/// <summary>
		/// Every rule of ParserExpressions ordered by priority; rules of one priority keep the order
		/// they are written in, since the more specific of two alike rules is written first.
		/// </summary>
		private static ParserExpressionBase[] gRules = typeof(ParserExpressions)
			.GetFields(BindingFlags.Public | BindingFlags.Static)
			.Where(Field => Field.FieldType == typeof(DelegateParserExpression))
			.OrderBy(Field => Field.MetadataToken)
			.Select(Field => (ParserExpressionBase)Field.GetValue(null))
			.OrderBy(Rule => Rule.Priority)
			.ToArray();

		/// <summary>
		/// The player of the line being parsed, the owner handlePet and handlePetVictim give a pet.
		/// </summary>
		private static string gCurrentPlayer;

		private static CultureInfo gCultureInfo = new CultureInfo("de-DE");

		private IPluginHost gHost;
		private IPluginParserHost gHostParser;
		private int gPluginID;
		private bool gPluginUIActive;
		private string gLogFileDate;
		private stPluginLogReadingStats gLogReadingStats;

		public GermanParserPlugin()
		{
			gLogReadingStats = new stPluginLogReadingStats();
			Instance = this;
		}

		/// <summary>
		/// The last plugin made; the rules read StrangerName from it.
		/// </summary>
		public static GermanParserPlugin Instance { get; private set; }

		#region IPlugin
		public string Name
		{
			get { return "German parser"; }
		}

		public string Version
		{
			get { return "1.0.0"; }
		}

		public string Author
		{
			get { return "VeldeDor"; }
		}

		public string Description
		{
			get { return "Parses German Age of Conan combat logs."; }
		}

		public string Website
		{
			get { return ""; }
		}

		public IPluginHost Host
		{
			get { return gHost; }
			set { gHost = value; }
		}

		public int PluginID
		{
			get { return gPluginID; }
			set { gPluginID = value; }
		}

		public bool PluginUIActive
		{
			get { return gPluginUIActive; }
			set { gPluginUIActive = value; }
		}

		public ePlugineGame SupportedGames
		{
			get { return ePlugineGame.AoC; }
		}

		/// <summary>
		/// The parser has no tab of its own.
		/// </summary>
		public UserControl MainInterface
		{
			get { return null; }
		}

		public void Initialize()
		{
		}

		public void Dispose()
		{
		}
		#endregion

		#region IPluginParser
		/// <summary>
		/// The German log's name for an entity it does not know.
		/// </summary>
		public string StrangerName
		{
			get { return "Fremder"; }
		}

		public IPluginParserHost HostParser
		{
			set { gHostParser = value; }
		}

		public string LogFileDate
		{
			get { return gLogFileDate; }
			set { gLogFileDate = value; }
		}

		public stPluginLogReadingStats LogReadingStats
		{
			get { return gLogReadingStats; }
			set { gLogReadingStats = value; }
		}

		/// <summary>
		/// The rules share their match counters and the current player, so one file at a time.
		/// </summary>
		public bool MultiThreadedParsing
		{
			get { return false; }
		}

		public ePluginLanguageList ParserLanguage
		{
			get { return ePluginLanguageList.German; }
		}

		public event dPluginProgressFileParse cbProgressFileParse;

		public string[] GetHumanPets()
		{
			return EntityLists.PetList.ToArray();
		}

		public stPluginClassAbility[] GetHumanClassAbilities()
		{
			return new stPluginClassAbility[0];
		}

		public string[] GetHumanAuraAbilities()
		{
			return new string[0];
		}

		/// <summary>
		/// Hands every parsed line to the host and every unparsed one to its failed lines; false
		/// only without a file date, from which every line time is built.
		/// </summary>
		public bool ParseFile(ref StreamReader LogFile)
		{
			if (String.IsNullOrEmpty(gLogFileDate))
			{
				return false;
			}

			long FileLength = LogFile.BaseStream.Length;
			int LastProgress = 0;
			string Line;
			while ((Line = LogFile.ReadLine()) != null)
			{
				// Too short for the "[h:mm:ss] " head, such as a blank line.
				if (Line.Length < 5)
				{
					continue;
				}

				stPluginLogItem LogItem = new stPluginLogItem();
				if (ParseLogLine(Line, ref LogItem) == false)
				{
					gLogReadingStats.LinesFailed++;
					gHostParser.AddFailedLine(ref Line, this);
				}
				// A line a rule takes without an action carries no statistic.
				else if (LogItem.ActionType == ePluginActionType.None || gHostParser.AddLogLine(ref LogItem, this) == false)
				{
					gLogReadingStats.LinesSkipped++;
				}

				int Progress = (int)(LogFile.BaseStream.Position * 100 / FileLength);
				if (Progress != LastProgress && cbProgressFileParse != null)
				{
					LastProgress = Progress;
					cbProgressFileParse(Progress);
				}
			}

			gLogReadingStats.ParseSuccessful = true;
			return true;
		}

		/// <summary>
		/// True when a rule took the line; the item then holds what the rule read.
		/// </summary>
		public bool ParseLogLine(string Line, ref stPluginLogItem LogItem)
		{
			gLogReadingStats.LinesRead++;

			Match TimeMatch = ParserExpressions.LogLine.Match(Line);
			if (TimeMatch.Success == false)
			{
				return false;
			}
			LogItem.LogTime = DateTime.Parse(gLogFileDate + " " + TimeMatch.Groups["timestamp"].Value, gCultureInfo);
			string Text = Line.Substring(TimeMatch.Length);

			gCurrentPlayer = gHostParser.CurrentPlayer;
			// The rules below PRIO_HIGHRANKED_OTHER_EXPR are written for lines that name the player
			// by a pronoun; on other lines their looser patterns would take lines about others.
			bool HasPronoun = ParserExpressions.ContainsPronouns.IsMatch(Text);
			foreach (ParserExpressionBase Rule in gRules)
			{
				if (HasPronoun == false && Rule.Priority < ParserExpressions.PRIO_HIGHRANKED_OTHER_EXPR)
				{
					continue;
				}
				if (Rule.IsMatch(ref LogItem, gCurrentPlayer, Text))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Used by the rules
		/// <summary>
		/// Pet from the pet list, NPC from the mob lists, player otherwise. The pet list is read
		/// first, so a name on both lists is a pet.
		/// </summary>
		public static ePluginEntityType GetEntityType(string EntityName)
		{
			if (EntityLists.PetList.Contains(EntityName))
			{
				return ePluginEntityType.Pet;
			}
			if (EntityLists.MobList.Contains(EntityName) || EntityLists.NamedMobList.Contains(EntityName))
			{
				return ePluginEntityType.NPC;
			}
			return ePluginEntityType.Player;
		}

		/// <summary>
		/// Reads the word before "Schaden", e.g. "Physischen". No word or an unknown one is damage
		/// of no particular type (General), never Unknown, which the host rejects.
		/// </summary>
		public static ePluginDamageType GetDamageType(string DamageType)
		{
			string Word = DamageType.ToLowerInvariant();
			if (Word.StartsWith("physisch"))
			{
				return ePluginDamageType.Physical;
			}
			if (Word.StartsWith("unheilig"))
			{
				return ePluginDamageType.Unholy;
			}
			if (Word.StartsWith("heilig"))
			{
				return ePluginDamageType.Holy;
			}
			if (Word.StartsWith("feuer"))
			{
				return ePluginDamageType.Fire;
			}
			if (Word.StartsWith("frost") || Word.StartsWith("kälte"))
			{
				return ePluginDamageType.Frost;
			}
			if (Word.StartsWith("elektr") || Word.StartsWith("blitz"))
			{
				return ePluginDamageType.Electrical;
			}
			if (Word.StartsWith("gift"))
			{
				return ePluginDamageType.Poison;
			}
			return ePluginDamageType.General;
		}

		/// <summary>
		/// An attacker of type Pet becomes the current player's pet, "Pet(Player)", the form the
		/// rules give the player's own pets.
		/// </summary>
		public static stPluginLogItem handlePet(stPluginLogItem LogItem)
		{
			if (LogItem.AttackerType == ePluginEntityType.Pet)
			{
				LogItem.Attacker = LogItem.Attacker + "(" + gCurrentPlayer + ")";
			}
			return LogItem;
		}

		/// <summary>
		/// The same as handlePet for the victim.
		/// </summary>
		public static stPluginLogItem handlePetVictim(stPluginLogItem LogItem)
		{
			if (LogItem.VictimType == ePluginEntityType.Pet)
			{
				LogItem.Victim = LogItem.Victim + "(" + gCurrentPlayer + ")";
			}
			return LogItem;
		}
		#endregion
	}
}
