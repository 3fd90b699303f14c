/*
 * The states a data connection can be in, from error through fully connected.
 */
namespace DataTransfer
{
    public enum eConnectionState
    {
        Error,
        Disconnected,
        FullyConnected,
        NotConnected,
        SettingUpEncryption,
        TryingToConnect
    }

}
