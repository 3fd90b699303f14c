/*
 * A transfer failure: its error type, text for the user and the exception.
 */
using System;

namespace DataTransfer
{
    public struct stTransferError
    {
        public eErrorType Details;
        public string UserInformation;
        public Exception ErrorDetails;

    }
}
