/*
 * Carries suggestion strings and a HasMore flag from a search. Data keeps the given sequence, so a
 * lazy query runs again each time it is enumerated.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public class SearchResult : ISearchResult
    {
        #region Constructors and Destructors

        public SearchResult(IEnumerable<string> data, bool hasMore)
        {
            this.Data = data;
            this.HasMore = hasMore;
        }

        #endregion

        #region Properties

        public IEnumerable<string> Data { get; set; }

        public bool HasMore { get; set; }

        #endregion
    }
}
