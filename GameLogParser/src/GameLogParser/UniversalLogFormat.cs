/*
 * Reads and writes a comma-separated combat log text format in which each data line holds a time,
 * attacker, action type, victim, ability, value, damage type and extra flag. Writing emits a
 * commented header with LogLanguage and LogVersion lines, then one line per entry, taken either
 * from LogStorage or from a LogTransfer whose indices are first remapped to RemoteIndex values.
 * ParseLog skips comments, waits for both header lines, parses and time-filters each data line
 * into LogStorage, and finally splits "Pet (Owner)" names into pets tied to owners. LogStorage
 * must be assigned before ParseLog or the storage-based WriteLogFile is called.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using GameLogParser.LogUtilities;
using GameLogParser.Parser;

using GuildStats_Shared_All;

namespace GameLogParser
{
    public class UniversalLogFormat : iBaseParser
    {
        /// <summary>
        /// Written as the LogVersion header value by WriteInfoMsg.
        /// </summary>
        private const string gParserVersion = "1.1.0.0";

        /// <summary>
        /// Used both to format LogTime when writing and to parse it when reading, so a written file
        /// parses back only while both sides use this same culture.
        /// </summary>
        private System.Globalization.CultureInfo gCultureInfoNO;
        /// <summary>
        /// Set by each WriteLogFile call and closed at its end; WriteInfoMsg and WriteLogItemToFile
        /// write through it, so they only work inside a write.
        /// </summary>
        private StreamWriter gFileWriter;

        private event ProgressFileParse eLogParse;
        private iEntAndAbilityLists gEntityList;

        private LogStorage gLogStorage;
        private stLogReadingStats gLogReadingStats;

        /// <summary>
        /// Enum member names indexed by enum value, built once in the constructor and scanned by
        /// the string-to-enum lookups.
        /// </summary>
        private string[] gDmgTypes;
        private string[] gActionTypes;

        private DateTime gFilterStartTime;
        private DateTime gFilterEndTime;
        /// <summary>
        /// Turned on by SetLogFilterInformation and never turned off here, so every later ParseLog
        /// applies the stored bounds.
        /// </summary>
        private bool gFilterLogsBasedOnTime;
        private bool gMTMultiThreadingParsing;
        private string gLogFileDate;

        private bool gMultiFileParse;

        public UniversalLogFormat(iEntAndAbilityLists EntList)
	    {
            gCultureInfoNO = new System.Globalization.CultureInfo("nb-NO", true);
            
            gEntityList = EntList;
            gLogReadingStats = new stLogReadingStats();

            // Each name is stored at index i by casting i to the enum, so the table matches enum
            // values only while the members run 0..n-1 without gaps; the lookup methods rely on
            // this when they cast the found index back.
            int Dmg = Enum.GetValues(typeof(eDamageType)).Length;
            gDmgTypes = new string[Dmg];

            for (int i = 0; i < Dmg; i++)
            {
                eDamageType tType = (eDamageType)i;
                gDmgTypes[i] = tType.ToString();
            }

            int ALogTypes = Enum.GetValues(typeof(eActionType)).Length;
            gActionTypes = new string[ALogTypes];

            for (int i = 0; i < ALogTypes; i++)
            {
                eActionType tType = (eActionType)i;
                gActionTypes[i] = tType.ToString();
            }
	    }

        #region IBaseParser Members

        public bool MultiThreadedParsing
        {
            get 
            {
                return false;
            }
        }

        public string LogFileDate
        {
            get { return gLogFileDate; }
            set { gLogFileDate = value; }
        }

        public LogStorage LogStorage
        {
            get { return gLogStorage; }
            set { gLogStorage = value; }
        }

        public eLanguageList ParserLanguage
        {
            get { return eLanguageList.English; }
        }

        public ProgressFileParse cbProgressFileParse
        {
            get { return eLogParse; }
            set { eLogParse = value; }
        }

        public stLogReadingStats LogReadingStats
        {
            get { return gLogReadingStats; }
            set { gLogReadingStats = value; }
        }

        public bool MultiFileParse
        {
            get { return gMultiFileParse; }
            set { gMultiFileParse = value; }
        }

        public bool MultiThreadingParsing
        {
            get { return gMTMultiThreadingParsing; }
            set { gMTMultiThreadingParsing = value; }
        }

        public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
        {
            return false;
        }

        /// <summary>
        /// A bound equal to DateTime.MinValue is treated as open by ParseLog, so passing MinValue
        /// as StarTime keeps everything up to EndTime.
        /// </summary>
        public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
        {
            gFilterStartTime = StarTime;
            gFilterEndTime = EndTime;
            gFilterLogsBasedOnTime = true;
        }

        public void WriteLogFile(string FileName)
        {
            // FileMode.OpenOrCreate does not truncate, so without this delete a shorter new log
            // would leave the tail of the old file after the last written line.
            if (System.IO.File.Exists(FileName))
                System.IO.File.Delete(FileName);

            FileStream WriteStream = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            gFileWriter = new StreamWriter(WriteStream, System.Text.Encoding.UTF8);
            WriteInfoMsg();

            // Entries are written in the order they are held in LogStorage.
            for (int i = 0; i < gLogStorage.Logs.Count; i++)
            {
                stLogItem LogItem = gLogStorage.Logs[i];
                WriteLogItemToFile(ref LogItem);
            }

            gFileWriter.Flush();
            gFileWriter.Close();
        }

        /// <summary>
        /// Entries here carry ability and entity indices into the transfer's own lists; each is
        /// replaced by the RemoteIndex of that list entry before the shared line writer resolves
        /// names.
        /// </summary>
        public void WriteLogFile(string FileName, LogTransfer iLogTransfer)
        {
            if (File.Exists(FileName))
                File.Delete(FileName);

            FileStream FileWriter = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            gFileWriter = new StreamWriter(FileWriter, System.Text.Encoding.UTF8);
            WriteInfoMsg();

            // One log item and two entity structs are reused for every entry; each branch below
            // sets every field, so no value carries over from the previous entry.
            stLogItem TempLogItem = new stLogItem();
            stEntityInfo Attacker = new stEntityInfo();
            stEntityInfo Victim = new stEntityInfo();

            for (int i = 0; i < iLogTransfer.LogList.Count; i++)
            {
                stSqlLogItem LogItem = iLogTransfer.LogList[i];

                // An AbilityIndex of -1 means no ability and is passed through unchanged, which
                // WriteLogItemToFile prints as None.
                if (LogItem.AbilityIndex != -1)
                    TempLogItem.AbilityNameIndex = iLogTransfer.AbilityList[LogItem.AbilityIndex].RemoteIndex;
                else
                    TempLogItem.AbilityNameIndex = -1;

                TempLogItem.ActionType = LogItem.ActionType;
                TempLogItem.ActionValue = LogItem.ActionValue;
                TempLogItem.DamageType = LogItem.DamageType;
                TempLogItem.LogTime = LogItem.LogTime;
                TempLogItem.ExtraInfo = LogItem.ExtraInfo;

                // Humans are looked up in HumansList and always get the Human type; any other
                // non-None entity is looked up in NPCList, which also supplies its entity type.
                if (LogItem.Attacker.EntType != eSqlEntityType.None)
                {
                    if (LogItem.Attacker.EntType == eSqlEntityType.Human)
                    {
                        Attacker.EntType = eEntityType.Human;
                        Attacker.EntIndex = iLogTransfer.HumansList[LogItem.Attacker.EntIndex].RemoteIndex;
                    }
                    else
                    {
                        Attacker.EntType = iLogTransfer.NPCList[LogItem.Attacker.EntIndex].EntType;
                        Attacker.EntIndex = iLogTransfer.NPCList[LogItem.Attacker.EntIndex].RemoteIndex;
                    }
                }
                else
                {
                    Attacker.EntIndex = 0;
                    Attacker.EntType = eEntityType.None;
                }

                if (LogItem.Victim.EntType != eSqlEntityType.None)
                {
                    if (LogItem.Victim.EntType == eSqlEntityType.Human)
                    {
                        Victim.EntType = eEntityType.Human;
                        Victim.EntIndex = iLogTransfer.HumansList[LogItem.Victim.EntIndex].RemoteIndex;
                    }
                    else
                    {
                        Victim.EntType = iLogTransfer.NPCList[LogItem.Victim.EntIndex].EntType;
                        Victim.EntIndex = iLogTransfer.NPCList[LogItem.Victim.EntIndex].RemoteIndex;
                    }
                }
                else
                {
                    Victim.EntIndex = 0;
                    Victim.EntType = eEntityType.None;
                }

                TempLogItem.Attacker = Attacker;
                TempLogItem.Victim = Victim;

                WriteLogItemToFile(ref TempLogItem);
            }

            gFileWriter.Flush();
            gFileWriter.Close();
        }

        /// <summary>
        /// Returns false only when the file is missing or cannot be opened; a file with bad lines
        /// still returns true, with those lines recorded as failed or dropped.
        /// </summary>
        public bool ParseLog(string FileName)
        {
            if (!File.Exists(FileName))
                return false;

            FileStream fs;
            StreamReader sr;
            try
            {
                fs = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
                sr = new StreamReader(fs, System.Text.Encoding.UTF8);
                // TotalSize and the line counters accumulate across calls, so parsing several
                // files adds their stats together.
                gLogReadingStats.TotalSize += sr.BaseStream.Length;
            }
            catch
            {
                return false;
            }

            string line = null;
            string LogLanguage = null;
            string LogVersion = null;

            int LastPos = 0;
            bool Ready = false;

            List<stEntityInfo> EntitysThatArePets = new List<stEntityInfo>();

            long fLength = fs.Length;


            while ((line = sr.ReadLine()) != null)
            {
                gLogReadingStats.LinesRead++;

                // Blank or very short lines and // comments, including the header block
                // WriteInfoMsg writes, are counted as skipped.
                if (line.Length <= 5 || line.StartsWith("//"))
                {
                    gLogReadingStats.LinesSkipped++;
                    continue;
                }
                else if (!Ready)
                {
                    // Until both LogLanguage: and LogVersion: have been seen, in either order,
                    // every other line is passed over, so data lines placed before the header are
                    // never parsed.
                    if (line.StartsWith("LogLanguage:"))
                    {
                        LogLanguage = line.Substring("LogLanguage:".Length);

                        if (LogVersion != null)
                            Ready = true;
                    }

                    if (line.StartsWith("LogVersion:"))
                    {
                        LogVersion = line.Substring("LogVersion:".Length);

                        if (LogLanguage != null)
                            Ready = true;
                    }

                    continue;
                }

                stLogItem LogItem = new stLogItem();
                bool Success;

                // ReadLogLine throws on a malformed line, for example fewer than eight fields, a
                // bad date or a non-numeric value; the raw line is recorded as failed and parsing
                // continues.
                try
                {
                    Success = ReadLogLine(ref line, ref LogItem, ref EntitysThatArePets);
                }
                catch
                {
                    gLogStorage.BadLogStorage.AddFailedLine(line);
                    continue;
                }

                // An entry is stored only if the action type was recognised and, with filtering
                // on, its time lies inside the bounds. Example: with StarTime 20:00 and EndTime
                // MinValue, an entry at 19:59 is dropped and one at 23:00 is kept.
                if (Success && LogItem.ActionType != eActionType.Error &&
                    (!gFilterLogsBasedOnTime || ((gFilterStartTime == DateTime.MinValue || LogItem.LogTime >= gFilterStartTime) &&
                    (gFilterEndTime == DateTime.MinValue || LogItem.LogTime <= gFilterEndTime))))
                    gLogStorage.AddLogItem(LogItem);

                if (eLogParse != null)
                {
                    // fs.Position advances as the StreamReader refills its buffer, not per line,
                    // so the percentage moves in jumps; a report is sent only when the
                    // whole-number percentage changes.
                    double fPos = fs.Position;
                    double Per = (fPos / fLength) * 100;
                    int ifPos = (int)Per;

                    //So we dont have a endless loop of progress report
                    if (LastPos != ifPos)
                    {
                        eLogParse((int)((fPos / fLength) * 100));
                        LastPos = ifPos;
                    }
                }
            }

            // Runs after all lines so every entry naming a pet is already stored under the
            // combined name. Example: for "SomePet (SomeOwner)", Start is 9 and Len, the index of
            // ')', is 18, giving owner "SomeOwner" and pet name "SomePet".
            for (int i = 0; i < EntitysThatArePets.Count; i++)
            {
                string tName = EntityLists.GetEntityName(EntitysThatArePets[i]);

                int Start = tName.IndexOf("(") + 1;
                int Len = tName.IndexOf(")", Start);

                string tOwner = tName.Substring(Start, Len - Start).Trim();
                tName = tName.Remove(Start - 1).Trim();

                // The owner's entity information is fetched by name and hash, the bare pet name is
                // fetched from gNPCList with that owner info, stored entries are moved to it, and
                // the combined-name entity is then removed.
                stEntityInfo tPetInfo = EntityLists.GetEntityInformation(ref tOwner, tOwner.GetHashCode(), false);
                stEntityInfo NewPetInfo = EntityLists.gNPCList.GetItem(ref tName, tPetInfo);
                gLogStorage.ChangeEntityType(EntitysThatArePets[i], NewPetInfo);

                EntityLists.Remove(EntitysThatArePets[i]);
            }

            sr.Close();
            fs.Close();
            return true;
        }

        #endregion

        /// <summary>
        /// Valid action and damage names are listed in enum order, comma-joined with the trailing
        /// comma cut off; the two header lines at the end are what ParseLog waits for before
        /// reading data.
        /// </summary>
        private void WriteInfoMsg()
        {
            string dmgTypes = "";
            int DamgTypesLen = Enum.GetValues(typeof(eDamageType)).Length;

            for (int i = 0; i < DamgTypesLen; i++)
            {
                eDamageType type = (eDamageType)i;
                dmgTypes += type.ToString() + ",";
            }
            dmgTypes = dmgTypes.Remove(dmgTypes.Length - 1);

            string ActionTypes = "";
            int ActionTypesLen = Enum.GetValues(typeof(eActionType)).Length;

            for (int i = 0; i < ActionTypesLen; i++)
            {
                eActionType type = (eActionType)i;
                ActionTypes += type.ToString() + ",";
            }
            ActionTypes = ActionTypes.Remove(ActionTypes.Length - 1);

            gFileWriter.WriteLine("// Universal log format description");
            gFileWriter.WriteLine("// More info on: http://www.logformat.example/Forum/viewtopic.php?f=1&t=146");
            gFileWriter.WriteLine("//");
            gFileWriter.WriteLine("//");
            gFileWriter.WriteLine("// Log format: Log Time,Attacker,ActionType,Victim,Ability Name,Action Value,Damage type,Extra information");
            gFileWriter.WriteLine("//");
            gFileWriter.WriteLine("// Log Time = The time of the log line");
            gFileWriter.WriteLine("// Attacker = Name of the person/NPC that did that action");
            gFileWriter.WriteLine("// ActionType = Name of the type of action that was taken, valid: " + ActionTypes);
            gFileWriter.WriteLine("// Victim = Name of the person/NPC action was taken against");
            gFileWriter.WriteLine("// Ability Name = Name of the ability being used");
            gFileWriter.WriteLine("// Action Value = Value of the action taken, like heal or damage value");
            gFileWriter.WriteLine("// Damage type = What type of damage was done, valid: " + dmgTypes);
            gFileWriter.WriteLine("// Extra information = if the action had any extra information like if it was a critical hit, multiple values allowed separated by ;. valid: None,Crit");
            gFileWriter.WriteLine("//");
            gFileWriter.WriteLine("// More information regarding log");
            gFileWriter.WriteLine("// If there is no attacker or victim, put in None in that field");
            gFileWriter.WriteLine("// If the attacker or victim is a pet with a owner put the owners name in parenthesis like: SomePet (SomeOwner)");
            gFileWriter.WriteLine("");

            gFileWriter.WriteLine("LogLanguage:English");
            gFileWriter.WriteLine("LogVersion:" + gParserVersion);
            gFileWriter.WriteLine("");
        }

        /// <summary>
        /// Builds one line in the field order ReadLogLine expects; ExtraInfo is reduced to Crit or
        /// None, so any other flags in it are not written.
        /// </summary>
        private void WriteLogItemToFile(ref stLogItem LogItem)
        {
            StringBuilder tString = new StringBuilder(256);

            // ReadLogLine parses field 0 with the same nb-NO culture.
            tString.Append(LogItem.LogTime.ToString(gCultureInfoNO) + ",");

            if (LogItem.Attacker.EntType == eEntityType.None)
                tString.Append("None");
            else
                tString.Append(gEntityList.GetEntityName(LogItem.Attacker));

            tString.Append("," + LogItem.ActionType + ",");

            if (LogItem.Victim.EntType == eEntityType.None)
                tString.Append("None");
            else
                tString.Append(gEntityList.GetEntityName(LogItem.Victim));

            tString.Append(",");

            if (LogItem.AbilityNameIndex == -1)
                tString.Append("None");
            else
                tString.Append(gEntityList.GetAbilityName(LogItem.AbilityNameIndex));

            tString.Append("," + LogItem.ActionValue + "," + LogItem.DamageType);

            if ((LogItem.ExtraInfo & eExtraInfo.CriticalHit) == eExtraInfo.CriticalHit)
                tString.Append(",Crit");
            else
                tString.Append(",None");

            gFileWriter.WriteLine(tString.ToString());
        }

        /// <summary>
        /// Fields are taken by position after a plain comma split, and a line with fewer than eight
        /// fields throws at LogItems[7]. It returns true whenever it does not throw; an unknown
        /// action name still yields Error, which ParseLog drops.
        /// </summary>
        private bool ReadLogLine(ref string LogLine, ref stLogItem TempLogItem, ref List<stEntityInfo> EntitysThatArePets)
        {
            //0 = Time; 1 = Attacker; 2 - ActionType; 3 = Victim; 4 = Ability; 5 = ActioValue; 6 = DamgType; 7 = Extra?;
            string[] LogItems = (LogLine.Split(new char[] { ',' }));
                      
            TempLogItem.LogTime = DateTime.Parse(LogItems[0], gCultureInfoNO);            
            TempLogItem.ActionType = GetActionTypeFromString(ref LogItems[2]);

            // Attacker and victim are resolved by their full text, pet names including the
            // "(Owner)" part; ParseLog splits those afterwards.
            TempLogItem.Attacker = EntityLists.GetEntityInformation(ref LogItems[1], LogItems[1].GetHashCode());
            TempLogItem.Victim = EntityLists.GetEntityInformation(ref LogItems[3], LogItems[3].GetHashCode());

            // A field counts as a pet when it has '(' and a ')' at or after it; each such entity
            // is listed once, with IndexOf catching repeats.
            int Start = LogItems[1].IndexOf("(");
            int Len = Start;

            if (Start != -1 && LogItems[1].IndexOf(")", Len) != -1)
            {
                if (EntitysThatArePets.IndexOf(TempLogItem.Attacker) == -1)
                    EntitysThatArePets.Add(TempLogItem.Attacker);
            }

            Start = LogItems[3].IndexOf("(");
            Len = Start;

            if (Start != -1 && LogItems[3].IndexOf(")", Len) != -1)
            {
                if (EntitysThatArePets.IndexOf(TempLogItem.Victim) == -1)
                    EntitysThatArePets.Add(TempLogItem.Victim);
            }

            TempLogItem.AbilityNameIndex = EntityLists.gAbilityList.GetAbilityIndex(ref LogItems[4], true);
            
            TempLogItem.ActionValue = int.Parse(LogItems[5]);
            TempLogItem.DamageType = GetDamageTypeFromString(ref LogItems[6]);

            // Only the exact text Crit adds to ExtraInfo; None or any other value, including
            // several ;-separated values, leaves it as it was.
            if (LogItems[7] == "Crit")
                TempLogItem.ExtraInfo += 8;
                                    
            return true;
        }

        /// <summary>
        /// Exact, case-sensitive match against the enum names; no match gives Error, which ParseLog
        /// treats as a line not to store.
        /// </summary>
        private eActionType GetActionTypeFromString(ref string ActionType)
        {
            for (int i = 0; i < gActionTypes.Length; i++)
            {
                if (ActionType == gActionTypes[i])
                    return (eActionType)i;
            }

            return eActionType.Error;
        }

        /// <summary>
        /// Unlike action types, an unknown damage name falls back to Unkown and the entry is still
        /// stored.
        /// </summary>
        private eDamageType GetDamageTypeFromString(ref string DmgType)
        {
            for (int i = 0; i < gDmgTypes.Length; i++)
            {
                if (DmgType == gDmgTypes[i])
                    return (eDamageType)i;
            }

            return eDamageType.Unkown;
        }
    }
}
