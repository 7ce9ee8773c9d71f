namespace Bellero.DomainLayer.Services
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.SharedInterfaces.Helper;
    using Bellero.ScriptServices.Services;
    using Bellero.Utilities;

    /// <summary>
    /// Implement the interface of Application Service
    /// </summary>
    internal sealed class ApplicationEnvService : IApplicationEnvService, IProjectLocationService
    {
        private readonly IBrandProvider _brandProvider;
        private string _customSimulationPath;

        private IDictionary<int, int> _languageFontTypeMapList;

        private string _runtimeRootPath;

        /// <summary>
        /// Initializes a new instance of the AppEnvironmentService Class
        /// </summary>
        /// <param name="applicationRunningPath">Application running Path</param>
        /// <param name="brandProvider"></param>
        public ApplicationEnvService(string applicationRunningPath, IBrandProvider brandProvider)
        {
            _brandProvider = brandProvider;
            this.ApplicationRunningPath = applicationRunningPath;
        }

        /// <summary>
        /// Gets application data path which is the bellero data path
        /// </summary>
        public string ApplicationBelleroDataPath
        {
            get
            {
                return DomainLayerUtilities.GetBelleroDataPath();
            }
        }

        /// <summary>
        /// Gets path where the Resource files are present
        /// </summary>
        public string ApplicationResourcePath
        {
            get
            {
                return Path.Combine(this.ApplicationRunningPath, "Resources");
            }

            set
            {
                throw new InvalidOperationException("ApplicationResourcePath cannot be set.");
            }
        }

        /// <summary>
        /// Gets or sets path where the application is running from
        /// </summary>
        public string ApplicationRunningPath { get; set; }

        /// <summary>
        /// Get the brand of app
        /// </summary>
        public Brand Brand
        {
            get
            {
                return this._brandProvider.GetBrand();
            }

        }

        /// <summary>
        /// Gets path where the CommonScripts are present
        /// </summary>
        public string CommonScriptsRootPath
        {
            get
            {
                return Path.Combine(this.ApplicationRunningPath, "CommonScripts");
            }
        }

        /// <summary>
        /// Gets the path where current project is present
        /// </summary>
        public string CurrentProjectCachePath
        {
            get
            {
                return Path.Combine(this.GetTopLevelProjectCachePath(), "ProjectFiles");
            }
        }

        /// <summary>
        /// Gets or sets the current project file name
        /// </summary>
        public string CurrentProjectFileName { get; set; }

        /// <summary>
        /// Gets full file path having current project path and file name
        /// </summary>
        public string CurrentProjectFullFilePath
        {
            get
            {
                return Path.Combine(this.CurrentProjectPath, this.CurrentProjectFileName);
            }
        }

        /// <summary>
        /// Gets or sets the path where current project is present
        /// </summary>
        public string CurrentProjectPath { get; set; }

        /// <summary>
        /// Gets or sets the simulation path of the current project
        /// </summary>
        public string CurrentSimulationPath
        {
            get
            {
                // A custom path set through the setter always wins over the derived one.
                if (string.IsNullOrEmpty(this._customSimulationPath))
                {
                    // Returns null while no project is open, so callers must handle a null
                    // simulation path.
                    return string.IsNullOrEmpty(this.CurrentProjectPath)
                               ? null
                               : Path.Combine(this.GetTopLevelProjectCachePath(), "BuildFiles", "Simulation");
                }

                return this._customSimulationPath;
            }

            set
            {
                this._customSimulationPath = value;
            }
        }

        /// <summary>
        /// Gets the transfer path of the current project
        /// </summary>
        public string CurrentTransferPath
        {
            get
            {
                // Null when no project is open; ExternalTransferPath then passes null to
                // Path.Combine, which throws.
                return string.IsNullOrEmpty(this.CurrentProjectPath)
                           ? null
                           : Path.Combine(this.GetTopLevelProjectCachePath(), "BuildFiles", "Transfer");
            }
        }

        /// <summary>
        /// Gets path where the Graphic Objects are present
        /// </summary>
        public string GraphicObjectsRootPath
        {
            get
            {
                return Path.Combine(this.CommonScriptsRootPath, "GraphicObjects");
            }
        }

        /// <summary>
        /// returns whether its build or not
        /// </summary>
        public bool IsBuild { get; set; }

        /// <summary>
        /// returns whether its Download or not
        /// </summary>
        public bool IsDownload { get; set; }

        public bool IsFirstValidation { get; set; }

        /// <summary>
        /// Gets path where the Language Scripts are present.
        /// </summary>
        public string LanguageScriptRootPath
        {
            get
            {
                return Path.Combine(this.CommonScriptsRootPath, "Language");
            }
        }

        /// <summary>
        /// Gets the path of project.dat
        /// </summary>
        public string ProjectDataFile
        {
            get
            {
                return Path.Combine(this.CurrentProjectCachePath, "Project.dat");
            }
        }

        /// <summary>
        /// Gets or sets the state of the project
        /// </summary>
        public ProjectStates ProjectState { get; set; }

        /// <summary>
        /// Gets path where the Runtime are present
        /// </summary>
        public string RuntimeRootPath
        {
            get
            {
                if (string.IsNullOrEmpty(this._runtimeRootPath))
                {
                    // Relative to the process working directory, not to ApplicationRunningPath,
                    // because Path.GetFullPath resolves against the current directory.
                    var path = @"..\..\..\Runtime\";
                    var absolutePathFn = new Func<string, string>(s => Path.GetFullPath(s));
                    string tempPath = string.Empty;
                    if (File.Exists(Path.Combine(this.ApplicationRunningPath, "RuntimePathConfig.config")))
                    {
                        XmlDocument doc;
                        doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(Path.Combine(this.ApplicationRunningPath, "RuntimePathConfig.config"));
                        XmlElement root = doc.DocumentElement;
                        if (root != null)
                        {
                            XmlNode node = root.SelectSingleNode("RuntimePath");
                            // If the config has a root but no RuntimePath node, the default path
                            // is used; if the root is null, tempPath stays empty and GetFullPath
                            // throws.
                            tempPath = node != null ? node.InnerText : absolutePathFn(path);
                        }
                    }
                    else
                    {
                        tempPath = absolutePathFn(path);
                    }

                    // The result is not cached, so every read recomputes it until a value is set
                    // explicitly.
                    return absolutePathFn(tempPath);
                }

                return this._runtimeRootPath;
            }

            set
            {
                this._runtimeRootPath = value;
            }
        }

        /// <summary>
        /// Gets path where the Theme Files are present
        /// </summary>
        public string ThemeRootPath
        {
            get
            {
                return Path.Combine(this.GraphicObjectsRootPath, "Theme");
            }
        }

        /// <summary>
        /// Gets the language font type map list
        /// </summary>
        private IDictionary<int, int> LanguageFontTypeMapList
        {
            get
            {
                if (this._languageFontTypeMapList == null)
                {
                    // Keys are Windows LCIDs; the values are the font type codes returned for each
                    // language.
                    this._languageFontTypeMapList = new Dictionary<int, int>
                                                        { 
                                                            { 1033, 0 },  //English
                                                            { 1036, 16 }, //French
                                                            { 1031, 32 }, //German
                                                            { 1040, 48 }, //Italian
                                                            { 3082, 80 }, //Spanish
                                                            { 2052, 304 },//Chinese
                                                            { 1042, 336 },// Korean
                                                            { 1028, 320 },// Taiwan
                                                            { 1046, 64 }, // PT-BR (Portuguese)
                                                            { 1041, 352 } // Japanese
                                                        };
                }

                return this._languageFontTypeMapList;
            }
        }

        /// <summary>
        /// Gets or sets the project Guid - Unique id for project
        /// </summary>
        private Guid ProjectGuid { get; set; }

        /// <summary>
        /// Gets the transfer path of external model
        /// </summary>
        public string ExternalTransferPath(DataLocation dataLocation)
        {
            if (dataLocation == DataLocation.Internal)
            {
                return Path.Combine(this.CurrentTransferPath, "application");
            }

            if (dataLocation == DataLocation.SDCard)
            {
                return Path.Combine(this.CurrentTransferPath, "external", "sd", "application");
            }

            if (dataLocation == DataLocation.USBStorage)
            {
                return Path.Combine(this.CurrentTransferPath, "external", "usb", "application");
            }

            // Any other data location falls back to the same folder as HMI.
            return Path.Combine(this.CurrentTransferPath, "application");
        }

        /// <summary>
        /// Gets the copied image temporary location
        /// </summary>
        /// <param name="projectGuid">Project Guid</param>
        /// <returns>path of project cache folder</returns>
        public string GetCopiedImageTempLocation(string projectGuid)
        {
            var rootfolder = Path.Combine(ProjectCachePathHelper.GetProjectCacheRootPath(), this.Brand.ToString());
            var projectFolders = FileHelper.GetEnumerateDirectories(rootfolder, "*", SearchOption.TopDirectoryOnly);
            foreach (var projectFolder in projectFolders)
            {
                var projectpath = Path.Combine(projectFolder, projectGuid);
                if (Directory.Exists(projectpath))
                {
                    return projectpath;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the font type corresponding to the application language.
        /// </summary>
        /// <param name="language">Application Language to evalute for</param>
        /// <returns>Font Type corresponding to the Application Language. Null if language is not an Application Language.</returns>
        public int? GetFontTypeByApplicationLanguage(string language)
        {
            int? fontType = null;
            // Throws CultureNotFoundException for an unknown culture name rather than returning
            // null.
            var ci = new CultureInfo(language);
            if (this.LanguageFontTypeMapList.ContainsKey(ci.LCID))
            {
                fontType = this.LanguageFontTypeMapList[ci.LCID];
            }

            return fontType;
        }

        /// <summary>
        /// Gets project cache path, once Guid is assigned. This is the top level path where the current project files would exist
        /// </summary>
        /// <returns>Project Cache Path</returns>
        public string GetProjectCacheLocation()
        {
            // An empty Guid means no project Guid has been assigned yet.
            if (this.ProjectGuid == default(Guid))
            {
                throw new InvalidOperationException("Invalid Project Guid ");
            }

            return Path.Combine(
                ProjectCachePathHelper.GetProjectCacheRootPath(),
                this.Brand.ToString(),
                this.GetImagineLocationWithDisplayAppVersion(),
                this.ProjectGuid.ToString());
        }

        public string GetProjectExtension()
        {
            // Only the Zallanex brand uses ".vxdz"; every other brand gets ".blu".
            if (this.Brand != Brand.Zallanex)
            {
                return ".blu";
            }

            return ".vxdz";
        }

        /// <summary>
        /// Gets Project Guid
        /// </summary>
        /// <returns>ProjectGuid of project</returns>
        public Guid GetProjectGuid()
        {
            return this.ProjectGuid;
        }

        /// <summary>
        /// Gets the Runtime Path
        /// </summary>
        /// <param name="platform">Platoform type, as in Box or ZP</param>
        /// <returns>Runtime Path </returns>
        public string GetRuntimeRootPath(PlatformTypes platform)
        {
            // Same relative defaults as RuntimeRootPath; the config file is reloaded on each call.
            var path = @"..\..\..\Runtime\";
            var zpPath = @"..\..\..\RuntimeZP\";
            var absolutePathFn = new Func<string, string>(s => Path.GetFullPath(s));
            var doc = this.LoadPrototypeConfig();
            if (platform == PlatformTypes.Windows)
            {
                if (doc != null)
                {
                    var xmlNode = doc.DocumentElement?.SelectSingleNode("RuntimePath");
                    return xmlNode != null ? absolutePathFn(xmlNode.InnerText) : absolutePathFn(path);
                }

                return absolutePathFn(path);
            }

            if (platform == PlatformTypes.ZenzaiPower)
            {
                if (doc != null)
                {
                    var xmlNode = doc.DocumentElement?.SelectSingleNode("ZenzaiRuntimePath");
                    return xmlNode != null ? absolutePathFn(xmlNode.InnerText) : absolutePathFn(zpPath);
                }

                return absolutePathFn(zpPath);
            }

            // Platforms other than Box and ZenPad use the Box runtime path.
            if (doc != null)
            {
                var xmlNode = doc.DocumentElement?.SelectSingleNode("RuntimePath");
                return xmlNode != null ? absolutePathFn(xmlNode.InnerText) : absolutePathFn(path);
            }

            return absolutePathFn(path);
        }

        /// <summary>
        /// Gets the project cache location
        /// </summary>
        /// <param name="projectGuid">Project Guid</param>
        /// <returns>Project folder path</returns>
        public string GetTempLocation(string projectGuid)
        {
            return Path.Combine(ProjectCachePathHelper.GetProjectCacheRootPath(), this.Brand.ToString(), this.GetImagineLocationWithDisplayAppVersion(), projectGuid);
        }

        /// <summary>
        /// Gets the top level project cache path 
        /// This is the path where all project folders for build and runtime exists
        /// </summary>
        /// <returns>Top level project cache path</returns>
        public string GetTopLevelProjectCachePath()
        {
           // Unlike GetProjectCacheLocation, this does not check the Guid, so with no Guid
           // assigned it yields a folder named with all zeros.
           return this.GetTempLocation(this.GetProjectLocationHashCode());
        }

        /// <summary>
        /// Reset the Application Runtime Path
        /// </summary>
        public void ResetAppPath()
        {
            this.CurrentProjectPath = null;
            this.CurrentProjectFileName = null;
        }

        /// <summary>
        /// Sets Path of project 
        /// </summary>
        /// <param name="path">path of project</param>
        public void UpdateCurrentProject(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // Relative paths are resolved against the current directory before the folder is
                // taken.
                this.CurrentProjectPath = Path.GetDirectoryName(Path.GetFullPath(path));
                this.CurrentProjectFileName = Path.GetFileName(path);
            }
        }

        /// <summary>
        /// Sets the project Guid
        /// </summary>
        /// <param name="projectGuid">Project Guid</param>
        public void UpdateProjectGuid(Guid projectGuid)
        {
            this.ProjectGuid = projectGuid;
            // The Guid is set first because CurrentProjectCachePath is derived from it.
            ScriptAccessService.Activate();
            ScriptAccessService.Instance.UpdateImagePath(this.CurrentProjectCachePath);
        }

        private string GetImagineLocationWithDisplayAppVersion()
        {
            // A missing setting yields just "Imagine" as the folder name.
            var displayAppVersion = ConfigurationManager.AppSettings["DisplayAppVersion"] ?? string.Empty;

            // Imagine Expert 12.1.100.266 changed to Imagine12.1.100.266
            return ("Imagine" + displayAppVersion).Replace(" ", string.Empty);
        }

        /// <summary>
        /// Gets the project hash code.
        /// This hashcode is used to create the project cache folders
        /// </summary>
        /// <returns>Hashcode of project</returns>
        private string GetProjectLocationHashCode()
        {
            return this.ProjectGuid.ToString();
        }

        private XmlDocument LoadPrototypeConfig()
        {
            string ConfigFilePath = Path.Combine(this.ApplicationRunningPath, "RuntimePathConfig.config");
            if (File.Exists(ConfigFilePath))
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(ConfigFilePath);

                return doc;
            }

            return null;
        }
    }
}
