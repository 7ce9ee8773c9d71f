/*
 * Serves recipe families to a filter chain. It suggests family names by prefix and narrows to the
 * families whose name equals a token. GetCache exposes the narrowed set so that a following filter
 * item can use it.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Recipe;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Recipe
{
    class RecipeFamiliesFilterItem : IFilterItem
    {

        public IEnumerable<IFilterItem> NextItems { get; set; }
         IEnumerable<IRecipeFamily> cache;
        /// <summary>
        /// The family list is captured once, at construction.
        /// </summary>
        public RecipeFamiliesFilterItem(IRecipeService recipeService)
        {
            cache = recipeService.RecipeFamilies;
        }

        public object GetCache()
        {
            return cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            return cache
                .Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase))
                .Select(x => x.Name);
        }

        /// <summary>
        /// The narrowed sequence replaces cache, so later calls, HasItem included, see only
        /// families already matched; for example, token "bread" keeps "Bread" and drops "Bakery".
        /// </summary>
        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            if (!string.IsNullOrEmpty(token))
                cache = cache?.Where(x => x.Name.Equals(token, System.StringComparison.CurrentCultureIgnoreCase));
            return (IEnumerable<object>)cache ?? Enumerable.Empty<object>();
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            return (GetItem(token, filter)).Any();
        }
    }
}
