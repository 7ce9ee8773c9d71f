namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The buttons a message box shows.
    /// </summary>
    public enum DialogButtons
    {
        OK,
        Ok,
        OKCancel,
        YesNo,
        YESNO,
        YesNoCancel,
    }
}
