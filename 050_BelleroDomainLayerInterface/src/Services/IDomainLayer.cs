/*
 * Gathers the domain services into a single entry point. These include compatibility, download,
 * package, project, resource, simulation and symbol-link services, filter factories, folder
 * references and application limits. Also exposed are the brand, device info, converter property
 * factory, hidden features and supported tokens. Three methods are not getters: they switch and
 * read the current language, and set the license state.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    using Bellero.DomainLayer.Interface.Services.Converter;
    using Bellero.DomainLayer.Interface.Services.Device;
    using Bellero.DomainLayer.Interface.Services.Download;
    using Bellero.DomainLayer.Interface.Services.Intellisense;
    using Bellero.DomainLayer.Interface.Services.Resource;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.Simulation;
    using Bellero.DomainLayer.Interface.Services.SymbolLink;
    using Bellero.SharedInterfaces.Interfaces;


    /// <summary>Represents a contract for domain layer services.</summary>
    public interface IDomainLayer
    {
        Brand Brand { get; }

        ICompatibilityService CompatibilityService { get; }

        /// <summary>
        /// Has the same type as FilterDataProviderFactory below, so callers must choose between the
        /// two properties by name.
        /// </summary>
        IFilterDataProviderFactory CrossReferenceFilterProvider { get; }

        IDeviceInfo DeviceInfo { get; }

        /// <summary>Gets the download service.</summary>
        IDownloadService DownloadService { get; }

        IFilterDataProviderFactory FilterDataProviderFactory { get; }

        IFolderReferenceManager FolderReferenceManager { get; }

        /// <summary>Gets the package service.</summary>
        IPackageService PackageService { get; }

        /// <summary>Gets the Project service.</summary>
        IProjectService ProjectService { get; }

        IResourceService ResourceService { get; }

        /// <summary>Gets the simulation service.</summary>
        ISimulationService SimulationService { get; }

        /// <summary>Gets the symbol link service.</summary>
        ISymbolLinkService SymbolLinkService { get; }

        /// <summary>
        /// Gives the numeric caps that project contents are held to.
        /// </summary>
        IApplicationLimits ApplicationMaxLimit { get; }

        IConverterPropertyFactory ConverterPropertyFactory { get; }

        IHiddenFeatureService HiddenFeatureService { get; }

        /// <summary>
        /// Exposes the collection of supported tokens.
        /// </summary>
        ISupportedTokenCollection SupportedTokenCollection { get; }

        /// <summary>
        /// Takes the new language as a string; GetCurrentLanguage reads it back in the same string
        /// form.
        /// </summary>
        void ChangeLanguage(string newLang);

        /// <summary>
        /// Accepts the license state as an IVersionLicenseState supplied by the caller.
        /// </summary>
        void SetLicenseState(IVersionLicenseState versionLicenseState);

        string GetCurrentLanguage();
    }
}
