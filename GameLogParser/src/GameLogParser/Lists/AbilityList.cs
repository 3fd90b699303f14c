using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GuildStats_Shared_All;

namespace GameLogParser.Lists
{
    /// <summary>
    /// A list of abilities
    /// </summary>
    public class AbilityList
    {
        private Dictionary<string, int> gQuickList;
        private volatile List<stAbility> gList;
        private RomanConverter gRomanConverter;

        private bool gUseQuickList;
        private const int QuickAccessReCheckTime = 100000;
        public AbilityList()
        {
            gList = new List<stAbility>();
            gQuickList = new Dictionary<string, int>();
            gRomanConverter = new RomanConverter();
            gUseQuickList = false;
        }
        /// <summary>
        /// Used when you want to use some other list quickly, is slow at first, but after the list grows it will be faster
        /// </summary>
        public bool UseQuickList
        {
            get {
                return gUseQuickList;
            }
            set
            {
                gUseQuickList = value;
                if (!gUseQuickList && gQuickList.Count > 0) {
                    gQuickList.Clear();
                }
            }
        }

        /// <summary>
        /// The number of items in the list
        /// </summary>
        public int Count { get
        {
            lock (gList) {
                return gList.Count;
            }
            }
        }

        /// <summary>
        /// Resets the list of abilities. Removes everything from it
        /// </summary>
        public void Clear()
        {
            lock (gList)
            {
                gList.Clear();
            }
            lock (gQuickList)
            {
                gQuickList.Clear();
            }
        }

        public int AddItem(string AbilityName, eHumanClasses Class)
        {
            stAbility TempAbility = new stAbility();
            TempAbility.Name = AbilityName;
            TempAbility.ClassOfUser = Class;
            return AddItem(TempAbility);
        }

        /// <summary>
        /// Adds an ability to the list
        /// </summary>
        /// <param name="TempAbility">The ability struct to be added</param>
        /// <param name="NewItemIndex">The index to add the item at. Set to -1 to add on end of list</param>
        /// <returns></returns>
        public int AddItem(GuildStats_Shared_All.stAbility TempAbility, int NewItemIndex = -1)
        {
            // Nameless abilities are rejected before any lock is taken, so no slot is reserved for
            // them.
            if (string.IsNullOrEmpty(TempAbility.Name)){
                throw new Exception("Tried to add ability with no name");
            }
            int result = 0;
            // Every added ability starts with a use count of zero, whatever the caller passed in,
            // so the SortByHighestUse ordering reflects only usage recorded by this list.
            TempAbility.UseCount = 0;
            // The ID list is created here so that later ID lookups and GetAbilityIndexFromID can
            // call Contains and Add on it without a null check.
            if (TempAbility.AbilityID == null)
            {
                TempAbility.AbilityID = new List<ulong>();
            }

            lock (gList)
            {
                if (NewItemIndex != -1)
                {
                    // Padding example: with 3 items and NewItemIndex 5, Difference is 2, so 3
                    // default entries are appended, Count becomes 6 and slot 5 is then overwritten
                    // below. The padded slots hold default values, which is why the lookups test
                    // entries for null.
                    int Difference = NewItemIndex - gList.Count;
                    if (Difference > 0)
                    {
                        stAbility[] NewAbilites = new stAbility[Difference + 1]; //Add one more since we will add this one afterwards
                        gList.AddRange(NewAbilites);
                    }
                }
                // An index equal to Count appends; any smaller index replaces the entry already
                // stored there.
                if (NewItemIndex == -1 || gList.Count == NewItemIndex)
                {
                    gList.Add(TempAbility);
                    result = gList.Count - 1;
                }
                else {
                    gList[NewItemIndex] = TempAbility;
                    result = NewItemIndex;
                }

                // Dictionary.Add throws on a name already present, so with the quick list on,
                // adding a duplicate name fails after the ability was already placed in gList.
                if (this.gUseQuickList)
                {
                    lock (gQuickList)
                    {
                        // Only abilities added while the quick list is on get an entry here;
                        // switching it on does not index existing items.
                        gQuickList.Add(TempAbility.Name, result);
                    }
                }
            }
            // The filter check runs after the list lock is released, and only when not loaded via
            // the server; a filtered ability is rewritten in place with the Filtered type.
            if (!DllSettings.IsLoadedViaServer && EntityStaticList.IsFilteredAbility(ref TempAbility.Name, GuildStats_Shared_All.eGame.Error))
            {
                lock(gList)
                {
                    TempAbility.AbilityType = GuildStats_Shared_All.eAbilityType.Filtered;
                    gList[result] = TempAbility;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the ability at the specified index
        /// </summary>
        /// <param name="ItemIndex"></param>
        public void Remove(int ItemIndex)
        {
            lock (gList)
            {
                // The name is read before RemoveAt, because afterwards the index points at the
                // next item. Removing shifts every later index down by one, in the quick list too.
                if (this.gUseQuickList)
                {
                    string TempName = gList[ItemIndex].Name;
                    lock (gQuickList)
                    {
                        int TempValue;
                        if (gQuickList.TryGetValue(TempName, out TempValue))
                        {
                            gQuickList.Remove(TempName);
                        }
                        foreach (string Name in gQuickList.Where(x => x.Value > ItemIndex).Select(x => x.Key).ToList())
                        {
                            gQuickList[Name]--;
                        }
                    }
                }

                gList.RemoveAt(ItemIndex);
            }
        }

        /// <summary>
        /// Get the struct at the specified index
        /// </summary>
        /// <param name="Index">The index of the entity</param>
        /// <returns></returns>
        public GuildStats_Shared_All.stAbility GetAbilityItem(int Index)
        {
            lock (gList)
            {
                return gList[Index];
            }
        }

        /// <summary>
        /// Returns the name of the ability based on the index
        /// </summary>
        /// <param name="AbilityIndex">The index of the Ability</param>
        /// <returns></returns>
        public string GetAbilityName(int AbilityIndex)
        {
            lock (gList)
            {
                return gList[AbilityIndex].Name.ToString();
            }
        }

        /// <summary>
        /// Returns the class of the ability's owner based on the index
        /// </summary>
        /// <param name="AbilityIndex">The index of the Ability</param>
        /// <returns></returns>
        public eHumanClasses GetAbilityOwnerClass(int AbilityIndex)
        {
            lock (gList)
            {
                return gList[AbilityIndex].ClassOfUser;
            }
        }

        /// <summary>
        /// Returns the type of the ability based on the index
        /// </summary>
        /// <param name="AbilityIndex">The index of the Ability</param>
        /// <returns></returns>
        public eAbilityType GetAbilityType(int AbilityIndex)
        {
            lock (gList)
            {
                return gList[AbilityIndex].AbilityType;
            }
        }

        /// <summary>
        /// Returns the damage type of the ability based on the index
        /// </summary>
        /// <param name="AbilityIndex">The index of the Ability</param>
        /// <returns></returns>
        public eDamageType GetAbilityDamageType(int AbilityIndex)
        {
            lock (gList)
            {
                return gList[AbilityIndex].DamageType;
            }
        }

        /// <summary>
        /// Sets the type of an ability
        /// </summary>
        /// <param name="AbilityIndex">The index of the Ability</param>
        /// <param name="NewType">The type to set</param>
        public void SetAbilityType(int AbilityIndex, eAbilityType NewType)
        {
            lock (gList)
            {
                stAbility Temp = gList[AbilityIndex];
                Temp.AbilityType = NewType;
                gList[AbilityIndex] = Temp;
            }
        }

        /// <summary>
        /// Sets the damage type of an ability
        /// </summary>
        /// <param name="AbilityIndex">The index of the Ability</param>
        /// <param name="NewType">The type to set</param>
        public void SetAbilityDamageType(int AbilityIndex, eDamageType NewType)
        {
            lock (gList)
            {
                stAbility Temp = gList[AbilityIndex];
                Temp.DamageType = NewType;
                gList[AbilityIndex] = Temp;
            }
        }

        /// <summary>
        /// Returns the index of the ability based on the string
        /// </summary>
        /// <param name="EntName">The Name of the Ability</param>
        /// <param name="AutoAdd">Whether we should add a new item if the ability didn't exist</param>
        public int GetAbilityIndex(ref string EntName, bool AutoAdd)
        {
            return GetAbilityIndex(ref EntName, eHumanClasses.Unkown, AutoAdd);
        }

        /// <summary>
        /// Returns the index of the ability based on the string
        /// </summary>
        /// <param name="EntName">The Name of the Ability</param>
        /// <param name="ClassOfOwner">If the owner is a player update the Class of the user</param>
        /// <param name="AutoAdd">Whether we should add a new item if the ability didn't exist</param>
        public int GetAbilityIndex(ref string EntName, eHumanClasses ClassOfOwner = eHumanClasses.Unkown, bool AutoAdd = false)
        {
            // The literal name "None" never maps to an ability and is never auto-added.
            if (EntName == "None")
            {
                return -1;
            }
            int AbilityIndex = 0;
            // A quick-list hit returns at once without calling IncreaseUsage, so usage counts only
            // grow through the linear scan below.
            if (gUseQuickList)
            {
                try
                {
                    // gList is locked before gQuickList, in the same order as AddItem and Remove.
                    lock (gList)
                    lock (gQuickList)
                    {
                        // The dictionary uses the default case-sensitive comparer, while the scan
                        // below ignores case under the current culture, so a name differing only
                        // in case misses here and is still found below.
                        if (gQuickList.TryGetValue(EntName, out AbilityIndex))
                        {
                            if (ClassOfOwner != eHumanClasses.Unkown)
                            {
                                gList[AbilityIndex].ClassOfUser = ClassOfOwner;
                            }
                            return AbilityIndex;
                        }
                    }
                }catch(Exception ex)
                {
                    StringBuilder SB = new StringBuilder();
                    SB.AppendLine("AbilityIndex:" + AbilityIndex);
                    if (gList != null)
                    {
                        SB.AppendLine("gList:" + gList.Count);
                    }
                    if (gQuickList != null)
                    {
                        SB.AppendLine("gQuickList:" + gQuickList.Count);
                    }
                    if (EntName != null)
                    {
                        SB.AppendLine("EntName:" + EntName);
                    }
                    ErrorLoggerRedirector.AddReport(ex, SB.ToString());
                }
            }

            lock (gList)
            {
                for (int i = 0; i < gList.Count; i++)
                {
                    // Padded default entries are skipped by the null check. The first
                    // case-insensitive match wins.
                    if (gList[i] != null && gList[i].Name.Equals(EntName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Unkown never overwrites a known owner class; a known class replaces
                        // whatever was stored.
                        if (ClassOfOwner != eHumanClasses.Unkown && ClassOfOwner != gList[i].ClassOfUser)
                        {
                            gList[i].ClassOfUser = ClassOfOwner;
                        }
                        gList[i].IncreaseUsage();
                        return i;
                    }
                }
                // A new ability gets type Unkown and damage type None until SetAbilityType or
                // SetAbilityDamageType change it.
                if (AutoAdd)
                {
                    stAbility NewAbility = new stAbility();
                    NewAbility.Name = EntName;
                    NewAbility.AbilityType = eAbilityType.Unkown;
                    NewAbility.DamageType = eDamageType.None;
                    NewAbility.ClassOfUser = ClassOfOwner;
                    return AddItem(NewAbility);
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns the index of the ability based on the ID
        /// </summary>
        /// <param name="AbilityID">The ID</param>
        /// <param name="AbilityName">If AutoAdd is true this should be the name of the ability to add</param>
        /// <param name="AutoAdd">Whether we should add a new item if the ability didn't exist</param>
        public int GetAbilityIndexFromID(ulong AbilityID, ref string AbilityName, bool AutoAdd = true)
        {
            lock (gList)
            {
                for (int i = 0; i < gList.Count; i++)
                {
                    if (gList[i] != null && gList[i].AbilityID.Contains(AbilityID))
                    {
                        return i;
                    }
                }
                if (AutoAdd)
                {
                    // Monitor locks are re-entrant, so taking gList again here and inside
                    // GetAbilityIndex does not block this thread.
                    lock (gList)
                    {
                        // The ID is attached to whichever entry matches the name, so one ability
                        // can collect several IDs, and an ID unknown so far joins an existing
                        // same-named ability.
                        int result = GetAbilityIndex(ref AbilityName, true);
                        if (result != -1)
                        {
                            gList[result].AbilityID.Add(AbilityID);
                        }
                        return result;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the ability based on the ID
        /// </summary>
        /// <param name="AbilityID">The ID</param>
        public int GetAbilityIndexFromID(uint AbilityID)
        {
            // The scan holds the list lock, as the other lookups do.
            lock (gList)
            for (int i = 0; i < gList.Count; i++)
            {
                int whileCounter=0;
                // The wait is bounded: after 6 checks the loop gives up, and a slot still empty
                // (a padded entry) is skipped.
                while (gList[i] == null || gList[i].AbilityID == null) { //multi threaded issue where we get item with null name, so just lets wait a while for it to be set
                    whileCounter++;
                    if (whileCounter > 5)
                    {
                        break;
                    }
                }
                if (gList[i] != null && gList[i].AbilityID != null && gList[i].AbilityID.Contains(AbilityID))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// This function will return the index of the ability, and if the ability has a number on it or a roman number it will be removed
        /// for example: Death Wish IV will return index to Death Wish
        /// </summary>
        /// <param name="AbilityIndex">The index of the Ability</param>
        public int GetAbilityBaseFunction(int AbilityIndex)
        {
            // Names are read and resolved through EntityLists.gAbilityList, not through this
            // instance.
            string AbName = EntityLists.gAbilityList.GetAbilityName(AbilityIndex);
            int FirstParantheIndex = AbName.IndexOf('(');
            if (FirstParantheIndex != -1)
            {
                // The character just before '(' is dropped too, on the expectation that it is a
                // space, so "Death Wish (2)" becomes "Death Wish". A '(' at position 0 makes the
                // Remove argument -1, which throws.
                AbName = AbName.Remove(FirstParantheIndex - 1);
                AbilityIndex = EntityLists.gAbilityList.GetAbilityIndex(ref AbName, false);
            }else{
                // Example: "Death Wish IV" has its last space at 10, the suffix "IV" converts to a
                // number, so the name is cut to "Death Wish". A suffix that does not convert
                // leaves the whole name as it is.
                if ((FirstParantheIndex = AbName.LastIndexOf(' ')) != -1)
                {
                    string RomanNumerals = AbName.Substring(FirstParantheIndex + 1);
                    int RomanNumber = gRomanConverter.ToInt(RomanNumerals);
                    if (RomanNumber != -1)
                    {
                        AbName = AbName.Remove(FirstParantheIndex);
                    }
                    // The base name is looked up without AutoAdd, so the result is -1 when no
                    // ability with the base name is stored.
                    AbilityIndex = GetAbilityIndex(ref AbName, false);
                }else
                {
                    AbilityIndex = GetAbilityIndex(ref AbName, false);
                }
            }
            return AbilityIndex;
        }
        /// <summary>
        /// Sorting moves entries, so indices returned earlier refer to old positions afterwards;
        /// the quick list is updated to the new positions.
        /// </summary>
        public void SortList()
        {
            lock (gList)
            {
                gList.Sort(SortByHighestUse);
                if (this.gUseQuickList)
                {
                    lock (gQuickList)
                    {
                        for (int i = 0; i < gList.Count; i++)
                        {
                            if (gList[i] != null && gQuickList.ContainsKey(gList[i].Name))
                            {
                                gQuickList[gList[i].Name] = i;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Orders by descending UseCount; equal counts return 0, and List.Sort does not keep their
        /// earlier order.
        /// </summary>
        static int SortByHighestUse(stAbility x, stAbility y)
        {
            if (x.UseCount > y.UseCount)
            {
                return -1;
            }
            else if (x.UseCount < y.UseCount)
            {
                return 1;
            }
            return 0;
        }

    }
}
