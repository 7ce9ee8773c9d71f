using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interfaces;

namespace Bellero.DomainLayer.Services
{
    /// <summary>
    /// Caches one instance per type and builds missing types by filling their constructor
    /// parameters from the cache.
    /// </summary>
    internal class DomainServiceLocator : IDomainServiceLocator
    {
        internal static readonly DomainServiceLocator Default = new DomainServiceLocator();

        /// <summary>
        /// Keyed by the type an instance was registered under, usually an interface, never by the
        /// instance's own class unless it was registered that way.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> _instantiatedServices;

        internal DomainServiceLocator()
        {
            _instantiatedServices = new ConcurrentDictionary<Type, object>();
        }


        public void Clear()
        {
            _instantiatedServices.Clear();
        }

        /// <summary>
        /// Registers an instance for the given type, replacing any instance registered before.
        /// </summary>
        /// <remarks>
        /// A null instance is ignored.
        /// </remarks>
        /// <typeparam name="T">Model type. Typically an interface</typeparam>
        /// <param name="instance">An instance of the type that is being registered.</param>
        public void RegisterInstance<T>(T instance) where T : class
        {
            if (instance != null)
            {
                // The last registration wins, so a second call for the same type silently replaces
                // the earlier instance.
                _instantiatedServices.AddOrUpdate(typeof(T), instance, (key, oldVal) => instance);
            }
        }

        /// <summary>
        /// Method used by the consumer of the service to add an instance of the type they wanted to return whenever the
        /// resolve method is called.
        /// </summary>
        /// <typeparam name="TInterface">The Interface that the type needs to register as. </typeparam>
        /// <typeparam name="TImplementation">The implementation of the class to be registered</typeparam>
        /// <returns>The instance of the Type that is registered</returns>
        /// <exception cref="TypeRegisterFailureException">If instance cannot be registered.</exception>
        public TInterface RegisterType<TInterface, TImplementation>() where TInterface : class
            where TImplementation : class, TInterface
        {
            var type = typeof(TImplementation);
            // A cached instance registered under the implementation type itself is reused here
            // instead of building a new one.
            var resolveDependency = ResolveDependency(type) as TImplementation;

            if (resolveDependency == null)
                throw new TypeRegisterFailureException("Type registration failed. Type : " + type);
            // The implementation class is never cached. Only the interface key gets the instance,
            // so a later RegisterType of the same pair builds a fresh object.
            RegisterInstance((TInterface)resolveDependency);
            return resolveDependency;
        }

        /// <summary>
        /// The implementation consumer is expected to use this to resolve an instance
        /// of the service.
        /// Usual code is : ISomeService someService = ServiceLocator.Default.Resolve &lt; ISomeService &gt;()
        /// If no instance was registered for the type, null is returned
        /// </summary>
        /// <typeparam name="T">Return type of the service expected</typeparam>
        /// <returns>Instance of the service</returns>
        public T Resolve<T>() where T : class
        {
            // The check and the read are separate steps, so a Clear in between can make the
            // indexer throw KeyNotFoundException.
            if (_instantiatedServices.ContainsKey(typeof(T)))
            {
                return (T)_instantiatedServices[typeof(T)];
            }
            return null;
        }

        /// <summary>
        /// Used by the service resolution mechanism to search for an actual instance for the type given
        /// </summary>
        /// <remarks>
        /// This method is NON-THREADSAFE and should not be called by custom IOC implementations.
        /// customIOC implementations should use result of the method RegisterType() instead
        /// to guarantee thread safety
        /// </remarks>
        /// <param name="implementationType">Type that needs to be resolved</param>
        /// <returns>A type of instance that is the resolved instance of the input parameter type</returns>
        public object ResolveDependency(Type implementationType)
        {
            // A parameter whose type is cached gets that instance. Since registrations are keyed
            // by interface, parameters declared as interfaces pick up registered services.
            if (_instantiatedServices.ContainsKey(implementationType))
            {
                return _instantiatedServices[implementationType];
            }
            const System.Reflection.BindingFlags bindingFlags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var constructors = implementationType.GetConstructors(bindingFlags);

            // GetConstructors never returns static constructors, so an empty result means the type
            // has no instance constructor at all, for example an interface that was never
            // registered.
            if (!constructors.Any()) throw new TypeRegisterFailureException("Cannot create instance of the type : "+implementationType);

            // Only the first constructor is tried. The order GetConstructors returns is not
            // guaranteed, so types with several constructors may be built inconsistently.
            var constructorInfo = constructors[0];

            var parameterInfos = constructorInfo.GetParameters();

            //For a type that has no dependency, we create ane instance of the type simply by call to Activator CreateInstance.
            if (parameterInfos.Length == 0) return Activator.CreateInstance(implementationType, true);

            var arguments = new List<object>(parameterInfos.Length);

            foreach (var paramType in parameterInfos)
            {
                // Uncached parameter types are built recursively and are not cached. A constructor
                // cycle between uncached types recurses until the stack overflows.
                var resolveDependency = ResolveDependency(paramType.ParameterType);
                
                arguments.Add(resolveDependency);
            }
            return constructorInfo.Invoke(arguments.ToArray());

        }
    }

    /// <summary>
    /// Exception thrown when registering the type as part of the locator fails.
    /// </summary>
    /// <remarks>
    /// This will typically occur when the resolved instance is not of the requested type
    /// or when the type has no constructor that can be used.
    /// </remarks>
    [Serializable]
    internal class TypeRegisterFailureException : Exception
    {
        public TypeRegisterFailureException(string message) : base(message)
        {
            
        }
    }
}
