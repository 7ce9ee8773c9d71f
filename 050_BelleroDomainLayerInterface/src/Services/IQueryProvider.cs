using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Provide way for switch to <see cref="System.Linq"/> and Expression way.
    /// </summary>
    public interface IQueryProvider
    {
        /// <summary>
        /// Gets the items with specified conditions.
        /// </summary>
        /// <param name="tokens">The tokens includes query symbols such as : =, &lt;=, &gt;=, in.</param>
        /// <param name="searchString">The value of query, need convert to target type before do query.</param>
        /// <param name="count">The maximum return count.</param>
        ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count);
    }
}
