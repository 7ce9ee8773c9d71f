// Stand-in for Microsoft.Practices.ServiceLocation (the common service locator, 1.x API; outside library, not
// served by NuGet in that version): a static point that hands out the locator the host has set.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator : IServiceProvider
    {
        object GetInstance(Type serviceType);

        object GetInstance(Type serviceType, string key);

        TService GetInstance<TService>();

        TService GetInstance<TService>(string key);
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
}
