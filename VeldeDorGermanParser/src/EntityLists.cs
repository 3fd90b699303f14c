/*
 * Holds three fixed German name lists: pets, ordinary mobs and named mobs. Each list sits behind a
 * static property that builds it on first read from its Create method and caches it in a private
 * field. Later reads return that same instance, so a change a caller makes to a returned list is
 * seen by every later reader. Nothing resets the fields, so each list is built at most once per
 * cache clear, and only if its property is read.
 */
using System.Collections.Generic;

namespace VeldeDor.GermanParser
{
	internal static class EntityLists
	{
		
		#region Pets
		
		/// <summary>
		/// Cache for PetList; null until the property is first read.
		/// </summary>
		private static List<string> petList;
		
		internal static List<string> PetList
		{
			get
			{
				// The null check is the only trigger for building the list. If the list is built
				// once and cached, later reads hand back the cached instance without rebuilding
				// it.
				if(petList == null)
				{
					petList = CreatePetList();
				}
				return petList;
			}
		}
		
		/// <summary>
		/// Builds a new list on each call; only the PetList getter calls it, so one instance is
		/// cached.
		/// </summary>
		private static List<string> CreatePetList()
		{
			// Entries are exact strings, with capitals, umlauts and ß as written. "Heroisches
			// Banner" and "Schutzgeist" also appear in MobList, so the same name can be found in
			// both lists.
			return new List<string> {
                "Todesschatten",
                "Gebiet der Maßlosigkeit",
                "Mitras Manifestation",
                "Set-Götze",
                "Götze der dunklen Verjüngung",
                "Feuergrube",
                "Lebensdieb",
                "Ernter",
                "Verderbter",
                "Verderber",
                "Eiskalter Hass",
                "Magus",
                "Schnitter",
                "Arkanist des Blutes",
                "Arkanist",
                "Parasitische Seele",
                "Erzmagus",
                "Nekrotische Bombe",
                "Todeslord",
                "Verstümmler",
                "Todesschemen",
                "Gefechtsbanner",
                "Heroisches Banner",
                "Gewitterwolkenbanner",
                "Kakodämon",
                "Dämonenrächer",
                "Dämonensklave",
                "Dämonen-Kriegsherr",
                "Dämonenvertrauter",
                "Dämonenwächter",
                "Lebender Feuersturm",
                "Schutzgeist",
                "Lebensklauen",
                "Treuer Kappa",
                "Verwüster von Jhil",
                "Sanddämon"
			};
		}
		
		#endregion
		
		#region Mobs
		
		/// <summary>
		/// Cache for MobList, filled on the getter's first read.
		/// </summary>
		private static List<string> mobList;
		
		/// <summary>
		/// Declared public, but the class is internal, so only this assembly can reach it.
		/// </summary>
		public static List<string> MobList
		{
			get
			{
				if(mobList == null)
				{
					mobList = CreateMobList();
				}
				return mobList;
			}
		}
		
		private static List<string> CreateMobList()
		{
			// The Kannibale entries use an en dash (–) with spaces around it, not a hyphen. A
			// hyphen typed in its place gives a different string.
			return new List<string> {
                "Kannibale – Fleischfetzer",
                "Kannibale – Fleischreißer",
                "Kannibale – Geisterredner",
                "Kannibale – Hinterhältler",
                "Kannibale – Arbeiter",
                "Kannibale – Gräber",
                "Primitiver Kannibale",
                "Kannibale – Knochenmahler",
                "Bösartiger Kannibale",
                "Kannibale – Häuptling",
                "Kannibale – Schädelknacker",
                "Bestialischer Kannibale",
                "Dinog-Beschützer",
                "Gefolterter Geist",
                "Zielpuppe",
                "Eiswürmling",
                "Schneemaus",
                "Hungriger Eiswurm",
                "Gletscherluchs",
                "Wilder Kannibale",
                "Elender Leichnam",
                "Vanir – Wachmann",
                "Vanir – Waldläufer",
                "Jugendlicher Braunbär",
                "Braunbärjunges",
                "Mondschwanz-Rotluchs",
                "Geistesgestörtes Zwergmammut",
                "Deformierte Leiche",
                "Feuergewebebanner",
                "Klippenaffe",
                "Feuergewebebanner",
                "Heroisches Banner",
                "Größerer Rotluchs",
                "Schneeaffe",
                "Fanatiker der Weißen Hand",
                "Gurnakhi-Invasor",
                "Weiße Hand-Hexenmeister",
                "Cor der Jäger",
                "Gurnakhi-Angreifer",
                "Gurnakhi-Rächer",
                "Gurnakhi-Wachposten",
                "Junger Schneeleopard",
                "Bergaffe",
                "Braunbär",
                "Gurnakhi-Bogenschütze",
                "Fremder",
                "Auslöscher",
                "Untergangspredigerin",
                "Vorläufer",
                "Sturmmagus",
                "Lehnsherr",
                "Schutzgeist",
                "Blutmagus"
			};
		}
		
		/// <summary>
		/// Cache for NamedMobList, filled on first read the same way as the other two lists.
		/// </summary>
		private static List<string> namedMobList;
		
		public static List<string> NamedMobList
		{
			get
			{
				if(namedMobList == null)
				{
					namedMobList = CreateNamedMobList();
				}
				return namedMobList;
			}
		}
		
		/// <summary>
		/// Returns a fresh list of named mobs. NamedMobList caches the first result.
		/// </summary>
		private static List<string> CreateNamedMobList()
		{
			// The comma after the last entry is allowed in a C# collection initializer and adds no
			// extra element.
			return new List<string> {
                 "Fightlion",
                 "Titan",
                 "Na'Tsu'Ko",
                 "Torumjumala",
                 "Torumjumalas Champion",
                 "Kamoinen",
                 "Vistrix",
                 "Meister der Ehrengarde",
                 "Kyllikki",
                 "Athyr-Bast die Schattenmeisterin",
                 "Schattenteufel-Lord",
                 "Excorant der Gargoylemeister",
                 "Yaremka der Seelenfresser",
                 "Sabazios",
                 "Chatha",
                 "Kharon",
                 "Hathor-Ka",
                 "Arbanus",
                 "Meister Gyas",
                 "Günstling von Louhi",
                 "Der Hüter der Artefakte",
                 "Toth-Amon",
			};
		}
		
		#endregion
	}
}
