/*
 * Pairs a symbol with an update flag and its owning group.
 */
namespace JaldeMex.SymbolSharing
{
    public class ExistingSymbol
    {
        public Symbol TheSymbol;
        public bool HasBeenUpdated;
        public SymbolsGroup Owner;
    }
}
