namespace Domain.Core.Common
{
    /// <summary>Hands out the domain services of a store.</summary>
    public interface IServiceFactory
    {
        /// <summary>The service <typeparamref name="T"/> of the store <paramref name="storeInfo"/>; null names the open project.</summary>
        T GetService<T>(StoreInfo storeInfo = null);

        /// <summary>The service <typeparamref name="T"/> of the screen <paramref name="screenId"/>, made by the factory the domain registers for it; null when none is.</summary>
        T GetService<T>(StoreInfo storeInfo, System.Guid screenId);
    }

    /// <summary>The services of the open project's store, as the domain service provider registers them.</summary>
    public class ServiceFactory : IServiceFactory
    {
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ServiceFactory(IDomainServiceProvider domainServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider ?? throw new System.ArgumentNullException(nameof(domainServiceProvider));
        }

        public T GetService<T>(StoreInfo storeInfo = null) => _domainServiceProvider.GetService<T>();

        /// <summary>A service of one screen is made for it each time, by the <c>Func&lt;Guid, T&gt;</c> registered for its type.</summary>
        public T GetService<T>(StoreInfo storeInfo, System.Guid screenId)
        {
            var create = _domainServiceProvider.GetService<System.Func<System.Guid, T>>();
            return create == null ? default : create(screenId);
        }
    }
}
