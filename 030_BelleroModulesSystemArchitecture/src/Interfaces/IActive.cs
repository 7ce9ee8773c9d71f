/*
 * Declares one parameterless Active method for implementing types.
 */
namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    public interface IActive
    {
        void Active();
    }
}
