namespace Domain.Core.Common
{
    /// <summary>Hands out the domain services of a store.</summary>
    public interface IServiceFactory
    {
        /// <summary>The service <typeparamref name="T"/> of the store <paramref name="storeInfo"/>; null names the open project.</summary>
        T GetService<T>(StoreInfo storeInfo = null);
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
    }
}
