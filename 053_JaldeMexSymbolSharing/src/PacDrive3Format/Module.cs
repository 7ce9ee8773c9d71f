/*
 * Reads a symbol-configuration XML document into the shared model of link, data types and symbols,
 * and can also refresh a model loaded earlier from a newer document. OnOpenModuleNameDocument
 * loads the XML and builds the namespace manager that every "s:"-prefixed query later relies on,
 * so it must have run before the other overrides do any work. Data types are first collected from
 * TypeList into _DataTypesToProcess, keyed by their name attribute, and then turned into loaded
 * types. ResolveDataType loads any referenced entry on demand, so the order of the list does not
 * matter. Symbols are built from the first child of NodeList: groups nest by recursion and each
 * symbol gets an unlocated dotted address. The update path matches entries against
 * _ExistingDataTypes and _ExistingSymbols and edits the matches in place, while anything new goes
 * through the same read methods used for a first load.
 */
using System;
using System.IO;
using System.Xml;
using JaldeMex;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace JaldeMex.SymbolSharing.PacDrive3Format
{
	/// <summary>
	/// Fills the base class hooks for one XML format, working on state kept in the base class:
	/// _AssociatedLink, _DataTypesToProcess, _FutureSymbols, _ExistingDataTypes, _ExistingSymbols,
	/// _IsInUpdate and _Language.
	/// </summary>
	public  class Module : ModuleCommonBase
	{
		/// <summary>
		/// Binds the prefix "s" to the schema namespace of the opened document. It is created when
		/// a document is opened and cleared when it is closed, and every SelectNodes or
		/// SelectSingleNode path starting with "s:" needs it to be set.
		/// </summary>
		XmlNamespaceManager _NameSpaceManager;
		//######################################################################################################################################
		protected override bool OnFillLinkInformationInfoFromSource(object SourceContent)
		{
			// here we get the info from the source content
			XmlNode TheSource = ((XmlDocument)SourceContent).DocumentElement;
			// The XmlNode indexer gives null for a missing child element, so a document without
			// Header/ProjectInfo fails with a NullReferenceException on the next line.
			XmlNode ProjectInformation = TheSource["Header"]["ProjectInfo"];

			// Only the name comes from the document; the other link properties are set to fixed
			// text or to empty strings.
			_AssociatedLink.Name = ProjectInformation.Attributes["name"].Value;
			_AssociatedLink.Manufacturer = "JaldeMex";
			_AssociatedLink.ApplicativeID = "";
			_AssociatedLink.EngineeringTool = "SoMachine Motion Logic Builder";
			_AssociatedLink.ApplicativeVersion = "";
			_AssociatedLink.SymbolsLinkSourceApplicativeStatus = SymbolsLinkSourceApplicativeStatus.PublishedForClients;
			// Returns true on every path that does not throw, so UpdateLinkInformation also
			// reports success whenever it completes.
			return true;
		}
		//######################################################################################################################################
		protected override bool CollectSourceDataTypes(object SourceContent)
		{
			// here we must collect all themes
			XmlNode TheSource = ((XmlDocument)SourceContent).DocumentElement;
			// TypeList is scanned three times, once each for simple types, user-defined structures
			// and arrays. All three kinds go into one dictionary, so two entries sharing a name
			// attribute make Add throw an ArgumentException, even when they are of different
			// kinds.
			XmlNode TheTypes = TheSource["TypeList"];

			string NewName;

			foreach (XmlNode TheType in TheTypes.SelectNodes("s:TypeSimple", _NameSpaceManager))
			{
				SourceDataTypeElement TheEntry = new SourceDataTypeElement();

				// ID is the key that the type attributes of fields, arrays and symbols are looked
				// up by in ResolveDataType; Name and UserName start out as the iecname.
				TheEntry.ID = TheType.Attributes["name"].Value;
				TheEntry.Name = TheType.Attributes["iecname"].Value;
				TheEntry.UserName = TheEntry.Name;
				string TypeClass = TheType.Attributes["typeclass"].Value;
				int Pos;
				switch (TypeClass)
				{
					// The entry is left unprocessed, together with its XML node, so that
					// ReadEnumeration builds the loaded type during LoadSourceDataTypes or on
					// first reference.
					case "Enum": TheEntry.Kind = DataTypeKind.Undefined_Enumeration;
						TheEntry.SourceLocation = TheType;
						break;
					case "Subrange":
						// Takes the base type as the text before the parenthesis. For example,
						// "INT(0..100)" gives Pos 3 and NewName "INT".
						Pos = TheEntry.Name.IndexOf('(');
						// A subrange whose iecname has no '(' stops the whole collection with an
						// exception.
						if (Pos < 0) throw new System.InvalidOperationException();
						NewName = TheEntry.Name.Substring(0, Pos).Trim();
						TheEntry.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(NewName, false);
						TheEntry.SourceLocation = TheType;
						// AsRange makes every field and symbol of this type receive a SimpleRange
						// that uses MinRange and MaxRange.
						TheEntry.AsRange = true;

						// Tracing "INT(0..100)": LimitsOnly is "(0..100)". The next line drops the
						// closing parenthesis to give "(0..100" and finds ".." at 2, so MiniS
						// becomes Substring(1, 1), which is "0", and MaxiS becomes Substring(4),
						// which is "100".
						string Range = TheEntry.UserName; Pos = Range.IndexOf('('); string LimitsOnly = Range.Substring(Pos).Trim();
						LimitsOnly = LimitsOnly.Substring(0, LimitsOnly.Length - 1); Pos = LimitsOnly.IndexOf("..");
						string MiniS = LimitsOnly.Substring(1, Pos - 1); string MaxiS = LimitsOnly.Substring(Pos + 2);
						// Both bounds are converted according to the base kind, so they carry the
						// same value type as the subrange's basic type.
						TheEntry.MinRange = Utilities.MakeValueForType(MiniS, TheEntry.Kind); TheEntry.MaxRange = Utilities.MakeValueForType(MaxiS, TheEntry.Kind);
						break;
					case "Pointer":
						// Drops the first eleven characters of the iecname. The rest is mapped to
						// a basic kind only so that a string length can be captured from the size
						// attribute.
						NewName = TheEntry.Name.Substring(11);
						TheEntry.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(NewName, false);
						if (TheEntry.Kind == DataTypeKind.StringChar) TheEntry.StringLength = Convert.ToInt32(TheType.Attributes["size"].Value);
						if (TheEntry.Kind == DataTypeKind.StringWide) TheEntry.StringLength = Convert.ToInt32(TheType.Attributes["size"].Value) / 2;
						// Once the string length is stored, the kind is replaced and IsPointer is
						// set. LoadSourceDataType does nothing for pointer entries, so this class
						// attaches no loaded type to them.
						TheEntry.Kind = DataTypeKind.Undefined_Enumeration;
						TheEntry.Name = NewName;
						TheEntry.UserName = TheEntry.Name;
						TheEntry.IsPointer = true;
						TheEntry.SourceLocation = TheType;
						break;
					default:
						// Removes an optional parenthesised suffix before mapping, so "STRING(80)"
						// becomes "STRING", while a name with no parenthesis is mapped as it is.
						Pos = TheEntry.Name.IndexOf('(');
						if (Pos >= 0) NewName = TheEntry.Name.Substring(0, Pos).Trim(); else NewName = TheEntry.Name;
						TheEntry.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(NewName, false);
						// The byte size is stored as the length for a char string and halved for a
						// wide string; a size of 162 therefore gives 81.
						if (TheEntry.Kind == DataTypeKind.StringChar) TheEntry.StringLength = Convert.ToInt32(TheType.Attributes["size"].Value);
						if (TheEntry.Kind == DataTypeKind.StringWide) TheEntry.StringLength = Convert.ToInt32(TheType.Attributes["size"].Value) / 2;
						// Basic types have nothing left to load, so they are marked done now and
						// LoadSourceDataTypes skips them.
						TheEntry.Processed = true;
						break;
				}

				// The entry is registered under its name attribute, which is the same text that
				// type and basetype attributes refer to.
				_DataTypesToProcess.Add(TheEntry.ID, TheEntry);
			}

			foreach (XmlNode TheType in TheTypes.SelectNodes("s:TypeUserDef", _NameSpaceManager))
			{
				SourceDataTypeElement TheEntry = new SourceDataTypeElement();

				TheEntry.ID = TheType.Attributes["name"].Value;
				TheEntry.Name = TheType.Attributes["iecname"].Value;
				TheEntry.UserName = TheEntry.Name;
				// This is a placeholder kind; ReadStructure or UpdateStructure later turns the
				// entry into a real StructureDataType.
				TheEntry.Kind = DataTypeKind.Undefined_Structure;
				TheEntry.SourceLocation = TheType;

				_DataTypesToProcess.Add(TheEntry.ID, TheEntry);
			}

			foreach (XmlNode TheType in TheTypes.SelectNodes("s:TypeArray", _NameSpaceManager))
			{
				SourceDataTypeElement TheEntry = new SourceDataTypeElement();

				TheEntry.ID = TheType.Attributes["name"].Value;
				// Name drops the first two characters of the name attribute, while UserName keeps
				// the full iecname.
				TheEntry.Name = TheType.Attributes["name"].Value.Substring(2);
				TheEntry.UserName = TheType.Attributes["iecname"].Value;
				TheEntry.Kind = DataTypeKind.Undefined_Array;
				TheEntry.SourceLocation = TheType;

				_DataTypesToProcess.Add(TheEntry.ID, TheEntry);
			}


			return true;
		}
		//######################################################################################################################################
		protected override bool LoadSourceDataTypes(object SourceContent)
		{
			// We process them in the order they appear in the list. This will change from one format to another. If some are processed by reference we must handle that
			bool ExecutionSucceeded = true;
			// Walks the entries in dictionary order. Any entry already loaded by a recursive
			// ResolveDataType call has Processed set and is skipped here.
			foreach (SourceDataTypeElement TheEntry in _DataTypesToProcess.Values)
			{
				if (!TheEntry.Processed) LoadSourceDataType(TheEntry);
			}

			// No step in this method sets the flag to false, so the method returns true whenever
			// it completes.
			return ExecutionSucceeded;
		}
		//######################################################################################################################################
		protected bool LoadSourceDataType(SourceDataTypeElement TheDataType)
		{
			bool ExecutionSucceeded = true;

			// Pointer entries fall through with Processed still false. Every kind missing from the
			// switch is simply marked done.
			if (!TheDataType.IsPointer)
			{
				switch (TheDataType.Kind)
				{
					case DataTypeKind.Undefined_Structure: ReadStructure(TheDataType); break;
					case DataTypeKind.Structure: ReadStructure(TheDataType); break;
					case DataTypeKind.Undefined_Array: ReadArray(TheDataType); break;
					case DataTypeKind.Undefined_Enumeration: ReadEnumeration(TheDataType); break;
					case DataTypeKind.NamedBasicType: ReadNamedBasicType(TheDataType); break;
					default: TheDataType.Processed = true; break; // we have nothing to do
				}
			}
			return ExecutionSucceeded;
		}
		//######################################################################################################################################
		private void ReadPointer(SourceDataTypeElement TheEntry)
		{
			// Sets only the kind and leaves every other property of the entry unchanged.
			TheEntry.Kind = DataTypeKind.Ptr;
		}
		//######################################################################################################################################
		private void ReadStructure(SourceDataTypeElement TheEntry)
		{
			// Processed is set before the fields are resolved. A field whose type leads back to
			// this structure then finds it already processed, so ResolveDataType does not recurse
			// without end, although CorrespondingLoadedType is not yet assigned at that point.
			TheEntry.Processed = true;

			StructureDataType NewLoadedType = new StructureDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);

			// One Field is created for each UserDefElement, in document order.
			foreach (XmlNode TheField in TheEntry.SourceLocation.SelectNodes("s:UserDefElement", _NameSpaceManager))
			{
				string FieldName = TheField.Attributes["iecname"].Value;
				Field NewField = new Field(NewLoadedType.Fields, null, FieldName);

				// Resolving can load the field's type on the spot, which is why type definitions
				// may appear in any order in TypeList.
				SourceDataTypeElement MatchingDataType = ResolveDataType(TheField.Attributes["type"].Value);
				if (MatchingDataType != null)
				{
					// A kind at or below LastDatatype counts as basic and is copied into the field
					// together with its visible name and string length; a kind above it is
					// complex, and the field refers to that type's loaded object.
					if ((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype)
					{
						NewField.FieldTypeKind = MatchingDataType.Kind;
						if (MatchingDataType.Kind == DataTypeKind.StringChar || MatchingDataType.Kind == DataTypeKind.StringWide) NewField.StringLength = MatchingDataType.StringLength;
						NewField.UserVisibleTypeName = MatchingDataType.UserName;
					}
					else
					{
						NewField.AttachedType = MatchingDataType.CorrespondingLoadedType;
					}
				}
				else
				{
					// A type name missing from the dictionary leaves the field typed as Ptr.
					NewField.FieldTypeKind = DataTypeKind.Ptr;
				}

				// for the moment there is no address in the field DKT
				NewField.Address.IsLocated = false;
				// A field address is relative, for example ".Speed", and UpdateSubSymbolAddress
				// later joins it to a symbol's address.
				NewField.Address.UnlocatedAddress.Name = "." + NewField.Name;

				if (MatchingDataType != null && MatchingDataType.AsRange)
				{
					MultiLanguageString MiniComment = null; MultiLanguageString MaxiComment = null;
					// The range bounds come from the subrange entry, and the comments on both
					// bounds are left null.
					SimpleRange MyRange = new SimpleRange(typeof(SimpleRange), NewField.Limits, RangeSetType.Allowed, 1, null, MatchingDataType.MinRange, MiniComment, MatchingDataType.MaxRange, MaxiComment);
					NewField.Limits.Add(MyRange);
				}

				// The comment is stored as plain InnerText in the module's language.
				XmlNode TheComment = TheField.SelectSingleNode("s:Comment", _NameSpaceManager); if (TheComment != null) NewField.Comment.AddString(TheComment.InnerText, _Language);
			}

			NewLoadedType.IsBlockMode = true; // impose fixed 0 and 1 for all actual possibilities of the datatype

			// The loaded type is published only after all its fields have been built.
			TheEntry.CorrespondingLoadedType = NewLoadedType;
		}
		//######################################################################################################################################
		private void ReadArray(SourceDataTypeElement TheEntry)
		{
			TheEntry.Processed = true;

			ArrayDataType NewLoadedType = new ArrayDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);

			// The element type comes from the basetype attribute and is resolved in the same way
			// as structure fields.
			SourceDataTypeElement MatchingDataType = ResolveDataType(TheEntry.SourceLocation.Attributes["basetype"].Value);
			if (MatchingDataType != null)
			{
				if ((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype)
				{
					NewLoadedType.DimensionTypeKind = MatchingDataType.Kind;
					if (MatchingDataType.Kind == DataTypeKind.StringChar || MatchingDataType.Kind == DataTypeKind.StringWide) NewLoadedType.StringLength = MatchingDataType.StringLength;
					NewLoadedType.UserVisibleTypeName = MatchingDataType.UserName;
				}
				else
				{
					NewLoadedType.DimensionAttachedType = MatchingDataType.CorrespondingLoadedType;
				}
			}
			else
			{
				NewLoadedType.DimensionTypeKind = DataTypeKind.Ptr;
			}

			foreach (XmlNode TheDim in TheEntry.SourceLocation.SelectNodes("s:ArrayDim", _NameSpaceManager))
			{
				// Each ArrayDim gives an inclusive range, converted to a start index and a count.
				// For example, minrange 1 and maxrange 10 give start 1 and count 10, and minrange
				// 0 with maxrange 0 gives count 1.
				int FirstIndex = Convert.ToInt32(TheDim.Attributes["minrange"].Value);
				int LastIndex = Convert.ToInt32(TheDim.Attributes["maxrange"].Value);

				ArrayDimension NewDim = new ArrayDimension(NewLoadedType, FirstIndex, LastIndex - FirstIndex + 1);
			}

			NewLoadedType.IsBlockMode = true; // impose fixed 0 and 1 for all actual possibilities of the datatype

			TheEntry.CorrespondingLoadedType = NewLoadedType;
		}
		//######################################################################################################################################
		private void ReadEnumeration(SourceDataTypeElement TheEntry)
		{
			EnumerationDataType NewLoadedType = new EnumerationDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);
			// Every enumeration loaded here gets DINT as its base kind.
			NewLoadedType.BaseOfType = DataTypeKind.DINT;

			TheEntry.Processed = true;
			TheEntry.CorrespondingLoadedType = NewLoadedType;
		}
		//######################################################################################################################################
		private void ReadNamedBasicType(SourceDataTypeElement TheEntry)
		{
			NamedBasicDataType NewLoadedType = new NamedBasicDataType(_AssociatedLink, null, TheEntry.ID, TheEntry.Name);

			string TypeInformation = TheEntry.SourceLocation.Attributes["iecname"].Value; // USINT(999..1000)
			// The iecname must contain '('. Without it IndexOf returns -1 and Substring throws an
			// ArgumentOutOfRangeException.
			int Pos = TypeInformation.IndexOf('('); string JustTheType = TypeInformation.Substring(0, Pos).Trim(); string Range = TypeInformation.Substring(Pos).Trim(); // "USINT" Range="(999..1000)"
			NewLoadedType.UserVisibleTypeName = JustTheType;
			Range = Range.Substring(1, Range.Length - 2); Pos = Range.IndexOf(".."); // Range goes from "(999..1000)" to "999..1000"
			string MiniS = Range.Substring(0, Pos); string MaxiS = Range.Substring(Pos + 2);

			DataTypeKind DerivedType = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(JustTheType, false); // JustTheType is the basic type, here "USINT"
			// If the basic type name is not recognised, the type is overridden as Ptr and no range
			// is built.
			if (DerivedType != DataTypeKind.Undefined)
			{
				NewLoadedType.OverridenType = DerivedType;
				dynamic MiniObject = Utilities.MakeValueForType(MiniS, DerivedType); dynamic MaxiObject = Utilities.MakeValueForType(MaxiS, DerivedType);
				SimpleRange MyRange = new SimpleRange(typeof(SimpleRange), NewLoadedType.Limits, RangeSetType.Allowed, 1, null, MiniObject, null, MaxiObject, null);
			}
			else NewLoadedType.OverridenType = DataTypeKind.Ptr;

			TheEntry.Processed = true;
			TheEntry.CorrespondingLoadedType = NewLoadedType;
		}
		//######################################################################################################################################
		private SourceDataTypeElement ResolveDataType(string TypeName)
		{
			SourceDataTypeElement FoundType;

			// An unknown name leaves FoundType null, and callers treat that as a Ptr fallback.
			if (_DataTypesToProcess.TryGetValue(TypeName, out FoundType))
				if (!FoundType.Processed) // just in case
				{
					// An entry not yet processed is loaded or updated on the spot, depending on
					// the mode. Pointer entries stay unprocessed, so every lookup of one repeats
					// this call to no effect.
					if (_IsInUpdate) UpdateSourceDataType(FoundType);
					else LoadSourceDataType(FoundType);
				}
			return FoundType;
		}
		//######################################################################################################################################
		protected override bool LoadSourceSymbols(object SourceContent)
		{
			XmlNode TheSource = ((XmlDocument)SourceContent).DocumentElement;
			XmlNode List = TheSource["NodeList"];
			// A missing or empty NodeList means there are no symbols, and that counts as success.
			if (List == null) return true;
			if (List.ChildNodes.Count == 0) return true;
			List = List.ChildNodes[0];
			// Only the first child of NodeList is used. Its name becomes the prefix of every
			// address, so "App" gives "App.".
			string AddressRootPath = List.Attributes["name"].Value + ".";

			foreach (XmlNode TheBaseNode in List.SelectNodes("s:Node", _NameSpaceManager))
			{
				// Top-level nodes get a null group owner, which places them at the root of the
				// link.
				LoadANode(TheBaseNode, /*DestinationGroup*/null, AddressRootPath);
			}

			return true;
		}
		//######################################################################################################################################
		private bool LoadANode(XmlNode TheBaseNode, SymbolsGroup GroupOwner, string AddressRootPath)
		{
			XmlAttribute TypeInfo = TheBaseNode.Attributes["type"];
			// A node without a type attribute is a group; a node with one is a symbol.
			if (TypeInfo == null)
			{
				string GroupName = TheBaseNode.Attributes["name"].Value;
				// The node's name is passed as both of the two name arguments.
				SymbolsGroup TheGroup = new SymbolsGroup(_AssociatedLink, GroupOwner, GroupName, GroupName);

				foreach(XmlNode ASubNode in TheBaseNode.SelectNodes("s:Node", _NameSpaceManager))
					LoadANode(ASubNode, TheGroup, AddressRootPath + GroupName + ".");
			}
			else
			{
				LoadASymbol(TheBaseNode, GroupOwner, AddressRootPath);
			}
			// Returns true on every path that does not throw.
			return true;
		}

		//######################################################################################################################################
		private void LoadASymbol(XmlNode TheNode, SymbolsGroup GroupOwner, string AddressRootPath)
		{
			XmlAttribute TheName = TheNode.Attributes["name"];
			string SymbolName = TheName.Value;
			// The name, type and access attributes are required; a missing one throws a
			// NullReferenceException.
			string DataTypeName = TheNode.Attributes["type"].Value;
			// An unknown type name gives null, and the symbol then falls back to Ptr below.
			SourceDataTypeElement MatchingDataType = ResolveDataType(DataTypeName);

			Symbol TheSymbol;
			// Three outcomes are possible: a basic kind, a complex type with a loaded object, or
			// Ptr. The Ptr case also covers complex entries that have no loaded type, such as
			// pointer entries.
			if (MatchingDataType != null && (((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype) || (MatchingDataType.CorrespondingLoadedType != null)))
			{
				if ((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype)
				{
					TheSymbol = new Symbol(_AssociatedLink, GroupOwner, MatchingDataType.Kind, SymbolName);
					TheSymbol.UserVisibleTypeName = MatchingDataType.UserName;
					if (MatchingDataType.Kind == DataTypeKind.StringChar || MatchingDataType.Kind == DataTypeKind.StringWide) TheSymbol.StringLength = MatchingDataType.StringLength;
				}
				else
				{
					TheSymbol = new Symbol(_AssociatedLink, GroupOwner, MatchingDataType.CorrespondingLoadedType, SymbolName);
				}
			}
			else
			{
				TheSymbol = new Symbol(_AssociatedLink, GroupOwner, DataTypeKind.Ptr, SymbolName);
				// In the Ptr fallback, the raw type attribute is kept as the visible type name.
				TheSymbol.UserVisibleTypeName = DataTypeName;
			}
			// An access value that is not recognised becomes AccessMode.None.
			TheSymbol.Access = ResolveAccess(TheNode.Attributes["access"].Value);

			// link it directly with the symbol address
			TheSymbol.SymbolAddress.IsLocated = false;
			// The full address is the group prefix plus the symbol name, for example
			// "App.Motion.Speed".
			TheSymbol.SymbolAddress.UnlocatedAddress.Name = AddressRootPath + TheSymbol.Name;

			if (MatchingDataType != null && MatchingDataType.AsRange)
			{
				MultiLanguageString MiniComment = null; MultiLanguageString MaxiComment = null;
				SimpleRange MyRange = new SimpleRange(typeof(SimpleRange), TheSymbol.Limits, RangeSetType.Allowed, 1, null, MatchingDataType.MinRange, MiniComment, MatchingDataType.MaxRange, MaxiComment);
				TheSymbol.Limits.Add(MyRange);
			}

			XmlNode TheComment = TheNode["Comment"];
			// InnerXml keeps any markup found inside the comment element.
			if (TheComment != null) TheSymbol.Comment.AddString(TheComment.InnerXml, _Language);

			if (TheSymbol.ManageSubElements)
			{
				// The call passes false because a root symbol is never reached through
				// indirection; the addresses of sub-elements are derived from the address set just
				// above.
				UpdateSubSymbolAddress(TheSymbol, false);
			}

		}
		//######################################################################################################################################
		private void UpdateSubSymbolAddress(SymbolBase TheSymbolBase, bool SymbolDataTypeAsPointer)
		{
			// Might not be the optimal way to do so because it implies preceding ".", must see how IO elevator deal with that
			bool CurrentSymbolDataTypeAsPointer = false;
			// Array sub-symbols share their parent's address unchanged. Field sub-symbols append
			// "." and the field name, so "App.Axis" with field "Pos" becomes "App.Axis.Pos".
			foreach (SubSymbol Sub in TheSymbolBase.SubSymbols)
			{
				Sub.SymbolAddress.IsLocated = false;
				if (Sub is ArraySubSymbol)
				{
					Sub.SymbolAddress.UnlocatedAddress.Name = TheSymbolBase.SymbolAddress.UnlocatedAddress.Name;
					// Array elements take their indirect mode from the flag given by the caller.
					if (SymbolDataTypeAsPointer) Sub.SymbolAddress.Indirect = IndirectAccessMode.IndirectBeginsDirect;
					else Sub.SymbolAddress.Indirect = IndirectAccessMode.NoIndirectAccess;
				}
				else
				{
					Sub.SymbolAddress.UnlocatedAddress.Name = TheSymbolBase.SymbolAddress.UnlocatedAddress.Name + "." + Sub.Name;
					// A field sub-symbol copies the indirect mode of the field definition it comes
					// from.
					Sub.SymbolAddress.Indirect = (Sub as FieldSubSymbol).AttachedToField.Address.Indirect;
					// Only field entries change this flag. An array entry therefore passes on the
					// value set by the last field before it, or false if there was none.
					CurrentSymbolDataTypeAsPointer = (Sub.SymbolAddress.Indirect == IndirectAccessMode.IndirectBeginsDirect);
				}

				if (Sub.ManageSubElements)
				{
					// The recursion goes as deep as the nesting of the symbol's type.
					UpdateSubSymbolAddress(Sub, CurrentSymbolDataTypeAsPointer);
				}
			}
		}

		//######################################################################################################################################
		//######################################################################################################################################
		//######################################################################################################################################
		public Module()
		{
			// The value of this property is used to check that no conversion will fail if a loaded file with a certain version convert it to another. If we require it any missing intermediate version / action will be automatically searched for and inserted which might lead to strange result
			_NeedAllIntermediateVersions = true;

			// The value of this property is mostly there for moldule with namespaces or languages being case sensitive. It impact individual symbols as well as the collection of the symbols. Do not leave false without understanding what could be the implication
			_EnsureUniqueSymbolNames = false;
			// The value of this property determines if the module checks for non unique data type names. This is not the ultimate purpose of this library is to be sure the name are unique among the types we bring into brick since types are looked for by reference, not by name
			_EnsureUniqueDataTypeNames = true;
		}
		//##############################################################################################################################
		//##############################################################################################################################
		//##############################################################################################################################
		//##############################################################################################################################
		//##############################################################################################################################
		//##############################################################################################################################
		protected override bool OnOpenModuleNameDocument(Stream FromStream, out Object TheSourceDocument)
		{
			// Load throws an XmlException on malformed XML.
			TheSourceDocument = new XmlDocument();
			((XmlDocument)TheSourceDocument).Load(FromStream);

			// The manager must use the document's NameTable, and it replaces any manager kept from
			// an earlier document.
			_NameSpaceManager = new XmlNamespaceManager(((XmlDocument)TheSourceDocument).NameTable);
			_NameSpaceManager.AddNamespace("s", "http://www.3s-software.com/schemas/Symbolconfiguration.xsd");

			// A root element with any other name makes the open fail, although the document and
			// the manager are already assigned.
			return (((XmlDocument)TheSourceDocument).DocumentElement.Name == "Symbolconfiguration");
		}
		//##############################################################################################################################
		protected override void OnDispose()
		{
		}
		//######################################################################################################################################
		protected override void OnClose()
		{
		}
		//######################################################################################################################################
		protected override void OnGetSpecificModulesettings(XmlDocument TheSettings)
		{
		}
		//######################################################################################################################################
		protected override void OnCloseModuleNameDocument(object SourceContent)
		{
			if (_NameSpaceManager != null)
			{
				// After this, any "s:" query fails until another document is opened.
				_NameSpaceManager = null;
			}
		}
		//######################################################################################################################################
		private AccessMode ResolveAccess(string AccessValue)
		{
			// Matching is exact and case-sensitive. Any other text, including an empty string,
			// falls through to None.
			switch (AccessValue)
			{
				case "Read": return AccessMode.Read;
				case "ReadWrite": return AccessMode.ReadWrite;
				case "Write": return AccessMode.Write;
			}
			return AccessMode.None;
		}
		//######################################################################################################################################
		//######################################################################################################################################
		//######################################################################################################################################
		// for update
		//--------------------------------------------------------------------------------------------------------------------------------------
		protected override bool OnPublish(Stream DestinationContent)
		{
			// Reports failure for every call; nothing is written to the stream.
			return false;
		}
		//######################################################################################################################################
		protected override bool UpdateLinkInformation(object TheSourceDocumant)
		{
			// On update the link information is read again from the new document in the same way
			// as on a first load.
			return OnFillLinkInformationInfoFromSource(TheSourceDocumant);
		}
		//######################################################################################################################################
		//######################################################################################################################################
		//######################################################################################################################################
		protected override bool CollectFutureSymbols(Object TheSourceDocument)
		{
			// Only the top-level nodes under the first child of NodeList are recorded.
			// UpdateSymbols later walks each one again.
			XmlNode TheSource = ((XmlDocument)TheSourceDocument).DocumentElement;
			XmlNode List = TheSource["NodeList"];
			if (List == null) return true;
			if (List.ChildNodes.Count == 0) return true;
			List = List.ChildNodes[0];
			string AddressRootPath = List.Attributes["name"].Value + ".";

			foreach (XmlNode TheBaseNode in List.SelectNodes("s:Node", _NameSpaceManager))
			{
				FutureSymbol TheEntry = new FutureSymbol();
				TheEntry.SourceLocation = TheBaseNode;
				TheEntry.AddressPath = AddressRootPath;
				TheEntry.ResolvingKey = TheBaseNode.Attributes["name"].Value;
				// Keys are the node names, so two top-level nodes with the same name make Add
				// throw an ArgumentException.
				_FutureSymbols.Add(TheEntry.ResolvingKey, TheEntry);
			}

			return true;
		}
		//######################################################################################################################################
		protected override bool UpdateDataTypes(object SourceContent)
		{
			// We process them in the order they appear in the list. This will change from one format to another. If some are processed by reference we must handle that
			bool ExecutionSucceeded = true;
			foreach (SourceDataTypeElement TheEntry in _DataTypesToProcess.Values)
			{
				// &= keeps the result false once any entry fails, while still processing the rest.
				if (!TheEntry.Processed) ExecutionSucceeded &= UpdateSourceDataType(TheEntry);
			}

			return ExecutionSucceeded;
		}
		//######################################################################################################################################
		private bool UpdateSourceDataType(SourceDataTypeElement TheDataType)
		{
			bool ExecutionSucceeded = true;
			// In update mode, pointer entries are marked done, unlike in load mode.
			if (TheDataType.IsPointer) TheDataType.Processed = true;
			else
			{
				ExistingDataType TheUpdated;
				// Types are matched by ID, which is the name attribute of the new document.
				if (_ExistingDataTypes.TryGetValue(TheDataType.ID, out TheUpdated)) // try to find the matching existing data type
				{
					switch (TheDataType.Kind)
					{
						case DataTypeKind.Undefined_Structure: UpdateStructure(TheDataType, TheUpdated); break;
						case DataTypeKind.Structure: UpdateStructure(TheDataType, TheUpdated); break;
						case DataTypeKind.Undefined_Array: UpdateArray(TheDataType, TheUpdated); break;
						case DataTypeKind.Undefined_Enumeration: UpdateEnnumeration(TheDataType, TheUpdated); break;
						// Kinds without an update routine, including NamedBasicType, are only
						// marked done.
						default: TheDataType.Processed = true; break; // we have nothing to do
					}
				}
				else // if there isn't, read it
				{
					// A type with no earlier counterpart is read exactly as it would be on a first
					// load.
					switch (TheDataType.Kind)
					{
						case DataTypeKind.Undefined_Structure: ReadStructure(TheDataType); break;
						case DataTypeKind.Structure: ReadStructure(TheDataType); break;
						case DataTypeKind.Undefined_Array: ReadArray(TheDataType); break;
						case DataTypeKind.Undefined_Enumeration: ReadEnumeration(TheDataType); break;
						default: TheDataType.Processed = true; break; // we have nothing to do
					}
				}
			}
			return ExecutionSucceeded;
		}
		//######################################################################################################################################
		private void UpdateStructure(SourceDataTypeElement TheNewDataType, ExistingDataType TheExistingDataType)
		{
			// When the stored kind differs, the existing type object is replaced by one of the
			// structure kind, and the holder is pointed at the new object.
			if (TheNewDataType.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind)) TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Undefined_Structure) as StructureDataType;

			StructureDataType StructDataType = TheExistingDataType.TheDataType as StructureDataType;
			// Processed and CorrespondingLoadedType are both set before the fields are updated, so
			// a field type that leads back to this structure resolves to it without recursing.
			TheNewDataType.Processed = true;
			TheNewDataType.CorrespondingLoadedType = StructDataType;
			// Marks the existing type as still present in the new document.
			TheExistingDataType.HasBeenUpdated = true;
			UpdateFieldList(TheNewDataType.SourceLocation, "s:UserDefElement", StructDataType.Fields, FieldListDirection.Undefined, StructDataType);
		}
		//######################################################################################################################################
		private void UpdateFieldList(XmlNode TheNode, string TheXpath, FieldList Fields, FieldListDirection ForSpecificDirection, DataTypeBase TheParent)
		{
			FieldSettingList FieldSettings = new FieldSettingList();
			// Order numbers follow document order, so three elements get 0, 1 and 2.
			uint FieldOrder = 0;
			foreach (XmlNode TheField in TheNode.SelectNodes(TheXpath, _NameSpaceManager))
			{
				{
					FieldSetting TheSetting = new FieldSetting();
					TheSetting.FutureFieldInfo = TheField;
					TheSetting.ID = TheField.Attributes["iecname"].Value;
					TheSetting.Order = FieldOrder;
					FieldOrder++;
					// Existing fields are matched by name, and a new name gets a null
					// ExistingField.
					TheSetting.ExistingField = Fields.FindFieldByName(TheSetting.ID);
					FieldSettings.Add(TheSetting);
				}
			}

			// delete all fields currently existing but not in new def
			{
				// Fields that are missing from the new definition are collected first and removed
				// afterwards, so the list is not changed while it is being enumerated.
				System.Collections.ArrayList ToRemove = new System.Collections.ArrayList();
				foreach(Field ExistingField in Fields)
				{
					if(!FieldSettings.AFieldExistWithID(ExistingField.Name))
						ToRemove.Add(ExistingField);
				}
				foreach(Field ExistingField in ToRemove)
				{
					Fields.Remove(ExistingField);
				}
			}

			// If SortAndCheck fails, every field is removed and none is rebuilt, leaving the
			// structure empty.
			if (!FieldSettings.SortAndCheck())
			{
				Fields.Clear();
			}
			else
			{
				foreach (FieldSetting FieldInfo in FieldSettings)
				{
					Field ActualField = FieldInfo.ExistingField;
					string FieldName = FieldInfo.ID;

					if (ActualField == null)
					{
						// A new field gets an ID that is not yet in use, based on the parent ID
						// followed by "_F".
						ActualField = new Field(Fields, FieldInfo.Order, Field.GetUnusedID(_AssociatedLink, TheParent.ID + "_F"), FieldName);
					}
					else
					{
						// A matched field keeps its identity and only takes its new position.
						ActualField.FieldOrder = FieldInfo.Order;
					}

					// The field type is resolved and applied exactly as in ReadStructure.
					SourceDataTypeElement MatchingDataType = ResolveDataType(FieldInfo.FutureFieldInfo.Attributes["type"].Value);
					if (MatchingDataType != null)
					{
						if ((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype)
						{
							ActualField.FieldTypeKind = MatchingDataType.Kind;
							if (MatchingDataType.Kind == DataTypeKind.StringChar || MatchingDataType.Kind == DataTypeKind.StringWide) ActualField.StringLength = MatchingDataType.StringLength;
							ActualField.UserVisibleTypeName = MatchingDataType.UserName;
						}
						else
						{
							ActualField.AttachedType = MatchingDataType.CorrespondingLoadedType;
						}
					}
					else
					{
						ActualField.FieldTypeKind = DataTypeKind.Ptr;
					}

					// for the moment there is no address in the field DKT
					ActualField.Address.IsLocated = false;
					ActualField.Address.UnlocatedAddress.Name = "." + ActualField.Name;

					if (MatchingDataType != null && MatchingDataType.AsRange)
					{
						MultiLanguageString MiniComment = null; MultiLanguageString MaxiComment = null;
						// An existing first limit is taken to be a SimpleRange and has its bounds
						// overwritten; otherwise a new range is added.
						if (ActualField.Limits.Count == 0)
						{
							SimpleRange MyRange = new SimpleRange(typeof(SimpleRange), ActualField.Limits, RangeSetType.Allowed, 1, null, MatchingDataType.MinRange, MiniComment, MatchingDataType.MaxRange, MaxiComment);
							ActualField.Limits.Add(MyRange);
						}
						else
						{
							SimpleRange MyRange = ActualField.Limits[0] as SimpleRange;
							MyRange.SetBothLowerAndUpperValues(MatchingDataType.MinRange, MatchingDataType.MaxRange);
						}
					}
					else
					{
						// A field whose type is not a subrange loses any limits it had.
						if (ActualField.Limits != null) ActualField.Limits.Clear();
					}
				}
			}
		}
		//######################################################################################################################################
		private void UpdateArray(SourceDataTypeElement TheNewDataType, ExistingDataType TheExistingDataType)
		{
			// As in UpdateStructure, an existing type of another kind is first replaced by one of
			// the array kind.
			if (TheNewDataType.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind)) TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Undefined_Array) as ArrayDataType;

			ArrayDataType ArrayDataType = TheExistingDataType.TheDataType as ArrayDataType;

			// The element type is resolved again from basetype, with the same three outcomes as in
			// ReadArray.
			SourceDataTypeElement MatchingDataType = ResolveDataType(TheNewDataType.SourceLocation.Attributes["basetype"].Value);
			if (MatchingDataType != null)
			{
				if ((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype)
				{
					ArrayDataType.DimensionTypeKind = MatchingDataType.Kind;
					if (MatchingDataType.Kind == DataTypeKind.StringChar || MatchingDataType.Kind == DataTypeKind.StringWide) ArrayDataType.StringLength = MatchingDataType.StringLength;
					ArrayDataType.UserVisibleTypeName = MatchingDataType.UserName;
				}
				else
				{
					ArrayDataType.DimensionAttachedType = MatchingDataType.CorrespondingLoadedType;
				}
			}
			else
			{
				ArrayDataType.DimensionTypeKind = DataTypeKind.Ptr;
			}

			ArrayDataType.IsBlockMode = true; // impose fixed 0 and 1 for all actual possibilities of the datatype

			// Unlike UpdateStructure, Processed is set only after the element type has been
			// resolved.
			TheNewDataType.Processed = true;
			TheNewDataType.CorrespondingLoadedType = ArrayDataType;
			TheExistingDataType.HasBeenUpdated = true;
		}
		//######################################################################################################################################
		private void UpdateEnnumeration(SourceDataTypeElement TheNewDataType, ExistingDataType TheExistingDataType)
		{
			if (TheNewDataType.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind)) TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Undefined_Enumeration) as EnumerationDataType;

			EnumerationDataType EnumDataType = TheExistingDataType.TheDataType as EnumerationDataType;
			// The base kind is reset to DINT, as on a first load.
			EnumDataType.BaseOfType = DataTypeKind.DINT;

			TheNewDataType.Processed = true;
			TheNewDataType.CorrespondingLoadedType = EnumDataType;
			TheExistingDataType.HasBeenUpdated = true;
		}
		//######################################################################################################################################
		private void UpdateNamedBasicType(SourceDataTypeElement TheNewDataType, ExistingDataType TheExistingDataType)
		{
			if (TheNewDataType.Kind != DataTypeBase.ConvertAsDataTypeKind(TheExistingDataType.TheDataType.Kind)) TheExistingDataType.TheDataType = TheExistingDataType.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Undefined_Enumeration) as EnumerationDataType;

			NamedBasicDataType NamedDataType = TheExistingDataType.TheDataType as NamedBasicDataType;

			string TypeInformation = TheNewDataType.SourceLocation.Attributes["iecname"].Value; // USINT(999..1000)
			// Only the type name is parsed here, so '(' must be present. The range bounds are
			// taken from the entry's stored MinRange and MaxRange.
			int Pos = TypeInformation.IndexOf('('); string JustTheType = TypeInformation.Substring(0, Pos).Trim(); // just the basic type, here "USINT"
			NamedDataType.UserVisibleTypeName = JustTheType;
			// An entry of Undefined kind is overridden as Ptr and gets no range.
			if (TheNewDataType.Kind != DataTypeKind.Undefined)
			{
				NamedDataType.OverridenType = TheNewDataType.Kind;
				SimpleRange MyRange = new SimpleRange(typeof(SimpleRange), NamedDataType.Limits, RangeSetType.Allowed, 1, null, TheNewDataType.MinRange, null, TheNewDataType.MaxRange, null);
			}
			else NamedDataType.OverridenType = DataTypeKind.Ptr;

			TheNewDataType.Processed = true;
			TheNewDataType.CorrespondingLoadedType = NamedDataType;
		}
		//######################################################################################################################################
		protected override bool UpdateSymbols(object SourceContent)
		{
			bool ExecutionSucceeded = true;

			foreach (FutureSymbol TheEntry in _FutureSymbols.Values)
			{
				// Each recorded top-level node is walked again from the root, starting with no
				// owner group.
				ExecutionSucceeded &= UpdateANode(TheEntry.SourceLocation, /*DestinationGroup*/null, TheEntry.AddressPath);
			}

			return ExecutionSucceeded;
		}
		//######################################################################################################################################
		private bool UpdateANode(XmlNode TheBaseNode, SymbolsGroup GroupOwner, string AddressRootPath)
		{
			XmlAttribute TypeInfo = TheBaseNode.Attributes["type"];
			if (TypeInfo == null)
			{
				string GroupName0 = TheBaseNode.Attributes["name"].Value;
				// The lookup key is the owner's FullName joined to the node name, for example
				// "Drive" and "Axis" give "Drive.Axis". The address prefix further down uses only
				// the short name.
				string GroupName = GroupName0; if(GroupOwner!=null) GroupName = GroupOwner.FullName + "." + GroupName;
				ExistingSymbol ExSym;
				if(!_ExistingSymbols.TryGetValue(GroupName, out ExSym))
				{
					// A group that did not exist before is loaded as new under the same owner.
					LoadANode(TheBaseNode, GroupOwner, AddressRootPath);
				}
				else
				{
					SymbolsGroup MatchingSymbGroup = ExSym.TheSymbol as SymbolsGroup;
					if(MatchingSymbGroup == null)
					{
						// A symbol of the same full name that is not a group cannot be updated. An
						// error is reported and false is returned.
						ManageReadInteruptedOnReadError("Can't update " + ExSym.TheSymbol.Name, ErrorCodes.DataTypeMismatch, DataExchangeErrorCode.DataTypeMismatch);
						return false;
					}
					// Marks the group as still present in the new document before its children are
					// walked.
					ExSym.HasBeenUpdated = true;
					foreach(XmlNode ASubNode in TheBaseNode.SelectNodes("s:Node", _NameSpaceManager))
						UpdateANode(ASubNode, MatchingSymbGroup, AddressRootPath + GroupName0 + ".");
				}
			}
			else
			{
				UpdateASymbol(TheBaseNode, GroupOwner, AddressRootPath);
			}
			return true;
		}

		//######################################################################################################################################
		private void UpdateASymbol(XmlNode TheNode, SymbolsGroup GroupOwner, string AddressRootPath)
		{
			ExistingSymbol ExSym;
			string SymbolName0 = TheNode.Attributes["name"].Value;
			// Symbols are keyed in the same way as groups, and a symbol not found is loaded as
			// new.
			string SymbolName = SymbolName0; if(GroupOwner!=null) SymbolName = GroupOwner.FullName + "." + SymbolName;
			if(!_ExistingSymbols.TryGetValue(SymbolName, out ExSym))
			{
				LoadASymbol(TheNode, GroupOwner, AddressRootPath);
				return;
			}
			// Marks the symbol as still present in the new document.
			ExSym.HasBeenUpdated = true;
			string DataTypeName = TheNode.Attributes["type"].Value;
			SourceDataTypeElement MatchingDataType = ResolveDataType(DataTypeName);

			// The existing entry found under this name is used as a Symbol.
			Symbol TheSymbol = ExSym.TheSymbol as Symbol;
			if (MatchingDataType != null && (((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype) || (MatchingDataType.CorrespondingLoadedType != null)))
			{
				if ((int)MatchingDataType.Kind <= (int)DataTypeKind.LastDatatype)
				{
					// A basic type sets the kind, the visible name and, for strings, the length on
					// the existing symbol.
					TheSymbol.SymbolTypeKind = MatchingDataType.Kind;
					TheSymbol.UserVisibleTypeName = MatchingDataType.UserName;
					if (MatchingDataType.Kind == DataTypeKind.StringChar || MatchingDataType.Kind == DataTypeKind.StringWide) TheSymbol.StringLength = MatchingDataType.StringLength;
				}
				else
				{
					// A complex type attaches the loaded type object, which may be the existing
					// object updated in place.
					TheSymbol.AttachedType = MatchingDataType.CorrespondingLoadedType;
				}
			}
			else
			{
				// As in LoadASymbol, an unresolved type becomes Ptr and keeps the raw type name.
				TheSymbol.SymbolTypeKind = DataTypeKind.Ptr;
				TheSymbol.UserVisibleTypeName = DataTypeName;
			}
			TheSymbol.Access = ResolveAccess(TheNode.Attributes["access"].Value);

			// link it directly with the symbol address
			TheSymbol.SymbolAddress.IsLocated = false;
			TheSymbol.SymbolAddress.UnlocatedAddress.Name = AddressRootPath + TheSymbol.Name;

			if (MatchingDataType != null && MatchingDataType.AsRange)
			{
				MultiLanguageString MiniComment = null; MultiLanguageString MaxiComment = null;
				// Range handling is the same as for fields: the first limit is reused if there is
				// one, otherwise a new range is added.
				if (TheSymbol.Limits.Count == 0)
				{
					SimpleRange MyRange = new SimpleRange(typeof(SimpleRange), TheSymbol.Limits, RangeSetType.Allowed, 1, null, MatchingDataType.MinRange, MiniComment, MatchingDataType.MaxRange, MaxiComment);
					TheSymbol.Limits.Add(MyRange);
				}
				else
				{
					SimpleRange MyRange = TheSymbol.Limits[0] as SimpleRange;
					MyRange.SetBothLowerAndUpperValues(MatchingDataType.MinRange, MatchingDataType.MaxRange);
				}
			}
			else
			{
				// A symbol whose type is no longer a subrange loses its limits.
				if (TheSymbol.Limits != null) TheSymbol.Limits.Clear();
			}

			XmlNode TheComment = TheNode["Comment"];
			// The comment is replaced by the text in the module's language. If the comment element
			// is gone from the document, every stored comment text is deleted.
			if (TheComment != null) TheSymbol.Comment.SetMonolanguageString(TheComment.InnerXml, _Language);
			else TheSymbol.Comment.DeleteAll();

			if (TheSymbol.ManageSubElements)
			{
				// Sub-element addresses are worked out again because the symbol's type or address
				// may have changed.
				UpdateSubSymbolAddress(TheSymbol, false);
			}

		}
	}
}
