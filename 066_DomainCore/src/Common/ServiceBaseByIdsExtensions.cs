/*
 * Gives IServiceBase the by-id calls in the shape the undo steps use: each method only forwards to
 * a read or delete the service already has, so the results, their order and any change events are
 * whatever that service produces.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Domain.Core.Common
{
    /// <summary>Reads and deletes by ids in the form the undo steps call them.</summary>
    public static class ServiceBaseByIdsExtensions
    {
        /// <summary>Deletes the objects with <paramref name="ids"/>.</summary>
        public static Task<ChangeInfoCollection> DeleteByIdsAsync<T>(this IServiceBase service, ICollection<Guid> ids, object options = null, CancellationToken cancelToken = default) where T : class =>
            service.DeleteRangeAsync(ids, cancelToken);

        /// <summary>
        /// Returns what the service's own read by ids returns; the options and the token pass
        /// through unchanged.
        /// </summary>
        public static IAsyncEnumerable<T> GetByIdsAsync<T>(this IServiceBase service, IEnumerable<Guid> ids, GetOptions options = null, CancellationToken cancelToken = default) where T : class =>
            service.GetByIdsAsync<T>(ids, options, cancelToken);

        public static IAsyncEnumerable<T> GetByFilterAsync<T>(this IServiceBase service, Expression<Func<T, bool>> filter, GetOptions options = null, CancellationToken cancelToken = default) where T : class =>
            service.GetByFilterAsync(filter, options, cancelToken);
    }
}
