using System;
using Bellero.UI.Shared.Common;

namespace Bellero.Core
{
    /// <summary>Hands the views the domain's services (patches, variables, targets, ...).</summary>
    public interface IServiceClientFactory
    {
        T GetInstance<T>();
    }

    /// <summary>Takes each service from the domain service provider that the UI container holds.</summary>
    public class ServiceClientFactory : IServiceClientFactory
    {
        private readonly IUIServiceProvider _uiServiceProvider;

        public ServiceClientFactory(IUIServiceProvider uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
        }

        public T GetInstance<T>() => _uiServiceProvider.GetDomainService<T>();
    }
}
