/*
 * An ability's name, use count, IDs and categories, whose equality rests on Name alone.
 */
using System.Collections.Generic;
namespace GuildStats_Shared_All
{
    public class stAbility
    {
        public string Name;
        public uint UseCount;
        public List<ulong> AbilityID;

        public eAbilityType AbilityType;
        public eDamageType DamageType;
        public eHumanClasses ClassOfUser;

        public void IncreaseUsage()
        {
            UseCount++;
        }

        /// <summary>
        /// Only Name is compared; casting throws for an argument of another type, and a null
        /// argument fails on the field read.
        /// </summary>
        public override bool Equals(object obj)
        {
            stAbility CheckObj = (stAbility)obj;
            if (this.Name == CheckObj.Name)
            {
                return true;
            }
            return false;
        }
    }
}
