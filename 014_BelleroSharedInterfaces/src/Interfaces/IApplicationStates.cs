/*
 * Exposes a read-only flag telling whether the application is closing.
 */
namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IApplicationStates
    {
        bool IsClosingApplication { get; }
    }
}
