/*
 * Starts the Prism desktop application on a Unity container. The constructor records the project
 * file passed at launch. ConfigureContainer loads Unity registrations from a mapped config file,
 * then adds the shell, dialog, view-model and shared service registrations. InitializeModules
 * shows the splash screen, resolves the domain layer and registers its services before the
 * configured modules load. The container is also published as the "IocContainer" application
 * resource, which the shell reads back; views are paired with view models by a naming rule, and
 * the view models are built by the container.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using Bellero.DatabaseAdapter.DBConnectors;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.Infrastructure.Services;
using Bellero.Main.License;
using Bellero.Main.Properties;
using Bellero.Main.Progress;
using Bellero.Main.ViewModels;
using Bellero.Modules.SplashScreen;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Configuration;
using BRASANO.BRASANOCore.Interfaces.AdvancedEditExecutor;
using BRASANO.BRASANOCore.Models.AdvancedEditExecutor;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;

namespace Bellero.Main.Desktop
{
	public class Bootstrapper : UnityBootstrapper
	{
		/// <summary>
		/// Namespace segments swapped by GetViewModelTypeFromViewType when deriving a view model's
		/// full name from a view's name.
		/// </summary>
		private const string ViewModelNamespace = "ViewModels";
		private const string ViewNamespace = "Views";
		private bool _showSplash;
		/// <summary>
		/// Handle from EventConnector, set in InitializeModules and exposed through Disposable;
		/// null until then.
		/// </summary>
		private IDisposable disposable;
		/// <summary>
		/// Resolved in ConfigureContainer and reused by InitializeModules, which relies on Prism
		/// configuring the container before it initializes modules.
		/// </summary>
		private IEventAggregator eventAggregator;

		public IDisposable Disposable
		{
			get => disposable;
		}

		/// <summary>
		/// A path naming an existing file becomes the project to open; anything else, including
		/// null, sets an empty string.
		/// </summary>
		public Bootstrapper(string args, bool showSplash)
		{
			if (File.Exists(args))
			{
				PathConstants.ProjectFilePathOpenedWithApplication = args;
			}
			else
			{
				PathConstants.ProjectFilePathOpenedWithApplication = string.Empty;
			}

			_showSplash = showSplash;
		}

		[CoverageExclude]
		protected override void ConfigureContainer()
		{
			base.ConfigureContainer();
			// Makes relative paths, such as the module loader config named in app settings,
			// resolve against the executable's folder instead of the launch folder.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

			var configMap = new ExeConfigurationFileMap { ExeConfigFilename = ConfigurationManager.AppSettings["ModuleLoaderConfig"] };
			var config = ConfigurationManager.OpenMappedExeConfiguration(
				configMap,
				ConfigurationUserLevel.None);
			// The unity section of the mapped file is applied first, so the RegisterTypeIfMissing
			// calls below leave alone any interface it already maps.
			Container.LoadConfiguration((UnityConfigurationSection)config.GetSection("unity"));

			RegisterTypeIfMissing(typeof(IShell), typeof(Shell), true);
			RegisterTypeIfMissing(typeof(IDialogService), typeof(DialogService), true);
			RegisterTypeIfMissing(typeof(IMessageBoxService), typeof(DialogService), true);
			RegisterTypeIfMissing(typeof(IProgressBarService), typeof(ProgressBarService), true);
			RegisterTypeIfMissing(typeof(ICloseConfirmationService), typeof(CloseConfirmationService), true);
			RegisterTypeIfMissing(typeof(IMainViewModel), typeof(MainViewModel), true);
			RegisterTypeIfMissing(typeof(IProjectTitleName), typeof(ShellViewModel), true);
			RegisterTypeIfMissing(typeof(IGlobalViewsCollectionService), typeof(ShellViewModel), true);
			RegisterTypeIfMissing(typeof(IAboutBoxLauncher), typeof(ShellViewModel), true);
			RegisterTypeIfMissing(typeof(IProgressService), typeof(ProgressService), true);
			// Must come before CreateShell, because the Shell constructor reads the container back
			// from this resource to resolve its services and region manager.
			Application.Current.Resources.Add("IocContainer", Container);
			ViewModelLocationProvider.SetDefaultViewModelFactory(ViewModelFactory);

			eventAggregator = Container.Resolve<IEventAggregator>();
			Container.RegisterInstance<ICopyPasteGroup>(new CopyPasteGroup(), new ContainerControlledLifetimeManager());
			Container.RegisterInstance<IDeleteGroup>(new DeleteGroup(), new ContainerControlledLifetimeManager());

			// Views are paired with view models by name through GetViewModelTypeFromViewType, and
			// those view models are built by ViewModelFactory.
			ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver(GetViewModelTypeFromViewType);
			Container.RegisterInstance<IVersionManager>(new VersionManager(), new ContainerControlledLifetimeManager());
			Container.RegisterInstance<IDirectoryWrapper>(new DirectoryWrapper(new ProcessWrapper()));
			Container.RegisterInstance<IMemoryManagementService>(new MemoryManagementService(eventAggregator), new ContainerControlledLifetimeManager());
			Container.RegisterInstance<IDbConnector>(new SQLiteConnector(), new ContainerControlledLifetimeManager());
			Container.RegisterInstance<IApplicationStates>(new ApplicationStates(), new ContainerControlledLifetimeManager());
			Container.RegisterInstance<IAdvancedEditManager>(new AdvancedEditManager(), new ContainerControlledLifetimeManager());
			Container.RegisterType<IContextMenuService, ContextMenuService>();
			Container.RegisterInstance<IBrickManager>(new BrickManager(), new ContainerControlledLifetimeManager());
			// Resolving here builds the dialog service singleton now instead of on first use; the
			// brick manager is already a registered instance.
			Container.Resolve<IDialogService>();
			Container.Resolve<IBrickManager>();
		}

		[CoverageExclude]
		protected override IModuleCatalog CreateModuleCatalog()
		{
			return new ConfigurationModuleCatalog { Store = new ModuleCatalogStore() };
		}

		[CoverageExclude]
		protected override DependencyObject CreateShell()
		{
			return Container.Resolve<IShell>() as DependencyObject;
		}

		[CoverageExclude]
		protected override void InitializeModules()
		{
			// The splash screen is set up before the domain layer loads, so progress messages,
			// starting with this one at 0, can be shown during the rest of start-up.
			new SplashScreenModule(eventAggregator, Container.Resolve<IShell>(), _showSplash).Initialize();
			eventAggregator.GetEvent<SplashProgressUpdateEvent>().Publish(new SplashProgressUpdateEventArgs() { ProgressMessage = "Loading..", ProgressValue = 0 });

			var domainLayer = Container.Resolve<IDomainLayer>();
			domainLayer.SetLicenseState(Container.Resolve<IVersionManager>());

			// Domain services are registered as instances before base.InitializeModules, so the
			// modules loaded next can resolve them from the container.
			Container.RegisterInstance<IApplicationEnvService>(domainLayer.ProjectService.ApplicationEnvService);
			Container.RegisterInstance<ICompatibilityService>(domainLayer.CompatibilityService);
			Container.RegisterInstance<IApplicationLimits>(domainLayer.ApplicationMaxLimit);
			Container.RegisterInstance<IPackageService>(domainLayer.PackageService);
			Container.RegisterInstance<IPropertyMarkerContainer>(domainLayer.ProjectService.TargetService.PropertyMarkerContainer);
			Container.RegisterInstance<IProjectService>(domainLayer.ProjectService);
			Container.RegisterInstance<ISupportedTokenCollection>(domainLayer.SupportedTokenCollection);
			Container.RegisterInstance<IConverterPropertyFactory>(domainLayer.ConverterPropertyFactory);
			domainLayer.ChangeLanguage(ResourceHelper.GetApplicationLanguage());

			// Forwards the project service's domain events into the event aggregator; the returned
			// handle is kept for Disposable.
			disposable = EventConnector.NotifyFromDomainLayer(((IEventHandler)domainLayer.ProjectService).EventHandler, eventAggregator);
			base.InitializeModules();
		}

		[CoverageExclude]
		protected override void InitializeShell()
		{
			base.InitializeShell();
			WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.IncludeInvariantCulture = false;
			// Makes the resolved shell the application's main window.
			Application.Current.MainWindow = (Window)Shell;
		}

		[CoverageExclude]
		private Type GetViewModelTypeFromViewType(Type viewType)
		{
			if (viewType.FullName != null)
			{
				// Drops the last four characters, the "View" suffix:
				// "Bellero.Main.Views.AboutView" becomes "Bellero.Main.Views.About", then
				// "Bellero.Main.ViewModels.About", and the lookup asks for
				// "Bellero.Main.ViewModels.AboutViewModel" in the view's own assembly.
				// Type.GetType returns null when no such type exists.
				string viewName = viewType.FullName.Remove(viewType.FullName.Length - 4);
				viewName = viewName.Replace(ViewNamespace, ViewModelNamespace);

				var viewOutherName = viewType.Assembly.FullName;
				return Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}ViewModel, {1}", viewName, viewOutherName));
			}

			// With no full name to derive from, the view type itself is returned.
			return viewType;
		}

		[CoverageExclude]
		private object ViewModelFactory(Type type)
		{
			// View models come from the container, so their constructor dependencies are injected.
			return Container.Resolve(type);
		}
	}
}
