/*
 * Loads format descriptions from an XML file, builds a format's module by reflection, and keeps
 * the links the engine creates. The LinkFactory drives link creation in a fixed order.
 * SelectLinkFormat looks the format up in the manager's cached list, then creates the module and
 * its connection. The caller then sets the connection, and CreatesTheLink wraps the module in a
 * link, may read the source, and registers the link with the manager's list. LinkCloner is
 * separate: it deep-copies one link's data types and symbols into another link in two passes, so
 * that type references can be remapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace JaldeMex.SymbolSharing
{
    public delegate void ModuleStateEventHandler(IModuleExtension TheModule);
    public delegate bool ModuleWriteModeOnLinkHandler(IModuleExtension TheModule, bool WriteMode);
    public delegate void LinkSateFromModuleHandler(IModuleExtension TheModule, SymbolsLinkSourceApplicativeStatus TheStatus);
    public delegate void ModuleErrorHandler(object Sender, ErrorCodes TheError, string Info);
    public delegate ISymbolsLink QueryLinkCreationEventHander(IModuleExtension TheModule, string FormatID, string IdentifierName);
    public delegate void ManagerErrorHandler(ErrorCodes TheError, string Info);

    /// <summary>An exception thrown by the application's code while a module was working.</summary>
    public partial class UserCodeException : Exception
    {
        /// <summary>
        /// A null inner exception gives a null message, so the base class's default message is used
        /// instead.
        /// </summary>
        public UserCodeException(Exception Inner) : base(Inner?.Message, Inner)
        {
        }
    }

    /// <summary>A format module: it reads a source into a link and writes a link to a destination.</summary>
    public partial interface IModuleExtension : IDisposable
    {
        IInternalSymbolsLink AssociatedLink { get; set; }
        IConnectionTo ConnectionInfo { get; set; }
        SymbolsContainerIdentifier SourceSymbolContainer { get; set; }
        SymbolList ListOfSymbols { get; set; }
        DataTypeList ListOfDataTypes { get; set; }
        bool NeedAllIntermediateSourceFiles { get; }
        bool IsOnlyDynamicUpdate { get; }
        IConnectionTo CreatesNewConnection(SymbolsFormatAccess WhisedAccess);
        SymbolsContainerIdentifierList GetSymbolsContainerInformation();
        void Close();
        void SuspendEvents();
        void ResumeEvents();
        SubscribeResult Read();
        PublishResult Publish();
        PublishResult Publish(IConnectionTo WithConnection);
        PublishResult Publish(LinkFormat WithLinkFormat, IConnectionTo WithConnection);
        bool UpdateWithCachedFile(string FileName);
        event ModuleStateEventHandler OnSourceModified;
        event ModuleWriteModeOnLinkHandler OnRequestWriteAccess;
        event LinkSateFromModuleHandler OnRequestStateSetFromModule;
        event ModuleErrorHandler OnError;
        event QueryLinkCreationEventHander OnRequestVirtualLinkCreation;
    }

    /// <summary>
    /// A format that the engine knows: its ID, what it does (read, write), the module class that
    /// handles it and the module's parameters.
    /// </summary>
    public partial class LinkFormat
    {
        /// <summary>
        /// Defaults for a format built in code are an empty parameters element, no manufacturer,
        /// the name as the description and no file extension.
        /// </summary>
        public LinkFormat(string TheID, string TheName, string TheAssemblyName, string TheModuleType, SymbolsFormatAccess TheAccess)
        {
            ID = TheID;
            Name = TheName;
            AssemblyName = TheAssemblyName;
            ModuleTypeName = TheModuleType;
            FormatAccess = TheAccess;
            ModuleParameters = "<Parameters />";
            Manufacturer = string.Empty;
            ModuleDescription = TheName;
        }

        public string ID { get; }
        public string Name { get; }
        public string AssemblyName { get; }
        public string ModuleTypeName { get; }
        public SymbolsFormatAccess FormatAccess { get; set; }
        public string Manufacturer { get; set; }
        public MultiLanguageString ModuleDescription { get; set; }
        public string FileExtension { get; set; }
        /// <summary>The module's settings, an XML document ("CreatesGroups", "ChangeResolution").</summary>
        public string ModuleParameters { get; set; }

        /// <summary>True when the named assembly file is the one that holds this format's module.</summary>
        public bool IsAssemblyIsThisFormat(string AssemblyFileName)
        {
            // The match is on the bare file name, ignoring case. For example, "C:\mods\Foo.DLL"
            // matches an AssemblyName of "foo".
            if (string.IsNullOrEmpty(AssemblyFileName)) return false;
            return string.Equals(Path.GetFileNameWithoutExtension(AssemblyFileName), AssemblyName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Loads the module's assembly from the module folder (or by name) and creates the module.</summary>
        public IModuleExtension CreatesModule()
        {
            Assembly TheAssembly;
            // A file in the module folder is loaded from that path. Otherwise the assembly is
            // loaded by name through the runtime's normal probing.
            string FilePath = Path.Combine(SymbolsSharingManager.ModuleFolder ?? string.Empty, AssemblyName + ".dll");
            if (File.Exists(FilePath)) TheAssembly = Assembly.LoadFrom(FilePath);
            else TheAssembly = Assembly.Load(AssemblyName);
            // Passing true makes GetType throw when the type is missing, rather than return null.
            // Activator then needs a public parameterless constructor, and the cast throws if the
            // type does not implement IModuleExtension; SelectLinkFormat catches all of these.
            Type ModuleType = TheAssembly.GetType(ModuleTypeName, true);
            return (IModuleExtension)Activator.CreateInstance(ModuleType);
        }

        public override string ToString() => ID + " " + Name;
    }

    /// <summary>The formats the engine knows.</summary>
    public partial class LinkFormatList : IEnumerable
    {
        private readonly List<LinkFormat> _Formats = new List<LinkFormat>();

        public int Count => _Formats.Count;

        public LinkFormat this[int Index] => _Formats[Index];

        public void Add(LinkFormat TheFormat)
        {
            // Keeps IDs unique by replacing any format with exactly the same ID, compared
            // case-sensitively. The new one goes to the end: adding "A" to ["A","B"] gives
            // ["B","A"].
            _Formats.RemoveAll(f => f.ID == TheFormat.ID);
            _Formats.Add(TheFormat);
        }

        /// <summary>
        /// Lookup ignores case, unlike the replacement in Add.
        /// </summary>
        public LinkFormat GetByID(string ID) => _Formats.FirstOrDefault(f => string.Equals(f.ID, ID, StringComparison.OrdinalIgnoreCase));

        public IEnumerator GetEnumerator() => _Formats.GetEnumerator();
    }

    /// <summary>Name/value pairs set on a new connection's parameters.</summary>
    public partial class ConnectionParameterSettingList : Dictionary<string, string>
    {
    }

    /// <summary>The links that the engine holds.</summary>
    public partial class SymbolsLinkList : IEnumerable
    {
        private readonly List<ISymbolsLink> _Links = new List<ISymbolsLink>();

        public int Count => _Links.Count;

        public ISymbolsLink this[int Index] => _Links[Index];

        /// <summary>
        /// Internal, so links enter the list only through the manager, which also raises the added
        /// event.
        /// </summary>
        internal void Add(ISymbolsLink TheLink)
        {
            _Links.Add(TheLink);
            SymbolsSharingManager.RaiseLinkAdded(TheLink);
        }

        /// <summary>Removes the link and releases its module.</summary>
        public void Remove(ISymbolsLink TheLink)
        {
            // A null link or one not in the list is ignored, so removing twice raises no events
            // the second time.
            if (TheLink == null || !_Links.Contains(TheLink)) return;
            // The removing event fires while the link is still listed and not yet disposed; the
            // removed event fires only after disposal.
            SymbolsSharingManager.RaiseLinkRemoving(TheLink);
            _Links.Remove(TheLink);
            _Groups.Remove(TheLink);
            (TheLink as IDisposable)?.Dispose();
            SymbolsSharingManager.RaiseLinkRemoved(TheLink);
        }

        public IEnumerator GetEnumerator() => _Links.GetEnumerator();
    }

    /// <summary>
    /// The symbol-sharing engine: it knows the formats (read from SymbolSharingFormats.xml in the
    /// module folder), creates links and holds them.
    /// </summary>
    public static partial class SymbolsSharingManager
    {
        public const string FormatsFileName = "SymbolSharingFormats.xml";

        private static string _ModuleFolder;
        private static LinkFormatList _ListOfSupportedFormat;
        private static readonly SymbolsLinkList _LinkList = new SymbolsLinkList();

        public static event SymbolSharingManagerErrorHandler OnError;

        /// <summary>The folder of the format modules and of the formats file; the program's folder by default.</summary>
        public static string ModuleFolder
        {
            // Until a folder is set, the application's base directory is used.
            get { return _ModuleFolder ?? AppDomain.CurrentDomain.BaseDirectory; }
            set
            {
                _ModuleFolder = value;
                // Clearing the cache makes the next read of ListOfSupportedFormat reload the
                // formats file from the new folder.
                _ListOfSupportedFormat = null;
            }
        }

        public static LinkFormatList ListOfSupportedFormat
        {
            get
            {
                // Loaded lazily on first use and then cached. A missing file yields an empty list,
                // which stays cached until ModuleFolder is set again.
                if (_ListOfSupportedFormat == null)
                {
                    _ListOfSupportedFormat = LoadFormats(Path.Combine(ModuleFolder, FormatsFileName));
                    RaiseFormatsLoaded(_ListOfSupportedFormat);
                }
                return _ListOfSupportedFormat;
            }
        }

        public static SymbolsLinkList LinkList => _LinkList;

        internal static void RaiseError(ErrorCodes TheError, string Info)
        {
            OnError?.Invoke(TheError, Info);
        }

        /// <summary>
        /// Reads the formats file: &lt;Formats&gt;&lt;Format ID Name Assembly Type Access&gt; with an
        /// optional &lt;Parameters&gt; child holding the module's settings.
        /// </summary>
        public static LinkFormatList LoadFormats(string FileName)
        {
            LinkFormatList Result = new LinkFormatList();
            // A missing file reports an error through OnError but does not throw. Malformed XML
            // does throw from Load.
            if (!File.Exists(FileName))
            {
                RaiseError(ErrorCodes.SYS_FileAccessFailure, "Formats file not found: " + FileName);
                return Result;
            }
            XmlDocument Doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            Doc.XmlResolver = null;
            Doc.Load(FileName);
            // Only direct Format children of the root element are read.
            foreach (XmlElement F in Doc.DocumentElement.SelectNodes("Format"))
            {
                SymbolsFormatAccess Access;
                // A missing or unrecognised Access attribute makes the format read-only as a
                // source. Enum.TryParse also accepts numeric text.
                if (!Enum.TryParse(F.GetAttribute("Access"), out Access)) Access = SymbolsFormatAccess.ReadSource;
                // Missing attributes come back from GetAttribute as empty strings, not null.
                LinkFormat TheFormat = new LinkFormat(F.GetAttribute("ID"), F.GetAttribute("Name"), F.GetAttribute("Assembly"), F.GetAttribute("Type"), Access);
                TheFormat.Manufacturer = F.GetAttribute("Manufacturer");
                TheFormat.FileExtension = F.GetAttribute("Extension");
                // The description is replaced only when the attribute is present, so an absent one
                // keeps the name.
                if (F.HasAttribute("Description")) TheFormat.ModuleDescription = F.GetAttribute("Description");
                XmlElement P = F["Parameters"];
                // The whole Parameters element, tags included, becomes the module's settings;
                // otherwise the empty default stays.
                if (P != null) TheFormat.ModuleParameters = P.OuterXml;
                // Through Add, a later Format with the same ID replaces an earlier one.
                Result.Add(TheFormat);
            }
            return Result;
        }

        public static LinkFactory GetNewLinkFactory()
        {
            return new LinkFactory();
        }

        /// <summary>Creates a link of the format on the named source or destination, sets its parameters, and adds it.</summary>
        public static ISymbolsLink CreatesInternalSourceLink(string LinkName, string FormatID, string IdentifierName, ConnectionParameterSettingList Parameters)
        {
            LinkFactory Factory = new LinkFactory();
            // Returns null when the format is unknown or its module cannot be loaded; the error
            // has already been raised.
            if (!Factory.SelectLinkFormat(FormatID)) return null;
            Factory.Connection.IdentifierName = IdentifierName;
            if (Parameters != null)
                foreach (var P in Parameters)
                {
                    // Parameter names the connection does not define are skipped, since the
                    // indexer result is checked for null.
                    ConnectionParameter Prm = Factory.Connection.Parameters[P.Key];
                    if (Prm != null) Prm.Value = P.Value;
                }
            // The source is read unless the format only writes a target.
            return Factory.CreatesTheLink(LinkName, null, Factory.Format.FormatAccess != SymbolsFormatAccess.ReadTarget);
        }

        internal static void AddLink(ISymbolsLink TheLink)
        {
            _LinkList.Add(TheLink);
        }
    }

    /// <summary>
    /// Builds a link step by step: select a format, set the connection, then create the link,
    /// which reads the source when the format is read.
    /// </summary>
    public partial class LinkFactory
    {
        /// <summary>
        /// The factory's state is reset by each SelectLinkFormat call and partly consumed by
        /// CreatesTheLink.
        /// </summary>
        private LinkFormat _Format;
        private IModuleExtension _Module;
        private IConnectionTo _Connection;

        public LinkFormat Format => _Format;

        public IConnectionTo Connection => _Connection;

        /// <summary>True when the selected format needs a connection (a file, a project) to be set.</summary>
        public bool NeedToDefineConnection => _Connection != null;

        /// <summary>True when the connection points at an existing source that the module accepts, or at a new file to be written.</summary>
        public bool ReadyToAccessSymbols
        {
            get
            {
                // Exist is checked first, so a connection that reports it does not exist is never
                // ready, even for a new file. A new file then skips Validate, since there is
                // nothing to read yet.
                if (_Connection == null || !_Connection.Exist()) return false;
                if (IsNewFile) return true;
                SourceValidateConnectionStatus Status = _Connection.Validate();
                return Status == SourceValidateConnectionStatus.OK;
            }
        }

        /// <summary>
        /// A file to be written need not exist yet: when a destination is wished and the format
        /// writes, a missing file is a new one, with nothing to read.
        /// </summary>
        private bool IsNewFile => _WishedAccess != SymbolsFormatAccess.ReadSource && _Format != null && _Format.FormatAccess != SymbolsFormatAccess.ReadSource
            && _Connection is SimpleFileConnection && !File.Exists(_Connection.IdentifierName);

        /// <summary>Selects the format by ID and creates its module and a connection of it.</summary>
        public bool SelectLinkFormat(string FormatID)
        {
            // A module selected earlier but never given to a link is disposed here. A module
            // already attached to a link was set to null in CreatesTheLink, so it is not touched.
            _Module?.Dispose();
            _Module = null;
            _Connection = null;
            _Format = SymbolsSharingManager.ListOfSupportedFormat.GetByID(FormatID);
            if (_Format == null)
            {
                SymbolsSharingManager.RaiseError(ErrorCodes.SYS_ObjectLoadingFailed, "Unknown format " + FormatID);
                return false;
            }
            try
            {
                _Module = _Format.CreatesModule();
            }
            catch (Exception Ex)
            {
                SymbolsSharingManager.RaiseError(ErrorCodes.SYS_ObjectLoadingFailed, "Can't load the module of " + FormatID + ": " + Ex.Message);
                // Clearing the format leaves the factory unusable, so CreatesTheLink returns null
                // until a later selection succeeds.
                _Format = null;
                return false;
            }
            // Subscribed before the connection is created, so errors the module raises while
            // building the connection already reach the manager's OnError.
            _Module.OnError += (Sender, Code, Info) => SymbolsSharingManager.RaiseError(Code, Info);
            // The connection is created from the format's declared access. The module receives it
            // only after InitializeModule, so initialization runs before the module holds a
            // connection.
            _Connection = _Module.CreatesNewConnection(_Format.FormatAccess);
            // This call is outside the try, so an exception from the module's Initialize escapes
            // SelectLinkFormat.
            InitializeModule(_Module, _Format);
            _Module.ConnectionInfo = _Connection;
            WhenFormatSelected();
            return true;
        }

        /// <summary>Hands the module its format: by its Initialize method or its AssociatedLinkFormat property.</summary>
        internal static void InitializeModule(IModuleExtension TheModule, LinkFormat TheFormat)
        {
            // Only a public instance Initialize taking a LinkFormat is found. If it exists the
            // property is not set; if neither exists the module gets no format. Exceptions thrown
            // inside Initialize surface wrapped in TargetInvocationException.
            MethodInfo Init = TheModule.GetType().GetMethod("Initialize", new[] { typeof(LinkFormat) });
            if (Init != null) { Init.Invoke(TheModule, new object[] { TheFormat }); return; }
            PropertyInfo Prop = TheModule.GetType().GetProperty("AssociatedLinkFormat");
            if (Prop != null && Prop.CanWrite) Prop.SetValue(TheModule, TheFormat);
        }

        public ISymbolsLink CreatesTheLink(string LinkName, string LinkComment)
        {
            // The link reads its source by default unless the format only writes a target.
            return CreatesTheLink(LinkName, LinkComment, _Format != null && _Format.FormatAccess != SymbolsFormatAccess.ReadTarget);
        }

        /// <summary>Creates the link; when ReadSource is set, the module reads the source into it, unless it is a new file.</summary>
        public ISymbolsLink CreatesTheLink(string LinkName, string LinkComment, bool ReadSource)
        {
            // Needs a successful SelectLinkFormat. Because _Module is set to null once a link is
            // made, a second call without a new selection returns null.
            if (_Format == null || _Module == null) return null;
            SymbolsLink TheLink = new SymbolsLink(_Format, _Connection);
            TheLink.UpdateMode = SymbolsSharingManager.DefaultLinkUpdateMode;
            TheLink.AttachModule(_Module);
            if (!string.IsNullOrEmpty(LinkName)) TheLink.Name = LinkName;
            if (!string.IsNullOrEmpty(LinkComment)) TheLink.Comment.SetMonolanguageString(LinkComment, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // A new file to be written is never read, even when ReadSource is true.
            if (ReadSource && !IsNewFile)
            {
                SubscribeResult Result = TheLink.Read();
                // A failed read is recorded as a data error only when the module recorded none.
                // The link is still added and returned, so callers check DataErrors rather than a
                // null result.
                if (Result != SubscribeResult.Success && TheLink.DataErrors.Count == 0)
                    TheLink.AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, "Read of " + _Connection.IdentifierName + " : " + Result);
            }
            // When no name was set, the connection's file name is used without its extension. For
            // example, "C:\plc\line1.xml" gives "line1".
            if (string.IsNullOrEmpty(TheLink.Name) && _Connection != null)
                TheLink.Name = Path.GetFileNameWithoutExtension(_Connection.IdentifierName ?? string.Empty);
            SymbolsSharingManager.AddLink(TheLink);
            // The link now owns the module; dropping the reference stops the next SelectLinkFormat
            // from disposing it.
            _Module = null;
            return TheLink;
        }
    }

    /// <summary>Copies the information, symbols and data types of a link into another.</summary>
    public static partial class LinkCloner
    {
        public static void Clone(ISymbolsLink Source, ISymbolsLink Destination)
        {
            // The destination must be a link whose internals can be written; otherwise nothing is
            // copied.
            IInternalSymbolsLink Dest = Destination as IInternalSymbolsLink;
            if (Source == null || Dest == null) return;
            Dest.Name = Source.Name;
            Dest.Comment.CloneFrom(Source.Comment);
            Dest.Manufacturer = Source.Manufacturer;
            Dest.EngineeringTool = Source.EngineeringTool;
            Dest.ApplicativeID = Source.ApplicativeID;
            Dest.ApplicativeVersion = Source.ApplicativeVersion;
            Dest.SymbolsLinkSourceApplicativeStatus = Source.SymbolsLinkSourceApplicativeStatus;
            Dictionary<DataTypeBase, DataTypeBase> Types = new Dictionary<DataTypeBase, DataTypeBase>();
            // Pass one creates every type and group without contents and maps each source type to
            // its copy.
            CloneDataTypes(Source.DataTypes, Dest, null, Types);
            // Pass two fills the contents, so a field or array may refer to any type, including
            // one declared later. A type returned by AllDataTypes that pass one did not map would
            // make the dictionary lookup throw.
            foreach (DataTypeBase T in Source.DataTypes.AllDataTypes()) CloneDataTypeContent(T, Types[T], Types);
            // Symbols are copied last, when every type already has its copy.
            CloneSymbols(Source.Symbols, Dest, null, Types);
        }

        private static DataTypeBase Map(DataTypeBase T, Dictionary<DataTypeBase, DataTypeBase> Types)
        {
            DataTypeBase R;
            // Returns null both for a null type and for a type with no copy.
            return T != null && Types.TryGetValue(T, out R) ? R : null;
        }

        /// <summary>
        /// The copies belong to the destination link, as if made in the application's editor,
        /// so that the destination's format writes them.
        /// </summary>
        private static void CopyCommon(ItemBase From, ItemBase To)
        {
            To.Comment.CloneFrom(From.Comment);
            // Every copy, whatever its source origin, is marked as made in the editor.
            To.Origin = OriginType.UserEditor;
        }

        private static void CloneDataTypes(DataTypeList From, IInternalSymbolsLink Dest, DataTypesGroup Owner, Dictionary<DataTypeBase, DataTypeBase> Types)
        {
            foreach (DataTypeListItem Item in From)
            {
                DataTypesGroup G = Item as DataTypesGroup;
                if (G != null)
                {
                    // Groups are copied recursively, with the new group as the owner of their
                    // children. Groups are not put in the type map.
                    DataTypesGroup NewG = new DataTypesGroup(Dest, Owner, G.ID, G.Name);
                    CopyCommon(G, NewG);
                    CloneDataTypes(G.DataTypes, Dest, NewG, Types);
                    continue;
                }
                DataTypeBase T = (DataTypeBase)Item;
                DataTypeBase NewT;
                // Type tests run most specific first; any other type becomes a NamedBasicDataType.
                if (T is FunctionBlockDataType) NewT = new FunctionBlockDataType(Dest, Owner, T.ID, T.Name);
                else if (T is StructureDataType) NewT = new StructureDataType(Dest, Owner, T.ID, T.Name);
                else if (T is ArrayDataType) NewT = new ArrayDataType(Dest, Owner, T.ID, T.Name);
                else if (T is EnumerationDataType) NewT = new EnumerationDataType(Dest, Owner, T.ID, T.Name);
                else NewT = new NamedBasicDataType(Dest, Owner, T.ID, T.Name);
                CopyCommon(T, NewT);
                NewT.UserVisibleTypeName = T.UserVisibleTypeName;
                NewT.IsBlockMode = T.IsBlockMode;
                NewT.ExternDataSize = T.ExternDataSize;
                Types[T] = NewT;
            }
        }

        private static void CloneDataTypeContent(DataTypeBase T, DataTypeBase NewT, Dictionary<DataTypeBase, DataTypeBase> Types)
        {
            FunctionBlockDataType FB = T as FunctionBlockDataType;
            // The else-if keeps a function block from also going through the structure branch.
            if (FB != null)
            {
                FunctionBlockDataType NewFB = (FunctionBlockDataType)NewT;
                CloneFields(FB.InputFields, NewFB.InputFields, Types);
                CloneFields(FB.OutputFields, NewFB.OutputFields, Types);
                CloneFields(FB.InOutFields, NewFB.InOutFields, Types);
                CloneFields(FB.Fields, NewFB.Fields, Types);
            }
            else if (T is StructureDataType) CloneFields(((StructureDataType)T).Fields, ((StructureDataType)NewT).Fields, Types);
            ArrayDataType A = T as ArrayDataType;
            if (A != null)
            {
                ArrayDataType NewA = (ArrayDataType)NewT;
                // An array keeps either a mapped element type or a basic kind, not both.
                if (A.DimensionAttachedType != null) NewA.DimensionAttachedType = Map(A.DimensionAttachedType, Types);
                else NewA.DimensionTypeKind = A.DimensionTypeKind;
                NewA.StringLength = A.StringLength;
                // Each new dimension is built with the new array as its owner; the reference is
                // not kept here.
                foreach (ArrayDimension D in A.Dimensions) new ArrayDimension(NewA, D.FirstIndex, D.Count);
            }
            EnumerationDataType E = T as EnumerationDataType;
            if (E != null)
            {
                EnumerationDataType NewE = (EnumerationDataType)NewT;
                NewE.BaseOfType = E.BaseOfType;
                // Enumeration values are copied by name and value into new objects.
                foreach (ValueOfEnumerationDataType V in E.Values) NewE.Values.Add(new ValueOfEnumerationDataType(V.Name, V.Value));
            }
            NamedBasicDataType N = T as NamedBasicDataType;
            if (N != null)
            {
                NamedBasicDataType NewN = (NamedBasicDataType)NewT;
                NewN.OverridenType = N.OverridenType;
                NewN.StringLength = N.StringLength;
            }
            CloneRanges(T.Limits, NewT.Limits);
        }

        private static void CloneFields(FieldList From, FieldList To, Dictionary<DataTypeBase, DataTypeBase> Types)
        {
            foreach (Field F in From)
            {
                // FieldOrder is passed on, so fields keep their order in the new list.
                Field NewF = new Field(To, F.FieldOrder, F.ID, F.Name);
                CopyCommon(F, NewF);
                // As with arrays, a field keeps either a mapped type or its basic kind.
                if (F.AttachedType != null) NewF.AttachedType = Map(F.AttachedType, Types);
                else NewF.FieldTypeKind = F.FieldTypeKind;
                NewF.StringLength = F.StringLength;
                NewF.Access = F.Access;
                NewF.Address.CopyFrom(F.Address);
                CloneRanges(F.Limits, NewF.Limits);
            }
        }

        private static void CloneRanges(RangeDefinition From, RangeDefinition To)
        {
            foreach (AllowedValues V in From)
            {
                SimpleRange R = V as SimpleRange;
                // Only simple ranges are copied; other kinds of allowed values are skipped.
                if (R != null) To.Add(new SimpleRange(To, R.SetType, R.Step, R.DefaultValue, R.LowerValue, R.LowerComment, R.UpperValue, R.UpperComment));
            }
        }

        private static void CloneSymbols(SymbolList From, IInternalSymbolsLink Dest, SymbolsGroup Owner, Dictionary<DataTypeBase, DataTypeBase> Types)
        {
            foreach (SymbolsListItem Item in From)
            {
                SymbolsGroup G = Item as SymbolsGroup;
                if (G != null)
                {
                    SymbolsGroup NewG = new SymbolsGroup(Dest, Owner, G.ID, G.Name);
                    CopyCommon(G, NewG);
                    CloneSymbols(G.Symbols, Dest, NewG, Types);
                    continue;
                }
                Symbol S = Item as Symbol;
                // List items that are neither groups nor symbols are skipped.
                if (S == null) continue;
                // A symbol with a type gets the mapped copy of it; if that type has no copy, Map
                // gives null. Otherwise the basic kind is used.
                Symbol NewS = S.AttachedType != null
                    ? new Symbol(Dest, Owner, Map(S.AttachedType, Types), S.Name)
                    : new Symbol(Dest, Owner, S.DataTypeKind, S.Name);
                CopyCommon(S, NewS);
                NewS.StringLength = S.StringLength;
                NewS.Access = S.Access;
                NewS.Signature = S.Signature;
                NewS.Address.CopyFrom(S.Address);
                CloneRanges(S.Limits, NewS.Limits);
            }
        }
    }
}
