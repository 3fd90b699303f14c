/*
 * Keeps the kill-on-sight entries, each tying a player name and reason to an index in the shared
 * human list. AddKoSEntry resolves or creates that human through EntityLists.gHumanList before
 * storing the entry. Lookups, removal and reason changes all match on that index and act on the
 * first matching entry only. Each add, removal or reason change bumps a revision counter, so
 * callers can tell that the list has changed.
 */
using System;
using System.Collections.Generic;
using GuildStats_Shared_All;

namespace GameLogParser.Lists {
    public class KoSList {

        #region Private Fields

        // this is the list of kill on sight entries
        public List<stKoSEntry> gKoSList;

        /// <summary>
        /// The constructor leaves this at its default of 0, and Clear does not touch it, so a
        /// cleared list keeps its last revision.
        /// </summary>
        private uint gListRevision;

        #endregion Private Fields

        #region Public Constructors

        public KoSList() {
            gKoSList = new List<stKoSEntry>();
        }

        #endregion Public Constructors

        #region Public Properties

        public uint ListRevision {
            get { return gListRevision; }
        }

        public int Count {
            get { return gKoSList.Count; }
        }

        #endregion Public Properties

        #region Public Methods

        public void Clear() {
            lock (gKoSList) {
                gKoSList.Clear();
            }
        }
        public stKoSEntry GetKoSItem(int index) {
            return gKoSList[index];
        }

        /// <summary>
        /// Stores the entry as given, without checking whether its PlayerIndex is already listed.
        /// </summary>
        public void AddItem(stKoSEntry KoSEntry) {
            lock (gKoSList) {
                gKoSList.Add(KoSEntry);
                gListRevision++;
            }
        }

       

        /// <summary>
        /// returns the reason a char is marked as KoS
        /// </summary>
        /// <param name="PlayerIndex"></param>
        /// <returns></returns>
        public string GetKoSReason(int PlayerIndex) {
            // Walks the list in order, so when two entries share an index the first one's reason
            // is returned. An unlisted index gives an empty string.
            for (int Index = 0; Index < gKoSList.Count; Index++) {
                if (gKoSList[Index].PlayerIndex == PlayerIndex) {
                    return gKoSList[Index].Reason;
                }
            }
            return "";
        }

        public void AddKoSEntry(string PlayerName, string Reason) {
            stKoSEntry NewEntry = new stKoSEntry();

            NewEntry.PlayerName = PlayerName;

            // Passing true makes the human list add an unseen name with an unknown class, so a new
            // name still gets a real index. A null PlayerName throws on GetHashCode here, before
            // anything is stored.
            NewEntry.PlayerIndex = EntityLists.gHumanList.GetItemIndex(ref PlayerName, PlayerName.GetHashCode(), true);

            NewEntry.Reason =
                Reason;

            NewEntry.AddedTime = DateTime.Now;

            lock (gKoSList) {
                gKoSList.Add(NewEntry);
                gListRevision++;
            }
        }

        public void RemoveKoSEntry(stEntityInfo EntInfo) {
            if (EntInfo.EntType != eEntityType.Human) {
                return;
            }

            lock (gKoSList) {
                for (int index = 0; index < gKoSList.Count; index++) {
                    if (gKoSList[index].PlayerIndex == EntInfo.EntIndex) {
                        // Only the first entry with this index is removed, and the revision moves
                        // only when something was actually removed.
                        gKoSList.RemoveAt(index);
                        gListRevision++;
                        break;
                    }
                }
            }
        }

        public void RemoveKoSEntry(int PlayerIndex) {
            RemoveKoSEntry(new stEntityInfo(PlayerIndex, eEntityType.Human));
        }
        /// <summary>
        /// can be used from plugin side to set the KoS reason of a character
        /// </summary>
        /// <param name="PlayerIndex"></param>
        /// <param name="Reason"></param>
        public void SetKoSReason(int PlayerIndex, string Reason) {
            lock (gKoSList) {
                for (int index = 0; index < gKoSList.Count; index++) {
                    if (gKoSList[index].PlayerIndex == PlayerIndex) {
                        stKoSEntry PlayerKoSEntry = gKoSList[index];
                        PlayerKoSEntry.Reason = Reason;
                        // The copy is written back at the same position, which is what makes the
                        // new reason stick when stKoSEntry is a value type.
                        gKoSList[index] = PlayerKoSEntry;
                        gListRevision++;
                        break;
                    }
                }
            }
        }

        public bool IsKoSEntry(int PlayerIndex) {
            // Wrapping the index as a human entity means the type check in the overload below
            // always passes.
            return IsKoSEntry(new stEntityInfo(PlayerIndex, eEntityType.Human));
        }

        public bool IsKoSEntry(stEntityInfo EntInfo) {
            if (EntInfo.EntType != eEntityType.Human) {
                return false;
            }

            for (int Index = 0; Index < gKoSList.Count; Index++) {
                if (gKoSList[Index].PlayerIndex == EntInfo.EntIndex) {
                    return true;
                }
            }
            return false;
        }

        #endregion Public Methods
    } // end KoSList
}
