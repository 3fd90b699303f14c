/*
 * Stores entity records of unknown class by index, with a dictionary from name to index for fast
 * lookup. GetItemIndex tries the dictionary, then a linear scan, and can add the name when it is
 * missing. AddItem can place a record at a chosen index by padding the list with default records,
 * and Remove blanks a slot instead of shifting later ones. Every change bumps ListRevision, so
 * readers can tell the contents moved. Where both locks are taken, gList is always locked before
 * gQuickList.
 */
using System;
using System.Collections.Generic;
using GameLogParser.AoC;
using GuildStats_Shared_All;

namespace GameLogParser.Lists {
  public class UnkownList {
    private Dictionary<string, int> gQuickList;
    private List<AoCConstants.stEntityHuman> gList;
    /// <summary>
    /// Incremented by Clear, each AddItem and each Remove.
    /// </summary>
    private uint gListRevision;

    public UnkownList() {
      gQuickList = new Dictionary<string, int>();
      gList = new List<AoCConstants.stEntityHuman>();
    }

    public int Count {
      get { return gList.Count; }
    }

    public uint ListRevision {
      get { return gListRevision; }
    }

    public void Clear() {
      lock(gList) {
        gListRevision++;
        gList.Clear();
        lock(gQuickList) {
          gQuickList.Clear();
        }
      }
    }

    /// <summary>
    /// The scan compares the cheap hash before the string. When the name is absent and
    /// AutoAddIfMissing is false, the result is -1; with it true, the new slot index is returned.
    /// The ref parameter is only read.
    /// </summary>
    public int GetItemIndex(ref string EntName, int EntNameHash, bool AutoAddIfMissing) {
      int GetEntIndex;
      lock(gQuickList) {
        if(gQuickList.TryGetValue(EntName, out GetEntIndex)) {
          return GetEntIndex;
        }
      }

      lock(gList) {
        for(int i = 0; i < gList.Count; i++) {
          AoCConstants.stEntityHuman iEnt = gList[i];
          if(iEnt.NameHash == EntNameHash && iEnt.Name == EntName) {
            return i;
          }
        }

        if(AutoAddIfMissing) {
          // AddItem locks gList again, which Monitor allows on the same thread, so the check and
          // the add happen under one hold.
          GetEntIndex = AddItem(EntName, EntNameHash);
          return GetEntIndex;
        }
      }

      return -1;
    }

    public int AddItem(string ItemName, int ItemNameHash) {
      return AddItem(ItemName, ItemNameHash, -1);
    }

    /// <summary>
    /// A name already present in the dictionary makes Dictionary.Add throw ArgumentException.
    /// Example: Count 3 and NewItemIndex 5 gives DiffInSize 2, so three default records are
    /// appended (Count 6). Index 5 is not equal to Count, so the record overwrites slot 5.
    /// NewItemIndex 3 would skip padding and append at 3.
    /// </summary>
    public int AddItem(string ItemName, int ItemNameHash, int NewItemIndex) {
      // Rejecting empty names also means a real entry never looks like a slot blanked by Remove.
      if(String.IsNullOrEmpty(ItemName)) {
        throw new Exception("Tried to add a unkown entity with a no name");
      }

      int Index;
      lock(gList) {
        if(NewItemIndex != -1) {
          int DiffInSize = NewItemIndex - gList.Count;
          if(DiffInSize > 0) {
            AoCConstants.stEntityHuman[] Temp = new AoCConstants.stEntityHuman[DiffInSize + 1];
            gList.AddRange(Temp);
          }
        }

        AoCConstants.stEntityHuman NewMonster = new AoCConstants.stEntityHuman();
        NewMonster.Name = ItemName;
        NewMonster.NameHash = ItemNameHash;
        NewMonster.Class = eHumanClasses.Unkown;
        gListRevision++;
        if(NewItemIndex == -1 || gList.Count == NewItemIndex) {
          gList.Add(NewMonster);
          Index = gList.Count - 1;
        } else {
          gList[NewItemIndex] = NewMonster;
          Index = NewItemIndex;
        }

        lock(gQuickList) {
          gQuickList.Add(ItemName, Index);
        }
      }

      return Index;
    }

    /// <summary>
    /// The slot is blanked rather than removed so later indexes stay stable; the name is removed
    /// from the dictionary so it can be added again.
    /// </summary>
    public void Remove(int Index) {
      lock(gList) {
        AoCConstants.stEntityHuman iM = gList[Index];
        if(iM.Name != null) {
          lock(gQuickList) {
            int MappedIndex;
            // The key is dropped only if it still maps to this slot, so a name since re-added
            // elsewhere keeps its mapping.
            if(gQuickList.TryGetValue(iM.Name, out MappedIndex) && MappedIndex == Index) {
              gQuickList.Remove(iM.Name);
            }
          }
        }
        iM.Name = "";
        iM.NameHash = int.MinValue;
        gList[Index] = iM;
        gListRevision++;
      }
    }

    /// <summary>
    /// Reads without a lock. A blanked slot returns an empty string, and an index outside the list
    /// throws.
    /// </summary>
    public string GetName(int Index) {
      return gList[Index].Name;
    }
  }
}
