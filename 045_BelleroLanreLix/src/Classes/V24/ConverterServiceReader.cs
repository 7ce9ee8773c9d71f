/*
 * Loads the converter service XML of the current target from the project cache and counts its
 * Converter elements. Initialize builds the navigator first and counts afterwards, because the
 * count query runs against that navigator.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IConverterServiceReader = Interfaces.V24.IConverterServiceReader;

    internal class ConverterServiceReader : IConverterServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        #region Constructors

        public ConverterServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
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
            // The path is built from the cache root, a Project folder, the URI-escaped target name
            // and the file name; a missing file makes OpenRead throw before any property is set.
            using (FileStream converterService = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\ConverterService.XML")))
            {
                var converterDocument = new XPathDocument(converterService);
                ServiceXmlNavigator = converterDocument.CreateNavigator();
            }

            // This is a plain assignment, so calling Initialize again replaces the count rather
            // than adding to it; a file with no converters gives 0.
            TotalItemsToMigrate = ServiceXmlNavigator.Select("/SoImagine/Services/Converters/Converter").Count;

            return true;
        }

        #endregion Methods
    }
}
