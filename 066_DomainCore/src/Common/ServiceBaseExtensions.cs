using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Domain.Core.Common
{
    /// <summary>Reads of one object by its id, over what every domain service does.</summary>
    public static class ServiceBaseExtensions
    {
        /// <summary>The object of type <typeparamref name="T"/> with id <paramref name="id"/>; null when the store has none.</summary>
        public static async Task<T> GetByIdAsync<T>(this IServiceBase service, Guid id, GetOptions options = null, CancellationToken cancellationToken = default)
            where T : class
        {
            return await service.GetByIdsAsync<T>(new[] { id }, options, cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>The ids of the objects of type <typeparamref name="T"/> that bear one of <paramref name="names"/>; none when no object does.</summary>
        public static System.Collections.Generic.IAsyncEnumerable<Guid?> GetIdsByNamesAsync<T>(this IServiceBase service, System.Collections.Generic.IEnumerable<string> names, CancellationToken cancellationToken = default)
            where T : Domain.Core.PropertySystem.PropertyObject
        {
            var wanted = names.ToList();
            return service.GetNamesAndIdsAsync<T>(o => wanted.Contains(o.Name), cancellationToken).Select(p => (Guid?)p.UniqueId);
        }
    }
}
