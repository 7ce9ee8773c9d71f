/*
 * Loads the data logging service XML of the current target from the project cache and records how
 * many logging groups and logging records it holds. The XPathDocument reads the whole stream when
 * it is constructed, which is why the navigator stays usable after the using block closes the
 * file.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IDataLoggingServiceReader = Interfaces.V24.IDataLoggingServiceReader;

    internal class DataLoggingServiceReader : IDataLoggingServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        #region Constructors

        public DataLoggingServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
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

        public int TotalItemsToMigrate
        {
            get;
            private set;
        }

        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            // The target name is URI-escaped before it is used as a folder name.
            using (FileStream dataLoggingFileStream = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\DataLoggingService.XML")))
            {
                var dataLoggingXmlDocument = new XPathDocument(dataLoggingFileStream);
                ServiceXmlNavigator = dataLoggingXmlDocument.CreateNavigator();
            }

            // The counter starts at 0, so the two additions yield groups plus records: 2
            // LoggingGroup and 40 LoggingRecord elements give 42.
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/DataLogging/LoggingGroup").Count;
            TotalItemsToMigrate += ServiceXmlNavigator.Select("/SoImagine/Services/DataLogging/LoggingRecord").Count;

            return true;
        }

        #endregion Methods
    }
}
