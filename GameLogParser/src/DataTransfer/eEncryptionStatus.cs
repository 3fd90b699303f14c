/*
 * Whether encryption is set up yet, and which kind is in use.
 */
namespace DataTransfer
{
    public enum eEncryptionStatus
    {
        NotSetup,
        UsingAsync,
        UsingSymmetric,
        NoEncryption
    }

}
