/*
 * An entity for transfer, written as five '|' fields: name, EntInfo, OwnerInfo, class number and
 * UniqueID, as in "Name|12#3|0#0|4|id". EntInfo uses '#', so its fields do not clash with the
 * separator, but a '|' inside the name would shift the fields. RemoteEntInfo is not written, and
 * parsing resets it to index 0 with type None.
 */
namespace GuildStats_Shared_All.Logs
{
    public class stTransferEntity
    {
        public stEntityInfo EntInfo;
        public stEntityInfo OwnerInfo;
        public string EntName;
        public string UniqueID;
        public eHumanClasses Class;
        public stEntityInfo RemoteEntInfo;

        public override string ToString()
        {
            return (this.EntName + "|" + EntInfo.ToString() + "|" + OwnerInfo.ToString() + "|" + (int)this.Class + "|" + UniqueID);
        }
        public static stTransferEntity FromString(string RawText)
        {
            stTransferEntity NewEnt = new stTransferEntity();
            string[] AddArray = RawText.Split('|');
            NewEnt.EntName = AddArray[0];
            NewEnt.EntInfo = stEntityInfo.FromString(AddArray[1]);
            NewEnt.OwnerInfo = stEntityInfo.FromString(AddArray[2]);
            NewEnt.Class = (eHumanClasses)int.Parse(AddArray[3]);
            NewEnt.UniqueID = AddArray[4];
            NewEnt.RemoteEntInfo = new stEntityInfo(0, eEntityType.None);

            return NewEnt;
        }
    }
}
