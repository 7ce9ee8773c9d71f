/*
 * Holds a symbols list item alongside a boolean flag marking whether it has been updated.
 */
namespace JaldeMex.SymbolSharing
{
    using System.Diagnostics;

    [DebuggerDisplay("ID = {TheSymbol.ID}, Name :{TheSymbol.Name} , UpDate :{HasBeenUpdated}")]
    public class ExistingSymbol
    {
        public SymbolsListItem TheSymbol;
        public bool HasBeenUpdated;
    }
}
