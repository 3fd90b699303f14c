/*
 * An encounter's ID, name, type, log indexes and time span, with a short text form that holds the
 * name and type.
 */
using System;
using System.Collections.Generic;

namespace GuildStats_Shared_All
{
    public struct stEncounter
    {
        public int EncounterID;
        public string Name;
        public eEncounterType Type;

        public List<int> LogIndexes;
        public DateTime StartTime;
        public DateTime EndTime;

        /// <summary>
        /// First replaces commas in this instance's Name with spaces, so "A,B" with type 2 gives "A
        /// B,2", and parsing it back still yields two fields.
        /// </summary>
        public string ToShortString()
        {
            if (this.Name.Contains(","))
            {
                this.Name = this.Name.Replace(",", " ");
            }
            return (this.Name + "," + (int)this.Type);
        }
        /// <summary>
        /// Fills only Name and Type; the other fields keep their defaults, so LogIndexes is null.
        /// </summary>
        public static stEncounter FromShortString(string RawText)
        {
            stEncounter NewEnc = new stEncounter();
            string[] AddArray = RawText.Split(',');
            NewEnc.Name = AddArray[0];
            NewEnc.Type = (eEncounterType)int.Parse(AddArray[1]);
            return NewEnc;
        }

    }
}
