using System.Collections.Generic;

namespace JaldeMex.SymbolSharing
{
    public static partial class LinkCloner
    {
        /// <summary>Copies the data types and symbols of Source into Destination, leaving Destination's own information (name, maker, comment) as it is.</summary>
        public static void CloneContent(ISymbolsLink Source, ISymbolsLink Destination)
        {
            IInternalSymbolsLink Dest = Destination as IInternalSymbolsLink;
            if (Source == null || Dest == null) return;
            Dictionary<DataTypeBase, DataTypeBase> Types = new Dictionary<DataTypeBase, DataTypeBase>();
            CloneDataTypes(Source.DataTypes, Dest, null, Types);
            foreach (DataTypeBase T in Source.DataTypes.AllDataTypes()) CloneDataTypeContent(T, Types[T], Types);
            CloneSymbols(Source.Symbols, Dest, null, Types);
        }
    }
}
