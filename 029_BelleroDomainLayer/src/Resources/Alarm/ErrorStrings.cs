namespace Bellero.DomainLayer.Resources.Alarm
{
    /// <summary>
    /// Keys of the error messages the operation-log validators report; an <c>ErrorIdentifier</c>
    /// takes the key and the message text is looked up by it.
    /// </summary>
    public static class ErrorStrings
    {
        public const string ERROR_MESSAGE_RANGE = "ERROR_MESSAGE_RANGE";

        public const string ERROR_INVALID_STORAGE = "ERROR_INVALID_STORAGE";
    }
}
