using System.Diagnostics;
using System.Xml;

namespace JaldeMex.SymbolSharing
{
    /// <summary>A data type of the source, collected before it is loaded into the link.</summary>
    [DebuggerDisplay("Name :{Name}, {Kind} , Done :{Processed}")]
    public partial class SourceDataTypeElement
    {
        public string ID;
        public string Name;
        public string UserName;
        public string ResolvingKey;
        public bool IsSimple;
        public XmlNode SourceLocation;
        public bool Processed;
        public DataTypeBase CorrespondingLoadedType;
        public DataTypeKind Kind;
        public int StringLength;
        public bool IsPointer;
        public bool AsRange;
        public object MinRange;
        public object MaxRange;
    }

    /// <summary>A data type already in the link when the source is read again.</summary>
    [DebuggerDisplay("DataType = {TheDataType} , Done :{HasBeenUpdated}")]
    public partial class ExistingDataType
    {
        public DataTypeBase TheDataType;
        public bool HasBeenUpdated;
    }

    /// <summary>A symbol or a group already in the link when the source is read again.</summary>
    [DebuggerDisplay("ID = {TheSymbol.ID}, Name :{TheSymbol.Name} , UpDate :{HasBeenUpdated}")]
    public partial class ExistingSymbolListItem
    {
        public SymbolsListItem TheSymbol;
        public bool HasBeenUpdated;

        /// <summary>The entry for an item of the link.</summary>
        internal static ExistingSymbolListItem For(SymbolsListItem Item)
        {
            return new ExistingSymbolListItem { TheSymbol = Item };
        }
    }

    /// <summary>A symbol of the source, collected before the link's symbols are updated.</summary>
    [DebuggerDisplay("Key = {ResolvingKey}")]
    public partial class FutureSymbol
    {
        private string _ResolvingKey;
        public XmlNode SourceLocation;
        /// <summary>The key of the symbol in the source; its name when no other key is set.</summary>
        public string ResolvingKey
        {
            get { return _ResolvingKey ?? SymbolName; }
            set { _ResolvingKey = value; }
        }
        public string AddressPath;
        public string SymbolName;
        public XmlNode TheSymbolDefinition;
    }
}
