namespace Bellero.DomainLayer.Symbol
{
    using System;
    using System.Configuration;
    using System.IO;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Services.Device;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.Utilities;
    using JaldeMex.SymbolSharing;

    /// <summary>
    /// Class for Symbol Brick Manager
    /// </summary>
    [CoverageExcludeAttribute]
    internal class SymbolBrickManager : IDisposable
    {
        /// <summary>
        /// Symbol Log file name
        /// </summary>
        private const string LOGFILE_NAME = "SymbolLink.log";

        /// <summary>
        /// Symbol LinkFile Name
        /// </summary>
        private const string STORAGE_FILENAME = "SymbolLinks.dat";

        /// <summary>
        /// Symbol Storage Path
        /// </summary>
        private const string STORAGE_PATH = "SymbolLinks";

        /// <summary>
        /// Symbol  BrickFolder Name
        /// </summary>
        private const string SYMBOLBRICK_FOLDLER = "SymbolBrick";
        /// <summary>
        /// Singleton class for SymbolBrickManager
        /// </summary>
        private static readonly SymbolBrickManager _instance = new SymbolBrickManager();

        /// <summary>
        /// Driver service object
        /// </summary>
        private IDriverService mdriverService;

        /// <summary>
        /// User defined type service object
        /// </summary>
        private IVariableTypeService mudtService;

        /// <summary>
        /// Variable service object
        /// </summary>
        private IVariableService mvariableService;

        /// <summary>
        /// Constructor for SymbolBrickManager
        /// </summary>
        /// <param name="udtService">UDT service</param>
        /// <param name="variableservice">Variableservice</param>
        /// <param name="driverService">Driver service</param>
        public SymbolBrickManager(IVariableTypeService udtService, IVariableService variableservice, IDriverService driverService)
        {
            // This constructor only stores the three services. Unlike the private constructor, it
            // does not apply the symbol-key setting.
            mudtService = udtService;
            mvariableService = variableservice;
            mdriverService = driverService;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolBrickManager" /> class.
        /// </summary>
        private SymbolBrickManager()
        {
            string SymbolKeyRequired = ConfigurationManager.AppSettings["IsSymbolKeyRequired"];
            if (SymbolKeyRequired != null)
            {
                // The comparison is case-sensitive against "True", so a setting of "true" or
                // "TRUE" leaves the Extender unchanged.
                if (SymbolKeyRequired.Equals(true.ToString()))
                {
                    // Updating symbolsharing signature
                    SymbolsSharingManager.Extender = new byte[68];
                }
            }
        }

        /// <summary>
        /// Gets the Instance
        /// </summary>
        internal static SymbolBrickManager Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        ///  SymbolSharingManager initialization for symbolbricks
        /// </summary>
        internal void Initialize()
        {
            // Initializing symbolSharingManager properties
            SymbolsSharingManager.LogFileName = Path.Combine(DomainLayerUtilities.GetAppDataSettingPath(), LOGFILE_NAME);
            // Both paths are set before the handlers are attached, so that events raised
            // afterwards see the configured folders.
            SymbolsSharingManager.ModuleFolder = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), SYMBOLBRICK_FOLDLER);
            // The handlers are removed before they are added, which keeps a repeated call to
            // Initialize from attaching each handler twice. Removing a handler that is not
            // attached does nothing.
            UnRegisterSymbolEvents();
            RegisterSymbolEvents();
        }

        /// <summary>
        /// Register symbol events
        /// </summary>
        private void RegisterSymbolEvents()
        {
            SymbolsSharingManager.OnLinkAdded += SymbolSharingManager_OnLinkAdded;
            SymbolsSharingManager.OnLinkRemoving += SymbolSharingManager_OnLinkRemoving;
            // This is the only handler with a body; the other handlers attached here are empty.
            SymbolsSharingManager.OnLinkRemoved += SymbolsSharingManager_OnLinkRemoved;
            SymbolsSharingManager.OnError += SymbolSharingManager_OnError;
            SymbolsSharingManager.OnRestoreSharingContentCompleted += SymbolsSharingManager_OnRestoreSharingContentCompleted;
            SymbolsSharingManager.OnSaveSharingContentCompleted += SymbolsSharingManager_OnSaveSharingContentCompleted;
            SymbolsSharingManager.OnAvailableFormatAdded += SymbolsSharingManager_OnAvailableFormatAdded;
            SymbolsSharingManager.OnAvailableFormatChanged += SymbolsSharingManager_OnAvailableFormatChanged;
            SymbolsSharingManager.OnAvailableFormatRemoved += SymbolsSharingManager_OnAvailableFormatRemoved;
            SymbolsSharingManager.OnLinksGroupAdded += SymbolsSharingManager_OnLinksGroupAdded;
            SymbolsSharingManager.OnLinksGroupRemoving += SymbolsSharingManager_OnLinksGroupRemoving;
        }

        /// <summary>
        /// Available Format AddedEvent
        /// </summary>
        /// <param name="Obj">Sender</param>
        /// <param name="LinkFormat">LinkFormat</param>
        private void SymbolsSharingManager_OnAvailableFormatAdded(object Obj, LinkFormat LinkFormat)
        {

        }

        /// <summary>
        /// Available Format Changed Event
        /// </summary>
        /// <param name="Obj">Sender</param>
        /// <param name="LinkFormat">LinkFormat</param>
        private void SymbolsSharingManager_OnAvailableFormatChanged(object Obj, LinkFormat LinkFormat)
        {

        }
        /// <summary>
        /// LinkFormatRemoved Event
        /// </summary>
        /// <param name="Obj">Sender</param>
        /// <param name="LinkFormat">LinkFormat</param>
        private void SymbolsSharingManager_OnAvailableFormatRemoved(object Obj, LinkFormat LinkFormat)
        {

        }
        /// <summary>
        /// LinksGropAddedEvent
        /// </summary>
        /// <param name="TheGroup">the group</param>
        private void SymbolsSharingManager_OnLinksGroupAdded(SymbolsLinkGroup TheGroup)
        {

        }
        /// <summary>
        /// LinksGroupRemoved Event
        /// </summary>
        /// <param name="TheGroup">the group</param>
        private void SymbolsSharingManager_OnLinksGroupRemoving(SymbolsLinkGroup TheGroup)
        {

        }
        /// <summary>
        /// Unregister Symbol Events
        /// </summary>
        private void UnRegisterSymbolEvents()
        {
            SymbolsSharingManager.OnLinkAdded -= SymbolSharingManager_OnLinkAdded;
            SymbolsSharingManager.OnLinkRemoving -= SymbolSharingManager_OnLinkRemoving;
            SymbolsSharingManager.OnLinkRemoved -= SymbolsSharingManager_OnLinkRemoved;
            SymbolsSharingManager.OnError -= SymbolSharingManager_OnError;
            SymbolsSharingManager.OnRestoreSharingContentCompleted -= SymbolsSharingManager_OnRestoreSharingContentCompleted;
            SymbolsSharingManager.OnSaveSharingContentCompleted -= SymbolsSharingManager_OnSaveSharingContentCompleted;
            SymbolsSharingManager.OnAvailableFormatAdded -= SymbolsSharingManager_OnAvailableFormatAdded;
            SymbolsSharingManager.OnAvailableFormatChanged -= SymbolsSharingManager_OnAvailableFormatChanged;
            SymbolsSharingManager.OnAvailableFormatRemoved -= SymbolsSharingManager_OnAvailableFormatRemoved;
            SymbolsSharingManager.OnLinksGroupAdded -= SymbolsSharingManager_OnLinksGroupAdded;
            SymbolsSharingManager.OnLinksGroupRemoving -= SymbolsSharingManager_OnLinksGroupRemoving;
        }

        /// <summary>
        /// Error event handler from Symbol library
        /// </summary>
        /// <param name="Error">Error code</param>
        /// <param name="Message">Message</param>
        private void SymbolSharingManager_OnError(ErrorCodes Error, string Message)
        {

        }

        /// <summary>
        /// Link Added to modules
        /// </summary>
        /// <param name="Obj">Sender</param>
        /// <param name="LinkInfo">LinkInfo</param>
        private void SymbolSharingManager_OnLinkAdded(object Obj, ISymbolsLink LinkInfo)
        {
            
        }
        /// <summary>
        /// GC collection after removing SymbolBrick
        /// </summary>
        /// <param name="Obj">Sender</param>
        /// <param name="LinkInfo">LinkInfo</param>
        private void SymbolsSharingManager_OnLinkRemoved(object Obj, ISymbolsLink LinkInfo)
        {
            //To release objects
            GC.Collect();
        }

        /// <summary>
        /// Link Removed from Modules
        /// </summary>
        /// <param name="Obj">Sender</param>
        /// <param name="LinkInfo">LinkInfo</param>
        private void SymbolSharingManager_OnLinkRemoving(object Obj, ISymbolsLink LinkInfo)
        {


        }

        /// <summary>
        /// Restore Sharing content completed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void SymbolsSharingManager_OnRestoreSharingContentCompleted(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Save Sharing content completed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void SymbolsSharingManager_OnSaveSharingContentCompleted(object sender, EventArgs e)
        {
                
        }

        #region IDisposable Members

        /// <summary>
        /// Destructor
        /// </summary>
        ~SymbolBrickManager()
        {
            Dispose();
        }
 
        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            // There is no guard against a second call, but removing handlers that are already
            // removed does nothing.
            UnRegisterSymbolEvents();
        }
        #endregion
    }
}
