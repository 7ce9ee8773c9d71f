/*
 * Holds the link model: the symbols and data types read from a source through a format module, and
 * written to a target through the same or another module. SymbolsLink keeps its own descriptive
 * fields and raises a change event only when a value really differs. Its state moves to Loading
 * and then to a connected or disconnected state around each Read and UpdateNow. A module is
 * attached once and given the link's two lists and connection; Read, UpdateNow and Publish all go
 * through it and fail when none is attached. Dispose raises closing, marks the link closed, clears
 * its lists and drops the module.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// Every event raised by SymbolsLink passes the link itself as both the sender and the link.
    /// </summary>
    public delegate void LinkEventHandler(object Sender, ISymbolsLink TheLink);

    /// <summary>An error met while reading or writing the symbols of a link.</summary>
    public partial class DataExchangeError
    {
        public DataExchangeError(DataExchangeErrorCode TheCode, string TheMessage)
        {
            ErrorCode = TheCode;
            Message = TheMessage;
        }

        public DataExchangeErrorCode ErrorCode { get; }
        public string Message { get; }

        /// <summary>
        /// The error code's enum name, then " : ", then the message text.
        /// </summary>
        public override string ToString() => ErrorCode + " : " + Message;
    }

    /// <summary>Identification properties that a format keeps beside the link ("Software Version").</summary>
    public partial class LinkSpecificProperties
    {
        /// <summary>
        /// Keyed by property name; a later value for the same name replaces the earlier one, and a
        /// value may be null.
        /// </summary>
        private readonly Dictionary<string, string> _Properties = new Dictionary<string, string>();

        public string GetIdentificationProperties(string Name)
        {
            string Value;
            // An unknown name gives null rather than an exception, so a stored null Value looks
            // the same as an absent name.
            return _Properties.TryGetValue(Name, out Value) ? Value : null;
        }

        /// <summary>Takes one or more &lt;Property Name="..." Value="..." /&gt; elements.</summary>
        public void SetIdentificationProperties(string PropertiesXml)
        {
            // Null or empty input leaves the properties as they are; nothing here ever removes an
            // entry, so repeated calls merge into the dictionary.
            if (string.IsNullOrEmpty(PropertiesXml)) return;
            // Fragment conformance lets the string hold several top-level Property elements with
            // no common root; with DTD processing prohibited, the reader throws on a DOCTYPE
            // instead of reading it.
            System.Xml.XmlReaderSettings Settings = new System.Xml.XmlReaderSettings { ConformanceLevel = System.Xml.ConformanceLevel.Fragment, DtdProcessing = System.Xml.DtdProcessing.Prohibit };
            using (System.Xml.XmlReader Reader = System.Xml.XmlReader.Create(new System.IO.StringReader(PropertiesXml), Settings))
            {
                while (Reader.Read())
                {
                    // Only elements named exactly "Property" (case-sensitive) are taken, at any
                    // depth; every other node is skipped.
                    if (Reader.NodeType != System.Xml.XmlNodeType.Element || Reader.Name != "Property") continue;
                    string Name = Reader.GetAttribute("Name");
                    // A missing or empty Name skips the element; a missing Value attribute stores
                    // null for that name.
                    if (!string.IsNullOrEmpty(Name)) _Properties[Name] = Reader.GetAttribute("Value");
                }
            }
        }

        public void SetIdentificationProperty(string Name, string Value)
        {
            // Unlike the XML path, no check is made on an empty name here.
            _Properties[Name] = Value;
        }
    }

    /// <summary>A source place of symbols inside a project (a block, a task, a file).</summary>
    public partial class SymbolsContainerIdentifier
    {
        public string Name { get; set; }
        public string Path { get; set; }
    }

    public partial class SymbolsContainerIdentifierList : List<SymbolsContainerIdentifier>
    {
        /// <summary>The container of that name (the name the container lists offer), or null.</summary>
        public SymbolsContainerIdentifier FindByIdentifier(string Identifier)
        {
            // Matches on Name alone, case-sensitive, never on Path; the first match in list order
            // wins.
            return Find(c => c.Name == Identifier);
        }
    }

    /// <summary>What a link tells of its source: name, maker, tool, application and status.</summary>
    public partial interface ISymbolsLinkInformation
    {
        string Name { get; set; }
        MultiLanguageString Comment { get; set; }
        string Manufacturer { get; set; }
        string EngineeringTool { get; set; }
        string ApplicativeID { get; set; }
        string ApplicativeVersion { get; set; }
        SymbolsLinkSourceApplicativeStatus SymbolsLinkSourceApplicativeStatus { get; set; }
    }

    /// <summary>A link between the panel and a symbol source, as the applications see it.</summary>
    public partial interface ISymbolsLink : ISymbolsLinkInformation
    {
        string ID { get; }
        DateTime SourceFileDate { get; set; }
        DateTime LastUpdateDate { get; }
        bool ReadOnly { get; }
        LinkFormat Format { get; }
        IConnectionTo Connection { get; }
        SymbolList Symbols { get; }
        DataTypeList DataTypes { get; }
        IList<DataExchangeError> DataErrors { get; }
        LinkSpecificProperties SpecificLinkProperties { get; }
        SymbolsLinkState State { get; }
        SymbolsLinkUpdateMode UpdateMode { get; set; }
        bool Publish();
        bool UpdateNow();
        /// <summary>A new connection of the format, not yet pointed anywhere.</summary>
        IConnectionTo GetVirginConnection(LinkFormat WithFormat, SymbolsFormatAccess WhishedAccess);
        /// <summary>Writes the link's symbols through the format to the connection; with KeepAsLinkTarget the link then uses them as its own.</summary>
        bool PublishAs(LinkFormat WithFormat, IConnectionTo WithConnection, bool KeepAsLinkTarget);
        /// <summary>Points the link at another source of its format and reads it.</summary>
        bool ChangeConnection(IConnectionTo NewConnection);
        event LinkEventHandler OnStateChanged;
        event LinkEventHandler OnUpdateModeChanged;
        event LinkEventHandler OnLinkClosing;
        event LinkEventHandler OnNameChanged;
        event LinkEventHandler OnLinkInformationChanged;
        event LinkEventHandler OnSymbolsLinkSourceApplicativeStatusChanged;
    }

    /// <summary>The link as the format modules see it.</summary>
    public partial interface IInternalSymbolsLink : ISymbolsLink
    {
        bool EnsureUniqueSymbolNames { get; set; }
        bool EnsureUniqueDataTypeNames { get; set; }
        void AddDataErrorInfo(DataExchangeErrorCode TheCode, string TheMessage);
        void ResetAllModifiedFlag();
        void ResetSymbolsListItemModifiedFlag(IItemCommonProperties TheItem);
        void ResetDataTypeListItemModifiedFlag(IItemCommonProperties TheItem);
        SymbolsGroup GetSymbolsGroupByName(string Name);
        DataTypeBase GetDataTypeByID(string ID);
        string GetNewUniqueID(string Prefix);
    }

    /// <summary>
    /// A link: the symbols and data types read from a source through a format module, and
    /// written to a destination through the same or another module.
    /// </summary>
    public partial class SymbolsLink : IInternalSymbolsLink, IDisposable
    {
        private readonly string _ID;
        private string _Name = string.Empty;
        private readonly MultiLanguageString _Comment = new MultiLanguageString();
        private string _Manufacturer = string.Empty;
        private string _EngineeringTool = string.Empty;
        private string _ApplicativeID = string.Empty;
        private string _ApplicativeVersion = string.Empty;
        private SymbolsLinkSourceApplicativeStatus _Status;
        private readonly SymbolList _Symbols;
        private readonly DataTypeList _DataTypes;
        private readonly List<DataExchangeError> _DataErrors = new List<DataExchangeError>();
        private readonly LinkSpecificProperties _SpecificLinkProperties = new LinkSpecificProperties();
        /// <summary>
        /// Every ID handed out by GetNewUniqueID is recorded here, so the same ID is never issued
        /// twice by one link.
        /// </summary>
        private readonly HashSet<string> _UsedIDs = new HashSet<string>();
        /// <summary>
        /// One counter shared by all prefixes, so numbers keep rising across different prefixes.
        /// </summary>
        private int _NextID;
        private LinkFormat _Format;
        private IConnectionTo _Connection;
        private IModuleExtension _Module;

        /// <summary>
        /// The link starts in the opening state with no module; a module is only given through
        /// AttachModule or a kept PublishAs. Edits to the comment are reported as information
        /// changes. WhenCreated runs last, once both lists exist.
        /// </summary>
        public SymbolsLink(LinkFormat TheFormat, IConnectionTo TheConnection)
        {
            // Format "N" gives 32 hex digits with no hyphens.
            _ID = Guid.NewGuid().ToString("N");
            _Symbols = new SymbolList(this, null);
            _DataTypes = new DataTypeList(this, null);
            _Comment.OnChanged += InformationChanged;
            _Format = TheFormat;
            _Connection = TheConnection;
            // Goes through the private setter; no handlers can be attached yet, so in practice no
            // event results.
            LastUpdateDate = DateTime.Now;
            WhenCreated();
        }

        public string ID => _ID;

        public string Name
        {
            get { return _Name; }
            // Raises OnNameChanged only when the new name differs, using ordinal string
            // comparison.
            set { if (_Name != value) { _Name = value; OnNameChanged?.Invoke(this, this); } }
        }

        /// <summary>Setting copies the texts in; AddString on the comment also tells of the change.</summary>
        public MultiLanguageString Comment
        {
            get { return _Comment; }
            // The link keeps its own comment instance and copies the texts into it, so handlers on
            // that instance stay attached; an equal value copies nothing.
            set { if (!_Comment.Equals(value)) _Comment.CloneFrom(value); }
        }

        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { if (_Manufacturer != value) { _Manufacturer = value; InformationChanged(); } }
        }

        public string EngineeringTool
        {
            get { return _EngineeringTool; }
            set { if (_EngineeringTool != value) { _EngineeringTool = value; InformationChanged(); } }
        }

        public string ApplicativeID
        {
            get { return _ApplicativeID; }
            set { if (_ApplicativeID != value) { _ApplicativeID = value; InformationChanged(); } }
        }

        public string ApplicativeVersion
        {
            get { return _ApplicativeVersion; }
            set { if (_ApplicativeVersion != value) { _ApplicativeVersion = value; InformationChanged(); } }
        }

        public SymbolsLinkSourceApplicativeStatus SymbolsLinkSourceApplicativeStatus
        {
            get { return _Status; }
            set
            {
                // Setting the same status raises nothing.
                if (_Status == value) return;
                _Status = value;
                OnSymbolsLinkSourceApplicativeStatusChanged?.Invoke(this, this);
            }
        }

        public DateTime SourceFileDate { get; set; }

        public DateTime LastUpdateDate
        {
            get { return _LastUpdateDate; }
            // Only the constructor, Read and UpdateNow move this date, and each of them sets it to
            // the current local time.
            private set { if (_LastUpdateDate != value) { _LastUpdateDate = value; OnLastUpdateDateChanged?.Invoke(this, this); } }
        }

        public bool ReadOnly { get; set; }

        public bool EnsureUniqueSymbolNames { get; set; }

        public bool EnsureUniqueDataTypeNames { get; set; }

        public LinkFormat Format => _Format;

        public IConnectionTo Connection => _Connection;

        /// <summary>The module that reads and writes this link's format.</summary>
        public IModuleExtension Module => _Module;

        public SymbolList Symbols => _Symbols;

        public DataTypeList DataTypes => _DataTypes;

        public IList<DataExchangeError> DataErrors => _DataErrors;

        public LinkSpecificProperties SpecificLinkProperties => _SpecificLinkProperties;

        public event LinkEventHandler OnNameChanged;
        public event LinkEventHandler OnLinkInformationChanged;
        public event LinkEventHandler OnSymbolsLinkSourceApplicativeStatusChanged;
        public event LinkEventHandler OnStateChanged;
        public event LinkEventHandler OnUpdateModeChanged;
        public event LinkEventHandler OnLinkClosing;

        /// <summary>
        /// Stays in the opening state until AttachModule, Read, UpdateNow, a kept PublishAs or
        /// Dispose changes it.
        /// </summary>
        private SymbolsLinkState _State = SymbolsLinkState.sslsOpening;
        private SymbolsLinkUpdateMode _UpdateMode = SymbolsLinkUpdateMode.ON_DEMAND;

        public SymbolsLinkState State
        {
            get { return _State; }
            private set
            {
                if (_State == value) return;
                _State = value;
                OnStateChanged?.Invoke(this, this);
            }
        }

        public SymbolsLinkUpdateMode UpdateMode
        {
            get { return _UpdateMode; }
            set
            {
                if (_UpdateMode == value) return;
                _UpdateMode = value;
                OnUpdateModeChanged?.Invoke(this, this);
            }
        }

        /// <summary>Connected to a source that it reads, or to a target that it writes.</summary>
        private SymbolsLinkState ConnectedState => _Format != null && _Format.FormatAccess == SymbolsFormatAccess.ReadSource ? SymbolsLinkState.CONNECTED : SymbolsLinkState.TARGET_CONNECTED;

        /// <summary>
        /// The module exists only to build the connection; the finally block disposes it whether
        /// CreatesNewConnection returns or throws, so only the connection outlives it.
        /// </summary>
        public IConnectionTo GetVirginConnection(LinkFormat WithFormat, SymbolsFormatAccess WhishedAccess)
        {
            IModuleExtension TheModule = WithFormat.CreatesModule();
            try
            {
                return TheModule.CreatesNewConnection(WhishedAccess);
            }
            finally
            {
                TheModule.Dispose();
            }
        }

        public bool PublishAs(LinkFormat WithFormat, IConnectionTo WithConnection, bool KeepAsLinkTarget)
        {
            if (WithFormat == null || WithConnection == null) return false;
            // The link's own module is reused only when WithFormat equals the current format and a
            // module is attached; otherwise a fresh module is made for this publication.
            IModuleExtension TheModule = WithFormat == _Format && _Module != null ? _Module : WithFormat.CreatesModule();
            if (TheModule != _Module)
            {
                // A fresh module is initialized and given this link's lists and the target
                // connection. A reused module keeps its own ConnectionInfo, and WithConnection
                // reaches it only through the Publish call.
                LinkFactory.InitializeModule(TheModule, WithFormat);
                TheModule.AssociatedLink = this;
                TheModule.ListOfSymbols = _Symbols;
                TheModule.ListOfDataTypes = _DataTypes;
                TheModule.ConnectionInfo = WithConnection;
            }
            bool Done = TheModule.Publish(WithFormat, WithConnection) == PublishResult.Success;
            // Only a successful publish with KeepAsLinkTarget switches the link: the old module is
            // disposed when it is replaced, format and connection are swapped, and OnSourceChanged
            // fires before State becomes TARGET_CONNECTED.
            if (KeepAsLinkTarget && Done)
            {
                if (TheModule != _Module) _Module?.Dispose();
                _Module = TheModule;
                _Format = WithFormat;
                _Connection = WithConnection;
                OnSourceChanged?.Invoke(this, this);
                State = SymbolsLinkState.TARGET_CONNECTED;
            }
            else if (TheModule != _Module) TheModule.Dispose();
            return Done;
        }

        public bool ChangeConnection(IConnectionTo NewConnection)
        {
            // Needs an attached module; without one the connection is left untouched.
            if (NewConnection == null || _Module == null) return false;
            // The connection is replaced and announced before reading. If UpdateNow then declines,
            // for example in DISABLE mode, the new connection stays and false is returned.
            _Connection = NewConnection;
            OnSourceChanged?.Invoke(this, this);
            _Module.ConnectionInfo = NewConnection;
            return UpdateNow();
        }

        private void InformationChanged()
        {
            OnLinkInformationChanged?.Invoke(this, this);
        }

        public void AddDataErrorInfo(DataExchangeErrorCode TheCode, string TheMessage)
        {
            // Errors accumulate; nothing in this class clears the list.
            _DataErrors.Add(new DataExchangeError(TheCode, TheMessage));
        }

        public void ResetAllModifiedFlag()
        {
            // Walks the whole tree, so items nested inside groups at any depth are reset as well
            // as the groups themselves.
            foreach (SymbolsListItem Item in AllSymbolsListItems(_Symbols)) Item.ResetModifiedFlag();
            foreach (DataTypeListItem Item in AllDataTypeListItems(_DataTypes)) Item.ResetModifiedFlag();
        }

        public void ResetSymbolsListItemModifiedFlag(IItemCommonProperties TheItem)
        {
            (TheItem as ItemBase)?.ResetModifiedFlag();
        }

        public void ResetDataTypeListItemModifiedFlag(IItemCommonProperties TheItem)
        {
            (TheItem as ItemBase)?.ResetModifiedFlag();
        }

        /// <summary>
        /// Depth-first pre-order: each item comes before the contents of its group. For [A, G(B,
        /// C), D] the order is A, G, B, C, D.
        /// </summary>
        private static IEnumerable<SymbolsListItem> AllSymbolsListItems(SymbolList TheList)
        {
            foreach (SymbolsListItem Item in TheList)
            {
                yield return Item;
                SymbolsGroup G = Item as SymbolsGroup;
                if (G != null) foreach (SymbolsListItem Sub in AllSymbolsListItems(G.Symbols)) yield return Sub;
            }
        }

        private static IEnumerable<DataTypeListItem> AllDataTypeListItems(DataTypeList TheList)
        {
            foreach (DataTypeListItem Item in TheList)
            {
                yield return Item;
                DataTypesGroup G = Item as DataTypesGroup;
                if (G != null) foreach (DataTypeListItem Sub in AllDataTypeListItems(G.DataTypes)) yield return Sub;
            }
        }

        /// <summary>The first group of that name, searched through every level.</summary>
        public SymbolsGroup GetSymbolsGroupByName(string Name)
        {
            // Because of the pre-order walk, a group nested under an earlier item is found before
            // a later top-level group of the same name.
            return AllSymbolsListItems(_Symbols).OfType<SymbolsGroup>().FirstOrDefault(g => g.Name == Name);
        }

        public DataTypeBase GetDataTypeByID(string ID)
        {
            return _DataTypes.FindByID(ID);
        }

        public string GetNewUniqueID(string Prefix)
        {
            string NewID;
            // The counter rises before each try and skips IDs already issued. For example,
            // GetNewUniqueID("S") then GetNewUniqueID("T") gives "S_1", then "T_2".
            do { NewID = Prefix + "_" + (++_NextID); } while (_UsedIDs.Contains(NewID));
            _UsedIDs.Add(NewID);
            return NewID;
        }

        /// <summary>Gives the link its module: the module reads and writes through the link's connection.</summary>
        internal void AttachModule(IModuleExtension TheModule)
        {
            // A null module is accepted and simply clears the module.
            _Module = TheModule;
            // For formats other than ReadSource the state becomes TARGET_CONNECTED at once, even
            // with a null module. Source formats keep their state until the next Read.
            if (_Format != null && _Format.FormatAccess != SymbolsFormatAccess.ReadSource) State = SymbolsLinkState.TARGET_CONNECTED;
            if (_Module != null)
            {
                // The module gets this link's own list instances, so what it reads fills them
                // directly.
                _Module.AssociatedLink = this;
                _Module.ListOfSymbols = _Symbols;
                _Module.ListOfDataTypes = _DataTypes;
                _Module.ConnectionInfo = _Connection;
            }
        }

        /// <summary>Reads the source through the module.</summary>
        public SubscribeResult Read()
        {
            // Without a module the state and the update date are left unchanged.
            if (_Module == null) return SubscribeResult.NotSubscribed;
            // Observers see Loading for the whole read. The update date is stamped whether the
            // read succeeds or not.
            State = SymbolsLinkState.Loading;
            SubscribeResult Result = _Module.Read();
            LastUpdateDate = DateTime.Now;
            // Success gives CONNECTED for ReadSource formats and TARGET_CONNECTED for others; any
            // other result gives DISCONNECTED.
            State = Result == SubscribeResult.Success ? ConnectedState : SymbolsLinkState.DISCONNECTED;
            return Result;
        }

        /// <summary>Updates the link from its source through the module: kept items stay, gone ones are removed.</summary>
        public bool UpdateNow()
        {
            // Refuses with no module, with no connection, or in DISABLE mode; every other update
            // mode goes ahead.
            if (_Module == null || _Connection == null || _UpdateMode == SymbolsLinkUpdateMode.DISABLE) return false;
            State = SymbolsLinkState.Loading;
            // The module is handed the connection's identifier name as the file to update from.
            bool Result = _Module.UpdateWithCachedFile(_Connection.IdentifierName);
            LastUpdateDate = DateTime.Now;
            // Same rule as Read: success picks the connected state for the format, failure gives
            // DISCONNECTED.
            State = Result ? ConnectedState : SymbolsLinkState.DISCONNECTED;
            return Result;
        }

        /// <summary>Writes the symbols to the link's connection through the module.</summary>
        public bool Publish()
        {
            if (_Module == null) return false;
            // Writes to the current format and connection. Unlike Read and UpdateNow, it changes
            // neither State nor LastUpdateDate.
            return _Module.Publish(_Format, _Connection) == PublishResult.Success;
        }

        public void Dispose()
        {
            // Closing is raised first, while the lists still hold their items, so handlers can
            // still inspect them.
            OnLinkClosing?.Invoke(this, this);
            // The state is set to closed before clearing, so any list change during the clear
            // raises no OnLinkUpdated, because RaiseLinkUpdated skips closed links.
            State = SymbolsLinkState.slsClosed;
            _Symbols.Clear();
            _DataTypes.Clear();
            _Module?.Dispose();
            // Clearing the module makes later Read, UpdateNow, Publish and ChangeConnection return
            // failure instead of using a disposed module.
            _Module = null;
        }
    }
}
