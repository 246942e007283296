/*
 * Lists every outcome of a programming-device exchange, from success through port and receive
 * failures to the ACKError_ codes. A few members are marked with ThrowCLIQException, which binds
 * each of them to a specific exception type from the ACK, communication and query-and-response
 * exception namespaces.
 */
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.Communication;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Result of one exchange with the programming device. A field's ThrowCLIQException names the
    /// exception that ThrowException raises for it.
    /// </summary>
    public enum CLIQAPIError
    {
        OK,
        /// <summary>
        /// NoError is an alias with the same value 0 as OK, so the next member restarts at 1:
        /// NoChange is 1, InProgress 2 and TimeOut 3, and the two names compare equal.
        /// </summary>
        NoError = OK,
        NoChange,
        InProgress,
        TimeOut,
        Unknown,
        NoPermissionForExtendedFunctions,
        [ThrowCLIQException(typeof(CLIQAPIQueryAndResponseNumberOfAttemptsReachedException))]
        NumberOfAttemptsReached,
        QueryDataLengthTooBig,
        [ThrowCLIQException(typeof(CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException))]
        ComPortNotOpened,
        ComPortCannotBeClosed,
        [ThrowCLIQException(typeof(CLIQAPICommunicationComPortSendTimeOutException))]
        ComPortSendingTimeOut,
        ReceivingTimeout,
        ReceivedWrongCommandKey,
        ReceivedWrongCommandLength,
        ReceivedWrongCommandAddress,
        ReceivedWrongCommandMark,
        ReceivedChecksumError,
        /// <summary>
        /// Member values are implicit, so inserting a member shifts the number of every member
        /// after it; mind this wherever the values are stored or compared as integers.
        /// </summary>
        ACKError_TimeOutReceivingResponse,
        ACKError_WrongKeyInResponse,
        ACKError_WrongAddressInResponse,
        ACKError_WrongDataLengthInResponse,
        ACKError_WrongMarkInResponse,
        ACKError_WrongChecksumInResponse,
        ACKError_TimeOutWhileSending,
        ACKError_WrongKeyInCommand,
        ACKError_WrongChecksumInCommand,
        ACKError_WrongMessageLengthInCommand,
        [ThrowCLIQException(typeof(CLIQAPIACKInvalidIndexException))]
        ACKError_InvalidIndex,
        [ThrowCLIQException(typeof(CLIQAPIACKCKeyOutOfMemoryException))]
        ACKError_CKeyOutOfMemory,
        ACKError_OutOfMemory,
        [ThrowCLIQException(typeof(CLIQAPIACKUnknownCommandCodeException))]
        ACKError_UnknownCommandCode,
        [ThrowCLIQException(typeof(CLIQAPIACKElementNotPresentException))]
        ACKError_ElementNotPresent
    }
}
