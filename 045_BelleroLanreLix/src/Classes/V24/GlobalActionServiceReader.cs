/*
 * Loads the global action service XML of the current target and splits it into triggers,
 * operations and actions through the TriggerActionsMigrate helpers. Initialize parses the file
 * first, then hands the navigator to the three readers in turn; the dictionaries stay null until
 * that happens. The migration count is fixed at one for the whole service.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    internal class GlobalActionServiceReader : IGlobalActionServiceReader
    {
        #region Fields

        private readonly IProjectLocationService _projectLocationService;
        private readonly string _targetName;

        #endregion Fields

        #region Properties

        public IDictionary<string, XPathNavigator> Actions
        {
            get;
            private set;
        }

        /// <summary>
        /// Keyed by string at two levels, with an XPathNavigator for each inner entry, as returned
        /// by TriggerActionsMigrate.ReadOperations.
        /// </summary>
        public IDictionary<string, IDictionary<string, XPathNavigator>> Operations
        {
            get;
            private set;
        }

        public XPathNavigator ServiceXmlNavigator
        {
            get;
            private set;
        }

        public IDictionary<string, XPathNavigator> Triggers
        {
            get;
            private set;
        }

        /// <summary>
        /// Initialized to 1 and never assigned elsewhere in this class, so the service counts as a
        /// single item whatever the file contains.
        /// </summary>
        public int TotalItemsToMigrate { get; private set; } = 1;
        #endregion Properties

        #region Constructors

        public GlobalActionServiceReader(IProjectServiceReader projectServiceReader, IProjectLocationService projectLocationService)
        {
            _targetName = projectServiceReader.TargetName;
            _projectLocationService = projectLocationService;
        }

        #endregion Constructors

        #region Methods

        public bool Initialize()
        {
            using (FileStream globalActionsServiceFile = File.OpenRead(Path.Combine(_projectLocationService.CurrentProjectCachePath, @"Project\" + Uri.EscapeUriString(_targetName) + @"\GlobalActionService.XML")))
            {
                var globalActionDefinitionsDocument = new XPathDocument(globalActionsServiceFile);
                ServiceXmlNavigator = globalActionDefinitionsDocument.CreateNavigator();
            }

            // These calls rely on ServiceXmlNavigator having just been set above; the same
            // navigator is passed as both arguments to ReadOperations.
            Triggers = TriggerActionsMigrate.ReadTriggers(ServiceXmlNavigator, true, null);
            Operations = TriggerActionsMigrate.ReadOperations(ServiceXmlNavigator, ServiceXmlNavigator);
            Actions = TriggerActionsMigrate.ReadActions(ServiceXmlNavigator);

            return true;
        }

        #endregion Methods
    }
}
