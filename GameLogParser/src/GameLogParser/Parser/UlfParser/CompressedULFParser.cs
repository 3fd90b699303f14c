/*
 * Parses a compressed ULF log. The whole file is read, decompressed, decoded as UTF-8 and split
 * into lines, and each non-empty line runs through a section state machine before accepted items
 * go into the shared LogStorage. Settings lines (language, game, current player) come first. Then
 * the [Entities], [Abilities] and [Logs] headers switch sections. Entity and ability lines build
 * per-file lists, and log lines refer to entries in those lists by position. The section, entity
 * list and ability list live on the instance and ParseLog does not reset them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using GameLogParser.LogUtilities;
using GuildStats_Shared_All;

namespace GameLogParser.Parser.UlfParser
{
	/// <summary>
	/// Summary description for CompressedULFParser.
	/// </summary>
	public class CompressedULFParser : iBaseParser
	{	
		/// <summary>
		/// Progress callback that receives whole percentages. ParseLog reads it, and eLogParse
		/// swaps it atomically.
		/// </summary>
		private ProgressFileParse gProgressFileParse;
		internal LogStorage gLogStorage;
		internal stLogReadingStats gLogReadingStats;
		/// <summary>
		/// Stays English unless a LogLanguage: settings line sets it.
		/// </summary>
		internal eLanguageList gParserLanguage = eLanguageList.English;
		/// <summary>
		/// Set by a Game: settings line; keeps its default value until one is read.
		/// </summary>
		private eGame gGame;		//The game that we are parsing
		
		/// <summary>
		/// DateTime.MinValue in either filter turns off that bound.
		/// </summary>
		internal DateTime gFilterStartTime;
		internal DateTime gFilterEndTime;
		
		private stEntityInfo gNoneEntity;
		private stEntityInfo gCurrentPlayer;
		private CultureInfo gCultureInfoNO;
		/// <summary>
		/// Entities in the order their lines appear under [Entities]; log lines name attacker and
		/// victim by position here.
		/// </summary>
		private List<stEntityInfo> gEntityList;
		/// <summary>
		/// For each line under [Abilities], in order, the shared list's index for that ability. Log
		/// lines give a position here, which is then mapped to the shared index.
		/// </summary>
		private List<int> gAbilityList;
		/// <summary>
		/// When true, a change of current player empties the shared raid list first.
		/// </summary>
		private bool gMultiFileParse;
		
		/// <summary>
		/// Lock-free add and remove. Each reads the current delegate, builds the new combined one,
		/// and stores it with CompareExchange only if no other thread changed the field in between.
		/// Otherwise it retries with the value it found.
		/// </summary>
		internal event ProgressFileParse eLogParse
		{	add
			{	ProgressFileParse OldHandler;
				ProgressFileParse CurrentHandler = gProgressFileParse;
				
				do
				{	OldHandler = CurrentHandler;
					ProgressFileParse NewHandler = (ProgressFileParse)Delegate.Combine(OldHandler, value);
					CurrentHandler = Interlocked.CompareExchange<ProgressFileParse>(ref gProgressFileParse, NewHandler, OldHandler);

				} while (CurrentHandler != OldHandler);
			}
			
			remove
			{	ProgressFileParse OldHandler;
				ProgressFileParse CurrentHandler = gProgressFileParse;
			
				do
				{	OldHandler = CurrentHandler;
					ProgressFileParse NewHandler = (ProgressFileParse)Delegate.Remove(OldHandler, value);
					CurrentHandler = Interlocked.CompareExchange<ProgressFileParse>(ref gProgressFileParse, NewHandler, OldHandler);

				} while (CurrentHandler != OldHandler);
			}
		}
		
		/// <summary>
		/// gLineType starts at Settings, its default value, and both lists start empty.
		/// </summary>
		public CompressedULFParser()
		{	SharedConstructor();

			gCultureInfoNO = new CultureInfo("nb-NO", true);
			gEntityList = new List<stEntityInfo>();
			gAbilityList = new List<int>();
		}
		
		internal void SharedConstructor()
		{	gLogReadingStats = new stLogReadingStats();

			gNoneEntity.EntType = eEntityType.None;
			gFilterStartTime = DateTime.MinValue;
			gFilterEndTime = DateTime.MinValue;
		}
		
		#region "Properties"
		#region "iBaseParser"
    	/// <summary>
    	/// The copy shares this parser's callback, storage, reading stats and time filter. It gets
    	/// its own empty entity and ability lists, starts in the Settings section and does not take
    	/// MultiFileParse, language or game.
    	/// </summary>
    	public iBaseParser CopyInstance()
    	{	iBaseParser TempParserInstance = new CompressedULFParser();
    		
    		TempParserInstance.cbProgressFileParse = gProgressFileParse;
    		TempParserInstance.LogStorage = gLogStorage;
    		TempParserInstance.LogReadingStats = gLogReadingStats;
    		
    		TempParserInstance.SetLogFilterInformation(gFilterStartTime, gFilterEndTime);
    		
    		return TempParserInstance;
    	}
    	
    	public bool MultiFileParse
    	{	get
    		{	return gMultiFileParse;
    		}
    		set
    		{	gMultiFileParse = value;
    		}
    	}
    	
    	/// <summary>
    	/// Always false: ParseLog walks the lines one after another in a single loop.
    	/// </summary>
    	public bool MultiThreadedParsing
    	{	get
    		{	return false;
    		}
    	}
    	
    	/// <summary>
    	/// This parser has no file date; reads give null and writes are ignored.
    	/// </summary>
    	public string LogFileDate
    	{	get
    		{	return null;
    		}
    		set
    		{	//do nothing
    		}
    	}
    	
    	public LogStorage LogStorage
    	{	get
    		{	return gLogStorage;
    		}
    		set
    		{	gLogStorage = value;
    		}
    	}
    	
    	public eLanguageList ParserLanguage
    	{	get
    		{	return gParserLanguage;
    		}
    	}
    	
    	public ProgressFileParse cbProgressFileParse
    	{	get
    		{	return gProgressFileParse;
    		}
    		set
    		{	gProgressFileParse = value;
    		}
    	}
    	
    	public stLogReadingStats LogReadingStats
    	{	get
    		{	return gLogReadingStats;
    		}
    		set
    		{	gLogReadingStats = value;
    		}
    	}
    	#endregion
    	
    	public eGame GameParsed
    	{	get
    		{	return gGame;
    		}
    	}
		#endregion
		
		#region Functions
		public void SetLogFilterInformation(DateTime StarTime, DateTime EndTime)
		{	gFilterStartTime = StarTime;
			gFilterEndTime = EndTime;
		}
		#endregion
		
		/// <summary>
		/// TotalSize is the decompressed byte count, not the size on disk. Splitting on '\n' alone
		/// leaves any '\r' at the end of each line.
		/// </summary>
		private string[] GetFileContent(string FileName)
		{	byte[] Content = File.ReadAllBytes(FileName);
			byte[] Data = GSUtilities.Decompress(Content);
			string Text = Encoding.UTF8.GetString(Data);
			gLogReadingStats.TotalSize = Data.LongLength;
			return Text.Split('\n');
		}
		
		/// <summary>
		/// Returns true even when it stops early on too many failures; the result shows in
		/// gLogReadingStats and BadLogStorage.
		/// </summary>
		public bool ParseLog(string FileName)
		{
			
			string[] Content = GetFileContent(FileName);
			
			int lOldProcPos = 0;
			int tPos = 0;
			
			for (tPos = 0; tPos < Content.Length; tPos++)
			{	string Line = Content[tPos];
			
				// Empty lines are skipped with no count and no progress report.
				if (string.IsNullOrEmpty(Line) == false)
				{	//Normal parsing extended to support Default loggi
					stLogItem TempLogItem = new stLogItem();
					TempLogItem.EncounterID = -1;
					bool ParseResult = false;
				
					// Any exception while parsing a line, such as a missing field or a bad number,
					// becomes a failed parse instead of ending the file.
					try
					{	ParseResult = ParseLogLineInternal(Line, ref TempLogItem);
					}
					catch
					{	ParseResult = false;
					}
					
				
					// Settings, header, entity and ability lines also return true here, tagged
					// RemoveLogItem, and go to IsValidLogEntry just like log lines.
					if (ParseResult)
					{	if (gLogStorage.IsValidLogEntry(ref TempLogItem, ref Line))
						{	//should we filter line based on time?
							// Time bounds apply only after the entry is accepted, and each
							// excluded line counts in LinesSkippedDueToDate.
							if (gFilterStartTime != DateTime.MinValue)
							{	if (TempLogItem.LogTime < gFilterStartTime)
								{	gLogReadingStats.LinesSkippedDueToDate++;
									continue;
								}
							}
							
							if (gFilterEndTime != DateTime.MinValue)
							{	if (TempLogItem.LogTime > gFilterEndTime)
								{	gLogReadingStats.LinesSkippedDueToDate++;
									continue;
								}
							}
							
							gLogStorage.AddLogItem(TempLogItem);
						}
					}
					else
					{	//we do not want "Failed parsing lines" for log lines that say "RemoveLogItem"
						// A failed line keeps whatever ActionType it had when parsing stopped.
						// Lines outside [Logs] are tagged RemoveLogItem first, so their failures
						// are neither counted nor stored.
						if (TempLogItem.ActionType != eActionType.RemoveLogItem)
						{	gLogReadingStats.LinesFailed++;
							
							gLogStorage.BadLogStorage.AddFailedLine(Line);
						}
						
						// Gives up on the file once more than 500 lines have failed and failures
						// exceed 90 percent of LinesReadTotal plus LinesRead. For example, 600
						// failures out of 650 lines read is about 92 percent and ends the loop.
						if (gLogReadingStats.LinesFailed > 500)
						{	double Test = ((double)gLogReadingStats.LinesFailed / ((double)gLogReadingStats.LinesReadTotal + (double)gLogReadingStats.LinesRead)) * 100;
							if (Test > 90)
							{	break;
							}
						}
					}
					#region "bar"
					// The percentage is the current line index over the line count, truncated, and
					// is sent only when it changes. With 1000 lines, index 15 gives 1.5 and
					// reports 1, and index 999 reports 99, so the loop never reports 100.
					if (gProgressFileParse != null)
					{	double Temp1 = tPos;	//Store
						double Temp2 = Temp1 / (double)Content.Length;	//Normalize
						double Temp3 = Temp2 * 100;	//Percent
						int CurrentProcPos = (int)(Temp3);
						//Report the procentage of the file parsed / manipulated so far
						if (lOldProcPos != CurrentProcPos)
						{	gProgressFileParse(CurrentProcPos);
							lOldProcPos = CurrentProcPos;
						}
					}
					#endregion
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Sections of a ULF file, in the order the headers move through them: Settings, then
		/// Entities, Abilities and Logs.
		/// </summary>
		private enum eLogLineType
		{	Settings,
			Logs,
			Entities,
			Abilities
		}
		
		/// <summary>
		/// Current section. Only an exact header line advances it, and it never moves back.
		/// </summary>
		eLogLineType gLineType;
		/// <summary>
		/// Every call counts in LinesRead, header and settings lines included. Returns true unless
		/// an exception escapes to ParseLog.
		/// </summary>
		private bool ParseLogLineInternal(string Line, ref stLogItem TempLogItem)
		{
			int tPos = 0;
			
			gLogReadingStats.LinesRead++;
			
			switch (gLineType)
			{	case eLogLineType.Settings:
					TempLogItem.ActionType = eActionType.RemoveLogItem;
					
					//find header
					if (Line == "[Entities]")
					{	gLineType = eLogLineType.Entities;
						return true;
					}
					
					
					
					// Keys are searched for anywhere in the line and tested in this order, so the
					// first key found wins and everything after it becomes the value.
					tPos = Line.IndexOf("LogLanguage:");
					if (tPos != -1)
					{	string LogLanguageText = Line.Substring(tPos + "LogLanguage:".Length);
						gParserLanguage = GSUtilities.GetLanguageFromString(LogLanguageText);
						return true;
					}
					
					tPos = Line.IndexOf("Game:");
					if (tPos != -1)
					{	string GameText = Line.Substring(tPos + "Game:".Length);
						gGame = GSUtilities.GetGameTypeFromString(GameText);
						return true;
					}
					
					tPos = Line.IndexOf("CurrentPlayer:");
					if (tPos != -1)
					{	string PlayerText = Line.Substring(tPos + "CurrentPlayer:".Length);
						// Drops the last '-' and what follows it. A value with no '-' makes Remove
						// throw; ParseLog treats that as a failure but does not count it, because
						// of the RemoveLogItem tag.
						PlayerText = PlayerText.Remove(PlayerText.LastIndexOf('-'));	//"Name-Human" as LogWriterUlf writes it
						stEntityInfo TempEntity = EntityLists.GetEntityInformation(ref PlayerText, eEntityType.Human, true);
						// Only a change of player updates storage and the raid list.
						if (gCurrentPlayer != TempEntity)
						{	gCurrentPlayer = TempEntity;
							gLogStorage.CurrentPlayer = TempEntity;
							
							if (gMultiFileParse == true)
							{	EntityLists.gRaidList.Clear();
							}
							
							EntityLists.gRaidList.CurrentPlayer = TempEntity;
						}
						return true;
					}
					
				break;
				
				case eLogLineType.Abilities:
					TempLogItem.ActionType = eActionType.RemoveLogItem;
					
					//find header
					if (Line == "[Logs]")
					{	gLineType = eLogLineType.Logs;
						return true;
					}
					
					// The position of this entry in gAbilityList is the file-local ability number
					// that log lines use.
					int AbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref Line, true);
					gAbilityList.Add(AbilityIndex);
				break;
				
				case eLogLineType.Entities:
					TempLogItem.ActionType = eActionType.RemoveLogItem;
					
					//find header
					if (Line == "[Abilities]")
					{	gLineType = eLogLineType.Abilities;
						return true;
					}
				
					// Entity lines have the form "name-type|flag", and the flag must parse as a
					// bool.
					string[] TempLine = Line.Split('|');
					
					
					stEntityInfo TempEntityInfo = new stEntityInfo(0, eEntityType.None);
					eEntityType TempEntryType = eEntityType.None;
					bool IsRaidMember = bool.Parse(TempLine[1]);
					
					//now parse Name, id and type
					tPos = TempLine[0].LastIndexOf('-');
					// The type is what follows the last '-', and a '(' after it marks extra text.
					// For "Wolf-Pet(Bob)", tPos is 4 and the parenthesis is at 8, so the name
					// becomes "Wolf(Bob)" and the type "Pet".
					int tPosOpenParentheses = TempLine[0].IndexOf('(', tPos);
					
					string TempName;
					string TempType;
					
					//do we have extra information inside paratheses?
					if (tPosOpenParentheses == -1)
					{	TempName = TempLine[0].Substring(0, tPos);
						TempType = TempLine[0].Substring(tPos + 1);
						TempEntryType = GSUtilities.GetEntityTypeFromString(TempType);
					}
					else
					{	//inside the parentheses could be the owner of the entity, so hash of Owner first
						//Nope, this is lot's of work, if only the type of the item is in parentheses
						TempName = TempLine[0].Remove(tPos, tPosOpenParentheses - tPos);
						
						tPos++;
						TempType = TempLine[0].Substring(tPos, tPosOpenParentheses - tPos);
						
						TempEntryType = GSUtilities.GetEntityTypeFromString(TempType);
					}
					TempLine = null;
					
					// For a pet name like "Wolf(Bob)", the owner "Bob" is looked up by its hash
					// code and the pet is taken from the NPC list under that owner. Without both
					// parentheses, the name is looked up like any other type.
					switch (TempEntryType)
					{	case eEntityType.Pet:
							//we might have a hash value inside the tag
							tPos = TempName.IndexOf('(');
							tPosOpenParentheses = TempName.IndexOf(')');
							if (tPos != -1 && tPosOpenParentheses != -1)
							{	string TempRealName = TempName.Substring(0, tPos);
								tPos++;
								string TempOwner = TempName.Substring(tPos, tPosOpenParentheses - tPos);
								//Hash the OwnerString to the ownerstructure
								
								//we might have already generated this NPC
								stEntityInfo TempOwnerInfo = EntityLists.GetEntityInformation(ref TempOwner, TempOwner.GetHashCode(), false);
								TempEntityInfo = EntityLists.gNPCList.GetItem(ref TempRealName, TempOwnerInfo);
							}
							else
							{	//we have not ...
								TempEntityInfo = EntityLists.GetEntityInformation(ref TempName, TempEntryType, true);
							}
						break;
						
						// A None type keeps the placeholder entity with id 0. It is still added to
						// gEntityList, so later positions stay in step with the line order.
						case eEntityType.None:
							//should never happen ...
							//do NOT create a new entityStruct ...
						break;
						
						default:
							TempEntityInfo = EntityLists.GetEntityInformation(ref TempName, TempEntryType, true);
						break;
					}
					
					
					//If this ws a raid member, add it to the list of raid members
					if (IsRaidMember)
					{	if (EntityLists.gRaidList.GetItemIndex(TempEntityInfo) == -1)
						{	EntityLists.gRaidList.AddItem(TempEntityInfo);
						}
					}
					
					//maintain a list of all entities that take part in the log
					gEntityList.Add(TempEntityInfo);
				break;
				
				case eLogLineType.Logs:
					// Log lines carry eight '|' fields: binary DateTime, attacker and victim
					// entity positions, action type, ability position, value, damage type and
					// extra info.
					string[] TempStr = Line.Split('|');
					TempLogItem.LogTime = DateTime.FromBinary(Int64.Parse(TempStr[0]));
					TempLogItem.Attacker = GetEntityInfoFromString(TempStr[1]);
					TempLogItem.Victim = GetEntityInfoFromString(TempStr[2]);
					TempLogItem.ActionType = GSUtilities.GetActionTypeFromString(TempStr[3]);
					int AbilityNameIndex = Int32.Parse(TempStr[4]);
					// A non-negative ability number is a position in gAbilityList and is mapped to
					// the shared index. A negative one, such as -1, is stored unchanged.
					if (AbilityNameIndex >= 0)
					{	TempLogItem.AbilityNameIndex = gAbilityList[AbilityNameIndex];
					}
					else
					{	TempLogItem.AbilityNameIndex = AbilityNameIndex;
					}
					TempLogItem.ActionValue = Int32.Parse(TempStr[5]);
					TempLogItem.DamageType = GSUtilities.GetDamageTypeFromString(TempStr[6]);
					TempLogItem.ExtraInfo = GSUtilities.GetExtraInfoFromString(TempStr[7]);
				break;
			}
			return true;
		}
		
		/// <summary>
		/// This format can only be read through ParseLog; line-by-line parsing always throws.
		/// </summary>
		public bool ParseLogLine(string Line, ref stLogItem TempLogItem)
		{	//This function is not intended to be used by this parser
			throw new NotSupportedException("ParseLogLine - is NOT supported by this parser");
		}
		
		/// <summary>
		/// -1 means no entity and yields a new None entity with id 0. Any other value indexes
		/// gEntityList, so the entity line for that position must already have been read.
		/// </summary>
		private stEntityInfo GetEntityInfoFromString(string Text)
		{	int InfoIndex = Int32.Parse(Text);
			
			if (InfoIndex == -1)
			{	return new stEntityInfo(0, eEntityType.None);
			}
			
			return gEntityList[InfoIndex];
		}
		
		/// <summary>
		/// The "#None#" marker maps to -1; any other name is looked up in the shared ability list.
		/// </summary>
		private int GetAbilityIndex(string Text)
		{	if (Text == "#None#")
			{	return -1;
			}
			
			return EntityLists.gAbilityList.GetAbilityIndex(ref Text, true);
		}
		
	}
}
