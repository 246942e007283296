namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// ACK byte of a device response: executed, still in progress, or the error the device met.
    /// </summary>
    public enum CLIQAPIResponseACK
    {
        Executed,
        InProgress,
        TimeOutReceivingResponse,
        WrongKeyInResponse,
        WrongAddressInResponse,
        WrongDataLengthInResponse,
        WrongMarkInResponse,
        WrongChecksumInResponse,
        TimeOutWhileSending,
        WrongKeyInCommand,
        WrongChecksumInCommand,
        WrongMessageLengthInCommand,
        InvalidIndex,
        CKeyOutOfMemory,
        OutOfMemory,
        UnknownCommandCode,
        ElementNotPresent
    }
}
