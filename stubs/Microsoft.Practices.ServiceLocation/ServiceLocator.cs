// Stand-in for Microsoft.Practices.ServiceLocation (the common service locator, 1.x API; outside library, not
// served by NuGet in that version): a static point that hands out the locator the host has set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator : IServiceProvider
    {
        object GetInstance(Type serviceType);

        object GetInstance(Type serviceType, string key);

        IEnumerable<object> GetAllInstances(Type serviceType);

        TService GetInstance<TService>();

        TService GetInstance<TService>(string key);

        IEnumerable<TService> GetAllInstances<TService>();
    }

    public delegate IServiceLocator ServiceLocatorProvider();

    public static class ServiceLocator
    {
        private static ServiceLocatorProvider currentProvider;

        /// <summary>The locator of the provider set by <see cref="SetLocatorProvider"/>.</summary>
        public static IServiceLocator Current
        {
            get
            {
                if (currentProvider == null)
                {
                    throw new InvalidOperationException("ServiceLocationProvider must be set.");
                }

                return currentProvider();
            }
        }

        public static bool IsLocationProviderSet => currentProvider != null;

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            currentProvider = newProvider;
        }
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>Base of a locator: the generic and error-wrapping members, over two lookups a container gives.</summary>
    public abstract class ServiceLocatorImplBase : IServiceLocator
    {
        public virtual object GetService(Type serviceType) => GetInstance(serviceType, null);

        public virtual object GetInstance(Type serviceType) => GetInstance(serviceType, null);

        public virtual object GetInstance(Type serviceType, string key)
        {
            try
            {
                return DoGetInstance(serviceType, key);
            }
            catch (Exception ex) when (!(ex is ActivationException))
            {
                throw new ActivationException($"Activation error occurred while trying to get instance of type {serviceType.Name}, key \"{key}\"", ex);
            }
        }

        public virtual IEnumerable<object> GetAllInstances(Type serviceType)
        {
            try
            {
                return DoGetAllInstances(serviceType);
            }
            catch (Exception ex)
            {
                throw new ActivationException($"Activation error occurred while trying to get all instances of type {serviceType.Name}", ex);
            }
        }

        public virtual TService GetInstance<TService>() => (TService)GetInstance(typeof(TService), null);

        public virtual TService GetInstance<TService>(string key) => (TService)GetInstance(typeof(TService), key);

        public virtual IEnumerable<TService> GetAllInstances<TService>() => GetAllInstances(typeof(TService)).Cast<TService>();

        protected abstract object DoGetInstance(Type serviceType, string key);

        protected abstract IEnumerable<object> DoGetAllInstances(Type serviceType);
    }
}
