/*
 * Starts and configures the WPF desktop application on Prism with a Unity container. OnStartup
 * runs first: it checks signatures, reads appSettings, enforces a per-build instance limit, wires
 * global exception handlers and window styles, and records command-line options. It then hands
 * over to Prism, which calls RegisterTypes to fill two service providers, the UI container and the
 * domain provider, cross-registering several shared services so both hand out the same object.
 * ConfigureViewModelLocator, CreateShell and OnInitialized then resolve from the
 * _uiServiceProvider field set during registration. Two helpers follow: a behavior that disables a
 * split button's item list, and a converter that compares two cultures for a language menu.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Bellero.Logging;
using Bellero.Main.ApplicationServices;
using Bellero.Main.Common;
using Bellero.Main.Defines;
using Bellero.Main.License;
using Bellero.Main.LogEvents;
using Bellero.Main.Objects;
using Bellero.Main.ViewModels;
using Bellero.Main.Views;
using Bellero.ScriptServices;
using Bellero.TextScriptAgent.Common;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ImportReaderWriter;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.ScreenDesign;
using Bellero.Core.Target;
using Bellero.Core.TextScripting;
using Bellero.Core.ViewManagement;
using Bellero.Main.Services;
using Bellero.Main.Signature;
using Bellero.Shared;
using Bellero.Shared.Interfaces;
using Bellero.UI.Shared.Behaviors;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Defines;
using Bellero.UI.Shared.Helpers;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.DownloadManagement;
using Domain.Core.Entities;
using Domain.Core.Helpers;
using Domain.Core.ImportExport;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Serialization;
using Domain.Core.SystemArchitecture;
using Domain.Core.TextScripting;
using Domain.Core.ValidationSystem;
using Microsoft.Win32;
using Microsoft.Xaml.Behaviors;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Unity;
using JaldeMex.BrandIdentity.Controls;
using BRASANO.Core.Contracts;
using Bellero.Core.Events;
using BRASANO.Core.GraphicObjects;
using SYMBOLSHARINGSERVICELib;
using WPFLocalizeExtension.Engine;
using Bellero.Modules.SplashScreen;
using Bellero.UI.Shared;
using Bellero.UI.Shared.Download;
using SymbolSharing.SymbolSharingModule;
using Unity;

namespace Bellero.Main
{
    public partial class App : PrismApplication
    {
        private string _appName;
        private string _displayAppVersion;
        /// <summary>
        /// Instance cap used only when the Multiple setting is true; otherwise the limit is one.
        /// </summary>
        private const int MaxAllowedApplicationInstance = 3;
        private const string ViewModelNamespace = "ViewModels";
        private const string ViewNamespace = "Views";
        /// <summary>
        /// Set from the command line in OnStartup and read later by InitializeSplashScreen, which
        /// runs after Prism has built the container.
        /// </summary>
        private bool _showSplash;
        /// <summary>
        /// Assigned in RegisterTypes; ConfigureViewModelLocator, CreateShell, OnInitialized and
        /// ViewModelFactory all read it, so they must run after registration.
        /// </summary>
        private IUIServiceProvider _uiServiceProvider;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Makes relative paths resolve against the executable's folder rather than the folder
            // the process was launched from.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(App).Assembly.Location) ?? string.Empty);

            // A non-empty result is the error text to show; the app then stops with the error exit
            // code before Prism starts, so no container or shell is created.
            string signError = SignatureHelper.ValidateSignatures();
            if (!string.IsNullOrEmpty(signError))
            {
                ShowError(signError);
                Shutdown((int)ShutdownResult.Error);
                return;
            }

            // Set ShutdownMode to ShutdownMode.OnExplicitShutdown to ensure that additional popup windows, such as information messages,
            //  do not initiate an unexpected shutdown when closed
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            (string appName, string displayAppVersion, var buildVersion, var multipleAppInstGranted, var hwAcceleration) = GetConfigValues();

            _appName = appName;
            _displayAppVersion = displayAppVersion;

            // The flag comes from the DisableHWAcceleration setting; software rendering is set
            // process-wide here, before any window is created.
            if (hwAcceleration)
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }

            // Example: with Multiple set to true, three instances of the same build may run;
            // without it, or when the value fails to parse, only one.
            int maxApplicationInstances = multipleAppInstGranted ? MaxAllowedApplicationInstance : 1;

            // A rejected instance shuts down here, before handlers, styles or the container are
            // set up.
            if (IsMaxApplicationInstanceReached(appName, buildVersion, maxApplicationInstances))
            {
                ShowError($"Only {maxApplicationInstances} instance of {_appName} can be opened.");
                Shutdown((int)ShutdownResult.Error);
                return;
            }

            // Must precede any window creation so that every window picks up the class-level
            // command bindings.
            RegisterCommandBindings(Resources);

            // Both handlers route to the same ExceptionHandler; the dispatcher one sees UI-thread
            // exceptions, the AppDomain one exceptions raised on other threads.
            DispatcherUnhandledException += delegate(object _, DispatcherUnhandledExceptionEventArgs e1) { ExceptionHandler.HandleException(this, e1); };

            AppDomain.CurrentDomain.UnhandledException += delegate(object _, UnhandledExceptionEventArgs e1) { ExceptionHandler.HandleException(this, e1); };

            // Relies on the App.xaml styles already being in Resources, which they are by the time
            // OnStartup runs.
            Fix64BitLParamWindowChromeAndMessageBoxWrapIssue();

            var argumentsParser = new ArgumentParser(e);

            // Only a non-empty project path is stored in PathConstants, so an absent argument
            // leaves the existing value untouched.
            if (!string.IsNullOrEmpty(argumentsParser.ProjectPath))
            {
                SetProjectPathToOpen(argumentsParser.ProjectPath);
            }

            _showSplash = argumentsParser.ShowSplash;

            // Called last: PrismApplication's own startup builds the container and calls
            // RegisterTypes, CreateShell and OnInitialized, which rely on the fields set above.
            base.OnStartup(e);
        }

        private static void SetProjectPathToOpen(string path)
        {
            PathConstants.ProjectFilePathOpenedWithApplication = path;
        }

        private static (string InstalledAppName, string DisplayAppVersion, string BuildVersion, bool MultipleAppInstGranted, bool DisableHwAcceleration)
            GetConfigValues()
        {
            // A missing key gives an empty string; a failed conversion and a false value both
            // yield false, so the flag is on only for a value that converts to true.
            var multipleAppInstGranted = PrimitiveValueConverter.TryConvert<bool>(GetConfigValue("Multiple"), out var tmpMultipleAppInst) && tmpMultipleAppInst;

            var disableHwAcceleration = PrimitiveValueConverter.TryConvert<bool>(GetConfigValue("DisableHWAcceleration"), out var tmpHwAcceleration) && tmpHwAcceleration;

            var displayAppName = GetConfigValue("InstalledAppName");
            var displayAppVersion = GetConfigValue("DisplayAppVersion");
            var buildVersion = GetConfigValue("BuildVersion");

            return (displayAppName, displayAppVersion, buildVersion, multipleAppInstGranted, disableHwAcceleration);
        }

        /// <summary>
        /// Missing appSettings keys become empty strings rather than null.
        /// </summary>
        private static string GetConfigValue(string key) => System.Configuration.ConfigurationManager.AppSettings[key] ?? string.Empty;

        /// <summary>
        /// Shows a modal error box with only an OK button, titled with the app name and display
        /// version.
        /// </summary>
        private void ShowError(string message) => MessageBox.Show(message, $"{_appName} {_displayAppVersion}", MessageBoxButton.OK, MessageBoxImage.Error);


        /// <summary>
        /// Replaces two window styles with derived ones that add two attached-behavior setters.
        /// BasedOn keeps every setter of the original, and storing the result under the same key
        /// makes later lookups of that key get the derived style.
        /// </summary>
        private void Fix64BitLParamWindowChromeAndMessageBoxWrapIssue()
        {
            void CorrectWindowStyle(string styleKey)
            {
                // FindResource throws when the key is missing; the is Style test only skips a
                // value of another type.
                if (FindResource(styleKey) is Style baseStyle)
                {
                    var newStyle = new Style(typeof(Window)) { BasedOn = baseStyle };
                    var applyChromeHack = new Setter(WindowBehavior.Handle64BitNCHitTestLParameterProperty, true);
                    newStyle.Setters.Add(applyChromeHack);
                    var applyMessageWrapHack = new Setter(MessageBoxWindowWrapBehavior.WrapMessageTextProperty, true);
                    newStyle.Setters.Add(applyMessageWrapHack);
                    Resources[styleKey] = newStyle;
                }
            }

            CorrectWindowStyle("AppShellStyle");
            CorrectWindowStyle("WindowStyle");
        }

        /// <summary>
        /// Each CommandBinding declared as a resource value is attached to the Window class, so
        /// every window, including ones opened later, handles those commands without bindings of
        /// its own.
        /// </summary>
        private static void RegisterCommandBindings(ResourceDictionary resources)
        {
            var commandBindings = resources.Values.OfType<CommandBinding>();
            foreach (var command in commandBindings)
            {
                CommandManager.RegisterClassCommandBinding(typeof(Window), command);
            }
        }

        /// <summary>
        /// Closes only the window that raised the command and marks it handled so routing stops
        /// there; a sender that is not a Window is ignored.
        /// </summary>
        private void ExitCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            (sender as Window)?.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Determines whether the maximum application instances are reached. This is tested by checking if there is more than one application instance
        /// (process) active with the same assembly product version on the current computer.
        /// </summary>
        private static bool IsMaxApplicationInstanceReached(string appName, string buildVersion, int allowedCount)
        {
            int existingInstancesCount = 0;
            // Process names exclude the .exe extension, so appName must match the executable name;
            // the returned list includes this process itself.
            var processes = Process.GetProcessesByName(appName);
            foreach (var process in processes)
            {
                if (IsSameVersion(process, buildVersion))
                {
                    ++existingInstancesCount;
                    // Example: with allowed 3 and three other matching processes running, the
                    // count reaches 4 with this one, so the method returns true at the first
                    // excess.
                    if (existingInstancesCount > allowedCount)
                    {
                        // More instances are already running
                        // Used ">" instead of ">=" because we also counted this process
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A process matches when its file version starts with buildVersion, compared
        /// case-insensitively; a missing module or file version counts as no match.
        /// </summary>
        private static bool IsSameVersion(Process process, string buildVersion)
        {
            try
            {
                if (process.MainModule == null)
                {
                    return false;
                }

                bool? isSameVersion = process.MainModule.FileVersionInfo.FileVersion?.StartsWith(buildVersion, StringComparison.OrdinalIgnoreCase);
                return isSameVersion.HasValue && isSameVersion.Value;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Reading another process's modules can be denied; such processes are simply not
                // counted.
                return false;
            }
        }

        #region Regions - Prism

        /// <summary>
        /// Prism reads the module list through this configuration catalog, whose store is a
        /// ModuleCatalogStore.
        /// </summary>
        protected override IModuleCatalog CreateModuleCatalog() => new ConfigurationModuleCatalog { Store = new ModuleCatalogStore() };

        /// <summary>
        ///  This is the part where we register all the container functions. Prism provides the basic unity container. Everything else can be plugged here.
        ///  Add more unity functions that are part of the unity container to the below function
        /// </summary>
        /// <param name="containerRegistry">Passed by perism. If we have any special case we can do it here</param>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Wraps Prism's Unity container, so registrations made through UIServiceProvider are
            // visible to Prism's own resolution and view model location.
            UIServiceProvider.Initialize(base.Container.GetContainer());
            _uiServiceProvider = UIServiceProvider.Instance;
            var domainServiceProvider = DomainServiceProvider.Instance;
            // The domain provider is placed in the UI container, then its own default services are
            // registered before the additions below.
            _uiServiceProvider.RegisterInstance<IDomainServiceProvider>(domainServiceProvider);
            domainServiceProvider.RegisterServices();

            RegisterDomainServices(domainServiceProvider);
            RegisterSharedServices(domainServiceProvider);
            RegisterInfrastructureServices();

            // Applied after every registration made in code.
            LoadContainerConfiguration();
        }

        private static void RegisterDomainServices(IDomainServiceProvider domainServiceProvider)
        {
            domainServiceProvider.AddTransient<ISymbolDataReader, SymbolDataReader>();
            domainServiceProvider.AddTransient<ICsvReaderFactory, CsvReaderFactory>();
            domainServiceProvider.AddTransient<ICsvWriter, CsvWriter>();
            domainServiceProvider.AddTransient<IImageConverter, ImageConverter>();
            domainServiceProvider.AddTransient<IDbCryptoService, DbCryptoService>();
            domainServiceProvider.AddTransient<IDbWriterFactory, DbWriterFactory>();
            domainServiceProvider.AddTransient<IDbReaderFactory, DbReaderFactory>();
            // The existing default localization instance is registered, so domain code shares the
            // same text source that InitializeSplashScreen uses.
            domainServiceProvider.AddSingleton<ILocalizationProvider>(LocalizationTextProvider.Default);
            domainServiceProvider.AddSingleton<IImageValidator, ImageValidator>();
            domainServiceProvider.AddSingleton<IApplicationLanguageState, ApplicationLanguageState>();
            domainServiceProvider.AddSingleton<IVersionLicenseState, VersionManager>();
            domainServiceProvider.AddSingleton<IDefaultValueProviderFactory, DefaultValueProviderFactory>();
            domainServiceProvider.AddSingleton<ITargetConfigurationProvider, TargetConfigurationProvider>();
            domainServiceProvider.AddSingleton<IColorSetService, ColorSetService>();
            domainServiceProvider.AddSingleton<IBrushValueConverter, BrushValueConverter>();
            domainServiceProvider.AddSingleton<ITextScriptValidator, TextScriptValidator>();
            domainServiceProvider.AddSingleton<ILegacyTextScriptCodeMigrator, LegacyTextScriptCodeMigrator>();
            domainServiceProvider.AddSingleton<IGraphicObjectDefaultSizeProvider, GraphicObjectDefaultSizeProvider>();
            domainServiceProvider.AddSingleton<ITargetLicenseValidator, TargetLicenseValidator>();
            domainServiceProvider.AddSingleton<ICommonData, CommonData>();

            // Custom deserializer for property values named PipePoints, registered globally
            // alongside the services.
            SerializationConverters.RegisterPropertyValueDeserializer(
                "PipePoints",
                new PipePointsValueDeserializationConverter());
        }

        private void RegisterSharedServices(IDomainServiceProvider domainServiceProvider)
        {
            _uiServiceProvider.RegisterSingleton<IEventAggregator, EventAggregator>();
            _uiServiceProvider.RegisterSingleton<IEventManager, EventManagerImpl>();
            // The domain side resolves IEventManager from the UI container, so both providers give
            // the same EventManagerImpl singleton.
            domainServiceProvider.AddSingleton<IEventManager, IEventManager>(_ => _uiServiceProvider.Resolve<IEventManager>());

            // These UI registrations pass the domain provider's GetService as their factory, so
            // the UI container delegates these interfaces to it; IPropertyObjectSerializer uses
            // Register rather than RegisterSingleton.
            _uiServiceProvider.RegisterSingleton<IAppEnvService>(domainServiceProvider.GetService<IAppEnvService>);
            _uiServiceProvider.RegisterSingleton<IDriverManagerInterface>(domainServiceProvider.GetService<IDriverManagerInterface>);
            _uiServiceProvider.RegisterSingleton<IDeviceInfo>(domainServiceProvider.GetService<IDeviceInfo>);
            _uiServiceProvider.Register<IPropertyObjectSerializer>(domainServiceProvider.GetService<IPropertyObjectSerializer>);

            // The same static instances are registered in both providers.
            domainServiceProvider.AddSingleton<IScriptProvider>(ScriptProvider.Instance);
            _uiServiceProvider.RegisterInstance<IScriptProvider>(ScriptProvider.Instance);

            _uiServiceProvider.RegisterInstance<ISignatureValidator>(SignatureValidator.Instance);
            domainServiceProvider.AddSingleton<ISignatureValidator>(SignatureValidator.Instance);

            _uiServiceProvider.RegisterSingleton<IScriptMessageManager, ScriptMessageManager>();
            // Domain resolution of IScriptMessageManager goes through Prism's container and
            // returns the UI-side singleton.
            domainServiceProvider.AddSingleton<IScriptMessageManager, IScriptMessageManager>(_ => base.Container.Resolve<IScriptMessageManager>());

            // IVersionManager in the UI container is served by the domain provider's
            // IVersionLicenseState, which is the VersionManager singleton registered above.
            _uiServiceProvider.RegisterSingleton<IVersionManager>(domainServiceProvider.GetService<IVersionLicenseState>);
        }

        private void RegisterInfrastructureServices()
        {
            _uiServiceProvider.RegisterSingleton<IServiceClientFactory, ServiceClientFactory>();

            _uiServiceProvider.RegisterSingleton<IShell, Shell>();
            // ShellViewModel is registered as a singleton under each of these four interfaces.
            _uiServiceProvider.RegisterManySingleton<ShellViewModel>(
                typeof(IAboutBoxLauncher),
                typeof(IStatusNotificationService),
                typeof(IProjectTitleService),
                typeof(IGlobalViewNavigationService));

            _uiServiceProvider.RegisterSingleton<IDialogService, DialogService>();
            _uiServiceProvider.RegisterSingleton<IMessageDialogService, MessageDialogService>();
            _uiServiceProvider.RegisterSingleton<IClipboardService, ClipboardService>();
            _uiServiceProvider.RegisterSingleton<IProgressService, Progress.ProgressService>();
            _uiServiceProvider.RegisterSingleton<IAppSettings, AppSettings>();
            _uiServiceProvider.RegisterSingleton<IApplicationContext, ApplicationContext>();
            _uiServiceProvider.RegisterSingleton<DockViewModel, DockViewModel>();
            // IViewManager resolves to the DockViewModel singleton registered just above, so both
            // types reach one object.
            _uiServiceProvider.RegisterSingleton<IViewManager>(uiServiceProvider => uiServiceProvider.Resolve<DockViewModel>());
            _uiServiceProvider.RegisterSingleton<IApplicationService, ApplicationService>();
            _uiServiceProvider.RegisterSingleton<IScriptViewManager, ScriptViewManager>();
            _uiServiceProvider.RegisterSingleton<IScriptMessageManager, ScriptMessageManager>();
            _uiServiceProvider.RegisterSingleton<IBindingSelectorDialogManager, BindingSelectorDialogManager>();
            _uiServiceProvider.RegisterSingleton<IJumpToObjectNavigationManager, JumpToObjectNavigationManager>();
            _uiServiceProvider.RegisterSingleton<ISystemModeProperties, SystemModeProperties>();
            // These two use Register rather than RegisterSingleton, so each resolve gives a new
            // builder or factory.
            _uiServiceProvider.Register<IPropertyEditorBuilder, PropertyEditorBuilder>();
            _uiServiceProvider.Register<IPropertyEditorItemFactory, PropertyEditorItemFactory>();

            RegisterStartPageViews();

            _uiServiceProvider.RegisterSingleton<IBrickManager, BrickManager>();
        }

        private void RegisterStartPageViews()
        {
            _uiServiceProvider.RegisterSingleton<IStartPageManager, StartPageManager>();

            // Named registrations under object allow lookup by type name string;
            // WelcomePageViewModel is also registered under its own type.
            _uiServiceProvider.RegisterSingleton<object, WelcomePageViewModel>(nameof(WelcomePageViewModel));
            _uiServiceProvider.RegisterSingleton<object, WelcomePageView>(nameof(WelcomePageView));
            _uiServiceProvider.RegisterSingleton<WelcomePageViewModel>();

            _uiServiceProvider.RegisterSingleton<HomeView>();
            _uiServiceProvider.RegisterSingleton<HomeViewModel>();

            _uiServiceProvider.RegisterSingleton<HelpView>();
            _uiServiceProvider.RegisterSingleton<HelpViewModel>();
        }

        /// <summary>
        /// Applies the container configuration section named ModuleLoaderConfig.
        /// </summary>
        private void LoadContainerConfiguration() => _uiServiceProvider.LoadConfiguration("ModuleLoaderConfig");

        /// <summary>
        /// This function is used to create the viewmodels if we are creating the instances by passing then as a name
        /// This will create the viewmodels for the views that we are going to provide like HomeView, DockViewModel, ShellViewModel etc
        /// </summary>
        /// <param name="viewType">This will contain the assembly name</param>
        /// <returns>viewtype which will contain the view name adn assembly</returns>
        private static Type GetViewModelTypeFromViewType(Type viewType)
        {
            // Types without a full name, such as generic type parameters, map to themselves.
            if (viewType.FullName == null)
            {
                return viewType;
            }

            // Derives the view model type from the view type by naming convention. For example,
            // "Bellero.Main.Views.HomeView" loses its last four characters ("View") to become
            // "Bellero.Main.Views.Home". Every "Views" is then replaced, giving
            // "Bellero.Main.ViewModels.Home", and "ViewModel" is appended. The lookup stays in
            // the view's own assembly.
            var viewName = viewType.FullName.Remove(viewType.FullName.Length - "view".Length);
            viewName = viewName.Replace(ViewNamespace, ViewModelNamespace);

            var viewAssemblyFullName = viewType.Assembly.FullName;
            // Type.GetType returns null when no type by that name exists in the assembly.
            return Type.GetType($"{viewName}ViewModel, {viewAssemblyFullName}");
        }

        /// <summary>
        /// Resolves view models through the UI provider so that their constructor dependencies are
        /// injected.
        /// </summary>
        private object ViewModelFactory(Type type) => _uiServiceProvider.Resolve(type);

        protected override void ConfigureViewModelLocator()
        {
            // The base configuration runs first, and the two calls after it replace its default
            // factory and naming resolver.
            base.ConfigureViewModelLocator();
            ViewModelLocationProvider.SetDefaultViewModelFactory(ViewModelFactory);
            ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver(GetViewModelTypeFromViewType);
        }

        /// <summary>
        /// This functions is calle dfrom the base class prism after we create the container. This function is used to create an empty main window. And at later stages we specify what should
        /// be displayed in the main window
        /// </summary>
        /// <returns>Window. This will retyrn the main window that we have to display</returns>
        protected override Window CreateShell()
        {
            // Set before the shell is resolved, so the localization setting is in place before any
            // localized view is built.
            LocalizeDictionary.Instance.IncludeInvariantCulture = false;
            // Returns null if the registered IShell implementation is not a Window.
            return _uiServiceProvider.Resolve<IShell>() as Window;
        }

        protected override void OnInitialized()
        {
            // The splash screen starts before the resolves below, which build the BrickManager
            // singleton during startup instead of at first use.
            InitializeSplashScreen();
            _uiServiceProvider.Resolve<IDomainServiceProvider>();
            _uiServiceProvider.Resolve<IBrickManager>();
            
            base.OnInitialized();
        }

        private void InitializeSplashScreen()
        {
            // The loading text is looked up in the Bellero.Main.Localization resource set under
            // the MSG_LOADING key.
            var loadingText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_LOADING");
            var eventManager = _uiServiceProvider.Resolve<IEventManager>();
            IModule splashScreenModule = new SplashScreenModule(eventManager, _uiServiceProvider, _showSplash, loadingText);
            // The module is constructed directly rather than taken from the catalog and is
            // initialized with Prism's container; publishing 0 afterwards sets the starting
            // progress value.
            splashScreenModule.OnInitialized(base.Container);
            eventManager.Publish(new SplashProgressUpdateEventArgs { ProgressValue = 0 });
        }
        #endregion

    } /* End of class App */

    #region Classes

    /// <summary>
    /// Attached to a MenuSplitButton; on each Loaded it finds the PrimaryFunctionItem template part
    /// and disables the ItemsPresenter that follows it in its StackPanel.
    /// </summary>
    public class UndoRedoButtonItemsListDisableBehavior : Behavior<MenuSplitButton>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing before adding keeps at most one subscription if OnAttached runs again.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes itself and DisableItemsListAccess subscribes again, so the
            // behavior stays subscribed once and reruns on every Loaded, for example after the
            // button is unloaded and loaded again.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            DisableItemsListAccess();
        }

        private void DisableItemsListAccess()
        {
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            // Each step of the chain is type-checked; if the template lacks the named item, its
            // parent is not a StackPanel, or its second child is not an ItemsPresenter, nothing is
            // disabled.
            if (AssociatedObject.Template.FindName("PrimaryFunctionItem", AssociatedObject) is MenuItem primaryFunctionItem && primaryFunctionItem.Parent is StackPanel mainFunctionListItem &&
                mainFunctionListItem.Children[1] is ItemsPresenter itemsPresenter)
            {
                itemsPresenter.IsEnabled = false;
            }
        }
    }

    /// <summary>
    /// This class converts the app language to a Boolean value based on the current app language and the command parameter (language short name).
    /// Is used by the language selector menu button to set the right radio button to checked to indicate the language that is currently in use.
    /// </summary>
    public class AppLanguageSelectedToCheckedConverter : IMultiValueConverter
    {
        /// <summary>
        /// Checks whether the chosen app language (array element 1) is the same as the selected menu item commad parameter (array element 2).
        /// Returns true when they are the same, returns false with different app languages.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares culture names, so two CultureInfo objects for the same language count as
            // equal. A null values array or an entry that is not a CultureInfo yields false.
            return values != null && values[0] is CultureInfo && values[1] is CultureInfo &&
                   ((CultureInfo)values[0]).Name == ((CultureInfo)values[1]).Name;
        }

        /// <summary>
        /// One-way converter: no value is written back from the menu item.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
    }

    #endregion
} /* End of namespace */
