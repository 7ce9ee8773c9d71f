/*
 * Loads the variable service XML of the current target from the project cache into an XPath
 * navigator, and the whole service counts as one item to migrate. The file is parsed completely
 * inside the using block, so closing the stream does not affect later queries.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IVariableServiceReader = Interfaces.V24.IVariableServiceReader;

    internal class VariableServiceReader : IVariableServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private string _targetName;

        #endregion Fields

        /// <summary>
        /// Initialized to 1 and not changed elsewhere in this class.
        /// </summary>
        public int TotalItemsToMigrate { get; private set; } = 1;

        #region Constructors

        public VariableServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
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
        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // The path is the cache root, Project, the URI-escaped target name, then
            // VariableService.XML; a missing file throws from OpenRead.
            using (FileStream variableService = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\VariableService.XML")))
            {
                var variableDefinitionsDocument = new XPathDocument(variableService);
                ServiceXmlNavigator = variableDefinitionsDocument.CreateNavigator();
                return true;
            }
        }

        #endregion Methods
    }
}
