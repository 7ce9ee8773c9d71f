namespace JaldeMex.SymbolSharing
{
    public partial interface ISymbolsLink
    {
        /// <summary>A new connection of the link's format, of the same direction as the given one, not yet pointed anywhere.</summary>
        IConnectionTo GetVirginConnection(IConnectionTo SameKindAs);
    }

    public partial class SymbolsLink
    {
        public IConnectionTo GetVirginConnection(IConnectionTo SameKindAs)
        {
            return GetVirginConnection(_Format, SameKindAs != null ? SameKindAs.Direction : SymbolsFormatAccess.ReadSource);
        }
    }

    public partial class NamedBasicDataType
    {
        /// <summary>A named basic type that the user adds in the editor.</summary>
        public NamedBasicDataType(ISymbolsLink TheLink, DataTypesGroup TheOwner, DataTypeKind TheKind)
            : this((IInternalSymbolsLink)TheLink, TheOwner, TheKind)
        {
            Origin = OriginType.UserEditor;
        }
    }
}
