/*
 * Maps the acknowledgement code carried by a CLIQ API response to the CLIQAPIError value that the
 * rest of the API reports. It is a single switch with no state.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Tools for easy manipulation of the CLIQAPIResponseACK enum
    /// </summary>
    public static class CLIQAPIResponseACKExtensions
    {
        /// <summary>
        /// The CLIQAPIError that a response ACK stands for
        /// </summary>
        /// <param name="ack"></param>
        /// <returns></returns>
        public static CLIQAPIError ToCLIQAPIError(this CLIQAPIResponseACK ack)
        {
            // Each failure acknowledgement maps to the error of the same name with an ACKError_
            // prefix. A new acknowledgement member that gets no case here falls through to
            // Unknown.
            switch (ack)
            {
                // Executed is the only acknowledgement that yields OK. Any caller that tests for
                // OK treats every other code, InProgress included, as not OK.
                case CLIQAPIResponseACK.Executed: return CLIQAPIError.OK;
                // InProgress keeps its own error value without the ACKError_ prefix, so it stays
                // separate from the failures listed after it.
                case CLIQAPIResponseACK.InProgress: return CLIQAPIError.InProgress;
                case CLIQAPIResponseACK.TimeOutReceivingResponse: return CLIQAPIError.ACKError_TimeOutReceivingResponse;
                case CLIQAPIResponseACK.WrongKeyInResponse: return CLIQAPIError.ACKError_WrongKeyInResponse;
                case CLIQAPIResponseACK.WrongAddressInResponse: return CLIQAPIError.ACKError_WrongAddressInResponse;
                case CLIQAPIResponseACK.WrongDataLengthInResponse: return CLIQAPIError.ACKError_WrongDataLengthInResponse;
                case CLIQAPIResponseACK.WrongMarkInResponse: return CLIQAPIError.ACKError_WrongMarkInResponse;
                case CLIQAPIResponseACK.WrongChecksumInResponse: return CLIQAPIError.ACKError_WrongChecksumInResponse;
                case CLIQAPIResponseACK.TimeOutWhileSending: return CLIQAPIError.ACKError_TimeOutWhileSending;
                case CLIQAPIResponseACK.WrongKeyInCommand: return CLIQAPIError.ACKError_WrongKeyInCommand;
                case CLIQAPIResponseACK.WrongChecksumInCommand: return CLIQAPIError.ACKError_WrongChecksumInCommand;
                case CLIQAPIResponseACK.WrongMessageLengthInCommand: return CLIQAPIError.ACKError_WrongMessageLengthInCommand;
                case CLIQAPIResponseACK.InvalidIndex: return CLIQAPIError.ACKError_InvalidIndex;
                case CLIQAPIResponseACK.CKeyOutOfMemory: return CLIQAPIError.ACKError_CKeyOutOfMemory;
                case CLIQAPIResponseACK.OutOfMemory: return CLIQAPIError.ACKError_OutOfMemory;
                case CLIQAPIResponseACK.UnknownCommandCode: return CLIQAPIError.ACKError_UnknownCommandCode;
                case CLIQAPIResponseACK.ElementNotPresent: return CLIQAPIError.ACKError_ElementNotPresent;
                // Any value not listed, such as an integer cast to the enum that names no member,
                // becomes Unknown instead of throwing.
                default: return CLIQAPIError.Unknown;
            }
        }
    }
}
