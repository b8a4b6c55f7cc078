namespace Qualalio.BaseClient.Helper
{
    /// <summary>
    /// A list of return codes
    /// </summary>
    public enum ReturnCode
    {
        /// <summary>
        /// OK
        /// </summary>
        OK                          = 00,

        /// <summary>
        /// Login failed
        /// </summary>
        LOGIN_FAILED                = 01,
        /// <summary>
        /// Max device reached
        /// </summary>
        MAX_DEVICE_REACHED          = 02,
        /// <summary>
        /// Server is unreachable
        /// </summary>
        SERVER_UNREACHABLE          = 03,
        /// <summary>
        /// The litagent is outdated
        /// </summary>
        CLIENT_OUTDATED             = 04,
        /// <summary>
        /// No device ID
        /// </summary>
        NO_DEVICE_ID                = 05,
        /// <summary>
        /// No device key
        /// </summary>
        NO_DEVICE_KEY               = 06,
        /// <summary>
        /// Invalid arguments
        /// </summary>
        INVALID_ARGS                = 07,
        /// <summary>
        /// General exception
        /// </summary>
        EXCEPTION_OCCURED           = 08,
        /// <summary>
        /// ALREADY_RUNNING
        /// </summary>
        ALREADY_RUNNING             = 09,
        /// <summary>
        /// Incorrect OS
        /// </summary>
        INCORRECT_OS                = 10,
        /// <summary>
        /// No user or pass
        /// </summary>
        NO_USER_OR_PASS             = 11,
        /// <summary>
        /// File encryption failed
        /// </summary>
        FILE_ENCRYPTION_FAILED      = 12,
        /// <summary>
        /// Image resize has failed
        /// </summary>
        IMAGE_RESIZE_FAILED         = 13,
        /// <summary>
        /// Sending a file failed
        /// </summary>
        SENDING_FAILED              = 14,
        /// <summary>
        /// File indicated is encrypted, and it shouldn't be
        /// </summary>
        FILE_IS_ENCRYPTED           = 15,
        /// <summary>
        /// File indicated is a thumbnail, and it shouldn't be
        /// </summary>
        FILE_IS_THUMB               = 16,
        /// <summary>
        /// Unknown file type
        /// </summary>
        FILE_IS_UNKNOWN             = 17,
        /// <summary>
        /// Pulling failed
        /// </summary>
        PULLING_FAILED              = 18,
        /// <summary>
        /// We have no encryption key
        /// </summary>
        NO_ENCRYPTION_KEY           = 19,
        /// <summary>
        /// File reading failed
        /// </summary>
        FILE_READING_FAILED         = 20,
        /// <summary>
        /// File writing failed
        /// </summary>
        FILE_WRITING_FAILED         = 21,
        /// <summary>
        /// Registry reading failed
        /// </summary>
        REGISTERY_READING_FAILED    = 22,
        /// <summary>
        /// Registry writing failed
        /// </summary>
        REGISTERY_WRITING_FAILED    = 23,
        /// <summary>
        /// File has no message
        /// </summary>
        FILE_HAS_NO_MESSAGE         = 24,
        /// <summary>
        /// Exit
        /// </summary>
        EXIT                        = 25,
        /// <summary>
        /// Uninstall
        /// </summary>
        UNINSTALL                   = 26
    }
}
