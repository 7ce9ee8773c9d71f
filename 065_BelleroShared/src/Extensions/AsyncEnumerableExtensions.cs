using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Helpers on sequences that a service hands out one by one.
    /// </summary>
    public static class AsyncEnumerableExtensions
    {
        /// <summary>Adds the items of <paramref name="items"/> to <paramref name="collection"/> as they come.</summary>
        public static async Task AddRangeAsync<T>(this ICollection<T> collection, IAsyncEnumerable<T> items, CancellationToken cancellationToken = default)
        {
            var enumerator = items.GetAsyncEnumerator(cancellationToken);
            try
            {
                while (await enumerator.MoveNextAsync().ConfigureAwait(false))
                {
                    collection.Add(enumerator.Current);
                }
            }
            finally
            {
                await enumerator.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
