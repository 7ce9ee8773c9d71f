using System;

namespace Domain.Core.Common
{
    /// <summary>
    /// The domain's services, registered by interface; the UI side reaches them through this provider.
    /// </summary>
    public interface IDomainServiceProvider
    {
        /// <summary>Registers the domain layer's own services.</summary>
        void RegisterServices();

        void AddTransient<TService, TImplementation>() where TImplementation : TService;

        void AddSingleton<TService, TImplementation>() where TImplementation : TService;

        void AddSingleton<TService>(TService instance);

        /// <summary>A singleton built by the factory on first use.</summary>
        void AddSingleton<TService, TImplementation>(Func<IDomainServiceProvider, TImplementation> factory) where TImplementation : TService;

        /// <summary>The registered service, or the default of <typeparamref name="T"/> when none is registered.</summary>
        T GetService<T>();

        object GetService(Type serviceType);

        /// <summary>Builds <typeparamref name="T"/> (registered or not) with its constructor's services.</summary>
        T CreateInstance<T>();

        /// <summary>Builds <typeparamref name="T"/> with <paramref name="arguments"/> for the constructor's parameters of their types, and services for the others.</summary>
        T CreateInstance<T>(params object[] arguments);
    }
}
