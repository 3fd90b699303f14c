/*
 * Combat statistics helpers: an estimate of time in combat from an entity's own actions, plus
 * percentage and per-second rates that return 0 instead of dividing by zero.
 */
using System;
using System.Collections.Generic;

namespace GuildStats_Shared_All.Stats
{
  public static class GSStatsUtils
  {
    /// <summary>
    /// Sums stretches of activity in which EntInfo is the attacker of Damage, Heal, Buff, Debuff,
    /// Cast or CastStart entries; an EncounterID of -1 takes all encounters. A pause longer than 7
    /// s between successive such entries, in list order, closes the current stretch, and that
    /// stretch counts only if it lasted longer than 7 s. The stretch still open at the end counts
    /// at any length.
    /// </summary>
    public static TimeSpan GetTimeInCombat(stEntityInfo EntInfo, ref List<stLogItem> LogList, int EncounterID)
    {
      TimeSpan totalTime = new TimeSpan();
      DateTime stretchStart = DateTime.MinValue;
      DateTime lastActionTime = DateTime.MinValue;
      bool inStretch = false;
      int filterByEncounter = EncounterID != -1 ? 1 : 0;
      for (int index = 0; index < LogList.Count; ++index)
      {
        if (filterByEncounter == 0 || LogList[index].EncounterID == EncounterID)
        {
          if (!(EntInfo != LogList[index].Attacker))
          {
            stLogItem logItem = LogList[index];
            switch (logItem.ActionType)
            {
              case eActionType.Damage:
              case eActionType.Heal:
              case eActionType.Buff:
              case eActionType.Debuff:
              case eActionType.Cast:
              case eActionType.CastStart:
                inStretch = true;
                if (stretchStart == DateTime.MinValue)
                {
                  stretchStart = logItem.LogTime;
                }
                else
                {
                  // The entry after a pause only updates lastActionTime, and the next entry opens
                  // the new stretch. E.g. actions at 0, 3, 6, 9, 20, 23 and 26 s add 9 s when the
                  // pause closes 0–9, then 3 s for 23–26 at the end, for 12 s in total.
                  TimeSpan pause = logItem.LogTime - lastActionTime;
                  if (pause.TotalSeconds > 7.0)
                  {
                    TimeSpan stretch = lastActionTime - stretchStart;
                    if (stretch.TotalSeconds > 7.0)
                      totalTime = totalTime.Add(stretch);
                    stretchStart = DateTime.MinValue;
                    inStretch = false;
                  }
                }
                lastActionTime = logItem.LogTime;
                break;
            }
          }
        }
      }
      if (inStretch)
      {
        TimeSpan stretch = lastActionTime - stretchStart;
        totalTime = totalTime.Add(stretch);
        inStretch = false;
      }
      return totalTime;
    }

    /// <summary>
    /// E.g. 25 of 200 gives 12.5; a zero amount or zero total gives 0.0.
    /// </summary>
    public static double GetPercentageOfTotal(int CurrentAmount, int TotalAmount)
    {
      if (CurrentAmount == 0 || TotalAmount == 0)
        return 0.0;
      return (double) CurrentAmount / (double) TotalAmount * 100.0;
    }

    public static double GetPercentageOfTotal(double CurrentAmount, double TotalAmount)
    {
      if (CurrentAmount == 0.0 || TotalAmount == 0.0)
        return 0.0;
      return CurrentAmount / TotalAmount * 100.0;
    }

    /// <summary>
    /// Plain ratio, e.g. 1500 over 60 s gives 25; zero seconds gives 0.0 rather than dividing by
    /// zero.
    /// </summary>
    public static double GetDPSValue(int Value, int Seconds)
    {
      if (Value == 0 || Seconds == 0)
        return 0.0;
      return (double) Value / (double) Seconds;
    }

    public static double GetDPSValue(double Value, double Seconds)
    {
      if (Value == 0.0 || Seconds == 0.0)
        return 0.0;
      return Value / Seconds;
    }
  }
}
