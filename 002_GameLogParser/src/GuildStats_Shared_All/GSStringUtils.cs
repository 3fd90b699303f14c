using System;

namespace GuildStats_Shared_All
{
  public static class GSStringUtils
  {
    public static string GetDoubleString(double Value)
    {
      string str = Value.ToString();
      int num = str.IndexOf('.');
      if (num == -1)
      {
        num = str.IndexOf(',');
        str = str.Replace(",", ".");
      }
      if (num == -1 || num + 3 >= str.Length)
        return str;
      int startIndex = num + 3;
      return str.Substring(0, startIndex);
    }

    public static string GetDamageString(int Dmg)
    {
      string str = Dmg.ToString();
      int num1 = 0;
      for (int index = str.Length; index > 0; --index)
      {
        if (num1 == 3)
        {
          str = str.Insert(index, ",");
          num1 = 0;
        }
        ++num1;
      }
      return str;
    }

    public static string GetDamageString(double Dmg)
    {
      string doubleString = GSStringUtils.GetDoubleString(Dmg);
      int num1 = doubleString.IndexOf('.');
      if (num1 == -1)
        num1 = doubleString.Length;
      if (doubleString.Length - num1 >= 3)
        return doubleString;
      int num2 = 0;
      for (int index = num1; index > 0; --index)
      {
        if (num2 == 3)
        {
          doubleString = doubleString.Insert(index, ",");
          num2 = 0;
        }
        ++num2;
      }
      return doubleString;
    }

    public static string GetTimeSpanString(TimeSpan tSpan)
    {
      string str = "";
      if (tSpan.Days != 0)
        str = string.Concat(new object[3]
        {
          (object) "Days: ",
          (object) tSpan.Days,
          (object) " "
        });
      if (tSpan.Hours != 0)
        str = string.Concat(new object[3]
        {
          (object) str,
          (object) tSpan.Hours,
          (object) ":"
        });
      if (tSpan.Minutes < 10)
        str = string.Concat(new object[3]
        {
          (object) str,
          (object) "0",
          (object) tSpan.Minutes
        });
      else
        str = string.Concat(new object[2]
        {
          (object) str,
          (object) tSpan.Minutes
        });
      if (tSpan.Seconds < 10)
        str = string.Concat(new object[3]
        {
          (object) str,
          (object) ":0",
          (object) tSpan.Seconds
        });
      else
        str = string.Concat(new object[3]
        {
          (object) str,
          (object) ":",
          (object) tSpan.Seconds
        });
      return str;
    }
  }
}
