namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The designer's main window as the dialogs see it: they take it as owner once it has loaded.
    /// </summary>
    public interface IShell
    {
        bool IsLoaded { get; }

        void Show();
    }
}
