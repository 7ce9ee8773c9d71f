using System;
using System.Collections.Generic;
using System.Configuration;
using Domain.Core.Common;
using Unity;
using Unity.Lifetime;

namespace Bellero.UI.Shared.Common
{
    /// <summary>
    /// The UI service provider over the Unity container that Prism built; one instance per application.
    /// </summary>
    public sealed class UIServiceProvider : IUIServiceProvider
    {
        private readonly IUnityContainer _container;

        private UIServiceProvider(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>The provider, or null before <see cref="Initialize"/>.</summary>
        public static IUIServiceProvider Instance { get; private set; }

        /// <summary>Wraps the container and registers the provider in it, so constructors can ask for it.</summary>
        public static void Initialize(IUnityContainer container)
        {
            var provider = new UIServiceProvider(container ?? throw new ArgumentNullException(nameof(container)));
            container.RegisterInstance<IUIServiceProvider>(provider);
            Instance = provider;
        }

        public T Resolve<T>() => _container.Resolve<T>();

        public T Resolve<T>(string name) => _container.Resolve<T>(name);

        public object Resolve(Type type) => _container.Resolve(type);

        public T GetDomainService<T>() => _container.Resolve<IDomainServiceProvider>().GetService<T>();

        public void RegisterInstance<T>(T instance) => _container.RegisterInstance(instance);

        public void RegisterInstance<T>(string name, T instance) => _container.RegisterInstance(name, instance);

        public void RegisterSingleton<T>() => _container.RegisterSingleton<T>();

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => _container.RegisterSingleton<TFrom, TTo>();

        public void RegisterSingleton<TFrom, TTo>(string name) where TTo : TFrom => _container.RegisterSingleton<TFrom, TTo>(name);

        public void RegisterSingleton<T>(Func<T> factory) => _container.RegisterFactory<T>(_ => factory(), new ContainerControlledLifetimeManager());

        public void RegisterSingleton<T>(Func<IUIServiceProvider, T> factory) => _container.RegisterFactory<T>(_ => factory(this), new ContainerControlledLifetimeManager());

        public void Register<TFrom, TTo>() where TTo : TFrom => _container.RegisterType<TFrom, TTo>();

        public void Register<T>(Func<T> factory) => _container.RegisterFactory<T>(_ => factory());

        public void RegisterManySingleton<T>(params Type[] serviceTypes)
        {
            _container.RegisterSingleton<T>();
            foreach (var serviceType in serviceTypes)
            {
                // Each service type hands out the one registered singleton of T.
                _container.RegisterFactory(serviceType, c => c.Resolve<T>());
            }
        }

        /// <summary>
        /// When an app setting of that name exists, it names a config file whose "unity" section is read (a module's
        /// type register); otherwise the section of that name in the application config file is read. Returns the view keys
        /// that the section lists.
        /// </summary>
        public IReadOnlyList<(string List, string ViewKey, string ViewModelKey, string RegionName)> LoadConfiguration(string sectionName)
        {
            var configFile = ConfigurationManager.AppSettings[sectionName];
            var section = string.IsNullOrEmpty(configFile)
                ? ConfigurationManager.GetSection(sectionName)
                : ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = configFile }, ConfigurationUserLevel.None)
                    .GetSection(TypeRegistrationSection.SectionName);
            var registrations = section as TypeRegistrationSection;
            registrations?.Apply(_container);
            return registrations?.ViewCompositionKeys ?? Array.Empty<(string, string, string, string)>();
        }

        public object Resolve(Type type, string name) => _container.Resolve(type, name);
    }
}
