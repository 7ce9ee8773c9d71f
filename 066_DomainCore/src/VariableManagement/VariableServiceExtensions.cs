/*
 * Reads one value from each variable in the requested rows of a paged list, using two store calls:
 * first the ids of the rows, then the variables by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.VariableManagement
{
    public static class VariableServiceExtensions
    {
        /// <summary>What <paramref name="selector"/> reads of each variable in the rows <paramref name="ranges"/> of the page's list.</summary>
        public static async Task<IList<TResult>> GetPropertiesByRangeAsync<TResult>(this IVariableService service, PageRequest pageRequest, RangeCollection ranges, Func<Variable, TResult> selector, CancellationToken cancellationToken = default)
        {
            var ids = await service.GetIdsByRangeAsync<Variable>(pageRequest, ranges, false, cancellationToken).ConfigureAwait(false);
            var variables = await service.GetByIdsAsync<Variable>(ids, null, cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(false);
            // The output follows the id order; an id whose variable was not returned is skipped,
            // so the list can be shorter than ids.
            return ids.Select(id => variables.FirstOrDefault(v => v.UniqueId == id)).Where(v => v != null).Select(selector).ToList();
        }
    }
}
