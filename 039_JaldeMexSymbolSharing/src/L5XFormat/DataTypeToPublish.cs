/*
 * Pairs one data type with a Published flag that starts false; the constructor sets only the data
 * type, never the flag.
 */
using System.Security.Cryptography;

using JaldeMex.SymbolSharing;

namespace JaldeMex.SymbolSharing.L5XFormat
{
    internal class DataTypeToPublish
    {
        public DataTypeBase TheDataType;
        public bool Published = false;
        public DataTypeToPublish(DataTypeBase WithDataTypeBase)
        {
            TheDataType = WithDataTypeBase;
        }
    }
}
