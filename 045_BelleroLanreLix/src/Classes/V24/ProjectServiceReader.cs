using Bellero.LanreLix.Common;
using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    /// <summary>
    /// Represents the project service reader.
    /// </summary>
    internal class ProjectServiceReader : IProjectServiceReader
    {
        #region Fields

        /// <summary>
        /// The project location service.
        /// </summary>
        private readonly Bellero.DomainLayer.Interface.Services.IProjectLocationService _projectLocationService;

        /// <summary>
        /// The service locator.
        /// </summary>
        private readonly IServiceLocator _serviceLocator;

        /// <summary>
        /// The target name.
        /// </summary>
        private string _targetName = string.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectServiceReader"/> class.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        public ProjectServiceReader(IServiceLocator serviceLocator, Bellero.DomainLayer.Interface.Services.IProjectLocationService projectLocationService)
        {
            _serviceLocator = serviceLocator;
            _projectLocationService = projectLocationService;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the date created.
        /// </summary>
        /// <value>The date created.</value>
        public DateTime DateCreated => DateTime.Parse(ProjectServiceXmlNavigator.GetStringValueFromProperty(@"/SoImagine/Project/{DateCreated}"), 
            new CultureInfo("en-GB"));

        /// <summary>
        /// Gets the date modified.
        /// </summary>
        /// <value>The date modified.</value>
        public string DateModified => ProjectServiceXmlNavigator.GetStringValueFromProperty(@"/SoImagine/Project/{DateModified}");

        /// <summary>
        /// Gets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        public string ProjectGuid => ProjectServiceXmlNavigator.GetStringValueFromProperty(@"/SoImagine/Project/{Guid}");

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        /// <value>The name of the project.</value>
        public string ProjectName => ProjectServiceXmlNavigator.GetStringValueFromProperty(@"/SoImagine/Project/{Name}");

        /// <summary>
        /// Gets the project service XML navigator.
        /// </summary>
        /// <value>The project service XML navigator.</value>
        public XPathNavigator ProjectServiceXmlNavigator { get; private set; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public Version ProjectVersion { get; private set; }

        /// <summary>
        /// Gets the name of the target.
        /// </summary>
        /// <value>The name of the target.</value>
        public string TargetName
        {
            get
            {
                // The empty string acts as the "not yet read" marker; before Initialize the
                // navigator is null and the empty name is returned without being cached.
                if (_targetName == string.Empty && ProjectServiceXmlNavigator != null)
                    _targetName = ProjectServiceXmlNavigator.GetStringValueFromProperty(@"/SoImagine/Targets/Target/{Name}");
                return _targetName;
            }
        }

        /// <summary>
        /// Gets the version created.
        /// </summary>
        /// <value>The version created.</value>
        public Version VersionCreated => new Version(ProjectServiceXmlNavigator.GetStringValueFromProperty(@"/SoImagine/Project/{VersionCreated}"));

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the name of the target.
        /// </summary>
        /// <returns>Returns the target name.</returns>
        public string GetTargetName()
        {
            // Unlike TargetName this reads the file every time and returns null before Initialize.
            return ProjectServiceXmlNavigator?.GetStringValueFromProperty(@"/SoImagine/Targets/Target/{Name}");
        }

        /// <summary>
        /// Initilizes this instance.
        /// </summary>
        /// <returns>Returns if it initialized properly.</returns>
        public bool Initialize()
        {
            string filePath = Path.Combine(_projectLocationService.CurrentProjectCachePath, "project\\Project.XML");
            // A missing Project.XML means the cache does not use this layout, which is treated as
            // an unsupported version.
            if (!File.Exists(filePath))
            {
                Helper.Log(EventLogEntryType.Error, "Project version not supported.");
                return false;
            }

            using (FileStream projectFileStream = File.OpenRead(filePath))
            {
                var projectDoc = new XPathDocument(projectFileStream);
                ProjectServiceXmlNavigator = projectDoc.CreateNavigator();
                // The version the project was last modified with decides support, not the version
                // it was created with.
                var xpn = ProjectServiceXmlNavigator.SelectNode(@"/SoImagine/Project/{VersionModified}");
                if (xpn == null)
                {
                    Helper.Log(EventLogEntryType.Error, "Unable to find project version.");
                    return false;
                }

                // Version throws on malformed text such as an empty value; that exception is not
                // caught here.
                ProjectVersion = new Version(xpn.Value);
                // Versions below 2.4 are rejected, for example 2.3.9; 2.4 and later pass.
                if (ProjectVersion < new Version("2.4"))
                {
                    Helper.Log(EventLogEntryType.Error, $"Version {ProjectVersion} is not supported.");
                    return false;
                }

                // On every return path the navigator has already been set, so the property
                // accessors still work after a version failure.
                return true;
            }
        }

        #endregion Methods
    }
}
