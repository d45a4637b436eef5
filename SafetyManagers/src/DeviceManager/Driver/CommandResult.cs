namespace SafetyManagers.DeviceManager.Driver
{
    /// <summary>
    /// The outcome of a driver command. The callers spell success and failure in many ways;
    /// every success name shares one value and every failure name another.
    /// </summary>
    public enum CommandResult
    {
        SUCCESS = 0,
        Success = SUCCESS,
        OK = SUCCESS,
        NO_ERROR = SUCCESS,
        COMMAND_SUCCEEDED = SUCCESS,
        EXECUTED = SUCCESS,
        SUCCESSFUL = SUCCESS,
        Succeded = SUCCESS,
        cr_Success = SUCCESS,

        FAIL = 1,
        FAILED = FAIL,
        ERROR = FAIL,
        KO = FAIL,
        GRISU = FAIL,
        IO_COMM_ERROR = FAIL,
        GENERIC_COMMUNICATION_ERROR = FAIL,
        TransmicErrorOccurred = FAIL,
        COMMAND_FAILED = FAIL,
        Failed = FAIL,
        cr_Error = FAIL,

        /// <summary>
        /// A light curtain refused the old configuration password.
        /// </summary>
        INVALID_PASSWORD = 2
    }
}
