using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using GameLogParser.AoC;
using GuildStats_Shared_All;
using GameLogParser.LogUtilities;

namespace GameLogParser.Lists {
    /// <summary>
    /// public class for the human players
    /// </summary>
    public class HumanList {

        #region Private Fields

        // this is the list of names that have been seen before
        // to prevent them being sent to the log parser later on in the log line processing
        private List<GameLogParser.AoC.AoCConstants.stEntityHuman> gList;

        /// <summary>
        /// Name-to-index map used only while UseQuickList is on; it skips the linear scan in
        /// GetItemIndex.
        /// </summary>
        private Dictionary<string, int> gQuickList;
        /// <summary>
        /// Entities in this list are refused by AddItem, which returns an error entry instead of
        /// adding them.
        /// </summary>
        private List<stEntityNPC> gBlockList;
        /// <summary>
        /// Starts at 1 and goes up on every add, remove or class change, so callers can tell when
        /// cached data from this list is stale.
        /// </summary>
        private uint gListRevision;
        /// <summary>
        /// Tracks how many entries still have an unknown class; it is raised and lowered by
        /// AddItem, GetItemIndex, Remove and SetHumanClass.
        /// </summary>
        private int gUnkownClassCount;
        private bool gUseQuickList;

        #endregion Private Fields

        #region Public Constructors

        public HumanList() {
          gQuickList = new Dictionary<string, int>();
            gList = new List<GameLogParser.AoC.AoCConstants.stEntityHuman>();
            gBlockList = new List<stEntityNPC>();
            gListRevision = 1;
            gUseQuickList = false;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Turning this off empties the quick map; turning it back on does not refill it, so only
        /// humans added after that point are found by the fast path.
        /// </summary>
        public bool UseQuickList {
            get { return gUseQuickList; }
            set {
                gUseQuickList = value;
                if (gUseQuickList == false) {
                    if (gQuickList.Count > 0) {
                        gQuickList.Clear();
                    }
                }
            }
        }
        public uint ListRevision {
            get { return gListRevision; }
        }
        public int Count {
            get { return gList.Count; }
        }
        public int UnkownClassCount {
            get { return gUnkownClassCount; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Only the human list and the quick map are emptied; the block list, the revision and the
        /// unknown class count are kept.
        /// </summary>
        public void Clear() {
            lock (gList) {
                gList.Clear();
            }
            lock (gQuickList) {
                gQuickList.Clear();
            }
        }

        /// <summary>
        /// find the Human ID in the list if it not in the list then add it
        /// </summary>
        /// <param name="HumanID">players human ID</param>
        /// <param name="Name">Name of the player</param>
        /// <returns></returns>
        public stEntityInfo GetIndexFromID(ulong HumanID, ref string Name, bool AutoAdd = true) {
            // The scan and the add both happen inside one lock so two threads cannot add the same
            // ID twice.
            lock (gList) {
                for (int Index = 0; Index < gList.Count; Index++) {
                    if (gList[Index].HumanID == HumanID) {
                        return new stEntityInfo(Index, eEntityType.Human);
                    }
                }
                if (AutoAdd == true) {
                    GameLogParser.AoC.AoCConstants.stEntityHuman NewHuman = new GameLogParser.AoC.AoCConstants.stEntityHuman();
                    NewHuman.Name = Name;
                    // The hash is stored so name lookups can compare an int before comparing
                    // strings.
                    NewHuman.NameHash = Name.GetHashCode();
                    NewHuman.HumanID = HumanID;
                    NewHuman.Class = eHumanClasses.Unkown;
                    return AddItem(NewHuman);
                }
            }

            // Reached only when the ID was not found and AutoAdd is false; the returned index is
            // -1.
            return new stEntityInfo(-1, eEntityType.Error);
        }

      /// <summary>
      /// Scans without taking the lock; when nothing is found it returns index 0 with an Error
      /// type, so callers must check EntType rather than the index.
      /// </summary>
      public stEntityInfo GetIndexFromID(ulong HumanID)
      {
        for (int Index = 0; Index < gList.Count; Index++)
        {
          if (gList[Index].HumanID == HumanID)
          {
            return new stEntityInfo(Index, eEntityType.Human);
          }
        }
        return new stEntityInfo(0, eEntityType.Error);
      }

        /// <summary>
        /// force the player to be added to the list even if the player is already in the list
        /// </summary>
        /// <param name="TempHuman"></param>
        /// <returns>the entity info for the added item or an error entry if the item is blocked</returns>
        public stEntityInfo AddItem(GameLogParser.AoC.AoCConstants.stEntityHuman TempHuman) {
            // check to make sure the human has a name
            if (string.IsNullOrEmpty(TempHuman.Name)) {
                // A human with no name cannot be matched by name later, so it is rejected
                // outright.
                throw new Exception("Tried to add a human with a no name");
            }

            // check the block list before anything else for speed
            lock (gBlockList) {
               
                stEntityNPC findItem = TempHuman.GetEntityFullName();
                
                // The blocked check compares the full name entity against the block list entries
                // using IndexOf equality.
                if (gBlockList.IndexOf(findItem) != -1)
                {
                    return new stEntityInfo(0, eEntityType.Error);  // item is in Block list
                }
            }

            // This counter is raised before the lock and before the SecretWorld override below, so
            // a human counted here as unknown may end up stored as NoClass.
            if (TempHuman.Class == eHumanClasses.Unkown) {
                gUnkownClassCount++;
            }

            // lock the search
            lock (gList) {
                // in a game without classes every human gets no class
                if (DllSettings.Game == eGame.SecretWorld) {
                    TempHuman.Class = eHumanClasses.NoClass;
                }

                // Adds without checking for an existing entry, so the same player can appear at
                // more than one index.
                gList.Add(TempHuman);
                int index = gList.Count - 1;
                if (gUseQuickList) {
                  // Dictionary.Add throws if the name is already in the quick map, so adding a
                  // duplicate name while UseQuickList is on fails here after the list has already
                  // grown.
                  lock (gQuickList) {
                    gQuickList.Add(TempHuman.Name, index);
                  }
                }

                // up the revision index as we just added a new human
                gListRevision++;

                return new stEntityInfo(index, eEntityType.Human);
            }
        }

        /// <summary>
        /// This function is used by alot of other functions functions
        /// and is not a safe way to get data for external plugins only
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public stEntityInfo GetEntInfoItem(int index) {
            // Only wraps the given index; it does not check that the index exists in the list.
            stEntityInfo returnInfo = new stEntityInfo();
            lock (gList) {
                returnInfo.EntType = eEntityType.Human;
                returnInfo.EntIndex = index;
            }
            return returnInfo;
        }

        /// <summary>
        /// Adds a item into the blocked list of entities
        /// Blocked entities is there so that we can stop things that cannot
        /// be filtered any other way being added into the entity lists
        /// </summary>
        /// <param name="TempHuman"></param>
        public void AddBlockedItem(stEntityNPC TempHuman) {
            lock (gBlockList) {
                gBlockList.Add(TempHuman);
            }
        }

        /// <summary>
        /// not all entities have a map entry so we cna find them and block them
        /// by scanning the block list
        /// </summary>
        /// <param name="EntName"></param>
        /// <param name="EntNameHash"></param>
        /// <returns></returns>
        public bool IsInBlockList(string EntName, int EntNameHash = 0) {
            // A hash of 0 means none was supplied, so it is worked out from the name here.
            if (EntNameHash == 0) {
                EntNameHash = EntName.GetHashCode();
            }

            // A match on either the hash or the name counts as blocked.
            foreach (stEntityNPC item in gBlockList) {
                if ((item.NameHash == EntNameHash) ||
                    (item.Name == EntName)){
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// find the player from the name and name hash if not then add it
        /// </summary>
        /// <param name="EntName"></param>
        /// <param name="EntNameHash"></param>
        /// <param name="AutoAddIfMissing"></param>
        /// <returns></returns>
        public int GetItemIndex(ref string EntName, int EntNameHash, bool AutoAddIfMissing = false) {
            if (gUseQuickList) {
              lock (gQuickList) {
                int index;
                // A quick map hit returns at once; on a miss the full scan below still runs.
                if (gQuickList.TryGetValue(EntName, out index)) {
                  return index;
                }
              }
            }

          lock (gList) {
                for (int Index = 0; Index < gList.Count; Index++) {
                    // The hash is compared first as a cheap filter, and the name check confirms
                    // the match.
                    if (gList[Index].NameHash == EntNameHash) {
                        if (gList[Index].Name == EntName) {
                            return Index;
                        }
                    }
                }
              
                // here in the human list we would like to add the human if they are missing
                // but some things are falling though so we need a switch so this can be turned off
                if (AutoAddIfMissing == true) {
                    GameLogParser.AoC.AoCConstants.stEntityHuman NewHuman = new GameLogParser.AoC.AoCConstants.stEntityHuman();
                    NewHuman.Name = EntName;
                    NewHuman.NameHash = EntNameHash;
                    NewHuman.Class = eHumanClasses.Unkown;
                    gUnkownClassCount++;

                    // The lock is already held, so taking it again on the same thread just
                    // re-enters.
                    lock (gList) {
                        gList.Add(NewHuman);
                        var index = gList.Count - 1;
                        gListRevision++;
                        if (gUseQuickList) {
                          lock (gQuickList) {
                            gQuickList.Add(NewHuman.Name, index);
                          }
                        }
                      
                        return index;
                    }
                }
            }

            // we really should not be here
            // this means that the item we are looking for is not in the list we have been told not
            // to add it either
            return -1;
        }

        /// <summary>
        /// The slot is blanked instead of removed so every other index stays valid; the name is
        /// emptied and the hash set to int.MinValue so no lookup matches it.
        /// </summary>
        public void Remove(int Index) {
            lock (gList)
            {
                GameLogParser.AoC.AoCConstants.stEntityHuman TempEntity = gList[Index];

                if (TempEntity.Class == eHumanClasses.Unkown)
                {
                    gUnkownClassCount--;
                }

                lock (gQuickList) { gQuickList.Remove(TempEntity.Name); }
                TempEntity.Name = "";
                TempEntity.NameHash = int.MinValue;

                gList[Index] = TempEntity;
            }
            // Raising the revision tells callers holding cached entries that this list changed.
            gListRevision++; // since the entities just changed lets up this number
        }

        public string GetName(int Index) {
            lock (gList) {
                return gList[Index].Name;
            }
        }

        public string GetUniqeID(int Index) {
            lock (gList) {
                return gList[Index].HumanID.ToString();
            }
        }

        public eHumanClasses GetHumanClass(stEntityInfo EntInfo) {
            if (EntInfo.EntType != eEntityType.Human) {
                return eHumanClasses.Unkown;
            } else {
                lock (gList) {
                    return gList[EntInfo.EntIndex].Class;
                }
            }
        }

        /// <summary>
        /// A bad index is logged with the call stack and the list size, and Unkown is returned
        /// instead of throwing.
        /// </summary>
        public eHumanClasses GetHumanClass(int Index) {
            try {
                lock (gList) {
                    return gList[Index].Class;
                }
            } catch (Exception ex) {
                StackTrace StackTrace = new StackTrace();
                StackFrame[] StackFrames = StackTrace.GetFrames();
                StringBuilder StackStr = new StringBuilder();

                foreach (var item in StackFrames)
                {
                    StackStr.AppendLine(item.GetMethod().Name);
                }
                ErrorLoggerRedirector.AddReport(ex, "GetHumanClass index " + Index.ToString() + " gList" + gList.Count.ToString() + "Callstack" + StackStr.ToString());
                return eHumanClasses.Unkown;
            }
        }

        /// <summary>
        /// Replaces the stored struct copy with one carrying the new class and raises the revision.
        /// </summary>
        public void SetHumanClass(int Index, eHumanClasses NewClass) {
            if (NewClass == eHumanClasses.Unkown) {
                gUnkownClassCount++;
            }
           
            lock (gList) {
                GameLogParser.AoC.AoCConstants.stEntityHuman TempEntityHuman = gList[Index];
                if ((TempEntityHuman.Class == eHumanClasses.Unkown) &&
                    (TempEntityHuman.Class == eHumanClasses.Unkown)) {
                    gUnkownClassCount--;
                } else if ((TempEntityHuman.Class != eHumanClasses.Unkown) &&
                           (NewClass == eHumanClasses.Unkown)) {
                    gUnkownClassCount++;
                }
                TempEntityHuman.Class = NewClass;
                gList[Index] = TempEntityHuman;
            }
            gListRevision++; // since the entities just changed lets up this number
        }
        #endregion Public Methods
    } //end HumanList
}
