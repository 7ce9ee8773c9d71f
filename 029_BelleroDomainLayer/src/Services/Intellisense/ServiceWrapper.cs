/*
 * Pairs a named query provider with an IsDefault flag and passes GetItem calls to it unchanged.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public class ServiceWrapper : IServiceWrapper
    {
        #region Properties

        public IQueryProvider Filter { get; set; }

        public bool IsDefault { get; set; }

        public string Name { get; set; }

        #endregion

        #region Public Methods

        public ISearchResult GetItem(System.Collections.Generic.IEnumerable<string> tokens, string searchTerm, int count)
        {
            // Filter has to be set before this is called.
            return Filter.GetItem(tokens, searchTerm, count);
        }

        #endregion
    }
}
