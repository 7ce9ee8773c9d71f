/*
 * DomainLayer is the composition root for the domain services. Its constructor creates and
 * registers those services in DomainServiceLocator.Default, and most of its properties resolve
 * them again from the locator on each access. The registration order matters: the resource manager
 * is passed to DeviceInfo and the driver manager, and the compatibility service is registered
 * before ProjectService resolves it. DomainLayerResourceManager holds the current culture code,
 * which defaults to en-US, and reports two Chinese codes under other names.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Download;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using System;
using Bellero.DomainLayer.Services.Device;
using Bellero.Utilities;
using Bellero.DomainLayer.Services.Download;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.Simulation;
using Bellero.DomainLayer.Services.Variable.Symbol;
using Bellero.DomainLayer.Interface.Services.SymbolLink;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Services.Compatibility;
using Bellero.DomainLayer.EventHandlers;
using Bellero.ScriptServices.Services;
using Bellero.DomainLayer.Interface.Services.Converter;

namespace Bellero.DomainLayer.Services
{
    /// <summary>
    /// The two filter factories and the application environment service are captured once at
    /// construction; the other service properties are looked up anew on every access.
    /// </summary>
    public class DomainLayer : IDomainLayer
    {
        /// <summary>
        /// Resolved at the end of the constructor, so it must already be registered elsewhere
        /// before a DomainLayer is created; Brand reads from this captured instance.
        /// </summary>
        private readonly IApplicationEnvService _applicationEnvService;
        private readonly DomainLayerResourceManager _resMgr;
        /// <summary>
        /// Both filter providers are created once in the constructor, and the same instances are
        /// returned every time.
        /// </summary>
        private CrossReferenceFilterProvider _crossReferenceFilterProvider;
        private IFilterDataProviderFactory _filterDataProviderFactory;
        public IApplicationLimits ApplicationMaxLimit
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IApplicationLimits>();
            }
        }

        public Interface.Brand Brand
        {
            get
            {
                return this._applicationEnvService.Brand;
            }
        }
        public ICompatibilityService CompatibilityService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<ICompatibilityService>();
            }
        }

        public IConverterPropertyFactory ConverterPropertyFactory => DomainServiceLocator.Default.Resolve<IConverterPropertyFactory>();

        /// <summary>
        /// Exposes the cross-reference provider through the factory interface.
        /// </summary>
        public IFilterDataProviderFactory CrossReferenceFilterProvider
        {
            get
            {
                return _crossReferenceFilterProvider;
            }
        }

        public IDeviceInfo DeviceInfo
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IDeviceInfo>();
            }
        }

        public IDownloadService DownloadService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IDownloadService>();
            }
        }

        public IFilterDataProviderFactory FilterDataProviderFactory
        {
            get
            {
                return _filterDataProviderFactory;
            }
        }

        public IFolderReferenceManager FolderReferenceManager
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IFolderReferenceManager>();
            }
        }

        public IHiddenFeatureService HiddenFeatureService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IHiddenFeatureService>();
            }
        }

        public Interface.Services.IPackageService PackageService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<Interface.Services.IPackageService>();
            }
        }

        public IProjectService ProjectService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IProjectService>();
            }
        }

        public IResourceService ResourceService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IResourceService>();
            }
        }

        public Interface.Services.Simulation.ISimulationService SimulationService => DomainServiceLocator.Default.Resolve<Interface.Services.Simulation.ISimulationService>();

        public ISupportedTokenCollection SupportedTokenCollection => DomainServiceLocator.Default.Resolve<ISupportedTokenCollection>();


        public ISymbolLinkService SymbolLinkService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<ISymbolLinkService>();
            }
        }
        /// <summary>
        /// Each registration is made before anything that resolves it: the compatibility service
        /// before ProjectService, and the application environment lookup comes last.
        /// </summary>
        public DomainLayer()
        {
            this._resMgr = new DomainLayerResourceManager();
            // Registers this instance first, so the services created below can resolve the domain
            // layer.
            DomainServiceLocator.Default.RegisterInstance<IDomainLayer>(this);
            DomainServiceLocator.Default.RegisterInstance<Interfaces.IResourceManager>(this._resMgr);
            var folderReferenceManager = new Services.ScreenDesign.FolderReferenceManager();
            DomainServiceLocator.Default.RegisterInstance<IFolderReferenceManager>(folderReferenceManager);
            // These two are mapped to implementation types rather than to prebuilt instances.
            DomainServiceLocator.Default.RegisterType<Interface.Services.Simulation.ISimulationService, Services.Simulation.SimulationService>();
            DomainServiceLocator.Default.RegisterType<IDownloadService, Services.Download.DownloadService>();

            // One handler object is registered under both interfaces, so events sent through
            // EventPublisher in CoreServiceBase go to the same handler that EventHandler exposes.
            var eventHandler = ServiceEventHandler.GetDefaultEventHandler();
            DomainServiceLocator.Default.RegisterInstance<IServiceEventHandler>(eventHandler);
            DomainServiceLocator.Default.RegisterInstance<IEventPublisher>(eventHandler);

            DomainServiceLocator.Default.RegisterInstance<Interfaces.IServiceFileHelper>(new ServiceFileHelper(new CodecServiceFactory(new ReleaseBuildModeService())));

            var deviceInfo = new DeviceInfo(this._resMgr, PLCDeviceInformationAccessorFactory.Create());
            DomainServiceLocator.Default.RegisterInstance<Interfaces.Device.IDeviceInfoInternal>(deviceInfo);
            DomainServiceLocator.Default.RegisterInstance<Interface.Services.Device.IDeviceInfo>(deviceInfo);
            var driveManager = new DriverManagerInterface(DriverSettingsAccessorFactory.Create(), _resMgr);
            // Blocks the constructor until the driver manager has finished initializing; a failure
            // there is raised by Wait as an AggregateException.
            driveManager.Initialization.Wait();
            DomainServiceLocator.Default.RegisterType<ICompatibilityService, CompatibilityService>();
            DomainServiceLocator.Default.RegisterInstance<IDriverManagerInterface>(driveManager);
            // ProjectService receives the compatibility service at construction, which is why the
            // type mapping above has to come first.
            DomainServiceLocator.Default.RegisterInstance<IProjectService>(new ProjectService(ScriptAccessService.Instance, DomainServiceLocator.Default.Resolve<ICompatibilityService>()));
            DomainServiceLocator.Default.RegisterInstance<Interface.Services.SymbolLink.ISymbolLinkService>(new SymbolLinkService());
            _applicationEnvService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>();

            _crossReferenceFilterProvider = new CrossReferenceFilterProvider();
            _filterDataProviderFactory = new FilterDataProviderFactory();
        }
        public void ChangeLanguage(string newLang)
        {
            this._resMgr.ChangeLanguage(newLang);
        }

        public string GetCurrentLanguage()
        {
            return this._resMgr.GetCurrentLanguage();
        }
        /// <summary>
        /// Makes the message box service resolvable by the domain services.
        /// </summary>
        public void SetIMessageBoxService(IMessageBoxService messageBoxService)
        {
            DomainServiceLocator.Default.RegisterInstance<IMessageBoxService>(messageBoxService);
        }

        /// <summary>
        /// Both registrations are built from the same license state object.
        /// </summary>
        public void SetLicenseState(IVersionLicenseState versionLicenseState)
        {
            DomainServiceLocator.Default.RegisterInstance<IVersionLicenseState>(versionLicenseState);
            DomainServiceLocator.Default.RegisterInstance<ITargetLicenseValidator>(new Target.TargetLicenseValidator(versionLicenseState));
        }
    }
    /// <summary>
    /// Keeps the current culture code for the domain layer.
    /// </summary>
    internal class DomainLayerResourceManager : Interfaces.IResourceManager
    {
        private string _currentLanguage = DefaultLanguage;
        private const string DefaultLanguage = "en-US";
        internal DomainLayerResourceManager()
        {
            // Passing an empty string resets the language to the default and writes a trace line.
            this.ChangeLanguage(string.Empty);
        }
        /// <summary>
        /// Maps "zh-CN" to "ZH-CHS" and "zh-TW" to "ZH-CHT", ignoring case; any other code, such as
        /// "ko-KR", is returned exactly as stored.
        /// </summary>
        public string GetCurrentLanguage()
        {
            if (this._currentLanguage.Equals("ZH-CN", StringComparison.OrdinalIgnoreCase))
            {
                return "ZH-CHS";
            }
            else
            {
                if (this._currentLanguage.Equals("ZH-TW", StringComparison.OrdinalIgnoreCase))
                {
                    return "ZH-CHT";
                }
            }

            return this._currentLanguage;
        }
        internal static string GetDefaultLanguage()
        {
            return DefaultLanguage;
        }
        /// <summary>
        /// Null, empty or any casing of en-US, such as "EN-us", becomes the default "en-US"; any
        /// other value is stored verbatim without checking.
        /// </summary>
        internal void ChangeLanguage(string newLang)
        {
            if(string.IsNullOrEmpty(newLang) || string.Compare(newLang, DefaultLanguage, StringComparison.OrdinalIgnoreCase) == 0)
            {
                System.Diagnostics.Trace.WriteLine("DomainLayer.ChangeLanguage: Defaulting to built-in language resource.");
                _currentLanguage = DefaultLanguage;
            }
            else
            {
                _currentLanguage = newLang;
            }
            
        }
    }
}
