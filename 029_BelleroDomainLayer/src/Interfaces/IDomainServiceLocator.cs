/*
 * Registers instances or interface-to-implementation types and resolves them by type. Every type
 * parameter must be a reference type.
 */
namespace Bellero.DomainLayer.Interfaces
{
    internal interface IDomainServiceLocator
    {
        void RegisterInstance<T>(T instance) where T : class;
        TInterface RegisterType<TInterface, TImplementation>() where TInterface : class
            where TImplementation : class, TInterface;

        T Resolve<T>() where T : class;
    }
}
