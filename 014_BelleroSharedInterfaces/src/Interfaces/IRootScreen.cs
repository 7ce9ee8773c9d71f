/*
 * Gives read-only access to the implementer's root screen.
 */
namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IRootScreen
    {
        IScreen RootScreen { get; }
    }
}
