using System.Threading.Tasks;

namespace Bellero.UI.Shared.Events
{
    /// <summary>
    /// Published when the main window is about to close. A subscriber may set <see cref="CanCloseAsync"/>; when its
    /// result is false the window stays open.
    /// </summary>
    public class ShellClosingEventArgs
    {
        public Task<bool> CanCloseAsync { get; set; }
    }
}
