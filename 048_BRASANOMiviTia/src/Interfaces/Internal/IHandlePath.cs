/*
 * Describes a path between two handle ids through command text, integer data and a visibility
 * flag.
 */
using System.Collections.Generic;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface IHandlePath
    {
        string Commands { get; set; }
        IList<int> Data { get; set; }

        int EndId { get; set; }

        bool IsVisible { get; set; }

        int StartId { get; set; }
    }
}
