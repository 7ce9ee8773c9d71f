/*
 * Result of an IQueryProvider search: matched strings plus a more-available flag.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services
{
    public interface ISearchResult
    {
        IEnumerable<string> Data { get; set; }

        bool HasMore { get; set; }
    }
}
