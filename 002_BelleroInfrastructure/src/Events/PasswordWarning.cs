namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// The action before which PasswordWarningDialogViewEvent asks about unsafe passwords.
    /// </summary>
    public enum PasswordWarning
    {
        Save,
        Download,
        SaveOrTransfer,
    }
}
