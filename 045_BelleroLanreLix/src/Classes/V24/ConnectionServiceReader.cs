/*
 * Reads the connection service XML for the current target from the project cache into an in-memory
 * XPath navigator for other code to query. The constructor captures only the target name and the
 * location service, and Initialize does all file access, so ServiceXmlNavigator stays null until
 * Initialize runs.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IConnectionServiceReader = Interfaces.V24.IConnectionServiceReader;

    internal class ConnectionServiceReader : IConnectionServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        #region Constructors

        public ConnectionServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
        {
            _targetName = projectServiceReader.TargetName;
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
        /// Get-only with no initializer or assignment, so the count of items to migrate stays 0 for
        /// this service.
        /// </summary>
        public int TotalItemsToMigrate { get; }

        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // File.OpenRead throws if the file or folder is missing, so failure surfaces as an
            // exception and true is the only value returned.
            using (FileStream connectionServiceFileStream = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"project\" + Uri.EscapeUriString(_targetName) + @"\ConnectionService.XML")))
            {
                var connectionServiceXmlDocument = new XPathDocument(connectionServiceFileStream);
                ServiceXmlNavigator = connectionServiceXmlDocument.CreateNavigator();
                return true;
            }
        }

        #endregion Methods
    }
}
