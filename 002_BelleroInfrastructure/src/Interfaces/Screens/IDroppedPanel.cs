/*
 * Exposes only a read-only Zoom factor for a panel that received a drop.
 */
namespace Bellero.Infrastructure.Interfaces.Screens
{
    public interface IDroppedPanel
    {
        double Zoom { get; }
    }
}
