/*
 * Loads the graphical service XML of the current target and answers two queries on it: the project
 * theme and the list of graphical panel names. Initialize must run first, because Theme and
 * GraphicalPanelNamesList both query the navigator it sets.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using IGraphicalServiceReader = Interfaces.V24.IGraphicalServiceReader;

    internal class GraphicalServiceReader : IGraphicalServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        /// <summary>
        /// Cache for Theme; null means the value has not been found yet.
        /// </summary>
        private string _theme;

        #endregion Fields

        #region Constructors

        public GraphicalServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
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

        /// <summary>
        /// Reads the Theme property once and caches it. If the element is missing, the value stays
        /// null, so the query is repeated on every access and null is returned each time.
        /// </summary>
        public string Theme => _theme ?? (_theme = ServiceXmlNavigator.SelectSingleNode("/SoImagine/Services/GraphicalPanels/Property[@ID='Theme']")?.Value);

        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            using (FileStream graphicalServiceFile = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\GraphicalService.XML")))
            {
                var graphicalDefinitionsDocument = new XPathDocument(graphicalServiceFile);
                ServiceXmlNavigator = graphicalDefinitionsDocument.CreateNavigator();
                return true;
            }
        }

        /// <summary>
        /// Builds a new list on each call, in document order, from the value of every Property
        /// element with ID 'Name' under GraphicalPanelNames; when nothing matches, the list is
        /// empty.
        /// </summary>
        public List<string> GraphicalPanelNamesList()
        {
            var names = new List<string>();

            var namesIterator = ServiceXmlNavigator.Select("/SoImagine/Services/GraphicalPanelNames/Property[@ID='Name']");

            while (namesIterator.MoveNext())
            {
                // ReSharper disable once PossibleNullReferenceException
                names.Add(namesIterator.Current.Value);
            }

            return names;
        }

        #endregion Methods
    }
}
