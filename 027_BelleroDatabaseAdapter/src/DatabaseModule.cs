/*
 * When Prism initializes the module, IDbConnector is mapped to SQLiteConnector in the Unity
 * container received through the constructor.
 */
using Bellero.DatabaseAdapter.DBConnectors;
using Bellero.DomainLayer.Interface;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;

namespace Bellero.DatabaseAdapter
{
    public class DatabaseModule : IModule
    {
        private readonly IUnityContainer container;

        public DatabaseModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            // The container-controlled lifetime makes every resolve of IDbConnector return the
            // same instance.
            this.container.RegisterType<IDbConnector, SQLiteConnector>(new ContainerControlledLifetimeManager());
        }
    }
}
