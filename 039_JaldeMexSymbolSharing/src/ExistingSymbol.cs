/*
 * Holds a Symbol reference and an update flag, initially null and false.
 */
namespace JaldeMex.SymbolSharing
{
    public class ExistingSymbol
    {
        public Symbol TheSymbol;
        public bool HasBeenUpdated;

        public ExistingSymbol()
        {
        }
    }
}
