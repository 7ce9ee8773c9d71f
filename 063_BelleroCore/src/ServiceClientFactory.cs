using System;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;

namespace Bellero.Core
{
    /// <summary>Hands the views the domain's services (patches, variables, targets, ...).</summary>
    public interface IServiceClientFactory
    {
        T GetInstance<T>();

        /// <summary>The domain service <typeparamref name="T"/> for the data of the store <paramref name="storeInfo"/>.</summary>
        T GetInstance<T>(StoreInfo storeInfo);

        /// <summary>Ends when the calls of the services handed out have ended.</summary>
        System.Threading.Tasks.Task WaitForAllRunningTasks();

        /// <summary>The service <typeparamref name="T"/> of one screen (its objects, its local variables) of the store <paramref name="storeInfo"/>.</summary>
        T GetInstance<T>(StoreInfo storeInfo, Guid screenId);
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

        /// <summary>The domain layer's services serve every open store (the project and its documents) by the store's id; an editor asks before it knows its store (null).</summary>
        public T GetInstance<T>(StoreInfo storeInfo) => _uiServiceProvider.GetDomainService<T>();

        /// <summary>The domain services end each call before its task is handed back, so no call is left running.</summary>
        public System.Threading.Tasks.Task WaitForAllRunningTasks() => System.Threading.Tasks.Task.CompletedTask;

        public T GetInstance<T>(StoreInfo storeInfo, Guid screenId) =>
            storeInfo == null ? throw new ArgumentNullException(nameof(storeInfo)) : _uiServiceProvider.GetDomainService<IServiceFactory>().GetService<T>(storeInfo, screenId);
    }
}
