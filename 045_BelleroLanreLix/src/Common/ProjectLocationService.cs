using System;
using System.IO;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using static Bellero.SharedInterfaces.Helper.ProjectCachePathHelper;

namespace Bellero.LanreLix.Common
{
    internal class ProjectLocationService : IProjectLocationService
    {
        string _customSimulationPath;
        Guid _projectGuid;

        public ProjectLocationService(string currentProjectFileName, string currentProjectPath, Brand brand)
        {
            CurrentProjectFileName = currentProjectFileName;
            CurrentProjectPath = currentProjectPath;
            Brand = brand;
            // A fresh GUID per instance gives each migration its own cache folder until
            // UpdateProjectGuid replaces it.
            _projectGuid = Guid.NewGuid();
        }

        public Brand Brand { get; set; }

        /// <summary>
        /// All cache paths hang under one folder built from the cache root, the brand and the
        /// project GUID, so changing the GUID moves every one of them.
        /// </summary>
        public string CurrentProjectCachePath => Path.Combine(GetTopLevelProjectCachePath(), "ProjectFiles");

        public string CurrentProjectFileName { get; set; }

        public string CurrentProjectFullFilePath => Path.Combine(CurrentProjectPath, CurrentProjectFileName);

        public string CurrentProjectPath { get; set; }

        public string CurrentSimulationPath
        {
            get
            {
                // Allow current simulation path to be OVERRIDDEN CUSTOM, where needed (in build service) when total project storage (external data, localization data etc.) is concentrated to BuildFiles\Simulation directory.
                if (!string.IsNullOrEmpty(_customSimulationPath))
                {
                    // A non-empty custom value wins; setting null or empty falls back to the
                    // default BuildFiles\Simulation folder.
                    return _customSimulationPath;
                }

                return Path.Combine(GetTopLevelProjectCachePath(), "BuildFiles", "Simulation");
            }

            set => _customSimulationPath = value;
        }

        public string CurrentTransferPath =>
            Path.Combine(GetTopLevelProjectCachePath(), "BuildFiles", "Transfer");

        /// <summary>
        /// Data stored on an SD card or a USB stick is transferred from its own external folder;
        /// any other location uses the application folder of the transfer path.
        /// </summary>
        public string ExternalTransferPath(DataLocation dataLocation)
        {
            switch (dataLocation)
            {
                case DataLocation.SDCard:
                    return Path.Combine(CurrentTransferPath, "external", "sd", "application");
                case DataLocation.USBStorage:
                    return Path.Combine(CurrentTransferPath, "external", "usb", "application");
                default:
                    return Path.Combine(CurrentTransferPath, "application");
            }
        }

        public string GetProjectCacheLocation()
        {
            // An empty GUID would make every project share one cache folder, so it is rejected
            // here.
            if (_projectGuid == default(Guid))
            {
                throw new InvalidOperationException("Invalid Project Guid ");
            }

            return
            Path.Combine(GetProjectCacheRootPath(), Brand.ToString(), "Imagine", _projectGuid.ToString());
        }

        public string GetTopLevelProjectCachePath()
        {
            // Same path as GetProjectCacheLocation but without the empty-GUID check.
            return Path.Combine(GetProjectCacheRootPath(), Brand.ToString(), "Imagine", _projectGuid.ToString());
        }

        /// <summary>
        /// Updates Project GUID for Temporary loaded Migration project
        /// </summary>
        public void UpdateProjectGuid(Guid projectGuid)
        {
            _projectGuid = projectGuid;
        }
    }
}
