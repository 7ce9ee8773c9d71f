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
    }
}
