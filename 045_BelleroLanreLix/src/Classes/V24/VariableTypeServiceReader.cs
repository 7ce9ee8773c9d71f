/*
 * Loads the variable type service XML into an XPath navigator, reading it from the project folder
 * of the cache with no target subfolder. The service counts as a single item to migrate, and
 * Initialize either returns true or throws while opening or parsing the file.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IVariableTypeServiceReader = Interfaces.V24.IVariableTypeServiceReader;

    internal class VariableTypeServiceReader : IVariableTypeServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;

        #endregion Fields

        /// <summary>
        /// Fixed at 1 by the initializer; nothing here updates it from the file.
        /// </summary>
        public int TotalItemsToMigrate { get; private set; } = 1;

        #region Constructors

        public VariableTypeServiceReader(IProjectLocationService projectLocationService)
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
        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // Only the cache root and a fixed relative path are combined here.
            using (FileStream vriableTypeService = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\VariableTypeService.XML")))
            {
                var variableTypeDefinitionsDocument = new XPathDocument(vriableTypeService);
                ServiceXmlNavigator = variableTypeDefinitionsDocument.CreateNavigator();
            }

            return true;
        }

        #endregion Methods
    }
}
