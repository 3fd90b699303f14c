/*
 * Reasons a data transfer can fail, from closed connections and timeouts to ports in use and
 * invalid client IDs or NIC indexes.
 */
namespace DataTransfer
{
    public enum eErrorType
    {
       UnknownError,
       MessageError,
       ConnectionClosed,
       NotAllCallbacksSetup, 
       TimeOut,
       ClientToSlow,
       PortAlreadyInUse,
       NicIndexNotValid,
       NotValidClientID,
       ClientIdleToLong,
       ConnectionRefused,
       ProtocolError,
       FailedToSendData,
       FailedToStartListen,
       SendingDataFailed

    }
}
