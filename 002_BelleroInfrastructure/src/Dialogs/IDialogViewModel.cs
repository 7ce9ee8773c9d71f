namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// A view model shown in the dialog window; the main view model opens it as a dialog and
    /// DialogService clears its result before showing it.
    /// </summary>
    public interface IDialogViewModel : IDefaultWindow
    {
    }
}
