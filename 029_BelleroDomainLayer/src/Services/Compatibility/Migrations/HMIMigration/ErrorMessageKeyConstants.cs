namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// The error message keys that the migrators look for in stored feedback items: each is the
    /// key of its text in the feedback zone's localized strings.
    /// </summary>
    internal static class ErrorMessageKeyConstants
    {
        internal const string ERROR_MESSAGE_DUPLICATE_CERTIFICATE_USED = "ERROR_MESSAGE_DUPLICATE_CERTIFICATE_USED";
        internal const string ERROR_MESSAGE_GREATERTHAN = "ERROR_MESSAGE_GREATERTHAN";
        internal const string ERROR_MESSAGE_UNDEFINED = "ERROR_MESSAGE_UNDEFINED";
        internal const string ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY = "ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY";
        internal const string ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY = "ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY";
    }
}
