/*
 * Loads fixed SWTOR lookup data into shared lists. Boss names go to EntityStaticList under
 * eGame.SWTOR, and each class's ability names go into EntityLists.gAbilityList, paired with an
 * eHumanClasses value. BuildHashedLists is the entry point and runs the boss step before the
 * ability step. The name arrays are private static data held by this class.
 */
using GuildStats_Shared_All;
using GameLogParser.Lists;

namespace GameLogParser.Parser.SWTor
{
	public static class SWTorStaticData
	{	public static void BuildHashedLists()
		{	BuildBossList();
			// Calling BuildHashedLists a second time adds no bosses, because BuildBossList has set
			// its array to null. Every ability name is still passed to AddItem again.
			BuildClassAbilityList();
		}
		
		/// <summary>
		/// Hands every name in each class array to gAbilityList.AddItem with that array's class,
		/// one loop per array, in this fixed order. Some names appear in more than one array, such
		/// as "Juyo Form", "Cold Blooded" and "Kolto Cloud", and "Force Quake" appears twice in one
		/// array. AddItem therefore gets those names several times, once per listing and in loop
		/// order; what it keeps is up to AddItem.
		/// </summary>
		private static void BuildClassAbilityList()
		{	foreach (string Class in gHumanJediGuardian)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.JediGuardian);
			}
			
			foreach (string Class in gHumanJediSentinel)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.JediSentinel);
			}
			
			foreach (string Class in gHumanMercenary)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Mercenary);
			}
			
			foreach (string Class in gHumanPowertech)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Powertech);
			}
			
			foreach (string Class in gHumanSniper)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Sniper);
			}
			
			foreach (string Class in gHumanJediShadow)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.JediShadow);
			}
			
			foreach (string Class in gHumanJediSage)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.JediSage);
			}
			
			foreach (string Class in gHumanScoundrel)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Scoundrel);
			}
			
			foreach (string Class in gHumanGunslinger)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Gunslinger);
			}
			
			foreach (string Class in gHumanVanguard)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Vanguard);
			}
			
			foreach (string Class in gHumanJuggernaut)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Juggernaut);
			}
			
			foreach (string Class in gHumanMarauder)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Marauder);
			}
			
			foreach (string Class in gHumanAssassin)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Assassin);
			}
			
			foreach (string Class in gHumanSorcerer)
			{	EntityLists.gAbilityList.AddItem(Class, eHumanClasses.Sorcerer);
			}
			
		}
		
		/// <summary>
		/// Boss names for SWTOR. The array is set to null once it has been registered, so its
		/// contents are handed over at most once.
		/// </summary>
		private static string[] gBossList = {"Annihilator Droid", "Gharj", "Ancient Pylons", "The Infernal Council", "Soa", "Bonethrasher", "Jarg", "Sorno", "Foreman Crusher", "G4-B3", "Karagga"};
		
		/// <summary>
		/// The null check turns every call after the first into a no-op.
		/// </summary>
		private static void BuildBossList()
		{	if (gBossList != null)
			{	for (int i = 0; i < gBossList.Length; i++)
				{	EntityStaticList.AddBoss(gBossList[i], eGame.SWTOR);
				}
			}
			// Dropping the reference releases the names and marks the bosses as registered.
			gBossList = null;
		}
		
		#region "Character classes"
		#region "SWTOR - Jedi Guardian - Done"
		/// <summary>
		/// Each array below pairs ability names with one eHumanClasses value. An array reaches
		/// gAbilityList only through a loop in BuildClassAbilityList.
		/// </summary>
		private static string[] gHumanJediGuardian = {"Guardian Leap", "Riposte", "Challenging Call", "Hilt Strike",
						 	 			"Guardian Strike"};
		#endregion

		#region "SWTOR - Jedi Sentinel - Done"
		private static string[] gHumanJediSentinel = {"Twin Arcs", "Overload Lightsaber",
									 "Juyo Form", "Arcing Strike"};
		#endregion

		#region "SWTOR - Mercenary - Done"
		private static string[] gHumanMercenary = {"Concussion Missile", 
								  					"Combat Support Cylinder", "Juyo Form", "Arcing Strike",
								  					"Kolto Missile", "Supercharged Gas"};
		#endregion

		#region "SWTOR - Powertech - done"
		private static string[] gHumanPowertech = {"Immolate", "Heat Blast"};
		#endregion

		#region "SWTOR - Operative - check missing abilities"
		private static string[] gHumanOperative = {"Corrosive Rounds", "Improvise"};
		#endregion

		#region "SWTOR - Sniper - Done"
		private static string[] gHumanSniper = {"Ambush", "Entrench", "Laze Target", "Suppresive Fire"};
		#endregion
				
		#region "SWTOR - Jedi Shadow - Done"
		private static string[] gHumanJediShadow = {"Shadow Strike", "Force Breach", 
									   "Whirling Blow", "Spinning Kick"};
		#endregion

		#region "SWTOR - Jedi Sage - Done"
		private static string[] gHumanJediSage = {"Restoration", "Force Quake",
									 "Force Quake", "Noble Sacrifice"};
		#endregion

		#region "SWTOR - Scoundrel - Done"
		private static string[] gHumanScoundrel = {"Back Blast", "Cold Blooded",
		                                         "Kolto Cloud", "Emergency Medpac",
		                                         "Slow-Release Medpac"};
		#endregion
				
		#region "SWTOR - Gunslinger - Done"
		private static string[] gHumanGunslinger = {"Cold Blooded", "Surprise Attack", 
												"Kolto Cloud", "Emergency Medpac",
												"Slow-Release Medpac"};
		#endregion

		#region "SWTOR - Vanguard - Done"
		private static string[] gHumanVanguard = {"Sticky Grenade", "Smoke Grenade"};
		#endregion
				
		#region "SWTOR - Juggernaut - Done"
		private static string[] gHumanJuggernaut = {"Chilling Scream", "Soresu Form", 
									"Endure Pain", "Threatening Scream"};
		#endregion

		#region "SWTOR - Marauder - DONE"
		private static string[] gHumanMarauder = {"Force Crush", "Obliterate", "Ataru Form"};
		#endregion
				
		#region "SWTOR - Assassin - Done"
		private static string[] gHumanAssassin = {"Death Field", "Wither", "Charge Mastery"};
		#endregion
		
		#region "SWTOR - Sorcerer - Done"
		private static string[] gHumanSorcerer = {"Dark Infusion", "Cloud Mind", "Force Storm", "Reanimation"};
		#endregion

		#endregion
	}
}
