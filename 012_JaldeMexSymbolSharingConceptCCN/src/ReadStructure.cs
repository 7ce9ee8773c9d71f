using System;
using System.Collections.Generic;

namespace JaldeMex.SymbolSharing.ConceptCCN
{
    /// <summary>
    /// List of fields of one structured type; Dispose only empties the list, so the instance stays
    /// usable and can be filled again afterwards.
    /// </summary>
    internal class ReadStructure : List<SourceFieldDescription>, IDisposable
    {
        /// <summary>Cleanup all resources being used.</summary>
        public void Dispose()
        {
            Clear();        // Release all local resources.
        }
    }
}
