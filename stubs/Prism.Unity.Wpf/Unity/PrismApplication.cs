// Stand-in for Prism 7's Unity application base (Prism.Unity.PrismApplication): the start sequence of a Prism WPF program.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Unity;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        private IContainerExtension _containerExtension;
        private IModuleCatalog _moduleCatalog;

        /// <summary>The container that Prism built and the application registered into.</summary>
        public IContainerProvider Container => _containerExtension;

        /// <summary>
        /// Runs the start: the view-model locator, the container and its registrations, the module catalog, the shell and
        /// the modules, then <see cref="OnInitialized"/>.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory(type => Container.Resolve(type));
        }

        protected virtual void Initialize()
        {
            _containerExtension = CreateContainerExtension();
            _moduleCatalog = CreateModuleCatalog();
            RegisterRequiredTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            ConfigureModuleCatalog(_moduleCatalog);

            // Prism also configures region adapter mappings and default region behaviors before
            // creating the shell; this stub does not.
            var shell = CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, _containerExtension.Resolve<IRegionManager>());
                InitializeShell(shell);
            }

            InitializeModules();
        }

        protected virtual IContainerExtension CreateContainerExtension() => new UnityContainerExtension(new UnityContainer());

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            // Prism also registers region adapter mappings, the region view registry, the region
            // navigation services and the module initializer; this stub registers only these six.
            containerRegistry.RegisterInstance(typeof(IContainerExtension), _containerExtension);
            containerRegistry.RegisterInstance(typeof(IContainerProvider), _containerExtension);
            containerRegistry.RegisterInstance(typeof(IModuleCatalog), _moduleCatalog);
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IRegionManager, RegionManager>();
            containerRegistry.RegisterSingleton<IModuleManager, ModuleManager>();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract Window CreateShell();

        protected virtual void InitializeShell(Window shell)
        {
            MainWindow = shell;
        }

        protected virtual void InitializeModules()
        {
            _containerExtension.Resolve<IModuleManager>().Run();
        }

        /// <summary>Shows the shell once everything is set up.</summary>
        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
