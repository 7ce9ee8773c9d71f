/*
 * Declares a named wrapper around a query provider, with a default flag, that returns a search
 * result for a token sequence, a search term and a count.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;

namespace Bellero.DomainLayer.Interface.Services.Intellisense
{
    public interface IServiceWrapper
    {
        IQueryProvider Filter { get; set; }

        bool IsDefault { get; set; }

        string Name { get; set; }

        ISearchResult GetItem(IEnumerable<string> tokens, string searchTerm, int count);
    }
}
