using System;
using System.IO;
using System.IO.Compression;
using System.Text;

using GuildStats_Shared_All;
using System.Globalization;
using GameLogParser.LogUtilities;
using System.Collections.Generic;


namespace GameLogParser.Parser.UlfParser
{
    /// <summary>
    /// Functions for writing and reading ulf log files
    /// </summary>
    public class LogWriterUlf
    {
        const string gParserVersion = "2.0.0.0";
        private CultureInfo gCultureInfoNO;

        private eGame gGame;
        private eLanguageList gLanguage;

        private LogWriterStatus bw;

        private List<stEntityInfo> gEntityList;
        private List<int> gAbilityList;

        private event LogWriterStatus eventStatus
        {
            add { bw += value; }
            remove { bw -= value; }
        }


        /// <summary>
        /// Create LogWriterUlf to be able write logs to ulf file
        /// </summary>
        /// <param name="Game">Game the logs are from</param>
        /// <param name="Language">Language of the logs</param>
        public LogWriterUlf(eGame Game, eLanguageList Language)
        {
            // A fixed culture keeps the date format the same whatever the user's regional settings
            // are.
            gCultureInfoNO = new CultureInfo("nb-NO", true); //No special meaning. Just want a constant date format
            gLanguage = Language;
            gGame = Game;

            gEntityList = new List<stEntityInfo>();
            gAbilityList = new List<int>();
        }

        /// <summary>
        /// Callback to update the status of the current transaction
        /// </summary>
        public LogWriterStatus cbStatus
        {
            get { return bw; }
            set { bw = value; }
        }

        /// <summary>
        /// Set the status of the current operation
        /// </summary>
        /// <param name="Text">New status</param>
        private void SetStatus(String Text)
        {
            if (bw != null) bw(Text);
        }


        /// <summary>
        /// Write the log store to a ulf file
        /// </summary>
        /// <param name="LogFile">Filename to the ulf file</param>
        /// <param name="LogStorage">Log storage to save</param>
        public bool WriteLogFile(String LogFile, LogStorage LogStorage)
        {
            // The whole file is built compressed in memory and written in one call. A failed save
            // therefore leaves no half-written file, but the full log must fit in memory.
            MemoryStream MemStrem = new MemoryStream();
            GZipStream WriteMS = new GZipStream(MemStrem, CompressionMode.Compress);

            //Add info header
            AddStringToMemStream(ref WriteMS, "UniversalLogFormat - http://www.dorberia.net (Contact us if you wanna talk or parse this)");
            AddStringToMemStream(ref WriteMS, "LogLanguage:" + gLanguage);
            AddStringToMemStream(ref WriteMS, "LogVersion:" + gParserVersion);
            AddStringToMemStream(ref WriteMS, "Game:" + gGame);
            // The header lines must come before the sections, in this order. A reader of the
            // format depends on that order.
            AddStringToMemStream(ref WriteMS, "CurrentPlayer:" + GetEntityString(LogStorage.CurrentPlayer));


            #region Generate Entity List
            SetStatus("Building list of all players and NPC's in logs");

            //First find all the owners of pets!
            foreach (stLogItem TempLogItem in LogStorage.Logs)
            {
                // Index -1 means the item has no ability, so it is left out of the [Abilities]
                // table.
                if (TempLogItem.AbilityNameIndex != -1)
                {
                    //Add Ability to list
                    if (!gAbilityList.Contains(TempLogItem.AbilityNameIndex))
                    {
                        gAbilityList.Add(TempLogItem.AbilityNameIndex);
                    }
                }

                // Entities are collected in the order they first appear. That order fixes the
                // numbers that log lines use as attacker and victim indexes.
                if (TempLogItem.Attacker.EntType != eEntityType.None && !gEntityList.Contains(TempLogItem.Attacker))
                {
                    switch (TempLogItem.Attacker.EntType)
                    {
                        // A pet's owner is added before the pet. The owner then gets a lower index
                        // even if the owner never shows up as attacker or victim itself.
                        case eEntityType.Pet:
                            //Add owner entity if it is not already in the list
                            stEntityInfo OwnerEntity = EntityLists.gNPCList.GetOwnerEntity(TempLogItem.Attacker);
                            if (OwnerEntity.EntType != eEntityType.None && !gEntityList.Contains(OwnerEntity))
                            {
                                gEntityList.Add(OwnerEntity);
                            }

                            //Add pet to list
                            if (!gEntityList.Contains(TempLogItem.Attacker)) gEntityList.Add(TempLogItem.Attacker);
                            break;
                        default:
                            if (!gEntityList.Contains(TempLogItem.Attacker)) gEntityList.Add(TempLogItem.Attacker);
                            break;
                    }
                }


                if (TempLogItem.Victim.EntType != eEntityType.None && !gEntityList.Contains(TempLogItem.Victim))
                {
                    switch (TempLogItem.Victim.EntType)
                    {
                        case eEntityType.Pet:
                            //Add owner entity if it is not already in the list
                            stEntityInfo OwnerEntity = EntityLists.gNPCList.GetOwnerEntity(TempLogItem.Victim);
                            if (OwnerEntity.EntType != eEntityType.None && !gEntityList.Contains(OwnerEntity))
                            {
                                gEntityList.Add(OwnerEntity);
                            }

                            //Add pet to list
                            if (!gEntityList.Contains(TempLogItem.Victim)) gEntityList.Add(TempLogItem.Victim);
                            break;
                        default:
                            if (!gEntityList.Contains(TempLogItem.Victim)) gEntityList.Add(TempLogItem.Victim);
                            break;
                    }
                }
            }

            //Add all the entries to string
            AddStringToMemStream(ref WriteMS, "[Entities]");
            foreach (stEntityInfo TempEntity in gEntityList)
            {
                StringBuilder LineBuilder = new StringBuilder();

                String EntityInfo = GetEntityString(TempEntity);
                bool IsRaider = false;
                // Raid membership is looked up at save time and stored per entity as True or False
                // after the pipe.
                if (EntityLists.gRaidList.GetItemIndex(TempEntity) != -1)
                {
                    IsRaider = true;
                }
                LineBuilder.Append(EntityInfo + "|" + IsRaider);

                AddStringToMemStream(ref WriteMS, LineBuilder.ToString());
            }

            AddStringToMemStream(ref WriteMS, "[Abilities]");
            foreach (int TempAbilityIndex in gAbilityList)
            {
                string AbilityInfo = EntityLists.gAbilityList.GetAbilityName(TempAbilityIndex);
                AddStringToMemStream(ref WriteMS, AbilityInfo);
            }
            #endregion

            #region Save log lines
            //Save all log lines
            SetStatus("Compressing log lines");
            AddStringToMemStream(ref WriteMS, "[Logs]");
            foreach (stLogItem TempLogItem in LogStorage.Logs)
            {
                // Error items are dropped here, but they still added entities and abilities to the
                // tables above.
                if (TempLogItem.ActionType == eActionType.Error) continue;

                StringBuilder LineBuilder = new StringBuilder();
                // An entity of type None was never added to the list, so IndexOf gives -1 for it
                // in the saved line.
                int AttackerIndex = gEntityList.IndexOf(TempLogItem.Attacker);
                int VictimIndex = gEntityList.IndexOf(TempLogItem.Victim);
                int AbilityIndex = gAbilityList.IndexOf(TempLogItem.AbilityNameIndex);
                // An ability that is not in the ability list is written as index 1, not -1. Only
                // items with no ability are written as -1.
                if (AbilityIndex == -1 && TempLogItem.AbilityNameIndex != -1)
                {
                    AbilityIndex = 1; //Enhancment does not register in abilitylist
                }

                // Time is stored as DateTime.ToBinary, which keeps the DateTimeKind. A reader
                // needs DateTime.FromBinary to restore it.
                LineBuilder.Append(TempLogItem.LogTime.ToBinary() + "|");
                LineBuilder.Append(AttackerIndex + "|");
                LineBuilder.Append(VictimIndex + "|");
                LineBuilder.Append(TempLogItem.ActionType + "|");
                LineBuilder.Append(AbilityIndex + "|");
                LineBuilder.Append(TempLogItem.ActionValue + "|");
                // None values are written as #None# instead of the enum name.
                if (TempLogItem.DamageType == eDamageType.None)
                {
                    LineBuilder.Append("#None#|");
                }
                else
                {
                    LineBuilder.Append(TempLogItem.DamageType + "|");
                }
                if (TempLogItem.ExtraInfo == eExtraInfo.None)
                {
                    LineBuilder.Append("#None#|");
                }
                else
                {
                    LineBuilder.Append(TempLogItem.ExtraInfo + "|");
                }

                AddStringToMemStream(ref WriteMS, LineBuilder.ToString());
            }
            #endregion

            // Close is what writes the final gzip block. MemStrem.ToArray must come after it, or
            // the file would be cut short. Reading from a closed MemoryStream with ToArray still
            // works.
            WriteMS.Flush();

            WriteMS.Close();

            try
            {
                SetStatus("Saving the file to disk " + LogFile);
                File.WriteAllBytes(LogFile, MemStrem.ToArray());

                return true;
            }
            catch (Exception ex)
            {
                SetStatus("ERROR: " + ex.Message);
                ErrorLoggerRedirector.AddReport(ex, LogFile);
                return false;
            }
            finally
            {
                // These streams are already closed. Disposing them again does nothing.
                if (WriteMS != null)
                    WriteMS.Dispose();
                if (MemStrem != null)
                    MemStrem.Dispose();
            }
        }


        
        /// <summary>
        /// Helperfunction for adding a new line of text to the memorystream
        /// Adds a endofline at the end
        /// </summary>
        /// <param name="ms">Memorystream (Pass by Ref)</param>
        /// <param name="NewText">Text to add</param>
        private void AddStringToMemStream(ref GZipStream ms, string NewText)
        {
            // Every line ends with "\n" only. Readers should split on LF, not CRLF.
            byte[] TempBytes = Encoding.UTF8.GetBytes(NewText+"\n");
            ms.Write(TempBytes, 0, TempBytes.Length);
        }

        /// <summary>
        /// Get the name of a ability
        /// </summary>
        /// <param name="AbiliyIndex">Index of ability</param>
        /// <returns>Name of ability from ability list, or #None# if index is invalid</returns>
        private string GetAbilityName(int AbiliyIndex)
        {
            if (AbiliyIndex == -1) return "#None#";
            return EntityLists.gAbilityList.GetAbilityName(AbiliyIndex);
        }

        /// <summary>
        /// Get a string representing a entity in the ulf format
        /// </summary>
        /// <param name="EntInfo">Entityinformation</param>
        /// <returns>String containing the information needed</returns>
        private string GetEntityString(stEntityInfo EntInfo)
        {
            switch (EntInfo.EntType)
            {
                case eEntityType.None:
                    return "#None#";
                case eEntityType.Pet:
                    // A pet is written as "Name-Pet(Owner)". A pet with no owner is written as
                    // just its name, with no type suffix.
                    String EntityName = EntityLists.GetEntityName(EntInfo);
                    stEntityInfo OwnerEntity = EntityLists.gNPCList.GetOwnerEntity(EntInfo);

                    if (OwnerEntity.EntType != eEntityType.None)
                    {
                        String OwnerName = EntityLists.GetEntityName(OwnerEntity);
                        return EntityName + "-" + EntInfo.EntType + "(" + OwnerName + ")";
                    }
                    else
                    {
                        return EntityName;
                    }
                default:
                    // Example: a human named Bob is written as "Bob-Human".
                    return EntityLists.GetEntityName(EntInfo) + "-" + EntInfo.EntType;
            }
        }





        //Helper
        public delegate void LogWriterStatus(String Text);
    }
}
