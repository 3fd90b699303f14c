/*
 * Sums, from the newest log items, the damage and healing done and taken in about the last second,
 * either for one given entity or for the whole raid with the current player's share split out.
 * Both methods walk LogStorage.Logs from the end backwards. The newest item's time becomes the
 * reference time and is returned in the result's Time, and the scan stops at the first item more
 * than one second older. They read the shared EntityLists encounter and raid lists and return an
 * empty result while the encounter list is empty.
 */
using System;
using GuildStats_Shared_All;
using GameLogParser.AoC;

namespace GameLogParser.LogUtilities
{	
	public class GenRealTimeInfo
	{
		private const int gTimeBetweenEncounters = 15;
		
		private LogStorage gLogStorge;
		/// <summary>
		/// The player whose own figures RealTimeGetDPSInfoRaid reports next to the raid totals; it
		/// is compared with == against log attackers and victims.
		/// </summary>
		stEntityInfo		gCurrentPlayerInfo;
		
		public GenRealTimeInfo(LogStorage iLogStorage, stEntityInfo CurrentPlayerInfo)
		{
			gLogStorge = iLogStorage;
			gCurrentPlayerInfo = CurrentPlayerInfo;
		}
		
		/// <summary>
		/// returns dps and hps of the entity from the most recent logs
		/// </summary>
		/// <returns></returns>
		public stDPSInfoEntity RealTimeGetDPSInfo(stEntityInfo EntInfo)
		{
			stDPSInfoEntity Ret;
			int TempLogIndex;

			Ret = new stDPSInfoEntity();
			// Time stays DateTime.MinValue when the method returns before scanning, which marks a
			// result with no data.
			Ret.Time = DateTime.MinValue;
			if (gLogStorge.Logs.Count == 25 ||
				EntityLists.gEncounterList.Count == 0)
			{
				return Ret;
			}

			bool FirstTime;
			DateTime MostRecentTime;
			FirstTime = false;
			MostRecentTime = DateTime.MinValue;

			// Newest first, and the first pass fixes the reference time. Example: with the newest
			// item at 5.0 s, an item at 4.0 s (a gap of exactly 1 s) still counts, and one at 3.9
			// s ends the scan.
			for (TempLogIndex = gLogStorge.Logs.Count - 1; TempLogIndex > 0; TempLogIndex--)
			{
				if (FirstTime == false)
				{
					MostRecentTime = gLogStorge.Logs[TempLogIndex].LogTime;
					Ret.Time = MostRecentTime;
					FirstTime = true;
				}

				// TimeSpan.TotalSeconds is the whole gap, so any item more than a second older than
				// the newest one stops the loop.
				if ((MostRecentTime - gLogStorge.Logs[TempLogIndex].LogTime).TotalSeconds > 1)
				{
					break;
				}
													
				// One item can add to both DPS and DPSTaken when the entity hits itself.
				if (AoCLogUtils.IsAttackEvent(gLogStorge.Logs[TempLogIndex].ActionType))
				{
					if (gLogStorge.Logs[TempLogIndex].Attacker == EntInfo)
					{
						Ret.DPS += gLogStorge.Logs[TempLogIndex].ActionValue;
					}

					if (gLogStorge.Logs[TempLogIndex].Victim == EntInfo)
					{
						Ret.DPSTaken += gLogStorge.Logs[TempLogIndex].ActionValue;
					}
				}


				// hps
				if (gLogStorge.Logs[TempLogIndex].ActionType == eActionType.Heal)
				{
					if (gLogStorge.Logs[TempLogIndex].Attacker == EntInfo)
					{
						Ret.HPS += gLogStorge.Logs[TempLogIndex].ActionValue;
					}
					if (gLogStorge.Logs[TempLogIndex].Victim == EntInfo)
					{
						Ret.HPSTaken += gLogStorge.Logs[TempLogIndex].ActionValue;
					}
				}
			}

			return Ret;
		}
		
		
		
		/// <summary>
		/// returns raid and own dps and hps from the most recent logs
		/// </summary>
		/// <returns></returns>
		public stDPSInfoRaid RealTimeGetDPSInfoRaid()
		{
			stDPSInfoRaid Ret;
			int TempLogIndex;

			Ret = new stDPSInfoRaid();
			Ret.Time = DateTime.MinValue;
			if (gLogStorge.Logs.Count <= 25 ||
				EntityLists.gEncounterList.Count == 0)
			{
				return Ret;
			}

			int CurEncounterIndex;
			stEncounter CurEncounter;
			int LogStoregeIndex;
			TimeSpan TimeDiff;
			
			// The newest encounter's last log index must point inside Logs; -1 or an index past
			// the end returns the empty result.
			CurEncounterIndex = EntityLists.gEncounterList.Count - 1;
			CurEncounter = EntityLists.gEncounterList.GetItem(CurEncounterIndex);

			LogStoregeIndex = CurEncounter.LogIndexes[CurEncounter.LogIndexes.Count - 1];
			if (LogStoregeIndex == -1 || LogStoregeIndex >= gLogStorge.Logs.Count)
				return Ret;

			TimeDiff = DateTime.Now - gLogStorge.Logs[LogStoregeIndex].LogTime;

			bool FirstTime;
			DateTime MostRecentTime;
			FirstTime = false;
			MostRecentTime = DateTime.MinValue;

			for (TempLogIndex = gLogStorge.Logs.Count - 1; TempLogIndex > 0; TempLogIndex--)
			{
				if (FirstTime == false)
				{
					MostRecentTime = gLogStorge.Logs[TempLogIndex].LogTime;
					FirstTime = true;
					Ret.Time = MostRecentTime;
				}

				if ((MostRecentTime - gLogStorge.Logs[TempLogIndex].LogTime).TotalSeconds > 1)
				{
					break;
				}
													
				if (AoCLogUtils.IsAttackEvent(gLogStorge.Logs[TempLogIndex].ActionType))
				{
					// A raid member is any entity whose lookup index is 0 or more. The self
					// figures sit inside this branch, so they stay 0 when the current player is
					// not in the raid list.
					if (EntityLists.gRaidList.GetItemIndex(gLogStorge.Logs[TempLogIndex].Attacker) >= 0)
					{
						Ret.RaidDPS += gLogStorge.Logs[TempLogIndex].ActionValue;

						if (gLogStorge.Logs[TempLogIndex].Attacker == gCurrentPlayerInfo)
						{
							Ret.SelfDPS += gLogStorge.Logs[TempLogIndex].ActionValue;
						}
					}
					if (EntityLists.gRaidList.GetItemIndex(gLogStorge.Logs[TempLogIndex].Victim) >= 0)
					{
						Ret.RaidDPSTaken += gLogStorge.Logs[TempLogIndex].ActionValue;
						if (gLogStorge.Logs[TempLogIndex].Victim == gCurrentPlayerInfo)
						{
							Ret.SelfDPSTaken += gLogStorge.Logs[TempLogIndex].ActionValue;
						}
					}
				}


				// hps
				if (gLogStorge.Logs[TempLogIndex].ActionType == eActionType.Heal)
				{
					if (EntityLists.gRaidList.GetItemIndex(gLogStorge.Logs[TempLogIndex].Attacker) >= 0)
					{
						Ret.RaidHPS += gLogStorge.Logs[TempLogIndex].ActionValue;
						if (gLogStorge.Logs[TempLogIndex].Attacker == gCurrentPlayerInfo)
						{
							Ret.SelfHPS += gLogStorge.Logs[TempLogIndex].ActionValue;
						}
					}
					// Heal taken is tracked only for the current player, with no raid-membership
					// check and no raid-wide total.
					if (gLogStorge.Logs[TempLogIndex].Victim == gCurrentPlayerInfo)
					{
						Ret.SelfHPSTaken += gLogStorge.Logs[TempLogIndex].ActionValue;
					}
				}
			}

			return Ret;
		}
	}
}
