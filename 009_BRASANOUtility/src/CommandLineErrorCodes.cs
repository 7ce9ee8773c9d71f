using System.Linq;

namespace BRASANOUtility
{
    /// <summary>
    /// The values become the process exit code; many of the numbers follow Windows system error
    /// codes. NoError is an alias of ErrorSuccess.
    /// </summary>
    enum CommandLineErrorCodes : int
    {
        /// <summary>
        /// The operation completed successfully.
        /// </summary>
        ErrorSuccess = 0,
        /// <summary>
        /// The operation completed successfully.
        /// </summary>
        NoError = 0,
        /// <summary>
        /// Incorrect function.
        /// </summary>
        ErrorInvalidFunction = 1,
        /// <summary>
        /// The system cannot find the file specified.
        /// </summary>
        ErrorFileNotFound = 2,
        /// <summary>
        /// The system cannot find the path specified.
        /// </summary>
        ErrorPathNotFound = 3,
        /// <summary>
        /// Access is denied.
        /// </summary>
        ErrorAccessDenied = 5,
        /// <summary>
        /// The handle is invalid.
        /// </summary>
        ErrorInvalidHandle = 6,
        /// <summary>
        /// Not enough memory resources are available to process this command.
        /// </summary>
        ErrorNotEnoughMemory = 8,
        /// <summary>
        /// Not returned by the commands shown; the value is kept so that exit codes stay stable.
        /// </summary>
        ErrorInvalidAccess = 18,
        /// <summary>
        /// The data is invalid.
        /// </summary>
        ErrorInvalidData = 19,
        /// <summary>
        /// Returned for an empty or unknown command word.
        /// </summary>
        ErrorBadCommand = 34,
        /// <summary>
        /// A cyclic redundancy check (CRC) error occurred while reading from or writing to the device.
        /// </summary>
        ErrorCrc = 35,
        ErrorReadFault = 48,
        /// <summary>
        /// A device attached to the system is not functioning.
        /// </summary>
        ErrorGenFailure = 49,
        /// <summary>
        /// Another process has locked a portion of the file.
        /// </summary>
        ErrorLockViolation = 51,
        /// <summary>
        /// There is not enough space on the disk.
        /// </summary>
        ErrorHandleDiskFull = 57,
        /// <summary>
        /// The request is not supported.
        /// </summary>
        ErrorNotSupported = 80,
        /// <summary>
        /// The file cannot be created.
        /// </summary>
        ErrorCannotMake = 82,
        /// <summary>
        /// The file exists.
        /// </summary>
        ErrorFileExists = 128,
        ErrorInvalidPassword = 134,
        /// <summary>
        /// The parameter is incorrect.
        /// </summary>
        ErrorInvalidParameter = 135,
        /// <summary>
        /// Returned by save when no project is loaded.
        /// </summary>
        ErrorOpenFailed = 272,
        /// <summary>
        /// The filename, directory name, or volume label syntax is incorrect.
        /// </summary>
        ErrorInvalidName = 291,
        /// <summary>
        /// The requested resource is in use.
        /// </summary>
        ErrorPathBusy = 328,
        /// <summary>
        /// The system cannot perform the requested operation while tracing is also enabled.
        /// </summary>
        ErrorSystemTrace = 336,
        /// <summary>
        /// One or more arguments are not correct.
        /// </summary>
        ErrorBadArguments = 352,
        /// <summary>
        /// The specified path is invalid.
        /// </summary>
        ErrorBadPathname = 353,
        /// <summary>
        /// The lock request was not satisfied.
        /// </summary>
        ErrorLockFailed = 359,
        /// <summary>
        /// The requested resource is in use.
        /// </summary>
        ErrorBusy = 368,
        ErrorAlreadyExists = 387,
        /// <summary>
        /// The system could not find the environment option that was entered.
        /// </summary>
        ErrorEnvvarNotFound = 515,
        ErrorCannotCopy = 614,
        /// <summary>
        /// The directory name is not valid.
        /// </summary>
        ErrorDirectory = 615,
        ErrorNoaccess = 2456,
        /// <summary>
        /// The file or directory is corrupted and unreadable.
        /// </summary>
        ErrorFileInvalid = 4102,
        /// <summary>
        /// Values in the 4000s keep their numbers; the caller relies on exact codes, so existing
        /// values must not be renumbered.
        /// </summary>
        ErrorCantopen = 4113,
        ErrorCantread = 4114,
        ErrorCantwrite = 4115,
        /// <summary>
        /// The password is incorrect.
        /// </summary>
        ErrorWrongPassword = 4899,
        /// <summary>
        /// An input password parameter is incorrect.
        /// </summary>
        ErrorIllFormedPassword = 4900,
        /// <summary>
        /// The password does not meet the complexity policy.
        /// </summary>
        ErrorPasswordRestriction = 4901,
        ErrorLogonFailure = 4902,
        ErrorFileCorrupt = 5010

    }
}
