using System.Diagnostics;
using System.Xml;

namespace JaldeMex.SymbolSharing
{
    /// <summary>How a CODESYS type is defined: as a plain kind, or online, by an array or a subrange of another type.</summary>
    public enum ExtendedDataTypeKind
    {
        StandardKind = 0,
        OnlineArrayDefinition,
        OnlineNamedBasicDefinition,
    }

    /// <summary>The part of an online type definition that is resolved after every type is collected.</summary>
    public class OnlineTypeDefinition
    {
        /// <summary>The IEC name of the type it is defined on, e.g. "INT(0..10)" or the element type of an array.</summary>
        public string ExpectedUserTypeName;
        /// <summary>The CODESYS ID that the type it is defined on has.</summary>
        public string ExpectedID;
        /// <summary>The dimensions of an online array, e.g. "0..9,1..4".</summary>
        public string DimensionString;
    }

    /// <summary>A data type of the SoMachine export, collected before it is loaded into the link.</summary>
    [DebuggerDisplay("Name :{Name}, {Kind} , Done :{Processed}")]
    public class SourceDataTypeElement
    {
        public string ID;
        public string Name;
        public string UserName;
        public string ResolvingKey;
        public XmlNode SourceLocation;
        public bool Processed;
        public DataTypeBase CorrespondingLoadedType;
        public DataTypeKind Kind;
        public ExtendedDataTypeKind ExtendedKind;
        public OnlineTypeDefinition ExtendedTypeDefinition;
        public int StringLength;
        public bool IsPointer;
        public bool IsAlias;
        public bool IsUnion;
        public bool IsOnlineArrayDefinitionForPointer;
        /// <summary>The IEC name that an alias type stands for.</summary>
        public string AliasType;
        /// <summary>The ID of the type that a pointer or an array points at.</summary>
        public string PointedTypeID;
        public bool NeedToResolvePointedType;
        public bool AsRange;
        public object MinRange;
        public object MaxRange;
    }

    /// <summary>A data type already in the link when the export is read again.</summary>
    [DebuggerDisplay("DataType = {TheDataType} , Done :{HasBeenUpdated}")]
    public class ExistingDataType
    {
        public DataTypeBase TheDataType;
        public bool HasBeenUpdated;
    }

    /// <summary>A symbol or a group already in the link when the export is read again.</summary>
    [DebuggerDisplay("ID = {TheSymbol.ID}, Name :{TheSymbol.Name} , UpDate :{HasBeenUpdated}")]
    public class ExistingSymbolListItem
    {
        public SymbolsListItem TheSymbol;
        public bool HasBeenUpdated;

        /// <summary>The entry for an item of the link.</summary>
        internal static ExistingSymbolListItem For(SymbolsListItem Item)
        {
            return new ExistingSymbolListItem { TheSymbol = Item };
        }
    }

    /// <summary>A node of the export's node list, collected before the link's symbols are updated.</summary>
    [DebuggerDisplay("Key = {ResolvingKey}")]
    public class FutureSymbol
    {
        public XmlNode SourceLocation;
        public string ResolvingKey;
        public string AddressPath;
    }
}
