/*
 * Reads a symbol configuration XML export into the link model: link information, data types and
 * symbols. It can also update a link that was loaded earlier, using a newer export. OnOpenDocument
 * loads the XML and builds the namespace manager for the s prefix that every XPath query here
 * relies on; OnFillLinkInformationInfoFromSource then parses the header version and picks the
 * simple-type collector that CollectSourceDataTypes calls. Collection only fills
 * _DataTypesToProcess with SourceDataTypeElement entries keyed by type ID; LoadSourceDataTypes or
 * UpdateDataTypes then turn each unprocessed entry into a loaded type, and ResolveDataType loads
 * referenced entries on demand by recursing into the same paths. Symbols come last, read either
 * straight from the NodeList tree or, during an update, through FutureSymbol entries that are
 * matched against existing symbols by full name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

using System.Xml;
using JaldeMex.SymbolSharing.Utility;

using JaldeMex.SymbolSharing.Logging;

namespace JaldeMex.SymbolSharing.SoMachineFormat
{
    /// <summary>
    /// The module for Exchange protocol.
    /// </summary>
    public class Module: ModuleCommonBase
    {
        /// <summary>
        /// Signature shared by the two simple-type collectors; each takes the TypeList node and
        /// reports success.
        /// </summary>
        delegate bool CollectSimpleDataTypesAction(XmlNode TheRootNode);
        /// <summary>
        /// Set by OnFillLinkInformationInfoFromSource from the parsed header version and invoked by
        /// CollectSourceDataTypes, so the link information stage has to run before data types are
        /// collected; until then this delegate is null.
        /// </summary>
        CollectSimpleDataTypesAction _CollectSimpleDataTypes;

		/// <summary>
		/// Maps the prefix s to the symbol configuration schema namespace. Every SelectNodes and
		/// SelectSingleNode call with an s: path depends on it; it is created in OnOpenDocument and
		/// set to null again in OnCloseDocument.
		/// </summary>
		XmlNamespaceManager _NameSpaceManager;

        /// <summary>
        /// Raw text of the header Version element, kept so the too-old and too-recent error
        /// messages can quote it.
        /// </summary>
        string _CODESYSTextualVersion;
        int _XMLProjectContentVersionLevel;
        /// <summary>
        /// Lower and upper bounds for the packed header version, in the same major*10000 +
        /// minor*100 + build form, read from the module settings; a header version outside them
        /// makes the link information stage report failure.
        /// </summary>
        int _MinimunCODESYSVersionSupported;
        int _MaximunCODESYSVersionSupported;
        /// <summary>
        /// Tool name taken from the module settings and copied into the link's EngineeringTool; it
        /// stays null when the settings hold no usable Tool node.
        /// </summary>
        string _EngineeringToolName;

        /// <summary>
        /// Scratch table for type entries invented while parsing inline pointer and array
        /// declarations. Each simple-type collector creates it anew, the pointer and array helpers
        /// add to it and look it up, and the collector merges it into _DataTypesToProcess and
        /// clears it at the end of its run.
        /// </summary>
        Dictionary<string, SourceDataTypeElement> _CollectedGeneratedDataTypes;


        #region Stage Methods
        /// <summary>
        /// Constructs Exchange Module.
        /// </summary>
        public Module():
            base()
        {
            // Base-class options for this format: all intermediate versions are requested, data
            // type names must be unique, and symbol names need not be.
            _NeedAllIntermediateVersions = true;
            _EnsureUniqueSymbolNames = false;
            _EnsureUniqueDataTypeNames = true;
        }

        /// <summary>
        /// Called to open a file it processs the DataList
        /// </summary>
        /// <param name="FromStream">The source stream.</param>
        protected override SubscribeResult OnOpenDocument(Stream FromStream, out object TheSourceDocument)
        {
            // The out parameter is the document that every later stage casts back to XmlDocument.
            // XmlDocument.Load throws on malformed XML, so such a stream never reaches the
            // subscription check below.
            TheSourceDocument = new XmlDocument();
			dynamic d=TheSourceDocument;
			d.Load(FromStream);
			Module m=this;
			// The manager is built on the loaded document's name table so that XPath queries in
			// later stages resolve the s prefix against this document.
			m._NameSpaceManager=new XmlNamespaceManager(d.NameTable);
			m._NameSpaceManager.AddNamespace("s","http://www.3s-software.com/schemas/Symbolconfiguration.xsd");
            // Only a document whose root element is named Symbolconfiguration is subscribed; any
            // other XML is still loaded but reported as NotSubscribed.
            if (d.DocumentElement.Name=="Symbolconfiguration")
            {
                return SubscribeResult.Subscribed;
            }
            return SubscribeResult.NotSubscribed;
        }

        protected override void OnDispose()
        {

        }

        protected override void OnClose()
        {
            
        }

		/// <summary>
		/// Reads the tool name and the supported version bounds from the module settings document.
		/// Tool and Compatibility are both optional children of the settings root; when
		/// Compatibility is missing, both bounds are left as they were.
		/// </summary>
		protected override void OnGetSpecificModulesettings(XmlDocument TheSettings)
		{
            //Collect Engineering tools
            XmlNode EngineeringToolNode = TheSettings.DocumentElement.SelectSingleNode("Tool");
            if (EngineeringToolNode != null)
            {
                XmlAttribute TheAttribute = EngineeringToolNode.Attributes["Alias"];
                if (TheAttribute != null)
                {
                    // The numeric aliases 1 to 4 map to fixed tool names; any other alias value
                    // falls back to the Name attribute, and without a Name attribute the tool name
                    // stays unchanged.
                    switch (TheAttribute.Value)
                    {
                        case "1": _EngineeringToolName = "SoMachine Motion"; break;
                        case "2": _EngineeringToolName = "SoMachine"; break;
                        case "3": _EngineeringToolName = "CODESYS"; break;
                        case "4": _EngineeringToolName = "Machine Expert"; break;
                        default:
                            {
                                TheAttribute = EngineeringToolNode.Attributes["Name"];
                                if (TheAttribute != null)
                                {
                                    _EngineeringToolName = TheAttribute.Value;
                                }
                            }
                            break;
                    }
                }
            }
            XmlNode CompatibilityNode = TheSettings.DocumentElement.SelectSingleNode("Compatibility");
            if (CompatibilityNode != null)
            {
                XmlAttribute MinVersionAttribute = CompatibilityNode.Attributes["MinVersion"];
                if (MinVersionAttribute != null)
                {
                    // int.TryParse writes 0 into the field when it fails, so the default has to be
                    // written afterwards rather than before the call.
                    if (int.TryParse(MinVersionAttribute.Value, out _MinimunCODESYSVersionSupported) == false)
                    {
                        // Default minimum when MinVersion is not a number: 30500 + 3 = 30503
                        // (3.5.3).
                        _MinimunCODESYSVersionSupported = 30500 + 3;
                    }
                }
                else
                {
                    // A Compatibility node without MinVersion gets the same 30503 default as a
                    // non-numeric value.
                    _MinimunCODESYSVersionSupported = 30500 + 3;

                }
                XmlAttribute MaxVersionAttribute = CompatibilityNode.Attributes["MaxVersion"];
                if (MaxVersionAttribute != null)
                {
                    // A non-numeric MaxVersion means no upper bound: Int32.MaxValue lets every
                    // packed version pass the too-recent check.
                    if (int.TryParse(MaxVersionAttribute.Value, out _MaximunCODESYSVersionSupported) == false)
                    {
                        _MaximunCODESYSVersionSupported = Int32.MaxValue;
                    }
                }
                else
                {
                    // A missing MaxVersion also means no upper bound.
                    _MaximunCODESYSVersionSupported = Int32.MaxValue;

                }
            }


		}




		/// <summary>
		/// Drops the namespace manager, so any further s: query needs a new OnOpenDocument call
		/// first.
		/// </summary>
		protected override void OnCloseDocument(object SourceContent, SubscribeResult ProcessResult)
        {
            if (_NameSpaceManager != null)
			{
				_NameSpaceManager=null;
			}
        }


        #endregion

        #region Source reader 
        /// <summary>
        /// Builds the type ID used for types that are only named inline, by prefixing T_ to the
        /// IEC-compatible form of the name. The pointer and array helpers use it as the key into
        /// _DataTypesToProcess and _CollectedGeneratedDataTypes, so the same IEC text always maps
        /// to the same key.
        /// </summary>
        private string MakeCODESYSIDFromTypeIECName(string IECTypeName)
        {
            return "T_" + Utilities.MakeItemNameIECCompatibleName(IECTypeName);
        }

        /// <summary>
        /// Turns a based literal into decimal text for the given base type; text with no '#' after
        /// position 0 comes back unchanged. The character just before the last '#' picks the base:
        /// 6 means 16, 8 means 8 and 2 means 2. Example: "16#FF" with INT is cut to "FF", and
        /// Convert.ToInt16("FF", 16) gives "255"; "2#101" with DINT gives "5". Supported is set to
        /// true here.
        /// </summary>
        private string EnsureValueAsDecimalRepresentation(string TextValue ,
                                                            DataTypeKind ForBaseType,
                                                            out bool Supported)
        {
            string Result = TextValue;
            Supported = true;
            bool HexFormat = false;
            int PositionOfSharp =TextValue.LastIndexOf('#');
            // PositionOfSharp must be above 0 so that there is a character before '#' to inspect;
            // a literal that starts with '#' is returned as it is.
            if (PositionOfSharp > 0)//For numerical based value eg. hexa decimal, octal or binary
            {
                //Extract domain for conversion
                int DomainForConversion = 10;//decimal by default
                // Any other character before '#', as in a typed literal like INT#5, leaves
                // HexFormat false, and the text after '#' is returned as it stands, so "INT#5"
                // becomes "5".
                switch (TextValue[PositionOfSharp-1])
                {
                    case '6'://Hex
                        {
                            DomainForConversion = 16;
                            HexFormat=true;
                        }
                        break;
                    case '8'://Octo
                        {
                            DomainForConversion = 8;
                            HexFormat=true;
                        } 
                        break;
                    case '2'://Bin
                        {
                            DomainForConversion = 2;
                            HexFormat=true;
                        }
                        break;
                }

                //Make value String for conversion
                TextValue =TextValue.Substring(PositionOfSharp+1);
                //Remove extra characters after value
                {
                    // Cuts the digits at the first space or closing parenthesis, so a bound taken
                    // from a subrange text such as "16#FF)" reduces to "FF"; a stop character at
                    // index 0 is not cut.
                    int EndOfSubstances = TextValue.IndexOfAny(new char[] { ' ', ')'});
                    if (EndOfSubstances > 0)
                    {
                        TextValue = TextValue.Substring(0, EndOfSubstances);
                    }
                }
                if (HexFormat)
                {
                    // Convert with base 16, 8 or 2 reads the digits as a two's complement bit
                    // pattern of the target width, so 16#FFFF for INT gives -1. A base type not
                    // listed here, such as WORD, leaves Result as the original text with its
                    // prefix, so "16#FF" stays "16#FF".
                    switch (ForBaseType)//We should check the variant necessity to cast this number
                    {
                        case DataTypeKind.SINT:  Result = Convert.ToInt16(TextValue, DomainForConversion).ToString(); break;
                        case DataTypeKind.INT: Result = Convert.ToInt16(TextValue, DomainForConversion).ToString(); break;
                        case DataTypeKind.DINT: Result = Convert.ToInt32(TextValue, DomainForConversion).ToString(); break;
                        case DataTypeKind.LINT: Result = Convert.ToInt64(TextValue, DomainForConversion).ToString(); break;

                        case DataTypeKind.USINT: Result = Convert.ToUInt16(TextValue, DomainForConversion).ToString(); break;
                        case DataTypeKind.UINT: Result = Convert.ToUInt16(TextValue, DomainForConversion).ToString(); break;
                        case DataTypeKind.UDINT: Result = Convert.ToUInt32(TextValue, DomainForConversion).ToString(); break;
                        case DataTypeKind.ULINT: Result = Convert.ToUInt64(TextValue, DomainForConversion).ToString(); break;
                    }
                }
                else
                {
                    Result = TextValue;//keep as is
                }
            }
            return Result;
        }
         


        /// <summary>
        /// Byte size of an elementary kind, used to size NamedBasicDataType entries and to total
        /// field sizes in the field list readers. STRING and WSTRING give 0 because their size
        /// depends on the length, which callers add on their own; any kind not listed, such as
        /// UNKNOWN or a structured kind, also gives 0.
        /// </summary>
        private int MakeCODESYSDataTypeSize(DataTypeKind TheDataTypeKind)
        {
            int Result = 0;
            switch (TheDataTypeKind)
            {
                case DataTypeKind.ANY:
                case DataTypeKind.WORD:
                    Result = 2;
                    break;


                case DataTypeKind.BOOL:
                case DataTypeKind.CHAR:
                case DataTypeKind.SINT:
                case DataTypeKind.USINT:
                    Result = 1;
                    break;
                case DataTypeKind.INT:
                case DataTypeKind.UINT:
                case DataTypeKind.DWORD:
                    Result = 2;
                    break;
                case DataTypeKind.DINT:
                case DataTypeKind.UDINT:
                case DataTypeKind.REAL:
                    Result = 4;
                    break;
                case DataTypeKind.LINT:
                case DataTypeKind.ULINT:
                case DataTypeKind.LREAL:
                    Result = 8;
                    break;
                case DataTypeKind.STRING:
                case DataTypeKind.WSTRING:
                    Result = 0;
                    break;
                case DataTypeKind.DATE:
                case DataTypeKind.TIME:
                case DataTypeKind.TOD:
                case DataTypeKind.LTOD:
                    Result = 4;
                    break;

            }
            return Result;
        }

        /// <summary>
        /// Maps a typeclass attribute value to a DataTypeKind. Several class names share a kind:
        /// Byte and USInt both give USINT, Word gives UINT, DWord gives UDINT and LWord gives
        /// ULINT. Any unlisted class returns UNKNOWN, which the default branch of the 3.5.6
        /// collector then stores as the entry's kind.
        /// </summary>
        private DataTypeKind ConvertCODESYSTypeClassToBrickDataType(string TypeClass)
        {
            DataTypeKind Result = DataTypeKind.UNKNOWN;
            switch (TypeClass)
            {
                case "Bit":
                case "Bool":
                    Result = DataTypeKind.BOOL;
                    break;
                case "Byte":
                case "USInt":
                    Result = DataTypeKind.USINT;
                    break;
                case "SInt":
                    Result = DataTypeKind.SINT;
                    break;
                case "Char":
                    Result = DataTypeKind.CHAR;
                    break;
                case "Word":
                case "UInt":
                    Result = DataTypeKind.UINT;
                    break;
                case "Int":
                    Result = DataTypeKind.INT;
                    break;
                case "DWord":
                case "UDInt":
                    Result = DataTypeKind.UDINT;
                    break;
                case "DInt":
                    Result = DataTypeKind.DINT;
                    break;
                case "LWord":
                case "ULInt":
                    Result = DataTypeKind.ULINT;
                    break;
                case "LInt":
                    Result = DataTypeKind.LINT;
                    break;
                case "Real":
                    Result = DataTypeKind.REAL;
                    break;
                case "LReal":
                    Result = DataTypeKind.LREAL;
                    break;
                case "String":
                    Result = DataTypeKind.STRING;
                    break;
                case "WString":
                    Result = DataTypeKind.WSTRING;
                    break;
                case "Time":
                    Result = DataTypeKind.TIME;
                    break;
                case "Date":
                    Result = DataTypeKind.DATE;
                    break;
                // DateAndTime is stored as LTOD and TimeOfDay as TOD.
                case "DateAndTime":
                    Result = DataTypeKind.LTOD;
                    break;
                case "TimeOfDay":
                    Result = DataTypeKind.TOD;
                    break;

            }
            return Result;
        }

        /// <summary>
        /// Maps the access attribute text to AccessMode; any other text, including an empty value,
        /// gives None.
        /// </summary>
        private AccessMode ResolveAccess(string AccessValue)
        {
            switch (AccessValue)
            {
                case "Read": return AccessMode.Read;
                case "ReadWrite": return AccessMode.ReadWrite;
                case "Write": return AccessMode.Write;
                default: return AccessMode.None;
            }
        }
        #endregion


        #region Read of source 
        /*
		 * Priciple :
		 * Fill link general informations and fill the Data Types without any link
		 * Make the linkage i.e Struct-Fields-datatypes
		 * 
		 * The symbols are not handle by this function
		 */
        /// <summary>
        /// Fills the link information from a SoMachine Export File.
        /// </summary>
        /// <returns>True if the source version is supported.</returns>
        protected override bool OnFillLinkInformationInfoFromSource(object SourceContent)
        {
            // Header/ProjectInfo and Header/Version are expected: an XmlNode indexer returns null
            // for a missing child, so a document without them fails here with an exception. Result
            // only turns false for a version outside the bounds, and the simple-type collector is
            // still chosen in that case so later stages can run.
            bool Result = true;

            XmlDocument TheSourceSdd = (XmlDocument)SourceContent;
            //Load all information for project edm::/Data/SoMachine/ProjectDescriptor
            XmlNode ProjectInformation = TheSourceSdd.DocumentElement["Header"]["ProjectInfo"];
            // devicename becomes the link name and name becomes the ApplicativeID; the
            // manufacturer comes from the link format, not from the file, and the applicative
            // version is left empty.
            _AssociatedLink.Name = ProjectInformation.Attributes["devicename"].Value;
            _AssociatedLink.Manufacturer = _AssociatedLinkFormat.Manufacturer;
            _AssociatedLink.ApplicativeID = ProjectInformation.Attributes["name"].Value;
            _AssociatedLink.EngineeringTool = _EngineeringToolName;
            _AssociatedLink.ApplicativeVersion = "";
            _AssociatedLink.SymbolsLinkSourceApplicativeStatus = SymbolsLinkSourceApplicativeStatus.NoStatus;


            //Collect version and check if can process current file
            XmlNode VersionNode = TheSourceSdd.DocumentElement["Header"]["Version"];
            _CODESYSTextualVersion = VersionNode.InnerText;
            if (!string.IsNullOrWhiteSpace(_CODESYSTextualVersion))
            {
                string[] Parts = _CODESYSTextualVersion.Split('.');
                int ParsedValue;
                if (int.TryParse(Parts[0], out ParsedValue))
                {
                    _XMLProjectContentVersionLevel = ParsedValue*10000;
                    if (int.TryParse(Parts[1], out ParsedValue))
                    {
                        _XMLProjectContentVersionLevel += ParsedValue * 100;
                        if (int.TryParse(Parts[2], out ParsedValue))
                        {
                            _XMLProjectContentVersionLevel += ParsedValue;
                        }
                    }
                    
                    
                }
                else
                {
                    _XMLProjectContentVersionLevel = 0;
                }
            }
            else
            {
                _XMLProjectContentVersionLevel = 0;
            }
            // "3.5.6.0"
            if (_XMLProjectContentVersionLevel < _MinimunCODESYSVersionSupported)
            {
                // Each check can only lower Result, and each bound that is crossed raises its own
                // error.
                Result = false;
                RaiseError(ErrorCodes.RemoteConfigurationNotSupported, " Source version is too old :" +
                    _CODESYSTextualVersion);
            }
            if (_XMLProjectContentVersionLevel > _MaximunCODESYSVersionSupported)
            {
                Result = false;
                RaiseError(ErrorCodes.RemoteConfigurationNotSupported, " Source version is too recent :" +
                    _CODESYSTextualVersion + ", load might generate errors");
            }


            // Below 30506 the collector that ignores the aliasedtype attribute is used; from 30506
            // on, the one that also handles aliased and aliased subrange types.
            if (_XMLProjectContentVersionLevel < 30506)//3.5.6 has introduced simpltype node
            {
                _CollectSimpleDataTypes = CollectSimpleDataTypes_V3_3_0;
            }
            else
            {
                _CollectSimpleDataTypes = CollectSimpleDataTypes_V3_5_6;
            }
            return Result;
        }

        /// <summary>
        /// User-defined types and arrays are collected before simple types because the pointer and
        /// array helpers called by the simple-type collector look up IDs in _DataTypesToProcess; an
        /// entry already present there is referenced instead of being generated again. Result uses
        /// &amp;= so both collectors run even when the first reports false.
        /// </summary>
        protected override bool CollectSourceDataTypes(object SourceContent)
        {
            bool Result = true;
            XmlDocument TheSourceSdd = (XmlDocument)SourceContent;
            XmlNode RootNode = TheSourceSdd.DocumentElement["TypeList"];
            Result &= CollectUserDefinedDataTypes(RootNode);
            // Invokes the collector chosen from the header version in
            // OnFillLinkInformationInfoFromSource.
            Result &= _CollectSimpleDataTypes(RootNode);
            return Result;
        }


        /// <summary>
        /// Collector for content levels from 30506 on. It creates one entry per TypeSimple node,
        /// keyed by the name attribute. Most elementary types are marked Processed at once; enums,
        /// references, pointers, subranges and aliases are left for LoadSourceDataTypes. Inline
        /// types invented while parsing pointer declarations are merged in at the end.
        /// </summary>
        private bool CollectSimpleDataTypes_V3_5_6(XmlNode TheRootNode)
        {
            bool Result = true;
            string DataTypeToCheck = null;
            _CollectedGeneratedDataTypes = new Dictionary<string, SourceDataTypeElement>();
            //Collect Simple Types
            bool AddIt;
            SourceDataTypeElement ElementToPopulate;
            string TypeClass;
            foreach (XmlNode TestingNode in TheRootNode.SelectNodes("s:TypeSimple", _NameSpaceManager))
            {
                AddIt = true;
                ElementToPopulate = new SourceDataTypeElement();
                ElementToPopulate.ID = TestingNode.Attributes["name"].Value;
                TypeClass=null;
                // Without aliasedtype, iecname and typeclass describe the type itself. With it,
                // the class is rewritten to Alias unless it is Subrange, so the switch below sends
                // every other aliased class to the Alias branch.
                if (TestingNode.Attributes["aliasedtype"] == null)
                {
                    ElementToPopulate.Name = TestingNode.Attributes["iecname"].Value;
                    TypeClass = TestingNode.Attributes["typeclass"].Value;
                    ElementToPopulate.UserName = ElementToPopulate.Name;
                }
                else
                {
                    ElementToPopulate.IsAlias = true;
                    TypeClass = TestingNode.Attributes["typeclass"].Value;
                    if (TypeClass != "Subrange")
                    {
                        TypeClass = "Alias";
                    }

                }

                switch (TypeClass)
                {
                    // Bit maps to BOOL but is not marked Processed, so LoadSourceDataType visits
                    // it later and its default branch only marks it done.
                    case "Bit":
                        ElementToPopulate.Kind = DataTypeKind.BOOL;
                        ElementToPopulate.SourceLocation = TestingNode;
                        break;
                    // A reference is dropped entirely at content levels up to 30300; otherwise its
                    // basetype ID, if present, is stored for later resolution.
                    case "Reference":
                        //Changed because of 3.5.6+
                        if (_XMLProjectContentVersionLevel <= 30300)
                        {
                            AddIt = false;
                        }
                        else
                        {
                            CollectReferenceDefinition(ref ElementToPopulate, TestingNode);
                            ElementToPopulate.SourceLocation = TestingNode;
                        }
                        break;
                    case "Enum":
                        ElementToPopulate.Kind = DataTypeKind.__ENUM;
                        ElementToPopulate.SourceLocation = TestingNode;
                        break;

                     // Pointer entries are parsed from Name, which here is the iecname text of a
                     // non-aliased node, for example POINTER TO INT.
                     case "Pointer":
                         CollectOfPointerDefinition(ref ElementToPopulate, TestingNode);
                        break;

                    #region handles subrange (online param definition)
                    // Subranges are read later by ReadOnlineNamedBasicType, which needs bracketed
                    // text such as INT(0..100). For an aliased subrange that text comes from
                    // aliasediecname and is kept in ExtendedTypeDefinition.ExpectedUserTypeName;
                    // otherwise the entry's own name is used.
                    case "Subrange":
                        {
                            ElementToPopulate.ExtendedKind = ExtendedDataTypeKind.OnlineNamedBasicDefinition;
                            string TypeName;
                            if (ElementToPopulate.IsAlias)
                            {
                                ElementToPopulate.Name = TestingNode.Attributes["iecname"].Value;
                                TypeName = TestingNode.Attributes["aliasediecname"].Value;
                                ElementToPopulate.UserName = ElementToPopulate.Name;
                                ElementToPopulate.ExtendedTypeDefinition = new OnlineTypeDefinition();
                                ElementToPopulate.ExtendedTypeDefinition.ExpectedUserTypeName = TypeName;

                            }
                            else
	                        {
                                TypeName = ElementToPopulate.Name;
                            }
		                    // Subrange text without '(' throws, and nothing in this collector
		                    // catches it, so one such node ends the whole type collection.
		                    int OpeningBracketPosition=TypeName.IndexOf('(');
							if(OpeningBracketPosition>=0)
							{
								DataTypeToCheck=TypeName.Substring(0,OpeningBracketPosition).Trim();
							}
							else
							{
								throw new InvalidOperationException();//It is a problem as we can not or will not be able to process it
							}
							// The name is made IEC-compatible only after the base type text has
							// been taken from its original form.
							ElementToPopulate.Name = Utilities.MakeItemNameIECCompatibleName(ElementToPopulate.Name);
                            // ALIAS_TO_ONLINE_CONSTRAINT together with the
                            // OnlineNamedBasicDefinition extended kind sends the entry to
                            // ReadOnlineNamedBasicType, because LoadSourceDataType switches on
                            // ExtendedKind before Kind.
                            ElementToPopulate.Kind = DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT;
                            ElementToPopulate.SourceLocation = TestingNode;
                        }
                        break;
                    #endregion
                    #region Alias
                    // The aliased name is cut at '(' to find its base, so an alias of STRING(80)
                    // checks STRING. An elementary base turns the entry into
                    // ALIAS_TO_ONLINE_CONSTRAINT, which ReadNamedBasicType later reads through its
                    // IsAlias branch. When the converter returns UNKNOWN, the kind stays UNKNOWN,
                    // AliasType is replaced by the aliasedtype ID, and the loader only marks the
                    // entry done.
                    case "Alias":
                        {
							string TypeClass2=TestingNode.Attributes["typeclass"].Value;
                            ElementToPopulate.Name = TestingNode.Attributes["iecname"].Value;
                            ElementToPopulate.AliasType=TestingNode.Attributes["aliasediecname"].Value;
                            ElementToPopulate.UserName = TestingNode.Attributes["iecname"].Value;
                            int OpeningBracketPosition2=ElementToPopulate.AliasType.IndexOf('(');
							if(OpeningBracketPosition2>=0)
							{
								DataTypeToCheck=ElementToPopulate.AliasType.Substring(0,OpeningBracketPosition2).Trim();//We should be sure that we have at least one element, otherwise exception
							}
							else
							{
								DataTypeToCheck=ElementToPopulate.AliasType;
							}                           
							ElementToPopulate.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(DataTypeToCheck);

	                        if(ElementToPopulate.Kind == DataTypeKind.UNKNOWN)
                            {
                                ElementToPopulate.AliasType = TestingNode.Attributes["aliasedtype"].Value;
                            }
							else
							{
								ElementToPopulate.Kind = DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT;
							}

							ElementToPopulate.SourceLocation = TestingNode;
                        }
                        break;
                    #endregion
                    // Userdef simple nodes are only named placeholders: kind UNKNOWN and already
                    // Processed, so the loaders skip them and ResolveDataType returns them without
                    // reading.
                    case "Userdef":
                        {
                            ElementToPopulate.Kind = DataTypeKind.UNKNOWN;
                            ElementToPopulate.UserName = TestingNode.Attributes["iecname"].Value;
                            ElementToPopulate.Processed = true;
                        }
                        break;
                    // Elementary classes map straight to a kind and are finished here. String
                    // length comes from the size attribute: STRING with size 81 gives 81 - 1 = 80,
                    // and WSTRING with size 162 gives 162 / 2 - 1 = 80.
                    default:
                        ElementToPopulate.Kind = ConvertCODESYSTypeClassToBrickDataType(TypeClass);
                        if (ElementToPopulate.Kind == DataTypeKind.STRING)
                        {
                            ElementToPopulate.StringLength = Convert.ToInt32(TestingNode.Attributes["size"].Value) - 1;
                        }
                        if (ElementToPopulate.Kind == DataTypeKind.WSTRING)
                        {
                            ElementToPopulate.StringLength = Convert.ToInt32(TestingNode.Attributes["size"].Value) / 2 - 1;
                        }
                        ElementToPopulate.Processed = true;
                        break;
                }

                // AddIt is false only for references at old content levels, which are left out of
                // the table.
                if (AddIt)
                {
                    _DataTypesToProcess.Add(ElementToPopulate.ID, ElementToPopulate);
                }
            }//for eachnodes!

            // Generated entries are added only when no collected node already has the same ID, so
            // a declared type always takes precedence over a generated one; the scratch table is
            // then cleared for the next run.
            foreach (SourceDataTypeElement SDTE in _CollectedGeneratedDataTypes.Values)
            {
                if (!_DataTypesToProcess.ContainsKey(SDTE.ID))
                {
                    _DataTypesToProcess.Add(SDTE.ID, SDTE);
                }
            }
            _CollectedGeneratedDataTypes.Clear();
            return Result;
        }

        /// <summary>
        /// Removes every leading 11-character "POINTER TO " prefix, so POINTER TO POINTER TO INT
        /// ends as INT. It then fills the entry from what is pointed to and marks it IsPointer;
        /// fields and symbols of an IsPointer type later get DWordAccess indirect addressing.
        /// </summary>
        private void CollectOfPointerDefinition(ref SourceDataTypeElement TheNewEntryToParse, XmlNode TheNode)
        {
            string PointedDataTypeName = TheNewEntryToParse.Name.Substring(11);
            while (PointedDataTypeName.ToUpper().StartsWith("POINTER TO"))
            {
                PointedDataTypeName = PointedDataTypeName.Substring(11);
            }
            CollectOfInlineDefinition(ref TheNewEntryToParse, PointedDataTypeName, TheNode);
            TheNewEntryToParse.IsPointer = true;
        }


        /// <summary>
        /// Chooses between an array target, recognised only by the exact prefix "ARRAY [", and any
        /// other target; on both paths the entry's SourceLocation is set to the node.
        /// </summary>
        private void CollectOfInlineDefinition(ref SourceDataTypeElement TheNewEntryToParse, string IECBaseName, XmlNode TheNode)
        {
            if (IECBaseName.StartsWith("ARRAY ["))
            {
                CollectOfPointerToArray(ref TheNewEntryToParse, IECBaseName);
            }
            else
            {
                CollectOfPointerToSimpleType(ref TheNewEntryToParse, TheNode, IECBaseName);
            }
            TheNewEntryToParse.SourceLocation = TheNode;

        }


        /// <summary>
        /// A reference with a basetype attribute keeps that ID, and ReadPointerToBeResolved later
        /// copies kind and loaded type from it. Without basetype, the reference becomes a finished
        /// UNKNOWN entry.
        /// </summary>
        private void CollectReferenceDefinition(ref SourceDataTypeElement TheEntry, XmlNode TheNode)
        {

            XmlAttribute PointedID = TheNode.Attributes["basetype"];
            if (PointedID != null)
            {
                TheEntry.PointedTypeID = PointedID.Value;
                TheEntry.NeedToResolvePointedType = true;
            }
            else
            {
                TheEntry.Kind = DataTypeKind.UNKNOWN;
                TheEntry.Processed = true;
            }


        }


        /// <summary>
        /// Handles three kinds of target: a STRING(n) or WSTRING(n), any other bracketed name, and
        /// a plain name. A plain elementary name finishes the entry at once; a plain user type name
        /// leaves a PointedTypeID, built with MakeCODESYSIDFromTypeIECName, for
        /// ReadPointerToBeResolved to follow.
        /// </summary>
        private void CollectOfPointerToSimpleType(ref SourceDataTypeElement TheEntry, XmlNode TheNode, string IECBaseName)
        {
            if (IECBaseName.Contains("("))
            {
                // The length is read from the entry name after its first 11 characters. For
                // POINTER TO STRING(80), List is STRING(80) and FirstBracket is 6, so the
                // substring from 7 with length 10 - 2 - 6 = 2 gives 80. A non-numeric length gives
                // StringLength 0 and raises an error, but the entry is still added.
                if (IECBaseName.Contains("STRING(") || IECBaseName.Contains("WSTRING("))
                {
                    string List = TheEntry.Name.Substring(11);
                    int FirstBracket = List.IndexOf("(");
                    IECBaseName = List.Substring(0, FirstBracket);
                    TheEntry.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(IECBaseName);
                    string ParameterList = List.Substring(FirstBracket + 1, List.Length - 2 - FirstBracket);
                    int ParsedValue;
                    if (int.TryParse(ParameterList, out ParsedValue))
                    {
                        TheEntry.StringLength = ParsedValue;
                    }
                    else
                    {
                        TheEntry.StringLength = 0;
                        string Message = TheEntry.Name + " has a bad String length definition :" + ParameterList;
                        LogHelper.Error(Message);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }

                }
                else
                {
                    //Function block
                    TheEntry.Kind = DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT;
                    // Bracketed non-string targets are resolved later through the pointed ID, and
                    // Processed is reset to false below so that LoadSourceDataTypes visits the
                    // entry.
                    TheEntry.NeedToResolvePointedType = true;


                    // The target's ID is derived from its IEC name. Only when the main table has
                    // no entry with that ID is a placeholder of kind ALIAS_TO_ONLINE_CONSTRAINT
                    // prepared; the comparison below then decides between registering it with
                    // PointedTypeID set and marking this entry UNKNOWN.
                    string IdForPotentialyUndefinedProperty = MakeCODESYSIDFromTypeIECName(IECBaseName);
                    if (!_DataTypesToProcess.ContainsKey(IdForPotentialyUndefinedProperty))
                    {
                        SourceDataTypeElement ArrayItem = new SourceDataTypeElement();
                        ArrayItem.ID = IdForPotentialyUndefinedProperty;
                        ArrayItem.Name = Utilities.MakeItemNameIECCompatibleName(IECBaseName);
                        ArrayItem.UserName = IECBaseName;
                        ArrayItem.Kind = DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT;
                        ArrayItem.ExtendedKind = ExtendedDataTypeKind.OnlineNamedBasicDefinition;
                        //Check if the ID has already been changed
                        if (ArrayItem.ID != IdForPotentialyUndefinedProperty)//First item to be created is selected
                        {
                            _CollectedGeneratedDataTypes.Add(ArrayItem.ID, ArrayItem);
                            TheEntry.PointedTypeID = IdForPotentialyUndefinedProperty;
                        }
                        else//Another module has created this type before we could get this table for update and create it. DON'T Duplicate it
                        {
                            TheEntry.Kind = DataTypeKind.UNKNOWN;
                        }
                    }

                    //We need to update EntryPointedAlias even if we are not the creator => Another module has made the effort to make ID accessible.
                    TheEntry.Name = IECBaseName;
                    TheEntry.Processed = false;
                }
            }
            else
            {
                TheEntry.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(IECBaseName);
                // In this class, kinds below UNKNOWN are the elementary kinds. Such a target
                // completes the entry under the base name, so POINTER TO INT ends as kind INT,
                // Processed and IsPointer.
                if (TheEntry.Kind < DataTypeKind.UNKNOWN)
                {
                    TheEntry.Name = IECBaseName;
                    TheEntry.Processed = true;
                }
                else
                {


                    TheEntry.Name = IECBaseName;
                    TheEntry.PointedTypeID = MakeCODESYSIDFromTypeIECName(IECBaseName);
                    // An entry whose pointed ID equals its own ID would point at itself, so it is
                    // made UNKNOWN with nothing left to resolve.
                    if (TheEntry.PointedTypeID != TheEntry.ID)
                    {
                        TheEntry.NeedToResolvePointedType = true;
                    }
                    else
                    {
                        TheEntry.Kind = DataTypeKind.UNKNOWN;
                        TheEntry.NeedToResolvePointedType = false;
                    }
                }
            }
        }


        /// <summary>
        /// The array declaration text is the key: its ID is looked up first in _DataTypesToProcess,
        /// then in _CollectedGeneratedDataTypes, and a new array entry is generated and parsed only
        /// when both miss. On every path the entry keeps kind ARRAY, points at that ID and needs
        /// resolution, so ReadPointerToBeResolved later copies the array's loaded type.
        /// </summary>
        private void CollectOfPointerToArray(ref SourceDataTypeElement TheEntry, string IECBaseName)
        {
            TheEntry.Kind = DataTypeKind.ARRAY;
            string IDForethisArrayItem = MakeCODESYSIDFromTypeIECName(IECBaseName);
            //Is the pointed to an existing array
            SourceDataTypeElement PreexistingDataTypeEntry;
            if (_DataTypesToProcess.TryGetValue(IDForethisArrayItem, out PreexistingDataTypeEntry))
            {
                TheEntry.PointedTypeID = IDForethisArrayItem;
                TheEntry.NeedToResolvePointedType = true;
            }
            else
            {
                if (_CollectedGeneratedDataTypes.TryGetValue(IDForethisArrayItem, out PreexistingDataTypeEntry))
                {
                    TheEntry.PointedTypeID = IDForethisArrayItem;
                }
                else
                {
                    #region Create a new remapped entry to hold this unregistered array description
                    //we will have to created it....with a new ID. But first we need to know the array informations, type dimension etc...that will be in
                    //GetArrayPointedDefinitionForEntry
                    SourceDataTypeElement ArrayItem = new SourceDataTypeElement();
                    ArrayItem.ID = IDForethisArrayItem;
                    ArrayItem.Name = Utilities.MakeItemNameIECCompatibleName(IECBaseName);
                    ArrayItem.UserName = IECBaseName;
                    ArrayItem.Kind = DataTypeKind.ARRAY;
                    GetArrayPointedDefinitionForEntry(ref ArrayItem, IECBaseName);
                    _CollectedGeneratedDataTypes.Add(ArrayItem.ID, ArrayItem);
                    //This creates an extended CODESYS definition to be processed in LoadSourceDataTypes
                    TheEntry.ExtendedKind = ExtendedDataTypeKind.OnlineArrayDefinition;
                    TheEntry.PointedTypeID = IDForethisArrayItem;


                    #endregion
                }
            }
            TheEntry.NeedToResolvePointedType = true;
        }


        /// <summary>
        /// Parses one level of inline type text into TheCurrentLevelEntry and makes sure an entry
        /// exists for what that level refers to, recursing for nested declarations. ARRAY text
        /// fills the dimension string and element type; POINTER TO or REFERENCE text has its prefix
        /// removed and sets IsPointer; any other text is taken as the element name. IsResolved is
        /// true only for the pointer and reference forms, and only then is the kind copied from the
        /// target.
        /// </summary>
        private void GetArrayPointedDefinitionForEntry(ref SourceDataTypeElement TheCurrentLevelEntry, string IECBaseName)
        {
            string PointedDataTypeName = IECBaseName;
            string PointedDataTypeUniqueIdInCODESYSContext = null;
            bool IsOnlyAnArray = IECBaseName.StartsWith("ARRAY");
            bool IsResolved = false;
            if (IsOnlyAnArray)
            {


                //CODESYS uses internally dot dot notation for the array definition => [x..y,z..t] can't happend
                int OFValueDelimiter = IECBaseName.IndexOf("OF ");
                // Example: ARRAY [0..9] OF INT gives INT after the first "OF ", DimensionString
                // 0..9 taken between the first '[' and the first ']', and an expected ID built
                // from INT. For ARRAY [0..9] OF ARRAY [1..2] OF INT the element text is ARRAY
                // [1..2] OF INT, which the recursive call further down parses.
                PointedDataTypeName = IECBaseName.Substring(OFValueDelimiter + 3);
                PointedDataTypeUniqueIdInCODESYSContext = MakeCODESYSIDFromTypeIECName(PointedDataTypeName);
                TheCurrentLevelEntry.Kind = DataTypeKind.ARRAY;
                TheCurrentLevelEntry.ExtendedTypeDefinition = new OnlineTypeDefinition();
                TheCurrentLevelEntry.ExtendedTypeDefinition.ExpectedUserTypeName = PointedDataTypeName;
                TheCurrentLevelEntry.ExtendedTypeDefinition.ExpectedID = PointedDataTypeUniqueIdInCODESYSContext;
                TheCurrentLevelEntry.ExtendedKind = ExtendedDataTypeKind.OnlineArrayDefinition;
                TheCurrentLevelEntry.PointedTypeID = PointedDataTypeUniqueIdInCODESYSContext;
                //Get the array dimension
                int FirstEnclosingBracket = IECBaseName.IndexOf('[');
                int LastEnclosingBracket = IECBaseName.IndexOf(']');
                TheCurrentLevelEntry.ExtendedTypeDefinition.DimensionString = IECBaseName.Substring(FirstEnclosingBracket + 1, LastEnclosingBracket - FirstEnclosingBracket - 1);
            }
            else
            {
                // Every leading POINTER TO is removed 11 characters at a time, so the ID is built
                // from the innermost target name.
                IsResolved = IECBaseName.StartsWith("POINTER TO");
                if (IsResolved)
                {
                    IECBaseName = IECBaseName.Substring(11);
                    //We need to resolve all POINTER TO
                    while (IECBaseName.ToUpper().StartsWith("POINTER TO"))
                    {
                        IECBaseName = IECBaseName.Substring(11);
                    }
                    PointedDataTypeUniqueIdInCODESYSContext = MakeCODESYSIDFromTypeIECName(IECBaseName);
                    PointedDataTypeName = IECBaseName;
                    TheCurrentLevelEntry.IsPointer = true;
                }
                else
                {
                    IsResolved = IECBaseName.StartsWith("REFERENCE");
                    if (IsResolved)
                    {
                        // The first 10 characters of the reference text are dropped before the
                        // target ID is built from the remainder.
                        IECBaseName = IECBaseName.Substring(10);
                        PointedDataTypeUniqueIdInCODESYSContext = MakeCODESYSIDFromTypeIECName(IECBaseName);
                        PointedDataTypeName = IECBaseName;
                        TheCurrentLevelEntry.IsPointer = true;
                    }
                    else
                    {
                        PointedDataTypeUniqueIdInCODESYSContext = MakeCODESYSIDFromTypeIECName(PointedDataTypeName);
                        PointedDataTypeName = IECBaseName;

                    }
                }
            }
            SourceDataTypeElement PreexistingDataTypeEntry = null;
            // A target already in the main table is reused as it is; only the pointer and
            // reference forms copy its kind and ask for later resolution.
            if (_DataTypesToProcess.TryGetValue(PointedDataTypeUniqueIdInCODESYSContext, out PreexistingDataTypeEntry))
            {
                if (IsResolved)
                {
                    TheCurrentLevelEntry.Kind = PreexistingDataTypeEntry.Kind;
                    TheCurrentLevelEntry.NeedToResolvePointedType = true;
                }
            }
            else
            {
                // When no entry exists anywhere, one is generated, and the spaces in the target
                // text decide its form. No space means an elementary name or STRING(n)/WSTRING(n),
                // and the item is finished at once. Exactly one space makes a named constraint
                // left for ReadOnlineNamedBasicType. More spaces mean a nested declaration, parsed
                // by the recursive call.
                if (!_CollectedGeneratedDataTypes.TryGetValue(PointedDataTypeUniqueIdInCODESYSContext, out PreexistingDataTypeEntry))
                {


                    SourceDataTypeElement Item = new SourceDataTypeElement();
                    Item.ID = PointedDataTypeUniqueIdInCODESYSContext;
                    Item.Name = Utilities.MakeItemNameIECCompatibleName(PointedDataTypeName);
                    Item.UserName = PointedDataTypeName;

                    int FirstSpace = PointedDataTypeName.IndexOf(" ");
                    int LastSpace = PointedDataTypeName.LastIndexOf(" ");
                    if (LastSpace < 0)
                    {
                        DataTypeKind TempKind;
                        if (PointedDataTypeName.Contains("("))
                        {
                            // The length is cut out of the brackets: STRING(80) has length 10, and
                            // Substring(7, 10 - 8) gives 80; WSTRING(80) uses Substring(8, 11 -
                            // 9). The length goes to the current-level entry, not to the generated
                            // item, and any bracketed name not starting with STRING is read as
                            // WSTRING.
                            if (PointedDataTypeName.StartsWith("STRING"))
                            {
                                TempKind = DataTypeKind.STRING;
                                TheCurrentLevelEntry.StringLength = Convert.ToInt32(PointedDataTypeName.Substring(7, PointedDataTypeName.Length - 8));
                            }
                            else//It is WSTRING
                            {
                                TempKind = DataTypeKind.WSTRING;
                                TheCurrentLevelEntry.StringLength = Convert.ToInt32(PointedDataTypeName.Substring(8, PointedDataTypeName.Length - 9));
                            }
                        }
                        else
                        {
                            TempKind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(PointedDataTypeName);
                        }
                        Item.Kind = TempKind;
                        Item.Processed = true;

                    }
                    else if ((FirstSpace >= 0) && (FirstSpace == LastSpace))
                    {
                        Item.Kind = DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT;
                        Item.ExtendedKind = ExtendedDataTypeKind.OnlineNamedBasicDefinition;
                    }

                    else
                    {
                        GetArrayPointedDefinitionForEntry(ref Item, Item.UserName);
                        if (IsResolved)
                        {
                            TheCurrentLevelEntry.Kind = Item.Kind;
                            TheCurrentLevelEntry.NeedToResolvePointedType = true;
                        }
                    }

                    // The generated item goes only into the scratch table; the collector merges it
                    // into the main table once its TypeSimple loop ends.
                    _CollectedGeneratedDataTypes.Add(Item.ID, Item);

                }
                else//Pointed existing => might have been updated previously in GetArrayPointedDefinitionForEntry but will not be registered
                    //in the "classic" Datatype list from the link. Just reattach it.
                    if (IsResolved)
                    {
                        TheCurrentLevelEntry.Kind = PreexistingDataTypeEntry.Kind;
                        TheCurrentLevelEntry.NeedToResolvePointedType = true;
                    }
            }
            // PointedTypeID is set on every path, including both reuse branches, so the entry
            // always names the ID of its target.
            TheCurrentLevelEntry.PointedTypeID = PointedDataTypeUniqueIdInCODESYSContext;
        }



        /// <summary>
        /// Adds one entry per TypeUserDef and per TypeArray node, keyed by the name attribute, all
        /// left unprocessed for LoadSourceDataTypes. The kind of a user type comes from pouclass
        /// when that attribute is present; otherwise Enum gives __ENUM and any other class is
        /// treated as a structure. Returns true in every case.
        /// </summary>
        private bool CollectUserDefinedDataTypes(XmlNode TheRootNode)
        {
            //Collect and creates all data types between struct and all others...
            //I want first to fill the this list then I will resolve pointors
            //Theses node creates a Standard entry
            foreach (XmlNode TestingNode in TheRootNode.SelectNodes("s:TypeUserDef", _NameSpaceManager))
            {
                SourceDataTypeElement ID_Name_Location = new SourceDataTypeElement();
                ID_Name_Location.ID = TestingNode.Attributes["name"].Value;
                ID_Name_Location.Name = TestingNode.Attributes["iecname"].Value;
                ID_Name_Location.UserName = ID_Name_Location.Name;


                string TypeClass = TestingNode.Attributes["typeclass"].Value;
                // STRUCTURE and UNION both become __STRUCT, with IsUnion set for UNION so that the
                // structure is never put in block mode; FUNCTION_BLOCK keeps its kind, and any
                // other value gives UNKNOWN, which the loader only marks done.
                XmlNode Category=TestingNode.Attributes["pouclass"];

                if (Category != null)
                {
                    switch (Category.Value)
                    {
                        case "STRUCTURE": ID_Name_Location.Kind = DataTypeKind.__STRUCT; break;
                        case "UNION": { ID_Name_Location.Kind = DataTypeKind.__STRUCT; ID_Name_Location.IsUnion = true; } break;
                        case "FUNCTION_BLOCK": ID_Name_Location.Kind = DataTypeKind.FUNCTION_BLOCK; break;
                        default:
                            ID_Name_Location.Kind = DataTypeKind.UNKNOWN; break;
                    }
                }
                else
                {
                    if (TypeClass == "Enum")
                    {
                        ID_Name_Location.Kind = DataTypeKind.__ENUM;
                    }
                    else
                    {
                        ID_Name_Location.Kind = DataTypeKind.__STRUCT;
                    }
                }

                ID_Name_Location.SourceLocation = TestingNode;

                _DataTypesToProcess.Add(ID_Name_Location.ID, ID_Name_Location);
            }
            // Array nodes take Name from the name attribute without its first two characters,
            // while UserName keeps the IEC text; element type and dimensions are read later by
            // ReadArray.
            foreach (XmlNode TestingNode in TheRootNode.SelectNodes("s:TypeArray", _NameSpaceManager))
            {
                SourceDataTypeElement item = new SourceDataTypeElement();
                item.ID = TestingNode.Attributes["name"].Value;
                item.Name = TestingNode.Attributes["name"].Value.Substring(2);
                item.UserName = TestingNode.Attributes["iecname"].Value;
                item.Kind = DataTypeKind.ARRAY;
                item.SourceLocation = TestingNode;
                _DataTypesToProcess.Add(item.ID, item);
            }
            return true;
        }

        /// <summary>
        /// Loads every entry that is not yet processed. Because ResolveDataType loads referenced
        /// entries on demand, an entry may already be Processed when the loop reaches it and is
        /// then skipped, so table order does not decide whether dependencies are ready. Result is
        /// the AND of all per-entry results.
        /// </summary>
        protected override bool LoadSourceDataTypes(object SourceContent)
        {
            bool Result = true;
            foreach (SourceDataTypeElement TestedEntry in _DataTypesToProcess.Values)
            {
                if (!TestedEntry.Processed)
                {
                    Result &= LoadSourceDataType(TestedEntry);
                }
            }//for each

            return Result;
        }

        /// <summary>
        /// Battle force read method. All non read pointors are treated at this level.
        /// </summary>
        /// <param name="TheDataType"></param>
        protected bool LoadSourceDataType(SourceDataTypeElement TheDataType)
        {
            // Dispatches one entry to its reader: pointer-like entries go to
            // ReadPointerToBeResolved, the others by ExtendedKind and then, for StandardKind, by
            // Kind. An exception from any reader is logged, recorded on the link and raised as an
            // error; only this entry returns false, and the remaining types still load.
            bool Result = true;
            try
            {

                #region 1 Resolve Simple pointer 
                //All POINTOR TO information has been kept in PointedTypeID, ready for solving if we need information. Otherwise readers will use the raw type.
                if (TheDataType.NeedToResolvePointedType)
                {
                    // Pointer resolution takes precedence over the ExtendedKind dispatch, so an
                    // entry that needs resolution is finished by copying from its target even when
                    // it also carries an online extended kind.
                    ReadPointerToBeResolved(TheDataType);
                }
                else
                {
                    /*Information fields are generally used to populate existing data types from the SDD content. When resolution is required the fields are
                     * filled by EntryInformations and are read to get information such as structure members etc.....No Sdd information will follow, so the handling
                     * of the link format stops here.
                     * */
                    switch (TheDataType.ExtendedKind)
                    {
                        case ExtendedDataTypeKind.StandardKind:
                            {
                                switch (TheDataType.Kind)
                                {
                                    #region 2 Resolve Structure
                                    case DataTypeKind.__STRUCT:
                                        {
                                            ReadStructure(TheDataType);
                                        }
                                        break;
                                    #endregion
                                    #region 3 Resolve FunctionBlock
                                    case DataTypeKind.FUNCTION_BLOCK:
                                        {
                                            ReadFunctionBlock(TheDataType);
                                        }
                                        break;
                                    #endregion


                                    #region 4 Resolve Array
                                    case DataTypeKind.ARRAY:
                                        {
                                            ReadArray(TheDataType);
                                        }
                                        break;
                                    #endregion
                                    #region 5 Resolve (online .. not yet known) enumeration

                                    case DataTypeKind.__ENUM:
                                        {
                                            ReadEnumeration(TheDataType);
                                        }
                                        break;
                                    #endregion

                                    #region 7 Resolve user custom type with constraint
                                    case DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT:
                                        {
                                            ReadNamedBasicType(TheDataType);
                                        }
                                        break;
                                    #endregion
                                    // Elementary and UNKNOWN kinds need no further reading and are
                                    // only marked done.
                                    default:
                                        TheDataType.Processed = true;
                                        break;
                                }
                            }
                            break;
                        #region 6 Resolve None named simple types
                        // Generated inline arrays and named constraints have no node of their own
                        // to read; they are built from the text stored during collection.
                        case ExtendedDataTypeKind.OnlineArrayDefinition:
                            {
                                ReadOnlineArray(TheDataType);
                            }
                            break;
                        case ExtendedDataTypeKind.OnlineNamedBasicDefinition:
                            {
                                ReadOnlineNamedBasicType(TheDataType);
                            }
                            break;
                        #endregion
                    }
                }
                #endregion


            }
            catch (Exception E)
            {
                string Message="DataType " + TheDataType.Name + " caused read error :" + E.Message;
                LogHelper.Error(Message, E);
                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported,
                        Message);
                RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                Result = false;
            }
            return Result;
        }
        #region sub routines of resolvor

        #region Handles Simple pointors
        /// <summary>
        /// For UNKNOWN, ALIAS_TO_ONLINE_CONSTRAINT and ARRAY entries, copies kind and loaded type
        /// from the pointed entry, which ResolveDataType may load first; other kinds keep their
        /// own. A self-pointing entry becomes UNKNOWN. The entry is always marked Processed and no
        /// longer needing resolution, even when no target was found, so it is never visited again.
        /// </summary>
        private void ReadPointerToBeResolved(SourceDataTypeElement TheDataType)
        {
            if (TheDataType.PointedTypeID != null)
            {
                if (TheDataType.PointedTypeID != TheDataType.ID)
                {

                    switch (TheDataType.Kind)
                    {
                        case DataTypeKind.UNKNOWN:
                        case DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT:
                        case DataTypeKind.ARRAY:
                            {
                                SourceDataTypeElement _DataType = ResolveDataType(TheDataType.PointedTypeID);
                                if (_DataType != null)
                                {
                                    TheDataType.Kind = _DataType.Kind;
                                    TheDataType.CorrespondingLoadedType = _DataType.CorrespondingLoadedType;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    TheDataType.Kind = DataTypeKind.UNKNOWN;
                }

            }
            TheDataType.NeedToResolvePointedType = false;
            TheDataType.Processed = true;
        }
        #endregion
        #region Handles Structures
        /// <summary>
        /// Builds a StructureDataType from the node's nativesize and its UserDefElement children.
        /// Processed is set first so that a field type leading back to this entry through
        /// ResolveDataType finds it processed instead of reading it a second time. A union is never
        /// in block mode; a structure is in block mode only when LoadFieldList finds its fields
        /// packed.
        /// </summary>
        private void ReadStructure(SourceDataTypeElement TheEntry)
        {
            TheEntry.Processed = true;
            StructureDataType TheResolvedType = new StructureDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);
            // nativesize is required here; it becomes ExternDataSize, which LoadFieldList compares
            // with the summed field sizes.
            TheResolvedType.ExternDataSize = Convert.ToInt32(TheEntry.SourceLocation.Attributes["nativesize"].Value);

            bool IsCompact=true;
            LoadFieldList(TheEntry.SourceLocation,
                "s:UserDefElement",
                TheResolvedType.Fields,
                FieldListDirection.NoDefinedDirection,
                TheResolvedType,ref IsCompact);
            if (TheEntry.IsUnion)
            {
                TheResolvedType.IsBlockMode = false;
            }
            else
            {
                TheResolvedType.IsBlockMode = IsCompact;
            }
            TheEntry.CorrespondingLoadedType = TheResolvedType;
        }

        /// <summary>
        /// Fills three field lists from the same node by vartype: VAR_INPUT into InputFields,
        /// VAR_OUTPUT into OutputFields and VAR into InOutFields. Processed is set first for the
        /// same recursion reason as in ReadStructure.
        /// </summary>
        private void ReadFunctionBlock(SourceDataTypeElement TheEntry)
        {
            TheEntry.Processed = true;
            FunctionBlockDataType TheResolvedType = new FunctionBlockDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);
            TheResolvedType.ExternDataSize = Convert.ToInt16(TheEntry.SourceLocation.Attributes["nativesize"].Value);

            bool IsCompact=true;
            LoadFieldList(TheEntry.SourceLocation,
                "s:UserDefElement[@vartype='VAR_INPUT']",
                TheResolvedType.InputFields,
                FieldListDirection.In,
                TheResolvedType,ref IsCompact);
            LoadFieldList(TheEntry.SourceLocation,
                "s:UserDefElement[@vartype='VAR_OUTPUT']",
                TheResolvedType.OutputFields,
                FieldListDirection.Out,
                TheResolvedType,ref IsCompact);
            LoadFieldList(TheEntry.SourceLocation,
                "s:UserDefElement[@vartype='VAR']",
                TheResolvedType.InOutFields,
                FieldListDirection.InOut,
                TheResolvedType,ref IsCompact);
            TheEntry.CorrespondingLoadedType = TheResolvedType;
        }

        /// <summary>
        /// Creates one Field per node matching TheXpath, setting type, offset, address name, range
        /// and comment, and totals the sizes it can compute. Elementary fields add
        /// MakeCODESYSDataTypeSize, STRING adds twice and WSTRING four times the length, and typed
        /// fields add their loaded type's ExternDataSize. Example: INT plus DINT gives 2 + 4 = 6,
        /// so an owner of nativesize 6 stays compact and one of nativesize 8 does not.
        /// </summary>
        private void LoadFieldList(XmlNode TheNode,
            string TheXpath,
            FieldList Fields, 
            FieldListDirection ForSpecificDirection, 
            DataTypeBase TheParent,
            ref bool SizeIsCompact)
        {
            uint OffsetCounter=0;
            int ComputedSize=0;
            bool CouldntComputeFullSize=true;
            foreach (XmlNode UsdrDefElementNode in TheNode.SelectNodes(TheXpath, _NameSpaceManager))
            {
                string Name = UsdrDefElementNode.Attributes["iecname"].Value;
                Field TheNewField = new Field(Fields, null, Name);
                // The type attribute holds a type ID; an ID missing from the table gives null and
                // the field becomes UNKNOWN.
                SourceDataTypeElement _DataType = ResolveDataType(UsdrDefElementNode.Attributes["type"].Value);
                if (_DataType != null)
                {
                    // Kinds up to and including UNKNOWN are stored directly on the field with
                    // their visible name; higher kinds attach the loaded type, and a missing
                    // loaded type clears CouldntComputeFullSize.
                    if (_DataType.Kind <= DataTypeKind.UNKNOWN)
                    {
                        TheNewField.DataTypeKind = _DataType.Kind;
                        if ((_DataType.Kind == DataTypeKind.STRING) || (_DataType.Kind == DataTypeKind.WSTRING))
                        {
                            TheNewField.StringLength = _DataType.StringLength;
                            if (_DataType.Kind==DataTypeKind.STRING)
                            {
                                ComputedSize+=TheNewField.StringLength*2;
                            }
                            else
                            {
                                ComputedSize+=TheNewField.StringLength*4;
                            }
                        }
                        else
                        {
                            ComputedSize+=MakeCODESYSDataTypeSize(TheNewField.DataTypeKind);
                        }
                        TheNewField.UserVisibleTypeName=_DataType.UserName;
                    }
                    else
                    {
                        TheNewField.AttachedType = _DataType.CorrespondingLoadedType;
                        if(TheNewField.AttachedType!=null)
                        {
                            ComputedSize+=TheNewField.AttachedType.ExternDataSize;
                        }
                        else
                        {
                            CouldntComputeFullSize=false;
                        }
                    }
                    if(_DataType.IsPointer)
                    {
                        TheNewField.Address.Indirect=IndirectAccessMode.DWordAccess;
                    }
                }
                else
                {
                    TheNewField.DataTypeKind = DataTypeKind.UNKNOWN;
                }
                //Little iussue here, as the source post offset information for fields and this can be -1 for nested fields, I have to keept the internal offset and making decisions about what to keep or 
                //to manage....
                //Start with o as marked by .3s. The Fields are not in sequence on this source
                int Holder=0;
                // A parsed byteoffset is used as it is, except -1, which becomes 0 and rules out
                // block mode. An unparsable value takes the running counter without advancing it,
                // and a missing attribute takes the counter and advances it by one, so three
                // fields without byteoffset get offsets 0, 1 and 2.
                XmlAttribute OffsetAttribute=UsdrDefElementNode.Attributes["byteoffset"];
                if(OffsetAttribute!=null)
                {
                    if(int.TryParse(OffsetAttribute.Value,out Holder))
                    {
                        if(Holder==-1)
                        {
                            Holder=0;
                            SizeIsCompact=false;
                        }

                        TheNewField.Address.UnlocatedAddress.SetOffSetForInternalAddressing((uint)Holder);
                    }
                    else//Try to still set it...but will be probably wrong
                    {
                        TheNewField.Address.UnlocatedAddress.SetOffSetForInternalAddressing(OffsetCounter);
                    }
                }
                else
                {
                    TheNewField.Address.UnlocatedAddress.SetOffSetForInternalAddressing(OffsetCounter);
                    OffsetCounter++;//Check that as all data manipulated are bytes
                }
                // Field addresses are relative to their owner: a dot followed by the field name,
                // so a field x gets .x.
                TheNewField.Address.UnlocatedAddress.Name = "." + TheNewField.Name;

                // A resolved type that carries a range gives the field a SimpleRange built from
                // its MinRange and MaxRange, with description and unit left null.
                if (_DataType != null && _DataType.AsRange)
                {
                    //minRange maxRange can not be initial etc..for sub fields => FUTURE SUPPORT FOR 
                    MultiLanguageString DescriptionToClone=null;
                    MultiLanguageString UnitToClone = null;
                    new SimpleRange(
                        TheNewField.RangeDefinition, RangeSetType.NoSet, 1, null,
                         _DataType.MinRange, DescriptionToClone, _DataType.MaxRange, UnitToClone);

                }
                // The comment is unescaped from the element's inner XML and stored under the
                // module's language.
                XmlNode CommentNode = UsdrDefElementNode.SelectSingleNode("s:Comment", _NameSpaceManager);
                if (CommentNode != null)
                {
                    string TheComment = XmlUtiliies.UnEscapeFromXml(CommentNode.InnerXml);
                    TheNewField.Comment.AddString(TheComment, _Language);
                }

            }
            // In C# == binds tighter than &, so this reads SizeIsCompact & CouldntComputeFullSize
            // & (ComputedSize == owner size): all three must hold for the list to count as
            // compact.
            SizeIsCompact=SizeIsCompact & CouldntComputeFullSize & ComputedSize==Fields.Owner.ExternDataSize;


        }

		        #endregion
        #region Handles Arrays


        /// <summary>
        /// Builds an ArrayDataType for a TypeArray node: size from nativesize, element type from
        /// basetype resolved on demand, and one ArrayDimension per ArrayDim child with length max -
        /// min + 1, so bounds 1 and 10 give 10. Arrays read this way are always put in block mode.
        /// </summary>
        private void ReadArray(SourceDataTypeElement TheEntry)
        {
            TheEntry.Processed = true;
            ArrayDataType TheResolvedType = new ArrayDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);
            TheResolvedType.ExternDataSize = Convert.ToInt32(TheEntry.SourceLocation.Attributes["nativesize"].Value);
            if (TheEntry.IsOnlineArrayDefinitionForPointer)
            {
                TheResolvedType.Origin = OriginType.FromLinkSource;
            }
            // Elementary element kinds are stored on the array with their string length and
            // visible name, other kinds attach the loaded type, and an ID missing from the table
            // gives UNKNOWN.
            SourceDataTypeElement _DataType = ResolveDataType(TheEntry.SourceLocation.Attributes["basetype"].Value);
            if (_DataType != null)
            {
                if (_DataType.Kind <= DataTypeKind.UNKNOWN)
                {
                    TheResolvedType.DataTypeKind = _DataType.Kind;
                    if ((_DataType.Kind == DataTypeKind.STRING) || (_DataType.Kind == DataTypeKind.WSTRING))
                    {
                        TheResolvedType.StringLength = _DataType.StringLength;
                    }
                    TheResolvedType.UserVisibleTypeName=_DataType.UserName;
                }
                else
                {
                    TheResolvedType.AttachedType = _DataType.CorrespondingLoadedType;
                }
            }
            else
            {
                TheResolvedType.DataTypeKind = DataTypeKind.UNKNOWN;
            }
            #region read dimension 
            foreach (XmlNode ArrayDimention in TheEntry.SourceLocation.SelectNodes("s:ArrayDim", _NameSpaceManager))
            {
                int Min;
                // A bound that is not a plain integer, such as a named constant, is reported and
                // that dimension is skipped; the message numbers it by the count of dimensions
                // added so far.
                if (int.TryParse(ArrayDimention.Attributes["minrange"].Value, out Min))
                {
                    int Max;
                    if (int.TryParse(ArrayDimention.Attributes["maxrange"].Value, out Max))
                    {
                        new ArrayDimension(TheResolvedType, Min, Max - Min + 1);
                    }
                    else
                    {
                        string Message = "Array " + TheEntry.Name + " max bound is defined with an unkwnon constant for dimention " + TheResolvedType.Dimensions.Count;
                        LogHelper.Error(Message);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);

                    }
                }
                else
                {
                    string Message = "Array " + TheEntry.Name + " min bound is defined with an unkwnon constant for dimention " + TheResolvedType.Dimensions.Count;
                    LogHelper.Error(Message);
                    _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                    RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                }
            }
            TheResolvedType.IsBlockMode = true;
            #endregion 
			
            TheEntry.CorrespondingLoadedType = TheResolvedType;
        }


        /// <summary>
        /// Builds an array for an entry generated from inline text, taking the element type from
        /// PointedTypeID and the bounds from ExtendedTypeDefinition.DimensionString instead of from
        /// XML nodes.
        /// </summary>
        private void ReadOnlineArray(SourceDataTypeElement TheEntry)
        {
            TheEntry.Processed = true;
            ArrayDataType TheResolvedType = new ArrayDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);
            TheResolvedType.Origin = OriginType.FromLinkSource;

            SourceDataTypeElement _DataType = ResolveDataType(TheEntry.PointedTypeID);
            if (_DataType != null)
            {
                if (_DataType.Kind <= DataTypeKind.UNKNOWN)
                {
                    TheResolvedType.DataTypeKind = _DataType.Kind;

                    if ((_DataType.Kind == DataTypeKind.STRING) || (_DataType.Kind == DataTypeKind.WSTRING))
                    {
                        TheResolvedType.StringLength = _DataType.StringLength;
                    }
                    TheResolvedType.UserVisibleTypeName=_DataType.UserName;
                }
                else
                {
                    TheResolvedType.AttachedType = _DataType.CorrespondingLoadedType;
                }
            }
            else
            {
                TheResolvedType.DataTypeKind = DataTypeKind.UNKNOWN;
            }

 

            #region read dimension From definition
            
            // Each comma part is split on single dots, so 0..9 gives "0", "" and "9", and index 2
            // holds the maximum: length 9 - 0 + 1 = 10. For 0..9,1..3 the array gets two
            // dimensions of lengths 10 and 3. A part that fails to parse counts as 0.
            string[] Dimensions=TheEntry.ExtendedTypeDefinition.DimensionString.Split(',');
            foreach (string AArray in Dimensions)
            {
                string[] MinMax=AArray.Split('.');
                int Min;
                int.TryParse(MinMax[0],out Min);
                int Max;
                int.TryParse(MinMax[2],out Max);
                new ArrayDimension(TheResolvedType, Min, Max - Min + 1);

            }
            #endregion 

            TheEntry.CorrespondingLoadedType = TheResolvedType;
            // Cleared so the entry is not routed to pointer resolution again.
            TheEntry.NeedToResolvePointedType=false;
        }


		#endregion
        #region Handles Enumerations


        /// <summary>
        /// Builds an EnumerationDataType from the node's UserDefElement children. Each value is
        /// converted to decimal text and then to the base type; a value that fails is reported and
        /// left out while the remaining values are still read. Processed is set only after all
        /// values are read, and ExternDataSize only when nativesize is present.
        /// </summary>
        private void ReadEnumeration(SourceDataTypeElement TheEntry)
        {
            EnumerationDataType TheResolvedType =new EnumerationDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);
            XmlAttribute BaseType=TheEntry.SourceLocation.Attributes["basetype"];
            if(BaseType!=null)
            {
                SourceDataTypeElement _DataType = ResolveDataType(BaseType.Value);
                if(_DataType!=null)
                {
                    // Only kinds strictly below UNKNOWN are accepted as the base; UNKNOWN, a
                    // structured kind, an unresolved ID or a missing basetype all fall back to
                    // INT.
                    if (_DataType.Kind < DataTypeKind.UNKNOWN)
                    {
                        TheResolvedType.BaseOfType = _DataType.Kind;
                    }
                    else
                    {
                        TheResolvedType.BaseOfType = DataTypeKind.INT;
                    }
                }
                else
                {
                    TheResolvedType.BaseOfType = DataTypeKind.INT;
                }
            }
            else
            {
               TheResolvedType.BaseOfType = DataTypeKind.INT;
            }


            foreach (XmlNode EnumerationEntry in TheEntry.SourceLocation.SelectNodes("s:UserDefElement", _NameSpaceManager))
            {
                string IECUserName=EnumerationEntry.Attributes["iecname"].Value;
                string TextValue=EnumerationEntry.Attributes["enumvalue"].Value;
                bool Supported;
                // Based literals are rewritten before conversion, so with base INT the value 16#10
                // becomes 16.
                TextValue = EnsureValueAsDecimalRepresentation(TextValue, TheResolvedType.BaseOfType,out Supported);

                if (Supported)
                {
                    // The catch blocks sort failures by exception type, giving format, overflow,
                    // duplicate name or value (ArgumentException) and any other error their own
                    // message; each is recorded on the link as an unsupported format and the loop
                    // moves on.
                    try
                    {
                        object Value = Utilities.MakeValueForType(TextValue, TheResolvedType.BaseOfType);
                        ValueOfEnumerationDataType TheValue = new ValueOfEnumerationDataType(IECUserName, Value);
                        XmlNode DescriptionNode = EnumerationEntry.SelectSingleNode("s:Comment", _NameSpaceManager);
                        if (DescriptionNode != null)
                        {
                            string TheComment = XmlUtiliies.UnEscapeFromXml(DescriptionNode.InnerXml);
                            TheValue.Description.AddString(TheComment, _Language);
                        }
                        TheResolvedType.Values.Add(TheValue);
                    }
                    catch (FormatException FE)
                    {
                        string Message = "Ennumeration " + TheEntry.Name + " contains a value that is not supported :" + TextValue;
                        LogHelper.Error(Message + " " + FE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                    catch (OverflowException OE)
                    {
                        string Message = "Ennumeration " + TheEntry.Name + " contains a value that is not compatible with the data type :" + TextValue;
                        LogHelper.Error(Message + " " + OE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                    catch (ArgumentException AE)
                    {
                        string Message = "Ennumeration " + TheEntry.Name + " contains a duplicated value or name :" + TextValue;
                        LogHelper.Error(Message + " " + AE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                    catch (Exception E)
                    {
                        string Message = "Ennumeration " + TheEntry.Name + " definition is not supported for :" + TextValue;

                        LogHelper.Error(Message + " | " + E.Message + " ; " + E.StackTrace);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                }
                else
                {
                    string Message = "Ennumeration " + TheEntry.Name + " definition is not supported for :" + TextValue;

                    LogHelper.Error(Message);
                    _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                    RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                }


            }
            TheEntry.Processed = true;
            TheEntry.CorrespondingLoadedType=TheResolvedType;

			// Without nativesize, ExternDataSize keeps whatever value the type already had.
			XmlAttribute SizeAttribute=TheEntry.SourceLocation.Attributes["nativesize"];
			if(SizeAttribute!=null)
			{
				TheResolvedType.ExternDataSize=Convert.ToInt16(SizeAttribute.Value);
			}

        }
		#endregion
        #region Handles Constrained Types
        /// <summary>
        /// Builds a NamedBasicDataType for a generated or subrange entry from text such as
        /// INT(0..100): the part before '(' is the base type, and the brackets hold min..max. An
        /// aliased subrange reads that text from ExpectedUserTypeName, others from UserName. Text
        /// without '(' or '..' makes Substring throw, which LoadSourceDataType catches and reports.
        /// </summary>
        private void ReadOnlineNamedBasicType(SourceDataTypeElement TheEntry)
        {
            NamedBasicDataType TheResolvedType = new NamedBasicDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);
            TheResolvedType.Origin = OriginType.FromLinkSource;
            string UserName;
            if (TheEntry.IsAlias)
            {
                UserName=TheEntry.ExtendedTypeDefinition.ExpectedUserTypeName;
            }
            else
            {
                UserName=TheEntry.UserName;
            }

            // Example: INT(0..100) gives TypeName INT and ConstraintList (0..100); removing the
            // outer brackets leaves 0..100, which splits at .. into 0 and 100.
            int OpeningBracketPosition = UserName.IndexOf('(');
            string TypeName = UserName.Substring(0, OpeningBracketPosition).Trim();
            string ConstraintList = UserName.Substring(OpeningBracketPosition).Trim();
            TheResolvedType.UserVisibleTypeName = TheEntry.UserName;
            ConstraintList = ConstraintList.Substring(1, ConstraintList.Length - 2);
            OpeningBracketPosition = ConstraintList.IndexOf("..");
            string StringValueMin = ConstraintList.Substring(0, OpeningBracketPosition);
            string StringValueMax = ConstraintList.Substring(OpeningBracketPosition + 2);
            #region two type of aliasing
            //Plain Direct Alias
            //----------------
            DataTypeKind ForType = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TypeName);
            // The test is against UNDEF, not UNKNOWN; any other kind gets a range attempt and a
            // size from MakeCODESYSDataTypeSize, for example 2 for INT.
            if (ForType != DataTypeKind.UNDEF)
            {
                TheResolvedType.OverridenType = ForType;

                #region structure for other datatype

                //All inirange bounds are defined using double dot, and the values are represented as named value. To be compatible with the Brick
                //type def, we need to make an ennumerated range def., otherwise the conversion will not work.
                bool Supported;
                // Both bounds go through based-literal conversion, so INT(16#0..16#FF) becomes the
                // range 0 to 255.
                StringValueMin = EnsureValueAsDecimalRepresentation(StringValueMin, TheResolvedType.OverridenType,out Supported);
                bool SecondSupported;
                StringValueMax = EnsureValueAsDecimalRepresentation(StringValueMax, TheResolvedType.OverridenType, out SecondSupported);
               if (Supported && SecondSupported) //We should warn when one of these conditions is not participating
                {
                    // The range is stored only when both bounds convert; each exception type gets
                    // its own message, and the type is still created without a range.
                    try
                    {
                        object Min = Utilities.MakeValueForType(StringValueMin, ForType);
                        object Max = Utilities.MakeValueForType(StringValueMax, ForType);
                        new SimpleRange(TheResolvedType.RangeDefinition, RangeSetType.NoSet, 1, null,
                                                        Min, null, Max, null);
                    }
                    catch (FormatException FE)
                    {
                        string Message = "DataType " + TheEntry.Name + " contains a range value that is not supported";
                        LogHelper.Error(Message + " " + FE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                    catch (OverflowException OE)
                    {
                        string Message = "DataType " + TheEntry.Name + " contains a value that is not compatible with the data type";
                        LogHelper.Error(Message + " " + OE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);

                    }
                    catch (System.InvalidOperationException IOE)
                    {
                        //might happen...Can be named like min uintMax+1 => 0
                        string Message = "DataType " + TheEntry.Name + " contains an invalid range definition";
                        LogHelper.Error(Message + " " + IOE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);

                    }
                    catch
                    {
                        string Message = "DataType " + TheEntry.Name + " definition is not supported";

                        LogHelper.Error(Message);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                }
                else
                {
                    string Message = "DataType " + TheEntry.Name + " definition is not supported for :";

                        LogHelper.Error(Message);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                }
                #endregion
				
            TheResolvedType.ExternDataSize = MakeCODESYSDataTypeSize(TheResolvedType.OverridenType);
            }
            else
            {
                // A base of UNDEF leaves the type UNKNOWN with size 0 and no range.
                TheResolvedType.OverridenType = DataTypeKind.UNKNOWN;
                TheResolvedType.ExternDataSize=0;
            }

			TheEntry.Processed = true;
            TheEntry.CorrespondingLoadedType=TheResolvedType;
            #endregion
        }
        /// <summary>
        /// Builds a NamedBasicDataType for ALIAS_TO_ONLINE_CONSTRAINT entries that have their own
        /// node. An alias takes its base kind from AliasType cut at '('; a subrange parses min..max
        /// from the node's iecname the same way ReadOnlineNamedBasicType does, but shows only the
        /// base type name as the visible name.
        /// </summary>
        private void ReadNamedBasicType(SourceDataTypeElement TheEntry)
        {
            NamedBasicDataType TheResolvedType = new NamedBasicDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);

            if (TheEntry.IsAlias)
            {
                //Plain Direct Alias
                //----------------
				//As this point, we should check that we are not alising a POU...
                int ParentesisBeginning=TheEntry.AliasType.IndexOf('(');
				// Cut only when '(' lies after position 0, so STRING(80) becomes STRING.
				if(ParentesisBeginning>0)
				{
				TheEntry.AliasType=TheEntry.AliasType.Substring(0,ParentesisBeginning);
				}
                TheResolvedType.OverridenType = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TheEntry.AliasType);
                // String lengths come straight from size, with nothing subtracted: STRING size 81
                // gives length 81 and ExternDataSize 81, and WSTRING size 162 gives length 81 and
                // ExternDataSize 162.
                if (TheResolvedType.OverridenType == DataTypeKind.STRING)
                {
                    TheResolvedType.StringLength = Convert.ToInt32(TheEntry.SourceLocation.Attributes["size"].Value);
                    TheResolvedType.ExternDataSize = TheResolvedType.StringLength;
                }
                else if (TheResolvedType.OverridenType == DataTypeKind.WSTRING)
                {
                    TheResolvedType.StringLength = (Convert.ToInt32(TheEntry.SourceLocation.Attributes["size"].Value)) / 2;
                    TheResolvedType.ExternDataSize = TheResolvedType.StringLength * 2;
                }
                else
                {
                    TheResolvedType.ExternDataSize = MakeCODESYSDataTypeSize(TheResolvedType.OverridenType);
                }
				TheResolvedType.UserVisibleTypeName=TheEntry.UserName;
                //----------------
            }
            else
            {

                //Plain Direct Alias
                //----------------
                //Damm CODESYS on line need to know all min/max
                string FullName = TheEntry.SourceLocation.Attributes["iecname"].Value;

                // Example: iecname UINT(1..10) gives visible name UINT and bounds 1 and 10.
                int OpeningBracketPosition = FullName.IndexOf('(');
                string TypeName = FullName.Substring(0, OpeningBracketPosition).Trim();
                string ConstraintList = FullName.Substring(OpeningBracketPosition).Trim();
                TheResolvedType.UserVisibleTypeName = TypeName;
                ConstraintList = ConstraintList.Substring(1, ConstraintList.Length - 2);
                OpeningBracketPosition = ConstraintList.IndexOf("..");
                string StringValueMin = ConstraintList.Substring(0, OpeningBracketPosition);
                string StringValueMax = ConstraintList.Substring(OpeningBracketPosition + 2);

                DataTypeKind ForType = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TypeName);
                if (ForType != DataTypeKind.UNDEF)
                {
                    TheResolvedType.OverridenType = ForType;

                    #region structure for other datatype

                    //All inirange bounds are defined using double dot, and the values are represented as named value. To be compatible with the Brick
                    //type def, we need to make an ennumerated range def., otherwise the conversion will not work.
                    bool Supported;
                    StringValueMin = EnsureValueAsDecimalRepresentation(StringValueMin, TheResolvedType.OverridenType, out Supported);
                    bool SecondSupported;
                    StringValueMax = EnsureValueAsDecimalRepresentation(StringValueMax, TheResolvedType.OverridenType, out SecondSupported);
                    if (Supported && SecondSupported) //We should warn when one of these conditions is not participating
                    {
                        try
                        {
                            object Min = Utilities.MakeValueForType(StringValueMin, ForType);
                            object Max = Utilities.MakeValueForType(StringValueMax, ForType);
                            new SimpleRange(TheResolvedType.RangeDefinition, RangeSetType.NoSet, 1, null,
                                                            Min, null, Max, null);
                        }
                        catch (FormatException FE)
                        {
                            string Message = "NamedBasicType " + TheEntry.Name + " contains a range value that is not supported";
                            LogHelper.Error(Message + " " + FE.ToString());
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                        }
                        catch (OverflowException OE)
                        {
                            string Message = "NamedBasicType " + TheEntry.Name + " contains a value that is not compatible with the data type";
                            LogHelper.Error(Message + " " + OE.ToString());
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);

                        }
                        catch (System.InvalidOperationException IOE)
                        {
                            //might happen...Can be named like min uintMax+1 => 0
                            string Message = "NamedBasicType " + TheEntry.Name + " contains an invalid range definition";
                            LogHelper.Error(Message + " " + IOE.ToString());
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);

                        }
                        catch
                        {
                            string Message = "NamedBasicType " + TheEntry.Name + " definition is not supported";
                            LogHelper.Error(Message);
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                        }
                    }
                    else
                    {
                        string Message = "NamedBasicType " + TheEntry.Name + " definition is not supported for :";

                        LogHelper.Error(Message);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }

                    TheResolvedType.ExternDataSize = MakeCODESYSDataTypeSize(TheResolvedType.OverridenType);
                    #endregion
                }
                else
                {
                    TheResolvedType.OverridenType = DataTypeKind.UNKNOWN;
                    TheResolvedType.ExternDataSize=0;
                }
            }
            TheEntry.Processed = true;
            TheEntry.CorrespondingLoadedType = TheResolvedType;
        }
        #endregion

		/// <summary>
		/// Looks up a type ID and, when the entry is not yet processed, reads it now: through
		/// UpdateSourceDataType while _IsInUpdate is set and LoadSourceDataType otherwise. This
		/// lazy step lets any reader use a referenced type whatever the table order. Returns null
		/// for an unknown ID; a returned entry may still lack a loaded type if its reading failed.
		/// </summary>
		private SourceDataTypeElement ResolveDataType(string TypeName)
		{
			SourceDataTypeElement Result=null;
			if(_DataTypesToProcess.TryGetValue(TypeName,out Result))
			{
				if(Result.Processed==false)
				{
                    if (_IsInUpdate)
                    {
                        UpdateSourceDataType(Result);
                    }
                    else
                    {
                        LoadSourceDataType(Result);
                    } 
					
				}

			}
			return Result;
		}
        #endregion
		#endregion

        #region Symbols read from source
        /// <summary>
        /// Reads the NodeList tree into symbols; with no NodeList or an empty one nothing is read.
        /// A single root namespace gives its name as address prefix, and its nodes are loaded
        /// without a group. Several roots each become a SymbolsGroup, and their nodes load into it
        /// with the group ID as prefix. Returns true on every path.
        /// </summary>
        protected override bool LoadSourceSymbols(object SourceContent)
        {
            bool Result=true;
            XmlDocument TheSourceSdd = (XmlDocument)SourceContent;

			XmlNode NodesContentListNode=TheSourceSdd.DocumentElement["NodeList"];
			if(NodesContentListNode==null)//All is in the Namespace node form CODESYS 3.5.5+
			{
				return true;
			}
			if(NodesContentListNode.ChildNodes.Count==0)
			{
				return true;
			}
			// Example: a single root named App gives the prefix App., so a symbol x directly under
			// it gets the address App.x.
			if(NodesContentListNode.ChildNodes.Count==1)
			{
				XmlNode TheRootNode=NodesContentListNode.ChildNodes[0];
				string LongOrDomainName=TheRootNode.Attributes["name"].Value;//ProjectIDPrefix
				string AddressPath="";
				if(!string.IsNullOrEmpty(LongOrDomainName))
				{
					AddressPath=LongOrDomainName+".";
				}
				foreach (XmlNode TestingNode in TheRootNode.SelectNodes("s:Node", _NameSpaceManager))
				{
					LoadANode(TestingNode,null,AddressPath);
				}
			}
			else
			{
				// The first pass creates one group per root, named UnnamedNamespace when the name
				// is empty; the second pass finds them again through GetSymbolsGroupByID, so every
				// group exists before any node is loaded.
				foreach (XmlNode RootNode in NodesContentListNode.ChildNodes)
				{
					string GroupID=RootNode.Attributes["name"].Value;
					if(string.IsNullOrEmpty(GroupID))
					{
						GroupID="UnnamedNamespace";
					}
					SymbolsGroup TheGroup=new SymbolsGroup(_AssociatedLink,null,GroupID,GroupID);
				}
				foreach (XmlNode RootNode in NodesContentListNode.ChildNodes)
				{
					SymbolsGroup TheGroup=null;
					string GroupID=RootNode.Attributes["name"].Value;
					string AddressPath="";
					if(string.IsNullOrEmpty(GroupID))
					{
						GroupID="UnnamedNamespace";
					}
					else//If not set we take the namespace to get the proper root
					{
						// Only a named root adds an address prefix; an unnamed one leaves its
						// symbol addresses unprefixed.
						AddressPath=GroupID+".";
					}
					TheGroup=_AssociatedLink.Symbols.GetSymbolsGroupByID(GroupID);

					foreach (XmlNode TestingNode in RootNode.SelectNodes("s:Node", _NameSpaceManager))
					{
                        LoadANode(TestingNode, TheGroup,AddressPath);
					}
				}						
			}                        
            return Result;
        }

        /// <summary>
        /// A node without a type attribute is a group: it becomes a SymbolsGroup whose ID is the
        /// owner ID, a dot and the name, and its children load with the group name appended to the
        /// address. A typed node becomes a symbol. Example: prefix App. and group GVL give children
        /// App.GVL., so x ends as App.GVL.x. Returns true in every case.
        /// </summary>
        private bool LoadANode(XmlNode TheBaseNode, SymbolsGroup GroupOwner,string AddressRootPath)
        {
            if(TheBaseNode.Attributes["type"]==null)
            {
                string GroupName=TheBaseNode.Attributes["name"].Value;
                string ID = "";
                if(GroupOwner!=null)
                {
                    ID=GroupOwner.ID + ".";
                }
                SymbolsGroup NewGroup = new SymbolsGroup(_AssociatedLink, GroupOwner, ID + GroupName, GroupName);

                foreach (XmlNode TestingNode in TheBaseNode.SelectNodes("s:Node", _NameSpaceManager))
                {
                    LoadANode(TestingNode,NewGroup,AddressRootPath+GroupName+".");
                }
            }
            else
            {
                LoadASymbol(TheBaseNode, GroupOwner, AddressRootPath );
            }
            return true;
        }
        /// <summary>
        /// Creates one Symbol from a typed node. An elementary or UNKNOWN kind is stored directly,
        /// a kind with a loaded type attaches that type, and anything else becomes UNKNOWN showing
        /// the raw type ID. The access attribute is read without a null check, so it has to be
        /// present.
        /// </summary>
        private void LoadASymbol(XmlNode TheNode, SymbolsGroup GroupOwner, string AddressRootPath)
        {
            XmlAttribute NameAttribute = TheNode.Attributes["name"];
            string Name=NameAttribute.Value;
			string TypeID=TheNode.Attributes["type"].Value;

			// An unknown type ID gets a temporary UNKNOWN definition so the rest of the method
			// works on a non-null entry.
			SourceDataTypeElement TypeDefinition=ResolveDataType(TypeID);
			if(TypeDefinition == null)
			{
				TypeDefinition=new SourceDataTypeElement();
				TypeDefinition.Kind=DataTypeKind.UNKNOWN;
			}
            //I have it kind type...
            Symbol TheNewSymbol;
            if (TypeDefinition.Kind <= DataTypeKind.UNKNOWN || TypeDefinition.CorrespondingLoadedType!=null)
            {
				if(TypeDefinition.Kind <= DataTypeKind.UNKNOWN)
				{
					TheNewSymbol = new Symbol(_AssociatedLink, GroupOwner, TypeDefinition.Kind, Name);
					TheNewSymbol.UserVisibleTypeName=TypeDefinition.UserName;
					if ((TypeDefinition.Kind == DataTypeKind.STRING) || (TypeDefinition.Kind == DataTypeKind.WSTRING))
					{
						TheNewSymbol.StringLength = TypeDefinition.StringLength;
					}
				}
				else
				{
					TheNewSymbol = new Symbol(_AssociatedLink, GroupOwner, TypeDefinition.CorrespondingLoadedType, Name);
				}

            }
            else  //we can not find the underlying type
            {
                TheNewSymbol = new Symbol(_AssociatedLink, GroupOwner, DataTypeKind.UNKNOWN, Name);
                TheNewSymbol.UserVisibleTypeName=TypeID;
            }

            //Assign the access mode for symbol

            NameAttribute = TheNode.Attributes["access"];
            TheNewSymbol.Access = ResolveAccess(NameAttribute.Value);


            // A directaddress attribute gives a network address with NoLocatingSet; without it the
            // symbol is Unlocated and addressed only through the UnlocatedAddress name set below.
            NameAttribute = TheNode.Attributes["directaddress"];
            if (NameAttribute != null)
            {
                //we need to construct the address
                TheNewSymbol.Address.LocatedType = LocatingType.NoLocatingSet;
                TheNewSymbol.Address.NetworkAddress = NameAttribute.Value;

            }
            else
            {
                #region 0.3 work in progess support
                //Offset can be finite or dynamic (.3.s WIP) 
                TheNewSymbol.Address.LocatedType = LocatingType.Unlocated;
                #endregion
            }
            // The prefix already ends with a dot, so the full address is just prefix plus name.
            TheNewSymbol.Address.UnlocatedAddress.Name = AddressRootPath + TheNewSymbol.Name;

            // A pointer type is read through DWordAccess indirection.
            if (TypeDefinition.IsPointer)
            {
                TheNewSymbol.Address.Indirect = IndirectAccessMode.DWordAccess;
            }
            #region Range
            if (TypeDefinition.AsRange)
            {
                MultiLanguageString DescriptionToClone = null;
                MultiLanguageString UnitToClone = null;
                new SimpleRange(
                    TheNewSymbol.RangeDefinition, RangeSetType.NoSet, 1, null,
                     TypeDefinition.MinRange, DescriptionToClone, TypeDefinition.MaxRange, UnitToClone);

            }
            #endregion
            XmlNode CommentNode = TheNode["Comment"];
            if (CommentNode != null)
            {
                string TheComment = XmlUtiliies.UnEscapeFromXml(CommentNode.InnerXml);
                TheNewSymbol.Comment.AddString(TheComment, _Language);
            }
            // Structured or array symbols carry sub-symbols whose addresses are derived from this
            // symbol's address.
            if (TheNewSymbol.ManageSubElements)
            {
                UpdateSubSymbolAddress(TheNewSymbol);
            }
        }
        /// <summary>
        /// Walks the sub-symbol tree and derives each address from the parent's. An array element
        /// keeps the parent's address name unchanged; a field gets the parent name, a dot and its
        /// own name, plus the field's internal offset and indirection. Any sub-symbol that is not
        /// an ArraySubSymbol is treated as a FieldSubSymbol. Example: symbol App.s with field a
        /// gives App.s.a.
        /// </summary>
        private void UpdateSubSymbolAddress(SymbolBase TheSymbolBase)
        {
            foreach (SubSymbol SubItem in TheSymbolBase.SubSymbols)
            {
                if ((SubItem as ArraySubSymbol) != null)
                {
                    SubItem.Address.UnlocatedAddress.Name = TheSymbolBase.Address.UnlocatedAddress.Name;

                }
                else
                {
                    SubItem.Address.UnlocatedAddress.Name = TheSymbolBase.Address.UnlocatedAddress.Name + "." + SubItem.Name;
                    SubItem.Address.UnlocatedAddress.SetOffSetForInternalAddressing((SubItem as FieldSubSymbol).AttachedToField.Address.UnlocatedAddress.GetOffSetForInternalAddressing());
                    SubItem.Address.Indirect = (SubItem as FieldSubSymbol).AttachedToField.Address.Indirect;
                }

                if (SubItem.ManageSubElements)
                {
                    UpdateSubSymbolAddress(SubItem);

                }
            }
        }
        #endregion


        /// <summary>
        /// Collector for content levels below 30506. It reads each TypeSimple node like the newer
        /// collector but ignores aliasedtype, so name and class always come from iecname and
        /// typeclass, and there is no alias branch. Unlisted classes are mapped from the iecname
        /// text before any '(' rather than from the class name. Generated inline types are merged
        /// the same way at the end.
        /// </summary>
        private bool CollectSimpleDataTypes_V3_3_0(XmlNode TheRootNode)
        {
            bool Result = true;
            string DataTypeToCheck = null;
            _CollectedGeneratedDataTypes = new Dictionary<string, SourceDataTypeElement>();
            //Collect Simple Types
            bool AddIt;
            SourceDataTypeElement ElementToPopulate;
            string TypeClass;
            foreach (XmlNode TestingNode in TheRootNode.SelectNodes("s:TypeSimple", _NameSpaceManager))
            {
                AddIt = true;
                ElementToPopulate = new SourceDataTypeElement();
                ElementToPopulate.ID = TestingNode.Attributes["name"].Value;
                TypeClass=null;
                {
                    ElementToPopulate.Name = TestingNode.Attributes["iecname"].Value;
                    TypeClass = TestingNode.Attributes["typeclass"].Value;
                    ElementToPopulate.UserName = ElementToPopulate.Name;
                }

                switch (TypeClass)
                {
                    case "Bit":
                        ElementToPopulate.Kind = DataTypeKind.BOOL;
                        ElementToPopulate.SourceLocation = TestingNode;
                        break;
                    case "Reference":
                        //Changed because of 3.5.6+
                        if (_XMLProjectContentVersionLevel <= 30300)
                        {
                            AddIt = false;
                        }
                        else
                        {
                            CollectReferenceDefinition(ref ElementToPopulate, TestingNode);
                            ElementToPopulate.SourceLocation = TestingNode;
                        }
                        break;
                    case "Enum":
                        ElementToPopulate.Kind = DataTypeKind.__ENUM;
                        ElementToPopulate.SourceLocation = TestingNode;
                        break;

                     case "Pointer":
                         CollectOfPointerDefinition(ref ElementToPopulate, TestingNode);
                        break;

                    #region handles subrange (online param definition)
                    case "Subrange":
                        {
                            ElementToPopulate.ExtendedKind = ExtendedDataTypeKind.OnlineNamedBasicDefinition;

		                    // Subrange text without '(' throws and ends the whole collection.
		                    int OpeningBracketPosition=ElementToPopulate.Name.IndexOf('(');
							if(OpeningBracketPosition>=0)
							{
								DataTypeToCheck=ElementToPopulate.Name.Substring(0,OpeningBracketPosition).Trim();
							}
							else
							{
								throw new InvalidOperationException();//It is a problem as we can not or will not be able to process it
							}
							ElementToPopulate.Name = Utilities.MakeItemNameIECCompatibleName(ElementToPopulate.Name);
                            ElementToPopulate.Kind = DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT;
                            ElementToPopulate.SourceLocation = TestingNode;
                        }
                        break;
                    #endregion

                    case "Userdef":
                        {
                            ElementToPopulate.Kind = DataTypeKind.UNKNOWN;
                            ElementToPopulate.UserName = TestingNode.Attributes["iecname"].Value;
                            ElementToPopulate.Processed = true;
                        }
                        break;
                    default:
                        {
                            // Example: iecname STRING(80) gives STRING to check, kind STRING, and
                            // with size 81 a length of 80.
                            int OpeningBracketPosition = ElementToPopulate.Name.IndexOf('(');
                            if (OpeningBracketPosition >= 0)
                            {
                                DataTypeToCheck = ElementToPopulate.Name.Substring(0, OpeningBracketPosition).Trim();
                            }
                            else
                            {
                                DataTypeToCheck = ElementToPopulate.Name;
                            }
                            ElementToPopulate.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(DataTypeToCheck);
                            if (ElementToPopulate.Kind == DataTypeKind.STRING)
                            {
                                ElementToPopulate.StringLength = Convert.ToInt32(TestingNode.Attributes["size"].Value) - 1;
                            }
                            if (ElementToPopulate.Kind == DataTypeKind.WSTRING)
                            {
                                ElementToPopulate.StringLength = Convert.ToInt32(TestingNode.Attributes["size"].Value) / 2 - 1;
                            }
                            ElementToPopulate.Processed = true;
                        }
                        break;
                }

                if (AddIt)
                {
                    _DataTypesToProcess.Add(ElementToPopulate.ID, ElementToPopulate);
                }
            }//for eachnodes!

            foreach (SourceDataTypeElement SDTE in _CollectedGeneratedDataTypes.Values)
            {
                if (!_DataTypesToProcess.ContainsKey(SDTE.ID))
                {
                    _DataTypesToProcess.Add(SDTE.ID, SDTE);
                }
            }
            _CollectedGeneratedDataTypes.Clear();
            return Result;
        }


        /// <summary>
        /// This module does not write back to the format; every publish call returns false.
        /// </summary>
        protected override bool OnPublish(Stream DestinationContent)
        {
            return false;
        }

		#region für update stage
        /// <summary>
        /// The update path reuses the initial parse, so version bounds and the simple-type
        /// collector are chosen again from the new document.
        /// </summary>
        protected override bool UpdateLinkInformation(object TheSourceDocumant)
        {
            return OnFillLinkInformationInfoFromSource(TheSourceDocumant);
        }

        /// <summary>
        /// Records the top-level nodes that UpdateSymbols will walk, keyed by name. With a single
        /// root, each of its child nodes is recorded with the root name as address path, without
        /// the trailing dot the load path uses; UpdateANode and UpdateASymbol insert the dot
        /// themselves. With several roots, the NodeList's own s:Node children are recorded with an
        /// empty path, an empty name becoming UnnamedNamespace.
        /// </summary>
        protected override bool CollectFutureSymbols(object TheSourceDocument)
        {
            bool Result=true;
            XmlDocument TheSourceSdd = (XmlDocument)TheSourceDocument;

			XmlNode NodesContentListNode=TheSourceSdd.DocumentElement["NodeList"];
			if(NodesContentListNode==null)//All is in the Namespace node form CODESYS 3.5.5+
			{
				return true;
			}
			if(NodesContentListNode.ChildNodes.Count==0)
			{
				return true;
			}
			if(NodesContentListNode.ChildNodes.Count==1)
			{
				XmlNode TheRootNode=NodesContentListNode.ChildNodes[0];
				string LongOrDomainName=TheRootNode.Attributes["name"].Value;//ProjectIDPrefix
				foreach (XmlNode TestingNode in TheRootNode.SelectNodes("s:Node", _NameSpaceManager))
				{
				    // SourceLocation keeps the XML node so the update walk can read it after
				    // collection.
				    FutureSymbol NewEntry=new FutureSymbol();
				    NewEntry.SourceLocation=TestingNode;
				    NewEntry.AddressPath=LongOrDomainName;
				    NewEntry.ResolvingKey=TestingNode.Attributes["name"].Value; 
				    _FutureSymbols.Add(NewEntry.ResolvingKey,NewEntry);
				}
			}
			else
			{
				foreach (XmlNode RootNode in NodesContentListNode.SelectNodes("s:Node", _NameSpaceManager))
				{
				    string GroupID=RootNode.Attributes["name"].Value;
				    if(string.IsNullOrEmpty(GroupID))
				    {
					    GroupID="UnnamedNamespace";
				    }
				    FutureSymbol NewEntry=new FutureSymbol();
				    NewEntry.SourceLocation=RootNode;
				    NewEntry.AddressPath="";
				    NewEntry.ResolvingKey=GroupID; 
				    _FutureSymbols.Add(NewEntry.ResolvingKey,NewEntry);

				}
			}                        
            return Result;
        }

        /// <summary>
        /// Same lazy loop as LoadSourceDataTypes, but each unprocessed entry goes through
        /// UpdateSourceDataType so that types that already exist are changed in place.
        /// </summary>
        protected override bool UpdateDataTypes(object SourceContent)
        {
            bool Result = true;
            foreach (SourceDataTypeElement TestedEntry in _DataTypesToProcess.Values)
            {
                if (!TestedEntry.Processed)
                {
                    Result &= UpdateSourceDataType(TestedEntry);
                }
            }//for each

            return Result;
        }
        #region Update Level 3
        /// <summary>
        /// Pointer-like entries are resolved as in the load path. Other entries are matched by ID
        /// against _ExistingDataTypes: a match is updated in place by the Update methods, keeping
        /// the existing object; no match falls back to the Read methods, which create a new type.
        /// Exceptions from the readers are not caught here, and the result is true in every case.
        /// </summary>
        private bool UpdateSourceDataType(SourceDataTypeElement TheDataType)
        {
            bool Result = true;

            #region 1 Resolve Simple pointer 
            //All POINTOR TO information has been kept in PointedTypeID, ready for solving if we need information. Otherwise readers will use the raw type.
            if (TheDataType.NeedToResolvePointedType)
            {
                ReadPointerToBeResolved(TheDataType);
            }
            else
            {
                ExistingDataType ExistingType;
                // _ExistingDataTypes is keyed by the same type IDs as the collected entries.
                if (_ExistingDataTypes.TryGetValue(TheDataType.ID, out ExistingType))
                {
                    switch (TheDataType.ExtendedKind)
                    {
                        case ExtendedDataTypeKind.StandardKind:
                            {
                                switch (TheDataType.Kind)
                                {
                                    #region 2 Resolve Structure
                                    case DataTypeKind.__STRUCT:
                                        {
                                            UpdateStructure(TheDataType, ExistingType);
                                        }
                                        break;
                                    #endregion
                                    #region 3 Resolve FunctionBlock
                                    case DataTypeKind.FUNCTION_BLOCK:
                                        {
                                            UpdateFunctionBlock(TheDataType, ExistingType);
                                        }
                                        break;
                                    #endregion


                                    #region 4 Resolve Array
                                    case DataTypeKind.ARRAY:
                                        {
                                            UpdateArray(TheDataType, ExistingType);
                                        }
                                        break;
                                    #endregion
                                    #region 5 Resolve (online .. not yet known) enumeration

                                    case DataTypeKind.__ENUM:
                                        {
                                            UpdateEnnumeration(TheDataType, ExistingType);
                                        }
                                        break;
                                    #endregion

                                    #region 7 Resolve user custom type with constraint
                                    case DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT:
                                        {
                                            UpdateNamedBasicType(TheDataType, ExistingType);
                                        }
                                        break;
                                    #endregion
                                    default:
                                        TheDataType.Processed = true;
                                        break;
                                }
                            }
                            break;
                        #region 6 Resolve None named simple types
                        case ExtendedDataTypeKind.OnlineArrayDefinition:
                            {
                                UpdateOnlineArray(TheDataType, ExistingType);
                            }
                            break;
                        case ExtendedDataTypeKind.OnlineNamedBasicDefinition:
                            {
                                UpdateOnlineNamedBasicType(TheDataType, ExistingType);
                            }
                            break;
                        #endregion
                    }
                }
                else
                {
                    {//Update existing failed, therefore this type was not previously recognized...back to standard way
                        switch (TheDataType.ExtendedKind)
                        {
                            case ExtendedDataTypeKind.StandardKind:
                                {
                                    switch (TheDataType.Kind)
                                    {
                                        #region 2 Resolve Structure
                                        case DataTypeKind.__STRUCT:
                                            {
                                                ReadStructure(TheDataType);
                                            }
                                            break;
                                        #endregion
                                        #region 3 Resolve FunctionBlock
                                        case DataTypeKind.FUNCTION_BLOCK:
                                            {
                                                ReadFunctionBlock(TheDataType);
                                            }
                                            break;
                                        #endregion


                                        #region 4 Resolve Array
                                        case DataTypeKind.ARRAY:
                                            {
                                                ReadArray(TheDataType);
                                            }
                                            break;
                                        #endregion
                                        #region 5 Resolve (online .. not yet known) enumeration

                                        case DataTypeKind.__ENUM:
                                            {
                                                ReadEnumeration(TheDataType);
                                            }
                                            break;
                                        #endregion

                                        #region 7 Resolve user custom type with constraint
                                        case DataTypeKind.ALIAS_TO_ONLINE_CONSTRAINT:
                                            {
                                                ReadNamedBasicType(TheDataType);
                                            }
                                            break;
                                        #endregion
                                        default:
                                            TheDataType.Processed = true;
                                            break;
                                    }
                                }
                                break;
                            #region 6 Resolve None named simple types
                            case ExtendedDataTypeKind.OnlineArrayDefinition:
                                {
                                    ReadOnlineArray(TheDataType);
                                }
                                break;
                            case ExtendedDataTypeKind.OnlineNamedBasicDefinition:
                                {
                                     ReadOnlineNamedBasicType(TheDataType);
                                }
                                break;
                            #endregion
                        }
                    }
                }

            }

            #endregion

            return Result;
        }

        #region Handles Structures
        /// <summary>
        /// If the existing type has another kind, ReplaceThisTypeByNewKind swaps it for a
        /// structure, and the new object is written back into the ExistingDataType. Processed and
        /// the loaded type are set before the fields are updated, so field types leading back here
        /// through ResolveDataType reuse this object. Unions are never put in block mode.
        /// </summary>
        private void UpdateStructure(SourceDataTypeElement TheDataTypeNewDefinition, ExistingDataType TheExistingDataType)
        {
            if (TheDataTypeNewDefinition.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind))
            {
                TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.__STRUCT) as StructureDataType;
            }
            StructureDataType _ExistingDataType = TheExistingDataType.TheDataType as StructureDataType;
            TheDataTypeNewDefinition.Processed = true;
            TheDataTypeNewDefinition.CorrespondingLoadedType = _ExistingDataType;
            _ExistingDataType.ExternDataSize = Convert.ToInt32(TheDataTypeNewDefinition.SourceLocation.Attributes["nativesize"].Value);
            bool IsCompact=true;
            UpdateFieldList(TheDataTypeNewDefinition.SourceLocation,
                "s:UserDefElement",
                _ExistingDataType.Fields,
                FieldListDirection.NoDefinedDirection,
                _ExistingDataType,ref IsCompact);
            if (TheDataTypeNewDefinition.IsUnion)
            {
                _ExistingDataType.IsBlockMode = false;
            }
            else
            {
                _ExistingDataType.IsBlockMode = IsCompact;
            }
            TheExistingDataType.HasBeenUpdated = true;
        }
        /// <summary>
        /// Same in-place update as UpdateStructure, applied to the three vartype field lists of a
        /// function block.
        /// </summary>
        private void UpdateFunctionBlock(SourceDataTypeElement TheDataTypeNewDefinition, ExistingDataType TheExistingDataType)
        {
            if (TheDataTypeNewDefinition.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind))
            {
                TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.FUNCTION_BLOCK) as FunctionBlockDataType;
            }
            FunctionBlockDataType _ExistingDataType = TheExistingDataType.TheDataType as FunctionBlockDataType;
            TheDataTypeNewDefinition.Processed = true;
            TheDataTypeNewDefinition.CorrespondingLoadedType = _ExistingDataType;
            bool IsCompact=true;
            UpdateFieldList(TheDataTypeNewDefinition.SourceLocation,
                "s:UserDefElement[@vartype='VAR_INPUT']",
                _ExistingDataType.InputFields,
                FieldListDirection.In,
                _ExistingDataType,ref IsCompact);
            UpdateFieldList(TheDataTypeNewDefinition.SourceLocation,
                "s:UserDefElement[@vartype='VAR_OUTPUT']",
                _ExistingDataType.OutputFields,
                FieldListDirection.Out,
                _ExistingDataType,ref IsCompact);
            UpdateFieldList(TheDataTypeNewDefinition.SourceLocation,
                "s:UserDefElement[@vartype='VAR']",
                _ExistingDataType.InOutFields,
                FieldListDirection.InOut,
                _ExistingDataType,ref IsCompact);
            TheExistingDataType.HasBeenUpdated = true;

        }

        /// <summary>
        /// Updates a field list in place from the nodes matching TheXpath, keyed by iecname. It
        /// first collects one FieldSetting per node in document order, removes existing fields
        /// whose name no longer appears, and asks SortAndCheck to validate the order. Each setting
        /// then updates its matching field or creates a new one whose ID comes from
        /// Field.GetUnusedID with the parent ID plus _F.
        /// </summary>
        private void UpdateFieldList(XmlNode TheNode,
            string TheXpath,
            FieldList Fields,
            FieldListDirection ForSpecificDirection,
            DataTypeBase TheParent,
            ref bool SizeIsCompat)
        {
            FieldSettingList ReadOrder = new FieldSettingList();
            uint Order = 0;
            //First collect at root the test all fields that match the XPath, and that include already test existing.
            foreach (XmlNode UsdrDefElementNode in TheNode.SelectNodes(TheXpath, _NameSpaceManager))
            {
                FieldSetting NewSetting = new FieldSetting();
                NewSetting.FutureFieldInfo = UsdrDefElementNode;
                NewSetting.ID = UsdrDefElementNode.Attributes["iecname"].Value;
                NewSetting.Order = Order;
                XmlNode CommentNode = UsdrDefElementNode["Comment"];
                if (CommentNode != null)
                {
                    NewSetting.Comment=XmlUtiliies.UnEscapeFromXml(CommentNode.InnerXml);
                }
                Order++;
                // FindFieldByName ties each node to an existing field by name, so a renamed field
                // is removed under its old name and created again with a new ID.
                NewSetting.ExistingField = Fields.FindFieldByName(NewSetting.ID);
                ReadOrder.Add(NewSetting);
            }
            //Destroy all the missing
            ArrayList FieldsToRemove = new ArrayList();
            foreach (Field ALine in Fields)
            {
                if (!ReadOrder.AFieldExistWithID(ALine.Name))
                {
                    FieldsToRemove.Add(ALine);
                }
            }
            foreach (Field ALine in FieldsToRemove)
            {
                Fields.Remove(ALine);
            }
            //Make the future types
            if (!ReadOrder.SortAndCheck())
            {
                // A failed SortAndCheck empties the list and returns before the size check, so
                // SizeIsCompat keeps its incoming value.
                Fields.Clear();
                return;
            }
			int ComputedSize=0;
            //Update
            foreach (FieldSetting ASetting in ReadOrder)
            {
                Field ExistingField = ASetting.ExistingField;
                string Name = ASetting.ID;
                if (ExistingField == null)
                {

                    ExistingField = new Field(Fields, ASetting.Order, Field.GetUnusedID(_AssociatedLink, TheParent.ID + "_F"), Name);
                }
                else
                {
                    ExistingField.FieldOrder = ASetting.Order;
                }
                // Type, size and indirection follow the LoadFieldList rules: elementary kinds are
                // stored and sized directly, others attach the loaded type and add its
                // ExternDataSize.
                SourceDataTypeElement _DataType = ResolveDataType(ASetting.FutureFieldInfo.Attributes["type"].Value);
                if (_DataType != null)
                {
                    if (_DataType.Kind <= DataTypeKind.UNKNOWN)
                    {
                        ExistingField.DataTypeKind = _DataType.Kind;
                        if ((_DataType.Kind == DataTypeKind.STRING) || (_DataType.Kind == DataTypeKind.WSTRING))
                        {
                            ExistingField.StringLength = _DataType.StringLength;
                            
                            if (_DataType.Kind==DataTypeKind.STRING)
                            {
                                ComputedSize+=ExistingField.StringLength*2;
                            }
                            else
                            {
                                ComputedSize+=ExistingField.StringLength*4;
                            }
                        }
                        else
                        {
                            ComputedSize+=MakeCODESYSDataTypeSize(ExistingField.DataTypeKind);
                        }
                        ExistingField.UserVisibleTypeName=_DataType.UserName;
                    }
                    else
                    {
                        ExistingField.AttachedType = _DataType.CorrespondingLoadedType;
						ComputedSize+=ExistingField.AttachedType.ExternDataSize;
                    }
                    if (_DataType.IsPointer)
                    {
                        ExistingField.Address.Indirect=IndirectAccessMode.DWordAccess;
                    }

                }
                else
                {
                    ExistingField.DataTypeKind = DataTypeKind.UNKNOWN;
                }
                ExistingField.Address.UnlocatedAddress.Name = "." + ExistingField.Name;



                // An existing first range is updated in place so the range object is kept; if the
                // new type has no range, the old ranges are cleared.
                if (_DataType != null && _DataType.AsRange)
                {
                    if(ExistingField.RangeDefinition.Count==0)
                    {
                        //Otherwise CODESYS restore its last test entries
                        new SimpleRange(
                            ExistingField.RangeDefinition,
                            RangeSetType.NoSet,
                            1,
                              null,
                             _DataType.MinRange,
                             null,
                            _DataType.MaxRange,
                            null);
                    }
                    else
                    {
                        SimpleRange RangeToUpdate=(SimpleRange)ExistingField.RangeDefinition[0];
                        RangeToUpdate.SetBothLowerAndUpperValues(_DataType.MinRange,_DataType.MaxRange);
                    }

                }
                else
                {
                    if(ExistingField.RangeDefinition!=null)
                    {
                        ExistingField.RangeDefinition.Clear();
                    }
                }
                // Comments are replaced rather than added to: a node without a Comment element
                // deletes the old text.
                if (ASetting.Comment!=null)
                {
                    ExistingField.Comment.SetMonolanguageString(ASetting.Comment, _Language);
                }
                else
                {
                    ExistingField.Comment.DeleteAll();
                }
                // Indirection is set from the new type on every pass, which also resets fields
                // that are no longer pointers.
                if (_DataType != null && _DataType.IsPointer)
                {
                    ExistingField.Address.Indirect=IndirectAccessMode.DWordAccess;
                }
                else
                {
                    ExistingField.Address.Indirect = IndirectAccessMode.NotIndirect;
                }

            }
            // Here the field list counts as compact only when its size sum equals the owner's
            // ExternDataSize; offsets are not examined.
            SizeIsCompat=SizeIsCompat && ComputedSize==Fields.Owner.ExternDataSize;
        }
        #endregion
        #region Handles Arrays
        /// <summary>
        /// Updates an existing array's origin and element type from the node's basetype, after
        /// replacing the object if its kind changed. Origin is FromLinkSource for arrays made for
        /// pointers and FromOriginalLink otherwise.
        /// </summary>
        private void UpdateArray(SourceDataTypeElement TheDataTypeNewDefinition, ExistingDataType TheExistingDataType)
        {
            if (TheDataTypeNewDefinition.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind))
            {
                TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.ARRAY) as ArrayDataType;
            }
            ArrayDataType TheResolvedType = TheExistingDataType.TheDataType as ArrayDataType;
            if (TheDataTypeNewDefinition.IsOnlineArrayDefinitionForPointer)
            {
                TheResolvedType.Origin = OriginType.FromLinkSource;
            }
            else
            {

                TheResolvedType.Origin = OriginType.FromOriginalLink;
            }


            #region read
            SourceDataTypeElement _DataType = ResolveDataType(TheDataTypeNewDefinition.SourceLocation.Attributes["basetype"].Value);
            if (_DataType != null)
            {
                if (_DataType.Kind <= DataTypeKind.UNKNOWN)
                {
                    TheResolvedType.DataTypeKind = _DataType.Kind;
                    if ((_DataType.Kind == DataTypeKind.STRING) || (_DataType.Kind == DataTypeKind.WSTRING))
                    {
                        TheResolvedType.StringLength = _DataType.StringLength;
                    }
                    TheResolvedType.UserVisibleTypeName=_DataType.UserName;
                }
                else
                {
                    TheResolvedType.AttachedType = _DataType.CorrespondingLoadedType;
                }
            }
            else
            {
                TheResolvedType.DataTypeKind = DataTypeKind.UNKNOWN;
            }
            #endregion 
            TheResolvedType.IsBlockMode = true;
            TheDataTypeNewDefinition.Processed = true;
            TheDataTypeNewDefinition.CorrespondingLoadedType = TheResolvedType;
            TheExistingDataType.HasBeenUpdated = true;
        }
        #endregion
        #region Handles Enumerations
        /// <summary>
        /// Uses the same base-type rule as ReadEnumeration, falling back to INT when basetype is
        /// missing, unresolved or not elementary, and then rebuilds the values through
        /// UpdateEnumerationValuesList.
        /// </summary>
        private void UpdateEnnumeration(SourceDataTypeElement TheDataTypeNewDefinition, ExistingDataType TheExistingDataType)
        {
            if (TheDataTypeNewDefinition.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind))
            {
                TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.ENUMERATION) as EnumerationDataType;
            }
            EnumerationDataType TheResolvedType = TheExistingDataType.TheDataType as EnumerationDataType;
            XmlAttribute BaseType = TheDataTypeNewDefinition.SourceLocation.Attributes["basetype"];
            if (BaseType != null)
            {
                SourceDataTypeElement _DataType = ResolveDataType(BaseType.Value);
                if (_DataType != null)
                {
                    if (_DataType.Kind < DataTypeKind.UNKNOWN)
                    {
                        TheResolvedType.BaseOfType = _DataType.Kind;
                    }
                    else
                    {
                        TheResolvedType.BaseOfType = DataTypeKind.INT;
                    }
                }
                else
                {
                    TheResolvedType.BaseOfType = DataTypeKind.INT;
                }
            }
            else
            {
                TheResolvedType.BaseOfType = DataTypeKind.INT;
            }

            UpdateEnumerationValuesList(TheDataTypeNewDefinition.SourceLocation, TheResolvedType);
            TheDataTypeNewDefinition.Processed = true;
            TheDataTypeNewDefinition.CorrespondingLoadedType = TheResolvedType;
            TheExistingDataType.HasBeenUpdated = true;
        }
        /// <summary>
        /// Rebuilds an enumeration's value list from the node's UserDefElement children. A node
        /// without children clears all values. Otherwise each value that converts is collected with
        /// its comment, failures are reported, and the sorted list goes to Values.UpdateFrom.
        /// Values whose Supported flag is false are left out without a message.
        /// </summary>
        public void UpdateEnumerationValuesList(XmlNode EnnumerationDataTypeDefinitionNode, EnumerationDataType TheEnumeration)
        {
            XmlNodeList EnumerationListNodes = EnnumerationDataTypeDefinitionNode.SelectNodes("s:UserDefElement", _NameSpaceManager);
            if (EnumerationListNodes.Count == 0)
            {
                TheEnumeration.Values.Clear();
            }
            else
            {
                ArrayList _ExistingList = new ArrayList(EnumerationListNodes.Count);
                foreach (XmlNode EnumerationEntry in EnumerationListNodes)
                {
                    string IECUserName = EnumerationEntry.Attributes["iecname"].Value;
                    string TextValue = EnumerationEntry.Attributes["enumvalue"].Value;
                    bool Supported;
                    TextValue = EnsureValueAsDecimalRepresentation(TextValue,
                                                                    TheEnumeration.BaseOfType,
                                                                    out Supported);


                    try
                    {
                        if (Supported)
                        {
                            object Value = Utilities.MakeValueForType(TextValue, TheEnumeration.BaseOfType);
                            ValueOfEnumerationDataType TheValue = new ValueOfEnumerationDataType(IECUserName, Value);
                            XmlNode DescriptionNode = EnumerationEntry["Comment"];
                            if (DescriptionNode != null)
                            {
                                string TheComment = XmlUtiliies.UnEscapeFromXml(DescriptionNode.InnerXml);
                                TheValue.Description.SetMonolanguageString(TheComment, _Language);
                            }
                            else
                            {
                                TheValue.Description.DeleteAll();
                            }
                            _ExistingList.Add(TheValue);
                        }
                    }
                    catch (FormatException FE)
                    {
                        string Message = "Ennumeration " + TheEnumeration.Name + " contains a value that is not supported :" + TextValue;
                        LogHelper.Error(Message + " " + FE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                    catch (OverflowException OE)
                    {
                        string Message = "Ennumeration " + TheEnumeration.Name + " contains a value that is not compatible with the data type :" + TextValue;
                        LogHelper.Error(Message + " " + OE.ToString());
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }
                    catch
                    {
                        string Message = "Ennumeration " + TheEnumeration.Name + " definition is not supported for :" + TextValue;

                        LogHelper.Error(Message);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                    }

                }
                //Sort the value, otherwise, we will have 0, 1 ,400, 4 as CODESYS caller update routine is really  dumb. It just checks the vales, it doesn'T sort it.
                _ExistingList.Sort();
                TheEnumeration.Values.UpdateFrom(_ExistingList);
            }
        }

        #endregion
        #region Handles Online aliasing to NamedBasicData
        /// <summary>
        /// In-place counterpart of ReadNamedBasicType. For an alias, the string length comes from
        /// size as in the read path, but ExternDataSize always comes from MakeCODESYSDataTypeSize,
        /// which gives 0 for STRING and WSTRING. For a subrange, the first SimpleRange is updated
        /// or a new one is created, and any conversion failure clears the range.
        /// </summary>
        private void UpdateNamedBasicType(SourceDataTypeElement TheDataTypeNewDefinition, ExistingDataType TheExistingDataType)
        {
            if (TheDataTypeNewDefinition.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind))
            {
                TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.NamedBasicType) as NamedBasicDataType;
            }
            NamedBasicDataType TheResolvedType = TheExistingDataType.TheDataType as NamedBasicDataType;
            if (TheDataTypeNewDefinition.IsAlias)
            {
                //Plain Direct Alias
                //----------------
                int ParentesisBeginning = TheDataTypeNewDefinition.AliasType.IndexOf('(');
                if (ParentesisBeginning > 0)
                {
                    TheDataTypeNewDefinition.AliasType = TheDataTypeNewDefinition.AliasType.Substring(0, ParentesisBeginning);
                }
                TheResolvedType.OverridenType = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TheDataTypeNewDefinition.AliasType);
                if (TheResolvedType.OverridenType == DataTypeKind.STRING)
                {
                    TheResolvedType.StringLength = Convert.ToInt32(TheDataTypeNewDefinition.SourceLocation.Attributes["size"].Value);
                }
                if (TheResolvedType.OverridenType == DataTypeKind.WSTRING)
                {
                    TheResolvedType.StringLength = (Convert.ToInt32(TheDataTypeNewDefinition.SourceLocation.Attributes["size"].Value)) / 2;
                }
                TheResolvedType.UserVisibleTypeName = TheDataTypeNewDefinition.UserName;
                TheResolvedType.ExternDataSize = MakeCODESYSDataTypeSize(TheResolvedType.OverridenType);
                //----------------
            }
            else
            {

                //Plain Direct Alias
                //----------------
                //Damm CODESYS on line need to know all min/max
                string FullName = TheDataTypeNewDefinition.SourceLocation.Attributes["iecname"].Value;

                int OpeningBracketPosition = FullName.IndexOf('(');
                string TypeName = FullName.Substring(0, OpeningBracketPosition).Trim();
                string ConstraintList = FullName.Substring(OpeningBracketPosition).Trim();
                TheResolvedType.UserVisibleTypeName = TypeName;

                // The entry's own kind is checked against UNDEF before the bounds are parsed;
                // ExternDataSize is then set from the resulting OverridenType after either branch.
                if (TheDataTypeNewDefinition.Kind != DataTypeKind.UNDEF)
                {
                    ConstraintList = ConstraintList.Substring(1, ConstraintList.Length - 2);
                    OpeningBracketPosition = ConstraintList.IndexOf("..");
                    string StringValueMin = ConstraintList.Substring(0, OpeningBracketPosition);
                    string StringValueMax = ConstraintList.Substring(OpeningBracketPosition + 2);

                    DataTypeKind ForType = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TypeName);
                    if (ForType != DataTypeKind.UNDEF)
                    {
                        //Warning before previous TheDataTypeNewDefinition.OverridenType single was not assigned.
                        TheResolvedType.OverridenType = ForType;


                        #region structure for other datatype

                        //All inirange bounds are defined using double dot, and the values are represented as named value. To be compatible with the Brick
                        //type def, we need to make an ennumerated range def., otherwise the conversion will not work.
                        bool Supported;
                        StringValueMin = EnsureValueAsDecimalRepresentation(StringValueMin, TheResolvedType.OverridenType, out Supported);
                        bool SecondSupported;
                        StringValueMax = EnsureValueAsDecimalRepresentation(StringValueMax, TheResolvedType.OverridenType, out SecondSupported);
                        if (Supported && SecondSupported) //We should warn when one of these conditions is not participating
                        {
                            try
                            {
                                object Min = Utilities.MakeValueForType(StringValueMin, ForType);
                                object Max = Utilities.MakeValueForType(StringValueMax, ForType);
                                // The first range is reused when it is a SimpleRange; otherwise a
                                // new range is added to the definition.
                                SimpleRange _TheRangeDefinition = TheResolvedType.RangeDefinition.Count > 0 ? TheResolvedType.RangeDefinition[0] as SimpleRange : null;
                                if (_TheRangeDefinition != null)
                                {
                                    _TheRangeDefinition.SetBothLowerAndUpperValues(Min, Max);
                                }
                                else
                                {
                                    new SimpleRange(TheResolvedType.RangeDefinition, RangeSetType.NoSet, 1, null,
                                                                    Min, null, Max, null);
                                }
                            }
                            catch (FormatException FE)
                            {
                                string Message = "DataType " + TheResolvedType.Name + " contains a range value that is not supported";
                                LogHelper.Error(Message + " " + FE.ToString());
                                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                                RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                                TheResolvedType.RangeDefinition.Clear();
                            }
                            catch (OverflowException OE)
                            {
                                string Message = "DataType " + TheResolvedType.Name + " contains a value that is not compatible with the data type";
                                LogHelper.Error(Message + " " + OE.ToString());
                                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                                RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                                TheResolvedType.RangeDefinition.Clear();
                            }
                            catch (System.InvalidOperationException IOE)
                            {
                                //might happen...Can be named like min uintMax+1 => 0
                                string Message = "DataType " + TheResolvedType.Name + " contains an invalid range definition";
                                LogHelper.Error(Message + " " + IOE.ToString());
                                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                                RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                                TheResolvedType.RangeDefinition.Clear();
                            }
                            catch
                            {
                                string Message = "DataType " + TheResolvedType.Name + " definition is not supported";
                                LogHelper.Error(Message);
                                _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                                RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                                TheResolvedType.RangeDefinition.Clear();
                            }
                        }
                        else
                        {
                            string Message = "DataType " + TheResolvedType.Name + " definition is not supported for :";
                            LogHelper.Error(Message);
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                            TheResolvedType.RangeDefinition.Clear();
                        }

                        #endregion
                    }
                    else
                    {
                        TheResolvedType.OverridenType = DataTypeKind.UNKNOWN;
                        TheResolvedType.ExternDataSize = 0;
                    }
                }
                else
                {
                    TheResolvedType.OverridenType = DataTypeKind.UNKNOWN;
                }
                TheResolvedType.ExternDataSize = MakeCODESYSDataTypeSize(TheResolvedType.OverridenType);
            }
            TheDataTypeNewDefinition.Processed = true;
            TheDataTypeNewDefinition.CorrespondingLoadedType = TheResolvedType;
            TheExistingDataType.HasBeenUpdated = true;
        }

        /// <summary>
        /// Only aliased entries are parsed again, from ExpectedUserTypeName, in the same way as
        /// UpdateNamedBasicType; for a non-aliased entry the existing type is simply bound to the
        /// entry.
        /// </summary>
        private void UpdateOnlineNamedBasicType(SourceDataTypeElement TheDataTypeNewDefinition, ExistingDataType TheExistingDataType)
        {

            if (TheDataTypeNewDefinition.IsAlias)
            {
                NamedBasicDataType TheResolvedType = TheExistingDataType.TheDataType as NamedBasicDataType;
                //Plain Direct Alias
                //----------------
                //Damm CODESYS on line need to know all min/max
                string FullName = TheDataTypeNewDefinition.ExtendedTypeDefinition.ExpectedUserTypeName;

                int OpeningBracketPosition = FullName.IndexOf('(');
                string TypeName = FullName.Substring(0, OpeningBracketPosition).Trim();
                string ConstraintList = FullName.Substring(OpeningBracketPosition).Trim();

                ConstraintList = ConstraintList.Substring(1, ConstraintList.Length - 2);
                OpeningBracketPosition = ConstraintList.IndexOf("..");
                string StringValueMin = ConstraintList.Substring(0, OpeningBracketPosition);
                string StringValueMax = ConstraintList.Substring(OpeningBracketPosition + 2);

                DataTypeKind ForType = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TypeName);
                if (ForType != DataTypeKind.UNDEF)
                {
                    //Warning before previous TheDataTypeNewDefinition.OverridenType single was not assigned.
                    TheResolvedType.OverridenType = ForType;


                    #region structure for other datatype

                    //All inirange bounds are defined using double dot, and the values are represented as named value. To be compatible with the Brick
                    //type def, we need to make an ennumerated range def., otherwise the conversion will not work.
                    bool Supported;
                    StringValueMin = EnsureValueAsDecimalRepresentation(StringValueMin, TheResolvedType.OverridenType, out Supported);
                    bool SecondSupported;
                    StringValueMax = EnsureValueAsDecimalRepresentation(StringValueMax, TheResolvedType.OverridenType, out SecondSupported);
                    if (Supported && SecondSupported) //We should warn when one of these conditions is not participating
                    {
                        try
                        {
                            object Min = Utilities.MakeValueForType(StringValueMin, ForType);
                            object Max = Utilities.MakeValueForType(StringValueMax, ForType);
                            SimpleRange _TheRangeDefinition = TheResolvedType.RangeDefinition.Count > 0 ? TheResolvedType.RangeDefinition[0] as SimpleRange : null;
                            if (_TheRangeDefinition != null)
                            {
                                _TheRangeDefinition.SetBothLowerAndUpperValues(Min, Max);
                            }
                            else
                            {
                                new SimpleRange(TheResolvedType.RangeDefinition, RangeSetType.NoSet, 1, null,
                                                                Min, null, Max, null);
                            }
                        }
                        catch (FormatException FE)
                        {
                            string Message = "DataType " + TheResolvedType.Name + " contains a range value that is not supported";
                            LogHelper.Error(Message + " " + FE.ToString());
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                            TheResolvedType.RangeDefinition.Clear();
                        }
                        catch (OverflowException OE)
                        {
                            string Message = "DataType " + TheResolvedType.Name + " contains a value that is not compatible with the data type";
                            LogHelper.Error(Message + " " + OE.ToString());
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                            TheResolvedType.RangeDefinition.Clear();
                        }
                        catch (System.InvalidOperationException IOE)
                        {
                            //might happen...Can be named like min uintMax+1 => 0
                            string Message = "DataType " + TheResolvedType.Name + " contains an invalid range definition";
                            LogHelper.Error(Message + " " + IOE.ToString());
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                            TheResolvedType.RangeDefinition.Clear();
                        }
                        catch
                        {
                            string Message = "DataType " + TheResolvedType.Name + " definition is not supported";
                            LogHelper.Error(Message);
                            _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                            RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                            TheResolvedType.RangeDefinition.Clear();
                        }
                    }
                    else
                    {
                        string Message = "DataType " + TheResolvedType.Name + " definition is not supported for :";
                        LogHelper.Error(Message);
                        _AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.ErrorDataFormatNotSupported, Message);
                        RaiseError(ErrorCodes.ErrorDataExchangeOngoing, Message);
                        TheResolvedType.RangeDefinition.Clear();
                    }

                    TheResolvedType.ExternDataSize = MakeCODESYSDataTypeSize(TheResolvedType.OverridenType);
                    #endregion
                }
                else
                {
                    TheResolvedType.OverridenType = DataTypeKind.UNKNOWN;
                    TheResolvedType.ExternDataSize = 0;
                }
            }
            TheDataTypeNewDefinition.Processed = true;
            // The entry always points at the existing object, whether or not it was parsed again.
            TheDataTypeNewDefinition.CorrespondingLoadedType = TheExistingDataType.TheDataType;
            TheExistingDataType.HasBeenUpdated = true;
        }
        /// <summary>
        /// Generated arrays are not parsed again on update; the existing type is bound to the entry
        /// and flagged as updated.
        /// </summary>
        private void UpdateOnlineArray(SourceDataTypeElement TheDataTypeNewDefinition, ExistingDataType TheExistingDataType)
        {

            TheDataTypeNewDefinition.Processed = true;
            TheDataTypeNewDefinition.CorrespondingLoadedType = TheExistingDataType.TheDataType;
            TheExistingDataType.HasBeenUpdated = true;
        }



        #endregion
        #endregion
        #endregion
        #region Symbols update stage
        /// <summary>
        /// Walks each recorded FutureSymbol with no owner group and its stored address path. Any
        /// exception stops the walk and makes the result false, and the remaining entries are not
        /// visited.
        /// </summary>
        protected override bool UpdateSymbols(object SourceContent)
        {
            bool Result = true;
            try
            {
                foreach (FutureSymbol TestedEntry in _FutureSymbols.Values)
                {
                    string Name = TestedEntry.ResolvingKey;
                    Result &= UpdateANode(TestedEntry.SourceLocation, null, TestedEntry.AddressPath);
                }
            }
            catch (Exception Ex)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Updates a group node or hands a typed node to UpdateASymbol. A group is looked up in
        /// _ExistingSymbols by container ID, which is the owner's full name, a dot and the group
        /// name, or the name alone at top level. A missing group is loaded fresh with LoadANode; a
        /// match that is not a SymbolsGroup stops the update with an error.
        /// </summary>
        private bool UpdateANode(XmlNode TheBaseNode, SymbolsGroup GroupOwner, string AddressRootPath)
        {
            bool Result = true;
            if (TheBaseNode.Attributes["type"] == null)
            {
                string GroupName = TheBaseNode.Attributes["name"].Value;
                string ContainerID;
                string ID;
				if (GroupOwner != null)
				{
					ContainerID = GroupOwner.FullName + "." + GroupName;
                    // The address path is built without a trailing dot: path App and group GVL
                    // give App.GVL, and UpdateASymbol inserts the dot before the symbol name,
                    // giving App.GVL.x, as in the load path.
                    ID = AddressRootPath + "." + GroupName;
				}
				else
				{
					// An empty top-level name maps to UnnamedNamespace, the same ID
					// LoadSourceSymbols gives unnamed roots.
					if (string.IsNullOrEmpty(GroupName))
					{
						GroupName = "UnnamedNamespace";
                        ContainerID = GroupName;
                        ID="";
					}
					else
					{
                        ContainerID = GroupName;
						ID = AddressRootPath + "." + GroupName;
					}

				}
                ExistingSymbolListItem RetrievedItem;
                if (!_ExistingSymbols.TryGetValue(ContainerID, out RetrievedItem))
                {
                    LoadANode(TheBaseNode, GroupOwner, AddressRootPath);
                }
                else//update
                {
                    SymbolsGroup TheGroup = RetrievedItem.TheSymbol as SymbolsGroup;
                    if (TheGroup == null)
                    {
                        ManageReadInteruptedOnReadError("Can't update " + RetrievedItem.TheSymbol.Name, ErrorCodes.ErrorDataExchangeCanceled, DataExchangeErrorCode.ErrorErrorInPlantSettings);
                        return false;
                    }
                    RetrievedItem.HasBeenUpdated = true;
                    // Child nodes are updated against the existing group, with this group's ID as
                    // their address path.
                    foreach (XmlNode TestingNode in TheBaseNode.SelectNodes("s:Node", _NameSpaceManager))
                    {
                        Result &= UpdateANode(TestingNode, TheGroup, ID);
                    }
                }

            }
            else
            {
                UpdateASymbol(TheBaseNode, GroupOwner, AddressRootPath);
            }
            return Result;
        }
        /// <summary>
        /// Matches a typed node to an existing symbol by full name: the owner group's FullName, a
        /// dot and the node name. A new name is loaded with LoadASymbol; a known one has type,
        /// access, address, range, comment and sub-symbol addresses rewritten in place. An
        /// unresolvable type ID resets the symbol to UNKNOWN and unlocated and reports an error,
        /// and any exception is reported for that symbol only.
        /// </summary>
        private void UpdateASymbol(XmlNode TheNode, SymbolsGroup GroupOwner, string AddressRootPath)
        {
            XmlAttribute NameAttribute = TheNode.Attributes["name"];
            string Name=NameAttribute.Value;
            if (GroupOwner != null)
            {
                Name = GroupOwner.FullName+"."+Name;
            }
            try
            {
                ExistingSymbolListItem ExistingSymbol;
                if (!_ExistingSymbols.TryGetValue(Name, out ExistingSymbol))
                {
                    LoadASymbol(TheNode, GroupOwner, AddressRootPath);
                }
                else
                {
                    ExistingSymbol.HasBeenUpdated = true;
                    string TypeID = TheNode.Attributes["type"].Value;
                    Symbol TheNewSymbol = ExistingSymbol.TheSymbol as Symbol;

                    SourceDataTypeElement TypeDefinition = ResolveDataType(TypeID);
                    if (TypeDefinition != null)
                    {
                        #region Change (update) the SymbolType
                        if (TypeDefinition.Kind <= DataTypeKind.UNKNOWN || TypeDefinition.CorrespondingLoadedType != null)
                        {
                            if (TypeDefinition.Kind <= DataTypeKind.UNKNOWN)
                            {
                                TheNewSymbol.DataTypeKind = TypeDefinition.Kind;
                                TheNewSymbol.UserVisibleTypeName = TypeDefinition.UserName;
                                if (TypeDefinition.Kind == DataTypeKind.STRING || TypeDefinition.Kind == DataTypeKind.WSTRING)
                                {
                                    TheNewSymbol.StringLength = TypeDefinition.StringLength;
                                }
                            }
                            else
                            {
                                TheNewSymbol.AttachedType = TypeDefinition.CorrespondingLoadedType;

                            }

                        }
                        else  //we can not find the underlying type
                        {
                            TheNewSymbol.DataTypeKind = DataTypeKind.UNKNOWN;
                            TheNewSymbol.UserVisibleTypeName = TypeID;
                        }
                        #endregion
                        //Assign the access mode for symbol

                        NameAttribute = TheNode.Attributes["access"];
                        TheNewSymbol.Access = ResolveAccess(NameAttribute.Value);


                        NameAttribute = TheNode.Attributes["directaddress"];
                        if (NameAttribute != null)
                        {
                            //we need to construct the address
                            TheNewSymbol.Address.LocatedType = LocatingType.NoLocatingSet;
                            TheNewSymbol.Address.NetworkAddress = NameAttribute.Value;
                        }
                        else
                        {
                            #region 0.3 work in progess support
                            //Offset can be finite or dynamic (.3.s WIP) 
                            TheNewSymbol.Address.LocatedType = LocatingType.Unlocated;
                            #endregion
                        }
                        // The path from the update walk has no trailing dot, so a dot is inserted
                        // here.
                        TheNewSymbol.Address.UnlocatedAddress.Name = AddressRootPath + "." + TheNewSymbol.Name;

                        #region Range
                        // The first range is updated in place when one exists; a type without a
                        // range clears the symbol's ranges.
                        if (TypeDefinition.AsRange)
                        {
                            //minRange maxRange can not be initial etc..for sub fields => FUTURE SUPPORT FOR 
                            MultiLanguageString DescriptionToClone=null;
                            MultiLanguageString UnitToClone = null;
                            if (TheNewSymbol.RangeDefinition.Count == 0)
                            {
                                //Otherwise CODESYS restore its last test entries
                                new SimpleRange(
                                    TheNewSymbol.RangeDefinition,
                                    RangeSetType.NoSet,
                                    1,
                                      null,
                                     TypeDefinition.MinRange,
                                     DescriptionToClone,
                                    TypeDefinition.MaxRange,
                                    UnitToClone);

                            }
                            else
                            {
                                SimpleRange RangeToUpdate = TheNewSymbol.RangeDefinition[0] as SimpleRange;
                                RangeToUpdate.SetBothLowerAndUpperValues(TypeDefinition.MinRange, TypeDefinition.MaxRange);
                            }
                        }
                        else
                        {
                            if (TheNewSymbol.RangeDefinition != null)
                            {
                                TheNewSymbol.RangeDefinition.Clear();
                            }
                        }
                        #endregion
                        // The comment is replaced from the node, or deleted when the node has
                        // none.
                        XmlNode CommentNode = TheNode["Comment"];
                        if (CommentNode != null)
                        {
                            string TheComment = XmlUtiliies.UnEscapeFromXml(CommentNode.InnerXml);
                            TheNewSymbol.Comment.SetMonolanguageString(TheComment, _Language);
                        }
                        else
                        {
                            TheNewSymbol.Comment.DeleteAll();
                        }
                        if (TheNewSymbol.ManageSubElements)
                        {
                            UpdateSubSymbolAddress(TheNewSymbol);
                        }
                    }
                    else
                    {
                        TheNewSymbol.DataTypeKind = DataTypeKind.UNKNOWN;
                        TheNewSymbol.AttachedType = null;
                        TheNewSymbol.Address.LocatedType = LocatingType.Unlocated;
                        TheNewSymbol.Address.UnlocatedAddress.InternalAddressing = false;
                        TheNewSymbol.Address.UnlocatedAddress.Name = "";
                        ManageReadInteruptedOnReadError("Can't update Symbol " + TheNewSymbol.FullName +" Data Type missing", ErrorCodes.ErrorDataExchangeOngoing, DataExchangeErrorCode.ErrorCommunicationWithDestination);
                    }
                }
            }
            catch (Exception E)
            {
                ManageReadInteruptedOnReadError("Can't update Symbol " + Name, ErrorCodes.ErrorDataExchangeCanceled, DataExchangeErrorCode.ErrorErrorInPlantSettings);
            }
        }

        #endregion

    }

}
