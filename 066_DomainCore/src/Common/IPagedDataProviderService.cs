using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace Domain.Core.Common
{
    /// <summary>A source of rows that a grid reads page by page.</summary>
    public interface IPagedDataProviderService
    {
        /// <summary>How many rows pass the filters.</summary>
        Task<int> GetCountAsync(PageFilters filters, CancellationToken cancellationToken = default);

        /// <summary>The rows of one page.</summary>
        Task<IList> GetItemsAsync(PageRequest pageRequest, CancellationToken cancellationToken = default);
    }
}
