using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GuildStats_Shared_All;

namespace GameLogParser.Lists
{
    /// <summary>
    /// Holds NPCs and pets. An entity's index in gList is its identity in stEntityInfo, so entries
    /// are never removed; removed entries are blanked instead.
    /// </summary>
    public class NPCList
    {
        #region members
        eGame gGame;
        List<stEntityNPC> gList;
        bool gShowOwnerEntityInPetName;
        bool gUseQuickList;
        private bool gAllowUseOfStaticLists;
        #endregion

        #region Constructor and properties
        public NPCList()
        {
            this.gList = new List<stEntityNPC>();
            this.gShowOwnerEntityInPetName = true;
            this.gUseQuickList = true;
            this.gGame = eGame.Error;
            this.gAllowUseOfStaticLists = true;
        }

        public eGame Game
        {
            get { return this.gGame; }
            set { this.gGame = value; }
        }

        public bool UseQuickList
        {
            get { return this.gUseQuickList; }
            set { this.gUseQuickList = value; }
        }

        public bool AllowUseOfStaticLists
        {
            get { return this.gAllowUseOfStaticLists; }
            set { this.gAllowUseOfStaticLists = value; }
        }

        public int Count
        {
            get { return this.gList.Count; }
        }

        public bool ShowOwnerEntityInPetName
        {
            get { return this.gShowOwnerEntityInPetName; }
            set { this.gShowOwnerEntityInPetName = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Clears internal linked list!
        /// </summary>
        /// <remarks>You should clear the event logs before calling this</remarks>
        public void Clear()
        {
            lock (this.gList)
            {
                this.gList.Clear();
            }
        }

        /// <summary>
        /// Looks up an entity by ID. If it is missing and AutoAdd is set, it finds or creates the
        /// entry by name with no owner and attaches the ID to it.
        /// </summary>
        public stEntityInfo GetIndexFromID(ulong EntityID, ref string Name, bool AutoAdd = true)
        {
            lock (this.gList)
            {
                for (int i = 0; i < this.gList.Count; i++)
                {
                    if (this.gList[i].EntityID.Contains(EntityID))
                    {
                        return new stEntityInfo(i, this.gList[i].EntityType);
                    }
                }

                // Auto add
                if (AutoAdd)
                {
                    // Name must not be null here, because GetHashCode is called on it.
                    int Index = this.GetItemIndex(ref Name, Name.GetHashCode(), true);
                    // EntityID is a list shared by the struct copies, so Add changes the stored
                    // entry without writing the struct back.
                    this.gList[Index].EntityID.Add(EntityID);
                    return new stEntityInfo(Index, this.gList[Index].EntityType);
                }

                return new stEntityInfo(-1, eEntityType.Error);
            }
        }

        /// <summary>
        /// Same lookup by ID, but a found entry is reassigned to OwnerInfo, and a missing one is
        /// created as a pet of that owner.
        /// </summary>
        public stEntityInfo GetIndexFromID(ulong EntityID, ref string Name, stEntityInfo OwnerInfo)
        {
            lock (this.gList)
            {
                // Find the object in list and update owners
                for (int i = 0; i < this.gList.Count; i++)
                {
                    if (this.gList[i].EntityID.Contains(EntityID))
                    {
                        if (this.gList[i].OwnerEntity != OwnerInfo)
                        {
                            // gList holds structs, so each change is made on a copy and then
                            // written back.
                            stEntityNPC tmp = this.gList[i];
                            tmp.OwnerEntity = OwnerInfo;

                            this.gList[i] = tmp;
                        }
                        return new stEntityInfo(i, this.gList[i].EntityType);
                    }
                }

                // Auto add if missing
                lock (this.gList)
                {
                    int Index = GetItemIndex(ref Name, Name.GetHashCode(), OwnerInfo);
                    this.gList[Index].EntityID.Add(EntityID);
                    return new stEntityInfo(Index, this.gList[Index].EntityType);
                }
            }
        }

        public stEntityInfo GetIndexFromID(ulong EntityID)
        {
            lock (this.gList)
            {
                // Find the object in list
                for (int i = 0; i < this.gList.Count; i++)
                {
                    if (this.gList[i].EntityID.Contains(EntityID))
                    {
                        return new stEntityInfo(i, this.gList[i].EntityType);
                    }
                }

                // A miss returns index 0 rather than -1, so callers must check for
                // eEntityType.Error.
                return new stEntityInfo(0, eEntityType.Error);
            }
        }

        /// <summary>
        /// Adds a item to the list.
        /// </summary>
        /// <exception cref="Exception">
        /// Name is missing
        /// or
        /// Tried add NPC with owner entity type ERROR
        /// </exception>
        public int AddItem(stEntityNPC TempNPC, int NewItemIndex = -1)
        {
            if (string.IsNullOrEmpty(TempNPC.Name))
                throw new Exception("Tried to add a NPC with a no name");

            if (TempNPC.OwnerEntity.EntType == eEntityType.Error)
                throw new Exception("Tried add NPC with owner entity type ERROR");

            lock (this.gList)
            {
                if (NewItemIndex != -1)
                {
                    // For example, with Count 3 and NewItemIndex 5, r is 3 and four placeholders
                    // are added, giving Count 7.
                    int r = NewItemIndex + 1 - this.gList.Count;
                    if (r > 0)
                    {
                        stEntityNPC[] tmp = new stEntityNPC[r + 1];
                        for (int i = 0; i < tmp.Length; i++)
                        {
                            tmp[i].Name = "Emty row item added";
                            tmp[i].EntityID = new List<ulong>();
                        }
                        this.gList.AddRange(tmp);
                    }
                }

                if (this.gAllowUseOfStaticLists)
                {
                    // The static lists can promote a name to boss or sub-boss. A later sub-boss
                    // match overrides an earlier boss match.
                    if (TempNPC.EntityType != eEntityType.NPCBoss)
                    {
                        if (EntityStaticList.IsBoss(ref TempNPC.Name, this.gGame))
                            TempNPC.EntityType = eEntityType.NPCBoss;
                    }
                    if (TempNPC.EntityType != eEntityType.NPCSubBoss)
                    {
                        if (EntityStaticList.IsSubBoss(ref TempNPC.Name, this.gGame))
                            TempNPC.EntityType = eEntityType.NPCSubBoss;
                    }
                }

                if (TempNPC.EntityID == null)
                    TempNPC.EntityID = new List<ulong>();

                if (NewItemIndex != -1)
                {
                    this.gList[NewItemIndex] = TempNPC;
                    return NewItemIndex;
                }
                this.gList.Add(TempNPC);
                return this.gList.Count - 1;
            }
        }

        public void SetEntityType(int EntIndex, eEntityType EntType)
        {
            lock (this.gList)
            {
                stEntityNPC tmp = this.gList[EntIndex];
                tmp.EntityType = EntType;
                this.gList[EntIndex] = tmp;
            }
        }

        /// <summary>
        /// Blanks the entry rather than removing it, so the indexes of the other entries stay
        /// valid. A NameHash of int.MinValue keeps the entry from matching a name lookup in
        /// practice.
        /// </summary>
        public void Remove(int Index)
        {
            lock (this.gList)
            {
                var tmp = this.gList[Index];
                tmp.Name = "";
                tmp.NameHash = int.MinValue;
                this.gList[Index] = tmp;
            }
        }

        public string GetName(int Index)
        {
            lock (this.gList)
                return this.gList[Index].Name;
        }

        /// <summary>
        /// This can be used to auto add pets (such as Tamus's pet).
        /// </summary>
        /// <param name="EntName"></param>
        /// <param name="OwnerEntity"></param>
        public stEntityInfo GetItem(ref string EntName, stEntityInfo OwnerEntity)
        {
            int Index = -1;
            string FullName;
            int FullNameHash;
            if (this.gShowOwnerEntityInPetName && OwnerEntity.EntType != eEntityType.None)
            {
                FullName = EntName + " (" + EntityLists.GetEntityName(OwnerEntity) + ")";
                FullNameHash = FullName.GetHashCode();
            }
            else
            {
                FullName = EntName;
                FullNameHash = EntName.GetHashCode();
            }
            stEntityNPC tmpNPC;
            lock (this.gList)
            {
                // Try finding the index matching this name, pet owner and pet name
                for (int i = 0; i < this.gList.Count; i++)
                {
                    tmpNPC = this.gList[i];
                    if (tmpNPC.OwnerEntity == OwnerEntity
                        && tmpNPC.NameHash == FullNameHash
                        && tmpNPC.Name == FullName) // Needed since GetHashCode may not be unique
                    {
                        Index = i;
                        break;
                    }
                }
            }

            // The pet must be missing in the list, so auto add it
            if (Index == -1)
            {
                tmpNPC = new stEntityNPC();
                tmpNPC.Name = FullName;
                tmpNPC.NameHash = FullNameHash;
                tmpNPC.EntityType = eEntityType.Pet;
                tmpNPC.OwnerEntity = OwnerEntity;
                Index = AddItem(tmpNPC);
            }

            // Return the newly found/added entity
            return new stEntityInfo { EntIndex = Index, EntType = eEntityType.Pet };
        }

        public stEntityInfo GetOwnerEntity(stEntityInfo PetEnt)
        {
            lock (this.gList)
                return this.gList[PetEnt.EntIndex].OwnerEntity;
        }

        /// <summary>
        /// Moves every pet from OldOwner to NewOwner.
        /// </summary>
        public void ReplaceOwnerOfPets(stEntityInfo OldOwner, stEntityInfo NewOwner)
        {
            lock (this.gList)
            {
                for (int i = 0; i < this.gList.Count; i++)
                {
                    if (this.gList[i].OwnerEntity == OldOwner)
                    {
                        stEntityNPC tmp = this.gList[i];
                        tmp.OwnerEntity = NewOwner;
                        this.gList[i] = tmp;
                    }
                }
            }
        }

        /// <summary>
        /// Changes a NPC from a normal NPC/Mob to a pet
        /// </summary>
        /// <param name="Pet"></param>
        /// <param name="Owner"></param>
        public void SetPetOwner(stEntityInfo Pet, stEntityInfo Owner)
        {
            lock (this.gList)
            {
                stEntityNPC tmp = this.gList[Pet.EntIndex];
                tmp.OwnerEntity = Owner;
                tmp.EntityType = eEntityType.Pet;
                this.gList[Pet.EntIndex] = tmp;
            }
        }
        #endregion

        #region Old methods
        /// <summary>
        /// Retrives a index to either a new object or a existing in the linked list.
        /// </summary>
        public int GetItemIndex(ref string EntName, int EntNameHash, stEntityInfo OwnerEntity)
        {
            // Searching as opposed to using a data structure, since we have lots of objects and assume
            // this may yield better performance than a list/etc structure that may cost in memory..

            // Check if the name exists in our list
            int i;
            stEntityNPC tmpNPC;
            for (i = 0; i < this.gList.Count; i++)
            {
                tmpNPC = this.gList[i];
                if (tmpNPC.OwnerEntity == OwnerEntity
                    && tmpNPC.NameHash == EntNameHash
                    && tmpNPC.Name == EntName) // Needed since GetHashCode may not be unique
                {
                    return i;
                }
            }

            // Didn't find a old one, so make new
            tmpNPC = new stEntityNPC();
            tmpNPC.Name = EntName;
            // The hash is recomputed from EntName, ignoring the EntNameHash argument. New entries
            // from this path are always pets.
            tmpNPC.NameHash = EntName.GetHashCode();
            tmpNPC.OwnerEntity = OwnerEntity;
            tmpNPC.EntityType = eEntityType.Pet;
            return this.AddItem(tmpNPC);
        }

        /// <summary>
        /// Returns -1 when the name is missing and AutoAddIfMissing is false.
        /// </summary>
        public int GetItemIndex(ref string EntName, int EntNameHash, bool AutoAddIfMissing)
        {
            // Searching as opposed to using a data structure, since we have lots of objects and assume
            // this may yield better performance than a list/etc structure that may cost in memory..

            // Check if the name exists in our list
            int i;
            stEntityNPC tmpNPC;
            for (i = 0; i < this.gList.Count; i++)
            {
                tmpNPC = this.gList[i];
                if (tmpNPC.NameHash == EntNameHash
                    && tmpNPC.Name == EntName) // Needed since GetHashCode may not be unique
                {
                    return i;
                }
            }

            // Didn't find a old one, so make new
            if (AutoAddIfMissing)
            {
                eEntityType EntType = eEntityType.NPC;

                if (this.gAllowUseOfStaticLists)
                {
                    // A name not found in the static lists falls back to plain NPC.
                    EntType = this.GetEntityTypeFromStaticLists(EntName);
                    if (EntType == eEntityType.Unkown)
                        EntType = eEntityType.NPC;
                }

                tmpNPC = new stEntityNPC();
                tmpNPC.Name = EntName;
                tmpNPC.NameHash = EntNameHash;
                tmpNPC.EntityType = EntType;
                // An NPC added by name alone has no owner, marked with eEntityType.None.
                tmpNPC.OwnerEntity.EntType = eEntityType.None;
                return this.AddItem(tmpNPC);
            }
            else
                return -1;
        }

        /// <summary>
        /// Checks the lists in order boss, sub-boss, pet, and the first match wins.
        /// </summary>
        public eEntityType GetEntityTypeFromStaticLists(string EntName)
        {
            // Improved support for the Static boss lists.  More code than MK1, but makes it a lot easier to tell the classes apart
            if (EntityStaticList.IsBoss(ref EntName, this.gGame))
            {
                return eEntityType.NPCBoss;
            }

            if (EntityStaticList.IsSubBoss(ref EntName, this.gGame))
            {
                return eEntityType.NPCSubBoss;
            }

            if (EntityStaticList.IsPet(ref EntName, this.gGame))
            {
                return eEntityType.Pet;
            }

            return eEntityType.Unkown;
        }
        #endregion

        #region C# overrides

        public stEntityNPC GetItem(stEntityInfo EntInfo)
        {
            return this.GetItem(EntInfo.EntIndex);
        }

        public stEntityNPC GetItem(int index)
        {
            lock (this.gList)
                return this.gList[index];
        }
        /// <summary>
        /// This is a quickly hacked in function.  Don't use on startup, may be slow
        /// </summary>
        /// <param name="index"></param>
        public stEntityInfo GetEntInfoItem(int index)
        {
            stEntityInfo tmp = new stEntityInfo();
            lock (this.gList)
            {
                tmp.EntType = this.gList[index].EntityType;
                tmp.EntIndex = index;
            }
            return tmp;
        }

        public eEntityType GetNPCType(int Index)
        {
            lock (this.gList)
                return this.gList[Index].EntityType;
        }
        #endregion
    }
}
