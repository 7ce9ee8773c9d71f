/*
 * Loads the panel XML files from the current project's cache folder for one target and indexes
 * them by numeric ID and by name. Only panels whose names appear in the graphical service reader's
 * list are kept. The target name is taken from the project service reader at construction, so that
 * reader must already know its target. Initialize must run before the indexers, Contains or
 * enumeration, because the dictionaries stay null until then. Panels with a Type property are
 * recorded as screens, and those with only a Template are recorded as masters.
 */
using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    /// <summary>
    /// Represents the panel service reader.
    /// </summary>
    internal class PanelServiceReader : IPanelServiceReader
    {
        #region Class Variables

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
        private readonly string _targetName;

        /// <summary>
        /// List of panel items for display.
        /// </summary>
        private Dictionary<int, PanelItem> _panelItems;

        /// <summary>
        /// Panel name to id mapping.
        /// </summary>
        private Dictionary<string, int> _panelNameToIdMapping;

        #endregion Class Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelServiceReader"/> class.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        public PanelServiceReader(IServiceLocator serviceLocator, Bellero.DomainLayer.Interface.Services.IProjectLocationService projectLocationService)
        {
            _serviceLocator = serviceLocator;
            // The target name is read once here, so a later change in the project service reader
            // is not seen by this instance.
            _targetName = serviceLocator.Resolve<IProjectServiceReader>().TargetName;
            _projectLocationService = projectLocationService;
        }

        #endregion Constructors

        #region Indexers

        public PanelItem this[int panelId]
        {
            // Throws KeyNotFoundException when the ID was never loaded; call Contains first if
            // that is possible.
            get { return _panelItems[panelId]; }
        }

        public PanelItem this[string panelName]
        {
            // Goes through the name mapping first, so an unknown name throws before the item
            // lookup is reached.
            get { return _panelItems[_panelNameToIdMapping[panelName]]; }
        }

        #endregion Indexers

        #region Properties

        /// <summary>
        /// Gets or sets the total items to migrate.
        /// </summary>
        /// <value>The total items to migrate.</value>
        public int TotalItemsToMigrate { get; private set; }

        /// <summary>
        /// List of master panel ids..
        /// </summary>
        public HashSet<int> MasterPanelIDs { get; } = new HashSet<int>();

        /// <summary>
        /// List of screen panel ids.
        /// </summary>
        public HashSet<int> ScreenPanelIDs { get; } = new HashSet<int>();

        #endregion Properties

        #region Methods

        public bool Contains(int panelId)
        {
            return _panelItems.ContainsKey(panelId);
        }

        public bool Contains(string panelName)
        {
            // Initialize writes the name mapping and the item together, so a mapped name normally
            // has its item as well.
            return _panelNameToIdMapping.TryGetValue(panelName, out int panelId) && _panelItems.ContainsKey(panelId);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _panelItems.GetEnumerator();
        }

        public IEnumerator<KeyValuePair<int, PanelItem>> GetEnumerator()
        {
            return _panelItems.GetEnumerator();
        }

        public XPathNavigator GetNavigationSwitchNavigator(string navigationId, string relativeFilePath)
        {
            // The ".XML" extension is appended to relativeFilePath, and the target name is
            // URI-escaped as in Initialize; a missing file throws and is not caught here.
            using (FileStream targetFileStream = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, "Project",
                Uri.EscapeUriString(_targetName), "panels", relativeFilePath + ".XML")))
            {
                var panelDoc = new XPathDocument(targetFileStream);
                var panelPath = panelDoc.CreateNavigator();

                // "//Switch" matches Switch elements at any depth, and the first one whose
                // NavigationID property equals navigationId is returned. XPathDocument loads the
                // whole file into memory, so the returned navigator stays usable after the stream
                // is disposed.
                var navigationsNode = panelPath.Select("//Switch");
                if (navigationsNode != null && navigationsNode.Count > 0)
                {
                    foreach (XPathNavigator navigation in navigationsNode)
                    {
                        if (navigation.GetStringValueFromProperty("NavigationID") == navigationId)
                            return navigation;
                    }
                }
            }

            // Returned when the file holds no Switch with that NavigationID.
            return null;
        }

        /// <summary>
        /// Initilizes this instance.
        /// </summary>
        /// <returns>Returns if it initialized properly.</returns>
        public bool Initialize()
        {
            // Stays true unless a panel is rejected or an exception is caught; a rejected panel
            // does not stop the remaining files from loading.
            bool result = true;
            try
            {
                // The graphical reader is initialized on each call, before any panel file is read.
                var graphicalPanelNamesList = GraphicalPanelNamesList();
                // The target name is URI-escaped to match the folder name used in the cache, as when
                // a single panel file is opened.
                var files = Directory.GetFiles(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\panels\"), "*.xml");
                // Sized to the file count, which is an upper bound since some files are skipped.
                _panelItems = new Dictionary<int, PanelItem>(files.Length);
                _panelNameToIdMapping = new Dictionary<string, int>(files.Length);
                foreach (var file in files)
                {
                    using (FileStream panelFileStream = File.OpenRead(file))
                    {
                        var panelDoc = new XPathDocument(panelFileStream);
                        var panelPath = panelDoc.CreateNavigator();

                        // A missing node or non-numeric text leaves panelId at 0 (for example "12"
                        // gives 12, while "abc" gives 0), which is why 0 is treated as invalid
                        // below.
                        int.TryParse(panelPath.SelectSingleNode(@"/SoImagine/Services/Panel/Property[@ID='PanelID']")?.Value, out int panelId);

                        var panelName = panelPath.SelectSingleNode(@"/SoImagine/Services/Panel/Property[@ID='Name']")?.Value;

                        if (panelId == 0)
                        {
                            Helper.Log(EventLogEntryType.Error, "Invalid Panel ID for panel " + panelName + ". Panel not loaded.");
                            result = false;
                            continue;
                        }

                        if (string.IsNullOrWhiteSpace(panelName))
                        {
                            Helper.Log(EventLogEntryType.Error, $"Invalid Panel Name for panel ID {panelId}. Panel not loaded.");
                            result = false;
                            continue;
                        }

                        // Panels missing from the graphical list are skipped silently and do not
                        // make the result false.
                        if (!graphicalPanelNamesList.Contains(panelName))
                            continue;

                        var panelType = panelPath.SelectSingleNode(@"/SoImagine/Services/Panel/Property[@ID='Type']")?.Value;

                        var panelTemplate = panelPath.SelectSingleNode(@"/SoImagine/Services/Panel/Property[@ID='Template']")?.Value;

                        // Type takes precedence, so a panel with both properties is counted only
                        // as a screen; a panel with neither is in no set but is still stored.
                        if (panelType != null)
                        {
                            ScreenPanelIDs.Add(panelId);
                        }
                        else if (panelTemplate != null)
                        {
                            MasterPanelIDs.Add(panelId);
                        }

                        // The assignment uses the indexer, so a later file with the same panel ID
                        // replaces the earlier entry instead of throwing.
                        _panelItems[panelId] = new PanelItem(panelId, panelName, panelType, panelTemplate)
                        {
                            ServiceXmlNavigator = panelPath
                        };

                        _panelNameToIdMapping[panelName] = panelId;
                    }
                }
                // Counts every XML file found, including those skipped or rejected above.
                TotalItemsToMigrate = files.Length;
            }
            catch (Exception ex)
            {
                // Files loaded before the exception remain in the dictionaries.
                Helper.Log(EventLogEntryType.Error, ex);
                result = false;
            }

            return result;
        }

        private List<string> GraphicalPanelNamesList()
        {
            // Resolved by its concrete type and cast to the interface.
            IGraphicalServiceReader graphicalServiceReader = (IGraphicalServiceReader)_serviceLocator.ResolveDependency(typeof(GraphicalServiceReader));
            graphicalServiceReader.Initialize();
            return graphicalServiceReader.GraphicalPanelNamesList();
        }

        #endregion Methods
    }
}
