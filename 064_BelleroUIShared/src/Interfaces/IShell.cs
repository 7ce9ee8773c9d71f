namespace Bellero.UI.Shared.Interfaces
{
    /// <summary>The designer's main window.</summary>
    public interface IShell
    {
        bool IsLoaded { get; }

        void Show();

        void Activate();
    }
}
