using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// Extension methods for sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Gives an empty sequence in place of a null (default) one.
        /// </summary>
        public static IEnumerable<T> EmptyIfDefault<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Starts the body for every item, with at most maxDegreeOfParallelism bodies running at
        /// once, and completes when all of them have completed.
        /// </summary>
        public static async Task ForEachAsync<T>(this IEnumerable<T> source, Func<T, Task> body, int maxDegreeOfParallelism = 1,
            CancellationToken cancellationToken = default(CancellationToken), bool continueOnCapturedContext = false)
        {
            using (var throttle = new SemaphoreSlim(maxDegreeOfParallelism))
            {
                var tasks = source.Select(async item =>
                {
                    await throttle.WaitAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext);
                    try
                    {
                        await body(item).ConfigureAwait(continueOnCapturedContext);
                    }
                    finally
                    {
                        throttle.Release();
                    }
                }).ToList();

                await Task.WhenAll(tasks).ConfigureAwait(continueOnCapturedContext);
            }
        }

        /// <summary>
        /// The items and all nodes below each of them, each node before its children.
        /// </summary>
        public static IEnumerable<T> Descendants<T>(this IEnumerable<T> sources, Func<T, IEnumerable<T>> children)
        {
            return sources.SelectMany(source => Bellero.SharedInterfaces.Interfaces.TreeExtensions.DescendantsAndSelf(source, children));
        }
    }
}
