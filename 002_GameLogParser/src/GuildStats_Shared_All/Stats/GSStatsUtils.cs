using System;
using System.Collections.Generic;

namespace GuildStats_Shared_All.Stats
{
  public static class GSStatsUtils
  {
    public static TimeSpan GetTimeInCombat(stEntityInfo EntInfo, ref List<stLogItem> LogList, int EncounterID)
    {
      TimeSpan timeSpan1 = new TimeSpan();
      DateTime dateTime1 = DateTime.MinValue;
      DateTime dateTime2 = DateTime.MinValue;
      bool flag = false;
      int num = EncounterID != -1 ? 1 : 0;
      for (int index = 0; index < LogList.Count; ++index)
      {
        if (num == 0 || (int) LogList[index].EncounterID == EncounterID)
        {
          if (!(EntInfo != LogList[index].Attacker))
          {
            stLogItem stLogItem = LogList[index];
            switch (stLogItem.ActionType)
            {
              case eActionType.Damage:
              case eActionType.Heal:
              case eActionType.Buff:
              case eActionType.Debuff:
              case eActionType.Cast:
              case eActionType.CastStart:
                flag = true;
                if (dateTime1 == DateTime.MinValue)
                {
                  dateTime1 = stLogItem.LogTime;
                }
                else
                {
                  TimeSpan timeSpan2 = stLogItem.LogTime - dateTime2;
                  if (timeSpan2.TotalSeconds > 7.0)
                  {
                    TimeSpan timeSpan4 = dateTime2 - dateTime1;
                    if (timeSpan4.TotalSeconds > 7.0)
                      timeSpan1 = timeSpan1.Add(timeSpan4);
                    dateTime1 = DateTime.MinValue;
                    flag = false;
                  }
                }
                dateTime2 = stLogItem.LogTime;
                break;
            }
          }
        }
      }
      if (flag)
      {
        TimeSpan timeSpan3 = dateTime2 - dateTime1;
        timeSpan1 = timeSpan1.Add(timeSpan3);
        flag = false;
      }
      return timeSpan1;
    }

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
