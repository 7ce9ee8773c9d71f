namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// A dialog's view model whose result DialogService resets before the dialog is shown again.
    /// </summary>
    public interface IDefaultWindow
    {
        bool? DialogResult { get; set; }
    }
}
