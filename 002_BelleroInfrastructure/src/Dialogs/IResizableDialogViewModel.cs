namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// A view model shown in the resizable dialog window; DialogService clears its result before
    /// showing it.
    /// </summary>
    public interface IResizableDialogViewModel : IDefaultWindow
    {
    }
}
