namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// Used when reading the command file, this keeps track of all the symbols which already exist in the system as well as a flag
    /// to indicate if we have affected an update or an add operation to the symbol
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{TheSymbol.ID}:{TheSymbol.Name}=>Updated={HasBeenUpdated}")]
    public class ExistingSymbol {
      /// <summary>
      /// The existing symbol in the library (or a new one for an add operation)
      /// </summary>
      public Symbol TheSymbol;

      /// <summary>
      /// Indicates whether we have performed an update (or delete) to this symbol
      /// </summary>
      public bool HasBeenUpdated;
    }
}
