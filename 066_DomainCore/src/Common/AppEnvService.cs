using System;
using System.Configuration;
using System.IO;

namespace Domain.Core.Common
{
    /// <summary>
    /// The open project and the brand the designer runs as: the appSetting "BrandName" names it; without it the designer
    /// is Zallanex, any other name than "Zallanex" makes it Peltetro.
    /// </summary>
    public class AppEnvService : IAppEnvService
    {
        private readonly ProjectStore _store;

        public AppEnvService(ProjectStore store)
        {
            _store = store;
            var brandName = ConfigurationManager.AppSettings["BrandName"];
            IsPelteTro = brandName != null && brandName != "Zallanex";
        }

        public Guid? CurrentProjectId => _store.IsOpen ? _store.ProjectId : null;

        public bool IsPelteTro { get; }

        /// <summary>The project's folder in the temporary folder of the brand.</summary>
        public string CurrentBuildFilesPath =>
            Path.Combine(Path.GetTempPath(), IsPelteTro ? "Peltetro" : "Zallanex", _store.ProjectId.ToString(), "BuildFiles");

        public bool IsStoreOpened(StoreInfo storeInfo) =>
            storeInfo != null && storeInfo.StoreType == StoreType.Project && storeInfo.StoreId == _store.ProjectId && _store.IsOpen && storeInfo.StoreId != _closedStoreId;

        /// <summary>The file of the open project; null while it has never been saved.</summary>
        public string CurrentProjectPath => _store.FilePath;

        public string ProjectFileExtension => IsPelteTro ? ".blu" : ".vxdz";

        /// <summary>Marks the store closed before it closes: the open project is no longer offered to the editors.</summary>
        public void MarkStoreAsClosed(StoreInfo storeInfo)
        {
            if (IsStoreOpened(storeInfo))
            {
                _closedStoreId = storeInfo.StoreId;
            }
        }

        private Guid? _closedStoreId;

        public string BelleRoDataPath => AppDomain.CurrentDomain.BaseDirectory;

        public string ProjectTempPath =>
            _store.IsOpen ? Path.Combine(Path.GetTempPath(), IsPelteTro ? "Peltetro" : "Zallanex", _store.ProjectId.ToString()) : null;

        public string PropertyDefinitionPath => Path.Combine(BelleRoDataPath, "PropertyDefinitions");

        public string Brand => IsPelteTro ? "Peltetro" : "Zallanex";
    }
}
