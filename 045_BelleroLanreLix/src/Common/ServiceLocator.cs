/*
 * Small dependency container that keeps one object per Type key. RegisterInstance stores an object
 * under its generic type, and Resolve returns only what was stored there, otherwise null.
 * ResolveDependency returns a stored object for an exact type match. Otherwise it builds the type,
 * recursively resolving each constructor parameter the same way.
 */
using System;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Bellero.LanreLix.Interfaces;

namespace Bellero.LanreLix.Common
{
    /// <summary>
    ///     ServiceLocator.
    ///     Decouples a service's implementation and consumption.
    ///     Registers instantiated singleton object against its contact.
    ///     Registers a concrete class against the exact interface that a child would implement.
    ///     registration can be done manually on ad-hoc basis. 
    /// </summary>
    class ServiceLocator : IServiceLocator
    {
        readonly ConcurrentDictionary<Type, object> _instantiatedServices;

        /// <summary>
        /// A shared static instance. Its registrations are separate from those of any locator
        /// created with new, such as the one in BrasanoMigrate.
        /// </summary>
        internal static readonly ServiceLocator Default = new ServiceLocator();


        internal ServiceLocator()
        {
            _instantiatedServices = new ConcurrentDictionary<Type, object>();
        }

        public void RegisterInstance<T>(T instance) where T : class
        {
            //Register an Abstraction to BE of an instance as singleton.
            if (instance != null)
            {
                // The key is typeof(T), not the runtime type, so an object registered through an
                // interface argument is found only under that interface. A second registration
                // replaces the first, and null is ignored.
                _instantiatedServices.AddOrUpdate(typeof(T), instance, (key, oldVal) => instance);
            }
        }

        public TInterface RegisterType<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            var implementationType = typeof(TImplementation);
            // The built object is never stored under its concrete type, so each RegisterType call
            // builds a new one.
            var instance = ResolveDependency(implementationType) as TImplementation;
            
            if (instance == null)
            {
                throw new TypeRegisterFailureException("Type registration failed. Type : " + implementationType
                );
            }

            // The cast through object lets the constrained generic convert to TInterface.
            this.RegisterInstance<TInterface>((TInterface)(object)instance);
            return instance;
        }

        public T Resolve<T>() where T: class
        {

            // An unregistered type gives null rather than an exception, so callers fail later on
            // first use.
            if (_instantiatedServices.ContainsKey(typeof(T)))
                return (T)_instantiatedServices[typeof(T)];
           
            return default(T);
        }

        public object ResolveDependency(Type implementationType)
        {
            // Registered instances win over construction. Interface parameters can only be
            // satisfied this way.
            if (_instantiatedServices.ContainsKey(implementationType))
            {
                return _instantiatedServices[implementationType];
            }

            // Non-public constructors are included, so internal classes with public or internal
            // constructors can be built.
            var consturctors =
                implementationType.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            if (!consturctors.Any())
            {
                throw new TypeRegisterFailureException("Cannot create instance of the type : " + implementationType);
            }

            // Only the constructor that reflection lists first is considered; any others are
            // ignored.
            var first = consturctors[0];
            var parameters = first.GetParameters();

            if (parameters.Length == 0)
            {
                // The true argument lets Activator use a non-public parameterless constructor.
                return Activator.CreateInstance(implementationType, true);
            }

            var parameterList = new List<object>(parameters.Length);

            
            foreach (var param in parameters)
            {
                // Each parameter is a registered instance or a newly built object that is not
                // cached. An unregistered interface parameter throws TypeRegisterFailureException,
                // because interfaces have no constructors.
                parameterList.Add(ResolveDependency(param.ParameterType));
            }

            // The new object is returned to the caller without being registered.
            return first.Invoke(parameterList.ToArray());
            
        }
    }



    /// <summary>
    /// Thrown when a type has no constructors to call, or when RegisterType builds an object that
    /// is not TImplementation.
    /// </summary>
    [Serializable]
    class TypeRegisterFailureException : Exception
    {
        public TypeRegisterFailureException(string message)
            : base(message)
        {
        }

        
    }
}
