/*
 * Formats numbers and durations as display text. Doubles are cut, not rounded, to two decimals,
 * damage values get comma thousands separators, and time spans become a clock-style string. The
 * double overload of the damage formatter runs the double formatter first and then groups digits.
 */
using System;

namespace GuildStats_Shared_All
{
  public static class GSStringUtils
  {
    /// <summary>
    /// Accepts either '.' or ',' as the decimal separator produced by the current culture and turns
    /// ',' into '.'. It then truncates after two decimal digits, e.g. 3.14159 gives "3.14" while
    /// 2.5 stays "2.5".
    /// </summary>
    public static string GetDoubleString(double Value)
    {
      string valueText = Value.ToString();
      int separatorIndex = valueText.IndexOf('.');
      if (separatorIndex == -1)
      {
        separatorIndex = valueText.IndexOf(',');
        valueText = valueText.Replace(",", ".");
      }
      if (separatorIndex == -1 || separatorIndex + 3 >= valueText.Length)
        return valueText;
      return valueText.Substring(0, separatorIndex + 3);
    }

    public static string GetDamageString(int Dmg)
    {
      string damageText = Dmg.ToString();
      int digitCount = 0;
      // Walks from the end toward the start and inserts a comma before every third digit, e.g.
      // 1234567 gives "1,234,567".
      for (int index = damageText.Length; index > 0; --index)
      {
        if (digitCount == 3)
        {
          damageText = damageText.Insert(index, ",");
          digitCount = 0;
        }
        ++digitCount;
      }
      return damageText;
    }

    public static string GetDamageString(double Dmg)
    {
      string doubleString = GSStringUtils.GetDoubleString(Dmg);
      int pointIndex = doubleString.IndexOf('.');
      if (pointIndex == -1)
        pointIndex = doubleString.Length;
      // A value already showing two decimals is returned without grouping, e.g. "1234.56" stays as
      // it is, while "1234.5" becomes "1,234.5" and 12345 becomes "12,345".
      if (doubleString.Length - pointIndex >= 3)
        return doubleString;
      int digitCount = 0;
      for (int index = pointIndex; index > 0; --index)
      {
        if (digitCount == 3)
        {
          doubleString = doubleString.Insert(index, ",");
          digitCount = 0;
        }
        ++digitCount;
      }
      return doubleString;
    }

    /// <summary>
    /// Days and hours appear only when non-zero, while minutes and seconds are always two digits.
    /// E.g. 1 day, 2 h, 5 min and 3 s gives "Days: 1 2:05:03", and 5 min 3 s gives "05:03".
    /// </summary>
    public static string GetTimeSpanString(TimeSpan tSpan)
    {
      string timeText = "";
      if (tSpan.Days != 0)
        timeText = string.Concat(new object[3]
        {
          "Days: ",
          tSpan.Days,
          " "
        });
      if (tSpan.Hours != 0)
        timeText = string.Concat(new object[3]
        {
          timeText,
          tSpan.Hours,
          ":"
        });
      if (tSpan.Minutes < 10)
        timeText = string.Concat(new object[3]
        {
          timeText,
          "0",
          tSpan.Minutes
        });
      else
        timeText = string.Concat(new object[2]
        {
          timeText,
          tSpan.Minutes
        });
      if (tSpan.Seconds < 10)
        timeText = string.Concat(new object[3]
        {
          timeText,
          ":0",
          tSpan.Seconds
        });
      else
        timeText = string.Concat(new object[3]
        {
          timeText,
          ":",
          tSpan.Seconds
        });
      return timeText;
    }
  }
}
