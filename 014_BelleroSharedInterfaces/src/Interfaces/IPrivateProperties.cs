/*
 * Exposes a read-only reference to a separate collection of private properties.
 */
namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IPrivateProperties
    {
        IPropertyCollection PrivateProperties { get; }
    }
}
