/*
 * An ability name for transfer whose text form is the name alone, so parsing keeps the name and
 * sets RemoteAbilityID to -1.
 */
namespace GuildStats_Shared_All.Logs
{
    public class stTransferAbility
    {
        public string AbilityName;
        public int RemoteAbilityID;

        public override string ToString()
        {
            return AbilityName;
        }

        // AbilityName - AbilityName (string)
        public static stTransferAbility FromString(string RawText)
        {
            stTransferAbility Ability = new stTransferAbility();
            Ability.AbilityName = RawText;
            Ability.RemoteAbilityID = -1;
            return Ability;
        }
    }
}
