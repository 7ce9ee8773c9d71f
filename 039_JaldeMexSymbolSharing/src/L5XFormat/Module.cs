/*
 * Reads and writes L5X controller exports for the symbol-sharing engine, as part of Module built
 * on ModuleCommonBase. Loading runs in a fixed order. OnOpenDocument parses the stream and
 * OnFillLinkInformationInfoFromSource reads the version. CollectSourceDataTypes fills
 * _DataTypesToProcess and LoadSourceDataTypes builds engine types from it.
 * CollectSourceSymbolsToBeLoaded and LoadSourceSymbols then create module, program and controller
 * symbols, with aliases resolved last. The update path goes through CollectFutureSymbols,
 * UpdateDataTypes and UpdateSymbols and matches existing types and symbols by name, while
 * ResolveDataType maps every type name and loads source types on demand. OnPublish writes
 * user-editor structures and tags back out as a new L5X document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using JaldeMex.SymbolSharing.Logging;
using JaldeMex.SymbolSharing.Utility;

namespace JaldeMex.SymbolSharing.L5XFormat {
	/// <summary>
	/// The Rockwell Automation Module class.
	/// </summary>
	public partial class Module : ModuleCommonBase {

		/// <summary>
		/// The dictionary storing all the configuration information about the different data type definition file.
		/// </summary>
		private Dictionary<string, string> _IncludesDefinitionFiles = null;
		/// <summary>
		/// The version number on RS.
		/// </summary>
		private int _RsLogixVersion = 0;
		/// <summary>
		/// List of catalog numbers for which module symbols are named after the module name.
		/// </summary>
		private List<string> _NameCount2Catalogs = null;
		/// <summary>
		/// Name of the upper module in the Modules hierarchy in the engine.
		/// </summary>
		private const string EditorRootModulesName = "Modules";
		/// <summary>
		/// XML - Tag that begins CDATA string.
		/// </summary>
		private const string _BenginTagCDATA = "<![CDATA[";
		/// <summary>
		/// XML - Tag that ends CDATA string.
		/// </summary>
		private const string _EndTagCDATA = "<]]>";

		#region Data Types Loading

		/// <summary>
		/// The Group in wich all the predefined data type will be loaded.
		/// </summary>
		private DataTypesGroup _PreDefinedDataTypesGroup;
		/// <summary>
		/// The Group in wich all the module defined data type will be loaded.
		/// </summary>
		private DataTypesGroup _ModuleDefinedDataTypeGroup;
		/// <summary>
		/// The source structures node list to manage.
		/// </summary>
		private XmlNodeList _AllStructureNodes;
		/// <summary>
		/// The source structures node member list to manage.
		/// </summary>
		private XmlNodeList _AllStructureMemberNodes;

		#endregion

		#region symbols loading

		/// <summary>
		/// Dictionnary des groupes du module courant.
		/// </summary>
		private Dictionary<string, SymbolsGroup> _ModuleSymbolsGroupList;

		/// <summary>
		/// Modules seen while collecting module symbols, keyed by module name. The root module is
		/// added by the ModuleSymbolsRootGroupName setter and the others by AddToModuleSymbolsList;
		/// LoadSourceSymbols clears the dictionary when it finishes.
		/// </summary>
		private Dictionary<string, L5XModule> _ModuleList;

		/// <summary>
		/// Dictionnary des symboles du module courant.
		/// </summary>
		private Dictionary<string, FutureSymbol> _ModuleSymbolsList;

		/// <summary>
		/// Backing field for ModuleSymbolsRootGroupName: the name of the module whose Name equals
		/// its ParentModule, used as the key of the top "Modules" group in _ModuleSymbolsGroupList.
		/// </summary>
		private string _ModuleSymbolsRootGroupName;

		/// <summary>
		/// Data type names for which ResolveDataType logs a missing type but raises no referential
		/// error; rebuilt by CollectModulesFromL5X and always holding "StructNonPublishable".
		/// </summary>
		private List<string> _EncodedDataNames;
		#endregion

		/// <summary>
		/// List of the data types to publish ordered to solve their dependencies.
		/// </summary>
		private Dictionary<string, DataTypeToPublish> _ListOfDataTypeToPublish;
		/// <summary>
		/// Liste of the User Defined Data Type Published
		/// </summary>
		private List<string> _PublishedUserDefinedDataTypeList;

		/// <summary>
		/// Set when the SoftwareRevision of the opened file differs from the "Software Version"
		/// stored on the link by the previous import.
		/// </summary>
		private bool _NeedToUpdatePredefinedDataType = false;

		/// <summary>
		/// IDs of types that gained fields through AddField during an update; UpdateSymbols uses
		/// them to refresh addresses of symbols attached to those types, then clears the list.
		/// </summary>
		private List<string> _NewFields;

		/// <summary>
		/// Alias symbols queued by UpdateProgramSymbols and UpdateTagsSymbols during an update,
		/// resolved at the end of UpdateSymbols once every plain symbol exists.
		/// </summary>
		private Dictionary<string, FutureSymbol> _AliasSymbolList;

		#region Constructor
		/// <summary>
		/// default constructor
		/// </summary>
		public Module()
			: base() {
			_NeedAllIntermediateVersions = true;
		}
		#endregion Constructor

		/// <summary>
		/// Called when opening a document is required.
		/// </summary>
		/// <param name="FromStream">The stream to use to read the content.</param>
		/// <param name="TheSourceDocument">The returned and opened document.</param>
		/// <returns>A value depending on success of the operation.</returns>
		protected override SubscribeResult OnOpenDocument(Stream FromStream, out object TheSourceDocument) {
			// Set to null first so every early return leaves the out value defined.
			TheSourceDocument = null;

			//Prepare to read the input stream
			XmlDocument LocalDocument = new XmlDocument();
			// With no resolver, XmlDocument does not fetch external DTDs or entities referenced by
			// the file.
			LocalDocument.XmlResolver = null;
			string strError;
			// Each catch reports the failure to the link error list and raises SYS_SourceLoadError
			// before returning DATAFORMAT_KO; IO, access and path failures also mark the
			// connection as failed, while malformed XML does not.
			try {
				LocalDocument.Load(FromStream);
			} catch (IOException IOe) {
				strError = "IO error wile reading the file";
				LogHelper.Error(strError, IOe);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.INPUT, strError);
				RaiseError(ErrorCodes.SYS_SourceLoadError, strError);
				_ConnectionInfo.ConnectionError();
				return SubscribeResult.DATAFORMAT_KO;
			} catch (XmlException XmlException) {
				strError = "The file is not correctly formated";
				LogHelper.Error(strError, XmlException);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DATAFORMAT, strError);
				RaiseError(ErrorCodes.SYS_SourceLoadError, strError);
				return SubscribeResult.DATAFORMAT_KO;
			} catch (UnauthorizedAccessException UnauthorizedAccessException) {
				_ConnectionInfo.SourceAccessDenied();
				strError = "Access denied while reading the file";
				LogHelper.Error(strError + " - " + UnauthorizedAccessException.Message);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.INPUT, strError);
				RaiseError(ErrorCodes.SYS_SourceLoadError, strError);
				_ConnectionInfo.ConnectionError();
				return SubscribeResult.DATAFORMAT_KO;
			} catch (NotSupportedException NotSupportedException) {
				_ConnectionInfo.SourceAccessDenied();
				strError = "Bad Connection / Invalid path";
				LogHelper.Error(strError + " - " + NotSupportedException.Message);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.INPUT, strError);
				RaiseError(ErrorCodes.SYS_SourceLoadError, strError);
				_ConnectionInfo.ConnectionError();
				return SubscribeResult.DATAFORMAT_KO;
			} catch (Exception) {
				strError = "Could not correctly load the file";
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.DATAFORMAT, strError);
				RaiseError(ErrorCodes.SYS_SourceLoadError, strError);
				_ConnectionInfo.ConnectionError();
				return SubscribeResult.DATAFORMAT_KO;
			}
			XmlElement DocumentElement = LocalDocument.DocumentElement;

			//Check that the file has the right format in order to use it
			L5XFile Document = new L5XFile(LocalDocument);
			// The wrapped document is returned even when the root check below fails, so the caller
			// receives content together with DATAFORMAT_KO.
			TheSourceDocument = Document;
			// Only a root element named RSLogix5000Content is accepted as an L5X export.
			if(DocumentElement.Name == "RSLogix5000Content")
				return SubscribeResult.SUCCESS;
			return SubscribeResult.DATAFORMAT_KO;
		}

		/// <summary>
		/// Called when the module is disposed.
		/// </summary>
		protected override void OnDispose() {
		}

		/// <summary>
		/// Called when the document is closed.
		/// </summary>
		protected override void OnClose() {
		}

		/// <summary>
		/// Called when the module's settings are retrieved to let you add some.
		/// </summary>
		/// <param name="TheSettings">Existing settings with or without new settings from you.</param>
		protected override void OnGetSpecificModulesettings(XmlDocument TheSettings) {
			// Settings are read once per instance; later calls keep the dictionaries built on the
			// first call. A repeated ForVersion value makes Dictionary.Add throw.
			if(_IncludesDefinitionFiles == null) {
				_IncludesDefinitionFiles = new Dictionary<string, string>();
				XmlNode CurrentNode;
				string VersionPath;
				string FilePath;
				foreach(XmlNode TheNode in TheSettings.DocumentElement.SelectNodes("IncludesDefinition")) {
					CurrentNode = TheNode;

					// ForVersion keys must match _RsLogixVersion.ToString(), e.g. "20", for
					// CollectPreDefinedDataTypes to find the definition file.
					VersionPath = CurrentNode.Attributes["ForVersion"].Value;

					FilePath = CurrentNode.Attributes["File"].Value;

					_IncludesDefinitionFiles.Add(VersionPath, FilePath);
				}
				XmlNode NameCount2Catalogs = null;
				// Each child of NameCount2Catalogs contributes its Name attribute. A missing
				// NameCount2Catalogs node leaves the list empty, so every module then gets
				// parent-and-address names in CollectModulesFromL5X.
				if(_NameCount2Catalogs == null) {
					_NameCount2Catalogs = new List<string>();
					NameCount2Catalogs = TheSettings.DocumentElement.SelectSingleNode("NameCount2Catalogs");
					if(NameCount2Catalogs != null) {
						foreach(XmlNode CatalogNode in NameCount2Catalogs.ChildNodes) {
							_NameCount2Catalogs.Add(CatalogNode.Attributes["Name"].Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps L5X basic type names to engine kinds; both BOOL and BIT give Bit. Any other name,
		/// including structures and array syntax such as "DINT[4]", gives Unknown so
		/// ResolveDataType keeps searching.
		/// </summary>
		private DataTypeKind UserTypeToSymbolTypeKind(string SymbolTypeName) {
			DataTypeKind NewDataTypeKind = DataTypeKind.Unknown;
			switch (SymbolTypeName) {
				case "BOOL":
				case "BIT":
					NewDataTypeKind = DataTypeKind.Bit;
					break;
				case "SINT":
					NewDataTypeKind = DataTypeKind.Int8;
					break;
				case "INT":
					NewDataTypeKind = DataTypeKind.Int16;
					break;
				case "DINT":
					NewDataTypeKind = DataTypeKind.Int32;
					break;
				case "LINT":
					NewDataTypeKind = DataTypeKind.Int64;
					break;
				case "REAL":
					NewDataTypeKind = DataTypeKind.Float;
					break;
				case "STRING":
					NewDataTypeKind = DataTypeKind.String;
					break;
				default:
					break;
			}
			return NewDataTypeKind;
		}

		/// <summary>
		/// Reverse of UserTypeToSymbolTypeKind, used when publishing; Bit always becomes "BOOL".
		/// Kinds with no L5X basic name yield an empty string, which PublishAStructure treats as a
		/// field it cannot write.
		/// </summary>
		private string SymbolTypeKindToUserType(DataTypeKind SymbolTypeKind) {
			string NewDataType = "";
			switch (SymbolTypeKind) {
				case DataTypeKind.Bit :
					NewDataType = "BOOL";
					break;
				case DataTypeKind.Int8 :
					NewDataType = "SINT";
					break;
				case DataTypeKind.Int16 :
					NewDataType = "INT";
					break;
				case DataTypeKind.Int32 :
					NewDataType = "DINT";
					break;
				case DataTypeKind.Int64 :
					NewDataType = "LINT";
					break;
				case DataTypeKind.Float :
					NewDataType = "REAL";
					break;
				case DataTypeKind.String :
					NewDataType = "STRING";
					break;
				default :
					break;
			}
			return NewDataType;
		}

		/// <summary>
		/// Converts the ExternalAccess attribute text. The L5X value "None" means hidden and maps
		/// to Hidden, while an absent or unrecognised value gives AccessMode.None.
		/// </summary>
		private AccessMode UserAccessToAccessMode(string RockwellAccess) {
			AccessMode TheAccessMode = AccessMode.None;
			switch(RockwellAccess) {
				case "None":
					TheAccessMode = AccessMode.Hidden;
					break;
				case "Read Only":
					TheAccessMode = AccessMode.ReadOnly;
					break;
				case "Read/Write":
					TheAccessMode = AccessMode.ReadWrite;
					break;
				default:
					break;
			}
			return TheAccessMode;
		}

		/// <summary>
		/// Publishing direction: Hidden gives "None" and ReadOnly gives "Read Only". None,
		/// ReadWrite and Protected all give "Read/Write", so a value loaded as None is written back
		/// with full access; any other mode yields an empty string.
		/// </summary>
		private string AccessModeToUserAccess(AccessMode AccessMode) {
			string NewRockwellAccess = "";
			switch (AccessMode) {
				case AccessMode.Hidden:
					NewRockwellAccess = "None";
					break;
				case AccessMode.ReadOnly:
					NewRockwellAccess = "Read Only";
					break;
				case AccessMode.None:
				case AccessMode.ReadWrite:
				case AccessMode.Protected:
					NewRockwellAccess = "Read/Write";
					break;
				default:
					break;
			}
			return NewRockwellAccess;
		}

		/// <summary>
		/// Reads identification data from the root element. This must run before
		/// CollectPreDefinedDataTypes because it sets _RsLogixVersion, which picks the definition
		/// file.
		/// </summary>
		protected override bool OnFillLinkInformationInfoFromSource(dynamic SourceContent) {
			XmlNode RootNode = ((L5XFile)SourceContent).Document.DocumentElement;
			string NewVersion = RootNode.Attributes["SoftwareRevision"].Value;
			string ImportedVersion = _AssociatedLink.SpecificLinkProperties.GetIdentificationProperties("Software Version");
			_NeedToUpdatePredefinedDataType = ImportedVersion != NewVersion;
			string revStr = "<Property Name=\"Software Version\" Value=\"" + NewVersion + "\" />";
			_AssociatedLink.SpecificLinkProperties.SetIdentificationProperties(revStr);

			// The revision is parsed with the invariant culture and truncated, e.g. "20.01"
			// becomes 20.01m and then 20.
			_RsLogixVersion = (short)Convert.ToDecimal(NewVersion, System.Globalization.CultureInfo.InvariantCulture);
			XmlAttribute OwnerAttribute = RootNode.Attributes["Owner"];
			if(OwnerAttribute == null) {
				_AssociatedLink.Manufacturer = _AssociatedLinkFormat.Manufacturer;
			} else {
				_AssociatedLink.Manufacturer = OwnerAttribute.Value;
			}
			// ApplicativeID starts as the schema revision and is overwritten below when the first
			// child carries ProjectSN.
			_AssociatedLink.ApplicativeID = RootNode.Attributes["SchemaRevision"].Value;

			XmlAttribute ControllerName = RootNode.Attributes["TargetName"];
			if (ControllerName != null) {
				// When TargetName exists, the link comment is synced with the description of the
				// root's first child. Otherwise the name comes from the file connection and the
				// comment is left as is.
				_AssociatedLink.Name = ControllerName.Value;
				UpdateDescriptionTo(RootNode.FirstChild, _AssociatedLink.Comment);
			}
			else {
				_AssociatedLink.Name = (_ConnectionInfo as L5XFormatFileConnection).ConnectionLinkName;
			}

			XmlAttribute TheProjectSN = RootNode.FirstChild.Attributes["ProjectSN"];
			if(TheProjectSN != null) {
				_AssociatedLink.ApplicativeID = TheProjectSN.Value;
			}
			return true;
		}

		/// <summary>
		/// The structure node lists are computed once here and shared by the predefined and
		/// module-defined collectors. Collection order sets precedence in _DataTypesToProcess.
		/// Predefined and module-defined entries are only added when the key is absent, while
		/// user-defined and add-on entries replace whatever is there. For a shared name an add-on
		/// definition therefore wins over a user type, which wins over predefined ones.
		/// </summary>
		protected override bool CollectSourceDataTypes(dynamic SourceContent) {
			XmlDocument XmlDoc = ((L5XFile)SourceContent).Document;

			//All structures nodes will be needed to retrieve data desc. Compute it just once here
			_AllStructureNodes = XmlDoc.GetElementsByTagName("Structure");
			//All structureMembers nodes will be needed to retrieve data desc. Compute it just once here
			_AllStructureMemberNodes = XmlDoc.GetElementsByTagName("StructureMember");

			//to add predefined source data to global list : depending on version
			CollectPreDefinedDataTypes();
			//to add user data to global list
			CollectUserDataTypes(SourceContent);
			//CollectModuleDefinedDataTypes
			CollectModuleDefinedDataTypes(SourceContent);
			//CollectAddOnInstructionDataTypes
			CollectAddOnInstructionDataTypes(SourceContent);

			return true;
		}

		/// <summary>
		/// Classifies a node by its direct parent only: Module, AddOnInstructionDefinition or Tag;
		/// any other parent, or none, gives Unknown.
		/// </summary>
		private L5XFile.SectionType GetSectionType(XmlNode TheXmlNode) {
			L5XFile.SectionType TheSectionType = L5XFile.SectionType.Unknown;
			XmlNode ParentNode = TheXmlNode.ParentNode;
			if (ParentNode != null) {
				switch (ParentNode.Name) {
					case "Module":
						TheSectionType = L5XFile.SectionType.Module;
						break;
					case "AddOnInstructionDefinition":
						TheSectionType = L5XFile.SectionType.AddOnInstructionDefinition;
						break;
					case "Tag":
						TheSectionType = L5XFile.SectionType.Tag;
						break;
				}
			}
			return TheSectionType ;
		}

		/// <summary>
		/// Creates lists of PreDefined Structures as : predefined / module-defined / add-on
		/// </summary>
		/// <returns></returns>
		protected bool CollectPreDefinedDataTypes() {
			// Structures outside Module sections are registered as predefined types keyed by their
			// DataType attribute; the first node for a key wins and later ones with the same key
			// are ignored.
			foreach (XmlNode SourceDataTypeNode in _AllStructureNodes) {
				if (GetSectionType(SourceDataTypeNode) != L5XFile.SectionType.Module) {
					string SourceKey = SourceDataTypeNode.Attributes["DataType"].Value;

					SourceDataTypeElement DataTypeDesc = new SourceDataTypeElement();
					DataTypeDesc.ResolvingKey = SourceKey;
					DataTypeDesc.SourceLocation = SourceDataTypeNode;
					DataTypeDesc.KindOfDataType = OriginOfDataType.PreDefinedStructure;

					if (!_DataTypesToProcess.ContainsKey(DataTypeDesc.ResolvingKey)) {
						_DataTypesToProcess.Add(DataTypeDesc.ResolvingKey, DataTypeDesc);
					}
				}
			}
			foreach (XmlNode TheNode in _AllStructureMemberNodes) {
				if (GetSectionType(TheNode) != L5XFile.SectionType.Module) {
					//get resolving key for the structure member : DataType = "TIMER"
					string SourceKey = TheNode.Attributes["DataType"].Value;

					SourceDataTypeElement DataTypeDesc = new SourceDataTypeElement();
					DataTypeDesc.ResolvingKey = SourceKey;
					DataTypeDesc.SourceLocation = TheNode;
					DataTypeDesc.KindOfDataType = OriginOfDataType.PreDefinedStructure;

					if (!_DataTypesToProcess.ContainsKey(DataTypeDesc.ResolvingKey)) {
						_DataTypesToProcess.Add(DataTypeDesc.ResolvingKey, DataTypeDesc);
					}
				}
			}

			//get the appropriate file of the version
			string FilePathForCurrentVersion = string.Empty;
			// The definition file is chosen by the truncated version number, e.g. version 20 looks
			// up the key "20"; no entry means the version is reported as unsupported below.
			if (_IncludesDefinitionFiles.TryGetValue(_RsLogixVersion.ToString(), out FilePathForCurrentVersion)) {
				//compute path from module folder and file name
				FilePathForCurrentVersion = Path.Combine(SymbolsSharingManager.ModuleFolder, FilePathForCurrentVersion);
				if (!File.Exists(FilePathForCurrentVersion)) {
					ManageReadInteruptedOnReadError("Missing Module file " + FilePathForCurrentVersion, ErrorCodes.SYS_FileAccessFailure, DataExchangeErrorCode.REFERENCIAL_INTEGRITY);
					return false;
				}

				XmlDocument DefinitionDocument = new XmlDocument();
				// Load errors from the definition file are not caught here and propagate to the
				// caller.
				DefinitionDocument.Load(FilePathForCurrentVersion);

				//add listed predefined array elements
				foreach (XmlNode ArrayElement in DefinitionDocument.DocumentElement.SelectNodes("ArrayDataTypes/DataType")) {
					string TheName = ArrayElement.Attributes["Name"].Value;
					string TheSignature = ArrayElement.Attributes["Signature"].Value;
					SourceDataTypeElement ArrayDataTypeDesc = new SourceDataTypeElement();
					ArrayDataTypeDesc.ResolvingKey = TheName;
					ArrayDataTypeDesc.KindOfDataType = OriginOfDataType.PreDefinedArray;
					ArrayDataTypeDesc.SourceLocation = ArrayElement;
					ArrayDataTypeDesc.Signature = TheSignature;
					// During an update the already loaded type with the same ID is attached, which
					// UpdateDataTypes later compares by signature.
					if (_IsInUpdate) {
						ArrayDataTypeDesc.CorrespondingLoadedType = _AssociatedLink.GetDataTypeByID(ArrayDataTypeDesc.ResolvingKey);
					}
					if (!_DataTypesToProcess.ContainsKey(ArrayDataTypeDesc.ResolvingKey)) {
						_DataTypesToProcess.Add(ArrayDataTypeDesc.ResolvingKey, ArrayDataTypeDesc);
					}
				}

				//add listed predefined structure elements
				foreach (XmlNode StructureElement in DefinitionDocument.DocumentElement.SelectNodes("StructureDataTypes/DataType")) {
					string TheName = StructureElement.Attributes["Name"].Value;
					string TheSignature = StructureElement.Attributes["Signature"].Value;
					SourceDataTypeElement DataTypeDesc = new SourceDataTypeElement();
					DataTypeDesc.ResolvingKey = TheName;
					DataTypeDesc.KindOfDataType = OriginOfDataType.PreDefinedStructure;
					// Unlike Structure nodes found in the L5X, definition-file structures point at
					// their Members child. LoadAStructureDataType therefore walks member elements
					// and reads their Type attribute through its default case.
					DataTypeDesc.SourceLocation = StructureElement.SelectSingleNode("Members");
					DataTypeDesc.Signature = TheSignature;

					//retrieve the signature
					if (_IsInUpdate) {
						DataTypeDesc.CorrespondingLoadedType = _AssociatedLink.GetDataTypeByID(DataTypeDesc.ResolvingKey);
					}
					if (!_DataTypesToProcess.ContainsKey(DataTypeDesc.ResolvingKey)) {
						_DataTypesToProcess.Add(DataTypeDesc.ResolvingKey, DataTypeDesc);
					}
				}

				DefinitionDocument = null;

				return true;
			}

			string strError = "RSLogix Version Not Supported";
			LogHelper.Error(strError + " for " + _ConnectionInfo.IdentifierName + ": version found =" + _RsLogixVersion);
			_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.INPUT, strError);
			RaiseError(ErrorCodes.SYS_SourceLoadError, strError + " for " + _ConnectionInfo.IdentifierName);
			return false;
		}

		/// <summary>
		/// Creates lists of user defined  structures
		/// </summary>
		/// <returns></returns>
		protected bool CollectUserDataTypes(dynamic SourceContent) {
			// An export without a DataTypes section yields false and adds nothing; nodes without a
			// Name are reported as MISSING_ID and skipped.
			XmlNode DataTypesNode = ((L5XFile)SourceContent).Document.DocumentElement.SelectSingleNode("/RSLogix5000Content/Controller/DataTypes");
			if (DataTypesNode == null)
				return false;
			foreach (XmlNode DataType in DataTypesNode.ChildNodes) {
				XmlAttribute NameAttbribute = DataType.Attributes["Name"];
				if (NameAttbribute == null) {
					string strError = "Unamed data type found at " + JaldeMex.SymbolSharing.Utility.XmlUtiliies.GetXPathOfNode(DataType);
					LogHelper.Error(strError);
					_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.MISSING_ID, strError);
				}
				else {
					SourceDataTypeElement DataTypeDesc = new SourceDataTypeElement();
					DataTypeDesc.ResolvingKey = NameAttbribute.Value;
					DataTypeDesc.SourceLocation = DataType;
					DataTypeDesc.KindOfDataType = OriginOfDataType.UserDefined;
					// Removing before adding lets a user type replace a predefined entry of the
					// same name collected earlier.
					if(_DataTypesToProcess.ContainsKey(DataTypeDesc.ResolvingKey)) {
						_DataTypesToProcess.Remove(DataTypeDesc.ResolvingKey);
					}
					_DataTypesToProcess.Add(DataTypeDesc.ResolvingKey, DataTypeDesc);
				}
			}
			return true;
		}

		/// <summary>
		/// Same scan as the first half of CollectPreDefinedDataTypes but for structures directly
		/// under a Module element. These are tagged ModuleDefined and skipped by
		/// LoadSourceDataTypes, so they are only built when ResolveDataType asks for them.
		/// </summary>
		private bool CollectModuleDefinedDataTypes(object SourceContent) {
			foreach(XmlNode TheNode in _AllStructureNodes) {
				if (GetSectionType(TheNode) == L5XFile.SectionType.Module) {
					//get resolving key for the structure member : DataType = "TIMER"
					string SourceKey = TheNode.Attributes["DataType"].Value;

					SourceDataTypeElement DataTypeDesc = new SourceDataTypeElement();
					DataTypeDesc.ResolvingKey = SourceKey;
					DataTypeDesc.SourceLocation = TheNode;
					DataTypeDesc.KindOfDataType = OriginOfDataType.ModuleDefined;

					if (!_DataTypesToProcess.ContainsKey(DataTypeDesc.ResolvingKey)) {
						_DataTypesToProcess.Add(DataTypeDesc.ResolvingKey, DataTypeDesc);
					}
				}
			}
			foreach(XmlNode TheNode in _AllStructureMemberNodes) {
				if (GetSectionType(TheNode) == L5XFile.SectionType.Module) {
					//get resolving key for the structure member : DataType = "TIMER"
					string SourceKey = TheNode.Attributes["DataType"].Value;

					SourceDataTypeElement DataTypeDesc = new SourceDataTypeElement();
					DataTypeDesc.ResolvingKey = SourceKey;
					DataTypeDesc.SourceLocation = TheNode;
					DataTypeDesc.KindOfDataType = OriginOfDataType.ModuleDefined;

					if (!_DataTypesToProcess.ContainsKey(DataTypeDesc.ResolvingKey)) {
						_DataTypesToProcess.Add(DataTypeDesc.ResolvingKey, DataTypeDesc);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Each add-on instruction definition becomes a function-block entry keyed by its Name,
		/// replacing any earlier entry with that key.
		/// </summary>
		private bool CollectAddOnInstructionDataTypes(dynamic SourceContent) {
			foreach(XmlNode AOIDefinition in ((L5XFile)SourceContent).Document.DocumentElement.SelectNodes("/RSLogix5000Content/Controller/AddOnInstructionDefinitions/AddOnInstructionDefinition")) {
				string SourceKey = AOIDefinition.Attributes["Name"].Value;

				SourceDataTypeElement DataTypeDesc = new SourceDataTypeElement();
				DataTypeDesc.ResolvingKey = SourceKey;
				DataTypeDesc.SourceLocation = AOIDefinition;
				DataTypeDesc.KindOfDataType = OriginOfDataType.AddOnInstructionDefined;

				//if an old data exists in synch, needs to remove old one
				if(_DataTypesToProcess.ContainsKey(DataTypeDesc.ResolvingKey)) {
					_DataTypesToProcess.Remove(DataTypeDesc.ResolvingKey);
				}

				_DataTypesToProcess.Add(DataTypeDesc.ResolvingKey, DataTypeDesc);
			}
			return true;
		}

		/// <summary>
		/// Loads all types that are in the source to the module by managing groups if required.
		/// </summary>
		/// <returns>true if successful</returns>
		protected override bool LoadSourceDataTypes(object SourceContent) {
			// Results of individual types are combined with &=, so one failed type makes the
			// result false without stopping the others.
			bool Success = true;
			if(_CreatesGroups) {
				//regroup all predefined data types
				_PreDefinedDataTypesGroup = new DataTypesGroup(_AssociatedLink, null, "L5XPredefTypes", "Predefined");
				_PreDefinedDataTypesGroup.Origin = OriginType.PredefinedLibrary;
				//all module defined data types will be here
				_ModuleDefinedDataTypeGroup = new DataTypesGroup(_AssociatedLink, null, "L5XModuleTypes", "ModuleDefined");
				_ModuleDefinedDataTypeGroup.Origin = OriginType.PredefinedLibrary;
			}

			//Get the list of resolving key for source data types
			List<SourceDataTypeElement> SourceDataTypeToLoad = new List<SourceDataTypeElement>(_DataTypesToProcess.Values);
			// A copy of the values is iterated because loading can add entries to
			// _DataTypesToProcess, such as on-the-fly arrays from ResolveDataType, which would
			// break a live enumeration of the dictionary.
			foreach(SourceDataTypeElement FutureDataType in SourceDataTypeToLoad) {
				// Types already built as dependencies of earlier ones are Done and skipped.
				// Module-defined types and predefined arrays are not loaded here; they only come
				// in when a field or symbol refers to them.
				if(!FutureDataType.Done && FutureDataType.KindOfDataType != (int)OriginOfDataType.Unknown && FutureDataType.KindOfDataType != OriginOfDataType.ModuleDefined) {
					if (FutureDataType.KindOfDataType != OriginOfDataType.PreDefinedArray) {
						Success &= LoadASourceDataType(FutureDataType);
					}
				}
			}
			SourceDataTypeToLoad.Clear();
			SourceDataTypeToLoad = null;
			return Success;
		}

		/// <summary>
		/// Done is set before building, so a type reached again through ResolveDataType while its
		/// own fields resolve is not loaded twice. Internal and engine exceptions are logged and
		/// reported, and the method then returns true; any other exception is rethrown.
		/// </summary>
		private bool LoadASourceDataType(SourceDataTypeElement TheFutureDataType) {
			TheFutureDataType.Done = true;
			try {
				switch(TheFutureDataType.KindOfDataType) {
					case OriginOfDataType.PreDefinedStructure:
						return LoadAStructureDataType(TheFutureDataType, _PreDefinedDataTypesGroup);
					case OriginOfDataType.PreDefinedArray:
						return LoadASourcePreDefinedArrayDataType(TheFutureDataType);
					case OriginOfDataType.UserDefined:
						return LoadASourceUserDataType(TheFutureDataType);
					case OriginOfDataType.ModuleDefined:
						return LoadAStructureDataType(TheFutureDataType, _ModuleDefinedDataTypeGroup);
					case OriginOfDataType.AddOnInstructionDefined:
						return LoadAddOnInstructionDataType(TheFutureDataType);
				}
			}
			catch(Exception ex) {
				if(IsInternalException(ex) || (IsEngineException(ex))) {
					string strError = _ModuleName + " DataType " + TheFutureDataType.ResolvingKey + ": invalid data";
					LogHelper.Error(strError, ex);
					_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.MISSING_ID, strError);
					RaiseError(ErrorCodes.SYS_ObjectLoadingFailed, strError);
				} else {
					throw;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds an engine array from a definition-file entry: the element type comes from the
		/// Type attribute and each Dimension child adds one dimension. A Dimension without a
		/// parsable Value is still added but keeps its default size.
		/// </summary>
		private bool LoadASourcePreDefinedArrayDataType(SourceDataTypeElement TheFutureDataType) {
			XmlNode TheSourceDataType = TheFutureDataType.SourceLocation;
			ArrayDataType NewArrayDataType = new ArrayDataType(_AssociatedLink, _PreDefinedDataTypesGroup, TheFutureDataType.ResolvingKey);
			NewArrayDataType.Signature = TheFutureDataType.Signature;
			TheFutureDataType.CorrespondingLoadedType = NewArrayDataType;
			NewArrayDataType.Origin = OriginType.Library;
			//Resolve element base type
			string TypeName = TheSourceDataType.Attributes["Type"].Value;
			//Resolve element base type
			DataTypeKind FieldBaseDataType;
			DataTypeBase FieldAttachedDataType;
			if(ResolveDataType(TypeName, _PreDefinedDataTypesGroup, out FieldBaseDataType, out FieldAttachedDataType)) {
				// Kinds numbered up to NotDefined are treated as basic and stored directly, with
				// strings fixed at length 82; higher kinds are complex and are attached as a type.
				if((int)FieldBaseDataType <= (int)DataTypeKind.NotDefined) {
					NewArrayDataType.DataTypeKind = FieldBaseDataType;
					if (FieldBaseDataType == DataTypeKind.String) {
						NewArrayDataType.StringLength = 82;
					}
					NewArrayDataType.ElementUserVisibleTypeName = TypeName;
				} else {
					NewArrayDataType.AttachedType = FieldAttachedDataType;
				}
				//Correct UserVisibleType for predefined types if required (regarding XML source)
				if(NewArrayDataType.Origin == OriginType.PredefinedLibrary) {
					NewArrayDataType.UserVisibleTypeName = TypeName;
				}
			}

			foreach(XmlNode TheNode in TheSourceDataType.SelectNodes("Dimension")) {
				ArrayDimension NewDimension = new ArrayDimension(NewArrayDataType);
				int NewSize;
				XmlAttribute DimensionValueAttribute = TheNode.Attributes["Value"];
				if(DimensionValueAttribute != null && int.TryParse(DimensionValueAttribute.Value, out NewSize)) {
					NewDimension.Size = NewSize;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds a structure in the given group from the children of its source node, one field
		/// per child named by its Name attribute. A child whose type does not resolve is left out,
		/// so the structure can have fewer fields than the source.
		/// </summary>
		private bool LoadAStructureDataType(SourceDataTypeElement TheFutureDataType, DataTypesGroup InDataTypesGroup) {
			XmlNode TheSourceDataType = TheFutureDataType.SourceLocation;

			string NewItemName = Utilities.MakeItemNameIECCompatibleName(TheFutureDataType.ResolvingKey);
			StructureDataType NewStructureDataType = new StructureDataType(_AssociatedLink, InDataTypesGroup, TheFutureDataType.ResolvingKey, NewItemName);
			NewStructureDataType.Signature = TheFutureDataType.Signature;
			TheFutureDataType.CorrespondingLoadedType = NewStructureDataType;
			NewStructureDataType.Origin = OriginType.Library;

			foreach(XmlNode FieldNode in TheSourceDataType.ChildNodes) {
				//regular managment name and description
				string FieldName = FieldNode.Attributes["Name"].Value;
				string FieldTypeName = string.Empty;
				switch(FieldNode.Name) {
					case "DataValueMember":
					case "StructureMember":
						FieldTypeName = FieldNode.Attributes["DataType"].Value;
						break;
					case "ArrayMember":
						FieldTypeName = FieldNode.Attributes["DataType"].Value;
						string TheDimensions = FieldNode.Attributes["Dimensions"].Value;
						// An array member becomes a type name with brackets, e.g. DataType "DINT"
						// and Dimensions "4" give "DINT[4]", which ResolveDataType turns into an
						// on-the-fly array.
						FieldTypeName = FieldTypeName + "[" + TheDimensions + "]";
						break;
					default:
						FieldTypeName = FieldNode.Attributes["Type"].Value;
						break;
				}
				DataTypeKind FieldBaseDataType;
				DataTypeBase FieldAttachedDataType;
				if(ResolveDataType(FieldTypeName, InDataTypesGroup, out FieldBaseDataType, out FieldAttachedDataType)) {
					Field NewField = new Field(NewStructureDataType.Fields, null, FieldName);
					if((int)FieldBaseDataType <= (int)DataTypeKind.NotDefined) {
						NewField.DataTypeKind = FieldBaseDataType;
						NewField.UserVisibleTypeName = FieldTypeName;
						if (FieldBaseDataType == DataTypeKind.String) {
							NewField.StringLength = 82;
						}
					} else {
						NewField.AttachedType = FieldAttachedDataType;
						if (FieldBaseDataType == DataTypeKind.Array && FieldAttachedDataType.Origin == OriginType.PredefinedLibrary) {
							NewField.UserVisibleTypeName = FieldTypeName;
						}
					}
					// Field addresses are relative to the owning symbol, so a field "PRE" gets
					// ".PRE", and UpdateSubSymbolAddress later prefixes the symbol address. Fields
					// from this method always get AccessMode.Default.
					NewField.Access = AccessMode.Default;
					//address in the structure for this field in the structure will be the only thing to update and it is automatically computed
					NewField.Address.UnlocatedAddress.Name = "." + NewField.Name;
				}
			}
			return true;
		}

		private bool LoadAStructureDataType(XmlNode TheMemberNode) {
			return true;
		}

		/// <summary>
		/// Any exception while building, such as a member without a Hidden attribute, is caught.
		/// The entry is then removed from _DataTypesToProcess and false is returned, so later
		/// lookups of that name fall through to the array or not-found paths of ResolveDataType.
		/// </summary>
		private bool LoadASourceUserDataType(SourceDataTypeElement TheFutureDataType) {
			TheFutureDataType.Done = true;
			try {
				string SourceDataTypeName = TheFutureDataType.SourceLocation.Attributes["Name"].Value;
				string Family = string.Empty;
				XmlAttribute FamilyAttribute = TheFutureDataType.SourceLocation.Attributes["Family"];
				if(FamilyAttribute != null) {
					Family = FamilyAttribute.Value;
				}
				// Only Class "User" definitions are loaded here; any other class returns false
				// with the entry left marked Done.
				if(TheFutureDataType.SourceLocation.Attributes["Class"].Value != "User") {
					return false;
				}

				string NewItemName = Utilities.MakeItemNameIECCompatibleName(TheFutureDataType.ResolvingKey);
				// String-family types become a named basic string type whose length is read from
				// the DATA member, e.g. a DATA member with Dimension 40 gives length 40.
				if(Family == "StringFamily") {
					NamedBasicDataType NewNamedBasicDataType = new NamedBasicDataType(_AssociatedLink, null, TheFutureDataType.ResolvingKey, NewItemName);
					NewNamedBasicDataType.OverridenType = DataTypeKind.String;
					NewNamedBasicDataType.Origin = OriginType.UserEditor;
					SetDescriptionTo(TheFutureDataType.SourceLocation, NewNamedBasicDataType.Comment);
					NewNamedBasicDataType.StringLength = GetCustomStringSize(TheFutureDataType.SourceLocation);
					TheFutureDataType.CorrespondingLoadedType = NewNamedBasicDataType;
				}
				else {
					StructureDataType NewStructureDataType = new StructureDataType(_AssociatedLink, null, TheFutureDataType.ResolvingKey, NewItemName);
					TheFutureDataType.CorrespondingLoadedType = NewStructureDataType;
					SetDescriptionTo(TheFutureDataType.SourceLocation, NewStructureDataType.Comment);
					string FieldName = string.Empty;
					string FieldTypeName = string.Empty;
					bool FieldHidden = false;
					AccessMode TheAccessMode;
					uint TheFieldOrder = 0;
					foreach (XmlNode FieldNode in TheFutureDataType.SourceLocation.SelectSingleNode("Members").ChildNodes) {
						// The Hidden attribute must be present; hidden members are not turned into
						// fields and do not use up a field order number.
						bool.TryParse(FieldNode.Attributes["Hidden"].Value, out FieldHidden);
						if (!FieldHidden) {
							//regular managment name and description
							FieldName = FieldNode.Attributes["Name"].Value;
							FieldTypeName = FieldNode.Attributes["DataType"].Value;
							TheAccessMode = GetAccessMode(FieldNode);
							DataTypeKind FieldBaseDataType;
							DataTypeBase FieldAttachedDataType;
							int TheDimension;
							// Only a positive integer Dimension turns the member into an array
							// type name such as "SINT[10]"; 0 or an unparsable value keeps the
							// plain type.
							IsArray(FieldNode, "Dimension", out TheDimension);
							if (TheDimension > 0) {
								//The data type correspond to an Array
								FieldTypeName = FieldTypeName + "[" + TheDimension + "]";
							}
							if (ResolveDataType(FieldTypeName, null, out FieldBaseDataType, out FieldAttachedDataType)) {
								Field NewField = new Field(NewStructureDataType.Fields, null, FieldName);
								if ((int)FieldBaseDataType <= (int)DataTypeKind.NotDefined) {
									NewField.DataTypeKind = FieldBaseDataType;
									if (FieldBaseDataType == DataTypeKind.String) {
										NewField.StringLength = 82;
									}
									NewField.UserVisibleTypeName = FieldTypeName;
								} else {
									NewField.AttachedType = FieldAttachedDataType;
									if (FieldBaseDataType == DataTypeKind.Array && FieldAttachedDataType.Origin == OriginType.PredefinedLibrary) {
										NewField.UserVisibleTypeName = FieldTypeName;
									}
								}
								NewField.Access = TheAccessMode;
								// FieldOrder increases only for fields that resolved, so orders
								// stay contiguous when a member is skipped.
								NewField.FieldOrder = TheFieldOrder++;
								SetDescriptionTo(FieldNode, NewField.Comment);
								NewField.Address.UnlocatedAddress.Name = "." + NewField.Name;
							}
						}
					}
				}

				return true;
			}
			catch {
				_DataTypesToProcess.Remove(TheFutureDataType.ResolvingKey);//issue with structures as the use of CorrespondingLoadedType
				return false;
			}
		}

		/// <summary>
		/// Recupère la valeur du Custom Size pour les types String définis par l'utilisateur
		/// </summary>
		/// <param name="TheXmlNode">Le noeud XML du type utilisateur</param>
		/// <returns>La taille du type : -1 si elle n'est pas définie</returns>
		public int GetCustomStringSize(XmlNode TheXmlNode) {
			// TryParse writes 0 on failure, so a present but unparsable Dimension gives 0 rather
			// than -1; -1 only means no DATA member or no Dimension attribute.
			int DataSize = -1;
			XmlNode TheDataNode = TheXmlNode.SelectSingleNode("Members/Member[@Name='DATA']");
			if(TheDataNode != null) {
				XmlAttribute TheDimension = TheDataNode.Attributes["Dimension"];
				if(TheDimension != null) {
					int.TryParse(TheDimension.Value, out DataSize);
				}
			}
			return DataSize;
		}

		/// <summary>
		/// Builds a function-block type from an add-on definition. Parameters with Usage "Input"
		/// become input fields and every other usage, including InOut, becomes an output field. A
		/// missing Parameters child raises a null reference that LoadASourceDataType handles.
		/// </summary>
		private bool LoadAddOnInstructionDataType(SourceDataTypeElement TheFutureDataType) {
			XmlNode SourceNode = TheFutureDataType.SourceLocation;
			string NewItemName = Utilities.MakeItemNameIECCompatibleName(TheFutureDataType.ResolvingKey);
			FunctionBlockDataType NewFunctionBlockDataType = new FunctionBlockDataType(_AssociatedLink, null, TheFutureDataType.ResolvingKey, NewItemName);

			SetDescriptionTo(SourceNode, NewFunctionBlockDataType.Comment);
			TheFutureDataType.CorrespondingLoadedType = NewFunctionBlockDataType;
			// For version 16 the implicit EnableIn and EnableOut bits are added first, so they
			// lead the input and output lists; UpdateAddOnInstructionDataType mirrors this with
			// order 0.
			if (_RsLogixVersion == 16) {
				Field InField = new Field(NewFunctionBlockDataType.InputFields, null, "EnableIn");
				InField.DataTypeKind = DataTypeKind.Bit;
				Field OutField = new Field(NewFunctionBlockDataType.OutputFields, null, "EnableOut");
				OutField.DataTypeKind = DataTypeKind.Bit;
			}

			foreach(XmlNode ParameterNode in SourceNode.SelectSingleNode("Parameters").ChildNodes) {
				//regular managment name and description
				string Name = ParameterNode.Attributes["Name"].Value;
				string TypeName = ParameterNode.Attributes["DataType"].Value;
				string Usage = ParameterNode.Attributes["Usage"].Value;
				XmlAttribute AccessAttribute = ParameterNode.Attributes["ExternalAccess"];
				string Access = string.Empty;
				if (AccessAttribute != null) {
					Access = AccessAttribute.Value;
				}
				DataTypeKind FieldBaseDataType;
				DataTypeBase FieldAttachedDataType;
				if(ResolveDataType(TypeName, null, out FieldBaseDataType, out FieldAttachedDataType)) {
					Field NewField;
					if(Usage == "Input") {
						NewField = new Field(NewFunctionBlockDataType.InputFields, null, Name);
					} else {
						NewField = new Field(NewFunctionBlockDataType.OutputFields, null, Name);
					}
					if((int)FieldBaseDataType <= (int)DataTypeKind.NotDefined) {
						NewField.DataTypeKind = FieldBaseDataType;
						if (FieldBaseDataType == DataTypeKind.String) {
							NewField.StringLength = 82;
						}
						NewField.UserVisibleTypeName = TypeName;
					} else {
						NewField.AttachedType = FieldAttachedDataType;
						// The kind is read after AttachedType is set, so it reflects the attached
						// type; only predefined-library arrays keep the L5X text such as "DINT[8]"
						// as visible name.
						if(NewField.DataTypeKind == DataTypeKind.Array && FieldAttachedDataType.Origin == OriginType.PredefinedLibrary) {
							NewField.UserVisibleTypeName = TypeName;
						}
					}
					// A missing ExternalAccess gives an empty string and therefore
					// AccessMode.None.
					NewField.Access = UserAccessToAccessMode(Access);
					SetDescriptionTo(ParameterNode, NewField.Comment);
				}
			}
			return true;
		}

		/// <summary>
		/// Missing ExternalAccess gives AccessMode.None, which PublishSymbols later treats as a
		/// reason to omit the attribute.
		/// </summary>
		private AccessMode GetAccessMode(XmlNode node) {
			XmlAttribute AttributeAccessMode = node.Attributes["ExternalAccess"];
			if (AttributeAccessMode != null) {
				return UserAccessToAccessMode(AttributeAccessMode.Value);
			}
			return AccessMode.None;
		}

		/// <summary>
		/// Get the value of MultiLanguageString Description coorespond to L5K Description
		/// </summary>
		/// <param name="TheXmlNode">the xml node containing the description</param>
		/// <returns></returns>
		private Dictionary<string, string> GetDescription(XmlNode TheXmlNode) {
			// Returns null when there is no Description element and an empty dictionary when it
			// exists without children; UpdateASymbol clears comments in both cases. A CDATA child
			// is stored under _Language, and element children need a Lang attribute and their
			// first child's text. Two entries for the same language make Dictionary.Add throw.
			Dictionary<string, string> TheLocalizedDescription = null;
			XmlNode DescriptionNode = TheXmlNode.SelectSingleNode("Description");
			if (DescriptionNode != null) {
				TheLocalizedDescription = new Dictionary<string, string>();
				foreach (XmlNode LocalizedCommentNode in DescriptionNode.ChildNodes) {
					//first in english with CDATA
					if (LocalizedCommentNode.NodeType == XmlNodeType.CDATA) {
						TheLocalizedDescription.Add(_Language, LocalizedCommentNode.InnerText);
					} else {
						string TheLanguage = LocalizedCommentNode.Attributes["Lang"].Value;
						string LocalizedComment = LocalizedCommentNode.FirstChild.InnerText;
						// Text containing "$" is passed to L5XFile.ExpendDescription before being
						// stored.
						if(LocalizedComment.Contains("$") ) {
							LocalizedComment = L5XFile.ExpendDescription(LocalizedComment);
						}
						TheLocalizedDescription.Add(TheLanguage, LocalizedComment);
					}
				}
			}
			return TheLocalizedDescription;
		}

		/// <summary>
		/// Sets the value of MultiLanguageString Description coorespond to L5K Description
		/// </summary>
		/// <param name="TheXmlNode">the xml node containing the description</param>
		/// <param name="MultiLanguageString">the MultiLanguageString description of the object</param>
		private void SetDescriptionTo(XmlNode TheXmlNode, MultiLanguageString MultiLanguageString) {
			Dictionary<string, string> TheLocalizedDescription = GetDescription(TheXmlNode);
			if (TheLocalizedDescription != null) {
				foreach (KeyValuePair<string, string> AString in TheLocalizedDescription) {
					MultiLanguageString.AddString(AString.Value, AString.Key);
				}
				TheLocalizedDescription.Clear();
				TheLocalizedDescription = null;
			}
		}

		/// <summary>
		/// Updates the value of MultiLanguageString Description corresponding to L5K Description
		/// </summary>
		/// <param name="TheXmlNode">the xml node containing the description</param>
		/// <param name="TheMultiLanguageString">the MultiLanguageString description of the object</param>
		private void UpdateDescriptionTo(XmlNode TheXmlNode, MultiLanguageString TheMultiLanguageString) {
			// Unlike SetDescriptionTo, this synchronises. Languages present in the source are set
			// and languages absent from it are removed, while a missing or empty Description
			// clears an existing comment.
			XmlNode DescriptionNode = TheXmlNode.SelectSingleNode("Description");
			if (DescriptionNode != null) {
				if (DescriptionNode.ChildNodes.Count == 0 && TheMultiLanguageString.Count > 0) {
					TheMultiLanguageString.DeleteAll();
					return;
				}
				else {
					List<string> Languages = new List<string>();
					foreach (XmlNode LocalizedCommentNode in DescriptionNode.ChildNodes) {
						//first in english with CDATA
						if (LocalizedCommentNode.NodeType == XmlNodeType.CDATA) {
							TheMultiLanguageString.SetString(LocalizedCommentNode.InnerText, _Language);
							Languages.Add(_Language);
						}
						else {
							string TheLanguage = LocalizedCommentNode.Attributes["Lang"].Value;
							string LocalizedComment = LocalizedCommentNode.FirstChild.InnerText;
							if (LocalizedComment.Contains("$")) {
								LocalizedComment = L5XFile.ExpendDescription(LocalizedComment);
							}
							TheMultiLanguageString.SetString(LocalizedComment, TheLanguage);
							Languages.Add(TheLanguage);
						}
					}
					//we need to remove unknow language
					foreach(string Language in TheMultiLanguageString.Languages) {
						if(!Languages.Contains(Language)) {
							TheMultiLanguageString.RemoveLanguage(Language);
						}
					}
					Languages.Clear();
					Languages = null;
				}
			}
			else {
				if(TheMultiLanguageString.Count > 0) {
					TheMultiLanguageString.DeleteAll();
				}
			}
		}

		/// <summary>
		/// Test if the node corresponding to symbol is an array or not
		/// </summary>
		/// <param name="TheNode">the xml node</param>
		/// <param name="DimensionAttributeName">Name of attribute for dimension</param>
		/// <param name="Dimension">Updated at 0 if not array and > 0 if array</param>
		/// <returns>True if the symbol is an array, else returns false</returns>
		private bool IsArray(XmlNode TheNode, string DimensionAttributeName, out int Dimension) {
			// Reads one integer from the named attribute. TryParse leaves 0 for any value that
			// isn't a single integer, such as a space-separated list of sizes, so such nodes are
			// reported as not arrays.
			bool isArray = false;
			Dimension = 0;
			XmlAttribute DimensionAttribute = TheNode.Attributes[DimensionAttributeName];
			if (DimensionAttribute != null) {
				if(int.TryParse(DimensionAttribute.Value, out Dimension)) {
					isArray = Dimension > 0;
				}
			}
			return isArray;
		}

		private void LoadStructureMembers(StructureDataType TheStructure, XmlNode MembersSource) {

		}

		/// <summary>
		/// Splits a comma-separated list into one dimension per entry, e.g. "2,3" gives sizes 2 and
		/// 3; an entry that doesn't parse gets size 0.
		/// </summary>
		private ArrayDataType GenerateArray(DataTypeKind Kind, DataTypeBase ComplexType, string Dimensions) {
			string[] Dimension = Dimensions.Split(new char[] { ',' });
			ArrayDataType NewArrayDataType = new ArrayDataType(_AssociatedLink, null);
			NewArrayDataType.DataTypeKind = Kind;
			NewArrayDataType.AttachedType = ComplexType;
			NewArrayDataType.UserVisibleTypeName = "Todo";
			foreach(string element in Dimension) {
				ArrayDimension NewArrayDimension = new ArrayDimension(NewArrayDataType);
				int NewDimension;
				int.TryParse(element, out NewDimension);
				NewArrayDimension.Size = NewDimension;
			}
			return NewArrayDataType;
		}

		/// <summary>
		/// Collects the module symbols that are in the source.
		/// </summary>
		/// <returns>true if successful</returns>
		protected override bool CollectSourceSymbolsToBeLoaded(dynamic SourceContent) {
			// Only the module symbols are collected here; program and controller tags are read
			// directly in LoadSourceSymbols.
			L5XFile TheL5XFile = (L5XFile)SourceContent;
			CollectModulesFromL5X(TheL5XFile);
			return true;
		}

		/// <summary>
		/// Resets the module, module-symbol and group dictionaries on each call, so they describe
		/// only the current file. Modules with no Name attribute are named NoName1, NoName2 and so
		/// on in document order.
		/// </summary>
		private bool CollectModulesFromL5X(L5XFile TheL5XFile) {
			_ModuleList = new Dictionary<string, L5XModule>();
			_ModuleSymbolsList = new Dictionary<string, FutureSymbol>();
			_ModuleSymbolsGroupList = new Dictionary<string, SymbolsGroup>();

			XmlDocument TheXmlDoc = TheL5XFile.Document;

			// make the inventory of encoded data elements
			_EncodedDataNames = new List<string>();
			_EncodedDataNames.Add("StructNonPublishable");
			foreach (XmlNode TheNode in TheXmlDoc.SelectNodes("EncodedData")) {
				_EncodedDataNames.Add(TheNode.Attributes["Name"].Value);
			}

			XmlNode ModuleNode = TheXmlDoc.DocumentElement.SelectSingleNode("/RSLogix5000Content/Controller/Modules");
			int nbModuleWithoutName = 1;
			//See if there is some Modules
			if (ModuleNode == null || ModuleNode.ChildNodes.Count == 0) {
				// No Modules section leaves the module collections empty but usable.
				return true;
			}

			//for each module we will add his symbols to the list
			foreach (XmlNode TheModuleNode in ModuleNode.ChildNodes) {
				string ModuleName = string.Empty;
				// get the module name
				XmlAttribute NameAttribute = TheModuleNode.Attributes["Name"];
				if (NameAttribute != null) {
					ModuleName = NameAttribute.Value;
				}
				else {
					ModuleName = "NoName";
					ModuleName = ModuleName + nbModuleWithoutName++;
				}
				string CatalogNumber = TheModuleNode.Attributes["CatalogNumber"].Value;
				// ParentModule is read without a null check, so every module element must carry
				// both CatalogNumber and ParentModule attributes.
				string ParentModule = TheModuleNode.Attributes["ParentModule"].Value;

				// A module that is its own parent is the controller's root. Setting the property
				// also registers it in _ModuleList, which must already exist at this point.
				if (ModuleName == ParentModule) {
					//Add ModuleSymbols RootGroup to be able to delete old module symbols
					ModuleSymbolsRootGroupName = ModuleName;
				}

				string ModuleAddress = string.Empty;
				// find an address for the module
				XmlNode TheModulePortNode = TheModuleNode.SelectSingleNode("Ports/Port");
				// The module address is taken from the first Port element; without an Address
				// attribute the address part of the names below is empty.
				if (TheModulePortNode != null) {
					XmlAttribute AddressAttribute = TheModulePortNode.Attributes["Address"];
					if (AddressAttribute != null) {
						ModuleAddress = AddressAttribute.Value;
					}
				}

				// True when the catalog is not listed in the settings. Such modules are named from
				// parent and address, while listed catalogs are named from the module's own name.
				bool IsNameCount2Catalog = !_NameCount2Catalogs.Contains(CatalogNumber);

				// find config tag
				XmlNode StructureNode = TheModuleNode.SelectSingleNode("Communications/ConfigTag/Data/Structure");
				if (StructureNode != null) {
					// e.g. parent "Local" at address "2" gives "Local:2:C", while a listed catalog
					// on module "Drive1" gives "Drive1:C".
					string Name = IsNameCount2Catalog ? string.Join(":", new string[] { ParentModule, ModuleAddress, "C" }) : string.Join(":", new string[] { ModuleName, "C" });
					string TypeName = StructureNode.Attributes["DataType"].Value;
					AddToModuleSymbolsList(Name, TypeName, ModuleName, ParentModule);
				}

				// find input tag & output tag
				XmlNodeList TheConnectionsNodeList = TheModuleNode.SelectNodes("Communications/Connections/Connection");
				bool AddIndex = TheConnectionsNodeList.Count > 1;
				short ConnectionIndex = 0;
				foreach (XmlNode ConnectionNode in TheConnectionsNodeList) {
					XmlNode TheInputTagNode = ConnectionNode.SelectSingleNode("InputTag/Data/Structure");
					if (TheInputTagNode != null) {
						string Name = IsNameCount2Catalog ? string.Join(":", new string[] { ParentModule, ModuleAddress, "I" }) : string.Join(":", new string[] { ModuleName, "I" });
						if (AddIndex) {
							Name = Name + ConnectionIndex;
						}
						string TypeName = TheInputTagNode.Attributes["DataType"].Value;
						AddToModuleSymbolsList(Name, TypeName, ModuleName, ParentModule);
					}
					XmlNode TheOutputTagNode = ConnectionNode.SelectSingleNode("OutputTag/Data/Structure");
					if (TheOutputTagNode != null) {
						string Name = IsNameCount2Catalog ? string.Join(":", new string[] { ParentModule, ModuleAddress, "O" }) : string.Join(":", new string[] { ModuleName, "O" });
						if (AddIndex) {
							Name = Name + ConnectionIndex;
						}
						string TypeName = TheOutputTagNode.Attributes["DataType"].Value;
						AddToModuleSymbolsList(Name, TypeName, ModuleName, ParentModule);
					}
					if (AddIndex) {
						ConnectionIndex += 1;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Picks the Symbols entry of a revision node, trying first the communication method and
		/// then the connection type. Next comes the connection type with "LO" replaced by
		/// "ListenOnly", so "LOInput" becomes "ListenOnlyInput", and last the entry marked
		/// Connection="ALWAYS". Returns null if none match; Replace acts on every "LO" in the
		/// string, not only the prefix.
		/// </summary>
		private XmlNode GetModuleSymbolInfo(string comMethod, string conType, XmlNode revisionNode) {
			XmlNode modulSymbolInfo = null;
			if (!string.IsNullOrEmpty(comMethod)) {
				modulSymbolInfo = revisionNode.SelectSingleNode(string.Format("SymbolInfo/Symbols[@CommMethod='{0}']", comMethod));
			}
			if (modulSymbolInfo == null && !string.IsNullOrEmpty(conType)) {
				modulSymbolInfo = revisionNode.SelectSingleNode(string.Format("SymbolInfo/Symbols[@CommMethod='{0}']", conType));
				if (modulSymbolInfo == null && conType.StartsWith("LO")) {
					string listenOnly = conType.Replace("LO", "ListenOnly");
					modulSymbolInfo = revisionNode.SelectSingleNode(string.Format("SymbolInfo/Symbols[@CommMethod='{0}']", listenOnly));
				}
			}
			if (modulSymbolInfo == null) {
				modulSymbolInfo = revisionNode.SelectSingleNode("SymbolInfo/Symbols[@Connection='ALWAYS']");
			}
			return modulSymbolInfo;
		}

		/// <summary>
		/// Loads all symbols that are in the source to the module by managing groups if required.
		/// </summary>
		/// <returns>true if successful</returns>
		protected override bool LoadSourceSymbols(dynamic SourceContent) {
			L5XFile TheL5XFile = (L5XFile)SourceContent;

			// Module symbols are created first, each in the group chosen by GetSymbolsGroup for
			// its module, or in no group when groups are off.
			foreach(FutureSymbol TheFutureSymbol in _ModuleSymbolsList.Values) {
				SymbolsGroup ModuleSymbolGroup = GetSymbolsGroup(_AssociatedLink, _CreatesGroups, TheFutureSymbol.Module);
				LoadASymbol(TheFutureSymbol, ModuleSymbolGroup);
			}

			string GroupName = string.Empty;
			Dictionary<string, FutureSymbol> AliasSymbolList = new Dictionary<string, FutureSymbol>();
			//Collect the list of symbols to be loaded
			foreach(XmlNode ProgramNode in TheL5XFile.Document.DocumentElement.SelectNodes("/RSLogix5000Content/Controller/Programs/Program")) {
				XmlNodeList TagNodes = ProgramNode.SelectNodes("Tags/Tag");
				// A program gets a group only when it has at least one tag; the group is created
				// even when every tag in it is an alias.
				if(TagNodes.Count > 0) {
					GroupName = ProgramNode.Attributes["Name"].Value;
					SymbolsGroup CRGroup = new SymbolsGroup(_AssociatedLink);
					CRGroup.Name = GroupName;
					SetDescriptionTo(ProgramNode, CRGroup.Comment);
					foreach(XmlNode TagNode in TagNodes) {
						// Aliases are collected instead of loaded, because their targets are
						// looked up among symbols already on the link and can appear later in the
						// file.
						if(TagNode.Attributes["TagType"].Value == "Alias") {
							Dictionary<string, string> Description = GetDescription(TagNode);
							TheL5XFile.AddToAliasSymbolList(AliasSymbolList, TagNode, GetAccessMode, Description);
						}
						else {
							LoadASymbol(TagNode, CRGroup, true);
						}
					}
				}
			}
			// Controller-scoped tags are loaded with no group and without the "Program:" prefix; a
			// missing Tags section makes this line throw.
			foreach(XmlNode TagNode in TheL5XFile.Document.DocumentElement.SelectSingleNode("/RSLogix5000Content/Controller/Tags").ChildNodes) {
				if(TagNode.Attributes["TagType"].Value == "Alias") {
					Dictionary<string, string> Description = GetDescription(TagNode);
					TheL5XFile.AddToAliasSymbolList(AliasSymbolList, TagNode, GetAccessMode, Description);
				}
				else {
					LoadASymbol(TagNode, null, false);
				}
			}
			//interpretation of alias symbols using the symbol list
			if(AliasSymbolList.Count > 0) {
				// Aliases are resolved only after all program and controller tags exist; Done
				// stops an alias already loaded through a chain from being loaded again.
				foreach(FutureSymbol TheFutureSymbol in AliasSymbolList.Values) {
					if(!TheFutureSymbol.Done) {
						LoadAliasSymbol(AliasSymbolList, TheFutureSymbol, null);
					}
				}
			}
			// The module dictionaries are cleared and released here, so GetSymbolsGroup and
			// AddToModuleSymbolsList can't be used again until CollectModulesFromL5X rebuilds
			// them.
			AliasSymbolList.Clear();
			AliasSymbolList = null;
			_ModuleSymbolsGroupList.Clear();
			_ModuleSymbolsGroupList = null;
			_ModuleSymbolsList.Clear();
			_ModuleSymbolsList = null;
			_ModuleList.Clear();
			_ModuleList = null;
			return true;
		}

		/// <summary>
		/// Module symbols always get default access, string length 82, no description and no
		/// program prefix.
		/// </summary>
		private void LoadASymbol(FutureSymbol TheFutureSymbol, SymbolsGroup TheSymbolsGroup, Dictionary<string, string> TheDescription = null) {
			LoadASymbol(TheFutureSymbol.SymbolName, TheFutureSymbol.DataTypeName, TheSymbolsGroup, TheDescription, 82, AccessMode.Default, false);
		}

		/// <summary>
		/// The engine name is made IEC-compatible, while the address keeps the original L5X name. A
		/// type that does not resolve creates no symbol, and an attached type takes precedence over
		/// the basic kind.
		/// </summary>
		private void LoadASymbol(string TheName, string TheType, SymbolsGroup TheSymbolsGroup, Dictionary<string, string> TheDescription = null, int TheStringLength = 82, AccessMode TheAccessMode = AccessMode.Default, bool IsInProgram = false) {
			string name = Utilities.MakeItemNameIECCompatibleName(TheName);
			Symbol NewSymbol;
			DataTypeBase AttachedType;
			DataTypeKind SymbolType;
			if (ResolveDataType(TheType, null, out SymbolType, out AttachedType)) {
				if (AttachedType != null) {
					NewSymbol = new Symbol(_AssociatedLink, TheSymbolsGroup, AttachedType, name);
				} else {
					NewSymbol = new Symbol(_AssociatedLink, TheSymbolsGroup, SymbolType, name);
					if (SymbolType == DataTypeKind.String) {
						NewSymbol.StringLength = TheStringLength;
					}
					NewSymbol.UserVisibleTypeName = TheType;
				}
				if (TheDescription != null) {
					foreach (KeyValuePair<string, string> AnItem in TheDescription) {
						NewSymbol.Comment.AddString(AnItem.Value, AnItem.Key);
					}
				}
				NewSymbol.Access = TheAccessMode;
				UpdateSymbolAddress(NewSymbol, TheName, IsInProgram);
			}
		}

		/// <summary>
		/// Reads one Tag element. Any failure, such as a STRING tag whose Data element has no
		/// Length, is logged with the node's XPath as INVALID_VALUE and the tag is skipped.
		/// </summary>
		private void LoadASymbol(XmlNode TheTagNode, SymbolsGroup TheSymbolsGroup, bool IsInProgram) {
			try {
				string SymbolName = TheTagNode.Attributes["Name"].Value;
				string SymbolType = TheTagNode.Attributes["DataType"].Value;
				int Dimension;
				// e.g. DataType "DINT" with Dimensions "10" becomes "DINT[10]" for
				// ResolveDataType.
				if (IsArray(TheTagNode, "Dimensions", out Dimension)) {
					SymbolType = SymbolType + "[" + Dimension + "]";
				}

				int TheStringLength = 82;
				// A STRING tag uses the Length of its string-format Data element; a missing
				// element or a length of 0 keeps the default 82.
				if (SymbolType == "STRING") {
					XmlNode TheDataNode = TheTagNode.SelectSingleNode("Data[@Format='String']");
					if (TheDataNode != null) {
						int.TryParse(TheDataNode.Attributes["Length"].Value, out TheStringLength);
						if(TheStringLength == 0) {
							TheStringLength = 82;
						}
					}
				}
				AccessMode ExternalAccess = GetAccessMode(TheTagNode);
				Dictionary<string, string> TheDescription = GetDescription(TheTagNode);
				LoadASymbol(SymbolName, SymbolType, TheSymbolsGroup, TheDescription, TheStringLength, ExternalAccess, IsInProgram);
			}
			catch (Exception) {
				string strError = "Error reading Symbol " + JaldeMex.SymbolSharing.Utility.XmlUtiliies.GetXPathOfNode(TheTagNode);
				LogHelper.Error(strError);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.INVALID_VALUE, strError);
			}
		}

		/// <summary>
		/// Creates a symbol from an already resolved type, as aliases need. The future symbol's
		/// access, description and sub-section flag are applied, and basic strings get length 82.
		/// </summary>
		private void LoadASymbol(FutureSymbol TheFutureSymbol, SymbolsGroup TheSymbolGroup, DataTypeKind TheBaseOfType, DataTypeBase TheAttachedDataType) {
			string name = Utilities.MakeItemNameIECCompatibleName(TheFutureSymbol.SymbolName);
			Symbol NewSymbol;
			if (TheAttachedDataType != null) {
				NewSymbol = new Symbol(_AssociatedLink, TheSymbolGroup, TheAttachedDataType, name);
			}
			else {
				NewSymbol = new Symbol(_AssociatedLink, TheSymbolGroup, TheBaseOfType, name);
				NewSymbol.UserVisibleTypeName = TheFutureSymbol.DataTypeName;
				if (TheBaseOfType == DataTypeKind.String) {
					NewSymbol.StringLength = 82;
				}
			}
			NewSymbol.Access = TheFutureSymbol.AccessMode;
			if (TheFutureSymbol.Description != null) {
				foreach (KeyValuePair<string, string> AnItem in TheFutureSymbol.Description) {
					NewSymbol.Comment.AddString(AnItem.Value, AnItem.Key);
				}
			}
			UpdateSymbolAddress(NewSymbol, TheFutureSymbol.SymbolName, TheFutureSymbol.IsSubSectionSymbol);
		}

		/// <summary>
		/// Resolution order: an existing symbol named by the alias target, as written and then
		/// IEC-compatible, then a member or bit path through LoadExtentedAliasSymbol, then another
		/// alias named by the target. Failing all of these the alias is loaded as NotDefined and
		/// logged, so every path that reaches the end returns true.
		/// </summary>
		private bool LoadAliasSymbol(Dictionary<string, FutureSymbol> AliasSymbolList, FutureSymbol TheAliasSymbol, SymbolsGroup TheSymbolGroup) {
			Symbol TheSymbol = _AssociatedLink.Symbols.GetByName(TheAliasSymbol.DataTypeName) as Symbol;
			if (TheSymbol == null) {
				string TheAliasName = Utilities.MakeItemNameIECCompatibleName(TheAliasSymbol.DataTypeName);
				TheSymbol = _AssociatedLink.Symbols.GetByName(TheAliasName) as Symbol;
			}
			if (TheSymbol != null) {
				LoadASymbol(TheAliasSymbol, TheSymbolGroup, TheSymbol.DataTypeKind, TheSymbol.AttachedType);
				TheAliasSymbol.Done = true;
				return true;
			}
			//A variable with an underscore (_) in its name would represent a structure element or bit of a tag.
			//For example: MyStruct.0 could be aliased to _MyStruct_0.
			//These kind of symbol should be resolved here
			if (LoadExtentedAliasSymbol(TheAliasSymbol, TheSymbolGroup)) {
				return true;
			}
			//the alias name could concern a Data Type Member
			if (TheAliasSymbol.DataTypeName.Contains(".")) {
				// Truncation changes the future symbol itself: an alias of "B.X" becomes an alias
				// of "B". After B is loaded, the retry below gives this alias B's whole type
				// rather than the member's.
				TheAliasSymbol.DataTypeName = TheAliasSymbol.DataTypeName.Substring(0, TheAliasSymbol.DataTypeName.IndexOf("."));
			}
			FutureSymbol AliasSymbol;
			// If the target is itself an unresolved alias, that alias is loaded first and this one
			// is retried, so chains resolve from the far end.
			if (AliasSymbolList.TryGetValue(TheAliasSymbol.DataTypeName, out AliasSymbol)) {
				if (LoadAliasSymbol(AliasSymbolList, AliasSymbol, TheSymbolGroup)) {
					return LoadAliasSymbol(AliasSymbolList, TheAliasSymbol, TheSymbolGroup);
				}
			}
			//If the alias cannot be resolved then it is loaded as a not defined variable
			LoadASymbol(TheAliasSymbol, TheSymbolGroup, DataTypeKind.NotDefined, null);
			LogHelper.Error("Alias Symbol (" + TheAliasSymbol.SymbolName + " - " + TheAliasSymbol.DataTypeName + ") Loaded as Not defined " + _ConnectionInfo.IdentifierName);
			return true;
		}

		/// <summary>
		/// Walks a path such as "S.Member[2].3": parts are split on '.', '[' and ']'. The first
		/// part names an existing symbol and each further part descends into a structure field or
		/// an array element. Returns false if there are fewer than two parts or the root symbol
		/// doesn't exist.
		/// </summary>
		private bool LoadExtentedAliasSymbol(FutureSymbol TheAliasSymbol, SymbolsGroup TheSymbolGroup) {
			string[] SymbolParts = TheAliasSymbol.DataTypeName.Split(new char[] { '.', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
			if (SymbolParts.Length < 2) {
				return false;
			}
			Symbol Symbol = _AssociatedLink.Symbols.GetByName(Utilities.MakeItemNameIECCompatibleName(SymbolParts[0])) as Symbol;
			if (Symbol == null) {
				return false;
			}
			DataTypeKind ResolvedDataType = Symbol.DataTypeKind;
			DataTypeBase AttachedType = Symbol.AttachedType;
			int i = 1;
			for (; i < SymbolParts.Length; i++) {
				if (ResolvedDataType == DataTypeKind.Structure) {
					StructureDataType Structure = AttachedType as StructureDataType;
					if (Structure != null) {
						// A name with no matching field leaves the kind unchanged, so the walk
						// continues from the same structure.
						foreach (Field NewField in Structure.Fields) {
							if (SymbolParts[i] == NewField.Name) {
								ResolvedDataType = NewField.DataTypeKind;
								AttachedType = NewField.AttachedType;
								break;
							}
						}
					}
				}
				else if (ResolvedDataType == DataTypeKind.Array) {
					ArrayDataType Array = AttachedType as ArrayDataType;
					if (Array != null) {
						string[] ArrayDimensions = SymbolParts[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
						// An index must have as many comma-separated values as the array has
						// dimensions; e.g. "2,3" against a one-dimensional array rejects the
						// alias.
						if (Array.Dimensions.Count != ArrayDimensions.Length) {
							return false;
						}
						ResolvedDataType = Array.DataTypeKind;
						AttachedType = Array.AttachedType;
					}
				}
				else {
					// A basic kind stops the walk; the current part is then taken as a bit number
					// below.
					break;
				}
			}
			if (ResolvedDataType != DataTypeKind.Unknown &&
				((int)ResolvedDataType < (int)DataTypeKind.NotDefined ||
				ResolvedDataType == DataTypeKind.Structure || ResolvedDataType == DataTypeKind.Array)) {
				// The walk stopped on the last part at a basic kind, so that part is a bit index,
				// e.g. "MyDint.5" on a DINT gives i = 1 and value 5. That passes the 0 to 31 check
				// and makes the alias a Bit; kinds other than the listed integers reject a bit
				// index.
				if (i + 1 == SymbolParts.Length) {
					//we have to check the value of the member of the symbol if ResolvedDataType is one of : SInt, Int, DInt, LInt, USInt, UInt, UDInt, ULInt
					short Value = -1;
					short.TryParse(SymbolParts[i], out Value);
					if (Value < 0) {
						return false;
					}
					switch (ResolvedDataType) {
						case DataTypeKind.Int8:
						case DataTypeKind.UInt8:
							if (Value > 7) {
								return false;
							}
							break;
						case DataTypeKind.Int16:
						case DataTypeKind.UInt16:
							if (Value > 15) {
								return false;
							}
							break;
						case DataTypeKind.Int32:
						case DataTypeKind.UInt32:
							if (Value > 31) {
								return false;
							}
							break;
						case DataTypeKind.Int64:
						case DataTypeKind.UInt64:
							if (Value > 63) {
								return false;
							}
							break;
						default:
							return false;
					}
					ResolvedDataType = DataTypeKind.Bit;
				}
				// Otherwise the alias takes the type the walk reached, e.g. the DINT type of a
				// structure member.
				LoadASymbol(TheAliasSymbol, TheSymbolGroup, ResolvedDataType, AttachedType);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets the address from the L5X name, e.g. group "MainProgram" and name "Count" with the
		/// prefix flag give "Program:MainProgram.Count". Without the flag or a group the name is
		/// used as is, and sub-symbol addresses are then rebuilt from the result.
		/// </summary>
		private void UpdateSymbolAddress(Symbol TheSymbol, string L5KSymbolName, bool PrefixByProgram) {
			string symbolName = string.Empty;
			if (PrefixByProgram && TheSymbol.GroupOwner != null) {
				symbolName = "Program:" + TheSymbol.GroupOwner.FullName + ".";
			}
			symbolName += L5KSymbolName;
			TheSymbol.Address.UnlocatedAddress.Name = symbolName;
			if (TheSymbol.ManageSubElements)
				UpdateSubSymbolAddress(TheSymbol);
		}

		private void UpdateSubSymbolAddress(SymbolBase TheSymbolBase) {
			foreach (SymbolBase Sub in TheSymbolBase.SubSymbols) {
				if (TheSymbolBase.AttachedType != null) {
					if (TheSymbolBase.AttachedType.Kind == ComplexDataTypeKind.Array) {
						string parent = TheSymbolBase.Address.UnlocatedAddress.Name;
						// e.g. parent "Program:Main.Arr" and element "Arr[0]" give "Program:Main."
						// plus "Arr"; for a parent without '.' only the element's base name is
						// kept.
						Sub.Address.UnlocatedAddress.Name = parent.Substring(0, parent.IndexOf('.') + 1) + Sub.Name.Substring(0, Sub.Name.IndexOf('['));
					}
					else {
						// Structure members append the field's relative address, e.g. "Timer1"
						// plus ".PRE" gives "Timer1.PRE".
						Sub.Address.UnlocatedAddress.Name = TheSymbolBase.Address.UnlocatedAddress.Name + ((FieldSubSymbol)Sub).AttachedToField.Address.UnlocatedAddress.Name;
					}
					if (Sub.ManageSubElements)
						UpdateSubSymbolAddress(Sub);
				}
			}
		}

		/// <summary>
		/// Maps a type name to a basic kind or a loaded type. It tries L5X basic names first, then
		/// types already on the link during an update, then source types in _DataTypesToProcess
		/// loaded on demand, and last bracket syntax for arrays. False means no symbol or field
		/// should be created; true with NotDefined and no attached type means an array whose
		/// element type is unknown.
		/// </summary>
		private bool ResolveDataType(string TheDataTypeName, DataTypesGroup TheDataTypeGroup, out DataTypeKind WithBaseOfType, out DataTypeBase WithAttachedDataType) {
			WithAttachedDataType = null;

			//Find with the same type name first in predefined types and secondly in module application types
			WithBaseOfType = UserTypeToSymbolTypeKind(TheDataTypeName);

			//if the result is valid return first, else continue search
			if (WithBaseOfType != DataTypeKind.Unknown) {
				return true;
			}

			//search the data type name in already existing user type definition
			if(_ExistingDataTypes != null) {
				// Both the raw and IEC-compatible names are tried, since engine IDs can differ
				// from the L5X spelling.
				string TheIECType = Utilities.MakeItemNameIECCompatibleName(TheDataTypeName);
				ExistingDataType TheExistingDataType;
				if(_ExistingDataTypes.TryGetValue(TheDataTypeName, out TheExistingDataType) || _ExistingDataTypes.TryGetValue(TheIECType, out TheExistingDataType)) {
					WithAttachedDataType = TheExistingDataType.TheDataType;
					WithBaseOfType = DataTypeBase.ConvertAsDataTypeKind(WithAttachedDataType.Kind);
					// An existing predefined-library array is only marked as kept. An existing
					// library structure still in the source is updated here, or built when its
					// source key has no existing counterpart, so a field type is current before
					// use.
					if (WithBaseOfType == DataTypeKind.Array && WithAttachedDataType.Origin == OriginType.PredefinedLibrary) {
						TheExistingDataType.HasBeenUpdated = true;
					} else {
						if (WithBaseOfType == DataTypeKind.Structure && WithAttachedDataType.Origin == OriginType.Library) {
							SourceDataTypeElement TheFutureDataType;
							if (_DataTypesToProcess.TryGetValue(WithAttachedDataType.ID, out TheFutureDataType)) {
								if (!_ExistingDataTypes.TryGetValue(TheFutureDataType.ResolvingKey, out TheExistingDataType)) {
									if (!TheFutureDataType.Done) {
										LoadASourceDataType(TheFutureDataType);
									}
								}
								else {
									UpdateADataType(TheFutureDataType, TheExistingDataType);
									TheExistingDataType.HasBeenUpdated = true;
								}
							}
						}
					}
					return true;
				}
			}
			//search the data type name in module elements
			SourceDataTypeElement TheSourceDataType;
			// e.g. a field of type "MyUDT" loads the MyUDT entry now if LoadSourceDataTypes hasn't
			// reached it yet. An entry whose loading failed leaves CorrespondingLoadedType null
			// and is reported as not found.
			if(_DataTypesToProcess.TryGetValue(TheDataTypeName, out TheSourceDataType) || _DataTypesToProcess.TryGetValue(Utilities.MakeItemNameIECCompatibleName(TheDataTypeName), out TheSourceDataType)) {
				if(!TheSourceDataType.Done) {
					LoadASourceDataType(TheSourceDataType);
				}
				if(TheSourceDataType.CorrespondingLoadedType != null) {
					WithBaseOfType = DataTypeBase.ConvertAsDataTypeKind(TheSourceDataType.CorrespondingLoadedType.Kind);
					WithAttachedDataType = TheSourceDataType.CorrespondingLoadedType;
				} else {
					string strError = "DataType (" + TheDataTypeName + ") NotFound in " + _ConnectionInfo.IdentifierName;
					LogHelper.Error(strError);
					_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.REFERENCIAL_INTEGRITY, strError);
					RaiseError(ErrorCodes.SYS_ObjectLoadingFailed, strError);
					return false;
				}

				return true;
			}

			//Here we are in the case of a new array
			string DataTypeName = string.Empty;
			// e.g. "DINT[10]" gives startIndex 4, size 10 and base "DINT", which is basic, so an
			// on-the-fly DINT array is generated. For "MyUDT[3]" the base is looked up among
			// source types and attached as the element type.
			int startIndex = TheDataTypeName.IndexOf('[');
			int ArrayDimension = 0;
			//if this is the express of an array
			if (startIndex > 0 && TheDataTypeName.IndexOf(']') > startIndex) {
				ArrayDimension = Int32.Parse(TheDataTypeName.Substring(startIndex).Trim(new char[] { '[', ']' }));
				DataTypeName = TheDataTypeName.Substring(0, startIndex);
				WithBaseOfType = UserTypeToSymbolTypeKind(DataTypeName);
				if (WithBaseOfType != DataTypeKind.Unknown) {
					GenerateOnTheFlyArray(TheDataTypeName, ArrayDimension, WithBaseOfType, WithAttachedDataType, TheDataTypeGroup, out TheSourceDataType);
				}
				else {

					//search the data type name in module elements
					SourceDataTypeElement TheRefSourceDataType;
					if (_DataTypesToProcess.TryGetValue(DataTypeName, out TheRefSourceDataType) || _DataTypesToProcess.TryGetValue(Utilities.MakeItemNameIECCompatibleName(TheDataTypeName), out TheRefSourceDataType)) {
						if (!TheRefSourceDataType.Done) {
							LoadASourceDataType(TheRefSourceDataType);
						}
						GenerateOnTheFlyArray(TheDataTypeName, ArrayDimension, WithBaseOfType, TheRefSourceDataType.CorrespondingLoadedType, TheDataTypeGroup, out TheSourceDataType);
					}
					else {
						// With no known base type the kind is NotDefined and TheSourceDataType is
						// still null from the failed lookup, so the method falls through to return
						// true with no attached type.
						WithBaseOfType = DataTypeKind.NotDefined;
					}
				}
				if(TheSourceDataType != null && TheSourceDataType.CorrespondingLoadedType != null) {
					GetAttachedDataType(TheSourceDataType, out WithBaseOfType, out WithAttachedDataType);
					return true;
				}
			}
			else {
				// Names without brackets that match nothing are logged; the referential error is
				// skipped for names in _EncodedDataNames, but false is returned either way.
				string strError = "DataType (" + TheDataTypeName + ") NotFound in " + _ConnectionInfo.IdentifierName;
				LogHelper.Error(strError);
				// Check if datatype references to an EncodedData element
				if (_EncodedDataNames == null || !_EncodedDataNames.Contains(TheDataTypeName)) {
					_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.REFERENCIAL_INTEGRITY, strError);
					RaiseError(ErrorCodes.SYS_ObjectLoadingFailed, strError);
				}
				return false;
			}
			return true;
		}

		private void GetAttachedDataType(SourceDataTypeElement sourceDataType, out DataTypeKind baseOfType, out DataTypeBase attachedDataType) {
			baseOfType = DataTypeBase.ConvertAsDataTypeKind(sourceDataType.CorrespondingLoadedType.Kind);
			attachedDataType = sourceDataType.CorrespondingLoadedType;
		}

		/// <summary>
		/// Creates an array with one dimension of arraySize and registers it in _DataTypesToProcess
		/// under its ID, already Done. With no group it is tagged PreDefinedArray, otherwise
		/// PreDefinedStructure, and a given element type takes precedence over the basic kind.
		/// </summary>
		private void GenerateOnTheFlyArray(string TheDataTypeName, int arraySize, DataTypeKind TheBaseOfType, DataTypeBase TheArrayBaseType, DataTypesGroup TheDataTypeGroup, out SourceDataTypeElement TheNewSourceElement) {
			TheNewSourceElement = new SourceDataTypeElement();

			ArrayDataType SourceArray = new ArrayDataType(_AssociatedLink, TheDataTypeGroup, TheDataTypeName);
			TheNewSourceElement.CorrespondingLoadedType = SourceArray;
			TheNewSourceElement.KindOfDataType = (TheDataTypeGroup == null) ? OriginOfDataType.PreDefinedArray : OriginOfDataType.PreDefinedStructure;
			SourceArray.Origin = OriginType.PredefinedLibrary;
			if (TheArrayBaseType != null) {
				SourceArray.AttachedType = TheArrayBaseType;
			}
			else {
				SourceArray.DataTypeKind = TheBaseOfType;
				SourceArray.UserVisibleTypeName = TheDataTypeName;
			}
			if (TheBaseOfType == DataTypeKind.String) {
				SourceArray.StringLength = 82;
			}

			TheNewSourceElement.Done = true;
			TheNewSourceElement.IsNew = true;
			TheNewSourceElement.ResolvingKey = SourceArray.ID;
			_DataTypesToProcess.Add(TheNewSourceElement.ResolvingKey, TheNewSourceElement);
			ArrayDimension TheNewArrayDimension = new ArrayDimension(SourceArray);
			TheNewArrayDimension.Size = arraySize;
		}

		/// <summary>
		/// The first registration of a symbol name wins and later modules producing the same name
		/// are ignored. A parent gets HasSubModules only if it was registered earlier, so parents
		/// must precede children in the document for their symbols to get a group of their own.
		/// </summary>
		private void AddToModuleSymbolsList(string symbolName, string symbolType, string moduleName, string moduleParentName) {
			if (!_ModuleSymbolsList.ContainsKey(symbolName)) {
				L5XModule TheL5XModule;
				if (!_ModuleList.TryGetValue(moduleName, out TheL5XModule)) {
					TheL5XModule = new L5XModule { ModuleName = moduleName, ModuleParentName = moduleParentName };
					_ModuleList.Add(moduleName, TheL5XModule);
				}

				if (_ModuleList.ContainsKey(moduleParentName)) {
					_ModuleList[moduleParentName].HasSubModules = true;
				}

				FutureSymbol Symbol = new FutureSymbol { SymbolName = symbolName, DataTypeName = symbolType, Module = TheL5XModule };
				_ModuleSymbolsList.Add(symbolName, Symbol);
			}
		}

		/// <summary>
		/// Returns null when groups are off. Otherwise the root module name maps to the link's
		/// "Modules" group, created if absent, and each parent module name maps to a group under
		/// it. A module with sub-modules gets its own group under its parent. e.g. with root
		/// "Local", a module whose parent is "Local" lands in "Modules", while "Rack1" with
		/// children gets group "Rack1" for its own and its children's symbols.
		/// </summary>
		private SymbolsGroup GetSymbolsGroup(IInternalSymbolsLink associatedLink, bool createsGroups, L5XModule module) {
			SymbolsGroup TheModuleSymbolGroup = null;

			if (createsGroups) {
				//liste des symboles doit avoir l'appartenance au groupe pour reprendre le nom des symboles (suppression des groupes vides)
				if (!_ModuleSymbolsGroupList.ContainsKey(ModuleSymbolsRootGroupName)) {
					SymbolsGroup symbolIECName = associatedLink.GetSymbolsGroupByName(EditorRootModulesName);
					if (symbolIECName == null) {
						symbolIECName = new SymbolsGroup(associatedLink, null, EditorRootModulesName, EditorRootModulesName);
					}
					_ModuleSymbolsGroupList.Add(ModuleSymbolsRootGroupName, symbolIECName);
				}
				_ModuleSymbolsGroupList.TryGetValue(module.ModuleParentName, out TheModuleSymbolGroup);
				if (TheModuleSymbolGroup == null) {
					TheModuleSymbolGroup = new SymbolsGroup(associatedLink, _ModuleSymbolsGroupList[ModuleSymbolsRootGroupName], null, module.ModuleParentName);
					_ModuleSymbolsGroupList.Add(module.ModuleParentName, TheModuleSymbolGroup);
				}
				if (module.HasSubModules) {
					if (!_ModuleSymbolsGroupList.ContainsKey(module.ModuleName)) {
						SymbolsGroup parent = _ModuleSymbolsGroupList[module.ModuleParentName];
						SymbolsGroup symbolIECName = associatedLink.GetSymbolsGroupByName(module.ModuleName);
						if (symbolIECName == null) {
							symbolIECName = new SymbolsGroup(associatedLink, parent, null, module.ModuleName);
						}
						_ModuleSymbolsGroupList.Add(module.ModuleName, symbolIECName);
					}
					TheModuleSymbolGroup = _ModuleSymbolsGroupList[module.ModuleName];
				}
			}
			return TheModuleSymbolGroup;
		}

		/// <summary>
		/// Setting records the root name here and on L5XModule.RooteModuleName, and registers the
		/// root in _ModuleList as its own parent. Its symbols are therefore found when
		/// UpdateModuleSymbolsByGroup is called with the root name.
		/// </summary>
		private string ModuleSymbolsRootGroupName {
			set {
				_ModuleSymbolsRootGroupName = value;
				L5XModule.RooteModuleName = value;
				_ModuleList.Add(value, new L5XModule { ModuleName = value, ModuleParentName = value });
			}
			get {
				return _ModuleSymbolsRootGroupName;
			}
		}

		/// <summary>
		/// Written as SchemaRevision and SoftwareRevision of every published document; being public
		/// static, a change affects all later publishes.
		/// </summary>
		public static string TargetedSchemaVersion = "1.0";
		public static string TargetedRockwellSoftwareVersion = "18.00";


		/// <summary>
		/// Called when the procedure is requested to publish all data to the file format.
		/// </summary>
		/// <param name="DestinationContent">The opened stream to be used to write content.</param>
		/// <returns>true if successful</returns>
		protected override bool OnPublish(Stream DestinationContent) {
			// The whole document is built in memory and saved in one step. Data types go before
			// tags because PublishSymbols only writes tags whose structure was actually published.
			_ListOfDataTypeToPublish = new Dictionary<string, DataTypeToPublish>();
			//add some additionnal attributes to the root node

			//Creates Root Document
			XmlDocument XmlOut = new XmlDocument();
			XmlDeclaration xmldecl;
			xmldecl = XmlOut.CreateXmlDeclaration("1.0", "UTF-8", "yes");
			XmlOut.AppendChild(xmldecl);

			XmlNode RootNode = XmlOut.CreateElement("RSLogix5000Content");

			AddAttribute(RootNode, "SchemaRevision", TargetedSchemaVersion);
			AddAttribute(RootNode, "SoftwareRevision", TargetedRockwellSoftwareVersion);
			AddAttribute(RootNode, "TargetName", _AssociatedLink.Name);
			AddAttribute(RootNode, "TargetType", "Controller");
			AddAttribute(RootNode, "ContainsContext", "false");
			AddAttribute(RootNode, "Owner", _AssociatedLink.Manufacturer);
			// The export date is the link's last update date as a long date string in the current
			// culture.
			AddAttribute(RootNode, "ExportDate", _AssociatedLink.LastUpdateDate.ToLongDateString());
			AddAttribute(RootNode, "ExportOptions", "DecoratedData AllProjDocTrans");

			XmlOut.AppendChild(RootNode);

			XmlNode TheController = XmlOut.CreateElement("Controller");
			RootNode.AppendChild(TheController);

			_PublishedUserDefinedDataTypeList = new List<string>();

			XmlNode DataTypesNode = XmlOut.CreateElement("DataTypes");
			TheController.AppendChild(DataTypesNode);
			PublishDataTypes(DataTypesNode, _ListOfDataTypes);

			XmlNode TagsNode = XmlOut.CreateElement("Tags");
			TheController.AppendChild(TagsNode);
			PublishSymbols(TagsNode);

			_PublishedUserDefinedDataTypeList.Clear();
			_PublishedUserDefinedDataTypeList = null;

			XmlOut.Save(DestinationContent);
			// Modified flags are reset only after Save returns; an exception while saving leaves
			// them set.
			_AssociatedLink.ResetAllModifiedFlag();
			_ListOfDataTypeToPublish.Clear();
			_ListOfDataTypeToPublish = null;
			return true;
		}
		/// <summary>
		/// Walks groups recursively and publishes only structures created in the user editor; other
		/// kinds, and types from libraries or the source file, are left out.
		/// </summary>
		private void PublishDataTypes(XmlNode TheOwnerNode, DataTypeList FromList) {
			foreach(DataTypeListItem DataType in FromList) {
				DataTypesGroup TheGroup = DataType as DataTypesGroup;
				if(TheGroup != null) {
					PublishDataTypes(TheOwnerNode, TheGroup.DataTypes);
				}
				else {
					DataTypeBase TheDataType = DataType as DataTypeBase;
					if(TheDataType.Origin == OriginType.UserEditor) {
						//we Publish only the structures types
						ComplexDataTypeKind DataTypeKind = TheDataType.Kind;
						switch(DataTypeKind) {
							case ComplexDataTypeKind.Structure:
								PublishAStructure(DataType as StructureDataType, TheOwnerNode);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// A structure is published as a User class, NoFamily DataType whose members are basic
		/// scalars with Dimension 0 and Hidden false.
		/// </summary>
		private void PublishAStructure(StructureDataType TheStructure, XmlNode TheOwnerNode) {
			int MemberNumber = 0;
			XmlNode NewStructNode = TheOwnerNode.OwnerDocument.CreateElement("DataType");
			AddAttribute(NewStructNode, "Name", TheStructure.Name);
			AddAttribute(NewStructNode, "Class", "User");
			AddAttribute(NewStructNode, "Family", "NoFamily");

			XmlNode StructNode = TheOwnerNode.OwnerDocument.CreateElement("Members");
			NewStructNode.AppendChild(StructNode);

			foreach (Field TheField in TheStructure.Fields) {
				XmlNode FieldNode = TheOwnerNode.OwnerDocument.CreateElement("Member");
				StructNode.AppendChild(FieldNode);

				// An empty result means a non-basic field, which is not written.
				string FieldType = SymbolTypeKindToUserType(TheField.DataTypeKind);

				if (!string.IsNullOrWhiteSpace(FieldType)) {
					// Only basic fields are written; a field of another type leaves MemberNumber
					// short of Fields.Count, which stops the whole structure from being written
					// below.
					if (TheField.AttachedType == null || TheField.AttachedType.Kind != ComplexDataTypeKind.Array || ((ArrayDataType)TheField.AttachedType).NumberOfDimensions <= 0) {
						++MemberNumber;
						// source/structure/member descripteurs
						AddAttribute(FieldNode, "Name", TheField.Name);
						AddAttribute(FieldNode, "DataType", FieldType);
						AddAttribute(FieldNode, "Dimension", "0");
						AddAttribute(FieldNode, "Hidden", "false");
						AddAttribute(FieldNode, "ExternalAccess", AccessModeToUserAccess(TheField.Access));
						SaveMultiLanguageStringComment(FieldNode, TheField.Comment, true);
					}
				}
			}
			//ne pas créer de noeud vide
			if (StructNode.ChildNodes.Count > 0 && MemberNumber == TheStructure.Fields.Count) {
				TheOwnerNode.AppendChild(NewStructNode);
				// Recording the name lets PublishSymbols emit tags of this type.
				_PublishedUserDefinedDataTypeList.Add(TheStructure.Name);
			}
		}

		/// <summary>
		/// Only direct Symbol entries of _ListOfSymbols are published, and groups in the list are
		/// not descended into. Symbols must come from the user editor and have a defined kind, and
		/// complex ones also need their type in _PublishedUserDefinedDataTypeList.
		/// </summary>
		private void PublishSymbols(XmlNode TheOwnerNode) {
			foreach (SymbolsListItem TheItem in _ListOfSymbols) {
				Symbol TheSymbol = TheItem as Symbol;
				if(TheSymbol != null && TheSymbol.DataTypeKind != DataTypeKind.NotDefined && TheSymbol.Origin == OriginType.UserEditor) {
					string TheType;
					if((int)TheSymbol.DataTypeKind < (int)DataTypeKind.NotDefined) {
						TheType = SymbolTypeKindToUserType(TheSymbol.DataTypeKind);
					}
					else {
						TheType = TheSymbol.AttachedType.Name;
						if (!_PublishedUserDefinedDataTypeList.Contains(TheType)) {
							continue;
						}
					}

					XmlNode SymbolNode = TheOwnerNode.OwnerDocument.CreateElement("Tag");
					TheOwnerNode.AppendChild(SymbolNode);
					AddAttribute(SymbolNode, "Name", TheSymbol.Name);
					AddAttribute(SymbolNode, "TagType", "Base");
					AddAttribute(SymbolNode, "DataType", TheType);
					// AccessMode.None omits the attribute, while other modes go through
					// AccessModeToUserAccess.
					if (TheSymbol.Access != AccessMode.None) {
						AddAttribute(SymbolNode, "ExternalAccess", AccessModeToUserAccess(TheSymbol.Access));
					}
					SaveMultiLanguageStringComment(SymbolNode, TheSymbol.Comment, true);
					// String tags carry their length in a string-format Data element, the same
					// element LoadASymbol reads back on import.
					if (TheSymbol.DataTypeKind == DataTypeKind.String) {
						XmlNode DataNode = TheOwnerNode.OwnerDocument.CreateElement("Data");
						AddAttribute(DataNode, "Format", "String");
						AddAttribute(DataNode, "Length", TheSymbol.StringLength.ToString());

						SymbolNode.AppendChild(DataNode);
					}
				}
			}
		}

		/// <summary>
		/// Recursive variant that descends into groups. A complex symbol is written only when its
		/// type ID is in _ListOfDataTypeToPublish and is skipped otherwise.
		/// </summary>
		private void PublishASymbol(SymbolsListItem TheItem, XmlNode TheOwnerNode) {
			Symbol TheSymbol = TheItem as Symbol;
			if(TheSymbol == null) {
				SymbolsGroup TheGroup = TheItem as SymbolsGroup;
				if(TheGroup != null) {
					foreach(SymbolsListItem ASymbolListItem in TheGroup.Symbols) {
						PublishASymbol(ASymbolListItem, TheOwnerNode);
					}
				}
			}
			else {
				string SymbolType = "";
				if((int)TheSymbol.DataTypeKind < (int)DataTypeKind.NotDefined) {
					try {
						SymbolType = SymbolTypeKindToUserType(TheSymbol.DataTypeKind);
					}
					catch {
						return;
					}
				}
				else {
					DataTypeToPublish TheDataTypeItem;
					if(_ListOfDataTypeToPublish.TryGetValue(TheSymbol.AttachedType.ID, out TheDataTypeItem)) {
						SymbolType = TheSymbol.AttachedType.Name;
					}
					else {
						return;
					}
				}

				XmlNode SymbolNode = TheOwnerNode.OwnerDocument.CreateElement("Tag");
				TheOwnerNode.AppendChild(SymbolNode);
				AddAttribute(SymbolNode, "Name", TheSymbol.Name);
				AddAttribute(SymbolNode, "TagType", "Base");
				AddAttribute(SymbolNode, "DataType", SymbolType);

				//ConsumeInfo
				TheOwnerNode.OwnerDocument.CreateElement("ConsumeInfo");

				//ProduceInfo
				TheOwnerNode.OwnerDocument.CreateElement("ProduceInfo");

				SaveMultiLanguageStringComment(SymbolNode, TheSymbol.Comment, true);
				//For Data View
				TheOwnerNode.OwnerDocument.CreateElement("Data");
				TheOwnerNode.OwnerDocument.CreateElement("ForceData");
			}
		}

		public static void AddAttribute(XmlNode Node, string Name, string Value) {
			XmlAttribute NewAttribute = Node.OwnerDocument.CreateAttribute(Name);
			NewAttribute.Value = Value;
			Node.Attributes.Append(NewAttribute);
		}

		/// <summary>
		/// Writes nothing for an empty comment. Otherwise it writes one LocalizedComment per
		/// language, text wrapped in CDATA, under a Description or Comment element chosen by
		/// AsDescription.
		/// </summary>
		private static void SaveMultiLanguageStringComment(XmlNode Owner, MultiLanguageString TheComment, bool AsDescription) {
			if(TheComment.Count == 0) {
				return;
			}
			XmlNode LocalizedCommentsNode;
			if(AsDescription) {
				LocalizedCommentsNode = Owner.OwnerDocument.CreateElement("Description");
			} else {
				LocalizedCommentsNode = Owner.OwnerDocument.CreateElement("Comment");
			}
			string CommentToSave;
			foreach(string Language in TheComment.Languages) {
				XmlNode TheNode = Owner.OwnerDocument.CreateElement("LocalizedComment");
				AddAttribute(TheNode, "Lang", Language);
				CommentToSave = TheComment.ToString(Language, false);
				TheNode.InnerXml = _BenginTagCDATA + CommentToSave + "]]>";
				LocalizedCommentsNode.AppendChild(TheNode);
			}
			Owner.AppendChild(LocalizedCommentsNode);
		}

		/// <summary>
		/// The update path reads link identification exactly as the first load does.
		/// </summary>
		protected override bool UpdateLinkInformation(dynamic TheSourceDocument) {
			return OnFillLinkInformationInfoFromSource(TheSourceDocument);
		}

		/// <summary>
		/// Builds _FutureSymbols for an update from module symbols, program tags and controller
		/// tags, keyed by each FutureSymbol's ResolvingKey. Names are made IEC-compatible here.
		/// Module symbols keep their L5XModule, which UpdateModuleSymbolsByGroup uses to find them.
		/// </summary>
		protected override bool CollectFutureSymbols(dynamic TheSourceDocument) {
			if(!CollectSourceSymbolsToBeLoaded(TheSourceDocument)) {
				return false;
			}
			L5XFile TheL5XFile = TheSourceDocument as L5XFile;
			foreach(FutureSymbol TheFutureSymbol in _ModuleSymbolsList.Values) {
				FutureSymbol NewFutureSymbol = new FutureSymbol();
				NewFutureSymbol.SymbolName = Utilities.MakeItemNameIECCompatibleName(TheFutureSymbol.SymbolName);
				NewFutureSymbol.DataTypeName = TheFutureSymbol.DataTypeName;
				NewFutureSymbol.Module = TheFutureSymbol.Module;
				_FutureSymbols.Add(NewFutureSymbol.ResolvingKey, NewFutureSymbol);
			}
			//Collect the list of symbols to be loaded
			foreach(XmlNode ProgramNode in TheL5XFile.Document.DocumentElement.SelectNodes("/RSLogix5000Content/Controller/Programs/Program")) {
				XmlNodeList TagNodes = ProgramNode.SelectNodes("Tags/Tag");
				if(TagNodes.Count > 0) {
					string GroupName = ProgramNode.Attributes["Name"].Value;
					// An existing group with the program's name is reused so updated symbols stay
					// in it; its comment receives the program description.
					SymbolsGroup TheProgramGroup = _AssociatedLink.GetSymbolsGroupByName(GroupName);
					if(TheProgramGroup == null) {
						TheProgramGroup = new SymbolsGroup(_AssociatedLink);
						TheProgramGroup.Name = GroupName;
					}
					SetDescriptionTo(ProgramNode, TheProgramGroup.Comment);
					foreach(XmlNode TagNode in TagNodes) {
						string TheSymbolName = TagNode.Attributes["Name"].Value;
						// A tag whose name is already a key, such as one taken by a module symbol,
						// is not collected again.
						if(!_FutureSymbols.ContainsKey(TheSymbolName)) {
							// Program tags get an L5XModule with only ModuleName set; the null
							// parent name is what UpdateProgramSymbols selects on.
							L5XModule TheL5XModule = new L5XModule { ModuleName = TheProgramGroup.Name };
							CollectFutureSymbols(TagNode, TheL5XModule);
						}
					}
				}
			}
			foreach(XmlNode TagNode in TheL5XFile.Document.DocumentElement.SelectSingleNode("/RSLogix5000Content/Controller/Tags").ChildNodes) {
				CollectFutureSymbols(TagNode, null);
			}
			return true;
		}

		/// <summary>
		/// Aliases store their AliasFor target in DataTypeName, so that field holds either a type
		/// name or a symbol name depending on IsAlias.
		/// </summary>
		private void CollectFutureSymbols(XmlNode TheTagNode, L5XModule TheL5XModule) {
			string SymbolName = TheTagNode.Attributes["Name"].Value;
			bool IsAlias = TheTagNode.Attributes["TagType"].Value == "Alias";
			string SymbolType = string.Empty;
			if(!IsAlias) {
				SymbolType = TheTagNode.Attributes["DataType"].Value;
				int Dimension;
				if(IsArray(TheTagNode, "Dimensions", out Dimension)) {
					SymbolType = SymbolType + "[" + Dimension + "]";
				}
			} else {
				SymbolType = TheTagNode.Attributes["AliasFor"].Value;
			}

			AccessMode ExternalAccess = GetAccessMode(TheTagNode);

			FutureSymbol NewSymbol = new FutureSymbol();
			NewSymbol.SymbolName = Utilities.MakeItemNameIECCompatibleName(SymbolName);
			NewSymbol.DataTypeName = SymbolType;
			NewSymbol.IsAlias = IsAlias;
			NewSymbol.AccessMode = ExternalAccess;
			NewSymbol.Module = TheL5XModule;
			NewSymbol.Description = GetDescription(TheTagNode);


			_FutureSymbols.Add(NewSymbol.ResolvingKey, NewSymbol);
		}

		/// <summary>
		/// Decides for each existing type whether to rebuild it from the source. With a signature
		/// on the existing type, only a differing source signature triggers an update. Without one,
		/// user-defined, add-on, unknown and predefined-array entries are always updated; existing
		/// types with no source entry are not touched here.
		/// </summary>
		protected override bool UpdateDataTypes(object SourceContent) {
			foreach(ExistingDataType TheExistingDataType in _ExistingDataTypes.Values) {
				SourceDataTypeElement TheFutureDataType;
				if(_DataTypesToProcess.TryGetValue(TheExistingDataType.TheDataType.ID, out TheFutureDataType)) {
					bool NeedUpdate = false;
					if(TheExistingDataType.TheDataType.Signature != null) {
						if((TheFutureDataType.Signature != null) && (TheExistingDataType.TheDataType.Signature.ToString() != TheFutureDataType.Signature)) {
							NeedUpdate = true;
						}
					} else {
						if(TheFutureDataType.KindOfDataType == OriginOfDataType.UserDefined || TheFutureDataType.KindOfDataType == OriginOfDataType.AddOnInstructionDefined || TheFutureDataType.KindOfDataType == OriginOfDataType.Unknown || TheFutureDataType.KindOfDataType == OriginOfDataType.PreDefinedArray) {
							NeedUpdate = true;
						}
					}
					if(NeedUpdate) {
						UpdateADataType(TheFutureDataType, TheExistingDataType);
						TheExistingDataType.HasBeenUpdated = true;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Done is set and CorrespondingLoadedType points at the existing type before anything
		/// else. ResolveDataType, reached while updating fields, then reuses this type instead of
		/// building a second copy.
		/// </summary>
		private void UpdateADataType(SourceDataTypeElement futureDataType, ExistingDataType existingDataType) {
			futureDataType.Done = true;
			futureDataType.CorrespondingLoadedType = existingDataType.TheDataType;

			switch(futureDataType.KindOfDataType) {
				case OriginOfDataType.PreDefinedStructure:
					UpdatePreDefinedStructureDataType(futureDataType, existingDataType);
					break;
				case OriginOfDataType.UserDefined:
					UpdateUserDefinedDataType(futureDataType, existingDataType);
					break;
				case OriginOfDataType.AddOnInstructionDefined:
					UpdateAddOnInstructionDataType(futureDataType, existingDataType);
					break;
				case OriginOfDataType.ModuleDefined:
					UpdatePreDefinedStructureDataType(futureDataType, existingDataType);
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Collects the source members into FieldInfo by name with their document order, then hands
		/// them to UpdateStructureDataType. Member element names decide which attribute holds the
		/// type, as in LoadAStructureDataType.
		/// </summary>
		private void UpdatePreDefinedStructureDataType(SourceDataTypeElement futureDataType, ExistingDataType existingDataType) {
			XmlNode TheSourceDataType = futureDataType.SourceLocation;

			Dictionary<string, FieldInfo> FieldInfoList = new Dictionary<string, FieldInfo>();
			uint FieldOrder = 0;
			foreach (XmlNode FieldNode in TheSourceDataType.ChildNodes) {
				//regular managment name and description
				string FieldName = FieldNode.Attributes["Name"].Value;
				string FieldTypeName = string.Empty;
				switch(FieldNode.Name) {
					case "DataValueMember":
					case "StructureMember":
						FieldTypeName = FieldNode.Attributes["DataType"].Value;
						break;
					case "ArrayMember":
						FieldTypeName = FieldNode.Attributes["DataType"].Value;
						string TheDimensions = FieldNode.Attributes["Dimensions"].Value;
						FieldTypeName = FieldTypeName + "[" + TheDimensions + "]";
						break;
					default:
						FieldTypeName = FieldNode.Attributes["Type"].Value;
						break;
				}
				AccessMode TheAccessMode = GetAccessMode(FieldNode);
				FieldInfo NewFieldInfo = new FieldInfo(FieldName, FieldTypeName);
				NewFieldInfo.FieldOrder = FieldOrder;
				NewFieldInfo.FieldAccessMode = TheAccessMode;
				FieldInfoList.Add(NewFieldInfo.FieldName, NewFieldInfo);
				FieldOrder++;
			}

			UpdateStructureDataType(existingDataType, FieldInfoList);
			FieldInfoList.Clear();
			FieldInfoList = null;
			return;
		}

		/// <summary>
		/// String-family types are updated as named strings. Other user types are rebuilt from
		/// their non-hidden members, and only visible members count toward the order.
		/// </summary>
		private void UpdateUserDefinedDataType(SourceDataTypeElement TheFutureDataType, ExistingDataType TheExistingDataType) {
			XmlNode TheSourceDataType = TheFutureDataType.SourceLocation;
			string Family = string.Empty;
			XmlAttribute FamilyAttribute = TheFutureDataType.SourceLocation.Attributes["Family"];
			if (FamilyAttribute != null) {
				Family = FamilyAttribute.Value;
			}
			if(Family == "StringFamily") {
				UpdateCustomStringDataType(TheFutureDataType, TheExistingDataType);
				return;
			}
			Dictionary<string, FieldInfo> FieldInfoList = new Dictionary<string, FieldInfo>();
			uint FieldOrder = 0;
			foreach(XmlNode FieldNode in TheSourceDataType.SelectNodes("Members/Member")) {
				bool FieldHidden = false;
				bool.TryParse(FieldNode.Attributes["Hidden"].Value, out FieldHidden);
				if(!FieldHidden) {
					string FieldName = FieldNode.Attributes["Name"].Value;
					string FieldTypeName = FieldNode.Attributes["DataType"].Value; ;
					int TheDimension;
					// e.g. Dimension "5" on type INT gives "INT[5]", while 0 keeps the scalar
					// type.
					int.TryParse(FieldNode.Attributes["Dimension"].Value, out TheDimension);
					if(TheDimension > 0) {
						//The data type correspond to an Array
						FieldTypeName = FieldTypeName + "[" + TheDimension + "]";
					}
					AccessMode FieldAccessMode = GetAccessMode(FieldNode);
					FieldInfo NewFieldInfo = new FieldInfo(FieldName, FieldTypeName);
					NewFieldInfo.FieldOrder = FieldOrder;
					NewFieldInfo.FieldAccessMode =FieldAccessMode;
					SetDescriptionTo(FieldNode, NewFieldInfo.FieldDesciption);
					FieldInfoList.Add(NewFieldInfo.FieldName, NewFieldInfo);
					FieldOrder++;
				}
			}
			UpdateStructureDataType(TheExistingDataType, FieldInfoList);
			FieldInfoList.Clear();
			FieldInfoList = null;
		}

		/// <summary>
		/// Reconciles a type with the source fields: a type that isn't a structure is first
		/// replaced by one, then fields missing from the source are disposed, new ones added and
		/// the rest updated. RemoveFields must run first because it marks which FieldInfo entries
		/// already have a field, and entries still NewField are the ones added.
		/// </summary>
		private void UpdateStructureDataType(ExistingDataType existingDataType, Dictionary<string, FieldInfo> fieldInfoList) {
			StructureDataType ResultStructureType;
			if(existingDataType.TheDataType.Kind != ComplexDataTypeKind.Structure) {
				ResultStructureType = existingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Structure) as StructureDataType;
				existingDataType.TheDataType = ResultStructureType;
			} else {
				ResultStructureType = existingDataType.TheDataType as StructureDataType;
			}
			RemoveFields(ResultStructureType.Fields, fieldInfoList);
			foreach(FieldInfo NewFieldInfo in fieldInfoList.Values) {
				if(NewFieldInfo.FieldState == FieldInfo.FieldStateType.NewField) {
					AddField(ResultStructureType.Fields, NewFieldInfo);
				}
			}
			UpdateFields(ResultStructureType.Fields, fieldInfoList);
		}

		/// <summary>
		/// A custom string is kept as a named basic type of Integer kind that overrides to String,
		/// so an existing type of another kind is replaced first; the length is reread from the
		/// DATA member.
		/// </summary>
		private void UpdateCustomStringDataType(SourceDataTypeElement TheFutureDataType, ExistingDataType TheExistingDataType) {
			NamedBasicDataType ResultStructureType;
			if (TheExistingDataType.TheDataType.Kind != ComplexDataTypeKind.Integer) {
				ResultStructureType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Integer) as NamedBasicDataType;
				TheExistingDataType.TheDataType = ResultStructureType;
			}
			else {
				ResultStructureType = TheExistingDataType.TheDataType as NamedBasicDataType;
			}
			ResultStructureType.OverridenType = DataTypeKind.String;
			ResultStructureType.Origin = OriginType.UserEditor;
			int NewSize = GetCustomStringSize(TheFutureDataType.SourceLocation);
			if (ResultStructureType.StringLength != NewSize) {
				ResultStructureType.StringLength = NewSize;
			}
		}


		/// <summary>
		/// Adds a field at the given order, resolving its type the same way as at load time; an
		/// unresolved name creates no field. The owner type ID goes into _NewFields so
		/// UpdateSymbols can refresh addresses of symbols using that type.
		/// </summary>
		private void AddField(FieldList TheFieldList, FieldInfo TheFieldInfo) {
			DataTypeKind FieldBaseDataType;
			DataTypeBase FieldAttachedDataType;
			if(ResolveDataType(TheFieldInfo.FieldTypeName, null, out FieldBaseDataType, out FieldAttachedDataType)) {
				Field NewField = new Field(TheFieldList, TheFieldInfo.FieldOrder, null, TheFieldInfo.FieldName);
				if((int)FieldBaseDataType <= (int)DataTypeKind.NotDefined) {
					NewField.DataTypeKind = FieldBaseDataType;
					if (FieldBaseDataType == DataTypeKind.String) {
						NewField.StringLength = 82;
					}
					NewField.UserVisibleTypeName = TheFieldInfo.FieldTypeName;
				} else {
					if (FieldAttachedDataType != null) {
						NewField.AttachedType = FieldAttachedDataType;
					} else {
						string strError = "New field " + TheFieldInfo.FieldName + " as unresolved Data type " + TheFieldInfo.FieldTypeName + " in " + _ConnectionInfo.IdentifierName;
						LogHelper.Error(strError);
						_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.REFERENCIAL_INTEGRITY, strError);
						RaiseError(ErrorCodes.SYS_ObjectLoadingFailed, strError);
						NewField.AttachedType = FieldAttachedDataType;
					}
					if (NewField.DataTypeKind == DataTypeKind.Array && FieldAttachedDataType.Origin == OriginType.PredefinedLibrary) {
						NewField.UserVisibleTypeName = TheFieldInfo.FieldTypeName;
					}
				}
				NewField.Access = TheFieldInfo.FieldAccessMode;
				NewField.Comment.CloneFrom(TheFieldInfo.FieldDesciption);

				//address in the structure for this field in the structure will be the only thing to update and it is automatically computed
				NewField.Address.UnlocatedAddress.Name = "." + NewField.Name;
				if (_NewFields == null) {
					_NewFields = new List<string>();
				}
				if (!_NewFields.Contains(NewField.OwnerType.ID)) {
					_NewFields.Add(NewField.OwnerType.ID);
				}
			}
		}
		/// <summary>
		/// Walks from the end so that positions not yet visited stay valid if disposing takes a
		/// field out of the list. Matched FieldInfo entries are marked existing, and fields with no
		/// entry are disposed.
		/// </summary>
		private void RemoveFields(FieldList fieldList, Dictionary<string, FieldInfo> fieldInfoList) {
			for(int i = fieldList.Count - 1; i >= 0; i--) {
				Field TheField = fieldList[i];
				FieldInfo TheFieldInfo = null;
				if(fieldInfoList.TryGetValue(TheField.Name, out TheFieldInfo)) {
					TheFieldInfo.FieldState = FieldInfo.FieldStateType.ExsistingField;
				} else {
					TheField.Dispose();
				}
			}
		}

		/// <summary>
		/// Iterates a snapshot and updates order, type, access and comment for fields that already
		/// existed; a FieldInfo still marked NewField was handled by AddField.
		/// </summary>
		private void UpdateFields(FieldList TheFieldList, Dictionary<string, FieldInfo> FieldInfoList) {
			foreach(Field TheField in TheFieldList.ToArraySnapshoot()) {
				FieldInfo TheFieldInfo = null;
				if(FieldInfoList.TryGetValue(TheField.Name, out TheFieldInfo) && (TheFieldInfo.FieldState != FieldInfo.FieldStateType.NewField)) {
					if(TheField.FieldOrder != TheFieldInfo.FieldOrder) {
						TheField.FieldOrder = TheFieldInfo.FieldOrder;
					}

					DataTypeKind FieldBaseDataType;
					DataTypeBase FieldAttachedDataType;
					if(ResolveDataType(TheFieldInfo.FieldTypeName, null, out FieldBaseDataType, out FieldAttachedDataType)) {
						if((int)FieldBaseDataType <= (int)DataTypeKind.NotDefined) {
								TheField.DataTypeKind = FieldBaseDataType;
							if (FieldBaseDataType == DataTypeKind.String) {
								TheField.StringLength = 82;
							}
							TheField.UserVisibleTypeName = TheFieldInfo.FieldTypeName;
						} else {
							TheField.AttachedType = FieldAttachedDataType;
							if (TheField.DataTypeKind == DataTypeKind.Array && FieldAttachedDataType.Origin == OriginType.PredefinedLibrary) {
								TheField.UserVisibleTypeName = TheFieldInfo.FieldTypeName;
							}
						}
						TheField.Access = TheFieldInfo.FieldAccessMode;
						TheField.Comment.CloneFrom(TheFieldInfo.FieldDesciption);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds input and output FieldInfo lists with independent order counters; for version
		/// 16, EnableIn and EnableOut take order 0 as they do at load time.
		/// </summary>
		private void UpdateAddOnInstructionDataType(SourceDataTypeElement TheFutureDataType, ExistingDataType TheExistingDataType) {
			Dictionary<string, FieldInfo> InFieldInfoList = new Dictionary<string, FieldInfo>();
			Dictionary<string, FieldInfo> OutFieldInfoList = new Dictionary<string, FieldInfo>();
			uint InFieldOrder = 0;
			uint OutFieldOrder = 0;
			if (_RsLogixVersion == 16) {
				FieldInfo EnableIn = new FieldInfo("EnableIn", "BOOL");
				EnableIn.FieldOrder = InFieldOrder;
				InFieldOrder++;
				InFieldInfoList.Add(EnableIn.FieldName, EnableIn);
				FieldInfo EnableOut = new FieldInfo("EnableOut", "BOOL");
				EnableOut.FieldOrder = OutFieldOrder;
				OutFieldOrder++;
				OutFieldInfoList.Add(EnableOut.FieldName, EnableOut);
			}

			foreach(XmlNode ParameterNode in TheFutureDataType.SourceLocation.SelectSingleNode("Parameters").ChildNodes) {
				//regular managment name and description
				string Name = ParameterNode.Attributes["Name"].Value;
				string TypeName = ParameterNode.Attributes["DataType"].Value;
				string Usage = ParameterNode.Attributes["Usage"].Value;
				FieldInfo NewFieldInfo = new FieldInfo(Name, TypeName);
				SetDescriptionTo(ParameterNode, NewFieldInfo.FieldDesciption);
				NewFieldInfo.FieldAccessMode = GetAccessMode(ParameterNode);
				if(Usage == "Input") {
					NewFieldInfo.FieldOrder = InFieldOrder;
					InFieldOrder++;
					InFieldInfoList.Add(NewFieldInfo.FieldName, NewFieldInfo);
				} else {
					NewFieldInfo.FieldOrder = OutFieldOrder;
					OutFieldOrder++;
					OutFieldInfoList.Add(NewFieldInfo.FieldName, NewFieldInfo);
				}
			}

			UpdateFunctionBlockDataType(TheExistingDataType, InFieldInfoList, OutFieldInfoList);
			InFieldInfoList.Clear();
			OutFieldInfoList.Clear();
			InFieldInfoList = null;
			OutFieldInfoList = null;
		}

		/// <summary>
		/// Same reconciliation as UpdateStructureDataType, done separately for the input and output
		/// lists after converting the type to a function block if needed.
		/// </summary>
		private void UpdateFunctionBlockDataType(ExistingDataType TheExistingDataType, Dictionary<string, FieldInfo> TheInFieldList, Dictionary<string, FieldInfo> TheOutFieldList) {
			FunctionBlockDataType ResultFunctionBlockType;
			if(TheExistingDataType.TheDataType.Kind != ComplexDataTypeKind.FunctionBlock) {
				ResultFunctionBlockType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.FunctionBlock) as FunctionBlockDataType;
				TheExistingDataType.TheDataType = ResultFunctionBlockType;
			} else {
				ResultFunctionBlockType = TheExistingDataType.TheDataType as FunctionBlockDataType;
			}
			RemoveFields(ResultFunctionBlockType.InputFields, TheInFieldList);
			RemoveFields(ResultFunctionBlockType.OutputFields, TheOutFieldList);
			foreach(FieldInfo NewFieldInfo in TheInFieldList.Values) {
				if(NewFieldInfo.FieldState == FieldInfo.FieldStateType.NewField) {
					AddField(ResultFunctionBlockType.InputFields, NewFieldInfo);
				}
			}
			foreach(FieldInfo NewFieldInfo in TheOutFieldList.Values) {
				if(NewFieldInfo.FieldState == FieldInfo.FieldStateType.NewField) {
					AddField(ResultFunctionBlockType.OutputFields, NewFieldInfo);
				}
			}
			UpdateFields(ResultFunctionBlockType.InputFields, TheInFieldList);
			UpdateFields(ResultFunctionBlockType.OutputFields, TheOutFieldList);
		}

		/// <summary>
		/// Updates all symbols that are in the source to the module by managing groups if required.
		/// </summary>
		/// <returns>true if successful</returns>
		protected override bool UpdateSymbols(dynamic SourceContent) {
			// Order matters: module symbols are walked from the root group, then program and
			// controller tags, then queued aliases, because aliases resolve against symbols
			// already on the link. Types that gained fields get their symbol addresses refreshed
			// at the end.
			L5XFile TheL5XFile = (L5XFile)SourceContent;

			_AliasSymbolList = new Dictionary<string, FutureSymbol>();
			UpdateModuleSymbolsByGroup(ModuleSymbolsRootGroupName);
			UpdateProgramSymbols(TheL5XFile);
			UpdateTagsSymbols(TheL5XFile);

			if (_AliasSymbolList.Count > 0) {
				foreach (FutureSymbol TheFutureSymbol in _AliasSymbolList.Values) {
					if (!TheFutureSymbol.Done) {
						LoadAliasSymbol(_AliasSymbolList, TheFutureSymbol, null);
					}
				}
			}
			//Update Fields for structures used by module symbols
			if (_NewFields != null && _NewFields.Count > 0) {
				foreach(string ASymboleName in _NewFields) {
					// Only the first existing symbol attached to each changed type is refreshed,
					// with the type ID passed as its L5X name.
					ExistingSymbolListItem SymbolToUpdate = _ExistingSymbols.Values.FirstOrDefault(v => { return v.TheSymbol.AttachedType != null && v.TheSymbol.AttachedType.ID == ASymboleName; });
					if (SymbolToUpdate != null) {
						UpdateSymbolAddress(SymbolToUpdate.TheSymbol, ASymboleName, false);
					}
				}
				_NewFields.Clear();
				_NewFields = null;
			}
			_AliasSymbolList.Clear();
			_AliasSymbolList = null;
			return true;
		}

		/// <summary>
		/// Depth-first walk of the module tree: symbols whose module's parent is TheGroupName are
		/// created or updated in their group, then the walk recurses into each symbol's own module
		/// name. ToList fixes the set of symbols before the body runs.
		/// </summary>
		private void UpdateModuleSymbolsByGroup(string TheGroupName) {
			foreach (FutureSymbol TheModuleSymbol in _FutureSymbols.Values.Where(f => { return f.Module != null && f.Module.ModuleParentName == TheGroupName; }).ToList()) {
				SymbolsGroup TheModuleSymbolGroup = GetSymbolsGroup(_AssociatedLink, _CreatesGroups, TheModuleSymbol.Module);
				ExistingSymbolListItem TheExistingSymbol;
				if (!_ExistingSymbols.TryGetValue(TheModuleSymbol.SymbolName, out TheExistingSymbol)) {
					LoadASymbol(TheModuleSymbol, TheModuleSymbolGroup);
				}
				else {
					UpdateASymbol(TheModuleSymbol, TheExistingSymbol, TheModuleSymbolGroup);
					TheExistingSymbol.HasBeenUpdated = true;
				}
				UpdateModuleSymbolsByGroup(TheModuleSymbol.Module.ModuleName);
			}
		}

		private void UpdateProgramSymbols(L5XFile TheL5XFile) {
			// Program tags are those whose module has no parent name; they go into the link group
			// named after their program.
			foreach (FutureSymbol TheProgramSymbol in _FutureSymbols.Values.Where(f => { return f.Module != null && f.Module.ModuleParentName == null; }).ToList()) {
				SymbolsGroup TheProgramSymbolGroup = _AssociatedLink.GetSymbolsGroupByName(TheProgramSymbol.Module.ModuleName);
				ExistingSymbolListItem TheExistingSymbol;
				if (!_ExistingSymbols.TryGetValue(TheProgramSymbol.SymbolName, out TheExistingSymbol)) {
					// A new alias is queued for the end of UpdateSymbols only when it has a
					// SymbolDefinition; otherwise it is loaded directly as a plain symbol.
					if (TheProgramSymbol.SymbolDefinition != null && TheProgramSymbol.IsAlias) {
						_AliasSymbolList.Add(TheProgramSymbol.SymbolName, TheProgramSymbol);
					}
					else {
						LoadASymbol(TheProgramSymbol, TheProgramSymbolGroup);
					}
				}
				else {
					UpdateASymbol(TheProgramSymbol, TheExistingSymbol, TheProgramSymbolGroup);
					TheExistingSymbol.HasBeenUpdated = true;
				}
			}
		}

		private void UpdateTagsSymbols(L5XFile TheL5XFile) {
			// Controller tags have no module; unlike the other update walks they are matched
			// against existing symbols by ResolvingKey.
			foreach (FutureSymbol TheProgramSymbol in _FutureSymbols.Values.Where(f => { return f.Module == null; }).ToList()) {
				ExistingSymbolListItem TheExistingSymbol;
				if (!_ExistingSymbols.TryGetValue(TheProgramSymbol.ResolvingKey, out TheExistingSymbol)) {
					if (TheProgramSymbol.SymbolDefinition != null && TheProgramSymbol.IsAlias) {
						_AliasSymbolList.Add(TheProgramSymbol.SymbolName, TheProgramSymbol);
					}
					else {
						LoadASymbol(TheProgramSymbol, null);
					}
				}
				else {
					UpdateASymbol(TheProgramSymbol, TheExistingSymbol, null);
					TheExistingSymbol.HasBeenUpdated = true;
				}
			}
		}

		/// <summary>
		/// An alias takes the type of the symbol it names, prefixed by the group name when one is
		/// set; if that target is an alias too, it is updated first. When the type cannot be
		/// resolved nothing on the existing symbol changes.
		/// </summary>
		private void UpdateASymbol(FutureSymbol TheFutureSymbol, ExistingSymbolListItem TheExistingSymbol, SymbolsGroup TheSymbolsGroup) {
			DataTypeKind SymbolBaseOfType = DataTypeKind.Unknown;
			DataTypeBase SymbolAttachedType = null;
			bool NoError = false;
			if (TheFutureSymbol.IsAlias) {
				//alias can be replaced, need to update resolved symbol
				FutureSymbol TheAliasedSymbol;
				string TheAliasedName = TheFutureSymbol.DataTypeName;
				if (!string.IsNullOrEmpty(TheFutureSymbol.GroupName)) {
					TheAliasedName = TheFutureSymbol.GroupName + "." + TheAliasedName;
				}
				if (_FutureSymbols.TryGetValue(TheAliasedName, out TheAliasedSymbol)) {
					if (TheAliasedSymbol.IsAlias) {
						UpdateASymbol(TheAliasedSymbol, TheExistingSymbol, TheSymbolsGroup);
					}
					NoError = ResolveDataType(TheAliasedSymbol.DataTypeName, null, out SymbolBaseOfType, out SymbolAttachedType);
				}
			}
			else {
				NoError = ResolveDataType(TheFutureSymbol.DataTypeName, null, out SymbolBaseOfType, out SymbolAttachedType);
			}
			if (NoError) {
				// A changed attached type is replaced; otherwise only a changed basic kind is
				// written, with strings reset to length 82.
				if (SymbolAttachedType != TheExistingSymbol.TheSymbol.AttachedType) {
					TheExistingSymbol.TheSymbol.AttachedType = SymbolAttachedType;
				}
				else if (SymbolBaseOfType != TheExistingSymbol.TheSymbol.DataTypeKind) {
					TheExistingSymbol.TheSymbol.DataTypeKind = SymbolBaseOfType;
					if (SymbolBaseOfType == DataTypeKind.String) {
						TheExistingSymbol.TheSymbol.StringLength = 82;
					}
				}
				if (TheExistingSymbol.TheSymbol.Access != TheFutureSymbol.AccessMode) {
					TheExistingSymbol.TheSymbol.Access = TheFutureSymbol.AccessMode;
				}
				// Comments are synchronised like UpdateDescriptionTo: source languages are set and
				// others removed, while a missing or empty description clears the comment.
				if (TheFutureSymbol.Description != null) {
					if(TheFutureSymbol.Description.Count == 0 && TheExistingSymbol.TheSymbol.Comment.Count > 0) {
						TheExistingSymbol.TheSymbol.Comment.DeleteAll();
					} else {
						List<string> Languages = new List<string>();
						foreach (KeyValuePair<string, string> AnItem in TheFutureSymbol.Description) {
							TheExistingSymbol.TheSymbol.Comment.SetString(AnItem.Value, AnItem.Key);
							Languages.Add(AnItem.Key);
						}
						foreach(string Language in TheExistingSymbol.TheSymbol.Comment.Languages) {
							if(!Languages.Contains(Language)) {
								TheExistingSymbol.TheSymbol.Comment.RemoveLanguage(Language);
							}
						}
						Languages.Clear();
						Languages = null;
					}
				} else if(TheExistingSymbol.TheSymbol.Comment.Count > 0) {
					TheExistingSymbol.TheSymbol.Comment.DeleteAll();
				}
				// Moves the symbol into the computed group; controller tags pass null and so leave
				// any group.
				if (TheSymbolsGroup != TheExistingSymbol.TheSymbol.GroupOwner) {
					TheExistingSymbol.TheSymbol.GroupOwner = TheSymbolsGroup;
				}
			}
		}

		/// <summary>
		/// Runs after symbols missing from the source have been cleaned. Groups left with no
		/// symbols are disposed and the existing-group list is released.
		/// </summary>
		protected override bool AfterCleanningSymbols() {
			//remove empty groups
			foreach(SymbolsGroup ASymbolGroup in _ExistingSymbolGroups.Values) {
				if(ASymbolGroup.Symbols.Count == 0) {
					ASymbolGroup.Dispose();
				}
			}
			_ExistingSymbolGroups.Clear();
			_ExistingSymbolGroups = null;
			return true;
		}
	}
}
