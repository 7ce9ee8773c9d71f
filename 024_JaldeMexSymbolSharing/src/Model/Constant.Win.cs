namespace JaldeMex.SymbolSharing.Constant
{
    /// <summary>
    /// Bounds of the kind list that the symbol screens compare against: a kind above
    /// ArrayOfFunctionBlock is held by a data type of its own (named type, enumeration,
    /// structure, array, function block).
    /// </summary>
    public static class DataTypeKind
    {
        /// <summary>Last kind that needs no data type: the last basic kind.</summary>
        public const JaldeMex.SymbolSharing.DataTypeKind ArrayOfFunctionBlock = JaldeMex.SymbolSharing.DataTypeKind.LastBasicType;
    }
}
