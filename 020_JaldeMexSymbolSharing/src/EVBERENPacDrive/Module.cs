/*
 * Imports an XML symbol table into the associated link as data types, symbol groups and symbols,
 * and on a re-import reconciles that table with the types and symbols that already exist.
 * OnOpenDocument parses and accepts the stream, and link information comes from the header.
 * CollectSourceDataTypes then indexes every type node by TypeId in _DataTypesToProcess, and every
 * later step shares that index. Types are loaded or updated from the index, and fields and symbols
 * resolve their Type attribute through it, loading any unprocessed type on demand, so XML order
 * does not matter. The update path runs CollectFutureSymbols, UpdateDataTypes and UpdateSymbols,
 * matching by name against _ExistingDataTypes and _ExistingSymbols and falling back to the load
 * methods for anything new.
 */
using JaldeMex.SymbolSharing.Logging;
using JaldeMex.SymbolSharing.Utility;
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace JaldeMex.SymbolSharing.EVBERENPacDrive
{
	public partial class Module : ModuleCommonBase
	{
		/// <summary>
		/// Sets the base-class options for this module: all intermediate versions are needed, data
		/// type names are made unique and symbol names are not.
		/// </summary>
		public Module() : base()
		{
			_NeedAllIntermediateVersions = true;
			_EnsureUniqueSymbolNames = false;
			_EnsureUniqueDataTypeNames = true;
		}

		/// <summary>
		/// Parses the whole stream as XML and accepts it only when the root element has the
		/// expected name; any other root, or any exception while parsing, yields DataError.
		/// </summary>
		protected override SubscribeResult OnOpenDocument(Stream FromStream, out object TheSourceDocument)
		{
			SubscribeResult ReturnValue = SubscribeResult.DataError;
			// The out document is assigned before parsing, so callers get a non-null XmlDocument
			// even when loading fails.
			TheSourceDocument = new XmlDocument();

			try {
				((XmlDocument)TheSourceDocument).Load(FromStream);

				if (((XmlDocument)TheSourceDocument).DocumentElement.Name == "CoDeSysSymbolTable") {
					ReturnValue = SubscribeResult.Success;
				}
			} catch { }

			return ReturnValue;
		}

		protected override void OnDispose() { }

		protected override void OnClose() { }

		protected override void OnGetSpecificModulesettings(XmlDocument TheSettings) { }

		/// <summary>
		/// Maps the symbol's Access attribute string to an access mode; only the two listed values
		/// grant access, and any other string, including an empty one, gives NoAccess.
		/// </summary>
		private AccessMode ResolveAccess(string AccessValue)
		{
			switch (AccessValue)
			{
				case "114":
					return AccessMode.ReadOnly;
				case "98":
					return AccessMode.ReadWrite;
				default:
					return AccessMode.NoAccess;
			}
		}


		/// <summary>
		/// Member kinds a Var element can carry, as produced by FlagsToFieldType from the raw Flags
		/// text.
		/// </summary>
		private enum FieldType
		{
			StructureField = 0,
			FB_In = 1,
			FB_Out = 2,
			FB_Var = 3,
			Pointer = 4,
			Unknown = 5
		}

		/// <summary>
		/// Matches the raw Flags string exactly, without masking, so a value that differs from a
		/// listed one only in higher bits falls to Unknown; "268435715" is therefore listed
		/// separately from "259".
		/// </summary>
		private FieldType FlagsToFieldType(string FlagValue)
		{
			switch (FlagValue)
			{
				case "259":
					{ return FieldType.StructureField; }
				case "256":
					{ return FieldType.FB_Var; }
				case "257":
					{ return FieldType.FB_In; }
				case "258":
					{ return FieldType.FB_Out; }
				case "268435715":
					{ return FieldType.Pointer; }
				default:
					{ return FieldType.Unknown; }
			}
		}

		// Base populate link / symbols metadata methods

		protected override bool OnFillLinkInformationInfoFromSource(Object SourceContent)
		{

			// SymbolHeader and its ProjectId child are required; the ProjectId text becomes the
			// link's ApplicativeID, while the link name comes from the connection and the
			// manufacturer is fixed.
			XmlNode FirstNode = ((XmlDocument)SourceContent).DocumentElement.SelectSingleNode("SymbolHeader");

			// from exisiting connection
			_AssociatedLink.Name = (_ConnectionInfo as EVBERENPacDriveFileConnection).ConnectionLinkName;
			_AssociatedLink.Manufacturer = "EVBEREN";
			
			_AssociatedLink.ApplicativeID = FirstNode.SelectSingleNode("ProjectId").InnerText;

			return true;
		}

		/// <summary>
		/// Indexes each type node under SymbolTypeList by its TypeId attribute without converting
		/// it; conversion happens later in LoadSourceDataTypes or UpdateDataTypes. Simple and
		/// string nodes are flagged IsSimple and named at once, user-defined nodes take their Name
		/// child, while array, pointer and enum entries start without a name and get one only when
		/// loaded.
		/// </summary>
		protected override bool CollectSourceDataTypes(Object SourceContent)
		{
			XmlNode TheDataTypeList = ((XmlDocument)SourceContent).DocumentElement.SelectSingleNode("SymbolTypeList");

			foreach (XmlNode ADataType in TheDataTypeList.SelectNodes("TypeSimple"))
			{
				// A TypeSimple node with empty text is left out of the index, so a Type attribute
				// pointing at it later resolves to Undefined.
				if (!string.IsNullOrEmpty(ADataType.InnerText))
				{
					SourceDataTypeElement NewEntry = new SourceDataTypeElement();
					NewEntry.ID = ADataType.Attributes["TypeId"].Value;
					NewEntry.Name = ADataType.InnerText;
					NewEntry.IsSimple = true;
					NewEntry.SourceLocation = ADataType;

					_DataTypesToProcess.Add(NewEntry.ID, NewEntry);
				}
			}

			foreach (XmlNode ADataType in TheDataTypeList.SelectNodes("TypeString"))
			{
				SourceDataTypeElement NewEntry = new SourceDataTypeElement();
				NewEntry.IsSimple = true;
				// Every string type is named STRING whatever its size; the size is read later in
				// ResolveSympleType.
				NewEntry.Name = "STRING";
				NewEntry.ID = ADataType.Attributes["TypeId"].Value;
				NewEntry.SourceLocation = ADataType;

				_DataTypesToProcess.Add(NewEntry.ID, NewEntry);
			}

			foreach (XmlNode ADataType in TheDataTypeList.SelectNodes("TypeUserdef"))
			{
				SourceDataTypeElement NewEntry = new SourceDataTypeElement();
				NewEntry.ID = ADataType.Attributes["TypeId"].Value;
				NewEntry.Name = ADataType.SelectSingleNode("Name").InnerText;
				NewEntry.SourceLocation = ADataType;

				_DataTypesToProcess.Add(NewEntry.ID, NewEntry);
			}

			foreach (XmlNode ADataType in TheDataTypeList.SelectNodes("TypeArray"))
			{
				SourceDataTypeElement NewEntry = new SourceDataTypeElement();
				NewEntry.ID = ADataType.Attributes["TypeId"].Value;
				NewEntry.SourceLocation = ADataType;

				_DataTypesToProcess.Add(NewEntry.ID, NewEntry);
			}

			foreach (XmlNode ADataType in TheDataTypeList.SelectNodes("TypePointer"))
			{
				SourceDataTypeElement NewEntry = new SourceDataTypeElement();
				NewEntry.ID = ADataType.Attributes["TypeId"].Value;
				NewEntry.SourceLocation = ADataType;
				// IsPointer marks the entry for address handling: fields and symbols of this type
				// get pointer-based indirect addressing.
				NewEntry.IsPointer = true;

				_DataTypesToProcess.Add(NewEntry.ID, NewEntry);
			}

			foreach (XmlNode ADataType in TheDataTypeList.SelectNodes("TypeEnum"))
			{
				SourceDataTypeElement NewEntry = new SourceDataTypeElement();
				NewEntry.ID = ADataType.Attributes["TypeId"].Value;
				NewEntry.SourceLocation = ADataType;

				_DataTypesToProcess.Add(NewEntry.ID, NewEntry);
			}

			return true;
		}

		/// <summary>
		/// Converts each indexed entry not yet processed. Entries can already be processed when
		/// reached, because resolving a field or array element loads its type on demand; the
		/// Processed flag keeps them from being converted twice. One failing entry makes the result
		/// false but does not stop the loop.
		/// </summary>
		protected override bool LoadSourceDataTypes(Object SourceContent)
		{
			bool ReturnValue = true;

			foreach (SourceDataTypeElement AFutureDataType in _DataTypesToProcess.Values)
			{
				if (!AFutureDataType.Processed)
				{
					if (AFutureDataType.IsSimple)
					{
						ReturnValue &= ResolveSympleType(AFutureDataType);
					}
					else
					{
						ReturnValue &= LoadUserDefinedType(AFutureDataType);
					}
				}
			}

			return ReturnValue;
		}


		/// <summary>
		/// Sets the kind of a simple or string entry. A conversion exception leaves the entry
		/// Unknown but still marks it processed and returns true; only a node of another name
		/// returns false and leaves the entry unprocessed.
		/// </summary>
		private bool ResolveSympleType(SourceDataTypeElement TheEntry)
		{
			try
			{
				switch (TheEntry.SourceLocation.Name)
				{
					case "TypeSimple":
						{
							TheEntry.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TheEntry.SourceLocation.InnerText, true);
							break;
						}
					case "TypeString":
						{
							TheEntry.Kind = DataTypeKind.String;
							// The Size attribute counts one more than the usable length: a Size of
							// 81 gives a StringLength of 80. A Size that does not fit a 16-bit
							// integer throws and lands in the catch below.
							TheEntry.StringLength = Convert.ToInt16(TheEntry.SourceLocation.Attributes["Size"].Value) - 1;
							break;
						}
					default:
						{
							return false;
						}
				}
			}
			catch
			{
				TheEntry.Kind = DataTypeKind.Unknown;
			}

			TheEntry.Processed = true;
			return true;
		}


		/// <summary>
		/// Dispatches a non-simple entry by its XML node name and marks it processed when no
		/// exception occurs; a node name not listed is also marked processed, with no loaded type.
		/// </summary>
		private bool LoadUserDefinedType(SourceDataTypeElement TheEntry)
		{
			try
			{
				switch (TheEntry.SourceLocation.Name)
				{
					case "TypeUserdef":
						{
							LoadUserDefType(TheEntry);
							break;
						}
					case "TypeArray":
						{
							LoadArrayType(TheEntry);
							break;
						}
					case "TypePointer":
						{
							LoadPointerType(TheEntry);
							break;
						}
					case "TypeEnum":
						{
							LoadEnumType(TheEntry);
							break;
						}
				}

				TheEntry.Processed = true;
				return true;
			}
			catch (Exception e)
			{
				// Exceptions not recognised as internal or engine ones are rethrown wrapped in
				// UserCodeException; the rest are logged, recorded on the link and raised as an
				// import-cancelling error, and the method returns false.
				if (!IsInternalException(e) && !IsEngineException(e))
				{
					throw new UserCodeException(e);
				}

				string ErrorMessage = "EVBEREN PacDrive DataType '" + TheEntry.Name + "' Read error (" + TheEntry.ID + ").";

				LogHelper.Error(ErrorMessage, e);
				_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.UselessFunctionElement, ErrorMessage);
				RaiseError(ErrorCodes.ImportCanceledBySubscriptionModule, ErrorMessage);
				return false;
			}
		}


		/// <summary>
		/// Chooses between structure and function block: if any Var has a Flags value of exactly
		/// 256, 257 or 258 the type is a function block; otherwise, including when there are no
		/// Vars or no Var has Flags, it is a structure.
		/// </summary>
		private void LoadUserDefType(SourceDataTypeElement TheEntry)
		{
			bool IsStructure = true;

			foreach (XmlNode AMemberDefinition in TheEntry.SourceLocation.SelectNodes("Var"))
			{
				XmlAttribute FlagAttrib = AMemberDefinition.Attributes["Flags"];

				if (FlagAttrib != null)
				{
					if ((FlagAttrib.Value == "256") || (FlagAttrib.Value == "257") || (FlagAttrib.Value == "258"))
					{
						IsStructure = false;
						break;
					}
				}
			}

			if (IsStructure)
			{
				LoadStructureType(TheEntry);
			}
			else
			{
				LoadFunctionBlock(TheEntry);
			}
		}


		/// <summary>
		/// Builds a function block from the Var members, keeping only inputs and outputs.
		/// </summary>
		private void LoadFunctionBlock(SourceDataTypeElement TheEntry)
		{
			FunctionBlockDataType NewType = new FunctionBlockDataType(_AssociatedLink, null, null, TheEntry.Name);
			// Processed and CorrespondingLoadedType are set before the members are read, so a
			// member type that leads back to this entry through ResolveDataTypeFromID finds it
			// processed and gets this type instead of loading it again.
			TheEntry.Processed = true;
			TheEntry.CorrespondingLoadedType = NewType;
			TheEntry.Kind = DataTypeKind.FunctionBlock;

			SourceDataTypeElement FieldTypeEntry = null;
			int FieldIndex = 0;

			foreach (XmlNode AMemberDefinition in TheEntry.SourceLocation.SelectNodes("Var"))
			{
				bool IsInField = true;
				int FlagValue;

				if (int.TryParse(AMemberDefinition.Attributes["Flags"].Value, out FlagValue))
				{
					// Only the low nine bits are compared: 268435715 masked with 0x1FF is 259,
					// which is skipped, while 257 stays 257 (input) and 258 stays 258 (output). A
					// Flags value that does not parse as int bypasses the switch and the member is
					// kept as an input.
					FlagValue = FlagValue & 0x1FF;

					switch (FlagValue)
					{
						case 257:
							{ break; }
						case 258:
							{ IsInField = false; break; }
						default:
							{ continue; }
					}
				}

				Field NewField;

				if (IsInField)
				{
					// Field IDs are the type ID plus _F and a counter that advances only for kept
					// members, so inputs and outputs share one sequence: the first two kept
					// members get _F0 and _F1 whichever list they go to.
					NewField = new Field(NewType.InputFields, NewType.ID + "_F" + FieldIndex.ToString(), AMemberDefinition.InnerText);
					NewField.Access = AccessMode.ReadWrite;
				}
				else
				{
					NewField = new Field(NewType.OutputFields, NewType.ID + "_F" + FieldIndex.ToString(), AMemberDefinition.InnerText);
					NewField.Access = AccessMode.ReadOnly;
				}

				DataTypeBase PotentialAttachedType;
				DataTypeKind PotentialFieldKind;
				int PotentialStrLen;

				// FieldTypeEntry is null when the Type ID is not indexed; PotentialFieldKind is
				// then Undefined and the field becomes Unknown.
				ResolveDataTypeFromID(AMemberDefinition.Attributes["Type"].Value, out PotentialFieldKind, out PotentialAttachedType, out PotentialStrLen, out FieldTypeEntry);

				// Kinds ordered at or below Unknown in the enum are plain kinds stored directly on
				// the field; any higher kind means a complex type that is attached instead.
				if (PotentialFieldKind == DataTypeKind.Undefined)
				{
					NewField.DataTypeKind = DataTypeKind.Unknown;
				}
				else if (PotentialFieldKind <= DataTypeKind.Unknown)
				{
					NewField.DataTypeKind = PotentialFieldKind;

					if ((PotentialFieldKind == DataTypeKind.String) || (PotentialFieldKind == DataTypeKind.WideString))
					{ 
						NewField.StringLength = PotentialStrLen;
					}

					NewField.UserVisibleTypeName = FieldTypeEntry.Name;
				}
				else
				{
					NewField.AttachedType = PotentialAttachedType;

					// The type's own name is shown to users only for imported types.
					if (NewField.AttachedType.Origin == OriginType.Imported)
					{
						NewField.UserVisibleTypeName = FieldTypeEntry.Name;
					}
				}

				// Field addresses are relative, a dot plus the field name, and are joined to the
				// owning symbol's address in UpdateSubSymbolAddress.
				NewField.Address.UnlocatedAddress.Name = "." + NewField.Name;

				if ((FieldTypeEntry != null) && FieldTypeEntry.IsPointer)
				{
					NewField.Address.Indirect = IndirectAccessMode.PointerBasedMode;
				}

				FieldIndex++;
			}
		}


		/// <summary>
		/// Builds a structure from every Var member with no flag filtering, giving each field
		/// OutOfDateAccess and an ID made of the type ID, _F and the member's position.
		/// </summary>
		private void LoadStructureType(SourceDataTypeElement TheEntry)
		{
			StructureDataType NewType = new StructureDataType(_AssociatedLink, null, null, TheEntry.Name);
			TheEntry.Processed = true;
			TheEntry.CorrespondingLoadedType = NewType;
			TheEntry.Kind = DataTypeKind.Structure;

			SourceDataTypeElement FieldTypeEntry = null;
			int FieldIndex = 0;

			foreach (XmlNode AMemberDefinition in TheEntry.SourceLocation.SelectNodes("Var"))
			{
				Field NewField = new Field(NewType.Fields, NewType.ID + "_F" + FieldIndex.ToString(), AMemberDefinition.InnerText);
				NewField.Access = AccessMode.OutOfDateAccess;

				DataTypeBase PotentialAttachedType;
				DataTypeKind PotentialFieldKind;
				int PotentialStrLen;

				ResolveDataTypeFromID(AMemberDefinition.Attributes["Type"].Value, out PotentialFieldKind, out PotentialAttachedType, out PotentialStrLen, out FieldTypeEntry);

				if (PotentialFieldKind == DataTypeKind.Undefined)
				{
					NewField.DataTypeKind = DataTypeKind.Unknown;
				}
				else if (PotentialFieldKind <= DataTypeKind.Unknown)
				{
					NewField.DataTypeKind = PotentialFieldKind;

					if ((PotentialFieldKind == DataTypeKind.String) || (PotentialFieldKind == DataTypeKind.WideString))
					{
						NewField.StringLength = PotentialStrLen;
					}

					NewField.UserVisibleTypeName = FieldTypeEntry.Name;
				}
				else
				{
					NewField.AttachedType = PotentialAttachedType;

					if (NewField.AttachedType.Origin == OriginType.Imported)
					{
						NewField.UserVisibleTypeName = FieldTypeEntry.Name;
					}
				}

				NewField.Address.UnlocatedAddress.Name = "." + NewField.Name;

				if ((FieldTypeEntry != null) && FieldTypeEntry.IsPointer)
				{
					NewField.Address.Indirect = IndirectAccessMode.PointerBasedMode;
				}

				FieldIndex++;
			}
		}

		/// <summary>
		/// Builds an array type from the first BaseType child it recognises, tried in order:
		/// user-defined by name, simple, string, then pointer to simple or string. It returns null
		/// after reporting when the base type matches none of these; a pointer to anything else is
		/// reported but still produces an array of Unknown elements.
		/// </summary>
		private ArrayDataType LoadArrayType(SourceDataTypeElement TheEntry)
		{
			TheEntry.Processed = true;
			TheEntry.Kind = DataTypeKind.Array;
			DataTypeBase PotentialAttachedType = null;
			DataTypeKind PotentialFieldKind = DataTypeKind.Undefined;
			int localStringsLength = 0;
			string TypeNameInArray;

			XmlNode TheAttribute;

			XmlNode SubElement = TheEntry.SourceLocation.SelectSingleNode("BaseType/TypeUserdef");   // Type is user define detect from named element
			if (SubElement != null)
			{
				TheAttribute = SubElement.SelectSingleNode("Name");
				string RefTypeName = TheAttribute.InnerText;
				// Resolving by name loads the element type on demand if it is not processed yet;
				// an unknown name leaves PotentialAttachedType null.
				ResolveDataTypeFromName(RefTypeName, out PotentialAttachedType);
				TypeNameInArray = PotentialAttachedType.Name;
				PotentialFieldKind = DataTypeBase.ConvertAsDataTypeKind(PotentialAttachedType.Kind);
			}
			else
			{
				SubElement = TheEntry.SourceLocation.SelectSingleNode("BaseType/TypeSimple");           // Type is user define detect from IEC61131 Simple type name

				if (SubElement != null)
				{
					TypeNameInArray = SubElement.InnerText;
					PotentialFieldKind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TypeNameInArray, true);
				}

				else
				{
					SubElement = TheEntry.SourceLocation.SelectSingleNode("BaseType/TypeString");       // Type is STRING(xxxx)
					if (SubElement != null)
					{
						int AnStrLen = Convert.ToInt32(SubElement.Attributes["Size"].Value) - 1;        // Number of chars -1 !!!

						// The element display name shows the usable length: a Size of 21 gives
						// String(20).
						TypeNameInArray = "String(" + AnStrLen.ToString() + ")";
						localStringsLength = AnStrLen;
						PotentialFieldKind = DataTypeKind.String;
					}
					else
					{
						SubElement = TheEntry.SourceLocation.SelectSingleNode("BaseType/TypePointer");  //  Type is POINTER  TO ...
						if (SubElement != null)
						{
							XmlNode PointedElement = SubElement.SelectSingleNode("BaseType/TypeSimple");

							if (PointedElement != null)                                                 //   ...BaseType/TypeSimple
							{
								TypeNameInArray = PointedElement.InnerText;
								PotentialFieldKind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TypeNameInArray, true);
							}
							else
							{
								PointedElement = SubElement.SelectSingleNode("BaseType/TypeString");	//   ...BaseType/TypeString     STRING(xxxx)
								if (PointedElement != null)
								{
									int AnStrLen = Convert.ToInt32(PointedElement.Attributes["Size"].Value) - 1;    // Number of chars -1 !!!

									TypeNameInArray = "String(" + AnStrLen.ToString() + ")";
									PotentialFieldKind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(TypeNameInArray, true);
								}
								else
								{
									TypeNameInArray = "?";
									PotentialFieldKind = DataTypeKind.Unknown;

									ManageReadInteruptedOnReadError(TheEntry.ID + " Array of Complex Pointer not supported", ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.CommunicationFailure);
								}
							}
						}

						else
						{
							TypeNameInArray = "?";
							PotentialFieldKind = DataTypeKind.Unknown;

							ManageReadInteruptedOnReadError(TheEntry.ID + " not recognized Array data type", ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.CommunicationFailure);

							return null;
						}
					}
				}
			}

			// The array is created unnamed; the entry takes the array's Name only after element
			// type and dimensions are set.
			ArrayDataType ReturnValue = new ArrayDataType(_AssociatedLink, null, null, null);
			TheEntry.CorrespondingLoadedType = ReturnValue;

			// Plain element kinds are stored with their display name and, for strings, their
			// length; complex element kinds attach the resolved type.
			if (PotentialFieldKind <= DataTypeKind.Unknown)
			{
				ReturnValue.DataTypeKind = PotentialFieldKind;
				ReturnValue.ElementUserVisibleTypeName = TypeNameInArray;

				if (PotentialFieldKind == DataTypeKind.String)
				{
					ReturnValue.StringLength = localStringsLength;
				}
			}
			else
			{
				ReturnValue.AttachedType = PotentialAttachedType;
			}

			foreach (XmlNode ARef in TheEntry.SourceLocation.SelectNodes("Dimension"))
			{
				ArrayDimension NewDimension = new ArrayDimension(ReturnValue);
				string LowerStr = ARef.Attributes["Lower"].Value;
				string UpperStr = ARef.Attributes["Upper"].Value;
				// Each Dimension gives bounds inclusive at both ends: Lower 1 and Upper 10 give
				// StartIndex 1 and Size 10, and Lower 0 with Upper 0 gives Size 1. Bounds outside
				// the 16-bit range throw.
				int LowerInt = Convert.ToInt16(LowerStr);
				int UpperInt = Convert.ToInt16(UpperStr);
				NewDimension.StartIndex = LowerInt;
				NewDimension.Size = UpperInt - LowerInt + 1;
			}

			TheEntry.Name = ReturnValue.Name;
			ReturnValue.IsBlockMode = true;
			return ReturnValue;
		}


		/// <summary>
		/// Resolves what a pointer entry points to; the entry keeps IsPointer from indexing, so its
		/// users get pointer-based addressing.
		/// </summary>
		private void LoadPointerType(SourceDataTypeElement TheEntry)
		{
			TheEntry.Processed = true;

			// The string indexer returns the first child element with that name, or null; BaseType
			// itself must be present.
			XmlNode PointedType = TheEntry.SourceLocation["BaseType"];
			XmlNode SubElement = PointedType["TypeSimple"];

			if (SubElement != null)
			{
				// A pointer to a simple type takes that type's kind and name and has no loaded
				// type.
				TheEntry.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(SubElement.InnerText, true);
				TheEntry.Name = SubElement.InnerText;
				return;
			}

			SubElement = PointedType["TypeUserdef"];

			if (SubElement != null)
			{
				SubElement = SubElement["Name"];

				if (SubElement != null)
				{
					ResolveDataTypeFromName(SubElement.InnerText, out TheEntry.CorrespondingLoadedType);
					TheEntry.Kind = DataTypeBase.ConvertAsDataTypeKind(TheEntry.CorrespondingLoadedType.Kind);
					return;
				}
			}
			else
			{
				SubElement = PointedType["TypeString"];

				if (SubElement != null)
				{
					ResolveDataTypeFromName(SubElement.InnerText, out TheEntry.CorrespondingLoadedType);
					TheEntry.Kind = DataTypeKind.String;
					// Here the Size value is used as is, without the one subtracted for plain
					// string types: a Size of 81 gives 80 there but 81 here.
					TheEntry.StringLength = Convert.ToInt16(SubElement.Attributes["Size"].Value);
					return;
				}

				SubElement = PointedType["TypePointer"];

				if (SubElement != null)
				{
					// exists but not readed by OPC Factory
					TheEntry.Kind = DataTypeKind.Unknown;
					TheEntry.IsPointer = true;
					string message = TheEntry.ID + " Pointer of Pointer not supported";
					// Pointer to pointer is logged as information and recorded on the link, but
					// the import is not interrupted, unlike the unsupported case below.
					LogHelper.Info(_ConnectionInfo.IdentifierName + "->" + message);
					_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.CommunicationFailure, message);

					return;
				}

				TheEntry.Kind = DataTypeKind.Unknown;
				ManageReadInteruptedOnReadError(TheEntry.ID + " Pointer definition not supported", ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.CommunicationFailure);
			}
		}


		/// <summary>
		/// Enum entries become named basic types over Int, named from the whole text content of the
		/// TypeEnum node; their values are not read.
		/// </summary>
		private void LoadEnumType(SourceDataTypeElement TheEntry)
		{
			TheEntry.Processed = true;

			string EnumName = TheEntry.SourceLocation.InnerText;

			// Enums are Named real pure machine types !!!
			NamedBasicDataType NewEnumType = new NamedBasicDataType(_AssociatedLink, null, DataTypeKind.Int);
			NewEnumType.Name = EnumName;
			TheEntry.CorrespondingLoadedType = NewEnumType;
			TheEntry.Kind = DataTypeKind.Enumeration;
			TheEntry.Name = EnumName;
		}



		/// <summary>
		/// Loads each Var under SymbolVarList as a symbol; relies on the type index filled by
		/// CollectSourceDataTypes.
		/// </summary>
		protected override bool LoadSourceSymbols(Object SourceContent)
		{
			XmlNode TheSymbolList = ((XmlDocument)SourceContent).DocumentElement.SelectSingleNode("SymbolVarList");

			foreach (XmlNode ASymbol in TheSymbolList.SelectNodes("Var"))
			{
				LoadASymbol(ASymbol);
			}

			return true;
		}


		/// <summary>
		/// Creates one symbol from a Var element. A TopLevelType attribute that differs from Type
		/// marks a nested entry, which is skipped; without the attribute the Var counts as top
		/// level.
		/// </summary>
		private void LoadASymbol(XmlNode ASymbol)
		{
			string SymbolName;
			DataTypeKind SymbolDataTypeSimple = DataTypeKind.Undefined;
			DataTypeBase SymbolDataTypeRef = null;
			string symbolTypeID;
			SourceDataTypeElement symbolDataTypeDef = null;
			int PotentialStringLength = 0;

			XmlAttribute TopLevelTypeAttribute;
			SymbolName = ASymbol.InnerText;
			symbolTypeID = ASymbol.Attributes["Type"].Value;

			bool TopLevelSymbol = true;

			TopLevelTypeAttribute = ASymbol.Attributes["TopLevelType"];
			if (TopLevelTypeAttribute != null)
			{
				if (TopLevelTypeAttribute.Value == symbolTypeID)
				{
					ResolveDataTypeFromID(symbolTypeID, out SymbolDataTypeSimple, out SymbolDataTypeRef, out PotentialStringLength, out symbolDataTypeDef);
				}
				else
				{
					TopLevelSymbol = false;
				}
			}
			else
			{
				ResolveDataTypeFromID(symbolTypeID, out SymbolDataTypeSimple, out SymbolDataTypeRef, out PotentialStringLength, out symbolDataTypeDef);
			}


			if (TopLevelSymbol)
			{
				Symbol NewSymbol;

				// manage the symbolic names of members that are used as Group.VarName

				string FullSymbolicNameForStack = SymbolName;
				SymbolsGroup TheOwnerSymbolsGroup = null;

				// A leading dot marks a symbol with no group: ".Speed" becomes Speed. Otherwise
				// the text before the first dot names the group: "Main.axis.pos" gives group Main
				// and name axis.pos. Such a name must contain a dot, or Substring throws.
				if (SymbolName.StartsWith("."))
				{
					SymbolName = ASymbol.InnerText.Substring(1);
				}
				else
				{
					int DotPosition = SymbolName.IndexOf('.');
					string GroupName = SymbolName.Substring(0, DotPosition);
					SymbolName = SymbolName.Substring(DotPosition + 1);

					TheOwnerSymbolsGroup = _AssociatedLink.GetSymbolsGroupByName(GroupName);

					// A missing group is created and marked imported, so later symbols with the
					// same prefix find it through GetSymbolsGroupByName.
					if (TheOwnerSymbolsGroup == null)
					{
						TheOwnerSymbolsGroup = new SymbolsGroup(_AssociatedLink, null, null, GroupName);
						TheOwnerSymbolsGroup.Origin = OriginType.Imported;
					}
				}


				// Plain kinds below Unknown become basic symbols; Unknown or an unindexed type ID
				// is reported as unsupported and no symbol is made; any other kind attaches the
				// resolved complex type.
				if ((SymbolDataTypeSimple < DataTypeKind.Unknown) && (symbolDataTypeDef != null))
				{
					NewSymbol = new Symbol(_AssociatedLink, TheOwnerSymbolsGroup, SymbolDataTypeSimple, SymbolName);

					if ((SymbolDataTypeSimple == DataTypeKind.String) || (SymbolDataTypeSimple == DataTypeKind.WideString))
					{
						NewSymbol.StringLength = PotentialStringLength;
					}

					NewSymbol.UserVisibleTypeName = GetUserDataTypeFromID(symbolTypeID);
				}
				else
				{
					if ((SymbolDataTypeSimple == DataTypeKind.Unknown) || (symbolDataTypeDef == null))
					{
						string message = "EVBEREN PacDrive : Symbol " + SymbolName + " Definition Not supported";
						LogHelper.Error(message);
						_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.CommunicationFailure, message);
						return;
					}
					else
					{
						NewSymbol = new Symbol(_AssociatedLink, TheOwnerSymbolsGroup, SymbolDataTypeRef, SymbolName);

						if (SymbolDataTypeRef.Origin == OriginType.Imported)
						{
							NewSymbol.UserVisibleTypeName = symbolDataTypeDef.Name;
						}
					}
				}

				// Access comes from the Access attribute, which every top-level Var must carry.
				NewSymbol.Access = ResolveAccess(ASymbol.Attributes["Access"].Value);

				// The address keeps the full source name, including the group prefix or the
				// leading dot.
				NewSymbol.Address.UnlocatedAddress.Name = FullSymbolicNameForStack;

				if (symbolDataTypeDef.IsPointer)
				{
					NewSymbol.Address.Indirect = IndirectAccessMode.PointerBasedMode;
				}

				// Symbols that manage sub-elements get addresses set for their whole sub-symbol
				// tree.
				if (NewSymbol.ManageSubElements)
				{
					UpdateSubSymbolAddress(NewSymbol, SymbolDataTypeSimple, symbolDataTypeDef.IsPointer);
				}
			}
		}


		/// <summary>
		/// Turns a TypeId into either a plain kind with a string length or a loaded complex type,
		/// plus the index entry. Outputs are Undefined, null and 0, with a null entry, when the ID
		/// is not indexed. An unprocessed entry is loaded on demand, through the update path while
		/// _IsInUpdate is set and the load path otherwise, so types may be referenced before they
		/// appear in the XML.
		/// </summary>
		private void ResolveDataTypeFromID(
			string TypeID, 
			out DataTypeKind PotentialFieldKind, 
			out DataTypeBase PotentialAttachedType, 
			out int StringLength, 
			out SourceDataTypeElement TheEntry)
		{
			PotentialFieldKind = DataTypeKind.Undefined;
			PotentialAttachedType = null;
			StringLength = 0;

			if(_DataTypesToProcess.TryGetValue(TypeID, out TheEntry))
			{
				if (TheEntry.Processed)
				{
					if (TheEntry.IsSimple)
					{
						PotentialFieldKind = TheEntry.Kind;
						StringLength = TheEntry.StringLength;
					}
					else if (TheEntry.IsPointer)
					{
						// Pointer entries return both their kind and whatever type they point to,
						// which is null for a pointer to a simple type.
						PotentialAttachedType = TheEntry.CorrespondingLoadedType;
						PotentialFieldKind = TheEntry.Kind;
						StringLength = TheEntry.StringLength;
					}
					else
					{
						try
						{
							PotentialFieldKind = DataTypeBase.ConvertAsDataTypeKind(TheEntry.CorrespondingLoadedType.Kind);
							PotentialAttachedType = TheEntry.CorrespondingLoadedType;
						}
						catch
						{
							// If reading the loaded type's kind throws, for example when no type
							// was loaded, the kind becomes Unknown.
							PotentialFieldKind = DataTypeKind.Unknown;
						}
					}
				}
				else
				{
					if (TheEntry.IsSimple)
					{
						ResolveSympleType(TheEntry);
						PotentialFieldKind = TheEntry.Kind;
						StringLength = TheEntry.StringLength;
					}
					else
					{
						if (_IsInUpdate)
						{
							UpdateADataType(TheEntry);
						}
						else
						{
							LoadUserDefinedType(TheEntry);
						}

						PotentialAttachedType = TheEntry.CorrespondingLoadedType;
						PotentialFieldKind = TheEntry.Kind;
						StringLength = TheEntry.StringLength;
					}
				}
			}
		}

		/// <summary>
		/// Returns the indexed entry's name for a TypeId, or an empty string when the ID is not
		/// indexed.
		/// </summary>
		private string GetUserDataTypeFromID(string LocalType)
		{
			if (_DataTypesToProcess.TryGetValue(LocalType, out SourceDataTypeElement TheMatch))
			{
				return TheMatch.Name;
			}

			return "";
		}

		/// <summary>
		/// Looks up an entry by name with a linear scan where the first match wins; unnamed entries
		/// are skipped, so arrays, pointers and enums are found only after loading has named them.
		/// An unprocessed match is loaded first, and no match leaves the output null.
		/// </summary>
		private void ResolveDataTypeFromName(string TypeName, out DataTypeBase PotentialAttachedType)
		{
			PotentialAttachedType = null;

			foreach (SourceDataTypeElement ADataType in _DataTypesToProcess.Values)
			{
				if (!string.IsNullOrEmpty(ADataType.Name))
				{
					if (ADataType.Name == TypeName)
					{
						if (!ADataType.Processed)
						{
							// Simple entries must already be processed here; meeting an
							// unprocessed one with this name throws.
							if (ADataType.IsSimple)
							{
								throw new InvalidOperationException("A user defined type sounds being simple!!!");
							}

							if (_IsInUpdate)
							{
								UpdateADataType(ADataType);
							}
							else
							{
								LoadUserDefinedType(ADataType);
							}
						}

						PotentialAttachedType = ADataType.CorrespondingLoadedType;
						return;
					}
				}
			}
		}


		/// <summary>
		/// Walks the sub-symbol tree and sets each address from its parent's. Array elements reuse
		/// the parent address and take direct or pointer mode from the flag passed in; field
		/// sub-symbols append a dot and their name, so Main.s plus x gives Main.s.x, and copy the
		/// indirect mode of the field they come from.
		/// </summary>
		private void UpdateSubSymbolAddress(SymbolBase TheSymbolBase, DataTypeKind AsKind, bool SymbolDataTypeAsPointer)
		{
			bool IsPointer = false;

			foreach (SubSymbol ASubsymbol in TheSymbolBase.SubSymbols)
			{
				if (AsKind == DataTypeKind.Array)
				{
					ASubsymbol.Address.UnlocatedAddress.Name = TheSymbolBase.Address.UnlocatedAddress.Name;

					if (SymbolDataTypeAsPointer)
					{
						ASubsymbol.Address.Indirect = IndirectAccessMode.PointerBasedMode;
					}
					else
					{ 
						ASubsymbol.Address.Indirect = IndirectAccessMode.DirectMode;
					}
				}
				else
				{
					ASubsymbol.Address.UnlocatedAddress.Name = TheSymbolBase.Address.UnlocatedAddress.Name + "." + ASubsymbol.Name;
					ASubsymbol.Address.Indirect = (ASubsymbol as FieldSubSymbol).AttachedToField.Address.Indirect;
					IsPointer = ASubsymbol.Address.Indirect == IndirectAccessMode.PointerBasedMode;
				}

				// Recursion passes the sub-symbol's own kind, so nested arrays and structures are
				// handled at every depth.
				if (ASubsymbol.ManageSubElements)
				{
					UpdateSubSymbolAddress(ASubsymbol, ASubsymbol.DataTypeKind, IsPointer);
				}
			}
		}


		/// <summary>
		/// Writes nothing and reports failure for any stream.
		/// </summary>
		protected override bool OnPublish(Stream DestinationContent)
		{
			return false;
		}



		// Required stuff for incremental modification capacity



		// minimale metad data updated

		protected override bool UpdateLinkInformation(Object TheSourceDocumant)
		{
			// Link information is re-read the same way as on first import.
			return OnFillLinkInformationInfoFromSource(TheSourceDocumant);
		}


		/// <summary>
		/// Records each top-level Var under a key built from its source name, so UpdateSymbols can
		/// match it with existing symbols; the same top-level filter as LoadASymbol applies.
		/// </summary>
		protected override bool CollectFutureSymbols(object TheSourceDocument)
		{
			XmlAttribute TopLevelTypeAttribute;
			string NameOfTheSymbol;
			string SymetricFutureSymbolTypeID;
			bool TopLevelSymbol = true;

			XmlNode TheSymbolList = ((XmlDocument)TheSourceDocument).DocumentElement.SelectSingleNode("SymbolVarList");

			foreach (XmlNode ASymbol in TheSymbolList.SelectNodes("Var"))
			{
				TopLevelSymbol = true;
				SymetricFutureSymbolTypeID = ASymbol.Attributes["Type"].Value;

				TopLevelTypeAttribute = ASymbol.Attributes["TopLevelType"];
				if (TopLevelTypeAttribute != null)
				{
					TopLevelSymbol = (TopLevelTypeAttribute.Value == SymetricFutureSymbolTypeID);
				}

				if (TopLevelSymbol)
				{
					NameOfTheSymbol = ASymbol.InnerText;

					// The key for a leading-dot name drops the dot, while a grouped name keeps its
					// group prefix: ".Speed" gives Speed and "Main.axis.pos" stays as it is.
					string FullSymbolicNameForStack;

					if (NameOfTheSymbol.StartsWith("."))
					{
						NameOfTheSymbol = ASymbol.InnerText.Substring(1);
						FullSymbolicNameForStack = NameOfTheSymbol;
					}
					else
					{
						FullSymbolicNameForStack = NameOfTheSymbol;
						int DotPosition = NameOfTheSymbol.IndexOf('.');
						string GroupName = NameOfTheSymbol.Substring(0, DotPosition);
						NameOfTheSymbol = NameOfTheSymbol.Substring(DotPosition + 1);
					}

					FutureSymbol NewKey = new FutureSymbol();
					NewKey.ResolvingKey = FullSymbolicNameForStack;
					NewKey.SymbolName = NameOfTheSymbol;
					NewKey.TheSymbolDefinition = ASymbol;

					try
					{
						// If Add throws, that Var is left out and the loop continues with the next
						// one.
						_FutureSymbols.Add(FullSymbolicNameForStack, NewKey);
					}
					catch
					{
						TopLevelSymbol = false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Updates every indexed entry; entries already processed through on-demand resolution
		/// return at once inside UpdateADataType. The method returns true whatever the individual
		/// results are.
		/// </summary>
		protected override bool UpdateDataTypes(Object SourceContent)
		{
			bool ReturnValue = true;

			foreach (SourceDataTypeElement AFutureDataType in _DataTypesToProcess.Values)
			{
				UpdateADataType(AFutureDataType);
			}

			return ReturnValue;
		}

		/// <summary>
		/// Update counterpart of the load dispatch: processed entries return true, simple ones go
		/// through ResolveSympleType, the others are chosen by node name, and an unlisted node name
		/// returns false.
		/// </summary>
		private bool UpdateADataType(SourceDataTypeElement AFutureDataType)
		{
			if (AFutureDataType.Processed)
			{
				return true;
			}

			if (AFutureDataType.IsSimple)
			{
				return ResolveSympleType(AFutureDataType);
			}

			switch (AFutureDataType.SourceLocation.Name)
			{
				case "TypeUserdef":
					{
						return UpdateTypeUserDefEntry(AFutureDataType);
					}
				case "TypeArray":
					{
						return UpdateTypeArrayEntry(AFutureDataType);
					}
				case "TypePointer":
					{
						return UpdateTypePointerEntry(AFutureDataType);
					}
				case "TypeEnum":
					{
						return UpdateTypeEnumEntry(AFutureDataType);
					}
			}

			return false;
		}

		/// <summary>
		/// Matches a user-defined entry against an existing type by name. When found, the same flag
		/// rule as LoadUserDefType picks structure or function block, the existing type is replaced
		/// by one of the other kind if needed, its fields are reconciled and it is marked updated.
		/// When not found the type is loaded as new and the result stays false.
		/// </summary>
		private bool UpdateTypeUserDefEntry(SourceDataTypeElement AFutureDataType)
		{
			bool ReturnValue = false;

			if (_ExistingDataTypes.TryGetValue(AFutureDataType.Name, out ExistingDataType TheEntry))
			{
				bool IsStructure = true;

				foreach (XmlNode AMemberDefinition in AFutureDataType.SourceLocation.SelectNodes("Var"))
				{
					XmlAttribute FlagAttrib = AMemberDefinition.Attributes["Flags"];

					if (FlagAttrib != null)
					{
						if ((FlagAttrib.Value == "256") || (FlagAttrib.Value == "257") || (FlagAttrib.Value == "258"))
						{
							IsStructure = false;
							break;
						}
					}
				}

				if (IsStructure)
				{
					if (TheEntry.TheDataType.Kind != ComplexDataTypeKind.Structure)
					{
						// ReplaceThisTypeByNewKind returns the type to use from now on, so it is
						// stored back in the existing entry before the fields are updated.
						TheEntry.TheDataType = TheEntry.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.Structure);
					}

					ReturnValue = UpdateStructureDataType(AFutureDataType, TheEntry);
				}
				else
				{
					if (TheEntry.TheDataType.Kind != ComplexDataTypeKind.FunctionBlock)
					{
						TheEntry.TheDataType = TheEntry.TheDataType.ReplaceThisTypeByNewKind(ComplexDataTypeKind.FunctionBlock);
					}

					ReturnValue = UpdateFunctionBlockDataType(AFutureDataType, TheEntry);
				}

				TheEntry.HasBeenUpdated = true;
			}
			else
			{
				LoadUserDefinedType(AFutureDataType);
			}

			return ReturnValue;
		}

		/// <summary>
		/// Determines the element kind the same way as LoadArrayType, then asks ArrayMatcher for an
		/// existing array with the element kind, complex type, string length and dimensions set on
		/// it. Only if none is found is a new array loaded; false means neither gave an array.
		/// </summary>
		private bool UpdateTypeArrayEntry(SourceDataTypeElement AFutureDataType)
		{
			AFutureDataType.Processed = true;
			AFutureDataType.Kind = DataTypeKind.Array;
			DataTypeBase PotentialAttachedType = null;
			DataTypeKind SymbolDataTypeSimple = DataTypeKind.Undefined;
			int PotentialStrLen = 0;

			XmlNode SubElement = AFutureDataType.SourceLocation.SelectSingleNode("BaseType/TypeUserdef");   // Type is user define detect from named element
			if (SubElement != null)
			{
				string RefTypeName = SubElement.SelectSingleNode("Name").InnerText;
				ResolveDataTypeFromName(RefTypeName, out PotentialAttachedType);
				string SymbolDataTypeRefName = PotentialAttachedType.Name;
				SymbolDataTypeSimple = DataTypeBase.ConvertAsDataTypeKind(PotentialAttachedType.Kind);
			}
			else
			{
				SubElement = AFutureDataType.SourceLocation.SelectSingleNode("BaseType/TypeSimple");       // Type is user define detect from IEC61131 Simple type name
				string SymbolDataTypeRefName;

				if (SubElement != null)
				{
					SymbolDataTypeRefName = SubElement.InnerText;
					SymbolDataTypeSimple = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(SymbolDataTypeRefName, true);
				}
				else
				{
					SubElement = AFutureDataType.SourceLocation.SelectSingleNode("BaseType/TypeString");    // Type is STRING(xxxx)
					if (SubElement != null)
					{
						int AnStrLen = Convert.ToInt32(SubElement.Attributes["Size"].Value) - 1;            // Number of chars -1 !!!

						SymbolDataTypeRefName = "String(" + AnStrLen.ToString() + ")";
						PotentialStrLen = AnStrLen;
						SymbolDataTypeSimple = DataTypeKind.String;
					}
					else
					{
						SubElement = AFutureDataType.SourceLocation.SelectSingleNode("BaseType/TypePointer");   // Type is POINTER  TO ...
						if (SubElement != null)
						{
							XmlNode PointedElement = SubElement.SelectSingleNode("BaseType/TypeSimple");

							if (PointedElement != null)                                                 //   ...BaseType/TypeSimple
							{
								SymbolDataTypeRefName = PointedElement.InnerText;
								SymbolDataTypeSimple = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(SymbolDataTypeRefName, true);
							}
							else
							{
								PointedElement = SubElement.SelectSingleNode("BaseType/TypeString");	//   ...BaseType/TypeString     STRING(xxxx)
								if (PointedElement != null)
								{
									int AnStrLen = Convert.ToInt32(PointedElement.Attributes["Size"].Value) - 1;	// Number of chars -1!!!

									SymbolDataTypeRefName = "String(" + AnStrLen.ToString() + ")";
									SymbolDataTypeSimple = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(SymbolDataTypeRefName, true);
								}
								else
								{
									SymbolDataTypeRefName = "?";
									SymbolDataTypeSimple = DataTypeKind.Unknown;
									ManageReadInteruptedOnReadError(AFutureDataType.ID + " Array of Complex Pointer not supported", ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.CommunicationFailure);
								}
							}
						}
						else
						{
							SymbolDataTypeSimple = DataTypeKind.Unknown;
							ManageReadInteruptedOnReadError(AFutureDataType.ID + " not recognized Array data type", ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.CommunicationFailure);
						}
					}
				}
			}


			ArrayMatcher CandidateMatcher = new ArrayMatcher();
			CandidateMatcher.MatchingKind = SymbolDataTypeSimple;
			CandidateMatcher.MatchingComplexType = PotentialAttachedType;
			CandidateMatcher.MatchingStringLength = PotentialStrLen;

			foreach (XmlNode ARef in AFutureDataType.SourceLocation.SelectNodes("Dimension"))
			{
				DimensionDefinition NewDimension = new DimensionDefinition();

				string LowerStr = ARef.Attributes["Lower"].Value;
				string UpperStr = ARef.Attributes["Upper"].Value;

				int LowerInt = Convert.ToInt16(LowerStr);
				int UpperInt = Convert.ToInt16(UpperStr);

				NewDimension.StartIndex = LowerInt;
				// Same inclusive bounds as LoadArrayType: Lower 0 and Upper 9 give StartIndex 0
				// and Size 10.
				NewDimension.Size = UpperInt - LowerInt + 1;
				CandidateMatcher.MatchingDimensions.Add(NewDimension);
			}

			ArrayDataType ReturnValue = CandidateMatcher.FindMatchingArray(_ExistingDataTypes);

			if (ReturnValue == null)
			{
				// LoadArrayType re-reads the base type and reports its own errors; its null result
				// is passed on as false.
				ReturnValue = LoadArrayType(AFutureDataType);

				if (ReturnValue == null)
				{
					return false;
				}
			}

			AFutureDataType.CorrespondingLoadedType = ReturnValue;
			AFutureDataType.Name = ReturnValue.Name;

			return true;
		}

		/// <summary>
		/// Update counterpart of LoadPointerType that also names the entry after the pointed type;
		/// the result is false when a pointed simple type converts to Undefined.
		/// </summary>
		private bool UpdateTypePointerEntry(SourceDataTypeElement AFutureDataType)
		{
			bool ReturnValue = true;

			AFutureDataType.Processed = true;

			XmlNode PointedType = AFutureDataType.SourceLocation["BaseType"];
			XmlNode SubElement = PointedType["TypeSimple"];

			if (SubElement != null)
			{
				AFutureDataType.Kind = Utilities.ConvertIEC61131SimpleDataTypeToBrickDataType(SubElement.InnerText, true);
				AFutureDataType.Name = SubElement.InnerText;
				ReturnValue = AFutureDataType.Kind != DataTypeKind.Undefined;
			}
			else
			{
				SubElement = PointedType["TypeUserdef"];

				if (SubElement != null)
				{
					SubElement = SubElement["Name"];

					if (SubElement != null)
					{
						ResolveDataTypeFromName(SubElement.InnerText, out AFutureDataType.CorrespondingLoadedType);
						AFutureDataType.Kind = DataTypeBase.ConvertAsDataTypeKind(AFutureDataType.CorrespondingLoadedType.Kind);
						AFutureDataType.Name = AFutureDataType.CorrespondingLoadedType.Name;
						ReturnValue = AFutureDataType.CorrespondingLoadedType != null;
					}
				}
				else
				{
					SubElement = PointedType["TypeString"];

					if (SubElement != null)
					{
						AFutureDataType.Kind = DataTypeKind.String;

						string leStringLen = SubElement.Attributes["Size"].Value;

						// Size is used unchanged in both name and length: a Size of 81 gives
						// String(81) and StringLength 81.
						AFutureDataType.Name = "String(" + leStringLen + ")";
						AFutureDataType.StringLength = Convert.ToInt16(leStringLen);
						ReturnValue = true;
					}
					else
					{ 
						AFutureDataType.Name = "?";
						SubElement = PointedType["TypePointer"];

						if (SubElement != null)
						{
							// exists but not readed by OPC Factory
							AFutureDataType.Kind = DataTypeKind.Unknown;
							AFutureDataType.IsPointer = true;
							string message = AFutureDataType.ID + " Pointer of Pointer not supported";
							LogHelper.Info(_ConnectionInfo.IdentifierName + "->" + message);
							_AssociatedLink.AddDataErrorInfo(DataExchangeErrorCode.CommunicationFailure, message);
						}
						else
						{ 
							AFutureDataType.Kind = DataTypeKind.Unknown;
							ManageReadInteruptedOnReadError(AFutureDataType.ID + " Pointer definition not supported", ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.CommunicationFailure);
						}
					}
				}

				SubElement = SubElement?["Name"];

				if (SubElement != null)
				{
					ResolveDataTypeFromName(SubElement.InnerText, out AFutureDataType.CorrespondingLoadedType);
					AFutureDataType.Kind = DataTypeBase.ConvertAsDataTypeKind(AFutureDataType.CorrespondingLoadedType.Kind);
					AFutureDataType.Name = AFutureDataType.CorrespondingLoadedType.Name;
					ReturnValue = AFutureDataType.CorrespondingLoadedType != null;
				}
			}

			return ReturnValue;
		}

		/// <summary>
		/// Reuses an existing type of the same name and marks it updated, or creates a named Int
		/// basic type as LoadEnumType does; either way the entry becomes an Enumeration.
		/// </summary>
		private bool UpdateTypeEnumEntry(SourceDataTypeElement AFutureDataType)
		{
			AFutureDataType.Processed = true;
			string EnumName = AFutureDataType.SourceLocation.InnerText;

			if (!_ExistingDataTypes.TryGetValue(EnumName, out ExistingDataType TheEntry))
			{
				NamedBasicDataType NewEnumType = new NamedBasicDataType(_AssociatedLink, null, DataTypeKind.Int);
				NewEnumType.Name = EnumName;
				AFutureDataType.CorrespondingLoadedType = NewEnumType;
				AFutureDataType.Name = EnumName;
			}
			else
			{
				AFutureDataType.CorrespondingLoadedType = TheEntry.TheDataType;
				TheEntry.HasBeenUpdated = true;
				AFutureDataType.Name = TheEntry.TheDataType.Name;
			}

			AFutureDataType.Kind = DataTypeKind.Enumeration;
			return true;
		}




		/// <summary>
		/// Points the entry at the existing function block and reconciles inputs and outputs in two
		/// passes over the same Var list, each pass keeping only its direction.
		/// UpdateTypeUserDefEntry replaces the type with a FunctionBlock kind before calling this.
		/// </summary>
		private bool UpdateFunctionBlockDataType(SourceDataTypeElement AFutureDataType, ExistingDataType TheExistingDataType)
		{
			AFutureDataType.Processed = true;
			AFutureDataType.CorrespondingLoadedType = TheExistingDataType.TheDataType;
			AFutureDataType.Kind = DataTypeKind.FunctionBlock;
			FunctionBlockDataType ThedataType = TheExistingDataType.TheDataType as FunctionBlockDataType;

			UpdateFieldList(AFutureDataType.SourceLocation, "Var", ThedataType.InputFields, FieldListDirection.Input, ThedataType);
			UpdateFieldList(AFutureDataType.SourceLocation, "Var", ThedataType.OutputFields, FieldListDirection.Output, ThedataType);

			return true;
		}

		/// <summary>
		/// Same as the function block case for a structure, with every Var member kept since the
		/// direction is Undefined.
		/// </summary>
		private bool UpdateStructureDataType(SourceDataTypeElement AFutureDataType, ExistingDataType TheExistingDataType)
		{
			AFutureDataType.Processed = true;
			AFutureDataType.CorrespondingLoadedType = TheExistingDataType.TheDataType;
			AFutureDataType.Kind = DataTypeKind.Structure;
			StructureDataType ThedataType = TheExistingDataType.TheDataType as StructureDataType;

			UpdateFieldList(AFutureDataType.SourceLocation, "Var", ThedataType.Fields, FieldListDirection.Undefined, ThedataType);

			return true;
		}

		/// <summary>
		/// Reconciles an existing field list with the Var members of a node in four steps: collect
		/// the members for this direction, remove fields whose names no longer appear, sort and
		/// check the collected list, then update or create each field and set its type and address.
		/// A failed check clears the whole list, and a member without a Type attribute stops the
		/// update after reporting.
		/// </summary>
		void UpdateFieldList(XmlNode TheNode, string TheXpath, FieldList Fields, FieldListDirection ForSpecificDirection, DataTypeBase TheParent)
		{
			XmlAttribute TypeAttribute;
			SourceDataTypeElement FieldTypeEntry;

			FieldSettingList NewData = new FieldSettingList();
			uint TypeOrder = 0;

			foreach (XmlNode AMemberDefinition in TheNode.SelectNodes(TheXpath))
			{
				// For inputs and outputs the masked Flags pick members: 257 only for Input, 258
				// only for Output, and everything else, including unparsable Flags, is skipped.
				// Other directions keep all members.
				if ((ForSpecificDirection == FieldListDirection.Input) || (ForSpecificDirection == FieldListDirection.Output))
				{
					int FlagValue;

					if (!int.TryParse(AMemberDefinition.Attributes["Flags"].Value, out FlagValue))
					{
						continue;
					}

					FlagValue &= 0x1FF;

					switch (FlagValue)
					{
						case 257:
							{
								if (ForSpecificDirection == FieldListDirection.Output)
								{
									continue;
								}

								break;
							}
						case 258:
							{
								if (ForSpecificDirection == FieldListDirection.Input)
								{
									continue;
								}
								break;
							}
						default:
							{ continue; }
					}
				}

				FieldSetting NewSymbol = new FieldSetting();
				NewSymbol.FutureFieldInfo = AMemberDefinition;
				NewSymbol.ID = AMemberDefinition.InnerText;
				// Order counts only kept members, so it is the position within this list: with an
				// input, an output and an input, the Input pass gives orders 0 and 1.
				NewSymbol.Order = TypeOrder;
				TypeOrder++;

				// Existing fields are matched by name, so a renamed member becomes a new field and
				// the old one is removed below.
				NewSymbol.ExistingField = Fields.FindFieldByName(NewSymbol.ID);

				NewData.Add(NewSymbol);
			}

			// Fields to remove are gathered first and removed afterwards, so the list is not
			// changed while it is being enumerated.
			ArrayList FieldToRemove = new ArrayList();

			foreach (Field TheExistingField in Fields)
			{
				if (!NewData.AFieldExistWithID(TheExistingField.Name))
				{
					// the filed is no more present and must be cleaned up

					FieldToRemove.Add(TheExistingField);
				}
			}

			foreach (Field MemberToRemove in FieldToRemove)
			{
				Fields.Remove(MemberToRemove);
			}


			if (!NewData.SortAndCheck())
			{
				Fields.Clear();
				return;
			}

			foreach (FieldSetting AListItem in NewData)
			{
				Field ExistingField = AListItem.ExistingField;
				string FieldName = AListItem.ID;

				if (ExistingField == null) // New field has to be created
				{
					// New fields get an ID not yet used on the link, built from the parent type ID
					// and _F, and take their order from the collected list.
					ExistingField = new Field(Fields, AListItem.Order, Field.GetUnusedID(_AssociatedLink, TheParent.ID + "_F"), FieldName);
				}
				else
				{
					ExistingField.FieldOrder = AListItem.Order;
				}

				TypeAttribute = AListItem.FutureFieldInfo.Attributes["Type"];

				if (TypeAttribute != null)
				{
					ResolveDataTypeFromID(TypeAttribute.Value, out DataTypeKind PotentialFieldKind, out DataTypeBase PotentialAttachedType, out int PotentialStrLen, out FieldTypeEntry);

					if (PotentialFieldKind == DataTypeKind.Undefined)
					{
						string message = "Field " + ExistingField.FullName + " kind of Data Type not found";
						ManageReadInteruptedOnReadError(message, ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.UnrecognizedDataType);
						// An unresolved type is reported, the field's type and address are left as
						// they were, and processing moves on to the next field.
						continue;
					}
					else if (PotentialFieldKind <= DataTypeKind.Unknown)       // Not a user defined type name
					{
						ExistingField.DataTypeKind = PotentialFieldKind;

						if ((PotentialFieldKind == DataTypeKind.String) || (PotentialFieldKind == DataTypeKind.WideString))
						{
							ExistingField.StringLength = PotentialStrLen;
						}

						ExistingField.UserVisibleTypeName = FieldTypeEntry.Name;
					}
					else
					{
						// Complex types are attached; unlike LoadStructureType, no user-visible
						// type name is set here.
						ExistingField.AttachedType = PotentialAttachedType;
					}
				}
				else
				{
					ExistingField.DataTypeKind = DataTypeKind.Unknown;
					string message = "Failed to load Field " + ExistingField.Name + " At " + XmlUtiliies.GetXPathOfNode(AListItem.FutureFieldInfo) + ", Field typeName missing";
					ManageReadInteruptedOnReadError(message, ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.UnrecognizedDataType);
					return;
				}

				ExistingField.Address.UnlocatedAddress.Name = "." + ExistingField.Name;

				// Unlike the load path, the indirect mode is set in both directions, so a field
				// whose type is no longer a pointer returns to direct mode.
				if (FieldTypeEntry.IsPointer)
				{
					ExistingField.Address.Indirect = IndirectAccessMode.PointerBasedMode;
				}
				else
				{ 
					ExistingField.Address.Indirect = IndirectAccessMode.DirectMode;
				}
			}
		}

		/// <summary>
		/// Existing symbols are matched by the key built in CollectFutureSymbols; unmatched ones
		/// are created as on first import and matched ones are updated in place.
		/// </summary>
		protected override bool UpdateSymbols(Object SourceContent)
		{
			foreach (FutureSymbol AFutureSymbol in _FutureSymbols.Values)
			{
				if (!_ExistingSymbols.TryGetValue(AFutureSymbol.ResolvingKey, out ExistingSymbolListItem TheExistingSymbolListItem))
				{
					LoadASymbol(AFutureSymbol.TheSymbolDefinition);
				}
				else
				{ 
					UpdateASymbol(AFutureSymbol.TheSymbolDefinition, TheExistingSymbolListItem);
				}
			}
			return true;
		}

		/// <summary>
		/// Updates an existing symbol's name, group, type, access and address from its Var; the
		/// type is resolved without a top-level check, since CollectFutureSymbols already applied
		/// that filter.
		/// </summary>
		private void UpdateASymbol(XmlNode ASymbol, ExistingSymbolListItem TheExistingSymbol)
		{
			string SymbolName;
			DataTypeKind SymbolDataTypeKind = DataTypeKind.Undefined;
			DataTypeBase SymbolDataTypeRef = null;
			string symbolTypeID;
			SymbolsGroup TheOwnerSymbolsGroup = null;

			int PotentialStringLength = 0;
			SourceDataTypeElement symbolDataTypeDef = null;

			Symbol TheSymbol = TheExistingSymbol.TheSymbol as Symbol;

			if (TheSymbol == null)
			{
				ManageReadInteruptedOnReadError(TheExistingSymbol.TheSymbol.Name + " can't be updated", ErrorCodes.ImportCanceledBySubscriptionModule, DataExchangeErrorCode.UnsupportItemType);
			}
			SymbolName = ASymbol.InnerText;
			string FullSymbolicNameForStack = SymbolName;

			symbolTypeID = ASymbol.Attributes["Type"].Value;
			ResolveDataTypeFromID(symbolTypeID, out SymbolDataTypeKind, out SymbolDataTypeRef, out PotentialStringLength, out symbolDataTypeDef);

			// manage the symbolic names of members that are used as Group.VarName

			if (SymbolName.StartsWith("."))
			{
				SymbolName = ASymbol.InnerText.Substring(1);
			}
			else
			{
				int DotPosition = SymbolName.IndexOf('.');
				string GroupName = SymbolName.Substring(0, DotPosition);
				SymbolName = SymbolName.Substring(DotPosition + 1);

				// A group already on the link must also be listed in _ExistingSymbols, where it is
				// marked updated, or the method throws; a group not yet on the link is created as
				// imported.
				TheOwnerSymbolsGroup = _AssociatedLink.GetSymbolsGroupByName(GroupName);

				if (TheOwnerSymbolsGroup == null)
				{
					TheOwnerSymbolsGroup = new SymbolsGroup(_AssociatedLink, null, null, GroupName);
					TheOwnerSymbolsGroup.Origin = OriginType.Imported;
				}
				else if (_ExistingSymbols.TryGetValue(GroupName, out ExistingSymbolListItem TheExistingGroup))
				{
					TheExistingGroup.HasBeenUpdated = true;
				}
				else
				{
					throw new InvalidOperationException("Internal error Symbol Group not found");
				}
			}


			TheExistingSymbol.HasBeenUpdated = true;

			TheSymbol.Name = SymbolName;
			TheSymbol.GroupOwner = TheOwnerSymbolsGroup;

			// Kinds up to Unknown are set directly with the user-visible name from the index;
			// complex kinds attach the resolved type and show its name only when that type is
			// imported, clearing it otherwise.
			if (SymbolDataTypeKind <= DataTypeKind.Unknown)
			{
				TheSymbol.DataTypeKind = SymbolDataTypeKind;
				TheSymbol.UserVisibleTypeName = GetUserDataTypeFromID(symbolTypeID);

				if ((SymbolDataTypeKind == DataTypeKind.String) || (SymbolDataTypeKind == DataTypeKind.WideString))
				{
					TheSymbol.StringLength = PotentialStringLength;
				}
			}
			else
			{
				if (SymbolDataTypeRef.Origin == OriginType.Imported)
				{ 
					TheSymbol.UserVisibleTypeName = symbolDataTypeDef.Name;
				}						
				else
				{
					TheSymbol.UserVisibleTypeName = string.Empty;
				}

				TheSymbol.AttachedType = SymbolDataTypeRef;
			}

			TheSymbol.Access = ResolveAccess(ASymbol.Attributes["Access"].Value);

			TheSymbol.Address.UnlocatedAddress.Name = FullSymbolicNameForStack;

			// Indirect mode is set in both directions, so an update can also turn pointer
			// addressing off.
			if ((symbolDataTypeDef != null) && symbolDataTypeDef.IsPointer)
			{
				TheSymbol.Address.Indirect = IndirectAccessMode.PointerBasedMode;
			}
			else
			{
				TheSymbol.Address.Indirect = IndirectAccessMode.DirectMode;
			}

			if (TheSymbol.ManageSubElements)
			{
				UpdateSubSymbolAddress(TheSymbol, SymbolDataTypeKind, (symbolDataTypeDef != null) && symbolDataTypeDef.IsPointer);
			}
		}
	}
}
