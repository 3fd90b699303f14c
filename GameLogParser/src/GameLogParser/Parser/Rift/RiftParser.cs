/*
 * Turns a text combat log into stLogItem records stored in a LogStorage. ParseLog reads the file
 * line by line and hands each line to ParseLogLine, which splits off the time, the comma-separated
 * field block between " ( " and " ) ", and the trailing message. ParseCombatLine maps that block
 * to an action type, entities and an ability, while the message is read for critical hits,
 * bracketed extras and the damage type. Items that pass LogStorage validation and the optional
 * time window are stored, failed lines go to the bad-line store, and progress is reported as whole
 * percentages. State carried from line to line includes the log date, the latest time seen (used
 * under a lock to move the date forward when times jump back), and the current player, whose
 * change can clear the raid list.
 */
using System;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using GuildStats_Shared_All;
using GameLogParser.LogUtilities;


namespace GameLogParser.Parser.Rift;

/// <summary>
/// Each instance keeps its own lock, latest time and current player, while CopyInstance hands the
/// storage, stats, date, filter window and callback on to the new instance.
/// </summary>
public class RiftParser : iBaseParser
{
    /// <summary>
    /// Selects the bracket and damage-type rules used in ParseLogLine; each constructor sets it
    /// again before SharedConstructor runs.
    /// </summary>
    internal GuildStats_Shared_All.eLanguageList gParserLanguage = GuildStats_Shared_All.eLanguageList.English;

    /// <summary>
    /// Progress callback, called from ParseLog with whole percentages; null means no reporting.
    /// eLogParse updates it without locking, and cbProgressFileParse overwrites it directly.
    /// </summary>
    private ProgressFileParse gProgressFileParse;

    /// <summary>
    /// Destination of parsed items; it also supplies IsValidLogEntry, the bad-line store,
    /// StrangerList and the current player. It must be set before parsing, because ParseLog and the
    /// helpers use it directly.
    /// </summary>
    internal LogStorage gLogStorage;

    internal stLogReadingStats gLogReadingStats;

    /// <summary>
    /// Lower bound of the time window; DateTime.MinValue means no lower bound. ParseLog counts
    /// earlier items as skipped.
    /// </summary>
    internal DateTime gFilterStartTime;

    /// <summary>
    /// Upper bound of the time window; DateTime.MinValue means no upper bound.
    /// </summary>
    internal DateTime gFilterEndTime;

    /// <summary>
    /// Entity whose EntType is None. It serves as the empty attacker or victim and, in
    /// GetEntityDetails, as the no-owner marker compared with ==.
    /// </summary>
    private stEntityInfo gNoneEntity;

    /// <summary>
    /// Entity last seen with relation R=C; a different entity with that relation triggers the
    /// current-player update in GetEntityDetails.
    /// </summary>
    private stEntityInfo gCurrentPlayer;

    /// <summary>
    /// Guards gLogFileDate and gLastLogTime inside GetLogTimeFromString. SharedConstructor creates
    /// a new one for each instance, so copies do not share it.
    /// </summary>
    private object gLockObjectLogFileDate;

    /// <summary>
    /// Date text placed in front of every time of day before parsing; GetLogTimeFromString can
    /// advance it by a day.
    /// </summary>
    internal string gLogFileDate;

    /// <summary>
    /// When true, a change of current player keeps the raid list instead of clearing it.
    /// </summary>
    private bool gMultiFileParse;

    /// <summary>
    /// Latest time parsed so far. It starts at DateTime.MinValue, only moves forward, and is the
    /// reference for detecting a day change.
    /// </summary>
    private DateTime gLastLogTime;

    /// <summary>
    /// Both accessors use a compare-and-swap loop. The new delegate is built from a snapshot and
    /// stored only if the field still holds that snapshot; otherwise the loop retries with the
    /// newer value, so concurrent subscriptions are not lost.
    /// </summary>
    internal event ProgressFileParse eLogParse
    {
        add
        {
            ProgressFileParse progressFileParse = gProgressFileParse;
            ProgressFileParse progressFileParse2;
            do
            {
                progressFileParse2 = progressFileParse;
                ProgressFileParse value2 = (ProgressFileParse)Delegate.Combine(progressFileParse2, value);
                progressFileParse = Interlocked.CompareExchange(ref gProgressFileParse, value2, progressFileParse2);
            }
            while (progressFileParse != progressFileParse2);
        }
        remove
        {
            ProgressFileParse progressFileParse = gProgressFileParse;
            ProgressFileParse progressFileParse2;
            do
            {
                progressFileParse2 = progressFileParse;
                ProgressFileParse value2 = (ProgressFileParse)Delegate.Remove(progressFileParse2, value);
                progressFileParse = Interlocked.CompareExchange(ref gProgressFileParse, value2, progressFileParse2);
            }
            while (progressFileParse != progressFileParse2);
        }
    }

    public RiftParser()
    {
        gParserLanguage = GuildStats_Shared_All.eLanguageList.English;
        SharedConstructor();
    }

    /// <summary>
    /// Initialises the state every constructor needs, subclasses included: fresh stats and lock,
    /// the None entity, and both filter bounds set to MinValue, so no date filtering happens until
    /// SetLogFilterInformation is called.
    /// </summary>
    internal void SharedConstructor()
    {
        gLogReadingStats = new stLogReadingStats();
        this.gNoneEntity.EntType = GuildStats_Shared_All.eEntityType.None;
        gLockObjectLogFileDate = new object();
        gFilterStartTime = DateTime.MinValue;
        gFilterEndTime = DateTime.MinValue;
    }

    /// <summary>
    /// Builds a new English parser that reuses this parser's callback, storage, stats, date, filter
    /// window and multi-file flag, while its lock, latest time and current player start fresh.
    /// gLogFileDate must be set first, because the LogFileDate setter calls EndsWith on it and a
    /// null value throws.
    /// </summary>
    public virtual iBaseParser CopyInstance()
    {
        RiftParser riftParser = new RiftParser();
        riftParser.cbProgressFileParse = gProgressFileParse;
        riftParser.LogStorage = gLogStorage;
        riftParser.LogReadingStats = gLogReadingStats;
        riftParser.LogFileDate = gLogFileDate;
        riftParser.SetLogFilterInformation(gFilterStartTime, gFilterEndTime);
        riftParser.MultiFileParse = gMultiFileParse;
        return riftParser;
    }

    public bool MultiThreadedParsing => true;

    public string LogFileDate
    {
        get
        {
            return gLogFileDate;
        }
        // A value ending in a space gains one more space, so one trailing space becomes two. The
        // value must not be null, because EndsWith is called on it.
        set
        {
            gLogFileDate = value;
            if (gLogFileDate.EndsWith(" "))
            {
                gLogFileDate += " ";
            }
        }
    }

    public bool MultiFileParse
    {
        get
        {
            return gMultiFileParse;
        }
        set
        {
            gMultiFileParse = value;
        }
    }

    public LogStorage LogStorage
    {
        get
        {
            return gLogStorage;
        }
        set
        {
            gLogStorage = value;
        }
    }

    public GuildStats_Shared_All.eLanguageList ParserLanguage => gParserLanguage;

    /// <summary>
    /// Replaces the whole callback in one assignment, unlike eLogParse, which combines handlers.
    /// </summary>
    public ProgressFileParse cbProgressFileParse
    {
        get
        {
            return gProgressFileParse;
        }
        set
        {
            gProgressFileParse = value;
        }
    }

    public stLogReadingStats LogReadingStats
    {
        get
        {
            return gLogReadingStats;
        }
        set
        {
            gLogReadingStats = value;
        }
    }

    /// <summary>
    /// MinValue for either bound turns off that side of the window checked in ParseLog.
    /// </summary>
    public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
    {
        gFilterStartTime = StarTime;
        gFilterEndTime = EndTime;
    }

    /// <summary>
    /// Returns false only when the file cannot be opened. Otherwise it returns true, even when
    /// reading stops early because too many lines failed.
    /// </summary>
    public bool ParseLog(string FileName)
    {
        StreamReader srFile = ParserUtils.GetLogFileStream(FileName, null);
        if (srFile == null)
        {
            return false;
        }
        long fileLength = srFile.BaseStream.Length;
        // Last percentage passed to the callback, so each whole value is reported only once.
        int lastPercent = 0;
        string nextLine;
        while ((nextLine = ParserUtils.GetNextLine(ref srFile, null)) != null)
        {
            GuildStats_Shared_All.stLogItem TempLogItem = default(GuildStats_Shared_All.stLogItem);
            TempLogItem.EncounterID = -1;
            bool parsed;
            // Any exception from parsing, such as a non-numeric field or an unknown bracket word,
            // marks the line as failed instead of stopping the read.
            try
            {
                parsed = ParseLogLine(nextLine, ref TempLogItem);
            }
            catch
            {
                parsed = false;
            }
            if (parsed)
            {
                // Items rejected by IsValidLogEntry are dropped without changing any counter.
                if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref nextLine))
                {
                    // Lines outside the window also skip the progress update below, because
                    // continue goes straight to the next line.
                    if (gFilterStartTime != DateTime.MinValue && TempLogItem.LogTime < gFilterStartTime)
                    {
                        gLogReadingStats.LinesSkippedDueToDate++;
                        continue;
                    }
                    if (gFilterEndTime != DateTime.MinValue && TempLogItem.LogTime > gFilterEndTime)
                    {
                        gLogReadingStats.LinesSkippedDueToDate++;
                        continue;
                    }
                    gLogStorage.AddLogItem(TempLogItem);
                }
            }
            else
            {
                // Lines marked RemoveLogItem are neither counted as failures nor stored as bad
                // lines.
                if (TempLogItem.ActionType != GuildStats_Shared_All.eActionType.RemoveLogItem)
                {
                    gLogReadingStats.LinesFailed++;
                    gLogStorage.BadLogStorage.AddFailedLine(nextLine);
                }
                // Stops reading once more than 500 lines have failed and failures exceed 90% of
                // LinesReadTotal plus LinesRead. Example: 600 failed with 0 total and 650 read
                // gives 92.3%, so the loop ends; 600 failed out of 1000 gives 60%, and reading
                // goes on.
                if (gLogReadingStats.LinesFailed > 500 && (double)gLogReadingStats.LinesFailed / ((double)gLogReadingStats.LinesReadTotal + (double)gLogReadingStats.LinesRead) * 100.0 > 90.0)
                {
                    break;
                }
            }
            if (gProgressFileParse != null)
            {
                // The percentage is truncated to a whole number, and the callback fires only when
                // it changes. Example: position 1,030,000 of 2,000,000 bytes gives 51.5, reported
                // as 51 if the last report was 50. The position belongs to the underlying stream,
                // which can be ahead of the line just handled because the reader buffers.
                double position = srFile.BaseStream.Position;
                double percent = position / (double)fileLength * 100.0;
                int wholePercent = (int)percent;
                if (lastPercent != wholePercent)
                {
                    gProgressFileParse(wholePercent);
                    lastPercent = wholePercent;
                }
            }
        }
        srFile.Close();
        return true;
    }

    /// <summary>
    /// Counts the line in LinesRead and splits it into time, field block and message. It returns
    /// false only for a line with no field block that is not a Combat Begin or Combat End marker;
    /// other problems surface as exceptions that ParseLog catches. Heal and Damage lines can also
    /// store extra items in gLogStorage directly.
    /// </summary>
    public bool ParseLogLine(string Line, ref GuildStats_Shared_All.stLogItem TempLogItem)
    {
        gLogReadingStats.LinesRead++;
        int start = Line.IndexOf(" ( ");
        // The search starts at start + 1. When start is -1 this is 0, so the check below still catches
        // a missing opening bracket.
        int end = Line.IndexOf(" ) ", start + 1);
        // A line without a field block is accepted only as an encounter marker ending in "Combat
        // Begin" or "Combat End". Anything else is marked Error and returns false.
        if (start == -1 || end == -1)
        {
            if (Line.EndsWith("Combat Begin"))
            {
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.EncounterStart;
            }
            else if (Line.EndsWith("Combat End"))
            {
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.EncounterEnd;
            }
            else
            {
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Error;
                return false;
            }
            Line.IndexOf(' ');
            TempLogItem.DamageType = GuildStats_Shared_All.eDamageType.None;
            TempLogItem.Attacker.EntType = GuildStats_Shared_All.eEntityType.None;
            TempLogItem.Victim.EntType = GuildStats_Shared_All.eEntityType.None;
            // The marker's time is everything before " Combat".
            start = Line.IndexOf(" Combat");
            string markerTimeText = Line.Substring(0, start);
            TempLogItem.LogTime = GetLogTimeFromString(markerTimeText);
            return true;
        }
        // start - 1 leaves out the character before " ( ", so only the time text is passed on.
        string timeText = Line.Substring(0, start - 1);
        TempLogItem.LogTime = GetLogTimeFromString(timeText);
        start += " ( ".Length;
        // end now points just past the ')' of " ) ", so fieldsText ends with ')' and the space after it.
        // Later searches for the message start here.
        end++;
        string fieldsText = Line.Substring(start, end - start);
        // ParseCombatLine sets ActionType, so the switch below acts only on lines it classified as
        // Heal or Damage.
        bool parsed = ParseCombatLine(ref fieldsText, ref TempLogItem);
        switch (TempLogItem.ActionType)
        {
            case GuildStats_Shared_All.eActionType.Heal:
                // Overheal is read from a trailing ". (N overheal)" after the field block.
                // Example: "... for 500. (120 overheal)" yields the text "120 ", which int.Parse
                // accepts despite the trailing space, giving 120.
                if (Line.EndsWith(")"))
                {
                    int overhealStart = Line.IndexOf(". (", end);
                    int overhealEnd = Line.IndexOf("overheal)", end);
                    if (Line.Contains(" critically heals "))
                    {
                        TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.CriticalHit;
                    }
                    if (overhealStart > 0 && overhealEnd > 0)
                    {
                        overhealStart += ". (".Length;
                        string overhealText = Line.Substring(overhealStart, overhealEnd - overhealStart);
                        int actionValue = int.Parse(overhealText);
                        // The overheal becomes a separate Heal item, copied from the line's item
                        // with OverHealing and the overheal amount. It is stored here, only when
                        // the line's own item passes IsValidLogEntry, while that main item is left
                        // for ParseLog to store.
                        GuildStats_Shared_All.stLogItem overhealItem = default(GuildStats_Shared_All.stLogItem);
                        overhealItem = TempLogItem;
                        overhealItem.ActionValue = actionValue;
                        overhealItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.OverHealing;
                        overhealItem.ActionType = GuildStats_Shared_All.eActionType.Heal;
                        string CurrLine = null;
                        if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref CurrLine))
                        {
                            gLogStorage.AddLogItem(overhealItem);
                        }
                    }
                }
                break;
            case GuildStats_Shared_All.eActionType.Damage:
                // A trailing bracket holds value and keyword pairs. They go to the bracket parser
                // for the current language, which stores its own item.
                if (Line.EndsWith(")"))
                {
                    int textStart = Line.IndexOf(". (", end);
                    // If ". (" is not found, textStart is -1 and the search for ")" runs from the start
                    // of the line.
                    int textEnd = Line.IndexOf(")", textStart);
                    if (Line.Contains(" critically hits "))
                    {
                        TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.CriticalHit;
                    }
                    // After the bracket is parsed, the line is cut back so it ends at the period
                    // before " (". Example: "... for 200 Fire damage. (30 absorbed)" gives RawText
                    // "30 absorbed" and leaves "... for 200 Fire damage." for the damage-type
                    // checks below.
                    if (textStart != -1 || textEnd != -1)
                    {
                        textStart += ". (".Length;
                        string RawText = Line.Substring(textStart, textEnd - textStart);
                        switch (gParserLanguage)
                        {
                            case GuildStats_Shared_All.eLanguageList.English:
                                ParseBracketsEnglish(RawText, TempLogItem);
                                break;
                            case GuildStats_Shared_All.eLanguageList.German:
                                ParseBracketsGerman(RawText, TempLogItem);
                                break;
                        }
                        textStart -= " (".Length;
                        Line = Line.Substring(0, textStart);
                    }
                    // The damage type is the word just before " damage.". typeEnd is where that
                    // suffix starts, and GetWhiteSpaceIndexReverse finds where the word begins.
                    // Example: "... for 200 Fire damage." gives "Fire".
                    if (Line.EndsWith(" damage."))
                    {
                        int typeEnd = Line.Length - " damage.".Length;
                        int typeStart = GetWhiteSpaceIndexReverse(ref Line, typeEnd - 1);
                        string damageTypeText = Line.Substring(typeStart, typeEnd - typeStart);
                        TempLogItem.DamageType = GetDamageTypeFromStrEnglish(ref damageTypeText);
                    }
                    else if (gParserLanguage == GuildStats_Shared_All.eLanguageList.English && (textEnd = Line.IndexOf(" damage from ")) != -1)
                    {
                        textStart = GetWhiteSpaceIndexReverse(ref Line, textEnd - 1);
                        string damageTypeText = Line.Substring(textStart, textEnd - textStart);
                        TempLogItem.DamageType = GetDamageTypeFromStrEnglish(ref damageTypeText);
                    }
                    else if (gParserLanguage == GuildStats_Shared_All.eLanguageList.German && Line.EndsWith(" an."))
                    {
                        int typeEnd = Line.Length - "  an.".Length;
                        int typeStart = GetWhiteSpaceIndexReverse(ref Line, typeEnd - 1);
                        string damageTypeText = Line.Substring(typeStart, typeEnd - typeStart);
                        TempLogItem.DamageType = GetDamageTypeFromStrGerman(ref damageTypeText);
                    }
                }
                break;
        }
        return parsed;
    }

    /// <summary>
    /// Joins gLogFileDate and the time text and parses the result with the nb-NO culture. It holds
    /// the instance lock, so the date and the latest time are read and updated together.
    /// </summary>
    private DateTime GetLogTimeFromString(string Text)
    {
        Monitor.Enter(gLockObjectLogFileDate);
        string dateTimeText = gLogFileDate + " " + Text;
        DateTime logTime = DateTime.Parse(dateTimeText, System.Globalization.CultureInfo.GetCultureInfo("nb-NO"));
        if (gLastLogTime != DateTime.MinValue)
        {
            TimeSpan timeSpan = logTime - gLastLogTime;
            if (logTime < gLastLogTime && timeSpan.TotalHours < -22.0)
            {
                // The new date uses the "dd.MM.yyyy " format of GetFileDate, which nb-NO reads.
                LogFileDate = logTime.AddDays(1.0).ToString("dd.MM.yyyy ");
                dateTimeText = gLogFileDate + " " + Text;
                logTime = DateTime.Parse(dateTimeText, System.Globalization.CultureInfo.GetCultureInfo("nb-NO"));
            }
        }
        // gLastLogTime never moves backward, so an earlier line that arrives late does not reset
        // the reference.
        if (logTime > gLastLogTime)
        {
            gLastLogTime = logTime;
        }
        Monitor.Exit(gLockObjectLogFileDate);
        return logTime;
    }

    /// <summary>
    /// Reads the bracket text as value and keyword pairs and stores one item built from OrgItem.
    /// "zu viel des Guten" is hyphenated first so that it splits as a single keyword. An unknown
    /// keyword throws, and ParseLog counts the line as failed.
    /// </summary>
    private void ParseBracketsGerman(string RawText, GuildStats_Shared_All.stLogItem OrgItem)
    {
        if (RawText.Contains("zu viel des Guten"))
        {
            RawText = RawText.Replace("zu viel des Guten", "zu-viel-des-Guten");
        }
        string[] words = RawText.Split(' ');
        GuildStats_Shared_All.stLogItem TempLogItem = default(GuildStats_Shared_All.stLogItem);
        TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Error;
        // Keywords sit at odd indexes, each with its number just before it. Every case starts
        // again from OrgItem, so with "20 absorbiert 5 geblockt" only the Blocked item of 5
        // remains.
        for (int i = 1; i < words.Length; i += 2)
        {
            switch (words[i])
            {
                case "abgefangen":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Intercepted;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "abgewehrt":
                case "geblockt":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Blocked;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "zu-viel-des-Guten":
                    TempLogItem = OrgItem;
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.OverDamage;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "absorbiert":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Absorbed;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "überheilen":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Heal;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.OverHealing;
                    break;
                case "deflected":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.Deflected;
                    break;
                case "ignoriert":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.Ignored;
                    break;
                default:
                    throw new Exception("Unsupporeted Brackets type in ParseBrackets() " + words[i]);
            }
        }
        string CurrLine = null;
        if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref CurrLine))
        {
            gLogStorage.AddLogItem(TempLogItem);
        }
    }

    /// <summary>
    /// Uses the same pair scheme as ParseBracketsGerman with English keywords. Empty bracket text
    /// stores nothing.
    /// </summary>
    private void ParseBracketsEnglish(string RawText, GuildStats_Shared_All.stLogItem OrgItem)
    {
        if (string.IsNullOrEmpty(RawText))
        {
            return;
        }
        string[] words = RawText.Split(' ');
        GuildStats_Shared_All.stLogItem TempLogItem = default(GuildStats_Shared_All.stLogItem);
        TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Error;
        // Example: "20 absorbed 5 overkill" is read as two pairs. Because each case starts again
        // from OrgItem, only the overkill item (Damage, OverDamage, 5) is stored.
        for (int i = 1; i < words.Length; i += 2)
        {
            switch (words[i])
            {
                case "intercepted":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Intercepted;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "blocked":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Blocked;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "overkill":
                    TempLogItem = OrgItem;
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.OverDamage;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "absorbed":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Absorbed;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    break;
                case "overheal":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Heal;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.OverHealing;
                    break;
                case "deflected":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.Deflected;
                    break;
                case "ignored":
                    TempLogItem = OrgItem;
                    TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                    TempLogItem.ActionValue = int.Parse(words[i - 1]);
                    TempLogItem.ExtraInfo = GuildStats_Shared_All.eExtraInfo.Ignored;
                    break;
                default:
                    throw new Exception("Unsupporeted Brackets type in ParseBrackets() " + words[i]);
            }
        }
        string CurrLine = null;
        if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref CurrLine))
        {
            gLogStorage.AddLogItem(TempLogItem);
        }
    }

    /// <summary>
    /// Walks left from StartIndex and returns the index just after the first space found, which is
    /// where that word starts. Index 0 is never checked. When no space is found it returns -1,
    /// which makes the caller's Substring throw.
    /// </summary>
    private int GetWhiteSpaceIndexReverse(ref string Text, int StartIndex)
    {
        for (int i = StartIndex; i > 0; i--)
        {
            if (Text[i] == ' ')
            {
                return i + 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Exact, case-sensitive match on the clipped German word; unrecognised words give None rather
    /// than an error.
    /// </summary>
    private GuildStats_Shared_All.eDamageType GetDamageTypeFromStrGerman(ref string DmgType)
    {
        switch (DmgType)
        {
            case "Physisch-Schaden":
            case "Physisch-Schade":
                return GuildStats_Shared_All.eDamageType.Physical;
            case "Luft-Schade":
                return GuildStats_Shared_All.eDamageType.Air;
            case "Leben-Schade":
                return GuildStats_Shared_All.eDamageType.Life;
            case "Wasser-Schade":
                return GuildStats_Shared_All.eDamageType.Water;
            case "Tod-Schade":
                return GuildStats_Shared_All.eDamageType.Death;
            case "Feuer-Schade":
                return GuildStats_Shared_All.eDamageType.Fire;
            case "Erde-Schade":
            case "Erd-Schade":
                return GuildStats_Shared_All.eDamageType.Earth;
            default:
                return GuildStats_Shared_All.eDamageType.None;
        }
    }

    /// <summary>
    /// Exact, case-sensitive match on the English word; unrecognised words give None.
    /// </summary>
    private GuildStats_Shared_All.eDamageType GetDamageTypeFromStrEnglish(ref string DmgType)
    {
        switch (DmgType)
        {
            case "Physical":
                return GuildStats_Shared_All.eDamageType.Physical;
            case "Air":
                return GuildStats_Shared_All.eDamageType.Air;
            case "Life":
                return GuildStats_Shared_All.eDamageType.Life;
            case "Water":
                return GuildStats_Shared_All.eDamageType.Water;
            case "Death":
                return GuildStats_Shared_All.eDamageType.Death;
            case "Fire":
                return GuildStats_Shared_All.eDamageType.Fire;
            case "Earth":
                return GuildStats_Shared_All.eDamageType.Earth;
            default:
                return GuildStats_Shared_All.eDamageType.None;
        }
    }

    /// <summary>
    /// Reads the comma-separated field block. Field 0 is the numeric event code; fields 1 and 2
    /// hold '#'-separated type, relation and id for the attacker and victim; 3 and 4 hold their
    /// owners; 5 and 6 their names; then come the value, ability id and ability name. It always
    /// returns true, and bad fields throw instead.
    /// </summary>
    private bool ParseCombatLine(ref string Line, ref GuildStats_Shared_All.stLogItem TempLogItem)
    {
        string[] fields = Line.Split(',');
        TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Error;
        TempLogItem.DamageType = GuildStats_Shared_All.eDamageType.None;
        int code = int.Parse(fields[0]);
        // Codes not listed here leave ActionType as Error, which skips entity parsing below; codes
        // 24 and 25 become RemoveLogItem.
        switch (code)
        {
            case 1:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.CastStart;
                break;
            case 2:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Interrupted;
                break;
            case 3:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                break;
            case 4:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                break;
            case 5:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Heal;
                break;
            case 6:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Buff;
                break;
            case 7:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.DebuffRemoved;
                break;
            case 8:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Debuff;
                break;
            case 9:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.DebuffRemoved;
                break;
            case 10:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Missed;
                break;
            case 11:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Died;
                break;
            case 12:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Died;
                break;
            case 14:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                break;
            case 15:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Dodged;
                break;
            case 16:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Parried;
                break;
            case 19:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Resist;
                break;
            case 23:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Damage;
                break;
            case 22:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.LostStamina;
                break;
            case 24:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.RemoveLogItem;
                break;
            case 25:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.RemoveLogItem;
                break;
            case 26:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Immune;
                break;
            case 27:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.GainedStamina;
                break;
            case 28:
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.Heal;
                break;
        }
        int attackerNameIndex = 5;
        int victimNameIndex = 6;
        int valueIndex = 7;
        int abilityIdIndex = 8;
        int abilityNameIndex = 9;
        // An 11-field block has one extra column after the victim name, so the value and ability
        // fields shift by one. Example: with 10 fields the value is fields[7]; with 11 it is
        // fields[8], and the ability name is fields[10].
        if (fields.Length == 11)
        {
            valueIndex++;
            abilityIdIndex++;
            abilityNameIndex++;
        }
        // Entities, value and ability are parsed only for real actions; Error and RemoveLogItem
        // items keep their defaults.
        if (TempLogItem.ActionType != GuildStats_Shared_All.eActionType.Error && TempLogItem.ActionType != GuildStats_Shared_All.eActionType.RemoveLogItem)
        {
            string[] attackerTypeInfo = fields[1].Split('#');
            string[] victimTypeInfo = fields[2].Split('#');
            // An owner field other than "T=X#R=X#0" (with or without the surrounding spaces) gives
            // the owner's id in its third part, and the attacker is then resolved as an NPC tied
            // to that owner.
            if (fields[3] != "T=X#R=X#0" && fields[3] != " T=X#R=X#0 ")
            {
                string[] ownerInfo = fields[3].Split('#');
                ulong ownerId = ulong.Parse(ownerInfo[2]);
                GuildStats_Shared_All.stEntityInfo owner = EntityLists.GetEntityInformation(ownerId);
                TempLogItem.Attacker = GetEntityDetails(ref attackerTypeInfo, ref fields[attackerNameIndex], ref owner, ref TempLogItem.LogTime);
            }
            else
            {
                // A Debuff or DebuffRemoved line with a blank attacker name gets an NPC named
                // after the ability, added to the NPC list if missing, so the effect still has a
                // source.
                if ((TempLogItem.ActionType == GuildStats_Shared_All.eActionType.Debuff || TempLogItem.ActionType == GuildStats_Shared_All.eActionType.DebuffRemoved) && fields[attackerNameIndex] == "  ")
                {
                    int itemIndex = EntityLists.gNPCList.GetItemIndex(ref fields[abilityNameIndex], fields[abilityNameIndex].GetHashCode(), AutoAddIfMissing: true);
                    TempLogItem.Attacker = new GuildStats_Shared_All.stEntityInfo(itemIndex, GuildStats_Shared_All.eEntityType.NPC);
                }
                else
                {
                    TempLogItem.Attacker = GetEntityDetails(ref attackerTypeInfo, ref fields[attackerNameIndex], ref gNoneEntity, ref TempLogItem.LogTime);
                }
            }
            if (fields[4] != "T=X#R=X#0" && fields[4] != " T=X#R=X#0 ")
            {
                string[] ownerInfo = fields[4].Split('#');
                ulong ownerId = ulong.Parse(ownerInfo[2]);
                GuildStats_Shared_All.stEntityInfo owner = EntityLists.GetEntityInformation(ownerId);
                TempLogItem.Victim = GetEntityDetails(ref victimTypeInfo, ref fields[victimNameIndex], ref owner, ref TempLogItem.LogTime);
            }
            else
            {
                TempLogItem.Victim = GetEntityDetails(ref victimTypeInfo, ref fields[victimNameIndex], ref gNoneEntity, ref TempLogItem.LogTime);
            }
            // Value and ability are parsed last; a non-numeric value or ability id throws, and the
            // whole line fails.
            TempLogItem.ActionValue = int.Parse(fields[valueIndex]);
            TempLogItem.AbilityNameIndex = GetAbilityDetails(ref fields[abilityNameIndex], ref fields[abilityIdIndex]);
        }
        // Cast starts and interrupts aimed at a stranger are left without a victim.
        if (gLogStorage.StrangerList.Contains(TempLogItem.Victim) && (TempLogItem.ActionType == GuildStats_Shared_All.eActionType.CastStart || TempLogItem.ActionType == GuildStats_Shared_All.eActionType.Interrupted))
        {
            TempLogItem.Victim = gNoneEntity;
        }
        // For deaths, a stranger victim with a non-stranger attacker is swapped, so the attacker
        // becomes the victim. Any remaining stranger victim becomes StrangerList[0], and a
        // stranger attacker is cleared. If both sides end up None, the item is marked
        // RemoveLogItem.
        if (TempLogItem.ActionType == GuildStats_Shared_All.eActionType.Died)
        {
            if (gLogStorage.StrangerList.Contains(TempLogItem.Victim) && !gLogStorage.StrangerList.Contains(TempLogItem.Attacker))
            {
                TempLogItem.Victim = TempLogItem.Attacker;
                TempLogItem.Attacker = gNoneEntity;
            }
            if (gLogStorage.StrangerList.Contains(TempLogItem.Victim))
            {
                TempLogItem.Victim = gLogStorage.StrangerList[0];
            }
            if (gLogStorage.StrangerList.Contains(TempLogItem.Attacker))
            {
                TempLogItem.Attacker = gNoneEntity;
            }
            if (TempLogItem.Attacker.EntType == GuildStats_Shared_All.eEntityType.None && TempLogItem.Victim.EntType == GuildStats_Shared_All.eEntityType.None)
            {
                TempLogItem.ActionType = GuildStats_Shared_All.eActionType.RemoveLogItem;
            }
        }
        return true;
    }

    /// <summary>
    /// Looks the ability up by its numeric id and reads the name only when the id is new. The name
    /// loses its first and last character; if nothing is left, as with a two-character raw name, it
    /// is recorded as "White Damage".
    /// </summary>
    private int GetAbilityDetails(ref string RawAbilityName, ref string RawAbilityID)
    {
        uint abilityId = uint.Parse(RawAbilityID);
        int abilityIndex = EntityLists.gAbilityList.GetAbilityIndexFromID(abilityId);
        if (abilityIndex == -1)
        {
            string abilityName = GetTextFromStringRemoveWhiteSpace(ref RawAbilityName);
            if (string.IsNullOrEmpty(abilityName))
            {
                abilityName = "White Damage";
            }
            abilityIndex = EntityLists.gAbilityList.GetAbilityIndexFromID(abilityId, ref abilityName, AutoAdd: true);
        }
        return abilityIndex;
    }

    /// <summary>
    /// Resolves one attacker or victim to an entity. A blank name gives StrangerList[0]. Otherwise
    /// the id in TypeInfo[2] is looked up: in the NPC list for " T=N" and " T=X", in the player
    /// list for " T=P". New NPCs and players are added under their clipped name, while an unknown "
    /// T=X" id and any other type become StrangerList[0].
    /// </summary>
    private GuildStats_Shared_All.stEntityInfo GetEntityDetails(ref string[] TypeInfo, ref string RawName, ref GuildStats_Shared_All.stEntityInfo OwnerEnt, ref DateTime ActiveTime)
    {
        if (string.IsNullOrEmpty(RawName) || RawName.Trim().Length == 0)
        {
            return gLogStorage.StrangerList[0];
        }
        ulong iD = ulong.Parse(TypeInfo[2]);
        GuildStats_Shared_All.stEntityInfo entInfoTemp;
        if (OwnerEnt == gNoneEntity)
        {
            switch (TypeInfo[0])
            {
                case " T=N":
                    entInfoTemp = EntityLists.gNPCList.GetIndexFromID(iD);
                    if (entInfoTemp.EntType == GuildStats_Shared_All.eEntityType.Error)
                    {
                        string npcName = GetTextFromStringRemoveWhiteSpace(ref RawName);
                        entInfoTemp = EntityLists.gNPCList.GetIndexFromID(iD, ref npcName, AutoAdd: true);
                    }
                    break;
                case " T=P":
                    entInfoTemp = EntityLists.gHumanList.GetIndexFromID(iD);
                    if (entInfoTemp.EntType == GuildStats_Shared_All.eEntityType.Error)
                    {
                        string playerName = GetTextFromStringRemoveWhiteSpace(ref RawName);
                        entInfoTemp = EntityLists.gHumanList.GetIndexFromID(iD, ref playerName, AutoAdd: true);
                    }
                    break;
                case " T=X":
                    entInfoTemp = EntityLists.gNPCList.GetIndexFromID(iD);
                    if (entInfoTemp.EntType == GuildStats_Shared_All.eEntityType.Error)
                    {
                        entInfoTemp = gLogStorage.StrangerList[0];
                    }
                    break;
                default:
                    entInfoTemp = gLogStorage.StrangerList[0];
                    break;
            }
            // Relations are handled only for entities without an owner. R=C makes the entity the
            // current player in the raid list, the storage and gCurrentPlayer, clearing the raid
            // list first unless MultiFileParse is set. R=R and R=G record the member as active at
            // this line's time. R=O removes the member when RemovePlayersThatLeaveRaid is on.
            switch (TypeInfo[1])
            {
                case "R=C":
                    if (gCurrentPlayer != entInfoTemp)
                    {
                        if (!gMultiFileParse)
                        {
                            EntityLists.gRaidList.Clear();
                        }
                        EntityLists.gRaidList.CurrentPlayer = entInfoTemp;
                        gLogStorage.CurrentPlayer = entInfoTemp;
                        gCurrentPlayer = entInfoTemp;
                    }
                    break;
                case "R=R":
                    EntityLists.gRaidList.UpdateMemberActivity(entInfoTemp, ActiveTime);
                    break;
                case "R=G":
                    EntityLists.gRaidList.UpdateMemberActivity(entInfoTemp, ActiveTime);
                    break;
                case "R=O":
                    if (EntityLists.gRaidList.RemovePlayersThatLeaveRaid)
                    {
                        EntityLists.gRaidList.Remove(entInfoTemp);
                    }
                    break;
            }
        }
        else
        {
            // An owner lookup that returned Error is treated as no owner; the entity is then
            // looked up as an NPC tied to that owner, with its clipped name.
            if (OwnerEnt.EntType == GuildStats_Shared_All.eEntityType.Error)
            {
                OwnerEnt = gNoneEntity;
            }
            string npcName = GetTextFromStringRemoveWhiteSpace(ref RawName);
            entInfoTemp = EntityLists.gNPCList.GetIndexFromID(iD, ref npcName, OwnerEnt);
        }
        return entInfoTemp;
    }

    /// <summary>
    /// Drops exactly one character at each end without checking what they are, so " Fireball "
    /// becomes "Fireball"; raw text shorter than two characters throws.
    /// </summary>
    private string GetTextFromStringRemoveWhiteSpace(ref string Raw)
    {
        return Raw.Substring(1, Raw.Length - 2);
    }

    public enum eEntityRelationShip
    {
        Self = 0,
        Party = 1,
        Raid = 2,
        Side = 3,
        Enemy = 4
    }
}
