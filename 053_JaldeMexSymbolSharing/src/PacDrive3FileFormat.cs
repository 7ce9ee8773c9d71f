using System;
using System.Xml;
using JaldeMex.SymbolSharing;
using System.Diagnostics;
using System.Collections;
using Microsoft.Win32;
using System.IO;

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// Plain holder with public fields and no logic; Processed starts false and
    /// CorrespondingLoadedType starts null until a caller sets them.
    /// </summary>
    [DebuggerDisplay("Name :{Name}, {Kind} , Done :{Processed}")]
    public class SourceDataTypeElement
    {
        public string ID ;
        public string Name ;
        public string UserName ;
        public XmlNode SourceLocation ;
        public bool Processed;
        public DataTypeBase CorrespondingLoadedType ;

        public DataTypeKind Kind;
        public int StringLength;
        public bool IsPointer;
        public bool AsRange;
        /// <summary>
        /// MinRange and MaxRange are typed Object, so reading them needs a cast; both stay null
        /// unless assigned.
        /// </summary>
        public Object MinRange;
        public Object MaxRange;
        
    }
    /// <summary>
    /// Pairs a loaded data type with an update flag that starts false.
    /// </summary>
    [DebuggerDisplay("DataType = {TheDataType} , Done :{HasBeenUpdated}")]
        public class ExistingDataType
        {
            public DataTypeBase TheDataType ;
            public bool HasBeenUpdated;
        }

        [DebuggerDisplay("ID = {TheSymbol.ID}, Name :{TheSymbol.Name} , UpDate :{HasBeenUpdated}")]
        public class ExistingSymbol
        {
            public SymbolsListItem TheSymbol ;
            public bool HasBeenUpdated;
        }
        /// <summary>
        /// Holds an XML node with a key and an address path as plain strings; nothing here resolves
        /// them.
        /// </summary>
        [DebuggerDisplay("Key = {ResolvingKey}, Name :{SymbolName} , Is :{TheSymbolDefinition}")]
        public class FutureSymbol
        {
            public XmlNode SourceLocation ;
            public string ResolvingKey ;
            public string AddressPath;
         }

}

namespace JaldeMex.SymbolSharing.PacDrive3Format
{
    public class PacDrive3FileConnection : SimpleFileConnection
    {
        /// <summary>
        /// Passes the requested access straight to the base constructor and adds no state.
        /// </summary>
        public PacDrive3FileConnection(SymbolsFormatAccess WhisedAccess) : base(WhisedAccess)
        {
        }

        public string ConnectionLinkName
        {
            get
            {
                // A null or empty inherited identifier yields "Unknown"; otherwise the directory
                // and last extension are stripped, so "C:\data\Line1.xml" gives "Line1".
                if (string.IsNullOrEmpty(_IdentifierName))
                    return "Unknown";
                else
                return System.IO.Path.GetFileNameWithoutExtension(_IdentifierName);
            }
        }
     }
}
