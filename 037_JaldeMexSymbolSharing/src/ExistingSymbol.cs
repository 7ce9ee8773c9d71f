/*
 * Pairs one symbol list entry with a flag marking whether it was updated.
 */
namespace JaldeMex.SymbolSharing
{
    public class ExistingSymbol
    {
        public SymbolsListItem TheSymbol;

        /// <summary>
        /// Starts false, as bool fields default to false.
        /// </summary>
        public bool HasBeenUpdated;
    }
}
