/*
 * Builds the combat statistics of one entity from a list of parsed log items and formats them as
 * text. Parse resets the running totals, then walks the list once. When the switches are on, it
 * sets filtered abilities aside and folds the entity's pets into it. Items aimed at the entity
 * fill the defensive counts and the damage and healing taken. Items the entity causes with a
 * non-zero value fill the per-ability, per-heal and per-damage-type entries, the million
 * milestones and the three-second burst figures. The getters and GetStatsString only read what the
 * last Parse left. SorterAttackInformation orders the ability and heal lists by descending total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GuildStats_Shared_All;
using GameLogParser.AoC;

namespace GameLogParser.Stats
{
	public class StatsGenEntity: IDisposable
	{
		/// <summary>
		/// A total must go strictly above these values to set the milestone times, so exactly
		/// 1,000,000 does not count.
		/// </summary>
		private const int OneMillion = 1000000;
		private const int TwoMillion = 2000 * 1000;
		/// <summary>
		/// Length in seconds of each burst window; a gap of exactly 3 s stays in the same window.
		/// </summary>
		private const int BurstDmgTime = 3;

		/// <summary>
		/// Counts of outcomes in which the entity was the victim; Parse raises one counter per
		/// matching item.
		/// </summary>
		public struct stDefensiveInformation
		{
			public int Parries;
			public int Blocked;
			public int Dodge;
			public int Missed;
			public int Absorbed;
			public int Interrupted;
			public int Evade;
			public int Immune;
			public int Deflected;

			/// <summary>
			/// True as soon as any one counter is non-zero.
			/// </summary>
			public bool HasData()
			{
				if (Parries == 0 &&
					Blocked == 0 &&
					Dodge == 0 &&
					Missed == 0 &&
					Absorbed == 0 &&
					Interrupted == 0 &&
					Evade == 0 &&
					Immune == 0 &&
					Deflected == 0)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// One entry per ability, heal or damage type. For heals TotalDmg holds healing, and in the
		/// damage-type list AbilityIndex holds the eDamageType value instead of an ability index.
		/// </summary>
		public struct stAttackInformation
		{
			public string Name;
			public int AbilityIndex;
			public int TotalDmg;
			public int HighestCritHit;
			public int HighestHit;
			public int AttackCount;
			public int Crits;
			public int OverValue;
		}

		private string gName;
		private stDefensiveInformation gDefenivePos;
		
		private stEntityInfo gEntInfo;

		/// <summary>
		/// Parse reads these three switches, so set them before calling it; all three start false.
		/// </summary>
		private bool gMergePetDamage;
		private bool gHideSelfDmg;
		private bool gFilterAbilities;
				
		private int gTotalDmg;
		private int gTotalDmgTaken;
		private int gTotalHealingTaken;
		private int gTotalHealingDone;
		
		private int gTotalOverHeal;
		private int gTotalOverKill;

		private int gTotalFilterAbilityDamage;
		private int gTotalFilterAbilityHealing;

		private int gSelfInfilicteDamage;

		/// <summary>
		/// The largest single damage or debuff value received, with whoever dealt it; a later hit
		/// of equal size does not replace it.
		/// </summary>
		private int gBiggestHitTaken;
		private stEntityInfo gBiggestHitEntInfo;
		
		private ArrayList gAttacksList;
		private ArrayList gDamageTypes;
		private ArrayList gHealsList;

		private int gLogEntriesParsed;
		private DateTime gStartEntry;
		private DateTime gEndEntry;

		/// <summary>
		/// DateTime.MinValue means the milestone was not reached, and Parse also uses that value so
		/// that each time is set only once.
		/// </summary>
		private DateTime gOneMillionDmgTime;
		private DateTime gTwoMillionDmgTime;
		private DateTime gOneMillionHealTime;
		private DateTime gTwoMillionHealTime;
		
		/// <summary>
		/// Highest damage done in any 3 second window
		/// </summary>
		private int gBurtDamageDone;

		/// <summary>
		/// Highest healing done in any 3 second window
		/// </summary>
		private int gBustHealingDone;

		/// <summary>
		/// Only sets up empty lists; all figures stay zero until Parse runs.
		/// </summary>
		public StatsGenEntity(string Name, stEntityInfo EntInfo)
		{
			this.gName = Name;
			gEntInfo = EntInfo;

			gHideSelfDmg = false;

			gOneMillionDmgTime = DateTime.MinValue;
			gTwoMillionDmgTime = DateTime.MinValue;
			gOneMillionHealTime = DateTime.MinValue;
			gTwoMillionHealTime = DateTime.MinValue;

			gAttacksList = new ArrayList();
			gHealsList = new ArrayList();
			gDamageTypes = new ArrayList();

			gDefenivePos = new stDefensiveInformation();
		}

		/// <summary>
		/// Nulls the lists, so Parse and GetStatsString throw NullReferenceException if they are
		/// called afterwards.
		/// </summary>
		public void Dispose()
		{
			gAttacksList.Clear();
			gHealsList.Clear();
			gDamageTypes.Clear();

			gAttacksList = null;
			gHealsList = null;
			gDamageTypes = null;
		}

		public string Name
		{
			get { return gName; }
		}

		public stDefensiveInformation DefensiveInformation
		{
			get { return gDefenivePos; }
		}

		/// <summary>
		/// Total damage done to self
		/// </summary>
		public int SelfInflictedDamage
		{
			get { return gSelfInfilicteDamage; }
		}

		/// <summary>
		/// Highest damage done in any 3 second window
		/// </summary>
		public int HighestBurstDamageDone
		{
			get { return gBurtDamageDone; }
		}

		/// <summary>
		/// Highest healing done in any 3 second window
		/// </summary>
		public int HighestBurstHealDone
		{
			get { return gBustHealingDone; }
		}

		public int TotalDmg
		{
			get { return gTotalDmg; }
		}

		public int TotalOverKill
		{
			get { return gTotalOverKill; }
		}

		public int TotalOverHeal
		{
			get { return gTotalOverHeal; }
		}

		public int TotalDmgTaken
		{
			get { return gTotalDmgTaken; }
		}

		public int TotalHeal
		{
			get { return gTotalHealingDone; }
		}

		public int TotalHealTaken
		{
			get { return gTotalHealingTaken; }
		}

		public int TotalFilterAbilityDamage
		{
			get { return gTotalFilterAbilityDamage; }
		}

		public int TotalFilterAbilityHealing
		{
			get { return gTotalFilterAbilityHealing; }
		}

		public int BiggestHitTaken
		{
			get { return gBiggestHitTaken; }
		}

		public bool HideSelfDmg
		{
			get { return gHideSelfDmg; }
			set { gHideSelfDmg = value; }
		}

		public bool MergePetDamage
		{
			get { return gMergePetDamage; }
			set { gMergePetDamage = value; }
		}

		public bool FilterAbilities
		{
			get { return gFilterAbilities; }
			set { gFilterAbilities = value; }
		}

		public stEntityInfo BiggestHitTakenEntInfo
		{
			get { return gBiggestHitEntInfo; }
		}

		public stEntityInfo CurrentEntInfo
		{
			get { return gEntInfo; }
		}

		/// <summary>
		/// Time when the total damage hit 1 million
		/// </summary>
		public DateTime OneMillionDmgTime
		{
			get { return gOneMillionDmgTime; }
		}

		/// <summary>
		/// Time when the total damage hit 2 million
		/// </summary>
		public DateTime TwoMillionDmgTime
		{
			get { return gTwoMillionDmgTime; }
		}

		/// <summary>
		/// Time when the total healing done hit 1 million
		/// </summary>
		public DateTime OneMillionHealTime
		{
			get { return gOneMillionHealTime; }
		}

		/// <summary>
		/// Time when the total healing done hit 2 million
		/// </summary>
		public DateTime TwoMillionHealTime
		{
			get { return gTwoMillionHealTime; }
		}

		/// <summary>
		/// Atack Infromation 
		/// </summary>
		public ArrayList AttacksList
		{
			// Returns the live list, sorted by Parse, which is cleared and refilled on the next
			// Parse.
			get { return gAttacksList; }
		}

		/// <summary>
		/// Heal Information
		/// </summary>
		public ArrayList HealList
		{
			get { return gHealsList; }
		}

		/// <summary>
		/// Damage types list
		/// </summary>
		public ArrayList DamageTypes
		{
			get { return gDamageTypes; }
		}

		/// <summary>
		/// returns a string containing just stats logs parsing details
		/// </summary>
		/// <returns></returns>
		public string GetStatsStringDetails()
		{
			// Start and end stay DateTime.MinValue until a Parse has seen a non-empty list.
			string OutputStr = "Start of logs: " + gStartEntry.ToString() + System.Environment.NewLine;
			OutputStr += "End of logs: " + gEndEntry.ToString() + System.Environment.NewLine;
			OutputStr += "Lines parsed for information: " + GSStringUtils.GetDamageString(gLogEntriesParsed) + System.Environment.NewLine;

			return OutputStr;
		}

		public string GetStatsString()
		{
			int TempNum;
			int NumDmgAbilities;
			int NumHealAbilities;
			double TempNum2;
			string OutputStr;
			stAttackInformation TempStats;
			
			// Only the first five entries are shown, and Parse sorts both lists by descending
			// total, so these are the largest ones.
			NumDmgAbilities = gAttacksList.Count;
			if (NumDmgAbilities > 5)
				NumDmgAbilities = 5;

			NumHealAbilities = gHealsList.Count;
			if (NumHealAbilities > 5)
				NumHealAbilities = 5;

			OutputStr = "";

			#region offensive abilities
			if (NumDmgAbilities > 0)
			{
				OutputStr += "Offensive Abilities:" + System.Environment.NewLine;
				for (TempNum = 0; TempNum < NumDmgAbilities; TempNum++)
				{
					TempStats = (stAttackInformation)gAttacksList[TempNum];
					eDamageType				 AbilityDmgType;

					AbilityDmgType = EntityLists.gAbilityList.GetAbilityDamageType(TempStats.AbilityIndex);

					// A non-zero total also means AttackCount is above zero, since Parse raises
					// both together, which keeps the average below from dividing by zero.
					if (TempStats.TotalDmg != 0)
					{
						string TempString;

						TempString = TempStats.Name;
						OutputStr += TempString;
						if (AbilityDmgType != eDamageType.None)
						{
							TempString = " - " + AbilityDmgType.ToString();
							OutputStr += TempString;
						}
						else
						{
							TempString = " - White dmg";
							OutputStr += TempString;
						}
							
						TempNum2 = ((double)TempStats.TotalDmg) / (double)gTotalDmg;
						TempNum2 = TempNum2 * 100;

						// This is integer division, so 1,000 damage over 3 hits gives 333 before
						// formatting.
						TempString = " - Average hit - " + GSStringUtils.GetDoubleString(TempStats.TotalDmg / TempStats.AttackCount);
						OutputStr += TempString;

						if (TempStats.HighestCritHit != 0)
						{
							TempString = "Crit - " + GSStringUtils.GetDoubleString(TempStats.HighestCritHit);
							OutputStr += TempString;
						}

						if (TempStats.OverValue != 0)
						{
							double						OverPerc;
							// This is a share of the entity's whole damage, not of this ability's.
							OverPerc = ((double)TempStats.OverValue) / (double)gTotalDmg;
							OverPerc = OverPerc * 100;

							TempString = "Over damage - " + GSStringUtils.GetDoubleString(TempStats.OverValue) + " - " + GSStringUtils.GetDoubleString(OverPerc) + "%";
							OutputStr += TempString;
						}

						OutputStr += System.Environment.NewLine;
					}

				}

				OutputStr += System.Environment.NewLine;
			}
			#endregion

			#region healing  abilities
			if (NumHealAbilities > 0)
			{
				OutputStr += "Heals Abilities:" + System.Environment.NewLine;

				for (TempNum = 0; TempNum < NumHealAbilities; TempNum++)
				{
					stAttackInformation TempStats2;

					TempStats2 = (stAttackInformation)gHealsList[TempNum];

					// An entry can have a count of 0 when a hidden self-heal was skipped after the
					// entry was added.
					if (TempStats2.AttackCount != 0)
					{
						if (TempStats2.TotalDmg != 0)
						{
							// This is a share of all healing done, so 250,000 out of 1,000,000
							// prints 25%.
							TempNum2 = ((double)TempStats2.TotalDmg) / (double)gTotalHealingDone;
							TempNum2 = TempNum2 * 100;
							OutputStr += TempStats2.Name + " - " + GSStringUtils.GetDoubleString(TempNum2) + "%" + System.Environment.NewLine;

							if (TempStats2.OverValue != 0)
							{
								double						OverPerc;

								OverPerc = ((double)TempStats2.OverValue) / (double)gTotalHealingDone;
								OverPerc = OverPerc * 100;

								OutputStr += "Over Heal - " + GSStringUtils.GetDoubleString(TempStats2.OverValue) + " - " + GSStringUtils.GetDoubleString(OverPerc) + "%";
							}
						}

					}
					
					
				}
				#endregion
			}

			return OutputStr;
		}
		
		/// <summary>
		/// Fills every statistic from LogsList in one forward pass. The items need to be in time
		/// order for the burst windows and milestone times to mean anything.
		/// </summary>
		public void Parse(ref List<stLogItem> LogsList)
		{
			string TempStr;
			string TempStr2;
			string TempStr3;
			int TempDamageForBurstDmg;
			int TempHealingForBurstheal;
			DateTime BurstTime;
			DateTime BurstHealTime;
			TempStr = "Offhand";
			TempStr2 = "White damage";

			EntityLists.gAbilityList.GetAbilityIndex(ref TempStr, true);
			EntityLists.gAbilityList.GetAbilityIndex(ref TempStr2, true);

			// Per-run results are cleared first, so a null or empty list still leaves zeroed
			// totals and empty lists.
			gAttacksList.Clear();
			gHealsList.Clear();
			gDamageTypes.Clear();

			gTotalDmgTaken = 0;
			gTotalDmg = 0;

			gTotalHealingDone = 0;
			gTotalHealingTaken = 0;

			gBurtDamageDone = 0;
			gBustHealingDone = 0;

			gSelfInfilicteDamage = 0;

			gOneMillionDmgTime = DateTime.MinValue;
			gTwoMillionDmgTime = DateTime.MinValue;
			gOneMillionHealTime = DateTime.MinValue;
			gTwoMillionHealTime = DateTime.MinValue;

			TempDamageForBurstDmg = 0;
			TempHealingForBurstheal = 0;
			BurstTime = DateTime.MinValue;
			BurstHealTime = DateTime.MinValue;

			// Returns before the start and end times are set, so they keep their earlier values.
			if (LogsList == null || LogsList.Count == 0)
			{
				return;
			}

			// Start and end come from the first and last items, which assumes the list is in time
			// order.
			gStartEntry = LogsList[0].LogTime;
			gEndEntry = LogsList[LogsList.Count - 1].LogTime;

			for (int TempNum4 = 0; TempNum4 < LogsList.Count; TempNum4++)
			{
				stLogItem CurLog = LogsList[TempNum4];

				#region filterabilities
				// When the entity is the attacker, a filtered ability counts only toward the
				// filter totals. The item is then skipped for every other statistic, including
				// damage and healing taken.
				if (gFilterAbilities == true)
				{
					if (CurLog.AbilityNameIndex != -1)
					{
						if (EntityLists.gAbilityList.GetAbilityType(CurLog.AbilityNameIndex) == eAbilityType.Filtered)
						{
							// This if has no braces and governs only the switch; the continue
							// below runs for any attacker.
							if (CurLog.Attacker == gEntInfo)
							switch (CurLog.ActionType)
							{
								case eActionType.Damage:
									gTotalFilterAbilityDamage += CurLog.ActionValue;
									break;
								case eActionType.Heal:
									gTotalFilterAbilityHealing += CurLog.ActionValue;
									break;
							}
							continue;
						}
					}
				}
				#endregion
				
				// Pet items whose owner is this entity are rewritten to name the entity, so the
				// taken and offence sections below count pet hits and heals as its own.
				if (gMergePetDamage == true)
				{
					if (CurLog.Victim.EntType == eEntityType.Pet)
					{
						if (EntityLists.gNPCList.GetOwnerEntity(CurLog.Victim) == gEntInfo)
						{
							CurLog.Victim = gEntInfo;
						}
					}

					if (CurLog.Attacker.EntType == eEntityType.Pet)
					{
						if (EntityLists.gNPCList.GetOwnerEntity(CurLog.Attacker) == gEntInfo)
						{
							CurLog.Attacker = gEntInfo;
						}
					}
				}

				#region taken
				if (CurLog.Victim == gEntInfo)
				{
					switch (CurLog.ActionType)
					{
						case eActionType.Blocked:
							gDefenivePos.Blocked++;
							gLogEntriesParsed++;
							break;
						case eActionType.Dodged:
							gDefenivePos.Dodge++;
							gLogEntriesParsed++;
							break;
						case eActionType.Missed:
							gDefenivePos.Missed++;
							gLogEntriesParsed++;
							break;
						case eActionType.Parried:
							gDefenivePos.Parries++;
							gLogEntriesParsed++;
							break;
						case eActionType.Absorbed:
							gDefenivePos.Absorbed++;
							gLogEntriesParsed++;
							break;
						case eActionType.Interrupted:
							gDefenivePos.Interrupted++;
							gLogEntriesParsed++;
							break;
						case eActionType.Immune:
							gDefenivePos.Immune++;
							gLogEntriesParsed++;
							break;
						case eActionType.Evade:
							gDefenivePos.Evade++;
							gLogEntriesParsed++;
							break;
					}

					// Healing taken has no self check, so a self-heal counts here as well as in
					// healing done.
					if (CurLog.ActionType == eActionType.Heal)
					{
						gTotalHealingTaken += CurLog.ActionValue;
						gLogEntriesParsed++;
					}

					// The biggest hit includes self-hits. A self-hit goes to SelfInflictedDamage
					// only while HideSelfDmg is false and never goes to TotalDmgTaken.
					switch (CurLog.ActionType)
					{
						case eActionType.Damage:
						case eActionType.Debuff:
							gLogEntriesParsed++;
							if (CurLog.ActionValue > gBiggestHitTaken)
							{
								gBiggestHitTaken = CurLog.ActionValue;
								gBiggestHitEntInfo = CurLog.Attacker;
							}
							
							if (CurLog.Attacker == gEntInfo)
							{
								if (gHideSelfDmg == false)
									gSelfInfilicteDamage += CurLog.ActionValue;
							}
							else
							{
								gTotalDmgTaken += CurLog.ActionValue;
							}
							break;
					}
				}
				#endregion

				#region offence
				// Zero-value items never count as offence, so they also never reach the damage
				// types or bursts.
				if (CurLog.ActionValue != 0)
				{
					if (CurLog.Attacker == gEntInfo)
					{
						int TempIndex;
						stAttackInformation TempStats2;

						switch (CurLog.ActionType)
						{
							case eActionType.Damage:
							case eActionType.Debuff:
								// The entry is added before the HideSelfDmg check, so a hidden
								// self-hit can leave an entry whose count and total are both 0.
								// The continue then skips the damage types and bursts for that
								// item.
								TempIndex = GetAttackIndex(CurLog.AbilityNameIndex);
								if (TempIndex == -1)
								{
									TempStats2 = new stAttackInformation();
									TempStats2.AttackCount = 0;
									TempStats2.Crits = 0;
									TempStats2.Name = EntityLists.gAbilityList.GetAbilityName(CurLog.AbilityNameIndex);
									TempStats2.AbilityIndex = CurLog.AbilityNameIndex;

									TempIndex = gAttacksList.Add(TempStats2);
								}
								else
								{
									TempStats2 = (stAttackInformation)gAttacksList[TempIndex];
								}

								if (gHideSelfDmg == true && CurLog.Victim == CurLog.Attacker)
									continue;

								// A critical hit updates only HighestCritHit, and an ordinary hit
								// updates only HighestHit.
								if ((CurLog.ExtraInfo & eExtraInfo.CriticalHit) == eExtraInfo.CriticalHit)
								{
									TempStats2.Crits++;
								}

								TempStats2.AttackCount++;

								TempStats2.TotalDmg += CurLog.ActionValue;

								gLogEntriesParsed++;

								if ((CurLog.ExtraInfo & eExtraInfo.CriticalHit) == eExtraInfo.CriticalHit)
								{
									if (CurLog.ActionValue > TempStats2.HighestCritHit)
										TempStats2.HighestCritHit = CurLog.ActionValue;

								}

								if ((CurLog.ExtraInfo & eExtraInfo.CriticalHit) != eExtraInfo.CriticalHit)
								{
									if (CurLog.ActionValue > TempStats2.HighestHit)
										TempStats2.HighestHit = CurLog.ActionValue;
								}

								// Over-damage values still count toward TotalDmg; OverValue only
								// records how much of it was flagged.
								if ((CurLog.ExtraInfo & eExtraInfo.OverDamage) == eExtraInfo.OverDamage)
								{
									TempStats2.OverValue += CurLog.ActionValue;
									gTotalOverKill += CurLog.ActionValue;
								}

								// stAttackInformation is a struct, so the value taken out of the
								// ArrayList is a copy. It must be stored back, or the changes are
								// lost.
								gAttacksList[TempIndex] = TempStats2;

								// dmg types
								if (CurLog.DamageType == eDamageType.None)
								{
									gTotalDmg += CurLog.ActionValue;

									// Because of the else if, each item sets at most one
									// milestone. If one item lifts the total from 900,000 to
									// 2,100,000, the next item that adds damage sets the
									// two-million time.
									if (gTotalDmg > OneMillion &&
										gOneMillionDmgTime == DateTime.MinValue)
									{
										gOneMillionDmgTime = CurLog.LogTime;

									}
									else if (gTotalDmg > TwoMillion &&
										gTwoMillionDmgTime == DateTime.MinValue)
									{
										gTwoMillionDmgTime = CurLog.LogTime;
									}
								}
								break;
							case eActionType.Heal:
								TempIndex = GetHealIndex(CurLog.AbilityNameIndex);
								if (TempIndex == -1)
								{
									TempStats2 = new stAttackInformation();
									TempStats2.AttackCount = 0;
									TempStats2.Crits = 0;
									TempStats2.Name = EntityLists.gAbilityList.GetAbilityName(CurLog.AbilityNameIndex);
									TempStats2.AbilityIndex = CurLog.AbilityNameIndex;

									TempIndex = gHealsList.Add(TempStats2);
								}
								else
								{
									TempStats2 = (stAttackInformation)gHealsList[TempIndex];
								}

								if (gHideSelfDmg == true && CurLog.Victim == CurLog.Attacker)
									continue;

								if ((CurLog.ExtraInfo & eExtraInfo.CriticalHit) == eExtraInfo.CriticalHit)
								{
									TempStats2.Crits++;
									if (CurLog.ActionValue > TempStats2.HighestCritHit)
										TempStats2.HighestCritHit = CurLog.ActionValue;
								}
								else
								{
									if (CurLog.ActionValue > TempStats2.HighestHit)
										TempStats2.HighestHit = CurLog.ActionValue;
								}

								if ((CurLog.ExtraInfo & eExtraInfo.OverHealing) == eExtraInfo.OverHealing)
								{
									TempStats2.OverValue += CurLog.ActionValue;
									gTotalOverHeal += CurLog.ActionValue;
								}

								TempStats2.AttackCount++;
								TempStats2.TotalDmg += CurLog.ActionValue;

								gHealsList[TempIndex] = TempStats2;

								gLogEntriesParsed++;

								gTotalHealingDone += CurLog.ActionValue;

								// Healing milestones follow the same strict, one-per-item rule as
								// damage milestones.
								if (gTotalHealingDone > OneMillion &&
									gOneMillionHealTime == DateTime.MinValue)
								{
									gOneMillionHealTime = CurLog.LogTime;
								}
								else if (gTotalHealingDone > TwoMillion &&
									gTwoMillionHealTime == DateTime.MinValue)
								{
									gTwoMillionHealTime = CurLog.LogTime;
								}
								
								break;								
						}
				#endregion
				#region DamageTypes
						// Heals are left out, so a typed heal adds to neither the damage
						// types nor gTotalDmg.
						if (CurLog.DamageType != eDamageType.None && CurLog.ActionType != eActionType.Heal)
						{
							// This applies to any non-heal item the entity causes that has a type,
							// not only Damage and Debuff. A typed Damage item is therefore tracked
							// both here and in the ability list.
							TempStr3 = CurLog.DamageType.ToString();
							TempStr3.GetHashCode();
							// Damage-type entries are keyed by the enum value stored in
							// AbilityIndex, and this list is never sorted.
							TempIndex = GetListIndex(ref gDamageTypes, (int)CurLog.DamageType);
							if (TempIndex == -1)
							{
								TempStats2 = new stAttackInformation();
								TempStats2.AttackCount = 0;
								TempStats2.Crits = 0;
								TempStats2.Name = TempStr3;
								TempStats2.AbilityIndex = (int)CurLog.DamageType;

								TempIndex = gDamageTypes.Add(TempStats2);
							}
							else
							{
								TempStats2 = (stAttackInformation)gDamageTypes[TempIndex];
							}
							if ((CurLog.ExtraInfo & eExtraInfo.CriticalHit) == eExtraInfo.CriticalHit)
							{
								TempStats2.Crits++;
								if (CurLog.ActionValue > TempStats2.HighestCritHit)
									TempStats2.HighestCritHit = CurLog.ActionValue;
							}
							else
							{
								if (CurLog.ActionValue > TempStats2.HighestHit)
									TempStats2.HighestHit = CurLog.ActionValue;
							}
							TempStats2.AttackCount++;
							TempStats2.TotalDmg += CurLog.ActionValue;
							gDamageTypes[TempIndex] = TempStats2;
							// A typed damage item was already counted at the ability step, so one
							// item can raise gLogEntriesParsed more than once.
							gLogEntriesParsed++;

							// add to the damage
							gTotalDmg += CurLog.ActionValue;

							if (gTotalDmg > OneMillion &&
								gOneMillionDmgTime == DateTime.MinValue)
							{
								gOneMillionDmgTime = CurLog.LogTime;

							}
							else if (gTotalDmg > TwoMillion &&
								gTwoMillionDmgTime == DateTime.MinValue)
							{
								gTwoMillionDmgTime = CurLog.LogTime;
							}
						}
				#endregion

						// burst damage done
				#region burst dmg done
						switch ( CurLog.ActionType)
						{
							case eActionType.Damage:
							case eActionType.Debuff:
								// The windows are fixed, not sliding: the first item more than 3 s
								// after the window start opens a new window. Example: 100 at t=0,
								// 200 at t=2, 50 at t=3 and 300 at t=4 give 350 for the first
								// window, then a new window starts at t=4. BurstTime starts at
								// MinValue, so the first item always opens a window.
								if ((CurLog.LogTime - BurstTime).TotalSeconds > BurstDmgTime)
								{
									BurstTime = CurLog.LogTime;
									if (TempDamageForBurstDmg > gBurtDamageDone)
										gBurtDamageDone = TempDamageForBurstDmg;

									TempDamageForBurstDmg = CurLog.ActionValue;
								}
								else
								{
									TempDamageForBurstDmg += CurLog.ActionValue;
								}
								break;
							// Heal bursts use their own window and running sum, so damage and
							// heals never share a window.
							case eActionType.Heal:

								if ((CurLog.LogTime - BurstHealTime).TotalSeconds > BurstDmgTime)
								{
									BurstHealTime = CurLog.LogTime;
									if (TempHealingForBurstheal > gBustHealingDone)
										gBustHealingDone = TempHealingForBurstheal;

									TempHealingForBurstheal = CurLog.ActionValue;
								}
								else
								{
									TempHealingForBurstheal += CurLog.ActionValue;
								}

								break;
						}
				#endregion
					}
				}

			}

			// The last window is never closed inside the loop, so it is compared here.
			if (TempDamageForBurstDmg > gBurtDamageDone)
				gBurtDamageDone = TempDamageForBurstDmg;
			if (TempHealingForBurstheal > gBustHealingDone)
				gBustHealingDone = TempHealingForBurstheal;

			// ArrayList.Sort is not stable, so entries with equal totals may come out in any
			// order.
			gHealsList.Sort(new SorterAttackInformation());
			gAttacksList.Sort(new SorterAttackInformation());

			gAttacksList.TrimToSize();
			gHealsList.TrimToSize();
		}

		private string GetWhiteSpaces(int HowMany)
		{
			string TempStr;

			if (HowMany <= 0)
				return "";

			TempStr = "";
			for (int TempNum = 0; TempNum < HowMany; TempNum++)
			{
				TempStr += " ";
			}

			return TempStr;
		}

		/// <summary>
		/// A linear search on AbilityIndex that returns the first match or -1; it is used for the
		/// damage-type list, which is keyed by enum value.
		/// </summary>
		private int GetListIndex(ref ArrayList TempList, int AbilityIndex)
		{
			stAttackInformation TempStats;
			for (int TempNum = 0; TempNum < TempList.Count; TempNum++)
			{
				TempStats = (stAttackInformation)TempList[TempNum];
				if (TempStats.AbilityIndex == AbilityIndex)
				{
					return TempNum;
				}
			}

			return -1;
		}

		/// <summary>
		/// The same search over the ability list, which keeps one entry per ability.
		/// </summary>
		private int GetAttackIndex(int AbilityIndex)
		{
			stAttackInformation TempStats;
			for (int TempNum = 0; TempNum < gAttacksList.Count; TempNum++)
			{
				TempStats = (stAttackInformation)gAttacksList[TempNum];
				if (TempStats.AbilityIndex == AbilityIndex)
				{
					return TempNum;
				}
			}

			return -1;
		}

		/// <summary>
		/// Lookup for heal entries; the lists are separate, so one ability index can have both an
		/// attack entry and a heal entry.
		/// </summary>
		private int GetHealIndex(int AbilityIndex)
		{
			stAttackInformation TempStats;
			for (int TempNum = 0; TempNum < gHealsList.Count; TempNum++)
			{
				TempStats = (stAttackInformation)gHealsList[TempNum];
				if (TempStats.AbilityIndex == AbilityIndex)
				{
					return TempNum;
				}
			}

			return -1;
		}
	}

	/// <summary>
	/// Orders stAttackInformation values by descending TotalDmg; casting any other item type throws
	/// InvalidCastException.
	/// </summary>
	class SorterAttackInformation:				IComparer
	{
		public SorterAttackInformation()
		{
		}

		#region IComparer Members

		int IComparer.Compare(object x, object y)
		{
			StatsGenEntity.stAttackInformation TempX;
			StatsGenEntity.stAttackInformation TempY;

			TempX = (StatsGenEntity.stAttackInformation)x;
			TempY = (StatsGenEntity.stAttackInformation)y;

			if (TempX.TotalDmg > TempY.TotalDmg)
			{
				return -1;
			}

			if (TempX.TotalDmg < TempY.TotalDmg)
			{
				return 1;
			}
				
			return 0;
		}

		#endregion
	}
}
