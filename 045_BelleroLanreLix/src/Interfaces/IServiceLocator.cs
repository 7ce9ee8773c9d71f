using System;

namespace Bellero.LanreLix.Interfaces
{
    /// <summary>
    /// Minimal service locator. Instances registered here are shared by every later resolve of that
    /// type.
    /// </summary>
    internal interface IServiceLocator
    {
        // Register a singleton instance
        void RegisterInstance<T>(T instance) where T : class;
        // Register a type mapping
        TInterface RegisterType<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface;
        // Retrieve an instance of a type
        T Resolve<T>() where T : class;

        // Retrieve a type using passed in implementation type
        object ResolveDependency(Type implementationType);
    }
}
