namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// A dialog view model whose view is shown as the content of the dialog window (the password dialogs of a
    /// project).
    /// </summary>
    public interface IContentDialogViewModel : IDialogViewModel
    {
    }
}
