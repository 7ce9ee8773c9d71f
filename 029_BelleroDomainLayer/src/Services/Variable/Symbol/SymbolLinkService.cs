/*
 * Imports a symbol file exported from a controller project into the application's variable model,
 * and answers questions about which symbol file formats an equipment accepts. AddLink checks the
 * folder limit and folder name, then calls CreateLink. CreateLink opens the file through a link
 * factory from the shared symbol-sharing manager and builds the link. It then fills a type folder
 * with the file's data types before it fills a same-named symbol folder with its variables. During
 * variable creation, the address helpers turn each symbol's located, unlocated or indexed address
 * into a device address string. State is shared across calls: TheLink and linkFactory live only
 * for one import, and _factory must be set by AddLink before CreateLink parses anything.
 * SymbolEquipmentFilePathList collects the AGLink paths that CreateLink records and that Generate
 * later copies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.SymbolLink;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Services.Symbol;
using Bellero.DomainLayer.Services.Variable.ImportExport;
using Bellero.DomainLayer.Symbol;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using JaldeMex.SymbolSharing;

namespace Bellero.DomainLayer.Services.Variable.Symbol
{
    using Symbol = JaldeMex.SymbolSharing.Symbol;
    using ValidationHelper = Bellero.Infrastructure.Helpers.ValidationHelper;

    /// <summary>
    /// Semantic Import of the symbol support library
    /// </summary>
    [CoverageExclude]
    internal class SymbolLinkService : CoreServiceBase, ISymbolLinkService
    {
        #region Private Fields

        /// <summary>
        /// the app name format string
        /// </summary>
        private const string _apFormatStringConstant = "EM092";

        /// <summary>
        /// the Xvm Factory name format string
        /// </summary>
        private const string _xvmFormatStringConstant = "ES010_1";

        /// <summary>
        /// Constant for closing Square Bracket
        /// </summary>
        private const char ClosingSquareBracket = ']';

        /// <summary>
        /// Dot Operator constant
        /// </summary>
        private const string dotOperator = ".";

        /// <summary>
        /// The double quotes
        /// </summary>
        private const string doubleQuotes = "\"";

        /// <summary>
        /// Constant for ElbeVia expert
        /// </summary>
        private const string ElbeViaExpertConstant = "ElbeVia Control Expert";

        /// <summary>
        /// English culture constant
        /// </summary>
        private const string ENGLISH_CULTURE = "en";

        /// <summary>
        /// Constant for Opening Square Bracket
        /// </summary>
        private const char OpeningSquareBracket = '[';

        /// <summary>
        /// Pipe constant
        /// </summary>
        private const string PIPE = "|";

        /// <summary>
        /// Unity Pro constant
        /// </summary>
        private const string UnityProConstant = "Unity-Pro";

        /// <summary>
        /// The name driven format
        /// </summary>
        private const string NameDrivenFormatConstant = "ES021_1";

        /// <summary>
        /// Dot Seperator constant
        /// </summary>
        private const char dotSeparator = '.';

        /// <summary>
        /// Constant value *
        /// </summary>
        private const string starConstant = "*";

        /// <summary>
        /// Standard Library Factory.
        /// </summary>
        private SymbolLinkVariableFactory _factory;

        /// <summary>
        /// Flag whether nested unlocated variables exist.
        /// </summary>
        private bool _nestedUnlocatedVariablesFound;

        /// <summary>
        /// Flag whether this object has been disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The link factory
        /// </summary>
        private LinkFactory linkFactory;

        /// <summary>
        /// driver Service
        /// </summary>
        private IDriverService mdriverService;

        /// <summary>
        /// udt Service
        /// </summary>
        private IVariableTypeService mudtService;

        /// <summary>
        /// The variable service
        /// </summary>
        private IVariableService mvariableService;

        /// <summary>
        /// The current import
        /// </summary>
        private ISymbolsLink TheLink = null;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolLinkService"/> class
        /// </summary>
        public SymbolLinkService()
            : this(DomainServiceLocator.Default.Resolve<IVariableService>(), DomainServiceLocator.Default.Resolve<IVariableTypeService>(), DomainServiceLocator.Default.Resolve<IDriverService>())
        {
        }

        #endregion Public Constructors

        #region Private Constructors

        /// <summary>
        /// the Symbol Variables Skipped List when the variable name validation fails
        /// </summary>
        private List<string> _symbolVariablesSkipped = new List<string>();

        /// <summary>
        /// the xsy extension
        /// </summary>
        private string xsyExtension = ".xsy";

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolLinkService"/> class
        /// </summary>
        /// <param name="variableService"> The variable Service
        /// </param>
        /// <param name="udtService">The udt Service</param>
        /// <param name="driverService">The driver service</param>
        public SymbolLinkService(IVariableService variableService, IVariableTypeService udtService, IDriverService driverService)
        {
            // Service references are stored before the symbol manager is initialised, so every
            // later import and lookup goes through these three instances.
            mvariableService = variableService;
            mdriverService = driverService;
            mudtService = udtService;
            // The shared SymbolBrickManager singleton is initialised on every construction, before
            // any link factory is requested from the symbols sharing manager.
            SymbolBrickManager.Instance.Initialize();
            // Registration of the SymbolImportVariable validator runs on a background task, so it
            // may not have been published yet when the constructor returns.
            UpdateValidationFunctions();
            // The map starts empty. CreateLink adds one AGLink path per equipment when the
            // IsSiemensTIA flag is set, RemoveFolderFromList removes entries, and Generate reads
            // it.
            SymbolEquipmentFilePathList = new Dictionary<IEquipment, string>();
        }

        /// <summary>
        /// Gets the service type
        /// </summary>
        internal override ServiceType ServiceType
        {
            get
            {
                return ServiceType.SymbolLinkService;
            }
        }

        #endregion Private Constructors

        #region Public Methods

        /// <summary>
        /// The finalizer passes false, so Dispose skips DisposeLink and leaves TheLink in the
        /// shared link list, but it still disposes any linkFactory that is held.
        /// </summary>
        ~SymbolLinkService()
        {
            this.Dispose(false);
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the the list of equipment names and their corresponding
        /// file paths
        /// </summary>
        public Dictionary<IEquipment, string> SymbolEquipmentFilePathList
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Add link static method
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="equipmentName">Equipment Name</param> 
        /// <param name="fileInfo">File information</param>
        /// <param name="password">the file password</param>
        /// <returns>Operation Success
        /// </returns>
        public bool AddLink(string fileName, string equipmentName, ISymbolFileInformation fileInfo, string password = null)
        {
            // A fresh variable factory is created for every AddLink call. CreateLink's type
            // parsing, structure and array creation all write through _factory, so CreateLink
            // depends on this assignment having happened first.
            this._factory = new SymbolLinkVariableFactory(this.mvariableService, this.mudtService);
            //To check if variable count exceeds
            if (!this.mvariableService.VariableApplicationLimit.CanAddFolder(1))
            {
                // The limit check asks for room for exactly one new folder. On refusal it records
                // the limit information and returns before the file is opened or any folder is
                // created.
                this.mvariableService.VariableApplicationLimit.CreateVariableFolderMaxLimitInfo();
                return false;
            }

            //To check if the symbol folder already exists
            if (this.mvariableService.QueryProvider.FindFolderByName(equipmentName) != null)
            {
                // An existing folder named after the equipment blocks the import. The
                // INVALID_SYMBOL_FOLDER error is published and nothing is created.
                List<IFeedbackItem> feedback = new List<IFeedbackItem>
                {
                    this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "INVALID_SYMBOL_FOLDER"), "SymbolLink")
                };

                //Raise warning message
                EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, feedback)));
                return false;
            }

            // Both lists are filled by CreateLink while it parses. They are reported only after a
            // successful import, as information rather than as errors.
            List<string> ignoredVariables = new List<string>();
            List<string> ignoredTypes = new List<string>();
            // The service passes itself as the helper. A non-null result always means failure, and
            // null means success.
            List<IFeedbackItem> feedBack = this.CreateLink(fileName, this, equipmentName, fileInfo, ignoredVariables, ignoredTypes, password);
            if (feedBack != null) //Feedback will be error message
            {
                //Remove folder if exist for particular equipment
                if (this.mdriverService.GetEquipmentBasedOnName(equipmentName) != null)
                {
                    // Rollback of a partial import: the variable folder named after the equipment,
                    // its direct symbol subfolders, and the type folder of the same name are
                    // removed.
                    IVariableFolder folder = this.mvariableService.FindFolderByName(equipmentName);
                    if (folder != null)
                    {
                        List<int> folderList = new List<int>() { folder.ID };
                        // RemoveLink takes folder IDs, not equipment IDs, so the single ID of the
                        // found folder is wrapped in a list.
                        this.RemoveLink(folderList);
                        // The type folder was created by AddVarTypeFolder in CreateLink under the
                        // same name as the variable folder, so it is removed by that name.
                        this.mudtService.RemoveFolderByName(folder.Name);
                    }

                    // The failure feedback is published only when the equipment lookup succeeds.
                    // If no equipment has this name, AddLink returns false without publishing it.
                    EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, feedBack)));
                }

                return false;
            }

            // Ignored names are joined with commas. For example, types T1 and T2 give the
            // parameter "T1,T2".
            if (ignoredTypes.Any())
            {
                this.CreateFeedbackInformation("INFO_VARIABLES_TYPE_NOTIMPORTED", string.Join(",", ignoredTypes));
            }

            if (ignoredVariables.Any())
            {
                //// To Check if the variables are ignored
                this.CreateFeedbackInformation("INFO_VARIABLES_NOTIMPORTED", string.Join(",", ignoredVariables));
            }

            return true;
        }
        /// <summary>
        /// The generate
        /// </summary>
        /// <param name="outputPath">Output path</param>
        public void Generate(string outputPath)
        {
            // Each entry pairs an equipment with the AGLink path recorded during import. Only the
            // directory of that path is used as the copy source.
            foreach (var agLink in SymbolEquipmentFilePathList)
            {
                // Get the source Directory
                string AGLinkFilePath = Path.GetDirectoryName(agLink.Value);

                string equipFileName;

                // A non-empty SL_ExternalFileName on the equipment checksum values sets the
                // destination file name. Otherwise the equipment name plus ".AGLink" is used, so
                // equipment PLC1 gives PLC1.AGLink.
                if (!string.IsNullOrEmpty(agLink.Key.ChecksumValues.SL_ExternalFileName))
                {
                    equipFileName = agLink.Key.ChecksumValues.SL_ExternalFileName;
                }
                else
                {
                    equipFileName = agLink.Key.Name + ".AGLink";
                }

                // The same source file is copied twice, once under the simulation path and once
                // under the transfer path. Copy errors are not caught here.
                this.GenerateAgFile(equipFileName, AGLinkFilePath, agLink, this.AppEnvironmentService.CurrentSimulationPath);
                this.GenerateAgFile(equipFileName, AGLinkFilePath, agLink, this.AppEnvironmentService.CurrentTransferPath);
            }
        }
        /// <summary>
        /// Gets the supported symbol format
        /// </summary>
        /// <param name="equipment">The equipment</param>
        /// <returns>Supported symbol format</returns>
        public IEnumerable<ISymbolFileInformation> GetSupportedSymbolFormat(IEquipment equipment)
        {
            // With a null equipment, nothing is looked up and the returned collection is empty.
            string specificName = null;
            ObservableCollection<string> validExtensions = new ObservableCollection<string>();
            ObservableCollection<ISymbolFileInformation> supportedFileFormat = new ObservableCollection<ISymbolFileInformation>();

            if (equipment != null)
            {
                // piecehal splitting of symbol extensions
                specificName = SymbolLinkHelper.GetEquipmentNameForConfig(equipment);

                if (!string.IsNullOrEmpty(specificName))
                {
                    // The config string is a semicolon-separated list of entries, and only the
                    // text before the first pipe of each entry is kept. For example, "Text
                    // A|*.a;Text B|*.b" yields "Text A" and "Text B".
                    string[] delimitedExtensions = specificName.Split(';');

                    if (delimitedExtensions.Any())
                    {
                        foreach (string delimitedExtension in delimitedExtensions)
                        {
                            // Each entry must contain a pipe. Without one, IndexOf returns -1 and
                            // Substring throws ArgumentOutOfRangeException.
                            string validExtension = delimitedExtension.Substring(0, delimitedExtension.IndexOf('|'));
                            validExtensions.Add(validExtension);
                        }
                    }
                }

                // Every file-support entry of every registered format is tested. It needs three
                // things: an owner ID in the IsFileSupported list, a non-empty config string, and
                // its open-filter text among the kept entry texts.
                foreach (LinkFormat aLinkFormat in SymbolsSharingManager.ListOfSupportedFormat)
                {
                    if (aLinkFormat.ListOfFileSupportInformation != null)
                    {
                        foreach (var supportInfo in aLinkFormat.ListOfFileSupportInformation)
                        {
                            if (this.IsFileSupported(supportInfo.Owner) && !string.IsNullOrEmpty(specificName) && validExtensions.Contains(supportInfo.FileOpenFilterText.ToString()))
                            {
                                this.AddSupportedFileFormat(supportedFileFormat, supportInfo);
                                // For ES010_1 a second entry is added whose English filter text
                                // replaces "Unity-Pro" with "ElbeVia Control Expert", so both
                                // names appear in the list.
                                GetElbeviaSupportFormat(supportInfo, supportedFileFormat);
                            }
                        }
                    }
                }
            }

            // The result is an ObservableCollection returned as IEnumerable. Callers get the
            // English-culture filter texts built by AddSupportedFileFormat.
            return supportedFileFormat;
        }
        /// <summary>
        /// Get Symbol Container list
        /// </summary>
        /// <param name="lnkFactory">Link Factory</param>
        /// <returns>List Of container List</returns>
        public List<string> GetSymbolContainerList(LinkFactory lnkFactory)
        {
            List<string> symbolContainers = new List<string>();

            // Container names are returned in the factory's order. Only the one named exactly
            // "AllPLC" is left out, using a case-sensitive comparison.
            foreach (SymbolsContainerIdentifier container in lnkFactory.AvailableSymbolContainer)
            {
                string name = container.Name;

                if (!name.Equals("AllPLC"))
                {
                    symbolContainers.Add(name);
                }
            }

            return symbolContainers;
        }

        /// <summary>
        /// Checks if file is Encrypted
        /// </summary>
        /// <param name="fileName">File Name</param>
        /// <param name="fileInformation">File Information</param>
        /// <returns>File Encrypted Value</returns>
        public bool IsSymbolFileEncrypted(string fileName, ISymbolFileInformation fileInformation)
        {
            // This replaces the linkFactory field. SelectSymbolContainer later uses whichever
            // factory the field holds.
            linkFactory = SymbolsSharingManager.GetNewLinkFactory();

            // find the selected format
            string extensionFilter = "*" + Path.GetExtension(fileName);
            foreach (FileSupportInformation supportingFormat in linkFactory.FormatSelectionOpenFilters)
            {
                if (string.Compare(supportingFormat.FileExtension, extensionFilter, StringComparison.OrdinalIgnoreCase) == 0 && fileInformation.FileExtensionIndex == supportingFormat.FileExtensionIndex)
                {
                    break;
                }
            }

            // The format is chosen by the owner ID of the supplied file information, and generic
            // formats are switched off before the connection status is read.
            linkFactory.SelectLinkFormat(fileInformation.Owner.ID);
            linkFactory.AllowGenericFormats = false;

            // The result is false only when the connection reports NeedCredentials. Any other
            // status, or a format that needs no connection, gives true.
            if (linkFactory.NeedToDefineConnection)
            {
                linkFactory.Connection.IdentifierName = fileName;

                if (linkFactory.Connection.Status == ConnectionStatus.NeedCredentials)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Raisen Complex Variable Feedback Warning
        /// </summary>
        public void RaisenComplexVariableFeedbackWarning()
        {
            // Setting this flag makes CreateLink store SL_USESCOMPLEXTYPE as 1 for
            // _xvmFormatStringConstant links. A warning is published on every call, so one import
            // can publish it several times.
            _nestedUnlocatedVariablesFound = true;
            var feedBack = new List<IFeedbackItem>
            {
                this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, "NESTED_UNLOCATED_VARIABLE_INFO"), "SymbolLink")
            };
            //Raise warning message
            EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, feedBack)));
        }

        /// <summary>
        /// Remove folder from symbol list
        /// </summary>
        /// <param name="folderName">folder name </param>
        public void RemoveFolderFromList(string folderName)
        {
            //To Check if the equipment exist for passed folder name
            IEquipment equipment = this.mdriverService.GetEquipmentBasedOnName(folderName);
            if (equipment != null)
            {
                // Only equipment whose InternalName is SiemensTIAEquipment is removed from the
                // map, matching the only kind that CreateLink adds to it.
                if (equipment.InternalName == "SiemensTIAEquipment")
                {
                    //Removes the equipment name from the symbollist
                    this.SymbolEquipmentFilePathList.Remove(equipment);
                }
            }
        }

        /// <summary>
        /// Removes the Link
        /// </summary>
        /// <param name="equipments">List of Equipment Ids</param>
        /// <returns>the success flag</returns>
        public bool RemoveLink(IEnumerable<int> equipments)
        {
            bool succeeded = false;

            List<int> folderIdsToRemove = new List<int>();

            // Remove the variables built by the import.
            foreach (var name in equipments)
            {
                // The ID is taken only if the folder exists and is a symbol folder. Otherwise id
                // stays null and the equipment adds nothing.
                int? id = this.mvariableService.Folders.FirstOrDefault(x => x.ID == name && x.IsSymbolFolder)?.ID;

                if (id.HasValue)
                {
                    folderIdsToRemove.Add(id.Value);
                }

                // Only folders whose ParentId equals the found ID are collected, which means
                // direct symbol subfolders. Deeper levels are not gathered by this loop.
                foreach (var item in this.mvariableService.Folders)
                {
                    if (item.ParentId == id && item.IsSymbolFolder)
                    {
                        folderIdsToRemove.Add(item.ID);
                    }
                }
            }

            // All collected IDs are removed in one call after the loop, so the Folders collection
            // is not changed while it is being enumerated.
            this.mvariableService.RemoveFolders(folderIdsToRemove);
            // The whole group that TheLink belongs to is cleared from the shared link list, not
            // just this one link.
            SymbolsSharingManager.LinkList.Clear(SymbolsSharingManager.LinkList.GroupOf(TheLink));

            return succeeded;
        }

        /// <summary>
        /// Selecting Symbol Container
        /// </summary>
        /// <param name="selectedContainer">Selected Container</param>
        public void SelectSymbolContainer(string selectedContainer)
        {
            // This relies on the linkFactory field being non-null. CreateLink sets it to null once
            // the link has been created, and IsSymbolFileEncrypted leaves a factory in place.
            SymbolsContainerIdentifier sbl = linkFactory.AvailableSymbolContainer.FindByIdentifier(selectedContainer);
            linkFactory.SelectSymbolsContainer(sbl);
        }

        /// <summary>
        /// Validates if the symbol format is valid
        /// </summary>
        /// <param name="equipment">the equipment</param>
        /// <param name="fileInfo">the file information</param>
        /// <returns>If Valid Symbol format</returns>
        public bool ValidateSymbolFormat(IEquipment equipment, ISymbolFileInformation fileInfo)
        {
            // A missing file information is treated as an unsupported format.
            if (fileInfo == null)
            {
                return false;
            }

            // Unlike GetSupportedSymbolFormat, each whole config entry, including its pipe part,
            // is compared case-insensitively with DisplayExtension. For example, entry "Text|*.ab"
            // matches "text|*.AB".
            string specificName = SymbolLinkHelper.GetEquipmentNameForConfig(equipment);
            if (specificName != null)
            {
                var extensions = specificName.Split(';');
                if (extensions != null && extensions.Length > 0)
                {
                    foreach (var ext in extensions)
                    {
                        if (ext.Equals(fileInfo.DisplayExtension, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            else
            {
                // An equipment with no config string accepts no format.
                return false;
            }
        }

        /// <summary>
        /// creates the link
        /// </summary>
        /// <param name="fileName">the file name</param>
        /// <param name="helper">the helper</param> 
        /// <param name="linkSource">the link source</param>
        /// <param name="fileInformation">the file information</param>
        /// <param name="ignoredVariables">for feedback message</param>
        /// <param name="ignoredTypes">Ignored Types</param>
        /// <param name="password">the password</param>
        /// <returns>controllable mode</returns>
        internal List<IFeedbackItem> CreateLink(string fileName, ISymbolLinkService helper, string linkSource, ISymbolFileInformation fileInformation, List<string> ignoredVariables, List<string> ignoredTypes, string password = null)
        {
            // The nested-variable flag is reset for each import, because it is read near the end
            // of this method to write SL_USESCOMPLEXTYPE.
            _nestedUnlocatedVariablesFound = false;
            // A new factory is created for this import. It is disposed and nulled once the link
            // exists, and any factory left by a previous call is simply replaced.
            linkFactory = SymbolsSharingManager.GetNewLinkFactory();

            //To check if equipement is Siemens TIA
            IEquipment equipment = this.mdriverService.GetEquipmentBasedOnName(linkSource);
            // This flag switches on three behaviours: a looser extension match in
            // FindSymbolFormat, the container-list event, and AGLink path recording. A missing
            // equipment gives false.
            bool IsSiemensTIA = equipment?.InternalName == "SiemensTIAEquipment";

            // find the selected format
            string extensionFilter = "*" + Path.GetExtension(fileName);
            // The filter is "*" plus the file's extension, for example "*.xsy" for "plant.xsy". No
            // matching filter means the not-supported feedback is returned before any event is
            // published.
            if (!this.FindSymbolFormat(fileInformation, IsSiemensTIA, extensionFilter))
            {
                return this.GetSymbolNotImportedInfo();
            }

            // The format is selected by owner ID only after the extension check passed, so the
            // selected format matches the file the caller chose.
            linkFactory.SelectLinkFormat(fileInformation.Owner.ID);
            linkFactory.AllowGenericFormats = false;

            // Formats that need no connection cannot be imported here. They fall through to the
            // not-supported feedback in the else branch.
            if (linkFactory.NeedToDefineConnection)
            {
                linkFactory.Connection.IdentifierName = fileName;

                // check if there is a password for the current link
                if (linkFactory.Connection.Status == ConnectionStatus.NeedCredentials)
                {
                    if (!string.IsNullOrEmpty(password))
                    {
                        // The password goes into the first connection parameter. A protected file
                        // without a password is rejected before VariableImportBegin is published.
                        linkFactory.Connection.Parameters[0].Value = password.ToString();
                    }
                    else
                    {
                        return this.GetSymbolNotImportedInfo();
                    }
                }

                try
                {
                    // Every path after this point reaches the finally block, so
                    // VariableImportComplete is always published after this begin event.
                    EventPublisher.Publish(new VariableImportBegin());

                    if (IsSiemensTIA)
                    {
                        // The container list is published before CreatesTheLink, while linkFactory
                        // still holds the available containers that SelectSymbolContainer looks
                        // up.
                        EventPublisher.Publish(new SymbolContainerListAddEvent(this.GetSymbolContainerList(linkFactory)));
                    }

                    // TheLink is shared with the address helpers, which read its Format and
                    // DataTypes while variables are being created.
                    this.TheLink = linkFactory.CreatesTheLink(null, null);

                    if (this.TheLink == null)
                    {
                        return this.GetSymbolNotImportedInfo();
                    }

                    // A link whose source is uncompiled gets its own error key instead of the
                    // generic not-supported message.
                    if (this.TheLink.SymbolsLinkSourceApplicativeStatus == SymbolsLinkSourceApplicativeStatus.Uncompiled)
                    {
                        List<IFeedbackItem> feedBack = new List<IFeedbackItem>
                        {
                            this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "INFO_SYMBOLFILE_NOTSUPPORTED_UNCOMPILED"), "SymbolLink")
                        };

                        return feedBack;
                    }

                    if (IsSiemensTIA)
                    {
                        // Check if Reason for Generation is Valid
                        string isBlockFileValid = this.TheLink.SpecificLinkProperties.GetIdentificationProperties("FileNotGeneratedReason");

                        // With IsSiemensTIA set, only the exact value FileGenerated lets the
                        // import continue. A missing property or any other value returns the
                        // not-supported feedback.
                        if (isBlockFileValid != null && isBlockFileValid.Equals("FileGenerated", StringComparison.CurrentCulture))
                        {
                            // Get the equipment
                            IEquipment iequipment = this.mdriverService.GetEquipmentBasedOnName(linkSource);
                            if (iequipment != null)
                            {
                                // The first AGLink path recorded for an equipment is kept, and
                                // later imports for the same equipment do not replace it.
                                if (!this.SymbolEquipmentFilePathList.ContainsKey(iequipment))
                                {
                                    string agLinkFile = this.TheLink.SpecificLinkProperties.GetIdentificationProperties("AGLinkFile");
                                    if (!String.IsNullOrEmpty(agLinkFile))
                                    {
                                        this.SymbolEquipmentFilePathList.Add(iequipment, agLinkFile);
                                    }
                                }
                            }
                        }
                        else
                        {
                            return this.GetSymbolNotImportedInfo();
                        }
                    }

                    if (this.TheLink == null)
                    {
                        if (!String.IsNullOrEmpty(password))
                        {
                            List<IFeedbackItem> feedBack = new List<IFeedbackItem>
                            {
                                this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "INVALID_PASSWORD"), "SymbolLink")
                            };

                            return feedBack;
                        }
                        else
                        {
                            return this.GetSymbolNotImportedInfo();
                        }
                    }

                    // Automatic update mode is set before parsing, while the link is still
                    // registered in the shared link list.
                    this.TheLink.UpdateMode = SymbolsLinkUpdateMode.AUTOMATIC;

                    // The factory is no longer needed once the link exists, so it is disposed here
                    // rather than at the end.
                    linkFactory.Dispose();
                    linkFactory = null;
                    // Skipped-name tracking starts empty for this import.
                    // AttachedGroup_OnElementAdded fills it with duplicate variable names.
                    this._symbolVariablesSkipped.Clear();

                    // Check for Reserved/Keyword
                    if (ValidationHelper.NameValidation(linkSource))
                    {
                        // A true result from NameValidation rejects the source name before any
                        // folder is created.
                        List<IFeedbackItem> feedBack = new List<IFeedbackItem>
                        {
                            this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "INVALID_NAME_SYMBOL_LINK_ERROR"), "SymbolLink")
                        };

                        return feedBack;
                    }

                    // The type folder is created at root level (parent 0) under the source name,
                    // and all imported data types are placed in it.
                    IVarTypeFolder folder = mudtService.AddVarTypeFolder(linkSource, 0);

                    // A blank source gives folder ID 0, so variables would be created at root
                    // level.
                    var folderId = this.CreateSymbolFolder(linkSource);

                    var varFolder = this.mvariableService.Folders.FirstOrDefault(x => x.ID == folderId);

                    if (varFolder != null)
                    {
                        //Set the folder link properties
                        varFolder.IsEncrypted = !string.IsNullOrWhiteSpace(password);
                        // The folder keeps the source name and file name. IsEncrypted is true
                        // whenever a non-blank password was supplied.
                        varFolder.SourceName = linkSource;
                        varFolder.FileName = fileName;
                    }

                    // Types are built before variables, because structure, array and function
                    // block variables need their type to exist when IsVariableTypeExist is
                    // checked.
                    this.ParseSymbolDataType(this.TheLink, folder.ID, ignoredTypes);
                    this.ParseSymbolVariable(this.TheLink, folderId, ignoredVariables);

                    // Names skipped as duplicates are validated now. This must happen before the
                    // finally block clears the list.
                    this.UpdateSkippedVariablesList();

                    // This step runs after ParseSymbolVariable because the nested-variable flag is
                    // only set while variable addresses are computed.
                    if (this.TheLink.Format.ID == _xvmFormatStringConstant)
                    {
                        List<string> identificationProperties = this.TheLink.SpecificLinkProperties.GetListOfIdentificationProperties();
                        Dictionary<string, string> propertiesToUpdate = new Dictionary<string, string>();

                        foreach (string propertyName in identificationProperties)
                        {
                            propertiesToUpdate.Add(propertyName, this.TheLink.SpecificLinkProperties.GetIdentificationProperties(propertyName));
                        }

                        // The flag is stored as "1" or "0", because Convert.ToInt32 maps true to 1
                        // and false to 0.
                        propertiesToUpdate.Add("SL_USESCOMPLEXTYPE", Convert.ToInt32(_nestedUnlocatedVariablesFound).ToString(CultureInfo.CurrentCulture));

                        if (propertiesToUpdate.Count > 0)
                        {
                            // All identification properties plus SL_USESCOMPLEXTYPE are written to
                            // the equipment named by the source.
                            this.mdriverService.UpdateEquipmentChecksumProperties(this.mdriverService.GetEquipmentBasedOnName(linkSource), propertiesToUpdate);
                        }
                    }
                }
                catch
                {
                    // Any exception during import, including the one thrown by CanCreateVariable,
                    // is reduced to the generic not-supported feedback. Folders already created
                    // are left for AddLink's rollback.
                    return this.GetSymbolNotImportedInfo();
                }
                finally
                {
                    // In every outcome the skipped list is cleared, the completion event is
                    // published, and TheLink is removed from the shared link list and set to null.
                    this._symbolVariablesSkipped.Clear();
                    EventPublisher.Publish(new VariableImportComplete());
                    this.DisposeLink();
                }
            }
            else
            {
                return this.GetSymbolNotImportedInfo();
            }

            // A null result is the success signal that AddLink checks for.
            return null;
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// creates the feedback item
        /// </summary>
        /// <param name="error">the error</param>
        /// <param name="propertyName">the property name</param>
        /// <param name="parameter">the parameter</param>
        /// <returns>variable feedback item</returns>
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            // The parameter array is not used, and the line and column of the feedback are always
            // 0.
            return new VariableFeedbackItem(error, 0, 0, propertyName);
        }

        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Indicates whether to release the managed resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // A second call does nothing here, because disposed is already set. TheLink is
            // released only on an explicit dispose, while any held linkFactory is disposed in both
            // cases.
            if (!this.disposed)
            {
                if (disposing && this.TheLink != null)
                {
                    this.DisposeLink();
                }

                this.disposed = true;

                this.linkFactory?.Dispose();
            }

            base.Dispose(true);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Gets Device Address for children
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <param name="variable">the variable</param>
        /// <param name="addressname">the address name</param>
        /// <param name="childName">the child name</param>
        /// <returns>device Address For Child</returns>
        private static string GetDeviceAddressForChildElements(Symbol symbol, IVariable variable, string addressname, string childName)
        {
            // The symbol's full name is used as a regular expression pattern, not as literal text,
            // and every match in the parent path is replaced by the unlocated address name.
            if (variable.VariableParent.Contains(symbol.FullName))
            {
                Regex r = new Regex(symbol.FullName);
                string name = r.Replace(variable.VariableParent, symbol.Address.UnlocatedAddress.Name);
                // For example, FullName "Tank", parent "Tank.Sub" and unlocated name "Plc.Tank1"
                // give "Plc.Tank1.Sub". Source "Plc" is present, so its length plus one characters
                // are cut, leaving "Tank1.Sub".
                if (!string.IsNullOrEmpty(variable.Source) && name.Contains(variable.Source))
                {
                    name = name.Substring(variable.Source.Length + 1);
                }

                // The child part is appended as passed, usually with its leading dot. Child
                // ".Level" turns "Tank1.Sub" into "Tank1.Sub.Level".
                addressname = name + childName;
            }
            else
            {
                // When the parent path does not contain the symbol's full name, the variable's own
                // name becomes the address and the incoming addressname is discarded.
                addressname = variable.Name;
            }

            return addressname;
        }

        /// <summary>
        /// Get Elbevia support format
        /// </summary>
        /// <param name="supportInfo">the support information</param>
        /// <param name="supportedFileFormat">the supported file format</param>
        private static void GetElbeviaSupportFormat(FileSupportInformation supportInfo, ObservableCollection<ISymbolFileInformation> supportedFileFormat)
        {
            // The added entry keeps the original extension and index. Only the display text
            // differs, and its pipe-joined form is the new text plus the extension.
            if (supportInfo.Owner.ID.Equals(_xvmFormatStringConstant, StringComparison.CurrentCulture))
            {
                string openFilterText = supportInfo.FileOpenFilterText.ToString(ENGLISH_CULTURE, false).Replace(UnityProConstant, ElbeViaExpertConstant);
                supportedFileFormat.Add(new SymbolFileInformation(supportInfo.FileExtension, supportInfo.FileExtensionIndex, openFilterText, supportInfo.Owner, openFilterText + PIPE + supportInfo.FileExtension));
            }
        }

        /// <summary>
        /// Returns the symbol address name
        /// </summary>
        /// <param name="symbol"> Symbol object</param>
        /// <returns>Symbol address</returns>
        private static string GetSymbolAddressName(Symbol symbol)
        {
            // A name containing a colon is kept whole and gets a dot appended, for example "M:10"
            // becomes "M:10.".
            if (symbol.Address.UnlocatedAddress.Name.Contains(':'))
            {
                return symbol.Address.UnlocatedAddress.Name + dotSeparator;
            }
            else
            {
                // Otherwise the name is cut after its last dot, so "A.B.C" gives "A.B.". A name
                // without a dot gives an empty prefix.
                return symbol.Address.UnlocatedAddress.Name.Substring(0, symbol.Address.UnlocatedAddress.Name.LastIndexOf(dotSeparator) + 1);
            }
        }

        /// <summary>
        /// the add structure element
        /// </summary>
        /// <param name="folderId">the folder identifier</param>
        /// <param name="fields">the fields information</param>
        /// <param name="structureType">the structure type</param>
        /// <param name="ignoredTypes">Ignored Types</param>
        private void AddStructElement(int folderId, FieldList fields, IList<ImportExportVariableType> structureType, List<string> ignoredTypes)
        {
            // Each field becomes one element of the structure list, and fields of unknown basic
            // type are not added to it.
            foreach (Field field in fields)
            {
                string variableType;
                if (field.AttachedType != null)
                {
                    // Fields with an attached type refer to an imported type, so the type folder's
                    // full name is put before the type name.
                    variableType = mudtService.GetFullName(folderId, true) + field.AttachedType.Name;
                    structureType.Add(_factory.CreateStructureElement(field.Name, variableType, folderId, field.StringLength, field.FullName));
                }
                else
                {
                    VariableTypes typeFromSymbolDataTypeKind = SymbolTypeManager.GetTypeFromSymbolDataTypeKind(field.DataTypeKind, field.UserVisibleTypeName);
                    if (typeFromSymbolDataTypeKind != VariableTypes.Unknown)
                    {
                        variableType = typeFromSymbolDataTypeKind.ToString();
                        structureType.Add(_factory.CreateStructureElement(field.Name, variableType, folderId, field.StringLength, field.FullName));
                    }
                    else
                    {
                        // A field is reported by its full name, or by its plain name when the full
                        // name is empty.
                        ignoredTypes.Add(!string.IsNullOrEmpty(field.FullName) ? field.FullName : field.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the supported file format
        /// </summary>
        /// <param name="supportedFileFormat">the supported file format</param>
        /// <param name="supportInfo">the support information</param>
        private void AddSupportedFileFormat(ObservableCollection<ISymbolFileInformation> supportedFileFormat, FileSupportInformation supportInfo)
        {
            // The English text is shown, while the pipe-joined value uses the filter text's
            // default string conversion followed by the extension.
            supportedFileFormat.Add(new SymbolFileInformation(supportInfo.FileExtension, supportInfo.FileExtensionIndex, supportInfo.FileOpenFilterText.ToString(ENGLISH_CULTURE, false), supportInfo.Owner, supportInfo.FileOpenFilterText + PIPE + supportInfo.FileExtension));
        }

        /// <summary>
        /// the attached data type list on element added
        /// </summary>
        /// <param name="theList">
        /// the the list
        /// </param>
        /// <param name="element">
        /// the element
        /// </param>
        /// <param name="ignoredTypes">Ignored Types</param>
        /// <param name="folderId">
        /// the folder identifier
        /// </param>
        private void AttachedDataTypeList_OnElementAdded(DataTypeList theList, DataTypeListItem element, List<string> ignoredTypes, int folderId = 0)
        {
            // Groups are flattened recursively, and every leaf is created in the same folder ID,
            // whatever its group.
            if (element is DataTypesGroup)
            {
                foreach (object type in (element as DataTypesGroup).DataTypes)
                {
                    this.AttachedDataTypeList_OnElementAdded(theList, type as DataTypeListItem, ignoredTypes, folderId);
                }
            }
            else
            {
                // Only array, function block and structure kinds create types here. Any other kind
                // is reported as ignored under its full name, or its name when the full name is
                // null.
                switch (((DataTypeBase)element).Kind)
                {
                    case ComplexDataTypeKind.ARRAY:
                        this.CreateArrayFromSymbol(element as ArrayDataType, folderId, ignoredTypes);
                        break;

                    case ComplexDataTypeKind.FunctionBlock:
                        this.CreateFunctionBlockFromSymbol(element as FunctionBlockDataType, ignoredTypes, folderId);
                        break;

                    case ComplexDataTypeKind.STRUCTURE:
                        this.CreateStrutureFromSymbol(element as StructureDataType, ignoredTypes, folderId);
                        break;

                    default:
                        ignoredTypes.Add(element.FullName ?? element.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// the attached group on element added
        /// </summary>
        /// <param name="theList">
        /// the the list
        /// </param>
        /// <param name="element">
        /// the element
        /// </param>
        /// <param name="ignoredVariables">for feedback message</param>
        /// <param name="folderid">folder Id</param>
        /// <returns>
        /// True/False
        /// </returns>
        private bool AttachedGroup_OnElementAdded(SymbolList theList, IItemCommonProperties element, List<string> ignoredVariables, int folderid = 0)
        {
            // A false result stops the enclosing group's loop. ParseSymbolVariable ignores the
            // result, so later top-level items are still processed.
            bool continueLoop = true;

            if (element is SymbolsGroup)
            {
                // A group whose name is already used by a folder stops processing of its siblings.
                // The feedback list built here is discarded, so no message is produced.
                if (this.mvariableService.FindFolderByName((element as SymbolsGroup).Name) != null)
                {
                    _ = this.GetSymbolNotImportedInfo();
                    return false;
                }
                else
                {
                    // A symbol folder is created under the current folder, and its ID becomes the
                    // parent for the group's members.
                    var id = this.mvariableService.CreateFolder((element as SymbolsGroup).Name, folderid, true);
                    foreach (object subelement in (element as SymbolsGroup).Symbols)
                    {
                        continueLoop = this.AttachedGroup_OnElementAdded(theList, subelement as IItemCommonProperties, ignoredVariables, id);
                        if (!continueLoop)
                        {
                            break;
                        }
                    }
                }
            }
            else if (element is Symbol)
            {
                JaldeMex.SymbolSharing.Symbol theSymbol = element as JaldeMex.SymbolSharing.Symbol;

                //Check for duplicate name
                if (this.mvariableService.FindByName(theSymbol.Name, folderid) != null)
                {
                    // Duplicate names are collected for the SymbolImportVariable validation
                    // instead of being added to ignoredVariables, and processing continues.
                    this._symbolVariablesSkipped.Add(theSymbol.Name);
                    return true; // skip duplicate variable names
                }

                VariableTypes type = SymbolTypeManager.GetTypeFromSymbolDataTypeKind(theSymbol.DataTypeKind, theSymbol.UserVisibleTypeName);

                // A symbol whose type name contains POINTER and whose address uses Pointer
                // indirection is reported as ignored.
                if (theSymbol.UserVisibleTypeName.Contains("POINTER") && ((theSymbol.Address)?.Indirect == IndirectAccessMode.Pointer))
                {
                    ignoredVariables.Add(theSymbol.Name);
                    return true;
                }

                // A named basic type is resolved through its overridden basic type, which replaces
                // the first mapping.
                if (theSymbol.DataTypeKind == DataTypeKind.NamedBasicType) //// Named Basic Data Type
                {
                    type = SymbolTypeManager.GetTypeFromSymbolDataTypeKind(((NamedBasicDataType)theSymbol.AttachedType).OverridenType, theSymbol.UserVisibleTypeName);
                }

                if (type != VariableTypes.Unknown)
                {
                    // CanCreateVariable may reject unlocated symbols from .xsy files, and a
                    // rejected symbol is reported as ignored but does not stop the loop.
                    if (!this.CanCreateVariable(theSymbol))
                    {
                        ignoredVariables.Add(theSymbol.Name);
                        return true;
                    }

                    // A null result from Create ends the enclosing group's loop, because
                    // continueLoop becomes false.
                    IVariable newVariable = this.mvariableService.Create(type.ToString(), folderid, theSymbol.Name, true);
                    continueLoop = newVariable != null;

                    if (continueLoop)
                    {
                        // Source is the name of the root folder above folderid, not the immediate
                        // group folder.
                        newVariable.Source = GetFolderName(folderid);
                        // String length is set before the address. The address helpers do not read
                        // Size, but SetStringLength uses the variable type chosen by Create.
                        this.SetStringLength(theSymbol, newVariable);
                        newVariable.Address = this.GetDeviceAddress(theSymbol, newVariable);
                        this.SetComment(theSymbol, newVariable);
                    }
                }
                else if (theSymbol.DataTypeKind == DataTypeKind.ARRAY || theSymbol.DataTypeKind == DataTypeKind.Structure || theSymbol.DataTypeKind == DataTypeKind.FunctionBlock)
                {
                    // The type name stays empty when no type folder carries the root folder's
                    // name, and the existence check then receives an empty name.
                    string typeToBeAssigned = string.Empty;

                    //getting the structure folder from the datatype name to update at equipment level
                    IVarTypeFolder typeFolder = this.mudtService.GetFolderByName(GetFolderName(folderid));
                    if (typeFolder != null)
                    {
                        int idFolder = typeFolder.ID;
                        // Complex symbols get a type name of the form root name, dot, attached
                        // type name, which refers to a type built by ParseSymbolDataType.
                        typeToBeAssigned = this.GetTypeFromSymbol(theSymbol, this.mudtService, folderid);
                    }

                    // A symbol whose type was not created, for example because the type was
                    // ignored, is reported as ignored instead of failing.
                    if (!this.mudtService.IsVariableTypeExist(typeToBeAssigned, true))
                    {
                        ignoredVariables.Add(theSymbol.Name);
                        return true;
                    }

                    if (!this.CanCreateVariable(theSymbol))
                    {
                        ignoredVariables.Add(theSymbol.Name);
                        // continueLoop is still true on this path, so the rejected symbol does not
                        // stop its siblings.
                        return continueLoop;
                    }

                    IVariable newVariable = this.mvariableService.Create(typeToBeAssigned, folderid, theSymbol.Name, true);
                    continueLoop = newVariable != null;

                    if (continueLoop)
                    {
                        // Complex variables also get addresses and string lengths for every
                        // flattened child, through SetVariableProperties.
                        this.SetVariableProperties(folderid, theSymbol, newVariable);
                    }
                }
                else
                {
                    // Symbols of any other kind are reported as ignored, and processing continues.
                    ignoredVariables.Add(theSymbol.Name);
                }
            }

            return continueLoop;
        }

        /// <summary>
        /// Checks if the variable can be created
        /// </summary>
        /// <param name="symbol">symbol</param>
        /// <returns>variable creation</returns>
        private bool CanCreateVariable(Symbol symbol)
        {
            // The identifier is the file name that CreateLink set on the link's connection. A
            // missing name throws, and CreateLink's catch turns that into not-supported feedback.
            string identifierName = symbol?.AttachedToLink?.Connection?.IdentifierName;

            if (string.IsNullOrEmpty(identifierName))
            {
                throw new ArgumentNullException("Symbol Identifier Name is invalid");
            }

            // Only files whose lower-cased extension is .xsy are restricted. An unlocated symbol
            // from one needs InternalAddressing, and a missing unlocated address counts as
            // allowed.
            if (Path.GetExtension(identifierName.ToLower(CultureInfo.CurrentCulture)).Equals(xsyExtension) && !symbol.Address.IsLocated)
            {
                return symbol.Address.UnlocatedAddress?.InternalAddressing ?? true;
            }

            return true;
        }

        /// <summary>
        /// Checks the File extension
        /// </summary>
        /// <param name="fileInformation">File Information</param>
        /// <param name="theFilter">The filter</param>
        /// <returns>
        /// File Extension
        /// </returns>
        private bool CheckFileExtension(ISymbolFileInformation fileInformation, FileSupportInformation theFilter)
        {
            // Extensions must match exactly, with case. A null fileInformation matches only a
            // filter whose extension is also null.
            if (fileInformation?.FileExtension == theFilter.FileExtension)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Add Array Type from Symbol
        /// </summary>
        /// <param name="arrayDataType">the array data Type</param>
        /// <param name="folderId">the folder Identifier</param>
        /// <param name="ignoredTypes">for feedback message</param>
        private void CreateArrayFromSymbol(ArrayDataType arrayDataType, int folderId, List<string> ignoredTypes)
        {
            // The array type is named after the array data type, and its element type is chosen by
            // one of the two branches below.
            string variableTypeName = arrayDataType.Name;
            if (arrayDataType.AttachedType != null)
            {
                string arraySizeString = string.Empty;
                string variableType = arrayDataType.AttachedType.Name.ToString();
                List<IDimension> dimensionList = new List<IDimension>();

                if (arrayDataType.DataTypeKind == DataTypeKind.NamedBasicType)
                {
                    // When parsing fails, TryParse leaves the default VariableTypes value, and
                    // that value's name is used as the element type.
                    Enum.TryParse((arrayDataType.AttachedType as NamedBasicDataType)?.OverridenType.ToString().ToUpperInvariant(), out VariableTypes variabletype);
                    variableType = variabletype.ToString();
                }
                else
                {
                    // Other element types refer to an imported type, so the type folder's full
                    // name is put before the type name.
                    variableType = this.mudtService.GetFullName(folderId, true) + variableType;
                }

                foreach (ArrayDimension module in arrayDataType.Dimensions)
                {
                    // Each dimension contributes size:start. Dimensions (10,0) and (5,1) build
                    // ",10:0,5:1", and TrimStart turns that into "10:0,5:1".
                    arraySizeString += "," + module.Size + ":" + module.StartIndex;
                }

                string arraysize = arraySizeString.TrimStart(',');
                this._factory.AddArray(variableTypeName, variableType, folderId, arraysize, arrayDataType.StringLength);
            }
            else
            {
                VariableTypes typeFromSymbolDataTypeKind = SymbolTypeManager.GetTypeFromSymbolDataTypeKind(arrayDataType.DataTypeKind, arrayDataType.ElementUserVisibleTypeName);

                if (typeFromSymbolDataTypeKind != VariableTypes.Unknown)
                {
                    string arraySizeString = string.Empty;
                    List<IDimension> dimensionList = new List<IDimension>();

                    string variableType = typeFromSymbolDataTypeKind.ToString();

                    foreach (ArrayDimension module in arrayDataType.Dimensions)
                    {
                        arraySizeString += "," + module.Size + ":" + module.StartIndex;
                    }

                    string arraysize = arraySizeString.TrimStart(',');
                    this._factory.AddArray(variableTypeName, variableType, folderId, arraysize, arrayDataType.StringLength);
                }
                else
                {
                    // An array whose element kind maps to no basic type is reported as ignored,
                    // and no array type is added.
                    ignoredTypes.Add(variableTypeName);
                }
            }
        }

        /// <summary>
        /// Add Function block from Symbol
        /// </summary>
        /// <param name="structureDataType">the Structure Data Type</param>
        /// <param name="ignoredTypes">Ignored Types</param>
        /// <param name="folderId">the folder identifier</param>
        private void CreateFunctionBlockFromSymbol(FunctionBlockDataType structureDataType, List<string> ignoredTypes, int folderId)
        {
            IList<ImportExportVariableType> structureTypes = new List<ImportExportVariableType>();

            // A null function block or one without a name adds nothing and reports nothing.
            if (structureDataType != null && structureDataType.Name != null)
            {
                string name = structureDataType.Name;
                // Input, output, in-out and parameter fields are appended in that order into one
                // element list, which becomes a single structure type.
                this.AddStructElement(folderId, structureDataType.InputFields, structureTypes, ignoredTypes);
                this.AddStructElement(folderId, structureDataType.OutputFields, structureTypes, ignoredTypes);
                this.AddStructElement(folderId, structureDataType.InOutFields, structureTypes, ignoredTypes);
                this.AddStructElement(folderId, structureDataType.Parameters, structureTypes, ignoredTypes);
                this._factory.AddStructure(name, folderId, structureTypes);
            }
        }

        /// <summary>
        /// Create structure from Symbol
        /// </summary>
        /// <param name="structureDataType">Structure Data Type</param>
        /// <param name="ignoredTypes">Ignored Types</param>
        /// <param name="folderId">Folder Id</param>
        private void CreateStrutureFromSymbol(StructureDataType structureDataType, List<string> ignoredTypes, int folderId)
        {
            IList<ImportExportVariableType> structureTypes = new List<ImportExportVariableType>();
            string typeName = structureDataType.Name;
            // Each field takes one of three routes: named basic with an attached type, another
            // attached type, or a basic kind.
            foreach (Field field in structureDataType.Fields)
            {
                if (field.AttachedType != null)
                {
                    if (field.DataTypeKind == DataTypeKind.NamedBasicType) //// Local Function blocks
                    {
                        NamedBasicDataType namedBasicDataType = field.AttachedType as NamedBasicDataType;
                        VariableTypes variableType = VariableTypes.Unknown;
                        if (namedBasicDataType != null)
                        {
                            // The overridden type's name is upper-cased to match the enum member.
                            // If parsing fails, variableType stays Unknown.
                            Enum.TryParse(namedBasicDataType.OverridenType.ToString().ToUpperInvariant(), out variableType);
                        }

                        string variableTypeName = variableType.ToString();
                        // The fallback appends the field's attached type name.
                        if (variableType == VariableTypes.Unknown)
                        {
                            variableTypeName = this.mudtService.GetFullName(folderId, true) + field.AttachedType.Name;
                        }

                        // This overload receives no string length, and a null element is skipped
                        // instead of added.
                        ImportExportVariableType variableTypeElement = this._factory.CreateStructureElement(field.Name, variableTypeName, folderId, field.FullName);
                        if (variableTypeElement != null)
                        {
                            structureTypes.Add(variableTypeElement);
                        }
                    }
                    else
                    {
                        // Any other attached type is referenced by name inside the type folder.
                        ImportExportVariableType otherStructures = this._factory.CreateStructureElement(field.Name, this.mudtService.GetFullName(folderId, true) + field.AttachedType.Name, folderId, field.FullName);
                        if (otherStructures != null)
                        {
                            structureTypes.Add(otherStructures);
                        }
                    }
                }
                else
                {
                    // A named basic field without an attached type keeps the first mapping, and
                    // the overridden type is used only when the attached type is a
                    // NamedBasicDataType.
                    VariableTypes basicType = SymbolTypeManager.GetTypeFromSymbolDataTypeKind(field.DataTypeKind, field.UserVisibleTypeName);
                    if (field.DataTypeKind == DataTypeKind.NamedBasicType) //// Named Derived
                    {
                        if (field.AttachedType is NamedBasicDataType namedBasicDataType)
                        {
                            basicType = SymbolTypeManager.GetTypeFromSymbolDataTypeKind(namedBasicDataType.OverridenType, field.UserVisibleTypeName);
                        }
                    }

                    if (basicType != VariableTypes.Unknown)
                    {
                        string variableType = basicType.ToString();
                        ImportExportVariableType structureElement = this._factory.CreateStructureElement(field.Name, variableType, folderId, field.StringLength, field.FullName);
                        if (structureElement != null)
                        {
                            structureTypes.Add(structureElement);
                        }
                    }
                    else
                    {
                        // Only the field's full name is reported, with no fallback to its plain
                        // name.
                        ignoredTypes.Add(field.FullName);
                    }
                }
            }
            // The structure is added even when some or all fields were ignored, so its element
            // list may be short or empty.
            this._factory.AddStructure(typeName, folderId, structureTypes);
        }

        /// <summary>
        /// the create symbol folder
        /// </summary>
        /// <param name="linkSource">
        /// the link source
        /// </param>
        /// <returns>
        /// the folder identifier
        /// </returns>
        private int CreateSymbolFolder(string linkSource)
        {
            // A blank source returns 0, the root parent ID, instead of creating a folder.
            if (!string.IsNullOrWhiteSpace(linkSource))
            {
                return mvariableService.CreateFolder(linkSource, 0, true);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Disposes the link
        /// </summary>
        private void DisposeLink()
        {
            // The link is removed from the shared list before the field is cleared. A second call
            // finds TheLink null and only reassigns null.
            if (this.TheLink != null)
            {
                SymbolsSharingManager.LinkList.Remove(this.TheLink);
            }

            this.TheLink = null;
        }

        /// <summary>
        /// the find symbol format
        /// </summary>
        /// <param name="fileInformation">
        /// the file information
        /// </param>
        /// <param name="IsSiemensTIA">If the file format is Siemens TIA or not</param>
        /// <param name="extensionFilter">Extension filter</param>
        /// <returns>
        /// the format
        /// </returns>
        private bool FindSymbolFormat(ISymbolFileInformation fileInformation, bool IsSiemensTIA, string extensionFilter)
        {
            bool format = false;
            foreach (FileSupportInformation theFilter in linkFactory.FormatSelectionOpenFilters)
            {
                // With IsSiemensTIA set, a filter such as "*.abc*" becomes "*.abc" and matches
                // "*.abc12" by containment. Otherwise the extensions must be equal, ignoring case.
                if ((IsSiemensTIA && extensionFilter.Contains(theFilter.FileExtension.TrimEnd(starConstant[0]))) || string.Equals(theFilter.FileExtension, extensionFilter, StringComparison.OrdinalIgnoreCase))
                {
                    // A filter that matches the extension must also carry exactly the extension of
                    // the chosen file information. Otherwise the search continues.
                    if (this.CheckFileExtension(fileInformation, theFilter))
                    {
                        format = true;
                        break;
                    }
                }
            }

            return format;
        }

        /// <summary>
        /// the generate AG file
        /// </summary>
        /// <param name="equipFileName">the Equipment File name</param>
        /// <param name="fileName">the file name</param>
        /// <param name="agLink">ag Link key value pair</param>
        /// <param name="applicationPath">the applicationPath</param>
        private void GenerateAgFile(string equipFileName, string fileName, KeyValuePair<IEquipment, string> agLink, string applicationPath)
        {
            // Combine with a single element returns it unchanged, so the folder is the application
            // path plus \data\SharedBT\Comm\SiemensTIA.
            string path = Path.Combine(new string[] { applicationPath + "\\data\\SharedBT\\Comm" }) + "\\SiemensTIA";

            //// Create directory if it does not exist
            if (!Directory.Exists(path))
            {
                // The folder is created when missing, so the copy always has a destination
                // directory.
                Directory.CreateDirectory(path);
            }

            //// Copy the file and Add Equipment name to file
            string destPath = Path.Combine(path, equipFileName);
            // The source name is the recorded file name with its extension replaced by .AGLink, so
            // "dir\proj.xyz" is read as "dir\proj.AGLink". An existing destination file is
            // overwritten.
            File.Copy(Path.Combine(fileName, Path.GetFileNameWithoutExtension(agLink.Value)) + ".AGLink", destPath, true);
        }

        /// <summary>
        /// the get address for located child symbol
        /// </summary>
        /// <param name="symbol">
        /// the symbol
        /// </param>
        /// <param name="variable">
        /// the variable
        /// </param>
        /// <param name="index">index of symbol</param>
        /// <returns>
        /// the address name
        /// </returns>
        private string GetAddressForLocatedChildSymbol(Symbol symbol, IVariable variable, int index)
        {
            // Only for Derived Data types
            if (this.TheLink != null && this.TheLink.Format.ID == _apFormatStringConstant)
            {
                // Links of format _apFormatStringConstant always use the TIA address helper,
                // before any sub-symbol lookup.
                return GetLocatedAddressForTiaSymbol(symbol, variable);
            }

            // The sub-symbol is found by the variable's name. GetSubSymbolBase returns the symbol
            // itself when no child matches.
            SymbolBase theChildSymbol = this.GetSubSymbolBase(symbol, variable.Name);

            // When symbol Data Type is Structure
            if (theChildSymbol != null && (theChildSymbol.AttachedType != null ? theChildSymbol.AttachedType.Kind == ComplexDataTypeKind.STRUCTURE : symbol.AttachedType.Kind == ComplexDataTypeKind.STRUCTURE))
            {
                // When the child has no attached type, the parent symbol's type decides whether
                // the structure rule applies.
                return theChildSymbol.Address.NetworkAddress;
            }

            // Links of format _xvmFormatStringConstant compute the address from the unlocated
            // address and index, which may also raise the nested-variable warning.
            if (this.TheLink.Format.ID == _xvmFormatStringConstant)
            {
                return this.GetUnlocatedAddress(symbol, variable, index);
            }

            // All other formats join the symbol's address prefix and the variable's name.
            return GetSymbolAddressName(symbol) + variable.Name;
        }

        /// <summary>
        /// the get array address
        /// </summary>
        /// <param name="symbol">
        /// the symbol
        /// </param>
        /// <returns>
        /// the an address
        /// </returns>
        private string GetArrayAddress(Symbol symbol)
        {
            string address = string.Empty;

            // The Pointer and IndirectBeginsDirect modes add a text prefix, and any other mode
            // adds none.
            switch (symbol.Address.Indirect)
            {
                case IndirectAccessMode.Pointer:
                    address = "Pointer:";
                    break;
                case IndirectAccessMode.IndirectBeginsDirect:
                    address = "Indirect:";
                    break;
            }

            if (symbol.Address.IsLocated)
            {
                address += symbol.Address.NetworkAddress;
            }
            else
            {
                if (symbol.Address.UnlocatedAddress.InternalAddressing)
                {
                    // Internal addressing is written as the base in brackets followed by the
                    // offset in braces, for example base 3 and offset 12 give "[3] {12}".
                    address = address + "[" + symbol.Address.UnlocatedAddress.Base.ToString(CultureInfo.InvariantCulture) + "] {" + symbol.Address.UnlocatedAddress.Offset.ToString(CultureInfo.InvariantCulture) + "}";
                }
                else
                {
                    address += symbol.Address.UnlocatedAddress.Name;
                }
            }

            return address;
        }

        /// <summary>
        /// Gets the device address
        /// </summary>
        /// <param name="symbol">
        /// the symbol
        /// </param>
        /// <param name="variable">
        /// the variable
        /// </param>
        /// <param name="defaultName">
        /// the default name
        /// </param>
        /// <param name="index">
        /// the index
        /// </param>
        /// <returns>
        /// the device address
        /// </returns>
        private string GetDeviceAddress(Symbol symbol, IVariable variable, string defaultName = null, int index = -1)
        {
            // The checks run in a fixed order of priority: internal unlocated addressing, then a
            // non-empty network address, then a parent default name, then a tag-based unlocated
            // address, and finally the variable name.
            string addressname = string.Empty;

            if (!symbol.Address.IsLocated && symbol.Address.UnlocatedAddress != null && symbol.Address.UnlocatedAddress.InternalAddressing)
            {
                return this.GetUnlocatedAddress(symbol, variable, index);
            }

            if (!string.IsNullOrEmpty(symbol.Address.NetworkAddress))
            {
                return this.GetNetworkAddressName(symbol, variable, index);
            }

            if (!string.IsNullOrEmpty(defaultName))
            {
                // Only parent variables pass a default name (an array address or the symbol name).
                // Children pass null, so they never reach this branch.
                return GetAddressForParent(symbol, defaultName);
            }

            if (symbol.Address.UnlocatedAddress != null)
            {
                addressname = this.GetAddressForTagBasedVariable(symbol, variable);
            }
            else
            {
                addressname = variable.Name;
            }

            return addressname;
        }

        /// <summary>
        /// Get address for tag based variable
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <param name="variable">the variable</param>
        /// <returns>tag based address</returns>
        private string GetAddressForTagBasedVariable(Symbol symbol, IVariable variable)
        {
            string addressname = string.Empty;

            // A variable without a parent is top level, and its address is the unlocated name.
            if (string.IsNullOrEmpty(variable.VariableParent))
            {
                addressname = symbol.Address.UnlocatedAddress.Name;
            }
            else if (symbol.AttachedType != null && symbol.AttachedType is StructureDataType)
            {
                if (symbol.Address.UnlocatedAddress.Name.Contains(':'))
                {
                    // With a colon-style name, the last segment of the full name is appended. For
                    // example, "M:5" and "Tank.Level" give "M:5.Level".
                    addressname = GetSymbolAddressName(symbol) + variable.FullName.Split(dotSeparator).Last();
                    return addressname;
                }
                else
                {
                    // Formats other than _apFormatStringConstant join the address prefix and the
                    // variable's name.
                    addressname = this.TheLink != null && this.TheLink.Format.ID == _apFormatStringConstant ? GetLocatedAddressForTiaSymbol(symbol, variable) : GetSymbolAddressName(symbol) + variable.Name;
                }
            }
            else if (new Regex(@"\[([^]]+)\]").Match(variable.Name).Success)
            {
                // Indexed names such as "Data[2]" use one special route. That route applies only
                // when the full name contains the symbol's full name and the parent path has no
                // bracket, and it goes through GetDeviceAddressForChildElements with the rest of
                // the full name after the parent. Every other indexed case gives the address
                // prefix plus the variable's name.
                string internalAddress = variable.FullName.Substring(variable.VariableParent.Length);

                if (!variable.FullName.Contains(symbol.FullName))
                {
                    if (variable.VariableParent.Contains(OpeningSquareBracket))
                    {
                        // index of opening Square bracket
                        addressname = variable.VariableParent.Substring(variable.VariableParent.IndexOf(OpeningSquareBracket.ToString(), StringComparison.Ordinal));
                        internalAddress = variable.FullName.Substring(variable.VariableParent.Length);
                        addressname = GetSymbolAddressName(symbol) + variable.Name;
                    }
                    else
                    {
                        addressname = GetSymbolAddressName(symbol) + variable.Name;
                    }
                }
                else
                {
                    if (variable.VariableParent.Contains(OpeningSquareBracket))
                    {
                        addressname = GetSymbolAddressName(symbol) + variable.Name;
                    }
                    else
                    {
                        addressname = GetDeviceAddressForChildElements(symbol, variable, addressname, internalAddress);
                    }
                }
            }
            else
            {
                // The child part is the full name after the parent path, so "Tank.Sub.Level" under
                // "Tank.Sub" gives ".Level".
                string childName = variable.FullName.Substring(variable.VariableParent.Length);
                addressname = GetDeviceAddressForChildElements(symbol, variable, addressname, childName);
            }

            return addressname;
        }

        /// <summary>
        /// Gets located address for TIA symbol
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <param name="variable">the variable</param>
        /// <returns>Tia symbol address</returns>
        private static string GetLocatedAddressForTiaSymbol(Symbol symbol, IVariable variable)
        {
            // A new helper is created for each call, so no address state is kept between
            // variables.
            TiaSymbolAddressHelper helper = new TiaSymbolAddressHelper();
            return helper.GetAddressForLocatedChildSymbol(symbol, variable);
        }

        /// <summary>
        /// Gets address for parent
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <param name="defaultName">the default name</param>
        /// <returns>address for parent</returns>
        private static string GetAddressForParent(Symbol symbol, string defaultName)
        {
            // A located symbol that also has an unlocated address keeps the default name.
            // Otherwise the unlocated name is used, or null when there is none.
            if (symbol.Address.IsLocated && symbol.Address.UnlocatedAddress != null)
            {
                return defaultName;
            }

            return symbol.Address.UnlocatedAddress?.Name;
        }

        /// <summary>
        /// the get network address name
        /// </summary>
        /// <param name="symbol">
        /// the symbol
        /// </param>
        /// <param name="variable">
        /// the variable
        /// </param>
        /// <param name="index">
        /// the index
        /// </param>
        /// <returns>
        /// the network address name
        /// </returns>
        private string GetNetworkAddressName(Symbol symbol, IVariable variable, int index)
        {
            string name;
            // A child of a located symbol goes through the format-specific child rules. A located
            // parent with a non-blank unlocated name uses that name, and the network address is
            // the last resort.
            if (!string.IsNullOrEmpty(variable.VariableParent) && symbol.Address.IsLocated)
            {
                name = this.GetAddressForLocatedChildSymbol(symbol, variable, index);
            }
            else if (symbol.Address.IsLocated && symbol.Address.UnlocatedAddress != null && !string.IsNullOrWhiteSpace(symbol.Address.UnlocatedAddress.Name))
            {
                name = symbol.Address.UnlocatedAddress.Name;
            }
            else
            {
                name = symbol.Address.NetworkAddress;
            }

            return name;
        }

        /// <summary>
        /// Gets absolute address of unlocated variables
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <param name="variable">the variable</param>
        /// <param name="index">Index</param>
        /// <returns>unlocated address</returns>
        private string GetUnlocatedAddress(Symbol symbol, IVariable variable, int index)
        {
            // The address is computed by the xvm helper, which also reports whether complex
            // variables were involved.
            XvmSymbolAddressHelper xvmSymbolAddressHelper = new XvmSymbolAddressHelper(this.mudtService);
            bool complexVariablesExist;

            string address = xvmSymbolAddressHelper.GetUnlocatedAddress(symbol, variable, index, out complexVariablesExist);

            // The warning and the SL_USESCOMPLEXTYPE flag are raised from here, during variable
            // creation.
            if (complexVariablesExist)
            {
                this.RaisenComplexVariableFeedbackWarning();
            }

            return address;
        }

        /// <summary>
        /// the get folder name
        /// </summary>
        /// <param name="folderId">
        /// the folder identifier
        /// </param>
        /// <returns>
        /// the parent folder
        /// </returns>
        private string GetFolderName(int folderId)
        {
            // The method climbs the ParentId chain to a folder whose ParentId is 0 or less and
            // returns that root's name. For example, folder 7 with parent 3, where folder 3 has
            // parent 0 and is named PLC1, gives "PLC1".
            IVariableFolder lparentFolder = mvariableService.Folders.FirstOrDefault(x => x.ID == folderId);
            if (lparentFolder != null)
            {
                if (lparentFolder.ParentId > 0)
                {
                    this.GetFolderName(lparentFolder.ParentId);
                }
                else
                {
                    return lparentFolder.Name;
                }
            }

            // An unknown ID gives null, and a root folder gives its own name.
            if (lparentFolder == null || lparentFolder.ParentId <= 0)
            {
                return lparentFolder?.Name;
            }

            // The climb continues from the parent, one level per call.
            return GetFolderName(lparentFolder.ParentId);
        }

        /// <summary>
        /// Gets string length from Attached Type
        /// </summary>
        /// <param name="attachedType">the attached type</param>
        /// <param name="path">the path</param>
        /// <returns> string length</returns>
        private int GetStringLengthFromAttachedType(DataTypeBase attachedType, string path)
        {
            string name = string.Empty;
            // The path is a dotted member path below the symbol, for example "Rec[2].Name".
            string[] dataTypes = path.Split(dotSeparator);

            if (attachedType is ArrayDataType)
            {
                ArrayDataType data = attachedType as ArrayDataType;

                //to check for multi dimension array
                if (data.AttachedType != null)
                {
                    // The array's element type is looked up by name in the current link's data
                    // types, and the same path is then resolved inside it.
                    DataTypeListItem type = this.TheLink?.DataTypes.GetByName(data.AttachedType.Name);
                    if (type != null)
                    {
                        return this.GetStringLengthFromAttachedType(type as DataTypeBase, path);
                    }
                }
                else if (string.IsNullOrEmpty(path))
                {
                    // A plain array with no further path uses its own string length.
                    return data.StringLength;
                }
            }
            else if (attachedType is StructureDataType)
            {
                if (dataTypes.Count() > 1)
                {
                    //Remove the root type
                    path = path.Replace($"{dataTypes.First()}.", string.Empty);

                    name = dataTypes[0];
                }
                else
                {
                    //Last node processed
                    name = path;
                    path = string.Empty;
                }

                if (name.Contains(OpeningSquareBracket))
                {
                    // The index is cut off before the field lookup, so "Rec[2]" becomes "Rec".
                    name = name.Remove(name.IndexOf(OpeningSquareBracket));
                }

                Field field = (attachedType as StructureDataType)?.Fields.FindFieldByName(name);
                if (field != null)
                {
                    if (field.AttachedType == null && string.IsNullOrEmpty(path))
                    {
                        // A basic field with no remaining path supplies its string length.
                        // Otherwise the search continues in the field's type with the remaining
                        // path.
                        return field.StringLength;
                    }
                    else
                    {
                        return this.GetStringLengthFromAttachedType(field.AttachedType, path);
                    }
                }
            }
            else if (attachedType is NamedBasicDataType)
            {
                return (attachedType as NamedBasicDataType).StringLength;
            }
            else if (attachedType is FunctionBlockDataType)
            {
                // Function block types give 0, and SetStringLength then keeps the variable's
                // existing size.
                return 0;
            }
            else if (dataTypes.Count() > 1)
            {
                // For other types with a dotted path, the first segment is dropped and the search
                // continues with the rest.
                return this.GetStringLengthFromAttachedType(attachedType, path.Substring(path.IndexOf(dotSeparator) + 1));
            }

            // A field that is not found, or a type with nothing left to resolve, gives 0.
            return 0;
        }

        /// <summary>
        /// Gets the sub-symbol for local variable
        /// </summary>
        /// <param name="subSymbol">the sub symbol</param>
        /// <param name="defaultName">the default name</param>
        /// <returns>the sub symbol</returns>
        private SymbolBase GetSubSymbolBase(SymbolBase subSymbol, string defaultName)
        {
            SymbolBase symbol;

            if (subSymbol.AttachedType is NamedBasicDataType)
            {
                // A named basic type looks up a sub-symbol under its own name.
                symbol = subSymbol.SubSymbols?.GetByName(subSymbol.Name);
            }
            else if (subSymbol.AttachedType is ArrayDataType)
            {
                // An array uses the last dotted segment of the name, for example "Open" from
                // "Valve[1].Open".
                symbol = subSymbol.SubSymbols?.GetByName(defaultName.Split(dotSeparator).LastOrDefault());
            }
            else
            {
                string[] variableName = defaultName.Split(dotSeparator);
                string overallVar = defaultName;

                if (variableName.Length > 1)
                {
                    // For example, "Tank.Valve[1].Open" searches for "Valve", and the name passed
                    // on becomes "Valve[1].Open".
                    overallVar = variableName[1].Split(OpeningSquareBracket).First();
                    string root = variableName[0] + dotOperator;
                    int index = defaultName.IndexOf(root, StringComparison.CurrentCulture);
                    defaultName = index < 0 ? defaultName : defaultName.Remove(index, root.Length);
                }
                symbol = subSymbol.SubSymbols?.GetByName(overallVar);
            }

            if (symbol != null)
            {
                if (symbol.SubSymbols != null)
                {
                    // The search continues downward while the found symbol has sub-symbols, so the
                    // deepest match is returned.
                    return this.GetSubSymbolBase(symbol, defaultName);
                }

                return symbol;
            }

            // When nothing matches, the symbol passed in is returned, so callers never receive
            // null from a non-null input.
            return subSymbol;
        }

        /// <summary>
        /// Creates feedback item
        /// </summary>
        /// <returns>The list of Feedback item</returns>
        private List<IFeedbackItem> GetSymbolNotImportedInfo()
        {
            // A new list is built on each call, so callers can return it or add to it
            // independently.
            return new List<IFeedbackItem>
            {
                this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "INFO_SYMBOLFILE_NOTSUPPORTED"), "SymbolLink")
            };
        }

        /// <summary>
        /// Gets type from symbol for variables
        /// </summary>
        /// <param name="symbol">Symbol</param>
        /// <param name="variableTypeService">variable type service</param>
        /// <param name="folderId">Folder Id</param>
        /// <returns>Type of symbol object</returns>
        private string GetTypeFromSymbol(Symbol symbol, IVariableTypeService variableTypeService, int folderId)
        {
            string typeFromSymbol;
            if (symbol.AttachedType is ArrayDataType || symbol.AttachedType is StructureDataType || symbol.AttachedType is FunctionBlockDataType)
            {
                // Complex types are referred to as root folder name, dot, type name, for example
                // "PLC1.MyStruct".
                typeFromSymbol = GetFolderName(folderId) + dotOperator + symbol.AttachedType.Name;
            }
            else
            {
                typeFromSymbol = symbol.UserVisibleTypeName;
            }

            return typeFromSymbol;
        }

        /// <summary>
        /// the is file supported
        /// </summary>
        /// <param name="owner">
        /// the owner
        /// </param>
        /// <returns>
        /// the flag of supported format
        /// </returns>
        private bool IsFileSupported(LinkFormat owner)
        {
            // Exactly nine format IDs are accepted, compared case-sensitively. Any owner not in
            // this list is never offered or imported.
            foreach (string formatID in new List<string> { "EM031", "EM021", "EM032", _xvmFormatStringConstant, "EM080", "EM060", "EM030", _apFormatStringConstant, NameDrivenFormatConstant })
            {
                if (formatID.Equals(owner.ID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// the parse symbol data type
        /// </summary>
        /// <param name="theLink">
        /// the the link
        /// </param>
        /// <param name="folderId">
        /// the folder id
        /// </param>
        /// <param name="ignoredTypes">Ignored Types</param>
        private void ParseSymbolDataType(JaldeMex.SymbolSharing.ISymbolsLink theLink, int folderId, List<string> ignoredTypes)
        {
            // Every top-level data type item is collected into the factory before any type is
            // created.
            foreach (JaldeMex.SymbolSharing.DataTypeListItem item in theLink.DataTypes)
            {
                this.AttachedDataTypeList_OnElementAdded(null, item, ignoredTypes, folderId);
            }

            // All collected types are created in one step at the end, with the ignored list passed
            // along.
            this._factory.CreateVariableTypes(ignoredTypes);
        }

        /// <summary>
        /// the parse symbol variable
        /// </summary>
        /// <param name="theLink">the the link</param>
        /// <param name="folderId">the folder Id</param>
        /// <param name="ignoredVariables">Ignored Variable</param>
        private void ParseSymbolVariable(JaldeMex.SymbolSharing.ISymbolsLink theLink, int folderId, List<string> ignoredVariables)
        {
            // Top-level items are processed one after another. A false result from one item does
            // not stop the items after it.
            foreach (JaldeMex.SymbolSharing.SymbolsListItem item in theLink.Symbols)
            {
                this.AttachedGroup_OnElementAdded(null, item, ignoredVariables, folderId);
            }
        }

        /// <summary>
        /// Sets the comment
        /// </summary>
        private void SetComment(Symbol symbol, IVariable variable)
        {
            // A comment is copied only when it has at least one language and a default language,
            // and that language's text becomes the variable comment.
            if (symbol.Comment != null && symbol.Comment.Languages.Count() > 0 && symbol.Comment.DefaultUsedLanguage != null)
            {
                variable.Comments = symbol.Comment.DefaultUsedLanguage?.ToString();
            }
        }

        /// <summary>
        /// Sets the string length
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <param name="variable">the variable</param>
        /// <param name="subSymbolname">sub symbol name</param>
        /// <returns>the set string length</returns>
        private bool SetStringLength(SymbolBase symbol, IVariable variable, string subSymbolname = null)
        {
            // Only STRING and WSTRING variables are changed. Every other type returns false with
            // its size unchanged.
            if (variable.VariableType == VariableTypes.STRING || variable.VariableType == VariableTypes.WSTRING)
            {
                int length = symbol.StringLength;
                if (symbol.AttachedType != null && !string.IsNullOrEmpty(subSymbolname))
                {
                    // The leading symbol name is removed, so "Pump.Name" becomes "Name" before the
                    // member path is resolved.
                    var variableNames = subSymbolname.Split(dotSeparator);

                    //Remove the first name , as FFB is declared as SymbolName.FFBParam inside the folder
                    if (variableNames.Count() > 1 && subSymbolname.Contains(variableNames.First() + dotOperator))
                    {
                        subSymbolname = subSymbolname.Replace(variableNames.First() + dotOperator, string.Empty);
                    }

                    if (symbol.AttachedType is ArrayDataType && new Regex(@"\[([^]]+)\]").Match(subSymbolname).Success && symbol.SubSymbols != null)
                    {
                        // For indexed names of an array with sub-symbols, the first sub-symbol is
                        // used, because all elements share one element type.
                        return this.SetStringLength(symbol.SubSymbols[0], variable, subSymbolname);
                    }
                    else if (symbol.AttachedType is FunctionBlockDataType)
                    {
                        // For function block members the size already set on the variable is kept.
                        length = variable.Size;
                    }
                    else
                    {
                        length = this.GetStringLengthFromAttachedType(symbol.AttachedType, subSymbolname);

                        //For Nested Structure
                        if (length == 0 && variable.Size != 0)
                        {
                            // A zero result from the type lookup would clear the size, so a
                            // non-zero existing size is kept instead.
                            length = variable.Size;
                        }
                    }
                }

                variable.Size = length;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the variable properties
        /// </summary>
        /// <param name="folderid">the folderid</param>
        /// <param name="symbol">the symbol</param>
        /// <param name="variable">the variable</param>
        private void SetVariableProperties(int folderid, Symbol symbol, IVariable variable)
        {
            // The parent gets its root source and string length before its address, and its
            // children are then handled one by one.
            variable.Source = GetFolderName(folderid);
            this.SetStringLength(symbol, variable);

            // Array symbols pass their computed array address as the default name, and other
            // symbols pass their own name.
            variable.Address = this.GetDeviceAddress(symbol, variable, symbol.DataTypeKind == DataTypeKind.ARRAY ? this.GetArrayAddress(symbol) : symbol.Name);

            if (variable.Children != null && variable.Children.Count > 0)
            {
                int index = 0;
                foreach (var child in VariableHelper.Flatten(variable))
                {
                    child.Source = GetFolderName(folderid);
                    this.SetStringLength(symbol, child, child.Name);
                    this.SetComment(symbol, child);

                    // Only children whose data type is in the bit-length map advance the index.
                    // Children of types a (mapped), b (not mapped) and c (mapped) get indexes 0, 1
                    // and 1.
                    if (Bellero.Utilities.VariableDataTypeMapper.BitLengthMapper.ContainsKey(child.DataType))
                    {
                        child.Address = this.GetDeviceAddress(symbol, child, null, index++);
                    }
                    else
                    {
                        child.Address = this.GetDeviceAddress(symbol, child, null, index);
                    }
                }
            }
        }

        /// <summary>
        /// the update skipped variables list
        /// </summary>
        private void UpdateSkippedVariablesList()
        {
            // The skipped names are joined with commas, for example "A,B", and validated under the
            // SymbolImportVariable key registered in the constructor.
            if (this._symbolVariablesSkipped.Any())
            {
                StringBuilder skippedVariables = new StringBuilder();
                foreach (string variable in this._symbolVariablesSkipped)
                {
                    skippedVariables.Append(variable + ",");
                }

                this.ValidateProperty("SymbolImportVariable", skippedVariables.ToString().TrimEnd(','));
            }
        }

        /// <summary>
        /// the update validation functions
        /// </summary>
        private void UpdateValidationFunctions()
        {
            // The validator is published only when one exists for the SymbolImportVariable key,
            // and it is published with an empty read-only parameter dictionary.
            Task.Run(() =>
            {
                //// Add service level validation for variable
                var symbolImportValidator = VariableServiceValidator.GetValidationFunction("SymbolImportVariable");
                if (symbolImportValidator != null)
                {
                    EventPublisher.Publish(new ServiceValidationAddedEvent(this, "SymbolImportVariable", symbolImportValidator, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
                }
            });
        }
        #endregion Private Methods
    }
}
