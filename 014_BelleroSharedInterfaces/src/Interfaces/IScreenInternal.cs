/*
 * Asks a screen implementation to refresh its errors.
 */
namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IScreenInternal
    {
        void UpdateErrors();
    }
}
