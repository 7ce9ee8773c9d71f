/*
 * Loads the navigation service XML of the current target and turns its flat list of Navigation
 * entries into a tree rooted at the entry for panel 1. The second-to-last segment of each entry's
 * dotted Path gives its parent panel id. Folders are kept in a dictionary keyed by panel id and
 * created parents first, on demand. Master panels, read from the panel service reader resolved
 * during Initialize, become folders; other panels become leaves in their parent's Children.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    using INavigationServiceReader = Interfaces.V24.INavigationServiceReader;

    internal class NavigationServiceReader : INavigationServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;

        private readonly string _targetName;

        /// <summary>
        /// Kept so the panel service reader can be resolved later, inside Initialize, rather than
        /// at construction.
        /// </summary>
        private IServiceLocator _serviceLocator;

        #endregion Fields

        public NavigationServiceReader(IServiceLocator serviceLocator, IProjectLocationService projectLocationService)
        {
            _serviceLocator = serviceLocator;
            // The target name is read once, at construction, through the locator.
            _targetName = _serviceLocator.Resolve<IProjectServiceReader>().TargetName;
            _projectLocationService = projectLocationService;
        }

        #region Properties

        public XPathNavigator ServiceXmlNavigator
        {
            get; private set;
        }

        public int TotalItemsToMigrate
        {
            get; private set;
        }

        public NavigationFolder NavigationTreeRoot
        {
            get; private set;
        }

        public List<NavigationItem> NavigationItems
        {
            get; private set;
        }

        #endregion Properties

        #region Methods

        public bool Initialize()
        {
            using (var navigationFileStream = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\NavigationService.XML")))
            {
                var navigationServiceDocument = new XPathDocument(navigationFileStream);
                ServiceXmlNavigator = navigationServiceDocument.CreateNavigator();

                var navigationIterator = ServiceXmlNavigator.Select("/SoImagine/Services/NavigationService/Navigation");

                // Each Navigation element becomes one NavigationItem built from its ID, Name,
                // PanelID and Path properties. The list keeps document order, which is also the
                // order in which the tree is built.
                NavigationItems = navigationIterator.Cast<XPathNavigator>()
                    .Select(navigation => new NavigationItem
                    {
                        Id = navigation.GetIntValueFromProperty("ID"),
                        Name = navigation.GetStringValueFromProperty("Name"),
                        PanelId = navigation.GetIntValueFromProperty("PanelID"),
                        NavigationPath = navigation.GetStringValueFromProperty("Path")
                    })
                    .ToList();

                // The entry with panel id 1 is taken as the root. Find returns the first such
                // entry; if none exists, rootNavigationItem is null and the next statement throws.
                var rootNavigationItem = NavigationItems.Find(x => x.PanelId == 1);
                NavigationTreeRoot = new NavigationFolder
                {
                    Id = rootNavigationItem.Id,
                    Name = rootNavigationItem.Name,
                    PanelId = rootNavigationItem.PanelId,
                    NavigationPath = rootNavigationItem.NavigationPath,
                    Children = new List<NavigationItem>()
                };

                // Maps each panel id to the folder created for it; lookups here decide whether a
                // parent folder already exists.
                var rootNavigationItems = new Dictionary<int, NavigationFolder>
                {
                    { NavigationTreeRoot.PanelId, NavigationTreeRoot }
                };

                var panelServiceReader = _serviceLocator.Resolve<IPanelServiceReader>();

                foreach (var navigationItem in NavigationItems)
                {
                    if (navigationItem.PanelId == 1) // we already wrote the root item above
                    {
                        continue;
                    }
                    var parentPanelId = GetParentPanelId(navigationItem.NavigationPath);

                    NavigationFolder parentItem;
                    if (rootNavigationItems.ContainsKey(parentPanelId))
                    {
                        parentItem = rootNavigationItems[parentPanelId];
                    }
                    else
                    {
                        // A missing parent is built on demand, together with any missing
                        // ancestors, so an entry may come before its parent in the list.
                        parentItem = AddFolderNavigationItem(parentPanelId, rootNavigationItems);
                    }

                    // Master panels become folders instead of leaves. The ContainsKey check skips
                    // a second folder when an earlier child already created this one, since
                    // Dictionary.Add throws on a duplicate key.
                    if (panelServiceReader.MasterPanelIDs.Contains(navigationItem.PanelId))
                    {
                        if (!rootNavigationItems.ContainsKey(navigationItem.PanelId))
                        {
                            AddFolderNavigationItem(navigationItem.PanelId, rootNavigationItems);
                        }
                    }
                    else
                    {
                        parentItem.Children.Add(navigationItem);
                    }
                    
                }

                return true;
            }
        }

        /// <summary>
        /// Splits the path on dots and parses the second-to-last segment, so 1.5.7 gives 5. The
        /// path needs at least two segments with an integer in that position; otherwise indexing or
        /// int.Parse throws.
        /// </summary>
        private int GetParentPanelId(string navigationPath)
        {

            var nodes = navigationPath.Split('.');
            return int.Parse(nodes[nodes.Length - 2]);
        }

        /// <summary>
        /// Creates a folder from the first NavigationItem with the given panel id and attaches it
        /// to its parent folder, building that parent recursively if it is absent, then registers
        /// the folder in the dictionary. The recursion stops at a registered folder such as the
        /// root. For example, with only the root registered, asking for panel 7 at path 1.5.7 first
        /// creates folder 5 under the root, then folder 7 under 5.
        /// </summary>
        private NavigationFolder AddFolderNavigationItem(int panelId, IDictionary<int, NavigationFolder> rootNavigationItems)
        {
            var navigationItem = NavigationItems.Find(x => x.PanelId == panelId);
            var folderNavigationItem = new NavigationFolder()
            {
                Id = navigationItem.Id,
                Name = navigationItem.Name,
                PanelId = navigationItem.PanelId,
                NavigationPath = navigationItem.NavigationPath,
                Children = new List<NavigationItem>()
            };

            var patentPanelId = GetParentPanelId(navigationItem.NavigationPath);
            NavigationFolder parentItem;

            if (rootNavigationItems.ContainsKey(patentPanelId))
            {
                parentItem = rootNavigationItems[patentPanelId];
            }
            else
            {
                parentItem = AddFolderNavigationItem(patentPanelId, rootNavigationItems);
            }
            parentItem.Children.Add(folderNavigationItem);
            rootNavigationItems.Add(folderNavigationItem.PanelId, folderNavigationItem);

            return folderNavigationItem;
        }

        #endregion Methods

        #region Nested Types

        internal class NavigationItem
        {
            public string Name { get; set; }

            public int Id { get; set; }

            public string NavigationPath { get; set; }

            public int PanelId { get; set; }
        }

        /// <summary>
        /// A navigation entry that can hold child entries; it is used for the root, for master
        /// panels and for every panel that another entry names as its parent.
        /// </summary>
        internal class NavigationFolder : NavigationItem
        {
            public List<NavigationItem> Children { get; set; }
        }

        #endregion Nested Types
    }
}
