using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using GuildStats_Shared_All;
using GameLogParser.AoC;
using GuildStats_Shared_All.Stats;

namespace GameLogParser.Parser
{
  public static class ParserUtils
  {
    public static string GetFileDate(string FileName)
    {
      switch (DllSettings.Game)
      {
        case eGame.Rift: return GetRiftFileDate(FileName);
        case eGame.AoC: return GetAoCLogFileDate(FileName);
        // SecretWorld logs use the same file name pattern as AoC.
        case eGame.SecretWorld: return GetAoCLogFileDate(FileName);
        case eGame.SWTOR: return GetSWTORFileDate(FileName);
        // WoW lines carry month and day; the parser takes only the year from this date.
        case eGame.WoW: return new FileInfo(FileName).LastWriteTime.ToString("yyyy-MM-dd");
        default: throw new Exception("Unsupported game GetFileDate");
      }
    }

    private static string GetRiftFileDate(string FileName)
    {
        System.IO.FileInfo fInfo = new System.IO.FileInfo(FileName);
        // The Rift date comes from the file's last access time, not its name, and ends with a
        // trailing space.
        return fInfo.LastAccessTime.ToString("dd.MM.yyyy ");
    }
    private static string GetSWTORFileDate(string FileName)
    {
      String[] fileNameSplit = Path.GetFileName(FileName).Split('_');

      if (fileNameSplit == null || fileNameSplit.Length < 2)
      {
        return "";
      }

      // The part after the first '_' must parse as a date, otherwise an empty string is returned.
      string LogFileDate = fileNameSplit[1];
      DateTime DummyDate;
      if(DateTime.TryParse(LogFileDate, out DummyDate))
      {
        return LogFileDate;
      }

      return "";
    }

    /// <summary>
    /// Converts date from filename into dd/mm/yyyy.
    /// </summary>
    /// <param name="FileName">Filename</param>
    /// <returns>Date as dd/mm/yyyy
    /// null if no date could be extracted</returns>
    private static string GetAoCLogFileDate(string FileName)
    {
      try
      {
        // This keeps only the file name, so '-' characters in folder names do not affect the
        // split.
        int Pos = FileName.LastIndexOfAny(new char[] { '\\', '/' });

        FileName = FileName.Substring(Pos + 1);

        String LogDate = "";

        string[] Comp = FileName.Split(new char[] { '-' });

        // Date Part is 4-4-8_xxxx.log
        if (Comp[0] != "CombatLog" && Comp[0].ToLower() != "combatlog")
        {
          return null;
        }

        if (Int32.TryParse(Comp[1],out Pos) == false)
        {
          return null;
        }
        if (Int32.TryParse(Comp[2], out Pos) == false)
        {
          return null;
        }

        Pos = Comp[3].IndexOf("_");
        if (Pos == -1)
        {
          return null;
        }
        Comp[3] = Comp[3].Substring(0, Pos);

        if (Int32.TryParse(Comp[3], out Pos) == false)
        {
          return null;
        }

        // For example, "CombatLog-2011-03-15_1234.log" gives "15/03/2011".
        LogDate = Comp[3] + "/" + Comp[2] + "/" + Comp[1];

        return LogDate;
      }
      catch
      {
        // A name with too few '-' parts throws on indexing and ends here as null.
        return null;
      }
    }

    /// <summary>
    /// Opens the given file and returns a StreamReader for it
    /// </summary>
    /// <param name="FileName">Path of the file</param>
    /// <returns>StreamReader. If Stream is null, the file
    /// can't be opened</returns>
    public static StreamReader GetLogFileStream(string FileName, Encoding Enc = null)
    {
      if (Enc == null)
      {
        Enc = Encoding.UTF8;
      }

      try
      {
        // FileShare.ReadWrite lets the log be opened while the game still has it open for writing.
        FileStream fStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        StreamReader logFile = new StreamReader(fStream, Enc);
        return logFile;
      }
      catch
      {
        return null;
      }
    }

    public static TimeSpan GetTimeInCombat(stEntityInfo EntInfo, ref List<stLogItem> LogList, int EncounterID)
    {
      return GSStatsUtils.GetTimeInCombat(EntInfo, ref LogList, EncounterID);
    }

    public static TimeSpan GetTimeInCombat(stSqlEntityInfo EntInfo, List<stSqlLogItem> LogList, int EncounterID)
    {
      DateTime StartTime = DateTime.MinValue;
      DateTime End = DateTime.MinValue;
      bool InCombat = false;
      double TimeInCombat = 0d;
      // An EncounterID of -1 counts lines from every encounter.
      bool EncounterCheck = EncounterID != -1;

      for (int i = 0; i < LogList.Count; i++)
      {
        if (EncounterCheck && LogList[i].EncounterID != EncounterID)
        {
          continue;
        }

        // Only lines where the entity is the attacker or the victim count toward its combat time.
        if (EntInfo != LogList[i].Attacker && EntInfo != LogList[i].Victim)
        {
          continue;
        }
        // Combat starts only on a combat action type. Other lines are ignored until then.
        if (InCombat == false)
        {
          if (AoCLogUtils.IsCombatEvent(LogList[i].ActionType) == true)
          {
            InCombat = true;
            End = LogList[i].LogTime;
            StartTime = LogList[i].LogTime;
          }
        }
        else // InCombat == true
        {
          TimeSpan Diff = LogList[i].LogTime - End;
          // Gaps of up to 7 seconds between matching lines keep combat going. A longer gap closes
          // the current combat span.
          if (Diff.TotalSeconds <= 7d)
          {
            End = LogList[i].LogTime;
          }
          else // long pause, so we assume combat ended
          {
            InCombat = false;
            TimeSpan TimeSpanInCombat = End - StartTime;
            End = LogList[i].LogTime;
            // The span runs from the first combat event to the last one before the pause, so the
            // gap is not counted. For example, combat from 10:00:00 with the last event at
            // 10:00:20 and the next at 10:00:30 gives 20 seconds.
            double CombatSeconds = TimeSpanInCombat.TotalSeconds;
            TimeInCombat += CombatSeconds;
          }
        }
      }

      // If combat is still open after the last line, the span runs to the last matching event and
      // the 7 seconds are not taken off.
      if (InCombat == true)
      {
        TimeSpan Diff = LogList[LogList.Count - 1].LogTime - End;
        TimeInCombat += (End - StartTime).TotalSeconds;
        InCombat = false;
      }

      // Fractions of a second are dropped, so 23.9 seconds becomes 23.
      int TotalSeconds = (int)TimeInCombat; // ignore fractions, not sure if double arithmazic leads to correct results

      return new TimeSpan(0, 0, TotalSeconds);
    }

    /// <summary>
    /// reads one line of a logfile.
    /// Format/Encoding is not validated. 
    /// Lines are up to max size - end-of-line automatically.
    /// Empty lines lead to empty string being returned
    /// if file position faults this function will die...
    /// </summary>
    /// <param name="fStream"></param>
    /// <param name="Enc"></param>
    /// <returns>string when a line could be read</returns>
    public static string GetNextLine(ref StreamReader fStream, Encoding Enc = null, bool WaitForLineEnd = false)
    {
      if (Enc == null)
      {
        Enc = Encoding.UTF8;
      }

      const int MAX_SIZE = 2048;

      byte[] Buffer = new byte[MAX_SIZE];

      int I = 0;

      bool bEol = false;

      while (true)
      {
        // This reads bytes straight from BaseStream, so the line position depends on
        // BaseStream.Position and not on the StreamReader's buffer.
        int SelectedInput = fStream.BaseStream.ReadByte();

        switch (SelectedInput)
        {
          case '\n':
            bEol = true;
            break;
          case '\r':
            // After '\r', one more byte is skipped so a CRLF pair ends a single line.
            fStream.BaseStream.Position += 1;
            bEol = true;
            break;
          // End of stream returns null when nothing was collected, or when the caller waits for the
          // end of a line still being written; the caller uses this to stop reading.
          case -1:
            if (I == 0 || WaitForLineEnd) return null; // Stream ended
            bEol = true;
            break;
          default:
            break;
        }

        // A line longer than MAX_SIZE bytes is returned in pieces across calls.
        if (bEol == true || I >= MAX_SIZE)
        {
          break;
        }

        Buffer[I++] = (byte)SelectedInput;

      }

      string Line = Enc.GetString(Buffer, 0, I);

      return Line;
    }
  }
}
