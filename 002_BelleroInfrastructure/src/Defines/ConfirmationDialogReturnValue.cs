namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The answer to the close confirmation dialog.
    /// </summary>
    public enum ConfirmationDialogReturnValue
    {
        None,
        Yes,
        No,
        Cancel,
        Okay,
    }
}
