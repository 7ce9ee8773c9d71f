/*
 * Loads the resource service XML into an XPath navigator, reading it from the project folder of
 * the cache with no target subfolder. The constructor needs only the location service because no
 * target name enters the path.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IResourceServiceReader = Interfaces.V24.IResourceServiceReader;

    internal class ResourceServiceReader : IResourceServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;

        #endregion Fields

        #region Constructors

        public ResourceServiceReader(IProjectLocationService projectLocationService)
        {
            _projectLocationService = projectLocationService;
        }

        #endregion Constructors

        #region Properties

        public XPathNavigator ServiceXmlNavigator
        {
            get;
            private set;
        }

        /// <summary>
        /// There is no initializer and no assignment, so this stays 0.
        /// </summary>
        public int TotalItemsToMigrate { get; }

        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            using (FileStream resourceServiceFile = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\ResourceService.XML")))
            {
                var resourceServiceDocument = new XPathDocument(resourceServiceFile);
                ServiceXmlNavigator = resourceServiceDocument.CreateNavigator();
            }

            // Reached only when opening and parsing succeed; otherwise the exception propagates.
            return true;
        }

        #endregion Methods
    }
}
