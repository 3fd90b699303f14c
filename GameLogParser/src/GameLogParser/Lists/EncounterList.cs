/*
 * Keeps an ordered list of encounter records behind one lock object, and uses each record's
 * position in the list as its encounter ID. Adding, replacing, removing and looking up items take
 * the lock briefly. Count and SelectedEncounter poll for the lock instead, pumping window messages
 * while they wait. Optional callbacks report a cleared list, an added encounter and a changed
 * selection; the added-encounter callback is queued through EventDispatcher with the name and the
 * new index. Clear runs the cleared callback and resets the selection to -1 before it empties the
 * list.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;


using GuildStats_Shared_All;

namespace GameLogParser.Lists
{
    public class EncounterList
    {
        /// <summary>
        /// An encounter's ID is its index here, so removing an entry shifts the IDs of every later
        /// entry.
        /// </summary>
        private List<stEncounter> gList;
        /// <summary>
        /// Guards gList and gSelectedEncounter; LockObject exposes it so outside code can take the
        /// same lock.
        /// </summary>
        private object gObjectLock;
        /// <summary>
        /// -1 means no encounter is selected.
        /// </summary>
        private int gSelectedEncounter;

        public EncounterList()
        {
            this.gList = new List<stEncounter>();
            this.gObjectLock = new object();
            this.gSelectedEncounter = -1;
        }

        public object LockObject
        {
            get { return this.gObjectLock; }
        }

        public int SelectedEncounter
        {
            get
            {
                // Tries for the lock in 100 ms attempts, processing pending window messages and
                // sleeping 25 ms between tries, so a UI thread waiting here keeps handling
                // messages.
                while (!Monitor.TryEnter(this.gObjectLock, 100))
                {
                    Application.DoEvents();
                    Thread.Sleep(25);
                }
                int ReturnValue = this.gSelectedEncounter;
                Monitor.Exit(this.gObjectLock);
                return ReturnValue;
            }
            set
            {
                // An unchanged value returns early, so the callback fires only on a real change.
                if (this.gSelectedEncounter == value)
                    return;
                while (!Monitor.TryEnter(this.gObjectLock, 100))
                {
                    Application.DoEvents();
                    Thread.Sleep(25);
                }
                this.gSelectedEncounter = value;
                Monitor.Exit(this.gObjectLock);
                // The callback runs after the lock is released.
                if (this.eventSelectedEncounterChanged != null)
                    this.eventSelectedEncounterChanged(this.gSelectedEncounter);
            }
        }

        public delegate void NoParms();
        public delegate void dSelectEncounterChanged(int EncounterID);
        public dSelectEncounterChanged cbSelectedEncounterChanged
        {
            get { return this.eventSelectedEncounterChanged; }
            set { this.eventSelectedEncounterChanged = value; }
        }

        private NoParms eventEncounterListCleared;
        private dEncounterAdded eventEncounterAdded;
        private NoParms eventEncounterListRebuilt;
        private dSelectEncounterChanged eventSelectedEncounterChanged;

        public NoParms cbEncounterListCleared
        {
            get { return this.eventEncounterListCleared; }
            set { this.eventEncounterListCleared = value; }
        }

        public NoParms cbEncounterListRebuilt
        {
            get { return this.eventEncounterListRebuilt; }
            set { this.eventEncounterListRebuilt = value; }
        }

        public delegate void dEncounterAdded(string EventName, int EncounterID);
        public dEncounterAdded cbEncounterAdded
        {
            get { return this.eventEncounterAdded; }
            set { this.eventEncounterAdded = value; }
        }

        public int Count
        {
            get
            {
                // Same polling wait as SelectedEncounter.
                while (!Monitor.TryEnter(this.gObjectLock, 100))
                {
                    Application.DoEvents();
                    Thread.Sleep(25);
                }
                int Count = this.gList.Count;
                Monitor.Exit(this.gObjectLock);
                return Count;
            }
        }

        public void AddItem(stEncounter Encounter)
        {
            Monitor.Enter(this.gObjectLock);
            this.gList.Add(Encounter);
            // The new item's index is read under the lock and becomes its ID; adding to a list of
            // 3 gives ID 3.
            int ID = this.gList.Count - 1;
            Monitor.Exit(this.gObjectLock);

            if (this.eventEncounterAdded == null)
                return;

            // Subscribers are passed to EventDispatcher with the name and ID instead of being
            // invoked directly here.
            Delegate[] Delgs = this.eventEncounterAdded.GetInvocationList();

            EventDispatcher.AddEvent(Delgs, new object[] { Encounter.Name, ID });
        }

        public int GetLastEncounterIndex()
        {
            Monitor.Enter(this.gObjectLock);
            // An empty list yields -1.
            int Index = this.gList.Count;
            Monitor.Exit(this.gObjectLock);
            return Index - 1;
        }

        public int GetLastCombabatEncounterIndex()
        {
            Monitor.Enter(this.gObjectLock);
            int Index = 0;
            if (this.gList.Count > 0)
            {
                // Scans back from the newest entry for one whose Type is not NoneCombat. The loop
                // stops before index 0, so 0 is returned both when only entry 0 is combat and when
                // nothing matches. For example, with Count 3 and no combat entries the result is
                // 0.
                for (int i = this.gList.Count - 1; i > 0; --i)
                {
                    if (this.gList[i].Type != eEncounterType.NoneCombat)
                    {
                        Index = i;
                        break;
                    }
                }
            }
            else
                Index = -1;

            Monitor.Exit(this.gObjectLock);
            return Index;
        }

        public stEncounter GetItem(int Index)
        {

            Monitor.Enter(this.gObjectLock);
            try
            {
                // -2 selects the last entry.
                if (Index == -2)
                    Index = this.gList.Count - 1;

                stEncounter Item = this.gList[Index];
                Monitor.Exit(this.gObjectLock);
                return Item;
            }
            catch (Exception ex)
            {
                // An out-of-range index such as -1 or Count releases the lock and reports the
                // index, the list size and the caller method names. It then returns an "Error"
                // placeholder with an empty LogIndexes instead of throwing.
                Monitor.Exit(this.gObjectLock);

                System.Diagnostics.StackTrace st = new StackTrace();
                StackFrame[] frames = st.GetFrames();


                System.Text.StringBuilder sb = new StringBuilder();


                foreach (StackFrame item in frames)
                    sb.AppendLine(item.GetMethod().Name);
                ErrorLoggerRedirector.AddReport(ex, "GetItem Index" + Index + Environment.NewLine + "gList: " + this.gList.Count + Environment.NewLine + "callstack: " + Environment.NewLine + sb.ToString());
                stEncounter emptyEnc = new stEncounter();
                emptyEnc.Name = "Error";
                emptyEnc.LogIndexes = new List<int>();
                return emptyEnc;
            }
        }

        public void InsertIntoLast(stEncounter Encounter)
        {
            Monitor.Enter(this.gObjectLock);
            // Overwrites the last entry in place, so it keeps its ID. On an empty list it adds the
            // entry at index 0 instead. No callback fires.
            if (this.gList.Count != 0)
            {
                int gListCount = this.gList.Count - 1;
                this.gList[gListCount] = Encounter;
            }
            else
            {
                this.gList.Add(Encounter);
            }

            Monitor.Exit(this.gObjectLock);

        }

        public void Remove(int Index)
        {
            Monitor.Enter(this.gObjectLock);
            try
            {
                this.gList.RemoveAt(Index);
            }
            finally
            {
                // Releases the lock even when RemoveAt throws on a bad index.
                Monitor.Exit(this.gObjectLock);
            }
        }

        public void Clear()
        {
            Monitor.Enter(this.gObjectLock);
            // An empty list returns without firing callbacks or resetting the selection.
            if (this.gList == null || this.gList.Count == 0)
            {
                Monitor.Exit(this.gObjectLock);
                return;
            }

            Monitor.Exit(this.gObjectLock);

            // The lock is released before the callbacks run.
            if (this.eventEncounterListCleared != null)
            {
                this.eventEncounterListCleared();
            }
            // If an encounter was selected, the setter fires the selection callback with -1; the
            // list is emptied only after both callbacks.
            this.SelectedEncounter = -1;
            Monitor.Enter(this.gObjectLock);
            this.gList.Clear();
            Monitor.Exit(this.gObjectLock);
        }

        public int GetItemIndex(string EncounterName)
        {
            // Uses case-sensitive ordinal comparison, returns the first matching index when names
            // repeat, and returns -1 when none match.
            for (int i = 0; i < this.gList.Count; ++i)
            {
                if (this.gList[i].Name == EncounterName)
                    return i;
            }
            return -1;
        }
    }
}
