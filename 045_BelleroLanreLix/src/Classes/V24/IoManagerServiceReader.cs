/*
 * Loads the IO manager service XML, which sits directly in the project folder of the cache rather
 * than under a target folder, and counts its drivers. No target name is needed, so the constructor
 * takes only the location service.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System.IO;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IIoManagerServiceReader = Interfaces.V24.IIoManagerServiceReader;

    internal class IoManagerServiceReader : IIoManagerServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;

        #endregion Fields

        #region Constructors

        public IoManagerServiceReader(IProjectLocationService projectLocationService)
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

        public int TotalItemsToMigrate
        {
            get;
            private set;
        }

        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // The document is parsed fully before the stream is closed.
            using (FileStream ioManagerServiceFileStram = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"project\IOManagerService.XML")))
            {
                var ioManagerServiceXmlDocument = new XPathDocument(ioManagerServiceFileStram);
                ServiceXmlNavigator = ioManagerServiceXmlDocument.CreateNavigator();
            }

            // This XPath has a Project step between SoImagine and Services, unlike the other
            // service files; a file without that step yields 0 drivers.
            TotalItemsToMigrate = ServiceXmlNavigator.Select("/SoImagine/Project/Services/IOManager/Driver").Count;

            return true;
        }

        #endregion Methods
    }
}
