using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.RecipeManagement
{
    public static class RecipeServiceExtensions
    {
        /// <summary>The object of type <typeparamref name="T"/> with <paramref name="id"/>; null when the store holds none.</summary>
        public static Task<T> GetByIdAsync<T>(this IRecipeService service, Guid id, GetOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            service.GetByIdsAsync<T>(new[] { id }, options, cancellationToken).FirstOrDefaultAsync(cancellationToken).AsTask();
    }
}
