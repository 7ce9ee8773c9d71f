namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The button of a message box that has the focus first.
    /// </summary>
    public enum DefaultMessageActionButton
    {
        Primary,
        First,
        Button1,
        OK,
        Ok,
        IsOkButton,
        Yes,
        Secondary,
        Second,
        SecondButton,
        Button2,
        No,
        NO,
        Cancel,
        Close,
    }
}
